/*
 * Feedback kinds with the fixed values 0 and 9, leaving a gap between them.
 */
namespace PelvaLia.Helpers
{
    /// <summary>
    /// 反馈类型（名称即I18N键）
    /// </summary>
    public enum CommentType
    {
        SuggestionsForImprovement = 0,
        OtherProblems = 9
    }
}
