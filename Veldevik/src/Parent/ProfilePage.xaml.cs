/*
 * Shows the selected child's profile in a tabbed page and offers toolbar navigation to that
 * child's other pages. The child is read once from the shared SelectedChildData.SelectedChild when
 * the page is created, so it must be set before construction. SetProfile runs after
 * InitializeComponent because it fills named XAML elements that exist only after that call.
 * ToolbarItem_Clicked maps each toolbar item's CommandParameter text to a new page pushed onto the
 * navigation stack.
 */
using Veldevik.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldevik.Parent
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfilePage : TabbedPage
    {
        /// <summary>
        /// Field initializers run before the constructor body, so this snapshot exists before
        /// SetProfile uses it.
        /// </summary>
        private ChildrenDetails selectedchild = SelectedChildData.SelectedChild;
        public ProfilePage()
        {
            InitializeComponent();
            SetProfile();
        }

        private void SetProfile()
        {
            try
            {
                // If the child is null, the property access below throws and the catch leaves the
                // page unfilled.
                address.BindingContext = selectedchild;
                childdetails.BindingContext = selectedchild;
                HealthDetails.BindingContext = selectedchild;
                studentname.Text = selectedchild.StudentName;
                if (SelectedChildData.SelectedChild.Picture != null)
                {
                    System.IO.MemoryStream stream1 = new System.IO.MemoryStream(SelectedChildData.SelectedChild.Picture);
                    // The factory wraps a fresh copy of the bytes each time the source is read, so
                    // a stream consumed by one load is never reused.
                    ChildImage.Source = ImageSource.FromStream(() => new System.IO.MemoryStream(stream1.ToArray()));
                    System.IO.MemoryStream stream2 = new System.IO.MemoryStream(SelectedChildData.SelectedChild.Picture);
                    ProfileChildImage.Source = ImageSource.FromStream(() => new System.IO.MemoryStream(stream2.ToArray()));
                }
                else
                {
                    // With no picture bytes, both images fall back to the bundled profile.png.
                    ChildImage.Source = ImageSource.FromFile("profile.png");
                    ProfileChildImage.Source = ImageSource.FromFile("profile.png");
                }
            }
            catch (System.Exception) { }

        }

        private void ToolbarItem_Clicked(object sender, System.EventArgs e)
        {
            try
            {
                // A sender that isn't a ToolbarItem yields null here and throws, which the catch
                // swallows; a null or unmatched parameter reaches the default alert.
                switch ((sender as ToolbarItem).CommandParameter as string)
                {
                    case "Profile":
                        // Pushes a new ProfilePage, which takes its own snapshot of the selected
                        // child.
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
                    // "Report Card" opens Grades, while "Grade" opens Grade.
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
            catch (System.Exception) { }

        }
    }
}
