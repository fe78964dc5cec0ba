/*
 * Loads the gateway address from PortalPaymentGateway.InputValue into a web view. The page pops
 * itself from the navigation stack when the close button is pressed or when a load finishes on the
 * parent dashboard. It returns no result, so the caller cannot tell which of these happened.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Veldevik.Models;

namespace Veldevik.Parent.Child.PaymentGateway
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ICICI : ContentPage
    {
        public ICICI()
        {
            InitializeComponent();
        }
        public ICICI(PortalPaymentGateway paymentDetails)
        {
            InitializeComponent();
            Browser.Source = paymentDetails.InputValue;
            Browser.VerticalOptions = LayoutOptions.FillAndExpand;
        }

        void closeClicked(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        void webOnEndNavigating(object sender, WebNavigatedEventArgs e)
        {
            // An address with a query string or trailing slash after the dashboard path does not
            // match.
            if (e.Url.EndsWith("/parent/dashboard"))
            {
                Navigation.PopAsync();
            }

        }

        void Browser_Navigating(object sender, WebNavigatingEventArgs e)
        {

        }

    }
}
