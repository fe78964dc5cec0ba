/*
 * The request pairs the signed-in parent's ContactID with the selected child's StudentID from
 * SelectedChildData, and both must be set before this page is built.
 */
using System;
using Veldevik.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldevik.Parent
{
    /// <summary>
    /// Lists the selected child's teachers; a tap opens the conversation with that teacher.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ParentInbox : ContentPage
    {
        public ParentInbox()
        {
            InitializeComponent();
            // Not awaited: the page opens at once and the list fills in later; an exception leaves
            // the list empty.
            GetTeachers();
        }

        async void GetTeachers()
        {
            try
            {
                var criteria = new ParentCommunicationCriteria
                {
                    ParentID = SelectedChildData.SessionDetails.ContactID,
                    StudentID = SelectedChildData.SelectedChild.StudentID
                };
                TeacherList.ItemsSource = await new CoreService().GetPortalTeacherList(criteria);
            }
            catch (Exception)
            {
            }
        }

        void TeacherList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem is TeacherInformation teacher)
            {
                // Clearing the selection lets the same teacher be tapped again; it raises this
                // handler once more with null, which the type check skips.
                TeacherList.SelectedItem = null;
                Navigation.PushAsync(new ParentCommunicationPage(teacher));
            }
        }
    }
}
