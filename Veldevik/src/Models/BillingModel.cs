/*
 * Gathers invoice, receipt and balance data for one student bill. Most money values are display
 * strings, while FineAmount is a decimal. Several dates come both as a nullable DateTime and as a
 * preformatted string.
 */
using System;
using System.Collections.Generic;

namespace Veldevik.Models
{
    internal class BillingModel
    {
        public Guid StudentID { get; set; }
        public Guid InvoiceID { get; set; }
        public string ReceiptNumber { get; set; }
        public DateTime? ReceiptDate { get; set; }
        public string Amount { get; set; }
        public string AmountPaid { get; set; }
        public string InvoiceNo { get; set; }
        public DateTime? InvoiceDate { get; set; }
        public DateTime? DueDate { get; set; }
        public string StudentNo { get; set; }
        public string StudentName { get; set; }
        public string ReceiptEntityAmount { get; set; }
        /// <summary>
        /// InvoiceDueDate, ReceiptDateString and LastPaymentDateString are text values kept beside
        /// the nullable dates, and nothing here keeps the two in step.
        /// </summary>
        public string InvoiceDueDate { get; set; }
        public string ReceiptDateString { get; set; }
        public string Balance { get; set; }
        public decimal FineAmount { get; set; }
        public DateTime? LastPaymentDate { get; set; }
        public string LastPaymentDateString { get; set; }
        public Guid ReceiptID { get; set; }
        public bool IsReceiptExist { get; set; }
        public bool IsLateFeeExist { get; set; }
        /// <summary>
        /// Holds the fee head lines of the invoice, each carrying its own amount, paid amount and
        /// concession.
        /// </summary>
        public List<PortalInvoiceFeeItemDetailList> InvoiceDetailList { get; set; }
        public string InvoiceNumber { get; set; }
        public DateTime? PaidDate { get; set; }
        public DateTime? PayByDate { get; set; }
        public string InvoiceAmount { get; set; }
        public string InvoicePaidAmount { get; set; }
        public string VoidReason { get; set; }
        public string InvoiceConcession { get; set; }
        public string BackgroundColor { get; set; }

    }
}
