// Stand-in for AndroidX.Core's FileProvider (the Xamarin.AndroidX.Core package needs Android's
// workload, which can't be had here): it hands out a content:// address for a file under one of
// the paths that the provider's meta-data in AndroidManifest.xml names, as the real one does.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace AndroidX.Core.Content
{
    public class FileProvider
    {
        public static Android.Net.Uri GetUriForFile(Android.Content.Context context, string authority, Java.IO.File file)
        {
            XNamespace android = "http://schemas.android.com/apk/res/android";
            XElement provider = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml")).Descendants("provider")
                .Single(p => (string)p.Attribute(android + "authorities") == authority);
            string paths = ((string)provider.Element("meta-data").Attribute(android + "resource")).Substring(1) + ".xml";
            foreach (XElement path in XDocument.Load(Path.Combine(AppContext.BaseDirectory, "res", paths)).Root.Elements("external-path"))
            {
                string root = Path.Combine(Android.OS.Environment.ExternalStorageDirectory.AbsolutePath, (string)path.Attribute("path")).TrimEnd('/') + "/";
                if (file.AbsolutePath.StartsWith(root))
                    return Android.Net.Uri.Parse("content://" + authority + "/" + (string)path.Attribute("name") + "/" + file.AbsolutePath.Substring(root.Length));
            }
            throw new ArgumentException("Failed to find configured root that contains " + file.AbsolutePath);
        }
    }
}
