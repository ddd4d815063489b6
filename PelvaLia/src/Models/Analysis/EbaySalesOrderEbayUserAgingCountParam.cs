/*
 * Carries a query: a list of eBay user keys, a start date, an end date and an integer time zone.
 */
using System;
using System.Collections.Generic;

namespace PelvaLia.Models.Analysis
{
    public class EbaySalesOrderEbayUserAgingCountParam
    {
        public List<Guid> EbayUserKeys { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public int TimeZone { get; set; }
    }
}
