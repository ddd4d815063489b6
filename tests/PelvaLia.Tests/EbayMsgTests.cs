/*
 * Drives the eBay message screens on a phone against servers started on the shipped data, checking
 * menu counts, lists, paging between messages and each action on a message. The two tests that
 * only read use the class fixture's shared server. Every other test starts its own ServerProcess,
 * because it marks, flags, moves, deletes or queues messages and would otherwise change the counts
 * the reading tests expect. OpenInbox opens the inbox on a signed-in phone. Settled, BackTo and
 * RefreshedMenu wait out short prompts and walk back to the messages menu, whose refreshed counts
 * are where changes are checked.
 */
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Xunit;

namespace PelvaLia.Tests
{
    /// <summary>eBay buyer messages (shipped data: accounts ToyLand, GadgetHub, HausGarten): menu, lists, reading, actions, reply, send queue and log.</summary>
    public class EbayMsgTests : IClassFixture<ShippedDataServer>
    {
        /// <summary>
        /// Server of the ShippedDataServer fixture, used only by tests that leave the data
        /// unchanged.
        /// </summary>
        readonly ServerProcess shared;
        public EbayMsgTests(ShippedDataServer backend) => shared = backend.Server;

        /// <summary>Signs in and opens Menu → eBay messages (the inbox list).</summary>
        static string OpenInbox(PhoneProcess phone)
        {
            phone.SignIn();
            phone.Do("tap 菜单");
            phone.Do("tap eBay消息");
            // frank_o appearing means the inbox list has loaded; that screen is returned.
            return phone.WaitFor("- frank_o");
        }

        /// <summary>Waits until the short-lived prompt has closed and returns the screen.</summary>
        static string Settled(PhoneProcess phone)
        {
            var sw = Stopwatch.StartNew();
            string s;
            // Polls every 200 ms for up to 10 s. Past that limit it returns the last screen even
            // if the prompt is still open, leaving the next assertion to fail.
            do { s = phone.Screen(); if (!s.Contains("CustomToastPage")) return s; Thread.Sleep(200); } while (sw.ElapsedMilliseconds < 10000);
            return s;
        }

        /// <summary>Presses back until the page shows (the detail page spends one back on a popup it opened before).</summary>
        static string BackTo(PhoneProcess phone, string page)
        {
            var s = Settled(phone);
            // The page is checked before each press, so no back is sent when it already shows.
            // After six presses the method returns whatever screen is current, without failing.
            for (var i = 0; i < 6 && !s.Contains(page); i++) { phone.Do("back"); s = Settled(phone); }
            return s;
        }

        /// <summary>Goes back to the messages menu and pulls it to refresh the counts.</summary>
        static string RefreshedMenu(PhoneProcess phone)
        {
            BackTo(phone, "(EbayMsgMenuPage)");
            // Returns the output of the pull, so callers can check the refreshed counts.
            return phone.Do("pull");
        }

        /// <summary>
        /// Returns the last line of the screen that begins with start, or null when none does.
        /// </summary>
        static string Line(string screen, string start) => screen.Split('\n').LastOrDefault(l => l.StartsWith(start));

        /// <summary>The last screen in a command's output.</summary>
        static string Last(string output) => output.Substring(System.Math.Max(0, output.LastIndexOf("\n== ", System.StringComparison.Ordinal)));

        [Fact]
        public void MenuCountsFollowTheChosenAccount()
        {
            using var phone = new PhoneProcess(shared.Url);
            OpenInbox(phone);
            var menu = phone.Do("back");
            Assert.Contains("(EbayMsgMenuPage)", menu);
            // Inbox rows read unread/total: 9 of the 13 inbox messages are unread, matching the 未读
            // row.
            foreach (var row in new[] { "- 收件箱  9/13", "- 客户  8/10", "- Ebay  1/3", "- 已发送  1", "- 未读  9", "- 已标记  1", "- (Blue)  1", "- Returns  2", "- Urgent  2", "- 发送队列  1", "- 发送日志  1", "- 回收站  1" })
                Assert.Contains(row, menu);
            // Tapping All opens the account filter page; choosing ToyLand narrows every count to
            // that account.
            Assert.Contains("EbayUserEbayMsgFilterPage", phone.Do("tap All"));
            menu = phone.Do("tap ToyLand");
            Assert.Contains("toolbar: [  ] [ToyLand]", menu);
            foreach (var row in new[] { "- 收件箱  4/5", "- 客户  3/4", "- Ebay  1/1", "- 已发送  1", "- VIP buyers  1", "- 发送队列  1" })
                Assert.Contains(row, menu);
            // Folders that hold nothing for ToyLand are left out of its menu, not shown as 0.
            Assert.DoesNotContain("- Returns", menu);
            Assert.DoesNotContain("- 发送日志", menu);
            Assert.DoesNotContain("- 回收站", menu);
        }

        [Fact]
        public void ListsSearchLoadMoreRefreshAndShowNoData()
        {
            using var phone = new PhoneProcess(shared.Url);
            var list = OpenInbox(phone);
            // Last cuts the output from its final '\n== ' header onward, or keeps it whole when
            // there is none, so only the current list's '- ' rows are counted. The first page
            // holds 10 of the 13 messages.
            Assert.Equal(10, Last(list).Split('\n').Count(l => l.StartsWith("- ")));
            // Loading more brings in the other three, through Seller performance update, and shows
            // the no-more-data line.
            list = phone.Do("tap Load More");
            Assert.Contains("Seller performance update", list);
            Assert.Contains("没有更多数据了", list);
            phone.Do("type 搜索 frank");
            list = phone.Do("enter 搜索");
            // Each row is cut to its first 9 characters, '- frank_o', so only the sender is
            // compared.
            Assert.Equal(new[] { "- frank_o", "- frank_o" }, Last(list).Split('\n').Where(l => l.StartsWith("- ")).Select(l => l.Substring(0, 9)));
            phone.Do("type 搜索 nobody-writes-this");
            // A search that matches nothing shows the empty-data text.
            Assert.Contains("暂无数据", phone.Do("enter 搜索"));
            phone.Do("type 搜索 bob");
            // bob is typed but not entered, and the pull-to-refresh runs the search with the
            // field's current text.
            Assert.Contains("- bob.smith", phone.Do("pull"));

            phone.Do("back");
            // The Returns folder and the Urgent tag each open a list of only their own messages.
            list = phone.Do("tap Returns");
            Assert.Contains("== Returns (EbayMsgListPage)", list);
            Assert.Contains("| Return request", list);
            Assert.Contains("| Lampe defekt", list);
            phone.Do("back");
            list = phone.Do("tap Urgent");
            Assert.Contains("| Payment issue", list);
            Assert.Contains("| Where is my parcel?", list);
            phone.Do("back");
            phone.Do("tap All");
            phone.Do("tap ToyLand");
            // ToyLand has nothing under 多项, so this list shows the empty-data text.
            list = phone.Do("tap 多项");
            Assert.Contains("暂无数据", list);
        }

        [Fact]
        public void OpeningAMessageShowsItMarksItReadAndLeadsToItsNeighboursAndConversation()
        {
            // Reading messages lowers the unread counts, so this test runs on a server of its own.
            using var server = new ServerProcess();
            using var phone = new PhoneProcess(server.Url);
            OpenInbox(phone);
            phone.Do("tap Return request");
            BackTo(phone, "(EbayMsgListPage)");
            var detail = phone.Do("tap Return request"); // read now: the list's copy keeps its place
            Assert.Contains("== 4/13 (EbayMsgDetailPage)", detail);
            Assert.Contains("The charger arrived damaged", detail);
            Assert.Contains("(picture https://i.example.com/s/5.jpg)", detail);
            // Tapping the picture opens it in a web-view popup, which the next back closes.
            Assert.Contains("popup: WebViewShowInternetPage", phone.Do("tap s/5.jpg"));
            phone.Do("back");
            // Stepping follows the inbox order: 4 → 5, then 5 → 4 → 3, then up to 5 again.
            var next = phone.Do("tap 下一页");
            Assert.Contains("== 5/13", next);
            Assert.Contains("Cable length", next);
            phone.Do("tap 上一页");
            Assert.Contains("Your listing was reported", phone.Do("tap 上一页"));
            Assert.Contains("== 3/13", phone.Screen());
            phone.Do("tap 下一页");
            Assert.Contains("Cable length", phone.Do("tap 下一页"));
            // The conversation popup lists related messages: for Cable length it includes a row
            // from frank_o, and for Return request a row from dieter_m that carries the same
            // picture.
            var related = phone.Do("tap 对话");
            Assert.Contains("popup: EbayMsgRelatedPage", related);
            Assert.NotNull(Line(related, "- frank_o"));
            phone.Do("back");
            phone.Do("tap 上一页");
            related = phone.Do("tap 对话");
            Assert.Contains("(picture https://i.example.com/s/5.jpg)", Line(related, "- dieter_m"));
            Assert.Contains("WebViewShowInternetPage", phone.Do("tap i.example.com/s/5.jpg"));
            // These two backs close the picture, then the conversation popup; RefreshedMenu walks
            // back the rest.
            phone.Do("back");
            phone.Do("back");
            var menu = RefreshedMenu(phone);
            Assert.Contains("- 收件箱  6/13", menu); // Return request, the reported listing and Cable length were unread
        }

        [Fact]
        public void StepsStopAtTheFirstAndLastMessages()
        {
            // Versand nach Österreich? heads the inbox, so stepping back from it only shows a
            // prompt.
            using var server = new ServerProcess();
            using var phone = new PhoneProcess(server.Url);
            OpenInbox(phone);
            phone.Do("tap Versand nach Österreich?");
            Assert.Contains("已经是第一条消息", phone.Do("tap 上一页"));
            // Waits for the prompt to close before going back to the list.
            Settled(phone);
            phone.Do("back");
            // Seller performance update is reached only through Load More, and is 13 of 13.
            phone.Do("tap Load More");
            phone.Do("tap Seller performance update");
            Assert.Contains("== 13/13", phone.Screen());
            Assert.Contains("已经是最后一条消息", phone.Do("tap 下一页"));
        }

        [Fact]
        public void TheEbayFlagIsSetAndCleared()
        {
            using var server = new ServerProcess();
            using var phone = new PhoneProcess(server.Url);
            OpenInbox(phone);
            phone.Do("tap Cable length");
            Assert.Contains("确定要标记这条消息吗？", phone.Do("tap 已标记"));
            phone.Do("tap 确定");
            // Flagging raises the flagged count from 1 to 2. The same message is then opened from
            // the flagged list and unflagged, bringing it back to 1.
            Assert.Contains("- 已标记  2", RefreshedMenu(phone));
            phone.Do("tap 已标记");
            phone.Do("tap Cable length");
            Assert.Contains("确定要取消标记吗？", phone.Do("tap 已标记"));
            phone.Do("tap 确定");
            Assert.Contains("- 已标记  1", RefreshedMenu(phone));
        }

        [Fact]
        public void AReplyFromATemplateLandsInTheSendQueue()
        {
            using var server = new ServerProcess();
            using var phone = new PhoneProcess(server.Url);
            OpenInbox(phone);
            phone.Do("tap Cable length");
            Assert.Contains("== 回复 (EbayMsgReplyPage)", phone.Do("tap 回复"));
            // Sending an empty reply only prompts for content.
            Assert.Contains("请输入回复内容", phone.Do("tap 发送"));
            Settled(phone);
            // 2001 characters is one over the limit; the type command finds the field by its
            // placeholder text.
            phone.Do("type 最多2000个字符 " + new string('x', 2001));
            Assert.Contains("CustomToastPage --\n最多2000个字符", phone.Do("tap 发送"));
            Settled(phone);
            // 选择模板 lists the general templates, and 自定义模板 switches to the custom ones, where Thank
            // you is picked.
            var templates = phone.Do("tap 选择模板");
            Assert.Contains("- Greeting", templates);
            Assert.Contains("- Out of stock", templates);
            templates = phone.Do("tap 自定义模板");
            Assert.Contains("- Shipping delay", templates);
            // Picking a template fills the body with its text, its {{ebayItemNumber}} placeholder
            // still in place.
            Assert.Contains("<最多2000个字符: Thank you for buying item {{ebayItemNumber}}!>", phone.Do("tap Thank you"));
            phone.Do("tap 发送");
            var menu = RefreshedMenu(phone);
            // The shipped queue held 1 message, and the reply makes 2.
            Assert.Contains("- 发送队列  2", menu);
            var queue = phone.Do("tap 发送队列");
            Assert.Contains("- gadget_hub_uk  -->  frank_o", queue);
            var item = phone.Do("tap frank_o");
            // In the queued copy the placeholder has been replaced by the item number.
            Assert.Contains("Thank you for buying item 1100102947!", item);
        }

        [Fact]
        public void AMessageTakesAColourAFolderAndTags()
        {
            using var server = new ServerProcess();
            using var phone = new PhoneProcess(server.Url);
            OpenInbox(phone);
            phone.Do("tap Cable length");
            // The colour picker offers five colours, and Orange becomes the message's mark.
            Assert.Contains("(Blue)  (Green)  (Violet)  (Orange)  (White)", phone.Do("tap 颜色"));
            Assert.Contains("(Orange)", phone.Do("tap Orange"));
            Settled(phone);
            var folders = phone.Do("tap 移动");
            Assert.Contains("- VIP buyers", folders);
            // After the move, the line with the colour mark also names the folder.
            Assert.Contains("VIP buyers", Line(phone.Do("tap VIP buyers"), "(Orange)"));
            Settled(phone);
            Assert.Contains("- Follow up", phone.Do("tap 标签"));
            phone.Do("tap Urgent");
            phone.Do("tap Follow up");
            // Both chosen tags are shown after confirming.
            Assert.Contains("Urgent  Follow up", phone.Do("tap 确定"));
            var menu = RefreshedMenu(phone);
            // Each count is one above its shipped value: Orange 1 → 2, VIP buyers 1 → 2, Urgent 2
            // → 3 and Follow up 2 → 3.
            foreach (var row in new[] { "- (Orange)  2", "- VIP buyers  2", "- Urgent  3", "- Follow up  3" })
                Assert.Contains(row, menu);
            var list = phone.Do("tap Orange");
            Assert.Contains("| Cable length", list);
            phone.Do("tap Cable length");
            phone.Do("tap 颜色");
            phone.Do("tap White");
            // Switching the colour to White keeps the folder and both tags on the message.
            Assert.NotNull(Line(Settled(phone), "VIP buyers  Urgent  Follow up"));
            phone.Do("tap 标签");
            // 移除标签 clears the tags, and moving to 收件箱 takes the message out of VIP buyers, so
            // every count returns to its shipped value.
            phone.Do("tap 移除标签");
            phone.Do("tap 移动");
            phone.Do("tap 收件箱");
            menu = RefreshedMenu(phone);
            foreach (var row in new[] { "- (Orange)  1", "- VIP buyers  1", "- Urgent  2", "- Follow up  2" })
                Assert.Contains(row, menu);
        }

        [Fact]
        public void ADeletedMessageLeavesTheListAndShowsInTrash()
        {
            using var server = new ServerProcess();
            using var phone = new PhoneProcess(server.Url);
            OpenInbox(phone);
            phone.Do("tap Cable length");
            Assert.Contains("确定要删除这条消息吗？", phone.Do("tap 删除"));
            // The delete is confirmed and must not report a failure.
            Assert.DoesNotContain("删除失败", phone.Do("tap 确定"));
            var list = BackTo(phone, "(EbayMsgListPage)");
            Assert.DoesNotContain("Cable length", list);
            var menu = RefreshedMenu(phone);
            Assert.Contains("- 回收站  2", menu);
            // Opening Cable length made it read (9 → 8 unread), and deleting it lowered the inbox
            // total (13 → 12) while trash went from 1 to 2.
            Assert.Contains("- 收件箱  8/12", menu);
            Assert.Contains("| Cable length", phone.Do("tap 回收站"));
        }

        [Fact]
        public void TheSendQueueOpensAndDeletesAMessage()
        {
            using var server = new ServerProcess();
            using var phone = new PhoneProcess(server.Url);
            OpenInbox(phone);
            phone.Do("back");
            var queue = phone.Do("tap 发送队列");
            Assert.Contains("- toyland_us  -->  bob.smith", queue);
            var item = phone.Do("tap bob.smith");
            Assert.Contains("(EbayMsgQueueDetailPage)", item);
            Assert.Contains("Yes, batteries are included.", item);
            Assert.Contains("确定要删除这条待发送消息吗？", phone.Do("tap 删除"));
            phone.Do("tap 确定");
            // After the delete, the queue list shows without bob.smith. With the queue empty, its
            // row leaves the menu.
            Assert.DoesNotContain("bob.smith", phone.WaitFor("(EbayMsgQueueListPage)"));
            Assert.DoesNotContain("- 发送队列", RefreshedMenu(phone));
        }

        [Fact]
        public void TheSendLogOpensAndResendsAFailedMessage()
        {
            using var server = new ServerProcess();
            using var phone = new PhoneProcess(server.Url);
            OpenInbox(phone);
            phone.Do("back");
            var log = phone.Do("tap 发送日志");
            Assert.Contains("- gadget_hub_uk  -->  frank_o", log);
            var item = phone.Do("tap frank_o");
            Assert.Contains("(EbayMsgLogDetailPage)", item);
            // The log entry shows why sending failed.
            Assert.Contains("Recipient or message body missing", item);
            Assert.Contains("确定重新发送？", phone.Do("tap 重新发送"));
            phone.Do("tap 确定");
            var menu = RefreshedMenu(phone);
            // Resending moves the failed message from the log into the queue: the queue goes 1 → 2
            // and the now-empty log row disappears.
            Assert.Contains("- 发送队列  2", menu);
            Assert.DoesNotContain("- 发送日志", menu);
        }
    }
}
