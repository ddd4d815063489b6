/*
 * Checks the SKU-marketing and listing-marketing rankings against ReportData's listings. Each test
 * opens one menu on a signed-in phone whose environment comes from ReportData.Utc and reads each
 * ranking's screen in turn. Items excluded by a threshold or by an ended listing are checked as
 * absent.
 */
using Xunit;

namespace PelvaLia.Tests
{
    /// <summary>SKU marketing (Menu → SKU) and listing marketing (Menu → 功能 → 刊登) on ReportData's active listings.</summary>
    public class MarketingTests : IClassFixture<ReportData.Backend>
    {
        /// <summary>
        /// Shared fixture server on ReportData's data; these tests only read it.
        /// </summary>
        readonly ServerProcess server;
        public MarketingTests(ReportData.Backend backend) => server = backend.Server;

        PhoneProcess OpenMenu(string menu)
        {
            // Each phone gets ReportData.Utc as its environment; the caller disposes the phone
            // returned.
            var phone = new PhoneProcess(server.Url, env: ReportData.Utc);
            phone.SignIn();
            phone.Do("tap 菜单");
            phone.Do("tap " + menu);
            return phone;
        }

        [Fact]
        public void SkuMarketingRanksSkusByViewsAndSales()
        {
            using var phone = OpenMenu("SKU");
            phone.Do("tap 浏览最多");
            var screen = phone.WaitFor("SKU-1  ");
            // Columns are SKU, listing count, sold and views.
            Assert.Contains("SKU  刊登  已售  浏览量\nSKU-1  2  4  55\n", screen);

            phone.Do("tap 浏览最少");
            screen = phone.WaitFor("SKU-2  ");
            Assert.Contains("SKU  刊登  已售  浏览量\nSKU-2  1  0  0\n", screen);
            Assert.DoesNotContain("SKU-3", screen); // unviewed for 2 days only, under the user's 7-day threshold

            phone.Do("tap 销量最多");
            screen = phone.WaitFor("SKU-1  ");
            Assert.Contains("SKU  刊登  已售  浏览量\nSKU-1  2  4  55\n", screen);
            Assert.DoesNotContain("SKU-4", screen); // its listing has ended

            phone.Do("tap 销量最少");
            screen = phone.WaitFor("SKU-2  ");
            Assert.Contains("SKU  刊登  已售  浏览量\nSKU-2  1  0  0\n", screen);
            Assert.DoesNotContain("SKU-3", screen);
        }

        [Fact]
        public void ListingMarketingListsMostAndLeastViewedAndSoldListings()
        {
            // "#2" picks the second 刊登 entry, the listing-marketing one.
            using var phone = OpenMenu("刊登 #2");
            phone.Do("tap 浏览最多");
            var screen = phone.WaitFor("Green kite");
            // Rows are joined by " | ": title, item number, account, price and currency, then
            // views, sold and days. Green kite's price shows as "12.0 / - / -".
            Assert.Contains("- Red kite | (8001) | Alpha | 25.0  USD | 浏览量  50  已售  3  20 天\n- Green kite | (8003) | Beta | 12.0 / - / -  USD | 浏览量  5  已售  1  3 天", screen);
            Assert.DoesNotContain("Old kite", screen);

            // Back returns to the menu before the next ranking.
            phone.Do("back");
            phone.Do("tap 浏览最少");
            screen = phone.WaitFor("Blue kite");
            Assert.Contains("- Blue kite | (8002) | Alpha | 10.0  USD | 浏览量  0  已售  0  10 天", screen);
            Assert.DoesNotContain("Kite lines", screen);

            phone.Do("back");
            phone.Do("tap 销量最多");
            screen = phone.WaitFor("Green kite");
            Assert.Contains("- Red kite | (8001) | Alpha | 25.0  USD | 浏览量  50  已售  3  20 天\n- Green kite", screen);
            Assert.DoesNotContain("Old kite", screen);

            phone.Do("back");
            phone.Do("tap 销量最少");
            screen = phone.WaitFor("Blue kite");
            Assert.DoesNotContain("Kite lines", screen);
        }
    }
}
