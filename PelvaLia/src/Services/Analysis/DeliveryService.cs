/*
 * Wraps three sales-package count queries, each posting the same parameter object to a different
 * configured endpoint under the base API address and returning the server's list of sales-package
 * entities inside a ResultData.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PelvaLia.Config;
using PelvaLia.Helpers;
using PelvaLia.Models;
using PelvaLia.ParamModels.Analysis;

namespace PelvaLia.Services.Analysis
{
    public class DeliveryService:ServiceBase<MobileNearlyThreeDaysTableCountEntity>
    {
        /// <summary>
        /// The three methods differ only in the URL suffix, so callers choose the grouping by
        /// choosing the method; the parameter object passes through unchanged.
        /// </summary>
        public static async Task<ResultData<List<MobileAnalysisSalesPackageEntity>>> GetSalesPackageEbayUserCarrierCount(SalesPackageCountParam param)
        {
            return await RequestProvider.Current.PostAsync<List<MobileAnalysisSalesPackageEntity>>(APIConfig.PAAPIUrl + APIConfig.GetSalesPackageEbayUserCarrierCountUrl,param);
        }

        public static async Task<ResultData<List<MobileAnalysisSalesPackageEntity>>> GetSalesPackageEbayUserShippingCount(SalesPackageCountParam param)
        {
            return await RequestProvider.Current.PostAsync<List<MobileAnalysisSalesPackageEntity>>(APIConfig.PAAPIUrl + APIConfig.GetSalesPackageEbayUserShippingCountUrl, param);
        }

        public static async Task<ResultData<List<MobileAnalysisSalesPackageEntity>>> GetSalesPackageCarrierShippingCount(SalesPackageCountParam param)
        {
            return await RequestProvider.Current.PostAsync<List<MobileAnalysisSalesPackageEntity>>(APIConfig.PAAPIUrl + APIConfig.GetSalesPackageCarrierShippingCountUrl, param);
        }
    }
}
