/*
 * Drives the phone program against server processes through feedback and app-message screens, then
 * checks the server's own state through Search. Read-only tests share the class fixture's server.
 * Tests that add a comment, mark a message read or hide one start their own ServerProcess, so the
 * shared server keeps the shipped data that fixed counts rely on. Each test signs in and navigates
 * first, because every PhoneProcess starts with an empty data directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace PelvaLia.Tests
{
    /// <summary>Feedback (my comments and their replies, sending one) and the app's own messages (list, read, hide).</summary>
    public class FeedbackAndAppMessageTests : IClassFixture<ShippedDataServer>
    {
        /// <summary>
        /// Shared by every test in the class; a test that changes data must not use it, or later
        /// tests' counts break.
        /// </summary>
        readonly ServerProcess server;
        public FeedbackAndAppMessageTests(ShippedDataServer backend) => server = backend.Server;

        /// <summary>What the server lists for demo now: comments, or app messages (their page's rows).</summary>
        static JsonArray Search(ServerProcess server, string what)
        {
            // The empty JSON body asks for everything; the reply is either a page object holding
            // its rows under listData or a bare array, and the cast below accepts both.
            var found = JsonNode.Parse(server.Post($"/Mobile/{what}/Search", "{}").Body);
            return (JsonArray)(found is JsonObject page ? page["listData"] : found);
        }

        /// <summary>
        /// Returns whatever WaitFor last saw, even if the page name never appeared, so the caller's
        /// assertions report a failed navigation.
        /// </summary>
        static string OpenFeedback(PhoneProcess phone)
        {
            phone.SignIn();
            phone.Do("tap 我的");
            phone.Do("tap 我的反馈");
            return phone.WaitFor("(CommentListPage)");
        }

        [Fact]
        public void FeedbackListShowsMyCommentsWithTheirReplies()
        {
            using var phone = new PhoneProcess(server.Url);
            var screen = OpenFeedback(phone);
            // The page name can show before its rows load, so the test waits for the second
            // comment's reply text.
            screen = phone.WaitFor("dark theme");
            // List rows are the screen lines that start with "- "; the first row is the "其他问题"
            // comment.
            var items = screen.Split('\n').Where(l => l.StartsWith("- ")).ToList();
            Assert.Equal(2, items.Count);
            Assert.Contains("其他问题", items[0]);
            Assert.Contains("The sales chart loads slowly on mobile data. | 回复内容", items[0]);
            Assert.Contains("We are looking into it.", items[0]);
            Assert.Contains("改进建议", items[1]);
            Assert.Contains("Thanks, a dark theme is planned.", items[1]);
        }

        [Fact]
        public void PullingTheFeedbackListShowsACommentSentElsewhere()
        {
            // Own server, because the test adds a comment.
            using var own = new ServerProcess();
            using var phone = new PhoneProcess(own.Url);
            OpenFeedback(phone);
            phone.WaitFor("dark theme");
            // Post signs in as demo by default, so the comment belongs to the same user as the
            // phone, though the phone never sent it.
            Assert.Equal(200, own.Post("/Mobile/MobileComment/Add", "{\"commentType\":0,\"comment\":\"Sent from the web site.\"}").Status);
            string screen = null;
            // Pulls up to 40 times, reading the screen after each pull; screen starts null, hence
            // the ?? "". If the text never shows, the assertion below fails on the last screen
            // read.
            for (var i = 0; i < 40 && !(screen ?? "").Contains("Sent from the web site."); i++) { phone.Do("pull"); screen = phone.Screen(); }
            Assert.Contains("Sent from the web site.", screen);
        }

        [Fact]
        public void FeedbackWithoutATypeOrTooShortIsToldAndNotSent()
        {
            // The shared server is used on purpose: nothing should be sent, which the final count
            // of 2 shipped comments proves.
            using var phone = new PhoneProcess(server.Url);
            OpenFeedback(phone);
            phone.Do("tap 意见反馈");
            phone.Do("type commentContent This text is long enough.");
            // The content is long enough here, so only the missing type can cause the toast.
            Assert.Contains("! toast: 请选择反馈类型", phone.Do("tap 提交"));
            phone.Do("tap 改进建议");
            // "too short" is 9 characters, one under the 10 to 300 range the toast names.
            phone.Do("type commentContent too short");
            var output = phone.Do("tap 提交");
            Assert.Contains("! toast: 反馈内容须为10至300个字符", output);
            // The phone stays on the add page after either refusal.
            Assert.Contains("(CommentAddPage)", output);
            Assert.Equal(2, Search(server, "MobileComment").Count);
        }

        [Fact]
        public void SendingFeedbackWithAPictureListsItAndTheLimitHolds()
        {
            using var own = new ServerProcess();
            // A nine-byte file under a fresh temp directory; the phone gets its path through
            // DEVICE_PHOTO_PATH.
            var photo = Path.Combine(Paths.NewTemp(), "photo.jpg");
            File.WriteAllBytes(photo, new byte[] { 0xFF, 0xD8, 0xFF, 0xE0, 1, 2, 3, 4, 5 });
            using var phone = new PhoneProcess(own.Url, env: new Dictionary<string, string> { ["DEVICE_PHOTO_PATH"] = photo });
            OpenFeedback(phone);
            phone.Do("tap 意见反馈");
            phone.Do("tap 其他问题");
            phone.Do("type commentContent The visits chart misses today's numbers.");
            // Tapping the upload icon offers a choice; answering 从相册选择 adds the picture, shown
            // with a cancel icon.
            Assert.Contains("从相册选择", phone.Do("tap ic_comment_uploadpicture.png"));
            Assert.Contains("[ic_global_cancel.png]", phone.Do("answer 从相册选择"));
            var output = phone.Do("tap 提交");
            Assert.Contains("! toast: 成功", output);
            var screen = phone.WaitFor("today's numbers");
            Assert.Contains("- 其他问题", screen);
            var sent = Search(own, "MobileComment").Single(c => c["comment"].ToString() == "The visits chart misses today's numbers.");
            // The 其他问题 type arrives as commentType 9.
            Assert.Equal(9, (int)sent["commentType"]);
            // The picture reaches the server as the Base64 of the file's exact bytes.
            Assert.Equal(Convert.ToBase64String(File.ReadAllBytes(photo)), sent["commentImage1"].ToString());
            // Three open comments: the app refuses a fourth before it is written.
            output = phone.Do("tap 意见反馈");
            Assert.Contains("! toast: 最多只能提交3条反馈", output);
            // The refusal leaves the phone off the add page.
            Assert.DoesNotContain("(CommentAddPage)", output);
        }

        [Fact]
        public void AppMessagesAreListedNewestFirstAndOpeningOneMarksItRead()
        {
            // Own server, because opening a message marks it read on the server.
            using var own = new ServerProcess();
            using var phone = new PhoneProcess(own.Url);
            phone.SignIn();
            phone.Do("tap 消息");
            var screen = phone.WaitFor("Welcome to the new version");
            // Three messages, listed newest first.
            var items = screen.Split('\n').Where(l => l.StartsWith("- ")).ToList();
            Assert.Equal(3, items.Count);
            Assert.StartsWith("- Your trial ends soon", items[0]);
            Assert.StartsWith("- Welcome to the new version", items[2]);
            // Titles the server has marked read, in the server's order; in the shipped data only
            // the welcome message is read.
            string[] Read() => Search(own, "MobileMessage").Where(m => (bool)m["isRead"]).Select(m => m["title"].ToString()).ToArray();
            Assert.Equal(new[] { "Welcome to the new version" }, Read());
            phone.Do("tap Scheduled maintenance");
            screen = phone.WaitFor("down for 30 minutes");
            Assert.Contains("(MessageDetailPage)", screen);
            Assert.Contains("The service will be down for 30 minutes on Sunday.", screen);
            // Opening the detail page marked that message read; the welcome message stays read.
            Assert.Equal(new[] { "Scheduled maintenance", "Welcome to the new version" }, Read());
        }

        [Fact]
        public void HidingAnAppMessageAsksFirstAndRemovesItForGood()
        {
            // Own server, because a hidden message is removed from its data.
            using var own = new ServerProcess();
            // The phone is disposed before the final check, so that check sees only what reached
            // the server.
            using (var phone = new PhoneProcess(own.Url))
            {
                phone.SignIn();
                phone.Do("tap 消息");
                phone.WaitFor("Welcome to the new version");
                // "#2" picks the second 删除 button, the one on the middle row, Scheduled
                // maintenance. The tap opens a confirmation popup.
                Assert.Contains("popup: ConfirmPage", phone.Do("tap 删除 #2"));
                // Cancelling closes the popup and keeps the message on both the phone and the
                // server.
                var screen = phone.Do("tap 取消");
                Assert.Contains("Scheduled maintenance", screen);
                Assert.Equal(3, Search(own, "MobileMessage").Count);
                phone.Do("tap 删除 #2");
                // This 删除 is the confirm popup's button, not a row's.
                phone.Do("tap 删除");
                screen = phone.Screen();
                Assert.DoesNotContain("Scheduled maintenance", screen);
                Assert.Contains("Your trial ends soon", screen);
                Assert.Contains("Welcome to the new version", screen);
            }
            Assert.DoesNotContain(Search(own, "MobileMessage"), m => m["title"].ToString() == "Scheduled maintenance");
        }

        [Fact]
        public void AppMessagesRefreshByPullingAndLoadTenAtATime()
        {
            // Adds nine messages titled Notice 1 to Notice 9 to the shipped three, making 12.
            var file = AccountTests.DataFile(d =>
            {
                var list = (JsonArray)d["appMessages"];
                for (var i = 1; i <= 9; i++)
                    list.Add(new JsonObject { ["messageKey"] = Guid.NewGuid().ToString(), ["pushType"] = 0, ["title"] = $"Notice {i}", ["content"] = $"<p>Notice {i}</p>", ["creationDate"] = $"-{i}h" });
            });
            using var own = new ServerProcess(file);
            using var phone = new PhoneProcess(own.Url);
            phone.SignIn();
            phone.Do("tap 消息");
            phone.WaitFor("Your trial ends soon");
            // Shown from the sign-in's prefetch, the list holds only its first page; a pull asks the server.
            phone.Do("pull");
            var screen = phone.WaitFor("[Load More]");
            Assert.Equal(10, screen.Split('\n').Count(l => l.StartsWith("- ")));
            // The welcome message is not on the first page.
            Assert.DoesNotContain("Welcome to the new version", screen);
            phone.Do("tap Load More");
            screen = phone.Screen();
            // Load More appended the last 2 rows, 10 + 2 = 12, and with nothing left its button is
            // gone.
            Assert.Equal(12, screen.Split('\n').Count(l => l.StartsWith("- ")));
            Assert.Contains("Welcome to the new version", screen);
            Assert.DoesNotContain("[Load More]", screen);
        }
    }
}
