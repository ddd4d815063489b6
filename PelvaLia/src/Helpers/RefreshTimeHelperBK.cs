/*
 * Keeps a refresh timestamp per key in an in-memory concurrent dictionary and also writes it to
 * the device's persisted preferences. Reads check memory first and then fall back to the stored
 * preference, defaulting to DateTimeHelper.DefaultDateTime. ClearAll empties only the in-memory
 * copy, so later reads return the persisted values again.
 */
using PelvaLia.Config;
using PelvaLia.Models;
using PelvaLia.Services;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Xamarin.Forms;

namespace PelvaLia.Helpers
{
    public static class RefreshTimeHelperBK
    {
        /// <summary>
        /// Process-wide and shared by all callers. Only SetRefreshTime fills it; reads never add to
        /// it.
        /// </summary>
        private static ConcurrentDictionary<string, DateTime> RefreshTimeDictionary = new ConcurrentDictionary<string, DateTime>();

        public static DateTime GetRefreshTime(string key)
        {
            var value = DateTimeHelper.DefaultDateTime;
            try
            {
                if (RefreshTimeDictionary.ContainsKey(key))
                {
                    value = RefreshTimeDictionary[key];
                    return value;
                }
                // A value found in preferences is returned without being cached, so each later
                // miss for the same key reads preferences again.
                return Xamarin.Essentials.Preferences.Get(key, DateTimeHelper.DefaultDateTime);
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, and the caller gets the default timestamp held
                // in value.
                LoggerHelper.Current.Error(ex.ToString());
            }

            return value;
        }

        public static void SetRefreshTime(string key, DateTime refreshTime)
        {
            try
            {
                if (RefreshTimeDictionary.ContainsKey(key))
                {
                    RefreshTimeDictionary[key] = refreshTime;
                }
                else
                {
                    RefreshTimeDictionary.TryAdd(key, refreshTime);
                }

                // Written after the memory update, so if persisting throws, the new time still
                // holds in memory until ClearAll.
                Xamarin.Essentials.Preferences.Set(key, refreshTime);
            }
            catch (Exception ex)
            {
                LoggerHelper.Current.Error(ex.ToString());
            }
        }

        public static void ClearAll()
        {
            try
            {
                RefreshTimeDictionary.Clear();
            }
            catch (Exception ex)
            {
                LoggerHelper.Current.Error(ex.ToString());
            }
        }
    }
}
