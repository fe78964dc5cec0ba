/*
 * Shows a map for the selected child, built from transport records fetched for the session and
 * filtered by the child's StudentID. The record's stops become route coordinates. A tracker URL
 * formed from the record's vehicle number then supplies the bus position, which is pinned. If the
 * tracker reports no data, or no records come back, the geocoded school address is pinned instead.
 * A 5-second loop reruns the same load while the page is visible, but only once startTimer is set.
 * Any exception falls back to SetSchoolLocation, which pins the school on whatever map customMap
 * holds at that moment.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Veldevik.Models;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;
using Position = Xamarin.Forms.Maps.Position;

namespace Veldevik.Parent
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Maps : ContentPage
    {
        /// <summary>
        /// Gate for Interval: false until a load has added the map to MapContainer, so ticks before
        /// that do nothing. If the first load throws, it stays false and later ticks never refresh.
        /// </summary>
        private bool startTimer;
        /// <summary>
        /// One geocoder instance is shared by every school-address lookup on the page.
        /// </summary>
        private Geocoder geoCoder;
        /// <summary>
        /// The map currently on screen. It is replaced in GetMapsDetails and on empty-list ticks,
        /// so each method works on whichever instance the field holds when it runs.
        /// </summary>
        private CustomMap customMap;
        public Maps()
        {
            // GetMapsDetails is async void and returns at its first await, so CallMapInterval
            // starts the loop before the first load has finished.
            InitializeComponent();
            geoCoder = new Geocoder();
            customMap = new CustomMap();
            GetMapsDetails();
            CallMapInterval();
        }

        /// <summary>
        /// Replaced on each call to CallMapInterval; OnAppearing reads it to decide whether a loop
        /// is already running.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;
        private async void CallMapInterval()
        {
            // The loop runs while the page is shown: it is cancelled when the page disappears and
            // started again when it reappears.
            cancellationTokenSource = new CancellationTokenSource();
            // The source is assigned before this await, so it is set by the time the constructor
            // returns. Interval is async void, so each tick returns at its first await; a tick
            // that takes longer than 5000 ms overlaps the next one.
            await SetIntervalAsync(Interval, 5000, cancellationTokenSource.Token);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // On the first appearance the constructor's source is not cancelled, so no second loop
            // starts; a new loop starts only after OnDisappearing has cancelled the old one.
            if (cancellationTokenSource.IsCancellationRequested)
                CallMapInterval();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Cancelling wakes the pending Task.Delay with a TaskCanceledException, which ends
            // SetIntervalAsync quietly.
            cancellationTokenSource.Cancel();
        }
        PortalTransportDetails portalTransportDetails;
        TransportDetail transportDetail;
        double latitude;
        double longitude;
        /// <summary>
        /// First load. It builds a map, draws the route and then the bus or school pin, and adds
        /// the map to MapContainer. On success it sets startTimer so that ticks begin refreshing.
        /// </summary>
        private async void GetMapsDetails()
        {
             // The size is copied from MapContainer's Width and Height at the moment of this call.
             customMap = new CustomMap()
            {
                MapType = MapType.Street,
                WidthRequest = MapContainer.Width,
                HeightRequest = MapContainer.Height,
            };
            try
            {
                HttpFactory httpFactory = new HttpFactory();
                // Whatever records come back are narrowed below to the one whose StudentID matches
                // the selected child.
                var transportDetailsList = await httpFactory.GetDataAsync<List<PortalTransportDetails>>("PortalTransportDetailsList", "LoginSessionDetails", "fetch", JsonConvert.SerializeObject(SelectedChildData.SessionDetails));
                // An empty list takes the else branch, which shows only the school.
                if (transportDetailsList.Count != 0)
                {
                    // Find returns null when no record matches; the StopsList access below then
                    // throws, and the catch falls back to SetSchoolLocation.
                    portalTransportDetails = transportDetailsList.Find(data => data.StudentID == SelectedChildData.SelectedChild.StudentID);
                    if (portalTransportDetails.StopsList != null)
                    {
                        foreach (var item in portalTransportDetails.StopsList)
                        {
                            // Each stop is "latitude$longitude". For example "12.97 $ 77.59"
                            // splits into "12.97 " and " 77.59", which are trimmed and parsed with
                            // the invariant culture, so '.' is the decimal mark.
                            var latLong = item.Split('$');
                            if (latLong.Length != 0)
                            {
                                // Entries without exactly one '$' or with an empty half are
                                // skipped. A half that is not a number throws FormatException and
                                // ends the whole load in the catch.
                                if (latLong.Length == 2)
                                {
                                    if (latLong[0] != "" && latLong[1] != "")
                                    {
                                        // Stops are added in list order, which is the order the
                                        // route line follows.
                                        customMap.RouteCoordinates.Add(new Position(Convert.ToDouble(latLong[0].Trim(), CultureInfo.InvariantCulture), Convert.ToDouble(latLong[1].Trim(), CultureInfo.InvariantCulture)));
                                    }                                    
                                }
                            }
                        }
                    }
                   
                    using (var httpClient = new HttpClient())
                    {
                      
                        // The vehicle number is appended directly to the tracker base URL. A
                        // non-success status adds no pin, and the map is still shown with the
                        // route alone.
                        var response = await httpClient.GetAsync(new Uri(Configuration.BUS_TRACKER_URL + portalTransportDetails.VehicleNumber));
                        if (response.IsSuccessStatusCode)
                        {
                            string resultForTransport = await response.Content.ReadAsStringAsync();
                            // The body is lowercased so that the phrase matches in any letter
                            // case; a body containing it is treated as having no live position.
                            if (resultForTransport.ToLower().Contains("no data for vehicle"))
                            {
                                // The address must be non-null, non-empty and not exactly ", , , "
                                // before it is geocoded; otherwise no pin is added.
                                if(SelectedChildData.SessionDetails.SchoolAddress != null && SelectedChildData.SessionDetails.SchoolAddress != "" && !SelectedChildData.SessionDetails.SchoolAddress.Equals(", , , "))
                                {
                                    var checkSchoolAddress = await geoCoder.GetPositionsForAddressAsync(SelectedChildData.SessionDetails.SchoolAddress);
                                    double latitude = 0;
                                    double longitude = 0;
                                    // Only the first geocoder result is used, because of the
                                    // break; the school point is also appended to the route. With
                                    // no results, latitude and longitude stay 0.
                                    foreach (var item in checkSchoolAddress)
                                    {
                                        customMap.RouteCoordinates.Add(new Position(item.Latitude, item.Longitude));
                                        Position schoolLocation = new Position(item.Latitude, item.Longitude);
                                        latitude = item.Latitude;
                                        longitude = item.Longitude;
                                        Pin schoolPin = new Pin
                                        {
                                            Type = PinType.Place,
                                            Position = schoolLocation,
                                            Label = "School Address"
                                        };
                                        customMap.Pins.Add(schoolPin);
                                        break;
                                    }

                                    // Zero on either axis counts as no result, so the camera moves
                                    // only when a position was found.
                                    if (latitude != 0 && longitude != 0)
                                    {                                       
                                        // The school view uses a 0.3-mile radius, and the bus view
                                        // a 0.5-mile one.
                                        customMap.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(latitude, longitude), Distance.FromMiles(0.3)));
                                    }
                                }
                                
                            }
                            else
                            {
                                // The tracker body is read as JSON with a Detail_data array, and
                                // only its first element is used. An empty or missing array throws
                                // and leads to the catch.
                                var transportDetail = JsonConvert.DeserializeObject<TransportDetail>(resultForTransport);
                                var latitude = Convert.ToDouble(transportDetail.Detail_data[0].Latitude.Trim(), CultureInfo.InvariantCulture);
                                var longitude = Convert.ToDouble(transportDetail.Detail_data[0].Longitude.Trim(), CultureInfo.InvariantCulture);
                                customMap.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(latitude, longitude), Distance.FromMiles(0.5)));
                                Position position = new Position(latitude, longitude);
                                Pin transportPin = new Pin
                                {
                                    Type = PinType.SearchResult,
                                    Position = position,
                                    Label = "Current Bus Position"
                                };
                                customMap.Pins.Add(transportPin);
                            }
                        }
                        
                    }
                    // The map is added in every non-empty outcome, including a failed tracker
                    // request. Setting startTimer afterwards lets ticks refresh this same
                    // instance.
                    MapContainer.Children.Add(customMap);
                    startTimer = true;
                }
                else
                {
                    // A fresh map replaces the one built at the top, so nothing drawn earlier
                    // carries over.
                    customMap = new CustomMap()
                    {
                        MapType = MapType.Street,
                        WidthRequest = MapContainer.Width,
                        HeightRequest = MapContainer.Height,
                    };
                    if (SelectedChildData.SessionDetails.SchoolAddress != null && SelectedChildData.SessionDetails.SchoolAddress != "" && !SelectedChildData.SessionDetails.SchoolAddress.Equals(", , , "))
                    {
                        var checkSchoolAddress = await geoCoder.GetPositionsForAddressAsync(SelectedChildData.SessionDetails.SchoolAddress);
                        double lat = 0;
                        double lon = 0;
                        foreach (var item in checkSchoolAddress)
                        {
                            customMap.RouteCoordinates.Add(new Position(item.Latitude, item.Longitude));
                            Position schoolLocation = new Position(item.Latitude, item.Longitude);
                            lat = item.Latitude;
                            lon = item.Longitude;
                            Pin schoolPin = new Pin
                            {
                                Type = PinType.Place,
                                Position = schoolLocation,
                                Label = "School location"
                            };
                            customMap.Pins.Add(schoolPin);
                            break;
                        }
                        if (lat != 0 && lon != 0)
                        {
                            customMap.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(lat, lon), Distance.FromMiles(0.3)));
                        }
                    }                    
                    // Reached even when the address check fails, so an empty map is still shown
                    // and ticks are enabled.
                    MapContainer.Children.Add(customMap);
                    startTimer = true;
                }
                
            }
            catch (Exception ex)
            {  
                // The fallback draws on the current customMap, which may already hold route points
                // added before the failure.
                SetSchoolLocation();
            }
        }

        /// <summary>
        /// Pins the first geocoded position of the school address on the current customMap. Unlike
        /// the other paths, it does not check the address first, and exceptions end it silently.
        /// </summary>
        private async void SetSchoolLocation()
        {
            try
            {
                var checkSchoolAddress = await geoCoder.GetPositionsForAddressAsync(SelectedChildData.SessionDetails.SchoolAddress);
                double lat = 0;
                double lon = 0;
                foreach (var item in checkSchoolAddress)
                {
                    // The school pin and route point are added without clearing first, so they
                    // join whatever the map already shows.
                    customMap.RouteCoordinates.Add(new Position(item.Latitude, item.Longitude));
                    Position schoolLocation = new Position(item.Latitude, item.Longitude);
                    lat = item.Latitude;
                    lon = item.Longitude;
                    Pin schoolPin = new Pin
                    {
                        Type = PinType.Place,
                        Position = schoolLocation,
                        Label = "School location"
                    };
                    customMap.Pins.Add(schoolPin);
                    break;
                }
                if (lat != 0 && lon != 0)
                {
                    customMap.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(lat, lon), Distance.FromMiles(0.3)));
                }
                // The failure may come after the map is already on screen, as in a tick, and
                // adding the same view twice is avoided here.
                if (!MapContainer.Children.Contains(customMap))
                    MapContainer.Children.Add(customMap);
            }
            catch (Exception exc)
            {

            }
        }


        private async void SetCountry()
        {
            try
            {
                var checkSchoolAddress = await geoCoder.GetPositionsForAddressAsync("India");
                double lat = 0;
                double lon = 0;
                foreach (var item in checkSchoolAddress)
                {
                    customMap.RouteCoordinates.Add(new Position(item.Latitude, item.Longitude));
                    Position schoolLocation = new Position(item.Latitude, item.Longitude);
                    lat = item.Latitude;
                    lon = item.Longitude;
                    Pin schoolPin = new Pin
                    {
                        Type = PinType.Place,
                        Position = schoolLocation,
                        Label = "India"
                    };
                    customMap.Pins.Add(schoolPin);
                    break;
                }
                if (lat != 0 && lon != 0)
                {
                    customMap.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(lat, lon), Distance.FromMiles(0.3)));
                }
                MapContainer.Children.Add(customMap);
            }
            catch (Exception exc)
            {

            }
        }

        /// <summary>
        /// Each tick repeats the whole load: it fetches the records, re-reads the stops, and asks
        /// the tracker again. Unlike the first load, it reuses the existing customMap for the
        /// non-empty case, clearing the route points and pins of earlier ticks.
        /// </summary>
        async void Interval()
        {
            try
            {
                // Ticks that fire before a load has completed do nothing.
                if (startTimer)
                {
                    HttpFactory httpFactory = new HttpFactory();
                    // The same request as the first load; a failure here throws before anything is
                    // cleared, so the old drawing stays.
                    var transportDetailsList = await httpFactory.GetDataAsync<List<PortalTransportDetails>>("PortalTransportDetailsList", "LoginSessionDetails", "fetch", JsonConvert.SerializeObject(SelectedChildData.SessionDetails));
                    if (transportDetailsList.Count != 0)
                    {
                        portalTransportDetails = transportDetailsList.Find(data => data.StudentID == SelectedChildData.SelectedChild.StudentID);
                        // The route and pins are drawn afresh on each tick.
                        customMap.RouteCoordinates.Clear();
                        customMap.Pins.Clear();
                        // If Find returned null, this line throws after the pins were cleared, so
                        // the fallback leaves only the school pin on the map.
                        if (portalTransportDetails.StopsList != null)
                        {
                            foreach (var item in portalTransportDetails.StopsList)
                            {
                                var latLong = item.Split('$');
                                if (latLong.Length != 0)
                                {
                                    if (latLong.Length == 2)
                                    {
                                        if (latLong[0] != "" && latLong[1] != "")
                                        {
                                            customMap.RouteCoordinates.Add(new Position(Convert.ToDouble(latLong[0].Trim(), CultureInfo.InvariantCulture), Convert.ToDouble(latLong[1].Trim(), CultureInfo.InvariantCulture)));
                                        }
                                    }
                                }
                            }
                        }
                        using (var httpClient = new HttpClient())
                        {
                            // A non-success status leaves the freshly cleared map with route
                            // points only and no pin.
                            var response = await httpClient.GetAsync(new Uri(Configuration.BUS_TRACKER_URL + portalTransportDetails.VehicleNumber));

                            if (response.IsSuccessStatusCode)
                            {
                                string resultForTransport = await response.Content.ReadAsStringAsync();

                                // Same case-insensitive check as the first load, which leads to a
                                // school pin in place of the bus.
                                if (resultForTransport.ToLower().Contains("no data for vehicle"))
                                {
                                    if (SelectedChildData.SessionDetails.SchoolAddress != null && SelectedChildData.SessionDetails.SchoolAddress != "" && !SelectedChildData.SessionDetails.SchoolAddress.Equals(", , , "))
                                    {
                                        var checkSchoolAddress = await geoCoder.GetPositionsForAddressAsync(SelectedChildData.SessionDetails.SchoolAddress);
                                        double lat = 0;
                                        double lon = 0;

                                        foreach (var item in checkSchoolAddress)
                                        {
                                            customMap.RouteCoordinates.Add(new Position(item.Latitude, item.Longitude));
                                            Position schoolLocation = new Position(item.Latitude, item.Longitude);
                                            lat = item.Latitude;
                                            lon = item.Longitude;
                                            Pin schoolPin = new Pin
                                            {
                                                Type = PinType.Place,
                                                Position = schoolLocation,
                                                Label = "School Address"
                                            };
                                            customMap.Pins.Add(schoolPin);
                                            break;
                                        }

                                        if (lat != 0 && lon != 0)
                                        {
                                            customMap.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(lat, lon), Distance.FromMiles(0.3)));
                                        }
                                    }
                                    
                                }
                                else
                                {
                                    // Parsing follows the first load: only Detail_data[0] is used,
                                    // and a missing entry throws into the catch.
                                    var transportDetail = JsonConvert.DeserializeObject<TransportDetail>(resultForTransport);
                                    var latitude = Convert.ToDouble(transportDetail.Detail_data[0].Latitude.Trim(), CultureInfo.InvariantCulture);
                                    var longitude = Convert.ToDouble(transportDetail.Detail_data[0].Longitude.Trim(), CultureInfo.InvariantCulture);
                                    // The camera follows the bus on every successful tick, so any
                                    // region the user panned to is reset every 5 seconds.
                                    customMap.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(latitude, longitude), Distance.FromMiles(0.5)));
                                    Position position = new Position(latitude, longitude);
                                    Pin transportPin = new Pin
                                    {
                                        Type = PinType.SearchResult,
                                        Position = position,
                                        Label = "Current Bus Position"
                                    };
                                    customMap.Pins.Add(transportPin);
                                }
                            }

                        }
                        // customMap is added only when it is not yet shown, e.g. after an empty list.
                        if (!MapContainer.Children.Contains(customMap))
                            MapContainer.Children.Add(customMap);
                        // Already true whenever this branch runs; setting it again keeps ticks
                        // going.
                        startTimer = true;
                    }
                    else
                    {
                        // An empty list replaces customMap with a new instance, which takes the old
                        // one's place on screen. Later ticks add their points and pins to that new map.
                        MapContainer.Children.Remove(customMap);
                        // The new map gets only the school pin; the route is not drawn while the
                        // list is empty.
                        customMap = new CustomMap()
                        {
                            MapType = MapType.Street,
                            WidthRequest = MapContainer.Width,
                            HeightRequest = MapContainer.Height,
                        };
                        if (SelectedChildData.SessionDetails.SchoolAddress != null && SelectedChildData.SessionDetails.SchoolAddress != "" && !SelectedChildData.SessionDetails.SchoolAddress.Equals(", , , "))
                        {
                            var checkSchoolAddress = await geoCoder.GetPositionsForAddressAsync(SelectedChildData.SessionDetails.SchoolAddress);
                            double lat = 0;
                            double lon = 0;
                            foreach (var item in checkSchoolAddress)
                            {
                                customMap.RouteCoordinates.Add(new Position(item.Latitude, item.Longitude));
                                Position schoolLocation = new Position(item.Latitude, item.Longitude);
                                lat = item.Latitude;
                                lon = item.Longitude;
                                Pin schoolPin = new Pin
                                {
                                    Type = PinType.Place,
                                    Position = schoolLocation,
                                    Label = "School location"
                                };
                                customMap.Pins.Add(schoolPin);
                                break;
                            }
                            if (lat != 0 && lon != 0)
                            {
                                customMap.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(lat, lon), Distance.FromMiles(0.3)));
                            }
                        }                        
                        // Always added, even when the address check fails, so the old map is never
                        // left off screen without a replacement.
                        MapContainer.Children.Add(customMap);
                        startTimer = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Tick errors use the same fallback as the first load, adding a school pin to the
                // map that is currently shown.
                SetSchoolLocation();
            }
        }
        /// <summary>
        /// Set an interval to repeatedly call a method, with a given delay in between calls.
        /// </summary>
        /// <param name="action">Action to execute.</param>
        /// <param name="delay">Time in milliseconds to wait between calls.</param>
        /// <param name="token">Used to call Cancel, when the method should stop being called</param>
        public async Task SetIntervalAsync(Action action, int delay, CancellationToken token)
        {
            // The delay comes before the action, so the first call happens one full delay after
            // the start, e.g. 5000 ms after the page is built.
            try
            {
                // Cancellation requested between ticks is seen here, and the loop ends without
                // calling the action again.
                while (!token.IsCancellationRequested)
                {
                    await Task.Delay(delay, token);
                    // The action's own exceptions do not reach the catch below, because Interval
                    // is async void and handles its errors itself.
                    action();
                }
            }
            catch (TaskCanceledException)
            {

            }
        }
    }


/// <summary>
/// Shape of the tracker response as read by Json.NET; only the Detail_data list, and within it only
/// the first entry, is read.
/// </summary>
internal class TransportDetail
    {
        public List<VehicleInfo> Detail_data { get; set; }
    }
    /// <summary>
    /// Coordinates arrive as strings and are trimmed and parsed with the invariant culture where
    /// they are used; a non-numeric value throws at that point.
    /// </summary>
    internal class VehicleInfo
    {
        public String Latitude { get; set; }
        public String Longitude { get; set; }
    }
}
