/*
 * Shows the selected child's grade report in two tabs. It fetches the child's grade records once,
 * keeps them in termBasedGrades, and fills three pickers with the distinct term and marking period
 * names. The term tab shows a three-column table for one term and marking period. The marking tab
 * shows a course-by-term grid for one marking period. The picker handlers filter the stored list
 * again and rebuild a grid; currentTerm and currentMarking hold the term tab's filter and also
 * mark that loading has finished.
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
    public partial class Grade : TabbedPage
    {
        /// <summary>
        /// Holds every record from the last fetch. The picker handlers filter this list instead of
        /// fetching again, so it must be filled before any filtering is useful.
        /// </summary>
        List<StudentGradeReportModel> termBasedGrades = new List<StudentGradeReportModel>();
        /// <summary>
        /// Stays "" until GetGrades sets it. The picker handlers treat "" as not loaded yet.
        /// </summary>
        string currentTerm = "";
        /// <summary>
        /// The marking period used by the term tab's filter. It is also the loading guard for both
        /// marking pickers.
        /// </summary>
        string currentMarking = "";
        public Grade()
        {
            InitializeComponent();
            // GetGrades is async void and is not awaited. The constructor returns at once and the
            // tabs fill in later, and any failure is shown in an alert.
            GetGrades();
        }

        /// <summary>
        /// Fetches the records, then sets each picker's items and default selection, then draws
        /// both tabs from the first term and first marking period.
        /// </summary>
        private async void GetGrades()
        {
            try
            {
                HttpFactory client = new HttpFactory();
                // Set before serializing, so the request body carries the currently selected child
                // as the active student.
                SelectedChildData.SessionDetails.ActiveStudentId = SelectedChildData.SelectedChild.StudentID;
                termBasedGrades = await client.GetDataAsync<List<StudentGradeReportModel>>("PortalStudentGradeReportList", "LoginSessionDetails", "fetch", JsonConvert.SerializeObject(SelectedChildData.SessionDetails));
                // An empty list leaves all pickers empty and both tabs blank. A null result throws
                // here and the catch shows the error.
                if (termBasedGrades.Count != 0)
                {
                    // Distinct keeps first-seen order. For example, terms "T1", "T1", "T2" give
                    // ["T1","T2"], and "T1" becomes the default.
                    var termList = termBasedGrades.Select(data => data.TermName).Distinct().ToArray();
                    pickerTerm.ItemsSource = termList;
                    pickerTerm.SelectedItem = termList[0];
                    currentTerm = termList[0];
                    // Taken from all records, not just the first term. So a term and marking pair
                    // can match no rows, and the table then shows only its header.
                    var markingList = termBasedGrades.Select(data => data.MarkingPeriodName).Distinct().ToArray();
                    pickerMarking.ItemsSource = markingList;
                    pickerMarking.SelectedItem = markingList[0];
                    currentMarking = markingList[0];
                    // The marking tab's picker shares the same array and starts on the same
                    // marking period.
                    pickerMarkingPeriod.ItemsSource = markingList;
                    pickerMarkingPeriod.SelectedItem = markingList[0];
                    // Filters by the selected child's ID as well as the first term and marking
                    // period. Records for any other ID are dropped.
                    var activestudentGrades = termBasedGrades.FindAll(student => student.StudentID == SelectedChildData.SelectedChild.StudentID && student.TermName == termList[0] && student.MarkingPeriodName == markingList[0]);
                    // Keeps every term and marking period for the child.
                    // SetMarkingBasedGradesContainer narrows this to one marking period itself.
                    var activestudentMarkingGrades = termBasedGrades.FindAll(student => student.StudentID == SelectedChildData.SelectedChild.StudentID);
                    SetTermBasedGradesContainer(activestudentGrades);
                    SetMarkingBasedGradesContainer(activestudentMarkingGrades, currentMarking);
                }

            }
            catch (Exception ex)
            {
                // Shows the exception's message, for example when the fetch fails or returns null.
                await DisplayAlert("Error", ex.Message, "Ok");
            }
        }

        /// <summary>
        /// Builds a fresh grid with one header row and then one row per record, in list order, with
        /// no merging of duplicates. It then swaps that grid into TermBasedGradesContainer. Any
        /// exception is swallowed, and the previous table stays on screen.
        /// </summary>
        private void SetTermBasedGradesContainer(List<StudentGradeReportModel> activestudentGrades)
        {
            try
            {

                var activestudentGradegrid = new Grid();
                activestudentGradegrid.ColumnDefinitions.Add(new ColumnDefinition());
                activestudentGradegrid.ColumnDefinitions.Add(new ColumnDefinition());
                activestudentGradegrid.ColumnDefinitions.Add(new ColumnDefinition());
                activestudentGradegrid.RowDefinitions.Add(new RowDefinition());
                // The row count is records plus one. For example, three records give rows 0
                // (header) to 3.
                for (int k = 0; k < activestudentGrades.Count; k++)
                {
                    activestudentGradegrid.RowDefinitions.Add(new RowDefinition());
                }
                var courseHeaderLabel = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.Center,
                    HeightRequest = 40,
                    BackgroundColor = Color.FromHex("#a4bc10"),
                    TextColor = Color.WhiteSmoke,
                    Text = " Course "
                };

                var gradePointHeaderLabel = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    HeightRequest = 40,
                    BackgroundColor = Color.FromHex("#a4bc10"),
                    TextColor = Color.WhiteSmoke,
                    Text = "Grades Point"
                };


                var gradeheaderLabel = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    HeightRequest = 40,
                    BackgroundColor = Color.FromHex("#a4bc10"),
                    TextColor = Color.WhiteSmoke,
                    Text = "Grade"
                };

                activestudentGradegrid.Children.Add(courseHeaderLabel, 0, 0);
                activestudentGradegrid.Children.Add(gradePointHeaderLabel, 1, 0);
                activestudentGradegrid.Children.Add(gradeheaderLabel, 2, 0);
                // Starts at 1 because row 0 holds the header labels.
                int i = 1;
                foreach (var student in activestudentGrades)
                {
                    var courseLabel = new Label
                    {
                        HorizontalTextAlignment = TextAlignment.Start,
                        VerticalTextAlignment = TextAlignment.Center,
                        HeightRequest = 40,
                        BackgroundColor = Color.FromHex("#03a59e"),
                        TextColor = Color.White,
                        Text = " " + student.CourseCode + " "
                    };
                    var courseScoreLabel = new Label
                    {
                        HorizontalTextAlignment = TextAlignment.Center,
                        VerticalTextAlignment = TextAlignment.Center,
                        HeightRequest = 40,
                        Text = "  " + student.CourseMarks
                    };
                    var courseGradeLabel = new Label
                    {
                        HorizontalTextAlignment = TextAlignment.Center,
                        VerticalTextAlignment = TextAlignment.Center,
                        HeightRequest = 40,
                        Text = "  " + student.LetterGrade
                    };
                    activestudentGradegrid.Children.Add(courseLabel, 0, i);
                    activestudentGradegrid.Children.Add(courseScoreLabel, 1, i);
                    activestudentGradegrid.Children.Add(courseGradeLabel, 2, i);
                    i++;
                }
                // Clearing first keeps exactly one table in the container after each rebuild.
                TermBasedGradesContainer.Children.Clear();
                TermBasedGradesContainer.Children.Add(activestudentGradegrid);

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Builds a grid for one marking period. Column 0 lists the distinct course codes, one per
        /// row. Each distinct term name adds a column, and each cell shows marks and letter grade
        /// for that course and term. An exception leaves the old grid in place.
        /// </summary>
        private void SetMarkingBasedGradesContainer(List<StudentGradeReportModel> activestudentGrades, string markingPeriod)
        {
            try
            {
                var activestudentGradegrid = new Grid();
                activestudentGradegrid.ColumnDefinitions.Add(new ColumnDefinition());
                activestudentGradegrid.RowDefinitions.Add(new RowDefinition());
                var gradeheaderLabel = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.Center,
                    HeightRequest = 40,
                    BackgroundColor = Color.FromHex("#a4bc10"),
                    TextColor = Color.WhiteSmoke,
                    Text = "  Course"
                };

                activestudentGradegrid.Children.Add(gradeheaderLabel, 0, 0);
                // Everything after this works only on the given marking period's records.
                var activestudentMarkingGrades = activestudentGrades.FindAll(data => data.MarkingPeriodName == markingPeriod);
                var columnheaders = activestudentMarkingGrades.Select(data => data.TermName).Distinct().ToList();
                // The first-seen order of course codes fixes the row order, and the lookup at the
                // cell placement depends on it.
                var courseheaders = activestudentMarkingGrades.Select(data => data.CourseCode).Distinct().ToList();
                var i = 1;
                foreach (var curriculamItem in courseheaders)
                {
                    var curriculamItemLabel = new Label
                    {
                        HorizontalTextAlignment = TextAlignment.Start,
                        VerticalTextAlignment = TextAlignment.Center,
                        HeightRequest = 40,
                        BackgroundColor = Color.FromHex("#03a59e"),
                        TextColor = Color.WhiteSmoke,
                        Text = "  " + curriculamItem
                    };
                    activestudentGradegrid.Children.Add(curriculamItemLabel, 0, i);
                    i++;
                }
                // The column index for terms. It starts at 1 because column 0 holds the course
                // names.
                var k = 1;
                for (int q = 0; q < columnheaders.Count; q++)
                {
                    activestudentGradegrid.ColumnDefinitions.Add(new ColumnDefinition());
                    var columnHeaderLabel = new Label
                    {
                        HorizontalTextAlignment = TextAlignment.Center,
                        VerticalTextAlignment = TextAlignment.Center,
                        HeightRequest = 40,
                        BackgroundColor = Color.FromHex("#a4bc10"),
                        TextColor = Color.WhiteSmoke,
                        Text = "  " + columnheaders[q]
                    };
                    activestudentGradegrid.Children.Add(columnHeaderLabel, k, 0);
                    // Picks out the records that go in this term's column.
                    var termGrades = activestudentMarkingGrades.FindAll(data => data.TermName == columnheaders[q]);
                    foreach (var grade in termGrades)
                    {
                        // Finds the row from the course's position. For example, with
                        // courseheaders ["MATH","ENG"], an ENG record gets index 1 and goes in row
                        // 2. Two records with the same course and term are both placed in the same
                        // cell.
                        var curriculumlistIndex = courseheaders.IndexOf(grade.CourseCode);
                        // CourseMarks 85 with LetterGrade "B" shows as "  85/B".
                        var scoreLabel = new Label
                        {
                            HorizontalTextAlignment = TextAlignment.Center,
                            VerticalTextAlignment = TextAlignment.Center,
                            HeightRequest = 40,
                            Text = "  " + grade.CourseMarks + "/" + grade.LetterGrade,
                        };
                        activestudentGradegrid.Children.Add(scoreLabel, k, curriculumlistIndex + 1);
                    }
                    k++;
                }
                // The new grid replaces whatever the marking tab showed before.
                MarkingPeriodGradeContainer.Children.Clear();
                MarkingPeriodGradeContainer.Children.Add(activestudentGradegrid);


            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Chooses a page by the toolbar item's CommandParameter string and pushes it without
        /// waiting for the navigation to finish. Any exception, including a failed cast of sender,
        /// is swallowed.
        /// </summary>
        private void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            try
            {
                ToolbarItem toolbarItem = (ToolbarItem)sender;
                // With "as", a parameter that isn't a string becomes null, and null matches no
                // case, so it falls to the default alert.
                var pageparam = toolbarItem.CommandParameter as string;
                switch (pageparam)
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
                    case "Report Card":
                        // "Report Card" opens Grades, a different page type from this Grade page.
                        Navigation.PushAsync(new Grades());
                        break;
                    case "Grade":
                        // Pushes a new instance of this page, which starts its own fetch in its
                        // constructor.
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
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// After loading, stores the chosen term and redraws the term tab using the current marking
        /// period.
        /// </summary>
        private void pickerTerm_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                var picker = sender as Picker;
                // Setting SelectedItem in GetGrades raises this handler before currentTerm is
                // assigned. While the field is still "", the handler does nothing, so the first
                // render comes only from GetGrades.
                if (currentTerm != "")
                {
                    currentTerm = picker.SelectedItem.ToString();
                    // Uses the stored currentMarking, so the marking picker's choice stays in
                    // force when the term changes.
                    var activestudentGrades = termBasedGrades.FindAll(student => student.StudentID == SelectedChildData.SelectedChild.StudentID && student.TermName == currentTerm && student.MarkingPeriodName == currentMarking);
                    SetTermBasedGradesContainer(activestudentGrades);
                }
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// After loading, stores the chosen marking period and redraws the term table for the
        /// current term.
        /// </summary>
        private void pickerMarking_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                var picker = sender as Picker;
                // This guard works the same way. During loading, the change raised when
                // pickerMarking gets its first item is skipped, because currentMarking is only
                // set on the line after it.
                if (currentMarking != "")
                {
                    currentMarking = picker.SelectedItem.ToString();
                    var activestudentGrades = termBasedGrades.FindAll(student => student.StudentID == SelectedChildData.SelectedChild.StudentID && student.TermName == currentTerm && student.MarkingPeriodName == currentMarking);
                    // Only the term tab is redrawn; the marking tab's grid does not follow this
                    // picker.
                    SetTermBasedGradesContainer(activestudentGrades);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Redraws the marking tab for the picked marking period. It leaves currentMarking
        /// unchanged.
        /// </summary>
        private void pickerMarkingPeriod_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                var picker = sender as Picker;
                // By the time pickerMarkingPeriod gets its first item in GetGrades,
                // currentMarking is already set. So this handler runs once during loading and
                // renders the marking tab, and GetGrades then renders it again.
                if (currentMarking != "")
                {
                    // The choice is kept to this tab; the term tab goes on filtering by the marking
                    // period its own picker shows.
                    string markingPeriod = picker.SelectedItem.ToString();
                    // Passes all of the child's records; the marking period filter is applied
                    // inside SetMarkingBasedGradesContainer.
                    var activestudentMarkingGrades = termBasedGrades.FindAll(student => student.StudentID == SelectedChildData.SelectedChild.StudentID);
                    SetMarkingBasedGradesContainer(activestudentMarkingGrades, markingPeriod);
                }
            }
            catch (Exception)
            {

            }
        }
    }



}
