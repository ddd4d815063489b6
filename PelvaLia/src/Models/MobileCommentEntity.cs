/*
 * Stores a user comment with up to two attached images, its status and any reply, keyed by
 * MobileCommentKey as the SQLite primary key. The display properties are marked both Ignore and
 * JsonIgnore, so they are neither mapped to columns nor written to JSON. Those properties turn
 * CommentType into a localized name, format both dates, decide reply visibility and map
 * CommentStatus onto three progress-step images.
 */
using System;
using System.ComponentModel.DataAnnotations;
using I18NPortable;
using Newtonsoft.Json;
using PelvaLia.Helpers;
using SQLite;

namespace PelvaLia.Models
{
    [Serializable]
    public class MobileCommentEntity
    {
        #region Constructors

        public MobileCommentEntity()
        {
        }

        #endregion

        #region Properties

        #region Main

        [PrimaryKey] public Guid MobileCommentKey { get; set; } = Guid.Empty;

        [Required] public Guid AdminUserKey { get; set; } = Guid.Empty;

        public int CommentType { get; set; }

        public string Comment { get; set; } = string.Empty;

        /// <summary>
        /// Both image buffers start as empty arrays, so a comment without pictures holds
        /// zero-length data rather than null.
        /// </summary>
        public byte[] CommentImage1 { get; set; } = new byte[] { };

        public byte[] CommentImage2 { get; set; } = new byte[] { };

        public DateTime CommentDate { get; set; } = DateTimeHelper.DefaultDateTime;

        public int CommentStatus { get; set; }

        public string Reply { get; set; } = string.Empty;

        public DateTime ReplyDate { get; set; } = DateTimeHelper.DefaultDateTime;

        public string ReplyUserName { get; set; } = string.Empty;

        public string PhoneModels { get; set; } = string.Empty;

        public bool IsDelete { get; set; } = false;

        #endregion

        [Ignore]
        [JsonIgnore]
        // 客诉类型
        public string CommentTypeName
        {
            get
            {
                // Type 0 looks up the localized text keyed by the enum member's name, and every
                // other value, negatives included, falls through to the OtherProblems text.
                if (CommentType == 0)
                    return I18N.Current[Helpers.CommentType.SuggestionsForImprovement.ToString()];

                return I18N.Current[Helpers.CommentType.OtherProblems.ToString()];
            }
        }

        [Ignore]
        [JsonIgnore]
        // 客诉时间
        public string CommentDateFormat => CommentDate.ToString("yyyy/MM/dd HH:mm");

        [Ignore]
        [JsonIgnore]
        // Reply 时间
        public string ReplyDateFormat => ReplyDate.ToString("yyyy/MM/dd HH:mm");

        [Ignore]
        [JsonIgnore]
        // 客诉的 Reply 显示
        public bool ReplyIsVisible
        {
            get
            {
                // Whitespace-only replies count as absent, so "  " hides the reply, and a null
                // Reply would throw on Trim.
                if (Reply.Trim().Length > 0)
                    return true;

                return false;
            }
        }

        [Ignore]
        [JsonIgnore]
        // 客诉的等待跟单（未送出）
        public string WaitingForFollowUpImage
        {
            get
            {
                // The three step images compare one status against the rising thresholds 0, 1 and
                // 2. Status 1 marks the first two steps finished and the third unfinished, and a
                // negative status leaves all three unfinished.
                if (CommentStatus >= 0)
                    return "ic_comment_finished.png";

                return "ic_comment_unfinished.png";
            }
        }

        [Ignore]
        [JsonIgnore]
        // 客诉的处理中
        public string ProcessingImage
        {
            get
            {
                if (CommentStatus >= 1)
                    return "ic_comment_finished.png";

                return "ic_comment_unfinished.png";
            }
        }

        [Ignore]
        [JsonIgnore]
        // 客诉的已处理
        public string ProcessedImage
        {
            get
            {
                if (CommentStatus >= 2)
                    return "ic_comment_finished.png";

                return "ic_comment_unfinished.png";
            }
        }

        #endregion
    }
}
