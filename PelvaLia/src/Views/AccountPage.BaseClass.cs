using PelvaLia.Controls;

namespace PelvaLia.Views
{
    public partial class AccountPage : CustomBaseContentPage
    {
    }
}
