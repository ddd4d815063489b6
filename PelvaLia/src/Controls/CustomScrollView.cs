/*
 * A ScrollView subclass that adds no behavior of its own.
 */
using Xamarin.Forms;

namespace PelvaLia.Controls
{
	public class CustomScrollView : ScrollView
    {
		public CustomScrollView()
		{
		}
    }
}
