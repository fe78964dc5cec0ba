/*
 * A Xamarin.Forms tabbed page that shows the selected child's pocket money collections and
 * deductions. Each list is shown newest first, with its total and the child's remaining balance.
 * The constructor starts the loading. The loader writes the selected tab and student id into the
 * shared SelectedChildData.SessionDetails, then sends that object, serialized, as the request
 * body. Collections and deductions are two calls to the same endpoint in sequence, and only
 * SelectedTab changes between them. The toolbar handler opens other child pages by the item's
 * CommandParameter, and the two list handlers clear row selection.
 */
using Veldevik.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldevik.Parent
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PocketMoney : TabbedPage
    {
        ObservableCollection<BillingModel> unpaid = new ObservableCollection<BillingModel>();
        ObservableCollection<BillingModel> paid = new ObservableCollection<BillingModel>();

        public PocketMoney()
        {
            InitializeComponent();

            // Not awaited, so the constructor returns while both requests are still pending.
            GetPocketMoney();


        }

        /// <summary>
        /// Runs as async void from the constructor, so the page appears before the data arrives.
        /// Any failure leaves the labels and lists empty and is shown in an alert.
        /// </summary>
        async void GetPocketMoney()
        {
            try
            {
                var httpFactory = new HttpFactory();

                // SessionDetails is shared state, so these values must be set before it is
                // serialized below.
                SelectedChildData.SessionDetails.SelectedTab = ActiveTab.PocketMoneyCollection;
                // Binds the request to whichever child is currently selected.
                SelectedChildData.SessionDetails.ActiveStudentId = SelectedChildData.SelectedChild.StudentID;

                List<PocketMoneyModel> collections = await httpFactory.GetDataAsync<List<PocketMoneyModel>>("PortalPocketMoneyList", "LoginSessionDetails", "fetch", JsonConvert.SerializeObject(SelectedChildData.SessionDetails));

                // Converts each Amount to double and sums them; amounts 50 and 25.5 show "75.5",
                // and an empty list shows "0". An Amount that fails to convert throws into the
                // catch, so the deduction request is never made.
                collection.Text = collections.Sum(data => { return Convert.ToDouble(data.Amount); }).ToString();

                // To order 
                PocketMoneyCollection.ItemsSource = collections.OrderByDescending(o => o.PaidDate);

                // Must change before the second serialization because it is the only difference
                // between the two requests. SelectedTab stays set to deductions after this method
                // ends.
                SelectedChildData.SessionDetails.SelectedTab = ActiveTab.PocketMoneyDeduction;

                List<PocketMoneyModel> deductions = await httpFactory.GetDataAsync<List<PocketMoneyModel>>("PortalPocketMoneyList", "LoginSessionDetails", "fetch", JsonConvert.SerializeObject(SelectedChildData.SessionDetails));

                deduction.Text = deductions.Sum(data => { return Convert.ToDouble(data.Amount); }).ToString();

                // To order 
                PocketMoneyDeduction.ItemsSource = deductions.OrderByDescending(o => o.Date);

                // Balance
                cBalance.Text = SelectedChildData.SelectedChild.RemainPocketMoney;
                // Both tabs show the same balance, taken from the selected child rather than
                // computed from the two totals.
                dBalance.Text = SelectedChildData.SelectedChild.RemainPocketMoney;


            }
            catch (Exception ex)
            {
                // Only the exception message is shown; any label set before the failure keeps its
                // value.
                await DisplayAlert("Error", ex.Message, "Ok");
            }
        }


        private void PocketMoneyCollection_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            try
            {
                ListView lst = (ListView)sender;
                // Clearing the selection lets the same row raise ItemSelected again when tapped
                // next.
                lst.SelectedItem = null;

            }
            catch (Exception)
            {

            }
        }

        private void PocketMoneyDeduction_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            try
            {


                ListView lst = (ListView)sender;
                lst.SelectedItem = null;

            }
            catch (Exception)
            {
            }
        }

      
        private void ToolbarItem_Clicked(object sender, EventArgs e)
        {

            try
            {

                ToolbarItem toolbarItem = (ToolbarItem)sender;
                // A parameter that is not a string becomes null here and falls through to the
                // default alert.
                switch (toolbarItem.CommandParameter as string)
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
                    // "Report Card" opens Grades, while "Grade" below opens the separate Grade
                    // page.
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
                        // Pushes a fresh instance of this page, which repeats both requests.
                        Navigation.PushAsync(new PocketMoney());
                        break;


                    default:
                        // Any CommandParameter without a matching case shows this alert and
                        // navigates nowhere.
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
