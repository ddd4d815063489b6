// Stand-in for the app's backend: host, sign-in (OAuth password/refresh grants), user, system, comments, app messages, purchases.
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Nodes;
using PelvaLia.Server;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.SetMinimumLevel(LogLevel.Warning);
if (string.IsNullOrEmpty(builder.Configuration["urls"])) builder.WebHost.UseUrls("http://127.0.0.1:5080");
var app = builder.Build();
var dataFile = builder.Configuration["data"] ?? Path.Combine(AppContext.BaseDirectory, "data.json");
Api.Db = Db.Load(dataFile);
Console.WriteLine($"Data: {dataFile}");

app.MapPost("/connect/token", async (HttpContext http) =>
{
    var f = http.Request.HasFormContentType ? await http.Request.ReadFormAsync() : null;
    string F(string k) => f?[k].ToString() ?? "";
    lock (Api.Db)
    {
        User u = null;
        if (F("grant_type") == "password")
            u = Api.Db.Users.FirstOrDefault(x => string.Equals(x.UserID, F("username"), StringComparison.OrdinalIgnoreCase) && x.Password == F("password"));
        else if (F("grant_type") == "refresh_token")
        {
            if (Api.Refresh.Remove(F("refresh_token"), out var k)) u = Api.Db.Users.FirstOrDefault(x => x.UserKey == k);
        }
        else return Results.Json(new { error = "unsupported_grant_type" }, statusCode: 400);
        if (u == null) return Results.Json(new { error = "invalid_grant", error_description = "invalid_username_or_password" }, statusCode: 400);
        string access = Api.NewToken(), refresh = Api.NewToken();
        Api.Tokens[access] = u.UserKey; Api.Refresh[refresh] = u.UserKey;
        // The token is announced as lasting 2592000 seconds (30 × 24 × 3600, i.e. 30 days). In
        // this stub nothing records when it was issued, so an access token stays valid in
        // Api.Tokens until the process stops. An OAuth 2.0 server, by contrast, refuses an access
        // token once its stated expires_in has passed.
        const int exp = 30 * 24 * 3600;
        return Results.Json(new
        {
            access_token = access, accessToken = access, token_type = "Bearer", tokenType = "Bearer", refresh_token = refresh, refreshToken = refresh,
            expires_in = exp, expiresIn = exp, scope = "paapimobile offline_access openid profile"
        });
    }
});

// ---- user / system
Api.Post("/Mobile/User/GetUserDetailInfo", c => new
{
    c.U.UserKey, c.U.AdminUserKey, c.U.UserID, c.U.UserName, c.U.Email, c.U.TimeFormat, c.U.MsCCode, c.U.UserLanguage, c.U.TimeZone, c.U.Free, c.U.IsAdmin,
    c.U.ServiceEndDate, EbayUserKeyList = c.U.EbayUserKeys, RecordsPerpage = 20,
    ListingUnsoldDays1 = c.U.ListingUnsoldDays[0], ListingUnsoldDays2 = c.U.ListingUnsoldDays[1], ListingUnsoldDays3 = c.U.ListingUnsoldDays[2], ListingUnsoldDays4 = c.U.ListingUnsoldDays[3],
    ListingNoViewerDays1 = c.U.ListingNoViewerDays[0], ListingNoViewerDays2 = c.U.ListingNoViewerDays[1], ListingNoViewerDays3 = c.U.ListingNoViewerDays[2], ListingNoViewerDays4 = c.U.ListingNoViewerDays[3],
    HasAllebayUser = true
});
Api.Post("/Mobile/EbayUser/GetShortNameList", c =>
{
    var want = c.B.Guids("ebayUserKeys");
    return new { ShortNameEntities = c.Db.EbayUsers.Where(e => c.U.EbayUserKeys.Contains(e.EbayUserKey) && (want.Count == 0 || want.Contains(e.EbayUserKey))).Select(e => new { e.EbayUserKey, e.ShortName }) };
});
Api.Post("/Mobile/UserDevice/Add", c =>
{
    var id = c.B.Str("registrationID");
    if (string.IsNullOrEmpty(id)) return Api.Err("pa_0001");
    c.Db.Devices.RemoveAll(d => d.RegistrationID == id);
    c.Db.Devices.Add(new Device { UserDeviceKey = Guid.NewGuid(), AdminUserKey = c.U.AdminUserKey, UserKey = c.U.UserKey, DeviceType = c.B.Int("deviceType"), RegistrationID = id, CreationDate = Db.Now });
    return true;
});
Api.Post("/Mobile/UserDevice/Delete", c => c.Db.Devices.RemoveAll(d => d.UserKey == c.U.UserKey && d.RegistrationID == c.B.Str("registrationID")) > 0 ? true : Api.Err("pa_0001"));
Api.Post("/Mobile/User/Register", c =>
{
    var id = c.B.Str("userID");
    if (string.IsNullOrWhiteSpace(id) || string.IsNullOrEmpty(c.B.Str("password")) || c.Db.Users.Any(u => string.Equals(u.UserID, id, StringComparison.OrdinalIgnoreCase))) return Api.Err("pa_0001");
    var k = Guid.NewGuid();
    c.Db.Users.Add(new User { UserKey = k, AdminUserKey = k, UserID = id, Password = c.B.Str("password"), UserName = c.B.Str("userName"), Email = c.B.Str("email"), IsAdmin = true, Free = true });
    return true;
}, auth: false);
Api.Post("/Mobile/User/Activate", c => string.IsNullOrEmpty(c.B.Str("activateCode")) ? Api.Err("pa_0001") : true, auth: false);
Api.Post("/Mobile/User/ReSendEmail", c => c.Db.Users.Any(u => u.UserID == c.B.Str("userID") && u.Email == c.B.Str("email")) ? true : Api.Err("pa_0001"), auth: false);
Api.Post("/Mobile/MobileVersion/Get", c => new VersionRec
{
    Version = c.Db.Version.Version, MinAppApiVersion = c.Db.Version.MinAppApiVersion,
    ChinaServerAPKDownloadUrl = Api.Here(c, c.Db.Version.ChinaServerAPKDownloadUrl), HKServerAPKDownloadUrl = Api.Here(c, c.Db.Version.HKServerAPKDownloadUrl)
}, auth: false);
// The package a download URL of the version record names: a small file made for that version.
app.MapGet("/download/{name}", (string name) =>
{
    lock (Api.Db)
        return Api.Db.Version.ChinaServerAPKDownloadUrl == "/download/" + name || Api.Db.Version.HKServerAPKDownloadUrl == "/download/" + name
            ? Results.File(System.Text.Encoding.UTF8.GetBytes($"PelvaLia {Api.Db.Version.Version} package"), "application/vnd.android.package-archive", name) : Results.NotFound();
});
Api.Post("/Mobile/CrossCurrencyExchangeRate/SearchAllCCode", c => c.Db.ExchangeRates.Keys.OrderBy(k => k).ToList());

// ---- comments
Api.Post("/Mobile/MobileComment/Add", c =>
{
    var text = c.B.Str("comment") ?? "";
    var type = c.B.Int("commentType", -1);
    if (type != 0 && type != 9) return Api.Err("pa_2000001");
    if (text.Length < 10 || text.Length > 300) return Api.Err("pa_2000002");
    if (c.Db.Comments.Count(x => x.UserKey == c.U.UserKey && !x.IsDelete) >= 3) return Api.Err("pa_2000003");
    c.Db.Comments.Add(new MobileComment
    {
        MobileCommentKey = Guid.NewGuid(), AdminUserKey = c.U.AdminUserKey, UserKey = c.U.UserKey, CommentType = type, Comment = text,
        CommentImage1 = c.B.Str("commentImage1"), CommentImage2 = c.B.Str("commentImage2"), PhoneModels = c.B.Str("phoneModels"), CommentDate = Db.Now
    });
    return true;
});
Api.Post("/Mobile/MobileComment/Search", c => c.Db.Comments.Where(x => x.UserKey == c.U.UserKey && !x.IsDelete).OrderByDescending(x => x.CommentDate).ToList());

// ---- app (push) messages
Api.Post("/Mobile/MobileMessage/Search", c =>
{
    var rows = Api.AppMessagesFor(c).Where(x => x.r?.IsDisplay != false).OrderByDescending(x => x.m.CreationDate).ToList();
    return Api.Page(rows.Select(x => Api.AppMsg(x.m, x.r)), c.B.Obj("pager"));
});
Api.Post("/Mobile/MobileMessage/Get", c =>
{
    var x = Api.AppMessagesFor(c).FirstOrDefault(x => x.m.MessageKey == c.B.Guid("messageKey"));
    return x.m == null ? null : Api.AppMsg(x.m, x.r);
});
Api.Post("/Mobile/MobileReadMessage/Add", c => Api.SetRead(c, r => { r.IsRead = c.B.Has("isRead") ? c.B.Bool("isRead") : true; if (c.B.Has("isDisplay")) r.IsDisplay = c.B.Bool("isDisplay"); }));
Api.Post("/Mobile/MobileReadMessage/UpdateIsNotDisplay", c => Api.SetRead(c, r => r.IsDisplay = false));

// ---- in-app purchase: the record answers unpaid unless a verified, unexpired one exists; verification always refuses
Api.Post("/Mobile/MobileInAppPurchaseRecord/GetTheLast", c =>
    c.Db.Purchases.Where(p => p.UserKey == c.U.UserKey && p.VerifyPurchaseStatus == 1 && p.ExpirationDate > Db.Now).OrderByDescending(p => p.ExpirationDate).FirstOrDefault());
Api.Post("/Mobile/MobileInAppPurchaseRecord/VerifyAndAdd", c =>
{
    var t = c.B.Obj("mobileInAppPurchaseRecordEntity").Str("transactionID");
    return c.Db.Purchases.Any(p => !string.IsNullOrEmpty(t) && p.TransactionID == t) ? Api.Err("pa_2000004") : Api.Err("pa_4000000");
});
Api.Post("/Mobile/MobileInAppPurchaseRecord/Verify", c => Api.Err("pa_4000000"));

Messages.Map();
Reports.Map();
app.MapFallback((HttpContext h) => Results.NotFound());
Api.Bind(app);
app.Run();

public record Ctx(Db Db, User U, Q B, HttpContext Http);

public static class Api
{
    public static Db Db;
    public static readonly Dictionary<string, Guid> Tokens = new(), Refresh = new();
    static readonly List<(string path, Func<Ctx, object> h, bool auth)> routes = new();

    public static string NewToken() => Convert.ToHexString(RandomNumberGenerator.GetBytes(24)).ToLowerInvariant();
    public static void Post(string path, Func<Ctx, object> h, bool auth = true) => routes.Add(("/api" + path, h, auth));
    /// <summary>A URL of this server given as a path ("/download/x.apk") made absolute for the caller.</summary>
    public static string Here(Ctx c, string url) => url?.StartsWith("/") == true ? $"{c.Http.Request.Scheme}://{c.Http.Request.Host}{url}" : url;
    public static IResult Err(string code, string message = null) => Results.Json(new { msgCode = code, message = message ?? code }, statusCode: 400);

    public static void Bind(WebApplication app)
    {
        foreach (var (path, h, auth) in routes)
            app.MapPost(path, async (HttpContext http) =>
            {
                var body = await new StreamReader(http.Request.Body).ReadToEndAsync();
                User u = null;
                lock (Db)
                {
                    if (auth)
                    {
                        var a = http.Request.Headers.Authorization.ToString();
                        if (!a.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) || !Tokens.TryGetValue(a[7..].Trim(), out var k)
                            || (u = Db.Users.FirstOrDefault(x => x.UserKey == k)) == null) return Results.StatusCode(401);
                        if (int.TryParse(http.Request.Headers["AppApiVersion"].ToString(), out var v) && v < Db.Version.MinAppApiVersion) return Err("pa_2000005");
                    }
                    Messages.RunSender(Db);
                    var r = h(new Ctx(Db, u, Q.Parse(body), http));
                    return r switch { null => Results.Ok(), IResult ir => ir, _ => Results.Text(JsonSerializer.Serialize(r, r.GetType(), Db.Json), "application/json") };
                }
            });
    }

    /// <summary>The eBay accounts a request covers: the requested ones the caller may see; none / "All" (empty guid) = all of the caller's.</summary>
    public static List<Guid> Accounts(Ctx c, List<Guid> want) =>
        want.Count == 0 || want.Contains(Guid.Empty) ? c.U.EbayUserKeys.ToList() : want.Where(c.U.EbayUserKeys.Contains).ToList();

    public static object Page<T>(IEnumerable<T> rows, Q pager)
    {
        var all = rows.ToList();
        if (pager == null || !pager.Has("pageSize")) return new { ListData = all, RecordCount = all.Count };
        int size = Math.Max(1, pager.Int("pageSize", 15)), page = Math.Max(1, pager.Int("currentPage", 1));
        return new { ListData = all.Skip((page - 1) * size).Take(size).ToList(), RecordCount = all.Count };
    }

    public static IEnumerable<(AppMessage m, ReadMessage r)> AppMessagesFor(Ctx c) =>
        c.Db.AppMessages.Where(m => m.PushType == 0 || m.TargetUserKey == c.U.UserKey)
            .Select(m => (m, c.Db.ReadMessages.FirstOrDefault(r => r.UserKey == c.U.UserKey && r.MessageKey == m.MessageKey)));
    public static object AppMsg(AppMessage m, ReadMessage r) => new
    {
        m.MessageKey, m.Title, ShortTitle = m.ShortTitle ?? m.Title, m.PushType, m.Content, m.CreationDate, IsRead = r?.IsRead ?? false, IsDisplay = r?.IsDisplay ?? true
    };
    public static object SetRead(Ctx c, Action<ReadMessage> set)
    {
        var key = c.B.Guid("messageKey");
        if (!AppMessagesFor(c).Any(x => x.m.MessageKey == key)) return Err("pa_0001");
        var r = c.Db.ReadMessages.FirstOrDefault(x => x.UserKey == c.U.UserKey && x.MessageKey == key);
        if (r == null) c.Db.ReadMessages.Add(r = new ReadMessage { UserKey = c.U.UserKey, MessageKey = key });
        set(r);
        return true;
    }
}
