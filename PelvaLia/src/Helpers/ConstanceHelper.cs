/*
 * Supplies app-wide constants and small lookup lists: layout sizes, intervals, header texts,
 * format strings and literal keys, plus builders for currency codes, eBay site IDs with localized
 * names, listing types and Android store packages. Each Get method builds a fresh list of fresh
 * entities on every call, so a caller may change its result without affecting anyone else. The
 * localized lists read I18N.Current when called, so they follow whichever language is active at
 * that moment.
 */
using System;
using System.Collections.Generic;
using I18NPortable;
using PelvaLia.Models;
using PelvaLia.Models.System;

namespace PelvaLia.Helpers
{
    public class ConstanceHelper
    {
        public const double DefaultDatagridHeightRequest = 250;
        public const double DefaultDatagridRowHeightRequest = 45.0;
        /// <summary>
        /// 10080 is 1440 * 7, the same number as CacheExpiresIn.OneWeekExpiresIn, and
        /// IntervalOneDay's 1440 equals OneDayExpiresIn; nothing links the two classes, so a change
        /// in one is not seen by the other.
        /// </summary>
        public const int NextRefreshIntervalForDataThatDoNotChange = 10080;
        public const int IntervalOneDay = 1440;
        public const int NextRefreshInterval = 60;
        public const int RefreshDelay = 500;
        public const int MobileProEffectiveTime = 1;//收费的APP

        /// <summary>
        /// These headers are fixed Chinese text rather than I18N lookups, so they do not follow the
        /// user's chosen language.
        /// </summary>
        public const string AmountHeaderText = "金额";
        public const string PeriodOfTimeHeaderText = "时间段";
        public const string NumberHeaderText = "数量";

        /// <summary>
        /// In .NET custom formats "/" is replaced by the current culture's date separator, so these
        /// print "-" or "." under cultures that use those; HH is the 24-hour clock.
        /// </summary>
        public const string DefaultTimeFormat = "yyyy/MM/dd HH:mm";
        public const string DefaultDateFormat = "yyyy/MM/dd";

        /// <summary>
        /// Always two decimals, rounded: 3.456 formats as "3.46" and 2 as "2.00".
        /// </summary>
        public const string DefaultDoubleFormat = "0.00";

        public const string Fee = "Fee";
        /// <summary>
        /// The value "MarkShip" is shorter than the constant's name; use it as written.
        /// </summary>
        public const string MarkShipCount = "MarkShip";
        public const string Amount = "Amount";

        public const string AppApiVersion = "AppApiVersion";

        /// <summary>
        /// AUD and USD lead, then the 24 codes run in reverse alphabetical order from TWD down to
        /// CAD.
        /// </summary>
        public static IList<CurrencyEntity> GetCurrencyEntitys()
        {
            return new List<CurrencyEntity>
            {
                new CurrencyEntity(){CurrencyCode = "AUD"},
                new CurrencyEntity(){CurrencyCode = "USD"},
                new CurrencyEntity(){CurrencyCode = "TWD"},
                new CurrencyEntity(){CurrencyCode = "SGD"},
                new CurrencyEntity(){CurrencyCode = "SEK"},
                new CurrencyEntity(){CurrencyCode = "RUB"},
                new CurrencyEntity(){CurrencyCode = "PLN"},
                new CurrencyEntity(){CurrencyCode = "PHP"},
                new CurrencyEntity(){CurrencyCode = "NZD"},
                new CurrencyEntity(){CurrencyCode = "NOK"},
                new CurrencyEntity(){CurrencyCode = "MYR"},
                new CurrencyEntity(){CurrencyCode = "MXN"},
                new CurrencyEntity(){CurrencyCode = "KRW"},
                new CurrencyEntity(){CurrencyCode = "INR"},
                new CurrencyEntity(){CurrencyCode = "ILS"},
                new CurrencyEntity(){CurrencyCode = "HUF"},
                new CurrencyEntity(){CurrencyCode = "HKD"},
                new CurrencyEntity(){CurrencyCode = "GBP"},
                new CurrencyEntity(){CurrencyCode = "EUR"},
                new CurrencyEntity(){CurrencyCode = "DKK"},
                new CurrencyEntity(){CurrencyCode = "CZK"},
                new CurrencyEntity(){CurrencyCode = "CNY"},
                new CurrencyEntity(){CurrencyCode = "CHF"},
                new CurrencyEntity(){CurrencyCode = "CAD"},
            };
        }

        /// <summary>
        /// Entries are not sorted by ID, and IDs 13, 18, 23 and 24 have no entry, so a search for
        /// them finds nothing.
        /// </summary>
        public static IList<EbaySiteEntity> GetEbaySiteEntitys()
        {
            return new List<EbaySiteEntity>
            {
               new EbaySiteEntity {EbaySiteID = 0,EbaySite = I18N.Current["pa_1003008"]}, //US
               new EbaySiteEntity {EbaySiteID = 2,EbaySite = I18N.Current["pa_1003011"] },//Canada
               new EbaySiteEntity {EbaySiteID = 14,EbaySite =I18N. Current["pa_1003022"] },//Netherlands
               new EbaySiteEntity {EbaySiteID = 3,EbaySite =I18N. Current["pa_1003012"] },//UK
               new EbaySiteEntity {EbaySiteID = 7,EbaySite = I18N.Current["pa_1003017"] },//Germany
               new EbaySiteEntity {EbaySiteID = 6,EbaySite = I18N.Current["pa_1003016"] },//Spain
               new EbaySiteEntity {EbaySiteID = 1,EbaySite = I18N.Current["pa_1003009"] },//Australia
               new EbaySiteEntity {EbaySiteID = 8,EbaySite =  I18N.Current["pa_1003018"]},//France
               new EbaySiteEntity {EbaySiteID = 11,EbaySite =I18N. Current["pa_1003020"] },//Malaysia
               new EbaySiteEntity {EbaySiteID = 10,EbaySite =I18N. Current["pa_1003019"] },//Italy
               new EbaySiteEntity {EbaySiteID = 25,EbaySite =I18N. Current["pa_1003010"] },
               new EbaySiteEntity {EbaySiteID = 4,EbaySite = I18N.Current["pa_1003013"]},//Austria
               new EbaySiteEntity {EbaySiteID = 5,EbaySite =  I18N.Current["pa_1003014"]},//Belgium_French
               new EbaySiteEntity {EbaySiteID = 9,EbaySite =  I18N.Current["pa_1003015"]},
               new EbaySiteEntity {EbaySiteID = 12,EbaySite = I18N.Current["pa_1003021"]},//Poland
               new EbaySiteEntity {EbaySiteID = 15,EbaySite = I18N.Current["pa_1003023"]},//Singapore
               new EbaySiteEntity {EbaySiteID = 16,EbaySite = I18N.Current["pa_1003024"]},//ireland
               new EbaySiteEntity {EbaySiteID = 17,EbaySite = I18N.Current["pa_1003025"]},//India
               new EbaySiteEntity {EbaySiteID = 19,EbaySite =I18N. Current["pa_1003026"] },//Taiwan
               new EbaySiteEntity {EbaySiteID = 20,EbaySite =  I18N.Current["pa_1003027"]},
               new EbaySiteEntity {EbaySiteID = 21,EbaySite = I18N.Current["pa_1003028"] },//Philippines
               new EbaySiteEntity {EbaySiteID = 22,EbaySite =I18N. Current["pa_1003029"] },//Qatar
               new EbaySiteEntity {EbaySiteID = 26,EbaySite = I18N.Current["pa_1003030"]},
            };
        }

        /// <summary>
        /// -1 marks the unknown type and the other values are not contiguous (1, 7, 8, 9), so match
        /// entries by Value, not by position.
        /// </summary>
        public static IList<NameValueEntity> GetListingType()
        {
            return new List<NameValueEntity>
            {
                new NameValueEntity {Value = -1,Name = I18N.Current["Unknown"]},
                new NameValueEntity {Value = 1,Name = I18N.Current["Auction"]},//刊登类型，Auction
                new NameValueEntity {Value = 8,Name = I18N.Current["Fixedprice"]},//一口价，Chinese
                new NameValueEntity {Value = 9,Name = I18N.Current["Variation"]},//一口价多选项，Half
                new NameValueEntity {Value = 7,Name = I18N.Current["SecondChanceOffer"]},//二次出售，SecondChanceOffer
            };
        }


        /// <summary>
        /// Returns List rather than IList; each entry pairs a fixed Chinese store name with an
        /// Android package name, with no I18N lookup.
        /// </summary>
        public static List<AppMarketEntity> GetListingAppMarkets()
        {
            return new List<AppMarketEntity>
            {
                new AppMarketEntity {Name = "应用宝", PackageName = "com.tencent.android.qqdownloader"},
                new AppMarketEntity {Name = "华为应用市场", PackageName = "com.huawei.appmarket"},
                new AppMarketEntity {Name = "小米应用商店", PackageName = "com.xiaomi.market"},
                new AppMarketEntity {Name = "百度手机助", PackageName = "com.baidu.appsearch"},
                new AppMarketEntity {Name = "360手机助手", PackageName = "com.qihoo.appstore"}
            };
        }
    }
}
