/*
 * Push targeting kinds: Group is zero and Single is one.
 */
namespace PelvaLia.Helpers
{
    public enum PushType
    {
        Group,
        Single
    }
}
