using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;

namespace FennoVan
{
	/// <summary>
	/// Finds truck dealers around the GPS position with an online places service (its address is
	/// Storage's PlacesURL), searching each dealer name in the user's dealer order within
	/// App.Settings' DealerSearchRadius (miles, or km when metric).
	/// </summary>
	public static class DealerSearch
	{
		/// <summary>
		/// Entry 0 is "none" (set to the language's text at start), the others are the dealer names
		/// searched for.
		/// </summary>
		public static String[] DealerNames = { "None", "Freightliner", "Western Star", "Peterbilt", "Kenworth", "Volvo", "Mack", "International", "Cummins", "Detroit Diesel" };
		public static Int32 MaxDealers = DealerNames.Length - 1;
		/// <summary>
		/// Indexes into DealerNames in the order to search; 0 leaves a slot unused.
		/// </summary>
		public static Int32[] DealerOrder = new Int32[MaxDealers];

		public static List<SearchResult> SearchResults = new List<SearchResult>();

		public class SearchResult
		{
			public String Name = "";
			public String Address = "";
			public String PhoneNo = "";
			public String Website = "";
			public Single RoadDistance;
			public Single AirDistance;
			public String Latitude = "";
			public String Longitude = "";
			public String PlaceId = "";
		}

		public static Byte NofOrderedDealers
		{
			get
			{
				Byte Count = 0;
				foreach (Int32 Index in DealerOrder)
				{
					if (Index > 0)
						Count++;
				}
				return Count;
			}
		}

		public static Int32 GetDealerOrderCount()
		{
			return NofOrderedDealers;
		}

		/// <summary>
		/// Moves the used slots up, in their order, so the unused ones (0) come last.
		/// </summary>
		public static void RemoveDealerOrderGaps()
		{
			Int32 To = 0;
			for (Int32 From = 0; From < DealerOrder.Length; From++)
			{
				if (DealerOrder[From] > 0)
					DealerOrder[To++] = DealerOrder[From];
			}
			while (To < DealerOrder.Length)
				DealerOrder[To++] = 0;
		}

		/// <summary>
		/// Searches each name in turn (null names are skipped), so the results come in the dealer
		/// order. With Filter, only places whose name holds the dealer name are kept.
		/// </summary>
		public static void FindDealers(String[] Names, Boolean Filter)
		{
			List<SearchResult> Results = new List<SearchResult>();
			Single Radius = App.Settings.Data.DealerSearchRadius * (Truck.IsMetric ? Const.KmToMeters : Const.MilesToMeters);

			foreach (String Name in Names)
			{
				if (String.IsNullOrEmpty(Name))
					continue;

				StringBuilder Url = new StringBuilder(AppData.Storage.Data.PlacesURL + "place/nearbysearch/xml?");
				Url.Append("location=" + GPSData.LatitudeString + "," + GPSData.LongitudeString);
				Url.Append("&radius=" + ((Int32)Radius).ToString(CultureInfo.InvariantCulture));
				Url.Append("&keyword=" + Uri.EscapeDataString(Name));

				XmlDocument Doc = Helper.GetWebResults(Url);
				String Status = Doc.SelectSingleNode("/PlaceSearchResponse/status").InnerText;
				if (Status != "OK" && Status != "ZERO_RESULTS")
					throw new Exception("Dealer search failed: " + Status);

				foreach (XmlNode Node in Doc.SelectNodes("/PlaceSearchResponse/result"))
				{
					SearchResult Result = new SearchResult();
					Result.Name = Node["name"].InnerText;
					if (Filter && Result.Name.IndexOf(Name, StringComparison.OrdinalIgnoreCase) < 0)
						continue;

					Result.Address = Node["vicinity"].InnerText;
					Result.Latitude = Node.SelectSingleNode("geometry/location/lat").InnerText;
					Result.Longitude = Node.SelectSingleNode("geometry/location/lng").InnerText;
					Result.PlaceId = Node["place_id"].InnerText;
					Result.AirDistance = ToDistance(GPS.GetDistance(Double.Parse(Result.Latitude, CultureInfo.InvariantCulture), Double.Parse(Result.Longitude, CultureInfo.InvariantCulture)));
					Results.Add(Result);
				}
			}

			SearchResults = Results;
		}

		/// <summary>
		/// Fills the dealer's phone number and website from the place's details.
		/// </summary>
		public static void GetDealerDetail(SearchResult Result)
		{
			StringBuilder Url = new StringBuilder(AppData.Storage.Data.PlacesURL + "place/details/xml?");
			Url.Append("place_id=" + Uri.EscapeDataString(Result.PlaceId));

			XmlDocument Doc = Helper.GetWebResults(Url);
			String Status = Doc.SelectSingleNode("/PlaceDetailsResponse/status").InnerText;
			if (Status != "OK")
				throw new Exception("Dealer detail failed: " + Status);

			XmlNode Node = Doc.SelectSingleNode("/PlaceDetailsResponse/result");
			Result.PhoneNo = Node["formatted_phone_number"] == null ? "" : Node["formatted_phone_number"].InnerText;
			Result.Website = Node["website"] == null ? "" : Node["website"].InnerText;
		}

		/// <summary>
		/// Road distance from the GPS position to the dealer, 0 when the service has none.
		/// </summary>
		public static Single GetDistance(SearchResult Result)
		{
			try
			{
				StringBuilder Url = new StringBuilder(AppData.Storage.Data.PlacesURL + "distancematrix/xml?");
				Url.Append("origins=" + GPSData.LatitudeString + "," + GPSData.LongitudeString);
				Url.Append("&destinations=" + Result.Latitude + "," + Result.Longitude);

				XmlDocument Doc = Helper.GetWebResults(Url);
				XmlNode Node = Doc.SelectSingleNode("/DistanceMatrixResponse/row/element");
				if (Node == null || Node["status"].InnerText != "OK")
					return 0;

				return ToDistance(Single.Parse(Node.SelectSingleNode("distance/value").InnerText, CultureInfo.InvariantCulture));
			}
			catch (Exception e)
			{
				Helper.LogMessage("DealerSearch GetDistance", e);
				return 0;
			}
		}

		// Meters to km or miles.
		private static Single ToDistance(Single Meters)
		{
			return Truck.IsMetric ? Meters * Const.MetersToKm : Meters * Const.MetersToMiles;
		}
	}
}
