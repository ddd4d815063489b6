/*
 * Keeps in-app purchase records in a local SQLite table and syncs them with the server.
 * UploadAllPurchaseToServerAsync collects the current user's rows whose IsSaveToServer flag is
 * false and hands each to UploadPurchaseToServerAsync. That method sets the flag and rewrites the
 * local row once the server accepts the record or reports it already exists. Reading the latest
 * record tries the local table first and asks the server only when nothing is found locally.
 * Saving and uploading log their errors instead of throwing, so a row that fails stays pending for
 * a later upload pass.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Json;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Xamarin.Essentials;
using Xamarin.Forms;
using Newtonsoft.Json.Linq;
using PelvaLia.Config;
using PelvaLia.Helpers;
using PelvaLia.Models;
using PelvaLia.Models.System;
using PelvaLia.ParamModels;
using System.Linq;
using Newtonsoft.Json;
using System.Threading;

namespace PelvaLia.Services.System
{
    public class InAppPurchaseService : ServiceBase<MobileInAppPurchaseRecordEntity>
    {
        public static async Task<MobileInAppPurchaseRecordEntity> GetTheLastMobileInAppPurchaseRecordAsync()
        {
            // Sorting by ExpirationDate descending and taking one row picks the record that
            // expires last; this query applies no user filter.
            var list = await TableQueryFromSqliteAsync().OrderByDescending(o => o.ExpirationDate).Take(1).Skip(0).ToListAsync();
            if(list != null && list.Count>0)
            {
                return list.FirstOrDefault();
            }

            // The server answer is returned as is and not written to SQLite; a failed request
            // yields null.
            var resultData = await GetTheLastMobileInAppPurchaseRecordAsync(new MobileInAppPurchaseRecordGetTheLastParam() { UserKey = UserInfoPreferences.UserKey });
            if (resultData.IsSuccess)
            {
                return resultData.Data;
            }
            return null;
        }
        public static async Task<ResultData<MobileInAppPurchaseRecordEntity>> GetTheLastMobileInAppPurchaseRecordAsync(MobileInAppPurchaseRecordGetTheLastParam param)
        {
            return await RequestProvider.Current.PostAsync<MobileInAppPurchaseRecordEntity>(APIConfig.PAAPIUrl + APIConfig.GetTheLastMobileInAppPurchaseRecordUrl, param);
        }

        public static async Task<ResultData<MobileInAppPurchaseRecordEntity>> VerifyAndAddPurchaseAsync(ModelVerifyAndAddPurchaseParam param)
        {
            return await RequestProvider.Current.PostAsync<MobileInAppPurchaseRecordEntity>(APIConfig.PAAPIUrl + APIConfig.VerifyAndAddPurchaseUrl,param);
        }
        public static async Task<ResultData<bool>> VerifyPurchaseAsync(ModelVerifyPurchaseParam param)
        {
            return await RequestProvider.Current.PostAsync<bool>(APIConfig.PAAPIUrl + APIConfig.VerifyPurchaseUrl, param);
        }

        public static async Task<List<MobileInAppPurchaseRecordEntity>> GetTheDataNeedToUploadTheServerAsync()
        {
            // Rows come back oldest expiration first, which sets the order in which they are
            // uploaded.
            return await TableQueryFromSqliteAsync().Where(w=>w.IsSaveToServer ==false && w.UserKey == UserInfoPreferences.UserKey).OrderBy(o=> o.ExpirationDate).ToListAsync();
        }
        public static async Task UploadAllPurchaseToServerAsync()
        {
            // On Android the method returns before reading SQLite, so rows are never uploaded from
            // that platform.
            if (Device.RuntimePlatform == Device.Android)
            {
                return;
            }
            var mobileInAppPurchaseRecordEntityList = await GetTheDataNeedToUploadTheServerAsync();
            if (mobileInAppPurchaseRecordEntityList == null)
            {
                return;
            }
            if (mobileInAppPurchaseRecordEntityList.Count <= 0)
            {
                return;
            }
            LoggerHelper.Current.Debug($"需要同步的购买记录数量：{mobileInAppPurchaseRecordEntityList.Count}-ThreadID:{Thread.CurrentThread.ManagedThreadId.ToString()}");
            // Each upload is awaited before the next starts, so records reach the server one at a
            // time; failures inside one upload are handled there and do not stop the loop.
            foreach (var model in mobileInAppPurchaseRecordEntityList)
            {
                await UploadPurchaseToServerAsync(model);
            }
        }

        /// <summary>
        /// The loop allows at most three attempts: after three failures the counter reaches 3 and
        /// the loop exits with IsSaveToServer still false. The 200 ms delay also runs after a
        /// successful attempt. Any exception is logged and swallowed, which also leaves the row
        /// pending.
        /// </summary>
        public static async Task UploadPurchaseToServerAsync(MobileInAppPurchaseRecordEntity mobileInAppPurchaseRecordEntity)
        {
            try
            {
                int retryCountAddMobileInAppPurchaseRecord = 0;
                bool retryAddMobileInAppPurchaseRecord = false;
                
                var param = new ModelVerifyAndAddPurchaseParam();
                param.MobileInAppPurchaseRecordEntity = mobileInAppPurchaseRecordEntity;
                param.bundleID = AppInfo.PackageName;
                do
                {
                    retryAddMobileInAppPurchaseRecord = false;
                    var  resultDataAddMRecord = await VerifyAndAddPurchaseAsync(param);
                    if (resultDataAddMRecord.IsSuccess)
                    {
                        if (resultDataAddMRecord.Data != null)
                        {
                            // When the server returns an entity, that version replaces the local
                            // one before the flag is set, so the server's values are what get
                            // written back to SQLite.
                            mobileInAppPurchaseRecordEntity = resultDataAddMRecord.Data;
                        }
                      
                        LoggerHelper.Current.Info($"上传购买记录成功,TransactionID：{mobileInAppPurchaseRecordEntity.TransactionID}-ThreadID:{Thread.CurrentThread.ManagedThreadId.ToString()}");
                        mobileInAppPurchaseRecordEntity.IsSaveToServer = true;
                        await UpdateToSqliteAsync(mobileInAppPurchaseRecordEntity);
                    }
                    else
                    {
                        // PA_2000004 is matched against the lowercase form of the enum name. This
                        // response is treated like a success: the row is marked as saved so it is
                        // not sent again.
                        if (!resultDataAddMRecord.IsSuccess
                      &&  resultDataAddMRecord.MsgCode == MobileMessageCodeType.PA_2000004.ToString().ToLower())
                        {
                            LoggerHelper.Current.Info($"上传购买已经存在,TransactionID：{mobileInAppPurchaseRecordEntity.TransactionID}-ThreadID:{Thread.CurrentThread.ManagedThreadId.ToString()}");
                            mobileInAppPurchaseRecordEntity.IsSaveToServer = true;
                            await UpdateToSqliteAsync(mobileInAppPurchaseRecordEntity);
                        }
                        else
                        {
                            LoggerHelper.Current.Error($"上传购买记录失败,TransactionID：{mobileInAppPurchaseRecordEntity.TransactionID}，ErrorMessage:{resultDataAddMRecord.Message}-ThreadID:{Thread.CurrentThread.ManagedThreadId.ToString()}");
                            // Only this branch sets the retry flag, so the two outcomes above each
                            // end the loop after a single attempt.
                            retryAddMobileInAppPurchaseRecord = true;
                        }  
                    }
                    retryCountAddMobileInAppPurchaseRecord++;
                    await Task.Delay(200);
                }
                while (retryAddMobileInAppPurchaseRecord && retryCountAddMobileInAppPurchaseRecord < 3);
            }
            catch (Exception ex)
            {
                LoggerHelper.Current.Debug($"上传购买记录出现异常，mobileInAppPurchaseRecordEntity：{JsonConvert.SerializeObject(mobileInAppPurchaseRecordEntity)}-Exception:{ex.ToString()}");
            }
        }
        /// <summary>
        /// InsertToSqliteAsync returning 0 counts as a failed insert and triggers another try, up
        /// to three attempts 200 ms apart. The caller gets no signal if every attempt fails or an
        /// exception is thrown.
        /// </summary>
        public static async Task SavePurchaseToSqliteAsync(MobileInAppPurchaseRecordEntity mobileInAppPurchaseRecordEntity)
        {
            try
            {
                int retryCountInsertToSqlite = 0;
                bool retryInsertToSqlite = false;
                do
                {
                    retryInsertToSqlite = false;
                    if (await InsertToSqliteAsync(mobileInAppPurchaseRecordEntity) == 0)
                    {
                        retryInsertToSqlite = true;
                    }
                    retryCountInsertToSqlite++;
                    await Task.Delay(200);
                }
                while (retryInsertToSqlite && retryCountInsertToSqlite < 3);
            }
            catch (Exception ex)
            {
                LoggerHelper.Current.Debug($"保存购买数据sqlite出现异常，mobileInAppPurchaseRecordEntity：{JsonConvert.SerializeObject(mobileInAppPurchaseRecordEntity)}-Exception:{ex.ToString()}");
            }
        }

        /// <summary>
        /// Builds a JSON body with a single "receipt-data" property holding the token and posts it
        /// to Apple's sandbox receipt verification service instead of the configured API base
        /// address.
        /// </summary>
        public static async Task<ResultData<bool>> VerifyPurchase(string purchaseToken)
        {
            string endpoint = "https://sandbox.itunes.apple.com/verifyReceipt";
            JObject myJsonObject = new JObject( new JProperty("receipt-data",purchaseToken));
            string payload = myJsonObject.ToString();
            return await  RequestProvider.Current.PostAsync<bool>(endpoint, payload, true);
        }
    }
}
