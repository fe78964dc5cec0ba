/*
 * Plays a video from a path or URL in a web view and, on tap, asks the platform IDownloadManager
 * service to save that video under a fixed file name. Only the path-taking constructor sets
 * videopath, so a tap on a page built without a path passes an empty string.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldevik.Parent
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VideoGallery : ContentPage
    {
        string videopath = "";
        public VideoGallery()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "Back");
        }

        protected override void OnDisappearing()
        {
            try
            {
                // Emptying the source when leaving the page stops the web view from playing in the
                // background.
                VideoWebView.Source = "";
            }
            catch(Exception ex)
            {
                
            }
        }
        public VideoGallery(string videoPath)
        {
            InitializeComponent();
            ShowVideo(videoPath);
        }
        void ShowVideo(string videoPath)
        {
            try
            {
                videopath = videoPath;
                // The same string is kept in videopath so the tap handler can download it.
                VideoWebView.Source = videoPath;
            }
            catch(Exception ex)
            {
                
            }
        }
         void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                DependencyService.Get<IDownloadManager>().SaveVideoToDisk("filename.mp4",videopath);
            }
            catch (Exception ex)
            {
                // Unlike the other handlers, failures here are shown to the user.
                DisplayAlert("Error", ex.Message, "Ok");
            }
           
        }
    }
}
