// Stand-in for the app's backend: the data it holds (loaded from a JSON file, times may be relative to now) and request helpers.
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using System.Text.RegularExpressions;

namespace PelvaLia.Server;

public class User
{
    public Guid UserKey { get; set; } public Guid AdminUserKey { get; set; }
    public string UserID { get; set; } public string Password { get; set; } public string UserName { get; set; } public string Email { get; set; }
    public int TimeZone { get; set; } = 8; public string MsCCode { get; set; } = "USD"; public string UserLanguage { get; set; } = "en-us";
    public string TimeFormat { get; set; } = "dd/MM/yyyy"; public bool Free { get; set; } public bool IsAdmin { get; set; }
    public DateTime ServiceEndDate { get; set; } = Db.Unset;
    public List<Guid> EbayUserKeys { get; set; } = new();
    public int[] ListingUnsoldDays { get; set; } = { 28, 21, 14, 7 };
    public int[] ListingNoViewerDays { get; set; } = { 28, 21, 14, 7 };
}
public class EbayUser { public Guid EbayUserKey { get; set; } public Guid AdminUserKey { get; set; } public string EbayUserID { get; set; } public string ShortName { get; set; } }
public class Fee { public string FeeName { get; set; } public decimal Amount { get; set; } }
public class Listing
{
    public Guid EbayListingKey { get; set; } public Guid EbayUserKey { get; set; } public string EbayItemID { get; set; } public string SKU { get; set; }
    public string Title { get; set; } public string PictureURL { get; set; } = ""; public int EbaySiteID { get; set; } public int EbayListType { get; set; } = 8;
    public string CCode { get; set; } = "USD"; public decimal StartPrice { get; set; } public decimal ReservePrice { get; set; } public decimal BinPrice { get; set; }
    public int QtyListed { get; set; } = 1; public int SoldQTY { get; set; } public long EbayCounter { get; set; }
    public DateTime StartTime { get; set; } public DateTime? EndTime { get; set; } public bool IsGTC { get; set; } public DateTime? NextRenewDate { get; set; }
    public List<Fee> Fees { get; set; } = new();
    public decimal Price => BinPrice > 0 ? BinPrice : StartPrice;
    public bool Active(DateTime t) => StartTime <= t && (EndTime == null || EndTime > t);
}
public class OrderLine { public string EbayItemID { get; set; } public string SKU { get; set; } public int Qty { get; set; } = 1; public decimal Price { get; set; } }
public class Order
{
    public Guid SalesOrderKey { get; set; } public Guid EbayUserKey { get; set; } public int EbaySiteID { get; set; } public string EbayOrderID { get; set; }
    public string BuyerID { get; set; } public string BuyerCountryCode { get; set; } public DateTime CreatedTime { get; set; } public DateTime? PaidTime { get; set; }
    public DateTime? ShippedTime { get; set; } public string CCode { get; set; } = "USD";
    public List<OrderLine> Lines { get; set; } = new(); public List<Fee> Fees { get; set; } = new();
    public decimal Amount => Lines.Sum(l => l.Qty * l.Price);
}
public class Package
{
    public Guid PackageKey { get; set; } public Guid SalesOrderKey { get; set; } public Guid EbayUserKey { get; set; } public string CarrierName { get; set; }
    public string ServiceName { get; set; } public string CountryCode { get; set; } public DateTime ShippedTime { get; set; } public decimal ShippingFee { get; set; } public string CCode { get; set; } = "USD";
}
public class Visit
{
    public DateTime Time { get; set; } public Guid EbayUserKey { get; set; } public int EbaySiteID { get; set; } public int EbayListType { get; set; } = 8;
    public string CountryCode { get; set; } public string OS { get; set; } public string Browser { get; set; } public string Device { get; set; } public string DeviceType { get; set; }
    public int Count { get; set; } = 1;
}
public class Picture { public string SmallPictureUrl { get; set; } public string BigPictureUrl { get; set; } }
public class Msg
{
    public Guid EbayMsgKey { get; set; } public Guid EbayUserKey { get; set; } public Guid EbayMsgPAFolderKey { get; set; }
    public string EbayMsgSubject { get; set; } public string DisplaySubject { get; set; } public string EbayBuyerID { get; set; } public string EbayItemID { get; set; }
    public string EbayItemTitle { get; set; } public string EbayMsgID { get; set; } public string EbayExternalMsgID { get; set; } public string EbayRecipientUserID { get; set; }
    public string EbaySender { get; set; } public DateTime EbayReceiveDate { get; set; } public int EbaySiteID { get; set; }
    public bool EbayMsgRead { get; set; } public bool EbayMsgReplied { get; set; } public int EbayMsgType { get; set; } public int EbayQuestionType { get; set; }
    public bool EbayHighPriority { get; set; } public bool EbayFlagged { get; set; } public int Flag { get; set; } public int MsgSource { get; set; } public bool BeforeSale { get; set; }
    public bool IsExpired { get; set; } public DateTime EbayExpirationDate { get; set; } = Db.Unset;
    public DateTime CreationDate { get; set; } public DateTime UpdateDate { get; set; } public DateTime DeletionDate { get; set; } = Db.Unset;
    public string Body { get; set; } public string EbayUserInputtedText { get; set; }
    public List<Guid> TagKeys { get; set; } = new(); public List<Picture> Pictures { get; set; } = new();
    [JsonIgnore] public bool Deleted => DeletionDate.Year > 1900;
}
public class Folder { public Guid EbayMsgPAFolderKey { get; set; } public Guid AdminUserKey { get; set; } public string FolderName { get; set; } public int DisplayOrder { get; set; } }
public class Tag { public Guid EbayMsgTagKey { get; set; } public Guid AdminUserKey { get; set; } public string EbayMsgTag { get; set; } public int DisplayOrder { get; set; } }
public class Template
{
    public Guid EbayMsgTemplateKey { get; set; } public Guid AdminUserKey { get; set; } public string MsgTemplateID { get; set; } public int MsgTemplateType { get; set; }
    public string Subject { get; set; } public string EbayMsgBody { get; set; } public string EmailBody { get; set; } public string Remark { get; set; }
}
public class SysTemplate
{
    public Guid MsgTemplateKey { get; set; } public string MsgTemplateID { get; set; } public string MsgTemplateIDCN { get; set; } public string MsgTemplateIDTW { get; set; }
    public string MsgTemplateIDEN { get; set; } public string MsgTemplateIDTH { get; set; } public string Subject { get; set; } public string Body { get; set; }
}
public class QueueItem
{
    public Guid EbayMsgQueueKey { get; set; } public Guid EbayMsgLogKey { get; set; } public Guid EbayUserKey { get; set; } public Guid ReplyToEbayMsgKey { get; set; }
    public string Subject { get; set; } public string Body { get; set; } public string EbayBuyerID { get; set; } public string EbaySender { get; set; }
    public string EbayRecipientUserID { get; set; } public string EbayItemID { get; set; } public DateTime CreationDate { get; set; } public DateTime ScheduleTime { get; set; }
    public DateTime SendTime { get; set; } = Db.Unset; public bool IsSuccess { get; set; } public string ErrorMsg { get; set; } = "";
}
public class MobileComment
{
    public Guid MobileCommentKey { get; set; } public Guid AdminUserKey { get; set; } public Guid UserKey { get; set; } public int CommentType { get; set; }
    public string Comment { get; set; } public string CommentImage1 { get; set; } public string CommentImage2 { get; set; } public DateTime CommentDate { get; set; }
    public int CommentStatus { get; set; } public string Reply { get; set; } public DateTime ReplyDate { get; set; } = Db.Unset; public string ReplyUserName { get; set; }
    public string PhoneModels { get; set; } public bool IsDelete { get; set; }
}
public class AppMessage
{
    public Guid MessageKey { get; set; } public int PushType { get; set; } public Guid TargetUserKey { get; set; } public string Title { get; set; }
    public string ShortTitle { get; set; } public string Content { get; set; } public DateTime CreationDate { get; set; }
}
public class ReadMessage { public Guid UserKey { get; set; } public Guid MessageKey { get; set; } public bool IsRead { get; set; } public bool IsDisplay { get; set; } = true; }
public class Device { public Guid UserDeviceKey { get; set; } public Guid AdminUserKey { get; set; } public Guid UserKey { get; set; } public int DeviceType { get; set; } public string RegistrationID { get; set; } public DateTime CreationDate { get; set; } }
public class VersionRec { public string Version { get; set; } = "2.0.0"; public string ChinaServerAPKDownloadUrl { get; set; } = ""; public string HKServerAPKDownloadUrl { get; set; } = ""; public int MinAppApiVersion { get; set; } }
public class Purchase
{
    public Guid MobileInAppPurchaseRecordKey { get; set; } public Guid AdminUserKey { get; set; } public Guid UserKey { get; set; } public string ProductID { get; set; }
    public string TransactionID { get; set; } public string PurchaseToken { get; set; } public decimal Price { get; set; } public string CurrencyCode { get; set; }
    public DateTime PurchaseDate { get; set; } public DateTime ExpirationDate { get; set; } public int VerifyPurchaseStatus { get; set; } public DateTime CreationDate { get; set; }
}

public class Db
{
    public static readonly DateTime Unset = new(1900, 1, 1, 0, 0, 0, DateTimeKind.Unspecified);
    /// <summary>Now in whole seconds, as times are sent (so a sync from the last seen updateDate is exact).</summary>
    public static DateTime Now { get { var t = DateTime.UtcNow; return new DateTime(t.Ticks - t.Ticks % TimeSpan.TicksPerSecond, DateTimeKind.Utc); } }
    public List<User> Users { get; set; } = new(); public List<EbayUser> EbayUsers { get; set; } = new();
    public List<Listing> Listings { get; set; } = new(); public List<Order> Orders { get; set; } = new(); public List<Package> Packages { get; set; } = new();
    public List<Visit> Visits { get; set; } = new(); public List<Msg> EbayMsgs { get; set; } = new(); public List<Folder> Folders { get; set; } = new();
    public List<Tag> Tags { get; set; } = new(); public List<Template> Templates { get; set; } = new(); public List<SysTemplate> SystemTemplates { get; set; } = new();
    public List<QueueItem> Queue { get; set; } = new(); public List<QueueItem> Log { get; set; } = new(); public List<MobileComment> Comments { get; set; } = new();
    public List<AppMessage> AppMessages { get; set; } = new(); public List<ReadMessage> ReadMessages { get; set; } = new(); public List<Device> Devices { get; set; } = new();
    public VersionRec Version { get; set; } = new(); public Dictionary<string, decimal> ExchangeRates { get; set; } = new() { ["USD"] = 1 };
    public List<Purchase> Purchases { get; set; } = new();

    public static readonly JsonSerializerOptions Json = Opts();
    static JsonSerializerOptions Opts()
    {
        var o = new JsonSerializerOptions(JsonSerializerDefaults.Web) { PropertyNameCaseInsensitive = true, ReadCommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        o.Converters.Add(new TimeConverter());
        return o;
    }
    public static Db Load(string path) => JsonSerializer.Deserialize<Db>(File.ReadAllText(path), Json);

    /// <summary>Money in cCode converted to the display currency via the rate table (units per USD).</summary>
    public decimal Conv(decimal amount, string from, string to)
    {
        decimal rf = ExchangeRates.TryGetValue(from ?? "USD", out var a) ? a : 1, rt = ExchangeRates.TryGetValue(to ?? "USD", out var b) ? b : 1;
        return amount / rf * rt;
    }
    public string ShortName(Guid k) => EbayUsers.FirstOrDefault(e => e.EbayUserKey == k)?.ShortName ?? "";
    public string SellerID(Guid k) => EbayUsers.FirstOrDefault(e => e.EbayUserKey == k)?.EbayUserID ?? "";
}

/// <summary>Times: ISO strings (UTC unless an offset is given), or relative to now: "now", "-2d", "-1d3h" (= -1d -3h), "+30m", "-2d@14:30" (UTC time of that day).</summary>
public class TimeConverter : JsonConverter<DateTime>
{
    static readonly Regex Rel = new(@"^(now)?\s*(?<p>[+-]?\d+(\.\d+)?[dhm])*\s*(@(?<t>\d{1,2}:\d{2}))?$", RegexOptions.IgnoreCase);
    public static DateTime Parse(string s)
    {
        s = s.Trim();
        var m = Rel.Match(s);
        if (s.Length > 0 && m.Success && (s.StartsWith("now", StringComparison.OrdinalIgnoreCase) || s[0] == '+' || s[0] == '-' || s[0] == '@'))
        {
            var t = DateTime.UtcNow; var sign = 1;
            foreach (Capture c in m.Groups["p"].Captures)
            {
                if (c.Value[0] is '+' or '-') sign = c.Value[0] == '-' ? -1 : 1;
                var v = sign * double.Parse(c.Value.TrimStart('+', '-')[..^1], CultureInfo.InvariantCulture);
                t = char.ToLower(c.Value[^1]) switch { 'd' => t.AddDays(v), 'h' => t.AddHours(v), _ => t.AddMinutes(v) };
            }
            if (m.Groups["t"].Success) t = t.Date + TimeSpan.Parse(m.Groups["t"].Value, CultureInfo.InvariantCulture);
            return new DateTime(t.Ticks - t.Ticks % TimeSpan.TicksPerSecond, DateTimeKind.Utc);
        }
        if (s.StartsWith("1900-01-01")) return Db.Unset;
        return DateTime.Parse(s, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
    }
    public override DateTime Read(ref Utf8JsonReader r, Type t, JsonSerializerOptions o) => Parse(r.GetString());
    public override void Write(Utf8JsonWriter w, DateTime v, JsonSerializerOptions o) =>
        w.WriteStringValue(v.Year <= 1900 ? "1900-01-01T00:00:00" : v.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ss'Z'", CultureInfo.InvariantCulture));
}

/// <summary>A request body read case-insensitively (the app sends camelCase with some odd spellings).</summary>
public class Q
{
    readonly JsonObject o;
    public Q(JsonObject o) { this.o = o ?? new JsonObject(); }
    public static Q Parse(string body)
    {
        if (string.IsNullOrWhiteSpace(body)) return new Q(null);
        try { return new Q(JsonNode.Parse(body) as JsonObject); } catch { return new Q(null); }
    }
    public JsonNode this[string name] => o.FirstOrDefault(p => string.Equals(p.Key, name, StringComparison.OrdinalIgnoreCase)).Value;
    public bool Has(string n) => this[n] != null;
    public Q Obj(string n) => new(this[n] as JsonObject);
    public IEnumerable<Q> Objs(string n) => (this[n] as JsonArray)?.Select(x => new Q(x as JsonObject)) ?? Enumerable.Empty<Q>();
    public string Str(string n) => this[n] is JsonValue v ? (v.TryGetValue<string>(out var s) ? s : v.ToString()) : null;
    public int Int(string n, int d = 0) => this[n] is JsonValue v ? (v.TryGetValue<int>(out var i) ? i : int.TryParse(v.ToString(), out i) ? i : d) : d;
    public bool Bool(string n) => this[n] is JsonValue v && v.TryGetValue<bool>(out var b) && b;
    public Guid Guid(string n) => System.Guid.TryParse(Str(n), out var g) ? g : System.Guid.Empty;
    public List<Guid> Guids(string n) => (this[n] as JsonArray)?.Select(x => System.Guid.TryParse(x?.ToString(), out var g) ? g : System.Guid.Empty).ToList() ?? new();
    public List<int> Ints(string n) => (this[n] as JsonArray)?.Select(x => int.TryParse(x?.ToString(), out var i) ? i : 0).ToList() ?? new();
    /// <summary>The calendar date written in the string (the device's offset is ignored); null when absent or unset.</summary>
    public DateOnly? Day(string n) { var s = Str(n); return s != null && s.Length >= 10 && !s.StartsWith("1900") && DateOnly.TryParse(s[..10], CultureInfo.InvariantCulture, out var d) ? d : null; }
    public DateTime? Time(string n) { var s = Str(n); if (s == null || s.StartsWith("1900")) return null; try { return TimeConverter.Parse(s); } catch { return null; } }
}
