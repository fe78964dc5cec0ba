using System;
using System.Collections.Generic;

namespace Veldevik.Models
{
    /// <summary>
    /// A student's bus route: its stops as "latitude$longitude" and the vehicle that runs it.
    /// </summary>
    public class PortalTransportDetails
    {
        public Guid StudentID { get; set; }
        public List<string> StopsList { get; set; }
        public string VehicleNumber { get; set; }
    }
}
