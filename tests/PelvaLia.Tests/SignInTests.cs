/*
 * Tests sign-in against a server whose data is the stub data file plus two purchase records.
 * Backend writes that combined data to a temp file and starts one ServerProcess shared by the
 * class. It keeps the file path so that a test can start a second server on the same data. Each
 * test starts its own phone. Eventually polls for effects that the server sees only some time
 * after the phone acts.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text.Json.Nodes;
using System.Threading;
using Xunit;

namespace PelvaLia.Tests
{
    /// <summary>Signing in (password, fingerprint), what sign-in loads, losing the token, and opening a pushed message.</summary>
    public class SignInTests : IClassFixture<SignInTests.Backend>
    {
        /// <summary>The shipped data plus purchase records: demo's unpaid, staff's paid and current.</summary>
        public sealed class Backend : IDisposable
        {
            /// <summary>
            /// Public so that the token test can run its own server on the same data without
            /// touching the shared one.
            /// </summary>
            public string DataFile { get; } = Path.Combine(Paths.NewTemp(), "data.json");
            public ServerProcess Server { get; }
            public Backend()
            {
                // Every other part of the stub file stays as parsed; the purchases key is set,
                // which replaces any existing value.
                var data = JsonNode.Parse(File.ReadAllText(Path.Combine(Paths.Root, "stubs", "Server", "data.json")));
                // The first record has verifyPurchaseStatus 0 and the second has 1. The theory
                // below expects demo to read as not pro and staff to read as pro.
                data["purchases"] = new JsonArray(Purchase("09ac229b-9b83-5f7e-a04c-a555c30f39bb", 0), Purchase("94ad710b-e5e4-5a49-b82a-2c19ab4ad433", 1));
                File.WriteAllText(DataFile, data.ToJsonString());
                Server = new ServerProcess(DataFile);
            }
            /// <summary>
            /// New GUIDs give each record its own key and transaction id on every run. The "N"
            /// format writes the transaction id as 32 hex digits without hyphens.
            /// </summary>
            static JsonObject Purchase(string user, int verified) => new JsonObject
            {
                ["mobileInAppPurchaseRecordKey"] = Guid.NewGuid().ToString(), ["adminUserKey"] = "09ac229b-9b83-5f7e-a04c-a555c30f39bb", ["userKey"] = user,
                ["productID"] = "pro", ["transactionID"] = Guid.NewGuid().ToString("N"), ["price"] = 9.99, ["currencyCode"] = "USD",
                ["purchaseDate"] = "-10d", ["expirationDate"] = "+355d", ["verifyPurchaseStatus"] = verified, ["creationDate"] = "-10d"
            };
            public void Dispose() => Server.Dispose();
        }
        readonly Backend backend;
        public SignInTests(Backend backend) => this.backend = backend;

        /// <summary>
        /// The condition is tried before the clock is checked, so it runs at least once and a true
        /// first result returns at once. After that it sleeps 250 ms between tries and returns
        /// false once more than timeoutMs has passed.
        /// </summary>
        internal static bool Eventually(Func<bool> condition, int timeoutMs = 30000)
        {
            var sw = Stopwatch.StartNew();
            while (!condition()) { if (sw.ElapsedMilliseconds > timeoutMs) return false; Thread.Sleep(250); }
            return true;
        }

        [Fact]
        public void EmptyFieldsAndAWrongPasswordAreToldAndKeepTheLoginPage()
        {
            // This test does not sign in, so the first tap answers the consent popup.
            using var phone = new PhoneProcess(backend.Server.Url);
            phone.Do("tap 同意");
            // The checks come in order: an empty user name is reported first, then an empty
            // password, then the wrong password.
            Assert.Contains("! toast: 请输入用户名!", phone.Do("tap 登录"));
            phone.Do("type 请输入用户名 demo");
            Assert.Contains("! toast: 请输入密码!", phone.Do("tap 登录"));
            phone.Do("type 请输入密码 wrong");
            Assert.Contains("! toast: 用户名或密码无效", phone.Do("tap 登录"));
            var screen = phone.Screen();
            Assert.Contains("== LoginPage", screen);
            Assert.DoesNotContain("popup", screen);
        }

        [Theory]
        [InlineData("demo", "Demo@2026", "false")]
        [InlineData("staff", "Staff@2026", "true")]
        public void SignInLoadsTheAccountProFlagAndRegistersThePushId(string user, string password, string pro)
        {
            using var phone = new PhoneProcess(backend.Server.Url);
            var screen = phone.SignIn(user, password);
            Assert.Contains("(DashboardPage)", screen);
            Assert.Contains("toolbar: [All]", screen);
            Assert.Equal(user, phone.Preference("UserIDKey"));
            Assert.Contains("GadgetHub", phone.Preference("CurrentSelectedEbayUserListKey"));
            // The flag is stored as text, so the expected values are the strings "false" and
            // "true".
            Assert.Equal(pro, phone.Preference("ProHasBeenPurchasedKey"));
            // The id JPush gave through the receiver reaches the server under this user (deleting it succeeds only then).
            var id = phone.Preference("RegistrationIDKey");
            Assert.False(string.IsNullOrEmpty(id));
            // The device may be registered only after sign-in returns, so the delete is retried
            // for up to 30 seconds.
            Assert.True(Eventually(() => backend.Server.Post("/Mobile/UserDevice/Delete", $"{{\"registrationID\":\"{id}\"}}", user, password).Status == 200), "device not registered");
        }

        [Fact]
        public void ATokenTheServerNoLongerAcceptsLeadsBackToLogin()
        {
            // A separate server, so restarting it leaves the shared fixture server untouched for
            // the other tests.
            var server = new ServerProcess(backend.DataFile);
            try
            {
                using var phone = new PhoneProcess(server.Url);
                phone.SignIn();
                // Restart returns a new process. Reassigning server lets the finally block dispose
                // the one that is still running.
                server = server.Restart();
                phone.Do("tap 我的");
                phone.Do("tap 同步账号信息");
                Assert.Contains("== LoginPage", phone.WaitFor("== LoginPage"));
                Assert.Contains("(DashboardPage)", phone.SignIn());
            }
            finally { server.Dispose(); }
        }

        [Fact]
        public void FingerprintTurnedOnInSettingsSignsIn()
        {
            using var phone = new PhoneProcess(backend.Server.Url);
            phone.SignIn();
            phone.Do("tap 我的");
            phone.Do("tap 设置");
            // Turning the setting on while signed in is what makes the fingerprint icon appear on
            // the login page after signing out.
            Assert.Contains("! toast: 指纹登录已开启", phone.Do("tap 指纹登录"));
            phone.Do("back");
            Assert.Contains("[ic_fingerprint_fingerprint.png]", phone.Do("tap 退出登录"));
            // The scan result is set before each tap. A failed scan stays on LoginPage with a
            // toast, and a successful one reaches the dashboard.
            phone.Do("set scan Failed");
            Assert.Contains("! toast: 指纹验证失败", phone.Do("tap ic_fingerprint_fingerprint.png"));
            Assert.Contains("== LoginPage", phone.Screen());
            phone.Do("set scan Succeeded");
            phone.Do("tap ic_fingerprint_fingerprint.png");
            Assert.Contains("(DashboardPage)", phone.WaitFor("(DashboardPage)"));
        }

        [Fact]
        public void OpeningAPushedMessageShowsItsPage()
        {
            using var phone = new PhoneProcess(backend.Server.Url);
            phone.SignIn();
            // A Message-type push carrying an ID and a Title; the detail page it opens shows the
            // title.
            phone.Do("notify {\"ID\":\"bf33e89e-f490-5350-8eeb-cb3d8fff47c6\",\"Title\":\"Your trial ends soon\",\"NotificationType\":\"Message\",\"PushMessageType\":1}");
            var screen = phone.WaitFor("(MessageDetailPage)");
            Assert.Contains("(MessageDetailPage)", screen);
            Assert.Contains("Your trial", screen);
        }
    }
}
