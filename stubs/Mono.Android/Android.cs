// Stand-in for the Android OS (Mono.Android), which can't be had here: the members the Droid
// head calls. The device's storage folder is DEVICE_STORAGE (the device stand-in sets it); the
// activity manager hands each started intent to ActivityStarted, which the device prints.
// Bitmap decodes and re-encodes for real through SkiaSharp.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using SkiaSharp;

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        /// <summary>
        /// Does nothing here; in Xamarin.Android it updates the app's resource ID values.
        /// </summary>
        public static void UpdateIdValues() { }
    }
}

namespace Android.OS
{
    public class Bundle { }

    public static class Environment
    {
        public const string DirectoryDownloads = "Download";

        /// <summary>The device's storage folder on this machine.</summary>
        public static string StorageFolder =>
            System.Environment.GetEnvironmentVariable("DEVICE_STORAGE")
            ?? Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile), ".android-device");

        public static Java.IO.File ExternalStorageDirectory => new Java.IO.File(Path.Combine(StorageFolder, "sdcard"));

        public static Java.IO.File GetExternalStoragePublicDirectory(string type)
        {
            return new Java.IO.File(Path.Combine(ExternalStorageDirectory.AbsolutePath, type));
        }
    }

    /// <summary>What Android 7 and later throw when an intent hands another app a file:// address.</summary>
    public class FileUriExposedException : Exception
    {
        public FileUriExposedException(string message) : base(message) { }
    }
}

namespace Java.IO
{
    public class File
    {
        public static readonly string Separator = "/";

        public File(string path)
        {
            AbsolutePath = Path.GetFullPath(path);
        }

        public string AbsolutePath { get; }
    }
}

namespace Android.Net
{
    public class Uri
    {
        readonly string uri;

        Uri(string uri)
        {
            this.uri = uri;
        }

        public static Uri Parse(string uriString) => new Uri(uriString);

        public override string ToString() => uri;
    }
}

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags { GrantReadUriPermission = 0x1, NewTask = 0x10000000 }

    public class Intent
    {
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ActionUninstallPackage = "android.intent.action.UNINSTALL_PACKAGE";
        public const string ExtraStream = "android.intent.extra.STREAM";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraTitle = "android.intent.extra.TITLE";

        public Intent(string action, Android.Net.Uri uri = null)
        {
            Action = action;
            Data = uri;
        }

        public string Action { get; }
        public Android.Net.Uri Data { get; }
        public string Type { get; private set; }
        public ActivityFlags Flags { get; private set; }
        public IDictionary<string, object> Extras { get; } = new Dictionary<string, object>();

        public Intent SetType(string type)
        {
            Type = type;
            return this;
        }

        public Intent PutExtra(string name, object value)
        {
            Extras[name] = value;
            return this;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public static Intent CreateChooser(Intent target, string title)
        {
            return new Intent(ActionChooser).PutExtra(ExtraIntent, target).PutExtra(ExtraTitle, title);
        }

        public override string ToString()
        {
            var parts = new List<string> { "act=" + Action };
            if (Data != null) parts.Add("dat=" + Data);
            if (Type != null) parts.Add("typ=" + Type);
            if (Flags != 0) parts.Add("flg=0x" + ((int)Flags).ToString("x"));
            parts.AddRange(Extras.Select(e => e.Key + "=" + (e.Value is Intent i ? "{ " + i + " }" : e.Value)));
            return "Intent { " + string.Join(" ", parts) + " }";
        }
    }

    public class Context
    {
        /// <summary>The activity manager: the device listens here for each intent started.</summary>
        public static Action<Intent> ActivityStarted { get; set; }

        /// <summary>The package named in the app's AndroidManifest.xml.</summary>
        public virtual string PackageName =>
            (string)XDocument.Load(Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml")).Root.Attribute("package");

        public PM.PackageManager PackageManager { get; } = new PM.PackageManager();

        public virtual void StartActivity(Intent intent)
        {
            var exposed = Values(intent).OfType<Android.Net.Uri>().FirstOrDefault(uri => uri.ToString().StartsWith("file://"));
            if (exposed != null)
                throw new Android.OS.FileUriExposedException(exposed + " exposed beyond app through ClipData.Item.getUri()");
            ActivityStarted?.Invoke(intent);
        }

        static IEnumerable<object> Values(Intent intent) =>
            intent.Extras.Values.SelectMany(value => value is Intent inner ? Values(inner) : new[] { value });
    }
}

namespace Android.Content.PM
{
    public class PackageInfo
    {
        public string PackageName { get; set; }
    }

    public class PackageManager
    {
        /// <summary>
        /// Returns info for any name, installed or not; Android throws
        /// PackageManager.NameNotFoundException for a package that isn't installed.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, int flags)
        {
            return new PackageInfo { PackageName = packageName };
        }
    }
}

namespace Android.App
{
    public class Activity : Android.Content.Context
    {
        /// <summary>
        /// Empty here, and nothing checks that an override calls it; Android throws
        /// SuperNotCalledException when an override skips the base onCreate.
        /// </summary>
        protected virtual void OnCreate(Android.OS.Bundle savedInstanceState) { }

        /// <summary>What the launcher calls to start the activity, as Android does.</summary>
        public void PerformCreate(Android.OS.Bundle savedInstanceState) => OnCreate(savedInstanceState);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        readonly uint argb;

        public Color(uint argb)
        {
            this.argb = argb;
        }

        public static Color White => new Color(0xFFFFFFFF);
        public static Color DeepSkyBlue => new Color(0xFF00BFFF);

        public int ToArgb() => unchecked((int)argb);

        public override string ToString() => "#" + argb.ToString("X8");
    }

    public class Bitmap
    {
        public enum CompressFormat { Jpeg, Png, Webp }

        internal SKBitmap Image { get; set; }

        /// <summary>
        /// Always returns true; Android returns false when it fails to write the image.
        /// </summary>
        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            var skFormat = format == CompressFormat.Png ? SKEncodedImageFormat.Png
                : format == CompressFormat.Jpeg ? SKEncodedImageFormat.Jpeg : SKEncodedImageFormat.Webp;
            using (SKData data = Image.Encode(skFormat, quality))
            {
                data.SaveTo(stream);
            }
            return true;
        }
    }

    public static class BitmapFactory
    {
        /// <summary>Null when the bytes are not an image, as on Android.</summary>
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length)
        {
            SKBitmap image = SKBitmap.Decode(new ReadOnlySpan<byte>(data, offset, length));
            return image == null ? null : new Bitmap { Image = image };
        }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable { }

    public class GradientDrawable : Drawable
    {
        public int StrokeWidth { get; private set; }
        public Color StrokeColor { get; private set; }
        public Color FillColor { get; private set; }

        public void SetStroke(int width, Color color)
        {
            StrokeWidth = width;
            StrokeColor = color;
        }

        public void SetColor(int argb)
        {
            FillColor = new Color(unchecked((uint)argb));
        }
    }
}

namespace Android.Views
{
    public class View
    {
        public Android.Graphics.Drawables.Drawable Background { get; set; }

        /// <summary>
        /// Only stored; nothing is drawn, unlike an Android view, which repaints with the new
        /// background.
        /// </summary>
        public void SetBackground(Android.Graphics.Drawables.Drawable background)
        {
            Background = background;
        }
    }
}

namespace Android.Widget
{
    public class EditText : Android.Views.View { }
}
