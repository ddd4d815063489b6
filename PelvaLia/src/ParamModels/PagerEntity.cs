/*
 * Holds a base mobile request and the pager used by paged searches, which defaults to PageSize 15
 * and CurrentPage 1.
 */
using System;

namespace PelvaLia.ParamModels
{
    public class MobileBaseParam
    {
        [System.ComponentModel.DataAnnotations.Required]
        public Guid EbayUserKey { get; set; }
        public int TimeZone { get; set; }
    }
    public class PagerEntity
    {
        public int PageSize { get; set; } = 15;
        public int CurrentPage { get; set; } = 1;
    }
}
