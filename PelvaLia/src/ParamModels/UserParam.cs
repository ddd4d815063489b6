/*
 * Request shapes for user calls: a login lookup by Required user ID, a short-name lookup whose
 * Required key list fails only when null, and a device delete by registration ID.
 */
using System;
using System.Collections.Generic;

namespace PelvaLia.ParamModels
{
    public class CurrentLoginUserParam
    {
        [System.ComponentModel.DataAnnotations.Required]
        public string UserID { get; set; }
    }

    [Serializable]
    public class EbayUserShortNameGetParam
    {
        [System.ComponentModel.DataAnnotations.Required]
        public List<Guid> EbayUserKeys { get; set; }
    }

    [Serializable]
    public class UserDeviceDeleteParam
    {
        public string RegistrationID { get; set; }
    }
}
