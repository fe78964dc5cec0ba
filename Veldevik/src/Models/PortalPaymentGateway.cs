/*
 * Carries, for one payment, the provider's login and key fields, an encrypted string, the
 * student's number, grade and section, and a list of PaymentProduct lines, each a name with an
 * amount, so one payment can cover several products.
 */
using System;
using System.Collections.Generic;

namespace Veldevik.Models
{
    /// <summary>
    /// The school's payment gateway and the pending transaction the server made for a payment.
    /// </summary>
    public class PortalPaymentGateway
    {
        public Guid TransactionID { get; set; }
        public string PaymentGatewayProvider { get; set; }
        public string LoginID { get; set; }
        public string Password { get; set; }
        public string EncryptedString { get; set; }
        public string CSKKey { get; set; }
        public string ProductID { get; set; }
        public string CustomerAccountNumber { get; set; }
        public string ClientCode { get; set; }
        public string StudentNumber { get; set; }
        public string GradeLevel { get; set; }
        public string Section { get; set; }
        public string InputValue { get; set; }
        public List<PaymentProduct> MultiProductList { get; set; }
    }

    public class PaymentProduct
    {
        public string Name { get; set; }
        /// <summary>
        /// decimal keeps an amount such as 1250.75 exact.
        /// </summary>
        public decimal Amount { get; set; }
    }
}
