/*
 * Declares an Entry subclass that adds no behavior or state to the base control.
 */
using Xamarin.Forms;

namespace PelvaLia.Controls
{
    public class CustomEntry : Entry
    {
        public CustomEntry()
        {}
    }
}
