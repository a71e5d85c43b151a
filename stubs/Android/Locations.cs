// Stands in for Android.Locations.Location.DistanceBetween: Mono.Android is not available off the
// phone. It solves the inverse geodesic problem on the WGS84 ellipsoid with Vincenty's formulae,
// giving the distance in metres and, where the array has room, the initial and final bearings in
// degrees.
using System;

namespace Android.Locations
{
	public partial class Location : Java.Lang.Object
	{
		private const double SemiMajor = 6378137.0;
		private const double Flattening = 1 / 298.257223563;
		private const double SemiMinor = SemiMajor * (1 - Flattening);

		public static void DistanceBetween(double startLatitude, double startLongitude, double endLatitude, double endLongitude, float[] results)
		{
			if (results == null || results.Length < 1)
			{
				// This stub throws System.ArgumentException, but on a phone the Java
				// IllegalArgumentException reaches C# as Java.Lang.IllegalArgumentException, a
				// Java.Lang.Throwable. A catch for ArgumentException therefore works here but not
				// on Android.
				throw new ArgumentException("results is null or has length < 1");
			}

			// Reduced latitudes and the longitude difference.
			double u1 = Math.Atan((1 - Flattening) * Math.Tan(Radians(startLatitude)));
			double u2 = Math.Atan((1 - Flattening) * Math.Tan(Radians(endLatitude)));
			double l = Radians(endLongitude - startLongitude);
			double sinU1 = Math.Sin(u1), cosU1 = Math.Cos(u1);
			double sinU2 = Math.Sin(u2), cosU2 = Math.Cos(u2);

			double lambda = l, sinLambda = 0, cosLambda = 1;
			double sinSigma = 0, cosSigma = 1, sigma = 0, cosSqAlpha = 1, cos2SigmaM = 0;

			for (int i = 0; i < 100; i++)
			{
				sinLambda = Math.Sin(lambda);
				cosLambda = Math.Cos(lambda);
				double x = cosU2 * sinLambda;
				double y = cosU1 * sinU2 - sinU1 * cosU2 * cosLambda;
				sinSigma = Math.Sqrt(x * x + y * y);
				if (sinSigma == 0) break;   // same point
				cosSigma = sinU1 * sinU2 + cosU1 * cosU2 * cosLambda;
				sigma = Math.Atan2(sinSigma, cosSigma);
				double sinAlpha = cosU1 * cosU2 * sinLambda / sinSigma;
				cosSqAlpha = 1 - sinAlpha * sinAlpha;
				cos2SigmaM = cosSqAlpha != 0 ? cosSigma - 2 * sinU1 * sinU2 / cosSqAlpha : 0;   // 0 on the equator
				double c = Flattening / 16 * cosSqAlpha * (4 + Flattening * (4 - 3 * cosSqAlpha));
				double previous = lambda;
				lambda = l + (1 - c) * Flattening * sinAlpha *
					(sigma + c * sinSigma * (cos2SigmaM + c * cosSigma * (-1 + 2 * cos2SigmaM * cos2SigmaM)));
				if (Math.Abs(lambda - previous) < 1e-12) break;
			}

			double uSq = cosSqAlpha * (SemiMajor * SemiMajor - SemiMinor * SemiMinor) / (SemiMinor * SemiMinor);
			double bigA = 1 + uSq / 16384 * (4096 + uSq * (-768 + uSq * (320 - 175 * uSq)));
			double bigB = uSq / 1024 * (256 + uSq * (-128 + uSq * (74 - 47 * uSq)));
			double deltaSigma = bigB * sinSigma * (cos2SigmaM + bigB / 4 * (cosSigma * (-1 + 2 * cos2SigmaM * cos2SigmaM) -
				bigB / 6 * cos2SigmaM * (-3 + 4 * sinSigma * sinSigma) * (-3 + 4 * cos2SigmaM * cos2SigmaM)));

			results[0] = (float)(SemiMinor * bigA * (sigma - deltaSigma));

			if (results.Length > 1)
			{
				results[1] = (float)Degrees(Math.Atan2(cosU2 * sinLambda, cosU1 * sinU2 - sinU1 * cosU2 * cosLambda));
			}
			if (results.Length > 2)
			{
				results[2] = (float)Degrees(Math.Atan2(cosU1 * sinLambda, -sinU1 * cosU2 + cosU1 * sinU2 * cosLambda));
			}
		}

		private static double Radians(double degrees) { return degrees * Math.PI / 180; }

		private static double Degrees(double radians) { return radians * 180 / Math.PI; }
	}
}
