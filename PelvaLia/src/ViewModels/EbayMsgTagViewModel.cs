/*
 * Loads the tag list for one eBay message and saves or clears that message's tags. On
 * initialization, a cached expiry time decides the source. Once it has passed, tags come from the
 * API, replace the local SQLite copy, and the expiry moves an hour ahead; otherwise tags are read
 * from SQLite. Before UpdateEbayMsgTag or DeleteEbayMsgTagAsync runs,
 * CurrentSelectedEbayMsgRTTagCustomList must be filled. On success, both methods broadcast that
 * list under "EbayMsgTag", assign it to the current message and write the message to SQLite.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PelvaLia.Helpers;
using PelvaLia.Services;
using PelvaLia.Models;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using PelvaLia.ParamModels;
using System.Windows.Input;
using FormsToolkit;

namespace PelvaLia.ViewModels
{
    public class EbayMsgTagViewModel : BaseViewModel
    {
        /// <summary>
        /// Message whose tags are edited. It stays null with the parameterless constructor, so
        /// update and delete then throw inside their try blocks and end in the failure prompt.
        /// </summary>
        EbayMsgCustomEntity currentEbayMsg = null;

        /// <summary>
        /// Loaders clear and refill this instance in place, so views see item-level changes rather
        /// than a setter notification.
        /// </summary>
        public ObservableCollection<EbayMsgTagCustomEntity> EbayMsgTagCustomEntityCollection
        {
            get
            {
                return ebayMsgTagCustomEntityCollection;
            }
            set
            {
                ebayMsgTagCustomEntityCollection = value;
                RaisePropertyChanged(() => EbayMsgTagCustomEntityCollection);
            }
        }
        ObservableCollection<EbayMsgTagCustomEntity> ebayMsgTagCustomEntityCollection = new ObservableCollection<EbayMsgTagCustomEntity>();


        public List<Guid> CurrentSelectedEbayMsgTagKeyList { get; set; }

        /// <summary>
        /// Tags sent by update and delete. It starts empty, so an update with no selection sends an
        /// empty key array.
        /// </summary>
        public IList<EbayMsgRTTagCustomEntity> CurrentSelectedEbayMsgRTTagCustomList { get; set; } = new List<EbayMsgRTTagCustomEntity>();


        public EbayMsgTagViewModel()
        {
        }

        public EbayMsgTagViewModel(EbayMsgCustomEntity currentEbayMsg, List<Guid> ebayMsgTagKeyList)
        {
            this.currentEbayMsg = currentEbayMsg;
            this.CurrentSelectedEbayMsgTagKeyList = ebayMsgTagKeyList;
        }

        /// <summary>
        /// Awaitable form of InitializeAsync with the same cache check.
        /// </summary>
        public async Task Initialize()
        {
            base.InitializeAsync();

            // The cached value is the UTC time when the local copy goes stale; reaching it forces
            // an API refresh.
            var date = await CacheHelper.GetAsync<DateTime>(nameof(EbayMsgTagViewModel));

            if (DateTime.UtcNow >= date)
            {
                await RefreshDataFromAPIAsync();
            }
            else
            {
                await GetDataFromSqliteAsync();
            }
        }

        /// <summary>
        /// Same branching as Initialize, but returns void so RefreshCommand can bind to it, and
        /// callers cannot await completion.
        /// </summary>
        public override async void InitializeAsync()
        {
            base.InitializeAsync();

            var date = await CacheHelper.GetAsync<DateTime>(nameof(EbayMsgTagViewModel));

            if (DateTime.UtcNow >= date)
            {
                await RefreshDataFromAPIAsync();
            }
            else
            {
                await GetDataFromSqliteAsync();
            }
        }

        public async Task GetDataFromSqliteAsync()
        {
            try
            {
                var ebayMsgTagList = await EbayMsgTagService.GetAllFromSqliteAsync();

                // An empty SQLite result leaves whatever the collection already shows.
                if (ebayMsgTagList.Count > 0)
                {
                    EbayMsgTagCustomEntityCollection.Clear();
                    foreach (var ebayMsgTag in ebayMsgTagList)
                    {
                        EbayMsgTagCustomEntityCollection.Add(ebayMsgTag);
                    }
                }
            }
            catch (Exception e)
            {
                LoggerHelper.Current.Error(e.ToString());
            }
        }

        public async Task RefreshDataFromAPIAsync()
        {
            try
            {
                IsBusy = true;


                // Searches tags across every eBay user key stored in preferences.
                var ebayMsgTagSearchResult = await EbayMsgTagService.SearchEbayMsgTagCustomAsync(new EbayMsgTagCustomSearchParam { EbayUserKeys = UserInfoPreferences.EbayUserKeyList });

                // A failed call and an empty result set different load statuses. In both cases the
                // collection is left unchanged.
                if (!ebayMsgTagSearchResult.IsSuccess)
                {
                    LoggerHelper.Current.Error(ebayMsgTagSearchResult.Message);
                    LoadStatus = LoadMoreStatus.StausError;
                    return;
                }

                if (ebayMsgTagSearchResult.Data == null)
                {
                    CanLoadMore = false;
                    LoadStatus = LoadMoreStatus.StausNodata;
                    return;
                }

                if (ebayMsgTagSearchResult.Data.Count <= 0)
                {
                    CanLoadMore = false;
                    LoadStatus = LoadMoreStatus.StausNodata;
                    return;
                }
                else
                {
                    // Recorded only when at least one tag was returned.
                    AppPreferences.UserHasTag = true;
                }

                EbayMsgTagCustomEntityCollection.Clear();
                foreach (var ebayMsgTag in ebayMsgTagSearchResult.Data)
                {
                    EbayMsgTagCustomEntityCollection.Add(ebayMsgTag);
                }


                // Replaces the SQLite copy with the server list so cached initializations within
                // the hour show the same tags.
                await Services.EbayMsgTagService.BatchDeleteFirstAndAddLaterToSqliteAsync(ebayMsgTagSearchResult.Data);

                LoadStatus = LoadMoreStatus.StausDefault;
                CanLoadMore = true;
            }
            catch (Exception e)
            {
                LoggerHelper.Current.Error(e.ToString());
                LoadStatus = LoadMoreStatus.StausFail;
            }
            finally
            {
                // Runs on every path, errors and empty results included. A refresh at 10:00 UTC
                // that fails still means initializations read SQLite until 11:00.
                await CacheHelper.SetAsync<DateTime>(nameof(EbayMsgTagViewModel), System.DateTime.UtcNow.AddMinutes(60), System.DateTime.Now.AddMinutes(60));

                // Keeps IsBusy true half a second after the work finishes.
                await Task.Delay(500);
                IsBusy = false;
            }
        }


        public async Task UpdateEbayMsgTag()
        {
            try
            {
                // The server receives the message key and the keys of all selected tags, which
                // become the message's tag set.
                var result = await EbayMsgService.UpdateEbayMsgTagAsync(new EbayMsgUpdateTagParam
                {
                    EbayMsgKey = currentEbayMsg.EbayMsgKey,

                    EbayMsgTagKeys = CurrentSelectedEbayMsgRTTagCustomList.Select(q => q.EbayMsgTagKey).ToArray()
                });
                if (result.IsSuccess)
                {
                    // Subscribers listening for "EbayMsgTag" receive the new selection before the
                    // local copy is updated.
                    MessagingService.Current.SendMessage<IList<EbayMsgRTTagCustomEntity>>("EbayMsgTag", CurrentSelectedEbayMsgRTTagCustomList);

                    currentEbayMsg.EbayMsgTagList = CurrentSelectedEbayMsgRTTagCustomList;

                    // Persists the changed message so cached reads of messages show the new tags.
                    await Services.EbayMsgService.BatchUpdateToSqliteAsync(new List<EbayMsgCustomEntity> { currentEbayMsg });

                    PromptHelper.PromptSuccess(LocalResources["Success"], "");
                }
                else
                {
                    PromptHelper.PromptFailure(LocalResources["Failure"], "");
                }
            }
            catch (Exception e)
            {
                PromptHelper.PromptFailure(LocalResources["Failure"], "");

                LoggerHelper.Current.Error(e.ToString());
            }
        }

        /// <summary>
        /// Asks the server to remove the tags of the current message by its key. On success it runs
        /// the same broadcast, assignment and SQLite write as UpdateEbayMsgTag, using
        /// CurrentSelectedEbayMsgRTTagCustomList.
        /// </summary>
        public async Task DeleteEbayMsgTagAsync()
        {
            try
            {
                var result = await EbayMsgService.DeleteEbayMsgTagAsync(new EbayMsgRTTagBulkDeleteParam
                {
                    EbayMsgKeys = new Guid[] { currentEbayMsg.EbayMsgKey }
                });
                if (result.IsSuccess)
                {
                    MessagingService.Current.SendMessage<IList<EbayMsgRTTagCustomEntity>>("EbayMsgTag", CurrentSelectedEbayMsgRTTagCustomList);

                    currentEbayMsg.EbayMsgTagList = CurrentSelectedEbayMsgRTTagCustomList;

                    await Services.EbayMsgService.BatchUpdateToSqliteAsync(new List<EbayMsgCustomEntity> { currentEbayMsg });

                    // The prompt title joins the "Delete" and "Success" resource strings.
                    PromptHelper.PromptSuccess(LocalResources["Delete"] + LocalResources["Success"], "");
                }
                else
                {
                    PromptHelper.PromptFailure(LocalResources["Delete"] + LocalResources["Failure"], "");
                }
            }
            catch (Exception e)
            {
                PromptHelper.PromptFailure(LocalResources["Delete"] + LocalResources["Failure"], "");
                LoggerHelper.Current.Error(e.ToString());
            }
        }

        ICommand refreshCommand;
        /// <summary>
        /// Created on first access and reused; executing it reruns the cache check in
        /// InitializeAsync.
        /// </summary>
        public ICommand RefreshCommand =>
            refreshCommand ?? (refreshCommand = new Command(InitializeAsync));
    }
}
