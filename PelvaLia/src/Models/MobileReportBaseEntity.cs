/*
 * Holds a name/value pair for simple report rows, with a constructor that sets both at once.
 * ValueFormat shows exactly "0" or "0.00" as "-". DateNameFormat reads Name as a date and prints
 * it in DateTimeHelper.MMddFormat.
 */
namespace PelvaLia.Models
{
    using SQLite;
    using global::System;
    using PelvaLia.Helpers;

    public class MobileReportBaseEntity
    {
        #region Properties

        public string Name { get; set; }

        public string Value { get; set; }

        #endregion

        #region Constructors

        public MobileReportBaseEntity(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public MobileReportBaseEntity()
        {
        }

        #endregion

        #region Properties - Format

        [Ignore]
        public string ValueFormat
        {
            get
            {
                if (Value == "0" || Value == "0.00")
                    return "-";

                return Value;
            }
        }

        [Ignore]
        public string DateNameFormat
        {
            get
            {
                DateTime dateName = DateTimeHelper.DefaultDateTime;
                // TryParse overwrites dateName, so an unparseable or null Name yields
                // DateTime.MinValue in the output, not DefaultDateTime.
                DateTime.TryParse(Name, out dateName);

                return dateName.ToString(DateTimeHelper.MMddFormat);
            }
        }

        #endregion
    }
}
