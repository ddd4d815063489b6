/*
 * Stores the signed-in user's account details as typed static properties over the default
 * Xamarin.Essentials Preferences store, the same store that AppPreferences.Clear wipes. Guid
 * values are saved as strings and read back as Guid.Empty when absent. The eBay key list is kept
 * as JSON, and UpdateUser copies a UserInfo's fields in one pass.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using PelvaLia.Models.User;
using Xamarin.Essentials;

namespace PelvaLia.Helpers
{
    /// <summary>
    /// 用户账户信息
    /// </summary>
    public static class UserInfoPreferences
    {
        public static string UserID
        {
            get { return Preferences.Get("UserIDKey", null); }
            set { Preferences.Set("UserIDKey", value); }
        }

        public static Guid UserKey
        {
            get
            {
                var userKey = Preferences.Get("UserKeyKey", null);
                if (userKey == null)
                    return Guid.Empty;

                // A stored string that is not a valid Guid makes the constructor throw
                // FormatException.
                return new Guid(userKey);
            }
            set { Preferences.Set("UserKeyKey", value.ToString()); }
        }
        /// <summary>
        /// 账户名
        /// </summary>
        public static string UserName
        {
            get { return Preferences.Get("UserNameKey", null); }
            set { Preferences.Set("UserNameKey", value); }
        }

        public static Guid AdminUserKey
        {
            get
            {
                // Unlike the other keys, this one has no Key suffix: nameof yields the property
                // name itself.
                var adminUserKey = Preferences.Get(nameof(AdminUserKey), null);
                if (adminUserKey == null)
                    return Guid.Empty;

                return new Guid(adminUserKey);
            }
            set { Preferences.Set(nameof(AdminUserKey), value.ToString()); }
        }

        public static string MsCCode
        {
            get { return Preferences.Get("MsCCodeKey", null); }
            set { Preferences.Set("MsCCodeKey", value); }
        }

        public static int TimeZone
        {
            // Defaults to 8 hours; StatisticsDateTimeHelper adds this many hours to UTC to get the
            // user's local time.
            get { return Preferences.Get("TimeZoneKey", 8); }
            set { Preferences.Set("TimeZoneKey", value); }
        }

        public static bool Free
        {
            // Defaults to true when never stored.
            get { return Preferences.Get("FreeKey", true); }
            set { Preferences.Set("FreeKey", value); }
        }

        public static string TimeFormat
        {
            get { return Preferences.Get("TimeFormatKey", null); }
            set { Preferences.Set("TimeFormatKey", value); }
        }

        /// <summary>
        /// ebay账号
        /// </summary>
        public static List<Guid> EbayUserKeyList
        {
            get
            {
                // A missing key gives a new empty list. Each read deserializes a fresh list, so
                // edits to it are kept only after the list is assigned back.
                var ebayuserkeylist = Preferences.Get("EbayUserKeyListKey", null);

                if (ebayuserkeylist != null)
                {
                    var list = JsonConvert.DeserializeObject<List<Guid>>(ebayuserkeylist);
                    return list;
                }
                return new List<Guid>();
            }
            set
            {
                Preferences.Set("EbayUserKeyListKey", JsonConvert.SerializeObject(value));
            }
        }

        public static bool IsLogin
        {
            get { return Preferences.Get("IsLoginKey", false); }
            set { Preferences.Set("IsLoginKey", value); }
        }

        /// <summary>
        /// 切换账户后更新本地保存的账户信息
        /// </summary>
        /// <param name="user"></param>
        public static void UpdateUser(UserInfo user)
        {
            // Overwrites every field listed here from user, which must not be null; IsLogin and
            // Free are left as they were.
            UserID = user.UserID;
            AdminUserKey = user.AdminUserKey;
            UserKey = user.UserKey;
            TimeZone = user.TimeZone;
            MsCCode = user.MsCCode;
            EbayUserKeyList = user.EbayUserKeyList;
            UserName = user.UserName;
            TimeFormat = user.TimeFormat;
        }


    }
}
