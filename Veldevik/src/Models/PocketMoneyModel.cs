/*
 * Holds one pocket money entry: receipt number, amount and deducted amount as strings, category
 * name and description, and two non-nullable dates.
 */
using System;
namespace Veldevik.Models
{
    public class PocketMoneyModel
    {
        public string ReceiptNumber { get; set; }
        public string Amount { get; set; }
        public string CategoryName { get; set; }
        public string CategoryDescription { get; set; }
        public string DeductedAmount { get; set; }
        public DateTime PaidDate { get; set; }
        public DateTime Date { get; set; }
    }
}
