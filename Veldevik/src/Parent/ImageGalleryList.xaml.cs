/*
 * Lists a selected child's image and video gallery albums on two tabs and opens an album when it
 * is tapped. On construction it fetches both album lists through HttpFactory, passing the shared
 * SessionDetails object serialized to JSON. Albums already past their end date are dropped, and
 * the rest are bound newest-first to two list views. The tap handlers write gallery flags and an
 * ID into that same shared SessionDetails before requesting an album's contents, so the object
 * carries state from one request to the next. OnAppearing hides the loader and shows the image
 * list again, undoing what the image handler changes while it loads.
 */
using Plugin.Permissions.Abstractions;
using Veldevik.Parent.App;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Net.Http;
using Newtonsoft.Json;

namespace Veldevik.Parent
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImageGalleryList : TabbedPage
    {

        public ImageGalleryList()
        {

            InitializeComponent();

            NavigationPage.SetBackButtonTitle(this, "Back");
            // GetImageGallery is async void, so the constructor returns before any data arrives.
            // The lists fill in later, and failures show up only through the alert in its catch.
            GetImageGallery();

        }

        async void GetImageGallery() {
            try
            {

                HttpFactory httpFactory = new HttpFactory();

                /* Asssign sessions detail using global class*/
                SelectedChildData.SessionDetails.GradeLevelID = SelectedChildData.SelectedChild.GradeLevelID;
                // GradeLevelID is set on the shared session object first because both requests
                // serialize it. The two fetches run one after the other.
                List<PortalGallery> imageGallery = await httpFactory.GetDataAsync<List<PortalGallery>>("PortalImageGalleryList", "LoginSessionDetails", "fetch", JsonConvert.SerializeObject(SelectedChildData.SessionDetails));
                List<PortalGallery> videoGallery = await httpFactory.GetDataAsync<List<PortalGallery>>("PortalVideoGalleryList", "LoginSessionDetails", "fetch", JsonConvert.SerializeObject(SelectedChildData.SessionDetails));
                List<PortalGallery> imageAlbums = new List<PortalGallery>();
                
                foreach (var item in imageGallery) {
                    // Albums whose EndDate is today, or that have no end, are still shown; only
                    // those ending before today are dropped.
                    if (item.EndDate == null || item.EndDate >= DateTime.Today) {
                        var gallery = new PortalGallery();
                        gallery.AlbumTile = item.AlbumTile;
                        gallery.EndDate = item.EndDate;
                        gallery.StartDate = item.StartDate;
                        gallery.ID = item.ID;
                        gallery.GalleryPath = item.GalleryPath;
                        gallery.IsGradeLevelDependent = item.IsGradeLevelDependent;
                        gallery.IsImageGallery = item.IsImageGallery;
                        gallery.IsVideoGallery = item.IsVideoGallery;
                        imageAlbums.Add(gallery);
                    }
                    // ItemsSource is reassigned on every pass, even for dropped albums. The last
                    // pass binds all kept albums sorted by StartDate descending. With an empty
                    // response, ItemsSource is never set.
                    ImageGalleryListView.ItemsSource = imageAlbums.OrderByDescending(data => data.StartDate);
                }

                List<PortalGallery> videoAlbums = new List<PortalGallery>();
                foreach (var item in videoGallery) {
                    // Video albums use the same end-date rule as images: no EndDate, or one that
                    // is today or later.
                    if (item.EndDate == null || item.EndDate >= DateTime.Today) {
                        var gallery = new PortalGallery();
                        gallery.AlbumTile = item.AlbumTile;
                        gallery.EndDate = item.EndDate;
                        gallery.StartDate = item.StartDate;
                        gallery.ID = item.ID;
                        gallery.GalleryPath = item.GalleryPath;
                        gallery.IsGradeLevelDependent = item.IsGradeLevelDependent;
                        gallery.IsImageGallery = item.IsImageGallery;
                        gallery.IsVideoGallery = item.IsVideoGallery;
                        videoAlbums.Add(gallery);
                    }
                    VideoGalleryListView.ItemsSource = videoAlbums.OrderByDescending(data => data.StartDate);
                }
            }
            catch (System.Exception ex)
            {
                // Any exception ends the whole load. A failure on the video request leaves the
                // image list as it was already bound.
                await DisplayAlert("Error", ex.Message, "Ok");
            }
        }

        private async void ImageGalleryListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            try
            {
                

                PortalGallery data = e.SelectedItem as PortalGallery;
                // Only albums flagged as image galleries respond to a tap here.
                if (data.IsImageGallery)
                {
                    // When a GalleryPath is set, that path is opened directly and no server
                    // request is made. Clearing SelectedItem lets the same row be tapped again.
                    if (data.GalleryPath != "" && data.GalleryPath != null)
                    {
                        ((ListView)sender).SelectedItem = null;
                        await Navigation.PushAsync(new ImageGalleryView(data.GalleryPath));
                        return;
                    }
                    HttpFactory httpFactory = new HttpFactory();
                    // IsVideoGallery is cleared because the video handler may have set it on the
                    // shared session object during an earlier tap.
                    SelectedChildData.SessionDetails.IsVideoGallery = false;
                    SelectedChildData.SessionDetails.IsImageGallery = data.IsImageGallery;
                    SelectedChildData.SessionDetails.GalleryID = data.ID;
                    // The loader is shown and the list hidden while the request runs. OnAppearing
                    // reverses this on return to this page, and the catch reverses it on failure.
                    LoaderContainer.IsVisible = true;
                    ImageGalleryListView.IsVisible = false;
                    var imageGallery = await httpFactory.GetDataAsync<List<PortalGalleryList>>("PortalGalleryList", "LoginSessionDetails", "fetch", JsonConvert.SerializeObject(SelectedChildData.SessionDetails));
                    ((ListView)sender).SelectedItem = null;
                    await Navigation.PushAsync(new GalleryImagesView(imageGallery, true));
                }
            }
            catch (System.Exception ex) {
                ((ListView)sender).SelectedItem = null;
                LoaderContainer.IsVisible = false;
                ImageGalleryListView.IsVisible = true;
            }
            
        }

        private async void VideoGalleryListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            try
            {
                PortalGallery data = e.SelectedItem as PortalGallery;
                // Unlike the image handler, this one never touches the loader or list visibility,
                // so on failure it only clears the selection.
                if (data.IsVideoGallery)
                {
                    HttpFactory httpFactory = new HttpFactory();
                    SelectedChildData.SessionDetails.IsImageGallery = false;
                    SelectedChildData.SessionDetails.IsVideoGallery = data.IsVideoGallery;
                    SelectedChildData.SessionDetails.GalleryID = data.ID;
                    var videoGallery = await httpFactory.GetDataAsync<List<PortalGalleryList>>("PortalGalleryList", "LoginSessionDetails", "fetch", JsonConvert.SerializeObject(SelectedChildData.SessionDetails));
                    ((ListView)sender).SelectedItem = null;
                    await Navigation.PushAsync(new ImageGallery(videoGallery, false));
                }
            }
            catch (System.Exception ex)
            {
                ((ListView)sender).SelectedItem = null;
            }
        }

        /// <summary>
        /// Runs when this page shows again after a pushed page is popped. It resets the loader and
        /// list visibility and restores full opacity.
        /// </summary>
        protected override void OnAppearing()
        {
            LoaderContainer.IsVisible = false;
            ImageGalleryListView.IsVisible = true;
            ImageGalleryListView.Opacity = 1;

        }
    }
    }
