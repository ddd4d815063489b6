/*
 * Message kinds with explicit numeric codes from zero to nine, so each code stays fixed even if
 * members are reordered.
 */
namespace PelvaLia.Helpers
{
    public enum MessageType
    {
        AskSellerQuestion = 0,
        ResponseToASQQuestion = 1,
        ContactEbayMember = 2,
        ContactTransactionPartner = 3,
        ResponseToContacteBayMember = 4,
        ContacteBayMemberViaCommunityLink = 5,
        CustomCode = 6,
        All = 7,

        // Bid liste 里面的
        ContactMyBidder = 8,

        // CommunityLink 里面的
        ContacteBayMemberViaAnonymousEmail = 9
    }
}
