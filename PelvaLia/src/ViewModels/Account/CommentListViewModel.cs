/*
 * Loads the user's comment list into a bound collection and sets the empty-list flag, the
 * list-visibility flag and the load status for the view. Initialize fetches through CacheHelper
 * under a key equal to this type's full name, so refreshes within three seconds may be answered
 * from the cache. The refresh command just reruns Initialize. IsBusy is raised at the start and
 * lowered only after a fixed half-second pause in the finally block.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using PelvaLia.Helpers;
using PelvaLia.Models;
using PelvaLia.ParamModels;
using PelvaLia.Services;
using Xamarin.Forms;

namespace PelvaLia.ViewModels.Account
{
    public class CommentListViewModel : BaseViewModel
    {
        ObservableCollection<MobileCommentEntity> commentCollection = new ObservableCollection<MobileCommentEntity>();

        public ObservableCollection<MobileCommentEntity> CommentCollection { get => commentCollection; set { commentCollection = value; RaisePropertyChanged(() => CommentCollection); } }

        bool noCommentIsVisible;
        public bool NoCommentIsVisible { get => noCommentIsVisible; set { noCommentIsVisible = value; RaisePropertyChanged(() => NoCommentIsVisible); } }

        bool commentListIsVisible;
        public bool CommentListIsVisible { get => commentListIsVisible; set { commentListIsVisible = value; RaisePropertyChanged(() => CommentListIsVisible); } }

        internal int ItemIndex { get; set; }

        public async void Initialize()
        {
            try
            {
                IsBusy = true;
                MobileCommentSearchParam param = new MobileCommentSearchParam();

                // The cache entry expires three seconds after this call, and the key has no
                // parameter part, so every search shares one entry.
                ResultData<List<MobileCommentEntity>> result = await CacheHelper.GetOrSetAsync(
                    typeof(CommentListViewModel).FullName,
                    async () =>
                    {
                        // A failed call or a missing list is passed on as the response itself.
                        return await CommentService.SearchMobileCommentAsync(param);
                    },
                    DateTime.Now.AddSeconds(3),
                     false);


                // A failed result shows the no-comment indicator but leaves the existing items and
                // CommentListIsVisible as they were.
                if (!result.IsSuccess)
                {
                    LoggerHelper.Current.Error(result.Message);
                    LoadStatus = LoadMoreStatus.StausError;
                    NoCommentIsVisible = true;
                }
                else if (result.Data == null)
                {
                    CanLoadMore = false;
                    NoCommentIsVisible = true;
                    LoadStatus = LoadMoreStatus.StausNodata;
                }
                else
                {
                    // The collection is cleared and refilled item by item rather than replaced, so
                    // bindings on the same instance see each change.
                    CommentCollection.Clear();
                    foreach (MobileCommentEntity item in result.Data)
                    {
                        CommentCollection.Add(item);
                    }
                    // An empty but non-null list still counts as success: the no-comment indicator
                    // is shown, the load status goes back to default and more loading stays
                    // enabled.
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
                    LoadStatus = LoadMoreStatus.StausDefault;
                    CanLoadMore = true;
                }

            }
            catch (Exception ex)
            {
                // Any exception from the cache or the service ends here with StausFail, and the
                // visibility flags keep their previous values.
                LoggerHelper.Current.Error(ex.ToString());
                LoadStatus = LoadMoreStatus.StausFail;
            }
            finally
            {
                // The half-second wait runs on every path, so IsBusy stays true at least that long
                // even when the cache answers at once.
                await Task.Delay(500);
                IsBusy = false;
            }
        }

        ICommand refreshCommand;
        /// <summary>
        /// Created on first access and reused afterwards; Initialize is async void, so running the
        /// command does not wait for loading to finish.
        /// </summary>
        public ICommand RefreshCommand => refreshCommand ?? (refreshCommand = new Command(Initialize));
    }
}
