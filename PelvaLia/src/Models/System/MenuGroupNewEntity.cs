/*
 * Groups menu items under a name; each item runs an action when clicked.
 */
using System.Collections.Generic;

namespace PelvaLia.Models.System
{
    public class MenuGroupNewEntity
    {
        public string MenuGroupName { get; set; }
        public IList<MenuItemNewEntity> MenuItemList { get; set; }
    }
}
