/*
 * Holds four report lists of one item type, each initialised empty so a fresh object never has a
 * null list. T needs a parameterless constructor.
 */
using System.Collections.Generic;

namespace PelvaLia.Models
{
    /// <summary>
    /// 营销报表：最多售出 / 最多浏览 / 未售出 / 未浏览
    /// </summary>
    public class EbayMarketingGetEntity<T> where T : new()
    {
        public List<T> MostSold { get; set; } = new List<T>();

        public List<T> MostVisited { get; set; } = new List<T>();

        public List<T> NoSold { get; set; } = new List<T>();

        public List<T> NoVisited { get; set; } = new List<T>();
    }
}
