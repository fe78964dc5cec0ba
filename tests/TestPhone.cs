using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using AndroidDevice;
using VeldevikService;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Veldevik.Tests
{
    /// <summary>
    /// A phone with a fresh storage folder, running the app against the school server stand-in,
    /// started on a free loopback port with a copy of the demo data. Do types one command on its screen.
    /// </summary>
    public sealed class TestPhone : IDisposable
    {
        public readonly StringWriter Output = new StringWriter();
        public readonly StringWriter ServerLog = new StringWriter();
        public readonly SchoolServer Server;
        public Phone Phone { get; private set; }
        public readonly string Storage = Path.Combine(Path.GetTempPath(), "veldevik-phone-" + Guid.NewGuid().ToString("N"));

        public TestPhone(bool start = true)
        {
            string data = Path.Combine(Path.GetTempPath(), "veldevik-data-" + Guid.NewGuid().ToString("N") + ".json");
            File.Copy(Path.Combine(AppContext.BaseDirectory, "demo.json"), data);
            Server = SchoolServer.Start(data, "http://127.0.0.1:0", ServerLog);
            Configuration.SERVICE_URL = Server.ServiceUrl;
            Configuration.REPORT_CARD_URL = Server.Url + "/reportcard?";
            Configuration.BUS_TRACKER_URL = Server.Url + "/jsp/FTService.jsp?key=YOUR_TRACKER_KEY&vehicle_no=";
            Paynetz.model.PaynetzConfig.URL_MODE_UAT = Server.Url + "/paynetz/epi/fts";
            Paynetz.model.PaynetzConfig.RU_MODE_UAT = Server.Url + "/mobilesdk/param";
            Paynetz.model.PaynetzConfig.STATUS_URL_MODE_UAT = Server.Url + "/paynetz/vfts";
            if (start) Restart();
        }

        /// <summary>Starts the app again on the same phone, as after switching it off and on.</summary>
        public void Restart() => Phone = Phone.Start(Storage, Output);

        public string Screen => Phone.Screen.Text;

        public string Do(string command) => Phone.Screen.Do(command);

        public string SignIn(string user = "asha", string password = "asha123")
        {
            Do("type \"Org code\" VLD");
            Do("type \"User name\" " + user);
            Do("type Password " + password);
            return Do("tap Login");
        }

        /// <summary>Signs in as Asha and opens one of her children's tiles.</summary>
        public string OpenTile(string child, string tile)
        {
            SignIn();
            Do("tap \"" + child + "\"");
            return Do("tap \"" + tile + "\"");
        }

        /// <summary>Moves the web view to the last link its page shows, as a payer following it.</summary>
        public string FollowLink() => Do("go WebView " + Regex.Matches(Screen, "\\[link ([^\\]]+)\\]").Last().Groups[1].Value);

        /// <summary>The last one-time password the server "sent".</summary>
        public string LastOtp => Regex.Matches(ServerLog.ToString(), "one-time password is (\\d+)").Last().Groups[1].Value;

        public void Dispose() => Server.Dispose();
    }
}
