/*
 * Holds a currency code and a Selected flag that is not stored in SQLite. Two computed colors read
 * the global filter colors from the application resources, choosing selected or unselected colors
 * from Selected.
 */
using System;
using Xamarin.Forms;

namespace PelvaLia.Models.System
{
    /// <summary>
    /// 货币实体
    /// </summary>
    [Serializable]
    public class CurrencyEntity
    {
        public string CurrencyCode { get; set; }

        [SQLite.Ignore]
        public bool Selected { get; set; } = false;

        [SQLite.Ignore]
        public Color CardViewBackgroundColor
        {
            get
            {
                // Casts the resource to Color, so a missing key or a resource that is not a Color
                // throws when the property is read.
                return (Selected) ? (Color)Application.Current.Resources["GlobalFilterSelectedBackgroundColor"]
                    : (Color)Application.Current.Resources["GlobalFilterUnSelectedBackgroundColor"];
            }
        }

        [SQLite.Ignore]
        public Color ShortNameTextColor
        {
            get
            {
                return (Selected) ? (Color)Application.Current.Resources["GlobalFilterSelectedTextColor"]
                    : (Color)Application.Current.Resources["GlobalFilterUnSelectedTextColor"];
            }
        }
    }
}
