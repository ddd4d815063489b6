/*
 * Checks the sales report pages against the orders that ReportData writes, on one server shared by
 * the class. Each test opens a phone through OpenSales and waits for a heading. It then asserts
 * blocks of consecutive screen lines built by Rows. Amounts are in USD, with GBP values divided by
 * 0.8.
 */
using Xunit;

namespace PelvaLia.Tests
{
    /// <summary>Sales reports (Menu → 销售) on ReportData: by eBay account, by site, by site and buyer country.</summary>
    public class SalesTests : IClassFixture<ReportData.Backend>
    {
        readonly ServerProcess server;
        public SalesTests(ReportData.Backend backend) => server = backend.Server;

        /// <summary>
        /// The defaults sign in as demo, who sees both accounts; staff's credentials narrow the
        /// report to Beta. The caller disposes the returned phone.
        /// </summary>
        PhoneProcess OpenSales(string item, string user = "demo", string password = "Demo@2026")
        {
            var phone = new PhoneProcess(server.Url, env: ReportData.Utc);
            phone.SignIn(user, password);
            phone.Do("tap 菜单");
            phone.Do("tap 销售");
            phone.Do("tap " + item);
            return phone;
        }

        /// <summary>
        /// Because the lines are joined with newlines, Assert.Contains passes only when the rows
        /// appear one after another, in this order.
        /// </summary>
        static string Rows(params string[] lines) => string.Join("\n", lines);

        [Fact]
        public void SalesByAccountShowsOrdersPerAccountSiteSkuAndCountry()
        {
            using var phone = OpenSales("eBay账号 #2");
            // the pie counts orders of the last three days; the table the four day-columns, money in USD (GBP 8 = USD 10)
            var screen = phone.WaitFor("Beta  今天");
            // Alpha's two orders are 1 and 2, and Beta's are 3 and 6. Order 4, seven days back,
            // falls outside the last three days.
            Assert.Contains("Alpha: 2", screen);
            Assert.Contains("Beta: 2", screen);
            // Beta's columns trace orders 6, 3 and 4. Order 4's fee of 1.6 GBP becomes 2.00 USD.
            // 标记发货 shows - two days ago because order 3 never shipped.
            Assert.Contains(Rows("Beta  今天  昨天  前天  上周同日", "数量  -  1  1  1", "物品数量  -  1  1  3", "金额  -  6.00  30.00  15.00",
                "FinalValueFee  -  0.60  3.00  2.00", "费用合计  -  0.60  3.00  2.00", "标记发货  -  1  -  1"), screen);
            Assert.Contains(Rows("Alpha  今天  昨天  前天  上周同日", "数量  1  1  -  -", "物品数量  2  1  -  -", "金额  20.00  10.00  -  -"), screen);
            Assert.Contains(Rows("合计  今天  昨天  前天  上周同日", "数量  1  2  1  1", "物品数量  2  2  1  3", "金额  20.00  16.00  30.00  15.00"), screen);

            phone.Do("tap eBay站点");
            screen = phone.WaitFor("Alpha  美国  英国  合计");
            Assert.Contains(Rows("Alpha  美国  英国  合计", "数量  1  1  2", "物品数量  2  1  3", "金额  20.00  10.00  30.00"), screen);
            // Beta's 36.00 is orders 3 and 6 (30 + 6). Its UK 0 leaves out order 4, so this tab
            // covers only three days.
            Assert.Contains(Rows("Beta  美国  英国  合计", "数量  2  0  2", "物品数量  2  0  2", "金额  36.00  0.00  36.00"), screen);

            phone.Do("tap SKU");
            screen = phone.WaitFor("SKU-1  ");
            // The columns are Alpha, Beta and total, and they count items: SKU-1 for Alpha is the
            // 2 from order 1.
            Assert.Contains(Rows("SKU-1  2  1  3", "SKU-2  1  0  1", "SKU-3  0  1  1", "合计  3  2  5"), screen);

            phone.Do("tap 国家");
            screen = phone.WaitFor("法国  ");
            // These rows count orders by buyer country: the US row is order 1 for Alpha and order
            // 6 for Beta.
            Assert.Contains(Rows("美国  1  1  2", "法国  0  1  1", "英国  1  0  1", "合计  2  2  4"), screen);
        }

        [Fact]
        public void SalesBySiteShowsShareAndDaysPerSiteAndSkus()
        {
            using var phone = OpenSales("eBay站点 #3");
            var screen = phone.WaitFor("英国  今天");
            // Three of the four recent orders (1, 3 and 6) were on site 0.
            Assert.Contains("美国  75%", screen);
            Assert.Contains("英国  25%", screen);
            Assert.Contains(Rows("美国  今天  昨天  前天  上周同日", "数量  1  1  1  -", "物品数量  2  1  1  -", "金额  20.00  6.00  30.00  -"), screen);
            Assert.Contains(Rows("英国  今天  昨天  前天  上周同日", "数量  -  1  -  1", "物品数量  -  1  -  3", "金额  -  10.00  -  15.00"), screen);

            phone.Do("tap SKU");
            screen = phone.WaitFor("SKU-1  ");
            Assert.Contains(Rows("SKU-1  3  0  3", "SKU-2  0  1  1", "SKU-3  1  0  1", "合计  4  1  5"), screen);
        }

        [Fact]
        public void ChosenCurrencyReloadsTheReportWithAmountsConverted()
        {
            using var phone = OpenSales("eBay站点 #3");
            phone.WaitFor("英国  今天");
            phone.Do("tap SKU");
            phone.WaitFor("SKU-1  ");
            phone.Do("tap eBay站点");
            phone.Do("tap USD");
            phone.Do("tap GBP");
            var screen = phone.WaitFor("金额  16.00");
            Assert.Contains("toolbar: [GBP]", screen);
            // Each USD amount is multiplied by 0.8: 20.00 becomes 16.00 and 6.00 becomes 4.80.
            Assert.Contains(Rows("美国  今天  昨天  前天  上周同日", "数量  1  1  1  -", "物品数量  2  1  1  -", "金额  16.00  4.80  24.00  -"), screen);
            Assert.Contains(Rows("英国  今天  昨天  前天  上周同日", "数量  -  1  -  1", "物品数量  -  1  -  3", "金额  -  8.00  -  12.00"), screen);
            // the SKU tab, already shown in USD, follows the currency chosen on its sibling
            phone.Do("tap SKU");
            Assert.Contains("toolbar: [GBP]", phone.WaitFor("toolbar: [GBP]"));
        }

        [Fact]
        public void SalesBySiteAndCountryCountsOrdersPerBuyerCountry()
        {
            using var phone = OpenSales("eBay站点 #4");
            var screen = phone.WaitFor("法国  ");
            // The columns are site 0, site 3 and total, over orders 1, 2, 3 and 6.
            Assert.Contains(Rows("美国  2  0  2", "法国  1  0  1", "英国  0  1  1", "合计  3  1  4"), screen);
        }

        [Fact]
        public void ReportsCoverOnlyTheSignedInUsersAccounts()
        {
            using var phone = OpenSales("eBay账号 #2", "staff", "Staff@2026");
            var screen = phone.WaitFor("Beta  今天");
            Assert.Contains("Beta: 2", screen);
            Assert.DoesNotContain("Alpha", screen);
            Assert.Contains(Rows("合计  今天  昨天  前天  上周同日", "数量  -  1  1  1"), screen);
        }
    }
}
