using System.Collections.Generic;
using Xamarin.Forms.Maps;

namespace Veldevik.Parent
{
    /// <summary>
    /// A map that also carries the bus route, stop by stop.
    /// </summary>
    public class CustomMap : Map
    {
        public List<Position> RouteCoordinates { get; set; } = new List<Position>();
    }
}
