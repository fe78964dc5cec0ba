/*
 * Xamarin.Forms page that builds its compiled XAML, then reads the currently selected child from
 * the shared SelectedChildData.
 */
using Plugin.SecureStorage;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldevik.Parent
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Profile : ContentPage
    {
        public Profile()
        {
            InitializeComponent();

            // Called after InitializeComponent, so the page's XAML elements already exist.
            GetChildProfile();
        }

        private void GetChildProfile()
        {
            // Any exception from reading the selected child is caught and dropped, so the page is
            // still constructed.
            try
            {
                var profile = SelectedChildData.SelectedChild;
            }
            catch (Exception ex) { }
          
        }
    }
}
