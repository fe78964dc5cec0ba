// Part of the school server stand-in: invoices, receipts and payment transactions, and plain
// stand-ins of the Atom Paynetz, ICICI and BillDesk payment gateways on their own paths. A
// gateway declines every payment unless a test's own call sets GatewaysPay.
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;

namespace VeldevikService
{
    public partial class SchoolServer
    {
        /// <summary>Whether the gateways' stand-ins approve payments; false unless a test sets it.</summary>
        public bool GatewaysPay { get; set; }

        void RegisterPayments()
        {
            targets["PortalInvoiceList"] = c => new JArray(OfStudent(c, "Invoices").Where(i => Same(i["SchoolYearID"], c.Param["SchoolYearID"])).Select(Invoice));
            targets["PreviousYearReceiptDetailList"] = c => new JArray(OfStudent(c, "Receipts").Where(r => !Same(r["SchoolYearID"], c.Param["SchoolYearID"])));
            targets["PortalPaymentGateway/fetch"] = StartPayment;
            targets["PortalPaymentGateway/update"] = c =>
            {
                JObject transaction = Where("Transactions", ("TransactionID", c.Param["TransactionID"])).FirstOrDefault();
                if (transaction == null) return null;
                Record(transaction, (string)c.Param["StatusMessage"], (string)c.Param["TransactionNumber"], (string)c.Param["BankReferenceNumber"]);
                return transaction;
            };

            app.MapGet("/paynetz/epi/fts", AtomPaymentPage);
            app.MapGet("/paynetz/epi/pay", AtomPay);
            app.MapGet("/mobilesdk/param", () => Page("Returning to the merchant..."));
            app.MapGet("/paynetz/vfts", AtomStatus);
            foreach (string bank in new[] { "icici", "billdesk" })
                app.MapGet("/" + bank + "/pay", (string txn) => Page(bank.ToUpperInvariant() + " payment of transaction " + txn, Url + "/" + bank + "/complete?txn=" + txn));
            app.MapGet("/icici/complete", (string txn) => { BankPay(txn); return Results.Redirect(Url + "/parent/dashboard"); });
            app.MapGet("/billdesk/complete", (string txn) => Page(BankPay(txn) == "SUCCESS" ? "Payment successful." : "Payment declined."));
            app.MapGet("/parent/dashboard", () => Page("Payment complete."));
        }

        /// <summary>An invoice as the app reads it, with its balance.</summary>
        static JObject Invoice(JObject invoice)
        {
            var shown = (JObject)invoice.DeepClone();
            decimal balance = (decimal)invoice["InvoiceAmount"] - (decimal)invoice["InvoicePaidAmount"] - (decimal)invoice["InvoiceConcession"];
            foreach (string field in new[] { "InvoiceAmount", "InvoicePaidAmount", "InvoiceConcession" })
                shown[field] = ((decimal)invoice[field]).ToString("0.00", CultureInfo.InvariantCulture);
            shown["Balance"] = balance.ToString("0.00", CultureInfo.InvariantCulture);
            return shown;
        }

        /// <summary>Makes a pending transaction for the selected invoices and answers it with the school's gateway.</summary>
        JToken StartPayment(Call c)
        {
            JObject school = Where("Schools", ("SchoolID", c.Param["SchoolID"])).First();
            var transaction = new JObject
            {
                ["TransactionID"] = Guid.NewGuid(),
                ["StudentID"] = c.Param["ActiveStudentId"],
                ["Invoices"] = c.Param["InvoiceDetailList"] ?? new JArray(),
                ["Amount"] = c.Param["PaymentAmount"],
                ["Status"] = "Pending"
            };
            Table("Transactions").Add(transaction);
            Save();
            var answer = (JObject)school["Gateway"].DeepClone();
            answer["TransactionID"] = transaction["TransactionID"];
            answer["StudentNumber"] = c.Param["StudentNumber"] ?? "";
            answer["GradeLevel"] = c.Param["GradeLevel"] ?? "";
            answer["Section"] = c.Param["GradeSection"] ?? "";
            string provider = (string)answer["PaymentGatewayProvider"];
            if (provider == "ICICI-BANK" || provider == "BillDesk")
                answer["InputValue"] = Url + (provider == "BillDesk" ? "/billdesk" : "/icici") + "/pay?txn=" + transaction["TransactionID"];
            return answer;
        }

        /// <summary>Records a gateway's answer on a transaction; only a success pays its invoices.</summary>
        void Record(JObject transaction, string status, string gatewayTxnId, string bankTxnId)
        {
            transaction["Status"] = status;
            transaction["GatewayTransactionID"] = gatewayTxnId;
            transaction["BankTransactionID"] = bankTxnId;
            if (status == "SUCCESS")
                foreach (JObject invoice in transaction["Invoices"].SelectMany(id => Where("Invoices", ("InvoiceID", id))))
                {
                    invoice["InvoicePaidAmount"] = (decimal)invoice["InvoiceAmount"] - (decimal)invoice["InvoiceConcession"];
                    invoice["GatewayTransactionID"] = gatewayTxnId;
                    invoice["BankTransactionID"] = bankTxnId;
                }
            Save();
        }

        /// <summary>A gateway's decision: "SUCCESS" when GatewaysPay is set, "F" (failed) otherwise.</summary>
        string Decision => GatewaysPay ? "SUCCESS" : "F";

        static string Reference(string prefix) => prefix + RandomNumberGenerator.GetInt32(100000, 999999);

        /// <summary>The Atom payer's confirmation: the gateway decides and sends the browser to the return address.</summary>
        IResult AtomPay(string id)
        {
            lock (gate)
            {
                JObject payment = Where("AtomPayments", ("AtomTxnId", id)).FirstOrDefault();
                if (payment == null) return Page("No such payment.");
                payment["VERIFIED"] = Decision;
                payment["BID"] = Reference("BANK");
                Save();
                return Results.Redirect((string)payment["ru"]);
            }
        }

        /// <summary>A bank's decision on a school transaction, told to the school at once.</summary>
        string BankPay(string txn)
        {
            lock (gate)
            {
                JObject transaction = Where("Transactions", ("TransactionID", txn)).FirstOrDefault();
                if (transaction == null) return "NODATA";
                Record(transaction, Decision, Reference("BANK"), Reference("REF"));
                return Decision;
            }
        }

        /// <summary>Atom's payment page: checks the request's signature with the merchant's key.</summary>
        IResult AtomPaymentPage(HttpContext http)
        {
            var q = http.Request.Query;
            lock (gate)
            {
                JObject merchant = Where("AtomMerchants", ("Login", (string)q["login"])).FirstOrDefault();
                string signed = (string)q["login"] + q["pass"] + q["ttype"] + q["prodid"] + q["txnid"] + q["amt"] + q["txncurr"];
                if (merchant == null || !Same(q["pass"].ToString(), merchant["Password"])
                    || q["signature"] != Hmac((string)merchant["ReqHashKey"], signed))
                    return Page("Signature mismatch: the payment request is refused.");
                var payment = new JObject
                {
                    ["AtomTxnId"] = RandomNumberGenerator.GetInt32(10000000, 99999999).ToString(),
                    ["MerchantID"] = (string)q["login"], ["MerchantTxnID"] = (string)q["txnid"], ["AMT"] = (string)q["amt"],
                    ["TxnDate"] = (string)q["date"], ["udf9"] = (string)q["udf9"], ["ru"] = (string)q["ru"], ["mprod"] = (string)q["mprod"], ["VERIFIED"] = "Pending"
                };
                Table("AtomPayments").Add(payment);
                Save();
                return Page("Atom payment of INR " + q["amt"] + " (" + q["prodid"] + ")", Url + "/paynetz/epi/pay?id=" + payment["AtomTxnId"]);
            }
        }

        /// <summary>Atom's status address: the latest payment of that merchant, transaction, amount and date, in XML.</summary>
        IResult AtomStatus(HttpContext http)
        {
            var q = http.Request.Query;
            JObject payment;
            lock (gate)
                payment = Where("AtomPayments", ("MerchantID", (string)q["merchantid"]), ("MerchantTxnID", (string)q["merchanttxnid"]),
                    ("AMT", (string)q["amt"]), ("TxnDate", (string)q["tdate"])).LastOrDefault();
            string Attr(string name, JToken value) => " " + name + "=\"" + WebUtility.HtmlEncode((string)value ?? "") + "\"";
            string xml = payment == null ? "<VerifyOutput VERIFIED=\"NODATA\" />"
                : "<VerifyOutput" + Attr("MerchantID", payment["MerchantID"]) + Attr("MerchantTxnID", payment["MerchantTxnID"]) + Attr("AMT", payment["AMT"])
                    + Attr("VERIFIED", payment["VERIFIED"]) + Attr("BID", payment["BID"]) + Attr("bankname", "Demo Bank") + Attr("atomtxnId", payment["AtomTxnId"])
                    + Attr("discriminator", "NB") + Attr("surcharge", "0.00") + Attr("CardNumber", "") + Attr("TxnDate", payment["TxnDate"])
                    + Attr("reconstatus", (string)payment["VERIFIED"] == "SUCCESS" ? "RS" : "NRS") + Attr("sdt", payment["TxnDate"]) + Attr("udf9", payment["udf9"]) + " />";
            return Results.Content(xml, "text/xml");
        }

        static string Hmac(string key, string text) =>
            string.Concat(new HMACSHA512(Encoding.UTF8.GetBytes(key)).ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));

        static IResult Page(string text, string link = null) =>
            Results.Content("<html><body><p>" + WebUtility.HtmlEncode(text) + "</p>"
                + (link == null ? "" : "<p><a href=\"" + WebUtility.HtmlEncode(link) + "\">Pay</a></p>") + "</body></html>", "text/html");
    }
}
