/*
 * Popup move animation that enters from the bottom edge and leaves toward it, with both positions
 * fixed in the constructor.
 */
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;

namespace PelvaLia.Animations
{
    /// <summary>
    /// 弹出框从底部向上滑入，向下滑出
    /// </summary>
    public class FromBottomUpAnimation : MoveAnimation
    {
        public FromBottomUpAnimation()
        {
            PositionIn = MoveAnimationOptions.Bottom;
            PositionOut = MoveAnimationOptions.Bottom;
        }
    }
}
