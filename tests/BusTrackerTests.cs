/*
 * Checks the bus tracker tile through a scripted phone against an editable copy of the server's
 * data. It checks the map's centre, its route line and its pin, what they show after waiting, and
 * which pin appears when vehicle positions, routes or a child's route are missing. Each test opens
 * its own phone and disposes it.
 */
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Veldevik.Tests
{
    public class BusTrackerTests
    {
        [Fact]
        public void TheMapShowsTheRouteAndFollowsTheBus()
        {
            using var phone = new TestPhone();
            string map = phone.OpenTile("Ravi Rao", "Bus Tracker");
            Assert.Contains("Map (Street) centred on 12.974, 77.598", map);
            Assert.Contains("route: 12.9716, 77.5946 -> 12.975, 77.6 -> 12.98, 77.605", map);
            Assert.Contains("pin: Current Bus Position at 12.974, 77.598", map);

            ((JArray)phone.Server.Data["VehiclePositions"]).Add(new JObject { ["VehicleNumber"] = "KA01AB1234", ["Latitude"] = "12.9790", ["Longitude"] = "77.6040" });
            // The position added just before reads 12.9790, 77.6040, and after six seconds the map
            // shows it as 12.979, 77.604, so trailing zeros drop out of the text.
            string moved = phone.Do("wait 6");
            Assert.Contains("Map (Street) centred on 12.979, 77.604", moved);
            Assert.Contains("pin: Current Bus Position at 12.979, 77.604", moved);
            // The test requires exactly one map and one pin after the refresh, so the new map must
            // replace the old one rather than add a second.
            Assert.Single(Regex.Matches(moved, "Map \\("));
            Assert.Single(Regex.Matches(moved, "pin: "));
            // The trailing newline requires the route to end at its third point.
            Assert.Contains("route: 12.9716, 77.5946 -> 12.975, 77.6 -> 12.98, 77.605\n", moved);
        }

        [Fact]
        public void WithNoDataForTheBusTheSchoolIsPinnedAtItsAddress()
        {
            using var phone = new TestPhone();
            ((JArray)phone.Server.Data["VehiclePositions"]).Clear();
            string map = phone.OpenTile("Ravi Rao", "Bus Tracker");
            Assert.Contains("pin: School Address at 12.982, 77.608", map);
            Assert.Contains("centred on 12.982, 77.608", map);
            Assert.DoesNotContain("Current Bus Position", map);
            // With all positions cleared, a refresh still shows a single school pin.
            Assert.Single(Regex.Matches(phone.Do("wait 6"), "pin: School Address"));
        }

        [Fact]
        public void WithNoRoutesAtAllEachRefreshShowsOneMap()
        {
            using var phone = new TestPhone();
            ((JArray)phone.Server.Data["Transport"]).Clear();
            phone.OpenTile("Ravi Rao", "Bus Tracker");
            string map = phone.Do("wait 6");
            Assert.Single(Regex.Matches(map, "Map \\("));
            Assert.Single(Regex.Matches(map, "pin: School location"));
        }

        [Fact]
        public void AChildWithNoRouteShowsTheSchoolsLocation()
        {
            using var phone = new TestPhone();
            string map = phone.OpenTile("Meera Rao", "Bus Tracker");
            Assert.Contains("pin: School location at 12.982, 77.608", map);
            Assert.DoesNotContain("Current Bus Position", map);
        }
    }
}
