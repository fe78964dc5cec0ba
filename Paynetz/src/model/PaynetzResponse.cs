/*
 * Plain data holder filled by Paynetz.ValidateResponse from a VerifyOutput element's attributes;
 * each string property stays null when its attribute is absent, except Status, which falls back to
 * "NODATA".
 */
using System;

namespace Paynetz.model
{
    public class PaynetzResponse
    {
        public String Status { get; set; }
        public String TransactionId { get; set; }
        public String AtomTxnId { get; set; }
        public String TxnDate { get; set; }
        public String BankTxnId { get; set; }
        public String Discriminator { get; set; }
        public String BankName { get; set; }
        public String CardNumber { get; set; }
        public String MerchantID { get; set; }
        public String Amount { get; set; }
        public String Surcharge { get; set; }
        public String Udf9 { get; set; }
        public String Reconstatus { get; set; }
        public String sdt { get; set; }
        public PaynetzResponse()
        {

        }
    }
}
