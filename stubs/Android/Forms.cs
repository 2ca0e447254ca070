// Stand-in for Xamarin.Forms' Android platform (Xamarin.Forms.Platform.Android): Forms.Init and
// FormsAppCompatActivity. Pages are not rendered natively: Screen draws them as text.
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static void Init(Context activity, Bundle bundle)
        {
            Device.PlatformServices = new Platform.Android.AndroidPlatformServices();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, Platform.Android.SystemResourcesProvider>();
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        protected void LoadApplication(Application application) => Screen.Show(application);
    }

    class SystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    class AndroidPlatformServices : IPlatformServices
    {
        static Looper Main => Looper.MainLooper;

        public bool IsInvokeRequired => !Main.IsCurrentThread;

        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// This stub always reports Light, whereas Xamarin.Forms on Android reports Dark when the
        /// phone's night mode is on.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => Main.Post(action);

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => Main.Post(() =>
            {
                if (callback()) timer.Change(interval, Timeout.InfiniteTimeSpan);
                else timer.Dispose();
            }), null, interval, Timeout.InfiniteTimeSpan);
        }

        // Android's sizes in sp for the named font sizes.
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10,
            NamedSize.Small => 14,
            NamedSize.Medium => 17,
            NamedSize.Large => 22,
            NamedSize.Body => 16,
            NamedSize.Caption => 12,
            NamedSize.Header => 96,
            NamedSize.Title => 24,
            NamedSize.Subtitle => 16,
            _ => 14
        };

        /// <summary>
        /// This stub always returns Color.Default, whereas Xamarin.Forms on Android maps its named
        /// platform colors to the phone's own colors.
        /// </summary>
        public Color GetNamedColor(string name) => Color.Default;

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input) =>
            string.Concat(MD5.HashData(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) =>
            await new HttpClient().GetStreamAsync(uri, cancellationToken);

        // Nothing is measured on a text screen.
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
            new SizeRequest(new Size(0, 0));

        /// <summary>
        /// The address is only printed here, whereas Xamarin.Forms on Android starts an activity
        /// with a view intent for it.
        /// </summary>
        public void OpenUriAction(Uri uri) => Console.WriteLine("[launcher] " + uri.AbsoluteUri);

        public void QuitApplication() => Screen.Close();

        public Ticker CreateTicker() => throw new NotSupportedException("no animations on a text screen");

        public IIsolatedStorageFile GetUserStoreForApplication() => new IsolatedStorage();
    }

    class IsolatedStorage : IIsolatedStorageFile
    {
        readonly IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication();

        public Task CreateDirectoryAsync(string path) => Task.Run(() => store.CreateDirectory(path));

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(store.DirectoryExists(path));

        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(store.FileExists(path));

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(store.GetLastWriteTime(path));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) =>
            Task.FromResult<Stream>(store.OpenFile(path, mode, access));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) =>
            Task.FromResult<Stream>(store.OpenFile(path, mode, access, share));
    }
}
