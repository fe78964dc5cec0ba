/*
 * Holds gateway credentials, hash keys and mode flags, and picks the payment, return and status
 * addresses from Mode; the Paynetz class reads it for each request.
 */
namespace Paynetz.model
{
    public class PaynetzConfig
    {
        public int Mode { get; set; }
        public int ProdMode { get; set; }
        public string Login { get; set; }
        public string Password { get; set; }
        /// <summary>
        /// Get-only and set to "Multi" in the constructor; it is sent as prodid only in
        /// multi-product mode.
        /// </summary>
        public string ProdId { get; }
        public string ReqHashKey { get; set; }
        public string ResHashKey { get; set; }

        /// <summary>
        /// Mode and ProdMode are compared against these values; a Mode other than 0 or 1 falls back
        /// to the UAT addresses.
        /// </summary>
        public static int MODE_UAT = 0;
        public static int MODE_LIVE = 1;
        public static int PROD_MODE_SINGLE = 0;
        public static int PROD_MODE_MULTI = 1;

        public static string RU_MODE_UAT = "https://paynetzuat.atomtech.in/mobilesdk/param";
        public static string RU_MODE_LIVE = "https://paynetz.atomtech.in/mobilesdk/param";
        public static string URL_MODE_UAT = "https://paynetzuat.atomtech.in/paynetz/epi/fts";
        public static string URL_MODE_LIVE = "https://payment.atomtech.in/paynetz/epi/fts";
        public static string STATUS_URL_MODE_UAT = "https://paynetzuat.atomtech.in/paynetz/vfts";
        public static string STATUS_URL_MODE_LIVE = "https://payment.atomtech.in/paynetz/vfts";

        public PaynetzConfig()
        {
            this.ProdId = "Multi";
            // Single-product mode is the default; set ProdMode to PROD_MODE_MULTI to send the XML
            // product list.
            this.ProdMode = PaynetzConfig.PROD_MODE_SINGLE;
        }

        /// <summary>
        /// Mode 5, for example, matches neither branch and returns the UAT address, just as GetUrl
        /// does.
        /// </summary>
        public string GetRu()
        {
            if (Mode == MODE_UAT)
            {
                return RU_MODE_UAT;
            }
            else if (Mode == MODE_LIVE)
            {
                return RU_MODE_LIVE;
            }
            return RU_MODE_UAT;
        }

        public string GetUrl()
        {
            if (Mode == MODE_UAT)
            {
                return URL_MODE_UAT;
            }
            else if (Mode == MODE_LIVE)
            {
                return URL_MODE_LIVE;
            }
            return URL_MODE_UAT;
        }

        /// <summary>
        /// Same fallback as GetRu: only MODE_LIVE selects the live status address.
        /// </summary>
        public string GetStatusUrl()
        {
            return Mode == MODE_LIVE ? STATUS_URL_MODE_LIVE : STATUS_URL_MODE_UAT;
        }

        /// <summary>
        /// Returns the path that both RU_MODE_UAT and RU_MODE_LIVE end with.
        /// </summary>
        public static string GetResponseExpression()
        {
            return "/mobilesdk/param";
        }
    }
}
