/*
 * Backs a comment list page. It loads the user's comments from the server or from the local SQLite
 * copy into an observable collection and switches between the empty-state view and the list view.
 * It shows a toast instead of opening the add page once three comments exist. Initialize must run
 * first, because it stores the page used for navigation and uses a cached expiry time to decide
 * whether to reload from SQLite after a server refresh. Each server refresh writes its result to
 * SQLite and pushes that expiry sixty minutes ahead, even when the refresh fails.
 */
using PelvaLia.Helpers;
using PelvaLia.Models;
using PelvaLia.ParamModels;
using PelvaLia.Services;
using PelvaLia.Views.Account;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace PelvaLia.ViewModels.Account
{
    public class CommentListViewModelBK : BaseViewModel
    {
        #region public property

        /// <summary>
        /// The refresh methods clear and refill the backing field's instance instead of calling
        /// this setter, so bindings keep the same collection object.
        /// </summary>
        public ObservableCollection<MobileCommentEntity> CommentCollection
        {
            get => commentCollection;
            set
            {
                commentCollection = value;
                RaisePropertyChanged(() => CommentCollection);
            }
        }

        private bool noCommentIsVisible;
        /// <summary>
        /// Set true on a server error, a null result or an empty list, and set false whenever
        /// comments are loaded.
        /// </summary>
        public bool NoCommentIsVisible
        {
            get => noCommentIsVisible;
            set
            {
                noCommentIsVisible = value;
                RaisePropertyChanged(() => NoCommentIsVisible);
            }
        }

        private bool commentListIsVisible;
        /// <summary>
        /// Changed only on a successful load, so a failed refresh leaves its previous value in
        /// place.
        /// </summary>
        public bool CommentListIsVisible
        {
            get => commentListIsVisible;
            set
            {
                commentListIsVisible = value;
                RaisePropertyChanged(() => CommentListIsVisible);
            }
        }

        internal int ItemIndex { get; set; }

        /// <summary>
        /// Its navigation stack receives the add page; it stays null until Initialize runs.
        /// </summary>
        public Page CurrentPage { get; set; }

        #endregion

        #region public method

        private ObservableCollection<MobileCommentEntity> commentCollection = new ObservableCollection<MobileCommentEntity>();

        /// <summary>
        /// Because this method is async void, the caller regains control at the first await and
        /// cannot wait for it to finish.
        /// </summary>
        public async void Initialize(Page page)
        {
            LoggerHelper.Current.Debug("3 CommentListViewModel----Initialize--" + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString("00"));

            var cacheExpiration = await CacheHelper.GetAsync<DateTime>("CommentListCacheKey"); // 快取檢查

            CurrentPage = page;

            // With a stored expiry of 10:00 and a current UTC time of 10:05, only the server
            // refresh runs; at 09:30 the refresh runs and then the list is reloaded from SQLite.
            if (DateTime.UtcNow >= cacheExpiration)
            {
                await ExecuteRefreshCommandAsync();
            }
            else
            {
                await ExecuteRefreshCommandAsync();
                await GetClientMessagesAsync();
            }
        }
        #endregion

        #region private method

        #region ICommand

        private async Task JumpToCommentAddPage()
        {
            // With 2 comments loaded the add page opens; with 3 or more, a localized toast keyed
            // by the lowercased message code is shown.
            if (this.CommentCollection.Count >= 3)
            {
                ToastHelper.Current.SendToast(
                    LocalResources[MobileMessageCodeType.PA_2000003.ToString().ToLower()]);
            }
            else
            {
                await CurrentPage.Navigation.PushAsync(new CommentAddPage());
            }
        }


        /// <summary>
        /// Reads every stored comment from SQLite. A non-empty result replaces the collection,
        /// while a null or empty result falls back to a server refresh. Any exception is logged and
        /// not rethrown.
        /// </summary>
        public async Task GetClientMessagesAsync()
        {
            try
            {
                Stopwatch sw = new Stopwatch();
                sw.Start();

                Stopwatch sw2 = new Stopwatch();
                sw2.Start();

                // 先讀回來的是舊資料
                IList<MobileCommentEntity> mobileCommentEntityList =
                    await ServiceBase<MobileCommentEntity>.GetAllFromSqliteAsync();

                sw2.Stop();

                LoggerHelper.Current.Debug("4 GetAllFromSqliteAsync-----" + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString("00"));

                if (mobileCommentEntityList != null && mobileCommentEntityList.Count > 0)
                {
                    NoCommentIsVisible = false;
                    CommentListIsVisible = true;

                    commentCollection.Clear();
                    foreach (MobileCommentEntity mobileCommentEntity in mobileCommentEntityList)
                    {
                        CommentCollection.Add(mobileCommentEntity);
                    }

                    sw.Stop();
                    LoggerHelper.Current.Debug("5 GetClientMessagesAsync-----" + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString("00") + "----" + sw.ElapsedMilliseconds.ToString());

                }
                else
                    await ExecuteRefreshCommandAsync();
            }
            catch (Exception e)
            {
                LoggerHelper.Current.Error(e.ToString());
            }
        }

        /// <summary>
        /// Requests all comments with an empty search parameter, refills the collection, mirrors
        /// the result into SQLite and then resets the load status and CanLoadMore.
        /// </summary>
        private async Task ExecuteRefreshCommandAsync()
        {
            try
            {
                LoggerHelper.Current.Debug("4 CommentListViewModel----ExecuteRefreshCommandAsync--" + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString("00"));

                IsBusy = true;

                ResultData<List<MobileCommentEntity>> result =
                  await CommentService.SearchMobileCommentAsync(new MobileCommentSearchParam());

                // On failure the collection and storage stay as they were, and only the empty view
                // and the error status are set.
                if (!result.IsSuccess)
                {
                    LoggerHelper.Current.Error(result.Message);
                    LoadStatus = LoadMoreStatus.StausError;
                    NoCommentIsVisible = true;
                    return;
                }

                // A null list turns off further loading, while an empty list takes the normal path
                // below.
                if (result.Data == null)
                {
                    this.CanLoadMore = false;
                    NoCommentIsVisible = true;
                    LoadStatus = LoadMoreStatus.StausNodata;
                    return;
                }

                commentCollection.Clear();
                foreach (MobileCommentEntity mobileCommentEntity in result.Data)
                {
                    CommentCollection.Add(mobileCommentEntity);
                }

                if (result.Data.Count > 0)
                {
                    NoCommentIsVisible = false;
                    CommentListIsVisible = true;
                }
                else
                {
                    NoCommentIsVisible = true;
                    CommentListIsVisible = false;
                }

                // Deletes the stored row keyed by the first returned comment before the whole list
                // is batch-written.
                if (result.Data.Count > 0)
                {
                    await CommentService.DeleteFromSqliteAsync(result.Data[0].MobileCommentKey);
                }

                await CommentService.BatchUpdateToSqliteAsync(result.Data);

                LoadStatus = LoadMoreStatus.StausDefault;
                this.CanLoadMore = true;

            }
            catch (Exception ex)
            {
                // Exceptions here, including storage errors, set a fail status that differs from
                // the server-error status above.
                LoggerHelper.Current.Error(ex.ToString());
                LoadStatus = LoadMoreStatus.StausFail;
            }
            finally
            {
                // 60分鐘快取
                await CacheHelper.SetAsync<DateTime>("CommentListCacheKey", DateTime.UtcNow.AddMinutes(60), DateTime.UtcNow.AddMinutes(60));

                // The finally block runs after success, after the early returns and after
                // exceptions, so the sixty-minute expiry is set in every case. This half-second
                // pause keeps the busy indicator visible before it is cleared.
                await Task.Delay(500);
                IsBusy = false;
            }
        }

        #endregion

        #endregion

        #region ICommand

        private ICommand jumpToCommentAddPageCommand;
        /// <summary>
        /// Each command is created on first access and then reused; its async lambda runs the
        /// wrapped method without the Command awaiting it.
        /// </summary>
        public ICommand JumpToCommentAddPageCommand => jumpToCommentAddPageCommand ?? (jumpToCommentAddPageCommand = new Command(async () => await JumpToCommentAddPage()));

        private ICommand refreshCommand;
        public ICommand RefreshCommand => refreshCommand ?? (refreshCommand = new Command(async () => await ExecuteRefreshCommandAsync()));

        #endregion

    }
}
