/*
 * Turns a LoadMoreStatus value into a short status text in the lblLoadStatusText label, and
 * updates it each time the bindable LoadStatus property changes. The mapping runs in the
 * property-changed callback. A null new value leaves the label as it is, and any exception while
 * setting the text is logged through LoggerHelper instead of being rethrown.
 */
using System;
using PelvaLia.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace PelvaLia.Controls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CustomLoadStatusView : ContentView
	{
		public CustomLoadStatusView()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Setting this property runs OnLoadStatusPropertyChanged, which is the only place the
		/// label text is written.
		/// </summary>
		public static readonly BindableProperty LoadStatusProperty = BindableProperty.Create(propertyName: nameof(LoadStatus),
		  returnType: typeof(LoadMoreStatus), declaringType: typeof(CustomLoadStatusView), defaultValue: null, defaultBindingMode: BindingMode.TwoWay, propertyChanged: OnLoadStatusPropertyChanged);

		/// <summary>
		/// 加载状态
		/// </summary>
		public LoadMoreStatus LoadStatus
		{
			get
			{
				return (LoadMoreStatus)GetValue(LoadStatusProperty);
			}
			set
			{
				SetValue(LoadStatusProperty, value);
			}
		}

		private static void OnLoadStatusPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			if (newValue != null)
			{
				try
				{
					// Default and any unlisted value clear the text. Fail and Error share the same
					// failure text, while Loading, Nodata and Nologin each get their own text.
					switch ((LoadMoreStatus)newValue)
					{
						case LoadMoreStatus.StausDefault:
							(bindable as CustomLoadStatusView).lblLoadStatusText.Text = "";
							break;
						case LoadMoreStatus.StausLoading:
							(bindable as CustomLoadStatusView).lblLoadStatusText.Text = "加载中...";
							break;
						case LoadMoreStatus.StausNodata:
							(bindable as CustomLoadStatusView).lblLoadStatusText.Text = "暂无数据";
							break;
						case LoadMoreStatus.StausFail:
							(bindable as CustomLoadStatusView).lblLoadStatusText.Text = "加载失败";
							break;
						case LoadMoreStatus.StausError:
							(bindable as CustomLoadStatusView).lblLoadStatusText.Text = "加载失败";
							break;
						case LoadMoreStatus.StausNologin:
							(bindable as CustomLoadStatusView).lblLoadStatusText.Text = "未登录";
							break;
						default:
							(bindable as CustomLoadStatusView).lblLoadStatusText.Text = "";
							break;
					}
				}
				catch (Exception ex)
				{
					LoggerHelper.Current.Error(ex.ToString());
				}
			}
		}
	}
}
