using System;
using Android.Content;
using Android.Locations;
using Android.Provider;

using Xamarin.Forms;

namespace FennoVan
{
	public class GPS : GPSBase
	{
		public GPS()
		{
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
	}
}
