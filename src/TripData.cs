/*
 * Records a truck trip by taking the truck's odometer and fuel and DEF counters at the start and
 * turning them into differences at the end. Working values live in App.Settings.Data and are
 * stored as a binary file named after the trip in the Trips folder. StartTrip puts the starting
 * counters into the same Trip* fields that EndTrip later overwrites with differences. So those
 * fields hold readings at the start while a trip runs, and per-trip amounts afterwards. SaveTrip
 * copies settings and live truck readings into the shared TripFileData and serializes it. GetTrip
 * reads that data back and copies it into settings.
 */
using System;
using System.IO;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace FennoVan
{
	public static class TripData
	{
		/// <summary>
		/// The one shared instance: SaveTrip fills and serializes it, and GetTrip replaces it with
		/// the deserialized object.
		/// </summary>
		public static TripFileDataClass TripFileData = new TripFileDataClass ();
		[Serializable]
		public class TripFileDataClass
		{
			public string TripNotes;
			public string TripTruckNo;
			public bool TripStarted;
			public long TripStartDate;
			public long TripDuration;
			public float TripDistance;
			public float TripDefUsed;
			public float TripFuelUsed;
			public float TripIdleFuelUsed;

			/// <summary>
			/// Unlike the Trip* fields, these hold the truck's counters as they stood when the file
			/// was saved.
			/// </summary>
			public float Odometer;
			public float TotalHours;
			public float IdleHours;
			public float DefUsed;
			public float FuelUsed;
			public float IdleFuelUsed;

			public TripFileDataClass()
			{
				;
			}
		}

		private sealed class TripFileBinder : SerializationBinder
		{
			/// <summary>
			/// Matches on the full type name only and ignores the assembly name. Any other type in
			/// the stream throws, so deserialization cannot build other objects.
			/// </summary>
			public override Type BindToType(string assemblyName, string typeName)
			{
				if (typeName == typeof(TripFileDataClass).FullName)
				{
					return typeof(TripFileDataClass);
				}
				throw new SerializationException ("Unexpected type in trip file: " + typeName);
			}
		}

		public const string FolderName = "Trips";
		public const string FileExt = ".bin";

		/// <summary>
		/// A trip must go further than this in odometer units to be kept: 10 normally, or
		/// MinTripDistanceMetric when Truck.IsMetric is set.
		/// </summary>
		private const short MinTripDistance = 10;
		private const short MinTripDistanceMetric = 20;

		/// <summary>
		/// Set by StartTrip when Truck.DefTotalUsed is negative, and kept only in memory. It makes
		/// EndTrip skip the DEF difference and makes SaveTrip write -1 for both DEF fields.
		/// </summary>
		private static bool IgnoreDEF;

		/// <summary>
		/// Clears the current trip, including its name, and persists the cleared state.
		/// </summary>
		public static void Initialize()
		{
			App.Settings.Data.TripName = "";
			App.Settings.Data.TripNotes = "";
			App.Settings.Data.TripTruckNo = "";
			App.Settings.Data.TripStarted = false;
			App.Settings.Data.TripStartDate = 0L;
			App.Settings.Data.TripDuration = 0L;
			App.Settings.Data.TripDistance = 0f;
			App.Settings.Data.TripDefUsed = 0f;
			App.Settings.Data.TripFuelUsed = 0f;
			App.Settings.Data.TripIdleFuelUsed = 0f;
			App.Settings.Save ();
		}

		/// <summary>
		/// Returns distance per unit of fuel, or 0 when no fuel was used; for example, 300 and 50
		/// give 6.
		/// </summary>
		public static float AvgFuelEconomy(float TripDistance, float TripFuelUsed)
		{
			if (TripFuelUsed == 0)
			{
				return 0f;
			}
			else
			{
				return (TripDistance / TripFuelUsed);
			}
		}

		/// <summary>
		/// Counts only fuel burned while not idling: 300 distance, 50 total and 10 idle give 300 /
		/// 40 = 7.5.
		/// </summary>
		public static float DriveFuelEconomy(float TripDistance, float TripFuelUsed, float TripIdleFuelUsed)
		{
			float DriveFuel;
			DriveFuel = TripFuelUsed - TripIdleFuelUsed;
			if (DriveFuel == 0f)
			{
				return 0f;
			}
			else
			{
				return (TripDistance / DriveFuel);
			}
		}

		public static bool IsTruckDataAvailable
		{
			get
			{

				// True only when connected, with the key on and all three counters that StartTrip
				// reads above zero.
				return ((AppBase.IsConnected == true) && (HomeBase.KeyIsOn == true) && (Truck.Odometer > 0) && (Truck.TotalFuelUsed > 0) && (Truck.IdleFuelUsed > 0));
			}
		}

		public static bool TripExists(string TripName)
		{
			string FilePath = Path.Combine(AppData.AppPath, FolderName);
			return Helper.FileExists(FilePath, TripName + FileExt);
		}

		/// <summary>
		/// SaveTrip names the file from App.Settings.Data.TripName, so the name present at this
		/// call decides which file is written.
		/// </summary>
		public static void StartTrip()
		{
			App.Settings.Data.TripStarted = true;
			App.Settings.Data.TripStartDate = DateTime.UtcNow.Ticks;

			// These hold starting readings, not distances, until EndTrip subtracts them.
			App.Settings.Data.TripDistance = Truck.Odometer;
			App.Settings.Data.TripFuelUsed = Truck.TotalFuelUsed;
			App.Settings.Data.TripIdleFuelUsed = Truck.IdleFuelUsed;
			if (Truck.DefTotalUsed < 0)
			{
				IgnoreDEF = true;
			}
			else
			{
				IgnoreDEF = false;
				App.Settings.Data.TripDefUsed = Truck.DefTotalUsed;
			}

			App.Settings.Save ();
			SaveTrip ();
		}

		public static bool EndTrip()
		{
			float TripDistance;

			// For example, a start of 1000 and a current reading of 1015 give 15, which passes the
			// threshold of 10 but not the metric threshold of 20.
			TripDistance = Truck.Odometer - App.Settings.Data.TripDistance;
			// && binds tighter than ||, so each unit system is compared against its own threshold.
			if ((Truck.IsMetric == false) && (TripDistance > MinTripDistance) ||
				(Truck.IsMetric == true) && (TripDistance > MinTripDistanceMetric))
			{
				App.Settings.Data.TripStarted = false;

				App.Settings.Data.TripDuration = DateTime.UtcNow.Ticks - App.Settings.Data.TripStartDate;

				App.Settings.Data.TripDistance = TripDistance;
				if (IgnoreDEF == false)
				{
					App.Settings.Data.TripDefUsed = Truck.DefTotalUsed - App.Settings.Data.TripDefUsed;
				}
				App.Settings.Data.TripFuelUsed = Truck.TotalFuelUsed - App.Settings.Data.TripFuelUsed;
				// The idle difference is only taken when the starting reading was positive;
				// otherwise the stored value stays as it is.
				if (App.Settings.Data.TripIdleFuelUsed > 0f)
				{
					App.Settings.Data.TripIdleFuelUsed = Truck.IdleFuelUsed - App.Settings.Data.TripIdleFuelUsed;
				}

				App.Settings.Save ();
				SaveTrip ();
				// The trip is saved before settings are cleared, so the file holds the final
				// differences.
				Initialize ();
				return true;
			}
			else
			{
				// A trip that is too short is deleted instead of saved.
				DeleteTrip (App.Settings.Data.TripName);
				Initialize ();
				return false;
			}
		}

		public static void SaveTrip()
		{
			Stream TripFileStream;
			BinaryFormatter TripFileFormatter = new BinaryFormatter ();
			string FilePath = Path.Combine (AppData.AppPath, FolderName);

			TripFileStream = Helper.GetOutputStream (FilePath, App.Settings.Data.TripName + FileExt);

			TripFileData.TripNotes = App.Settings.Data.TripNotes;
			TripFileData.TripTruckNo = App.Settings.Data.TripTruckNo;
			TripFileData.TripStarted = App.Settings.Data.TripStarted;
			TripFileData.TripStartDate = App.Settings.Data.TripStartDate;
			TripFileData.TripDuration = App.Settings.Data.TripDuration;
			TripFileData.TripDistance = App.Settings.Data.TripDistance;
			TripFileData.TripFuelUsed = App.Settings.Data.TripFuelUsed;
			TripFileData.TripIdleFuelUsed = App.Settings.Data.TripIdleFuelUsed;
			if (IgnoreDEF == true)
			{
				TripFileData.TripDefUsed = -1f;
			} else
			{
				TripFileData.TripDefUsed = App.Settings.Data.TripDefUsed;
			}

			TripFileData.Odometer = Truck.Odometer;
			TripFileData.TotalHours = Truck.TotalHours;
			TripFileData.IdleHours = Truck.IdleHours;
			TripFileData.FuelUsed = Truck.TotalFuelUsed;
			TripFileData.IdleFuelUsed = Truck.IdleFuelUsed;

			if (IgnoreDEF == true)
			{
				TripFileData.DefUsed = -1f;
			}
			else
			{
				TripFileData.DefUsed = Truck.DefTotalUsed;
			}

			TripFileFormatter.Serialize (TripFileStream, TripFileData);
			TripFileStream.Close ();
		}

		public static void DeleteTrip(string TripName)
		{
			string FilePath = Path.Combine(AppData.AppPath, FolderName);
			Helper.DeleteFile (FilePath, TripName + FileExt);
		}

		public static string[] GetTrips()
		{
			string[] TripFiles;
			string FilePath = Path.Combine(AppData.AppPath, FolderName);

			TripFiles = Helper.GetFileNames (FilePath);

			return TripFiles;
		}

		public static void GetTrip(string TripName)
		{
			Stream TripFileStream;
			BinaryFormatter TripFileFormatter = new BinaryFormatter ();
			// The binder must be set before Deserialize runs so that it checks every type in the
			// stream.
			TripFileFormatter.Binder = new TripFileBinder ();
			string FilePath = Path.Combine(AppData.AppPath, FolderName);

			TripFileStream = Helper.GetInputStream (FilePath, TripName + FileExt);

			// TripDefUsed is copied back as -1 when DEF was ignored; TripStarted from the file is
			// not copied into settings.
			TripFileData = (TripFileDataClass)TripFileFormatter.Deserialize (TripFileStream);
			App.Settings.Data.TripName = TripName;
			App.Settings.Data.TripNotes = TripFileData.TripNotes;
			App.Settings.Data.TripTruckNo = TripFileData.TripTruckNo;
			App.Settings.Data.TripStartDate = TripFileData.TripStartDate;
			App.Settings.Data.TripDuration = TripFileData.TripDuration;
			App.Settings.Data.TripDistance = TripFileData.TripDistance;
			App.Settings.Data.TripDefUsed = TripFileData.TripDefUsed;
			App.Settings.Data.TripFuelUsed = TripFileData.TripFuelUsed;
			App.Settings.Data.TripIdleFuelUsed = TripFileData.TripIdleFuelUsed;
			TripFileStream.Close ();
		}
	}
}
