/*
 * Page that shows one picture: the url constructor points the XAML ImageViewer at it, and the
 * other constructor only sets the back button title.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldevik
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ImageGalleryView : ContentPage
	{
		public ImageGalleryView()
		{
			InitializeComponent();
			NavigationPage.SetBackButtonTitle(this, "Back");
		}
		public ImageGalleryView(string url)
		{
			InitializeComponent();
			ImageViewer.Source = url;
		
		}
	}
}
