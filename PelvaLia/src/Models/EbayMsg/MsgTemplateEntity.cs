/*
 * Stores a message template as a SQLite row with one ID text per language. MsgTemplateID picks the
 * text that matches AppPreferences.UserLanguage each time it is read, so changing the language
 * changes the result with no reload.
 */
using PelvaLia.Helpers;
using SQLite;
using System;

namespace PelvaLia.Models.EbayMsg
{
    /// <summary>
    /// eBay Case 消息模板
    /// </summary>
    [Serializable]
    public class MsgTemplateEntity
    {
        /// <summary>
        /// Computed on each read, so it is kept out of both the table and JSON. Only the four
        /// language columns are stored.
        /// </summary>
        [Ignore]
        [Newtonsoft.Json.JsonIgnore]
        public string MsgTemplateID 
        { 
            get
            {
                // Uses an exact, case-sensitive match: zh-cn, zh-tw and th-th each pick their own
                // text. Any other value, including ZH-CN or an empty string, falls back to the
                // English text.
                if (AppPreferences.UserLanguage == "zh-cn")
                {
                    return this.MsgTemplateIDCN;
                }
                else if (AppPreferences.UserLanguage == "zh-tw")
                {
                    return this.MsgTemplateIDTW;
                }
                else if (AppPreferences.UserLanguage == "th-th")
                {
                    return this.MsgTemplateIDTH;
                }
                else
                {
                    return this.MsgTemplateIDEN;
                }
            }
        }

        [PrimaryKey]
        public Guid MsgTemplateKey { get; set; } = Guid.Empty;

        public string MsgTemplateIDCN { get; set; } = string.Empty;

        public string MsgTemplateIDTW { get; set; } = string.Empty;

        public string MsgTemplateIDEN { get; set; } = string.Empty;

        public string MsgTemplateIDTH { get; set; } = string.Empty;

        public string Subject { get; set; } = string.Empty;

        public string Body { get; set; } = string.Empty;
    }
}
