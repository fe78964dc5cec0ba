/*
 * Runs the parent login screen: a single Login model is bound to the form, and its organisation
 * code, user name and password are also kept in secure storage under the keys "OrgCode",
 * "Password" and "UserName". When all three stored values are present, the constructor hides the
 * form and signs in straight away; otherwise the user fills in the form and taps the button. Login
 * sends the model, with the App Center install id as device token, to the "LoginSessionDetails"
 * service. A non-empty ParentId saves the credentials, publishes the session through
 * SelectedChildData and replaces the app's main page. A non-empty Configuration.ORG_CODE always
 * overrides the organisation code and locks its field.
 */
using System;
using System.Net.Http;
using Microsoft.AppCenter;
using Newtonsoft.Json;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Plugin.SecureStorage;
using Xamarin.Forms;

namespace Veldevik.Parent
{
    public partial class LoginPage : ContentPage
    {
        /// <summary>
        /// The one model the form binds to; the constructor, OnAppearing, Login, SetDefaults and
        /// SetOrgCode all read or overwrite its fields.
        /// </summary>
        Login login = new Login();
        public LoginPage()
        {
            try
            {

                InitializeComponent();
                NavigationPage.SetHasNavigationBar(this, false);
                NavigationPage.SetBackButtonTitle(this, "Back"); 
                 this.LoginLayout.BindingContext = login;
                 this.TopStack.BackgroundColor = Color.FromHex(Configuration.TOP_STACK_COLOR);
                 this.SchoolName.Text = Configuration.SCHOOL_NAME;
                 this.SchoolName.TextColor = Color.FromHex(Configuration.SCHOOL_NAME_TEXT_COLOR);
                 this.SchoolIcon.Source = ImageSource.FromFile(Configuration.SCHOOL_ICON);

                // With stored credentials the loader is shown instead of the form. Because Login
                // is async void, the constructor returns before the sign-in finishes.
                if (CheckStorage())
                {
                    login.OrgCode = CrossSecureStorage.Current.GetValue("OrgCode");
                    login.Password = CrossSecureStorage.Current.GetValue("Password");
                    login.UserName = CrossSecureStorage.Current.GetValue("UserName");
                    this.LoaderContainer.IsVisible = true;
                    this.LoginFormContainer.IsVisible = false;
                    Login();
                }
                else
                {
                    this.LoaderContainer.IsVisible = false;
                    this.LoginFormContainer.IsVisible = true;
                }
            }
            catch (Exception ex)
            {

            }
        }
        public async void btnNavigate_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Login is not awaited, so the storage and location permission prompts run while
                // the sign-in request is still in flight.
                Login();
                var storagePermission = await CrossPermissions.Current.CheckPermissionStatusAsync(Plugin.Permissions.Abstractions.Permission.Storage);
                if (storagePermission != PermissionStatus.Granted)
                {
                    var permissionResults = await CrossPermissions.Current.RequestPermissionsAsync(Plugin.Permissions.Abstractions.Permission.Storage);
                    var storageResult = permissionResults[Plugin.Permissions.Abstractions.Permission.Storage];

                }
                var locationPermission = await CrossPermissions.Current.CheckPermissionStatusAsync(Plugin.Permissions.Abstractions.Permission.Location);
                if (locationPermission != PermissionStatus.Granted)
                {
                    var permissionResults = await CrossPermissions.Current.RequestPermissionsAsync(Plugin.Permissions.Abstractions.Permission.Location);
                    var locationResult = permissionResults[Plugin.Permissions.Abstractions.Permission.Location];

                }

            }
            catch (Exception ex)
            {

            }
        }

        private async void Login()
        {
            try
            {
                // All three fields must be non-null and non-empty, so a blank user name stops the
                // request and shows the alert below; whitespace-only values still pass.
                if (login.OrgCode != null && login.OrgCode != "" &&
                   login.Password != null && login.Password != "" &&
                   login.UserName != null && login.UserName != "")
                {
                   
                   
                   
                    // Undoes the 300-unit bottom margin that OrgCode_Focused adds, and the button
                    // is disabled so a second tap cannot send another request meanwhile.
                    LoginContainer.Margin = new Thickness(0, 0, 0, 0);
                    this.btnLogin.IsEnabled = false;
                    this.btnLogin.Text = "Please wait...";
                    var installId = await AppCenter.GetInstallIdAsync();
                    login.DeviceToken = installId.ToString();
                    HttpFactory httpFactory = new HttpFactory();
                    // No session back counts as rejected credentials, like an empty ParentId.
                    var session = await httpFactory.GetDataAsync<LoginSessionDetails>("LoginSessionDetails", "", "FetchWithStringType", JsonConvert.SerializeObject(login)) ?? new LoginSessionDetails();
                    if (session != null)
                    {
                        // A session whose ParentId is Guid.Empty means the service rejected the
                        // credentials.
                        if (session.ParentId != Guid.Empty)
                        {
                            // Credentials are stored only after a successful sign-in, so on the
                            // next start CheckStorage returns true and the constructor signs in
                            // automatically.
                            CrossSecureStorage.Current.SetValue("OrgCode", login.OrgCode);
                            CrossSecureStorage.Current.SetValue("Password", login.Password);
                            CrossSecureStorage.Current.SetValue("UserName", login.UserName);
                            SelectedChildData.SessionDetails = session;
                            SelectedChildData.ActiveSession = true;
                            // Replacing MainPage with a new NavigationPage drops this login page
                            // from navigation altogether.
                            Application.Current.MainPage = new NavigationPage(new ParentMasterDetailPage());

                        }
                        else
                        {

                            await DisplayAlert("Invalid Credentials", "Login with correct credentials.", "Cancel");

                            this.LoaderContainer.IsVisible = false;
                            this.LoginFormContainer.IsVisible = true;
                            // Puts the form back with the configured organisation code but keeps
                            // the typed user name and password, so the user can correct them.
                            SetOrgCode();

                        }
                    }
                    // Reached on success and, after its alert, on rejection.
                    this.btnLogin.IsEnabled = true;
                    this.btnLogin.Text = "Login";
                }
                else
                {
                    await DisplayAlert("Invalid Credentials", "Login with correct credentials.", "Cancel");

                    this.LoaderContainer.IsVisible = false;
                    this.LoginFormContainer.IsVisible = true;
                    SetOrgCode();

                  

                }


            }
            catch (System.Net.Http.HttpRequestException ex)
            {
                // On a network failure the button, margin and form are restored before the alert
                // is awaited, so the form is already usable behind it.
                this.btnLogin.IsEnabled = true;
                this.btnLogin.Text = "Login";
                LoginContainer.Margin = new Thickness(0, 0, 0, 0);
                this.LoaderContainer.IsVisible = false;
                this.LoginFormContainer.IsVisible = true;
                SetOrgCode();
                await DisplayAlert("Information", "Unable to reach service URL.", "Ok");

            }
            catch (Exception ex)
            {
                // Any other failure resets the page the same way; the exception message is
                // appended directly after "Error occured" with no separator.
                this.btnLogin.IsEnabled = true;
                this.btnLogin.Text = "Login";
                LoginContainer.Margin = new Thickness(0, 0, 0, 0);
                this.LoaderContainer.IsVisible = false;
                this.LoginFormContainer.IsVisible = true;
                SetOrgCode();
                await DisplayAlert("Error", "Error occured" + ex.Message, "Ok");
            }
        }
        private void OrgCode_Focused(object sender, FocusEventArgs e)

        {
            // Gives the login layout a bottom margin of 300 while the organisation code field has
            // focus; Login and both catch blocks set it back to 0.
            LoginContainer.Margin = new Thickness(0, 0, 0, 300);
        }
        /// <summary>
        /// Runs each time the page is shown. Stored credentials are reloaded into the model, but a
        /// configured ORG_CODE replaces the stored organisation code and disables the field. With
        /// nothing stored, the form is reset.
        /// </summary>
        protected override void OnAppearing()
        {
            if (CheckStorage())
            {
                login.OrgCode = CrossSecureStorage.Current.GetValue("OrgCode");
                login.Password = CrossSecureStorage.Current.GetValue("Password");
                login.UserName = CrossSecureStorage.Current.GetValue("UserName");
                if (Configuration.ORG_CODE == "")
                {
                    this.OrgCode.IsEnabled = true;
                }
                else
                {
                    login.OrgCode = Configuration.ORG_CODE;
                    this.OrgCode.IsEnabled = false;
                }

            }
            else
            {
                SetDefaults();
            }
        }
        private void SetDefaults()
        {
            // Clearing and then reassigning the binding context makes the bound fields read the
            // model's values again after they change below.
            this.LoginLayout.BindingContext = null;
            // An empty ORG_CODE lets the user type any organisation code; otherwise the code is
            // fixed and only the user name and password are cleared.
            if (Configuration.ORG_CODE == "")
            {
                login.OrgCode = "";
                login.UserName = "";
                login.Password = "";
                this.OrgCode.IsEnabled = true;
            }
            else
            {
                login.OrgCode = Configuration.ORG_CODE;
                login.UserName = "";
                login.Password = "";
                this.OrgCode.IsEnabled = false;
            }
            this.LoginLayout.BindingContext = login;

        }
        /// <summary>
        /// Unlike SetDefaults, this leaves UserName and Password as they are and only reapplies the
        /// organisation code rule.
        /// </summary>
        private void SetOrgCode()
        {
            this.LoginLayout.BindingContext = null;
            if (Configuration.ORG_CODE == "")
            {
                this.OrgCode.IsEnabled = true;
            }
            else
            {
                login.OrgCode = Configuration.ORG_CODE;
                this.OrgCode.IsEnabled = false;
            }
            this.LoginLayout.BindingContext = login;

        }
        private void TapForgotPassword_Tapped(object sender, EventArgs e)
        {
            // The forgot-password page is pushed onto this page's navigation stack without being
            // awaited.
            Navigation.PushAsync(new ForgotPassword());
        }
        /// <summary>
        /// Returns true only when each of the three keys holds a non-null, non-empty value; each
        /// key is read twice, once for each test.
        /// </summary>
        private bool CheckStorage()
        {
            if (CrossSecureStorage.Current.GetValue("OrgCode") != null &&
                CrossSecureStorage.Current.GetValue("Password") != null &&
                CrossSecureStorage.Current.GetValue("UserName") != null &&
                 CrossSecureStorage.Current.GetValue("OrgCode") != "" &&
                CrossSecureStorage.Current.GetValue("Password") != "" &&
                CrossSecureStorage.Current.GetValue("UserName") != ""
               )
            {
                return true;
            }
            else
            {
                return false;
            }

        }

    }
}
