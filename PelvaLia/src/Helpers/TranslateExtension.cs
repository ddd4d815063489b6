/*
 * XAML markup extension that returns the I18NPortable translation for its Text key, so XAML can
 * show localized strings.
 */
using I18NPortable;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelvaLia.Helpers
{
    [ContentProperty("Text")]

    /// <summary>
    /// 多语言扩展
    /// </summary>
    public class TranslateExtension : IMarkupExtension
    {
        internal static TranslateExtension Preserve()
        {
            return new TranslateExtension();
        }

        #region MultiLanguageByJson

        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            // The lookup goes through I18N.Current, so the string comes from whichever locale is
            // active when the XAML is loaded.
            return I18N.Current[Text];
        }
        #endregion
    }
}
