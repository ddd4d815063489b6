/*
 * Request shapes for in-app purchase records: one pairs a bundle ID with a full
 * MobileInAppPurchaseRecordEntity, one carries the bundle, product, transaction and token strings,
 * and the rest look records up, page through them or delete them by key.
 */
using System;
using PelvaLia.Models.System;

namespace PelvaLia.ParamModels
{
    [Serializable]
    public class ModelVerifyAndAddPurchaseParam
    {
        /// <summary>
        /// Spelled bundleID in lower case, unlike BundleID in ModelVerifyPurchaseParam; code
        /// reading either must use the exact spelling.
        /// </summary>
        public string bundleID { get; set; } = string.Empty;
        public MobileInAppPurchaseRecordEntity MobileInAppPurchaseRecordEntity { get; set; }
    }

    [Serializable]
    public class ModelVerifyPurchaseParam
    {
        public string BundleID { get; set; } = string.Empty;
        public string ProductID { get; set; } = string.Empty;
        public string TransactionID { get; set; } = string.Empty;
        public string PurchaseToken { get; set; } = string.Empty;
    }

    [Serializable]
    public class MobileInAppPurchaseRecordParam
    {
    }

    [Serializable]
    public class MobileInAppPurchaseRecordGetTheLastParam
    {
        public Guid UserKey { get; set; }
    }

    [Serializable]
    public class MobileInAppPurchaseRecordGetParam
    {
        public Guid MobileInAppPurchaseRecordKey { get; set; }
    }

    [Serializable]
    public class MobileInAppPurchaseRecordSearchParam
    {
        public string SortName { get; set; }
        public string SortDirection { get; set; }
        /// <summary>
        /// Pager has no initializer and stays null unless the caller sends one.
        /// </summary>
        public PagerEntity Pager { get; set; }

    }

    [Serializable]
    public class MobileInAppPurchaseRecordUpdateParam
    {
    }

    [Serializable]
    public class MobileInAppPurchaseRecordDeleteParam
    {
        public Guid MobileInAppPurchaseRecordKey { get; set; }
    }
}
