/*
 * A Xamarin.Forms list cell for eBay listing marketing entries that passes binding-context changes
 * to the base class only for EbayListingMarketingEntity contexts.
 */
using Newtonsoft.Json;
using PelvaLia.Helpers;
using PelvaLia.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelvaLia.Views.Listing.ListingMarketing
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListingMarketingItemViewCell : ViewCell
    {
        public ListingMarketingItemViewCell()
        {
            InitializeComponent();
        }
        protected override void OnBindingContextChanged()
        {
            // A null or differently typed context returns before the base call, so the
            // BindingContextChanged event is not raised for it.
            if (!(BindingContext is EbayListingMarketingEntity))
            {
                return;
            }
            base.OnBindingContextChanged();
        }
    }
}
