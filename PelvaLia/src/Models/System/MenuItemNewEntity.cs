/*
 * One menu entry: its text, an icon file that defaults to ic_pie_chart.png, and an Action to run
 * when clicked.
 */
using System;

namespace PelvaLia.Models.System
{
    public class MenuItemNewEntity
    {
        public string MenuText { get; set; }
        public string MenuIcon { get; set; } = "ic_pie_chart.png";
        public Action ClickedAction { get; set; }
    }
}
