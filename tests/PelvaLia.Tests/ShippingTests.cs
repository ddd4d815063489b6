using Xunit;

namespace PelvaLia.Tests
{
    /// <summary>Shipping reports (Menu → 发货) on ReportData's packages and orders: packages and fees per day-column, shipping aging.</summary>
    public class ShippingTests : IClassFixture<ReportData.Backend>
    {
        readonly ServerProcess server;
        public ShippingTests(ReportData.Backend backend) => server = backend.Server;

        PhoneProcess OpenShipping(string item)
        {
            var phone = new PhoneProcess(server.Url, env: ReportData.Utc);
            phone.SignIn();
            phone.Do("tap 菜单");
            phone.Do("tap 发货");
            phone.Do("tap " + item);
            return phone;
        }

        /// <summary>A data row as the phone prints it: the name, then count and fee of today, yesterday, 2 days ago, same day last week.</summary>
        static string Row(string name, params string[] cells) => name + "\n" + string.Join("\n", cells);
        const string None = "0\n0.00";

        [Fact]
        public void ShippingByAccountShowsPackagesAndFeesPerCarrierAndService()
        {
            using var phone = OpenShipping("物流商");
            // fees in USD: GBP 4 = USD 5, GBP 8 = USD 10
            var screen = phone.WaitFor("Beta  今天");
            Assert.Contains("Alpha  今天  昨天  前天  上周同日\n" + Row("Royal Mail", "1\n5.00", None, None, None) + "\n" + Row("USPS", "1\n5.00", None, None, None) + "\n合计  2  0  0  0", screen);
            Assert.Contains("Beta  今天  昨天  前天  上周同日\n" + Row("Royal Mail", None, None, None, "1\n10.00") + "\n" + Row("USPS", None, "1\n3.00", None, None) + "\n合计  0  1  0  1", screen);
            Assert.Contains(Row("USPS", "1\n5.00", "1\n3.00", None, None) + "\n合计  2  1  0  1", screen);

            phone.Do("tap 运输方式");
            screen = phone.WaitFor("Tracked 24");
            Assert.Contains("Alpha  今天  昨天  前天  上周同日\n" + Row("Priority Mail", "1\n5.00", None, None, None) + "\n" + Row("Tracked 48", "1\n5.00", None, None, None), screen);
            Assert.Contains("Beta  今天  昨天  前天  上周同日\n" + Row("First Class", None, "1\n3.00", None, None) + "\n" + Row("Tracked 24", None, None, None, "1\n10.00"), screen);
        }

        [Fact]
        public void ShippingByCarrierShowsItsServices()
        {
            using var phone = OpenShipping("运输方式 #2");
            var screen = phone.WaitFor("USPS  今天");
            Assert.Contains("Royal Mail  今天  昨天  前天  上周同日\n" + Row("Tracked 24", None, None, None, "1\n10.00") + "\n" + Row("Tracked 48", "1\n5.00", None, None, None) + "\n合计  1  0  0  1", screen);
            Assert.Contains("USPS  今天  昨天  前天  上周同日\n" + Row("First Class", None, "1\n3.00", None, None) + "\n" + Row("Priority Mail", "1\n5.00", None, None, None) + "\n合计  1  1  0  0", screen);
        }

        [Fact]
        public void AgingBucketsHoursFromPaymentToShipmentOfOrdersPaidWithinTheTabsDays()
        {
            // paid→shipped: Alpha 2h and 23h this week, 96h ten days ago; Beta 2h and 8h (a third order is not shipped yet)
            using var phone = OpenShipping("7 天");
            var screen = phone.WaitFor("Total");
            Assert.Contains("Alpha\n1\n50.00%\n1\n50.00%\n0\n0.00%\n0\n0.00%\n0\n0.00%\nBeta\n2\n100.00%\n0\n0.00%", screen);
            Assert.Contains("Total\n3\n75.00%\n1\n25.00%\n0\n0.00%\n0\n0.00%\n0\n0.00%", screen);

            phone.Do("tap 30 天");
            screen = phone.WaitFor("Total\n3\n60");
            Assert.Contains("Alpha\n1\n33.33%\n1\n33.33%\n0\n0.00%\n0\n0.00%\n1\n33.33%", screen);
            Assert.Contains("Total\n3\n60.00%\n1\n20.00%\n0\n0.00%\n0\n0.00%\n1\n20.00%", screen);
        }
    }
}
