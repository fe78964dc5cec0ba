/*
 * Code-behind for a page that builds its XAML layout and subscribes the notes entry's text changes
 * to a handler; a picker handler reads the chosen item.
 */
using System;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldevik.Parent
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CommunicationPage : ContentPage
    {
        public double lineHeight = 0;
        public CommunicationPage()
        {
            InitializeComponent();
            notesEntry.TextChanged += NotesEntry_TextChanged;
        }

        private void NotesEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            
        }

        private void CommunicationStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // The as-cast gives null when the sender is not a Picker, so SelectedItem then
                // throws and the empty catch absorbs it.
                var teacher = (sender as Picker).SelectedItem;
            }
            catch (Exception)
            {
            }
        }
    }
}
