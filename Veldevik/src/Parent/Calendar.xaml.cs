/*
 * Shows the selected child's school calendar entries in a list, and the toolbar opens the other
 * parent pages. Loading takes two chained requests. The first stores the child's student ID, then
 * the ID of the first returned calendar, in the shared session details. The second sends those
 * same session details to fetch that calendar's entries. The constructor starts the load without
 * awaiting it, so the list fills in after the page appears.
 */
using Veldevik.Models;
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldevik.Parent
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Calendar : ContentPage
    {
        /// <summary>
        /// Holds only entries that have comments. The list view is bound to a date-sorted query
        /// over this collection, not to the collection itself.
        /// </summary>
        ObservableCollection<CalendarListModel> Holidays = new ObservableCollection<CalendarListModel>();
        DateTime today;
        public Calendar()
        {
            InitializeComponent();
            // The async void call returns at its first await, so the constructor finishes before
            // any data arrives.
            GetCalendar();
            today = DateTime.Now;
        }

        private async void GetCalendar()
        {
            try
            {
                // Set before the session details are serialized, so the request is made for the
                // currently selected child.
                SelectedChildData.SessionDetails.ActiveStudentId = SelectedChildData.SelectedChild.StudentID;
                HttpFactory http = new HttpFactory();
                // Only the first calendar returned is used; an empty list throws, the catch
                // shows the error, and the page stays empty.
                var calendar = (await http.GetDataAsync<System.Collections.Generic.List<CalendarModel>>("PortalCalendarList", "LoginSessionDetails", "fetch", JsonConvert.SerializeObject(SelectedChildData.SessionDetails)))[0];
                // Must be stored before GetCalendarList runs, because that request serializes
                // these same session details to choose which calendar's entries come back.
                SelectedChildData.SessionDetails.StudentCalendarID = calendar.CalendarID;

                GetCalendarList();
            }

            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "Ok");
            }
        }

        private async void GetCalendarList()
        {
            try
            {
                HttpFactory http = new HttpFactory();
                foreach (var data in await http.GetDataAsync<System.Collections.Generic.List<CalendarListModel>>("PortalCalendarDetailList", "LoginSessionDetails", "fetch", JsonConvert.SerializeObject(SelectedChildData.SessionDetails)))
                {
                    // Entries with null comments never reach the list. An empty but non-null
                    // comment is still kept.
                    if (data.Comments != null)
                    {
                        Holidays.Add(data);
                    }

                }

                // OrderBy on the nullable date places entries without a date first.
                HolidayList.ItemsSource = Holidays.OrderBy(data => data.Date);
            }

            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "Ok");
            }
        }

        /// <summary>
        /// Maps the toolbar item's CommandParameter string to a new page pushed onto the navigation
        /// stack. Unknown strings show an alert, and any exception, such as a sender that is not a
        /// ToolbarItem, is dropped by the empty catch.
        /// </summary>
        void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            try
            {
                string commandParameter = (sender as ToolbarItem).CommandParameter as string;
                if (commandParameter == "Profile")
                {
                    Navigation.PushAsync(new ProfilePage());
                }
                else if (commandParameter == "Calendar")
                {
                    Navigation.PushAsync(new Calendar());
                }
                else if (commandParameter == "Attendance")
                {
                    Navigation.PushAsync(new Attendance());
                }
                else if (commandParameter == "Achievement")
                {
                    Navigation.PushAsync(new Achievements());
                }
                else if (commandParameter == "Address")
                {
                    Navigation.PushAsync(new Address());
                }
                else if (commandParameter == "Fee")
                {
                    Navigation.PushAsync(new Fee());
                }
                else if (commandParameter == "Exam")
                {
                    Navigation.PushAsync(new Exam());
                }
                else if (commandParameter == "Diary")
                {
                    Navigation.PushAsync(new Diary());
                }
                else if (commandParameter == "Report Card")
                {
                    // "Report Card" opens Grades, while "Grade" below opens the separate Grade
                    // page.
                    Navigation.PushAsync(new Grades());
                }
                else if (commandParameter == "Grade")
                {
                    Navigation.PushAsync(new Grade());
                }
                else if (commandParameter == "Health")
                {
                    Navigation.PushAsync(new Health());
                }
                else if (commandParameter == "Homework")
                {
                    Navigation.PushAsync(new Homework());
                }
                else if (commandParameter == "Pocket Money")
                {
                    Navigation.PushAsync(new PocketMoney());
                }
                else
                {
                    DisplayAlert("Error", "Invalid Operation", "Ok");
                }
            }

            catch (Exception)
            {
            }
        }

        void HolidayList_ItemSelected(System.Object sender, Xamarin.Forms.SelectedItemChangedEventArgs e)
        {
            try
            {
                // Clearing the selection below raises this handler again with a null item. The
                // dereference that follows lands in the empty catch, so no second alert appears.
                var data = e.SelectedItem as CalendarListModel;
                // Day, month and year are joined without zero padding. A null date leaves a title
                // of just two dashes.
                var title = data.Date?.Day + "-" + data.Date?.Month + "-" + data.Date?.Year;
                (sender as ListView).SelectedItem = null;
                DisplayAlert(title, data.Comments, "Ok");
            }
            catch (Exception)
            { }
        }
    }
}
