// Stand-in for the app's backend: listing, sales, delivery and visit reports, computed from the server's data.
using System.Globalization;

namespace PelvaLia.Server;

/// <summary>A report request: the caller's accounts, sites, list types, dates (calendar days in the user's time zone), currency.</summary>
public class F
{
    public Ctx C; public List<Guid> Keys; public List<int> Sites, Types; public DateOnly Start, End, Now; public int Tz, Type; public string Cur;
    public DateOnly Day(DateTime t) => DateOnly.FromDateTime(t.AddHours(Tz));
    public bool In(DateTime? t) => t is DateTime v && Day(v) >= Start && Day(v) <= End;
    public decimal M(decimal amount, string cc) => C.Db.Conv(amount, cc, Cur);
    public bool Site(int s) => Sites.Count == 0 || Sites.Contains(s);
    public bool LType(int t) => Types.Count == 0 || Types.Contains(t);
    public IEnumerable<Listing> Listings => C.Db.Listings.Where(l => Keys.Contains(l.EbayUserKey) && Site(l.EbaySiteID) && LType(l.EbayListType));
    public IEnumerable<Order> Orders => C.Db.Orders.Where(o => Keys.Contains(o.EbayUserKey) && Site(o.EbaySiteID));
    public IEnumerable<Package> Packages => C.Db.Packages.Where(p => Keys.Contains(p.EbayUserKey) && Site(C.Db.Orders.FirstOrDefault(o => o.SalesOrderKey == p.SalesOrderKey)?.EbaySiteID ?? 0));
    public IEnumerable<Visit> Visits => C.Db.Visits.Where(v => Keys.Contains(v.EbayUserKey) && Site(v.EbaySiteID) && LType(v.EbayListType));
    /// <summary>When a listing counts: type 0 new (start), 1 ended (end, if already past).</summary>
    public DateTime? LTime(Listing l) => Type == 1 ? (l.EndTime <= DateTime.UtcNow ? l.EndTime : null) : l.StartTime;
    public IEnumerable<Listing> LInRange => Type == 2 ? Listings.Where(l => l.IsGTC && l.Active(DateTime.UtcNow)) : Listings.Where(l => In(LTime(l)));
}

public record Met(string Metric, string Name, decimal V, bool Money)
{
    public string Fmt => Money ? V.ToString("0.00", CultureInfo.InvariantCulture) : ((long)V).ToString(CultureInfo.InvariantCulture);
    public string Key => Metric + "/" + Name;
}

public static class Reports
{
    static readonly string[] Captions = { "Today", "Yesterday", "BeforeYesterday", "SameDayLastWeek" };
    static readonly int[] ColDays = { 0, 1, 2, 7 };
    const int Top = 10;

    public static F Filter(Ctx c)
    {
        var b = c.B;
        var f = new F { C = c, Keys = Api.Accounts(c, b.Guids("ebayUserKeys").Concat(b.Guids("ebayUserKeyList")).ToList()), Sites = b.Ints("ebaySites"), Types = b.Ints("ebayListTypes"), Type = b.Int("type") };
        f.Tz = b.Has("timeZone") ? b.Int("timeZone") : c.U.TimeZone;
        f.Now = b.Day("nowTime") ?? f.Day(DateTime.UtcNow);
        f.End = b.Day("endDate") ?? f.Now; f.Start = b.Day("startDate") ?? f.End;
        f.Cur = b.Str("msCCode") ?? b.Str("cCode") ?? c.U.MsCCode;
        if (string.IsNullOrEmpty(f.Cur) || !c.Db.ExchangeRates.ContainsKey(f.Cur)) f.Cur = c.U.MsCCode ?? "USD";
        return f;
    }

    // ---- metrics
    static IEnumerable<Met> Fees(IEnumerable<(string name, decimal v)> fees, string totalName)
    {
        var l = fees.ToList();
        foreach (var g in l.GroupBy(x => x.name).OrderBy(g => g.Key)) yield return new Met("Fee", g.Key, g.Sum(x => x.v), true);
        yield return new Met("Fee", totalName, l.Sum(x => x.v), true);
    }
    static List<Met> ListingMets(F f, List<Listing> ls, string feeTotal = "Total") => new List<Met>
    {
        new("QTY", "QTY", ls.Count, false), new("SKU", "SKU", ls.Select(l => l.SKU).Distinct().Count(), false), new("Amount", "Amount", ls.Sum(l => f.M(l.Price, l.CCode)), true)
    }.Concat(Fees(ls.SelectMany(l => l.Fees.Select(x => (x.FeeName, f.M(x.Amount, l.CCode)))), feeTotal)).ToList();
    static List<Met> SalesMets(F f, List<Order> os, bool byPackage = false) => new List<Met>
    {
        new("QTY", "QTY", byPackage ? os.Sum(o => f.C.Db.Packages.Count(p => p.SalesOrderKey == o.SalesOrderKey)) : os.Count, false),
        new("ItemQTY", "ItemQTY", os.Sum(o => o.Lines.Sum(l => l.Qty)), false), new("Amount", "Amount", os.Sum(o => f.M(o.Amount, o.CCode)), true)
    }.Concat(Fees(os.SelectMany(o => o.Fees.Select(x => (x.FeeName, f.M(x.Amount, o.CCode)))), "Total"))
     .Append(new("MarkShip", "MarkShip", os.Count(o => o.ShippedTime != null), false)).ToList();

    // ---- shapes
    static object T3Row(string type, int bi, int si, string big, string small, string name, IList<string> v) => new
    {
        RowType = type, BigGroupIndex = bi, SmallGroupIndex = si, BigGroupName = big, SmallGroupName = small, Name = name,
        TodayCount = v[0], YesterdayCount = v[1], BeforeYesterdayCount = v[2], SameDayLastWeekCount = v[3]
    };
    static readonly string[] Blank4 = { "", "", "", "" };

    /// <summary>"Nearly three days" table: per group a header row (captions), metric rows for the four day-columns ending at anchor, a blank row; a Total group at the end.</summary>
    static List<object> T3Grouped<T>(F f, IEnumerable<T> items, Func<T, DateTime?> when, Func<T, string> group, Func<List<T>, List<Met>> mets, string header, DateOnly anchor,
        int pageSize = 0, int page = 1, string feeTotal = "Total")
    {
        var cols = ColDays.Select(o => anchor.AddDays(-o)).ToArray();
        var inCols = items.Where(x => when(x) is DateTime t && cols.Contains(f.Day(t))).ToList();
        var groups = inCols.GroupBy(group).OrderByDescending(g => g.Count()).ThenBy(g => g.Key).Select(g => (g.Key, g.ToList())).ToList();
        if (pageSize > 0) groups = groups.Skip((Math.Max(page, 1) - 1) * pageSize).Take(pageSize).ToList();
        if (inCols.Count > 0 && (pageSize == 0 || page <= 1)) groups.Add(("Total", inCols));
        var metricRow = header == "NormalRow" ? "DataRow" : "NormalRow";
        var rows = new List<object>();
        for (int i = 0; i < groups.Count; i++)
        {
            var (key, list) = groups[i];
            rows.Add(T3Row(header, i, 0, key, "", key, Captions));
            var perCol = cols.Select(d => mets(list.Where(x => f.Day(when(x).Value) == d).ToList()).ToDictionary(m => m.Key)).ToList();
            var order = mets(list);
            for (int j = 0; j < order.Count; j++)
                rows.Add(T3Row(metricRow, i, j + 1, key, order[j].Metric, order[j].Name, perCol.Select(p => p.TryGetValue(order[j].Key, out var m) ? m.Fmt : (order[j] with { V = 0 }).Fmt).ToList()));
            rows.Add(T3Row("BlankRow", i, order.Count + 1, key, "", "", Blank4));
        }
        return rows;
    }

    /// <summary>Flat "nearly three days" table of counts: top names, Other, Total.</summary>
    static List<object> T3Flat<T>(F f, IEnumerable<T> items, Func<T, DateTime> when, Func<T, string> name, Func<T, int> weight, DateOnly anchor)
    {
        var cols = ColDays.Select(o => anchor.AddDays(-o)).ToArray();
        var list = items.Where(x => cols.Contains(f.Day(when(x)))).ToList();
        IList<string> Counts(IEnumerable<T> xs) => cols.Select(d => xs.Where(x => f.Day(when(x)) == d).Sum(weight).ToString()).ToList();
        var groups = list.GroupBy(x => name(x) ?? "").OrderByDescending(g => g.Sum(weight)).ThenBy(g => g.Key).ToList();
        var rows = groups.Take(Top).Select((g, i) => T3Row("DataRow", i, 0, g.Key, "", g.Key, Counts(g))).ToList();
        if (groups.Count > Top) rows.Add(T3Row("DataRow", Top, 0, "Other", "", "Other", Counts(groups.Skip(Top).SelectMany(g => g))));
        if (list.Count > 0) rows.Add(T3Row("DataRow", rows.Count, 0, "Total", "", "Total", Counts(list)));
        return rows;
    }

    static Dictionary<string, object> GenRow(string type, int bi, string big, int si, string small, string name, IList<string> vals)
    {
        var d = new Dictionary<string, object> { ["rowType"] = type, ["bigGroupIndex"] = bi, ["bigGroupName"] = big, ["smallGroupIndex"] = si, ["smallGroupName"] = small, ["name"] = name };
        for (int i = 0; i < vals.Count && i < 64; i++) d["value" + i] = vals[i];
        return d;
    }
    static object Gen(List<string> titles, List<Dictionary<string, object>> rows) => rows.Count == 0
        ? new { ValueCount = 0, Title = new List<string>(), Data = rows } : new { ValueCount = Math.Min(titles.Count, 64), Title = titles.Take(64).ToList(), Data = rows };

    /// <summary>Matrix of groups × columns: per group a DataRow header, metric rows (value per column and Total), a blank row; a Total group.</summary>
    static object GenGrouped<T>(List<T> items, Func<T, string> group, Func<T, string> col, Func<List<T>, List<Met>> mets)
    {
        var cols = items.Select(col).Distinct().OrderBy(x => x, StringComparer.Ordinal).ToList();
        var groups = items.GroupBy(group).OrderBy(g => g.Key).Select(g => (g.Key, g.ToList())).ToList();
        if (items.Count > 0) groups.Add(("Total", items));
        var rows = new List<Dictionary<string, object>>();
        for (int i = 0; i < groups.Count; i++)
        {
            var (key, list) = groups[i];
            rows.Add(GenRow("DataRow", i, key, 0, "", key, new List<string>()));
            var per = cols.Select(cc => mets(list.Where(x => col(x) == cc).ToList()).ToDictionary(m => m.Key)).ToList();
            var order = mets(list);
            for (int j = 0; j < order.Count; j++)
            {
                var m = order[j];
                var vals = per.Select(p => p.TryGetValue(m.Key, out var x) ? x.Fmt : (m with { V = 0 }).Fmt).Append(m.Fmt).ToList();
                rows.Add(GenRow("NormalRow", i, key, j + 1, m.Metric is "Fee" or "MarkShip" ? m.Metric : "", m.Name, vals));
            }
            rows.Add(GenRow("BlankRow", i, key, order.Count + 1, "", "", new List<string>()));
        }
        return Gen(cols.Append("Total").ToList(), rows);
    }

    /// <summary>Matrix of names × columns (top names, Other, Total) summing a weight.</summary>
    static object GenFlat<T>(List<T> items, Func<T, string> name, Func<T, string> col, Func<T, decimal> weight, bool money = false)
    {
        var cols = items.Select(col).Distinct().OrderBy(x => x, StringComparer.Ordinal).ToList();
        string Fmt(decimal v) => money ? v.ToString("0.00", CultureInfo.InvariantCulture) : ((long)v).ToString(CultureInfo.InvariantCulture);
        List<string> Vals(IEnumerable<T> xs) { var l = xs.ToList(); return cols.Select(cc => Fmt(l.Where(x => col(x) == cc).Sum(weight))).Append(Fmt(l.Sum(weight))).ToList(); }
        var groups = items.GroupBy(x => name(x) ?? "").OrderByDescending(g => g.Sum(weight)).ThenBy(g => g.Key).ToList();
        var rows = groups.Take(Top).Select((g, i) => GenRow("DataRow", i, g.Key, 0, "", g.Key, Vals(g))).ToList();
        if (groups.Count > Top) rows.Add(GenRow("DataRow", Top, "Other", 0, "", "Other", Vals(groups.Skip(Top).SelectMany(g => g))));
        if (items.Count > 0) rows.Add(GenRow("DataRow", rows.Count, "Total", 0, "", "Total", Vals(items)));
        return Gen(cols.Append("Total").ToList(), rows);
    }

    static List<object> Pie<T>(IEnumerable<T> items, Func<T, object> key, Func<object, int, object> row) =>
        items.GroupBy(key).OrderByDescending(g => g.Count()).Select(g => row(g.Key, g.Count())).ToList();
    static List<(string name, int count)> TopN<T>(IEnumerable<T> items, Func<T, string> name, Func<T, int> weight)
    {
        var g = items.GroupBy(x => name(x) ?? "").Select(x => (x.Key, x.Sum(weight))).OrderByDescending(x => x.Item2).ThenBy(x => x.Key).ToList();
        var r = g.Take(Top).ToList();
        if (g.Count > Top) r.Add(("", g.Skip(Top).Sum(x => x.Item2)));
        return r;
    }

    static List<object> Packages(F f, Func<Package, string> group, Func<Package, string> sub)
    {
        var cols = ColDays.Select(o => f.End.AddDays(-o)).ToArray();
        var ps = f.Packages.Where(p => cols.Contains(f.Day(p.ShippedTime))).ToList();
        var groups = ps.GroupBy(group).OrderBy(g => g.Key).Select(g => (g.Key, g.ToList())).ToList();
        if (ps.Count > 0) groups.Add(("Total", ps));
        var rows = new List<object>();
        object Row(string type, string big, string name, IEnumerable<Package> xs, bool caption = false)
        {
            var l = xs.ToList();
            string N(int i) => caption ? Captions[i] : type == "BlankRow" ? "" : l.Count(p => f.Day(p.ShippedTime) == cols[i]).ToString();
            string S(int i) => caption || type == "BlankRow" ? "" : l.Where(p => f.Day(p.ShippedTime) == cols[i]).Sum(p => f.M(p.ShippingFee, p.CCode)).ToString("0.00", CultureInfo.InvariantCulture);
            return new
            {
                RowType = type, BigGroupName = big, Name = name, TodayOrderCount = N(0), TodayShippingFee = S(0), YesterdayOrderCount = N(1), YesterdayShippingFee = S(1),
                BeforeYesterdayOrderCount = N(2), BeforeYesterdayShippingFee = S(2), SameDayLastWeekOrderCount = N(3), SameDayLastWeekShippingFee = S(3)
            };
        }
        foreach (var (key, list) in groups)
        {
            rows.Add(Row("NormalRow", key, key, list, true));
            foreach (var s in list.GroupBy(sub).OrderBy(s => s.Key)) rows.Add(Row("DataRow", key, s.Key, s));
            rows.Add(Row("MainRow", key, "Total", list));
            rows.Add(Row("BlankRow", key, "", list));
        }
        return rows;
    }

    static IEnumerable<DateOnly> Renewals(Listing l, DateOnly from, DateOnly to, F f)
    {
        if (!l.IsGTC || l.NextRenewDate == null) yield break;
        for (var d = f.Day(l.NextRenewDate.Value); d <= to; d = d.AddDays(30)) if (d >= from && (l.EndTime == null || f.Day(l.EndTime.Value) >= d)) yield return d;
    }
    static List<(DateOnly day, Listing l)> Gtc(F f, int days) =>
        f.Listings.Where(l => l.Active(DateTime.UtcNow)).SelectMany(l => Renewals(l, f.Now, f.Now.AddDays(days - 1), f).Select(d => (d, l))).ToList();
    static object GtcEntity(F f, Listing l, DateOnly d) => new
    {
        l.EbayListingKey, EbayItemID = l.EbayItemID, EbayItemTitle = l.Title, Price = l.Price.ToString("0.00", CultureInfo.InvariantCulture),
        CurrentPrice = f.M(l.Price, l.CCode).ToString("0.00", CultureInfo.InvariantCulture), l.CCode, l.EbaySiteID, l.SoldQTY, VisitQTY = l.EbayCounter,
        ListingFee = l.Fees.Sum(x => x.Amount).ToString("0.00", CultureInfo.InvariantCulture), CurrentListingFee = f.M(l.Fees.Sum(x => x.Amount), l.CCode).ToString("0.00", CultureInfo.InvariantCulture),
        ListingFeeCCode = f.Cur, RenewDate = d.ToDateTime(TimeOnly.MinValue)
    };

    static object Marketing<T>(F f, Func<List<Listing>, IEnumerable<T>> shape, Func<T, long> views, Func<T, int> sold, Func<T, int> days)
    {
        var u = f.C.U;
        var active = f.Listings.Where(l => l.Active(DateTime.UtcNow)).ToList();
        var items = shape(active).ToList();
        return new
        {
            MostVisited = items.Where(x => views(x) > 0).OrderByDescending(views).Take(Top).ToList(),
            NoVisited = items.Where(x => views(x) == 0 && days(x) >= u.ListingNoViewerDays.Min()).OrderByDescending(days).Take(Top).ToList(),
            MostSold = items.Where(x => sold(x) > 0).OrderByDescending(sold).Take(Top).ToList(),
            NoSold = items.Where(x => sold(x) == 0 && days(x) >= u.ListingUnsoldDays.Min()).OrderByDescending(days).Take(Top).ToList()
        };
    }

    static object Aging(F f, string name, List<Order> os)
    {
        var hours = os.Where(o => o.ShippedTime != null).Select(o => (o.ShippedTime.Value - o.PaidTime.Value).TotalHours).ToList();
        var n = new[] { hours.Count(h => h <= 12), hours.Count(h => h > 12 && h <= 24), hours.Count(h => h > 24 && h <= 48), hours.Count(h => h > 48 && h <= 72), hours.Count(h => h > 72) };
        string P(int i) => hours.Count == 0 ? "0.00%" : (100m * n[i] / hours.Count).ToString("0.00", CultureInfo.InvariantCulture) + "%";
        return new
        {
            Name = name, CountWithin12H = n[0].ToString(), PercentageWithin12H = P(0), CountWithin24H = n[1].ToString(), PercentageWithin24H = P(1),
            CountWithin48H = n[2].ToString(), PercentageWithin48H = P(2), CountWithin72H = n[3].ToString(), PercentageWithin72H = P(3), CountOver72H = n[4].ToString(), PercentageOver72H = P(4)
        };
    }

    static void R(string path, Func<F, object> h) => Api.Post(path, c => h(Filter(c)));
    static string Sn(F f, Guid k) => f.C.Db.ShortName(k);
    static string S(int i) => i.ToString(CultureInfo.InvariantCulture);

    public static void Map()
    {
        // ---- listings
        R("/Mobile/EbayListing/GetDashboardCount", f =>
        {
            var ls = f.Listings.ToList();
            List<object> Rows(int type, string feeTotal)
            {
                f.Type = type;
                var cols = ColDays.Select(o => f.Now.AddDays(-o)).ToArray();
                var inCols = ls.Where(l => f.LTime(l) is DateTime t && cols.Contains(f.Day(t))).ToList();
                var per = cols.Select(d => ListingMets(f, inCols.Where(l => f.Day(f.LTime(l).Value) == d).ToList(), feeTotal).ToDictionary(m => m.Key)).ToList();
                return ListingMets(f, inCols, feeTotal).Select((m, j) => T3Row("DataRow", 0, j, m.Metric, m.Metric, m.Name,
                    per.Select(p => p.TryGetValue(m.Key, out var x) ? x.Fmt : (m with { V = 0 }).Fmt).ToList())).ToList();
            }
            return new { NewList = Rows(0, "Total"), EndList = Rows(1, "") };
        });
        R("/Mobile/EbayListing/GetDashboardEbaySiteCount", f =>
            f.Listings.Where(l => l.Active(DateTime.UtcNow)).GroupBy(l => l.EbaySiteID).OrderBy(g => g.Key).Select(g => new
            {
                EbaySiteID = g.Key, Online = g.Count(), Auction = g.Count(l => l.EbayListType == 1), FixedPrice = g.Count(l => l.EbayListType == 8), Variation = g.Count(l => l.EbayListType == 9)
            }).ToList());
        R("/Mobile/EbayListing/GetEbaySitePieCount", f => Pie(f.LInRange, l => l.EbaySiteID, (k, n) => new { EbaySiteID = k, Count = n }));
        R("/Mobile/EbayListing/GetEbaySiteCount", f => T3Grouped(f, f.Listings, f.LTime, l => S(l.EbaySiteID), ls => ListingMets(f, ls), "NormalRow", f.End));
        R("/Mobile/EbayListing/GetEbayUserPieCount", f => Pie(f.LInRange, l => Sn(f, l.EbayUserKey), (k, n) => new { EbayUserName = k, Count = n }));
        R("/Mobile/EbayListing/GetEbayUserCount", f => T3Grouped(f, f.Listings, f.LTime, l => Sn(f, l.EbayUserKey), ls => ListingMets(f, ls), "NormalRow", f.End,
            f.C.B.Int("pageSize"), f.C.B.Int("currentPage", 1)));
        R("/Mobile/EbayListing/GetEbayListTypePieCount", f => Pie(f.LInRange, l => l.EbayListType, (k, n) => new
        {
            EbayListType = k, EbayListName = (int)k switch { 1 => "Auction", 8 => "FixedPrice", 9 => "Variation", 7 => "SecondChanceOffer", _ => "" }, Count = n
        }));
        R("/Mobile/EbayListing/GetEbayListTypeCount", f => T3Grouped(f, f.Listings, f.LTime, l => S(l.EbayListType), ls => ListingMets(f, ls), "NormalRow", f.End));
        R("/Mobile/EbayListing/GetEbayUserEbaySiteCount", f => GenGrouped(f.LInRange.ToList(), l => Sn(f, l.EbayUserKey), l => S(l.EbaySiteID), ls => ListingMets(f, ls)));
        R("/Mobile/EbayListing/GetSKUEbaySiteCount", f => GenFlat(f.LInRange.ToList(), l => l.SKU, l => S(l.EbaySiteID), l => 1));
        R("/Mobile/EbayListing/GetSKUEbayUserCount", f => GenFlat(f.LInRange.ToList(), l => l.SKU, l => Sn(f, l.EbayUserKey), l => 1));
        R("/Mobile/EbayListing/GetGTCCount", f =>
        {
            var g = Gtc(f, 7);
            if (g.Count == 0) return new List<object>();
            return Enumerable.Range(0, 7).Select(i => f.Now.AddDays(i)).Select(d => new { Name = d.ToString("yyyy-MM-dd"), Value = S(g.Count(x => x.day == d)) }).ToList();
        });
        R("/Mobile/EbayListing/GetGTCTableCount", f =>
        {
            var g = Gtc(f, 7);
            if (g.Count == 0) return Gen(new(), new());
            var days = Enumerable.Range(0, 7).Select(i => f.Now.AddDays(i)).ToList();
            var per = days.Select(d => ListingMets(f, g.Where(x => x.day == d).Select(x => x.l).ToList(), "").ToDictionary(m => m.Key)).ToList();
            var rows = ListingMets(f, g.Select(x => x.l).ToList(), "").Where(m => m.Metric is "QTY" or "Fee")
                .Select((m, j) => GenRow("DataRow", 0, m.Metric, j, m.Metric, m.Name, per.Select(p => p.TryGetValue(m.Key, out var x) ? x.Fmt : (m with { V = 0 }).Fmt).ToList())).ToList();
            return Gen(days.Select(d => d.ToString("yyyy-MM-dd")).ToList(), rows);
        });
        R("/Mobile/EbayListing/SearchGTCList", f =>
        {
            var day = f.C.B.Day("dateTime") ?? f.Now;
            return Gtc(f, 60).Where(x => x.day == day).Select(x => GtcEntity(f, x.l, x.day)).ToList();
        });
        R("/Mobile/EbayListing/SearchGTCSKU", f =>
        {
            var day = f.C.B.Day("dateTime") ?? f.Now;
            return Gtc(f, 60).Where(x => x.day == day).GroupBy(x => x.l.SKU).Select(g =>
            {
                var ls = g.Select(x => x.l).ToList(); decimal fee = ls.Sum(l => f.M(l.Fees.Sum(x => x.Amount), l.CCode)), price = ls.Sum(l => f.M(l.Price, l.CCode));
                return new
                {
                    EbayListingKey = Guid.Empty, EbayItemID = string.Join(",", ls.Select(l => l.EbayItemID)), EbayItemTitle = g.Key, Price = price.ToString("0.00", CultureInfo.InvariantCulture),
                    CurrentPrice = price.ToString("0.00", CultureInfo.InvariantCulture), CCode = f.Cur, EbaySiteID = ls[0].EbaySiteID, SoldQTY = ls.Sum(l => l.SoldQTY), VisitQTY = ls.Sum(l => l.EbayCounter),
                    ListingFee = fee.ToString("0.00", CultureInfo.InvariantCulture), CurrentListingFee = fee.ToString("0.00", CultureInfo.InvariantCulture), ListingFeeCCode = f.Cur, RenewDate = day.ToDateTime(TimeOnly.MinValue)
                };
            }).ToList();
        });
        R("/Mobile/EbayListing/GetMarketingCount", f =>
        {
            int Days(Listing l) => (int)(DateTime.UtcNow - l.StartTime).TotalDays;
            return Marketing(f, ls => ls.Select(l => new
            {
                l.EbayListingKey, l.EbayUserKey, l.PictureURL, CCode = f.Cur, l.EbayItemID, EbayItemTitle = l.Title, l.EbaySiteID, l.EbayListType, EbayListingStatus = 1,
                StartPrice = Math.Round(f.M(l.EbayListType == 1 ? l.StartPrice : l.Price, l.CCode), 2), ReservePrice = Math.Round(f.M(l.ReservePrice, l.CCode), 2), BinPrice = Math.Round(f.M(l.BinPrice, l.CCode), 2),
                EbayUserShortName = Sn(f, l.EbayUserKey), l.EbayCounter, l.SoldQTY, OnlineDays = Days(l)
            }), x => x.EbayCounter, x => x.SoldQTY, x => x.OnlineDays);
        });
        R("/Mobile/EbayListing/GetSKUMarketingCount", f => Marketing(f, ls => ls.GroupBy(l => l.SKU).Select(g => new
        {
            SKU = g.Key, ListingQTY = g.Count(), EbayCounter = g.Sum(l => l.EbayCounter), SoldQTY = g.Sum(l => l.SoldQTY), Days = g.Max(l => (int)(DateTime.UtcNow - l.StartTime).TotalDays)
        }), x => x.EbayCounter, x => x.SoldQTY, x => x.Days));

        // ---- sales
        R("/Mobile/SalesOrder/GetDashboardCount", f =>
        {
            var os = f.Orders.ToList();
            var cols = ColDays.Select(o => f.Now.AddDays(-o)).ToArray();
            List<string> V(Func<Order, DateTime?> when, Func<List<Order>, decimal> agg, bool money) =>
                cols.Select(d => new Met("", "", agg(os.Where(o => when(o) is DateTime t && f.Day(t) == d).ToList()), money).Fmt).ToList();
            return new List<object>
            {
                T3Row("DataRow", 0, 0, "", "", "NewOrder", V(o => o.CreatedTime, l => l.Count, false)),
                T3Row("DataRow", 0, 1, "", "", "NewItem", V(o => o.CreatedTime, l => l.Sum(o => o.Lines.Sum(x => x.Qty)), false)),
                T3Row("DataRow", 0, 2, "", "", "OrderAmount", V(o => o.CreatedTime, l => l.Sum(o => f.M(o.Amount, o.CCode)), true)),
                T3Row("DataRow", 0, 3, "", "", "PaidOrder", V(o => o.PaidTime, l => l.Count, false)),
                T3Row("DataRow", 0, 4, "", "", "PaidAmount", V(o => o.PaidTime, l => l.Sum(o => f.M(o.Amount, o.CCode)), true)),
            };
        });
        R("/Mobile/SalesOrder/GetEbaySitePieCount", f => Pie(f.Orders.Where(o => f.In(o.CreatedTime)), o => o.EbaySiteID, (k, n) => new { EbaySiteID = k, Count = n }));
        R("/Mobile/SalesOrder/GetEbaySiteCount", f => T3Grouped(f, f.Orders, o => o.CreatedTime, o => S(o.EbaySiteID), os => SalesMets(f, os), "NormalRow", f.End));
        R("/Mobile/SalesOrder/GetEbayUserPieCount", f => Pie(f.Orders.Where(o => f.In(o.CreatedTime)), o => Sn(f, o.EbayUserKey), (k, n) => new { EbayUserName = k, Count = n }));
        R("/Mobile/SalesOrder/GetEbayUserCount", f => T3Grouped(f, f.Orders, o => o.CreatedTime, o => Sn(f, o.EbayUserKey), os => SalesMets(f, os), "DataRow", f.End));
        R("/Mobile/SalesOrder/GetEbayUserAgingCount", f =>
        {
            var os = f.Orders.Where(o => f.In(o.PaidTime)).ToList();
            return os.GroupBy(o => Sn(f, o.EbayUserKey)).OrderBy(g => g.Key).Select(g => Aging(f, g.Key, g.ToList())).Append(Aging(f, "Total", os)).ToList();
        });
        R("/Mobile/SalesDistribution/GetEbayUserEbaySiteCount", f =>
            GenGrouped(f.Orders.Where(o => f.In(o.CreatedTime)).ToList(), o => Sn(f, o.EbayUserKey), o => S(o.EbaySiteID), os => SalesMets(f, os, f.Type == 1)));
        var lines = (F f) => f.Orders.Where(o => f.In(o.CreatedTime)).SelectMany(o => o.Lines.Select(l => (o, l))).ToList();
        R("/Mobile/SalesDistribution/GetEbaySiteSKUCount", f => GenFlat(lines(f), x => x.l.SKU, x => S(x.o.EbaySiteID), x => x.l.Qty));
        R("/Mobile/SalesDistribution/GetEbayUserSKUCount", f => GenFlat(lines(f), x => x.l.SKU, x => Sn(f, x.o.EbayUserKey), x => x.l.Qty));
        // type 0 counts orders, 1 counts their packages
        var dest = (F f) => f.Type == 1
            ? f.Packages.Where(p => f.In(p.ShippedTime)).Select(p => (p.EbayUserKey, site: f.C.Db.Orders.FirstOrDefault(o => o.SalesOrderKey == p.SalesOrderKey)?.EbaySiteID ?? 0, country: p.CountryCode)).ToList()
            : f.Orders.Where(o => f.In(o.CreatedTime)).Select(o => (o.EbayUserKey, site: o.EbaySiteID, country: o.BuyerCountryCode)).ToList();
        R("/Mobile/SalesDistribution/GetEbayUserCountryCount", f => GenFlat(dest(f), x => x.country, x => Sn(f, x.EbayUserKey), x => 1));
        R("/Mobile/SalesDistribution/GetEbaySiteCountryCount", f => GenFlat(dest(f), x => x.country, x => S(x.site), x => 1));
        R("/Mobile/SalesDistribution/GetCarrierServiceCountryCount", f => GenFlat(f.Packages.Where(p => f.In(p.ShippedTime)).ToList(), p => p.CountryCode, p => p.ServiceName, p => 1));

        // ---- delivery
        R("/Mobile/SalesPackage/GetEbayUserCarrierCount", f => Packages(f, p => Sn(f, p.EbayUserKey), p => p.CarrierName));
        R("/Mobile/SalesPackage/GetEbayUserShippingCount", f => Packages(f, p => Sn(f, p.EbayUserKey), p => p.ServiceName));
        R("/Mobile/SalesPackage/GetCarrierShippingCount", f => Packages(f, p => p.CarrierName, p => p.ServiceName));

        // ---- visits
        R("/Mobile/Visit/GetTimeCount", f =>
        {
            var vs = f.Visits.Where(v => f.Day(v.Time) == f.Now).ToList();
            return Enumerable.Range(0, 24).Select(h => new { Time = S(h), Count = vs.Where(v => v.Time.AddHours(f.Tz).Hour == h).Sum(v => v.Count) }).ToList();
        });
        R("/Mobile/Visit/GetTimeFrameCount", f =>
        {
            var vs = f.Visits.Where(v => f.In(v.Time)).ToList();
            var type = f.C.B.Int("dateType");
            DateOnly Bucket(DateOnly d) => type switch { 1 => d.AddDays(-(((int)d.DayOfWeek + 6) % 7)), 2 => new DateOnly(d.Year, d.Month, 1), _ => d };
            var buckets = new List<DateOnly>();
            for (var d = Bucket(f.Start); d <= f.End; d = type switch { 1 => d.AddDays(7), 2 => d.AddMonths(1), _ => d.AddDays(1) }) buckets.Add(d);
            return buckets.Select(b => new
            {
                Name = type == 2 ? b.ToString("MM") : b.ToString("yyyy-MM-dd"), Year = b.ToString("yyyy"), Value = vs.Where(v => Bucket(f.Day(v.Time)) == b).Sum(v => v.Count)
            }).ToList();
        });
        R("/Mobile/Visit/GetCountryCountTopTen", f => TopN(f.Visits.Where(v => f.In(v.Time)), v => v.CountryCode, v => v.Count).Select(x => new { CountryCode = x.name, Count = x.count }).ToList());
        R("/Mobile/Visit/GetCountryCountTopTenTable", f => T3Flat(f, f.Visits, v => v.Time, v => v.CountryCode, v => v.Count, f.End));
        foreach (var (n, sel) in new (string, Func<Visit, string>)[] { ("OS", v => v.OS), ("Device", v => v.Device), ("Browser", v => v.Browser), ("DeviceType", v => v.DeviceType) })
        {
            R("/Mobile/Visit/GetTechnologyCountTopTen" + n, f => TopN(f.Visits.Where(v => f.In(v.Time)), sel, v => v.Count).Select(x => new { Name = x.name == "" ? "Other" : x.name, Count = x.count }).ToList());
            R("/Mobile/Visit/GetTechnologyCountTopTen" + n + "Table", f => T3Flat(f, f.Visits, v => v.Time, sel, v => v.Count, f.End));
        }
    }
}
