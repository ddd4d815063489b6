/*
 * Base for list screens: subclasses supply initialization, a local SQLite load and an API refresh.
 * RefreshCommand runs only the API refresh, and each read of RefreshCommand creates a new Command.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace PelvaLia.ViewModels
{
    public abstract class BaseListViewModel : BaseViewModel
    {
        public abstract void InitializeAsync();

        public abstract Task GetDataFromSqliteAsync();

        public abstract Task RefreshDataFromAPIAsync();

        public ICommand RefreshCommand
        {
            get
            {

                return new Command(async () =>
                {
                    await RefreshDataFromAPIAsync();
                });
            }
        }
    }
}
