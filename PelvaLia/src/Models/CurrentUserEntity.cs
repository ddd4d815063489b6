/*
 * Holds the signed-in user's profile and settings: identity keys, display and paging preferences,
 * role and function lists, a service end date, listing thresholds in days, and many boolean enable
 * and status flags. Property initializers give a new instance usable defaults. Every string starts
 * empty rather than null, and every collection starts empty rather than null. Properties without
 * an initializer start at false or zero. The values are plain data, and nothing in the class
 * checks that the thresholds or flags agree with one another.
 */
using System;
using System.Collections.Generic;
using PelvaLia.Helpers;

namespace PelvaLia.Models
{
    public class CurrentUserEntity
    {
        public Guid UserKey { get; set; } = Guid.Empty;
        public Guid AdminUserKey { get; set; } = Guid.Empty;
        public string UserID { get; set; } = string.Empty;
        public string UserName { get; set; } = string.Empty;
        /// <summary>
        /// The default pattern puts the two-digit day first, then the two-digit month, then the
        /// four-digit year.
        /// </summary>
        public string TimeFormat { get; set; } = "dd/MM/yyyy";
        /// <summary>
        /// A default page size of 20 records.
        /// </summary>
        public int RecordsPerpage { get; set; } = 20;
        public string ProductServices { get; set; } = string.Empty;
        public string MsCCode { get; set; } = string.Empty;
        public string Email { get; set; } = string.Empty;
        public string UserLanguage { get; set; } = string.Empty;
        public List<Guid> RoleList { get; set; } = new List<Guid>();
        /// <summary>
        /// Starts as an empty array, so callers can search it without checking for null.
        /// </summary>
        public string[] FunctionList { get; set; } = new string[0];
        public List<Guid> EbayUserKeyList { get; set; } = new List<Guid>();
        /// <summary>
        /// Starts at DateTimeHelper.DefaultDateTime, the same starting value that the purchase and
        /// device models use.
        /// </summary>
        public DateTime ServiceEndDate { get; set; } = DateTimeHelper.DefaultDateTime;
        /// <summary>
        /// The four unsold-day thresholds default to steps of one week, going down: 28, 21, 14 and
        /// 7.
        /// </summary>
        public int ListingUnsoldDays1 { get; set; } = 28;
        public int ListingUnsoldDays2 { get; set; } = 21;
        public int ListingUnsoldDays3 { get; set; } = 14;
        public int ListingUnsoldDays4 { get; set; } = 7;
        /// <summary>
        /// Uses the same 28, 21, 14, 7 defaults as the unsold thresholds.
        /// </summary>
        public int ListingNoViewerDays1 { get; set; } = 28;
        public int ListingNoViewerDays2 { get; set; } = 21;
        public int ListingNoViewerDays3 { get; set; } = 14;
        public int ListingNoViewerDays4 { get; set; } = 7;
        public string Tag { get; set; } = string.Empty;
        public bool HasAllebayUser { get; set; }
        public int EbayMsgShowlines { get; set; }
        public int TimeZone { get; set; }
        public int TimeZoneIndex { get; set; }
        /// <summary>
        /// Both dashboard chart settings default to 1, not 0.
        /// </summary>
        public int DashboardChart1 { get; set; } = 1;
        public int DashboardChart2 { get; set; } = 1;
        public int PAStatus { get; set; }
        public bool IsAdmin { get; set; }
        public bool Audit1 { get; set; }
        public bool Audit2 { get; set; }
        public bool DirectAudit1 { get; set; }
        public bool DirectAudit2 { get; set; }
        public bool Free { get; set; }
        public bool EPacketEnabled { get; set; }
        public bool EcShipEnabled { get; set; }
        public bool DHLEnabled { get; set; }
        public bool UBIEnabled { get; set; }
        public bool ThailandEnabled { get; set; }
        public bool ChunghwaEnabled { get; set; }
        public bool ChunghwaOldEnabled { get; set; }
        public bool CNPostCNEnabled { get; set; }
        public bool TNTCNEnabled { get; set; }
        public bool FedExCNEnabled { get; set; }
        public bool BPostCNEnabled { get; set; }
        public bool FedExHKEnabled { get; set; }
        public bool TNTHKEnabled { get; set; }
        public bool BPostHKEnabled { get; set; }
        public bool FedExTWEnabled { get; set; }
        public bool TNTTWEnabled { get; set; }
        public bool BPostTWEnabled { get; set; }
        public bool CNePacketEnabled { get; set; }
        public int OrderDefaultPage { get; set; }
        public bool DualCurrencyEnabled { get; set; }
        public bool DHLDirectPAStatus { get; set; }
        public bool UBIDirectPAStatus { get; set; }
        public bool EDISPAStatus { get; set; }
        public bool CNPostDirectPAStatus { get; set; }
        public bool ThailandDirectPAStatus { get; set; }
        public bool ChunghwaDirectPAStatus { get; set; }
        public bool UBICNEnabled { get; set; }
        public bool UBIHKEnabled { get; set; }
        public bool KoreaDirectPAStatus { get; set; }
        public bool KoreaPAStatus { get; set; }
        public bool WinItPAStatus { get; set; }
        public bool NewTemplate { get; set; }
        public bool DHLCNEnabled { get; set; }
        public bool DHLHKEnabled { get; set; }
    }
}
