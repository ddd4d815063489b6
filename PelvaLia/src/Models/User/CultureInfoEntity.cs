/*
 * Holds a culture's display name and name, plus a Selected flag that is not stored. The two
 * computed colors pick the selected or unselected global filter colors from the application
 * resources.
 */
using Xamarin.Forms;

namespace PelvaLia.Models.User
{
    public class CultureInfoEntity
    {
        public string DisplayName { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// SQLite ignores this flag along with the computed colors, so a selection is never stored
        /// in the table.
        /// </summary>
        [SQLite.Ignore]
        public bool Selected { get; set; } = false;

        [SQLite.Ignore]
        public Color CardViewBackgroundColor
        {
            get
            {
                return (Selected) ? (Color)Application.Current.Resources["GlobalFilterSelectedBackgroundColor"]
                    : (Color)Application.Current.Resources["GlobalFilterUnSelectedBackgroundColor"];
            }
        }

        [SQLite.Ignore]
        public Color DisplayNameTextColor
        {
            get
            {
                return (Selected) ? (Color)Application.Current.Resources["GlobalFilterSelectedTextColor"]
                    : (Color)Application.Current.Resources["GlobalFilterUnSelectedTextColor"];
            }
        }
    }
}
