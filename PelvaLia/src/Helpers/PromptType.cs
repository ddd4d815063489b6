/*
 * Prompt outcome kinds: Success is zero, Failure one and Warn two.
 */
namespace PelvaLia.Helpers
{
    public enum PromptType
    {
        Success,
        Failure,
        Warn
    }
}
