/*
 * Loads a child's fee invoices into a tabbed page, splits them into paid and unpaid lists and
 * lists the previous year's receipts. Pay buttons on the invoices add or remove invoice IDs in a
 * selection and keep a running total. The pay fee button copies the selected child's details, that
 * total and the selected IDs into the shared session object. It then asks the server which payment
 * gateway to open. Atom results are sent back to the server with an update call when the gateway
 * page closes, while ICICI and BillDesk pages are pushed with the gateway details.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Veldevik.Models;
using PaymentGateway = Veldevik.Parent.Child.PaymentGateway;
using Newtonsoft.Json;
using Paynetz.model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldevik.Parent
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Fee : TabbedPage
    {
        /// <summary>
        /// Both collections are replaced with new instances at the start of each fetch, and the
        /// list views are bound to them only after the loop has filled them.
        /// </summary>
        ObservableCollection<BillingModel> unpaid = new ObservableCollection<BillingModel>();
        ObservableCollection<BillingModel> paid = new ObservableCollection<BillingModel>();
        /// <summary>
        /// IDs of the invoices picked for payment. The pay button handler adds an ID only if it is
        /// absent, so each invoice appears at most once. The whole list goes to the server as the
        /// session's InvoiceDetailList.
        /// </summary>
        List<Guid> groupInvoice = new List<Guid>();
        /// <summary>
        /// Sum of the selected balances, rounded to cents. It is shared by the selection handler,
        /// the gateway requests and the payment record, and is reset to 0 only after a payment is
        /// recorded.
        /// </summary>
        double totalAmount = 0;
        public Fee()
        {
            // Runs first because every named control used below, and in the fetch, exists only
            // after the XAML is loaded.
            InitializeComponent();
            // Fire-and-forget async call: the constructor never waits for it, and the method
            // handles its own exceptions.
            GetChildInvoices();
            // GetChildInvoices is not awaited, so this line runs before the invoices arrive and
            // the label shows the starting total of 0.
            LblTotalAmount.Text = totalAmount.ToString();
            // The pay fee button is shown only when the session says a mobile payment gateway is
            // enabled.
            Btn_PayFee.IsVisible = SelectedChildData.SessionDetails.IswithMobilePaymentGateway;
        }
        async void GetChildInvoices()
        {
            try
            {
                unpaid = new ObservableCollection<BillingModel>();
                paid = new ObservableCollection<BillingModel>();
                var httpFactory = new HttpFactory();
                // Set before serializing so both requests below fetch data for the currently
                // selected child.
                SelectedChildData.SessionDetails.ActiveStudentId = SelectedChildData.SelectedChild.StudentID;
                // The two requests run one after the other, each sending the same serialized
                // session. A failure in either one skips the rest and goes to the catch.
                List<BillingModel> invoiceData = await httpFactory.GetDataAsync<List<BillingModel>>("PortalInvoiceList",
                                                                                                        "LoginSessionDetails",
                                                                                                   "fetch", JsonConvert.SerializeObject(SelectedChildData.SessionDetails));

                List<BillingModel> previousYearInvoiceData = await httpFactory.GetDataAsync<List<BillingModel>>("PreviousYearReceiptDetailList",
                                                                                                         "LoginSessionDetails",
                                                                                                    "fetch", JsonConvert.SerializeObject(SelectedChildData.SessionDetails));

                // Previous-year receipts are bound as they arrive, with no paid or unpaid split.
                OldInvoicesList.ItemsSource = previousYearInvoiceData;
                foreach (var invoice in invoiceData)
                {
                    // Every fetched invoice starts as "White". The pay button handler treats a
                    // white button as not yet selected.
                    invoice.BackgroundColor = "White";
                    // An invoice counts as fully settled only when its amount equals the paid
                    // amount plus the concession, compared as decimals. For example, 1000 = 600 +
                    // 400 settles it, while 1000 against 600 + 300 leaves it unpaid. Any of these
                    // strings that is not numeric makes Convert throw, and the catch below then
                    // leaves both lists empty and shows the error.
                    if (Convert.ToDecimal(invoice.InvoiceAmount) == (Convert.ToDecimal(invoice.InvoicePaidAmount) + Convert.ToDecimal(invoice.InvoiceConcession)))
                    {
                        paid.Add(invoice);
                    }
                    else
                    {
                        // An unsettled invoice with some payment goes into both lists. For
                        // example, amount 1000, paid 600 and concession 0 lands in paid and in
                        // unpaid. Only the exact strings "0", "0.0" and "0.00" count as nothing
                        // paid, so an unsettled invoice with paid amount "0.000" would also be
                        // listed as paid.
                        if (invoice.InvoicePaidAmount != "0" && invoice.InvoicePaidAmount != "0.0" && invoice.InvoicePaidAmount != "0.00")
                        {
                            paid.Add(invoice);
                        }
                        unpaid.Add(invoice);
                    }
                }
                // When a list is empty its ItemsSource is left unset, and the matching "no
                // invoices" view is shown instead.
                if (unpaid.Count != 0)
                {
                    UnPaidInvoicesList.ItemsSource = unpaid;
                    NoUnpaidInvoices.IsVisible = false;
                }
                else
                {
                    NoUnpaidInvoices.IsVisible = true;
                }
                if (paid.Count != 0)
                {
                    PaidInvoicesList.ItemsSource = paid;
                    NoPaidInvoices.IsVisible = false;
                }
                else
                {
                    NoPaidInvoices.IsVisible = true;
                }

            }
            catch (Exception ex)
            {
                // The previous-year list may already be bound when this runs, so it stays visible
                // even though the invoice lists do not.
                await DisplayAlert("Error", ex.Message, "Ok");
            }


        }
        /// <summary>
        /// Opens the receipt details of the tapped unpaid invoice, or shows a notice if it has
        /// none. The selection is cleared afterwards so the same row can be tapped again. Clearing
        /// it raises this event once more with a null item; that read throws, and the catch clears
        /// the selection again.
        /// </summary>
        private async void UnPaidInvoicesList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            try
            {
                BillingModel invoice = e.SelectedItem as BillingModel;
                if (invoice.InvoiceDetailList.Count == 0)
                {
                    await DisplayAlert("Invoice Receipts", "No detailed invoice receipts.", "Ok");
                }
                else
                {
                    await Navigation.PushAsync(new InvoiceReceiptsDetail(invoice.InvoiceDetailList));
                }
                ((ListView)sender).SelectedItem = null;
            }
            catch (Exception)
            {
                ((ListView)sender).SelectedItem = null;
            }
        }
        /// <summary>
        /// Same flow as the unpaid handler, but its catch does nothing. The null item raised by
        /// clearing the selection is simply dropped here.
        /// </summary>
        private async void PaidInvoicesList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            try
            {
                BillingModel invoice = e.SelectedItem as BillingModel;
                if (invoice.InvoiceDetailList.Count == 0)
                {
                    await DisplayAlert("Invoice Receipts", "No detailed invoice receipts.", "Ok");
                }
                else
                {
                    await Navigation.PushAsync(new InvoiceReceiptsDetail(invoice.InvoiceDetailList));
                }
                ((ListView)sender).SelectedItem = null;
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Routes by the toolbar item's CommandParameter string, matched exactly and
        /// case-sensitively. The pushes are not awaited, and an unknown value shows an alert. "Fee"
        /// pushes a fresh copy of this page, which fetches the invoices again.
        /// </summary>
        void ToolbarItem_Clicked(object sender, EventArgs e)
        {

            try
            {
                // A sender that is not a ToolbarItem makes this line throw, and the empty catch
                // ends the handler silently.
                var command = (sender as ToolbarItem).CommandParameter as string;
                switch (command)
                {

                    case "Profile": Navigation.PushAsync(new ProfilePage());
                        break;
                    case "Calendar": Navigation.PushAsync(new Calendar());
                        break;
                    case "Attendance": Navigation.PushAsync(new Attendance());
                        break;
                    case "Achievement": Navigation.PushAsync(new Achievements());
                        break;
                    case "Address": Navigation.PushAsync(new Address());
                        break;
                    case "Fee": Navigation.PushAsync(new Fee());
                        break;
                    case "Exam": Navigation.PushAsync(new Exam());
                        break;
                    case "Diary": Navigation.PushAsync(new Diary());
                        break;
                    case "Report Card": Navigation.PushAsync(new Grades());
                        break;
                    case "Grade": Navigation.PushAsync(new Grade());
                        break;
                    case "Health": Navigation.PushAsync(new Health());
                        break;
                    case "Homework": Navigation.PushAsync(new Homework());
                        break;
                    case "Pocket Money": Navigation.PushAsync(new PocketMoney());
                        break;
                    default: DisplayAlert("Error", "Invalid Operation", "Ok");
                        break;

                }
            }
            catch (Exception)
            {
            }
        }
        private void Pay_Toggled(object sender, ToggledEventArgs e)
        {
            try
            {
            }
            catch (Exception)
            {

                throw;
            }

        }
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                var child = ((TappedEventArgs)e).Parameter;
            }
            catch (Exception)
            {

                throw;
            }
        }
        /// <summary>
        /// The button's own background colour holds the selection state: white means not selected,
        /// and any other colour means selected. Each tap flips the state, updates groupInvoice and
        /// the running total, and refreshes the label.
        /// </summary>
        private void BTN_Pay_Clicked(object sender, EventArgs e)
        {
            try
            {
                var btn = sender as Button;
                var invoice = btn.CommandParameter as BillingModel;
                // The invoice comes from the button's CommandParameter, so each button must be
                // bound to its BillingModel.
                if (btn.BackgroundColor == Color.White)
                {
                    if (groupInvoice.FindAll(data => data == invoice.InvoiceID).Count == 0)
                    {
                        groupInvoice.Add(invoice.InvoiceID);
                    }
                    // The running total is the sum of the selected balances, held as a double and
                    // rounded to cents so no binary residue reaches the label or the gateway. For
                    // example, selecting balances 250.5 and 100 gives 350.5, and deselecting the
                    // 100 brings it back to 250.5.
                    totalAmount = Math.Round(totalAmount + Convert.ToDouble(invoice.Balance), 2);
                    btn.BackgroundColor = Color.Green;
                }
                else
                {
                    // Remove drops only the first matching ID, which is enough because an ID is
                    // never added twice.
                    groupInvoice.Remove(invoice.InvoiceID);
                    // For example, a total of 350.5 with a deselected balance of 100 becomes
                    // 250.5.
                    totalAmount = Math.Round(totalAmount - Convert.ToDouble(invoice.Balance), 2);
                    btn.BackgroundColor = Color.White;
                }
                LblTotalAmount.Text = totalAmount.ToString();
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Fills the shared session object, which every later request serializes, including the
        /// update sent from InsertPayment. It then asks the server for the gateway details for the
        /// current selection.
        /// </summary>
        private async void Btn_PayFee_Clicked(object sender, EventArgs e)
        {
            var httpFactory = new HttpFactory();
            // The amount is the running total at the moment of the press, written as a string.
            SelectedChildData.SessionDetails.PaymentAmount = totalAmount.ToString();
            SelectedChildData.SessionDetails.ActiveStudentId = SelectedChildData.SelectedChild.StudentID;
            SelectedChildData.SessionDetails.SchoolID = SelectedChildData.SelectedChild.SchoolID;
            SelectedChildData.SessionDetails.SchoolYearID = SelectedChildData.SelectedChild.SchoolYearID;
            SelectedChildData.SessionDetails.StudentName = SelectedChildData.SelectedChild.StudentName;
            SelectedChildData.SessionDetails.StudentNumber = SelectedChildData.SelectedChild.StudentNumber;
            SelectedChildData.SessionDetails.GradeSection = SelectedChildData.SelectedChild.Section;
            SelectedChildData.SessionDetails.GradeLevel = SelectedChildData.SelectedChild.GradeLevel;
            SelectedChildData.SessionDetails.GRNumber = SelectedChildData.SelectedChild.GRNumber;
            // The session gets a reference to groupInvoice, not a copy, so later selection changes
            // show up in the session too.
            SelectedChildData.SessionDetails.InvoiceDetailList = groupInvoice;
            try
            {
                var paymentDetails = await httpFactory.GetDataAsync<PortalPaymentGateway>("PortalPaymentGateway",
                                                                                                       "LoginSessionDetails",
                                                                                                  "fetch", JsonConvert.SerializeObject(SelectedChildData.SessionDetails));
                // The gateway is chosen by an exact match on the provider string. Any other value
                // matches no case and does nothing, with no message to the user.
                switch (paymentDetails.PaymentGatewayProvider)
                {
                    case "BillDesk": BillDeskPaymentGateway(paymentDetails); break;
                    case "AtomTech-WithSignature": AtomPaymentGateWay(paymentDetails); break;
                    case "ICICI-BANK": ICICIPaymentGateWay(paymentDetails); break;
                    case "Atom_MultiProduct": AtomMultiProductPaymentGateWay(paymentDetails); break;
                }
            }
            catch (Exception)
            {
                // Covers the request and the synchronous start of the gateway methods. The two
                // Atom methods are async void and show their own errors.
                await DisplayAlert("Error", "Payment service call failed.", "Ok");
            }

        }
        /// <summary>
        /// Builds an Atom multi-product payment. Each item of MultiProductList becomes one product,
        /// with the item's name as both Pid and Name and the item's amount as its amount. The
        /// overall Amount is still totalAmount. For example, items 300 and 200 with a total of 500
        /// send two products and an amount of 500.
        /// </summary>
        async void AtomMultiProductPaymentGateWay(PortalPaymentGateway paymentDetails)
        {
            try
            {
                var atomConfig = new PaynetzConfig();
                atomConfig.Mode = Configuration.PAY_NET_Z_CONFIG_MODE;
                // Only this multi-product path sets ProdMode; the single-product path leaves it at
                // its default.
                atomConfig.ProdMode = PaynetzConfig.PROD_MODE_MULTI;
                var productList = new List<ProdModel>();
                var product = new ProdModel();
                if (atomConfig.Mode == PaynetzConfig.MODE_UAT)
                {
                    // Every pass overwrites the same config values and adds its item of
                    // MultiProductList to the product list as a product of its own.
                    foreach (var item in paymentDetails.MultiProductList)
                    {
                        atomConfig.Login = paymentDetails.LoginID;
                        atomConfig.Password = paymentDetails.Password;
                        product = new ProdModel();
                        product.Pid = item.Name;
                        product.Amount = item.Amount.ToString();
                        product.Name = item.Name;
                        productList.Add(product);
                        atomConfig.ReqHashKey = paymentDetails.EncryptedString;
                        atomConfig.ResHashKey = paymentDetails.CSKKey;

                    }
                }
                else
                {
                    foreach (var item in paymentDetails.MultiProductList)
                    {
                        atomConfig.Login = paymentDetails.LoginID;
                        atomConfig.Password = paymentDetails.Password;
                        product = new ProdModel();
                        product.Pid = item.Name;
                        product.Amount = item.Amount.ToString();
                        product.Name = item.Name;
                        productList.Add(product);
                        atomConfig.ReqHashKey = paymentDetails.EncryptedString;
                        atomConfig.ResHashKey = paymentDetails.CSKKey;

                    }
                }

                // Built after the loop, so it gets the login and hash keys left by the last item.
                // If MultiProductList is empty, those config values are never assigned and the
                // product list is empty.
                var atom = new Paynetz.model.Paynetz(atomConfig);
                atom.products = productList;
                atom.CustAcc = paymentDetails.CustomerAccountNumber;
                atom.Amount = totalAmount.ToString();
                // An empty DbName is replaced with a fixed placeholder. A null DbName would throw
                // and the catch would show the error.
                atom.TransactionId = SelectedChildData.SessionDetails.DbName.Equals("") ? "Test Name" : SelectedChildData.SessionDetails.DbName;
                atom.ClientCode = paymentDetails.ClientCode;
                // The slashes are quoted, so they stay literal slashes whatever the culture's date
                // separator. The result is day/month/year followed by 24-hour time.
                atom.TransactionDate = DateTime.Now.ToString("dd'/'MM'/'yyyy HH:mm:ss");
                atom.UDF1 = SelectedChildData.SessionDetails.DbName.Equals("") ? "Test Name" : SelectedChildData.SessionDetails.DbName;
                atom.UDF2 = paymentDetails.StudentNumber.ToString().Equals("") ? "test@gmail.com" : paymentDetails.StudentNumber.ToString();
                atom.UDF3 = SelectedChildData.SessionDetails.StudentName.Equals("") ? "9999999999" : SelectedChildData.SessionDetails.StudentName;
                // The fallback applies only when both values are empty. If just one is empty, the
                // joined form keeps the separator; for example, grade "5" with an empty section
                // gives "5 - ".
                atom.UDF4 = paymentDetails.GradeLevel.Equals("") && paymentDetails.Section.Equals("") ? "GradeLevel-Section" : paymentDetails.GradeLevel + " - " + paymentDetails.Section;
                // UDF9 carries the server's TransactionID. InsertPayment reads it back from Udf9
                // as a Guid for the payment record.
                atom.UDF9 = paymentDetails.TransactionID.ToString().Equals("") ? "StudentNumber-Name" : paymentDetails.TransactionID.ToString();
                var url = atom.processPayment();
                var atomPage = new PaymentGateway.ATOM(url, atomConfig, atom);
                // Runs when the gateway page disappears. A NODATA or null status pops the top page
                // of the navigation stack without awaiting it. Any other status is handed to
                // InsertPayment, also without awaiting.
                atomPage.Disappearing += (sender2, e2) =>
                {
                    var answer = atomPage.getResult();
                    if (answer.Status == "NODATA" || answer.Status == null)
                    {
                        Navigation.PopAsync();
                    }
                    else
                    {
                        InsertPayment(answer);
                    }
                };
                // The handler is attached before the page is pushed, so it is in place however the
                // modal page is closed.
                await Navigation.PushModalAsync(atomPage);
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "Ok");
            }
        }
        /// <summary>
        /// Builds an Atom single-product payment. One product uses the gateway's ProductID as both
        /// Pid and Name and carries the whole totalAmount, so the product amount and the overall
        /// amount are equal.
        /// </summary>
        async void AtomPaymentGateWay(PortalPaymentGateway paymentDetails)
        {
            try
            {
                var atomConfig = new PaynetzConfig();
                atomConfig.Mode = Configuration.PAY_NET_Z_CONFIG_MODE;
                var productList = new List<ProdModel>();
                var product = new ProdModel();
                if (atomConfig.Mode == PaynetzConfig.MODE_UAT)
                {
                    atomConfig.Login = paymentDetails.LoginID;
                    atomConfig.Password = paymentDetails.Password;
                    product.Pid = paymentDetails.ProductID;
                    product.Amount = totalAmount.ToString();
                    product.Name = paymentDetails.ProductID;
                    atomConfig.ReqHashKey = paymentDetails.EncryptedString;
                    atomConfig.ResHashKey = paymentDetails.CSKKey;
                }
                else
                {
                    atomConfig.Login = paymentDetails.LoginID;
                    atomConfig.Password = paymentDetails.Password;
                    product.Pid = paymentDetails.ProductID;
                    product.Amount = totalAmount.ToString();
                    product.Name = paymentDetails.ProductID;
                    atomConfig.ReqHashKey = paymentDetails.EncryptedString;
                    atomConfig.ResHashKey = paymentDetails.CSKKey;
                }

                // Exactly one product is sent on this path.
                productList.Add(product);
                var atom = new Paynetz.model.Paynetz(atomConfig);
                atom.products = productList;
                atom.CustAcc = paymentDetails.CustomerAccountNumber;
                atom.Amount = totalAmount.ToString();
                atom.TransactionId = SelectedChildData.SessionDetails.DbName.Equals("") ? "Test Name" : SelectedChildData.SessionDetails.DbName;
                atom.ClientCode = paymentDetails.ClientCode;
                atom.TransactionDate = DateTime.Now.ToString("dd'/'MM'/'yyyy HH:mm:ss");
                atom.UDF1 = SelectedChildData.SessionDetails.DbName.Equals("") ? "Test Name" : SelectedChildData.SessionDetails.DbName;
                atom.UDF2 = paymentDetails.StudentNumber.ToString().Equals("") ? "test@gmail.com" : paymentDetails.StudentNumber.ToString();
                atom.UDF3 = SelectedChildData.SessionDetails.StudentName.Equals("") ? "9999999999" : SelectedChildData.SessionDetails.StudentName;
                atom.UDF4 = paymentDetails.GradeLevel.Equals("") && paymentDetails.Section.Equals("") ? "GradeLevel-Section" : paymentDetails.GradeLevel + " - " + paymentDetails.Section;
                atom.UDF9 = paymentDetails.TransactionID.ToString().Equals("") ? "StudentNumber-Name" : paymentDetails.TransactionID.ToString();
                var url = atom.processPayment();
                var atomPage = new PaymentGateway.ATOM(url, atomConfig, atom);
                atomPage.Disappearing += (sender2, e2) =>
                {
                    var answer = atomPage.getResult();
                    if (answer.Status == "NODATA" || answer.Status == null)
                    {
                        Navigation.PopAsync();
                    }
                    else
                    {
                        InsertPayment(answer);
                    }
                };
                await Navigation.PushModalAsync(atomPage);
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "Ok");
            }
        }
        /// <summary>
        /// The ICICI page is pushed with the gateway details and is not awaited. This page attaches
        /// no result handler to it.
        /// </summary>
        void ICICIPaymentGateWay(PortalPaymentGateway paymentDetails)
        {
            Navigation.PushAsync(new PaymentGateway.ICICI(paymentDetails));
        }
        /// <summary>
        /// Same pattern as ICICI: the BillDesk page is pushed with the details, not awaited, and
        /// nothing here waits for its result.
        /// </summary>
        void BillDeskPaymentGateway(PortalPaymentGateway paymentDetails)
        {
            Navigation.PushAsync(new PaymentGateway.BillDesk(paymentDetails));
        }
        /// <summary>
        /// Records an Atom result on the server. It copies the status, totalAmount, gateway and
        /// bank transaction IDs and the date into the session, then sends the whole session with
        /// "update". On success it resets the total, confirms the payment and pops this page.
        /// </summary>
        private async void InsertPayment(PaynetzResponse res)
        {
            try
            {
                // The unpaid list stays hidden while the server records the payment. The catch
                // shows it again, and the error, if recording a gateway's answer fails.
                UnPaidInvoicesList.IsVisible = false;
                SelectedChildData.SessionDetails.StatusMessage = res.Status;
                SelectedChildData.SessionDetails.TransactionAmount = totalAmount.ToString();
                SelectedChildData.SessionDetails.TransactionNumber = res.AtomTxnId;
                SelectedChildData.SessionDetails.TransactionDate = res.TxnDate;
                SelectedChildData.SessionDetails.BankReferenceNumber = res.BankTxnId;
                // A null or non-GUID Udf9 makes this constructor throw before the update is sent,
                // so nothing is recorded and the catch runs.
                SelectedChildData.SessionDetails.TransactionID = new Guid(res.Udf9);
                SelectedChildData.SessionDetails.ReturnKeyType = KeyType.PaymentReferenceNumber;
                var httpFactory = new HttpFactory();
                await httpFactory.GetDataAsync<object>("PortalPaymentGateway",
                                                                                    "LoginSessionDetails",
                                                                               "update", JsonConvert.SerializeObject(SelectedChildData.SessionDetails));
                UnPaidInvoicesList.IsVisible = true;
                // Only the total is reset here; groupInvoice and the label keep their values until
                // the page is popped just below.
                totalAmount = 0;
                await DisplayAlert("Payment", "Payment done", "Ok");
                await Navigation.PopAsync();
            }
            catch (Exception ex)
            {
                UnPaidInvoicesList.IsVisible = true;
                // A payment cancelled with Close carries no Udf9 and is no error to show.
                if (res.Udf9 != null)
                    await DisplayAlert("Error", ex.Message, "Ok");
            }
        }
        public string GetUniqueKey(int length)
        {
            string guidResult = string.Empty;
            while (guidResult.Length < length)
            {
                // Get the GUID.
                guidResult += Guid.NewGuid().ToString().GetHashCode().ToString("x");
            }
            // Make sure length is valid.
            if (length <= 0 || length > guidResult.Length)
                throw new ArgumentException("Length must be between 1 and " + guidResult.Length);
            // Return the first length characters.
            return guidResult.Substring(0, length);
        }
    }
}
