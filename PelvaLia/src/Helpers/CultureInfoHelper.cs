/*
 * Builds the list of languages offered to the user once, lazily, under a lock so that concurrent
 * first calls still create a single list.
 */
using PelvaLia.Models.User;
using System.Collections.Generic;

namespace PelvaLia.Helpers
{
    public static class CultureInfoHelper
    {
        private static List<CultureInfoEntity> CultureInfoList = null;

        private static object lockObj = new object();

        public static List<CultureInfoEntity> GetCultureInfoList()
        {
            lock (lockObj)
            {
                if (CultureInfoList == null)
                {
                    // Every caller receives this same List instance, so adding to or removing from
                    // it changes what all later calls return.
                    CultureInfoList = new List<CultureInfoEntity>();
                    CultureInfoList.Add(new CultureInfoEntity { DisplayName = "English", Name = "en-us" });
                    CultureInfoList.Add(new CultureInfoEntity { DisplayName = "简体中文", Name = "zh-cn" });
                    CultureInfoList.Add(new CultureInfoEntity { DisplayName = "繁体中文", Name = "zh-tw" });

                    return CultureInfoList;
                }
                else
                {
                    return CultureInfoList;
                }
            }
        }
    }
}
