/*
 * Gives every Xamarin.Forms Entry on Android a white background with a 3-pixel deep-sky-blue
 * border, because the assembly attribute registers this renderer for the base Entry type.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Entry), typeof(Veldevik.Parent.App.Droid.RoundedEntryRendererAndroid))]

namespace   Veldevik.Parent.App.Droid
{
    public class RoundedEntryRendererAndroid : Xamarin.Forms.Platform.Android.EntryRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Entry> e)
        {
            // The base call comes first because it creates the native control that Control refers
            // to below.
            base.OnElementChanged(e);

            // Only on first attachment, when there is no previous element, so a reused renderer
            // keeps its drawable.
            if (e.OldElement == null)
            {
                GradientDrawable drawable = new GradientDrawable();
                drawable.SetStroke(3, Android.Graphics.Color.DeepSkyBlue);
                drawable.SetColor(Android.Graphics.Color.White.ToArgb());
                Control.SetBackground(drawable);

            }
            

        }
    }
}
