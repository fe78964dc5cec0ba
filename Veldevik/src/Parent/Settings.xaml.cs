/*
 * Shows the picture bytes from SelectedChildData.SessionDetails in UserImage once the XAML is
 * loaded, or the bundled profile.png when there are none.
 */
using System;
using System.IO;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldevik.Parent
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Settings : ContentPage
    {
        public Settings()
        {
            InitializeComponent();
            // UserImage only exists after InitializeComponent, so this call must come second.
            SetImage();
        }

        void SetImage()
        {
            try
            {
                if (SelectedChildData.SessionDetails.Picture == null)
                {
                    UserImage.Source = ImageSource.FromFile("profile.png");
                }
                else
                {
                    var stream = new MemoryStream(SelectedChildData.SessionDetails.Picture);
                    // The factory copies the bytes into a new MemoryStream, so each call gets its
                    // own unread stream.
                    UserImage.Source = ImageSource.FromStream(() => new MemoryStream(stream.ToArray()));
                }
                
            }
            catch (System.Exception)
            {
            }
        }
    }
}
