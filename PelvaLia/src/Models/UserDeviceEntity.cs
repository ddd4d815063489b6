/*
 * Records one device registration for a user: its keys, an integer device type, a registration ID
 * string and a creation date that starts at DateTimeHelper.DefaultDateTime.
 */
using PelvaLia.Helpers;
using System;
using System.ComponentModel.DataAnnotations;

namespace PelvaLia.Models
{
    [Serializable]
    public class UserDeviceEntity
    {
        public Guid UserDeviceKey { get; set; } = Guid.Empty;
        [Required]
        public Guid AdminUserKey { get; set; } = Guid.Empty;
        public Guid UserKey { get; set; } = Guid.Empty;
        public int DeviceType { get; set; }
        public string RegistrationID { get; set; } = string.Empty;
        public DateTime CreationDate { get; set; } = DateTimeHelper.DefaultDateTime;
    }
}
