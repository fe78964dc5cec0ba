/*
 * Builds the gateway's payment request URL and later checks a transaction's status. processPayment
 * takes the base address from the config, gets the parameter map from populateParams, and joins
 * the entries as key=value pairs. It URL-encodes each value except mprod, which populateParams has
 * already encoded. populateParams fills the fields from this object's properties and the config,
 * builds an XML product list in multi-product mode, and signs a fixed set of values with
 * HMAC-SHA512 through GenerateSignature. ValidateResponse calls the status address separately and
 * maps the attributes of the first VerifyOutput element into a PaynetzResponse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security;
using System.Text;
using System.Xml.Linq;
using Paynetz.model;

namespace Paynetz.model
{
    public class Paynetz
    {
        public string Amount { get; set; }
        public string TransactionId { get; set; }
        public string TransactionDate { get; set; }
        public string UDF1 { get; set; }
        public string UDF2 { get; set; }
        public string UDF3 { get; set; }
        public string UDF4 { get; set; }
        public string UDF5 { get; set; }
        public string UDF6 { get; set; }
        public string UDF7 { get; set; }
        public string UDF8 { get; set; }
        public string UDF9 { get; set; }
        public string ClientCode { get; set; }
        public string CustAcc { get; set; }
        /// <summary>
        /// Read by populateParams: multi mode writes every entry, while single mode uses only the
        /// first entry's Pid. A null list, or an empty one in single mode, throws there.
        /// </summary>
        public List<ProdModel> products { get; set; }

        /// <summary>
        /// Supplies credentials, mode, keys and addresses; it is set once in the constructor and
        /// read on every call, so a null config throws at first use.
        /// </summary>
        PaynetzConfig config;

        public Paynetz(PaynetzConfig config)
        {
            this.config = config;
        }

        /// <summary>
        /// Returns the full GET URL and does not send it. Only the first entry gets no leading
        /// '&amp;', giving base?login=...&amp;pass=...&amp;...; null values become empty through
        /// EncodeParam.
        /// </summary>
        public string processPayment()
        {
            String url = config.GetUrl();
            url = url + "?";
            Dictionary<String, String> map = populateParams();
            int j = 0;
            foreach (KeyValuePair<string, string> entry in map)
            {
                if (j != 0)
                {
                    url = url + "&";
                }
                // mprod is skipped because populateParams already URL-encoded it; encoding it
                // again would turn each '%' into "%25".
                String value = entry.Key.Equals("mprod") ? entry.Value : EncodeParam(entry.Value);
                url = url + entry.Key + "=" + value;
                j++;
            }
            return url;
        }

        private static string EncodeParam(String value)
        {
            if (value == null)
            {
                return "";
            }
            // UrlEncode turns spaces into '+' and '/' into "%2F", and the Replace restores
            // slashes, so "a/b c" becomes "a/b+c".
            return WebUtility.UrlEncode(value).Replace("%2F", "/");
        }

        private Dictionary<string, string> populateParams()
        {
            // Converted to empty because the Base64 step below reads its UTF-8 bytes and cannot
            // take null.
            if (ClientCode == null)
            {
                ClientCode = "";
            }

            // Dictionary.Add throws on a duplicate key, so each key must be added exactly once.
            Dictionary<String, String> parammap = new Dictionary<String, String>();
            parammap.Add("login", config.Login);
            parammap.Add("pass", config.Password);
            // Only PROD_MODE_MULTI sends the configured ProdId plus an XML list; any other
            // ProdMode value takes the single-product branch.
            if (config.ProdMode == PaynetzConfig.PROD_MODE_MULTI)
            {
                parammap.Add("prodid", config.ProdId);
                // Product values are XML-escaped, so "<" or "&" in a name stays text.
                String mprod = "<products>";
                // Pid, Name and Amount are written for every product, even when empty; Param1 to
                // Param5 appear only when non-null and non-empty.
                foreach (ProdModel prodModel in products)
                {
                    mprod += "<product>";
                    mprod += "<id>";
                    mprod += SecurityElement.Escape(prodModel.Pid);
                    mprod += "</id>";
                    mprod += "<name>";
                    mprod += SecurityElement.Escape(prodModel.Name);
                    mprod += "</name>";
                    mprod += "<amount>";
                    mprod += SecurityElement.Escape(prodModel.Amount);
                    mprod += "</amount>";
                    if (prodModel.Param1 != null && !prodModel.Param1.Equals(""))
                    {
                        mprod += "<param1>";
                        mprod += SecurityElement.Escape(prodModel.Param1);
                        mprod += "</param1>";
                    }
                    if (prodModel.Param2 != null && !prodModel.Param2.Equals(""))
                    {
                        mprod += "<param2>";
                        mprod += SecurityElement.Escape(prodModel.Param2);
                        mprod += "</param2>";
                    }
                    if (prodModel.Param3 != null && !prodModel.Param3.Equals(""))
                    {
                        mprod += "<param3>";
                        mprod += SecurityElement.Escape(prodModel.Param3);
                        mprod += "</param3>";
                    }
                    if (prodModel.Param4 != null && !prodModel.Param4.Equals(""))
                    {
                        mprod += "<param4>";
                        mprod += SecurityElement.Escape(prodModel.Param4);
                        mprod += "</param4>";
                    }
                    if (prodModel.Param5 != null && !prodModel.Param5.Equals(""))
                    {
                        mprod += "<param5>";
                        mprod += SecurityElement.Escape(prodModel.Param5);
                        mprod += "</param5>";
                    }
                    mprod += "</product>";
                }
                mprod += "</products>";
                // The whole list is encoded here, once, and slashes are restored as in
                // EncodeParam, so "</id>" is sent as "%3C/id%3E".
                mprod = WebUtility.UrlEncode(mprod);
                mprod = mprod.Replace("%2F", "/");
                parammap.Add("mprod", mprod);
            }
            else
            {
                // The first product's Pid becomes prodid, and the signature below reads it back
                // from the map.
                parammap.Add("prodid", products.First().Pid);
            }
            parammap.Add("amt", Amount);
            // The type, currency and the "0" for txnscamt are fixed for every request; the type
            // and currency also feed the signature.
            parammap.Add("ttype", "NBFundTransfer");
            parammap.Add("txncurr", "INR");
            parammap.Add("txnscamt", "0");
            // Sent as Base64 of its UTF-8 bytes, so "AB" becomes "QUI=" and an empty code becomes
            // "".
            parammap.Add("clientcode", Convert.ToBase64String(Encoding.UTF8.GetBytes(ClientCode)));
            parammap.Add("txnid", TransactionId);
            parammap.Add("date", TransactionDate);
            parammap.Add("custacc", CustAcc);
            // ru follows the same Mode as the base address because both come from the config.
            parammap.Add("ru", config.GetRu());

            // Each UDF is optional: a null or empty value leaves its key out instead of sending an
            // empty parameter.
            if (UDF1 != null && !UDF1.Equals(""))
            {
                parammap.Add("udf1", UDF1);
            }

            if (UDF2 != null && !UDF2.Equals(""))
            {
                parammap.Add("udf2", UDF2);
            }

            if (UDF3 != null && !UDF3.Equals(""))
            {
                parammap.Add("udf3", UDF3);
            }

            if (UDF4 != null && !UDF4.Equals(""))
            {
                parammap.Add("udf4", UDF4);
            }

            if (UDF5 != null && !UDF5.Equals(""))
            {
                parammap.Add("udf5", UDF5);
            }

            if (UDF6 != null && !UDF6.Equals(""))
            {
                parammap.Add("udf6", UDF6);
            }

            if (UDF7 != null && !UDF7.Equals(""))
            {
                parammap.Add("udf7", UDF7);
            }

            if (UDF8 != null && !UDF8.Equals(""))
            {
                parammap.Add("udf8", UDF8);
            }

            if (UDF9 != null && !UDF9.Equals(""))
            {
                parammap.Add("udf9", UDF9);
            }

            // Signed values in this order: login, password, type, prodid, transaction id, amount,
            // currency. This must come after prodid is added, because it reads that key from the
            // map; changing the order or members changes the signature.
            String[] p = { config.Login, config.Password, "NBFundTransfer", parammap["prodid"], TransactionId, Amount, "INR" };
            String signature = GenerateSignature(p, config.ReqHashKey);
            parammap.Add("signature", signature);

            return parammap;
        }

        /// <summary>
        /// Joins p with no separators, so {"ab","c"} and {"a","bc"} sign the same text. It then
        /// computes HMAC-SHA512 keyed with the UTF-8 bytes of salt and returns 128 hex characters,
        /// two for each of the 64 bytes.
        /// </summary>
        private string GenerateSignature(String[] p, String salt)
        {
            String txt = "";
            for (int i = 0; i < p.Length; i++)
            {
                txt += p[i];
            }
            var dataBytes = Encoding.UTF8.GetBytes(txt);
            byte[] keyBytes = Encoding.UTF8.GetBytes(salt);
            var macAlg =
                PCLCrypto.WinRTCrypto.MacAlgorithmProvider.OpenAlgorithm(PCLCrypto.MacAlgorithm.HmacSha512);
            var hash = macAlg.CreateHash(keyBytes);
            hash.Append(dataBytes);
            byte[] sig = hash.GetValueAndReset();
            StringBuilder sb = new StringBuilder();
            foreach (byte b in sig)
            {
                sb.Append(b.ToString("X2"));
            }
            // "X2" writes uppercase hex, so byte 0xAB first becomes "AB" and then "ab" here.
            return sb.ToString().ToLower();
        }

        /// <summary>
        /// Asks the gateway for this transaction's status and reads its answer, the attributes of
        /// one VerifyOutput element; an unknown transaction comes back with Status "NODATA".
        /// </summary>
        public PaynetzResponse ValidateResponse()
        {
            // Each query value goes through EncodeParam, so a null login, id, amount or date is
            // sent as an empty value.
            String url = config.GetStatusUrl() + "?merchantid=" + EncodeParam(config.Login) + "&merchanttxnid=" + EncodeParam(TransactionId)
                + "&amt=" + EncodeParam(Amount) + "&tdate=" + EncodeParam(TransactionDate);
            String answer;
            using (WebClient client = new WebClient())
            {
                // DownloadString blocks until the whole body arrives and throws on network or HTTP
                // errors; XDocument.Parse then throws if the body is not well-formed XML.
                answer = client.DownloadString(url);
            }
            XElement output = GetElement(XDocument.Parse(answer), "VerifyOutput");
            // output is null when no VerifyOutput exists, and the null-conditional chain then
            // yields null for every field, as it also does for any single missing attribute.
            Func<String, String> value = name => output?.Attribute(name)?.Value;
            return new PaynetzResponse
            {
                Status = value("VERIFIED") ?? "NODATA",
                TransactionId = value("MerchantTxnID"),
                AtomTxnId = value("atomtxnId"),
                TxnDate = value("TxnDate"),
                BankTxnId = value("BID"),
                Discriminator = value("discriminator"),
                BankName = value("bankname"),
                CardNumber = value("CardNumber"),
                MerchantID = value("MerchantID"),
                Amount = value("AMT"),
                Surcharge = value("surcharge"),
                Udf9 = value("udf9"),
                Reconstatus = value("reconstatus"),
                sdt = value("sdt")
            };
        }

        /// <summary>
        /// Walks every descendant node in document order, including the root, and returns the first
        /// element whose local name matches, ignoring its namespace; it returns null if none
        /// matches.
        /// </summary>
        private XElement GetElement(XDocument doc, String elementName)
        {
            foreach (XNode node in doc.DescendantNodes())
            {
                if (node is XElement)
                {
                    XElement element = (XElement)node;
                    if (element.Name.LocalName.Equals(elementName))
                        return element;
                }
            }
            return null;
        }
    }
}
