// Stand-in for Rg.Plugins.Popup: popup animations (headless: they set the end state, nothing is drawn).
using System.Threading.Tasks;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Enums
{
    /// <summary>
    /// Declares the popup animation contract and a move animation that only sets translation:
    /// Preparing and Disappearing shift the content one page width or height toward a side, and
    /// Appearing and Disposing reset it.
    /// </summary>
    public enum MoveAnimationOptions { Center, Left, Right, Top, Bottom }
}

namespace Rg.Plugins.Popup.Animations
{
    public interface IPopupAnimation
    {
        void Preparing(View content, PopupPage page);
        void Disposing(View content, PopupPage page);
        Task Appearing(View content, PopupPage page);
        Task Disappearing(View content, PopupPage page);
    }

    // Moves the content in from PositionIn and out to PositionOut; with no screen the content lands at its end position at once.
    public class MoveAnimation : IPopupAnimation
    {
        public MoveAnimationOptions PositionIn { get; set; } = MoveAnimationOptions.Bottom;
        public MoveAnimationOptions PositionOut { get; set; } = MoveAnimationOptions.Bottom;

        public virtual void Preparing(View content, PopupPage page) { if (content != null) Offset(content, page, PositionIn); }
        public virtual void Disposing(View content, PopupPage page) { if (content != null) content.TranslationX = content.TranslationY = 0; }
        public virtual Task Appearing(View content, PopupPage page)
        {
            if (content != null) content.TranslationX = content.TranslationY = 0;
            return Task.CompletedTask;
        }
        public virtual Task Disappearing(View content, PopupPage page)
        {
            if (content != null) Offset(content, page, PositionOut);
            return Task.CompletedTask;
        }

        static void Offset(View content, PopupPage page, MoveAnimationOptions to)
        {
            double w = System.Math.Max(page.Width, 0), h = System.Math.Max(page.Height, 0);
            content.TranslationX = to == MoveAnimationOptions.Left ? -w : to == MoveAnimationOptions.Right ? w : 0;
            content.TranslationY = to == MoveAnimationOptions.Top ? -h : to == MoveAnimationOptions.Bottom ? h : 0;
        }
    }
}
