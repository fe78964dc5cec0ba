/*
 * Builds a two-tab report-card page for the child held in the shared SelectedChildData. On
 * construction it makes two fetches to the same endpoint. They differ only in the SelectedTab
 * value written into SelectedChildData.SessionDetails. Each resulting GradesModel list becomes a
 * Grid built in code and added to a container declared in XAML. Each row's buttons carry their
 * GradesModel as CommandParameter; the click handlers read it back, append query parameters to
 * Configuration.REPORT_CARD_URL, and open the result, using the system on iOS or a pushed
 * GradesIFrame page on Android. A toolbar handler maps command strings to other pages.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Veldevik.Parent.App;
using Plugin.LatestVersion;
using Veldevik.Models;
using Newtonsoft.Json;

namespace Veldevik.Parent
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Grades : TabbedPage
    {
        /// <summary>
        /// Both fields start as empty lists and are replaced only when a fetch completes; if a
        /// fetch throws, the field keeps its earlier value.
        /// </summary>
        List<GradesModel> termBasedReportData =new List<GradesModel>();
        List<GradesModel> markingPeriodReportData = new List<GradesModel>();

        public Grades()
        {
            InitializeComponent();
            // GetGradesList is async void, so the constructor returns before any data arrives and
            // each tab fills in later, when its await completes.
            GetGradesList();
        }

        /// <summary>
        /// Loads both tabs one after the other when the page is built. An exception here stops the
        /// remaining steps, so if the term fetch throws, the marking-period tab stays empty too;
        /// the error is shown in an alert.
        /// </summary>
        public async void GetGradesList()
        {
            try
            {
                HttpFactory httpFactory = new HttpFactory();
                // SessionDetails is shared state, not a copy, so this write stays in place for any
                // other code that reads it afterwards; it makes the serialized request name the
                // selected child.
                SelectedChildData.SessionDetails.ActiveStudentId = SelectedChildData.SelectedChild.StudentID;
                // SelectedTab must be set before SerializeObject runs, because the JSON captures
                // the object's values at that call; it is the only field that differs between the
                // two requests.
                SelectedChildData.SessionDetails.SelectedTab = ActiveTab.TermReport; 

                // The first three arguments are identical for both fetches; only the serialized
                // session details, and so the SelectedTab inside them, tell the two results apart.
                termBasedReportData = await httpFactory.GetDataAsync<List<GradesModel>>
                    ("PortalReportCardList", "LoginSessionDetails", "fetch",
                    JsonConvert.SerializeObject(SelectedChildData.SessionDetails));
                
                SetTermBasedReportGrid(termBasedReportData);

                // Changed only after the first request body has been serialized, so the term
                // request still carried TermReport.
                SelectedChildData.SessionDetails.SelectedTab = ActiveTab.MarkingPeriodReport;

                markingPeriodReportData = await httpFactory.GetDataAsync<List<GradesModel>>
                    ("PortalReportCardList", "LoginSessionDetails", "fetch",
                    JsonConvert.SerializeObject(SelectedChildData.SessionDetails));

                SetMarkingPeriodReportGrid(markingPeriodReportData);

            }
            catch (Exception ex)
            {
                // Only the exception message is shown; any grid already added before the failure
                // stays on screen.
                await DisplayAlert("Error", ex.Message, "Ok");
            }
        }

        /// <summary>
        /// Lays out a three-column table of equal star widths. Row 0 holds green headers, and each
        /// course gets one row below them, with its term name and two report buttons.
        /// </summary>
        private void SetTermBasedReportGrid(List<GradesModel> coursesList)
        {
            try
            {
                Grid grid = new Grid();
                grid.VerticalOptions = LayoutOptions.StartAndExpand;
                grid.ColumnSpacing = 1;
                grid.RowSpacing = 1;

                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                // Auto rows size to their tallest child, here the 40-high label, so each filled
                // row is about 40 units tall.
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });

                // If coursesList is null, Count throws here; the empty catch below swallows it,
                // and the tab gets no grid at all.
                for (int index = 0; index < coursesList.Count; index++)
                {
                    grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                    
                }

                Label lblTermHeader = new Label();
                lblTermHeader.Text = "Term Name";
                lblTermHeader.HeightRequest = 40;
                lblTermHeader.BackgroundColor = Color.FromHex("#a4bc10");
                lblTermHeader.HorizontalTextAlignment = TextAlignment.Center;
                lblTermHeader.VerticalTextAlignment = TextAlignment.Center;

                Label lblCCEHeader = new Label();
                lblCCEHeader.Text = "CCE";
                lblCCEHeader.HeightRequest = 40;
                lblCCEHeader.BackgroundColor = Color.FromHex("#a4bc10");
                lblCCEHeader.HorizontalTextAlignment = TextAlignment.Center;
                lblCCEHeader.VerticalTextAlignment = TextAlignment.Center;

                Label lblAcademicHeader = new Label();
                lblAcademicHeader.Text = "Academics";
                lblAcademicHeader.HeightRequest = 40;
                lblAcademicHeader.BackgroundColor = Color.FromHex("#a4bc10");
                lblAcademicHeader.HorizontalTextAlignment = TextAlignment.Center;
                lblAcademicHeader.VerticalTextAlignment = TextAlignment.Center;

                grid.Children.Add(lblTermHeader, 0, 0);
                grid.Children.Add(lblCCEHeader, 1, 0);
                grid.Children.Add(lblAcademicHeader, 2, 0);

                // row is incremented before use, so the first course lands in row 1 under the
                // headers; with three courses, they fill rows 1, 2 and 3.
                int row = 0;
                foreach (var course in coursesList)
                {
                    row++;

                    Label lblTermvalue = new Label();
                    lblTermvalue.Text = course.TermName;
                    lblTermvalue.TextColor = Color.Black;
                    lblTermvalue.HeightRequest = 40;
                    lblTermvalue.BackgroundColor = Color.White;
                    lblTermvalue.HorizontalTextAlignment = TextAlignment.Center;
                    lblTermvalue.VerticalTextAlignment = TextAlignment.Center;

                    Button btnCCE = new Button();
                    btnCCE.Text = "CCE";
                    btnCCE.TextColor = Color.White;
                    btnCCE.BackgroundColor = Color.Gray;
                    btnCCE.Margin = new Thickness(2);
                    btnCCE.HeightRequest = 35;
                    // The button is always placed in its cell but hidden when the course lacks
                    // that report, leaving a blank cell while the columns stay aligned.
                    btnCCE.IsVisible = course.IsCCEReport;
                    btnCCE.Clicked += btnCCE_Clicked;
                    // No Command is set; CommandParameter serves only as a slot that hands this
                    // row's GradesModel to btnCCE_Clicked.
                    btnCCE.CommandParameter = course;

                    Button btnAcademics = new Button();
                    btnAcademics.Text = "Academics";
                    btnAcademics.TextColor = Color.White;
                    btnAcademics.BackgroundColor = Color.Gray;
                    btnAcademics.Margin = new Thickness(2);
                    btnAcademics.HeightRequest = 35;
                    btnAcademics.IsVisible = course.IsAcademicReport;
                    btnAcademics.Clicked += btnAcademics_Clicked;
                    btnAcademics.CommandParameter = course;

                    grid.Children.Add(lblTermvalue, 0, row);
                    grid.Children.Add(btnCCE, 1, row);
                    grid.Children.Add(btnAcademics, 2, row);

                }
                // Each call adds a new grid instead of replacing one, so a second call on the same
                // page would stack a second table under the first.
                TermBasedReportContainer.Children.Add(grid);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Same pattern as the term grid but with two columns: a term name and a button titled with
        /// the marking period name. The button has no visibility flag, so every row shows it.
        /// </summary>
        private void SetMarkingPeriodReportGrid(List<GradesModel> coursesList)
        {
            try
            {
                Grid grid = new Grid();
                grid.VerticalOptions = LayoutOptions.StartAndExpand;
                grid.ColumnSpacing = 1;
                grid.RowSpacing = 1;

                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });

                // As in the term grid, a null list throws here and the empty catch leaves the
                // marking-period tab blank.
                for (int index = 0; index < coursesList.Count; index++)
                {
                    grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });

                }

                Label lblTermHeader = new Label();
                lblTermHeader.Text = "Term Name";
                lblTermHeader.HeightRequest = 40;
                lblTermHeader.BackgroundColor = Color.FromHex("#a4bc10");
                lblTermHeader.HorizontalTextAlignment = TextAlignment.Center;
                lblTermHeader.VerticalTextAlignment = TextAlignment.Center;

                Label lblMarkingPeriodHeader = new Label();
                lblMarkingPeriodHeader.Text = "Marking Period";
                lblMarkingPeriodHeader.HeightRequest = 40;
                lblMarkingPeriodHeader.BackgroundColor = Color.FromHex("#a4bc10");
                lblMarkingPeriodHeader.HorizontalTextAlignment = TextAlignment.Center;
                lblMarkingPeriodHeader.VerticalTextAlignment = TextAlignment.Center;

                grid.Children.Add(lblTermHeader, 0, 0);
                grid.Children.Add(lblMarkingPeriodHeader, 1, 0);
                
                int row = 0;
                foreach (var course in coursesList)
                {
                    row++;

                    Label lblTermvalue = new Label();
                    lblTermvalue.Text = course.TermName;
                    lblTermvalue.TextColor = Color.Black;
                    lblTermvalue.HeightRequest = 40;
                    lblTermvalue.BackgroundColor = Color.White;
                    lblTermvalue.HorizontalTextAlignment = TextAlignment.Center;
                    lblTermvalue.VerticalTextAlignment = TextAlignment.Center;

                    Button btnMarkingPeriod = new Button();
                    btnMarkingPeriod.Text = course.MarkingPeriodName;
                    btnMarkingPeriod.TextColor = Color.White;
                    btnMarkingPeriod.BackgroundColor = Color.Gray;
                    btnMarkingPeriod.Margin = new Thickness(2);
                    btnMarkingPeriod.HeightRequest = 35;
                    btnMarkingPeriod.Clicked += btnMarkingPeriod_Clicked;
                    // Carries the row's GradesModel, whose MarkingPeriodID
                    // btnMarkingPeriod_Clicked puts into the URL.
                    btnMarkingPeriod.CommandParameter = course;

                    

                    grid.Children.Add(lblTermvalue, 0, row);
                    grid.Children.Add(btnMarkingPeriod, 1, row); 

                }
                MarkingPeriodReportContainer.Children.Add(grid);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Builds the report URL by plain string concatenation with no URL encoding, so values
        /// appear verbatim. REPORT_CARD_URL must already end where the query string begins, since
        /// "SID=" is appended directly. For StudentID 12, ParentId 7, TermID 3, SchoolYearID 5 and
        /// OrgCode X, the appended part is
        /// SID=12&amp;UID=7&amp;MID=3&amp;SYID=5&amp;RC=Regular&amp;ORGNC=X.
        /// </summary>
        private void btnAcademics_Clicked(object sender, EventArgs e)
        {
            // The handler is only attached to Buttons whose CommandParameter was set to a
            // GradesModel above, so this cast relies on that pairing.
            var course = (sender as Button).CommandParameter as GradesModel;

            string absoluteUrl = Configuration.REPORT_CARD_URL;
            absoluteUrl += "SID=" + SelectedChildData.SelectedChild.StudentID;
            absoluteUrl += "&UID=" + SelectedChildData.SessionDetails.ParentId;
            absoluteUrl += "&MID=" + course.TermID;
            absoluteUrl += "&SYID=" + SelectedChildData.SessionDetails.SchoolYearID;
            absoluteUrl += "&RC=" + "Regular";
            absoluteUrl += "&ORGNC=" + SelectedChildData.SessionDetails.OrgCode;

            // iOS hands the URL to the system to open; Android shows it in-app; any other platform
            // does nothing on tap.
            if (Device.OS == TargetPlatform.iOS)
            {
                Device.OpenUri(new Uri(absoluteUrl));
            }
            else if (Device.OS == TargetPlatform.Android)
            {
                // PushAsync is not awaited, so the handler returns before the navigation finishes.
                Navigation.PushAsync(new GradesIFrame(absoluteUrl));
            }
        }

        /// <summary>
        /// Same as btnAcademics_Clicked except RC is "CCE"; both use the term's TermID as MID.
        /// </summary>
        private void btnCCE_Clicked(object sender, EventArgs e)
        {
            var course = (sender as Button).CommandParameter as GradesModel;

            string absoluteUrl = Configuration.REPORT_CARD_URL;
            absoluteUrl += "SID=" + SelectedChildData.SelectedChild.StudentID;
            absoluteUrl += "&UID=" + SelectedChildData.SessionDetails.ParentId;
            absoluteUrl += "&MID=" + course.TermID;
            absoluteUrl += "&SYID=" + SelectedChildData.SessionDetails.SchoolYearID;
            absoluteUrl += "&RC=" + "CCE";
            absoluteUrl += "&ORGNC=" + SelectedChildData.SessionDetails.OrgCode;

            if (Device.OS == TargetPlatform.iOS)
            {
                Device.OpenUri(new Uri(absoluteUrl));
            }
            else if (Device.OS == TargetPlatform.Android)
            {
                Navigation.PushAsync(new GradesIFrame(absoluteUrl));
            }
        }

        /// <summary>
        /// Differs from the term handlers in two ways: MID comes from MarkingPeriodID instead of
        /// TermID, and RC is "MarkingPeriod".
        /// </summary>
        private void btnMarkingPeriod_Clicked(object sender, EventArgs e)
        {
            var course = (sender as Button).CommandParameter as GradesModel;

            string absoluteUrl = Configuration.REPORT_CARD_URL;
            absoluteUrl += "SID=" + SelectedChildData.SelectedChild.StudentID;
            absoluteUrl += "&UID=" + SelectedChildData.SessionDetails.ParentId;
            absoluteUrl += "&MID=" + course.MarkingPeriodID;
            absoluteUrl += "&SYID=" + SelectedChildData.SessionDetails.SchoolYearID;
            absoluteUrl += "&RC=" + "MarkingPeriod";
            absoluteUrl += "&ORGNC=" + SelectedChildData.SessionDetails.OrgCode;

            if (Device.OS == TargetPlatform.iOS)
            {
                Device.OpenUri(new Uri(absoluteUrl));
            }
            else if (Device.OS == TargetPlatform.Android)
            {
                Navigation.PushAsync(new GradesIFrame(absoluteUrl));
            }
        }

        /// <summary>
        /// Does nothing; both tabs are loaded once at construction, so switching tabs triggers no
        /// fetch.
        /// </summary>
        private void Grades_TabbedPage_CurrentPageChanged(object sender, EventArgs e)
        {
           
        }

        /// <summary>
        /// Dispatches on the toolbar item's CommandParameter string, matched exactly and
        /// case-sensitively; a null or unmatched value falls to the default alert.
        /// </summary>
        private void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            ToolbarItem toolbar = (ToolbarItem)sender;
            string value = toolbar.CommandParameter as string;

            switch (value)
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
                    // Pushes a fresh Grades page, which runs the full two-fetch load again in its
                    // constructor.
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
                    // The alert is not awaited, so the handler returns while it is still showing.
                    DisplayAlert("Error", "Invalid Operation", "Ok");
                    break;

            }
        }
    }
}
