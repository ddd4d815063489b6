/*
 * Fetches visit-analysis statistics from the remote API. Each public static method posts its
 * parameter object to one endpoint and returns the server's list wrapped in ResultData. The URL is
 * APIConfig.PAAPIUrl joined with an endpoint path from APIConfig. Country, OS, device, browser and
 * device type each have a pair of methods: a TopTen method that returns chart entities and a Table
 * method that returns MobileNearlyThreeDaysTableCountEntity rows, both taking
 * CountryCountGetNewParam. The methods keep no state and never call one another; they share only
 * RequestProvider.Current and the APIConfig values, so any of them can be called alone and in any
 * order.
 */
using Newtonsoft.Json;
using PelvaLia.Config;
using PelvaLia.Helpers;
using PelvaLia.Models;
using PelvaLia.ParamModels.Analysis;
using PelvaLia.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PelvaLia.Services.Analysis
{
    /// <summary>
    /// Every method shown here is static and touches nothing from
    /// ServiceBase&lt;TimeCountEntity&gt;, so callers use VisitAnalysisService.Method(...) without
    /// creating an instance.
    /// </summary>
    public class VisitAnalysisService : ServiceBase<TimeCountEntity>
    {

        private static string getTimeCountMockData = " " +
            @"
                  [
                      {
                        ""time"": ""0"",
                        ""count"": 15
                      },
                      {
                        ""time"": ""1"",
                        ""count"": 56
                      } ,
                      {
                        ""time"": ""2"",
                        ""count"": 67
                      },
                      {
                        ""time"": ""3"",
                        ""count"": 38
                      },
                      {
                        ""time"": ""4"",
                        ""count"": 27
                      },
                        {
                        ""time"": ""5"",
                        ""count"": 78
                      },
                        {
                        ""time"": ""6"",
                        ""count"": 89
                      } ,
                        {
                        ""time"": ""7"",
                        ""count"": 123
                      },
                        {
                        ""time"": ""8"",
                        ""count"": 126
                      },
                        {
                        ""time"": ""9"",
                        ""count"": 236
                      },
                        {
                        ""time"": ""10"",
                        ""count"": 257
                      },
                        {
                        ""time"": ""11"",
                        ""count"": 289
                      },
                        {
                        ""time"": ""12"",
                        ""count"": 299
                      },
                      {
                        ""time"": ""13"",
                        ""count"": 399
                      } ,
                      {
                        ""time"": ""14"",
                        ""count"": 233
                      },
                      {
                        ""time"": ""15"",
                        ""count"": 378
                      },
                      {
                        ""time"": ""16"",
                        ""count"": 370
                      },
                        {
                        ""time"": ""17"",
                        ""count"": 478
                      },
                        {
                        ""time"": ""18"",
                        ""count"": 456
                      } ,
                        {
                        ""time"": ""19"",
                        ""count"": 432
                      },
                        {
                        ""time"": ""20"",
                        ""count"": 321
                      },
                        {
                        ""time"": ""21"",
                        ""count"": 432
                      },
                        {
                        ""time"": ""22"",
                        ""count"": 326
                      },
                        {
                        ""time"": ""23"",
                        ""count"": 279
                      },{
                        ""time"": ""24"",
                        ""count"": 110
                      },
                      {
                        ""time"": ""25"",
                        ""count"": 1
                      } ,
                      {
                        ""time"": ""26"",
                        ""count"": 223
                      },
                      {
                        ""time"": ""27"",
                        ""count"": 102
                      },
                      {
                        ""time"": ""28"",
                        ""count"": 241
                      },
                        {
                        ""time"": ""29"",
                        ""count"": 370
                      },
                        {
                        ""time"": ""30"",
                        ""count"": 345
                      } ,
                        {
                        ""time"": ""31"",
                        ""count"": 342
                      },
                        {
                        ""time"": ""32"",
                        ""count"": 302
                      },
                        {
                        ""time"": ""33"",
                        ""count"": 301
                      },
                        {
                        ""time"": ""34"",
                        ""count"": 332
                      },
                        {
                        ""time"": ""35"",
                        ""count"": 212
                      },
                        {
                        ""time"": ""36"",
                        ""count"": 301
                      },
                      {
                        ""time"": ""37"",
                        ""count"": 331
                      } ,
                      {
                        ""time"": ""38"",
                        ""count"": 312
                      },
                      {
                        ""time"": ""39"",
                        ""count"": 220
                      },
                      {
                        ""time"": ""40"",
                        ""count"": 332
                      },
                        {
                        ""time"": ""41"",
                        ""count"": 201
                      },
                        {
                        ""time"": ""42"",
                        ""count"": 256
                      } ,
                        {
                        ""time"": ""43"",
                        ""count"": 231
                      },
                        {
                        ""time"": ""44"",
                        ""count"": 332
                      },
                        {
                        ""time"": ""45"",
                        ""count"": 213
                      },
                        {
                        ""time"": ""46"",
                        ""count"": 211
                      },
                        {
                        ""time"": ""47"",
                        ""count"": 231
                      }
                       ,
                        {
                        ""time"": ""48"",
                        ""count"": 200
                      }
                ]
         ";

        private static string get10DayCountMockData = " " +
            @"
                  [
                      {
                        ""date"": ""2020-06-20"",
                        ""count"": 15
                      },
                      {
                        ""date"": ""2020-06-19"",
                        ""count"": 56
                      } ,
                      {
                        ""date"": ""2020-06-18"",
                        ""count"": 67
                      },
                      {
                        ""date"": ""2020-06-17"",
                        ""count"": 38
                      },
                      {
                        ""date"": ""2020-06-16"",
                        ""count"": 27
                      },
                        {
                        ""date"": ""2020-06-15"",
                        ""count"": 78
                      },
                        {
                        ""date"": ""2020-06-14"",
                        ""count"": 89
                      } ,
                        {
                        ""date"": ""2020-06-13"",
                        ""count"": 123
                      },
                        {
                        ""date"": ""2020-06-12"",
                        ""count"": 126
                      },
                        {
                        ""date"": ""2020-06-11"",
                        ""count"": 236
                      },
                        {
                        ""date"": ""2020-06-10"",
                        ""count"": 257
                      }
               ]
         ";
        private static string get30DayCountMockData = " " +
            @"
                  [
                      {
                        ""date"": ""2020-06-20"",
                        ""count"": 15
                      },
                      {
                        ""date"": ""2020-06-19"",
                        ""count"": 56
                      } ,
                      {
                        ""date"": ""2020-06-18"",
                        ""count"": 67
                      },
                      {
                        ""date"": ""2020-06-17"",
                        ""count"": 38
                      },
                      {
                        ""date"": ""2020-06-16"",
                        ""count"": 27
                      },
                        {
                        ""date"": ""2020-06-15"",
                        ""count"": 78
                      },
                        {
                        ""date"": ""2020-06-14"",
                        ""count"": 89
                      } ,
                        {
                        ""date"": ""2020-06-13"",
                        ""count"": 123
                      },
                        {
                        ""date"": ""2020-06-12"",
                        ""count"": 126
                      },
                        {
                        ""date"": ""2020-06-11"",
                        ""count"": 236
                      },
                        {
                        ""date"": ""2020-06-10"",
                        ""count"": 257
                      },{
                        ""date"": ""2020-06-20"",
                        ""count"": 15
                      },
                      {
                        ""date"": ""2020-06-19"",
                        ""count"": 56
                      } ,
                      {
                        ""date"": ""2020-06-18"",
                        ""count"": 67
                      },
                      {
                        ""date"": ""2020-06-17"",
                        ""count"": 38
                      },
                      {
                        ""date"": ""2020-06-16"",
                        ""count"": 27
                      },
                        {
                        ""date"": ""2020-06-15"",
                        ""count"": 78
                      },
                        {
                        ""date"": ""2020-06-14"",
                        ""count"": 89
                      } ,
                        {
                        ""date"": ""2020-06-13"",
                        ""count"": 123
                      },
                        {
                        ""date"": ""2020-06-12"",
                        ""count"": 126
                      },
                        {
                        ""date"": ""2020-06-11"",
                        ""count"": 236
                      },
                        {
                        ""date"": ""2020-06-10"",
                        ""count"": 257
                      },
                      {
                        ""date"": ""2020-06-20"",
                        ""count"": 15
                      },
                      {
                        ""date"": ""2020-06-19"",
                        ""count"": 56
                      } ,
                      {
                        ""date"": ""2020-06-18"",
                        ""count"": 67
                      },
                      {
                        ""date"": ""2020-06-17"",
                        ""count"": 38
                      },
                      {
                        ""date"": ""2020-06-16"",
                        ""count"": 27
                      },
                        {
                        ""date"": ""2020-06-15"",
                        ""count"": 78
                      },
                        {
                        ""date"": ""2020-06-14"",
                        ""count"": 89
                      } ,
                        {
                        ""date"": ""2020-06-13"",
                        ""count"": 123
                      },
                        {
                        ""date"": ""2020-06-12"",
                        ""count"": 126
                      },
                        {
                        ""date"": ""2020-06-11"",
                        ""count"": 236
                      },
                        {
                        ""date"": ""2020-06-10"",
                        ""count"": 257
                      }
               ]
         ";
        private static string getWeekCountMockData = " " +
           @"
                  [ 
                      {
                        ""weekOfMonth"": ""1"",
                        ""weekOfYear"": 56,
                        ""count"": 51
                      } ,
                      {
                        ""weekOfMonth"": ""2"",
                        ""weekOfYear"": 56,
                        ""count"": 22
                      },
                      {
                         ""weekOfMonth"": ""3"",
                        ""weekOfYear"": 56,
                        ""count"": 36
                      },
                      {
                         ""weekOfMonth"": ""4"",
                        ""weekOfYear"": 56,
                        ""count"": 51
                      },
                        {
                          ""weekOfMonth"": ""5"",
                        ""weekOfYear"": 56,
                        ""count"": 36
                      },
                        {
                           ""weekOfMonth"": ""6"",
                        ""weekOfYear"": 56,
                        ""count"": 26
                      } ,
                        {
                           ""weekOfMonth"": ""7"",
                        ""weekOfYear"": 56,
                        ""count"": 66
                      },
                        {
                           ""weekOfMonth"": ""8"",
                        ""weekOfYear"": 56,
                        ""count"": 46
                      },
                        {
                            ""weekOfMonth"": ""9"",
                        ""weekOfYear"": 56,
                        ""count"": 36
                      },
                        {
                           ""weekOfMonth"": ""10"",
                        ""weekOfYear"": 56,
                        ""count"": 26
                       } 
               ]
         ";

        private static string getMonthCountMockData = " " +
        @"
                  [ 
                      {
                        ""Month"": 1,
                        ""MonthName"": ""1"",
                        ""Year"": 2020,
                        ""count"": 51
                      } ,
                      {
                        ""Month"": 2,
                        ""MonthName"": ""2"",
                        ""Year"": 2020,
                        ""count"": 61
                      },
                      {
                         ""Month"": 3,
                        ""MonthName"": ""3"",
                        ""Year"": 2020,
                        ""count"": 71
                      },
                      {
                          ""Month"": 4,
                        ""MonthName"": ""4"",
                        ""Year"": 2020,
                        ""count"": 21
                      },
                        {
                          ""Month"": 5,
                        ""MonthName"": ""5"",
                        ""Year"": 2020,
                        ""count"": 71
                      },
                        {
                           ""Month"": 6,
                         ""MonthName"": ""6"",
                        ""Year"": 2020,
                        ""count"": 51
                      } 
               ]
         ";

        /// <summary>
        /// Posts the DashboadParam to the time-count endpoint and returns the server's
        /// TimeCountEntity list inside ResultData. Nothing is checked or changed locally. A null
        /// param, an empty reply or a failed request is dealt with wholly inside PostAsync, and any
        /// exception it throws reaches the caller at the await.
        /// </summary>
        public static async Task<ResultData<List<TimeCountEntity>>> GetTimeCountAsync(DashboadParam param)
        {
            // The address is plain string concatenation with no separator added, so the two config
            // values must already join correctly. For example, a base ending in a slash plus a
            // path with no leading slash gives one clean URL, while no slash on either side runs
            // the two together. The same joining rule holds for every method below.
            return await RequestProvider.Current.PostAsync<List<TimeCountEntity>>(APIConfig.PAAPIUrl + APIConfig.GetTimeCountUrl, param, "", true);
        }

        /// <summary>
        /// Time-frame counts use their own TimeFrameCountParam and TimeFrameCountEntity rather than
        /// the types used for time counts. Otherwise this is the same single post and pass-through
        /// return.
        /// </summary>
        public static async Task<ResultData<List<TimeFrameCountEntity>>> GetTimeFrameCountAsync(TimeFrameCountParam param)
        {
            // Like every call in this class, it passes the same trailing arguments, an empty
            // string and true, to PostAsync. Changing how PostAsync reads those two arguments
            // changes all of these requests at once.
            return await RequestProvider.Current.PostAsync<List<TimeFrameCountEntity>>(APIConfig.PAAPIUrl + APIConfig.GetTimeFrameCountUrl, param, "", true);
        }

        /// <summary>
        /// Chart half of the country pair. It returns CountryCountEntity items for the top
        /// countries, and its Table partner below returns row entities for the same
        /// CountryCountGetNewParam.
        /// </summary>
        public static async Task<ResultData<List<CountryCountEntity>>> GetCountryCountTopTenAsync(CountryCountGetNewParam param)
        {
            return await RequestProvider.Current.PostAsync<List<CountryCountEntity>>(APIConfig.PAAPIUrl + APIConfig.GetCountryCountTopTenUrl, param, "", true);
        }

        /// <summary>
        /// Table half of the country pair. Because both halves take the same
        /// CountryCountGetNewParam, one param object can feed the chart and the table. Neither call
        /// depends on the other's result, so nothing here fixes which runs first.
        /// </summary>
        public static async Task<ResultData<List<MobileNearlyThreeDaysTableCountEntity>>> GetCountryCountTopTenTableAsync(CountryCountGetNewParam param)
        {
            // MobileNearlyThreeDaysTableCountEntity is the result type of all five Table methods.
            // A change to that entity, or to what any one Table endpoint returns, must suit all
            // five.
            return await RequestProvider.Current.PostAsync<List<MobileNearlyThreeDaysTableCountEntity>>(APIConfig.PAAPIUrl + APIConfig.GetCountryCountTopTenTableUrl, param, "", true);
        }

        /// <summary>
        /// Chart data for the top operating systems. TechnologyCountEntity is shared by the OS,
        /// device, browser and device-type chart methods, so those four endpoints must return the
        /// same shape.
        /// </summary>
        public static async Task<ResultData<List<TechnologyCountEntity>>> GetTechnologyCountTopTenOSAsync(CountryCountGetNewParam param)
        {
            return await RequestProvider.Current.PostAsync<List<TechnologyCountEntity>>(APIConfig.PAAPIUrl + APIConfig.GetTechnologyCountTopTenOSUrl, param, "", true);
        }

        /// <summary>
        /// Table rows for the operating-system breakdown. It uses the same param type as its chart
        /// partner and the same row entity as the other Table methods.
        /// </summary>
        public static async Task<ResultData<List<MobileNearlyThreeDaysTableCountEntity>>> GetTechnologyCountTopTenOSTableAsync(CountryCountGetNewParam param)
        {
            return await RequestProvider.Current.PostAsync<List<MobileNearlyThreeDaysTableCountEntity>>(APIConfig.PAAPIUrl + APIConfig.GetTechnologyCountTopTenOSTableUrl, param, "", true);
        }

        /// <summary>
        /// Chart data for the top devices, deserialized into TechnologyCountEntity like the other
        /// technology charts.
        /// </summary>
        public static async Task<ResultData<List<TechnologyCountEntity>>> GetTechnologyCountTopTenDeviceAsync(CountryCountGetNewParam param)
        {
            return await RequestProvider.Current.PostAsync<List<TechnologyCountEntity>>(APIConfig.PAAPIUrl + APIConfig.GetTechnologyCountTopTenDeviceUrl, param, "", true);
        }

        /// <summary>
        /// Table rows for the device breakdown. Only the endpoint path from APIConfig separates it
        /// from the other Table methods.
        /// </summary>
        public static async Task<ResultData<List<MobileNearlyThreeDaysTableCountEntity>>> GetTechnologyCountTopTenDeviceTableAsync(CountryCountGetNewParam param)
        {
            return await RequestProvider.Current.PostAsync<List<MobileNearlyThreeDaysTableCountEntity>>(APIConfig.PAAPIUrl + APIConfig.GetTechnologyCountTopTenDeviceTableUrl, param, "", true);
        }

        /// <summary>
        /// Chart data for the top browsers. Its endpoint comes from
        /// APIConfig.GetTechnologyCountTopTenBrowserUrlUrl, whose name differs in pattern from the
        /// other constants, so look for that exact name when tracing or renaming the config value.
        /// </summary>
        public static async Task<ResultData<List<TechnologyCountEntity>>> GetTechnologyCountTopTenBrowserAsync(CountryCountGetNewParam param)
        {
            return await RequestProvider.Current.PostAsync<List<TechnologyCountEntity>>(APIConfig.PAAPIUrl + APIConfig.GetTechnologyCountTopTenBrowserUrlUrl, param, "", true);
        }

        /// <summary>
        /// Table rows for the browser breakdown, posted with the same param type as the browser
        /// chart.
        /// </summary>
        public static async Task<ResultData<List<MobileNearlyThreeDaysTableCountEntity>>> GetTechnologyCountTopTenBrowserTableAsync(CountryCountGetNewParam param)
        {
            return await RequestProvider.Current.PostAsync<List<MobileNearlyThreeDaysTableCountEntity>>(APIConfig.PAAPIUrl + APIConfig.GetTechnologyCountTopTenBrowserTableUrl, param, "", true);
        }

        /// <summary>
        /// Chart data for the top device types, again as TechnologyCountEntity items.
        /// </summary>
        public static async Task<ResultData<List<TechnologyCountEntity>>> GetTechnologyCountTopTenDeviceTypeAsync(CountryCountGetNewParam param)
        {
            return await RequestProvider.Current.PostAsync<List<TechnologyCountEntity>>(APIConfig.PAAPIUrl + APIConfig.GetTechnologyCountTopTenDeviceTypeUrl, param, "", true);
        }

        /// <summary>
        /// Table rows for the device-type breakdown. Like every method here, it returns the awaited
        /// ResultData as it is, so any status or error the server reports must be read by the
        /// caller.
        /// </summary>
        public static async Task<ResultData<List<MobileNearlyThreeDaysTableCountEntity>>> GetTechnologyCountTopTenDeviceTypeTableAsync(CountryCountGetNewParam param)
        {
            return await RequestProvider.Current.PostAsync<List<MobileNearlyThreeDaysTableCountEntity>>(APIConfig.PAAPIUrl + APIConfig.GetTechnologyCountTopTenDeviceTypeTableUrl, param, "", true);
        }


    }
}
