/*
 * Wraps the listing and order statistics requests for the analysis screens. Most methods follow
 * one path: join the API base address APIConfig.PAAPIUrl with an endpoint path from APIConfig,
 * pass that URL and the caller's parameter object to RequestProvider.Current.PostAsync, await it,
 * and return the ResultData unchanged. The listing-count methods come in pairs for each grouping
 * (site, user, listing type): one returns pie-chart entries and the other returns table rows of
 * the shared MobileNearlyThreeDaysTableCountEntity type. GetEbayOrderDashboardCount alone skips
 * the network and deserializes an embedded JSON string. No method depends on another's result.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PelvaLia.ParamModels.Analysis;
using PelvaLia.Helpers;
using PelvaLia.Config;
using PelvaLia.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PelvaLia.Services.Analysis
{
    /// <summary>
    /// Every member shown is static, so none of them can touch instance state inherited from
    /// ServiceBase&lt;TimeCountEntity&gt;. Callers invoke the methods through the class name and
    /// never need an instance.
    /// </summary>
    public class ListingAnalysisService : ServiceBase<TimeCountEntity>
    {
        #region 数据源

        #region 近期统计Listing

        static string getEbayListingDashboardCountCountMockData = "{\r\n    \"newList\": \r\n\t[\r\n\t{\r\n            \"bigGroupIndex\": 0,\r\n            \"bigGroupName\": \"QTY\",\r\n            \"smallGroupIndex\": 0,\r\n            \"smallGroupName\": null,\r\n            \"name\": \"\",\r\n            \"todayCount\": \"0\",\r\n            \"yesterdayCount\": \"3\",\r\n            \"beforeYesterdayCount\": \"3\",\r\n            \"sameDayLastWeekCount\": \"0\"\r\n        },\r\n        {\r\n            \"bigGroupIndex\": 1,\r\n            \"bigGroupName\": \"SKU\",\r\n            \"smallGroupIndex\": 0,\r\n            \"smallGroupName\": null,\r\n            \"name\": \"\",\r\n            \"todayCount\": \"0\",\r\n            \"yesterdayCount\": \"32\",\r\n            \"beforeYesterdayCount\": \"152\",\r\n            \"sameDayLastWeekCount\": \"0\"\r\n        },\r\n        {\r\n            \"bigGroupIndex\": 2,\r\n            \"bigGroupName\": \"Amount\",\r\n            \"smallGroupIndex\": 0,\r\n            \"smallGroupName\": null,\r\n            \"name\": \"\",\r\n            \"todayCount\": \"0.00\",\r\n            \"yesterdayCount\": \"47.94\",\r\n            \"beforeYesterdayCount\": \"95.84\",\r\n            \"sameDayLastWeekCount\": \"0\"\r\n        }\r\n        ,\r\n        {\r\n            \"bigGroupIndex\": 3,\r\n            \"bigGroupName\": \"Fee\",\r\n            \"smallGroupIndex\": 0,\r\n            \"smallGroupName\": null,\r\n            \"name\": \"合计\",\r\n            \"todayCount\": \"0.00\",\r\n            \"yesterdayCount\": \"47.94\",\r\n            \"beforeYesterdayCount\": \"95.84\",\r\n            \"sameDayLastWeekCount\": \"0\"\r\n        }\r\n        ,\r\n        {\r\n            \"bigGroupIndex\": 3,\r\n            \"bigGroupName\": \"Fee\",\r\n            \"smallGroupIndex\": 0,\r\n            \"smallGroupName\": null,\r\n            \"name\": \"FeeInsertion\",\r\n            \"todayCount\": \"0.00\",\r\n            \"yesterdayCount\": \"47.94\",\r\n            \"beforeYesterdayCount\": \"95.84\",\r\n            \"sameDayLastWeekCount\": \"0\"\r\n        }\r\n\t],\r\n    \"endList\": [\r\n       {\r\n            \"bigGroupIndex\": 0,\r\n            \"bigGroupName\": \"QTY\",\r\n            \"smallGroupIndex\": 0,\r\n            \"smallGroupName\": null,\r\n            \"name\": \"\",\r\n            \"todayCount\": \"0\",\r\n            \"yesterdayCount\": \"3\",\r\n            \"beforeYesterdayCount\": \"3\",\r\n            \"sameDayLastWeekCount\": \"0\"\r\n        },\r\n        {\r\n            \"bigGroupIndex\": 1,\r\n            \"bigGroupName\": \"SKU\",\r\n            \"smallGroupIndex\": 0,\r\n            \"smallGroupName\": null,\r\n            \"name\": \"\",\r\n            \"todayCount\": \"0\",\r\n            \"yesterdayCount\": \"32\",\r\n            \"beforeYesterdayCount\": \"152\",\r\n            \"sameDayLastWeekCount\": \"0\"\r\n        },\r\n        {\r\n            \"bigGroupIndex\": 2,\r\n            \"bigGroupName\": \"Amount\",\r\n            \"smallGroupIndex\": 0,\r\n            \"smallGroupName\": null,\r\n            \"name\": \"\",\r\n            \"todayCount\": \"0.00\",\r\n            \"yesterdayCount\": \"47.94\",\r\n            \"beforeYesterdayCount\": \"95.84\",\r\n            \"sameDayLastWeekCount\": \"0\"\r\n        }\r\n        ,\r\n        {\r\n            \"bigGroupIndex\": 3,\r\n            \"bigGroupName\": \"Fee\",\r\n            \"smallGroupIndex\": 0,\r\n            \"smallGroupName\": null,\r\n            \"name\": \"合计\",\r\n            \"todayCount\": \"0.00\",\r\n            \"yesterdayCount\": \"47.94\",\r\n            \"beforeYesterdayCount\": \"95.84\",\r\n            \"sameDayLastWeekCount\": \"0\"\r\n        }\r\n        ,\r\n        {\r\n            \"bigGroupIndex\": 3,\r\n            \"bigGroupName\": \"Fee\",\r\n            \"smallGroupIndex\": 0,\r\n            \"smallGroupName\": null,\r\n            \"name\": \"FeeInsertion\",\r\n            \"todayCount\": \"0.00\",\r\n            \"yesterdayCount\": \"47.94\",\r\n            \"beforeYesterdayCount\": \"95.84\",\r\n            \"sameDayLastWeekCount\": \"0\"\r\n        }\r\n    ]\r\n}";
        static string getEbayListingEbaySiteCountMockData = "[\r\n   {\r\n            \"bigGroupIndex\": 0,\r\n            \"bigGroupName\": \"QTY\",\r\n            \"smallGroupIndex\": 0,\r\n            \"smallGroupName\": null,\r\n            \"name\": \"\",\r\n            \"todayCount\": \"0\",\r\n            \"yesterdayCount\": \"3\",\r\n            \"beforeYesterdayCount\": \"3\",\r\n            \"sameDayLastWeekCount\": \"0\"\r\n        },\r\n        {\r\n            \"bigGroupIndex\": 1,\r\n            \"bigGroupName\": \"SKU\",\r\n            \"smallGroupIndex\": 0,\r\n            \"smallGroupName\": null,\r\n            \"name\": \"\",\r\n            \"todayCount\": \"0\",\r\n            \"yesterdayCount\": \"32\",\r\n            \"beforeYesterdayCount\": \"152\",\r\n            \"sameDayLastWeekCount\": \"0\"\r\n        },\r\n        {\r\n            \"bigGroupIndex\": 2,\r\n            \"bigGroupName\": \"Amount\",\r\n            \"smallGroupIndex\": 0,\r\n            \"smallGroupName\": null,\r\n            \"name\": \"\",\r\n            \"todayCount\": \"0.00\",\r\n            \"yesterdayCount\": \"47.94\",\r\n            \"beforeYesterdayCount\": \"95.84\",\r\n            \"sameDayLastWeekCount\": \"0\"\r\n        }\r\n        ,\r\n        {\r\n            \"bigGroupIndex\": 3,\r\n            \"bigGroupName\": \"Fee\",\r\n            \"smallGroupIndex\": 0,\r\n            \"smallGroupName\": null,\r\n            \"name\": \"合计\",\r\n            \"todayCount\": \"0.00\",\r\n            \"yesterdayCount\": \"47.94\",\r\n            \"beforeYesterdayCount\": \"95.84\",\r\n            \"sameDayLastWeekCount\": \"0\"\r\n        }\r\n        ,\r\n        {\r\n            \"bigGroupIndex\": 3,\r\n            \"bigGroupName\": \"Fee\",\r\n            \"smallGroupIndex\": 0,\r\n            \"smallGroupName\": null,\r\n            \"name\": \"FeeInsertion\",\r\n            \"todayCount\": \"0.00\",\r\n            \"yesterdayCount\": \"47.94\",\r\n            \"beforeYesterdayCount\": \"95.84\",\r\n            \"sameDayLastWeekCount\": \"0\"\r\n        }\r\n\t],\r\n    \"endList\": [\r\n        {\r\n            \"bigGroupIndex\": 0,\r\n            \"bigGroupName\": \"QTY\",\r\n            \"smallGroupIndex\": 0,\r\n            \"smallGroupName\": null,\r\n            \"name\": \"\",\r\n            \"todayCount\": \"0\",\r\n            \"yesterdayCount\": \"3\",\r\n            \"beforeYesterdayCount\": \"3\",\r\n            \"sameDayLastWeekCount\": \"0\"\r\n        },\r\n        {\r\n            \"bigGroupIndex\": 1,\r\n            \"bigGroupName\": \"SKU\",\r\n            \"smallGroupIndex\": 0,\r\n            \"smallGroupName\": null,\r\n            \"name\": \"\",\r\n            \"todayCount\": \"0\",\r\n            \"yesterdayCount\": \"32\",\r\n            \"beforeYesterdayCount\": \"152\",\r\n            \"sameDayLastWeekCount\": \"0\"\r\n        },\r\n        {\r\n            \"bigGroupIndex\": 2,\r\n            \"bigGroupName\": \"Amount\",\r\n            \"smallGroupIndex\": 0,\r\n            \"smallGroupName\": null,\r\n            \"name\": \"\",\r\n            \"todayCount\": \"0.00\",\r\n            \"yesterdayCount\": \"47.94\",\r\n            \"beforeYesterdayCount\": \"95.84\",\r\n            \"sameDayLastWeekCount\": \"0\"\r\n        }\r\n]";
        static string getEbayListingSKUEbaySiteCountMockData = "{\r\n                          \"valueCount\": 11,\r\n                          \"title\": [\r\n                            \"0\",\r\n                            \"14\",\r\n                            \"2\",\r\n                            \"3\",\r\n                            \"7\",\r\n                            \"6\",\r\n                            \"1\",\r\n                            \"8\",\r\n                            \"11\",\r\n                            \"10\",\r\n                            \"12\"\r\n                          ],\r\n                          \"data\": [\r\n                            {\r\n                              \"value0\": \"2\",\r\n                              \"value1\": \"14\",\r\n                              \"value2\": \"62\",\r\n                              \"value3\": \"4\",\r\n                              \"value4\": \"-\",\r\n                              \"value5\": \"-\",\r\n                              \"value6\": \"-\",\r\n                              \"value7\": \"-\",\r\n                              \"value8\": \"-\",\r\n                              \"value9\": \"-\",\r\n                              \"value10\": \"-\",\r\n                              \"groupIndex\": 0,\r\n                              \"groupName\": null,\r\n                              \"name\": \"Total\",\r\n                              \"value10\": null,\r\n                              \"value11\": null,\r\n                              \"value12\": null,\r\n                              \"value13\": null,\r\n                              \"value14\": null,\r\n                              \"value15\": null,\r\n                              \"value16\": null,\r\n                              \"value17\": null,\r\n                              \"value18\": null,\r\n                              \"value19\": null,\r\n                              \"value20\": null,\r\n                              \"value21\": null,\r\n                              \"value22\": null,\r\n                              \"value23\": null,\r\n                              \"value24\": null,\r\n                              \"value25\": null,\r\n                              \"value26\": null,\r\n                              \"value27\": null,\r\n                              \"value28\": null,\r\n                              \"value29\": null,\r\n                              \"value30\": null,\r\n                              \"value31\": null,\r\n                              \"value32\": null,\r\n                              \"value33\": null,\r\n                              \"value34\": null,\r\n                              \"value35\": null,\r\n                              \"value36\": null,\r\n                              \"value37\": null,\r\n                              \"value38\": null,\r\n                              \"value39\": null,\r\n                              \"value40\": null,\r\n                              \"value41\": null,\r\n                              \"value42\": null,\r\n                              \"value43\": null,\r\n                              \"value44\": null,\r\n                              \"value45\": null,\r\n                              \"value46\": null,\r\n                              \"value47\": null,\r\n                              \"value48\": null,\r\n                              \"value49\": null,\r\n                              \"value50\": null,\r\n                              \"value51\": null,\r\n                              \"value52\": null,\r\n                              \"value53\": null,\r\n                              \"value54\": null,\r\n                              \"value55\": null,\r\n                              \"value56\": null,\r\n                              \"value57\": null,\r\n                              \"value58\": null,\r\n                              \"value59\": null,\r\n                              \"value60\": null,\r\n                              \"value61\": null,\r\n                              \"value62\": null,\r\n                              \"value63\": null\r\n                            }\r\n                          ]\r\n                        }";
        #endregion

        #region 近期统计Order


        //Dashboard数据
        static string getTimeCountMockData = " \r\n                  [\r\n                      { \r\n                        \"name\": \"新订单\",\r\n                        \"TodayCount\": 1, \r\n                        \"YesterdayCount\": 3, \r\n                        \"AnteayerCount\": 5,\r\n                        \"LastWeekTodayCount\": 3\r\n                      },\r\n                        { \r\n                        \"name\": \"新物品\",\r\n                        \"TodayCount\": 9, \r\n                        \"YesterdayCount\": 8, \r\n                        \"AnteayerCount\": 7,\r\n                        \"LastWeekTodayCount\": 3\r\n                      },\r\n                        { \r\n                        \"name\": \"订单额\",\r\n                        \"TodayCount\": 2112, \r\n                        \"YesterdayCount\": 2315, \r\n                        \"AnteayerCount\": 1722,\r\n                        \"LastWeekTodayCount\": 3223\r\n                      },\r\n                        { \r\n                        \"name\": \"付款单\",\r\n                        \"TodayCount\": 5, \r\n                        \"YesterdayCount\": 2, \r\n                        \"AnteayerCount\": 6,\r\n                        \"LastWeekTodayCount\": 2\r\n                      },\r\n                        { \r\n                        \"name\": \"付款额\",\r\n                        \"TodayCount\": 5111, \r\n                        \"YesterdayCount\": 2212, \r\n                        \"AnteayerCount\": 6311,\r\n                        \"LastWeekTodayCount\": 2131\r\n                      }\r\n                    ]\r\n                    ";
        #endregion

        #endregion

        /// <summary>
        /// Fetches per-site pie-chart entries for the listing filter in param. It takes the same
        /// EbayListingCountParam as GetEbayListingEbaySiteCount, so one filter object can request
        /// both the chart data and the matching table rows.
        /// </summary>
        public static async Task<ResultData<List<EbayListingPieCountEntity>>> GetEbayListingEbaySitePieCount(EbayListingCountParam param)
        {
            // The URL is plain string concatenation with no separator inserted, so the address
            // sent is exactly PAAPIUrl immediately followed by the endpoint path. Because the call
            // is awaited, any exception thrown by the request surfaces to the caller of this
            // method and is not caught here.
            var data = await RequestProvider.Current.PostAsync<List<EbayListingPieCountEntity>>(APIConfig.PAAPIUrl + APIConfig.GetEbayListingEbaySitePieCountUrl, param);
            // The ResultData is handed back as received, so IsSuccess and Data are whatever the
            // request layer produced. Nothing here checks for a null Data or substitutes an empty
            // list, so callers must handle both.
            return data;

        }
        /// <summary>
        /// Returns site-grouped table rows for the same filter as the pie method above. The row
        /// type is the same one used by the user and listing-type tables, so code that reads one of
        /// these three lists can read the others without changes.
        /// </summary>
        public static async Task<ResultData<List<MobileNearlyThreeDaysTableCountEntity>>> GetEbayListingEbaySiteCount(EbayListingCountParam param)
        {
            // The generic argument given to PostAsync fixes the type the response is read into.
            // Changing it here without changing the return type would stop the method from
            // compiling, and changing both would break callers that expect
            // MobileNearlyThreeDaysTableCountEntity rows.
            var data = await RequestProvider.Current.PostAsync<List<MobileNearlyThreeDaysTableCountEntity>>(APIConfig.PAAPIUrl + APIConfig.GetEbayListingEbaySiteCountUrl, param);

            // No post-processing: the row order and contents are whatever the response contained.
            return data;

        }

        /// <summary>
        /// Fetches the pie-chart breakdown grouped by user for the filter in param. Its entity type
        /// is distinct from the site and listing-type pie entities, so each chart reads its own
        /// shape.
        /// </summary>
        public static async Task<ResultData<List<EbayListingEbayUserPieCountEntity>>> GetEbayListingEbayUserPieCount(EbayListingCountParam param)
        {
            // Same join-and-post pattern as the site pie request, differing only in the endpoint
            // constant and the element type read from the response.
            var data = await RequestProvider.Current.PostAsync<List<EbayListingEbayUserPieCountEntity>>(APIConfig.PAAPIUrl + APIConfig.GetEbayListingEbayUserPieCountUrl, param);
            // Returned unchanged; a failed request is reported only through whatever the request
            // layer put in the ResultData.
            return data;

        }
        /// <summary>
        /// User-grouped table rows, the table half of the pair begun by
        /// GetEbayListingEbayUserPieCount. Passing the same param to both keeps the chart and the
        /// table describing the same selection.
        /// </summary>
        public static async Task<ResultData<List<MobileNearlyThreeDaysTableCountEntity>>> GetEbayListingEbayUserCount(EbayListingCountParam param)
        {
            // Only the endpoint differs from the site table request; the row type is shared, so a
            // change to MobileNearlyThreeDaysTableCountEntity affects all three table methods at
            // once.
            var data = await RequestProvider.Current.PostAsync<List<MobileNearlyThreeDaysTableCountEntity>>(APIConfig.PAAPIUrl + APIConfig.GetEbayListingEbayUserCountUrl, param);

            // Result passed through untouched, as in every network method in this class.
            return data;

        }

        /// <summary>
        /// Pie-chart entries grouped by listing type. This completes the third pair of chart and
        /// table requests that share one EbayListingCountParam.
        /// </summary>
        public static async Task<ResultData<List<EbayListingEbayListTypePieCountEntity>>> GetEbayListingEbayListTypePieCount(EbayListingCountParam param)
        {
            // The endpoint constant is the only thing selecting the listing-type grouping, so
            // pointing it at another path would silently return a different grouping under the
            // same entity type.
            var data = await RequestProvider.Current.PostAsync<List<EbayListingEbayListTypePieCountEntity>>(APIConfig.PAAPIUrl + APIConfig.GetEbayListingEbayListTypePieCountUrl, param);
            // No check on IsSuccess before returning; callers decide what to show on failure.
            return data;

        }
        /// <summary>
        /// Table rows grouped by listing type, read into the shared row type used by the site and
        /// user tables.
        /// </summary>
        public static async Task<ResultData<List<MobileNearlyThreeDaysTableCountEntity>>> GetEbayListingEbayListTypeCount(EbayListingCountParam param)
        {
            // Built the same way as the other table requests: base address plus endpoint constant,
            // param passed through as given.
            var data = await RequestProvider.Current.PostAsync<List<MobileNearlyThreeDaysTableCountEntity>>(APIConfig.PAAPIUrl + APIConfig.GetEbayListingEbayListTypeCountUrl, param);

            // Returned unchanged to the caller.
            return data;

        }


        /// <summary>
        /// 获取Listing在线统计 概况数据
        /// </summary>
        /// <returns></returns>
        public static async Task<ResultData<MobileEbayListingDashboardCountEntityList>> GetEbayListingDashboardCount(DashboadCCodeParam param)
        {
            // Unlike the listing-count methods, this takes a DashboadCCodeParam, and its result is
            // a single MobileEbayListingDashboardCountEntityList object rather than a List<>, so
            // the caller receives the whole overview payload in one value.
            var data = await RequestProvider.Current.PostAsync<MobileEbayListingDashboardCountEntityList>(APIConfig.PAAPIUrl + APIConfig.GetEbayListingDashboardCountCountUrl, param);

            // The awaited ResultData goes back as is; a null Data is not replaced with an empty
            // object.
            return data;
        }
        //不用调用api
        public static async Task<ResultData<List<EbayOrderDashboardCountEntity>>> GetEbayOrderDashboardCount()
        {
            // Produces the order dashboard without any request: the embedded JSON string
            // getTimeCountMockData is deserialized with Newtonsoft into five entries, each with a
            // name and counts for today, yesterday, the day before, and the same day last week.
            // IsSuccess is set to true unconditionally. If the string ever stopped parsing, the
            // exception from JsonConvert would be thrown out of this method, not reported through
            // IsSuccess. Editing the string changes the numbers every caller sees, for example an
            // entry with TodayCount 2112 and YesterdayCount 2315.
            return new ResultData<List<EbayOrderDashboardCountEntity>>() { IsSuccess = true, Data = Newtonsoft.Json.JsonConvert.DeserializeObject<List<EbayOrderDashboardCountEntity>>(getTimeCountMockData) };
        }
        /// <summary>
        /// Site breakdown for the dashboard. It takes DashboadParam, not the DashboadCCodeParam
        /// used by GetEbayListingDashboardCount, so the two dashboard requests cannot share one
        /// parameter object without a conversion.
        /// </summary>
        public static async Task<ResultData<List<EbayListingDashboardEbaySiteCountEntity>>> GetEbayListingDashboardEbaySiteCount(DashboadParam param)
        {
            // Same join-and-post pattern as the other network methods, reading the response as a
            // list of EbayListingDashboardEbaySiteCountEntity.
            var data = await RequestProvider.Current.PostAsync<List<EbayListingDashboardEbaySiteCountEntity>>(APIConfig.PAAPIUrl + APIConfig.GetEbayListingDashboardEbaySiteCountUrl, param);

            // The ResultData is returned as received, matching every other network method here.
            return data;
        }
    }
}
