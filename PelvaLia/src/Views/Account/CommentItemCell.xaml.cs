/*
 * A list cell that starts bound to its own new CommentListViewModel and lets binding-context
 * changes reach the base cell only when the new context is a MobileCommentEntity.
 */
using PelvaLia.Models;
using PelvaLia.ViewModels.Account;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelvaLia.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CommentItemCell : ViewCell
    {
        private CommentListViewModel viewModel;

        public CommentItemCell()
        {
            this.InitializeComponent();
            BindingContext = viewModel = new CommentListViewModel();
        }

        protected override void OnBindingContextChanged()
        {
            // Any other context, including null or the view model set in the constructor, returns
            // before base handling runs.
            if (!(this.BindingContext is MobileCommentEntity))
            {
                return;
            }
            base.OnBindingContextChanged();
        }


    }
}
