/*
 * One menu entry: its text, an icon file that defaults to ic_pie_chart.png, and the Page it shows.
 */
using Xamarin.Forms;

namespace PelvaLia.Models.System
{
    public class MenuItemEntity
    {
        public string MenuText { get; set; }
        public string MenuIcon { get; set; } = "ic_pie_chart.png";
        public Page MenuPage { get; set; }
    }
}
