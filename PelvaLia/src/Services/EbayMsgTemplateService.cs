/*
 * Wraps the message-template endpoints of the remote API in static async methods. Each method
 * posts to an address built by joining APIConfig.PAAPIUrl with an endpoint path from APIConfig,
 * and returns the server reply inside ResultData. The search and single-get calls send a parameter
 * object as the request body, while the system-template call sends no body. No state is kept
 * between calls, and all transport goes through the shared RequestProvider.Current instance. Two
 * JSON strings in the MockData region hold sample payloads shaped like the search reply and the
 * system-template reply.
 */
using PelvaLia.Config;
using PelvaLia.Helpers;
using PelvaLia.Models;
using PelvaLia.Models.EbayMsg;
using PelvaLia.ParamModels.EbayMsg;
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading.Tasks;

namespace PelvaLia.Services
{
    /// <summary>
    /// Derives from ServiceBase with EbayMsgTemplateEntity as its type argument, yet every member
    /// shown here is static, so callers go through the class name rather than an instance.
    /// </summary>
    public class EbayMsgTemplateService : ServiceBase<EbayMsgTemplateEntity>
    {
        /// <summary>
        /// Runs a paged template search: the filter object is posted as the body and the reply is
        /// read as a PagedList of EbayMsgTemplateEntity inside ResultData.
        /// </summary>
        public static async Task<ResultData<PagedList<EbayMsgTemplateEntity>>> SearchEbayMsgTemplate(EbayMsgTemplateSearchParam param)
        {
            // The URL is plain string concatenation, so any slash between the base and the path
            // must already be in one of the two config values; nothing here catches errors, so
            // whatever PostAsync reports or throws reaches the caller unchanged.
            return await RequestProvider.Current.PostAsync<PagedList<EbayMsgTemplateEntity>>($"{APIConfig.PAAPIUrl}{APIConfig.SearchEbayMsgTemplateUrl}", param);

        }

        /// <summary>
        /// Fetches one user template, chosen by whatever the param object carries, by posting that
        /// object as the body and reading the reply as a single EbayMsgTemplateEntity.
        /// </summary>
        public static async Task<ResultData<EbayMsgTemplateEntity>> GetEbayMsgTemplate(EbayMsgTemplateGetParam param)
        {
            // Same URL rule as the search: base and path are concatenated with nothing inserted
            // between them.
            return await RequestProvider.Current.PostAsync<EbayMsgTemplateEntity>($"{APIConfig.PAAPIUrl}{APIConfig.GetEbayMsgTemplateUrl}", param);
        }

        /// <summary>
        /// Loads the system templates as MsgTemplateEntity, a different entity type from the user
        /// templates above.
        /// </summary>
        public static async Task<ResultData<List<MsgTemplateEntity>>> GetAllSystemMsgTemplate()
        {
            // This PostAsync overload is given only the URL, so no filter or paging data goes out
            // and the reply is read as a plain List rather than a PagedList with a record count.
            return await RequestProvider.Current.PostAsync<List<MsgTemplateEntity>>($"{APIConfig.PAAPIUrl}{APIConfig.GetAllSystemMsgTemplateUrl}");
        }

        #region MockData

        /// <summary>
        /// JSON object in camelCase shaped like a paged search reply: a listData array of eight
        /// template objects and a recordCount of 8, so the count matches the array length. Each
        /// object carries adminUserKey, ebayMsgTemplateKey, msgTemplateID, subject, ebayMsgBody,
        /// emailBody, remark and msgTemplateType. Bodies and subjects hold double-brace
        /// placeholders such as {{buyerEbayID}}, and emailBody is either empty or an HTML fragment.
        /// </summary>
        static string searchEbayMsgTemplateMockData = "{\r\n    \"listData\": [\r\n        {\r\n            \"adminUserKey\": \"6bb60029-8553-4f19-bee3-5c433aff87ee\",\r\n            \"ebayMsgTemplateKey\": \"b49d6a29-b7fe-48fa-9959-b2096da340ff\",\r\n            \"msgTemplateID\": \"20200928\",\r\n            \"subject\": \"321\",\r\n            \"ebayMsgBody\": \"Dear {{buyerEbayID}},\\n\\nWe have received your payment for the following item.\\n\\neBay item number:{{ebayItemNumber}}\\nItem title: {{ebayItemTitle}}\\n\\nWe will ship your item to following address as soon as possible.\\n\\nShipping Address:\\n\\n{{buyerAddress}}\\n \\n**Kindly please understand that it's international shipping.\\nWe strive our best to provide you the most reliable, affordable way of shipping service. \\nThe item will be posted by using international airmail services.\\n\\nIn general, 85% of items will be arrived within 15 working days (3 weeks) and 95% of items will be arrived within 28 working days (4 weeks).  \\nIn this case, if the item did not arrive to you in schedule, please contact us freely via message first, as it depends on several aspects.\\n \\nHappy days! Thanks for your purchase again.\\nIt is highly appreciated if we can get your positive feedback as earlier as possible.\\nPlease contact us even if you encounter problems, we commit to your 100% satisfaction before leaving any negative feedback! \\n\\n\\nCheers!\\n{{sellerEbayID}}\",\r\n            \"emailBody\": \"\",\r\n            \"remark\": \"\",\r\n            \"msgTemplateType\": 0\r\n        },\r\n        {\r\n            \"adminUserKey\": \"6bb60029-8553-4f19-bee3-5c433aff87ee\",\r\n            \"ebayMsgTemplateKey\": \"e6c1fb2d-b14e-45f3-8087-3e6d8efbca8a\",\r\n            \"msgTemplateID\": \"20201113 test\",\r\n            \"subject\": \"Thanks for your payment!\",\r\n            \"ebayMsgBody\": \"Buyer_ebay_ID: {{buyerEbayID}}\\nCarrier: {{carrierName}}\\nCarrier_TrackingURL:  {{carrierTrackingURL}}\\nGeneral_Carrier_TrackingURL:  {{generalCarrierTrackingURL}}\\nebay_Item#:  {{ebayItemNumber}}\\nebay_Item_Title:  {{ebayItemTitle}}\\nPost_Date:  {{postDate}}\\nPayment_Date:  {{paymentDate}}\\nPaypal_Transaction_ID:  {{Paypal_Transaction_ID}}\\nPurchase_Quantity:  {{Purchase_Quantity}}\\nRecipient_Address:  {{buyerAddress}}\\nSeller_ebay_ID:  {{sellerEbayID}}\\nSeller_Email:  {{Seller_Email}}\\nToday:  {{today}}\\nTrack_Code:  {{trackCode}}\",\r\n            \"emailBody\": \"\",\r\n            \"remark\": \"\",\r\n            \"msgTemplateType\": 0\r\n        },\r\n        {\r\n            \"adminUserKey\": \"6bb60029-8553-4f19-bee3-5c433aff87ee\",\r\n            \"ebayMsgTemplateKey\": \"c61f5bb3-40bd-4e7a-967f-848f33cd957e\",\r\n            \"msgTemplateID\": \"Tester_test01\",\r\n            \"subject\": \"{{Payment_Date}}{{Post_Date}}{{Post_Date}}\",\r\n            \"ebayMsgBody\": \"{{Post_Date}}{{Post_Date}}{{ebay_Item#}}\",\r\n            \"emailBody\": \"\",\r\n            \"remark\": \"\",\r\n            \"msgTemplateType\": 0\r\n        },\r\n        {\r\n            \"adminUserKey\": \"6bb60029-8553-4f19-bee3-5c433aff87ee\",\r\n            \"ebayMsgTemplateKey\": \"4db079d6-8e3c-444d-99de-484a08cbfe7d\",\r\n            \"msgTemplateID\": \"test\",\r\n            \"subject\": \"test{{carrierTrackingURL}}{{ebayItemNumber}}\",\r\n            \"ebayMsgBody\": \"test\",\r\n            \"emailBody\": \"<p>test</p>\",\r\n            \"remark\": \"\",\r\n            \"msgTemplateType\": 0\r\n        },\r\n        {\r\n            \"adminUserKey\": \"6bb60029-8553-4f19-bee3-5c433aff87ee\",\r\n            \"ebayMsgTemplateKey\": \"6e09f108-4d13-4679-8c58-405e36291bfd\",\r\n            \"msgTemplateID\": \"test 2020 08 20\",\r\n            \"subject\": \"Thanks for your payment!\",\r\n            \"ebayMsgBody\": \"{{postDate}}{{carrierName}}{{trackCode}}\\n\\n{{Ebay_Markship_Carrier_1}}{{Ebay_Track_Code_1}}\\n{{Ebay_Markship_Carrier_2}}{{Ebay_Track_Code_2}}\\n{{Ebay_Markship_Carrier_3}}{{Ebay_Track_Code_3}}\\n{{Ebay_Markship_Carrier_4}}{{Ebay_Track_Code_4}}\\n{{Ebay_Markship_Carrier_5}}{{Ebay_Track_Code_5}}\\n{{Ebay_Markship_Carrier_6}}{{Ebay_Track_Code_6}}\\n{{Ebay_Shipping_Date}}\",\r\n            \"emailBody\": \"\",\r\n            \"remark\": \"\",\r\n            \"msgTemplateType\": 0\r\n        },\r\n        {\r\n            \"adminUserKey\": \"6bb60029-8553-4f19-bee3-5c433aff87ee\",\r\n            \"ebayMsgTemplateKey\": \"7a93591c-3504-49ff-983b-8a7f84511e29\",\r\n            \"msgTemplateID\": \"Thanks for your payment!\",\r\n            \"subject\": \"Thanks for your payment!\",\r\n            \"ebayMsgBody\": \"Dear {{buyerEbayID}},\\n\\nWe have received your payment for the following item.\\n\\neBay item number:{{ebayItemNumber}}\\nItem title: {{ebayItemTitle}}\\n\\nWe will ship your item to following address as soon as possible.\\n\\nShipping Address:\\n\\n{{buyerAddress}}\\n \\n**Kindly please understand that it's international shipping.\\nWe strive our best to provide you the most reliable, affordable way of shipping service. \\nThe item will be posted by using international airmail services.\\n\\nIn general, 85% of items will be arrived within 15 working days (3 weeks) and 95% of items will be arrived within 28 working days (4 weeks).  \\nIn this case, if the item did not arrive to you in schedule, please contact us freely via message first, as it depends on several aspects.\\n \\nHappy days! Thanks for your purchase again.\\nIt is highly appreciated if we can get your positive feedback as earlier as possible.\\nPlease contact us even if you encounter problems, we commit to your 100% satisfaction before leaving any negative feedback! \\n\\n\\nCheers!\\n{{sellerEbayID}}\",\r\n            \"emailBody\": \"\",\r\n            \"remark\": \"\",\r\n            \"msgTemplateType\": 0\r\n        },\r\n        {\r\n            \"adminUserKey\": \"6bb60029-8553-4f19-bee3-5c433aff87ee\",\r\n            \"ebayMsgTemplateKey\": \"ea4eed0c-987a-42a2-ad4b-1ae0b4fb98ba\",\r\n            \"msgTemplateID\": \"Thanks for your payment!123\",\r\n            \"subject\": \"Thanks for your payment!\",\r\n            \"ebayMsgBody\": \"Thanks for your payment!\",\r\n            \"emailBody\": \"\",\r\n            \"remark\": \"\",\r\n            \"msgTemplateType\": 0\r\n        },\r\n        {\r\n            \"adminUserKey\": \"6bb60029-8553-4f19-bee3-5c433aff87ee\",\r\n            \"ebayMsgTemplateKey\": \"c36d9137-36c0-407d-b9ff-4d228cec7576\",\r\n            \"msgTemplateID\": \"tempalteTest\",\r\n            \"subject\": \"assassin\",\r\n            \"ebayMsgBody\": \"{{Purchase_Quantity}}{{buyerAddress}}\",\r\n            \"emailBody\": \"<div><br></div><table style=\\\"width: 100%;\\\"><tbody><tr><td style=\\\"width: 50.0000%;\\\"><br></td><td style=\\\"width: 50.0000%;\\\"><br></td></tr><tr><td style=\\\"width: 50.0000%;\\\"><br></td><td style=\\\"width: 50.0000%;\\\"><br></td></tr></tbody></table><div><br></div>\",\r\n            \"remark\": \"\",\r\n            \"msgTemplateType\": 0\r\n        }\r\n    ],\r\n    \"recordCount\": 8\r\n}";

        /// <summary>
        /// JSON array with two system-template objects, matching the plain-list shape that
        /// GetAllSystemMsgTemplate reads. Each has a msgTemplateKey, four ID fields named
        /// msgTemplateIDCN, msgTemplateIDTW, msgTemplateIDEN and msgTemplateIDTH, plus a subject
        /// and a body, and carries no record count.
        /// </summary>
        static string searchSystemTemplateMockData = "[\r\n    {\r\n        \"msgTemplateKey\": \"fe3e93d0-5dc5-49e1-9bae-c4441f55762d\",\r\n        \"msgTemplateIDCN\": \"123\",\r\n        \"msgTemplateIDTW\": \"132q\",\r\n        \"msgTemplateIDEN\": \"123q\",\r\n        \"msgTemplateIDTH\": \"321q\",\r\n        \"subject\": \"{Ebay_Track_Code_2}}{{Ebay_Track_Code_3}}\",\r\n        \"body\": \"{{Seller_ebay_ID}}\"\r\n    },\r\n    {\r\n        \"msgTemplateKey\": \"daddf42d-908c-44f3-88de-470dee9a8f79\",\r\n        \"msgTemplateIDCN\": \"3\",\r\n        \"msgTemplateIDTW\": \"2\",\r\n        \"msgTemplateIDEN\": \"1\",\r\n        \"msgTemplateIDTH\": \"2\",\r\n        \"subject\": \"2\",\r\n        \"body\": \"1\"\r\n    } \r\n]";

        #endregion
    }
}
