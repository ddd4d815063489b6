/*
 * PA folder and eBay folder records, mapped for both SQLite and Json.NET. The PA folder adds a
 * Selected flag and two colours, which are read from application resources on each get. These
 * three properties are excluded from both SQLite and JSON.
 */
using Newtonsoft.Json;
using System;
using Xamarin.Forms;

namespace PelvaLia.Models
{
    /// <summary>
    /// PA文件夹（Guid.Empty为收件箱）
    /// </summary>
    [Serializable]
    public class EbayMsgPAFolderCustomEntity
    {
        /// <summary>
        /// Defaults to Guid.Empty, so a second row inserted with the default key collides on this
        /// primary key.
        /// </summary>
        [SQLite.PrimaryKey]
        public Guid EbayMsgPAFolderKey { get; set; } = Guid.Empty;

        public Guid AdminUserKey { get; set; } = Guid.Empty;

        public string FolderName { get; set; }

        public int DisplayOrder { get; set; }

        public int Total { get; set; }

        [SQLite.Ignore]
        [JsonIgnore]
        public bool Selected { get; set; } = false;

        [SQLite.Ignore]
        [JsonIgnore]
        public Color CardViewBackgroundColor
        {
            get
            {
                // Both colours are looked up in Application.Current.Resources on every read. The
                // class raises no change events, so bound views do not refresh when Selected
                // changes.
                return (Selected) ? (Color)Application.Current.Resources["GlobalFilterSelectedBackgroundColor"]
                    : (Color)Application.Current.Resources["GlobalFilterUnSelectedBackgroundColor"];
            }
        }

        [SQLite.Ignore]
        [JsonIgnore]
        public Color EbayFolderNameTextColor
        {
            get
            {
                return (Selected) ? (Color)Application.Current.Resources["GlobalFilterSelectedTextColor"]
                    : (Color)Application.Current.Resources["GlobalFilterUnSelectedTextColor"];
            }
        }
    }

    /// <summary>
    /// eBay文件夹
    /// </summary>
    [Serializable]
    public class EbayMsgFolderCustomEntity
    {
        [SQLite.PrimaryKey]
        public Guid EbayMsgFolderKey { get; set; } = Guid.Empty;

        public Guid EbayUserKey { get; set; } = Guid.Empty;

        public long EbayFolderID { get; set; }

        public string EbayFolderName { get; set; }
    }
}
