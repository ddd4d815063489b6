/*
 * Supplies the login screen with two bindable lists: the cultures returned by CultureInfoHelper
 * and the names of three app environments. Both lists are filled once in the constructor, the
 * cultures in the helper's order and the environments as Development, Production, XProduction.
 */
using System.Collections.ObjectModel;
using PelvaLia.Helpers;
using PelvaLia.Models.User;

namespace PelvaLia.ViewModels
{
    public class LoginViewModel : BaseViewModel
    {
        private ObservableCollection<CultureInfoEntity> cultureInfoEntityCollection = new ObservableCollection<CultureInfoEntity>();
        public ObservableCollection<CultureInfoEntity> CultureInfoEntityCollection
        {
            get => cultureInfoEntityCollection;

            set
            {
                cultureInfoEntityCollection = value;

                RaisePropertyChanged(() => CultureInfoEntityCollection);
            }
        }


        private ObservableCollection<string> appEnvironmentCollection = new ObservableCollection<string>();
        public ObservableCollection<string> AppEnvironmentCollection
        {
            get => appEnvironmentCollection;

            set
            {
                appEnvironmentCollection = value;

                RaisePropertyChanged(() => AppEnvironmentCollection);
            }
        }

        public LoginViewModel()
        {
            // Items are added to the existing collection rather than replacing it, so each
            // addition raises a collection-changed event and no property change.
            foreach (CultureInfoEntity cultureInfoEntity in CultureInfoHelper.GetCultureInfoList())
            {
                CultureInfoEntityCollection.Add(cultureInfoEntity);
            }

            // The environments are stored as enum names, so any code that reads the chosen value
            // must parse it back using those same names.
            AppEnvironmentCollection.Add(AppEnvironment.Development.ToString());
            AppEnvironmentCollection.Add(AppEnvironment.Production.ToString());
            AppEnvironmentCollection.Add(AppEnvironment.XProduction.ToString());
        }
    }
}
