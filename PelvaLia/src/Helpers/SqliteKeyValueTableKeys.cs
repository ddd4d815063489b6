/*
 * Three string keys whose values match their constant names; CountryCountTopTenKey and
 * CountryCountTopTenTableKey differ only by "Table", so they name separate entries.
 */
namespace PelvaLia.Helpers
{
    public class SqliteKeyValueTableKeys
    {
        /// <summary>
        /// DashboardTimeCountKEY
        /// </summary>
        public const string DashboardTimeCountKey = "DashboardTimeCountKey";

        /// <summary>
        /// CountryCountTopTenKEY
        /// </summary>
        public const string CountryCountTopTenKey = "CountryCountTopTenKey";

        /// <summary>
        /// CountryCountTopTenTableKEY
        /// </summary>
        public const string CountryCountTopTenTableKey = "CountryCountTopTenTableKey";
    }
}
