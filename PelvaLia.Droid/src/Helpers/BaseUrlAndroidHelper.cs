/*
 * Supplies the URL prefix under which Android serves files bundled in app assets.
 */
namespace PelvaLia.Droid.Helpers
{
    using PelvaLia.Interfaces;

    public class BaseUrlAndroidHelper : IBaseUrlHelper
    {
        public string Get()
        {
            return "file:///android_asset/";
        }
    }
}
