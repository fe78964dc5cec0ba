using System.IO;
using Xamarin.Forms;

namespace Veldevik.Parent
{
    /// <summary>
    /// Shows one picture of an album full size.
    /// </summary>
    public class ImageView : ContentPage
    {
        public ImageView(Stream stream, byte[] image)
        {
            Title = "Gallery";
            Content = new Image { Source = ImageSource.FromStream(() => new MemoryStream(image)), Aspect = Aspect.AspectFit };
        }
    }
}
