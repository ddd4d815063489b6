/*
 * Walks the tabs, menus and popups a signed-in user reaches, checking that each page prints its
 * title and page name and some known content. Open either reads the current screen or runs a
 * command, then waits for each text in turn. At the end NoCrash scans everything the phone
 * printed, stderr included, for crash or exception lines. Each test starts its own server, because
 * opening a message marks it read.
 */
using Xunit;

namespace PelvaLia.Tests
{
    /// <summary>Every page the main page's tabs and menus reach opens with its content, and the phone logs no crash.</summary>
    public class PagesTests
    {
        /// <summary>Runs <paramref name="command"/> (if any) and waits until the screen shows each text.</summary>
        static void Open(PhoneProcess phone, string command, params string[] texts)
        {
            // With no command, it checks the screen as it is now.
            var screen = command == null ? phone.Screen() : phone.Do(command);
            // A text missing from the screen triggers a WaitFor, and the newer screen is kept for
            // the remaining texts. If WaitFor times out, Assert.Contains fails on the last screen
            // read.
            foreach (var text in texts) Assert.Contains(text, screen.Contains(text) ? screen : screen = phone.WaitFor(text));
        }

        /// <summary>
        /// Scans the whole output, including stderr lines, not just this test's last command.
        /// </summary>
        static void NoCrash(PhoneProcess phone) => Assert.DoesNotMatch(@"! (crash|exception)|Unhandled exception", phone.Output);

        [Fact]
        public void TabsAndAccountEntriesOpen()
        {
            using var server = new ServerProcess(); // opening a system message marks it read
            using var phone = new PhoneProcess(server.Url);
            // SignIn returns the main page's screen, whose tabs line marks the current tab between
            // asterisks.
            Assert.Contains("tabs: *首页* | 菜单 | 消息 | 我的", phone.SignIn());
            Open(phone, null, "== 首页 (DashboardPage)", "新订单", "美国");
            // The account filter popup opens from the toolbar; back closes it.
            Open(phone, "tap All", "popup: EbayUserFilterPage", "HausGarten");
            phone.Do("back");
            Open(phone, "tap USD", "popup: CurrencyFilterPage", "EUR");
            phone.Do("back");
            Open(phone, "tap 菜单", "== 菜单 (MainMenuNewPage)", "发货");
            Open(phone, "tap 消息", "== 消息 (MessageListPage)", "Scheduled maintenance");
            Open(phone, "tap Scheduled maintenance", "(MessageDetailPage)", "down for 30 minutes");
            phone.Do("back");
            Open(phone, "tap 我的", "== 我的 (AccountPage)", "Demo Seller", "当前版本");
            Open(phone, "tap 我的反馈", "== 我的反馈 (CommentListPage)", "dark theme");
            Open(phone, "tap 意见反馈", "(CommentAddPage)", "选择反馈类型");
            phone.Do("back");
            // Two backs close the add page and then the feedback list, returning to 我的.
            phone.Do("back");
            Open(phone, "tap 设置", "== 设置 (SettingPage)", "指纹登录");
            Open(phone, "tap 语言设置", "popup: LanguageSettingPage", "English");
            phone.Do("back");
            phone.Do("back");
            Open(phone, "tap 用户协议和隐私政策", "popup: TermsOfServicePage");
            NoCrash(phone);
        }

        [Fact]
        public void AnalysisMenusOpenEveryReport()
        {
            using var server = new ServerProcess();
            using var phone = new PhoneProcess(server.Url);
            phone.SignIn();
            phone.Do("tap 菜单");
            Open(phone, "tap 访问", "== 访问 (MainMenuNewPage)");
            Open(phone, "tap 时段", "== 时段 (VisitPeriodTimePage)");
            // Each visit tab opens its own page from within the visit section.
            foreach (var (tab, page) in new[] { ("国家", "VisitCountryPage"), ("设备", "VisitDevicePage"), ("操作系统", "VisitOSPage"), ("浏览器", "VisitBrowserPage"), ("平台", "VisitMobilePage") })
                Open(phone, "tap " + tab, $"== {tab} ({page})");
            phone.Do("back");
            phone.Do("back");

            Open(phone, "tap 刊登", "== 刊登 (MainMenuNewPage)");
            // The "#n" suffix on later taps picks the nth entry with that label on the menu.
            Open(phone, "tap 新刊登", "== 新刊登 (ListingUserLoadMoreNewPage)", "ToyLand");
            Open(phone, "tap 结束刊登", "== 结束刊登 (ListingUserLoadMoreNewPage)");
            Open(phone, "tap eBay站点", "== eBay站点 (ListingUserSitePage)", "合计");
            Open(phone, "tap SKU", "== SKU (ListingUserSKUPage)", "HAUS-LAMP");
            Open(phone, "tap eBay账号", "popup: EbayUserAndSiteMultiSelectFilterPage", "全选", "德国");
            // 取消 closes the filter popup without applying it.
            phone.Do("tap 取消");
            phone.Do("back");
            Open(phone, "tap 新刊登 #2", "== 新刊登 (ListingSiteNewPage)", "美国");
            Open(phone, "tap 结束刊登", "== 结束刊登 (ListingSiteNewPage)");
            Open(phone, "tap SKU", "== SKU (ListingSiteSKUPage)", "HAUS-LAMP");
            phone.Do("back");
            Open(phone, "tap 刊登类型", "== 刊登类型 (ListingEbayListTypePage)");
            Open(phone, "tap GTC", "== GTC (ListingGTCPage)");
            phone.Do("back");
            phone.Do("back");

            Open(phone, "tap 销售", "== 销售 (MainMenuNewPage)");
            Open(phone, "tap eBay账号 #2", "== eBay账号 (SalesOrderUserPage)", "HausGarten");
            Open(phone, "tap eBay站点", "== eBay站点 (SalesOrderUserSitePage)", "合计");
            Open(phone, "tap SKU", "== SKU (SalesOrderUserSKUPage)", "HAUS-SHEAR");
            Open(phone, "tap 国家", "== 国家 (SalesOrderUserCountryPage)", "法国");
            phone.Do("back");
            Open(phone, "tap eBay站点 #3", "== eBay站点 (SalesOrderSitePage)", "美国");
            Open(phone, "tap SKU", "== SKU (SalesOrderSiteSKUPage)", "HAUS-SHEAR");
            phone.Do("back");
            // The fourth eBay站点 entry is checked by page name and content only.
            Open(phone, "tap eBay站点 #4", "(SalesOrderSiteCountryPage)", "法国");
            phone.Do("back");
            phone.Do("back");

            Open(phone, "tap SKU", "== SKU (MainMenuNewPage)");
            Open(phone, "tap 浏览最多", "== 浏览最多 (SKUMarketingMostViewedPage)", "浏览量");
            Open(phone, "tap 浏览最少", "== 浏览最少 (SKUMarketingLessViewedPage)", "浏览量");
            Open(phone, "tap 销量最多", "== 销量最多 (SKUMarketingMostSoldPage)", "浏览量");
            Open(phone, "tap 销量最少", "== 销量最少 (SKUMarketingLessSoldPage)", "浏览量");
            phone.Do("back");
            phone.Do("back");

            Open(phone, "tap 发货", "== 发货 (MainMenuNewPage)");
            Open(phone, "tap 物流商", "== 物流商 (DeliveryUserCarrierPage)");
            Open(phone, "tap 运输方式", "== 运输方式 (DeliveryUserShippingPage)");
            phone.Do("back");
            Open(phone, "tap 运输方式 #2", "(DeliveryCarrierShippingPage)");
            phone.Do("back");
            // 7 天 and 30 天 both open DeliveryAgingPage.
            Open(phone, "tap 7 天", "== 7 天 (DeliveryAgingPage)", "72H");
            Open(phone, "tap 30 天", "== 30 天 (DeliveryAgingPage)");
            phone.Do("back");
            phone.Do("back");

            Open(phone, "tap 刊登 #2", "== 刊登 (MainMenuNewPage)", "刊登营销");
            // Each listing-marketing entry opens its page, shows a 已售 column and goes back to the
            // menu.
            foreach (var (entry, page) in new[] { ("浏览最多", "ListingMarketingMostViewedPage"), ("浏览最少", "ListingMarketingLessViewedPage"),
                ("销量最多", "ListingMarketingMostSoldPage"), ("销量最少", "ListingMarketingLessSoldPage") })
            {
                Open(phone, "tap " + entry, $"({page})", "已售");
                phone.Do("back");
            }
            NoCrash(phone);
        }

        [Fact]
        public void EbayMessageMenuOpensListsDetailAndFilter()
        {
            using var server = new ServerProcess(); // opening a message marks it read
            using var phone = new PhoneProcess(server.Url);
            phone.SignIn();
            phone.Do("tap 菜单");
            // The inbox opens straight from the menu entry.
            Open(phone, "tap eBay消息", "== 收件箱 (EbayMsgListPage)", "Cable length");
            Open(phone, "tap Cable length", "(EbayMsgDetailPage)", "Is the 2m cable also available in 3m?");
            phone.Do("back");
            Open(phone, "tap All", "popup: EbayUserEbayMsgFilterPage", "GadgetHub");
            // Picking ToyLand shows it in the toolbar and limits the inbox to its messages.
            Open(phone, "tap ToyLand", "toolbar: [  ] [ToyLand]", "Question about the racing car");
            // Back from the inbox reaches the eBay message menu with its folders.
            Open(phone, "back", "== eBay消息 (EbayMsgMenuPage)", "收件箱", "发送队列");
            Open(phone, "tap 发送队列", "== 发送队列 (EbayMsgQueueListPage)", "Re: Question about the racing car");
            phone.Do("back");
            Open(phone, "tap 已发送", "== 已发送 (EbayMsgListPage)", "Re: Combined shipping?");
            phone.Do("back");
            Open(phone, "tap Urgent", "== Urgent (EbayMsgListPage)", "Payment issue");
            NoCrash(phone);
        }
    }
}
