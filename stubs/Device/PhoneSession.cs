// The phone in a person's hands: launches the Droid head on the phone stand-in, shows the screen as text, taps and types.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Android.Content;
using Android.Stubs;
using Rg.Plugins.Popup;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using FormsApplication = Xamarin.Forms.Application;
using Switch = Xamarin.Forms.Switch;

namespace DeviceHost
{
    public sealed class PhoneSession : IDisposable
    {
        public const string MainActivityType = "PelvaLia.Droid.MainActivity, PelvaLia.Droid";
        public const string NotificationDataKey = "COM.EXCELLENT.ECOMKEEPER.NOTIFICATIONDATA";

        readonly System.Type activityType;
        public Phone Phone { get; }
        /// <summary>Events as they came: "kind: text".</summary>
        public List<string> Log { get; } = new List<string>();
        public event Action<string, string> Event;

        PhoneSession(Phone phone, System.Type activityType)
        {
            Phone = phone;
            this.activityType = activityType;
            phone.Event += (kind, text) => { lock (Log) Log.Add(kind + ": " + text); Event?.Invoke(kind, text); };
        }

        /// <summary>Switches on a fresh phone over <paramref name="dataDir"/>, stores the server URL and starts the app's MainActivity; <paramref name="onEvent"/> hears the phone's events from the start.</summary>
        public static PhoneSession Launch(string server, string dataDir, System.Type activityType = null, Action<string, string> onEvent = null)
        {
            HttpTracker.Start();
            ForgetLastApp();
            var phone = Phone.Reset(dataDir ?? Path.Combine(Directory.GetCurrentDirectory(), "device-data"));
            if (server != null) Xamarin.Essentials.Preferences.Set("ApiBaseUrl", server);
            activityType ??= System.Type.GetType(MainActivityType, true);
            var session = new PhoneSession(phone, activityType);
            if (onEvent != null) session.Event += onEvent;
            phone.Launch(activityType);
            session.WaitIdle();
            return session;
        }

        public void Dispose() => Phone.Main.Stop();

        /// <summary>A new phone is a new process: drop what the last app left in Forms' and the popup stand-in's statics.</summary>
        static void ForgetLastApp()
        {
            var clear = typeof(MessagingCenter).GetMethod("ClearSubscribers", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static);
            clear?.Invoke(null, null);
            var popups = PopupNavigation.Instance;
            foreach (var f in popups.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance))
                if (f.GetValue(popups) is IList list && !list.IsReadOnly) lock (list) list.Clear();
        }

        // ---------------------------------------------------------------- waiting

        /// <summary>Waits until the main thread has been idle for <paramref name="quietMs"/> with no HTTP call in flight.</summary>
        public bool WaitIdle(int quietMs = 300, int timeoutMs = 20000)
        {
            var sw = Stopwatch.StartNew();
            while (sw.ElapsedMilliseconds < timeoutMs)
            {
                var left = TimeSpan.FromMilliseconds(Math.Max(1, timeoutMs - sw.ElapsedMilliseconds));
                if (!Phone.Main.RunUntilIdle(TimeSpan.FromMilliseconds(quietMs), left)) return false;
                if (HttpTracker.InFlight == 0 && Phone.Main.RunUntilIdle(TimeSpan.FromMilliseconds(quietMs), left) && HttpTracker.InFlight == 0) return true;
                Thread.Sleep(20);
            }
            return false;
        }

        /// <summary>Waits until the condition (checked on the main thread) holds.</summary>
        public bool WaitFor(Func<bool> condition, int timeoutMs = 20000)
        {
            var sw = Stopwatch.StartNew();
            while (sw.ElapsedMilliseconds < timeoutMs)
            {
                if (Phone.Killed) return false;
                if (OnMain(condition, 2000, false, true)) return true;
                Thread.Sleep(50);
            }
            return false;
        }

        /// <summary>Waits until the screen text contains <paramref name="text"/>.</summary>
        public bool WaitForText(string text, int timeoutMs = 20000)
        {
            var sw = Stopwatch.StartNew();
            while (sw.ElapsedMilliseconds < timeoutMs)
            {
                if (Screen().Contains(text)) return true;
                if (Phone.Killed) return false;
                Thread.Sleep(100);
            }
            return false;
        }

        T OnMain<T>(Func<T> func, int timeoutMs = 5000, T whenBusy = default, bool probe = false)
        {
            if (Phone.Killed) return whenBusy;
            if (Phone.Main.IsCurrentThread) return func();
            T result = whenBusy;
            Exception error = null;
            var done = new ManualResetEventSlim();
            Action run = () => { try { result = func(); } catch (Exception ex) { error = ex; } finally { done.Set(); } };
            if (probe) Phone.Main.PostProbe(run); else Phone.Main.Post(run);
            if (!done.Wait(timeoutMs)) return whenBusy;
            if (error != null) throw new InvalidOperationException(error.Message, error);
            return result;
        }

        // ---------------------------------------------------------------- the screen

        static List<Page> VisiblePages()
        {
            var list = new List<Page>();
            var root = FormsApplication.Current?.MainPage;
            if (root == null) return list;
            var page = root.Navigation.ModalStack.LastOrDefault() ?? root;
            while (page != null && !list.Contains(page))
            {
                list.Add(page);
                page = page is FlyoutPage flyout ? flyout.Detail : (page as IPageContainer<Page>)?.CurrentPage;
            }
            return list;
        }

        static Page TopPopup() => PopupNavigation.Instance.PopupStack.LastOrDefault();

        /// <summary>The current screen as text.</summary>
        public string Screen()
        {
            if (Phone.Killed) return Phone.CrashException != null ? "(the app crashed: " + Phone.CrashException.GetType().Name + ": " + Phone.CrashException.Message + ")" : "(the app's process was killed)";
            return OnMain(Render, 5000, "(main thread busy)", true);
        }

        string Render()
        {
            var sb = new StringBuilder();
            if (Phone.CurrentActivity == null) return "(home screen: the app has no activity)";
            var pages = VisiblePages();
            if (pages.Count > 0)
            {
                var inner = pages.Last();
                var title = pages.AsEnumerable().Reverse().Select(p => p.Title).FirstOrDefault(t => !string.IsNullOrWhiteSpace(t));
                sb.AppendLine($"== {title ?? inner.GetType().Name} ({inner.GetType().Name}) ==");
                foreach (var mp in pages.OfType<MultiPage<Page>>())
                    sb.AppendLine("tabs: " + string.Join(" | ", mp.Children.Select(c => c == mp.CurrentPage ? "*" + c.Title + "*" : c.Title)));
                var tools = pages.SelectMany(p => p.ToolbarItems).Select(t => "[" + t.Text + "]").ToList();
                if (tools.Count > 0) sb.AppendLine("toolbar: " + string.Join(" ", tools));
                if (pages.Any(p => p.IsBusy)) sb.AppendLine("(busy...)");
                foreach (var line in Collect(inner, null)) sb.AppendLine(line);
            }
            else sb.AppendLine("(no page)");
            var popups = PopupNavigation.Instance.PopupStack;
            if (popups.Count > 0)
            {
                var top = popups.Last();
                sb.AppendLine($"-- popup: {top.GetType().Name}{(popups.Count > 1 ? $" (over {popups.Count - 1} more)" : "")} --");
                foreach (var line in Collect(top, null)) sb.AppendLine(line);
            }
            foreach (var d in Phone.PendingDialogs()) sb.AppendLine("-- " + d);
            // No blank lines inside a screen: a blank line ends it.
            return string.Join("\n", sb.ToString().Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l.Trim().Length > 0));
        }

        static IReadOnlyList<Element> Children(Element e) => ((IElementController)e).LogicalChildren;

        static bool Visible(Element e) => !(e is VisualElement v) || v.IsVisible;

        static bool IsItemsHost(Element e)
        {
            if (e is Picker) return false;
            if (BindableLayout.GetItemsSource(e) != null) return true;
            var p = e.GetType().GetProperty("ItemsSource");
            return p != null && typeof(IEnumerable).IsAssignableFrom(p.PropertyType);
        }

        static bool IsItemOf(Element e, Element host) => host != null && e.BindingContext != null && !ReferenceEquals(e.BindingContext, host.BindingContext);

        static bool IsRow(Element e)
        {
            switch (e)
            {
                case StackLayout s: return s.Orientation == StackOrientation.Horizontal;
                case FlexLayout f: return f.Direction == FlexDirection.Row;
                case Grid g: return g.Children.Count > 1 && g.Children.Select(Grid.GetRow).Distinct().Count() == 1;
                default: return false;
            }
        }

        static string Str(object o) => o?.ToString();

        static string Prop(Element e, string name) => e.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance)?.GetValue(e) as string;

        /// <summary>How one element shows, or null for a container.</summary>
        static string Describe(Element e)
        {
            switch (e)
            {
                case Label l:
                    var t = l.FormattedText != null ? string.Concat(l.FormattedText.Spans.Select(s => s.Text)) : l.Text;
                    return string.IsNullOrWhiteSpace(t) ? "" : t.Trim();
                case Button b: return "[" + (string.IsNullOrEmpty(b.Text) ? b.AutomationId ?? "button" : b.Text) + "]";
                case ImageButton ib: return "[" + (ib.AutomationId ?? Source(ib.Source) ?? "image button") + "]";
                case SearchBar sb: return $"<search {sb.Placeholder}: {sb.Text}>";
                case Entry en: return $"<{en.Placeholder ?? en.AutomationId ?? "entry"}: {(en.IsPassword ? new string('*', en.Text?.Length ?? 0) : en.Text)}>";
                case Editor ed: return $"<{ed.Placeholder ?? ed.AutomationId ?? "editor"}: {ed.Text}>";
                case Switch sw: return sw.IsToggled ? "[on]" : "[off]";
                case CheckBox cb: return cb.IsChecked ? "[x]" : "[ ]";
                case RadioButton rb: return (rb.IsChecked ? "(•) " : "( ) ") + Str(rb.Content);
                case Picker pk: return $"<{pk.Title ?? "picker"}: {Str(pk.SelectedItem)}>";
                case DatePicker dp: return $"<date: {dp.Date:yyyy-MM-dd}>";
                case ActivityIndicator ai: return ai.IsRunning ? "(loading...)" : "";
                case ProgressBar pb: return $"(progress {pb.Progress:P0})";
                case WebView wv: return "(web: " + (wv.Source is UrlWebViewSource u ? u.Url : wv.Source is HtmlWebViewSource h ? Shorten(h.Html) : "") + ")";
                case Image im: return Tappable(im) ? "[" + (im.AutomationId ?? Source(im.Source) ?? "image") + "]" : im.Source is UriImageSource pic ? "(picture " + pic.Uri + ")" : "";
                case Frame fr when Swatch(fr) != null: return "(" + Swatch(fr) + ")";
            }
            if (Children(e).Count > 0) return null;
            var text = Prop(e, "Text");
            foreach (var flag in new[] { "IsOn", "IsChecked" })
            {
                var p = e.GetType().GetProperty(flag);
                if (p != null) { var v = p.GetValue(e); return (v is bool on && on ? "[on]" : "[off]") + (string.IsNullOrEmpty(text) ? "" : " " + text); }
            }
            return string.IsNullOrWhiteSpace(text) ? "" : text.Trim();
        }

        static string Shorten(string s) { s = System.Text.RegularExpressions.Regex.Replace(s ?? "", "<img[^>]*?src=\"([^\"]*)\"[^>]*>", " (picture $1) "); s = System.Text.RegularExpressions.Regex.Replace(s, "<[^>]*>|\\s+", " ").Trim(); return s.Length > 160 ? s.Substring(0, 160) + "..." : s; }
        static string Source(ImageSource s) => s is FileImageSource f ? f.File : s is UriImageSource u ? u.Uri?.ToString() : null;
        /// <summary>A colour swatch (an empty frame) shows its colour's name.</summary>
        static string Swatch(Frame f) => f.Content != null || f.BackgroundColor.IsDefault ? null
            : typeof(Color).GetFields(BindingFlags.Public | BindingFlags.Static).FirstOrDefault(x => x.FieldType == typeof(Color) && x.Name != "Default" && (Color)x.GetValue(null) == f.BackgroundColor)?.Name ?? f.BackgroundColor.ToHex();
        static bool Tappable(View v) => v.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

        /// <summary>The lines an element shows: items of lists on one line each ("- a | b"), rows of a horizontal layout joined.</summary>
        static List<string> Collect(Element e, Element host)
        {
            var lines = new List<string>();
            if (!Visible(e)) return lines;
            var own = Describe(e);
            if (own != null) { if (own.Length > 0) lines.Add(own); return lines; }
            var childHost = IsItemsHost(e) ? e : host;
            foreach (var c in Children(e))
            {
                if (childHost != null && IsItemOf(c, childHost))
                {
                    var parts = Collect(c, null).Where(s => s.Length > 0).ToList();
                    if (parts.Count > 0) lines.Add("- " + string.Join(" | ", parts.Select(p => p.TrimStart('-', ' '))));
                }
                else lines.AddRange(Collect(c, childHost));
            }
            if (IsRow(e) && lines.Count > 1 && lines.Count <= 8 && lines.All(l => !l.StartsWith("- ")))
                return new List<string> { string.Join("  ", lines) };
            return lines;
        }

        // ---------------------------------------------------------------- finding things

        static string TextOf(Element e)
        {
            switch (e)
            {
                case Label l: return l.FormattedText != null ? string.Concat(l.FormattedText.Spans.Select(s => s.Text)) : l.Text;
                case Button b: return b.Text;
                case RadioButton rb: return Str(rb.Content);
                case Entry en: return en.Placeholder;
                case Editor ed: return ed.Placeholder;
                case SearchBar sb: return sb.Placeholder;
                case Frame fr when Swatch(fr) != null: return Swatch(fr);
            }
            return Children(e).Count == 0 ? Prop(e, "Text") : null;
        }

        /// <summary>Screen roots a tap can reach: the top popup covers the page.</summary>
        static List<Element> Roots()
        {
            var popup = TopPopup();
            if (popup != null) return new List<Element> { popup };
            var pages = VisiblePages();
            return pages.Count == 0 ? new List<Element>() : new List<Element> { pages.Last() };
        }

        static (string text, int index) SplitIndex(string text)
        {
            var m = System.Text.RegularExpressions.Regex.Match(text, @"^(.*?)\s+#(\d+)$");
            return m.Success ? (m.Groups[1].Value, int.Parse(m.Groups[2].Value)) : (text, 1);
        }

        /// <summary>Exact matches of the text first; else elements containing it, buttons first.</summary>
        static List<Element> Find(string text, Func<Element, string> key)
        {
            var all = Roots().SelectMany(WalkWithItems).ToList();
            var exact = all.Where(e => string.Equals(key(e)?.Trim(), text, StringComparison.OrdinalIgnoreCase)).ToList();
            if (exact.Count > 0) return exact;
            return all.Where(e => key(e)?.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0).OrderBy(e => e is Button ? 0 : 1).ToList();
        }

        /// <summary>The visible elements in screen order; notes each list item's list in itemOf.</summary>
        static List<Element> WalkWithItems(Element root)
        {
            var result = new List<Element>();
            void Go(Element e, Element host)
            {
                if (!Visible(e)) return;
                result.Add(e);
                var childHost = IsItemsHost(e) ? e : host;
                foreach (var c in Children(e))
                {
                    if (childHost != null && IsItemOf(c, childHost)) { itemOf[c] = childHost; Go(c, null); }
                    else Go(c, childHost);
                }
            }
            Go(root, null);
            return result;
        }

        // element (an item root) -> its list
        static readonly Dictionary<Element, Element> itemOf = new Dictionary<Element, Element>();

        // ---------------------------------------------------------------- commands

        /// <summary>Taps what shows <paramref name="text"/> (add " #2" for the second match): button, switch, tap gesture, list item, tab or toolbar item.</summary>
        public string Tap(string text)
        {
            var (t, n) = SplitIndex(text.Trim());
            var result = OnMain(() => TapNow(t, n), 10000, "main thread busy");
            WaitIdle();
            return result;
        }

        string TapNow(string text, int n)
        {
            if (TopPopup() == null)
            {
                var pages = VisiblePages();
                foreach (var mp in pages.OfType<MultiPage<Page>>())
                {
                    var tab = mp.Children.FirstOrDefault(c => string.Equals(c.Title, text, StringComparison.OrdinalIgnoreCase));
                    if (tab != null) { mp.CurrentPage = tab; return "tab " + tab.Title; }
                }
                var tool = pages.SelectMany(p => p.ToolbarItems).FirstOrDefault(i => string.Equals(i.Text, text, StringComparison.OrdinalIgnoreCase));
                if (tool != null) { ((IMenuItemController)tool).Activate(); return "toolbar " + tool.Text; }
            }
            itemOf.Clear();
            var hits = Find(text, e => TextOf(e) ?? e.AutomationId ?? (e is Image im && (Tappable(im) || im.Source is UriImageSource) ? Source(im.Source) : e is ImageButton ib ? Source(ib.Source) : null));
            if (hits.Count < n && WebPicture(text) is string picture) return picture;
            if (hits.Count < n) return $"nothing shows \"{text}\"" + (TopPopup() != null ? " in the popup" : "");
            var hit = hits[n - 1];
            for (Element e = hit; e != null && !(e is Page); e = e.Parent)
            {
                var done = Activate(e);
                if (done != null) return done;
                if (itemOf.TryGetValue(e, out var list)) return TapItem(list, e);
            }
            // A label names the switch or check box that follows it nearby.
            if (hit is Label)
            {
                Element branch = hit;
                for (int up = 0; up < 3 && branch.Parent != null && !(branch.Parent is Page); up++, branch = branch.Parent)
                {
                    var after = false;
                    foreach (var h in WalkWithItems(branch.Parent))
                    {
                        if (h == branch) { after = true; continue; }
                        if (after && IsToggle(h) && !IsInside(h, branch) && Activate(h) is string toggled) return toggled;
                    }
                }
            }
            return $"\"{TextOf(hit) ?? text}\" is not tappable";
        }

        /// <summary>A picture in a web page whose click calls the app (invokeCSharpAction): the hybrid web view's bridge gets its address.</summary>
        static string WebPicture(string text)
        {
            foreach (var wv in Roots().SelectMany(WalkWithItems).OfType<WebView>())
            {
                var bridge = wv.GetType().GetMethod("InvokeAction", new[] { typeof(string) });
                var tags = System.Text.RegularExpressions.Regex.Matches((wv.Source as HtmlWebViewSource)?.Html ?? "", "<img[^>]*>").Cast<System.Text.RegularExpressions.Match>().Select(m => m.Value);
                var src = tags.Where(t => t.Contains("invokeCSharpAction")).Select(t => System.Text.RegularExpressions.Regex.Match(t, "src=\"([^\"]*)\"").Groups[1].Value)
                    .FirstOrDefault(u => u.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0);
                if (bridge != null && !string.IsNullOrEmpty(src)) { bridge.Invoke(wv, new object[] { src }); return "tapped picture " + src; }
            }
            return null;
        }

        static bool IsToggle(Element e) => e is Switch || e is CheckBox || e.GetType().GetProperty("IsOn") != null || e.GetType().GetProperty("IsChecked") != null;
        static bool IsInside(Element e, Element ancestor) { for (; e != null; e = e.Parent) if (e == ancestor) return true; return false; }

        static string Activate(Element e)
        {
            switch (e)
            {
                // Only Clicked is raised, whereas a real tap on a Forms button also raises Pressed
                // and Released, which never fire here.
                case Button b when b.IsEnabled: ((IButtonController)b).SendClicked(); return "clicked " + b.Text;
                case ImageButton ib when ib.IsEnabled: ((IButtonController)ib).SendClicked(); return "clicked image button";
                case Switch s when s.IsEnabled: s.IsToggled = !s.IsToggled; return "toggled switch";
                case CheckBox c when c.IsEnabled: c.IsChecked = !c.IsChecked; return "checkbox " + (c.IsChecked ? "checked" : "unchecked");
                case RadioButton r when r.IsEnabled: r.IsChecked = true; return "radio " + Str(r.Content);
            }
            if (e is View v && v.IsEnabled)
            {
                var tap = v.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
                if (tap != null) { tap.SendTapped(v); return "tapped " + v.GetType().Name; }
                // Stand-in controls show a Forms control inside (a switch in SfSwitch...): tap that.
                if (v.GetType().Assembly != typeof(View).Assembly)
                {
                    Element inner = v;
                    for (int depth = 0; depth < 3 && Children(inner).Count == 1; depth++)
                    {
                        inner = Children(inner)[0];
                        if ((inner is Button || inner is Switch || inner is CheckBox || inner is ImageButton) && Activate(inner) is string done) return done;
                    }
                }
                // Otherwise their own click/toggle.
                foreach (var name in new[] { "SendClicked", "RaiseClicked", "PerformClick", "Toggle", "SendTapped" })
                {
                    var m = v.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, System.Type.EmptyTypes, null);
                    if (m != null && m.DeclaringType.Assembly != typeof(View).Assembly) { m.Invoke(v, null); return name + " " + v.GetType().Name; }
                }
                foreach (var flag in new[] { "IsOn", "IsChecked" })
                {
                    var p = v.GetType().GetProperty(flag);
                    if (p != null && p.CanWrite && (p.PropertyType == typeof(bool) || p.PropertyType == typeof(bool?)))
                    {
                        var on = p.GetValue(v) is bool b && b;
                        p.SetValue(v, !on);
                        return v.GetType().Name + " " + (!on ? "on" : "off");
                    }
                }
            }
            return null;
        }

        static string TapItem(Element list, Element item)
        {
            // The list stand-ins offer a public method raising ItemTapped for an item.
            var m = list.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(x => !x.IsSpecialName && x.Name.Contains("ItemTapped") && x.GetParameters().Length == 1);
            if (m == null) return "the list " + list.GetType().Name + " takes no item taps";
            m.Invoke(list, new[] { item.BindingContext });
            return "item " + string.Join(" | ", Collect(item, null).Take(3));
        }

        /// <summary>Types into the field named by AutomationId, x:Name, placeholder or the label before it.</summary>
        public string Type(string field, string text)
        {
            var result = OnMain(() =>
            {
                var target = FindField(field);
                switch (target)
                {
                    case null: return $"no field \"{field}\"";
                    case InputView iv when !iv.IsEnabled || iv.IsReadOnly: return $"field \"{field}\" is read-only";
                    // The whole text is set in one step, so TextChanged fires once rather than
                    // once per keystroke, and the field never gains focus, so Focused and
                    // Unfocused are not raised as they are when typing on a phone.
                    case InputView iv: iv.Text = text; return "typed into " + field;
                    default:
                        var p = target.GetType().GetProperty("Text");
                        if (p == null || !p.CanWrite) return $"\"{field}\" takes no text";
                        p.SetValue(target, text);
                        return "typed into " + field;
                }
            }, 10000, "main thread busy");
            WaitIdle();
            return result;
        }

        /// <summary>Presses the keyboard's enter key in a field (Entry Completed, SearchBar search).</summary>
        public string Enter(string field)
        {
            var result = OnMain(() =>
            {
                switch (FindField(field))
                {
                    case SearchBar sb: ((ISearchBarController)sb).OnSearchButtonPressed(); return "search " + sb.Text;
                    case Entry en: ((IEntryController)en).SendCompleted(); return "enter in " + field;
                    case null: return $"no field \"{field}\"";
                    default: return $"\"{field}\" takes no enter";
                }
            }, 10000, "main thread busy");
            WaitIdle();
            return result;
        }

        static bool IsField(Element e) => e is InputView || (!(e is Label) && !(e is Button) && Children(e).Count == 0 && e.GetType().GetProperty("Text")?.CanWrite == true);

        static Element FindField(string field)
        {
            var all = Roots().SelectMany(WalkWithItems).ToList();
            var fields = all.Where(IsField).ToList();
            bool Eq(string a) => string.Equals(a?.Trim(), field, StringComparison.OrdinalIgnoreCase);
            var hit = fields.FirstOrDefault(f => Eq(f.AutomationId));
            if (hit != null) return hit;
            foreach (var root in Roots())
            {
                object named = null;
                try { named = root.FindByName<object>(field); } catch (InvalidOperationException) { } // not a XAML page: no names
                if (named is Element e && fields.Contains(e)) return e;
            }
            hit = fields.FirstOrDefault(f => Eq(TextOf(f)) || Eq((f as SearchBar)?.Placeholder) || Eq(Prop(f, "Placeholder") ?? Prop(f, "Watermark")));
            if (hit != null) return hit;
            // The label just before a field names it.
            for (int i = 0; i + 1 < all.Count; i++)
                if (all[i] is Label l && Eq(TextOf(l)))
                {
                    var next = all.Skip(i + 1).FirstOrDefault(IsField);
                    if (next != null) return next;
                }
            return fields.FirstOrDefault(f => (Prop(f, "Placeholder") ?? TextOf(f))?.IndexOf(field, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        /// <summary>Pulls the first pull-to-refresh on the screen down.</summary>
        public string Pull()
        {
            var result = OnMain(() =>
            {
                foreach (var e in Roots().SelectMany(WalkWithItems))
                {
                    if (e is RefreshView rv) { rv.IsRefreshing = true; return "pulled"; }
                    var m = e.GetType().GetMethod("StartRefresh", BindingFlags.Public | BindingFlags.Instance, null, System.Type.EmptyTypes, null);
                    if (m != null) { m.Invoke(e, null); return "pulled"; }
                }
                return "nothing to pull";
            }, 10000, "main thread busy");
            WaitIdle();
            return result;
        }

        /// <summary>The back key: the top popup first, then the activity.</summary>
        public string Back()
        {
            var result = OnMain(() =>
            {
                var activity = Phone.CurrentActivity;
                if (Popup.SendBackPressed(() => activity?.OnBackPressed())) return "back (popup)";
                return activity == null ? "no activity" : "back";
            }, 10000, "main thread busy");
            WaitIdle();
            return result;
        }

        /// <summary>Answers the pending alert or action sheet with a button.</summary>
        public string Answer(string button)
        {
            if (Phone.Killed) return "the app's process is dead";
            if (Phone.PendingDialogs().Count == 0) return "no dialog is open";
            var ok = Phone.AnswerDialog(button.Trim());
            WaitIdle();
            return ok ? "answered " + button : $"no dialog has a \"{button}\" button";
        }

        /// <summary>The person taps a push notification carrying <paramref name="json"/>: MainActivity gets it (OnNewIntent, or OnCreate when not running).</summary>
        public string Notify(string json)
        {
            var intent = new Intent(Phone.AppContext, activityType).PutExtra(NotificationDataKey, json);
            intent.AddFlags(ActivityFlags.NewTask | ActivityFlags.SingleTop);
            Phone.AddNotification(json);
            Phone.StartActivity(Phone.AppContext, intent);
            WaitIdle();
            return "notification opened";
        }

        /// <summary>Changes the phone's state: network, wifi, gps, location, fingerprint, scan, notifications.</summary>
        public string Set(string what, string value)
        {
            bool on = value == "on" || value == "true" || value == "yes";
            switch (what)
            {
                case "network": Phone.NetworkOn = on; break;
                case "wifi": Phone.WifiOn = on; break;
                case "gps": Phone.GpsOn = on; break;
                case "location": Phone.LocationPermitted = on; break;
                case "notifications": Phone.NotificationsEnabled = on; break;
                case "version": Phone.VersionName = value; break;
                case "fingerprint":
                    if (!Enum.TryParse(value, true, out Plugin.Fingerprint.Abstractions.FingerprintAvailability a)) return "fingerprint: " + string.Join("|", Enum.GetNames(typeof(Plugin.Fingerprint.Abstractions.FingerprintAvailability)));
                    Phone.FingerprintAvailability = a; break;
                case "scan":
                    if (!Enum.TryParse(value, true, out Plugin.Fingerprint.Abstractions.FingerprintAuthenticationResultStatus s)) return "scan: " + string.Join("|", Enum.GetNames(typeof(Plugin.Fingerprint.Abstractions.FingerprintAuthenticationResultStatus)));
                    Phone.NextFingerprintScan = s; break;
                default: return "set network|wifi|gps|location|notifications on|off, set version X.Y.Z, set fingerprint AVAILABILITY, set scan STATUS";
            }
            return $"{what} = {value}";
        }

        public string Install(string package, bool install)
        {
            lock (Phone.InstalledPackages) { if (install) { if (!Phone.InstalledPackages.Contains(package)) Phone.InstalledPackages.Add(package); } else Phone.InstalledPackages.Remove(package); }
            return (install ? "installed " : "removed ") + package;
        }

        /// <summary>Taps the app's icon: starts MainActivity again when it has finished (the process lives on).</summary>
        public string Relaunch()
        {
            if (Phone.Killed) return "the app's process is dead: start the Device program again";
            if (Phone.CurrentActivity != null) return Resume();
            Phone.Launch(activityType);
            WaitIdle();
            return "launched";
        }

        /// <summary>Home key and back to the app.</summary>
        public string Home() { Phone.Background(); WaitIdle(); return "home"; }
        public string Resume() { Phone.Foreground(); WaitIdle(); return "resumed"; }
    }
}
