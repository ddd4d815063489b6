/*
 * Builds a small JSON data set of accounts, listings, orders and visits, each dated by a day
 * offset from today, and checks on a UTC phone that the dashboard and the listing and visit
 * reports add it up correctly under the shared account, site and currency filters. Write assembles
 * every record through the Listing, Order, Visit and Account formatters and saves the file.
 * Backend starts a ServerProcess on that file, and DashboardTests receives it as a class fixture.
 * Each test signs in a fresh phone through SignedIn and waits on exact screen text with Shows, so
 * every expected figure can be traced back to the records in Write.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace PelvaLia.Tests
{
    /// <summary>
    /// A small data file for the dashboard, visit and listing reports: accounts Alpha, Beta, Gamma (demo sees all three) on sites US (0),
    /// UK (3), DE (7); listings, orders and visits at 00:00 UTC of their day (user time zone +8 keeps each on its UTC date), EUR at 0.5 per USD.
    /// The phone runs in UTC so its "today" is the data's. <paramref name="shops"/> more accounts each list one item today.
    /// </summary>
    public static class AnalysisData
    {
        /// <summary>
        /// Keys of the three accounts; A is also the demo user's own key and the admin key that
        /// Account writes into every account.
        /// </summary>
        public const string A = "a1a1a1a1-0000-0000-0000-000000000001", B = "b2b2b2b2-0000-0000-0000-000000000002", C = "c3c3c3c3-0000-0000-0000-000000000003";
        /// <summary>
        /// Environment variables for PhoneProcess; SignedIn passes this to every test phone.
        /// </summary>
        public static readonly Dictionary<string, string> Utc = new Dictionary<string, string> { ["TZ"] = "UTC" };
        /// <summary>
        /// Today's UTC date moved back by daysAgo, as yyyy-MM-dd: Day(1) is yesterday and Day(-1)
        /// is tomorrow.
        /// </summary>
        public static string Day(int daysAgo) => DateTime.UtcNow.Date.AddDays(-daysAgo).ToString("yyyy-MM-dd");

        static string Listing(int n, string acc, int site, int type, string sku, decimal price, string start, string end = null, string fees = "", string gtc = "") => FormattableString.Invariant(
            $@"{{""ebayListingKey"": ""00000000-0000-0000-0003-{n:D12}"", ""ebayUserKey"": ""{acc}"", ""ebayItemID"": ""700{n}"", ""sku"": ""{sku}"", ""title"": ""Item {n}"", ""ebaySiteID"": {site},
              ""ebayListType"": {type}, ""binPrice"": {price}, ""startTime"": ""{start}@00:00""{(end == null ? "" : $@", ""endTime"": ""{end}@00:00""")}{gtc},
              ""fees"": [{{""feeName"": ""FeeInsertion"", ""amount"": {price / 100 + 0.05m}}}{fees}]}}");
        /// <summary>
        /// One order with a single line of SKU A; its amount is qty × price, so order 1 comes to 2
        /// × 25 = 50. A null paid leaves paidTime out, and the order then stays out of the
        /// paid-orders row.
        /// </summary>
        static string Order(int n, string acc, int site, string created, string paid, int qty, decimal price) =>
            $@"{{""salesOrderKey"": ""00000000-0000-0000-0001-{n:D12}"", ""ebayUserKey"": ""{acc}"", ""ebaySiteID"": {site}, ""ebayOrderID"": ""O{n}"", ""buyerCountryCode"": ""US"",
              ""createdTime"": ""{created}@00:00""{(paid == null ? "" : $@", ""paidTime"": ""{paid}@00:00""")}, ""lines"": [{{""sku"": ""A"", ""qty"": {qty}, ""price"": {price}}}]}}";
        /// <summary>
        /// A visit record whose count is summed per country by the visit reports; the list type is
        /// 8 for every visit.
        /// </summary>
        static string Visit(string acc, int site, string time, string country, string os, string browser, string device, string type, int count) =>
            $@"{{""time"": ""{time}@00:00"", ""ebayUserKey"": ""{acc}"", ""ebaySiteID"": {site}, ""ebayListType"": 8, ""countryCode"": ""{country}"", ""os"": ""{os}"", ""browser"": ""{browser}"",
              ""device"": ""{device}"", ""deviceType"": ""{type}"", ""count"": {count}}}";
        /// <summary>
        /// Ties the account to admin A; its user ID is the lower-cased name, e.g. alpha.
        /// </summary>
        static string Account(string key, string name) => $@"{{""ebayUserKey"": ""{key}"", ""adminUserKey"": ""{A}"", ""ebayUserID"": ""{name.ToLower()}"", ""shortName"": ""{name}""}}";

        /// <summary>
        /// Returns the path of a new data file. shops = 0 gives exactly the three base accounts and
        /// six listings.
        /// </summary>
        public static string Write(int shops = 0)
        {
            var accounts = new List<(string key, string name)> { (A, "Alpha"), (B, "Beta"), (C, "Gamma") };
            // Extra account i is keyed by i in 12 digits and named with two digits: i = 3 gives
            // Shop03.
            accounts.AddRange(Enumerable.Range(1, shops).Select(i => ($"5e5e5e5e-0000-0000-0000-{i:D12}", $"Shop{i:D2}")));
            // Today's new listings are 1 and 2: amount 10 + 20 = 30, insertion fees 0.15 + 0.25 =
            // 0.40, plus the 1.00 subtitle fee on 2, giving the dashboard's total of 1.40.
            // Yesterday has listing 3 alone (30, 0.35) and the day before listing 4 alone (40,
            // 0.45).
            var listings = new List<string>
            {
                Listing(1, A, 0, 8, "A", 10, "-0d"),                                                          // new today
                Listing(2, A, 3, 1, "B", 20, "-0d", fees: @", {""feeName"": ""FeeSubtitle"", ""amount"": 1.00}"),
                Listing(3, B, 0, 9, "A", 30, "-1d"),                                                          // new yesterday
                Listing(4, C, 7, 8, "C", 40, "-2d"),                                                          // new the day before
                Listing(5, B, 3, 8, "D", 50, "-10d", "-0d"),                                                  // ended today
                Listing(6, A, 0, 8, "E", 60, "-20d", gtc: @", ""isGTC"": true, ""nextRenewDate"": ""+1d@00:00"""), // renews tomorrow
            };
            // Skip(3) leaves only the extra shops; Select's index starts at 0, so the first shop's
            // listing is number 100.
            listings.AddRange(accounts.Skip(3).Select((a, i) => Listing(100 + i, a.key, 0, 8, "S", 5, "-0d")));
            // Order amounts per day come to 50, 100 and 40. Order 3 is unpaid, which leaves the
            // day before empty in the paid-orders row.
            var orders = new[] { Order(1, A, 0, "-0d", "-0d", 2, 25), Order(2, B, 3, "-1d", "-1d", 1, 100), Order(3, C, 7, "-2d", null, 1, 40) };
            // For Alpha on the US site, the country report reads 5 today and 4 two days ago. The
            // France visit seven days back fills the same-weekday-last-week column.
            var visits = new[]
            {
                Visit(A, 0, "-0d", "US", "Windows 10", "Chrome", "PC", "Desktop", 5), Visit(B, 3, "-0d", "GB", "iOS", "Safari", "iPhone", "Mobile", 3),
                Visit(C, 7, "-1d", "DE", "Android", "Chrome", "Galaxy S23", "Mobile", 2), Visit(A, 0, "-2d", "US", "macOS", "Safari", "Mac", "Desktop", 4),
                Visit(A, 0, "-7d", "FR", "Windows 10", "Edge", "PC", "Desktop", 1), Visit(B, 3, "-3d", "GB", "Linux", "Firefox", "PC", "Desktop", 6), // outside the last three days
            };
            // Doubled braces are literal JSON braces inside the interpolated string. The EUR rate
            // of 0.5 halves each amount when EUR is chosen, so 30 USD shows as 15.00.
            var json = $@"{{
  ""users"": [{{""userKey"": ""{A}"", ""adminUserKey"": ""{A}"", ""userID"": ""demo"", ""password"": ""Demo@2026"", ""userName"": ""Demo"", ""timeZone"": 8, ""msCCode"": ""USD"",
      ""isAdmin"": true, ""serviceEndDate"": ""+365d"", ""ebayUserKeys"": [{string.Join(", ", accounts.Select(a => $@"""{a.key}"""))}]}}],
  ""ebayUsers"": [{string.Join(",\n", accounts.Select(a => Account(a.key, a.name)))}],
  ""exchangeRates"": {{""USD"": 1.0, ""EUR"": 0.5}},
  ""listings"": [{string.Join(",\n", listings)}],
  ""orders"": [{string.Join(",\n", orders)}],
  ""visits"": [{string.Join(",\n", visits)}]
}}";
            // The returned path, under the directory Paths.NewTemp gives, is what ServerProcess is
            // started with.
            var file = Path.Combine(Paths.NewTemp(), "analysis.json");
            File.WriteAllText(file, json);
            return file;
        }

        /// <summary>A server on this data, shared by a test class that only reads.</summary>
        public sealed class Backend : IDisposable
        {
            /// <summary>
            /// xUnit builds one Backend per test class and disposes it after the class's last test,
            /// so every test in the class reads the same server.
            /// </summary>
            public ServerProcess Server { get; } = new ServerProcess(Write());
            public void Dispose() => Server.Dispose();
        }

        /// <summary>Waits until the screen shows <paramref name="text"/> (reports load asynchronously) and asserts it.</summary>
        public static void Shows(PhoneProcess phone, string text) => Assert.Contains(text, phone.WaitFor(text));

        /// <summary>A signed-in phone in UTC.</summary>
        public static PhoneProcess SignedIn(ServerProcess server)
        {
            var phone = new PhoneProcess(server.Url, env: Utc);
            phone.SignIn();
            return phone;
        }
    }

    /// <summary>The dashboard and the global filters (one account, accounts and sites, currency) that the reports follow.</summary>
    public class DashboardTests : IClassFixture<AnalysisData.Backend>
    {
        /// <summary>
        /// The fixture's server, built once from Write() with no extra shops.
        /// </summary>
        readonly ServerProcess server;
        public DashboardTests(AnalysisData.Backend backend) => server = backend.Server;

        [Fact]
        public void DashboardShowsTheDaysOrdersListingsFeesAndSites()
        {
            using var phone = AnalysisData.SignedIn(server);
            // Columns are today, yesterday and the day before; '-' marks a day with nothing.
            AnalysisData.Shows(phone, "新刊登\n今天  昨天  前天\n数量  2  1  1\nSKU  2  1  1\n金额  30.00  30.00  40.00\nFeeInsertion  0.40  0.35  0.45\nFeeSubtitle  1.00  -  -\n费用合计  1.40  0.35  0.45");
            // Only listing 5 ended, at today's midnight, so today carries its price of 50 and fee
            // of 0.55.
            AnalysisData.Shows(phone, "结束刊登\n今天  昨天  前天\n数量  1  -  -\nSKU  1  -  -\n金额  50.00  -  -\nFeeInsertion  0.55  -  -\n费用合计  0.55  -  -");
            // After the total, list types 1, 8 and 9 fill the next three columns. US holds
            // listings 1, 3 and 6 (types 8, 9, 8), giving 3 - 2 1. UK shows only listing 2 because
            // listing 5 has ended.
            AnalysisData.Shows(phone, "美国  3  -  2  1\n英国  1  1  -  -\n德国  1  -  1  -");
            // yesterday against the day before: the growth rate, 100% when only the day before had none
            AnalysisData.Shows(phone, "新订单  1  1  0.00%  1");
            // Yesterday's 100 against the day before's 40 gives (100 − 40) / 40 = 150%.
            AnalysisData.Shows(phone, "订单金额  50.00  100.00  150.00%  40.00");
            AnalysisData.Shows(phone, "已付款订单  1  1  100%  -");
        }
        [Fact]
        public void AccountChosenOnTheDashboardNarrowsIt()
        {
            using var phone = AnalysisData.SignedIn(server);
            // Waiting for the all-accounts fee totals makes sure the dashboard has loaded before
            // the account picker is opened.
            phone.WaitFor("费用合计  1.40  0.35  0.45");
            // The toolbar's account button reads All, and tapping it opens a picker that lists
            // every account.
            Assert.Contains("- Gamma", phone.Do("tap All"));
            phone.Do("tap Beta");
            AnalysisData.Shows(phone, "toolbar: [Beta] [USD]");
            // Among new listings Beta has only listing 3 (yesterday, 30); among ended ones it has
            // listing 5.
            AnalysisData.Shows(phone, "新刊登\n今天  昨天  前天\n数量  -  1  -\nSKU  -  1  -\n金额  -  30.00  -\n");
            AnalysisData.Shows(phone, "结束刊登\n今天  昨天  前天\n数量  1  -  -\n");
            // Beta's only active listing is 3, type 9, so US shows 1 in the last column. Listing 5
            // on UK has ended, so no UK row appears.
            AnalysisData.Shows(phone, "eBay站点  刊登  拍卖  一口价  多属性\n美国  1  -  -  1\neBay消息");
            AnalysisData.Shows(phone, "新订单  -  1");
            // The account button now reads Beta, so tapping Beta reopens the picker.
            phone.Do("tap Beta");
            phone.Do("tap Alpha");
            // no orders yesterday nor the day before: no growth
            AnalysisData.Shows(phone, "toolbar: [Alpha] [USD]");
            // Alpha's only order is today's order 1, so yesterday shows '-'.
            AnalysisData.Shows(phone, "新订单\n1\n-  0.00%");
            phone.Do("tap Alpha");
            phone.Do("tap All");
            AnalysisData.Shows(phone, "toolbar: [All] [USD]");
        }

        [Fact]
        public void CurrencyChosenOnTheDashboardConvertsTheAmountsOfEveryReport()
        {
            using var phone = AnalysisData.SignedIn(server);
            phone.WaitFor("费用合计  1.40  0.35  0.45");
            // The currency button reads USD and opens a picker that offers EUR.
            Assert.Contains("- EUR", phone.Do("tap USD"));
            phone.Do("tap EUR");
            AnalysisData.Shows(phone, "toolbar: [All] [EUR]");
            // At 0.5 EUR per USD, 30 becomes 15.00 and the fee 0.40 becomes 0.20. 0.35 becomes
            // 0.175, shown as 0.18, and 0.45 becomes 0.225, shown as 0.23.
            AnalysisData.Shows(phone, "金额  15.00  15.00  20.00\nFeeInsertion  0.20  0.18  0.23\nFeeSubtitle  0.50  -  -\n费用合计  0.70  0.18  0.23");
            AnalysisData.Shows(phone, "订单金额  25.00  50.00");
            phone.Do("tap 菜单");
            phone.Do("tap 刊登");
            phone.Do("tap 新刊登");
            // The listing report opened from the menu keeps the EUR chosen on the dashboard.
            AnalysisData.Shows(phone, "toolbar: [eBay账号] [EUR]");
            // Alpha's two listings today, 10 + 20 = 30 USD, show as 15.00.
            AnalysisData.Shows(phone, "Alpha  今天  昨天  前天\n数量  2  -  -\nSKU  2  -  -\n金额  15.00  -  -\n");
        }

        [Fact]
        public void AccountsAndSitesChosenOnOneReportNarrowTheOthersAndNoneChosenMeansAll()
        {
            using var phone = AnalysisData.SignedIn(server);
            phone.Do("tap 菜单");
            phone.Do("tap 刊登");
            phone.Do("tap 新刊登");
            // Waits until the per-account new-listing report has loaded.
            phone.WaitFor("Gamma  今天");
            phone.Do("tap eBay账号");
            // 全选 followed by Alpha leaves Alpha as the only account chosen, as the totals below
            // show; the sites are narrowed to US the same way.
            phone.Do("tap 全选");
            phone.Do("tap Alpha");
            phone.Do("tap eBay站点");
            phone.Do("tap 全选");
            phone.Do("tap 美国");
            phone.Do("tap 确定");
            // Alpha on US has only listing 1 new today, with an insertion fee of 0.15.
            var screen = phone.WaitFor("费用合计  0.15  -  -");
            AnalysisData.Shows(phone, "近三天新刊登最多的eBay账号\nAlpha: 1\n今天  昨天  前天\nAlpha  今天  昨天  前天\n数量  1  -  -\n");
            // The screen captured at that total has no Beta block, since Beta is filtered out.
            Assert.DoesNotContain("Beta", screen);
            // the visit reports have no filter button of their own: they follow the shared choice
            phone.Do("back");
            phone.Do("back");
            phone.Do("tap 访问");
            phone.Do("tap 国家");
            // Only Alpha's US-site visits remain: 5 today, 4 two days ago, and 1 from France on
            // the same weekday last week.
            AnalysisData.Shows(phone, "今天  昨天  前天  上周同日\n美国  5  -  4  -\n法国  -  -  -  1\n合计  5  -  4  1");
            phone.Do("back");
            phone.Do("back");
            phone.Do("tap 刊登");
            phone.Do("tap 新刊登");
            // Tapping Alpha and US again clears both choices.
            phone.Do("tap eBay账号");
            phone.Do("tap Alpha");
            phone.Do("tap eBay站点");
            phone.Do("tap 美国");
            phone.Do("tap 确定");
            // With nothing chosen, all three accounts count again. Alpha has 2 (listings 1 and 2),
            // Beta 1 and Gamma 1. Listings 5 and 6 started before the last three days.
            AnalysisData.Shows(phone, "近三天新刊登最多的eBay账号\nAlpha: 2\nBeta: 1\nGamma: 1\n");
        }
    }
}
