// Stand-in for the Plugin.LatestVersion package (not served here) and the app store behind it:
// the store names the installed version as the latest, unless a test's own call sets
// LatestVersionNumber; OpenAppInStore opens the store page of the app's package.
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Plugin.LatestVersion
{
    public static class CrossLatestVersion
    {
        public static LatestVersion Current { get; } = new LatestVersion();
    }

    public class LatestVersion
    {
        /// <summary>What the store answers as the newest version; null means the installed one.</summary>
        public string LatestVersionNumber { get; set; }

        public string InstalledVersionNumber
        {
            get { return Application.Current.GetType().Assembly.GetName().Version.ToString(); }
        }

        public Task<string> GetLatestVersionNumber()
        {
            return Task.FromResult(LatestVersionNumber ?? InstalledVersionNumber);
        }

        public Task OpenAppInStore()
        {
            Device.OpenUri(new Uri("market://details?id=" + Application.Current.GetType().Assembly.GetName().Name.ToLowerInvariant()));
            return Task.CompletedTask;
        }
    }
}
