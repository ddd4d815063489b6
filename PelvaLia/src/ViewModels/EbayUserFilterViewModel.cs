using PelvaLia.Helpers;
using PelvaLia.Models;
using PelvaLia.Services;
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Forms;

namespace PelvaLia.ViewModels
{
    /// <summary>
    /// eBay账号单选（含All）
    /// </summary>
    public class EbayUserFilterViewModel : BaseViewModel
    {
        public ObservableCollection<ShortNameEntity> ShortNameEntityCollection { get; } = new ObservableCollection<ShortNameEntity>();

        public override async void InitializeAsync()
        {
            try
            {
                IsBusy = true;
                var list = await EbayUserService.GetAllFromSqliteAsync();
                var currentEbayUserKey = AppPreferences.CurrentSelectedEbayUser.EbayUserKey;

                ShortNameEntityCollection.Clear();
                foreach (var item in list)
                {
                    item.Selected = item.EbayUserKey == currentEbayUserKey;
                    ShortNameEntityCollection.Add(item);
                }

                LoadStatus = ShortNameEntityCollection.Count == 0 ? LoadMoreStatus.StausNodata : LoadMoreStatus.StausDefault;
            }
            catch (Exception ex)
            {
                LoggerHelper.Current.Error(ex.ToString());
                LoadStatus = LoadMoreStatus.StausFail;
            }
            finally
            {
                IsBusy = false;
            }
        }

        public ICommand RefreshCommand => new Command(InitializeAsync);
    }

    /// <summary>
    /// 消息中心的eBay账号单选
    /// </summary>
    public class EbayUserEbayMsgFilterViewModel : EbayUserFilterViewModel
    {
    }
}
