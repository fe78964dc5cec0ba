/*
 * Shows the selected child's individual homework in a list, newest first, loaded once from the
 * constructor by an HTTP fetch whose request body is the serialized session details. GetHomeworks
 * first writes the active student and homework type into SelectedChildData.SessionDetails, so that
 * object still holds them after the page loads. Tapping an attachment opens that homework's
 * attachment page, selecting a row shows its description in an alert, and each toolbar item opens
 * the page named by its CommandParameter string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Veldevik.Models;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldevik.Parent
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Homework : ContentPage
    {
        public Homework()
        {
            InitializeComponent();

            // Not awaited, so the constructor returns before the fetch ends and the list stays
            // empty until ItemsSource is set.
            GetHomeworks();
        }
        /// <summary>
        /// async void, so nothing awaits it. Any failure, including a null result, is shown in an
        /// alert and leaves the list empty.
        /// </summary>
        async void GetHomeworks()
        {
            try
            {
                // These assignments must come before the serialization below, because the request
                // body is SessionDetails itself; without them the fetch would use whatever student
                // and type it last held.
                SelectedChildData.SessionDetails.ActiveStudentId = SelectedChildData.SelectedChild.StudentID;
                SelectedChildData.SessionDetails.HomeWorkType = "individual";

                HttpFactory http = new HttpFactory();
                var result = await http.GetDataAsync<List<HomeworkModel>>("PortalHomeWorkList", "LoginSessionDetails", "fetch", JsonConvert.SerializeObject(SelectedChildData.SessionDetails));

                // Sorting by Date descending puts a later homework above an earlier one. A null
                // result makes OrderByDescending throw, which leads to the alert below.
                HomeworkList.ItemsSource = result.OrderByDescending(o => o.Date);
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "Ok");
            }
        }
        async void DownloadAttachment_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The tap's parameter goes unchanged to HomeworkAttachmentList; if e is not
                // TappedEventArgs the cast throws and the empty catch hides it.
                var homeworkId = ((TappedEventArgs)e).Parameter;

                await Navigation.PushAsync(new HomeworkAttachmentList(homeworkId));
            }
            catch (Exception)
            {
            }
        }
        void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            try
            {
                var toolbarItem = (ToolbarItem)sender;

                // Matching is exact and case-sensitive: "Report Card" opens Grades while "Grade"
                // opens Grade, and a null or unlisted value reaches default. PushAsync is not
                // awaited, so its failures are not caught here.
                switch (toolbarItem.CommandParameter as string)
                {
                    case "Profile":
                        {
                            Navigation.PushAsync(new ProfilePage());
                        }
                        break;
                    case "Calendar":
                        {
                            Navigation.PushAsync(new Calendar());
                        }
                        break;
                    case "Attendance":
                        {
                            Navigation.PushAsync(new Attendance());
                        }
                        break;
                    case "Achievement":
                        {
                            Navigation.PushAsync(new Achievements());
                        }
                        break;
                    case "Address":
                        {
                            Navigation.PushAsync(new Address());
                        }
                        break;
                    case "Fee":
                        {
                            Navigation.PushAsync(new Fee());
                        }
                        break;
                    case "Exam":
                        {
                            Navigation.PushAsync(new Exam());
                        }
                        break;
                    case "Diary":
                        {
                            Navigation.PushAsync(new Diary());
                        }
                        break;
                    case "Report Card":
                        {
                            Navigation.PushAsync(new Grades());
                        }
                        break;
                    case "Grade":
                        {
                            Navigation.PushAsync(new Grade());
                        }
                        break;
                    case "Health":
                        {
                            Navigation.PushAsync(new Health());
                        }
                        break;
                    case "Homework":
                        {
                            // Pushes a fresh instance of this page, which fetches the list again.
                            Navigation.PushAsync(new Homework());
                        }
                        break;
                    case "Pocket Money":
                        {
                            Navigation.PushAsync(new PocketMoney());
                        }
                        break;
                    default:
                        {
                            DisplayAlert("Error", "Invalid Operation", "Ok");
                        }
                        break;
                }
            }
            catch (Exception)
            {
            }
        }
        async void HomeworkList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            try
            {
                if (e.SelectedItem != null)
                {
                    var _item = e.SelectedItem as HomeworkModel;

                    // Awaited first, so the row stays selected until the alert closes. Setting
                    // SelectedItem to null afterwards raises this handler again with null, which
                    // the check above skips.
                    await DisplayAlert("Description", _item.Description, "Ok");

                    ((ListView)sender).SelectedItem = null;
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
