/*
 * Row kinds; each value is its position from zero, so TitleRow is zero.
 */
namespace PelvaLia.Helpers
{
    public enum RowType
    {
        TitleRow,
        DataRow,
        BlankRow,
        NormalRow,
        MainRow,
        RecordRow
    }
}
