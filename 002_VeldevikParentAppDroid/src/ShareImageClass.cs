using System;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Veldevik.Parent;

using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.Dependency(typeof(Veldevik.Parent.App.Droid.ShareImageClass))]

namespace Veldevik.Parent.App.Droid
{
    public class ShareImageClass : Android.App.Activity,IShareImage
    {
        public void Share(string filename, byte[] imageData)
        {
            // Any failure, including null image data or an undecodable image, ends the share
            // silently with no feedback.
            try
            {
                Intent shareIntent = new Intent(Intent.ActionSend);
                shareIntent.SetType("image/jpeg");
                ImageLoaderSourceHandler img = new ImageLoaderSourceHandler();
                Bitmap bmp = BitmapFactory.DecodeByteArray(imageData, 0, imageData.Length);

             
                

                // The file always lands in the public Downloads folder as "logo.jpeg", overwriting
                // the previous share each time.
                Java.IO.File file = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDownloads + Java.IO.File.Separator + "logo.jpeg");
               
                using (var os = new System.IO.FileStream(file.AbsolutePath, System.IO.FileMode.Create))
                {
                   
                    // Writes PNG data at quality 100 even though the name and the intent type say
                    // JPEG; PNG ignores the quality value.
                    bmp.Compress(Bitmap.CompressFormat.Png, 100, os);
                }
                shareIntent.PutExtra(Intent.ExtraStream, Android.Net.Uri.FromFile(file));
                Xamarin.Forms.Forms.Context.StartActivity(Intent.CreateChooser(shareIntent, "Share Image"));
            }
            catch { }
        }
    }
}
