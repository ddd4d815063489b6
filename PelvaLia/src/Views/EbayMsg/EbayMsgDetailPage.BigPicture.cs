/*
 * Shows a message's enlarged picture by passing the small picture's URL straight to
 * PopupBigPicture.
 */
using Xamarin.Forms;

using PelvaLia.Controls;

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
