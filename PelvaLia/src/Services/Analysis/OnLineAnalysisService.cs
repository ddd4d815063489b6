/*
 * Forwards eBay listing analysis queries to the remote PA API and hands back the typed replies.
 * Each static method joins APIConfig.PAAPIUrl with one endpoint path from APIConfig, posts the
 * caller's parameter object through RequestProvider.Current.PostAsync, and returns the awaited
 * ResultData unchanged. No method here reads or writes class state, so the calls have no required
 * order. Replies come in three shapes: a MobileGeneralTableCountListEntity table, a list of report
 * or listing rows, or an EbayMarketingGetEntity holding listing-level or SKU-level marketing rows.
 * The closing region holds JSON text laid out like those replies: a count table with titles and
 * value columns, and a list of named rows with four period counts.
 */
using PelvaLia.Models;
using PelvaLia.Config;
using PelvaLia.Helpers;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PelvaLia.Services;
using PelvaLia.ParamModels.Analysis;

namespace PelvaLia.Services.Analysis
{
    /// <summary>
    /// Every member is static, so callers use the class name and never need an instance. No method
    /// here uses the ServiceBase type argument TimeCountEntity.
    /// </summary>
    public class OnLineAnalysisService : ServiceBase<TimeCountEntity>
    {
        /// <summary>
        /// Gets the SKU-by-site count table. The URL is plain string concatenation, so
        /// GetEbayListingSKUEbaySiteCountUrl must supply any separator needed after PAAPIUrl.
        /// Nothing is caught here, so any exception thrown by PostAsync reaches the caller. The
        /// type argument given to PostAsync sets the type the reply is read into, and it must match
        /// what the endpoint sends.
        /// </summary>
        public static async Task<ResultData<MobileGeneralTableCountListEntity>> GetEbayListingSKUEbaySiteCount(EbayListingCountParam param)
        {
            return await RequestProvider.Current.PostAsync<MobileGeneralTableCountListEntity>(APIConfig.PAAPIUrl + APIConfig.GetEbayListingSKUEbaySiteCountUrl, param);
        }

        /// <summary>
        /// Has the same shape as the SKU-by-site call and differs only in endpoint path. It returns
        /// the same MobileGeneralTableCountListEntity, so callers can handle both tables with one
        /// code path.
        /// </summary>
        public static async Task<ResultData<MobileGeneralTableCountListEntity>> GetEbayListingSKUEbayUserCount(EbayListingCountParam param)
        {
            return await RequestProvider.Current.PostAsync<MobileGeneralTableCountListEntity>(APIConfig.PAAPIUrl + APIConfig.GetEbayListingSKUEbayUserCountUrl, param);
        }

        /// <summary>
        /// Takes the same EbayListingCountParam as the two methods above. A single filter object
        /// can therefore be posted to all three count tables in turn.
        /// </summary>
        public static async Task<ResultData<MobileGeneralTableCountListEntity>> GetEbayListingEbayUserEbaySiteCount(EbayListingCountParam param)
        {
            return await RequestProvider.Current.PostAsync<MobileGeneralTableCountListEntity>(APIConfig.PAAPIUrl + APIConfig.GetEbayListingEbayUserEbaySiteCountUrl, param);
        }
        /// <summary>
        /// Unlike the table calls, this returns a flat list of MobileReportBaseEntity rows and
        /// takes its own EbayListingGTCCountParam. Callers expecting the title-plus-columns table
        /// layout must use GetEbayListingGTCTableCount instead.
        /// </summary>
        public static async Task<ResultData<List<MobileReportBaseEntity>>> GetEbayListingGTCCount(EbayListingGTCCountParam param)
        {
            return await RequestProvider.Current.PostAsync<List<MobileReportBaseEntity>>(APIConfig.PAAPIUrl + APIConfig.GetEbayListingGTCCountUrl, param);
        }

        /// <summary>
        /// Gets the GTC counts in the MobileGeneralTableCountListEntity table layout, with its own
        /// EbayListingGTCTableCountParam rather than the list-count parameter.
        /// </summary>
        public static async Task<ResultData<MobileGeneralTableCountListEntity>> GetEbayListingGTCTableCount(EbayListingGTCTableCountParam param)
        {
            return await RequestProvider.Current.PostAsync<MobileGeneralTableCountListEntity>(APIConfig.PAAPIUrl + APIConfig.GetEbayListingGTCTableCountUrl, param);
        }

        /// <summary>
        /// Shares both EbayListingGTCListParam and the List&lt;GTCEbayListingEntity&gt; result type
        /// with SearchEbayListingGTCSKU. The two methods differ only in which APIConfig path is
        /// appended, so the same parameter object can be sent to either.
        /// </summary>
        public static async Task<ResultData<List<GTCEbayListingEntity>>> SearchEbayListingGTCList(EbayListingGTCListParam param)
        {
            return await RequestProvider.Current.PostAsync<List<GTCEbayListingEntity>>(APIConfig.PAAPIUrl + APIConfig.SearchEbayListingGTCListUrl, param);
        }

        /// <summary>
        /// Has the same parameter and result types as SearchEbayListingGTCList and posts to
        /// SearchEbayListingGTCSKUUrl.
        /// </summary>
        public static async Task<ResultData<List<GTCEbayListingEntity>>> SearchEbayListingGTCSKU(EbayListingGTCListParam param)
        {
            return await RequestProvider.Current.PostAsync<List<GTCEbayListingEntity>>(APIConfig.PAAPIUrl + APIConfig.SearchEbayListingGTCSKUUrl, param);
        }

        /// <summary>
        /// The generic wrapper EbayMarketingGetEntity is closed over EbayListingMarketingEntity
        /// here. The SKU variant below takes the same EbayMarketingGetParam but reads its reply
        /// into EbaySKUMarketingEntity rows, so switching endpoints also means switching the row
        /// type.
        /// </summary>
        public static async Task<ResultData<EbayMarketingGetEntity<EbayListingMarketingEntity>>> GetEbayListingMarketingCount(EbayMarketingGetParam param)
        {
            return await RequestProvider.Current.PostAsync<EbayMarketingGetEntity<EbayListingMarketingEntity>>(APIConfig.PAAPIUrl + APIConfig.GetEbayListingMarketingCountUrl, param);
        }

        /// <summary>
        /// Posts the same EbayMarketingGetParam as GetEbayListingMarketingCount but to the SKU
        /// endpoint, and reads the reply as EbayMarketingGetEntity&lt;EbaySKUMarketingEntity&gt;.
        /// </summary>
        public static async Task<ResultData<EbayMarketingGetEntity<EbaySKUMarketingEntity>>> GetEbayListingSKUMarketingCount(EbayMarketingGetParam param)
        {
            return await RequestProvider.Current.PostAsync<EbayMarketingGetEntity<EbaySKUMarketingEntity>>(APIConfig.PAAPIUrl + APIConfig.GetEbayListingSKUMarketingCountUrl, param);
        }

        #region 模拟测试数据

        /// <summary>
        /// JSON text in the table reply layout. valueCount is 11, matching the eleven entries in
        /// title. data holds one row named "Total": value0 to value3 carry numbers, value4 to
        /// value10 carry "-", and that makes 11 columns in all, one per title. value11 through
        /// value63 are null.
        /// </summary>
        private static string getEbayListingUserbaySiteCountMockData = @"{
                          ""valueCount"": 11,
                          ""title"": [
                            ""0"",
                            ""14"",
                            ""2"",
                            ""3"",
                            ""7"",
                            ""6"",
                            ""1"",
                            ""8"",
                            ""11"",
                            ""10"",
                            ""12""
                          ],
                          ""data"": [
                            {
                              ""value0"": ""2"",
                              ""value1"": ""14"",
                              ""value2"": ""62"",
                              ""value3"": ""4"",
                              ""value4"": ""-"",
                              ""value5"": ""-"",
                              ""value6"": ""-"",
                              ""value7"": ""-"",
                              ""value8"": ""-"",
                              ""value9"": ""-"",
                              ""value10"": ""-"",
                              ""groupIndex"": 0,
                              ""groupName"": null,
                              ""name"": ""Total"",
                              ""value10"": null,
                              ""value11"": null,
                              ""value12"": null,
                              ""value13"": null,
                              ""value14"": null,
                              ""value15"": null,
                              ""value16"": null,
                              ""value17"": null,
                              ""value18"": null,
                              ""value19"": null,
                              ""value20"": null,
                              ""value21"": null,
                              ""value22"": null,
                              ""value23"": null,
                              ""value24"": null,
                              ""value25"": null,
                              ""value26"": null,
                              ""value27"": null,
                              ""value28"": null,
                              ""value29"": null,
                              ""value30"": null,
                              ""value31"": null,
                              ""value32"": null,
                              ""value33"": null,
                              ""value34"": null,
                              ""value35"": null,
                              ""value36"": null,
                              ""value37"": null,
                              ""value38"": null,
                              ""value39"": null,
                              ""value40"": null,
                              ""value41"": null,
                              ""value42"": null,
                              ""value43"": null,
                              ""value44"": null,
                              ""value45"": null,
                              ""value46"": null,
                              ""value47"": null,
                              ""value48"": null,
                              ""value49"": null,
                              ""value50"": null,
                              ""value51"": null,
                              ""value52"": null,
                              ""value53"": null,
                              ""value54"": null,
                              ""value55"": null,
                              ""value56"": null,
                              ""value57"": null,
                              ""value58"": null,
                              ""value59"": null,
                              ""value60"": null,
                              ""value61"": null,
                              ""value62"": null,
                              ""value63"": null
                            }
                          ]
                        }";

        /// <summary>
        /// Same JSON text as getEbayListingUserbaySiteCountMockData, kept under the SKU-by-site
        /// name: valueCount is 11 with eleven titles and one "Total" row.
        /// </summary>
        private static string getEbayListingSKUEbaySiteCountMockData = @"{
                          ""valueCount"": 11,
                          ""title"": [
                            ""0"",
                            ""14"",
                            ""2"",
                            ""3"",
                            ""7"",
                            ""6"",
                            ""1"",
                            ""8"",
                            ""11"",
                            ""10"",
                            ""12""
                          ],
                          ""data"": [
                            {
                              ""value0"": ""2"",
                              ""value1"": ""14"",
                              ""value2"": ""62"",
                              ""value3"": ""4"",
                              ""value4"": ""-"",
                              ""value5"": ""-"",
                              ""value6"": ""-"",
                              ""value7"": ""-"",
                              ""value8"": ""-"",
                              ""value9"": ""-"",
                              ""value10"": ""-"",
                              ""groupIndex"": 0,
                              ""groupName"": null,
                              ""name"": ""Total"",
                              ""value10"": null,
                              ""value11"": null,
                              ""value12"": null,
                              ""value13"": null,
                              ""value14"": null,
                              ""value15"": null,
                              ""value16"": null,
                              ""value17"": null,
                              ""value18"": null,
                              ""value19"": null,
                              ""value20"": null,
                              ""value21"": null,
                              ""value22"": null,
                              ""value23"": null,
                              ""value24"": null,
                              ""value25"": null,
                              ""value26"": null,
                              ""value27"": null,
                              ""value28"": null,
                              ""value29"": null,
                              ""value30"": null,
                              ""value31"": null,
                              ""value32"": null,
                              ""value33"": null,
                              ""value34"": null,
                              ""value35"": null,
                              ""value36"": null,
                              ""value37"": null,
                              ""value38"": null,
                              ""value39"": null,
                              ""value40"": null,
                              ""value41"": null,
                              ""value42"": null,
                              ""value43"": null,
                              ""value44"": null,
                              ""value45"": null,
                              ""value46"": null,
                              ""value47"": null,
                              ""value48"": null,
                              ""value49"": null,
                              ""value50"": null,
                              ""value51"": null,
                              ""value52"": null,
                              ""value53"": null,
                              ""value54"": null,
                              ""value55"": null,
                              ""value56"": null,
                              ""value57"": null,
                              ""value58"": null,
                              ""value59"": null,
                              ""value60"": null,
                              ""value61"": null,
                              ""value62"": null,
                              ""value63"": null
                            }
                          ]
                        }";
        /// <summary>
        /// Wider variant of the table text. valueCount is 16, and title has 16 entries, the last
        /// five repeating entries six through ten. In its single "Total" row, value0 to value3 hold
        /// numbers, value4 to value13 hold "-", and value14 onward are null.
        /// </summary>
        private static string getEbayListingSKUEbaySiteCountMockData2 = @"{
                          ""valueCount"": 16,
                          ""title"": [
                            ""0"",
                            ""14"",
                            ""2"",
                            ""3"",
                            ""7"",
                            ""6"",
                            ""1"",
                            ""8"",
                            ""11"",
                            ""10"",
                            ""12"",
                            ""1"",
                            ""8"",
                            ""11"",
                            ""10"",
                            ""12"",
                          ],
                          ""data"": [
                            {
                              ""value0"": ""2"",
                              ""value1"": ""14"",
                              ""value2"": ""62"",
                              ""value3"": ""4"",
                              ""value4"": ""-"",
                              ""value5"": ""-"",
                              ""value6"": ""-"",
                              ""value7"": ""-"",
                              ""value8"": ""-"",
                              ""value9"": ""-"",
                              ""value10"": ""-"",
                              ""groupIndex"": 0,
                              ""groupName"": null,
                              ""name"": ""Total"",
                              ""value10"": ""-"",
                              ""value11"": ""-"",
                              ""value12"": ""-"",
                              ""value13"": ""-"",
                              ""value14"": null,
                              ""value15"": null,
                              ""value16"": null,
                              ""value17"": null,
                              ""value18"": null,
                              ""value19"": null,
                              ""value20"": null,
                              ""value21"": null,
                              ""value22"": null,
                              ""value23"": null,
                              ""value24"": null,
                              ""value25"": null,
                              ""value26"": null,
                              ""value27"": null,
                              ""value28"": null,
                              ""value29"": null,
                              ""value30"": null,
                              ""value31"": null,
                              ""value32"": null,
                              ""value33"": null,
                              ""value34"": null,
                              ""value35"": null,
                              ""value36"": null,
                              ""value37"": null,
                              ""value38"": null,
                              ""value39"": null,
                              ""value40"": null,
                              ""value41"": null,
                              ""value42"": null,
                              ""value43"": null,
                              ""value44"": null,
                              ""value45"": null,
                              ""value46"": null,
                              ""value47"": null,
                              ""value48"": null,
                              ""value49"": null,
                              ""value50"": null,
                              ""value51"": null,
                              ""value52"": null,
                              ""value53"": null,
                              ""value54"": null,
                              ""value55"": null,
                              ""value56"": null,
                              ""value57"": null,
                              ""value58"": null,
                              ""value59"": null,
                              ""value60"": null,
                              ""value61"": null,
                              ""value62"": null,
                              ""value63"": null
                            }
                          ]
                        }";

        /// <summary>
        /// JSON list of five rows, each with a name label written in Chinese and four integer
        /// counts: TodayCount, YesterdayCount, AnteayerCount and LastWeekTodayCount. The first,
        /// second and fourth rows carry single-digit counts. The third and fifth carry four-digit
        /// figures such as 2112 and 5111.
        /// </summary>
        private static string getTimeCountMockData = @" 
                  [
                      { 
                        ""name"": ""新订单"",
                        ""TodayCount"": 1, 
                        ""YesterdayCount"": 3, 
                        ""AnteayerCount"": 5,
                        ""LastWeekTodayCount"": 3
                      },
                        { 
                        ""name"": ""新物品"",
                        ""TodayCount"": 9, 
                        ""YesterdayCount"": 8, 
                        ""AnteayerCount"": 7,
                        ""LastWeekTodayCount"": 3
                      },
                        { 
                        ""name"": ""订单额"",
                        ""TodayCount"": 2112, 
                        ""YesterdayCount"": 2315, 
                        ""AnteayerCount"": 1722,
                        ""LastWeekTodayCount"": 3223
                      },
                        { 
                        ""name"": ""付款单"",
                        ""TodayCount"": 5, 
                        ""YesterdayCount"": 2, 
                        ""AnteayerCount"": 6,
                        ""LastWeekTodayCount"": 2
                      },
                        { 
                        ""name"": ""付款额"",
                        ""TodayCount"": 5111, 
                        ""YesterdayCount"": 2212, 
                        ""AnteayerCount"": 6311,
                        ""LastWeekTodayCount"": 2131
                      }
                    ]
                    ";
        #endregion
    }
}
