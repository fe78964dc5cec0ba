/*
 * Shows one address for the selected child and lets the toolbar open the other parent pages. The
 * constructor starts the fetch, which sends the JSON-serialized session details of
 * SelectedChildData and binds the chosen address as the page's BindingContext. The toolbar handler
 * maps each item's CommandParameter to a new page pushed onto the navigation stack.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Veldevik.Models;
using Veldevik.Parent;

namespace Veldevik.Parent
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Address : ContentPage
    {
        //Constructor
        public Address()
        {
            InitializeComponent();
            // GetAddress is async void, so the constructor does not wait for it: the page appears
            // first and the bindings fill in once the request completes.
            GetAddress();
        }

        /// <summary>
        /// Get Address
        /// </summary>
        private async void GetAddress()
        {
            // Any failure is caught, and the address lines stay empty.
            try
            {
                HttpFactory http = new HttpFactory();
                List<AddressModel> addressModel = await http.GetDataAsync<List<AddressModel>>("PortalAddressList", "LoginSessionDetails", "fetch", JsonConvert.SerializeObject(SelectedChildData.SessionDetails));
                // Find returns the first entry with IsHome set, or null, so a list of [work, home]
                // binds home and [work, office] falls back to work; an empty list makes the index
                // throw, and the catch leaves the page unbound.
                BindingContext = addressModel.Find(address => address.IsHome) ?? addressModel[0];

            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// On Menu Select
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            // A CommandParameter that is not a string becomes null here and falls to the default
            // alert.
            switch (((ToolbarItem)sender).CommandParameter as string)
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
                    // This pushes a fresh copy of this same page, which starts its own fetch.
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
    }
}
