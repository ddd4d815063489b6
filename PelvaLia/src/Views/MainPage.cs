/*
 * Builds the bottom-tab main page: it binds a MainViewModel and adds four tabs in order
 * (dashboard, main menu, message list, account), taking the dashboard, menu and account titles
 * from I18N.
 */
using I18NPortable;
using PelvaLia.Controls;
using PelvaLia.Helpers;
using PelvaLia.ViewModels.Account;
using PelvaLia.Views.Dashboard;
using PelvaLia.Views.Menu;
using PelvaLia.Views.Messages;

namespace PelvaLia.Views
{
    /// <summary>
    /// 主页：底部页签（首页、菜单、消息、我的）
    /// </summary>
    public class MainPage : CustomBottomTabbedPage
    {
        public MainPage()
        {
            BindingContext = new MainViewModel();
            Children.Add(new DashboardPage { Title = I18N.Current[LanguageKey.Home] });
            Children.Add(new MainMenuNewPage(MenuType.Main, I18N.Current["Menu"]));
            Children.Add(new MessageListPage());
            Children.Add(new AccountPage { Title = I18N.Current[LanguageKey.My] });
        }
    }
}
