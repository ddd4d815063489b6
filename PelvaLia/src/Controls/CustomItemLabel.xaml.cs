/*
 * Declares a Label subclass that adds no behavior or state.
 */
using Xamarin.Forms;

namespace PelvaLia.Controls
{
    public class CustomItemLabel : Label
    {
        public CustomItemLabel()
        {
        }
    }
}
