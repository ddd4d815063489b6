/*
 * A SearchBar subclass that adds no behavior of its own.
 */
using Xamarin.Forms;

namespace PelvaLia.Controls
{
	public class CustomSearchBar : SearchBar
    {
		public CustomSearchBar()
		{
		}
    }
}
