/*
 * Carries a generic table. MobileGeneralTableCountListEntity holds a ValueCount, a Title list and
 * the Data rows. Each MobileGeneralTableCountEntity row places its cells in fixed string slots
 * Value0 through Value63. A row also has a RowType, which is DataRow unless set, and two grouping
 * levels that each pair an index with a name. Cells are text, so numbers are stored already
 * formatted. There is no indexer, so each cell is reached through its named property, and a row
 * holds at most 64 cells.
 */
using PelvaLia.Helpers;
using System.Collections.Generic;

namespace PelvaLia.Models
{
    public class MobileGeneralTableCountListEntity
    {        

        /// <summary>
        /// ValueCount is an independent number; nothing here ties it to Title.Count or to how many
        /// Value slots a row fills.
        /// </summary>
        public int ValueCount { get; set; }

        /// <summary>
        /// Title and Data start as empty lists rather than null, so items can be added to them at
        /// once.
        /// </summary>
        public List<string> Title { get; set; } = new List<string>();

        public List<MobileGeneralTableCountEntity> Data { get; set; } = new List<MobileGeneralTableCountEntity>();

    }

    public class MobileGeneralTableCountEntity
    {


        /// <summary>
        /// Rows default to RowType.DataRow, an enum from PelvaLia.Helpers.
        /// </summary>
        public RowType RowType { get; set; } = RowType.DataRow;

        /// <summary>
        /// BigGroupIndex and BigGroupName form the outer grouping level.
        /// </summary>
        public int BigGroupIndex { get; set; }

        public string BigGroupName { get; set; } = string.Empty;

        /// <summary>
        /// SmallGroupIndex and SmallGroupName form the second grouping level.
        /// </summary>
        public int SmallGroupIndex { get; set; }

        public string SmallGroupName { get; set; } = string.Empty;

        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// Value0 is the first of 64 slots. Every slot starts as an empty string, so an unfilled
        /// cell reads as "" rather than null.
        /// </summary>
        public string Value0 { get; set; } = string.Empty;

        public string Value1 { get; set; } = string.Empty;

        public string Value2 { get; set; } = string.Empty;

        public string Value3 { get; set; } = string.Empty;

        public string Value4 { get; set; } = string.Empty;

        public string Value5 { get; set; } = string.Empty;

        public string Value6 { get; set; } = string.Empty;

        public string Value7 { get; set; } = string.Empty;

        public string Value8 { get; set; } = string.Empty;

        public string Value9 { get; set; } = string.Empty;

        public string Value10 { get; set; } = string.Empty;

        public string Value11 { get; set; } = string.Empty;

        public string Value12 { get; set; } = string.Empty;

        public string Value13 { get; set; } = string.Empty;

        public string Value14 { get; set; } = string.Empty;

        public string Value15 { get; set; } = string.Empty;

        public string Value16 { get; set; } = string.Empty;

        public string Value17 { get; set; } = string.Empty;

        public string Value18 { get; set; } = string.Empty;

        public string Value19 { get; set; } = string.Empty;

        public string Value20 { get; set; } = string.Empty;

        public string Value21 { get; set; } = string.Empty;

        public string Value22 { get; set; } = string.Empty;

        public string Value23 { get; set; } = string.Empty;

        public string Value24 { get; set; } = string.Empty;

        public string Value25 { get; set; } = string.Empty;

        public string Value26 { get; set; } = string.Empty;

        public string Value27 { get; set; } = string.Empty;

        public string Value28 { get; set; } = string.Empty;

        public string Value29 { get; set; } = string.Empty;

        public string Value30 { get; set; } = string.Empty;

        public string Value31 { get; set; } = string.Empty;

        public string Value32 { get; set; } = string.Empty;

        public string Value33 { get; set; } = string.Empty;

        public string Value34 { get; set; } = string.Empty;

        public string Value35 { get; set; } = string.Empty;

        public string Value36 { get; set; } = string.Empty;

        public string Value37 { get; set; } = string.Empty;

        public string Value38 { get; set; } = string.Empty;

        public string Value39 { get; set; } = string.Empty;

        public string Value40 { get; set; } = string.Empty;

        public string Value41 { get; set; } = string.Empty;

        public string Value42 { get; set; } = string.Empty;

        public string Value43 { get; set; } = string.Empty;

        public string Value44 { get; set; } = string.Empty;

        public string Value45 { get; set; } = string.Empty;

        public string Value46 { get; set; } = string.Empty;

        public string Value47 { get; set; } = string.Empty;

        public string Value48 { get; set; } = string.Empty;

        public string Value49 { get; set; } = string.Empty;

        public string Value50 { get; set; } = string.Empty;

        public string Value51 { get; set; } = string.Empty;

        public string Value52 { get; set; } = string.Empty;

        public string Value53 { get; set; } = string.Empty;

        public string Value54 { get; set; } = string.Empty;

        public string Value55 { get; set; } = string.Empty;

        public string Value56 { get; set; } = string.Empty;

        public string Value57 { get; set; } = string.Empty;

        public string Value58 { get; set; } = string.Empty;

        public string Value59 { get; set; } = string.Empty;

        public string Value60 { get; set; } = string.Empty;

        public string Value61 { get; set; } = string.Empty;

        public string Value62 { get; set; } = string.Empty;

        /// <summary>
        /// Value63 is the last slot, so a 65th column has no property to hold it.
        /// </summary>
        public string Value63 { get; set; } = string.Empty;


    }
}
