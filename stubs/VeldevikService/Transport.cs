// Part of the school server stand-in: the children's bus routes, and a plain stand-in of the
// bus's GPS tracker at /jsp/FTService.jsp, answering a vehicle's latest position from the data.
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;

namespace VeldevikService
{
    public partial class SchoolServer
    {
        void RegisterTransport()
        {
            targets["PortalTransportDetailsList"] = c => new JArray(Where("Children", ("ParentId", c.Param["ParentId"]))
                .SelectMany(child => Where("Transport", ("StudentID", child["StudentID"]))));
            app.MapGet("/jsp/FTService.jsp", (string vehicle_no) =>
            {
                JObject position;
                lock (gate) position = Where("VehiclePositions", ("VehicleNumber", vehicle_no)).LastOrDefault();
                return position == null ? Results.Text("no data for vehicle " + vehicle_no)
                    : Results.Text(new JObject { ["Detail_data"] = new JArray(new JObject { ["Latitude"] = position["Latitude"], ["Longitude"] = position["Longitude"] }) }.ToString(), "application/json");
            });
        }
    }
}
