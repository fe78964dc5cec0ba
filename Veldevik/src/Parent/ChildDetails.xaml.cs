/*
 * Shows the selected child's header and photo, plus a menu of buttons that each open another page.
 * The constructor loads the XAML, fills the header from SelectedChildData.SelectedChild, then
 * shows or hides the pocket money, bus tracker and inbox menu items from Configuration flags.
 * Navigation_Clicked reads the tapped button's MenuText and pushes the matching page onto the
 * navigation stack.
 */
using Veldevik.Models; 
using Veldevik.Parent.App;
using System;
using System.IO;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldevik.Parent
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChildDetails : ContentPage
    {
        /// <summary>
        /// Holds the child shown in the header; SetChildInfo replaces this starting instance with
        /// the shared selected child.
        /// </summary>
        ChildrenDetails headerchild = new ChildrenDetails();

        public ChildDetails()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "Back");

            // Must run after InitializeComponent, because it uses the ChildHeader and ChildImage
            // elements that the XAML creates.
            SetChildInfo();

            MenuPocketMoney.IsVisible = Configuration.IS_POCKETMONEY_VISIBLE;
            BusTracker.IsVisible = Configuration.IS_BUS_TRACKER_VISIBLE;
            MenuCommunication.IsVisible = Configuration.IS_Inbox_VISIBLE;
        }

        void SetChildInfo()
        {
            // Any exception is caught and ignored, for example reading Picture when SelectedChild
            // is null, so the page still opens with whatever was set before the failure.
            try
            {
                headerchild = SelectedChildData.SelectedChild;
                // Header controls bind to the same object held in SelectedChildData, not to a
                // copy.
                ChildHeader.BindingContext = headerchild;
                if (SelectedChildData.SelectedChild.Picture != null)
                {
                    // The picture's raw bytes are kept in memory so the image factory below can
                    // rebuild a stream from them.
                    var stream = new MemoryStream(SelectedChildData.SelectedChild.Picture);
                    // The factory returns a fresh copy of this stream on every call.
                    ChildImage.Source = ImageSource.FromStream(() => { return new MemoryStream(stream.ToArray()); });
                }

                else
                {
                    // Used when the child has no picture bytes.
                    ChildImage.Source = ImageSource.FromFile("student.png");
                }
            }
            catch (Exception)
            {

            }
        }
        void Navigation_Clicked(object sender, EventArgs e)
        {
            // MenuText is matched exactly and case-sensitively against the labels below, so it
            // must equal one of them character for character.
            var menuText = (sender as App.ImageButton).MenuText;
            try
            {
                switch (menuText)
                {
                    case "Profile":
                        // PushAsync is not awaited, so the catch below only sees exceptions thrown
                        // before the returned task starts, such as one from a page constructor.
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
                    // Several labels open pages with different names: Notes opens Diary, Report
                    // Card opens Grades, Complaints opens Communication, Communication opens
                    // ParentInbox and Bus Tracker opens Maps.
                    case "Notes":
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
                    case "Bus Tracker":
                        Navigation.PushAsync(new Maps());
                        break;
                    case "Announcement":
                        Navigation.PushAsync(new Announcement());
                        break;
                    case "Complaints":
                        Navigation.PushAsync(new Communication());
                        break;
                    case "Gallery":
                        Navigation.PushAsync(new ImageGalleryList());
                        break;
                    case "Communication":
                        Navigation.PushAsync(new ParentInbox());
                        break;
                    default:
                        // Reached by any MenuText that matches none of the labels, including null.
                        DisplayAlert("Information", "Invalid Menu selected", "Ok");
                        break;

                }
            }
            catch (Exception)
            {
                DisplayAlert("Error", "Invalid Operation", "Ok");
            }


        }


    }

}
