/*
 * Tests the fee screens and the payment flow for each gateway provider a school can use. Results
 * are checked on the screen and in the server's stored invoices, transactions and gateway payment
 * records. PayPartPaidInvoice is the shared path: sign in, open the child's Fee tile, select the
 * part-paid invoice and tap Pay Fee, which lands on the gateway page. Before that path runs,
 * UseGateway picks the provider and GatewaysPay makes the server's gateway approve rather than
 * decline. FollowLink then moves the web view to the last link on the gateway page, and the
 * outcome is read after that step.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Paynetz.model;
using Xunit;

namespace Veldevik.Tests
{
    public class PaymentTests
    {
        /// <summary>
        /// Single throws if no invoice, or more than one invoice, has the given InvoiceNo, which
        /// fails the test.
        /// </summary>
        static JObject Invoice(TestPhone phone, string number) =>
            phone.Server.Data["Invoices"].Cast<JObject>().Single(i => (string)i["InvoiceNo"] == number);

        /// <summary>
        /// Changes the first school's provider in the server's data in place, so a payment started
        /// afterwards uses this provider.
        /// </summary>
        static void UseGateway(TestPhone phone, string provider) =>
            phone.Server.Data["Schools"][0]["Gateway"]["PaymentGatewayProvider"] = provider;

        /// <summary>Opens Ravi's fees, picks the part-paid invoice and taps Pay Fee.</summary>
        static string PayPartPaidInvoice(TestPhone phone)
        {
            phone.OpenTile("Ravi Rao", "Fee");
            // "tap 5" selects the fifth tappable element, the part-paid INV-2026-102, so its 4500
            // balance becomes the payment amount.
            phone.Do("tap 5");
            return phone.Do("tap Pay Fee");
        }

        [Fact]
        public void FeeListsUnpaidPaidAndOldReceiptsAndTotalsTheChosenOnes()
        {
            using var phone = new TestPhone();
            string unpaid = phone.OpenTile("Ravi Rao", "Fee");
            Assert.Contains("INV-2026-102 | Due Date: | 10/10/26 | Balance | 4500.00", unpaid);
            Assert.Contains("INV-2026-103 | Due Date: | 10/01/27 | Balance | 1500.00", unpaid);
            Assert.DoesNotContain("INV-2026-101", unpaid);
            Assert.Contains("Pay Fee", unpaid);

            // Amount is the sum of the selected balances. Selecting INV-2026-102 gives 4500.
            // Adding INV-2026-103 gives 4500 + 1500 = 6000. Tapping INV-2026-102 again deselects
            // it and leaves 1500.
            Assert.Contains("Amount :\n4500\n", phone.Do("tap 5"));
            Assert.Contains("Amount :\n6000\n", phone.Do("tap 7"));
            Assert.Contains("Amount :\n1500\n", phone.Do("tap 5"));
            // "tap 4" opens an invoice's breakdown, which lists each fee head with its actual
            // amount, concession and amount already paid.
            Assert.Contains("Transport | Actual Amount | 2000.00 | Concession | 0.00 | Amount Paid | 0.00", phone.Do("tap 4"));
            phone.Do("back");

            string paid = phone.Do("tap Paid Fee");
            Assert.Contains("INV-2026-101", paid);
            Assert.Contains("INV-2026-102", paid);
            Assert.DoesNotContain("INV-2026-103", paid);
            string old = phone.Do("tap Old Receipts");
            Assert.Contains("R-2025-044", old);
            Assert.DoesNotContain("R-2025-045", old);
        }

        [Fact]
        public void PayFeeShowsOnlyWhenTheSessionAllowsMobilePayment()
        {
            using var phone = new TestPhone();
            // This parent's session does not allow mobile payment, so the Fee screen must not
            // offer Pay Fee.
            phone.SignIn("john", "john123");
            phone.Do("tap Tom Mathew");
            Assert.DoesNotContain("Pay Fee", phone.Do("tap Fee"));
        }

        [Fact]
        public void AnAtomPaymentTheGatewayDeclinesLeavesTheInvoiceUnpaid()
        {
            using var phone = new TestPhone();
            string gateway = PayPartPaidInvoice(phone);
            // GatewaysPay is left unset here, so the gateway declines after the link is followed.
            Assert.Contains("Atom payment of INR 4500 (VELDEVIK)", gateway);
            phone.FollowLink();
            Assert.Contains("Payment done", phone.Screen);
            // A declined payment keeps the seeded 3000 as the paid amount and stores the
            // transaction with status F, even though the app shows "Payment done".
            Assert.Equal(3000m, (decimal)Invoice(phone, "INV-2026-102")["InvoicePaidAmount"]);
            Assert.Equal("F", (string)phone.Server.Data["Transactions"].Last()["Status"]);
        }

        [Fact]
        public void AnApprovedMultiProductAtomPaymentPaysTheInvoiceWithTheGatewaysIds()
        {
            using var phone = new TestPhone();
            UseGateway(phone, "Atom_MultiProduct");
            phone.Server.GatewaysPay = true;
            Assert.Contains("Atom payment of INR 4500 (Multi)", PayPartPaidInvoice(phone));
            // In multi-product mode the request carries a products XML, which the server records
            // as mprod. The test expects it to list TUITION at 1000 and TRANSPORT at 500.
            Assert.Equal("<products><product><id>TUITION</id><name>TUITION</name><amount>1000</amount></product>"
                + "<product><id>TRANSPORT</id><name>TRANSPORT</name><amount>500</amount></product></products>", (string)phone.Server.Data["AtomPayments"].Last()["mprod"]);
            phone.FollowLink();
            phone.Do("answer Ok");

            JObject invoice = Invoice(phone, "INV-2026-102");
            JToken payment = phone.Server.Data["AtomPayments"].Last();
            // Approval adds the 4500 balance to the seeded 3000, giving 7500. It also copies the
            // gateway's transaction id and bank id from the payment record onto the invoice.
            Assert.Equal(7500m, (decimal)invoice["InvoicePaidAmount"]);
            Assert.Equal((string)payment["AtomTxnId"], (string)invoice["GatewayTransactionID"]);
            Assert.Equal((string)payment["BID"], (string)invoice["BankTransactionID"]);
            phone.Do("tap Fee");
            // Once fully paid, the invoice disappears from Unpaid Fee and shows under Paid Fee.
            Assert.DoesNotContain("INV-2026-102", phone.Screen);
            Assert.Contains("INV-2026-102", phone.Do("tap Paid Fee"));
        }

        [Fact]
        public void ClosingTheAtomPageCancelsThePayment()
        {
            using var phone = new TestPhone();
            phone.Server.GatewaysPay = true;
            PayPartPaidInvoice(phone);
            // Closing the gateway page returns to Unpaid Fee even though the gateway would
            // approve. The invoice is left at 3000 and the transaction stays Pending.
            Assert.Contains("Unpaid Fee", phone.Do("tap Close"));
            Assert.Equal(3000m, (decimal)Invoice(phone, "INV-2026-102")["InvoicePaidAmount"]);
            Assert.Equal("Pending", (string)phone.Server.Data["Transactions"].Last()["Status"]);
        }

        [Fact]
        public void AnIciciPaymentEndsOnTheDashboardAddressAndClosesItself()
        {
            using var phone = new TestPhone();
            UseGateway(phone, "ICICI-BANK");
            phone.Server.GatewaysPay = true;
            // With this provider, following the link ends on the dashboard address. The web view
            // then closes itself and shows Unpaid Fee, and the approved payment raises the paid
            // amount to 7500.
            Assert.Contains("ICICI payment of transaction", PayPartPaidInvoice(phone));
            Assert.Contains("=== Parent App - Fee / Unpaid Fee ===", phone.FollowLink());
            Assert.Equal(7500m, (decimal)Invoice(phone, "INV-2026-102")["InvoicePaidAmount"]);
        }

        [Fact]
        public void ABillDeskPaymentIsLeftWithClose()
        {
            using var phone = new TestPhone();
            UseGateway(phone, "BillDesk");
            Assert.Contains("BILLDESK payment of transaction", PayPartPaidInvoice(phone));
            // With the gateway declining, this provider's page shows the decline and stays open
            // until Close is tapped, after which the invoice is unchanged.
            Assert.Contains("Payment declined.", phone.FollowLink());
            Assert.Contains("=== Parent App - Fee / Unpaid Fee ===", phone.Do("tap Close"));
            Assert.Equal(3000m, (decimal)Invoice(phone, "INV-2026-102")["InvoicePaidAmount"]);
        }

        [Fact]
        public void ValidateResponseReadsTheGatewaysAnswer()
        {
            // start: false sets up the server and the gateway URLs but never launches the app,
            // because this test only calls ValidateResponse.
            using var phone = new TestPhone(start: false);
            var config = new PaynetzConfig { Mode = PaynetzConfig.MODE_UAT, Login = "197" };
            // Query builds a status request with a fixed transaction id and date and a given
            // amount. ValidateResponse matches that request against the records added below.
            Paynetz.model.Paynetz Query(string amount) => new Paynetz.model.Paynetz(config) { TransactionId = "VLD2026", Amount = amount, TransactionDate = "14/12/2026 10:00:00" };
            var payments = (JArray)phone.Server.Data["AtomPayments"];
            // The two records share the transaction id and date and differ only in amount and
            // VERIFIED, so the amount decides which record answers.
            foreach (var (amount, verified) in new[] { ("100", "SUCCESS"), ("200", "F") })
                payments.Add(new JObject { ["AtomTxnId"] = "A" + amount, ["MerchantID"] = "197", ["MerchantTxnID"] = "VLD2026", ["AMT"] = amount,
                    ["TxnDate"] = "14/12/2026 10:00:00", ["udf9"] = "c0ffee00-0000-0000-0000-00000000" + amount.PadLeft(4, '0'), ["VERIFIED"] = verified, ["BID"] = "B" + amount });

            PaynetzResponse success = Query("100").ValidateResponse();
            Assert.Equal(("SUCCESS", "A100", "B100", "c0ffee00-0000-0000-0000-000000000100", "100"), (success.Status, success.AtomTxnId, success.BankTxnId, success.Udf9, success.Amount));
            Assert.Equal("14/12/2026 10:00:00", success.TxnDate);
            Assert.Equal(("F", "A200"), (Query("200").ValidateResponse().Status, Query("200").ValidateResponse().AtomTxnId));
            // No record has the amount 300, so the status comes back as NODATA.
            Assert.Equal("NODATA", Query("300").ValidateResponse().Status);
        }
    }
}
