// Stands in for Xamarin.Forms.Maps' Position and Geocoder: the package is not served and no map
// service can be reached. The geocoder answers from a small address table the launcher gives
// (Geocoder.LoadAddressTable): one line per place, "latitude;longitude;address", where "\n" in the
// address starts a new address line and lines starting with '#' are comments. A position is
// reverse-geocoded to the nearest place within MaxDistance metres; an address to every place whose
// address contains it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Forms.Maps
{
	public partial struct Position
	{
		public Position(double latitude, double longitude, double altitude = 0)
		{
			Latitude = latitude;
			Longitude = longitude;
			Altitude = altitude;
		}

		public double Latitude { get; }

		public double Longitude { get; }

		/// <summary>Metres above sea level, as a GPS fix (Xamarin.Geolocation's Position) gives it.</summary>
		public double Altitude { get; }
	}

	public partial class Geocoder
	{
		/// <summary>How far (metres) a place may be from the position and still be its address.</summary>
		public static double MaxDistance = 1000;

		private static readonly List<KeyValuePair<Position, string>> Places = new List<KeyValuePair<Position, string>>();

		public static void LoadAddressTable(string path)
		{
			foreach (string line in File.ReadAllLines(path))
			{
				string text = line.Trim();
				if (text.Length == 0 || text.StartsWith("#")) continue;
				string[] parts = text.Split(new[] { ';' }, 3);
				if (parts.Length < 3) throw new FormatException("Address table line: " + line);
				AddPlace(double.Parse(parts[0], CultureInfo.InvariantCulture), double.Parse(parts[1], CultureInfo.InvariantCulture),
				         parts[2].Replace("\\n", "\n"));
			}
		}

		public static void AddPlace(double latitude, double longitude, string address)
		{
			lock (Places)
			{
				Places.Add(new KeyValuePair<Position, string>(new Position(latitude, longitude), address));
			}
		}

		public static void ClearPlaces()
		{
			lock (Places)
			{
				Places.Clear();
			}
		}

		public Task<IEnumerable<string>> GetAddressesForPositionAsync(Position position)
		{
			return Task.Run(() =>
			{
				string nearest = null;
				double nearestDistance = double.MaxValue;
				float[] results = new float[1];
				lock (Places)
				{
					foreach (var place in Places)
					{
						Android.Locations.Location.DistanceBetween(position.Latitude, position.Longitude,
						                                           place.Key.Latitude, place.Key.Longitude, results);
						if (results[0] <= MaxDistance && results[0] < nearestDistance)
						{
							nearestDistance = results[0];
							nearest = place.Value;
						}
					}
				}
				return (IEnumerable<string>)(nearest == null ? new string[0] : new[] { nearest });
			});
		}

		public Task<IEnumerable<Position>> GetPositionsForAddressAsync(string address)
		{
			return Task.Run(() =>
			{
				lock (Places)
				{
					return (IEnumerable<Position>)Places
						.Where(place => place.Value.IndexOf(address, StringComparison.OrdinalIgnoreCase) >= 0)
						.Select(place => place.Key).ToList();
				}
			});
		}
	}
}
