/*
 * Base page for the listing list screens. Besides the shared subscription, filter popup and
 * result-unwrapping helpers, GetBaseParam builds the request parameters every listing query starts
 * from. It reads the accounts and sites currently chosen in AppPreferences, so a query built after
 * the filter popup changes them picks up the new selection.
 */
using System;
using System.Linq;
using FormsToolkit;
using PelvaLia.Helpers;
using PelvaLia.Models;
using PelvaLia.ParamModels.Analysis;
using Rg.Plugins.Popup.Services;
using PelvaLia.Views.GlobalFilter;
using Xamarin.Forms;

namespace PelvaLia.Controls
{
    /// <summary>
    /// 刊登模块列表 基类
    /// </summary>
    public class CustomBaseListingContentPage : CustomBaseContentPage
    {
        /// <summary>
        /// 设置界面订阅ebay账号变化通知
        /// </summary>
        /// <param name="action"></param>
        public void SubscribeEbayUserAndEbaySiteChange(Action action)
        {
            // Unsubscribing before subscribing keeps repeated calls from registering the callback
            // twice.
            MessagingService.Current.Unsubscribe("EbayUserAndEbaySiteChange");

            //接收当前登录账号变化的消息 更换标题
            MessagingService.Current.Subscribe("EbayUserAndEbaySiteChange", (m) =>
            {
                action?.Invoke();
            });
        }

        /// <summary>
        /// Ebay账号筛选器弹出侧滑框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public virtual async void OnEbayUserAndSiteMultiSelectSettingClicked(object sender, EventArgs e)
        {
            // Opens the popup only if none is already on the popup stack. The flag combination
            // here is specific to the listing module.
            if (PopupNavigation.Instance.PopupStack.FirstOrDefault(page => page is EbayUserAndSiteMultiSelectFilterPage) == null)
            {
                await PopupNavigation.Instance.PushAsync(new EbayUserAndSiteMultiSelectFilterPage(true, true, true, false, false, true));
            }
        }

        /// <summary>
        /// 检查服务返回的result的IsSuccess，如果是成功则返回result.Data，如果失败则打印日志
        /// </summary>
        /// <typeparam name="TCustomEntity"></typeparam>
        /// <param name="result"></param>
        /// <returns></returns>
        public TCustomEntity CheckResultData<TCustomEntity>(ResultData<TCustomEntity> result) where TCustomEntity : class, new()
        {
            // A failure is logged and returns null; success with null Data also returns null, so
            // null always means "nothing to show".
            if (!result.IsSuccess)
            {
                LoggerHelper.Current.Error(result.Message);
                return null;
            }

            if (result.Data == null)
            {
                return null;
            }

            return result.Data;
        }

        /// <summary>
        /// 刊登模块用到的公共参数
        /// 1、获取ebayUserKey集合 即选择的Ebay账号集合 （可随时更新）
        /// 2、获取ebaySite集合 即选择的Site集合 （可随时更新）
        /// 3、当地TimeZone
        /// 4、当前选择的货币
        /// 5、前天到今天的日期范围
        /// </summary>
        /// <returns></returns>
        public EbayListingCountParam GetBaseParam()
        {
            // Created outside the try so that, even after an exception, the caller gets the fields
            // filled so far instead of null.
            EbayListingCountParam ebayListingCountParam = new EbayListingCountParam();

            try
            {
                #region 账号

                // When no account list is stored, EbayUserKeys keeps whatever the new parameter
                // object starts with.
                if (AppPreferences.CurrentSelectedEbayUserList != null)
                {
                    ebayListingCountParam.EbayUserKeys = AppPreferences.CurrentSelectedEbayUserList.Select(s => s.EbayUserKey).ToList();
                }

                #endregion

                #region EnsureSites

                // The same applies to sites: only EbaySiteID values are taken from the selected
                // site entries.
                if (AppPreferences.CurrentSelectedEbaySiteList != null)
                {
                    ebayListingCountParam.EbaySites = AppPreferences.CurrentSelectedEbaySiteList.Select(s => s.EbaySiteID).ToList();
                }

                #endregion

                #region 时区和货币

                ebayListingCountParam.TimeZone = UserInfoPreferences.TimeZone;
                ebayListingCountParam.MsCCode =  AppPreferences.CurrentSelectedCurrency;

                #endregion

                #region 日期范围，StartDate为前天，EndDate为今天

                // The range runs from the day before yesterday through today, as computed by
                // AnalysisDateHelper.
                ebayListingCountParam.StartDate = AnalysisDateHelper.BeforeYesterdayDate;
                ebayListingCountParam.EndDate = AnalysisDateHelper.TodayDate;


                #endregion

                return ebayListingCountParam;
            }
            catch (Exception ex)
            {
                // The error is logged and a partly filled parameter is returned rather than
                // rethrowing.
                LoggerHelper.Current.Error(ex.ToString());
                return ebayListingCountParam;
            }
        }

        public void OnRightMenuClicked(object sender, EventArgs e)
        {
        }
    }
}
