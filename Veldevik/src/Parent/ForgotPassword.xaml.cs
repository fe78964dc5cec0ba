/*
 * Runs a three-step password recovery page: the user enters account details and requests an OTP,
 * then types the code, then sets a new password. One shared ForgotPasswordModel is bound to all
 * three layouts, so every value typed on any step goes out together. Both server calls serialize
 * the whole model to the same LoginInfo endpoint, and only Logintype tells them apart: OTP to send
 * the code, ResetPassword to change it. The send step stores its response in the details field,
 * and the verify step needs that value before it shows the reset layout.
 */
using Veldevik.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldevik.Parent
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForgotPassword : ContentPage
    {
        /// <summary>
        /// Shared state for the whole flow; the three layouts read and write it through bindings,
        /// and each request serializes it whole.
        /// </summary>
        private ForgotPasswordModel forgotPasswordModel = new ForgotPasswordModel();
        /// <summary>
        /// Set only by a successful OTP request; the verify handler checks it for null to decide
        /// whether the user may move on.
        /// </summary>
        LoginSessionDetails details = new LoginSessionDetails();

        List<OTPOption> sendOTPOption = new List<OTPOption>();
        public ForgotPassword()
        {
            InitializeComponent();
            // With no configured org code the user must type one; otherwise the configured value
            // is filled in and the field is locked.
            if (Configuration.ORG_CODE=="")
            {
                forgotPasswordModel.OrgCode = "";
                OrgCode.IsEnabled = true;
            }
            else
            {
                forgotPasswordModel.OrgCode = Configuration.ORG_CODE;
                OrgCode.IsEnabled = false;
            }           
            // Starts the flow as a password-recovery request with mobile delivery; the picker can
            // change OtpType before sending.
            forgotPasswordModel.Logintype = ELoginType.ForgotPassword;
            forgotPasswordModel.OtpType = EOtpType.Mobile;
            RecoverYourAccountLayout.BindingContext = forgotPasswordModel;
            EnterOTPLayout.BindingContext = forgotPasswordModel;
            ResetPasswordLayout.BindingContext = forgotPasswordModel;
            TopStack.BackgroundColor = Color.FromHex(Configuration.TOP_STACK_COLOR);
            SchoolName.Text = Configuration.SCHOOL_NAME;
            SchoolName.TextColor = Color.FromHex(Configuration.SCHOOL_NAME_TEXT_COLOR);
            SchoolIcon.Source = ImageSource.FromFile(Configuration.SCHOOL_ICON);
            // Only the first step is visible at start; the handlers below switch which layout
            // shows.
            RecoverYourAccountLayout.IsVisible = true;
            OTPLayout.IsVisible = false;
            EnterOTPLayout.IsVisible = false;
            ResetPasswordLayout.IsVisible = false;
        }

        private void OrgCode_Focused(object sender, FocusEventArgs e)
        {
            // Adds a 300-unit bottom margin to the container while the org code field has focus;
            // nothing on this page sets it back.
            LoginContainer.Margin = new Thickness(0, 0, 0, 300);
        }

        private void BtnNext_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new NextPage(forgotPasswordModel));
        }

        private async void BtnSendOTP_Clicked(object sender, EventArgs e)
        {
            try
            {
                BtnSendOTP.Text = "Sending OTP...";
                BtnSendOTP.IsEnabled = false;
                BtnReSendOTP.Text = "Resend";
                BtnReSendOTP.IsEnabled = false;
                RemainingTimeLayout.IsVisible = false;
                // Switching Logintype to OTP before serializing makes this request ask the server
                // to send a code rather than reset the password.
                forgotPasswordModel.Logintype = ELoginType.OTP;
                var client = new HttpFactory();
                details = await client.GetDataAsync<LoginSessionDetails>("LoginSessionDetails", "LoginInfo", "FetchWithStringType", JsonConvert.SerializeObject(forgotPasswordModel));

                // A null response leaves the user on the first step with the buttons enabled
                // again.
                if (details != null)
                {
                    RecoverYourAccountLayout.IsVisible = false;
                    OTPLayout.IsVisible = false;
                    EnterOTPLayout.IsVisible = true;
                    ResetPasswordLayout.IsVisible = false;
                    RemainingTimeLayout.IsVisible = true;
                    
                    // Countdown trace: each one-second tick decrements first, so the label shows
                    // 119, 118, and so on; on the 121st tick timer is -1, the buttons are
                    // re-enabled, the countdown is hidden and returning false stops the timer.
                    int timer = 120;
                    Device.StartTimer(TimeSpan.FromSeconds(1), () =>
                    {
                        timer--;
                        RemainingTime.Text = $"{timer}";
                        if (timer != -1)
                            return true;
                        else
                        {
                            BtnSendOTP.Text = "Send OTP";
                            BtnSendOTP.IsEnabled = true;
                            BtnReSendOTP.Text = "Resend";
                            BtnReSendOTP.IsEnabled = true;
                            RemainingTimeLayout.IsVisible = false;
                            return false;
                        }
                    });

                    // Returns without re-enabling the buttons, so sending again stays blocked
                    // until the countdown ends.
                    return;
                }
                else
                {
                    BtnSendOTP.Text = "Send OTP";
                    BtnSendOTP.IsEnabled = true;
                    BtnReSendOTP.Text = "Resend";
                    BtnReSendOTP.IsEnabled = true;
                }
            }
            catch (Exception ex)
            {
                BtnSendOTP.Text = "Send OTP";
                BtnSendOTP.IsEnabled = true;
                BtnReSendOTP.Text = "Resend";
                BtnReSendOTP.IsEnabled = true;
                await DisplayAlert("Error", ex.Message, "Ok");
            }
        }

        private void BtnOTPVerify_Clicked(object sender, EventArgs e)
        {
            // The typed code goes with the reset request and the server checks it there.
            if (details != null)
            {
                btnOTPNext.Text = "Verifying...";
                btnOTPNext.IsEnabled = false;
                RecoverYourAccountLayout.IsVisible = false;
                OTPLayout.IsVisible = false;
                EnterOTPLayout.IsVisible = false;
                ResetPasswordLayout.IsVisible = true;
                btnOTPNext.Text = "Next";
                btnOTPNext.IsEnabled = true;
            }
        }

        private async void BtnReset_Clicked(object sender, EventArgs e)
        {
            try
            {
                // If NewPassword is null, Equals throws and the catch shows the message in an
                // alert; a mismatch only shows the isMatched warning.
                if (forgotPasswordModel.NewPassword.Equals(forgotPasswordModel.ConfirmPassword))
                {
                    BtnReset.Text = "Resetting Password...";
                    BtnReset.IsEnabled = false;
                    isMatched.IsVisible = false;
                    forgotPasswordModel.Logintype = ELoginType.ResetPassword;
                    var client = new HttpFactory();
                    // This local variable shadows the field, so a reset response does not change
                    // what the verify step checks.
                    LoginSessionDetails details = await client.GetDataAsync<LoginSessionDetails>("LoginSessionDetails", "LoginInfo", "FetchWithStringType", JsonConvert.SerializeObject(forgotPasswordModel));

                    if (details != null)
                    {
                        // After the success alert, the page pops off the navigation stack and
                        // returns to the previous page.
                        await DisplayAlert("Success", "Password changed", "Ok");
                        BtnReset.Text = "Next";
                        BtnReset.IsEnabled = true;
                        RecoverYourAccountLayout.IsVisible = false;
                        OTPLayout.IsVisible = false;
                        EnterOTPLayout.IsVisible = true;
                        ResetPasswordLayout.IsVisible = false;
                        await Navigation.PopAsync();
                    }
                    else
                    {
                        BtnReset.Text = "Next";
                        BtnReset.IsEnabled = true;
                        isMatched.IsVisible = false;
                    }
                }
                else
                {
                    isMatched.IsVisible = true;
                }
            }
            catch(Exception ex)
            {
                BtnReset.Text = "Next";
                BtnReset.IsEnabled = true;
                isMatched.IsVisible = false;
                await DisplayAlert("Error", ex.Message, "Ok");
            }
        }

        private void PickerSendOTPTo_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // If the selected item is not an OTPOption, the property access throws, the empty
                // catch swallows it, and OtpType keeps its previous value, which starts as Mobile.
                var otpOption = (sender as Picker).SelectedItem as OTPOption;
                forgotPasswordModel.OtpType = otpOption.Option;
            }
            catch(Exception ex)
            {

            }
            }
    }
}
