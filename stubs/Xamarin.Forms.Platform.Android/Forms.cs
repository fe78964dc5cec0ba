// Part of the stand-in for Forms' Android renderer: Forms.Init sets Forms up with no platform
// (platform services on the screen's UI loop, device info, system resources, renderers and
// dependencies registered from their attributes, the geocoding service of Maps: a plain stand-in
// answering from the known places in the device's settings), and the activity base that loads the app
// onto the text screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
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
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    /// <summary>
    /// Init connects Forms to the text screen's UI loop instead of to native Android views, so
    /// several services do less than the real platform's. The ticker never ticks, so animations
    /// don't advance. Every view measures 0 by 0, and the theme is always Light. The Maps geocoder
    /// looks an address up in places.txt in the device's storage instead of asking Android's
    /// geocoding service.
    /// </summary>
    public static class Forms
    {
        public static Context Context { get; private set; }

        public static void Init(Context activity, Bundle bundle)
        {
            Context = activity;
            Device.PlatformServices = new AndroidPlatformServices(Screen.Current.Loop);
            Device.Info = new PhoneInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            Device.SetFlags(Array.Empty<string>());
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
            Maps.Geocoder.GetPositionsForAddressAsyncFunc = address => Task.FromResult(KnownPlaces(address));
        }

        /// <summary>The device's geocoding service: the places its settings file (places.txt in its storage) knows.</summary>
        static IEnumerable<Maps.Position> KnownPlaces(string address)
        {
            string file = Path.Combine(global::Android.OS.Environment.StorageFolder, "places.txt");
            if (!File.Exists(file)) return Enumerable.Empty<Maps.Position>();
            // A place line has the form name=latitude,longitude with invariant-culture numbers,
            // and lines starting with # are skipped. Names match regardless of case and
            // surrounding spaces. A malformed number throws rather than being skipped.
            return File.ReadLines(file).Where(line => !line.StartsWith("#") && line.Contains('='))
                .Select(line => line.Split('='))
                .Where(place => place[0].Trim().Equals(address.Trim(), StringComparison.OrdinalIgnoreCase))
                .Select(place => place[1].Split(','))
                .Select(at => new Maps.Position(double.Parse(at[0], CultureInfo.InvariantCulture), double.Parse(at[1], CultureInfo.InvariantCulture)))
                .ToList();
        }

        class PhoneInfo : DeviceInfo
        {
            public override Size PixelScreenSize => new Size(1080, 1920);
            public override Size ScaledScreenSize => new Size(360, 640);
            public override double ScalingFactor => 3;
        }

        class SystemResourcesProvider : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        /// <summary>The app's private storage, a folder of the device's storage folder.</summary>
        class AppStorage : IIsolatedStorageFile
        {
            readonly string root;

            public AppStorage(string root)
            {
                this.root = root;
                Directory.CreateDirectory(root);
            }

            string Full(string path) => Path.Combine(root, path);

            public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));
            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));
            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));
            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => Task.FromResult<Stream>(File.Open(Full(path), mode, access));
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(File.Open(Full(path), mode, access, share));
        }

        class NoTicker : Ticker
        {
            protected override void EnableTimer() { }
            protected override void DisableTimer() { }
        }

        class AndroidPlatformServices : IPlatformServices
        {
            readonly UiLoop loop;

            public AndroidPlatformServices(UiLoop loop)
            {
                this.loop = loop;
            }

            public bool IsInvokeRequired => loop.IsInvokeRequired;
            public string RuntimePlatform => Device.Android;
            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public void BeginInvokeOnMainThread(Action action) => loop.Post(_ => action(), null);
            public Ticker CreateTicker() => new NoTicker();
            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
            public string GetHash(string input) => GetMD5Hash(input);

            public string GetMD5Hash(string input)
            {
                using (var md5 = MD5.Create())
                    return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
            }

            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                switch (size)
                {
                    case NamedSize.Micro: return 10;
                    case NamedSize.Small: return 14;
                    case NamedSize.Medium: return 17;
                    case NamedSize.Large: return 22;
                    default: return 14;
                }
            }

            public Color GetNamedColor(string name) => Color.Default;

            public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
            {
                using (var client = new HttpClient())
                    return new MemoryStream(await client.GetByteArrayAsync(uri, cancellationToken));
            }

            public IIsolatedStorageFile GetUserStoreForApplication() =>
                new AppStorage(Path.Combine(global::Android.OS.Environment.StorageFolder, "cache"));

            /// <summary>Android opens an address by starting a VIEW intent.</summary>
            public void OpenUriAction(Uri uri) =>
                Context.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(uri.OriginalString)));

            public void StartTimer(TimeSpan interval, Func<bool> callback) => loop.StartTimer(interval, callback);

            public void QuitApplication() { }

            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
                new SizeRequest(new Size(0, 0));
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        public void LoadApplication(Application application)
        {
            Application.SetCurrentApplication(application);
            Screen.Current.Load(application);
            application.SendStart();
        }
    }
}
