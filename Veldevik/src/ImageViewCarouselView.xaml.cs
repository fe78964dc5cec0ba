using System;
using System.Collections.Generic;
using System.IO;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Veldevik.Parent;

namespace Veldevik
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImageViewCarouselView : ContentPage
    {
        List<PortalGalleryList> imageGallery;
        List<ImageList> imageSources;
        public ImageViewCarouselView()
        {
            InitializeComponent();
        }
        public ImageViewCarouselView(List<PortalGalleryList> imageGallery)
        {
            InitializeComponent();
            this.imageGallery = imageGallery;
            SetCarouselView();
        }

        /// <summary>
        /// Builds imageSources from the gallery items. Any exception is swallowed, so a failure
        /// leaves the list partly filled and the page shows nothing.
        /// </summary>
        private void SetCarouselView()
        {
            try
            {
               // This template is never attached to a view. Its Image is also never added to the
               // StackLayout it returns.
               var containerTemplate = new DataTemplate(() =>
                {
                    var grid = new StackLayout();
                    var image = new Image() { WidthRequest = 80, HeightRequest = 80, Aspect = Aspect.Fill };
                    image.SetBinding(Image.SourceProperty, ".");
                    return new ViewCell() { View = grid };
                });

                imageSources = new List<ImageList>();
                for (int i = 0; i < imageGallery.Count; i++)
                {
                    PortalGalleryList item = imageGallery[i];
                    // This first stream is replaced whenever Image is present and left unused when
                    // it is null.
                    MemoryStream stream = new MemoryStream();

                    // Items with no image bytes are skipped, so imageSources can be shorter than
                    // imageGallery and indexes do not line up; match entries by ID.
                    if (item.Image != null)
                    {
                        stream = new MemoryStream(item.Image);
                        // The lambda hands back a fresh copy of the bytes each time it is called, so
                        // every load reads the whole picture.
                        imageSources.Add(new ImageList() { imageByteArray = ImageSource.FromStream(() => new MemoryStream(stream.ToArray())), ID = item.ID }); 
                    }
                }
            }
            catch (Exception ex)
            {
            }
        
        }
    }

    /// <summary>
    /// ImageName is never set here.
    /// </summary>
    class ImageList
        {
        public ImageSource imageByteArray { get; set; }
        public string ImageName { get; set; }
        public Guid ID { get; set; }
        }
    }
