/*
 * Message code names; each value is the member's position from zero, not the digits in its name,
 * so PA_1003590 equals 1.
 */
namespace PelvaLia.Helpers
{
    public enum MobileMessageCodeType
    {
        PA_0001,
        PA_1003590,
        PA_1000000,
        PA_4000000,
        PA_2000001,
        PA_2000002,
        PA_2000003,
        PA_2000004,
        PA_2000005,
    }
}
