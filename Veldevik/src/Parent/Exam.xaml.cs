/*
 * Shows a parent the exams of the selected child: the constructor starts an asynchronous fetch,
 * each entry's time range is split into start and end text, and a picker is filled with the
 * distinct exam names. Picking a name filters the fetched entries to that name and binds them to
 * the exam list; the first name is picked automatically after loading. The load and the picker
 * handler share the fetched list and the name list, so filtering only has data once the load has
 * finished. A toolbar handler opens other pages chosen by the tapped item's command parameter
 * text.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using System.Linq;


namespace Veldevik.Parent
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Exam : ContentPage
    {
        ObservableCollection<ExamModel> exam = new ObservableCollection<ExamModel>();
        /// <summary>
        /// Distinct exam names in the order they first appear, so a picker index maps directly to a
        /// name here.
        /// </summary>
        List<string> examlistpickerdata = new List<string>();
        /// <summary>
        /// Every fetched entry, replaced on each load; the picker filters this list rather than
        /// asking the service again.
        /// </summary>
        List<ExamModel> examdata = new List<ExamModel>();

        public Exam()
        {
            InitializeComponent();
            GetExam();
        }

        /// <summary>
        /// async void lets the constructor start the load without waiting; the page shows empty
        /// until it completes, and the catch shows any failure in an alert.
        /// </summary>
        public async void GetExam()
        {
            try
            {
                HttpFactory httpFactory = new HttpFactory();

                // The shared session details are changed before they are serialized, so the
                // request carries the currently selected child's id.
                SelectedChildData.SessionDetails.ActiveStudentId = SelectedChildData.SelectedChild.StudentID;

                examdata = await httpFactory.GetDataAsync<List<ExamModel>>("PortalExamList", "LoginSessionDetails", "fetch", JsonConvert.SerializeObject(SelectedChildData.SessionDetails));

                foreach (var item in examdata)
                {
                    if (!string.IsNullOrEmpty(item.ExamTime))
                    {
                        // ExamTime is expected as "start-end"; each half must have at least 5
                        // characters, and only the first 5 are kept (e.g. "09:30:00-12:00:00"
                        // gives "09:30" and "12:00"). A range with no '-' or a half shorter than 5
                        // characters throws, and the catch below then abandons the whole load,
                        // leaving the picker empty, and shows the error.
                        var words = item.ExamTime.Split('-');

                        item.ExamStartTime = words[0].Substring(0, 5);
                        item.ExamEndTime = words[1].Substring(0, 5);
                    }


                    // Keeps the first occurrence of each name, for example "Term1", "Term2",
                    // "Term1" gives ["Term1", "Term2"]; both branches add only names not yet
                    // listed.
                    if (examlistpickerdata.Count == 0)
                    {
                        examlistpickerdata.Add(item.ExamName);
                    }
                    else
                    {
                        if (examlistpickerdata.Contains(item.ExamName) == false)
                        {
                            examlistpickerdata.Add(item.ExamName);
                        }
                    }
                }

                ExamListPicker.ItemsSource = examlistpickerdata;

                // With no exams, nothing is selected and the exam list gets no items source.
                if (examlistpickerdata.Count != 0)
                {
                    ExamListPicker.SelectedIndex = 0;

                    string selectedExam = examlistpickerdata[ExamListPicker.SelectedIndex];

                    // Where builds a deferred query over examdata, which runs when the list view
                    // enumerates it.
                    var filterExam = examdata.OfType<ExamModel>().Where((s) => s.ExamName == selectedExam);

                    ExamList.ItemsSource = filterExam;
                }

            }

            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "Ok");
            }
        }

        void ExamListPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                Picker picker = sender as Picker;

                // A SelectedIndex of -1, meaning no selection, makes this indexer throw; the empty
                // catch then leaves the current list unchanged.
                string selectedExam = examlistpickerdata[picker.SelectedIndex];

                var filterExam = examdata.OfType<ExamModel>().Where((s) => s.ExamName == selectedExam);

                ExamList.ItemsSource = filterExam;

            }

            catch (Exception)
            {

            }
        }

        private void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            try
            {
                // A sender that is not a ToolbarItem throws and the empty catch ignores it, while
                // a parameter that is not a string becomes null and reaches the default case.
                string clicked = (sender as ToolbarItem).CommandParameter as string;

                switch (clicked)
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

                        // Pushes a fresh instance of this page, which fetches the exams again.
                        Navigation.PushAsync(new Exam());

                        break;

                    case "Diary":

                        Navigation.PushAsync(new Diary());

                        break;

                    // "Report Card" opens Grades, while "Grade" below opens Grade.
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

                        // The alert is not awaited, so the handler returns while it is still
                        // showing.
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
