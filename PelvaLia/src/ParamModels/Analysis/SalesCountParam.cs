using System;
using System.Collections.Generic;

namespace PelvaLia.ParamModels.Analysis
{
    public class EbaySalesOrderCountParam : SalesDistributionCountParam
    {
    }

    public class SalesDistributionCarrierServiceCountryCountParam : SalesDistributionCountParam
    {
    }

    /// <summary>
    /// 销售分布请求基类（MsCCode / EbaySites由子类声明）
    /// </summary>
    public class SalesDistributionEbaySiteSKUCountParam
    {
        public List<Guid> EbayUserKeys { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public int TimeZone { get; set; }
        public int Type { get; set; }
    }

    public class EbayListingDistributionCountParam
    {
    }

    /// <summary>
    /// 包裹统计请求
    /// </summary>
    public class SalesPackageCountEntity : Models.Analysis.EbaySalesOrderEbayUserAgingCountParam
    {
        public string MsCCode { get; set; }
    }
}
