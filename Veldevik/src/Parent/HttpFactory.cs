/*
 * Sends JSON-encoded call requests to one configured service URL and turns the JSON response into
 * a type the caller chooses. GetDataAsync packs a single string parameter into a call object with
 * a fixed session type and passes it to PostAsync. PostAsync attaches the current session details
 * as a header, posts the request and deserializes the reply. Errors reach the caller unchanged.
 */
using System;
using System.Net.Http.Headers;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Collections.Generic;
namespace Veldevik.Parent
{
    public class HttpFactory
    {
        private string serviceUrl = Configuration.SERVICE_URL;
        public async Task<T> PostAsync<T>(ExProCallObject data)
        {
            try
            {
                using (var httpClient = new HttpClient())
                {
                    httpClient.DefaultRequestHeaders.Accept.Clear();
                    httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    // Session details go out as single-line JSON in a header on every request;
                    // ignoring reference loops keeps serialization from failing on
                    // self-referencing session objects.
                    httpClient.DefaultRequestHeaders.Add("Veldevik-Session",
                        JsonConvert.SerializeObject(SelectedChildData.SessionDetails, Formatting.None, new JsonSerializerSettings() { ReferenceLoopHandling = ReferenceLoopHandling.Ignore}));
                    
                    var json = JsonConvert.SerializeObject(data);

                    var httpResponse = await httpClient.PostAsync(new Uri(serviceUrl), new StringContent(json, Encoding.UTF8, "application/json"));
                    // A non-success status throws here, so callers see failures as exceptions.
                    httpResponse.EnsureSuccessStatusCode();
                    if (httpResponse.IsSuccessStatusCode)
                    {
                        string content = await httpResponse.Content.ReadAsStringAsync();
                        return JsonConvert.DeserializeObject<T>(content);
                    }
                    else
                    {
                        return await Task.FromResult(default(T));
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task<T> GetDataAsync<T>(string Target, string ParamType, string Method, string Parameter)
        {
            try
            {
                var request = new ExProCallObject();
                request.Target = Target;
                request.ParamType = ParamType;
                request.Method = Method;
                // Parameters always holds exactly one entry, even when Parameter is null.
                request.Parameters = new List<string>();
                request.Parameters.Add(Parameter);
                request.SessionType = "LoginSessionDetails";
                return await this.PostAsync<T>(request);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
