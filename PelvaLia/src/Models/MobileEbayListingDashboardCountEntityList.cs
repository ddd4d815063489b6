/*
 * Groups two lists of three-day table rows, NewList and EndList, and creates both empty so callers
 * can add rows without null checks.
 */
using System.Collections.Generic;

namespace PelvaLia.Models
{
    public class MobileEbayListingDashboardCountEntityList
    {
        #region Constructors

        public MobileEbayListingDashboardCountEntityList()
        {
        }

        #endregion

        #region Properties

        public List<MobileNearlyThreeDaysTableCountEntity> NewList { get; set; } = new List<MobileNearlyThreeDaysTableCountEntity>();

        public List<MobileNearlyThreeDaysTableCountEntity> EndList { get; set; } = new List<MobileNearlyThreeDaysTableCountEntity>();

        #endregion
    }
}
