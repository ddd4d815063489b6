/*
 * Builds the list of cultures offered in the language settings view and marks as selected the
 * entry whose name matches the current LocalResources.Locale.
 */
using PelvaLia.Helpers;
using PelvaLia.Models.User;
using System.Collections.ObjectModel;

namespace PelvaLia.ViewModels
{
    public class LanguageSettingViewModel : BaseViewModel
    {
        private ObservableCollection<CultureInfoEntity> cultureInfoEntityCollection = new ObservableCollection<CultureInfoEntity>();

        public ObservableCollection<CultureInfoEntity> CultureInfoEntityCollection
        {
            get { return cultureInfoEntityCollection; }
            set
            {
                cultureInfoEntityCollection = value;
                RaisePropertyChanged(() => CultureInfoEntityCollection);
            }
        }

        public LanguageSettingViewModel()
        {
            foreach (var itm in CultureInfoHelper.GetCultureInfoList())
            {
                // Each entry gets Selected set explicitly, so only names exactly equal to the
                // current locale string end up true.
                itm.Selected = itm.Name == LocalResources.Locale;
                CultureInfoEntityCollection.Add(itm);
            }
        }
    }
}
