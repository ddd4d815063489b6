// Stand-in for Plugin.CurrentActivity (CrossCurrentActivity): the phone's foreground activity.
using Android.App;
using Android.OS;
using Android.Stubs;

namespace Plugin.CurrentActivity
{
    public partial interface ICurrentActivity
    {
        Activity Activity { get; set; }
        void Init(Activity activity, Bundle bundle);
    }

    public static partial class CrossCurrentActivity
    {
        public static ICurrentActivity Current { get; } = new CurrentActivityImplementation();
    }

    sealed class CurrentActivityImplementation : ICurrentActivity
    {
        Activity activity;
        public Activity Activity
        {
            get { var a = activity; return a == null || a.IsDestroyed || a.Owner != Phone.Current ? Phone.Current.CurrentActivity : a; }
            set => activity = value;
        }
        /// <summary>
        /// Only stores it, whereas the plugin's Init also registers lifecycle callbacks to follow
        /// later activities.
        /// </summary>
        public void Init(Activity activity, Bundle bundle) => this.activity = activity;
    }
}
