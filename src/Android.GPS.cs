using System;
using System.Threading.Tasks;
using Android.Content;
using Android.Locations;
using Android.Provider;

using Xamarin.Forms;

namespace FennoVan
{
	public class GPS : GPSBase
	{
		/// <summary>
		/// A position is there when neither coordinate is 0, as GPSData.Exists tells for the phone's.
		/// </summary>
		public bool IsValidLocation(double Latitude, double Longitude)
		{
			return Latitude != 0 && Longitude != 0;
		}

		/// <summary>
		/// A coordinate as GPSData writes it, rounded to Decimals places (all of them when negative).
		/// </summary>
		public string ToString(double Coordinate, int Decimals)
		{
			return GPSData.ToString(Decimals < 0 ? Coordinate : Math.Round(Coordinate, Decimals));
		}

		public GPS()
		{
			GeoLocator.PositionChanged += OnFixChanged;
		}

		/// <summary>
		/// The place of the position as the other version reads it, set where its state is found
		/// (IFTALogging.GetState); a demo sets one of its own.
		/// </summary>
		public string City = "", StateCode = "", CountryCode = "", CountryName = "";

		public string State { get { return StateCode; } }

		public double Latitude { get { return GPSData.Latitude; } set { GPSData.Latitude = value; } }
		public double Longitude { get { return GPSData.Longitude; } set { GPSData.Longitude = value; } }

		/// <summary>
		/// A position is known (GPSData.Exists).
		/// </summary>
		public bool IsAvailable { get { return GPSData.Exists; } }

		public bool IsValidLocation()
		{
			return GPSData.Exists;
		}

		public string LatitudeString()
		{
			return GPSData.LatitudeString;
		}

		public string LongitudeString()
		{
			return GPSData.LongitudeString;
		}

		public string LatLongString(double Latitude, double Longitude, int Decimals)
		{
			return GPSData.ToString(Math.Round(Latitude, Decimals)) + ", " + GPSData.ToString(Math.Round(Longitude, Decimals));
		}

		public static float GetDistance(string ToLatitude, string ToLongitude)
		{
			return GetDistance(Convert.ToDouble(ToLatitude), Convert.ToDouble(ToLongitude));
		}

		public static float GetDistance(double ToLatitude, double ToLongitude)
		{
			float[] Results = new float[3];

			// 0,0 is treated as no GPS fix and gives a distance of 0.
			if (GPSData.Latitude == 0.0d && GPSData.Longitude == 0.0d) return 0;

			Location.DistanceBetween(GPSData.Latitude, GPSData.Longitude,
			                         ToLatitude, ToLongitude, Results);

			// DistanceBetween writes the distance in the first slot and bearings in the others.
			return Results[0];	//meters
		}

		#region The other version's GPS

		/// <summary>
		/// The course (degrees from north) from the fix before to the last one, which moved; and the
		/// last fix's altitude (metres).
		/// </summary>
		public int Heading;
		public double Elevation;
		private Xamarin.Forms.Maps.Position? LastFix;

		private void OnFixChanged(object sender, Xamarin.Geolocation.PositionEventArgs e)
		{
			Elevation = e.Position.Altitude;
			if (LastFix.HasValue)
			{
				float[] Results = new float[2];
				Location.DistanceBetween(LastFix.Value.Latitude, LastFix.Value.Longitude, e.Position.Latitude, e.Position.Longitude, Results);
				if (Results[0] > 0)
					Heading = ((int)Math.Round(Results[1]) + 360) % 360;
			}
			LastFix = e.Position;
		}

		/// <summary>
		/// The phone has a GPS receiver.
		/// </summary>
		public bool HasGPSProvider { get { return GeoLocator.IsGeolocationAvailable; } }

		public bool IsLocationAvailable { get { return IsAvailable; } }

		/// <summary>
		/// Listens to the GPS anew, for a fresh fix.
		/// </summary>
		public Task RestartGPS()
		{
			StopListening();
			StartListening();
			return Task.CompletedTask;
		}

		#endregion
	}
}
