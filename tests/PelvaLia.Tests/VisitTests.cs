/*
 * Checks the visit analysis tabs against the visits AnalysisData serves, on one server shared by
 * the class. The test signs in through AnalysisData.SignedIn. It taps each tab in turn, and
 * AnalysisData.Shows waits for the expected text.
 */
using Xunit;

namespace PelvaLia.Tests
{
    /// <summary>Visit analysis (Menu → 访问): period of time, countries, devices, OS, browsers, platform.</summary>
    public class VisitTests : IClassFixture<AnalysisData.Backend>
    {
        readonly ServerProcess server;
        public VisitTests(AnalysisData.Backend backend) => server = backend.Server;

        [Fact]
        public void VisitTabsShowTheDaysVisitsByPeriodCountryDeviceOsBrowserAndPlatform()
        {
            using var phone = AnalysisData.SignedIn(server);
            phone.Do("tap 菜单");
            phone.Do("tap 访问");
            phone.Do("tap 时段");
            // Day offsets 0, 1, 2, 3 and 7 with their counts; the newlines on both sides make each
            // one match a whole line.
            foreach (var (day, n) in new[] { (0, 8), (1, 2), (2, 4), (3, 6), (7, 1) }) AnalysisData.Shows(phone, $"\n{AnalysisData.Day(day)}: {n}\n");
            phone.Do("tap 国家");
            // pie over the last three days, table per day (today, yesterday, the day before, the same day last week)
            AnalysisData.Shows(phone, "美国: 64.29%\n英国: 21.43%\n德国: 14.29%\n今天  昨天  前天  上周同日\n美国  5  -  4  -\n英国  3  -  -  -\n德国  -  2  -  -\n法国  -  -  -  1\n合计  8  2  4  1");
            phone.Do("tap 设备");
            AnalysisData.Shows(phone, "PC: 5\nMac: 4\niPhone: 3\nGalaxy S23: 2\n今天  昨天  前天  上周同日\nPC  5  -  -  1\n");
            phone.Do("tap 操作系统");
            AnalysisData.Shows(phone, "Win 10: 35.71%\nmacOS: 28.57%\niOS: 21.43%\nAndroid: 14.29%\n今天  昨天  前天  上周同日\nWin 10  5  -  -  1\n");
            phone.Do("tap 浏览器");
            // Chrome has 5 + 2 and Safari 3 + 4 visits, giving 7 of 14 each, or 50%.
            AnalysisData.Shows(phone, "Chrome: 50%\nSafari: 50%\n今天  昨天  前天  上周同日\nChrome  5  2  -  -\nSafari  3  -  4  -\nEdge  -  -  -  1\n");
            phone.Do("tap 平台");
            AnalysisData.Shows(phone, "Desktop: 64.29%\nMobile: 35.71%\n今天  昨天  前天  上周同日\nDesktop  5  -  4  1\nMobile  3  2  -  -\n合计  8  2  4  1");
        }
    }
}
