/*
 * Shows the conversation between the signed-in parent and one teacher and lets the parent post new
 * messages. The constructor stores the teacher, then GetConversation fills the criteria from that
 * teacher's ID and the session contact ID, loads the messages through CoreService, binds them and
 * scrolls to the end. Sending posts a parent-authored message as JSON with the "insert" action,
 * clears the entry and reloads. Leaving swaps this page for the inbox.
 */
using System;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Veldevik.Models;
using Newtonsoft.Json;

namespace Veldevik.Parent
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class ParentCommunicationPage : ContentPage
    {

        ChildrenDetails selectedchild = SelectedChildData.SelectedChild;

        TeacherInformation teacherInfo = new TeacherInformation();
        /// <summary>
        /// Reused on every reload; both IDs are overwritten on each call.
        /// </summary>
        ParentCommunicationCriteria criteria = new ParentCommunicationCriteria();
        CoreService coreService = new CoreService();

        public ParentCommunicationPage(TeacherInformation selectedTeacherItem)
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            teacherInfo = selectedTeacherItem;
            GetConversation();
        }

        /// <summary>
        /// Callers don't await this, so the list updates whenever the request completes; an
        /// exception leaves the current list unchanged.
        /// </summary>
        public async void GetConversation(){
            try
            {                
                criteria.EmployeeID = teacherInfo.TeacherID;
                criteria.ParentID = SelectedChildData.SessionDetails.ContactID; 
                var messages = await coreService.GetPortalParentChatList(criteria);
                listMessages.ItemsSource = messages;
                // An empty list yields null, and ScrollTo then gets a null item.
                PortalParentCommunication lastMsg = messages.LastOrDefault();
                listMessages.ScrollTo(lastMsg, ScrollToPosition.End, true);
            }
            catch (Exception)
            {                
            }
        }

        async void SendButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Whitespace-only text passes this check and is sent.
                if (message.Text == null || message.Text == "")
                {
                    await DisplayAlert("Alert!", "Please Type message", "Ok");
                    return;
                } 
                var addcommunication = new PortalParentCommunication();
                addcommunication.Message = message.Text;
                addcommunication.IsParent = true;
                addcommunication.IsTeacher = false;
                // Today carries midnight as its time, so only the date is recorded.
                addcommunication.Date = DateTime.Today;
                addcommunication.ParentID = SelectedChildData.SessionDetails.ContactID;
                addcommunication.EmployeeID = teacherInfo.TeacherID;
                addcommunication.Status = true;
                var httpFactory = new HttpFactory();
                await httpFactory.GetDataAsync<PortalParentCommunication>("PortalParentCommunication", "", "insert", JsonConvert.SerializeObject(addcommunication));

                // Reached only when the insert did not throw, so the typed text stays on error.
                message.Text = "";
                GetConversation();
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "Ok");
            } 

        }


        void Back_Clicked(object sender, EventArgs e)
        {
            // Pushing the inbox before removing this page keeps the stack from growing on repeat
            // visits.
            Navigation.PushAsync(new ParentInbox());  
            Navigation.RemovePage(this);
        }

        protected override bool OnBackButtonPressed()
        { 
            // Returning true marks the hardware back press as handled, so leaving happens only
            // through the buttons.
            return true;
        } 
        void Button_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new ParentInbox());
            Navigation.RemovePage(this);
        }

    }
}
