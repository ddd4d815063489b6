/*
 * Holds registration form input: the account ID and name, password and email with their
 * confirmation copies, phone, address parts, terms acceptance and a verification code. Every
 * string starts empty rather than null, and TermsAndCondition starts false.
 */
namespace PelvaLia.Models.User
{
    public class UserRegisterEntity
    {
        public string UserID { get; set; } = string.Empty;
        public string UserName { get; set; } = string.Empty;
        public string Password { get; set; } = string.Empty;
        public string Email { get; set; } = string.Empty;
        public string Tel { get; set; } = string.Empty;
        public bool TermsAndCondition { get; set; }
        public string UserCountry { get; set; } = string.Empty;
        public string AddressCityName { get; set; } = string.Empty;
        public string AddressPostalCode { get; set; } = string.Empty;
        public string AddressStateOrProvince { get; set; } = string.Empty;
        public string AddressStreet { get; set; } = string.Empty;
        public string VerifyCode { get; set; } = string.Empty;
        /// <summary>
        /// Kept next to Password so the two can be compared; nothing in this class checks that they
        /// match.
        /// </summary>
        public string ConfirmPassword { get; set; } = string.Empty;
        public string ConfirmEmail { get; set; } = string.Empty;
    }
}
