/*
 * Gathers the string keys that name in-app messages; most values are the constant's name without
 * its trailing "Key", and all values differ. Being const, each value is compiled into every place
 * that uses it, so a changed value takes effect there only after that code is rebuilt.
 */
namespace PelvaLia.Helpers
{
    public class MessageKeys
    {
        public const string VisitOSDataTypeChangeKey = "VisitOSDataTypeChange";

        public const string VisitTypeChangeKey = "VisitTypeChange";

        public const string VisitCountryDataTypeChangeKey = "VisitCountryDataTypeChange";

        /// <summary>
        /// Unlike its neighbours, this value is "NavigateNotification", not the name minus "Key",
        /// so a search for the name alone will not find raw uses of the value.
        /// </summary>
        public const string NotificationKey = "NavigateNotification";

        /// <summary>
        /// EbayUserChange and EbayUserAndEbaySiteChange are separate from the per-screen keys below
        /// (Dispatch, Feedback, Listing, Sales, Visit, OverView), so each of these is its own
        /// message.
        /// </summary>
        public const string EbayUserChangeKey = "EbayUserChange";

        public const string EbayUserAndEbaySiteChangeKey = "EbayUserAndEbaySiteChange";

        public const string DispatchEbayUserChangeKey = "DispatchEbayUserChange";

        public const string FeedbackEbayUserChangeKey = "FeedbackEbayUserChange";

        public const string ListingEbayUserChangeKey = "ListingEbayUserChange";

        public const string SalesEbayUserChangeKey = "SalesEbayUserChange";

        public const string VisitEbayUserChangeKey = "VisitEbayUserChange";

        public const string OverViewEbayUserChangeKey = "OverViewEbayUserChange";

        public const string NewMessageCountKey = "NewMessageCount";

        /// <summary>
        /// EbayMsgListDeleteConfirm and EbayMessageListDeleteConfirm differ only in Msg versus
        /// Message; they are different strings and never match each other.
        /// </summary>
        public const string EbayMsgListDeleteConfirmKey = "EbayMsgListDeleteConfirm";

        public const string EbayMsgListUpdateConfirmKey = "EbayMsgListUpdateConfirm";

        public const string EbayMsgDetailDeleteConfirmKey = "EbayMsgDetailDeleteConfirm";

        public const string EbayMsgEbayFlagConfirmKey = "EbayMsgEbayFlagConfirm";

        public const string EbayMsgFlagColorKey = "EbayMsgFlagColor";

        public const string EbayMsgTagKey = "EbayMsgTag";

        public const string EbayMsgMoveFolderKey = "EbayMsgMoveFolder";

        public const string EbayMessageListDeleteConfirmKey = "EbayMessageListDeleteConfirm";

        public const string EbaySelectCustomTemplateKey = "EbaySelectCustomTemplate";

        public const string EbaySelectSystemTemplateKey = "EbaySelectSystemTemplate";

        /// <summary>
        /// EbayMsgQueueConfirmDelete puts Confirm before Delete, unlike EbayMsgListDeleteConfirm,
        /// so copy each value exactly rather than by pattern.
        /// </summary>
        public const string EbayMsgQueueConfirmDeleteKey = "EbayMsgQueueConfirmDelete";

        public const string EbayMsgQueueListDeleteKey = "EbayMsgQueueListDelete";

        public const string EbayMsgResentConfirmKey = "EbayMsgResentConfirm";

        public const string AppVersionUpdateConfirmKey = "AppVersionUpdateConfirm";

        public const string LogoutKey = "Logout";

        public const string TopTenTableCountryCountDataChangeKey =
            "TopTenTableCountryCountDataChange";

        public const string TechnologyCountTopTenBrowserTableDataChangeKey =
            "TechnologyCountTopTenBrowserTableDataChange";

        public const string TechnologyCountTopTenOSTableDataChangeKey =
            "TechnologyCountTopTenOSTableDataChange";

        public const string DashboardPageChangeKey = "DashboardPageChange";

        public const string SharedTabbedPageChangedKey = "SharedTabbedPageChanged";

        public const string SettingCloseFingerprintLoginConfirmKey =
            "SettingCloseFingerprintLoginConfirm";

        public const string CurrencyChangeKey="CurrencyChange";

        public const string DownloadCompletedKey = "DownloadCompleted";

        public const string ConsentToPrivacyPolicyKey="ConsentToPrivacyPolicy";

    }
}
