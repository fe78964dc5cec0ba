/*
 * Lets a parent create or edit a complaint record through a bound form with a subject picker.
 * Either constructor starts GetComplaintsOn, which loads the subject list from the server. Only
 * after that load does it call SetCommunication, which fills the shared comm object from the given
 * record or from session and child defaults, then binds it. The picker handler writes the chosen
 * subject's ID into comm. Save stamps session values onto comm and sends it as an update or
 * insert, chosen by the mode field, then closes the page.
 */
using Veldevik.Models;
using Veldevik.Parent;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Veldevik.Parent
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CommunicationAddEdit : ContentPage
    {
        /// <summary>
        /// Set to "update" by the record constructor or to the caller's string; Save compares it,
        /// ignoring case, against "update" and "insert".
        /// </summary>
        string mode = "";
        /// <summary>
        /// The one object the form binds to and Save sends; its fields are edited in place and it
        /// is never replaced, so the binding and Save always see the same instance.
        /// </summary>
        CommunicationModel comm = new CommunicationModel();
        List<ComplaintsOn> complaintsOnList = new List<ComplaintsOn>();
        public CommunicationAddEdit(CommunicationModel communication)
        {
            InitializeComponent();
            GetComplaintsOn(communication); mode = "update";
        }

        public CommunicationAddEdit(string mode)
        {
            InitializeComponent(); GetComplaintsOn(null);
            this.mode = mode;

           
        }
        private void SetCommunication(CommunicationModel communication)
        {
            
            try
            {
                if (communication != null)
                {
                    comm.CompalintID = communication.CompalintID;
                    comm.ComplainerName = communication.ComplainerName;
                    comm.ComplaintDate = communication.ComplaintDate;
                    comm.Description = communication.Description;
                    comm.Email = communication.Email;
                    comm.PhoneNumber = communication.PhoneNumber;
                    comm.Status = communication.Status;
                    comm.DetailID = communication.ComplaintOnID;
                    // With no entry matching the ID, the picker shows no subject and the rest of
                    // the form is still bound.
                    ComplaintsOn complaintOn = complaintsOnList.FirstOrDefault(data => data.DetailID == communication.ComplaintOnID);
                    // Setting SelectedItem raises the picker's SelectedIndexChanged when the index
                    // changes, and that handler is the only place comm.ComplaintOnID is assigned,
                    // so an existing record's subject ID reaches comm through this line.
                    ComplaintOnPicker.SelectedItem = complaintOn;
                    // A resolved complaint has its description and subject locked; the comparison
                    // ignores case, so "Resolved" also matches. A null Status throws here, and the
                    // empty catch then leaves the form unbound.
                    if (communication.Status.ToLowerInvariant() == "resolved")
                    {
                        Description.IsEnabled = false;
                        ComplaintOnPicker.IsEnabled = false;
                    }
                    else
                    {
                        Description.IsEnabled = true;
                        ComplaintOnPicker.IsEnabled = true;
                    }
                }
                else
                {
                    comm.ComplainerName = SelectedChildData.SessionDetails.LoginUserName;
                    comm.ComplaintDate = DateTime.Now;
                    comm.Description = "";
                    // Email falls back to "---" when null or empty, while the phone below falls
                    // back only when null; both are only shown, since Save replaces them with
                    // session values.
                    if (SelectedChildData.SelectedChild.FatherEmail == null || SelectedChildData.SelectedChild.FatherEmail == "")
                    {
                        comm.Email = "---";
                    }
                    else
                    {
                        comm.Email = SelectedChildData.SelectedChild.FatherEmail;
                    }

                    if (SelectedChildData.SelectedChild.FatherMobile == null)
                    {
                        comm.PhoneNumber = "---";
                    }
                    else
                    {
                        comm.PhoneNumber = SelectedChildData.SelectedChild.FatherMobile;
                    }



                    comm.Status = "";

                }
                CommunicationContainer.BindingContext = comm;
            }
            catch (System.Exception ex)
            {
            }
        }
        private async void GetComplaintsOn(CommunicationModel communication)
        {
            try
            {
                HttpFactory httpFactory = new HttpFactory();
                // These two session fields shape the lookup request, which sends the whole
                // serialized session object; they stay changed on the shared session after this
                // call.
                SelectedChildData.SessionDetails.IsYearDependant = false;
                SelectedChildData.SessionDetails.LookupCriteria = "Complaint On";
                complaintsOnList = await httpFactory.GetDataAsync<List<ComplaintsOn>>("PortalLookUpDetailList", "LoginSessionDetails", "fetch", JsonConvert.SerializeObject(SelectedChildData.SessionDetails));
                ComplaintOnPicker.ItemsSource = complaintsOnList;
                // This must run after complaintsOnList is filled, because SetCommunication looks
                // the complaint's subject up in that list.
                SetCommunication(communication);
            }
            catch (System.Exception ex)
            {
                // Without the subjects the form cannot be filled, so it is closed rather than
                // left blank for a save over the complaint.
                await DisplayAlert("Error", ex.Message, "Ok");
                await Navigation.PopAsync();
            }
        }
        private async void btnSave_Clicked(object sender, EventArgs e)
        {
            try
            {

                
                // These session values overwrite what the form bound, so the name, email and phone
                // sent are the session's, not those shown on screen.
                comm.SchoolID = SelectedChildData.SessionDetails.SchoolID;
                comm.CreatedBy = SelectedChildData.SessionDetails.LoginName;
                comm.SchoolYearID = SelectedChildData.SessionDetails.SchoolYearID;
                comm.ParentID = SelectedChildData.SessionDetails.ParentId;
                comm.ComplainerName = SelectedChildData.SessionDetails.LoginUserName;
                comm.PortalKey = SelectedChildData.SessionDetails.OrgCode;
                comm.PhoneNumber = SelectedChildData.SelectedChild.EmergencyContact;
                comm.Email = SelectedChildData.SessionDetails.LoginUserEmail;
                // With any mode other than update or insert, Save sends nothing and the page stays
                // open.
                if (mode.ToLowerInvariant() == "update")
                {
                     
                    HttpFactory httpFactory = new HttpFactory();
                    await httpFactory.GetDataAsync<CommunicationModel>("PortalComplaint", "", "update", JsonConvert.SerializeObject(comm));
                    await DisplayAlert("Comunication", "Communication updated successfully", "Ok");
                    await Navigation.PopAsync();
                }
                else if (mode.ToLowerInvariant() == "insert")
                {
                     
                    // New complaints always start as Open; the update branch sends whatever Status
                    // comm already holds.
                    comm.Status = "Open";
                    HttpFactory httpFactory = new HttpFactory();
                    await httpFactory.GetDataAsync<CommunicationModel>("PortalComplaint", "", "insert", JsonConvert.SerializeObject(comm));
                    await DisplayAlert("Comunication", "Communication added successfully", "Ok");
                    await Navigation.PopAsync();
                }
            }
            catch (System.Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "Ok");
            }
        }

        private void btnCancel_Clicked(object sender, EventArgs e)
        {
            try
            {
                // PopAsync is not awaited, so this catch only sees exceptions thrown before its
                // first await.
                Navigation.PopAsync();
            }
            catch (Exception ex)
            {

            }
        }

        private void ComplaintOnPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                var complaintOn = ((Picker)sender).SelectedItem as ComplaintsOn;
                // With no item selected, complaintOn is null, the dereference throws, and the
                // empty catch keeps the previous ComplaintOnID.
                comm.ComplaintOnID = complaintOn.DetailID;
            }
            catch (Exception ex)
            {

            }

        }
    }
}
