/*
 * Shows gallery images in a swipeable carousel that opens at the tapped image, and shares or saves
 * whichever image is currently shown. The list constructor fills the carousel and moves it to the
 * selected item's Counter. Handle_PositionSelected keeps selectedimage in step with the carousel
 * by matching each new position to an item's Counter. The share and download handlers pass those
 * bytes to the platform's IShareImage and IDownloadManager services through DependencyService.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CarouselView.FormsPlugin.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldevik.Parent.App
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GalleryCarouselView : ContentPage
    {
        int index;
        /// <summary>
        /// Bytes of the image currently in view; the share and download handlers read this field.
        /// </summary>
        byte[] selectedimage;
        List<PortalGalleryList> galleryImages;
        public GalleryCarouselView()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "Back");
        }

        public GalleryCarouselView(List<PortalGalleryList> imageGallery, PortalGalleryList SelectedImage)
        {
            InitializeComponent();
            selectedimage = SelectedImage.Image;
            galleryImages = imageGallery;
            GalleryCarousel.ItemsSource = galleryImages;
            // Counter is used directly as the carousel position, so it must equal the item's index
            // in imageGallery; for example, Counter 3 opens on the fourth image.
            GalleryCarousel.Position = SelectedImage.Counter;
            index = SelectedImage.Counter;
        }

        void Handle_PositionSelected(object sender, PositionSelectedEventArgs e)//The 'Carousel View' has changed  the position.
        {
            // If no item's Counter equals the new position, selectedimage keeps the previously
            // shown image.
            var currentImage = galleryImages.Where(cond => cond.Counter == e.NewValue).FirstOrDefault();
            if (currentImage != null)
            {
                selectedimage = currentImage.Image;
            }
        }

        void Handle_Scrolled(object sender, CarouselView.FormsPlugin.Abstractions.ScrolledEventArgs e) //while swipe carosel
        {

        }

        private void ShareButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                DependencyService.Get<IShareImage>().Share("image", selectedimage);
            }
            catch (Exception ex)
            {

            }
        }

        private void DownloadButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Nothing is saved until image bytes have been set.
                if (selectedimage != null)
                {
                    if (Device.OS == TargetPlatform.iOS)
                    {
                        DisplayAlert("Alert!", "Downloaded Image Successfully", "ok");
                        DependencyService.Get<IDownloadManager>().SavePictureToDisk("image", selectedimage);
                    }
                    else
                    {

                        DependencyService.Get<IDownloadManager>().SavePictureToDisk("image", selectedimage);
                    }

                }
            }
            catch (Exception ex)
            {
                // Any exception from resolving or running the download service is shown to the
                // user in an alert.
                DisplayAlert("Error", ex.Message, "Ok");
            }
        }
    }
}
