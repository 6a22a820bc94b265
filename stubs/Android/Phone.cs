// The phone stand-in: one UI thread that runs Forms, the activity's life cycle, dialogs, the HUD,
// notifications, push messages, hand-offs to other apps, and a text screen of the top page that typed
// commands act on.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Android
{
    public class Phone
    {
        public static Phone Current { get; private set; }

        public record AppManifest(string Package, string Label, string VersionName);

        /// <summary>The app's AndroidManifest.xml, which the build copies beside the app.</summary>
        public static AppManifest Manifest { get; } = ReadManifest();

        static AppManifest ReadManifest()
        {
            XNamespace android = "http://schemas.android.com/apk/res/android";
            var manifest = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml")).Root;
            return new AppManifest((string)manifest.Attribute("package"), (string)manifest.Element("application").Attribute(android + "label"),
                (string)manifest.Attribute(android + "versionName"));
        }

        public record Dialog(string Title, string Message, Android.Widget.EditText Input, List<(string Text, Action Press)> Buttons, Action Cancel);

        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        readonly Thread uiThread;
        readonly Assembly app;
        readonly List<Task> tracked = new List<Task>();
        readonly ConditionalWeakTable<Element, IVisualElementRenderer> renderers = new ConditionalWeakTable<Element, IVisualElementRenderer>();
        readonly List<Dialog> dialogs = new List<Dialog>();
        readonly List<Notification> notifications = new List<Notification>();
        readonly List<(string Label, Action Tap)> targets = new List<(string, Action)>();
        readonly List<(int Number, string Label, Action<string> Set)> fields = new List<(int, string, Action<string>)>();
        int busy;
        (string Kind, string Text) hud;
        Activity activity;
        Page shown;
        readonly object logLock = new object();
        readonly StringBuilder log = new StringBuilder();

        public Xamarin.Forms.Application Application { get; set; }
        public bool InForeground { get; private set; }
        public bool OnUiThread => Thread.CurrentThread == uiThread;

        /// <summary>Everything the phone has shown as it happened (hand-offs, HUD, dialogs, notifications, logs).</summary>
        public string Log(string line = null)
        {
            lock (logLock)
            {
                if (line != null)
                    Console.WriteLine(line);
                return log.ToString();
            }
        }

        /// <summary>Starts the UI thread; app is the assembly that holds the MainLauncher activity.</summary>
        public Phone(Assembly app)
        {
            this.app = app;
            Current = this;
            Device.PlatformServices = new PhonePlatformServices();
            Console.SetOut(new LogWriter(this, Console.Out));
            uiThread = new Thread(Loop) { IsBackground = true, Name = "UI" };
            uiThread.Start();
            MessagingCenter.Subscribe<Page, AlertArguments>(this, "Xamarin.SendAlert", (page, args) => ShowDialog(new Dialog(args.Title, args.Message, null,
                new[] { (args.Accept, true), (args.Cancel, false) }.Where(b => b.Item1 != null).Select(b => (b.Item1, (Action)(() => args.SetResult(b.Item2)))).ToList(),
                () => args.SetResult(false))));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, "Xamarin.ShowActionSheet", (page, args) => ShowDialog(new Dialog(args.Title, null, null,
                args.Buttons.Append(args.Destruction).Append(args.Cancel).Where(b => b != null).Select(b => (b, (Action)(() => args.SetResult(b)))).ToList(),
                () => args.SetResult(args.Cancel))));
        }

        class LogWriter : TextWriter
        {
            readonly Phone phone;
            readonly TextWriter console;
            public LogWriter(Phone phone, TextWriter console) { this.phone = phone; this.console = console; }
            public override Encoding Encoding => console.Encoding;
            public override void WriteLine(string value) { lock (phone.logLock) { phone.log.AppendLine(value); console.WriteLine(value); } }
            public override void Write(char value) => console.Write(value);
            public override void Write(string value) => console.Write(value);
        }

        class UiContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => Phone.Current.Post(() => d(state));
            public override void Send(SendOrPostCallback d, object state) => Phone.Current.Invoke(() => d(state));
        }

        void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new UiContext());
            foreach (var action in queue.GetConsumingEnumerable())
            {
                try
                {
                    action();
                    PageShown();
                }
                catch (Exception e)
                {
                    Log($"[crash] {e}");
                }
                finally
                {
                    Interlocked.Decrement(ref busy);
                }
            }
        }

        public void Post(Action action)
        {
            Interlocked.Increment(ref busy);
            queue.Add(action);
        }

        /// <summary>Runs an action on the UI thread and waits for it.</summary>
        public void Invoke(Action action)
        {
            if (OnUiThread)
            {
                action();
                return;
            }
            var done = new TaskCompletionSource<Exception>();
            Post(() => { try { action(); done.SetResult(null); } catch (Exception e) { done.SetResult(e); } });
            var error = done.Task.Result;
            if (error != null)
                throw new InvalidOperationException(error.Message, error);
        }

        public void Track(Task task)
        {
            lock (tracked)
                tracked.Add(task);
        }

        /// <summary>Waits, as a user would, until the UI thread and the web views have been quiet for a moment
        /// and no progress spinner is up.</summary>
        public void WaitIdle(int quietMs = 300, int maxMs = 15000)
        {
            var start = DateTime.UtcNow;
            var quietSince = DateTime.UtcNow;
            while ((DateTime.UtcNow - start).TotalMilliseconds < maxMs)
            {
                bool pending;
                lock (tracked)
                {
                    tracked.RemoveAll(t => t.IsCompleted);
                    pending = tracked.Count > 0;
                }
                bool spinning;
                lock (dialogs)
                    spinning = hud.Kind == "progress" && dialogs.Count == 0;
                if (pending || spinning || Volatile.Read(ref busy) > 0)
                    quietSince = DateTime.UtcNow;
                else if ((DateTime.UtcNow - quietSince).TotalMilliseconds >= quietMs)
                    return;
                Thread.Sleep(20);
            }
        }

        Page TopPage()
        {
            Page page = Application?.MainPage;
            if (page == null || activity == null)
                return null;
            page = page.Navigation.ModalStack.LastOrDefault() ?? page;
            while (page is IPageContainer<Page> container && container.CurrentPage != null && container.CurrentPage != page)
                page = container.CurrentPage;
            return page;
        }

        /// <summary>Sends Appearing and Disappearing as pages come and go on the screen, and lets shown pages reach the platform.</summary>
        void PageShown()
        {
            var top = InForeground ? TopPage() : null;
            if (top == shown)
                return;
            var old = shown;
            shown = top;
            old?.SendDisappearing();
            if (top != null)
            {
                for (Element e = top; e != null; e = e.Parent)
                    if (e is Page p)
                        p.IsPlatformEnabled = true;
                top.SendAppearing();
                Draw();
            }
        }

        public void Launch()
        {
            Invoke(() => StartActivity(new Intent(null, app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true))));
        }

        public void StartActivity(Intent intent)
        {
            if (intent.Component != null)
            {
                Invoke(() =>
                {
                    // Only one activity is kept. A second start of the component without SingleTop
                    // just resumes it, whereas Android's standard launch mode would create a new
                    // instance.
                    if (activity == null)
                    {
                        activity = (Activity)Activator.CreateInstance(intent.Component);
                        activity.Create(intent);
                    }
                    else if (intent.Flags.HasFlag(ActivityFlags.SingleTop))
                        activity.NewIntent(intent);
                    Resume();
                });
                return;
            }
            string data = intent.Data?.ToString();
            if (intent.Action == Intent.ActionView)
                Log($"[handed to {(data.StartsWith("tel:") ? "dialer" : "browser")}] {data}");
            else
                Log($"[handed to {(data?.Contains("calendar") == true ? "calendar" : "another app")}] {intent.Action} {data} " +
                    string.Join(", ", intent.Extras?.KeySet().Select(k => $"{k}={intent.Extras.Get(k)}") ?? new string[0]));
        }

        void Resume()
        {
            if (InForeground)
                return;
            InForeground = true;
            activity.Resume();
        }

        public void Home()
        {
            Invoke(() =>
            {
                if (!InForeground || activity == null)
                    return;
                InForeground = false;
                activity.Pause();
            });
        }

        public void Close(Activity closing)
        {
            Invoke(() =>
            {
                if (closing != activity)
                    return;
                if (InForeground)
                    activity.Pause();
                InForeground = false;
                activity = null;
                dialogs.Clear();
                Log("[app closed]");
            });
        }

        public void ShowDialog(Dialog dialog)
        {
            lock (dialogs)
                dialogs.Add(dialog);
            Log($"[dialog] {dialog.Title}: {dialog.Message} {string.Join(" ", dialog.Buttons.Select(b => "[" + b.Text + "]"))}");
        }

        public void ShowHud(string kind, string text, TimeSpan? timeout)
        {
            var current = (kind, text);
            hud = current;
            if (kind != null && !string.IsNullOrEmpty(text))
                Log($"[HUD {kind}] {text}");
            if (timeout != null)
                Task.Delay(timeout.Value).ContinueWith(_ => { if (hud == current) hud = default; });
        }

        public void Notify(int id, Notification notification)
        {
            notification.Id = id;
            lock (notifications)
            {
                notifications.RemoveAll(n => n.Id == id);
                notifications.Add(notification);
            }
            Log($"[notification] {notification.Title}: {notification.Text}");
        }

        Firebase.Messaging.FirebaseMessagingService Service() => (Firebase.Messaging.FirebaseMessagingService)Activator.CreateInstance(
            app.GetTypes().First(t => t.GetCustomAttribute<ServiceAttribute>() != null && typeof(Firebase.Messaging.FirebaseMessagingService).IsAssignableFrom(t)));

        /// <summary>A push message delivered to the app's messaging service, on a worker thread as Firebase does.</summary>
        public void Push(IDictionary<string, string> data) => Track(Task.Run(() => Service().OnMessageReceived(new Firebase.Messaging.RemoteMessage(data))));

        public void NewToken(string token) => Track(Task.Run(() => Service().OnNewToken(token)));

        /// <summary>The text screen: the top page, or the launcher when the app is not in front, then dialogs and the HUD.</summary>
        public string Screen()
        {
            string text = null;
            Invoke(() => text = Draw());
            return text;
        }

        string Draw()
        {
            targets.Clear();
            fields.Clear();
            var sb = new StringBuilder();
            var page = InForeground ? TopPage() : null;
            if (page == null)
            {
                sb.AppendLine("=== Home screen ===");
                lock (notifications)
                    for (int i = 0; i < notifications.Count; i++)
                    {
                        var n = notifications[i];
                        sb.AppendLine(Target($"notification: {n.Title}: {n.Text}", () => OpenNotification(n)));
                    }
                sb.AppendLine(Target(Manifest.Label, () => { if (activity == null) Launch(); else Invoke(Resume); }));
            }
            else
            {
                bool back = page.Navigation.NavigationStack.Count > 1 && NavigationPage.GetHasBackButton(page);
                sb.AppendLine($"=== {(back ? "< " : "")}{page.Title} ===");
                var toolbar = page.ToolbarItems.Select(item => Target(item.Text, () => ((IMenuItemController)item).Activate()));
                if (toolbar.Any())
                    sb.AppendLine(string.Join(" ", toolbar));
                Draw(page, sb);
            }
            lock (dialogs)
                foreach (var dialog in dialogs)
                {
                    sb.AppendLine($"--- {dialog.Title} ---");
                    if (!string.IsNullOrEmpty(dialog.Message))
                        sb.AppendLine(dialog.Message);
                    if (dialog.Input != null)
                        sb.AppendLine(Field("input", dialog.Input.Text, text => dialog.Input.Text = text));
                    sb.AppendLine(string.Join(" ", dialog.Buttons.Select(b => Target(b.Text, () => Answer(dialog, b.Press)))));
                }
            if (hud.Kind != null)
                sb.AppendLine($"[HUD {hud.Kind}{(string.IsNullOrEmpty(hud.Text) ? "" : ": " + hud.Text)}]");
            return sb.ToString();
        }

        string Target(string label, Action tap)
        {
            targets.Add((label, tap));
            return $"[{targets.Count}: {label}]";
        }

        string Field(string placeholder, string text, Action<string> set)
        {
            targets.Add((placeholder, null));
            fields.Add((targets.Count, placeholder, set));
            return $"[{targets.Count}: {placeholder}: {text}]";
        }

        void Answer(Dialog dialog, Action press)
        {
            lock (dialogs)
                dialogs.Remove(dialog);
            press();
        }

        void OpenNotification(Notification n)
        {
            lock (notifications)
                if (n.AutoCancel)
                    notifications.Remove(n);
            n.ContentIntent.Send();
        }

        static string Describe(ImageSource source) => source switch
        {
            FileImageSource file => file.File,
            UriImageSource uri => uri.Uri?.ToString(),
            FontImageSource font => "icon " + (string.IsNullOrEmpty(font.Glyph) ? "(none)" : string.Join("", font.Glyph.Select(c => $"U+{(int)c:X4}"))),
            _ => null,
        };

        /// <summary>The text of an element and its children on one line, for tiles and list rows.</summary>
        string Inline(Element element)
        {
            var sb = new StringBuilder();
            Draw(element, sb, inline: true);
            return string.Join(" ", sb.ToString().Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0));
        }

        void Draw(Element element, StringBuilder sb, bool inline = false)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return;
            if (!inline && element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is TapGestureRecognizer tap)
            {
                sb.AppendLine(Target(Inline(element), () => tap.SendTapped(view)));
                return;
            }
            switch (element)
            {
                case Label label:
                    if (!string.IsNullOrEmpty(label.Text))
                        sb.AppendLine(label.Text);
                    return;
                case Button button:
                    sb.AppendLine((inline ? "[" + button.Text + "]" : Target(button.Text, button.SendClicked)));
                    return;
                case Entry entry:
                    sb.AppendLine(Field(entry.Placeholder, entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text, text => entry.Text = text));
                    return;
                case SearchBar search:
                    sb.AppendLine(Field(search.Placeholder, search.Text, text => search.Text = text));
                    return;
                case Image image:
                    string source = Describe(image.Source);
                    if (source != null)
                        sb.AppendLine($"(image {source})");
                    return;
                case ListView list:
                    var cells = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
                    for (int i = 0; i < cells.Count; i++)
                    {
                        int index = i;
                        var cell = cells[i];
                        string row = cell is ViewCell viewCell ? Inline(viewCell.View) : cell is TextCell textCell ? textCell.Text : cell.ToString();
                        sb.AppendLine(Target(row, () => list.NotifyRowTapped(index, cell)));
                    }
                    return;
            }
            if (element is VisualElement rendered && Registrar.Registered.GetHandlerType(element.GetType()) is Type handler
                && typeof(IVisualElementRenderer).IsAssignableFrom(handler))
            {
                if (!renderers.TryGetValue(element, out var renderer))
                {
                    renderer = (IVisualElementRenderer)Activator.CreateInstance(handler, activity);
                    renderers.Add(element, renderer);
                    renderer.SetElement(rendered);
                }
                if (renderer.NativeView is Android.Webkit.WebView web)
                {
                    sb.AppendLine($"<web {web.Url}> {web.PageTitle}");
                    foreach (var line in web.PageText.Split('\n'))
                        sb.AppendLine("  " + line);
                    foreach (var link in web.Links)
                        sb.AppendLine("  " + Target("link: " + link.Text, () => web.Follow(link.Url)));
                    return;
                }
            }
            foreach (var child in ((IElementController)element).LogicalChildren)
                Draw(child, sb, inline);
        }

        /// <summary>Carries out one typed command; see Help.</summary>
        public void Execute(string line)
        {
            string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return;
            string rest = words.Length > 1 ? words[1].Trim() : "";
            Screen();
            switch (words[0].ToLowerInvariant())
            {
                case "tap":
                    Invoke(FindTarget(rest));
                    break;
                case "type":
                    string[] parts = rest.Split(' ', 2);
                    var field = fields.FirstOrDefault(f => f.Number.ToString() == parts[0] || (f.Label ?? "").StartsWith(parts[0], StringComparison.OrdinalIgnoreCase));
                    if (field.Set == null && fields.Count > 0)
                        (field, parts) = (fields.Last(), new[] { "", rest });
                    if (field.Set == null)
                        throw new ArgumentException("no field to type into");
                    Invoke(() => field.Set(parts.Length > 1 ? parts[1] : ""));
                    break;
                case "back":
                    Invoke(Back);
                    break;
                case "home":
                    Home();
                    break;
                case "open":
                    if (activity == null) Launch(); else Invoke(Resume);
                    break;
                case "push":
                    Push(rest.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split('=', 2))
                        .ToDictionary(p => p[0], p => p.Length > 1 ? p[1].Replace('_', ' ') : ""));
                    break;
                case "token":
                    NewToken(rest);
                    break;
                case "offline":
                    Plugin.Connectivity.CrossConnectivity.Current.IsConnected = false;
                    break;
                case "online":
                    Plugin.Connectivity.CrossConnectivity.Current.IsConnected = true;
                    break;
                default:
                    throw new ArgumentException("unknown command: " + words[0]);
            }
            WaitIdle();
        }

        public const string Help = "commands: tap N|TEXT, type N|FIELD TEXT (or type TEXT into the last field), back, home, open, " +
            "push key=value ... (_ for spaces), token TOKEN, offline, online, quit";

        Action FindTarget(string what)
        {
            if (int.TryParse(what, out int n) && n >= 1 && n <= targets.Count)
                return targets[n - 1].Tap ?? (() => { });
            var match = targets.FirstOrDefault(t => t.Tap != null && string.Equals(t.Label, what, StringComparison.OrdinalIgnoreCase));
            if (match.Tap == null)
                match = targets.FirstOrDefault(t => t.Tap != null && t.Label.Contains(what, StringComparison.OrdinalIgnoreCase));
            return match.Tap ?? throw new ArgumentException("nothing to tap: " + what);
        }

        void Back()
        {
            lock (dialogs)
            {
                var dialog = dialogs.LastOrDefault();
                if (dialog != null)
                {
                    if (dialog.Cancel != null)
                        Answer(dialog, dialog.Cancel);
                    return;
                }
            }
            if (activity == null || !InForeground)
                return;
            var main = Application.MainPage;
            if (main.Navigation.ModalStack.Count > 0)
                main.Navigation.PopModalAsync();
            else if (!main.SendBackButtonPressed())
                Close(activity);
        }
    }
}
