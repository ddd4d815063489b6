// Stand-in for the app's backend: eBay messages, folders, tags, templates and the send queue/log.
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace PelvaLia.Server;

/// <summary>
/// Registers the message endpoints on Api and keeps their data in Db. Messages are read through
/// Mine, which keeps those whose account is among Api.Accounts' result for the request's keys; read
/// state, flags, folders, tags and deletion are set through Change, which only touches the caller's
/// own accounts and bumps UpdateDate, so SearchSync, returning messages updated since lastSyncTime,
/// hands them to the app again. Replies and order messages go into Db.Queue with their body
/// placeholders filled in and a send time two minutes ahead. RunSender later moves each due item to
/// Db.Log; when the item has a recipient and body, it also adds the sent copy as a message with
/// MsgSource 2 and marks the replied-to message. GetMenuCount and SearchCustom group messages by
/// the same tests on MsgSource, BeforeSale, EbayQuestionType and EbayHighPriority, and Resent puts
/// a failed log row back in the queue.
/// </summary>
public static class Messages
{
    static List<Msg> Mine(Ctx c, string keysField) { var k = Api.Accounts(c, c.B.Guids(keysField)); return c.Db.EbayMsgs.Where(m => k.Contains(m.EbayUserKey)).ToList(); }
    static List<Msg> Live(Ctx c, string keysField) => Mine(c, keysField).Where(m => !m.Deleted).ToList();
    static Guid RtKey(Guid a, Guid b) => new(MD5.HashData(Encoding.UTF8.GetBytes(a + "/" + b)));

    public static JsonObject Out(Db db, Msg m)
    {
        var o = JsonSerializer.SerializeToNode(m, Db.Json).AsObject();
        o.Remove("tagKeys"); o.Remove("pictures");
        o["ebayMsgTagList"] = JsonSerializer.SerializeToNode(m.TagKeys.Select(t => new { EbayMsgRTTagKey = RtKey(m.EbayMsgKey, t), m.EbayMsgKey, EbayMsgTagKey = t, EbayMsgTag = db.Tags.FirstOrDefault(x => x.EbayMsgTagKey == t)?.EbayMsgTag ?? "" }), Db.Json);
        o["ebayMsgImageList"] = JsonSerializer.SerializeToNode(m.Pictures.Select((p, i) => new { m.EbayMsgKey, Seq = i, p.SmallPictureUrl, p.BigPictureUrl }), Db.Json);
        // The buyer's pictures are part of the message's HTML; a tap hands the picture to the app's web view bridge.
        o["body"] = m.Body + string.Concat(m.Pictures.Select(p => $"<img src=\"{p.SmallPictureUrl}\" onclick=\"invokeCSharpAction(this.src)\" />"));
        return o;
    }
    /// <summary>Applies a change to the caller's messages named in the request and bumps their UpdateDate so the app's sync picks it up.</summary>
    static object Change(Ctx c, IEnumerable<Guid> keys, Action<Msg> set)
    {
        var ks = keys.ToHashSet();
        var ms = c.Db.EbayMsgs.Where(m => ks.Contains(m.EbayMsgKey) && c.U.EbayUserKeys.Contains(m.EbayUserKey)).ToList();
        if (ms.Count == 0) return Api.Err("pa_0001");
        foreach (var m in ms) { set(m); m.UpdateDate = Db.Now; }
        return true;
    }
    static IEnumerable<Guid> InfoKeys(Ctx c, string n) => c.B.Objs(n).Select(x => x.Guid("ebayMsgKey"));
    static int Cnt(IEnumerable<Msg> ms, Func<Msg, bool> f) => ms.Count(f);

    /// <summary>The sender: queue items due by now are "sent" — a log row, the sent message, and the original marked replied.</summary>
    public static void RunSender(Db db)
    {
        var now = Db.Now;
        foreach (var q in db.Queue.Where(q => q.ScheduleTime <= now).ToList())
        {
            db.Queue.Remove(q);
            var ok = !string.IsNullOrWhiteSpace(q.EbayBuyerID) && !string.IsNullOrWhiteSpace(q.Body);
            db.Log.Add(new QueueItem
            {
                EbayMsgQueueKey = q.EbayMsgQueueKey, EbayMsgLogKey = Guid.NewGuid(), EbayUserKey = q.EbayUserKey, ReplyToEbayMsgKey = q.ReplyToEbayMsgKey, Subject = q.Subject,
                Body = q.Body, EbayBuyerID = q.EbayBuyerID, EbaySender = q.EbaySender, EbayRecipientUserID = q.EbayRecipientUserID, EbayItemID = q.EbayItemID,
                CreationDate = q.CreationDate, ScheduleTime = q.ScheduleTime, SendTime = now, IsSuccess = ok, ErrorMsg = ok ? "" : "Recipient or message body missing"
            });
            if (!ok) continue;
            var orig = db.EbayMsgs.FirstOrDefault(m => m.EbayMsgKey == q.ReplyToEbayMsgKey);
            if (orig != null) { orig.EbayMsgReplied = true; orig.UpdateDate = now; }
            db.EbayMsgs.Add(new Msg
            {
                EbayMsgKey = Guid.NewGuid(), EbayUserKey = q.EbayUserKey, MsgSource = 2, EbayMsgSubject = q.Subject, DisplaySubject = q.Subject, EbayBuyerID = q.EbayBuyerID,
                EbayItemID = q.EbayItemID ?? "", EbayItemTitle = orig?.EbayItemTitle ?? "", EbayMsgID = "", EbayExternalMsgID = "", EbaySender = q.EbaySender, EbayRecipientUserID = q.EbayRecipientUserID,
                EbaySiteID = orig?.EbaySiteID ?? 0, EbayReceiveDate = now, EbayMsgRead = true, Body = q.Body, EbayUserInputtedText = q.Body, CreationDate = now, UpdateDate = now
            });
        }
    }

    static QueueItem Enqueue(Ctx c, Guid account, Guid replyTo, string buyer, string itemID, string subject, string body)
    {
        var now = Db.Now;
        var item = c.Db.Listings.FirstOrDefault(l => l.EbayItemID == itemID);
        var seller = c.Db.SellerID(account);
        body = (body ?? "").Replace("{{buyerEbayID}}", buyer).Replace("{{sellerEbayID}}", seller).Replace("{{ebayItemNumber}}", itemID ?? "").Replace("{{ebayItemTitle}}", item?.Title ?? "");
        var q = new QueueItem
        {
            EbayMsgQueueKey = Guid.NewGuid(), EbayUserKey = account, ReplyToEbayMsgKey = replyTo, Subject = subject ?? "", Body = body, EbayBuyerID = buyer ?? "", EbaySender = seller,
            EbayRecipientUserID = buyer ?? "", EbayItemID = itemID ?? "", CreationDate = now, ScheduleTime = now.AddMinutes(2)
        };
        c.Db.Queue.Add(q);
        return q;
    }

    public static void Map()
    {
        Api.Post("/Mobile/EbayMsg/SearchSync", c =>
        {
            var since = c.B.Time("lastSyncTime") ?? DateTime.MinValue;
            return Api.Page(Mine(c, "ebayUserKeys").Where(m => m.UpdateDate >= since).OrderBy(m => m.UpdateDate).Select(m => Out(c.Db, m)), c.B.Obj("pager"));
        });
        Api.Post("/Mobile/EbayMsg/GetMenuCount", c =>
        {
            var all = Mine(c, "ebayUserKeyList"); var ms = all.Where(m => !m.Deleted).ToList();
            Func<Msg, bool> buyer = m => m.MsgSource == 0, ebay = m => m.MsgSource == 1, bs = m => buyer(m) && m.BeforeSale, afs = m => buyer(m) && !m.BeforeSale,
                gen = m => buyer(m) && m.EbayQuestionType is not (1 or 2 or 3), pay = m => buyer(m) && m.EbayQuestionType == 1, ship = m => buyer(m) && m.EbayQuestionType == 2,
                multi = m => buyer(m) && m.EbayQuestionType == 3, hi = m => ebay(m) && m.EbayHighPriority, oth = m => ebay(m) && !m.EbayHighPriority, inbox = m => m.MsgSource != 2;
            int U(Func<Msg, bool> f) => ms.Count(m => f(m) && !m.EbayMsgRead);
            var keys = Api.Accounts(c, c.B.Guids("ebayUserKeyList"));
            return new
            {
                Inbox = Cnt(ms, inbox), Unread = U(inbox), FromBuyer = Cnt(ms, buyer), UnreadFromBuyer = U(buyer), BeforeSale = Cnt(ms, bs), UnreadBeforeSale = U(bs),
                AfterSale = Cnt(ms, afs), UnreadAfterSale = U(afs), General = Cnt(ms, gen), UnreadGeneral = U(gen), Payment = Cnt(ms, pay), UnreadPayment = U(pay),
                Shipping = Cnt(ms, ship), UnreadShipping = U(ship), MultipleItemShipping = Cnt(ms, multi), UnreadMultipleItemShipping = U(multi),
                FromEbay = Cnt(ms, ebay), UnreadFromEbay = U(ebay), HighPriority = Cnt(ms, hi), UnreadHighPriority = U(hi), Other = Cnt(ms, oth), UnreadOther = U(oth),
                Archive = Cnt(ms, m => m.EbayMsgPAFolderKey != Guid.Empty), UnreadArchive = U(m => m.EbayMsgPAFolderKey != Guid.Empty),
                Sent = Cnt(ms, m => m.MsgSource == 2), Trash = all.Count(m => m.Deleted), Queue = c.Db.Queue.Count(q => keys.Contains(q.EbayUserKey))
            };
        });
        Api.Post("/Mobile/EbayMsg/SearchCategoryCount", c =>
        {
            var ms = Live(c, "ebayUserKeyList"); var tz = c.U.TimeZone; var today = Db.Now.AddHours(tz).Date;
            var inbox = ms.Where(m => m.MsgSource != 2).ToList();
            return new
            {
                Unread = inbox.Count(m => !m.EbayMsgRead), Read = inbox.Count(m => m.EbayMsgRead), Today = inbox.Count(m => m.EbayReceiveDate.AddHours(tz).Date == today),
                Yestoday = inbox.Count(m => m.EbayReceiveDate.AddHours(tz).Date == today.AddDays(-1)), Longer = inbox.Count(m => m.EbayReceiveDate.AddHours(tz).Date < today.AddDays(-1)),
                EbayFlagged = ms.Count(m => m.EbayFlagged), Blue = ms.Count(m => m.Flag == 1), Green = ms.Count(m => m.Flag == 2), Violet = ms.Count(m => m.Flag == 3), Orange = ms.Count(m => m.Flag == 4)
            };
        });
        Api.Post("/Mobile/EbayMsg/Read", c => Change(c, InfoKeys(c, "ebayMsgMarkInfo"), m => m.EbayMsgRead = c.B.Has("ebayMsgRead") ? c.B.Bool("ebayMsgRead") : true));
        Api.Post("/Mobile/EbayMsg/Flag", c => { var f = c.B.Int("flag"); return f is < 0 or > 4 ? Api.Err("pa_0001") : Change(c, c.B.Guids("ebayMsgKeys"), m => m.Flag = f); });
        Api.Post("/Mobile/EbayMsg/EbayFlagged", c => Change(c, InfoKeys(c, "ebayMsgEbayFlaggedInfo"), m => m.EbayFlagged = c.B.Bool("flagged")));
        Api.Post("/Mobile/EbayMsg/Move", c =>
        {
            var f = c.B.Guid("folderKey");
            if (f != Guid.Empty && !c.Db.Folders.Any(x => x.EbayMsgPAFolderKey == f && x.AdminUserKey == c.U.AdminUserKey)) return Api.Err("pa_0001");
            return Change(c, c.B.Guids("ebayMsgKeys"), m => m.EbayMsgPAFolderKey = f);
        });
        Api.Post("/Mobile/EbayMsg/Delete", c => Change(c, InfoKeys(c, "ebayMsgDeleteInfo"), m => m.DeletionDate = Db.Now));
        Api.Post("/Mobile/EbayMsg/UpdateTag", c =>
        {
            var tags = c.B.Guids("ebayMsgTagKeys").Where(t => c.Db.Tags.Any(x => x.EbayMsgTagKey == t && x.AdminUserKey == c.U.AdminUserKey)).Distinct().ToList();
            return Change(c, new[] { c.B.Guid("ebayMsgKey") }, m => m.TagKeys = tags);
        });
        Api.Post("/Mobile/EbayMsg/DeleteTag", c => Change(c, c.B.Guids("ebayMsgKeys"), m => m.TagKeys = new()));
        Api.Post("/Mobile/EbayMsg/Reply", c =>
        {
            var acct = c.B.Guid("ebayUserKey"); var body = c.B.Str("body") ?? "";
            if (!c.U.EbayUserKeys.Contains(acct) || body.Length == 0 || body.Length > 2000) return Api.Err("pa_0001");
            var orig = c.Db.EbayMsgs.FirstOrDefault(m => m.EbayUserKey == acct && !string.IsNullOrEmpty(m.EbayMsgID) && m.EbayMsgID == c.B.Str("msgID"));
            Enqueue(c, acct, orig?.EbayMsgKey ?? Guid.Empty, c.B.Str("ebayBuyerID"), c.B.Str("ebayItemID"), c.B.Str("subject"), body);
            return true;
        });
        Api.Post("/Mobile/EbayMsg/Send", c =>
        {
            var orders = c.Db.Orders.Where(o => c.B.Guids("salesOrderKeys").Contains(o.SalesOrderKey) && c.U.EbayUserKeys.Contains(o.EbayUserKey)).ToList();
            if (orders.Count == 0 || !c.B.Bool("ebayMsg")) return Api.Err("pa_0001");
            foreach (var o in orders) Enqueue(c, o.EbayUserKey, Guid.Empty, o.BuyerID, o.Lines.FirstOrDefault()?.EbayItemID, c.B.Str("subject"), c.B.Str("ebayMsgBody"));
            return true;
        });
        Api.Post("/Mobile/EbayMsg/SearchRelated", c =>
        {
            string buyer = c.B.Str("ebayBuyerID") ?? "", item = c.B.Str("ebayItemID") ?? "";
            return Live(c, "none").Where(m => string.Equals(m.EbayBuyerID, buyer, StringComparison.OrdinalIgnoreCase) && (m.EbayItemID ?? "") == item).OrderBy(m => m.EbayReceiveDate)
                .Select(m => new
                {
                    m.EbayMsgKey, m.EbayMsgSubject, m.EbayUserInputtedText, m.EbayBuyerID, m.EbayItemID, m.EbayRecipientUserID, m.EbayItemTitle, m.EbaySender, m.EbayFlagged,
                    m.CreationDate, m.EbayReceiveDate, m.Body, SmallPictureUrl = m.Pictures.Select(p => p.SmallPictureUrl).ToList(), BigPictureUrl = m.Pictures.Select(p => p.BigPictureUrl).ToList()
                }).ToList();
        });
        Api.Post("/Mobile/EbayMsg/SearchCustom", c =>
        {
            var cat = c.B.Int("catalogID"); var kw = (c.B.Str("keyword") ?? "").ToLowerInvariant();
            IEnumerable<Msg> q = Mine(c, "ebayUserKeyList").Where(m => cat == 6 ? m.Deleted : !m.Deleted);
            if (c.B.Int("flag") > 0) q = q.Where(m => m.Flag == c.B.Int("flag"));
            if (c.B.Bool("ebayFlagged")) q = q.Where(m => m.EbayFlagged);
            if (kw.Length > 0) q = q.Where(m => $"{m.EbaySender}\n{m.DisplaySubject}\n{m.EbayMsgSubject}".ToLowerInvariant().Contains(kw));
            Func<Msg, bool> buyer = m => m.MsgSource == 0, ebay = m => m.MsgSource == 1;
            q = cat switch
            {
                0 => q.Where(m => m.MsgSource != 2 && (c.B.Int("categoryID", -1) switch { 0 => !m.EbayMsgRead, 1 => m.EbayMsgRead, _ => true })),
                1 => q.Where(buyer), 11 => q.Where(m => buyer(m) && m.BeforeSale), 12 => q.Where(m => buyer(m) && !m.BeforeSale),
                13 => q.Where(m => buyer(m) && m.EbayQuestionType is not (1 or 2 or 3)), 14 => q.Where(m => buyer(m) && m.EbayQuestionType == 1),
                15 => q.Where(m => buyer(m) && m.EbayQuestionType == 2), 16 => q.Where(m => buyer(m) && m.EbayQuestionType == 3),
                2 => q.Where(ebay), 21 => q.Where(m => ebay(m) && m.EbayHighPriority), 22 => q.Where(m => ebay(m) && !m.EbayHighPriority), 3 => q.Where(m => m.MsgSource == 2),
                4 => q.Where(m => m.EbayMsgPAFolderKey == c.B.Guid("ebayMsgPAFolderKey")), 5 => q.Where(m => m.TagKeys.Contains(c.B.Guid("ebayMsgTagKey"))), _ => q
            };
            return Api.Page(q.OrderByDescending(m => m.EbayReceiveDate).Select(m => Out(c.Db, m)), c.B.Obj("pager"));
        });
        Api.Post("/Mobile/EbayMsg/SearchEbayUserUnreadCount", c =>
            Api.Accounts(c, c.B.Guids("ebayUserKeys")).Select(k => new { EbayUserKey = k, ShortName = c.Db.ShortName(k), Count = c.Db.EbayMsgs.Count(m => m.EbayUserKey == k && !m.Deleted && m.MsgSource != 2 && !m.EbayMsgRead) }).ToList());

        // ---- folders, tags, templates
        Api.Post("/Mobile/EbayMsgPAFolder/SearchCustom", c =>
        {
            var ms = Live(c, "ebayUserKeys");
            return c.Db.Folders.Where(f => f.AdminUserKey == c.U.AdminUserKey).OrderByDescending(f => f.DisplayOrder)
                .Select(f => new { f.EbayMsgPAFolderKey, f.AdminUserKey, f.FolderName, f.DisplayOrder, Total = ms.Count(m => m.EbayMsgPAFolderKey == f.EbayMsgPAFolderKey) }).ToList();
        });
        Api.Post("/Mobile/EbayMsgFolder/SearchCustom", c =>
        {
            var k = c.B.Guid("ebayUserKey");
            return c.Db.Folders.Where(f => f.AdminUserKey == c.U.AdminUserKey && c.U.EbayUserKeys.Contains(k))
                .Select(f => new { EbayMsgFolderKey = f.EbayMsgPAFolderKey, EbayUserKey = k, EbayFolderID = f.DisplayOrder.ToString(), EbayFolderName = f.FolderName }).ToList();
        });
        Api.Post("/Mobile/EbayMsgTag/SearchCustom", c =>
        {
            var ms = Live(c, "ebayUserKeys");
            return c.Db.Tags.Where(t => t.AdminUserKey == c.U.AdminUserKey).OrderBy(t => t.DisplayOrder)
                .Select(t => new { t.EbayMsgTagKey, t.AdminUserKey, t.EbayMsgTag, t.DisplayOrder, TotalCount = ms.Count(m => m.TagKeys.Contains(t.EbayMsgTagKey)) }).ToList();
        });
        Api.Post("/Mobile/EbayMsgTemplate/Search", c =>
        {
            var ts = c.Db.Templates.Where(t => t.AdminUserKey == c.U.AdminUserKey);
            ts = string.Equals(c.B.Str("sortDirection"), "ASC", StringComparison.OrdinalIgnoreCase) ? ts.OrderBy(t => t.MsgTemplateID) : ts.OrderByDescending(t => t.MsgTemplateID);
            return Api.Page(ts, c.B.Obj("pager"));
        });
        Api.Post("/Mobile/EbayMsgTemplate/Get", c => c.Db.Templates.FirstOrDefault(t => t.AdminUserKey == c.U.AdminUserKey && t.EbayMsgTemplateKey == c.B.Guid("ebayMsgTemplateKey")));
        Api.Post("/Mobile/MsgTemplate/GetAllSystem", c => c.Db.SystemTemplates);

        // ---- send queue / log
        Api.Post("/Mobile/EbayMsgQueue/GetCount", c =>
        {
            var k = Api.Accounts(c, c.B.Guids("ebayUserKeyList"));
            DateTime from = c.B.Time("startDate") ?? DateTime.MinValue, to = c.B.Time("endDate") ?? DateTime.MaxValue;
            return new
            {
                Queue = c.Db.Queue.Count(q => k.Contains(q.EbayUserKey) && q.CreationDate >= from && q.CreationDate <= to),
                Log = c.Db.Log.Count(q => k.Contains(q.EbayUserKey) && q.SendTime >= from && q.SendTime <= to)
            };
        });
        Api.Post("/Mobile/EbayMsgQueue/Search", c =>
        {
            var k = Api.Accounts(c, c.B.Guids("ebayUserKeyList")); var kw = (c.B.Str("keyword") ?? "").ToLowerInvariant();
            DateTime from = c.B.Time("startDate") ?? DateTime.MinValue, to = c.B.Time("endDate") ?? DateTime.MaxValue;
            var rows = (c.B.Int("sourceType") == 2 ? c.Db.Log : c.Db.Queue).Where(q => k.Contains(q.EbayUserKey) && q.CreationDate >= from && q.CreationDate <= to
                && (kw.Length == 0 || $"{q.Subject}\n{q.EbayBuyerID}\n{q.Body}".ToLowerInvariant().Contains(kw)));
            rows = string.Equals(c.B.Str("sortDirection"), "ASC", StringComparison.OrdinalIgnoreCase) ? rows.OrderBy(q => q.CreationDate) : rows.OrderByDescending(q => q.CreationDate);
            return Api.Page(rows, c.B.Obj("pager"));
        });
        Api.Post("/Mobile/EbayMsgQueue/Delete", c =>
            c.Db.Queue.RemoveAll(q => q.EbayMsgQueueKey == c.B.Guid("ebayMsgQueueKey") && c.U.EbayUserKeys.Contains(q.EbayUserKey)) > 0 ? true : Api.Err("pa_0001"));
        Api.Post("/Mobile/EbayMsgQueue/Resent", c =>
        {
            var log = c.Db.Log.FirstOrDefault(l => l.EbayMsgLogKey == c.B.Guid("ebayMsgLogKey") && c.U.EbayUserKeys.Contains(l.EbayUserKey) && !l.IsSuccess);
            if (log == null) return Api.Err("pa_0001");
            c.Db.Log.Remove(log);
            var now = Db.Now;
            c.Db.Queue.Add(new QueueItem
            {
                EbayMsgQueueKey = Guid.NewGuid(), EbayUserKey = log.EbayUserKey, ReplyToEbayMsgKey = log.ReplyToEbayMsgKey, Subject = log.Subject, Body = log.Body, EbayBuyerID = log.EbayBuyerID,
                EbaySender = log.EbaySender, EbayRecipientUserID = log.EbayRecipientUserID, EbayItemID = log.EbayItemID, CreationDate = now, ScheduleTime = now.AddMinutes(2)
            });
            return true;
        });
    }
}
