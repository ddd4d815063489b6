/*
 * Declares an empty internal class with no members or behavior.
 */
namespace PelvaLia.Helpers
{
    class LocalDateHelper
    {
    }
}
