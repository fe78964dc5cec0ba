/*
 * Shows one announcement's heading, message and attachment list, with the attachments fetched from
 * the server when the page is built from an announcement. The constructor fills in the text fields
 * at once while GetAttachments keeps running. That method hides the content and shows a loader,
 * posts the session details as JSON, binds the returned list and then reveals the content. Tapping
 * an attachment passes its file name and data to a platform download service. Toolbar items open
 * other pages chosen by their command parameter.
 */
using Veldevik.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldevik.Parent
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AnnouncementAttachmentList : ContentPage
    {
        /// <summary>
        /// This constructor leaves the heading, message and attachment list empty and starts no
        /// fetch.
        /// </summary>
        public AnnouncementAttachmentList()
        {
            InitializeComponent();
        }

        public AnnouncementAttachmentList(AnnouncementsModel announcement)
        {
            InitializeComponent();
            // GetAttachments is async void and returns at its first await, so the heading and
            // message below are set while the attachment fetch is still running.
            GetAttachments(announcement);
            heading.Text = announcement.Heading;
            message.Text = announcement.Message;



        }

        private async void GetAttachments(AnnouncementsModel announcement)
        {
            try
            {
                AnnouncementContainer.IsVisible = false;
                ActivityIndicatorLoader.IsVisible = true;
                HttpFactory httpFactory = new HttpFactory();
                var data = SelectedChildData.SessionDetails;
                data.EAttachmentType = EAttachmentType.Announcement;
                data.AnnousementID = announcement.AnnouncementID;
                 // The whole SelectedChildData.SessionDetails object is serialized to JSON and
                 // sent with the three string arguments, and the reply is deserialized into a list
                 // of PortalAttachments.
                 var list = await httpFactory.GetDataAsync<List<PortalAttachments>>("PortalAttachmentList", "LoginSessionDetails", "fetch", JsonConvert.SerializeObject(SelectedChildData.SessionDetails));
                var count = list.Count;
                foreach (var item in list)
                {
                    var name = item.FileName;
                }

                // Binding the list lets each row's tap gesture carry its own PortalAttachments
                // item as the tap parameter.
                AnnouncementAttachments.ItemsSource = list;
                AnnouncementContainer.IsVisible = true;

                ActivityIndicatorLoader.IsVisible = false;
               
            }
            catch (Exception ex)
            {
                // On failure only the loader is hidden, so the container stays hidden and the page
                // shows just the alert.
                ActivityIndicatorLoader.IsVisible = false;
                await DisplayAlert("Exception", ex.Message, "Ok");
            }
        }

        private void Download_TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                // If the tap parameter is not a PortalAttachments, the as cast yields null and the
                // next line throws, which the catch reports as an alert.
                var attachmentData = ((TappedEventArgs)e).Parameter as PortalAttachments;
                // The platform's IDownloadManager implementation is looked up through
                // DependencyService on every tap.
                DependencyService.Get<IDownloadManager>().SaveFileToDisk(attachmentData.FileName, attachmentData.Attachment);
            }
            catch(Exception ex)
            {
                // The alert is not awaited, so the handler returns while it is still showing.
                DisplayAlert("Error", ex.Message, "Ok");
            }
        }

        private void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            // The page is chosen by an exact match on the CommandParameter string, and a null or
            // unmatched value falls to the default alert; "Report Card" opens Grades, while
            // "Grade" opens Grade.
            switch (((ToolbarItem)sender).CommandParameter as string)
            {
                case "Profile":
                    // Each tap pushes a new page instance onto the navigation stack, and the push
                    // is not awaited.
                    Navigation.PushAsync(new ProfilePage());
                    break;
                case "Calendar":
                    Navigation.PushAsync(new Calendar());
                    break;
                case "Attendance":
                    Navigation.PushAsync(new Attendance());
                    break;
                case "Achievement":
                    Navigation.PushAsync(new Achievements());
                    break;
                case "Address":
                    Navigation.PushAsync(new Address());
                    break;
                case "Fee":
                    Navigation.PushAsync(new Fee());
                    break;
                case "Exam":
                    Navigation.PushAsync(new Exam());
                    break;
                case "Diary":
                    Navigation.PushAsync(new Diary());
                    break;
                case "Report Card":
                    Navigation.PushAsync(new Grades());
                    break;
                case "Grade":
                    Navigation.PushAsync(new Grade());
                    break;
                case "Health":
                    Navigation.PushAsync(new Health());
                    break;
                case "Homework":
                    Navigation.PushAsync(new Homework());
                    break;
                case "Pocket Money":
                    Navigation.PushAsync(new PocketMoney());
                    break;
                default:
                    DisplayAlert("Error", "Invalid Operation", "Ok");
                    break;
            }



        }
    }



}
