/*
 * Grid grouping modes; with no explicit values they are numbered 0, 1 and 2.
 */
namespace PelvaLia.Helpers
{
    /// <summary>
    /// 表格分组方式：BigGroup多一列，SmallGroup多两列
    /// </summary>
    public enum CustomDataGridGroupType
    {
        NormalGroup,
        BigGroup,
        SmallGroup
    }
}
