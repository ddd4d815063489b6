/*
 * Bundles the rows and column titles of a visit top-ten grid. The row list starts empty, but the
 * title list stays null until a caller assigns it.
 */
using System.Collections.Generic;

namespace PelvaLia.Models
{
    public class VisitTopTenTableCountTransferLineColumnList
    {
        #region Constructors

        public VisitTopTenTableCountTransferLineColumnList()
        {
        }

        #endregion

        #region Properties

        public List<VisitTopTenTableCountTransferLineColumnEntity> VisitTopTenTableCountTransferLineColumnEntityList { get; set; } = new List<VisitTopTenTableCountTransferLineColumnEntity>();

        public List<string> VisitTopTenTableCountDataGridColumnTitleList { get; set; }

        #endregion
    }
}
