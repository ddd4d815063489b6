/*
 * Drives the app end to end: each test starts a PhoneProcess against a ServerProcess URL, feeds it
 * text commands such as "tap <label>" or "set ...", and asserts on the screen text that SignIn,
 * Do, WaitFor and Screen return, or on stored preferences. Most tests share the one server the
 * class fixture supplies. Tests that need other data build a changed copy of the shipped data with
 * DataFile and start their own ServerProcess, disposed when the test ends. Tests that pass their
 * own data directory start a second PhoneProcess on it to check what survives a restart.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

namespace PelvaLia.Tests
{
    /// <summary>The main page's tabs, the account tab, settings and the version update.</summary>
    public class AccountTests : IClassFixture<ShippedDataServer>
    {
        /// <summary>
        /// This is one server per test class, because xUnit creates the IClassFixture once for the
        /// class. Tests here only read from it; tests that need other data start their own.
        /// </summary>
        readonly ServerProcess server;
        public AccountTests(ShippedDataServer backend) => server = backend.Server;

        /// <summary>The shipped data changed by <paramref name="change"/>, written to a new file.</summary>
        internal static string DataFile(Action<JsonNode> change)
        {
            // The shipped file is read again on every call, so each change starts from the
            // unaltered data rather than from an earlier test's edits.
            var data = JsonNode.Parse(File.ReadAllText(Path.Combine(Paths.Root, "stubs", "Server", "data.json")));
            // The change edits the parsed node in place, for example setting the version entry's
            // version to "2.1.0".
            change(data);
            var file = Path.Combine(Paths.NewTemp(), "data.json");
            File.WriteAllText(file, data.ToJsonString());
            return file;
        }

        [Fact]
        public void MainPageOpensOnHomeAndSwitchesTabs()
        {
            using var phone = new PhoneProcess(server.Url);
            var screen = phone.SignIn();
            // Asterisks mark the selected tab; later asserts expect them to move to whichever tab
            // was tapped.
            Assert.Contains("tabs: *首页* | 菜单 | 消息 | 我的", screen);
            Assert.Contains("(DashboardPage)", screen);
            Assert.Contains("(MainMenuNewPage)", phone.Do("tap 菜单"));
            screen = phone.Do("tap 消息");
            Assert.Contains("tabs: 首页 | 菜单 | *消息* | 我的", screen);
            // The trial message is waited for rather than taken from the tap's output, which may
            // come before it.
            Assert.Contains("Your trial ends soon", phone.WaitFor("Your trial ends soon"));
            Assert.Contains("(AccountPage)", phone.Do("tap 我的"));
            Assert.Contains("(DashboardPage)", phone.Do("tap 首页"));
        }

        [Fact]
        public void AccountTabShowsTheUserAndVersionAndSyncsFromTheServer()
        {
            using var phone = new PhoneProcess(server.Url);
            phone.SignIn();
            var screen = phone.Do("tap 我的");
            Assert.Contains("Demo Seller  demo", screen);
            Assert.Contains("当前版本  2.0.0", screen);
            Assert.Contains("! toast: 同步账号信息成功", phone.Do("tap 同步账号信息"));
        }

        [Fact]
        public void TurningFingerprintSignInOffAsksFirst()
        {
            using var phone = new PhoneProcess(server.Url);
            phone.SignIn();
            phone.Do("tap 我的");
            phone.Do("tap 设置");
            // The first tap switches the setting on with no question asked; only switching it off
            // asks for confirmation.
            Assert.Contains("指纹登录  [on]", phone.Do("tap 指纹登录"));
            Assert.Contains("确定要关闭指纹登录吗？", phone.Do("tap 指纹登录"));
            var screen = phone.Do("tap 取消");
            Assert.Contains("指纹登录  [on]", screen);
            // Cancelling must leave the stored preference untouched, and it is kept as the text
            // "true" or "false".
            Assert.Equal("true", phone.Preference("IsOpenFingerprintLoginKey"));
            phone.Do("tap 指纹登录");
            var output = phone.Do("tap 确定");
            Assert.Contains("! toast: 指纹登录已关闭", output);
            Assert.Contains("指纹登录  [off]", output);
            Assert.Equal("false", phone.Preference("IsOpenFingerprintLoginKey"));
        }

        [Fact]
        public void FingerprintSignInStaysOffWithoutAFingerprintOnThePhone()
        {
            using var phone = new PhoneProcess(server.Url);
            phone.SignIn();
            phone.Do("tap 我的");
            phone.Do("tap 设置");
            phone.Do("set fingerprint NoFingerprint");
            var output = phone.Do("tap 指纹登录");
            Assert.Contains("请先在手机系统设置中添加指纹", output);
            Assert.Contains("指纹登录  [off]", output);
            // With no fingerprint on the phone, the switch must not reach the fingerprint request
            // at all, so no "! fingerprint:" line may appear.
            Assert.DoesNotContain("! fingerprint:", output);
        }

        [Fact]
        public void LanguageSettingChangesTheAppsTextAndIsKept()
        {
            // Both phone processes share this directory, so the language chosen in the first one
            // is what the second one starts with.
            var data = Paths.NewTemp();
            using (var phone = new PhoneProcess(server.Url, data))
            {
                phone.SignIn();
                phone.Do("tap 我的");
                phone.Do("tap 设置");
                Assert.Contains("popup: LanguageSettingPage", phone.Do("tap 语言设置"));
                var screen = phone.Do("tap English");
                Assert.Contains("tabs: *Home* | Menu | Messages | Me", screen);
                Assert.Contains("[Sign Out]", phone.Do("tap Me"));
                phone.Quit();
            }
            using var again = new PhoneProcess(server.Url, data);
            // The restarted app is not signed in again; it is expected to open straight on the
            // tabs with English labels.
            Assert.Contains("tabs: *Home* | Menu | Messages | Me", again.WaitFor("tabs:"));
        }

        [Fact]
        public void ChosenCurrencyConvertsTheReports()
        {
            using var phone = new PhoneProcess(server.Url);
            var usd = phone.SignIn();
            Assert.Contains("toolbar: [All] [USD]", usd);
            Assert.Contains("popup: CurrencyFilterPage", phone.Do("tap USD"));
            phone.Do("tap EUR");
            var eur = phone.WaitFor("[EUR]");
            Assert.Equal("EUR", phone.Preference("CurrentSelectedCurrencyKey"));
            // Amount reads the number after the order-amount label using the invariant culture, so
            // a "." decimal point parses on any test machine.
            decimal Amount(string screen) => decimal.Parse(Regex.Match(screen, @"订单金额\s+([\d.]+)").Groups[1].Value, CultureInfo.InvariantCulture);
            // The EUR figure must equal the USD figure times 0.92 within one cent; for example,
            // USD 100.00 allows 91.99 to 92.01.
            Assert.InRange(Amount(eur), Amount(usd) * 0.92m - 0.01m, Amount(usd) * 0.92m + 0.01m);
        }

        [Fact]
        public void TermsOfServiceOpenFromTheAccountTab()
        {
            using var phone = new PhoneProcess(server.Url);
            phone.SignIn();
            phone.Do("tap 我的");
            var screen = phone.Do("tap 用户协议和隐私政策");
            Assert.Contains("popup: TermsOfServicePage", screen);
            Assert.Contains("User Agreement and Privacy Policy", screen);
        }

        [Fact]
        public void SigningOutOpensLoginAndALaterStartStaysThere()
        {
            var data = Paths.NewTemp();
            using (var phone = new PhoneProcess(server.Url, data))
            {
                phone.SignIn();
                phone.Do("tap 我的");
                Assert.Contains("== LoginPage", phone.Do("tap 退出登录"));
                phone.Quit();
            }
            using var again = new PhoneProcess(server.Url, data);
            Assert.Contains("== LoginPage", again.Screen());
        }

        [Theory]
        [InlineData("demo", "Demo@2026")]
        [InlineData("staff", "Staff@2026")]
        public void OnAndroidTheAccountTabNeitherOffersNorShowsPro(string user, string password)
        {
            // staff holds a verified, current purchase record; demo none.
            using var paid = new ServerProcess(DataFile(d => d["purchases"] = new JsonArray(new JsonObject
            {
                ["mobileInAppPurchaseRecordKey"] = Guid.NewGuid().ToString(), ["adminUserKey"] = "09ac229b-9b83-5f7e-a04c-a555c30f39bb",
                ["userKey"] = "94ad710b-e5e4-5a49-b82a-2c19ab4ad433", ["productID"] = "pro", ["transactionID"] = "t1", ["price"] = 9.99,
                ["currencyCode"] = "USD", ["purchaseDate"] = "-10d", ["expirationDate"] = "+355d", ["verifyPurchaseStatus"] = 1, ["creationDate"] = "-10d"
            })));
            // The same account tab check runs for a user with a current, verified purchase record
            // and for one with none. Neither may see the Pro label or an expiry line.
            using var phone = new PhoneProcess(paid.Url);
            phone.SignIn(user, password);
            var screen = phone.Do("tap 我的");
            Assert.Contains("(AccountPage)", screen);
            Assert.DoesNotContain("专业版", screen);
            Assert.DoesNotContain("到期时间", screen);
        }

        [Fact]
        public void CheckingWhenUpToDateSaysSo()
        {
            using var phone = new PhoneProcess(server.Url);
            phone.SignIn();
            phone.Do("tap 我的");
            var output = phone.Do("tap 检查更新");
            Assert.Contains("! toast: 已是最新版本", output);
            // When the app is up to date, it only shows the toast and never opens the update
            // confirmation page.
            Assert.DoesNotContain("VersionUpdateConfirmNewPage", output);
        }

        [Fact]
        public void ANewerVersionOnTheServerIsDownloadedAndOfferedForInstall()
        {
            // 2.1.0 is newer than the 2.0.0 that the account tab shows as the current version, so
            // the server offers an update.
            using var newer = new ServerProcess(DataFile(d => d["version"]["version"] = "2.1.0"));
            using var phone = new PhoneProcess(newer.Url);
            // The check at start finds it first.
            Assert.Contains("popup: VersionUpdateConfirmNewPage", phone.WaitFor("VersionUpdateConfirmNewPage"));
            phone.Do("tap 暂不更新");
            phone.SignIn();
            var screen = phone.Do("tap 我的");
            Assert.Contains("发现新版本  2.1.0", screen);
            // Once a newer version is known, the new-version entry takes the place of the
            // check-for-updates entry.
            Assert.DoesNotContain("检查更新", screen);
            screen = phone.Do("tap 发现新版本");
            Assert.Contains("新版本：2.1.0", screen);
            Assert.Contains("当前版本：2.0.0", screen);
            var output = phone.Do("tap 立即更新");
            Assert.Contains("! install: content://", output);
            // Single fails unless exactly one .apk was saved under the external folder, and its
            // text must match what the server serves for 2.1.0.
            var apk = Directory.GetFiles(Path.Combine(phone.DataDir, "external"), "*.apk", SearchOption.AllDirectories).Single();
            Assert.Equal("PelvaLia 2.1.0 package", File.ReadAllText(apk));
            // Once downloaded, the package is installed again without the server.
            newer.Dispose();
            phone.Do("tap 发现新版本");
            Assert.Contains("! install: content://", phone.Do("tap 立即更新"));
        }

        [Fact]
        public void UpdatingWithoutLocationAsksToAllowItAndDownloadsNothing()
        {
            using var newer = new ServerProcess(DataFile(d => d["version"]["version"] = "2.1.0"));
            using var phone = new PhoneProcess(newer.Url);
            // No sign-in is needed: the update prompt appears at start, before the login step.
            phone.WaitFor("VersionUpdateConfirmNewPage");
            phone.Do("set location off");
            var output = phone.Do("tap 立即更新");
            Assert.Contains("popup: OpenPlacemarkSettingConfirmPage", output);
            Assert.DoesNotContain("! install:", output);
            // With location off, the update must not start, so no .apk may exist anywhere in the
            // phone's data directory.
            Assert.Empty(Directory.GetFiles(phone.DataDir, "*.apk", SearchOption.AllDirectories));
        }
    }
}
