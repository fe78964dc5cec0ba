/*
 * The assembly attribute registers this class with Forms' DependencyService for IDownloadManager;
 * each save overwrites any file of the same name.
 */
using System.IO;
using System.Net.Http;
using Veldevik.Parent.App.Droid;

[assembly: Xamarin.Forms.Dependency(typeof(DownloadManager))]

namespace Veldevik.Parent.App.Droid
{
    /// <summary>
    /// Saves files into the device's public Downloads folder.
    /// </summary>
    public class DownloadManager : IDownloadManager
    {
        static string Downloads =>
            Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDownloads).AbsolutePath;

        public void SaveFileToDisk(string fileName, byte[] data)
        {
            File.WriteAllBytes(Path.Combine(Downloads, fileName), data);
        }

        public void SavePictureToDisk(string name, byte[] data)
        {
            // The extension is added here, so a name of "photo" is saved as photo.jpg.
            File.WriteAllBytes(Path.Combine(Downloads, name + ".jpg"), data);
        }

        /// <summary>
        /// Control returns to the caller at the await; the file appears only after the whole body
        /// has been downloaded into memory.
        /// </summary>
        public async void SaveVideoToDisk(string fileName, string url)
        {
            using (var client = new HttpClient())
            {
                File.WriteAllBytes(Path.Combine(Downloads, fileName), await client.GetByteArrayAsync(url));
            }
        }
    }
}
