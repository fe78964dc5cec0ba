/*
 * Lists the gallery images in a flow list, and opens the carousel page when one is tapped.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldevik.Parent.App
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GalleryImagesView : ContentPage
    {
        List<PortalGalleryList> galleryImages;
        public GalleryImagesView()
        {
            InitializeComponent();
        }

        public GalleryImagesView(List<PortalGalleryList> imageGallery, bool galleryflag)
        {
            InitializeComponent();
            galleryImages = imageGallery;
            GalleryList.FlowItemsSource = galleryImages;
            // The tap handler is attached only in this constructor, so a page built with the
            // parameterless constructor shows no images and opens nothing.
            GalleryList.FlowItemTapped += GalleryList_ItemTapped;

        }
        private void GalleryList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var tappedImage = e.Item as PortalGalleryList;
            // The whole list goes with the tapped item so the carousel can show every image and
            // start at this one.
            Navigation.PushAsync(new GalleryCarouselView(galleryImages, tappedImage));
        }
    }
}
