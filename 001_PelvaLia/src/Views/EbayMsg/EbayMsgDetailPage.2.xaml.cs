using Xamarin.Forms;

using PelvaLia.Controls;
using Rg.Plugins.Popup.Extensions;

namespace PelvaLia.Views.EbayMsg
{
    public partial class EbayMsgDetailPage : CustomBaseContentPage
    {
        private void ShowBigPicture(string smallPictureUrl)
        {
            PopupBigPicture(smallPictureUrl);
        }
    }
}
