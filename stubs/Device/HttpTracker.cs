// Counts the app's HTTP calls in flight (from HttpClient's diagnostics), so "idle" can wait for answers.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace DeviceHost
{
    static class HttpTracker
    {
        static int started, inFlight;
        public static int InFlight => Volatile.Read(ref inFlight);

        public static void Start()
        {
            if (Interlocked.Exchange(ref started, 1) == 1) return;
            DiagnosticListener.AllListeners.Subscribe(new Observer<DiagnosticListener>(listener =>
            {
                if (listener.Name != "HttpHandlerDiagnosticListener") return;
                listener.Subscribe(new Observer<KeyValuePair<string, object>>(e =>
                {
                    if (e.Key == "System.Net.Http.Request") Interlocked.Increment(ref inFlight);
                    else if (e.Key == "System.Net.Http.Response") Interlocked.Decrement(ref inFlight);
                }), name => name == "System.Net.Http.Request" || name == "System.Net.Http.Response");
            }));
        }

        sealed class Observer<T> : IObserver<T>
        {
            readonly Action<T> next;
            public Observer(Action<T> next) { this.next = next; }
            public void OnNext(T value) => next(value);
            public void OnError(Exception error) { }
            public void OnCompleted() { }
        }
    }
}
