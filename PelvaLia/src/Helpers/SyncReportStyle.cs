/*
 * Supplies two color schemes for the data grid. ReportDataGridStyle takes its header background
 * from the app's resources and uses white for records, selection and alternating rows.
 * StackedHeaderStyle overrides only record, selection and load-more colors and leaves the rest at
 * the DataGridStyle defaults.
 */
using Syncfusion.SfDataGrid.XForms;
using Xamarin.Forms;

namespace PelvaLia.Helpers
{
    public class ReportDataGridStyle : DataGridStyle
    {
        public override Color GetHeaderBackgroundColor()
        {
            // Looked up on each call. The cast throws if the key is missing or its value is not a
            // Color.
            return (Color)Application.Current.Resources["ReportDataGridHeaderBackgroundColor"];
        }

        public override Color GetHeaderForegroundColor()
        {
            return Color.Black;
        }

        public override Color GetRecordBackgroundColor()
        {
            return Color.White;
        }

        public override Color GetRecordForegroundColor()
        {
            return Color.Black;
        }

        public override Color GetSelectionBackgroundColor()
        {
            // Same white as the records, so a selected row has no distinct background.
            return Color.White;
        }

        public override Color GetSelectionForegroundColor()
        {
            return Color.Black;
        }

        public override Color GetAlternatingRowBackgroundColor()
        {
            // Same as the record background, so rows are not striped.
            return Color.White;
        }
        public override Color GetLoadMoreViewBackgroundColor()
        {
            return Color.FromHex("#b90101");
        }
        public override Color GetLoadMoreViewForegroundColor()
        {
            return Color.FromHex("#000000");
        }
    }

    /// <summary>
    /// Preserve(AllMembers = true) keeps the linker from stripping members that are only reached
    /// through reflection or XAML.
    /// </summary>
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    public class StackedHeaderStyle : DataGridStyle
    {
        public override Color GetSelectionBackgroundColor()
        {
            return Color.FromHex("#b2d8f7");
        }

        public override Color GetSelectionForegroundColor()
        {
            return Color.Black;
        }

        public override Color GetRecordForegroundColor()
        {
            return Color.Black;
        }

        public override Color GetRecordBackgroundColor()
        {
            return Color.White;
        }
        public override Color GetLoadMoreViewBackgroundColor()
        {
            return Color.FromHex("#E0E0E0");
        }
        public override Color GetLoadMoreViewForegroundColor()
        {
            return Color.FromHex("#000000");
        }

    }

}
