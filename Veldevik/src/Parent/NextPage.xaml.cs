/*
 * A Xamarin.Forms page takes a forgot-password request, asks the server for the account's stored
 * mobile number and email, and lets the user pick which one receives a one-time code. The
 * constructor marks the incoming model as a forgot-password request with mobile delivery, styles
 * the header from Configuration, and starts the lookup without awaiting it. The lookup adds one
 * picker option for each non-empty contact. Changing the picker sets the model's OtpType, and the
 * send button passes that same model to SendOTPPage.
 */
using Veldevik.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Veldevik;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldevik.Parent
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NextPage : ContentPage
    {
        ForgotPasswordModel nextPasswordModel = new ForgotPasswordModel();

        /// <summary>
        /// One picker entry: the delivery channel, plus the number or address shown for it.
        /// </summary>
        public class OTPOption
        {
            public EOtpType Option { get; set; }
            public string Description { get; set; }
        }

        ForgotPasswordModel forgotPasswordModel = new ForgotPasswordModel();
        LoginSessionDetails details = new LoginSessionDetails();
        List<OTPOption> sendOTPOption = new List<OTPOption>();
        public NextPage(ForgotPasswordModel forgotPasswordModel)
        {
            InitializeComponent();
            nextPasswordModel = forgotPasswordModel;
            // The parameter hides the field here, so these settings go onto the passed-in object,
            // which nextPasswordModel now also refers to.
            forgotPasswordModel.Logintype = ELoginType.ForgotPassword;
            forgotPasswordModel.OtpType = EOtpType.Mobile;
            TopStack.BackgroundColor = Color.FromHex(Configuration.TOP_STACK_COLOR);
            SchoolName.Text = Configuration.SCHOOL_NAME;
            SchoolName.TextColor = Color.FromHex(Configuration.SCHOOL_NAME_TEXT_COLOR);
            SchoolIcon.Source = ImageSource.FromFile(Configuration.SCHOOL_ICON);
            OTPLayout.IsVisible = true;
            Start();
        }

        public async void Start()
        {
            try
            {
                // This runs before the first await, so the field already points at the shared
                // model by the time the picker handler or send button can use it.
                forgotPasswordModel = nextPasswordModel;
                HttpFactory httpFactory = new HttpFactory();
                // Sends the model as JSON. A failed request or a bad response is caught below and
                // shown in an alert.
                details = await httpFactory.GetDataAsync<LoginSessionDetails>("LoginSessionDetails", "LoginInfo", "FetchWithStringType", JsonConvert.SerializeObject(forgotPasswordModel));
                if (details != null)
                {
                    // The picker is filled only when at least one contact exists, so
                    // sendOTPOption[0] is in range. Mobile is added first, so it becomes the
                    // default choice when present.
                    if (!string.IsNullOrEmpty(details.MobileNumber) || !string.IsNullOrEmpty(details.Email))
                    {
                        OTPLayout.IsVisible = true;
                        forgotPasswordModel.MobileNumber = details.MobileNumber;
                        forgotPasswordModel.Email = details.Email;
                        OTPLayout.BindingContext = forgotPasswordModel;
                        if (!string.IsNullOrEmpty(details.MobileNumber))
                        {
                            sendOTPOption.Add(new OTPOption { Option = EOtpType.Mobile, Description = details.MobileNumber });
                        }
                        if (!string.IsNullOrEmpty(details.Email))
                        {
                            sendOTPOption.Add(new OTPOption { Option = EOtpType.Email, Description = details.Email });
                        }
                        PickerSendOTPTo.ItemsSource = sendOTPOption;
                        PickerSendOTPTo.SelectedItem = sendOTPOption[0];
                    }

                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "Ok");
            }
        }

        private void OrgCode_Focused(object sender, FocusEventArgs e)
        {
            // Adds 300 units of bottom margin to the container. Nothing in this class resets it.
            LoginContainer.Margin = new Thickness(0, 0, 0, 300);

        }
        private async void BtnSendOTP_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new SendOTPPage(forgotPasswordModel));
        }

        private void PickerSendOTPTo_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // If the item is not an OTPOption, the null access below is swallowed by the empty
                // catch, and OtpType keeps its earlier value.
                var selectedItem = (sender as Picker).SelectedItem as OTPOption;
                forgotPasswordModel.OtpType = selectedItem.Option;
            }
            catch (Exception)
            { }
        }
    }
}
