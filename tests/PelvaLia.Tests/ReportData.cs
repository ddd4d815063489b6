/*
 * Builds a JSON data file for the report tests and hands its path to a server. Three private
 * builders each format one order, package or listing as a JSON object. Write joins those objects
 * with the users, the accounts and the exchange rates into one document, saves it and returns the
 * path. Backend runs a ServerProcess on that file for a whole test class, and Utc gives phones the
 * time zone that the data's day offsets assume.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace PelvaLia.Tests
{
    /// <summary>
    /// A small data file for the sales, marketing and shipping reports: two eBay accounts (Alpha, Beta) on sites US (0) and UK (3),
    /// orders, packages and listings at fixed UTC hours (user time zone +8 keeps each on its UTC date), GBP at 0.8 per USD.
    /// demo sees both accounts, staff only Beta. The phone runs in UTC so its "today" is the data's.
    /// </summary>
    public static class ReportData
    {
        /// <summary>
        /// Keys of the two accounts. Orders, packages and listings name their owner by them, and
        /// each user's ebayUserKeys lists the accounts that user may see.
        /// </summary>
        public const string A = "aaaaaaaa-0000-0000-0000-000000000001", B = "bbbbbbbb-0000-0000-0000-000000000002";
        public static readonly Dictionary<string, string> Utc = new Dictionary<string, string> { ["TZ"] = "UTC" };

        /// <summary>
        /// n is appended to eleven zeros in the key, so a one-digit n keeps the key's last group at
        /// twelve characters. Invariant formatting writes decimals such as 0.8m as 0.8 under any
        /// culture, as JSON needs. A null shipped leaves out shippedTime entirely, as for order 3.
        /// The sales tests read the amount as qty × price: order 4 is 3 × 4 = 12 GBP, shown as
        /// 15.00 USD.
        /// </summary>
        static string Order(int n, string acc, int site, string country, string created, string paid, string shipped, string cc, string sku, int qty, decimal price, decimal fee) => FormattableString.Invariant(
            $@"{{""salesOrderKey"": ""00000000-0000-0000-0001-00000000000{n}"", ""ebayUserKey"": ""{acc}"", ""ebaySiteID"": {site}, ""ebayOrderID"": ""O{n}"", ""buyerID"": ""b{n}"",
              ""buyerCountryCode"": ""{country}"", ""createdTime"": ""{created}"", ""paidTime"": ""{paid}""{(shipped == null ? "" : $@", ""shippedTime"": ""{shipped}""")}, ""cCode"": ""{cc}"",
              ""lines"": [{{""ebayItemID"": ""900{n}"", ""sku"": ""{sku}"", ""qty"": {qty}, ""price"": {price}}}], ""fees"": [{{""feeName"": ""FinalValueFee"", ""amount"": {fee}}}]}}");
        /// <summary>
        /// order is the n of the order this package ships, and it builds the same salesOrderKey
        /// that Order wrote. The tests convert shippingFee like prices, so 4 GBP reads as 5.00 USD.
        /// </summary>
        static string Package(int n, int order, string acc, string carrier, string service, string country, string shipped, decimal fee, string cc) => FormattableString.Invariant(
            $@"{{""packageKey"": ""00000000-0000-0000-0002-00000000000{n}"", ""salesOrderKey"": ""00000000-0000-0000-0001-00000000000{order}"", ""ebayUserKey"": ""{acc}"",
              ""carrierName"": ""{carrier}"", ""serviceName"": ""{service}"", ""countryCode"": ""{country}"", ""shippedTime"": ""{shipped}"", ""shippingFee"": {fee}, ""cCode"": ""{cc}""}}");
        /// <summary>
        /// Uses the same key scheme as Order, with group 0003 and item ids 800n. endTime is written
        /// only when to is given, so listing 5 is the only one that has ended.
        /// </summary>
        static string Listing(int n, string acc, string sku, string title, int site, int type, string cc, decimal start, decimal bin, int sold, int views, string from, string to = null) => FormattableString.Invariant(
            $@"{{""ebayListingKey"": ""00000000-0000-0000-0003-00000000000{n}"", ""ebayUserKey"": ""{acc}"", ""ebayItemID"": ""800{n}"", ""sku"": ""{sku}"", ""title"": ""{title}"",
              ""ebaySiteID"": {site}, ""ebayListType"": {type}, ""cCode"": ""{cc}"", ""startPrice"": {start}, ""binPrice"": {bin}, ""soldQTY"": {sold}, ""ebayCounter"": {views},
              ""startTime"": ""{from}""{(to == null ? "" : $@", ""endTime"": ""{to}""")}}}");

        public static string Write()
        {
            // The sales tests read -Nd as N days before today, so -7d falls in the
            // same-weekday-last-week column. Order 5 at -10d falls outside every day column and
            // the 7-day aging tab, but inside 30 days. The comment after each order gives its
            // paid-to-shipped time.
            var orders = new[]
            {
                Order(1, A, 0, "US", "-0d@02:00", "-0d@03:00", "-0d@05:00", "USD", "SKU-1", 2, 10, 2),        // 2h to ship
                Order(2, A, 3, "GB", "-1d@02:00", "-1d@02:00", "-0d@01:00", "GBP", "SKU-2", 1, 8, 0.8m),       // 23h
                Order(3, B, 0, "FR", "-2d@02:00", "-2d@02:00", null, "USD", "SKU-1", 1, 30, 3),                // not shipped
                Order(4, B, 3, "GB", "-7d@02:00", "-7d@02:00", "-7d@10:00", "GBP", "SKU-3", 3, 4, 1.6m),       // 8h
                Order(5, A, 0, "US", "-10d@02:00", "-10d@02:00", "-6d@02:00", "USD", "SKU-1", 1, 10, 1),       // 96h, older than a week
                Order(6, B, 0, "US", "-1d@02:00", "-1d@02:00", "-1d@04:00", "USD", "SKU-3", 1, 6, 0.6m),       // 2h
            };
            // Each shipped order has exactly one package with the same shippedTime as the order,
            // so order 3 has none.
            var packages = new[]
            {
                Package(1, 1, A, "USPS", "Priority Mail", "US", "-0d@05:00", 5, "USD"),
                Package(2, 2, A, "Royal Mail", "Tracked 48", "GB", "-0d@01:00", 4, "GBP"),
                Package(3, 4, B, "Royal Mail", "Tracked 24", "GB", "-7d@10:00", 8, "GBP"),
                Package(4, 6, B, "USPS", "First Class", "US", "-1d@04:00", 3, "USD"),
                Package(5, 5, A, "USPS", "Priority Mail", "US", "-6d@02:00", 2, "USD"),
            };
            var listings = new[]
            {
                Listing(1, A, "SKU-1", "Red kite", 0, 8, "USD", 0, 25, 3, 50, "-20d"),
                Listing(2, A, "SKU-2", "Blue kite", 3, 8, "GBP", 0, 8, 0, 0, "-10d"),
                Listing(3, B, "SKU-1", "Green kite", 0, 1, "USD", 12, 0, 1, 5, "-3d"),
                Listing(4, B, "SKU-3", "Kite lines", 0, 9, "USD", 0, 4, 0, 0, "-2d"),
                Listing(5, A, "SKU-4", "Old kite", 0, 8, "USD", 0, 9, 9, 99, "-30d", "-5d"),
            };
            // Both users and both accounts carry this key as adminUserKey, and demo also uses it
            // as its own userKey.
            const string admin = "cccccccc-0000-0000-0000-000000000003";
            // Only strings are interpolated here, so the 0.8 rate is literal text and needs no
            // invariant formatting. Doubled braces produce literal JSON braces. Only demo is admin
            // and has both accounts; staff has only B.
            var json = $@"{{
  ""users"": [
    {{""userKey"": ""{admin}"", ""adminUserKey"": ""{admin}"", ""userID"": ""demo"", ""password"": ""Demo@2026"", ""userName"": ""Demo"", ""timeZone"": 8, ""msCCode"": ""USD"",
      ""isAdmin"": true, ""serviceEndDate"": ""+365d"", ""ebayUserKeys"": [""{A}"", ""{B}""]}},
    {{""userKey"": ""dddddddd-0000-0000-0000-000000000004"", ""adminUserKey"": ""{admin}"", ""userID"": ""staff"", ""password"": ""Staff@2026"", ""userName"": ""Staff"", ""timeZone"": 8,
      ""msCCode"": ""USD"", ""serviceEndDate"": ""+365d"", ""ebayUserKeys"": [""{B}""]}}
  ],
  ""ebayUsers"": [
    {{""ebayUserKey"": ""{A}"", ""adminUserKey"": ""{admin}"", ""ebayUserID"": ""alpha_us"", ""shortName"": ""Alpha""}},
    {{""ebayUserKey"": ""{B}"", ""adminUserKey"": ""{admin}"", ""ebayUserID"": ""beta_uk"", ""shortName"": ""Beta""}}
  ],
  ""exchangeRates"": {{""USD"": 1.0, ""GBP"": 0.8}},
  ""orders"": [{string.Join(",\n", orders)}],
  ""packages"": [{string.Join(",\n", packages)}],
  ""listings"": [{string.Join(",\n", listings)}]
}}";
            // The full path is what ServerProcess takes as its data file.
            var file = Path.Combine(Paths.NewTemp(), "reports.json");
            File.WriteAllText(file, json);
            return file;
        }

        /// <summary>A server on this data, shared by a test class that only reads.</summary>
        public sealed class Backend : System.IDisposable
        {
            /// <summary>
            /// The initializer runs Write when xUnit builds the fixture, so the server exists
            /// before the class's first test. Dispose passes disposal on to that server.
            /// </summary>
            public ServerProcess Server { get; } = new ServerProcess(Write());
            public void Dispose() => Server.Dispose();
        }
    }
}
