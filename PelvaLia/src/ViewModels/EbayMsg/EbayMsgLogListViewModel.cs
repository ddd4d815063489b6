/*
 * Declares a view model class that has only an empty parameterless constructor and no other
 * members.
 */
using Xamarin.Essentials;

namespace PelvaLia.ViewModels.EbayMsg
{
    class EbayMsgLogListViewModel
    {
        public EbayMsgLogListViewModel()
        {
        }
    }
}
