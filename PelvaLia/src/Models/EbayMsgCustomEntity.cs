/*
 * Holds one message row for display, with columns mapped by SQLite-net. Every [SQLite.Ignore]
 * member is either a settable holder for data not kept in this table (Body, the image and tag
 * lists, the folder name) or is computed on each get from the stored fields and AppPreferences.
 * All computed members also carry [JsonIgnore]. Body, EbayMsgImageList and EbayMsgTagList are the
 * SQLite-ignored members that still go into JSON. Nothing is cached, so each getter reflects the
 * current field values.
 */
using Newtonsoft.Json;
using PelvaLia.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace PelvaLia.Models
{
    [Serializable]
    public class EbayMsgCustomEntity
    {

        /// <summary>
        /// Primary key for SQLite-net; it starts as Guid.Empty until assigned.
        /// </summary>
        [SQLite.PrimaryKey]
        public Guid EbayMsgKey { get; set; } = Guid.Empty;

        public Guid EbayUserKey { get; set; } = Guid.Empty;

        public Guid EbayMsgPAFolderKey { get; set; } = Guid.Empty;

        public string EbayMsgSubject { get; set; } = string.Empty;

        public string EbayBuyerID { get; set; } = string.Empty;

        public string EbayItemID { get; set; } = string.Empty;

        public string EbayMsgID { get; set; } = string.Empty;

        public string EbayRecipientUserID { get; set; } = string.Empty;

        public string EbaySender { get; set; } = string.Empty;

        public DateTime EbayReceiveDate { get; set; } = DateTimeHelper.DefaultDateTime;

        public string EbayItemTitle { get; set; } = string.Empty;

        public int EbaySiteID { get; set; }

        public string EbayExternalMsgID { get; set; } = string.Empty;

        public bool EbayMsgRead { get; set; }

        public bool EbayMsgReplied { get; set; }

        public int EbayMsgType { get; set; }

        public int EbayQuestionType { get; set; }

        public bool EbayHighPriority { get; set; }

        public bool EbayFlagged { get; set; }

        /// <summary>
        /// Flag selects the colour in PAFlagColor, and any value above zero turns on
        /// IsShowFlagColor and IsShowSetting.
        /// </summary>
        public int Flag { get; set; }

        /// <summary>
        /// MsgSource drives IsShowEbayBuyerID, IsShowEbayIcon and NotReadOnly.
        /// </summary>
        public int MsgSource { get; set; }

        public string DisplaySubject { get; set; } = string.Empty;

        public DateTime CreationDate { get; set; } = DateTimeHelper.DefaultDateTime;

        public DateTime UpdateDate { get; set; } = DateTimeHelper.DefaultDateTime;

        /// <summary>
        /// NotReadOnly requires DeletionDate to still equal DateTimeHelper.DefaultDateTime.
        /// </summary>
        public DateTime DeletionDate { get; set; } = DateTimeHelper.DefaultDateTime;

        public bool IsExpired { get; set; }

        public DateTime EbayExpirationDate { get; set; } = DateTimeHelper.DefaultDateTime;

        public bool BeforeSale { get; set; }

        /// <summary>
        /// Body is not a column, so it stays empty after a load until assigned, and EbayMsgBodyHtml
        /// shows whatever it holds. It is still serialized to JSON.
        /// </summary>
        [SQLite.Ignore]
        public string Body { get; set; } = string.Empty;

        /// <summary>
        /// Tag keys are stored as Guid strings joined by '&amp;', the form EbayMsgTagKeyList
        /// parses.
        /// </summary>
        public string EbayMsgTagKeys { get; set; } = string.Empty;

        public string EbayMsgTagNames { get; set; } = string.Empty;

        /// <summary>
        /// Tag keys from EbayMsgTagKeys
        /// </summary>
        [SQLite.Ignore]
        [JsonIgnore]
        public List<Guid> EbayMsgTagKeyList
        {
            // The getter builds a new list on every read, so adding to or removing from it never
            // changes EbayMsgTagKeys.
            get
            {
                // Null or empty text gives an empty list rather than a parse attempt.
                if (string.IsNullOrEmpty(EbayMsgTagKeys))
                    return new List<Guid>();
                // IndexOf > 0 requires the '&' to come after the first character. Two Guid strings
                // joined by '&' give two Guids in stored order. Each piece goes to the Guid
                // constructor, which throws FormatException on text that is not a Guid.
                if (EbayMsgTagKeys.IndexOf("&") > 0)
                {
                    var keyArray = EbayMsgTagKeys.Split('&');
                    var result = new List<Guid>();
                    foreach (string key in keyArray)
                        result.Add(new Guid(key));
                    return result;
                }
                else
                    return new List<Guid> { new Guid(EbayMsgTagKeys) };
            }
        }

        /// <summary>
        /// Index row
        /// </summary>
        [SQLite.Ignore]
        [JsonIgnore]
        public int Index { get; set; }

        [SQLite.Ignore]
        [JsonIgnore]
        public bool EbayMsgUnRead => !EbayMsgRead;

        /// <summary>
        /// In a custom format, "/" and ":" are the current culture's separators, so the text can
        /// differ by culture.
        /// </summary>
        [SQLite.Ignore]
        [JsonIgnore]
        public string EbayReceiveDateFormat => EbayReceiveDate.ToString("yyyy/MM/dd HH:mm");

        [SQLite.Ignore]
        [JsonIgnore]
        public string ReceiveDayFormat
        {
            get
            {
                // The receive time is subtracted from DateTime.UtcNow, so EbayReceiveDate is read
                // as a UTC time.
                var timeSpan = DateTime.UtcNow - EbayReceiveDate;
                // Hours and minutes are padded to two digits but Days is not. For example, 2 days
                // 5 hours 7 minutes gives "2D 05:07", and 12 days gives "12D …".
                var minuteString = timeSpan.Minutes < 10 ? "0" + timeSpan.Minutes : timeSpan.Minutes.ToString();
                var hourString = timeSpan.Hours < 10 ? "0" + timeSpan.Hours : timeSpan.Hours.ToString();
                var date = $"{timeSpan.Days}D {hourString}:{minuteString}";
                return date;
            }
        }

        [SQLite.Ignore]
        [JsonIgnore]
        public bool IsShowEbayBuyerID
        {
            get
            {
                // MsgSource 1 hides the buyer ID, and IsShowEbayIcon is its exact inverse.
                if (MsgSource == 1)
                    return false;
                else
                    return true;
            }
        }

        [SQLite.Ignore]
        [JsonIgnore]
        public bool IsShowEbayIcon
        {
            get
            {
                if (MsgSource == 1)
                    return true;
                else
                    return false;
            }
        }


        /// <summary>
        /// Check if is read only
        /// </summary>
        [SQLite.Ignore]
        [JsonIgnore]
        public bool NotReadOnly
        {
            get
            {
                // The message is editable only when DeletionDate still holds the default and
                // MsgSource is 0. Failing either check makes it read-only.
                if (DeletionDate != DateTimeHelper.DefaultDateTime)
                    return false;
                else if (MsgSource != 0)
                    return false;
                return true;
            }
        }

        /// <summary>
        /// Img list
        /// </summary>
        [SQLite.Ignore]
        public IList<EbayMsgPictureEntity> EbayMsgImageList { get; set; } = new List<EbayMsgPictureEntity>();

        [SQLite.Ignore]
        [JsonIgnore]
        public Color PAFlagColor
        {
            get
            {
                // Codes 1 to 4 map to colours, with 3 giving Violet and 4 giving Orange. A Flag of
                // 0 or any other value falls back to White.
                switch (Flag)
                {
                    case 1:
                        return Color.Blue;
                    case 2:
                        return Color.Green;
                    case 4:
                        return Color.Orange;
                    case 3:
                        return Color.Violet;
                    default:
                        return Color.White;
                }
            }
        }

        [SQLite.Ignore]
        [JsonIgnore]
        public bool IsShowFlagColor
        {
            get
            {
                // Any positive Flag shows the marker, so a value above 4 is shown in White from
                // PAFlagColor.
                if (Flag > 0)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// EbayFolderName is neither stored nor serialized; it only holds a value assigned at
        /// runtime.
        /// </summary>
        [SQLite.Ignore]
        [JsonIgnore]
        public string EbayFolderName { get; set; }

        [SQLite.Ignore]
        [JsonIgnore]
        public bool IsShowSetting
        {
            get
            {
                // True if any marking is present: the eBay flag, a colour flag, a folder key, or
                // at least one entry in EbayMsgTagList.
                if (EbayFlagged || Flag > 0 || EbayMsgPAFolderKey != Guid.Empty || EbayMsgTagList.Count > 0)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// The value is read from AppPreferences on each get. The class raises no change
        /// notification when that preference changes.
        /// </summary>
        [SQLite.Ignore]
        [JsonIgnore]
        public bool IsShowTag => AppPreferences.UserHasTag;

        /// <summary>
        /// Like EbayMsgImageList, this is not a column but is still included in JSON.
        /// </summary>
        [SQLite.Ignore]
        public IList<EbayMsgRTTagCustomEntity> EbayMsgTagList { get; set; } = new List<EbayMsgRTTagCustomEntity>();

        [SQLite.Ignore]
        [JsonIgnore]
        public bool IsShowMoveFolder => AppPreferences.UserHasFolder;

        [SQLite.Ignore]
        [JsonIgnore]
        public HtmlWebViewSource EbayMsgBodyHtml
        {
            get
            {
                // Each read wraps the current Body in a new HtmlWebViewSource.
                return new HtmlWebViewSource { Html = Body };
            }
        }

        [SQLite.Ignore]
        [JsonIgnore]
        public bool IsShowSubjectAutoHeightRequest
        {
            get
            {
                // True only for subjects longer than 80 characters; a subject of exactly 80
                // characters gives false.
                if (EbayMsgSubject.Length > 80)
                    return true;
                return false;
            }
        }

    }

}
