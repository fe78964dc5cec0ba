/*
 * Shows a grades web page inside a Xamarin.Forms page and routes toolbar taps to other pages. The
 * constructor that takes a url calls InitializeComponent before GenerateIframe, because
 * GradeWebView only exists once the XAML is loaded. The toolbar handler reads each item's
 * CommandParameter string and pushes the matching page onto the navigation stack.
 */
using Veldevik.Models;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldevik.Parent
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GradesIFrame : ContentPage
    {
        GradesModel gradesModelObj = new GradesModel();

        /// <summary>
        /// Leaves GradeWebView with no source, so nothing is loaded.
        /// </summary>
        public GradesIFrame()
        {
            InitializeComponent();
        }

        public GradesIFrame(string url)
        {
            InitializeComponent();
            GenerateIframe(url);
        }

        void GenerateIframe(string url)
        {
            try
            {
                HtmlWebViewSource htmlSource = new HtmlWebViewSource();
                // The url goes into the src attribute exactly as given, between single quotes, and
                // the frame fills the body at full width and height.
                htmlSource.Html = "<html><body><iframe src='" + url + "'width='100%' height='100%' ></iframe></body></html>";
                GradeWebView.Source = htmlSource;
                // Assigning a string turns it into a URL source and replaces the HTML source set
                // just above, so the view opens the url directly.
                GradeWebView.Source = url;
            }
            catch (Exception ex)
            { }
        }

        /// <summary>
        /// Handles toolbar events
        /// </summary>
        private void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            try
            {
                // If sender is not a ToolbarItem, the cast gives null and reading CommandParameter
                // throws; the catch below absorbs that.
                var value = (sender as ToolbarItem).CommandParameter as string;
                // Matching is exact and case-sensitive, and a null or unlisted parameter falls
                // through to the default branch.
                switch (value)
                {
                    case "Profile":
                        // PushAsync is not awaited, so the handler returns before the new page
                        // appears.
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
                    // The label "Report Card" opens Grades, while "Grade" below opens a different
                    // page, Grade.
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
            { }
        }
    }
}
