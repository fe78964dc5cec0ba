using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldevik.Parent
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ParentMasterDetailPageMaster : ContentPage
    {
        public ListView ListView;

        public ParentMasterDetailPageMaster()
        {
            try
            {
                InitializeComponent();
                // Runs after InitializeComponent, since it writes to the named header controls and
                // the list.
                SetParentDetails();
            }
            catch (System.Exception )
            {
            }
        }


        //To set the login parents details using session values
        // Including firstname, phone number and picture.
        private void SetParentDetails()
        {
            loginUserName.Text = SelectedChildData.SessionDetails.LoginUserName;
            EmergencyContact.Text = SelectedChildData.SessionDetails.PhoneNumber;
            // With no stored picture the header falls back to the bundled default image.
            if (SelectedChildData.SessionDetails.Picture == null)
            {
                //assign the deafult profile picture
                userImage.Source = ImageSource.FromFile("profile.png");

            }
            else
            {
                //convert the given byte aray to stream and assign them to the image 
                MemoryStream profilePicture = new MemoryStream(SelectedChildData.SessionDetails.Picture);
                // The factory lambda hands back a fresh copy each time, so every load reads the
                // whole picture.
                userImage.Source = ImageSource.FromStream(() => new MemoryStream(profilePicture.ToArray()));
            }
            //Assign the view model
            BindingContext = new ParentMasterDetailPageMasterViewModel();
            // Exposes the named list so the owning page can react to menu taps.
            ListView = MenuItemsListView;
        }

        class ParentMasterDetailPageMasterViewModel : INotifyPropertyChanged
        {
            public ObservableCollection<ParentMasterDetailPageMenuItem> MenuItems { get; set; }

            public ParentMasterDetailPageMasterViewModel()
            {
                // Ids skip 1; the Logout entry targets the App type rather than a page.
                MenuItems = new ObservableCollection<ParentMasterDetailPageMenuItem>(new[]
                {
                    new ParentMasterDetailPageMenuItem { Id = 0, Title = "Dashboard", TargetType = typeof(ParentMasterDetailPageDetail),IconPath = "dashboard.png" },
                    new ParentMasterDetailPageMenuItem { Id = 2, Title = "Logout",TargetType = typeof(Veldevik.Parent.App.App), IconPath="logout.png"  }
                });
            }

            #region INotifyPropertyChanged Implementation
            public event PropertyChangedEventHandler PropertyChanged;
            void OnPropertyChanged([CallerMemberName] string propertyName = "")
            {
                // With no subscribers the handler is null, so nothing is raised.
                if (PropertyChanged == null)
                    return;

                PropertyChanged.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
            #endregion

        }
    }
}
