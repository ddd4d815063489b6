/*
 * Holds basic user identity and settings: keys, IDs and names, time zone, time format, language
 * and eBay user keys. Free starts true; the other properties start at their type defaults, so the
 * list and strings are null.
 */
using System;
using System.Collections.Generic;

namespace PelvaLia.Models.User
{
    public class UserInfo
    {
        public bool Free { get; set; } = true;
        public string UserID { get; set; }
        public Guid AdminUserKey { get; set; }
        public Guid UserKey { get; set; }
        public string UserName { get; set; }
        public int TimeZone { get; set; }
        public string MsCCode { get; set; }
        public string TimeFormat { get; set; }
        public string UserLanguage { get; set; }
        public List<Guid> EbayUserKeyList { get; set; }
    }
}
