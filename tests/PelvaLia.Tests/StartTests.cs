/*
 * Tests what a phone shows from its first start, using a server shared by the class. Every test
 * starts a fresh PhoneProcess. One test passes the same data directory to two phones in turn, to
 * check that the consent answer is remembered.
 */
using System.IO;
using Xunit;

namespace PelvaLia.Tests
{
    /// <summary>The first start: privacy consent, terms, leaving, the login page and its language.</summary>
    public class StartTests : IClassFixture<ShippedDataServer>
    {
        readonly ServerProcess server;
        public StartTests(ShippedDataServer backend) => server = backend.Server;

        [Fact]
        public void FirstStartShowsConsentWhoseLinkShowsTheTerms()
        {
            using var phone = new PhoneProcess(server.Url);
            var screen = phone.Screen();
            Assert.Contains("popup: PrivacyPolicyConfirmPage", screen);
            screen = phone.Do("tap 点击此处");
            Assert.Contains("TermsOfServicePage", screen);
        }

        [Fact]
        public void DecliningLeavesTheApp()
        {
            using var phone = new PhoneProcess(server.Url);
            var output = phone.Do("tap 不使用");
            Assert.Contains("! killed", output);
        }

        [Fact]
        public void AgreeingOpensLoginAndALaterStartOpensItAtOnce()
        {
            var data = Paths.NewTemp();
            // Passing the same directory to both phones carries the consent into the second start.
            // Quit ends the first phone before the second one starts.
            using (var phone = new PhoneProcess(server.Url, data))
            {
                Assert.Contains("== LoginPage", phone.Do("tap 同意"));
                phone.Quit();
            }
            using var again = new PhoneProcess(server.Url, data);
            var screen = again.Screen();
            Assert.Contains("== LoginPage", screen);
            Assert.DoesNotContain("PrivacyPolicyConfirmPage", screen);
        }

        [Fact]
        public void HousekeepingRunsAndAnOfflinePhoneIsToldSo()
        {
            using var phone = new PhoneProcess(server.Url);
            phone.Do("tap 同意");
            // The offline toast must appear on resume. Output holds everything the phone printed,
            // so the last two asserts cover the whole run.
            phone.Do("set network off");
            phone.Do("home");
            var output = phone.Do("resume");
            Assert.Contains("! toast: 网络连接不可用", output);
            Assert.DoesNotContain("! crash", phone.Output);
            Assert.DoesNotContain("! exception", phone.Output);
        }

        [Fact]
        public void LoginPageLanguageChoiceChangesItsText()
        {
            using var phone = new PhoneProcess(server.Url);
            phone.Do("tap 同意");
            // Tapping the current language opens the choice, and English then renames the page's
            // labels.
            phone.Do("tap 简体中文");
            var screen = phone.Do("tap English");
            Assert.Contains("[English]", screen);
            Assert.Contains("[Sign In]", screen);
            Assert.DoesNotContain("[登录]", screen);
        }
    }
}
