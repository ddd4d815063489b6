/*
 * Lets the user pick a color flag for one message in a popup. The message key is captured at
 * construction. Each color tap closes the popup first and then calls FlagColorEbayMsg with that
 * color's number. On success, that method broadcasts the flag and the locally stored message
 * entity to listeners and shows a prompt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelvaLia.Models;
using PelvaLia.ParamModels;
using PelvaLia.Services;
using PelvaLia.Views.EbayMsg;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FormsToolkit;
using System.Threading.Tasks;
using PelvaLia.Helpers;

namespace PelvaLia.Views.EbayMsg
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EbayMsgColorPage : PopupPage
    {
        /// <summary>
        /// Set once in the constructor; every flag request and the local SQLite lookup use it.
        /// </summary>
        Guid currentEbayMsgKey;

        public EbayMsgColorPage(Guid ebayMsgKey)
        {
            InitializeComponent();
            currentEbayMsgKey = ebayMsgKey;
        }

        public async Task FlagColorEbayMsg(int flag)
        {
            // The request always carries a list holding only this message's key.
            if((await EbayMsgService.FlagEbayMsgAsync(new EbayMsgFlagParam { Flag = flag, EbayMsgKeys = new List<Guid> { currentEbayMsgKey } })).IsSuccess)
            {
                MessagingService.Current.SendMessage("EbayMsgFlagColor", flag);
                // FirstOrDefaultAsync gives null when no local row has this key, and that null is
                // still broadcast.
                var ebayMsgCustomEntity = await ServiceBase<EbayMsgCustomEntity>.TableQueryFromSqliteAsync().Where(q => q.EbayMsgKey == currentEbayMsgKey).FirstOrDefaultAsync();
                MessagingService.Current.SendMessage<object>("EbayMsgListUpdateConfirm", ebayMsgCustomEntity);
                PromptHelper.PromptSuccess(I18NPortable.I18N.Current["Color"] + I18NPortable.I18N.Current["Success"], "");
            }
            else
            {
                PromptHelper.PromptFailure(I18NPortable.I18N.Current["Color"] + I18NPortable.I18N.Current["Failure"], "");
            }
        }

        async void OnCloseEbayMsgColorPageClicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync();
        }

        async void OnBlueColorTapped(object sender, EventArgs e)
        {
            // The popup is removed before the request, so it closes even if flagging fails; the
            // outcome appears only as a prompt.
            await PopupNavigation.Instance.PopAsync();
            await FlagColorEbayMsg(1);
        }

        async void OnGreenColorTapped(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync();
            await FlagColorEbayMsg(2);
        }

        async void OnPurpleColorTapped(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync();
            await FlagColorEbayMsg(3);
        }

        async void OnOrangeColorTapped(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync();
            await FlagColorEbayMsg(4);
        }

        async void OnNoColorTapped(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync();
            // Sends flag 0, whereas the color handlers send 1 to 4.
            await FlagColorEbayMsg(0);
        }

        void OnCloseEbayUserClicked(object sender, EventArgs e)
        {
        }
    }
}
