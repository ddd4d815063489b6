/*
 * Overrides a Syncfusion DataGridStyle so headers, records, alternating rows and selected rows all
 * draw black text on white; only the load-more view gets its own colors.
 */
using Syncfusion.SfDataGrid.XForms;
using Xamarin.Forms;

namespace PelvaLia.Helpers
{
    /// <summary>
    /// Dashboard页面DataGrid样式
    /// </summary>
    public class DashboardReportDataGridStyle : DataGridStyle
    {
        public DashboardReportDataGridStyle()
        {
        }

        //重写头部背景色
        public override Color GetHeaderBackgroundColor()
        {
            return Color.White;
        }

        //重写头部前景色
        public override Color GetHeaderForegroundColor()
        {
            return Color.Black;
        }

        //重写record背景色
        public override Color GetRecordBackgroundColor()
        {
            return Color.White;
        }

        //重写record前景色
        public override Color GetRecordForegroundColor()
        {
            return Color.Black;
        }

        //重写选中record后是一行背景色
        public override Color GetSelectionBackgroundColor()
        {
            // Selection colors equal the record colors, so a selected row looks the same as any
            // other.
            return Color.White;
        }

        //重写选中record后的前景色
        public override Color GetSelectionForegroundColor()
        {
            return Color.Black;
        }

        //重行交替行背景色
        public override Color GetAlternatingRowBackgroundColor()
        {
            // Alternating rows use the same white as ordinary records, so no banding appears.
            return Color.White;
        }

        //重写LoadMoreView背景的颜色
        public override Color GetLoadMoreViewBackgroundColor()
        {
            // The load-more view uses #b90101 for its background and #000000 for its text.
            return Color.FromHex("#b90101");
        }

        //重写LoadMoreView的前景色
        public override Color GetLoadMoreViewForegroundColor()
        {
            return Color.FromHex("#000000");
        }
    }
}
