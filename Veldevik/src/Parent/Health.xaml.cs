/*
 * Code-behind for a Xamarin.Forms page whose content comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldevik.Parent
{    
    [XamlCompilation(XamlCompilationOptions.Compile)]    
    public partial class Health : ContentPage
    {
        public Health()
        {
            // Builds the XAML-declared controls, which must exist before anything else uses them.
            InitializeComponent();
        }
    }
}
