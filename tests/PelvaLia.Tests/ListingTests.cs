/*
 * Checks the listing-analysis pages reached from Menu → 刊登 against the screens the phone prints.
 * Most tests share the fixture's server and only read from it. The load-more test starts its own
 * server on a larger data set, and the GTC test counts requests in the shared server's log.
 */
using System.Linq;
using Xunit;

namespace PelvaLia.Tests
{
    /// <summary>Listing analysis (Menu → 刊登): by eBay account, by site, by listing type and GTC renewals.</summary>
    public class ListingTests : IClassFixture<AnalysisData.Backend>
    {
        /// <summary>
        /// Shared fixture server; these tests only read from it, except for log lines they count.
        /// </summary>
        readonly ServerProcess server;
        public ListingTests(AnalysisData.Backend backend) => server = backend.Server;

        /// <summary>
        /// Navigates Menu → 刊登 → item, with item able to carry a "#n" suffix to pick the nth entry
        /// of that label.
        /// </summary>
        static void Open(PhoneProcess phone, string item)
        {
            phone.Do("tap 菜单");
            phone.Do("tap 刊登");
            phone.Do("tap " + item);
        }

        [Fact]
        public void ByAccountShowsNewAndEndedListingsTheAccountSiteMatrixAndSkus()
        {
            using var phone = AnalysisData.SignedIn(server);
            Open(phone, "新刊登");
            AnalysisData.Shows(phone, "近三天新刊登最多的eBay账号\nAlpha: 2\nBeta: 1\nGamma: 1\n");
            // In the per-account tables a day with nothing shows "-"; Alpha's fees add up as 0.40
            // + 1.00 = 1.40.
            AnalysisData.Shows(phone, "Alpha  今天  昨天  前天\n数量  2  -  -\nSKU  2  -  -\n金额  30.00  -  -\nFeeInsertion  0.40  -  -\nFeeSubtitle  1.00  -  -\n费用合计  1.40  -  -\nBeta  今天  昨天  前天\n数量  -  1  -");
            // The totals of 2, 1 and 1 match the ranking above: Alpha 2 today, Beta and Gamma 1
            // each.
            AnalysisData.Shows(phone, "合计  今天  昨天  前天\n数量  2  1  1\nSKU  2  1  1\n金额  30.00  30.00  40.00\n");
            Assert.DoesNotContain("[点击加载更多]", phone.Screen());
            phone.Do("tap 结束刊登");
            AnalysisData.Shows(phone, "近三天结束刊登最多的eBay账号\nBeta: 1\n今天  昨天  前天\nBeta  今天  昨天  前天\n数量  1  -  -\nSKU  1  -  -\n金额  50.00  -  -");
            phone.Do("tap eBay站点");
            // The matrix uses 0 instead of "-". Alpha's row totals agree with its by-account
            // "today" column: 10.00 + 20.00 = 30.00, fees 0.15 + 0.25 = 0.40, and 0.40 + 1.00 =
            // 1.40.
            AnalysisData.Shows(phone, "Alpha  美国  英国  德国  合计\n数量  1  1  0  2\nSKU  1  1  0  2\n金额  10.00  20.00  0.00  30.00\n刊登费  0.15  0.25  0.00  0.40\n副标题费  0.00  1.00  0.00  1.00\n费用合计  0.15  1.25  0.00  1.40");
            phone.Do("tap SKU");
            // Per-SKU counts by site: A 2 + B 1 + C 1 = 4 in the total column.
            AnalysisData.Shows(phone, "A  1  1  0  2\nB  1  0  0  1\nC  0  0  1  1\n合计  2  1  1  4");
        }

        [Fact]
        public void KindChosenInTheFilterSwitchesTheAccountSiteMatrixToEndedOrGtcListings()
        {
            using var phone = AnalysisData.SignedIn(server);
            Open(phone, "eBay站点");
            // The matrix must have loaded before the filter popup is opened.
            phone.WaitFor("Gamma  美国");
            phone.Do("tap eBay账号");
            phone.Do("tap 其他");
            phone.Do("tap 结束刊登");
            phone.Do("tap 确定");
            // Beta's ended amount marks that the ended-listing matrix has replaced the new-listing
            // one.
            var screen = phone.WaitFor("金额  50.00  50.00");
            AnalysisData.Shows(phone, "Beta  英国  合计\n数量  1  1\nSKU  1  1\n金额  50.00  50.00\n");
            // Alpha has no ended listing, so its row is gone.
            Assert.DoesNotContain("Alpha", screen);
            phone.Do("tap eBay账号");
            phone.Do("tap 其他");
            phone.Do("tap GTC");
            phone.Do("tap 确定");
            AnalysisData.Shows(phone, "Alpha  美国  合计\n数量  1  1\nSKU  1  1\n金额  60.00  60.00\n");
        }

        [Fact]
        public void LoadMoreAppendsTheNextFifteenAccounts()
        {
            // Own server on data written for 17 shop accounts, so the account list runs past one
            // page.
            using var shops = new ServerProcess(AnalysisData.Write(17));
            using var phone = AnalysisData.SignedIn(shops);
            Open(phone, "新刊登");
            var screen = phone.WaitFor("Shop12  今天");
            AnalysisData.Shows(phone, "[点击加载更多]");
            // Only the part from the first table header on is searched, so Shop13 is checked only
            // among the loaded tables.
            Assert.DoesNotContain("Shop13", screen.Substring(screen.IndexOf("今天  昨天  前天")));
            // The totals row is checked while only the first page of accounts is loaded.
            AnalysisData.Shows(phone, "合计  今天  昨天  前天\n数量  19  1  1\n");
            phone.Do("tap 点击加载更多");
            screen = phone.WaitFor("Shop17  今天");
            AnalysisData.Shows(phone, "Shop13  今天  昨天  前天\n数量  1  -  -\nSKU  1  -  -\n金额  5.00  -  -\nFeeInsertion  0.10  -  -\n费用合计  0.10  -  -\nShop14  今天");
            // After the second page, no button is left.
            Assert.DoesNotContain("[点击加载更多]", screen);
        }

        [Fact]
        public void BySiteShowsNewAndEndedListingsAndSkus()
        {
            using var phone = AnalysisData.SignedIn(server);
            // "#2" opens the second 新刊登 entry, the by-site page.
            Open(phone, "新刊登 #2");
            AnalysisData.Shows(phone, "近三天新刊登最多的eBay站点\n美国: 2\n英国: 1\n德国: 1\n今天  昨天  前天\n美国  今天  昨天  前天\n数量  1  1  -\nSKU  1  1  -\n金额  10.00  30.00  -\n");
            phone.Do("tap 结束刊登");
            AnalysisData.Shows(phone, "近三天结束刊登最多的eBay站点\n英国: 1\n");
            phone.Do("tap SKU");
            AnalysisData.Shows(phone, "A  2  0  0  2\nB  0  1  0  1\nC  0  0  1  1\n合计  2  1  1  4");
        }

        [Fact]
        public void OtherShowsListTypesAndTheComingGtcRenewals()
        {
            // The shared server's log already holds earlier tests' lines; counting starts after
            // them.
            var from = server.Output.Length;
            // Counts hosting-diagnostics lines for /GetGTCCount, which ServerProcess turns on at
            // Information level. A request logs one "starting" and one "finished" line.
            int GtcCountRequests(string stage) => server.Output.Substring(from).Split('\n').Count(l => l.Contains("Request " + stage) && l.Contains("/GetGTCCount "));
            using var phone = AnalysisData.SignedIn(server);
            Open(phone, "刊登类型");
            AnalysisData.Shows(phone, "一口价: 50%\n拍卖: 25%\n多属性: 25%\n一口价: 100%\n新刊登\n");
            AnalysisData.Shows(phone, "一口价  今天  昨天  前天\n数量  1  -  1\nSKU  1  -  1\n金额  10.00  -  40.00\n");
            // The sign-in's prefetch caches the GTC counts under the page's own keys, so the page asks for them no second time.
            Assert.True(SignInTests.Eventually(() => GtcCountRequests("finished") == 1), "no prefetch of the GTC counts");
            phone.Do("tap GTC");
            AnalysisData.Shows(phone, $"{AnalysisData.Day(0)}: 0\n{AnalysisData.Day(-1)}: 1\n{AnalysisData.Day(-2)}: 0\n");
            // Opening the GTC page started no second request; the count is still the prefetch's
            // one.
            Assert.Equal(1, GtcCountRequests("starting"));
            AnalysisData.Shows(phone, "数量  0  1  0  0\nFeeInsertion  0.00  0.65  0.00  0.00\n费用合计  0.00  0.65  0.00  0.00");
            phone.Do("tap eBay账号");
            // Tapping 全选 and then Gamma before confirming leaves a choice with no GTC data, so the
            // table gives way to 暂无数据.
            phone.Do("tap 全选");
            phone.Do("tap Gamma");
            phone.Do("tap 确定");
            var screen = phone.WaitFor("暂无数据");
            Assert.Contains("暂无数据", screen);
            Assert.DoesNotContain("费用合计", screen);
        }
    }
}
