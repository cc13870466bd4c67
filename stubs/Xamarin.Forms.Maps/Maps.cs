// Stand-in for Xamarin.Forms.Maps: a map that lists its pins, and a geocoder that looks addresses up in places.txt beside this assembly.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Xamarin.Forms.Maps
{
    public struct Position
    {
        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }
        public double Longitude { get; }
    }

    public class MapSpan
    {
        public MapSpan(Position center, double latitudeDegrees, double longitudeDegrees)
        {
        }
    }

    public enum PinType
    {
        Place
    }

    public class Pin
    {
        public string Label { get; set; }
        public string Address { get; set; }
        public PinType Type { get; set; }
        public Position Position { get; set; }
    }

    public class Map : StackLayout
    {
        public Map()
        {
            var pins = new ObservableCollection<Pin>();
            pins.CollectionChanged += (s, e) =>
            {
                Children.Clear();
                foreach (var pin in pins)
                {
                    Children.Add(new Label { Text = pin.Label + " - " + pin.Address });
                }
            };
            Pins = pins;
        }

        public IList<Pin> Pins { get; }

        // Nothing is drawn, so there is no region to move to.
        public void MoveToRegion(MapSpan mapSpan)
        {
        }
    }

    public class Geocoder
    {
        public Task<IEnumerable<Position>> GetPositionsForAddressAsync(string address)
        {
            var file = Path.Combine(Path.GetDirectoryName(typeof(Geocoder).Assembly.Location), "places.txt");
            // An address gives a position only when it exactly matches a places.txt line after
            // lowercasing and turning punctuation and whitespace runs into single spaces, and any
            // other address gives an empty list, unlike the platform geocoder.
            var positions = File.ReadAllLines(file)
                .Select(line => line.Split('\t'))
                .Where(fields => fields.Length == 3 && Normalize(fields[0]) == Normalize(address))
                .Select(fields => new Position(double.Parse(fields[1], CultureInfo.InvariantCulture), double.Parse(fields[2], CultureInfo.InvariantCulture)))
                .ToList();
            return Task.FromResult<IEnumerable<Position>>(positions);
        }

        private static string Normalize(string address)
        {
            return Regex.Replace(Regex.Replace(address ?? "", @"[^\w\s]", " "), @"\s+", " ").Trim().ToLowerInvariant();
        }
    }
}
