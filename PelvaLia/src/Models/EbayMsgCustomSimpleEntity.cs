/*
 * Holds a lighter message row that keeps the list fields: the same SQLite key, read, reply, flag
 * and source fields, and tag names as stored text. Its display helpers repeat
 * EbayMsgCustomEntity's logic for date text, the buyer-ID and icon switch on MsgSource, and the
 * Flag colour mapping. It has no body, tag key list or tag collection. Every computed member is
 * excluded from both SQLite and JSON.
 */
using Newtonsoft.Json;
using PelvaLia.Helpers;
using System;
using Xamarin.Forms;

namespace PelvaLia.Models
{
    [Serializable]
    public class EbayMsgCustomSimpleEntity
    {
        /// <summary>
        /// Primary key for SQLite-net, starting as Guid.Empty.
        /// </summary>
        [SQLite.PrimaryKey]
        public Guid EbayMsgKey { get; set; } = Guid.Empty;

        public string EbayMsgSubject { get; set; } = string.Empty;

        public string EbayBuyerID { get; set; } = string.Empty;

        public DateTime EbayReceiveDate { get; set; } = DateTimeHelper.DefaultDateTime;

        public bool EbayMsgRead { get; set; }

        public bool EbayMsgReplied { get; set; }

        public bool EbayFlagged { get; set; }

        public int Flag { get; set; }

        public int MsgSource { get; set; }

        public DateTime CreationDate { get; set; } = DateTimeHelper.DefaultDateTime;

        /// <summary>
        /// Tag names from EbayMsgTagNames
        /// </summary>
        public string EbayMsgTagNames { get; set; } = string.Empty;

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
        /// The "/" and ":" in this custom format follow the current culture's separators.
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
                // The elapsed time is taken as UtcNow minus EbayReceiveDate. For example, 0 days 3
                // hours 45 minutes gives "0D 03:45", with only hours and minutes padded.
                var timeSpan = DateTime.UtcNow - EbayReceiveDate;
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
                // MsgSource 1 shows the eBay icon instead of the buyer ID; every other value shows
                // the ID.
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

        [SQLite.Ignore]
        [JsonIgnore]
        public Color PAFlagColor
        {
            get
            {
                // The mapping is 1 Blue, 2 Green, 3 Violet and 4 Orange; any other value gives
                // White.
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
                // A positive Flag shows the colour marker, while zero or a negative value hides
                // it.
                if (Flag > 0)
                    return true;
                else
                    return false;
            }
        }



    }

}
