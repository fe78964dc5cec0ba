/*
 * Describes one product for a payment request; Paynetz always writes Pid, Name and Amount, and
 * writes Param1 to Param5 only when non-empty.
 */
using System;

namespace Paynetz.model
{
    public class ProdModel
    {
        public String Pid { get; set; }
        public String Name { get; set; }
        public String Amount { get; set; }
        public String Param1 { get; set; }
        public String Param2 { get; set; }
        public String Param3 { get; set; }
        public String Param4 { get; set; }
        public String Param5 { get; set; }
        public ProdModel()
        {

        }
    }
}
