// Stand-in for the school's server, which can't be had here: a small HTTP server on a loopback
// address that answers every call the app sends through HttpFactory (a POST of an ExProCallObject,
// the session in the Veldevik-Session header) from a JSON data file, writing inserts and updates
// back to it. Its log stands in for the SMS and mail gateways.
//   dotnet run --project stubs/VeldevikService [data.json] [address]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace VeldevikService
{
    public partial class SchoolServer : IDisposable
    {
        readonly WebApplication app;
        readonly string dataFile;
        readonly object gate = new object();
        readonly Dictionary<string, Func<Call, JToken>> targets = new Dictionary<string, Func<Call, JToken>>();

        /// <summary>Everything the server has, as its data file holds it.</summary>
        public JObject Data { get; }

        /// <summary>Where the server writes what it "sends" by SMS or mail.</summary>
        public TextWriter Log { get; }

        /// <summary>The address the server listens on, e.g. http://127.0.0.1:5080.</summary>
        public string Url { get; }

        public string ServiceUrl => Url + "/api/service";

        /// <summary>One call: its envelope, its parameter and the session the app sent with it.</summary>
        public class Call
        {
            public string Target, ParamType, Method;
            public JObject Param, Session;
            public HttpContext Http;
        }

        SchoolServer(string dataFile, string url, TextWriter log)
        {
            this.dataFile = dataFile;
            Data = JObject.Parse(File.ReadAllText(dataFile));
            Log = log;
            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls(url);
            builder.WebHost.ConfigureKestrel(k => { k.Limits.MaxRequestHeadersTotalSize = 1 << 20; k.Limits.MaxRequestBufferSize = 1 << 22; });
            app = builder.Build();
            app.MapPost(new Uri(new Uri(url), "/api/service").AbsolutePath, Service);
            RegisterTargets();
            app.StartAsync().GetAwaiter().GetResult();
            Url = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First().TrimEnd('/');
        }

        /// <summary>Starts the server on the given address (port 0 takes a free port).</summary>
        public static SchoolServer Start(string dataFile, string url, TextWriter log) => new SchoolServer(dataFile, url, log);

        public void Dispose() => app.StopAsync().GetAwaiter().GetResult();

        async Task Service(HttpContext http)
        {
            var envelope = JObject.Parse(await new StreamReader(http.Request.Body).ReadToEndAsync());
            string header = http.Request.Headers["Veldevik-Session"];
            string parameter = envelope["Parameters"]?.First?.Value<string>();
            var call = new Call
            {
                Target = (string)envelope["Target"],
                ParamType = (string)envelope["ParamType"],
                Method = (string)envelope["Method"],
                Param = string.IsNullOrEmpty(parameter) ? new JObject() : JObject.Parse(parameter),
                Session = string.IsNullOrEmpty(header) || header == "null" ? new JObject() : JObject.Parse(header),
                Http = http
            };
            JToken answer;
            lock (gate)
            {
                if (!targets.TryGetValue(call.Target + "/" + call.Method, out var handler) && !targets.TryGetValue(call.Target, out handler))
                {
                    http.Response.StatusCode = 404;
                    return;
                }
                answer = handler(call) ?? JValue.CreateNull();
            }
            http.Response.ContentType = "application/json";
            await http.Response.WriteAsync(answer.ToString(Formatting.None));
        }

        /// <summary>Writes the data back to its file after an insert or update.</summary>
        void Save() => File.WriteAllText(dataFile, Data.ToString(Formatting.Indented));

        JArray Table(string name) => (JArray)(Data[name] ?? (Data[name] = new JArray()));

        /// <summary>The records of a table whose fields equal the given values (Guids and strings compared without case).</summary>
        IEnumerable<JObject> Where(string table, params (string field, JToken value)[] filters) =>
            Table(table).Cast<JObject>().Where(r => filters.All(f => Same(r[f.field], f.value)));

        static bool Same(JToken a, JToken b) =>
            string.Equals(a?.ToString() ?? "", b?.ToString() ?? "", StringComparison.OrdinalIgnoreCase);

        static void Main(string[] args)
        {
            string data = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "demo.json");
            Uri service = new Uri(Veldevik.Configuration.SERVICE_URL);
            string url = args.Length > 1 ? args[1] : service.Scheme + "://" + service.Authority;
            using (var server = Start(data, url, Console.Out))
            {
                Console.WriteLine("School server stand-in on " + server.Url + ", data " + data + " (Ctrl+C stops it)");
                server.app.WaitForShutdownAsync().GetAwaiter().GetResult();
            }
        }
    }
}
