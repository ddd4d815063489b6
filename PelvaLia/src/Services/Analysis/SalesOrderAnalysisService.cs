/*
 * Forwards eBay sales order analysis queries to the same PA API. Each static method appends one
 * APIConfig endpoint path to APIConfig.PAAPIUrl, posts its parameter through
 * RequestProvider.Current.PostAsync, and returns the awaited ResultData as received. The methods
 * share no state, so the order of calls does not matter. Replies come back as aging counts,
 * dashboard growth rows, pie-count lists, near-three-day table lists, or
 * MobileGeneralTableCountListEntity cross tables.
 */
using PelvaLia.Config;
using PelvaLia.Helpers;
using PelvaLia.Models;
using PelvaLia.Models.Analysis;
using PelvaLia.ParamModels.Analysis;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PelvaLia.Services.Analysis
{
    public class SalesOrderAnalysisService : ServiceBase<EbaySitePieCountEntity>
    {
        /// <summary>
        /// Any exception from PostAsync reaches the caller unhandled. The type argument must match
        /// the endpoint's reply for it to deserialize.
        /// </summary>
        public static async Task<ResultData<List<MobileEbayUserAgingCountEntity>>> GetEbayUserAgingCount(EbaySalesOrderEbayUserAgingCountParam param)
        {
            return await RequestProvider.Current.PostAsync<List<MobileEbayUserAgingCountEntity>>(APIConfig.PAAPIUrl + APIConfig.GetEbayUserAgingCountUrl, param);
        }

        /// <summary>
        /// Takes DashboadCCodeParam rather than one of the sales-order count parameters.
        /// </summary>
        public static async Task<ResultData<List<MobileNearlyThreeDaysGrowthRateTableCountEntity>>> GetEbaySalesOrderDashboardCount(DashboadCCodeParam param)
        {
            return await RequestProvider.Current.PostAsync<List<MobileNearlyThreeDaysGrowthRateTableCountEntity>>(APIConfig.PAAPIUrl + APIConfig.GetEbaySalesOrderDashboardCountUrl, param);
        }

        /// <summary>
        /// Shares EbaySalesOrderCountParam with the site table call below. The same filter can feed
        /// a pie view and a table view of one site breakdown.
        /// </summary>
        public static async Task<ResultData<List<EbaySitePieCountEntity>>> GetEbaySalesOrderEbaySitePieCount(EbaySalesOrderCountParam param)
        {
            return await RequestProvider.Current.PostAsync<List<EbaySitePieCountEntity>>(APIConfig.PAAPIUrl + APIConfig.GetEbaySalesOrderEbaySitePieCountUrl, param);
        }

        public static async Task<ResultData<List<MobileNearlyThreeDaysTableCountEntity>>> GetEbaySalesOrderEbaySiteCount(EbaySalesOrderCountParam param)
        {
            return await RequestProvider.Current.PostAsync<List<MobileNearlyThreeDaysTableCountEntity>>(APIConfig.PAAPIUrl + APIConfig.GetEbaySalesOrderEbaySiteCountUrl, param);
        }

        /// <summary>
        /// Mirrors the site pie call, keyed by user instead, with the same parameter type.
        /// </summary>
        public static async Task<ResultData<List<EbayUserPieCountEntity>>> GetEbaySalesOrderEbayUserPieCount(EbaySalesOrderCountParam param)
        {
            return await RequestProvider.Current.PostAsync<List<EbayUserPieCountEntity>>(APIConfig.PAAPIUrl + APIConfig.GetEbaySalesOrderEbayUserPieCountUrl, param);
        }

        public static async Task<ResultData<List<MobileNearlyThreeDaysTableCountEntity>>> GetEbaySalesOrderEbayUserCount(EbaySalesOrderCountParam param)
        {
            return await RequestProvider.Current.PostAsync<List<MobileNearlyThreeDaysTableCountEntity>>(APIConfig.PAAPIUrl + APIConfig.GetEbaySalesOrderEbayUserCountUrl, param);
        }

        public static async Task<ResultData<MobileGeneralTableCountListEntity>> GetSalesEbayUserEbaySiteCount(SalesDistributionEbayUserEbaySiteCountParam param)
        {
            return await RequestProvider.Current.PostAsync<MobileGeneralTableCountListEntity>(APIConfig.PAAPIUrl + APIConfig.GetSalesEbayUserEbaySiteCountUrl, param);
        }

        public static async Task<ResultData<MobileGeneralTableCountListEntity>> GetSalesEbaySiteSKUCount(SalesDistributionEbaySiteSKUCountParam param)
        {
            return await RequestProvider.Current.PostAsync<MobileGeneralTableCountListEntity>(APIConfig.PAAPIUrl + APIConfig.GetSalesEbaySiteSKUCountUrl, param);
        }

        public static async Task<ResultData<MobileGeneralTableCountListEntity>> GetSalesEbayUserSKUCount(SalesDistributionEbayUserSKUCountParam param)
        {
            return await RequestProvider.Current.PostAsync<MobileGeneralTableCountListEntity>(APIConfig.PAAPIUrl + APIConfig.GetSalesEbayUserSKUCountUrl, param);
        }

        /// <summary>
        /// Reuses SalesDistributionEbayUserSKUCountParam from GetSalesEbayUserSKUCount, so both
        /// user tables accept one parameter object.
        /// </summary>
        public static async Task<ResultData<MobileGeneralTableCountListEntity>> GetSalesEbayUserCountryCount(SalesDistributionEbayUserSKUCountParam param)
        {
            return await RequestProvider.Current.PostAsync<MobileGeneralTableCountListEntity>(APIConfig.PAAPIUrl + APIConfig.GetSalesEbayUserCountryCountUrl, param);
        }

        /// <summary>
        /// Reuses SalesDistributionEbaySiteSKUCountParam from GetSalesEbaySiteSKUCount.
        /// </summary>
        public static async Task<ResultData<MobileGeneralTableCountListEntity>> GetSalesEbaySiteCountryCount(SalesDistributionEbaySiteSKUCountParam param)
        {
            return await RequestProvider.Current.PostAsync<MobileGeneralTableCountListEntity>(APIConfig.PAAPIUrl + APIConfig.GetSalesEbaySiteCountryCountUrl, param);
        }

        public static async Task<ResultData<MobileGeneralTableCountListEntity>> GetSalesCarrierServiceCountryCount(SalesDistributionCarrierServiceCountryCountParam param)
        {
            return await RequestProvider.Current.PostAsync<MobileGeneralTableCountListEntity>(APIConfig.PAAPIUrl + APIConfig.GetSalesCarrierServiceCountryCountUrl, param);
        }
    }
}
