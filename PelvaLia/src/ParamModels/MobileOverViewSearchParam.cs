/*
 * Overview query criteria: the user keys, an MsCCode string that defaults to empty, and an integer
 * TimeZone.
 */
using PelvaLia.Helpers;
using System;
using System.Collections.Generic;

namespace PelvaLia.ParamModels
{
    public class MobileOverViewSearchParam
    {
        public List<Guid> EbayUserKeys { get; set; }
        public string MsCCode { get; set; } = string.Empty;
        public int TimeZone { get; set; }
    }
}
