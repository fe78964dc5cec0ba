/*
 * Loads the selected child's complaint list each time the page appears, sending its session
 * details as JSON, and keeps the result in a field. A status picker filters that stored list into
 * the list view, and the filter is reapplied after every reload. Tapping add or a row opens the
 * add/edit page, either in insert mode or with the tapped item.
 */
using Veldevik.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldevik.Parent
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Communication : ContentPage
	{
        /// <summary>
        /// Every filter reads from this field, so it starts as an empty list rather than null.
        /// </summary>
        List<CommunicationModel> communication = new List<CommunicationModel>();
        public Communication ()
		{
			InitializeComponent ();
            // With "All" as the starting filter, the first load shows every item.
            CommunicationStatus.SelectedItem = "All";
        }

        protected override void OnAppearing()
        {
            // Runs on each appearance, so coming back from the add/edit page fetches the list
            // again.
            GetComplaints();
        }

        private async void GetComplaints()
        {
            try
            {
                communication = await new HttpFactory().GetDataAsync<List<CommunicationModel>>("PortalComplaintList",
                    "LoginSessionDetails", "fetch",
                    JsonConvert.SerializeObject(SelectedChildData.SessionDetails));
                // The picker's filter is applied again to the reloaded list.
                CommunicationList.ItemsSource = communication;
                CommunicationStatus_SelectedIndexChanged(CommunicationStatus, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "Ok");
            }
        }

        private void btnAdd_Clicked(object sender, EventArgs e)
        {
            try
            {
                Navigation.PushAsync(new CommunicationAddEdit("insert"));
            }catch(Exception)
            {

            }
        }

        private void Edit_TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The tap's parameter is cast to the model type, and a parameter of another type
                // gives null.
                var data = (e as TappedEventArgs).Parameter as CommunicationModel;
                Navigation.PushAsync(new CommunicationAddEdit(data));
            }catch(Exception)
            {

            }
        }

        private void CommunicationStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                var picker = (Picker)sender;
                string value = picker.SelectedItem as string;
                // "Open" also keeps items whose status is an empty string, so a new item with
                // status "" is listed as open. "All" with an empty list leaves the previous items
                // source unchanged.
                if (value == "Open")
                {
                    CommunicationList.ItemsSource = communication.FindAll(data => data.Status == value || data.Status == "");
                }
                else if(value=="Resolved")
                {
                    CommunicationList.ItemsSource = communication.FindAll(data => data.Status == value);
                }else if(value=="All" && communication.Count!=0)
                {
                    CommunicationList.ItemsSource = communication;
                }
            }
            catch(Exception)
            {

            }
        }
    }
}
