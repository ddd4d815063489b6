using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace PelvaLia.Models
{
    /// <summary>
    /// eBay账号（EbayUserKey为Guid.Empty表示全部）
    /// </summary>
    [Serializable]
    public class ShortNameEntity
    {
        [SQLite.PrimaryKey]
        public Guid EbayUserKey { get; set; } = Guid.Empty;

        public string ShortName { get; set; }

        [SQLite.Ignore]
        [JsonIgnore]
        public bool Selected { get; set; } = false;

        [SQLite.Ignore]
        [JsonIgnore]
        public Color CardViewBackgroundColor
        {
            get
            {
                return (Selected) ? (Color)Application.Current.Resources["GlobalFilterSelectedBackgroundColor"]
                    : (Color)Application.Current.Resources["GlobalFilterUnSelectedBackgroundColor"];
            }
        }

        [SQLite.Ignore]
        [JsonIgnore]
        public Color ShortNameTextColor
        {
            get
            {
                return (Selected) ? (Color)Application.Current.Resources["GlobalFilterSelectedTextColor"]
                    : (Color)Application.Current.Resources["GlobalFilterUnSelectedTextColor"];
            }
        }
    }

    /// <summary>
    /// eBay账号列表（接口返回）
    /// </summary>
    public class ShortNameListEntity
    {
        public List<ShortNameEntity> ShortNameEntities { get; set; } = new List<ShortNameEntity>();
    }
}
