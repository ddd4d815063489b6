/*
 * Declares a view model that adds only an empty constructor to what BaseViewModel provides.
 */
using PelvaLia.Helpers;
using PelvaLia.Config;
using PelvaLia.Models;
using PelvaLia.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using System.Timers;
using PelvaLia.ParamModels;

namespace PelvaLia.ViewModels.Account
{
    public class MainViewModel : BaseViewModel
    {
        public MainViewModel()
        {
        }

    }
}
