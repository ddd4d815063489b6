/*
 * Shows a popup listing system and custom message templates and hands the tapped one back to the
 * rest of the app. Tapping an item closes the popup, then broadcasts the chosen template through
 * MessagingService under a key that marks it as system or custom. A view model created in the
 * constructor is the binding context and loads its data each time the popup appears.
 */
using System;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;
using Rg.Plugins.Popup.Services;
using FormsToolkit;

using PelvaLia.ViewModels.EbayMsg;
using PelvaLia.Models.EbayMsg;

namespace PelvaLia.Views.EbayMsg
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EbayMsgTemplatePage : Rg.Plugins.Popup.Pages.PopupPage
    {
        EbayMsgTemplateViewModel viewModel;

        public EbayMsgTemplatePage()
        {
            InitializeComponent();
            // The field and BindingContext hold the same instance, so the loading started in
            // OnAppearing fills what the lists are bound to.
            BindingContext = viewModel = new EbayMsgTemplateViewModel();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            viewModel.InitializeAsync();
        }

        async void OnCloseClicked(object sender, EventArgs e)
        {
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
        }

        async void OnSystemTemplateListViewItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            MsgTemplateEntity tempMessageTemplateEntity = e.ItemData as MsgTemplateEntity;
            // A tap on an item of any other type is ignored and the popup stays open.
            if (tempMessageTemplateEntity == null)
                return;
            // The popup closes before the message goes out, so subscribers act once it is gone.
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
            MessagingService.Current.SendMessage<object>("EbaySelectSystemTemplate", tempMessageTemplateEntity);
        }

        async void OnCustomTemplateListViewItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            EbayMsgTemplateEntity TempEbayMsgTemplateEntity = e.ItemData as EbayMsgTemplateEntity;
            if (TempEbayMsgTemplateEntity == null)
                return;
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
            // Custom templates are sent as EbayMsgTemplateEntity under their own key, apart from
            // system MsgTemplateEntity selections.
            MessagingService.Current.SendMessage<object>("EbaySelectCustomTemplate", TempEbayMsgTemplateEntity);
        }

        void OnCustomTemplateTextChanged(object sender, TextChangedEventArgs e)
        {

        }

        void OnSystemTemplateTextChanged(object sender, TextChangedEventArgs e)
        {

        }
    }
}
