// Stand-in for the FormsToolkit package (MessagingService over Xamarin.Forms.MessagingCenter).
using System;
using Xamarin.Forms;

namespace FormsToolkit
{
    public interface IMessagingService
    {
        void Subscribe(string message, Action<IMessagingService> callback);
        void Subscribe<TArgs>(string message, Action<IMessagingService, TArgs> callback);
        void SendMessage(string message);
        void SendMessage<TArgs>(string message, TArgs args);
        void Unsubscribe(string message);
        void Unsubscribe<TArgs>(string message);
    }

    // The singleton is both sender and subscriber, so Unsubscribe removes every callback of that message and type.
    public class MessagingService : IMessagingService
    {
        public static MessagingService Current { get; } = new MessagingService();

        public void Subscribe(string message, Action<IMessagingService> callback) =>
            MessagingCenter.Subscribe<MessagingService>(this, message, callback);

        public void Subscribe<TArgs>(string message, Action<IMessagingService, TArgs> callback) =>
            MessagingCenter.Subscribe<MessagingService, TArgs>(this, message, callback);

        public void SendMessage(string message) => MessagingCenter.Send(this, message);

        public void SendMessage<TArgs>(string message, TArgs args) => MessagingCenter.Send(this, message, args);

        public void Unsubscribe(string message) => MessagingCenter.Unsubscribe<MessagingService>(this, message);

        public void Unsubscribe<TArgs>(string message) => MessagingCenter.Unsubscribe<MessagingService, TArgs>(this, message);
    }
}
