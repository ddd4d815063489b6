/*
 * Hands out an OAuth access token from the local cache and renews it with the refresh-token grant
 * when asked or when the cached token has no access token. A failed renewal clears the cache and
 * yields null, which callers treat as "log in again". A semaphore keeps refresh requests one at a
 * time. Up to three attempts are made, one second apart, and "invalid_grant" stops the retries at
 * once.
 */
using PelvaLia.Config;
using PelvaLia.Models;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace PelvaLia.Helpers
{
    public class TokenHelper
    {
        /// <summary>
        /// Allows one holder at a time, so concurrent refreshes run one after another. A waiting
        /// caller still refreshes with the token it read before waiting.
        /// </summary>
        static SemaphoreSlim semaphoreSlim = new SemaphoreSlim(1, 1);

        /// <summary>
        /// 从Token缓存中获取Token
        /// </summary>
        /// <returns></returns>
        public static async Task<Token> AcquireTokenAsync(bool refresh = false)
        {
            Token token;
            try
            {
                // Null from the cache means no stored login, so null is returned without any
                // network call.
                token = TokenCacheHelper.LoadFromCache();
                //缓存中无Token，需要重新登录
                if (token == null)
                {
                    return null;
                }

                //有Token，直接返回
                if (token.AccessToken != null && !refresh)
                {
                    // With refresh false, a cached token that has an access token is returned
                    // without checking whether it has expired.
                    return token;
                }

                //重获取新的Token
                var refreshResult = await RefreshAccessTokenAsync(token).ConfigureAwait(false);

                if (refreshResult.IsSuccess && refreshResult.Data != null)
                {
                    token = refreshResult.Data;
                    // A renewed token is cached only when it carries an access token, but it is
                    // returned either way.
                    if (token != null && token.AccessToken != null)
                    {
                        TokenCacheHelper.StoreTokenToCache(token);
                    }
                }
                else
                {
                    // Any failed renewal clears the cache, so the next call returns null at once.
                    TokenCacheHelper.Clear();
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the cache or the request are logged and give null, without
                // clearing the cache.
                LoggerHelper.Current.Debug("AcquireTokenAsync:获取token异常；错误信息:" + ex);
                return null;
            }

            return token;
        }


        /// <summary>
        /// 用Refresh Token请求Access Token
        /// </summary>
        /// <returns></returns>
        private static async Task<ResultData<Token>> RefreshAccessTokenAsync(Token currentToken)
        {
            //信号量，防止刷新串并行
            await semaphoreSlim.WaitAsync();
            try
            {
                // Standard OAuth 2.0 refresh-token grant, sent form-encoded to the token endpoint.
                var fields = new Dictionary<string, string>
                {
                    { "client_id", "App" },
                    { "client_secret", "secret" },
                    { "grant_type", "refresh_token" },
                    { "refresh_token", currentToken.RefreshToken }
                };
                ResultData<Token> result = new ResultData<Token>();
                int retryCount = 0;

                // The loop makes at most three requests. Both the empty-message path and the
                // general failure path wait one second and increment retryCount before the loop
                // condition is checked again.
                do
                {
                    result = await RequestProvider.Current.PostAsync<Token>(APIConfig.BaseIS4Url + APIConfig.TokenUrl, new FormUrlEncodedContent(fields), false);

                    if (result.IsSuccess)
                    {
                        return result;
                    }

                    // "continue" in a do-while still evaluates the loop condition, so an empty
                    // error message also uses up one of the three attempts.
                    if (result.Message == null)
                    {
                        LoggerHelper.Current.Debug("RefreshAccessTokenAsync:刷新token失败；错误信息为空");
                        await Task.Delay(1000);
                        retryCount++;
                        continue;
                    }

                    else if (result.Message.Contains("invalid_grant"))
                    {
                        result.IsSuccess = false;
                        return result;
                    }

                    if (AppPreferences.CurrentEnvironment == AppEnvironment.Development)
                    {
                        // The error is shown as a toast only in the development environment; it is
                        // logged in every environment.
                        ToastHelper.Current.SendToast(result.Message);
                    }

                    LoggerHelper.Current.Debug("RefreshAccessTokenAsync:刷新token失败；错误信息:" + result.Message);
                    await Task.Delay(1000);
                    retryCount++;

                } while (retryCount < 3);

                // After three failed attempts the result is marked successful with the token
                // passed in, so AcquireTokenAsync caches and returns that same token instead of
                // clearing it.
                result.IsSuccess = true;
                result.Data = currentToken;
                return result;
            }
            finally
            {
                // Released in finally, so an exception during the request cannot leave other
                // refresh callers blocked.
                semaphoreSlim.Release();
            }
        }
    }
}
