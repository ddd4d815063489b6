/*
 * Two SQLite tables keyed by a string. CacheTable adds a creation time to the columns inherited
 * from CacheEntity, and KeyValueTable holds one string per key.
 */
using SQLite;
using System;

namespace PelvaLia.Models
{
    /// <summary>
    /// SQLite缓存表（CacheHelper的持久层；Value为JSON）
    /// </summary>
    public class CacheTable : Helpers.CacheEntity
    {
        [PrimaryKey]
        public string Key { get; set; }

        public DateTime CreatedTime { get; set; }
    }

    /// <summary>
    /// SQLite键值表
    /// </summary>
    public class KeyValueTable
    {
        [PrimaryKey]
        public string Key { get; set; }

        public string Value { get; set; }
    }
}
