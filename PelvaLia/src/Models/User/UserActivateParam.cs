/*
 * Carries an activation code as a serializable parameter.
 */
using System;

namespace PelvaLia.Models.User
{
    [Serializable]
    public class UserActivateParam
    {
        public string ActivateCode { get; set; }
    }
}
