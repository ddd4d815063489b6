/*
 * Groups menu items under a name; each item opens a Page.
 */
using System.Collections.Generic;

namespace PelvaLia.Models.System
{
    public class MenuGroupEntity
    {
        public string MenuGroupName { get; set; }
        public IList<MenuItemEntity> MenuItemList { get; set; }
    }
}
