/*
 * Wraps pages in a navigation stack whose bar color comes from the app resource keyed by the name
 * NavigationText, with white bar text. On Android, pressing back on the root page never leaves the
 * app or pops the page. Instead it asks TokenHelper for a token and replaces the application's
 * main page: with LoginPage when the result is null, otherwise with a new MainPage inside a
 * CustomNavigationPage.
 */
using System;
using PelvaLia.Helpers;
using PelvaLia.Views;
using Xamarin.Forms;

namespace PelvaLia.Controls
{
    public class CustomNotificationNavigationPage : NavigationPage
    {
        DateTime firstBackPressedTime = DateTime.MinValue;

        public CustomNotificationNavigationPage(Page root) : base(root)
        {
            Init();
            Title = root.Title;
            IconImageSource = root.IconImageSource;
        }

        public CustomNotificationNavigationPage()
        {
            Init();
        }

        void Init()
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                BarBackgroundColor = (Color)Application.Current.Resources[nameof(ResourceKeyConst.NavigationText)];
            }
            BarBackgroundColor = (Color)Application.Current.Resources[nameof(ResourceKeyConst.NavigationText)];
            BarTextColor = Color.White;
        }

        protected override bool OnBackButtonPressed()
        {
            // This applies only to Android back presses at the stack root. Deeper pages and other
            // platforms keep the default pop behavior.
            if (Device.RuntimePlatform == Device.Android && this.RootPage == this.CurrentPage)
            {
                var token = TokenHelper.AcquireTokenAsync().Result;
                if (token == null)
                {
                	Application.Current.MainPage = new LoginPage();
                }
                else
                {
                	Application.Current.MainPage = new CustomNavigationPage(new MainPage());
                }
                // Returning true marks the press as handled, so the default back action is not
                // run.
                return true;
            }
            return base.OnBackButtonPressed();
        }
    }
}
