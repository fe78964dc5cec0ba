/*
 * Opens Android's uninstall screen for the running app itself, reached from shared code through
 * the UninstallApp dependency service.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Veldevik.Parent.App.Droid;
using Xamarin.Forms;

[assembly: Xamarin.Forms.Dependency(typeof(UninstallHelper))]

namespace Veldevik.Parent.App.Droid
{
    class UninstallHelper : UninstallApp
    {
        public UninstallHelper()
        {

        }
        public void Uninstallapp()
        {
            // Any failure, such as no activity handling the intent, is swallowed, so the caller
            // gets no signal.
            try {
                var context = Forms.Context;
                var package = context.PackageManager.GetPackageInfo(context.PackageName, 0);
                string name = package.PackageName;
                // For example, package name a.b becomes package:a.b.
                Android.Net.Uri packageURI = Android.Net.Uri.Parse("package:" + name);
                Intent uninstallIntent = new Intent(Intent.ActionUninstallPackage, packageURI);
                // NewTask lets the intent start even when the context is not an Activity.
                uninstallIntent.AddFlags(ActivityFlags.NewTask);
                Forms.Context.StartActivity(uninstallIntent);
            }
            catch(Exception ex)
            {
            }
        }
    }
}
