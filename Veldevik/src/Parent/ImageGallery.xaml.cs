/*
 * Builds a photo or video gallery page in code from a list of PortalGalleryList items and adds the
 * result to ImageGalleryContainer. With galleryflag set, SetImageGallery lays the images out in a
 * five-column grid from each item's Image bytes, and a tap pushes ImageView with those bytes.
 * Otherwise each item becomes a thumbnail loaded from its Thumb URL, and a tap pushes VideoGallery
 * with the item's Path. SetImageGalleryList builds a one-column variant with a download icon per
 * image that hands the bytes to the platform's IDownloadManager. The tap handlers record the last
 * tapped image or video in the two fields before acting.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldevik.Parent
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImageGallery : ContentPage
    {
        /// <summary>
        /// Holds the bytes of the last tapped image from either grid layout; each tap handler sets
        /// it before using it.
        /// </summary>
        private byte[] selectedimage = null;
        /// <summary>
        /// Holds the URL of the last tapped video thumbnail; it is set just before VideoGallery is
        /// pushed.
        /// </summary>
        private string selectedvideo = null;
        public ImageGallery()
        {
            InitializeComponent();
        }
        public ImageGallery(List<PortalGalleryList> imageGallery, bool galleryflag)
        {
            InitializeComponent();
            // Sets the title of the back button shown on pages pushed above this one.
            NavigationPage.SetBackButtonTitle(this, "Back");
            GetImageGallery(imageGallery, galleryflag);
        }

        private void GetImageGallery(List<PortalGalleryList> imageGallery, bool galleryflag)
        {
            try
            {
                // When true, images are laid out from each item's Image bytes; when false, video
                // thumbnails are built from Thumb URLs.
                if (galleryflag)
                {
                    SetImageGallery(imageGallery);
                }
                else
                {
                    // Each video item becomes an 80x80 thumbnail in its own padded stack, added
                    // directly to ImageGalleryContainer in list order.
                    foreach (PortalGalleryList item in imageGallery)
                    {
                        TapGestureRecognizer tapGestureButton = new TapGestureRecognizer();

                        tapGestureButton.Tapped += (s, e) =>
                        {
                            try
                            {
                                // The parameter is the item's Path, assigned as CommandParameter
                                // further down. The handler is attached first but can only fire
                                // once the recognizer is added to the image.
                                string url = ((TappedEventArgs)e).Parameter as string;
                                selectedvideo = url;
                                Navigation.PushAsync(new VideoGallery(url));
                            }
                            catch (Exception ex)
                            {
                            }
                        };
                        Image objImage = new Image();
                        // new Uri throws on a null or relative Thumb. The outer catch then ends
                        // the loop, so earlier thumbnails stay on the page and the remaining items
                        // are skipped.
                        var uri = new Uri(item.Thumb);
                        objImage.Source = ImageSource.FromUri(uri);
                        objImage.WidthRequest = 80;
                        objImage.HeightRequest = 80;
                        objImage.Aspect = Aspect.Fill;
                        tapGestureButton.CommandParameter = item.Path;
                        objImage.GestureRecognizers.Add(tapGestureButton);

                        Frame frame = new Frame
                        {
                            Padding = 0,
                            CornerRadius = 0,
                            HasShadow = true,
                            Content = objImage
                        };
                        StackLayout objStackImage = new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            Padding = new Thickness(2, 2, 2, 2)
                        };
                        objStackImage.Children.Add(frame);
                        ImageGalleryContainer.Children.Add(objStackImage);
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }
        private void SetImageGalleryList(List<PortalGalleryList> imageGallery)
        {
            try
            {
                Grid objGrid = new Grid()
                {
                    RowSpacing = 2,
                    ColumnSpacing = 2
                };
                // Add Columns
                ColumnDefinition coldef = new ColumnDefinition();
                // An explicit star width means the single column takes the full width of the grid.
                coldef.Width = new GridLength(1, GridUnitType.Star);
                objGrid.ColumnDefinitions.Add(coldef);

                // Creates one row per item, because this layout has only one column.
                int rowCount = imageGallery.Count;
                for (int i = 0; i < rowCount; i++)
                {
                    RowDefinition rowDef = new RowDefinition();
                    objGrid.RowDefinitions.Add(rowDef);
                }
                int rows = 0;
                int columns = 0;
                foreach (PortalGalleryList item in imageGallery)
                {
                    TapGestureRecognizer tapGestureImageDownload = new TapGestureRecognizer();

                    tapGestureImageDownload.Tapped += (s, e) =>
                    {
                        try
                        {
                            byte[] image = ((TappedEventArgs)e).Parameter as byte[];
                            selectedimage = image;
                            if (image != null)
                            {
                                // Passes the fixed string "image" with the tapped bytes to the
                                // platform's IDownloadManager.
                                DependencyService.Get<IDownloadManager>().SavePictureToDisk("image", selectedimage);
                            }
                        }
                        catch (Exception ex)
                        {
                        }
                    };
                    StackLayout objStackImage = new StackLayout
                    {
                        Orientation = StackOrientation.Vertical
                    };
                    Image objDownload = new Image
                    {
                        Source = "https://upload.wikimedia.org/wikipedia/commons/1/1e/Download-Icon.png",
                        WidthRequest = 30,
                    };
                    // The download icon carries the item's bytes as its parameter; with a null
                    // Image, a tap does nothing.
                    tapGestureImageDownload.CommandParameter = item.Image;
                    objDownload.GestureRecognizers.Add(tapGestureImageDownload);
                    MemoryStream stream = new MemoryStream();
                    // Without image bytes the empty stream remains, so the picture has no content
                    // to load.
                    if (item.Image != null)
                    {
                        stream = new MemoryStream(item.Image);
                    }
                    Image objImage = new Image
                    {
                        Source = ImageSource.FromStream(() => new MemoryStream(stream.ToArray())),
                        Aspect = Aspect.AspectFill,
                        HorizontalOptions = LayoutOptions.Fill,
                        Margin = 5,
                    };

                    Frame frame = new Frame
                    {
                        Padding = 0,
                        CornerRadius = 0,
                        HasShadow = true,
                        Content = objImage
                    };
                    StackLayout objStackImageFrame = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Padding = new Thickness(2, 2, 2, 2)
                    };
                    objStackImageFrame.Children.Add(frame);

                    objStackImage.Children.Add(objDownload);
                    objStackImage.Children.Add(objStackImageFrame);


                    objGrid.Children.Add(objStackImage, columns, rows);
                    // columns is never changed from 0, so this branch runs for every item and rows
                    // advances each time: item 0 goes in row 0, item 1 in row 1, and so on.
                    if (columns == 0)
                    {
                        columns = 0;
                        rows++;
                    }
                }
                // The grid is added only after all cells are built, so an exception partway
                // through leaves nothing from this method on the page.
                ImageGalleryContainer.Children.Add(objGrid);
            }
            catch (Exception ex)
            {
            }
        }
        private void SetImageGallery(List<PortalGalleryList> imageGallery)
        {
            try
            {
                Grid objGrid = new Grid()
                {
                    RowSpacing = 2,
                    ColumnSpacing = 2
                };
                // Add Columns
                ColumnDefinition coldef1 = new ColumnDefinition();
                ColumnDefinition coldef2 = new ColumnDefinition();
                ColumnDefinition coldef3 = new ColumnDefinition();
                ColumnDefinition coldef4 = new ColumnDefinition();
                ColumnDefinition coldef5 = new ColumnDefinition();

                // Column definitions default to star width, so the five columns share the width
                // equally.
                objGrid.ColumnDefinitions.Add(coldef1);
                objGrid.ColumnDefinitions.Add(coldef2);
                objGrid.ColumnDefinitions.Add(coldef3);
                objGrid.ColumnDefinitions.Add(coldef4);
                objGrid.ColumnDefinitions.Add(coldef5);

                // Each row holds five cells. For example, 12 items give Math.Ceiling(2.4) = 3
                // rows, and an empty list gives 0 rows and adds an empty grid.
                double rowCount = Math.Ceiling(imageGallery.Count / 5.0);
                for (int i = 0; i < rowCount; i++)
                {
                    RowDefinition rowDef = new RowDefinition();
                    objGrid.RowDefinitions.Add(rowDef);
                }
                int rows = 0;
                int columns = 0;
                foreach (PortalGalleryList item in imageGallery)
                {
                    TapGestureRecognizer tapGestureImageDownload = new TapGestureRecognizer();

                    tapGestureImageDownload.Tapped += (s, e) =>
                    {
                        try
                        {
                            byte[] image = ((TappedEventArgs)e).Parameter as byte[];
                            selectedimage = image;
                            if (image != null)
                            {
                                MemoryStream ms = new MemoryStream(selectedimage);
                                // ImageView receives the bytes both as a stream and as the raw
                                // array.
                                Navigation.PushAsync(new ImageView(ms, selectedimage));
                            }
                        }
                        catch (Exception ex)
                        {
                        }
                    };
                    // FromStream's lambda returns a fresh copy of this stream on every call, so
                    // each load reads the item's bytes from the start.
                    MemoryStream stream = new MemoryStream();
                    if (item.Image != null)
                    {
                        stream = new MemoryStream(item.Image);
                    }
                    Image objImage = new Image
                    {
                        Source = ImageSource.FromStream(() => new MemoryStream(stream.ToArray())),
                        WidthRequest = 80,
                        HeightRequest = 80,
                        Aspect = Aspect.Fill,
                    };
                    // The bytes ride on the recognizer as CommandParameter and come back as the
                    // tap's Parameter in the handler above.
                    tapGestureImageDownload.CommandParameter = item.Image;
                    objImage.GestureRecognizers.Add(tapGestureImageDownload);

                    Frame frame = new Frame
                    {
                        Padding = 0,
                        CornerRadius = 0,
                        HasShadow = true,
                        Content = objImage
                    };
                    StackLayout objStackImageFrame = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Padding = new Thickness(2, 2, 2, 2)
                    };
                    objStackImageFrame.Children.Add(frame);

                    objGrid.Children.Add(objStackImageFrame, columns, rows);
                    columns++;
                    // Wraps to the next row after the fifth cell. With 12 items, items 0–4 fill
                    // row 0, items 5–9 fill row 1, and items 10–11 sit in columns 0 and 1 of row
                    // 2.
                    if (columns == 5)
                    {
                        columns = 0;
                        rows++;
                    }
                }
                // As in the list layout, the grid is added only once every cell is placed.
                ImageGalleryContainer.Children.Add(objGrid);
            }
            catch (Exception ex)
            {
            }
        }
    }
}
