// Stand-in for the online places service that DealerSearch asks (XML answers): an HTTP server on
// 127.0.0.1 that answers from its own list of dealers with positions.
//   place/nearbysearch/xml?location=LAT,LNG&radius=METERS&keyword=NAME
//       dealers whose name holds NAME within the radius, nearest first
//   place/details/xml?place_id=ID       the dealer's address, phone number and website
//   distancematrix/xml?origins=LAT,LNG&destinations=LAT,LNG
//       a road distance, taken as the north-south plus the east-west leg (roads on a grid)
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Xml.Linq;

namespace Stubs.Servers
{
	public partial class PlacesServer : HttpStandIn
	{
		public class Place
		{
			public string Id, Name, Address, PhoneNo, Website;
			public double Latitude, Longitude;
		}

		// Name | address | phone | website | latitude | longitude
		private static readonly string[] DealerList =
		{
			"Freightliner of Fargo|3902 W Main Ave, Fargo, ND 58103|(701) 555-0101|http://freightliner-fargo.example|46.8920|-96.8590",
			"Western Star Trucks Fargo|3904 W Main Ave, Fargo, ND 58103|(701) 555-0102||46.8921|-96.8588",
			"Peterbilt of Fargo|4201 40th Ave N, Fargo, ND 58102|(701) 555-0103|http://peterbilt-fargo.example|46.9020|-96.8200",
			"Kenworth Sales Moorhead|1200 Main Ave, Moorhead, MN 56560|(218) 555-0104|http://kenworth-moorhead.example|46.8740|-96.7200",
			"Volvo Trucks West Fargo|900 Main Ave W, West Fargo, ND 58078|(701) 555-0105||46.8750|-96.9000",
			"International Trucks Fargo|2500 7th Ave N, Fargo, ND 58102|(701) 555-0106|http://international-fargo.example|46.8600|-96.7700",
			"Cummins Sales and Service Fargo|4300 13th Ave S, Fargo, ND 58103|(701) 555-0107||46.8500|-96.8000",
			"Freightliner of Grand Forks|4500 Gateway Dr, Grand Forks, ND 58203|(701) 555-0108|http://freightliner-grandforks.example|47.9000|-97.0600",
			"Mack Trucks Grand Forks|1800 N 42nd St, Grand Forks, ND 58203|(701) 555-0109||47.9253|-97.0329",
			"Detroit Diesel Service Bismarck|2700 E Main Ave, Bismarck, ND 58501|(701) 555-0110||46.8083|-100.7837",
			"Freightliner of Chicago|2100 S Western Ave, Chicago, IL 60608|(312) 555-0111|http://freightliner-chicago.example|41.8500|-87.6500",
		};

		public readonly List<Place> Places = new List<Place>();

		public PlacesServer(int Port) : base(Port)
		{
			for (int i = 0; i < DealerList.Length; i++)
			{
				string[] F = DealerList[i].Split('|');
				Places.Add(new Place { Id = "place" + (i + 1), Name = F[0], Address = F[1], PhoneNo = F[2], Website = F[3], Latitude = Number(F[4]), Longitude = Number(F[5]) });
			}
		}

		protected override void Serve(HttpListenerContext Context)
		{
			XElement Result;
			try
			{
				Result = Handle(Context.Request.Url.AbsolutePath, Context.Request.QueryString);
			}
			catch (Exception Ex)
			{
				Result = new XElement("Error", new XElement("status", "INVALID_REQUEST"), new XElement("error_message", Ex.Message));
			}
			Answer(Context, 200, "application/xml; charset=utf-8", new XDocument(Result).ToString());
		}

		/// <summary>
		/// Reads no API key and none of the other request parameters, so a request the online
		/// service would refuse for a missing or bad key is answered here like any other.
		/// </summary>
		private XElement Handle(string Path, System.Collections.Specialized.NameValueCollection Query)
		{
			if (Path.EndsWith("/place/nearbysearch/xml"))
			{
				double[] From = LatLng(Query["location"]);
				double Radius = Number(Query["radius"]);
				string Keyword = Query["keyword"] ?? "";
				// The keyword is matched only against the dealer's name, and a missing keyword
				// matches every dealer; the online service also matches it against other place
				// content, and it ranks by prominence unless distance ranking is asked for, where
				// this stub always sorts by distance.
				var Found = Places
					.Select(p => new { Place = p, Meters = AirMeters(From[0], From[1], p.Latitude, p.Longitude) })
					.Where(f => f.Meters <= Radius && f.Place.Name.IndexOf(Keyword, StringComparison.OrdinalIgnoreCase) >= 0)
					.OrderBy(f => f.Meters)
					.ToList();
				XElement Response = new XElement("PlaceSearchResponse", new XElement("status", Found.Count > 0 ? "OK" : "ZERO_RESULTS"));
				foreach (var f in Found)
				{
					Response.Add(new XElement("result",
						new XElement("name", f.Place.Name),
						new XElement("vicinity", f.Place.Address),
						Geometry(f.Place),
						new XElement("place_id", f.Place.Id)));
				}
				return Response;
			}
			if (Path.EndsWith("/place/details/xml"))
			{
				Place Found = Places.FirstOrDefault(p => p.Id == Query["place_id"]);
				if (Found == null)
					return new XElement("PlaceDetailsResponse", new XElement("status", "NOT_FOUND"));
				XElement Result = new XElement("result",
					new XElement("name", Found.Name),
					new XElement("formatted_address", Found.Address),
					new XElement("formatted_phone_number", Found.PhoneNo),
					Geometry(Found));
				if (Found.Website != "")
					Result.Add(new XElement("website", Found.Website));
				return new XElement("PlaceDetailsResponse", new XElement("status", "OK"), Result);
			}
			if (Path.EndsWith("/distancematrix/xml"))
			{
				double[] From = LatLng(Query["origins"]);
				double[] To = LatLng(Query["destinations"]);
				// Roads on a grid: the north-south leg, then the east-west leg at the destination latitude.
				double Meters = AirMeters(From[0], From[1], To[0], From[1]) + AirMeters(To[0], From[1], To[0], To[1]);
				return new XElement("DistanceMatrixResponse",
					new XElement("status", "OK"),
					new XElement("row", new XElement("element",
						new XElement("status", "OK"),
						new XElement("distance",
							new XElement("value", ((long)Meters).ToString(CultureInfo.InvariantCulture)),
							new XElement("text", (Meters / 1000).ToString("0.0", CultureInfo.InvariantCulture) + " km")))));
			}
			return new XElement("Error", new XElement("status", "NOT_FOUND"));
		}

		private static XElement Geometry(Place p)
		{
			return new XElement("geometry", new XElement("location",
				new XElement("lat", p.Latitude.ToString(CultureInfo.InvariantCulture)),
				new XElement("lng", p.Longitude.ToString(CultureInfo.InvariantCulture))));
		}

		private static double[] LatLng(string Text)
		{
			string[] Parts = Text.Split(',');
			return new[] { Number(Parts[0]), Number(Parts[1]) };
		}

		private static double Number(string Text)
		{
			return double.Parse(Text, CultureInfo.InvariantCulture);
		}

		// Great-circle distance (haversine, mean earth radius).
		public static double AirMeters(double Lat1, double Lng1, double Lat2, double Lng2)
		{
			const double R = 6371008.8;
			double DLat = (Lat2 - Lat1) * Math.PI / 180, DLng = (Lng2 - Lng1) * Math.PI / 180;
			double A = Math.Sin(DLat / 2) * Math.Sin(DLat / 2) +
				Math.Cos(Lat1 * Math.PI / 180) * Math.Cos(Lat2 * Math.PI / 180) * Math.Sin(DLng / 2) * Math.Sin(DLng / 2);
			return 2 * R * Math.Asin(Math.Sqrt(A));
		}
	}
}
