// Stand-in for the Microsoft.AppCenter package (not served here): the install id, made once
// and kept in the device's storage folder (DEVICE_STORAGE, as the device stand-in sets it).
using System;
using System.IO;
using System.Threading.Tasks;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static Task<Guid?> GetInstallIdAsync()
        {
            string folder = Environment.GetEnvironmentVariable("DEVICE_STORAGE")
                ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".android-device");
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, "appcenter-installid.txt");
            if (!File.Exists(file))
                File.WriteAllText(file, Guid.NewGuid().ToString());
            return Task.FromResult<Guid?>(Guid.Parse(File.ReadAllText(file)));
        }
    }
}
