/*
 * Describes one fee line of an invoice: amounts and concessions as strings, fee head and invoice
 * IDs, an int display order and a color string.
 */
using System;

namespace Veldevik.Models
{
    public class PortalInvoiceFeeItemDetailList
    {
        public Guid ID { get; set; }
        public string Amount { get; set; }
        public string PaidAmount { get; set; }
        public string FeeHeadName { get; set; }
        public string FeeItemConcession { get; set; }
        public string InvoiceConcession { get; set; }
        public Guid FeeHeadID { get; set; }
        public Guid InvoiceID { get; set; }
        public int DisplayOrder { get; set; }
        public string Color { get; set; }
    }
}
