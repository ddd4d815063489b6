/*
 * Sets or removes a push alias, and each call carries a sequence number.
 */
namespace PelvaLia.Interfaces
{
    public interface IJPushHelper
    {
        void SetAlias(int sequence, string alias);

        void DeleteAlias(int sequence);
    }
}
