/*
 * Makes an Image behave like a button. A tap gesture added in the constructor runs the bound
 * Command with a null parameter.
 */
using System;
using System.Linq.Expressions;
using System.Windows.Input;
using Xamarin.Forms;

namespace PelvaLia.Controls
{
    public class CustomImageButton : Image
    {
        [System.Obsolete]
        public static BindableProperty CommandProperty =
                BindableProperty.Create<ImageButton, ICommand>(bp => bp.Command, default(ICommand), BindingMode.TwoWay);

        [System.Obsolete]
        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }
        [System.Obsolete]
        public CustomImageButton()
        {
            var gesture = new TapGestureRecognizer();
            
            gesture.Tapped += (sender, e) => {

                // The tap does nothing when no Command is bound or when CanExecute(null) returns
                // false.
                if (Command != null && Command.CanExecute(null))
                {
                    Command.Execute(null);
                }


            };
            GestureRecognizers.Add(gesture);
        }


    }
}
