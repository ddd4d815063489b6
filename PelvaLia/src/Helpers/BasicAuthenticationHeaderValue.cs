/*
 * Builds a Basic scheme authorization header from a name and a password.
 */
using System;
using System.Net.Http.Headers;
using System.Text;

namespace PelvaLia.Helpers
{
    /// <summary>
    /// HTTP Basic认证头：Basic base64(clientId:clientSecret)
    /// </summary>
    public class BasicAuthenticationHeaderValue : AuthenticationHeaderValue
    {
        /// <summary>
        /// Example: "id" and "secret" give "Basic aWQ6c2VjcmV0"; the joined text is UTF-8 encoded
        /// before Base64.
        /// </summary>
        public BasicAuthenticationHeaderValue(string userName, string password)
            : base("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes($"{userName}:{password}")))
        {
        }
    }
}
