/*
 * Entry activity marked as the main launcher: it initialises Xamarin.Forms before loading the
 * shared App, whose constructor shows the login page.
 */
using Android.App;
using Android.OS;

namespace Veldevik.Parent.App.Droid
{
    [Activity(Label = "Veldevik Parent", Icon = "@mipmap/icon", Theme = "@style/MainTheme", MainLauncher = true)]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            global::Xamarin.Forms.Forms.Init(this, bundle);
            LoadApplication(new App());
        }
    }
}
