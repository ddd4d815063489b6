namespace PelvaLia.Controls
{
    /// <summary>
    /// App.xaml resource keys.
    /// </summary>
    public static class ResourceKeyConst
    {
        public const string NavigationText = nameof(NavigationText);
    }
}
