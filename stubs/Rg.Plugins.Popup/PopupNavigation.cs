// Stand-in for Rg.Plugins.Popup: the popup stack (headless: no drawing, pages get Parent, Appearing and Disappearing).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Contracts
{
    /// <summary>
    /// Keeps one shared popup stack behind PopupNavigation.Instance, guarded by a lock, and runs
    /// each push and removal on the main thread when called from another thread. Pushing parents
    /// the page to the application, prepares and runs its animation and raises Appearing. Removal
    /// runs the disappearing animation first, then takes the page off the stack, raises
    /// Disappearing and unparents it. PopAsync and PopAllAsync both go through RemovePageAsync.
    /// </summary>
    public interface IPopupNavigation
    {
        IReadOnlyList<PopupPage> PopupStack { get; }
        Task PushAsync(PopupPage page, bool animate = true);
        Task PopAsync(bool animate = true);
        Task PopAllAsync(bool animate = true);
        Task RemovePageAsync(PopupPage page, bool animate = true);
    }
}

namespace Rg.Plugins.Popup.Services
{
    public class PopupNavigation : IPopupNavigation
    {
        public static IPopupNavigation Instance { get; } = new PopupNavigation();

        readonly List<PopupPage> stack = new List<PopupPage>();
        readonly object gate = new object();

        public IReadOnlyList<PopupPage> PopupStack { get { lock (gate) return stack.ToList(); } }

        public Task PushAsync(PopupPage page, bool animate = true) => OnMainThread(async () =>
        {
            lock (gate)
            {
                if (stack.Contains(page)) throw new InvalidOperationException("The page has been pushed already. Pop or remove the page before to push it again");
                stack.Add(page);
            }
            if (page.Parent == null && Application.Current != null) page.Parent = Application.Current;
            ((IVisualElementController)page).IsPlatformEnabled = true;
            var animation = animate ? page.Animation : null;
            animation?.Preparing(page.Content, page);
            page.SendAppearing();
            if (animation != null) await animation.Appearing(page.Content, page);
        });

        public async Task PopAsync(bool animate = true)
        {
            PopupPage top;
            lock (gate) top = stack.LastOrDefault();
            if (top == null) throw new IndexOutOfRangeException("No Page in PopupStack");
            await RemovePageAsync(top, animate);
        }

        public async Task PopAllAsync(bool animate = true)
        {
            var pages = PopupStack;
            if (pages.Count == 0) throw new IndexOutOfRangeException("No Page in PopupStack");
            foreach (var page in pages.Reverse()) await RemovePageAsync(page, animate);
        }

        public async Task RemovePageAsync(PopupPage page, bool animate = true)
        {
            if (page == null) throw new InvalidOperationException("Page can not be null");
            lock (gate)
                if (!stack.Contains(page)) throw new InvalidOperationException("The page has not been pushed yet or has been removed already");
            await OnMainThread(async () =>
            {
                var animation = animate ? page.Animation : null;
                if (animation != null) await animation.Disappearing(page.Content, page);
                lock (gate) if (!stack.Remove(page)) return;
                page.SendDisappearing();
                animation?.Disposing(page.Content, page);
                if (page.Parent == Application.Current) page.Parent = null;
            });
        }

        static bool OnOtherThread()
        {
            try { return Device.IsInvokeRequired; }
            catch (InvalidOperationException) { return false; } // Forms not initialised yet: the caller's thread is the only one
        }

        static Task OnMainThread(Func<Task> action)
        {
            if (!OnOtherThread()) return action();
            var done = new TaskCompletionSource<bool>();
            Device.BeginInvokeOnMainThread(async () =>
            {
                try { await action(); done.SetResult(true); }
                catch (Exception e) { done.SetException(e); }
            });
            return done.Task;
        }
    }
}

namespace Rg.Plugins.Popup.Extensions
{
    public static class NavigationExtension
    {
        public static Task PushPopupAsync(this INavigation sender, PopupPage page, bool animate = true) =>
            Services.PopupNavigation.Instance.PushAsync(page, animate);

        public static Task PopPopupAsync(this INavigation sender, bool animate = true) =>
            Services.PopupNavigation.Instance.PopAsync(animate);

        public static Task RemovePopupPageAsync(this INavigation sender, PopupPage page, bool animate = true) =>
            Services.PopupNavigation.Instance.RemovePageAsync(page, animate);
    }
}
