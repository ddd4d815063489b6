/*
 * Shows short toast messages; DebugSendToast takes a debugOnly flag that defaults to false.
 */
namespace PelvaLia.Interfaces
{
    public interface IToastHelper
    {
        void SendToast(string message);

        void DebugSendToast(string message, bool debugOnly = false);
    }
}
