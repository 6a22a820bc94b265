// Stand-in for Xamarin.Forms.Platform.Android: Forms runs on the Phone's UI thread, renderers exported
// with ExportRenderer are created for the elements that the screen shows.
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target) { }
    }

    public static class Forms
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(global::Android.Content.Context activity, global::Android.OS.Bundle bundle)
        {
            if (IsInitialized)
                return;
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, Platform.Android.PhoneSystemResources>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
            IsInitialized = true;
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class PhoneSystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    class PhoneTicker : Ticker
    {
        Timer timer;
        protected override void EnableTimer() { timer = new Timer(_ => Phone.Current.Post(() => SendSignals(16)), null, 16, 16); }
        protected override void DisableTimer() { timer?.Dispose(); timer = null; }
    }

    /// <summary>The app's private storage, a folder of the phone's own.</summary>
    class AppStorage : IIsolatedStorageFile
    {
        static readonly string root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "phone-" + Environment.ProcessId)).FullName;
        static string Full(string path) => Path.Combine(root, path);

        public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));
        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));
        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));
        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => Task.FromResult<Stream>(File.Open(Full(path), mode, access));
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(File.Open(Full(path), mode, access, share));
    }

    public class PhonePlatformServices : IPlatformServices
    {
        static readonly HttpClient http = new HttpClient();

        public bool IsInvokeRequired => !Phone.Current.OnUiThread;
        public string RuntimePlatform => Device.Android;
        /// <summary>
        /// Fixed at Light in this stub, whatever theme the system is set to.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => Phone.Current.Post(action);
        public Ticker CreateTicker() => new PhoneTicker();
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => GetMD5Hash(input);
        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) =>
            size switch { NamedSize.Micro => 10, NamedSize.Small => 12, NamedSize.Large => 22, NamedSize.Title => 24, _ => 14 };
        /// <summary>
        /// Every name gives Color.Default here, so no named color resolves to a real color.
        /// </summary>
        public Color GetNamedColor(string name) => Color.Default;
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => http.GetStreamAsync(uri, cancellationToken);
        public IIsolatedStorageFile GetUserStoreForApplication() => new AppStorage();
        /// <summary>
        /// Only logs the address in this stub. On Android, Forms starts an activity that opens it.
        /// </summary>
        public void OpenUriAction(Uri uri) => Phone.Current.Log($"[handed to browser] {uri}");
        public void QuitApplication() { }
        /// <summary>
        /// Every view measures 100 by 40 here, whatever its content and constraints. On Android the
        /// size comes from measuring the view's native control.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 40));

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => Phone.Current.Post(() => { if (!callback()) timer.Dispose(); }), null, interval, interval);
        }
    }

    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        Application application;
        bool paused;

        protected void LoadApplication(Application application)
        {
            this.application = application;
            Phone.Current.Application = application;
            application.SendStart();
        }

        protected override void OnResume()
        {
            if (paused)
                application?.SendResume();
            paused = false;
        }

        protected override void OnPause()
        {
            paused = true;
            application?.SendSleep();
        }
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public TElement OldElement { get; }
        public TElement NewElement { get; }

        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }
    }

    public interface IVisualElementRenderer
    {
        void SetElement(VisualElement element);
        object NativeView { get; }
    }

    public abstract class ViewRenderer<TView, TNativeView> : IVisualElementRenderer where TView : View where TNativeView : global::Android.Views.View
    {
        protected ViewRenderer(global::Android.Content.Context context) { Context = context; }

        protected global::Android.Content.Context Context { get; }
        public TView Element { get; private set; }
        public TNativeView Control { get; private set; }
        object IVisualElementRenderer.NativeView => Control;

        protected void SetNativeControl(TNativeView control) { Control = control; }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TView> e) { }
        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e) { }

        void IVisualElementRenderer.SetElement(VisualElement element)
        {
            var old = Element;
            Element = (TView)element;
            Element.PropertyChanged += OnElementPropertyChanged;
            OnElementChanged(new ElementChangedEventArgs<TView>(old, Element));
        }
    }
}
