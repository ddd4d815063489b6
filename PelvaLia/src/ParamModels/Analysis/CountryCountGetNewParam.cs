/*
 * Holds the filters for a country count request; its three lists have no initializer, so each is
 * null unless the caller sets it.
 */
using System;
using System.Collections.Generic;

namespace PelvaLia.ParamModels.Analysis
{
    public class CountryCountGetNewParam
    {
        public List<Guid> EbayUserKeys { get; set; }

        public List<int> EbaySites { get; set; }

        public List<int> EbayListTypes { get; set; }

        public string CategoryName { get; set; }
        public int DateType { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public int TimeZone { get; set; }
    }
}
