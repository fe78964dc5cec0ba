/*
 * Shows a homework's attachments in a list and lets the user save one, along with a toolbar that
 * jumps to other parent pages. The constructor that takes an ID starts an async load. The load
 * writes that ID into the shared SelectedChildData.SessionDetails, sends those details serialized
 * as JSON through HttpFactory, and binds the returned attachments to HomeworkAttachments. A row
 * tap passes its attachment to the platform's IDownloadManager. Errors from loading or saving are
 * shown as alerts.
 */
using CarouselView.FormsPlugin.Abstractions;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldevik.Parent
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomeworkAttachmentList : ContentPage
    {
        public HomeworkAttachmentList()
        {
            InitializeComponent();
        }
        public HomeworkAttachmentList(object homeworkid)
        {
            InitializeComponent();
            // GetHomeworks is async void, so the constructor returns before the request finishes;
            // the list stays empty until the await completes and ItemsSource is set.
            GetHomeworks(homeworkid);
        }

        private async void GetHomeworks(object homeworkid)
        {
            try
            {
                // The ID has to be on the session object before it is serialized below, because
                // the request is built from that serialized object. A value whose text is not a
                // valid GUID throws here and ends in the alert.
                SelectedChildData.SessionDetails.HomeWorkID = new Guid(homeworkid.ToString());
                HttpFactory httpFactory = new HttpFactory();
                List<PortalHomeWorkAttachment> homeworkList = await httpFactory.GetDataAsync<List<PortalHomeWorkAttachment>>("PortalHomeWorkAttachmentList", "LoginSessionDetails", "fetch", JsonConvert.SerializeObject(SelectedChildData.SessionDetails));
                HomeworkAttachments.ItemsSource = homeworkList;
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "Ok");
            }
        }
        /// <summary>
        /// CommandParameter is bound to the row's item, so the tap parameter is the attachment
        /// itself; a null item or null bytes end in the catch, which shows the error.
        /// </summary>
        private void Download_TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                PortalHomeWorkAttachment attachment = ((TappedEventArgs)e).Parameter as PortalHomeWorkAttachment;

                // DependencyService resolves the platform's registered IDownloadManager. The file
                // is saved under the attachment's own FileName together with its raw bytes.
                DependencyService.Get<IDownloadManager>().SaveFileToDisk(attachment.FileName, attachment.Attachment);
            }
            catch (Exception ex)
            {
                // The alert is not awaited, so the handler returns while the alert is still
                // showing.
                DisplayAlert("Error", ex.Message, "Ok");
            }
        }

        private void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The toolbar item's CommandParameter string picks the page to push. A parameter
                // that is not a string becomes null and falls to the default alert. A sender that
                // is not a ToolbarItem throws and ends in the empty catch, so nothing happens.
                switch ((sender as ToolbarItem).CommandParameter as string)
                {
                    case "Profile":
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
                    // "Report Card" opens Grades, while the "Grade" label below opens Grade, so
                    // the two labels lead to different pages.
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
            catch (Exception ex)
            {
            }
        }
    }
}
