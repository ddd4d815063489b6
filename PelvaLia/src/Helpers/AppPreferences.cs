/*
 * Persists app-wide settings as typed static properties over the default Xamarin.Essentials
 * Preferences store. Each getter reads a string key and falls back to a default when the key is
 * absent. Lists are kept as Newtonsoft JSON text and read back into new list instances. Enum and
 * Guid values round-trip through their string forms. Clear wipes the whole default store, which
 * UserInfoPreferences also writes to, and then restores a few values read before the wipe: the
 * registration ID, the language, the privacy consent, the environment and the ApiBaseUrl entry.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using PelvaLia;
using PelvaLia.Models;
using Xamarin.Essentials;

namespace PelvaLia.Helpers
{
    /// <summary>
    /// 应用设置
    /// </summary>
    /// 
    public static class AppPreferences
    {
        /// <summary>
        /// Preserved across Clear; null when never set.
        /// </summary>
        public static string RegistrationID
        {
            get { return Preferences.Get("RegistrationIDKey", null); }
            set { Preferences.Set("RegistrationIDKey", value); }
        }

        /// <summary>
        /// Stored as the enum member's name rather than its number, so renaming a member makes
        /// earlier saved values fall back to Production.
        /// </summary>
        public static AppEnvironment CurrentEnvironment
        {
            get
            {
                var currentEnvironment = Preferences.Get("CurrentEnvironmentKey", null);

                // Compares the stored text with each known member name in turn; a missing key, or
                // text that matches none of them, falls through to Production below.
                if (currentEnvironment != null)
                {
                    if (AppEnvironment.Development.ToString() == currentEnvironment)
                    {
                        return AppEnvironment.Development;
                    }
                    else if (AppEnvironment.Beta.ToString() == currentEnvironment)
                    {
                        return AppEnvironment.Beta;
                    }
                    else if (AppEnvironment.Production.ToString() == currentEnvironment)
                    {
                        return AppEnvironment.Production;
                    }
                    else if (AppEnvironment.XProduction.ToString() == currentEnvironment)
                    {
                        return AppEnvironment.XProduction;
                    }
                }

                return AppEnvironment.Production;
            }
            set { Preferences.Set("CurrentEnvironmentKey", value.ToString()); }
        }

        /// <summary>
        /// 当前选中的订单类型
        /// </summary>
        public static int CurrentSelectedSalesOrderParamType
        {
            get { return Preferences.Get("CurrentSelectedSalesOrderParamTypeKey", 0); }
            set { Preferences.Set("CurrentSelectedSalesOrderParamTypeKey", value); }
        }

        /// <summary>
        /// 当前选择的货币
        /// </summary>
        public static string CurrentSelectedCurrency
        {
            get { return Preferences.Get("CurrentSelectedCurrencyKey", "USD"); }
            set { Preferences.Set("CurrentSelectedCurrencyKey", value); }
        }

        /// <summary>
        /// 当前我的商品选择的Listing类型（正在售卖、已售出、售出期限、已结束、售价非常低等等）
        /// </summary>
        public static int CurrentSelectedListingType
        {
            get { return Preferences.Get("CurrentSelectedListingTypeKey", 0); }
            set { Preferences.Set("CurrentSelectedListingTypeKey", value); }
        }

        /// <summary>
        /// 当前我的商品选择的ebay账号
        /// </summary>
        public static ShortNameEntity CurrentSelectedEbayUser
        {
            get
            {
                var data = new ShortNameEntity();

                // A new entity is always returned. ShortName is null when never saved, and
                // EbayUserKey is filled only when a key string exists. A stored string that is not
                // a valid Guid makes the Guid constructor throw FormatException.
                var ebayuserkey = Preferences.Get("CurrentSelectedEbayUserKeyKey", null);
                var ebayusername = Preferences.Get("CurrentSelectedEbayUserNameKey", null);

                data.ShortName = ebayusername;
                if (ebayuserkey != null) data.EbayUserKey = new Guid(ebayuserkey);

                return data;
            }
            set
            {
                // The value must not be null; the Guid is written in its default string form,
                // which the getter parses back.
                Preferences.Set("CurrentSelectedEbayUserKeyKey", value.EbayUserKey.ToString());
                Preferences.Set("CurrentSelectedEbayUserNameKey", value.ShortName);
            }
        }

        /// <summary>
        /// 当前消息中心选择的ebay账号
        /// </summary>
        public static ShortNameEntity CurrentEbayMsgSelectedEbayUser
        {
            // Reads and writes the same two keys as CurrentSelectedEbayUser, so setting either
            // property changes what both return.
            get
            {
                var data = new ShortNameEntity();

                var ebayuserkey = Preferences.Get("CurrentSelectedEbayUserKeyKey", null);
                var ebayusername = Preferences.Get("CurrentSelectedEbayUserNameKey", null);

                data.ShortName = ebayusername;
                if (ebayuserkey != null) data.EbayUserKey = new Guid(ebayuserkey);

                return data;
            }
            set
            {
                Preferences.Set("CurrentSelectedEbayUserKeyKey", value.EbayUserKey.ToString());
                Preferences.Set("CurrentSelectedEbayUserNameKey", value.ShortName);
            }
        }

        /// <summary>
        /// 当前我的商品选择的ebay账号列表
        /// </summary>
        public static List<ShortNameEntity> CurrentSelectedEbayUserList
        {
            get
            {
                // A missing key yields a new empty list. Every read deserializes a fresh list, so
                // changes to the returned list are not saved until the whole list is assigned
                // back.
                var ebayuserlist = Preferences.Get("CurrentSelectedEbayUserListKey", null);

                if (ebayuserlist != null)
                {
                    var list = JsonConvert.DeserializeObject<List<ShortNameEntity>>(ebayuserlist);
                    return list;
                }
                return new List<ShortNameEntity>();
            }
            set
            {
                // Assigning null stores the JSON text null, which the getter then deserializes to
                // null instead of an empty list.
                Preferences.Set("CurrentSelectedEbayUserListKey", JsonConvert.SerializeObject(value));
            }
        }

        /// <summary>
        /// 当前我的商品选择的ebay类型
        /// </summary>
        public static List<NameValueEntity> CurrentSelectedListingTypeList
        {
            get
            {
                // Saved under CurrentSelectedEbayListTypeKey, following the same JSON pattern as
                // the account list.
                var ebaylisttype = Preferences.Get("CurrentSelectedEbayListTypeKey", null);

                if (ebaylisttype != null)
                {
                    var list = JsonConvert.DeserializeObject<List<NameValueEntity>>(ebaylisttype);
                    return list;
                }
                return new List<NameValueEntity>();
            }
            set
            {
                Preferences.Set("CurrentSelectedEbayListTypeKey", JsonConvert.SerializeObject(value));
            }
        }
        /// <summary>
        /// 当前我的商品选择的ebay站点
        /// </summary>
        public static List<EbaySiteEntity> CurrentSelectedEbaySiteList
        {
            get
            {
                // Same JSON round trip as the other list settings; a missing key yields an empty
                // list.
                var ebaySitelist = Preferences.Get("CurrentSelectedEbaySiteListKey", null);

                if (ebaySitelist != null)
                {
                    var list = JsonConvert.DeserializeObject<List<EbaySiteEntity>>(ebaySitelist);
                    return list;
                }
                return new List<EbaySiteEntity>();
            }
            set
            {
                Preferences.Set("CurrentSelectedEbaySiteListKey", JsonConvert.SerializeObject(value));
            }
        }

        /// <summary>
        /// 是否有文件夹
        /// </summary>
        public static bool UserHasFolder
        {
            get { return Preferences.Get("UserHasFolderKey", false); }
            set { Preferences.Set("UserHasFolderKey", value); }
        }

        /// <summary>
        /// 是否有标记
        /// </summary>
        public static bool UserHasTag
        {
            get { return Preferences.Get("UserHasTagKey", false); }
            set { Preferences.Set("UserHasTagKey", value); }
        }

        /// <summary>
        /// 是否同意隐私条款
        /// </summary>
        public static bool AgreePrivacyClause
        {
            get { return Preferences.Get("AgreePrivacyClauseKey", false); }
            set { Preferences.Set("AgreePrivacyClauseKey", value); }
        }

        /// <summary>
        /// 是否开启指纹登录
        /// </summary>
        public static bool IsOpenFingerprintLogin
        {
            get { return Preferences.Get("IsOpenFingerprintLoginKey", false); }
            set { Preferences.Set("IsOpenFingerprintLoginKey", value); }
        }

        /// <summary>
        /// 当前使用语言
        /// </summary>
        public static string UserLanguage
        {
            get { return Preferences.Get("UserLanguageKey", null); }
            set { Preferences.Set("UserLanguageKey", value); }
        }


        /// <summary>
        /// Defaults to false and is not among the values Clear restores.
        /// </summary>
        public static bool ProHasBeenPurchased
        {
            get { return Preferences.Get("ProHasBeenPurchasedKey", false); }
            set { Preferences.Set("ProHasBeenPurchasedKey", value); }
        }

        /// <summary>
        /// 清除配置信息
        /// </summary>
        public static void Clear()
        {
            // The values to keep are read before Preferences.Clear erases every key in the default
            // store, including the keys of UserInfoPreferences.
            var registrationID = RegistrationID;
            var userLanguage = UserLanguage;
            var agreePrivacyClause = AgreePrivacyClause;
            // Reading through the property turns a missing or unrecognized value into Production,
            // so after Clear the environment key always holds a valid member name.
            var currentEnvironmentKey = CurrentEnvironment;
            // An absent ApiBaseUrl is read as an empty string and is written back as one after the
            // wipe.
            var apiBaseUrl = Preferences.Get("ApiBaseUrl", "");
            Preferences.Clear();
            Preferences.Set("ApiBaseUrl", apiBaseUrl);
            RegistrationID = registrationID;
            AgreePrivacyClause = agreePrivacyClause;
            CurrentEnvironment = currentEnvironmentKey;
            UserLanguage = userLanguage;
        }
    }
}
