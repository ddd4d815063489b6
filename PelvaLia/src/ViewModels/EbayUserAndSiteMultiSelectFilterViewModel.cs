using PelvaLia.Helpers;
using PelvaLia.Models;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace PelvaLia.ViewModels
{
    /// <summary>
    /// 多选筛选：eBay账号、站点、刊登类型、货币（同步加载，页面OnAppearing随即按当前选择勾选）
    /// </summary>
    public class EbayUserAndSiteMultiSelectFilterViewModel : BaseViewModel
    {
        public ObservableCollection<ShortNameEntity> ShortNameEntityCollection { get; } = new ObservableCollection<ShortNameEntity>();

        public ObservableCollection<EbaySiteEntity> EbaySiteEntityCollection { get; } = new ObservableCollection<EbaySiteEntity>();

        public ObservableCollection<NameValueEntity> ListingTypeCollection { get; } = new ObservableCollection<NameValueEntity>();

        public ObservableCollection<string> CurrencyCCodeCollection { get; } = new ObservableCollection<string>();

        private bool? ebayUserSelectAllCheckBoxIsChecked;
        public bool? EbayUserSelectAllCheckBoxIsChecked
        {
            get => ebayUserSelectAllCheckBoxIsChecked;
            set { ebayUserSelectAllCheckBoxIsChecked = value; RaisePropertyChanged(() => EbayUserSelectAllCheckBoxIsChecked); }
        }

        private bool? ebaySiteSelectAllCheckBoxIsChecked;
        public bool? EbaySiteSelectAllCheckBoxIsChecked
        {
            get => ebaySiteSelectAllCheckBoxIsChecked;
            set { ebaySiteSelectAllCheckBoxIsChecked = value; RaisePropertyChanged(() => EbaySiteSelectAllCheckBoxIsChecked); }
        }

        private bool? listingTypeSelectAllCheckBoxIsChecked;
        public bool? ListingTypeSelectAllCheckBoxIsChecked
        {
            get => listingTypeSelectAllCheckBoxIsChecked;
            set { listingTypeSelectAllCheckBoxIsChecked = value; RaisePropertyChanged(() => ListingTypeSelectAllCheckBoxIsChecked); }
        }

        public override void InitializeAsync()
        {
            try
            {
                ShortNameEntityCollection.Clear();
                var conn = SqliteHelper.Current.db.GetConnection();
                using (conn.Lock())
                {
                    foreach (var item in conn.Table<ShortNameEntity>().ToList().Where(q => q.EbayUserKey != Guid.Empty))
                        ShortNameEntityCollection.Add(item);
                }

                EbaySiteEntityCollection.Clear();
                foreach (var item in ConstanceHelper.GetEbaySiteEntitys())
                    EbaySiteEntityCollection.Add(item);

                ListingTypeCollection.Clear();
                foreach (var item in ConstanceHelper.GetListingType())
                    ListingTypeCollection.Add(item);

                CurrencyCCodeCollection.Clear();
                foreach (var item in ConstanceHelper.GetCurrencyEntitys())
                    CurrencyCCodeCollection.Add(item.CurrencyCode);

                var ebayUsers = AppPreferences.CurrentSelectedEbayUserList;
                var ebaySites = AppPreferences.CurrentSelectedEbaySiteList;
                var listingTypes = AppPreferences.CurrentSelectedListingTypeList;
                EbayUserSelectAllCheckBoxIsChecked = ShortNameEntityCollection.All(a => ebayUsers.Any(q => q.EbayUserKey == a.EbayUserKey));
                EbaySiteSelectAllCheckBoxIsChecked = EbaySiteEntityCollection.All(a => ebaySites.Any(q => q.EbaySiteID == a.EbaySiteID));
                ListingTypeSelectAllCheckBoxIsChecked = ListingTypeCollection.All(a => listingTypes.Any(q => q.Value == a.Value));
                LoadStatus = LoadMoreStatus.StausDefault;
            }
            catch (Exception ex)
            {
                LoggerHelper.Current.Error(ex.ToString());
                LoadStatus = LoadMoreStatus.StausFail;
            }
        }
    }
}
