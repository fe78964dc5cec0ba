/*
 * Hosts the parent-side shell, a menu list alongside a detail area. The constructor builds the
 * XAML, starts a store version check without awaiting it, hides the navigation bar and subscribes
 * to menu selection. The selection handler routes by item title. Logout clears the stored login
 * keys and swaps the app root to the login page, Dashboard replaces the detail page, and any other
 * item is pushed as a new page. Exceptions are swallowed silently throughout.
 */
using Plugin.LatestVersion;
using Plugin.SecureStorage;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldevik.Parent
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ParentMasterDetailPage : MasterDetailPage
    {
        public ParentMasterDetailPage()
        {
            try
            {
                InitializeComponent();
                // Async void, so the constructor continues before the store lookup finishes and
                // the alert may appear later.
                CheckAppVersion();
                NavigationPage.SetHasNavigationBar(this, false);
                MasterPage.ListView.ItemSelected += ListView_ItemSelected;
            }
            catch (Exception ex)
            {
                
            }
        }
        private async void CheckAppVersion()
        {
            try
            {
                string version = await CrossLatestVersion.Current.GetLatestVersionNumber();
                // Plain string inequality, so any difference from the store version triggers the
                // prompt, not only a newer one.
                if (CrossLatestVersion.Current.InstalledVersionNumber != version)
                {
                var update = await DisplayAlert("New Version", "There is a new version of this app available. Would you like to update now?", "Yes", "No");
                        if (update)
                        {
                            await CrossLatestVersion.Current.OpenAppInStore();
                        }
                    
                }
            }
            catch (Exception ex)
            {
                
            }
        }
        
        private  void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            try
            {
                var item = e.SelectedItem as ParentMasterDetailPageMenuItem;
                // Clearing SelectedItem below raises this event again with a null item, which this
                // check ignores.
                if (item == null)
                    return;
                if (item.Title == "Logout")
                {
                    // Removes the saved organisation code, password, user name and session so they
                    // are not reused after logout.
                    CrossSecureStorage.Current.DeleteKey("OrgCode");
                    CrossSecureStorage.Current.DeleteKey("Password");
                    CrossSecureStorage.Current.DeleteKey("UserName");
                    CrossSecureStorage.Current.DeleteKey("session");
                    SelectedChildData.ActiveSession = false;
                    // Replacing MainPage discards this whole page and its navigation stack.
                    Application.Current.MainPage = new NavigationPage(new LoginPage());
                }
                else if(item.Title == "Dashboard")
                {
                    // TargetType needs a parameterless constructor for Activator.CreateInstance to
                    // build it.
                    Detail = new NavigationPage((Page)Activator.CreateInstance(item.TargetType));
                    IsPresented = false;
                    // Clearing the selection lets the same menu item be tapped again.
                    MasterPage.ListView.SelectedItem = null;
                }
                else
                {
                    var page = (Page)Activator.CreateInstance(item.TargetType);
                    page.Title = item.Title;

                    // Not awaited, so the menu selection is cleared while the push is still
                    // running.
                    Navigation.PushAsync(page);
                    MasterPage.ListView.SelectedItem = null;
                }
               
            }
            catch (Exception ex)
            {
                
            }
        }
        public void logout( object sender, EventArgs e)
        {
            try
            {
                Navigation.PopToRootAsync(true);
            }
            catch (Exception ex)
            {
                
            }
        }
    }
}
