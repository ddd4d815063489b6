/*
 * A popup page for choosing tags for one message, with all state held in a view model built from
 * the message and its preselected tag keys. On appearing, it awaits the view model's
 * initialization, then marks the list items whose keys are preselected. OK turns the list's
 * selected items into new relation entries, closes the popup, then saves them, or deletes if none
 * are selected. Remove deletes without looking at the selection.
 */
using PelvaLia.Models;
using PelvaLia.ViewModels;
using Rg.Plugins.Popup.Services;
using Syncfusion.ListView.XForms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelvaLia.Views.EbayMsg
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EbayMsgTagBKPage
    {
        /// <summary>
        /// Shared by every handler below; created once in the constructor and also used as the
        /// binding context.
        /// </summary>
        EbayMsgTagViewModel viewModel;

        public EbayMsgTagBKPage(EbayMsgCustomEntity currentEbayMsg, List<Guid> ebayMsgTagKeyList)
        {
            InitializeComponent();

            this.BindingContext = viewModel = new EbayMsgTagViewModel(currentEbayMsg, ebayMsgTagKeyList);
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // initial ebayMsgTag
            await viewModel.Initialize();

            // Runs only after Initialize is awaited, so the lookup searches the collection as it
            // stands after initialization.
            foreach (var ebayMsgTagKey in viewModel.CurrentSelectedEbayMsgTagKeyList)
            {
                var m = viewModel.EbayMsgTagCustomEntityCollection.Where(q => q.EbayMsgTagKey == ebayMsgTagKey).FirstOrDefault();
                // A preselected key with no matching tag entry is skipped.
                if (m != null)
                    listView.SelectedItems.Add(m);
            }
        }

        void OnListViewItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {

        }

        async void OnCloseEbayUserClicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync(true);
        }

        async void OnOKClicked(object sender, EventArgs e)
        {
            // Cleared first so the list holds only the current selection and not entries from an
            // earlier OK.
            viewModel.CurrentSelectedEbayMsgRTTagCustomList.Clear();

            foreach (EbayMsgTagCustomEntity m in listView.SelectedItems)
            {
                EbayMsgRTTagCustomEntity ebayMsgRTTagCustomEntity = new EbayMsgRTTagCustomEntity();
                // Each entry gets a fresh key, while the tag and tag key are copied from the
                // selected item.
                ebayMsgRTTagCustomEntity.EbayMsgRTTagKey = Guid.NewGuid(); ;
                ebayMsgRTTagCustomEntity.EbayMsgTag = m.EbayMsgTag;
                ebayMsgRTTagCustomEntity.EbayMsgTagKey = m.EbayMsgTagKey;

                viewModel.CurrentSelectedEbayMsgRTTagCustomList.Add(ebayMsgRTTagCustomEntity);
            }

            // The popup closes before the save or delete is awaited.
            await PopupNavigation.Instance.PopAsync(true);

            // Zero selected tags takes the same delete path as the Remove button.
            if (viewModel.CurrentSelectedEbayMsgRTTagCustomList.Count > 0)
            {
                // update RT Tag
                await viewModel.UpdateEbayMsgTag();
            }
            else
            {
                await viewModel.DeleteEbayMsgTagAsync();
            }
        }

        async void OnRemoveClicked(object sender, EventArgs e)
        {
            viewModel.CurrentSelectedEbayMsgRTTagCustomList.Clear();

            await PopupNavigation.Instance.PopAsync(true);

            await viewModel.DeleteEbayMsgTagAsync();
        }

        async void PullToRefreshRefreshing(object sender, EventArgs e)
        {
            // The indicator stays on for a fixed 1000 ms.
            pullToRefresh.IsRefreshing = true;

            viewModel.InitializeAsync();

            //Delay the loading indicator to show it simple
            await Task.Delay(1000);
            pullToRefresh.IsRefreshing = false;
        }

        private void ListViewSelectionChanged(object sender, ItemSelectionChangedEventArgs e)
        {
        }
    }
}
