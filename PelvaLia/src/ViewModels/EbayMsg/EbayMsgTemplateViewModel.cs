/*
 * Shows two lists of message templates, the user's custom ones and the system ones. Each has its
 * own search text, load status and footer. InitializeAsync uses a timestamp cached under the class
 * name to decide whether to fetch both lists from the API or read them from SQLite. Each API
 * refresh writes a time five minutes ahead into that cache, so a reload within five minutes reads
 * SQLite. Search filtering runs in memory on whichever source was read, and only the unfiltered
 * API result is written to SQLite. IsBusy and CanLoadMore are shared by both lists, so the list
 * loaded last decides their final values.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using I18NPortable;
using PelvaLia.Helpers;
using PelvaLia.Models;
using PelvaLia.Models.EbayMsg;
using PelvaLia.ParamModels.EbayMsg;
using PelvaLia.Services;
using Xamarin.Forms;

namespace PelvaLia.ViewModels.EbayMsg
{
    public class EbayMsgTemplateViewModel : BaseViewModel
    {
        #region Properties
        private ObservableCollection<EbayMsgTemplateEntity> customEbayMsgTemplateEntityCollection = new ObservableCollection<EbayMsgTemplateEntity>();
        private ObservableCollection<MsgTemplateEntity> systemMsgTemplateEntityCollection = new ObservableCollection<MsgTemplateEntity>();
        public ObservableCollection<EbayMsgTemplateEntity> CustomEbayMsgTemplateEntityCollection
        {
            get => customEbayMsgTemplateEntityCollection;
            set
            {
                customEbayMsgTemplateEntityCollection = value;
                RaisePropertyChanged(() => CustomEbayMsgTemplateEntityCollection);
            }
        }
        public ObservableCollection<MsgTemplateEntity> SystemMsgTemplateEntityCollection
        {
            get => systemMsgTemplateEntityCollection;
            set
            {
                systemMsgTemplateEntityCollection = value;
                RaisePropertyChanged(() => SystemMsgTemplateEntityCollection);
            }
        }


        private string customTemplateSearchText = string.Empty;
        public string CustomTemplateSearchText
        {
            get => customTemplateSearchText;
            set
            {
                customTemplateSearchText = value;
                RaisePropertyChanged(() => CustomTemplateSearchText);
            }
        }

        private string systemTemplateSearchText = string.Empty;
        public string SystemTemplateSearchText
        {
            get => systemTemplateSearchText;
            set
            {
                systemTemplateSearchText = value;
                RaisePropertyChanged(() => SystemTemplateSearchText);
            }
        }

        private LoadMoreStatus customTemplateLoadStatus;
        private LoadMoreStatus systemTemplateLoadStatus;
        /// <summary>
        /// Maps the system list's load status to a localized footer message. Any status not listed,
        /// such as StausDefault, gives an empty string and no footer text.
        /// </summary>
        public string SystemTemplateFooterText
        {
            get
            {
                switch (SystemTemplateLoadStatus)
                {
                    case LoadMoreStatus.StausNodata:
                        return I18N.Current["StausNodata"];
                    case LoadMoreStatus.StausFail:
                        return I18N.Current["StausError"];
                    case LoadMoreStatus.StausEnd:
                        return I18N.Current["StausEnd"];
                    case LoadMoreStatus.StausError:
                        return I18N.Current["StausError"];
                    case LoadMoreStatus.StausNoPermission:
                        return I18N.Current["PleaseUpgradeToProfessionalVersion"];
                    case LoadMoreStatus.StausNewVersionToBeAvailbe:
                        return I18N.Current["NewVersionToBeAvailbe"];
                    case LoadMoreStatus.StausPleaseUpgradeToNewVersion:
                        return I18N.Current["PleaseUpgradeToNewVersion"];
                    default:
                        return "";
                }
            }
            // The assigned value is ignored; setting this only raises PropertyChanged so bindings
            // read the getter again after the load status changes.
            set => RaisePropertyChanged(() => SystemTemplateFooterText);
        }

        public string CustomTemplateFooterText
        {
            get
            {
                switch (CustomTemplateLoadStatus)
                {
                    case LoadMoreStatus.StausNodata:
                        return I18N.Current["StausNodata"];
                    case LoadMoreStatus.StausFail:
                        return I18N.Current["StausError"];
                    case LoadMoreStatus.StausEnd:
                        return I18N.Current["StausEnd"];
                    case LoadMoreStatus.StausError:
                        return I18N.Current["StausError"];
                    case LoadMoreStatus.StausNoPermission:
                        return I18N.Current["PleaseUpgradeToProfessionalVersion"];
                    case LoadMoreStatus.StausNewVersionToBeAvailbe:
                        return I18N.Current["NewVersionToBeAvailbe"];
                    case LoadMoreStatus.StausPleaseUpgradeToNewVersion:
                        return I18N.Current["PleaseUpgradeToNewVersion"];
                    default:
                        return "";
                }
            }
            set => RaisePropertyChanged(() => CustomTemplateFooterText);
        }

        /// <summary>
        /// A footer is 50 high for no data, fail, end, error and no permission, and 0 otherwise.
        /// The two version statuses therefore have footer text but a zero-height footer.
        /// </summary>
        public double SystemTemplateFooterSize
        {
            get
            {
                switch (SystemTemplateLoadStatus)
                {
                    case LoadMoreStatus.StausNodata:
                        return 50;
                    case LoadMoreStatus.StausFail:
                        return 50;
                    case LoadMoreStatus.StausEnd:
                        return 50;
                    case LoadMoreStatus.StausError:
                        return 50;
                    case LoadMoreStatus.StausNoPermission:
                        return 50;
                    default:
                        return 0;
                }
            }
            set => RaisePropertyChanged(() => SystemTemplateFooterSize);
        }
        public double CustomTemplateFooterSize
        {
            get
            {
                switch (CustomTemplateLoadStatus)
                {
                    case LoadMoreStatus.StausNodata:
                        return 50;
                    case LoadMoreStatus.StausFail:
                        return 50;
                    case LoadMoreStatus.StausEnd:
                        return 50;
                    case LoadMoreStatus.StausError:
                        return 50;
                    case LoadMoreStatus.StausNoPermission:
                        return 50;
                    default:
                        return 0;
                }
            }
            set => RaisePropertyChanged(() => CustomTemplateFooterSize);
        }

        /// <summary>
        /// Assigning the dummy values to the footer properties makes them raise PropertyChanged, so
        /// their text and size are recomputed from the new status.
        /// </summary>
        public LoadMoreStatus CustomTemplateLoadStatus
        {
            get => customTemplateLoadStatus;
            set
            {
                customTemplateLoadStatus = value;
                CustomTemplateFooterText = "";
                CustomTemplateFooterSize = 0;
                RaisePropertyChanged(() => CustomTemplateLoadStatus);
            }
        }
        public LoadMoreStatus SystemTemplateLoadStatus
        {
            get => systemTemplateLoadStatus;
            set
            {
                systemTemplateLoadStatus = value;
                SystemTemplateFooterText = "";
                SystemTemplateFooterSize = 0;
                RaisePropertyChanged(() => SystemTemplateLoadStatus);
            }
        }
        #endregion

        #region Command
        /// <summary>
        /// Always goes to the API, custom list first, without checking the cache time.
        /// </summary>
        public ICommand RefreshCommand => new Command(() =>
         {
             RefreshDataFromAPIAsync();
         });

        /// <summary>
        /// Searching reloads through InitializeAsync, so within five minutes of the last API
        /// refresh the filter is applied to the SQLite copy, and otherwise to fresh API data.
        /// </summary>
        public ICommand SearchCommand => new Command(() =>
         {
             InitializeAsync();
         });

        #endregion

        #region Methods
        /// <summary>
        /// The cached value is the earliest UTC time at which the API should be called again. Once
        /// the current time reaches it, both lists are fetched from the API; before that, both are
        /// read from SQLite.
        /// </summary>
        public override async void InitializeAsync()
        {
            base.InitializeAsync();
            var lastDateTime = await CacheHelper.GetAsync<DateTime>(GetType().Name);
            if (DateTime.UtcNow >= lastDateTime)
            {
                await RefreshSystemTemplateDataFromAPIAsync();
                await RefreshCustomTemplateDataFromAPIAsync();
            }
            else
            {
                await GetSystemTemplateDataFromSqliteAsync();
                await GetCustomTemplateDataFromSqliteAsync();
            }
        }

        /// <summary>
        /// Unlike InitializeAsync, this refreshes the custom list before the system list; each call
        /// sets IsBusy and clears it in its own finally block.
        /// </summary>
        public async void RefreshDataFromAPIAsync()
        {
            await RefreshCustomTemplateDataFromAPIAsync();
            await RefreshSystemTemplateDataFromAPIAsync();
        }

        /// <summary>
        /// Loads the current admin user's custom templates from SQLite, newest template ID first,
        /// which is the same order the API request asks for.
        /// </summary>
        public async Task GetCustomTemplateDataFromSqliteAsync()
        {
            try
            {
                var result = await ServiceBase<EbayMsgTemplateEntity>.TableQueryFromSqliteAsync().Where(q => q.AdminUserKey == UserInfoPreferences.AdminUserKey).OrderByDescending(a => a.MsgTemplateID).ToListAsync();
                // When SQLite has no rows, the collection is not cleared, so any items already
                // shown stay in place.
                if (!result.Any())
                {
                    CanLoadMore = false;
                    CustomTemplateLoadStatus = LoadMoreStatus.StausNodata;
                    return;
                }

                CustomEbayMsgTemplateEntityCollection.Clear();
                // The search is a case-sensitive substring match on template ID, body or subject;
                // a filter that matches nothing still ends with StausDefault and an empty list.
                if (!string.IsNullOrEmpty(CustomTemplateSearchText))
                {
                    result = result.Where(w => w.MsgTemplateID.Contains(CustomTemplateSearchText) || w.EbayMsgBody.Contains(CustomTemplateSearchText) || w.Subject.Contains(CustomTemplateSearchText)).ToList();
                }
                foreach (var item in result)
                {
                    CustomEbayMsgTemplateEntityCollection.Add(item);
                }
                CustomTemplateLoadStatus = LoadMoreStatus.StausDefault;
                CanLoadMore = true;
            }
            catch (Exception exception)
            {
                // A SQLite failure is only logged; the load status and the collection keep their
                // previous values.
                LoggerHelper.Current.Error(exception.ToString());
            }
        }
        /// <summary>
        /// Fetches custom templates from the API, shows the search-filtered subset and saves the
        /// full unfiltered result to SQLite for later offline reads.
        /// </summary>
        public async Task RefreshCustomTemplateDataFromAPIAsync()
        {
            try
            {
                IsBusy = true;

                var resultData = await EbayMsgTemplateService.SearchEbayMsgTemplate(new EbayMsgTemplateSearchParam { SortName = nameof(EbayMsgTemplateEntity.MsgTemplateID), SortDirection = "Desc" });
                // A call that reports failure sets StausError and returns, but the finally block
                // still pushes the next API time five minutes ahead.
                if (!resultData.IsSuccess)
                {
                    LoggerHelper.Current.Error(resultData.Message);
                    CustomTemplateLoadStatus = LoadMoreStatus.StausError;
                    return;
                }
                // With no data from the API, the collection is not cleared and SQLite is not
                // written.
                if (resultData.Data.ListData.IsNoData())
                {
                    CanLoadMore = false;
                    CustomTemplateLoadStatus = LoadMoreStatus.StausNodata;
                    return;
                }

                CustomEbayMsgTemplateEntityCollection.Clear();
                var data = resultData.Data.ListData;
                if (!string.IsNullOrEmpty(CustomTemplateSearchText))
                {
                    data = data.Where(w => w.MsgTemplateID.Contains(CustomTemplateSearchText) || w.EbayMsgBody.Contains(CustomTemplateSearchText) || w.Subject.Contains(CustomTemplateSearchText)).ToList();
                }
                foreach (var item in data)
                {
                    CustomEbayMsgTemplateEntityCollection.Add(item);
                }
                // The full API list is saved, not the filtered one, so a later search against
                // SQLite can match templates hidden by the current search.
                await ServiceBase<EbayMsgTemplateEntity>.BatchInsertOrReplaceToSqliteAsync(resultData.Data.ListData);
                CustomTemplateLoadStatus = LoadMoreStatus.StausDefault;
                CanLoadMore = true;
            
            }
            catch (Exception exception)
            {
                LoggerHelper.Current.Error(exception.ToString());
                // Exceptions set StausFail, whereas a failure reported by the API sets StausError;
                // both show the same footer text.
                CustomTemplateLoadStatus = LoadMoreStatus.StausFail;
            }
            finally
            {
                // Runs on success and failure alike, storing UTC now plus five minutes as the next
                // API time; a local time five minutes ahead is passed as the third argument. Both
                // refresh methods share this key.
                await CacheHelper.SetAsync(GetType().Name, DateTime.UtcNow.AddMinutes(5), DateTime.Now.AddMinutes(5));
                // IsBusy stays true for another 100 ms after the work ends.
                await Task.Delay(100);
                IsBusy = false;
            }
        }


        /// <summary>
        /// Reads every stored system template as MsgTemplateEntity through the
        /// EbayMsgTemplateEntity service; unlike the custom query, there is no user filter and no
        /// ordering.
        /// </summary>
        public async Task GetSystemTemplateDataFromSqliteAsync()
        {
            try
            {
                var result = await ServiceBase<EbayMsgTemplateEntity>.GetAllFromSqliteAsync<MsgTemplateEntity>();
                if (!result.Any())
                {
                    CanLoadMore = false;
                    SystemTemplateLoadStatus = LoadMoreStatus.StausNodata;
                    return;
                }

                SystemMsgTemplateEntityCollection.Clear();
                if (!string.IsNullOrEmpty(SystemTemplateSearchText))
                {
                    // The system list matches on template ID, subject or body, and the match is
                    // case-sensitive.
                    result = result.Where(w => w.MsgTemplateID.Contains(SystemTemplateSearchText) || w.Subject.Contains(SystemTemplateSearchText) || w.Body.Contains(SystemTemplateSearchText)).ToList();
                }
                foreach (var item in result)
                {
                    SystemMsgTemplateEntityCollection.Add(item);
                }
                SystemTemplateLoadStatus = LoadMoreStatus.StausDefault;
                CanLoadMore = true;
            }
            catch (Exception exception)
            {
                LoggerHelper.Current.Error(exception.ToString());
            }
        }
        /// <summary>
        /// Fetches all system templates from the API. Like the custom refresh, it filters only what
        /// is shown, saves the full list to SQLite and always moves the cache time forward.
        /// </summary>
        public async Task RefreshSystemTemplateDataFromAPIAsync()
        {
            try
            {
                IsBusy = true;
                var resultData = await EbayMsgTemplateService.GetAllSystemMsgTemplate();
                if (!resultData.IsSuccess)
                {
                    LoggerHelper.Current.Error(resultData.Message);
                    SystemTemplateLoadStatus = LoadMoreStatus.StausError;
                    return;
                }
                // Here the data is itself the list, while the custom refresh reads it from
                // Data.ListData.
                if (resultData.Data.IsNoData())
                {
                    CanLoadMore = false;
                    SystemTemplateLoadStatus = LoadMoreStatus.StausNodata;
                    return;
                }

                SystemMsgTemplateEntityCollection.Clear();
                var data = resultData.Data;
                if (!string.IsNullOrEmpty(SystemTemplateSearchText))
                {
                    data = data.Where(w => w.MsgTemplateID.Contains(SystemTemplateSearchText) || w.Subject.Contains(SystemTemplateSearchText) || w.Body.Contains(SystemTemplateSearchText)).ToList();
                }
                foreach (var item in data)
                {
                    SystemMsgTemplateEntityCollection.Add(item);
                }

                await ServiceBase<EbayMsgTemplateEntity>.BatchInsertOrReplaceToSqliteAsync(resultData.Data);
                SystemTemplateLoadStatus = LoadMoreStatus.StausDefault;
                CanLoadMore = true;

            }
            catch (Exception exception)
            {
                LoggerHelper.Current.Error(exception.ToString());
                SystemTemplateLoadStatus = LoadMoreStatus.StausFail;
            }
            finally
            {
                await CacheHelper.SetAsync(GetType().Name, DateTime.UtcNow.AddMinutes(5), DateTime.Now.AddMinutes(5));
                await Task.Delay(100);
                IsBusy = false;
            }
        }

        #endregion

    }
}
