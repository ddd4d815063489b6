/*
 * Derives from DataEntity without adding members, giving that shape its own type name.
 */
using PelvaLia.Helpers;
using SQLite;

namespace PelvaLia.Models
{
    public class TitleEntity : DataEntity
    {
        #region Constructors

        public TitleEntity()
        {
        }

        #endregion
    }
}
