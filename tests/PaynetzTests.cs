/*
 * Checks the request URL that processPayment builds, by decoding its query string and recomputing
 * its signature independently. Query takes the text after the first '?', splits it into name/value
 * pairs and URL-decodes each value. Hmac returns the lowercase hex HMAC-SHA512 of a UTF-8 text
 * under a UTF-8 key. The two tests cover single-product UAT mode and multi-product live mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Paynetz.model;
using Xunit;

namespace Veldevik.Tests
{
    public class PaynetzTests
    {
        /// <summary>
        /// Each pair is split at its first '=' only, so a value that itself contains '=' stays
        /// whole. ToDictionary throws if a parameter name repeats.
        /// </summary>
        static Dictionary<string, string> Query(string url) =>
            url.Substring(url.IndexOf('?') + 1).Split('&').Select(p => p.Split(new[] { '=' }, 2))
                .ToDictionary(p => p[0], p => WebUtility.UrlDecode(p[1]));

        static string Hmac(string key, string text) =>
            string.Concat(new HMACSHA512(Encoding.UTF8.GetBytes(key)).ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));

        [Fact]
        public void ProcessPaymentSignsTheGatewayAddress()
        {
            var config = new PaynetzConfig { Mode = PaynetzConfig.MODE_UAT, Login = "197", Password = "Test@123", ReqHashKey = "KEY123657234" };
            var paynetz = new Paynetz.model.Paynetz(config)
            {
                Amount = "1500.00", TransactionId = "TXN42", TransactionDate = "14/12/2026 10:00:00",
                ClientCode = "Parent", CustAcc = "100000036600", UDF1 = "Asha", UDF9 = "c0ffee00-0000-0000-0000-000000000001",
                products = new List<ProdModel> { new ProdModel { Pid = "SCHOOL", Name = "SCHOOL", Amount = "1500.00" } }
            };

            string url = paynetz.processPayment();
            var query = Query(url);

            // The URL must begin with the UAT address, which TestPhone's constructor points at the
            // local server, followed by the login as the first parameter.
            Assert.StartsWith(PaynetzConfig.URL_MODE_UAT + "?login=197&", url);
            Assert.Equal("Test@123", query["pass"]);
            Assert.Equal("SCHOOL", query["prodid"]);
            Assert.Equal("1500.00", query["amt"]);
            Assert.Equal("NBFundTransfer", query["ttype"]);
            Assert.Equal("INR", query["txncurr"]);
            // The client code is sent Base64-encoded over its UTF-8 bytes rather than as plain
            // text.
            Assert.Equal(Convert.ToBase64String(Encoding.UTF8.GetBytes("Parent")), query["clientcode"]);
            Assert.Equal("TXN42", query["txnid"]);
            Assert.Equal("14/12/2026 10:00:00", query["date"]);
            Assert.Equal(PaynetzConfig.RU_MODE_UAT, query["ru"]);
            Assert.Equal("Asha", query["udf1"]);
            // UDF2 is never set, so no udf2 parameter may appear in the URL.
            Assert.False(query.ContainsKey("udf2"));
            // The signed text joins login, password, ttype, prodid, txnid, amt and txncurr in that
            // order with no separators, using ReqHashKey as the key.
            Assert.Equal(Hmac("KEY123657234", "197Test@123NBFundTransferSCHOOLTXN421500.00INR"), query["signature"]);
        }

        [Fact]
        public void MultiProductModeSendsTheProductsAndSignsWithMulti()
        {
            var config = new PaynetzConfig { Mode = PaynetzConfig.MODE_LIVE, ProdMode = PaynetzConfig.PROD_MODE_MULTI, Login = "197", Password = "p", ReqHashKey = "k" };
            var paynetz = new Paynetz.model.Paynetz(config)
            {
                Amount = "300", TransactionId = "T1", TransactionDate = "d",
                products = new List<ProdModel> { new ProdModel { Pid = "TUITION", Name = "TUITION", Amount = "300" }, new ProdModel { Pid = "KIT", Name = "Books & <Uniform>", Amount = "0" } }
            };

            var query = Query(paynetz.processPayment());

            // In multi-product mode prodid is the literal Multi, and the signature at the end
            // signs Multi in place of a product id.
            Assert.Equal("Multi", query["prodid"]);
            // Product names are XML-escaped inside mprod: & becomes &amp; and the angle brackets
            // become &lt; and &gt;. A product with a zero amount is still listed.
            Assert.Equal("<products><product><id>TUITION</id><name>TUITION</name><amount>300</amount></product>"
                + "<product><id>KIT</id><name>Books &amp; &lt;Uniform&gt;</name><amount>0</amount></product></products>", query["mprod"]);
            Assert.Equal(PaynetzConfig.RU_MODE_LIVE, query["ru"]);
            Assert.Equal(Hmac("k", "197pNBFundTransferMultiT1300INR"), query["signature"]);
        }
    }
}
