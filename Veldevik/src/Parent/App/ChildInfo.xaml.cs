/*
 * Shows the selected child's name and picture, read once at construction from
 * SelectedChildData.SelectedChild; a missing picture falls back to profile.png.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldevik.Parent.App
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChildInfo : ContentView
    {
        public ChildInfo()
        {
            InitializeComponent();
            ChildName.Text = SelectedChildData.SelectedChild.StudentName;
            if (SelectedChildData.SelectedChild.Picture == null)
                ChildImage.Source = ImageSource.FromFile("profile.png");
            else
            {
                var stream = new System.IO.MemoryStream(SelectedChildData.SelectedChild.Picture);
                // Each factory call gets a new stream over a copy of the bytes, so every image
                // load reads from the start.
                ChildImage.Source = ImageSource.FromStream(() => new System.IO.MemoryStream(stream.ToArray()));
            }
        }

        void Menu_TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
           
        }
    }
}
