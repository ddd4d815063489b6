/*
 * Holds a single resource-dictionary key string.
 */
namespace PelvaLia.Helpers
{
    /// <summary>
    /// App.xaml资源键
    /// </summary>
    public static class ResourceKeyConst
    {
        public const string NavigationText = "NavigationText";
    }
}
