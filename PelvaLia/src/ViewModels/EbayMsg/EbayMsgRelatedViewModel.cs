/*
 * Shows the eBay messages tied to one buyer and one item, taken either from the eBay message
 * service or from a local SQLite table. InitializeAsync reads a cached expiry time keyed by the
 * class name, buyer ID and item ID. Once that time has passed it calls the API, and otherwise it
 * reads SQLite. The API path refills the bound collection, writes the rows to SQLite and pushes
 * the expiry five minutes ahead. CopyCommand puts one message's user text on the clipboard.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Newtonsoft.Json;
using PelvaLia.Helpers;
using PelvaLia.Models;

using PelvaLia.ParamModels;
using PelvaLia.Services;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace PelvaLia.ViewModels.EbayMsg
{
    /// <summary>
    /// Ebay相关订单Message集合
    /// </summary>
    public class EbayMsgRelatedViewModel : BaseListViewModel
    {
        #region Member Variable
        /// <summary>
        /// The buyer and item IDs are fixed at construction; they filter the SQLite query, form the
        /// API search and make up the cache key.
        /// </summary>
        private string ebayBuyerID;
        private string ebayItemID;
        private ObservableCollection<EbayMsgRelatedEntity> ebayMsgRelatedEntityCollection = new ObservableCollection<EbayMsgRelatedEntity>();

        /// <summary>
        /// The setter raises change notification for a replaced collection, while the load methods
        /// clear and refill the existing instance instead.
        /// </summary>
        public ObservableCollection<EbayMsgRelatedEntity> EbayMsgRelatedEntityCollection
        {
            get { return ebayMsgRelatedEntityCollection; }
            set
            {
                ebayMsgRelatedEntityCollection = value;
                RaisePropertyChanged(() => EbayMsgRelatedEntityCollection);
            }
        }
        #endregion

        #region Contructor

        /// <summary>
        /// buyerID,itemID
        /// </summary>

        public EbayMsgRelatedViewModel(string ebayBuyerID, string ebayItemID)
        {

            this.ebayBuyerID = ebayBuyerID;
            this.ebayItemID = ebayItemID;

        }

        #endregion

        #region Initialize data

        public override async void InitializeAsync()
        {
            // This key must match the one written in the finally block of RefreshDataFromAPIAsync,
            // which builds the same three parts by interpolation.
            var expirationTime = await CacheHelper.GetAsync<DateTime>(this.GetType().Name + this.ebayBuyerID + this.ebayItemID, true);
            if (DateTime.Now >= expirationTime)
            {
                await RefreshDataFromAPIAsync();
                return;
            }
            else
            {
                await GetDataFromSqliteAsync();
            }
        }

        #region  从Sqlite获取数据

        public override async Task GetDataFromSqliteAsync()
        {
            try
            {
                var entities = await EbayMsgService.TableQueryFromSqliteAsync<EbayMsgRelatedEntity>().Where(q=>q.EbayBuyerID==this.ebayBuyerID&&q.EbayItemID==this.ebayItemID).ToListAsync();
                // When no rows match, the collection is left as it was rather than cleared.
                if (entities.Count > 0 )
                {
                    EbayMsgRelatedEntityCollection.Clear();
                    foreach (var item in entities)
                    {
                        // SQLite holds the picture URL list only as JSON text, so SmallPictureUrl
                        // is rebuilt from it for binding.
                        item.SmallPictureUrl = JsonConvert.DeserializeObject<IList<string>>(item.SmallPictureUrlJson);
                        EbayMsgRelatedEntityCollection.Add(item);

                    }
                }

            }
            catch (Exception ex)
            {

                LoggerHelper.Current.Error(ex.ToString());
            }
        }
        #endregion

        #region 从API刷新数据

        public override async Task RefreshDataFromAPIAsync()
        {
            try
            {
                IsBusy = true;
                CanLoadMore = false;

                var result = await EbayMsgService.SearchRelatedEbayMsg(new EbayMsgRelatedSearchParam()
                {                    
                    EbayBuyerID = this.ebayBuyerID,
                    EbayItemID = this.ebayItemID,

                });

                // On a failed result or a null Data, the method returns before touching the
                // collection, so earlier items stay on screen.
                if (!result.IsSuccess)
                {
                    LoggerHelper.Current.Error(result.Message);
                    LoadStatus = LoadMoreStatus.StausError;
                    return;
                }

                if (result.Data == null)
                {
                    CanLoadMore = false;
                    LoadStatus = LoadMoreStatus.StausNodata;
                    return;
                }
                EbayMsgRelatedEntityCollection.Clear();
                foreach (var item in result.Data)
                {
                    // The URL list is turned into JSON before the batch write, because the SQLite
                    // row keeps only the string form that GetDataFromSqliteAsync reads back.
                    item.SmallPictureUrlJson = JsonConvert.SerializeObject(item.SmallPictureUrl);
                    EbayMsgRelatedEntityCollection.Add(item);
                }

                await EbayMsgService.BatchInsertOrReplaceToSqliteAsync(result.Data);

                LoadStatus = LoadMoreStatus.StausDefault;
                CanLoadMore = true;

            }
            catch (Exception ex)
            {
                LoggerHelper.Current.Error(ex.ToString());
                LoadStatus = LoadMoreStatus.StausFail;
            }
            finally
            {
                // This runs after success, failure and exceptions alike, so any API attempt puts
                // off the next API call by five minutes, and a load within that window reads
                // SQLite instead.
                await CacheHelper.SetAsync(
                    $"{this.GetType().Name}{this.ebayBuyerID}{this.ebayItemID}",
                    DateTime.Now.AddMinutes(5),
                    DateTime.Now.AddMinutes(5),
                    true);
                IsBusy = false;
            }
        }

        #endregion



        #endregion

        #region 复制到剪贴板
        public async void Copy(object obj)
        {
            try
            {

                // An argument that is not an EbayMsgRelatedEntity makes the cast null, and the
                // resulting exception is caught and logged below.
                await Clipboard.SetTextAsync((obj as EbayMsgRelatedEntity).EbayUserInputtedText);

                // 6.提示

                if (Clipboard.HasText)
                {
                    PromptHelper.PromptSuccess(LocalResources["CopySuccessfullyToClipboard"], string.Empty);
                }

            }
            catch (Exception ex)
            {
                LoggerHelper.Current.Error(ex.ToString());
            }
        }

        /// <summary>
        /// Each read of this property builds a new Command that wraps Copy.
        /// </summary>
        public Command<object> CopyCommand => new Command<object>(Copy);
        #endregion
    }
}
