// Stand-in for Xamarin.Forms.Platform.Android's FormsAppCompatActivity and a headless lifecycle renderer.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Stubs;
using Xamarin.Forms;
using FormsApplication = Xamarin.Forms.Application;

namespace Xamarin.Forms.Platform.Android
{
    public partial class FormsAppCompatActivity : Activity
    {
        /// <summary>
        /// Imitates Forms' Android activity without real renderers. Lifecycle calls are turned into
        /// the application's start, sleep and resume messages, and a LifecycleRenderer attached by
        /// LoadApplication re-checks the visible pages whenever the main thread is idle or the page
        /// tree changes. It then sends Appearing and Disappearing to those pages.
        /// </summary>
        enum State { None, Create, Start, Resume, Pause, Stop, Restart, Destroy }
        State previous, current;
        bool created;
        FormsApplication application;
        LifecycleRenderer renderer;

        /// <summary>
        /// Both resource ids are stored but never read in this stub, whereas Forms inflates them as
        /// the tab layout and the toolbar.
        /// </summary>
        public static int TabLayoutResource { get; set; }
        public static int ToolbarResource { get; set; }

        protected override void OnCreate(Bundle savedInstanceState) { base.OnCreate(savedInstanceState); created = true; Changed(State.Create); }
        protected override void OnStart() { base.OnStart(); Changed(State.Start); }
        protected override void OnResume() { base.OnResume(); Changed(State.Resume); }
        protected override void OnPause() { base.OnPause(); Changed(State.Pause); }
        protected override void OnStop() { base.OnStop(); Changed(State.Stop); }
        protected override void OnRestart() { base.OnRestart(); Changed(State.Restart); }
        protected override void OnDestroy() { base.OnDestroy(); Changed(State.Destroy); renderer?.Detach(); }
        protected override void OnNewIntent(Intent intent) => base.OnNewIntent(intent);
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
            => base.OnRequestPermissionsResult(requestCode, permissions, grantResults);

        protected void LoadApplication(FormsApplication application)
        {
            if (!created) throw new InvalidOperationException("Activity.OnCreate must be called before LoadApplication.");
            if (!Forms.IsInitialized) throw new InvalidOperationException("Call Forms.Init() before LoadApplication.");
            this.application = application ?? throw new ArgumentNullException(nameof(application));
            FormsApplication.SetCurrentApplication(application);
            renderer?.Detach();
            renderer = new LifecycleRenderer(application, Phone.Current.Main);
            renderer.Reconcile();
        }

        // Xamarin.Forms' mapping: Create→Start starts the app, Restart→Start resumes it, Pause→Stop puts it to sleep.
        void Changed(State state)
        {
            previous = current;
            current = state;
            if (application == null) return;
            if (previous == State.Create && current == State.Start) application.SendStart();
            else if (previous == State.Restart && current == State.Start) application.SendResume();
            else if (previous == State.Pause && current == State.Stop) application.SendSleep();
        }

        public override void OnBackPressed()
        {
            var main = application?.MainPage;
            if (main == null) { base.OnBackPressed(); return; }
            var modal = main.Navigation.ModalStack.LastOrDefault();
            if (modal != null)
            {
                if (!modal.SendBackButtonPressed()) main.Navigation.PopModalAsync();
                return;
            }
            if (!main.SendBackButtonPressed()) base.OnBackPressed();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) renderer?.Detach();
            base.Dispose(disposing);
        }
    }

    /// <summary>What Forms' page renderers do for the app's logic: enable pages and send Appearing/Disappearing as they come and go.</summary>
    sealed class LifecycleRenderer
    {
        readonly FormsApplication app;
        readonly UiThread main;
        List<Page> shown = new List<Page>();
        bool detached;

        public LifecycleRenderer(FormsApplication app, UiThread main)
        {
            this.app = app;
            this.main = main;
            main.Idle += Reconcile;
            app.PropertyChanged += OnChanged;
            app.DescendantAdded += OnTreeChanged;
            app.DescendantRemoved += OnTreeChanged;
        }

        void OnChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) { if (e.PropertyName == nameof(FormsApplication.MainPage)) main.Post(Reconcile); }
        void OnTreeChanged(object sender, ElementEventArgs e) => main.Post(Reconcile);

        public void Detach()
        {
            detached = true;
            main.Idle -= Reconcile;
            app.PropertyChanged -= OnChanged;
            app.DescendantAdded -= OnTreeChanged;
            app.DescendantRemoved -= OnTreeChanged;
        }

        /// <summary>The pages on screen, outermost first: the top modal page (or MainPage), then each container's current page.</summary>
        List<Page> Visible()
        {
            var list = new List<Page>();
            var root = app.MainPage;
            if (root == null) return list;
            var page = root.Navigation.ModalStack.LastOrDefault() ?? root;
            while (page != null && !list.Contains(page))
            {
                list.Add(page);
                page = page is FlyoutPage flyout ? flyout.Detail : (page as IPageContainer<Page>)?.CurrentPage;
            }
            return list;
        }

        public void Reconcile()
        {
            if (detached) return;
            var now = Visible();
            var gone = shown.Where(p => !now.Contains(p)).Reverse().ToList();
            var added = now.Where(p => !shown.Contains(p)).ToList();
            shown = now;
            foreach (var p in gone) p.SendDisappearing();
            foreach (var p in added)
            {
                if (!Visible().Contains(p)) continue; // a container chose another current page while appearing
                p.IsPlatformEnabled = true;
                p.SendAppearing();
            }
        }
    }
}
