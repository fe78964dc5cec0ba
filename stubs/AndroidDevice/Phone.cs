// Stand-in for the Android device: it gives the app a storage folder on this machine (DEVICE_STORAGE,
// default ~/.android-device) with its settings (places.txt, the places its geocoding service knows), starts the activity marked MainLauncher = true as Android's launcher
// would, prints each intent passed to StartActivity and each file saved to Downloads, and shows
// the app on the text screen.
//   dotnet run --project stubs/AndroidDevice
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Xamarin.Forms.Platform.Android;

namespace AndroidDevice
{
    public class Phone
    {
        readonly Dictionary<string, long> downloads = new Dictionary<string, long>();

        public Screen Screen { get; }
        public string DownloadFolder => Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDownloads).AbsolutePath;

        Phone(string storageFolder, TextWriter output)
        {
            System.Environment.SetEnvironmentVariable("DEVICE_STORAGE", storageFolder);
            Directory.CreateDirectory(DownloadFolder);
            string places = Path.Combine(storageFolder, "places.txt");
            if (!File.Exists(places)) File.Copy(Path.Combine(AppContext.BaseDirectory, "places.txt"), places);
            Screen = new Screen(output);
            Context.ActivityStarted = intent => Screen.Notify("intent started: " + intent);
            Screen.Printing = () => ShowDownloads(true);
            ShowDownloads(false);
        }

        /// <summary>Switches the phone on and starts the app's main launcher activity.</summary>
        public static Phone Start(string storageFolder, TextWriter output)
        {
            var phone = new Phone(storageFolder, output);
            Activity activity = (Activity)Activator.CreateInstance(MainLauncher());
            phone.Screen.Loop.Run(() => activity.PerformCreate(null));
            phone.Screen.Show();
            return phone;
        }

        static Type MainLauncher()
        {
            foreach (string file in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
            {
                Type[] types;
                try
                {
                    types = Assembly.LoadFrom(file).GetTypes();
                }
                catch (Exception)
                {
                    continue;
                }
                Type launcher = types.FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
                if (launcher != null) return launcher;
            }
            throw new InvalidOperationException("no activity is marked MainLauncher = true");
        }

        void ShowDownloads(bool notify)
        {
            foreach (FileInfo file in new DirectoryInfo(DownloadFolder).GetFiles())
            {
                if (downloads.TryGetValue(file.Name, out long stamp) && stamp == file.LastWriteTimeUtc.Ticks) continue;
                downloads[file.Name] = file.LastWriteTimeUtc.Ticks;
                if (notify) Screen.Notify("saved to Downloads: " + file.Name + " (" + file.Length + " bytes)");
            }
        }

        static void Main(string[] args)
        {
            Phone phone = Start(Android.OS.Environment.StorageFolder, Console.Out);
            phone.Screen.Run(Console.In);
        }
    }
}
