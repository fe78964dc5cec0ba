// Stand-in for the Plugin.SecureStorage package (not served here): a key-value store kept as a
// text file in the device's storage folder (DEVICE_STORAGE, as the device stand-in sets it).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Plugin.SecureStorage
{
    public static class CrossSecureStorage
    {
        public static SecureStorage Current { get; } = new SecureStorage();
    }

    public class SecureStorage
    {
        static string FilePath
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("DEVICE_STORAGE")
                    ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".android-device");
                Directory.CreateDirectory(folder);
                return Path.Combine(folder, "securestorage.txt");
            }
        }

        // One "key<TAB>value" a line; keys and values are escaped so tabs and newlines survive.
        Dictionary<string, string> Read()
        {
            var values = new Dictionary<string, string>();
            if (File.Exists(FilePath))
            {
                foreach (string line in File.ReadAllLines(FilePath))
                {
                    string[] parts = line.Split('\t');
                    if (parts.Length == 2)
                        values[Uri.UnescapeDataString(parts[0])] = Uri.UnescapeDataString(parts[1]);
                }
            }
            return values;
        }

        void Write(Dictionary<string, string> values)
        {
            File.WriteAllLines(FilePath, values.Select(v => Uri.EscapeDataString(v.Key) + "\t" + Uri.EscapeDataString(v.Value)));
        }

        public string GetValue(string key, string defaultValue = null)
        {
            return Read().TryGetValue(key, out string value) ? value : defaultValue;
        }

        public bool SetValue(string key, string value)
        {
            var values = Read();
            values[key] = value ?? "";
            Write(values);
            return true;
        }

        public bool DeleteKey(string key)
        {
            var values = Read();
            bool removed = values.Remove(key);
            Write(values);
            return removed;
        }
    }
}
