/*
 * Base page for the sales order list screens. It offers the service-result unwrapping helper, a
 * callback run when the combined account-and-site message arrives, and an opener for the
 * multi-select filter popup with the sales module's flag set.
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
    /// 销售模块列表 基类
    /// </summary>
    public class CustomBaseSalesOrderContentPage : CustomBaseContentPage
    {
        /// <summary>
        /// 检查服务返回的result的IsSuccess，如果是成功则返回result.Data，如果失败则打印日志
        /// </summary>
        /// <typeparam name="TCustomEntity"></typeparam>
        /// <param name="result"></param>
        /// <returns></returns>
        public TCustomEntity CheckResultData<TCustomEntity>(ResultData<TCustomEntity> result) where TCustomEntity : class, new()
        {
            // A null result would throw here. A failure is logged and returns null, and a success
            // without data also returns null.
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
        /// 设置界面订阅ebay账号变化通知
        /// </summary>
        /// <param name="action"></param>
        public void SubscribeEbayUserAndEbaySiteChange(Action action)
        {
            // The earlier subscription under this name is dropped first, so calling this again
            // does not add a second callback.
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
            // The stack check limits this to one open filter popup. The six flags differ from
            // those of the delivery, listing and visit pages.
            if (PopupNavigation.Instance.PopupStack.FirstOrDefault(page => page is EbayUserAndSiteMultiSelectFilterPage) == null)
            {
                await PopupNavigation.Instance.PushAsync(new EbayUserAndSiteMultiSelectFilterPage(true, true, false, false, false, true));
            }
        }

        public void OnRightMenuClicked(object sender, EventArgs e)
        {
        }
    }
}
