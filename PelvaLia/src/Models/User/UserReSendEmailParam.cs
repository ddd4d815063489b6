/*
 * Carries a user ID and an email address as a serializable parameter.
 */
using System;

namespace PelvaLia.Models.User
{
    [Serializable]
    public class UserReSendEmailParam
    {
        public string UserID { get; set; }
        public string Email { get; set; }
    }
}
