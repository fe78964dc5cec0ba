/*
 * Turns a list of gallery records into stream-backed image sources, each paired with its record
 * ID, for a carousel page. The list constructor stores the records and converts them at once. The
 * parameterless constructor only loads the XAML, so both lists stay null.
 */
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

        private void SetCarouselView()
        {
            try
            {
                imageSources = new List<ImageList>();
                // Records whose Image is null are skipped, so imageSources can be shorter than
                // imageGallery; for example, three records with a null second image give two
                // entries, carrying the first and third IDs.
                for (int i = 0; i < imageGallery.Count; i++)
                {
                    PortalGalleryList item = imageGallery[i];
                    if (item.Image != null)
                    {
                        MemoryStream stream = new MemoryStream(item.Image);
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
    /// Pairs one loadable image with the gallery record's ID.
    /// </summary>
    class ImageList
        {
        public ImageSource imageByteArray { get; set; }
        public string ImageName { get; set; }
        public Guid ID { get; set; }
        }
    }
