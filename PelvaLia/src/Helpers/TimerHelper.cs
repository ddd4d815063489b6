/*
 * Repeats a callback on the Xamarin.Forms device timer until it is stopped. Every instance shares
 * one static cancellation source: Start captures the current source, and Stop swaps in a fresh one
 * and cancels the old one. One Stop therefore ends every timer started before it, while timers
 * started later keep running.
 */
using System;
using System.Threading;
using Xamarin.Forms;

namespace PelvaLia.Helpers
{
    public class TimerHelper
    {
        private readonly TimeSpan _timeSpan;
        private readonly Action _callback;
        private static CancellationTokenSource _cancellationTokenSource;

        public TimerHelper(TimeSpan timeSpan, Action callback)
        {
            _timeSpan = timeSpan;
            _callback = callback;
            Interlocked.CompareExchange(ref _cancellationTokenSource, new CancellationTokenSource(), null);
        }

        public void Start()
        {
            var ct = _cancellationTokenSource;
            Device.StartTimer(_timeSpan,
                () =>
                {
                    // Checked at each tick. After Stop, the next tick returns false without
                    // invoking the callback, and the device timer stops.
                    if (ct.IsCancellationRequested)
                    {
                        return false;
                    }
                    _callback.Invoke();
                    return true;
                });
        }

        public void Stop()
        {
            Interlocked.Exchange(ref _cancellationTokenSource, new CancellationTokenSource()).Cancel();
        }
    }
}
