using System;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Veldevik.Parent;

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
                Bitmap bmp = BitmapFactory.DecodeByteArray(imageData, 0, imageData.Length);

             
                

                // The file always lands in the public Downloads folder as "logo.jpeg", overwriting
                // the previous share each time.
                Java.IO.File file = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDownloads + Java.IO.File.Separator + "logo.jpeg");
               
                using (var os = new System.IO.FileStream(file.AbsolutePath, System.IO.FileMode.Create))
                {
                   
                    // Writes JPEG data at quality 100, as the name and the intent type say.
                    bmp.Compress(Bitmap.CompressFormat.Jpeg, 100, os);
                }
                // A content:// address from the app's file provider, readable by the app the user
                // picks; Android 7 and later refuse a file:// one.
                shareIntent.PutExtra(Intent.ExtraStream, AndroidX.Core.Content.FileProvider.GetUriForFile(Xamarin.Forms.Forms.Context, Xamarin.Forms.Forms.Context.PackageName + ".fileprovider", file));
                shareIntent.AddFlags(ActivityFlags.GrantReadUriPermission);
                Xamarin.Forms.Forms.Context.StartActivity(Intent.CreateChooser(shareIntent, "Share Image"));
            }
            catch { }
        }
    }
}
