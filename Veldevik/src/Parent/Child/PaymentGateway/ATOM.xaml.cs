/*
 * Shows a payment page in a web view and records how it ended. If a finished navigation's address
 * ends with the response expression from PaynetzConfig, the result comes from the Paynetz object's
 * ValidateResponse. If the user closes the page, the result is marked cancelled. In both cases the
 * page pops itself modally, and the caller then reads getResult.
 */
using System;
using Xamarin.Forms;
using Paynetz.model;

namespace Veldevik.Parent.Child.PaymentGateway
{
    public partial class ATOM : ContentPage
    {
        PaynetzResponse result;
        PaynetzConfig config;
        Paynetz.model.Paynetz paynetz;


        public ATOM(string url, PaynetzConfig config, Paynetz.model.Paynetz paynetz)
        {
            InitializeComponent();
            // Only spaces are percent-encoded before the address is given to the browser.
            url = url.Replace(" ", "%20");
            this.config = config;
            this.paynetz = paynetz;
            Browser.Source = url;
            Browser.VerticalOptions = LayoutOptions.FillAndExpand;



        }

        /// <summary>
        /// Stays null until the page is closed or a response address is reached.
        /// </summary>
        public PaynetzResponse getResult() {

            return result;
        }



        void closeClicked(object sender, EventArgs e)
        {
            result = new PaynetzResponse();
            result.Status = "Txn Cancelled";
            result.TransactionId = paynetz.TransactionId;
            Navigation.PopModalAsync();
        }

        void webOnEndNavigating(object sender, WebNavigatedEventArgs e)
        {
            // The match is on the address's suffix only.
            if (e.Url.EndsWith(PaynetzConfig.GetResponseExpression()))
            {
                result = paynetz.ValidateResponse();
                Navigation.PopModalAsync();
            }
        }

    }
}
