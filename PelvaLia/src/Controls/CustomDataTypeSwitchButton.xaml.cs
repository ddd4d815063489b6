/*
 * A three-way switch between day, week and month report icons. Each tab click swaps all three
 * image sources so only the chosen tab shows its active icon, stores that tab's index (0, 1 or 2)
 * in SelectedTabIndex, then raises SelectedTabIndexChanged. Attaching to a parent resets it to the
 * first tab silently.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelvaLia.Controls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CustomDataTypeSwitchButton : ContentView
	{
		/// <summary>
		/// Defaults to 0 and binds two-way, so the index set by a click flows back to a bound
		/// source.
		/// </summary>
		public static readonly BindableProperty SelectedTabIndexProperty =
		BindableProperty.Create("SelectedTabIndex", typeof(int),
			typeof(CustomDataTypeSwitchButton), 0, BindingMode.TwoWay);

		public int SelectedTabIndex
		{
			get { return (int)GetValue(SelectedTabIndexProperty); }
			private set { SetValue(SelectedTabIndexProperty, value); }
		}

		public event EventHandler<SelectedTabIndexEventArgs> SelectedTabIndexChanged;

		public CustomDataTypeSwitchButton()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Runs on every parent change, so re-parenting returns the control to tab 0 without
		/// raising the event.
		/// </summary>
		protected override void OnParentSet()
		{
			base.OnParentSet();

			SelectTab1();
			SelectedTabIndex = 0;
		}

		void Tab1ButtonOnClicked(object sender, EventArgs e)
		{
			SelectTab1();
			SelectedTabIndex = 0;

			SendSelectedTabIndexChangedEvent();
		}

		void Tab2ButtonOnClicked(object sender, EventArgs e)
		{
			SelectTab2();
			SelectedTabIndex = 1;

			SendSelectedTabIndexChangedEvent();
		}

		void Tab3ButtonOnClicked(object sender, EventArgs e)
		{
			SelectTab3();
			SelectedTabIndex = 2;

			SendSelectedTabIndexChangedEvent();
		}

		void SelectTab1()
		{
			Tab1ButtonView.Source = "ic_report_day.png";
			Tab2ButtonView.Source = "ic_report_weekdisable.png";
			Tab3ButtonView.Source = "ic_report_monthdisable.png";
		}

		void SelectTab2()
		{
			Tab1ButtonView.Source = "ic_report_daydisable.png";
			Tab2ButtonView.Source = "ic_report_week.png";
			Tab3ButtonView.Source = "ic_report_monthdisable.png";
		}

		void SelectTab3()
		{
			Tab1ButtonView.Source = "ic_report_daydisable.png";
			Tab2ButtonView.Source = "ic_report_weekdisable.png";
			Tab3ButtonView.Source = "ic_report_month.png";
		}

		/// <summary>
		/// Called after the index is set, so handlers receive the new tab; with no subscribers
		/// nothing is sent.
		/// </summary>
		void SendSelectedTabIndexChangedEvent()
		{
			SelectedTabIndexEventArgs ea = new SelectedTabIndexEventArgs();
			ea.SelectedTabIndex = SelectedTabIndex;

			SelectedTabIndexChanged?.Invoke(this, ea);
		}
	}
}
