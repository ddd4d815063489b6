/*
 * Holds a country's code, name, count and percentage, with the percentage kept as text; the other
 * two classes have no members.
 */
namespace PelvaLia.Models
{
    /// <summary>
    /// 国家访问量
    /// </summary>
    public class CountryCountEntity
    {
        public string CountryCode { get; set; }

        public string Country { get; set; }

        public int Count { get; set; }

        public string Percentage { get; set; }
    }

    public class DataEntity
    {
    }

    public class VisitTopTenTableCountTransferLineColumnEntity
    {
    }
}
