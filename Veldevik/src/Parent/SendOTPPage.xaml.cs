/*
 * Requests a one-time password for a password reset, shows a 120-second countdown and then lets
 * the user ask again. The constructor binds the caller's model to the OTP view, applies school
 * branding and calls Start, which sends the first request. BtnSendOTP_Clicked repeats the same
 * request and countdown. Start points forgotPasswordModel at the caller's model, and the verify
 * button passes that same instance to ResetPasswordPage.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Newtonsoft.Json;
using Xamarin.Forms.Xaml;
using Veldevik.Models;

namespace Veldevik.Parent
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SendOTPPage : ContentPage
    {
        /// <summary>
        /// Holds the caller's model so that Start can copy it into forgotPasswordModel; after
        /// construction, both fields and the caller refer to one instance.
        /// </summary>
        ForgotPasswordModel nextPasswordModel = new ForgotPasswordModel();
        ForgotPasswordModel forgotPasswordModel = new ForgotPasswordModel();
        /// <summary>
        /// Only checked for null; a null result means the request failed and the resend button is
        /// re-enabled at once.
        /// </summary>
        LoginSessionDetails details = new LoginSessionDetails();
        List<OTPOption> sendOTPOption = new List<OTPOption>();

        public SendOTPPage(ForgotPasswordModel forgotPasswordModel)
        {
            InitializeComponent();
            // The OTP view binds to the same instance that is later passed to ResetPasswordPage.
            OTP.BindingContext = forgotPasswordModel;
            nextPasswordModel = forgotPasswordModel;
            // This writes to the caller's model, which nextPasswordModel also references, so Start
            // then replaces Logintype with OTP before the request is sent.
            forgotPasswordModel.Logintype = ELoginType.ForgotPassword;
            TopStack.BackgroundColor = Color.FromHex(Configuration.TOP_STACK_COLOR);
            SchoolName.Text = Configuration.SCHOOL_NAME;
            SchoolName.TextColor = Color.FromHex(Configuration.SCHOOL_NAME_TEXT_COLOR);
            SchoolIcon.Source = ImageSource.FromFile(Configuration.SCHOOL_ICON);

            EnterOTPLayout.IsVisible = true;
            // Start is async void and not awaited, so it runs synchronously up to its first await;
            // forgotPasswordModel is therefore reassigned before the constructor returns, and the
            // request finishes later.
            Start();
        }
        public async void Start()
        {
            try
            {

                forgotPasswordModel = nextPasswordModel;
                BtnReSendOTP.Text = "Resend";
                // Resend stays disabled while the request runs and the countdown ticks; the null
                // result, the exception and the end of the countdown each re-enable it.
                BtnReSendOTP.IsEnabled = false;
                RemainingTimeLayout.IsVisible = false;
                forgotPasswordModel.Logintype = ELoginType.OTP;
                HttpFactory httpFactory = new HttpFactory();
                details = await httpFactory.GetDataAsync<LoginSessionDetails>("LoginSessionDetails", "LoginInfo", "FetchWithStringType", JsonConvert.SerializeObject(forgotPasswordModel));
                if (details != null)
                {
                    EnterOTPLayout.IsVisible = true;
                    RemainingTimeLayout.IsVisible = true;
                    // The decrement runs before display, so the first tick shows 119 and the 120th
                    // tick shows 0; on the 121st tick timer becomes -1, the layout hides and the
                    // timer stops, about 121 seconds in all.
                    int timer = 120;

                    Device.StartTimer(TimeSpan.FromSeconds(1), () =>
                    {

                        RemainingTime.Text = "" + --timer;
                        if (timer == -1)
                        {
                            BtnReSendOTP.Text = "Resend";
                            BtnReSendOTP.IsEnabled = true;
                            RemainingTimeLayout.IsVisible = false;
                            return false; // True = Repeat again, False = Stop the timer
                        }
                        return true; // True = Repeat again, False = Stop the timer
                    });

                }
                else
                {
                    BtnReSendOTP.Text = "Resend";
                    BtnReSendOTP.IsEnabled = true;
                }
            }
            catch (Exception)
            {
                BtnReSendOTP.Text = "Resend";
                BtnReSendOTP.IsEnabled = true;
            }
        }
        void OrgCode_Focused(object sender, FocusEventArgs e)
        {
            // The 300-unit bottom margin moves the login container up while the field has focus.
            LoginContainer.Margin = new Thickness(0, 0, 0, 300);
        }
        void BtnOTPVerify_Clicked(object sender, EventArgs e)
        {
            // The push is not awaited, and the model handed on still has Logintype set to OTP.
            Navigation.PushAsync(new ResetPasswordPage(forgotPasswordModel));
        }



        async void BtnSendOTP_Clicked(object sender, EventArgs e)
        {
            try
            {

                BtnReSendOTP.Text = "Resend";
                BtnReSendOTP.IsEnabled = false;
                RemainingTimeLayout.IsVisible = false;
                // Start already set Logintype to OTP; setting it again keeps the resent request
                // the same as the first one.
                forgotPasswordModel.Logintype = ELoginType.OTP;
                HttpFactory httpFactory = new HttpFactory();
                details = await httpFactory.GetDataAsync<LoginSessionDetails>("LoginSessionDetails", "LoginInfo", "FetchWithStringType", JsonConvert.SerializeObject(forgotPasswordModel));
                if (details != null)
                {
                    EnterOTPLayout.IsVisible = true;
                    RemainingTimeLayout.IsVisible = true;
                    int timer = 120;

                    // Each successful resend starts a new timer with its own local counter.
                    Device.StartTimer(TimeSpan.FromSeconds(1), () =>
                    {

                        RemainingTime.Text = "" + --timer;
                        if (timer == -1)
                        {
                            BtnReSendOTP.Text = "Resend";
                            BtnReSendOTP.IsEnabled = true;
                            RemainingTimeLayout.IsVisible = false;
                            return false; // True = Repeat again, False = Stop the timer
                        }
                        return true; // True = Repeat again, False = Stop the timer
                    });

                }
                else
                {
                    BtnReSendOTP.Text = "Resend";
                    BtnReSendOTP.IsEnabled = true;
                }
            }
            catch (Exception)
            {
                BtnReSendOTP.Text = "Resend";
                BtnReSendOTP.IsEnabled = true;
            }
        }
    }

}
