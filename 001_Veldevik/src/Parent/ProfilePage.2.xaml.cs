using Plugin.SecureStorage;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;

namespace Veldevik.Parent
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfilePage : Xamarin.Forms.TabbedPage
    {
        /// <summary>
        /// Tabs come entirely from the compiled XAML; the constructor adds no pages or state of its
        /// own.
        /// </summary>
        public ProfilePage()
        {
            InitializeComponent();
        }
    }
}
