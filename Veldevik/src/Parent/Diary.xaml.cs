/*
 * Code-behind for a diary page and its entry model. The constructor builds the layout and starts
 * an asynchronous fetch of the selected child's diary entries, which are bound to the list once
 * they arrive. Toolbar items open other pages chosen by their CommandParameter string. Tapping a
 * diary row shows that entry's notes in an alert. Before each request the shared SelectedChildData
 * session object is updated, and this change stays visible to other code that reads it.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Globalization;

namespace Veldevik.Parent
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Diary : ContentPage
    {
        public Diary()
        {
            InitializeComponent();
            // GetDiary is async void, so the constructor returns before the data arrives and the
            // list stays empty until the awaited call completes.
            GetDiary();
        }

        private async void GetDiary()
        {
            try
            {
                HttpFactory requestHandler = new HttpFactory();
                // The active student is written onto the shared session object before it is
                // serialized, so the request carries the currently selected child.
                SelectedChildData.SessionDetails.ActiveStudentId = SelectedChildData.SelectedChild.StudentID;
                // The session details travel as a JSON string, and the response is deserialized
                // into a list of DiaryModel.
                var diaryList = await requestHandler.GetDataAsync<List<DiaryModel>>("PortalDiaryList", "LoginSessionDetails", "fetch", JsonConvert.SerializeObject(SelectedChildData.SessionDetails));

                DiaryList.ItemsSource = diaryList;
            }
            catch (Exception)
            {
               
            }
        }

        private void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            try
            {
                // A null or missing parameter falls through to the default branch, while a sender
                // that is not a ToolbarItem throws and is caught below.
                var param = (sender as ToolbarItem).CommandParameter as string;
                switch (param)
                {
                    case "Profile":
                        // PushAsync is not awaited, so the handler returns as soon as navigation
                        // starts.
                        this.Navigation.PushAsync(new ProfilePage());
                        break;

                    case "Calendar":
                        this.Navigation.PushAsync(new Calendar());
                        break;

                    case "Attendance":
                        this.Navigation.PushAsync(new Attendance());
                        break;

                    case "Achievement":
                        this.Navigation.PushAsync(new Achievements());
                        break;

                    case "Address":
                        this.Navigation.PushAsync(new Address());
                        break;

                    case "Fee":
                        this.Navigation.PushAsync(new Fee());
                        break;

                    case "Exam":
                        this.Navigation.PushAsync(new Exam());
                        break;

                    // Opening another Diary runs its constructor again, which fetches the list
                    // again.
                    case "Diary":
                        this.Navigation.PushAsync(new Diary());
                        break;

                    // The "Report Card" label opens Grades, which is a different page from the one
                    // "Grade" opens.
                    case "Report Card":
                        this.Navigation.PushAsync(new Grades());
                        break;

                    case "Grade":
                        this.Navigation.PushAsync(new Grade());
                        break;

                    case "Health":
                        this.Navigation.PushAsync(new Health());
                        break;

                    case "Homework":
                        this.Navigation.PushAsync(new Homework());
                        break;

                    case "Pocket Money":
                        this.Navigation.PushAsync(new PocketMoney());
                        break;

                    default:
                        this.DisplayAlert("Error", "Invalid Operation", "Ok");
                        break;
                }
            }
            catch (Exception)
            {
               
            }
        }

        private void DiaryList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            try
            {
                // When the selection is cleared, SelectedItem is null, so reading DiaryNotes
                // throws and the catch ensures no alert appears.
                DiaryModel selectedDiaryNote = e.SelectedItem as DiaryModel;

                this.DisplayAlert("Notes", selectedDiaryNote.DiaryNotes, "Ok");
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// Json.NET fills these properties by matching response field names, and the nullable Date lets
    /// an entry without a date still load.
    /// </summary>
    class DiaryModel
    {
        public DiaryModel()
        {
        }

        /// <summary>
        /// Gets or sets the unique ID for each diary entry
        /// </summary>
        public Guid DairyID { get; set; }

        /// <summary>
        /// Gets or sets if any notes that need to be communicated to the parents
        /// </summary>
        public string DiaryNotes { get; set; }

        /// <summary>
        /// Gets or sets the date for which the diary entry has been recorded
        /// </summary>
        public Nullable<DateTime> Date { get; set; }
    }
}
