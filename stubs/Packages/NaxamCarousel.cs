// Stand-in for Naxam.Controls.Forms (TopTabbedPage) and CarouselView.FormsPlugin (IEnumerable extensions).
using System.Collections;
using Xamarin.Forms;

namespace Naxam.Controls.Forms
{
    // A TabbedPage with its tabs on top (as Android's TabbedPage already shows them) and a coloured selection bar.
    public class TopTabbedPage : TabbedPage
    {
        public static readonly BindableProperty BarIndicatorColorProperty =
            BindableProperty.Create(nameof(BarIndicatorColor), typeof(Color), typeof(TopTabbedPage), Color.Default);

        public Color BarIndicatorColor
        {
            get => (Color)GetValue(BarIndicatorColorProperty);
            set => SetValue(BarIndicatorColorProperty, value);
        }
    }
}

namespace CarouselView.FormsPlugin.Abstractions
{
    public static class IEnumerableExtensions
    {
        public static int GetCount(this IEnumerable source)
        {
            if (source is ICollection collection) return collection.Count;
            var count = 0;
            if (source != null) foreach (var _ in source) count++;
            return count;
        }

        public static object GetItem(this IEnumerable source, int index)
        {
            if (source is IList list) return list[index];
            var i = 0;
            foreach (var item in source) if (i++ == index) return item;
            return null;
        }
    }
}
