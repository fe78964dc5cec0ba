using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Veldevik.Models;

namespace Veldevik.Parent.Child.PaymentGateway
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BillDesk : ContentPage
    {
        public BillDesk()
        {
            InitializeComponent();
        }
        public BillDesk(PortalPaymentGateway paymentDetails)
        {
            InitializeComponent();
            // The gateway's InputValue is used as the page address.
            Browser.Source = paymentDetails.InputValue;
            Browser.VerticalOptions = LayoutOptions.FillAndExpand;
        }

        void closeClicked(object sender, EventArgs e)
        {
            // Closes as a pushed page, not a modal one, and reports no result.
            Navigation.PopAsync();
        }

        void webOnEndNavigating(object sender, WebNavigatedEventArgs e)
        {
            // Shows each loaded address above the browser.
            lblURL.Text = e.Url;
            // When the common gateway page loads, its own address is assigned back to the browser,
            // once: the load that this starts does not assign it again.
            if (e.Url.EndsWith("pgidsk/PGICommonGateway") && (Browser.Source as UrlWebViewSource)?.Url != e.Url)
            {
                Browser.Source = e.Url;
            }
        }

        void Browser_Navigating(object sender, WebNavigatingEventArgs e)
        {

        }

    }
}
