/*
 * Keeps one token as JSON in Preferences. Storing stamps an expiry 60 seconds early. Loading an
 * expired token clears only AccessToken and keeps its other fields for a refresh.
 */
using Newtonsoft.Json;
using PelvaLia.Models;
using System;
using Xamarin.Essentials;

namespace PelvaLia.Helpers
{
    /// <summary>
    /// Token缓存（保存在Preferences中）；过期的Token只保留RefreshToken
    /// </summary>
    public static class TokenCacheHelper
    {
        private const string TokenKey = "TokenKey";

        public static Token LoadFromCache()
        {
            var json = Preferences.Get(TokenKey, null);
            if (string.IsNullOrEmpty(json))
                return null;

            var token = JsonConvert.DeserializeObject<Token>(json);
            if (token != null && token.ExpiresOn <= DateTime.UtcNow)
                token.AccessToken = null;
            return token;
        }

        public static void StoreTokenToCache(Token token)
        {
            if (token == null)
                return;
            // 提前60秒视为过期
            token.ExpiresOn = DateTime.UtcNow.AddSeconds(token.ExpiresIn - 60);
            // Example: ExpiresIn 3600 stores ExpiresOn at now plus 3540 s, and an ExpiresIn under
            // 60 counts as expired at once. The caller's token object is changed as well.
            Preferences.Set(TokenKey, JsonConvert.SerializeObject(token));
        }

        public static void Clear()
        {
            Preferences.Remove(TokenKey);
        }
    }
}
