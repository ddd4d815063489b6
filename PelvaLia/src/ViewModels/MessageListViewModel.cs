/*
 * Shows the user's messages with paging, backed by the remote message service and a local SQLite
 * copy. InitializeAsync picks the source. Within five minutes of the last API refresh it reads the
 * first page from SQLite; otherwise it refreshes from the API, which also writes the fetched page
 * to SQLite and stamps a new five-minute expiry. currentPage and RecordCount are shared by every
 * loader, and RecordCount bounds CanLoadMoreItems, which gates LoadMoreItemsCommand. Deleting
 * marks a message as not displayed on the server, then removes it locally by the ItemIndex that
 * the view sets.
 */
using PelvaLia.Helpers;
using PelvaLia.ParamModels;
using PelvaLia.Services;
using System.Collections.ObjectModel;
using System.Linq;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using PelvaLia.Models;
using PelvaLia.Views.Shared;
using Rg.Plugins.Popup.Services;

namespace PelvaLia.ViewModels
{
    public class MessageListViewModel : BaseViewModel
    {
        private ObservableCollection<MobileBaseMessageEntity> messageCollection = new ObservableCollection<MobileBaseMessageEntity>();

        public ObservableCollection<MobileBaseMessageEntity> MessageCollection
        {
            get { return messageCollection; }
            set
            {
                messageCollection = value;
                RaisePropertyChanged(() => MessageCollection);
            }
        }

        /// <summary>
        /// 記錄刪除的 Item Index
        /// </summary>
        internal int ItemIndex { get; set; }


        /// <summary>
        /// Next page number to request from the API; it is 1-based and advances after each
        /// successful fill.
        /// </summary>
        private int currentPage = 1;

        /// <summary>
        /// Total number of messages known, taken from SQLite or the API; it is compared with the
        /// collection size to decide whether more can be loaded.
        /// </summary>
        public int RecordCount = 0;

        int pageSize = 10;

        public MessageListViewModel()
        { }

        public async override void InitializeAsync()
        {
            base.InitializeAsync();
            // Expiry timestamp written by RefreshDataFromAPIAsync; while the current time is
            // before it, the local copy is read instead of calling the API.
            var cacheValidity = await CacheHelper.GetAsync<DateTime>("MessagePagedListCacheKey", true);
            if (DateTime.Now < cacheValidity)
            {
                ToastHelper.Current.DebugSendToast(".");
                await GetDataFromSqliteAsync();
            }
            else
            {
                await RefreshDataFromAPIAsync();
            }
        }

        /// <summary>
        /// 從 Sqlite 取得資料
        /// </summary>
        public async Task GetDataFromSqliteAsync()
        {
            IsBusy = true;

            CanLoadMore = false;
            // Paging restarts here. After a non-empty read, currentPage is 2, so the next
            // load-more asks the API for page 2.
            currentPage = 1;
            RecordCount = 0;
            try
            {
                var messageList = await MessageService.GetMessageFromSqlite(pageSize: pageSize);
                // The count covers the whole local table, not just the page. With 23 stored rows
                // and pageSize 10, the view shows 10 items and load-more stays enabled because 10
                // < 23.
                var recordCount = await ServiceBase<MobileBaseMessageEntity>.TableQueryFromSqliteAsync().CountAsync();
                MessageCollection.Clear();
                if (messageList.IsNoData())
                {
                    LoadStatus = LoadMoreStatus.StausNodata;
                    return;
                }
                foreach (var item in messageList)
                {
                    MessageCollection.Add(item);
                }
                RecordCount = recordCount;
                currentPage++;

                LoadStatus = LoadMoreStatus.StausDefault;
            }
            catch (Exception e)
            {
                LoadStatus = LoadMoreStatus.StausError;
                LoggerHelper.Current.Error(e.ToString());
            }
            finally
            {
                IsBusy = false;
                // CanLoadMore stays off during the read and is restored here whatever the outcome.
                CanLoadMore = true;
            }
        }

        /// <summary>
        /// 清除數據，重新從 Api 獲取數据
        /// </summary>
        public async Task RefreshDataFromAPIAsync()
        {
            try
            {
                IsBusy = true;

                CanLoadMore = false;
                currentPage = 1;
                RecordCount = 0;
                var result = await MessageService.SearchMessageAsync(new MobileMessageSearchParam
                {
                    Pager =
                    {
                        PageSize = pageSize,
                        CurrentPage = currentPage
                    }
                });

                MessageCollection.Clear();
                // On failure, the status is taken from the service result rather than set to a
                // fixed error value.
                if (!result.IsSuccess)
                {
                    LoggerHelper.Current.Error(result.Message);
                    LoadStatus = result.LoadStatus;
                    return;
                }
                if (result.Data == null)
                {
                    LoadStatus = LoadMoreStatus.StausNodata;
                    return;
                }

                if (result.Data.ListData.IsNoData())
                {
                    LoadStatus = LoadMoreStatus.StausNodata;
                }
                else
                {
                    foreach (var item in result.Data.ListData)
                    {
                        MessageCollection.Add(item);
                    }
                    // Example: RecordCount 23 with pageSize 10 leaves 10 items shown and
                    // currentPage at 2. Pages 2 and 3 then bring the count to 23.
                    RecordCount = result.Data.RecordCount;
                    currentPage++;

                    LoadStatus = LoadMoreStatus.StausDefault;
                    // Stores the fetched page locally, so a later InitializeAsync within the
                    // expiry window can show it from SQLite.
                    ServiceBase<MobileBaseMessageEntity>.BatchUpdateToSqliteAsync(result.Data.ListData);
                }
            }
            catch (Exception e)
            {
                LoadStatus = LoadMoreStatus.StausError;
                LoggerHelper.Current.Error(e.ToString());
            }
            finally
            {
                // Runs after success and failure alike, so any refresh attempt marks the local
                // copy as current for the next five minutes.
                await CacheHelper.SetAsync("MessagePagedListCacheKey", DateTime.Now.AddMinutes(5), DateTime.Now.AddMinutes(5), true);
                await Task.Delay(100);
                IsBusy = false;
                CanLoadMore = true;
            }
        }

        /// <summary>
        /// 加載更多資料
        /// </summary>
        public async void LoadMoreDataFromAPIAsync()
        {
            try
            {
                IsBusy = true;

                CanLoadMore = false;
                // Requests the current page without resetting anything, appending to what is
                // already shown.
                var result = await MessageService.SearchMessageAsync(new MobileMessageSearchParam
                {
                    Pager =
                    {
                        PageSize = pageSize,
                        CurrentPage = currentPage
                    }
                });

                if (!result.IsSuccess)
                {
                    LoadStatus = LoadMoreStatus.StausError;
                    return;
                }
                // An empty page means the server has nothing more. RecordCount is lowered to the
                // shown count, so CanLoadMoreItems becomes false.
                if (result.Data.ListData.IsNoData())
                {
                    RecordCount = messageCollection.Count;
                    LoadStatus = LoadMoreStatus.StausEnd;
                    return;
                }
                foreach (var item in result.Data.ListData)
                {
                    MessageCollection.Add(item);
                }
                RecordCount = result.Data.RecordCount;
                // Example: after page 3 of a 23-record list, the collection holds 23, equal to
                // RecordCount, so the status becomes end.
                if (messageCollection.Count >= RecordCount)
                {
                    LoadStatus = LoadMoreStatus.StausEnd;
                }
                else
                {
                    LoadStatus = LoadMoreStatus.StausDefault;
                }

                ServiceBase<MobileBaseMessageEntity>.BatchUpdateToSqliteAsync(result.Data.ListData);
                currentPage++;
            }
            catch (Exception e)
            {
                LoadStatus = LoadMoreStatus.StausError;
                LoggerHelper.Current.Error(e.ToString());
            }
            finally
            {
                IsBusy = false;
                CanLoadMore = true;
            }
        }

        /// <summary>
        /// 刪除信息
        /// </summary>
        /// <param name="message"></param>
        public async void DeleteMessage(MobileBaseMessageEntity message)
        {
            // A null message gets a failure prompt and no server call.
            if (message == null)
            {
                PromptHelper.PromptFailure(LocalResources["Failure"], $"");
                return;
            }
            try
            {
                var result = await MessageService.UpdateMessageIsNotDisplayAsync(new MobileReadMessageUpdateParam
                {
                    MessageKey = message.MessageKey
                });

                if (result.IsSuccess)
                {
                    PromptHelper.PromptSuccess(LocalResources["Success"], $"");
                    await ServiceBase<MobileBaseMessageEntity>.DeleteFromSqliteAsync(message.MessageKey);
                    // Removal by position relies on ItemIndex having been set for this row before
                    // the call.
                    MessageCollection.RemoveAt(ItemIndex);
                }
                else
                {
                    PromptHelper.PromptFailure(LocalResources["Failure"], $"");
                    return;
                }

                MessageCollection.Remove(message);
                // Assigning the same instance raises PropertyChanged for MessageCollection, so
                // bindings to the property refresh.
                MessageCollection = MessageCollection;
                // Keeps RecordCount in step with the shortened list for CanLoadMoreItems.
                RecordCount--;
            }
            catch (Exception e)
            {
                LoggerHelper.Current.Error(e.ToString());
                PromptHelper.PromptFailure(LocalResources["Failure"], $"");
            }
        }

        /// <summary>
        /// 刪除信息
        /// </summary>
        public async void OnItemDelete()
        {
            // 選中的 Item index >= 0
            if (ItemIndex >= 0)
            {
                // Deletes the entry at ItemIndex. Unlike DeleteMessage, it reports through a
                // toast, updates only the collection and the local store, and leaves RecordCount
                // unchanged.
                var baseMessageEntity = MessageCollection[ItemIndex];
                var result = await MessageService.UpdateMessageIsNotDisplayAsync(new MobileReadMessageUpdateParam
                {
                    MessageKey = baseMessageEntity.MessageKey
                });

                if (result.IsSuccess)
                {
                    ToastHelper.Current.SendToast(LocalResources["Success"]);
                    await ServiceBase<MobileBaseMessageEntity>.DeleteFromSqliteAsync(baseMessageEntity.MessageKey);
                    MessageCollection.RemoveAt(ItemIndex);
                }
                else
                {
                    ToastHelper.Current.SendToast(LocalResources["Failure"]);
                }
            }
        }

        public async void DeleteConfirm(object obj)
        {
            // A confirm popup is pushed only when none is already on the popup stack, so repeated
            // taps don't stack dialogs.
            var popup = PopupNavigation.Instance.PopupStack.FirstOrDefault(page => page is ConfirmPage);
            if (popup == null)
            {
                var messageBase = obj as MobileBaseMessageEntity;

                // The entity and the tag string are handed to ConfirmPage; no deletion starts in
                // this method.
                await PopupNavigation.Instance.PushAsync(new ConfirmPage(LocalResources["Confirm"] + " " + LocalResources["Delete"] + " Message ?", LocalResources["Delete"], "EbayMessageListDeleteConfirm", messageBase));
            }
        }

        /// <summary>
        /// Each read builds a new command. A parameter that is not a message entity reaches the
        /// popup as null.
        /// </summary>
        public Command<object> DeleteCommand => new Command<object>(DeleteConfirm);

        public ICommand RefreshCommand
        {
            get
            {
                // Refresh goes through InitializeAsync, so within the expiry window it reloads
                // from SQLite rather than the API.
                return new Command(InitializeAsync);
            }
        }

        public ICommand SearchCommand
        {
            get
            {
                return new Command(async () =>
                {
                    // Search always calls the API, skipping the expiry check.
                    await RefreshDataFromAPIAsync();
                });
            }
        }

        public ICommand LoadMoreItemsCommand
        {
            get
            {
                // The command consults CanLoadMoreItems to decide whether load-more may run.
                return new Command(LoadMoreDataFromAPIAsync, CanLoadMoreItems);
            }
        }

        private bool CanLoadMoreItems()
        {
            return MessageCollection.Count < RecordCount;
        }
    }
}
