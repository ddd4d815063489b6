using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelvaLia.Views.Shared
{
    /// <summary>
    /// 开发页面
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DevelopingPage : ContentPage
    {
        /// <summary>
        /// 初始化 DevelopingPage 类的新实例。
        /// </summary>
        public DevelopingPage()
        {
            InitializeComponent();
        }
    }
}
