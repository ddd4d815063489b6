/*
 * Builds the selectable list of currency codes for a currency filter. InitializeAsync fetches the
 * codes through a cache keyed by the class's full name with a 30-day expiry. It turns each code
 * into a CurrencyEntity and marks the one matching the saved preference as selected.
 * RefreshCommand sets a one-shot flag so that the next load bypasses the cache.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using PelvaLia.Helpers;
using PelvaLia.Models;
using PelvaLia.Models.System;
using PelvaLia.Services;
using Xamarin.Forms;

namespace PelvaLia.ViewModels.GlobalFilter
{
    public class CurrencyFilterViewModel : BaseViewModel
    {
        private ObservableCollection<CurrencyEntity> currencyCCodeCollection = new ObservableCollection<CurrencyEntity>();

        public ObservableCollection<CurrencyEntity> CurrencyCCodeCollection
        {
            get { return currencyCCodeCollection; }
            set
            {
                currencyCCodeCollection = value;
                RaisePropertyChanged(() => this.CurrencyCCodeCollection);
            }
        }

        public override async void InitializeAsync()
        {
            try
            {
                IsBusy = true;
                // The flag is copied and reset first, so only this one load forces a refresh and
                // later loads use the cache again.
                var refresh = forceRefresh;
                forceRefresh = false;
                var data = await CacheHelper.GetOrSetAsync(
               $"{this.GetType().FullName}",
               async () =>
               {
                   ResultData<List<string>> result = await SystemService.GetAllCurrencyCCodeAsync();
                   return this.CheckResultData(result);

               }, DateTime.Now.AddDays(30), refresh);

                // 懒人方法
                CurrencyCCodeCollection.Clear();
                // The collection has already been cleared, so a null result leaves an empty list
                // with no-data status.
                if (data == null)
                {
                    LoadStatus = LoadMoreStatus.StausNodata;
                    return;
                }

                foreach (var item in data)
                {
                    var entity = new CurrencyEntity();

                    // For example, if the saved preference is USD, only the entity built for USD
                    // starts with Selected set.
                    if (AppPreferences.CurrentSelectedCurrency == item)
                    {
                        entity.Selected = true;

                    }
                    entity.CurrencyCode = item;
                    CurrencyCCodeCollection.Add(entity);
                }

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
                // The half-second pause keeps IsBusy true a little longer after every load,
                // whether it succeeded or failed.
                await System.Threading.Tasks.Task.Delay(500);

                this.IsBusy = false;
            }
        }

        /// <summary>
        /// RefreshCommand sets this flag and the next InitializeAsync consumes it.
        /// </summary>
        private bool forceRefresh;

        public ICommand RefreshCommand => new Command(() =>
        {
            forceRefresh = true;
            // InitializeAsync is async void, so the command does not wait for the reload to
            // finish.
            InitializeAsync();
        });
    }
}
