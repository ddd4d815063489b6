/*
 * Value converters for the report grids that choose cell colours and text sizes from row values.
 * They work one way only: each ConvertBack throws. The group colour converter is what
 * CreateDataGrid binds to BigGroupIndex to shade alternate groups.
 */
using System;
using System.Globalization;
using Syncfusion.SfDataGrid.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace PelvaLia.Helpers.Converters
{
    [Preserve(AllMembers = true)]
    class DataGridGroupBackgroundColorConverter: IValueConverter
    {
        public object Convert(object group, Type targetType, object parameter, CultureInfo culture)
        {
            // A null group value throws here. Text that does not parse as an integer leaves
            // groupIndex at 0, which gives white.
            string groupName = group.ToString();

            int groupIndex = 0;

            int.TryParse(groupName, out groupIndex);

            // Even indexes give white and odd ones give the header colour. Example: index 0 gives
            // 1 % 2 == 1, so white; index 1 gives 2 % 2 == 0, so the header colour.
            if ((groupIndex+1) % 2 == 1)
            {
                //白色的背景
                return Color.White;
            }
            else
            {
                return (Color)Application.Current.Resources["ReportDataGridHeaderBackgroundColor"];
            }
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    [Preserve(AllMembers = true)]
    class DataGridGroupCellTextSizeConverter: IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The comparison ignores case, so "False" and "FALSE" also select size 8; any other
            // value uses the DataGridCellTextSize resource, which must be a double or the cast
            // throws.
            if (value.ToString().ToLower() == "false")
            {
                //product title
                return 8;
            }
            else
            {
                return (double)Application.Current.Resources["DataGridCellTextSize"];
            }
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    [Preserve(AllMembers = true)]
    class DataGridGroupTitleBackgroundColorConverter : IValueConverter
    {
        public object Convert(object rowTypeObject, Type targetType, object parameter, CultureInfo culture)
        {
            string rowType = rowTypeObject.ToString();
            // The value's text must be a RowType member name, or Enum.Parse throws.
            RowType rowTypeEnum = (RowType)Enum.Parse(typeof(RowType), rowType);

            // Record rows get the header colour and every other row type gets white.
            if (rowTypeEnum == RowType.RecordRow)
            {
                return (Color)Application.Current.Resources["ReportDataGridHeaderBackgroundColor"];
            }
            else
            {
                return Color.White;
            }
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
