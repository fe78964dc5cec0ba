/*
 * Starts the app on the login page, wrapped in a NavigationPage so later pages can be pushed onto
 * it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldevik.Parent.App
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();
            MainPage = new NavigationPage(new LoginPage());
        }
    }
}
