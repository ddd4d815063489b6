/*
 * Manages sign-in state: password login against the token endpoint, loading the user profile and
 * eBay account list into preferences and SQLite, push device registration, and account
 * registration calls. The login flag lives in UserInfoPreferences and is what IsLogin reports to
 * the background services. Signing in has two steps. Login obtains and caches a token and the user
 * profile. LoginSuccess then clears history data, loads base data, starts device binding, sets the
 * flag and replaces the main page.
 */
using PelvaLia.Config;
using PelvaLia.Helpers;
using PelvaLia.Interfaces;
using PelvaLia.ParamModels;
using PelvaLia.Services.System;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Models = PelvaLia.Models;

namespace PelvaLia.Services
{
    public class IdentityService
    {
        /// <summary>
        /// 退出登录
        /// </summary>
        public static void Logout()
        {
            // Clearing the flag makes every IsLogin gate return early. On Android the push alias
            // is also removed through IJPushHelper, passing 0.
            UserInfoPreferences.IsLogin = false;

            //推送
            if (Device.RuntimePlatform == Device.Android)
            {
                DependencyService.Get<IJPushHelper>().DeleteAlias(0);
            }
        }

        /// <summary>
        /// 是否已经登陆
        /// </summary>
        /// <returns></returns>
        public static bool IsLogin()
        {
            // Read directly from preferences; LoginSuccess sets it and Logout clears it.
            return UserInfoPreferences.IsLogin;
        }

        /// <summary>
        /// 登录
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public static async Task<Models.ResultData<Models.Token>> Login(string userName, string password)
        {
            // Password-grant form, posted URL-encoded to the token endpoint. The device name and
            // the platform with OS version are sent with the credentials, and IP is sent empty.
            Dictionary<string, string> field = new Dictionary<string, string>
            {
                { "client_id", "App" },
                { "client_secret", "YOUR_CLIENT_SECRET" },
                { "grant_type", "password" },
                { "scope", "paapimobile offline_access openid profile" },
                { "username", userName },
                { "password", password },
                { "Devices", DeviceInfo.Name },
                { "OS", Device.RuntimePlatform + "(" + DeviceInfo.VersionString + ")" },
                { "IP", string.Empty }
            };

            //请求
            Models.ResultData<Models.Token> result = await RequestProvider.Current.PostAsync<Models.Token>(APIConfig.BaseIS4Url + APIConfig.TokenUrl, new FormUrlEncodedContent(field));

            // A failed token request is returned unchanged, before any local preferences are
            // cleared.
            if (!result.IsSuccess)
            {
                return result;
            }

            //清除缓存
            AppPreferences.Clear();

            //保存Token
            TokenCacheHelper.StoreTokenToCache(result.Data);

            //获取Base Info
            if (!await UpdateUserDetailInfo())
            {
                // If the profile fetch fails, the token just stored is removed again and a generic
                // failure is returned, so a half-finished login leaves no token behind.
                // Preferences cleared above stay cleared.
                TokenCacheHelper.Clear();
                return new Models.ResultData<Models.Token>()
                {
                    IsSuccess = false,
                    Message = "系统异常，请稍后重试!"
                };
            }

            // Success returns the token result. The login flag is not set here; only LoginSuccess
            // sets it.
            return result;
        }

        /// <summary>
        /// 更新用户详细
        /// </summary>
        /// <returns></returns>
        public static async Task<bool> UpdateUserDetailInfo()
        {
            // Posts to the user-detail endpoint and, on success, copies the listed profile fields
            // into UserInfoPreferences. On failure nothing is stored and false is returned.
            Models.ResultData<Models.CurrentUserEntity> result = await RequestProvider.Current.PostAsync<Models.CurrentUserEntity>(APIConfig.PAAPIUrl + APIConfig.GetUserDetailInfoUrl, true);

            if (result.IsSuccess)
            {
                UserInfoPreferences.UpdateUser(new Models.User.UserInfo()
                {
                    UserID = result.Data.UserID,
                    AdminUserKey = result.Data.AdminUserKey,
                    UserKey = result.Data.UserKey,
                    TimeZone = result.Data.TimeZone,
                    MsCCode = result.Data.MsCCode,
                    EbayUserKeyList = result.Data.EbayUserKeyList,
                    UserName = result.Data.UserName,
                    Free = result.Data.Free,
                    UserLanguage = result.Data.UserLanguage,
                    TimeFormat = result.Data.TimeFormat
                });
                return true;
            }

            return false;
        }

        /// <summary>
        /// 登录成功操作
        /// </summary>
        /// <returns></returns>
        public static async Task LoginSuccess(string userName)
        {
            await SqliteHelper.Current.ClearHistoryDataAsync();
            // LoadBaseData returns quietly on failure, so login still completes with no eBay
            // accounts loaded.
            await LoadBaseData();

            //绑定RegistrationID
            BindRegistrationID();

            //推送别名
            if (Device.RuntimePlatform == Device.Android)
            {
                // BindRegistrationID above is not awaited, so its 5-second wait and retries run
                // while login continues. On Android the user name becomes the push alias.
                DependencyService.Get<IJPushHelper>().SetAlias(0, userName);
            }

            //标记
            AppPreferences.AgreePrivacyClause = true;
            // The flag is set only after data loading, so any IsLogin-gated service called during
            // loading still returns early.
            UserInfoPreferences.IsLogin = true;

            //首页
            Application.Current.MainPage = new Controls.CustomNavigationPage(new Views.MainPage());

        }

        /// <summary>
        /// 加载基础数据
        /// </summary>
        public static async Task LoadBaseData()
        {
            // Fetches short names for the account keys stored in UserInfoPreferences. A failed
            // call, null data or an empty list returns here, leaving purchase state and selections
            // unchanged.
            Models.ResultData<Models.ShortNameListEntity> resultData = await EbayUserService.GetEbayUserShortNameListAsync(new EbayUserShortNameGetParam()
            {
                EbayUserKeys = UserInfoPreferences.EbayUserKeyList
            });

            if (!resultData.IsSuccess)
            {
                return;
            }

            if (resultData.Data == null)
            {
                return;
            }

            if (resultData.Data.ShortNameEntities.Count <= 0)
            {
                return;
            }

            // Sorted by ShortName descending, so B, A, C become C, B, A. The selected-account list
            // is assigned before the All entry (empty Guid) is inserted at index 0, giving All, C,
            // B, A. That All entry becomes the current selected account and the whole list is
            // saved to SQLite.
            List<Models.ShortNameEntity> shortNameEntityList = resultData.Data.ShortNameEntities.OrderByDescending(o => o.ShortName).ToList();

            //最新内购记录保存到本地
            Models.ResultData<Models.System.MobileInAppPurchaseRecordEntity> purchaseResult = await InAppPurchaseService.GetTheLastMobileInAppPurchaseRecordAsync(new MobileInAppPurchaseRecordGetTheLastParam()
            {
                UserKey = UserInfoPreferences.UserKey
            });

            // Pro purchase state comes from the server. A returned record is saved to SQLite and
            // marks Pro as purchased; otherwise, including a failed request, the flag is set to
            // false.
            if (purchaseResult.IsSuccess && purchaseResult.Data != null)
            {
                AppPreferences.ProHasBeenPurchased = true;
                await ServiceBase<Models.System.MobileInAppPurchaseRecordEntity>.InsertToSqliteAsync(purchaseResult.Data);
            }
            else
            {
                AppPreferences.ProHasBeenPurchased = false;
            }


            //默认选中
            AppPreferences.CurrentSelectedEbayUserList = shortNameEntityList;

            //Add All 到顶部
            shortNameEntityList.Insert(0, new Models.ShortNameEntity() { EbayUserKey = Guid.Empty, ShortName = "All" });

            //默认选中
            AppPreferences.CurrentSelectedEbayUser = shortNameEntityList[0];

            //保存刊登账号数据库
            await ServiceBase<Models.ShortNameEntity>.BatchUpdateToSqliteAsync(shortNameEntityList);

            //默认选中全部站点
            AppPreferences.CurrentSelectedEbaySiteList = ConstanceHelper.GetEbaySiteEntitys().ToList();
            // All eBay sites and all listing types are selected by default from the constant
            // lists.
            AppPreferences.CurrentSelectedListingTypeList = ConstanceHelper.GetListingType().ToList();
        }

        /// <summary>
        /// Registers the stored push registration ID for the current user and platform. The
        /// 5-second delay runs first; with no stored ID, nothing is sent.
        /// </summary>
        public static async Task BindRegistrationID()
        {
            //必须等待5秒
            await Task.Delay(1000 * 5);

            string registrationID = AppPreferences.RegistrationID;

            if (string.IsNullOrEmpty(registrationID))
            {
                return;
            }

            Models.UserDeviceEntity userDeviceEntity = new Models.UserDeviceEntity()
            {
                AdminUserKey = UserInfoPreferences.AdminUserKey,
                UserKey = UserInfoPreferences.UserKey,
                RegistrationID = registrationID,
                DeviceType = GetDeviceType()
            };
            // At most three attempts: each failure increments retryCount and waits 1 s, and the
            // loop stops once an attempt succeeds or the count reaches 3. For example, fail, fail,
            // succeed sends three requests.
            int retryCount = 0;
            //大于3次中断重新尝试
            bool retry;
            do
            {
                retry = false;
                Models.ResultData<bool> result = await UserDeviceService.AddUserDevice(userDeviceEntity);

                if (!result.IsSuccess)
                {
                    ///不成功就重新处理
                    retry = true;
                    retryCount++;
                    await Task.Delay(1000);
                }

            } while (retry && retryCount < 3);

        }

        /// <summary>
        /// Performs the same steps as BindRegistrationID: waits 5 s, then makes up to three
        /// AddUserDevice attempts with the current user's keys and registration ID.
        /// </summary>
        public static async Task ClearSqlite()
        {
            //必须等待5秒
            await Task.Delay(1000 * 5);

            string registrationID = AppPreferences.RegistrationID;

            if (string.IsNullOrEmpty(registrationID))
            {
                return;
            }

            Models.UserDeviceEntity userDeviceEntity = new Models.UserDeviceEntity()
            {
                AdminUserKey = UserInfoPreferences.AdminUserKey,
                UserKey = UserInfoPreferences.UserKey,
                RegistrationID = registrationID,
                DeviceType = GetDeviceType()
            };
            int retryCount = 0;
            //大于3次中断重新尝试
            bool retry;
            do
            {
                retry = false;
                Models.ResultData<bool> result = await UserDeviceService.AddUserDevice(userDeviceEntity);

                if (!result.IsSuccess)
                {
                    ///不成功就重新处理
                    retry = true;
                    retryCount++;
                    await Task.Delay(1000);
                }

            } while (retry && retryCount < 3);

        }
        /// <summary>
        /// Platform codes sent as DeviceType: Android 1, iOS 2, UWP 3, any other platform 0.
        /// </summary>
        public static int GetDeviceType()
        {
            switch (Device.RuntimePlatform)
            {
                case "Android":
                    return 1;
                case "iOS":
                    return 2;
                case "UWP":
                    return 3;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Registration, activation and re-send email each post their parameter object to the
        /// matching endpoint and return the server's boolean result as is.
        /// </summary>
        public static async Task<Models.ResultData<bool>> RegisterUser(Models.User.UserRegisterEntity userRegisterEntity)
        {
            return await RequestProvider.Current.PostAsync<bool>(APIConfig.PAAPIUrl + APIConfig.RegisterUserUrl, userRegisterEntity, "", true);
        }

        public static async Task<Models.ResultData<bool>> ActivateUser(Models.User.UserActivateParam userActivateParam)
        {
            return await RequestProvider.Current.PostAsync<bool>(APIConfig.PAAPIUrl + APIConfig.ActivateUserUrl, userActivateParam, "", true);
        }

        public static async Task<Models.ResultData<bool>> ReSendEmail(Models.User.UserReSendEmailParam userReSendEmailParam)
        {
            return await RequestProvider.Current.PostAsync<bool>(APIConfig.PAAPIUrl + APIConfig.UserReSendEmailUrl, userReSendEmailParam, "", true);
        }

        /// <summary>
        /// Removes the device registration on the server, but only when both a registration ID and
        /// a non-empty user key are stored.
        /// </summary>
        private static async void UnBindRegistrationID()
        {
            //推送发送解除绑定
            string registrationID = AppPreferences.RegistrationID;

            if (string.IsNullOrEmpty(registrationID))
            {
                return;
            }

            //userKey
            Guid userKey = UserInfoPreferences.UserKey;
            if (userKey == Guid.Empty)
            {
                return;
            }

            await UserDeviceService.DeleteUserDevice(new UserDeviceDeleteParam() { RegistrationID = registrationID });
        }
    }
}
