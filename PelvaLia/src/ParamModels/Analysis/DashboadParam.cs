/*
 * Request shapes for dashboard calls: DashboadCCodeParam inherits EbayUserKeys from DashboadParam
 * and adds CCode, a time zone and a current time.
 */
using System;
using System.Collections.Generic;

namespace PelvaLia.ParamModels.Analysis
{
    public class DashboadParam
    {
        public List<Guid> EbayUserKeys { get; set; }
    }
    public class DashboadCCodeParam : DashboadParam
    {
        public string CCode { get; set; }
        public int TimeZone { get; set; }
        /// <summary>
        /// Defaults to Helpers.DateTimeHelper.DefaultDateTime when the caller sends no time.
        /// </summary>
        public DateTime NowTime { get; set; } = Helpers.DateTimeHelper.DefaultDateTime;
    }
}
