/*
 * Registers or removes a user device on the server by posting the given entity or delete
 * parameters to configured endpoints. Each call returns the server's boolean result wrapped in a
 * ResultData.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using PelvaLia.Config;
using PelvaLia.Helpers;
using PelvaLia.Models;
using PelvaLia.ParamModels;

namespace PelvaLia.Services
{
    public class UserDeviceService
    {
        public static async Task<ResultData<bool>> AddUserDevice(UserDeviceEntity userDeviceEntity)
        {
            // The device entity itself is the request body, with no separate parameter object.
            return await RequestProvider.Current.PostAsync<bool>(APIConfig.PAAPIUrl + APIConfig.AddUserDeviceUrl, userDeviceEntity);
        }

        public static async Task<ResultData<bool>> DeleteUserDevice(UserDeviceDeleteParam userDeviceDeleteParam)
        {
            return await RequestProvider.Current.PostAsync<bool>(APIConfig.PAAPIUrl + APIConfig.DeleteUserDeviceUrl, userDeviceDeleteParam);
        }
    }
}
