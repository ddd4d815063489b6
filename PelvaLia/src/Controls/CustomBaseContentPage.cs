/*
 * Builds the shared behaviour of this app's content pages: a login check and analytics event on
 * each appearance, a message subscription that follows the selected eBay account, a filter popup
 * opener, and a paged report grid builder. Pages call SubscribeEbayUserChange to react when the
 * filter popup reports a new account, and OnDisappearing drops that subscription again, so a
 * subscription lasts only while the page is shown. CreateDataGrid turns a title list plus data
 * rows into an SfDataGrid, showing only the columns of one page and sizing every column so the
 * page fills the screen width.
 */
using System;
using System.Linq;
using FormsToolkit;
using Microsoft.AppCenter.Analytics;
using PelvaLia.Helpers;
using PelvaLia.Models;
using Rg.Plugins.Popup.Services;
using PelvaLia.Services;
using PelvaLia.Views;
using PelvaLia.Views.GlobalFilter;
using Syncfusion.SfDataGrid.XForms;
using Xamarin.Essentials;
using Xamarin.Forms;
using PelvaLia.ParamModels.Analysis;

namespace PelvaLia.Controls
{
    /// <summary>
    /// Base page for screens that need a logged-in user, account-change messages and a report grid;
    /// the module base pages derive from it.
    /// </summary>
    public class CustomBaseContentPage : ContentPage
    {
        protected override void OnAppearing()
        {
            // When no user is logged in, the whole MainPage is replaced, which drops the current
            // navigation stack. The analytics event below is still recorded for this page.
            base.OnAppearing();
            //未登录，回登录页
            if (!IdentityService.IsLogin())
            {
                Application.Current.MainPage = new LoginPage();
            }

            Analytics.TrackEvent(this.GetType().Name + " OnAppearing");
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Only the EbayUserChange subscription is removed here, so a page that wants account
            // updates must call SubscribeEbayUserChange again each time it reappears.
            UnSubscribeEbayUserChange();
        }

        /// <summary>
        /// 设置界面订阅ebay账号变化通知
        /// </summary>
        /// <param name="toolbarItemEbayUser"></param>
        /// <param name="action"></param>
        public void SubscribeEbayUserChange(ToolbarItem toolbarItemEbayUser, Action action)
        {
            //接收当前登录账号变化的消息 更换标题
            MessagingService.Current.Subscribe<ShortNameEntity>("EbayUserChange", (m, item) =>
            {
                // The toolbar text and the stored preference are updated before the callback runs,
                // so the callback already sees the new account in
                // AppPreferences.CurrentSelectedEbayUser.
                toolbarItemEbayUser.Text = item.ShortName;
                AppPreferences.CurrentSelectedEbayUser = item;

                action?.Invoke();
            });
        }

        /// <summary>
        /// 退出界面时取消订阅ebay账号变化通知
        /// </summary>
        public void UnSubscribeEbayUserChange()
        {
            //退订
            MessagingService.Current.Unsubscribe<ShortNameEntity>("EbayUserChange");
        }

        /// <summary>
        /// Ebay账号筛选器弹出侧滑框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public async void OnEBayUserSettingClicked(object sender, EventArgs e)
        {
            // Looking through the popup stack first means repeated taps open at most one
            // EbayUserFilterPage.
            if (PopupNavigation.Instance.PopupStack.FirstOrDefault(page => page is EbayUserFilterPage) == null)
            {
                // The popup gets the same message name that SubscribeEbayUserChange listens on.
                await PopupNavigation.Instance.PushAsync(new EbayUserFilterPage("EbayUserChange"));
            }
        }

        /// <summary>
        /// 根据页签Title返回OnRightMenuClicked事件
        /// 返回Menu页面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OnPopToRootPageClicked(object sender, EventArgs e)
        {
            // The pop is not awaited, so this handler returns before the navigation finishes.
            Navigation.PopToRootAsync();
        }

        /// <summary>
        /// 通用报表创建函数
        /// </summary>
        /// <param name="generalTableCount"></param>
        /// <param name="stackLayout"></param>
        /// <param name="firstColumnHeaderText"></param>
        public void CreateDataGrid(MobileGeneralTableCountListEntity generalTableCount, StackLayout stackLayout, string firstColumnHeaderText, int pageSize, int pageIndex,bool isGroup = false)
        {
            try
            {
                // A null result, null data or an empty list each clear the layout, so no old grid
                // stays on screen.
                if (generalTableCount == null)
                {
                    stackLayout.Children.Clear();
                    return;
                }
                if (generalTableCount.Data == null)
                {
                    stackLayout.Children.Clear();
                    return;
                }
                if (generalTableCount.Data.Count <= 0)
                {
                    stackLayout.Children.Clear();
                    return;
                }

                double textSize = 11;

                //表格body的总列数
                int totolColumnCount = 1;
                // Fixed columns: one for the row name, or two when grouped (group name plus row
                // name).
                if (isGroup)
                {
                    totolColumnCount = 2;
                }

                double rowHeight = 45;

                //屏幕宽度
                double screenWidth = DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density;

                //最左边第一列的宽度
                double firstColumnWidth = 0;

                //单一时间列的宽度
                double singleTimeColumnWidth = 50;

                // Width is shared equally between the fixed columns and one page of value columns.
                // Example: a 360-unit-wide screen, pageSize 4, not grouped gives 360 / (4 + 1) =
                // 72 per column.
                singleTimeColumnWidth = (screenWidth - firstColumnWidth) / (pageSize + totolColumnCount);

                //屏幕高度（需要根据高来设置表格的高度）
                double screenHeight = DeviceDisplay.MainDisplayInfo.Height / DeviceDisplay.MainDisplayInfo.Density;

                //grid的整体高度
                double gridHeight = rowHeight * ((generalTableCount.Data.Count) + 1);

                //Syncfusion.SfDataGrid.XForms.SfDataGrid代替Syncfusion.XForms.DataGrid  
                SfDataGrid dataGrid = new SfDataGrid();
                dataGrid.AutoGenerateColumns = false;
                dataGrid.AllowLoadMore = false;
                // The grid is marked busy while its columns are built and cleared again once
                // ItemsSource is set.
                dataGrid.IsBusy = true;
                dataGrid.AllowPullToRefresh = false;
                dataGrid.VerticalOverScrollMode = VerticalOverScrollMode.None;
                dataGrid.HeightRequest = gridHeight;
                dataGrid.HorizontalOptions = LayoutOptions.FillAndExpand;
                dataGrid.VerticalOptions = LayoutOptions.StartAndExpand;
                dataGrid.GridStyle = new ReportDataGridStyle();
                dataGrid.RowHeight = rowHeight;
                dataGrid.HeaderRowHeight = rowHeight;

                // Throws if the application resources have no PageDefaultBackgroundColor; the
                // catch below then logs it.
                dataGrid.BackgroundColor = (Color)Application.Current.Resources["PageDefaultBackgroundColor"];

                //当前页大于指定显示的列 len不得大于时间列总长度
                int currentPageStartIndex = pageSize * (pageIndex - 1);
                int len = currentPageStartIndex + pageSize;

                //当前页小于指定显示的列
                if (len > generalTableCount.Title.Count)
                {
                    // On a short last page, the missing columns are removed from the divisor so
                    // the remaining columns widen. Example: 6 titles, pageSize 4, page 2: len 8
                    // exceeds 6 by 2, so the width becomes 360 / (4 + 1 - 2) = 120, and only
                    // Value4 and Value5 are shown.
                    singleTimeColumnWidth = (screenWidth - firstColumnWidth) / (pageSize + totolColumnCount - (len - generalTableCount.Title.Count));
                    len = generalTableCount.Title.Count;
                }
               
                //每一组中，分组之前的第一列的背景色为白色
                Style backgroundColorStyle = new Style(typeof(Syncfusion.SfDataGrid.XForms.GridCell));
                // Each row's BigGroupIndex goes through the converter, so the shading alternates
                // from one group to the next.
                backgroundColorStyle.Setters.AddBinding(Syncfusion.SfDataGrid.XForms.GridCell.BackgroundColorProperty, new Binding("BigGroupIndex", converter: new Helpers.Converters.DataGridGroupBackgroundColorConverter()));

                if (isGroup)
                {
                    // Grouped mode: the first column shows BigGroupName under the caller's header
                    // text, and the second shows Name with an empty header.
                    Syncfusion.SfDataGrid.XForms.GridTextColumn shopNameColumn = new Syncfusion.SfDataGrid.XForms.GridTextColumn();
                    shopNameColumn.MappingName = "BigGroupName";
                    shopNameColumn.HeaderText = firstColumnHeaderText;
                    shopNameColumn.HeaderCellTextSize = textSize;
                    shopNameColumn.CellTextSize = textSize;
                    shopNameColumn.Width = singleTimeColumnWidth;
                    shopNameColumn.Padding = new Thickness(5, 0, 0, 0);
                    shopNameColumn.CellStyle = backgroundColorStyle;
                    dataGrid.Columns.Add(shopNameColumn);

                    Syncfusion.SfDataGrid.XForms.GridTextColumn userSiteColumn = new Syncfusion.SfDataGrid.XForms.GridTextColumn();
                    userSiteColumn.MappingName = "Name";
                    userSiteColumn.HeaderText = "";
                    userSiteColumn.HeaderCellTextSize = textSize;
                    userSiteColumn.CellTextSize = textSize;
                    userSiteColumn.Width = singleTimeColumnWidth;
                    userSiteColumn.CellStyle = backgroundColorStyle;
                    userSiteColumn.Padding = new Thickness(5, 0, 0, 0);
                    dataGrid.Columns.Add(userSiteColumn);
                }
                else
                {
                    //增加最左边一列的文本
                    Syncfusion.SfDataGrid.XForms.GridTextColumn userSiteColumn = new Syncfusion.SfDataGrid.XForms.GridTextColumn();
                    userSiteColumn.MappingName = "Name";
                    userSiteColumn.HeaderText = firstColumnHeaderText;
                    userSiteColumn.HeaderCellTextSize = textSize;
                    userSiteColumn.CellTextSize = textSize;
                    userSiteColumn.Width = singleTimeColumnWidth;
                    userSiteColumn.Padding = new Thickness(5, 0, 0, 0);
                    dataGrid.Columns.Add(userSiteColumn);
                }

                //动态添加时间范围的清单
                for (int i = currentPageStartIndex; i < len; i++)
                {
                    Syncfusion.SfDataGrid.XForms.GridTextColumn valueColumn = new Syncfusion.SfDataGrid.XForms.GridTextColumn();
                    valueColumn.MappingName = "Value" + i.ToString();
                    valueColumn.HeaderText = generalTableCount.Title[i];
                    valueColumn.HeaderCellTextSize = textSize;
                    valueColumn.CellTextSize = textSize;
                    valueColumn.Width = singleTimeColumnWidth;
                    if (isGroup)
                    {
                        valueColumn.CellStyle = backgroundColorStyle;
                    }
                    dataGrid.Columns.Add(valueColumn);
                }


                dataGrid.ItemsSource = generalTableCount.Data;
                dataGrid.IsBusy = false;

                // The old content is cleared only after the new grid is fully built, so an
                // exception leaves the previous grid in place.
                stackLayout.Children.Clear();

                stackLayout.HeightRequest = gridHeight;

                stackLayout.Children.Add(dataGrid);
            }
            catch (Exception ex)
            {
                // Any failure, such as a missing resource or a title index out of range, is only
                // logged.
                LoggerHelper.Current.Error(ex.ToString());
                return;
            }
        }
    }
}
