using Paynetz.model;

namespace Veldevik
{
    /// <summary>
    /// The app's settings. Static fields, so a run or a test can point the addresses elsewhere;
    /// the service and report-card addresses default to the school server on this machine.
    /// </summary>
    public static class Configuration
    {
        public static string SERVICE_URL = "http://127.0.0.1:5080/api/service";
        public static string REPORT_CARD_URL = "http://127.0.0.1:5080/reportcard?";
        public static string BUS_TRACKER_URL = "http://127.0.0.1:5080/jsp/FTService.jsp?key=YOUR_TRACKER_KEY&vehicle_no=";
        public static string ORG_CODE = "";
        public static string SCHOOL_NAME = "Veldevik School";
        public static string SCHOOL_ICON = "schoolicon.png";
        public static string TOP_STACK_COLOR = "#00a9c9";
        public static string SCHOOL_NAME_TEXT_COLOR = "#FFFFFF";
        public static bool IS_POCKETMONEY_VISIBLE = true;
        public static bool IS_BUS_TRACKER_VISIBLE = true;
        public static bool IS_Inbox_VISIBLE = true;
        public static int PAY_NET_Z_CONFIG_MODE = PaynetzConfig.MODE_UAT;

        /// <summary>
        /// On this machine the Atom gateway's test (UAT) addresses are those of its stand-in.
        /// </summary>
        static Configuration()
        {
            PaynetzConfig.URL_MODE_UAT = "http://127.0.0.1:5080/paynetz/epi/fts";
            PaynetzConfig.RU_MODE_UAT = "http://127.0.0.1:5080/mobilesdk/param";
            PaynetzConfig.STATUS_URL_MODE_UAT = "http://127.0.0.1:5080/paynetz/vfts";
        }
    }
}
