using System;

namespace Veldevik.Parent
{
    public class ParentReceiptDetail
    {
        public Guid ID { get; set; }
        public string ReceiptNumber { get; set; }
        /// <summary>
        /// Amount is kept as text, so callers must parse it before any arithmetic.
        /// </summary>
        public string Amount { get; set; }
        public DateTime ReceiptDate { get; set; }
    }
}
