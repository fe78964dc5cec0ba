/*
 * Pairs an image with a text label; its three properties read and write the inner elements
 * directly and keep no state of their own.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldevik.Parent.App
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImageButton : ContentView
    {

        public ImageButton()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Plain CLR properties, so XAML can set them but not bind them.
        /// </summary>
        public ImageSource ImageName
        {
            get { return imageName.Source; }
            set { imageName.Source = value; }
        }

        public string MenuText
        {
            get { return menuText.Text; }
            set { menuText.Text = value; }
        }

        public Color MenuTextColor
        {
            get { return menuText.TextColor; }
            set { menuText.TextColor = value; }
        }

    }
}
