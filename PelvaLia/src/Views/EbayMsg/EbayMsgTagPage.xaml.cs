/*
 * A popup page that lets the user pick tags for one message. On appearing it loads the view model,
 * then preselects the list items whose tag key appears in the key list passed to the constructor.
 * OK rebuilds the view model's selected tag list from the list selection, closes the popup, then
 * updates the tags or deletes them depending on whether anything was chosen. Remove clears the
 * selection and deletes. Cancel only closes.
 */
namespace PelvaLia.Views.EbayMsg
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using PelvaLia.Models;
    using PelvaLia.ViewModels;
    using Rg.Plugins.Popup.Services;
    using Syncfusion.SfPullToRefresh.XForms;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    // Learn more about making custom code visible in the Xamarin.Forms previewer
    // by visiting https://aka.ms/xamarinforms-previewer
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EbayMsgTagPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        #region Fields

        private EbayMsgTagViewModel viewModel;

        #endregion

        public EbayMsgTagPage(EbayMsgCustomEntity currentEbayMsg, List<Guid> ebayMsgTagKeyList)
        {
            this.InitializeComponent();
            this.BindingContext = this.viewModel = new EbayMsgTagViewModel(currentEbayMsg, ebayMsgTagKeyList);
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // The load must finish first, because the loop below searches the collection it fills.
            // A key with no matching entry is skipped.
            await this.viewModel.Initialize();

            foreach (var ebayMsgTagKey in this.viewModel.CurrentSelectedEbayMsgTagKeyList)
            {
                var defaultQuoteTemplateList = this.viewModel.EbayMsgTagCustomEntityCollection.Where(q => q.EbayMsgTagKey == ebayMsgTagKey).FirstOrDefault();
                if (defaultQuoteTemplateList != null)
                {
                    this.listView.SelectedItems.Add(defaultQuoteTemplateList);
                }
            }
        }

        /// <summary>
        /// Empties the selection, closes the popup, then deletes, the same outcome as pressing OK
        /// with nothing selected.
        /// </summary>
        private async void OnRemoveClicked(object sender, EventArgs e)
        {
            this.viewModel.CurrentSelectedEbayMsgRTTagCustomList.Clear();
            await PopupNavigation.Instance.PopAsync(true);
            await this.viewModel.DeleteEbayMsgTagAsync();
        }

        private async void OnOKClicked(object sender, EventArgs e)
        {
            // The list is rebuilt from scratch on each press, and every selected tag gets a fresh
            // relation key.
            this.viewModel.CurrentSelectedEbayMsgRTTagCustomList.Clear();
            foreach (EbayMsgTagCustomEntity ebayTag in this.listView.SelectedItems)
            {
                EbayMsgRTTagCustomEntity ebayMsgRTTagCustomEntity = new EbayMsgRTTagCustomEntity();
                ebayMsgRTTagCustomEntity.EbayMsgRTTagKey = Guid.NewGuid();
                ebayMsgRTTagCustomEntity.EbayMsgTag = ebayTag.EbayMsgTag;
                ebayMsgRTTagCustomEntity.EbayMsgTagKey = ebayTag.EbayMsgTagKey;
                this.viewModel.CurrentSelectedEbayMsgRTTagCustomList.Add(ebayMsgRTTagCustomEntity);
            }

            await PopupNavigation.Instance.PopAsync(true);
            // For example, two selected tags give a count of 2 and an update, while zero selected
            // tags take the delete branch.
            if (this.viewModel.CurrentSelectedEbayMsgRTTagCustomList.Count > 0)
            {
                await this.viewModel.UpdateEbayMsgTag();
            }
            else
            {
                await this.viewModel.DeleteEbayMsgTagAsync();
            }
        }

        private async void OnCancelClicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync(true);
        }

        private async void PullToRefreshRefreshing(object sender, EventArgs e)
        {
            this.pullToRefresh.IsRefreshing = true;
            // This call is not awaited, so the spinner shows for a fixed one second rather than
            // until the reload ends.
            this.viewModel.InitializeAsync();
            await System.Threading.Tasks.Task.Delay(1000);
            this.pullToRefresh.IsRefreshing = false;
        }
    }
}
