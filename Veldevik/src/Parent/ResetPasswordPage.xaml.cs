/*
 * Lets a user set a new password, using the forgot-password model the caller passes in. The
 * constructor keeps the caller's model in nextPasswordModel, fills in its organisation code and
 * OTP type, and paints the school header from Configuration. On tap, the reset handler points
 * forgotPasswordModel at that same model and adds both passwords. Only if they match does it
 * switch the login type to ResetPassword and send the serialized model through HttpFactory. A
 * non-null reply shows a success alert and opens LoginPage, while a null reply or an exception
 * restores the button.
 */
using Veldevik.Models;
using Newtonsoft.Json;
using Plugin.LatestVersion;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldevik.Parent
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ResetPasswordPage : ContentPage
    {
        ForgotPasswordModel nextPasswordModel = new ForgotPasswordModel();
        ForgotPasswordModel forgotPasswordModel = new ForgotPasswordModel();
        LoginSessionDetails details = new LoginSessionDetails();
        List<OTPOption> sendOTPOption = new List<OTPOption>();
      
        /// <summary>
        /// The parameter hides the field of the same name, so the lines below edit the caller's
        /// object, which nextPasswordModel also refers to.
        /// </summary>
        public ResetPasswordPage(ForgotPasswordModel forgotPasswordModel)
        {
            InitializeComponent();
            nextPasswordModel = forgotPasswordModel;
            if (Configuration.ORG_CODE == "")
            {
                forgotPasswordModel.OrgCode = "";
            }
            else
            {
                forgotPasswordModel.OrgCode = Configuration.ORG_CODE;
            }
            forgotPasswordModel.Logintype = ELoginType.ForgotPassword;
            forgotPasswordModel.OtpType = EOtpType.Mobile;
            TopStack.BackgroundColor = Color.FromHex(Configuration.TOP_STACK_COLOR);
            SchoolName.Text = Configuration.SCHOOL_NAME;
            SchoolName.TextColor = Color.FromHex(Configuration.SCHOOL_NAME_TEXT_COLOR);
            SchoolIcon.Source = ImageSource.FromFile(Configuration.SCHOOL_ICON);
            ResetPasswordLayout.IsVisible = true;
        }
        private async void BtnReset_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Points the field at the caller's model, which the constructor already filled
                // with OrgCode and OtpType, so later edits also change the caller's object.
                forgotPasswordModel = nextPasswordModel;
                forgotPasswordModel.NewPassword = NewPassword.Text;
                forgotPasswordModel.ConfirmPassword = ConfirmPassword.Text;
                // An Entry that was never typed in can have null Text; the throw then lands in the
                // catch, which resets the button and shows the error.
                if (forgotPasswordModel.NewPassword.Equals(forgotPasswordModel.ConfirmPassword))
                {
                    // The button is disabled before the await so a second tap cannot start another
                    // request while this one is pending.
                    BtnReset.Text = "Resetting Password...";
                    BtnReset.IsEnabled = false;
                    isMatched.IsVisible = false;
                    // Logintype changes from ForgotPassword, set in the constructor, to
                    // ResetPassword just before the model is sent.
                    forgotPasswordModel.Logintype = ELoginType.ResetPassword;
                    HttpFactory httpFactory = new HttpFactory();
                    // The whole model, both passwords included, is serialized to JSON as the
                    // request argument, and ConfigureAwait(true) resumes on the captured context
                    // so the UI updates below run there.
                    var response = await httpFactory.GetDataAsync<LoginSessionDetails>("LoginSessionDetails", "LoginInfo", "FetchWithStringType", JsonConvert.SerializeObject(forgotPasswordModel)).ConfigureAwait(true);
                    // Any non-null reply counts as success, and its contents are not inspected.
                    if (response != null)
                    {
                        await DisplayAlert("Alert!", "Password changed Successfully", "Ok");
                        BtnReset.Text = "Next";
                        BtnReset.IsEnabled = true;
                        ResetPasswordLayout.IsVisible = false;
                        await Navigation.PushAsync(new LoginPage());
                    }
                    else
                    {
                        // A null reply only restores the button and shows the user no message.
                        BtnReset.Text = "Next";
                        BtnReset.IsEnabled = true;
                        isMatched.IsVisible = false;
                        return;
                    }
                }
                else
                {
                    // A mismatch only shows the warning, and the button was never disabled, so
                    // nothing needs restoring.
                    isMatched.IsVisible = true;
                }
            }
            catch (Exception ex)
            {
                BtnReset.Text = "Next";
                BtnReset.IsEnabled = true;
                isMatched.IsVisible = false;
                await DisplayAlert("Error", ex.Message, "Ok");
            }
        }

        private void OrgCode_Focused(object sender, FocusEventArgs e)
        {
            // Gives LoginContainer a 300-unit bottom margin when the entry gains focus, and the
            // margin stays until other code changes it.
            LoginContainer.Margin = new Thickness(0, 0, 0, 300);
        }
    }
}
