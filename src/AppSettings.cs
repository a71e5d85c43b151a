/*
 * Moves app settings from an older binary file into an XML file and keeps the XML copy consistent.
 * AppSettings reads AppSettings.bin through its ISerializable DataStructure when the file exists.
 * It copies the values into a new AppSettingsXml stored in App.Settings, saves that object and
 * deletes the binary file. AppSettingsXml loads AppSettings.xml with XmlSerializer and repairs the
 * dealer order, search radius and tank capacities. It also pushes the fuel values into the static
 * Truck fields and the dealer order into DealerSearch, while Get and Save wait on each other
 * through static busy flags.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Serialization;
using App = FennoVan.App;

namespace FennoVan
{
	/// <summary>
	/// Used only to migrate settings. When AppSettings.bin is found, the constructor reads it,
	/// hands the values to ConvertSettings and deletes the file. When it is not found, Data stays
	/// null and nothing else happens.
	/// </summary>
	public class AppSettings : SettingsBaseOld
	{
		public DataStructure Data;
		public string FilePath = "";

		/// <summary>
		/// Resets a binary-format structure to values matching its field initializers and zeroes
		/// the Truck fuel statics so they agree with the cleared capacities. NotUsed, Spare1,
		/// Spare2 and DeleteLoggingFile are left as they are.
		/// </summary>
		public override void InitializeSettings (object SettingsData)
		{
			var Data = (DataStructure)SettingsData;
			Data.AppBrightness = false;
			Data.DoNotShowEULA = false;
			Data.DoNotShowDemo = false;
			Data.DoNotShowLogo = false;
			Data.ShowFaultsOnStartup = false;
			Data.ShowInfoFaults = true;
			Data.ClearDataOnExit = true;
			Data.IgnoreFaultNotices = false;
			Data.ForcePortrait = false;
			Data.TripName = "";
			Data.TripNotes = "";
			Data.TripTruckNo = "";
			Data.TripStarted = false;
			Data.TripStartDate = 0;
			Data.TripDuration = 0;
			Data.TripDistance = 0;
			Data.TripDefUsed = 0;
			Data.TripFuelUsed = 0;
			Data.TripIdleFuelUsed = 0;
			Data.LoggingFileName = "";
			Data.LoggingTruckNo = "";
			Data.LoggingInterval = 0;
			Data.LoggingPIDs = 0;
			Data.AutoStartLogging = false;
			Data.TruckInfoLogging = false;
			// A new all-zero array, sized by DealerSearch.MaxDealers as it stands at the time of
			// the call.
			Data.DealerOrder = new int[DealerSearch.MaxDealers];
			Data.FuelTankType = FuelTankTypes.Single;
			Data.PrimaryFuelCapacity = 0;
			Data.SecondaryFuelCapacity = 0;
			Data.TankFuelLevelFull = 0;
			Data.TankFuelLevelNotFull = 0;
			Data.TankFuelFull = 0;
			Data.TankFuelFilled = false;
			Data.CurrentFWVersion = new byte[2];
			Data.CurrentSWVersion = new byte[2];
			Data.AutoEmailFaults = false;
			Data.AutoEmailFaultCount = 0;
			Data.AutoEmailLogging = false;
			Data.EmailLoggingInterval = 0;
			Data.EmailLogFileSuffix = 0;

			Truck.PrimaryFuelCapacityGallons = 0;
			Truck.SecondaryFuelCapacityGallons = 0;
			Truck.TankFuelLevelFull = 0;
			Truck.TankFuelLevelNotFull = 0;
			Truck.TankFuelFull = 0;
			Truck.TankFuelFilled = false;
		}

		/// <summary>
		/// App.Settings is built first, so any existing AppSettings.xml is loaded and repaired
		/// before the binary values overwrite it. Everything is then written in one Save at the
		/// end. NotUsed, Spare1, Spare2 and DeleteLoggingFile are not copied, so those keep what
		/// the XML load gave them.
		/// </summary>
		void ConvertSettings (DataStructure SettingsData)
		{
			App.Settings = new AppSettingsXml(AppData.AppPath);
			var OldData = SettingsData;
			var NewData = App.Settings.Data;
			NewData.AppBrightness = OldData.AppBrightness;
			NewData.DoNotShowEULA = OldData.DoNotShowEULA;
			NewData.DoNotShowDemo = OldData.DoNotShowDemo;
			NewData.DoNotShowLogo = OldData.DoNotShowLogo;
			NewData.ShowFaultsOnStartup = OldData.ShowFaultsOnStartup;
			NewData.ShowInfoFaults = OldData.ShowInfoFaults;
			NewData.ClearDataOnExit = OldData.ClearDataOnExit;
			NewData.IgnoreFaultNotices = OldData.IgnoreFaultNotices;
			NewData.ForcePortrait = OldData.ForcePortrait;
			NewData.TripName = OldData.TripName;
			NewData.TripNotes = OldData.TripNotes;
			NewData.TripTruckNo = OldData.TripTruckNo;
			NewData.TripStarted = OldData.TripStarted;
			NewData.TripStartDate = OldData.TripStartDate;
			NewData.TripDuration = OldData.TripDuration;
			NewData.TripDistance = OldData.TripDistance;
			NewData.TripDefUsed = OldData.TripDefUsed;
			NewData.TripFuelUsed = OldData.TripFuelUsed;
			NewData.TripIdleFuelUsed = OldData.TripIdleFuelUsed;
			NewData.LoggingFileName = OldData.LoggingFileName;
			NewData.LoggingTruckNo = OldData.LoggingTruckNo;
			// The binary short widens to the XML float, so 5 becomes 5.0.
			NewData.LoggingInterval = OldData.LoggingInterval;
			NewData.LoggingPIDs = OldData.LoggingPIDs;
			NewData.AutoStartLogging = OldData.AutoStartLogging;
			NewData.TruckInfoLogging = OldData.TruckInfoLogging;
			// Only the array reference is assigned, so after this line both structures hold the
			// same array.
			NewData.DealerOrder = OldData.DealerOrder;
			// The cast goes by the underlying number (Single 0, Dual 1, Different 2), so the two
			// enums must keep matching member orders.
			NewData.FuelTankType = (App.FuelTankTypes)OldData.FuelTankType;
			NewData.PrimaryFuelCapacity = OldData.PrimaryFuelCapacity;
			NewData.SecondaryFuelCapacity = OldData.SecondaryFuelCapacity;
			NewData.TankFuelLevelFull = OldData.TankFuelLevelFull;
			NewData.TankFuelLevelNotFull = OldData.TankFuelLevelNotFull;
			NewData.TankFuelFull = OldData.TankFuelFull;
			NewData.TankFuelFilled = OldData.TankFuelFilled;
			NewData.CurrentFWVersion = OldData.CurrentFWVersion;
			NewData.CurrentSWVersion = OldData.CurrentSWVersion;
			NewData.AutoEmailFaults = OldData.AutoEmailFaults;
			NewData.AutoEmailFaultCount = OldData.AutoEmailFaultCount;
			NewData.AutoEmailLogging = OldData.AutoEmailLogging;
			NewData.EmailLoggingInterval = OldData.EmailLoggingInterval;
			NewData.EmailLogFileSuffix = OldData.EmailLogFileSuffix;
			App.Settings.Save();
		}

		/// <summary>
		/// The conversion runs before the delete. A conversion that throws therefore leaves
		/// AppSettings.bin in place, and the next construction tries again.
		/// </summary>
		public AppSettings (string RootPath)
		{
			// Old binary data stream settings persistence file
			FilePath = Path.Combine(RootPath, "AppSettings.bin");
			if (File.Exists(FilePath))
			{
				// BaseSettings is given an empty structure and the file path, and its result is
				// cast back to become Data, which ConvertSettings then reads.
				Data = (DataStructure)BaseSettings(new DataStructure(), FilePath);
				ConvertSettings(Data);
				File.Delete(FilePath);
			}
		}

		/// <summary>
		/// Binary form of the settings. The ISerializable constructor and GetObjectData both work
		/// by entry name, so the order of reads and writes does not have to match.
		/// </summary>
		[Serializable]
		public class DataStructure : ISerializable
		{
			public bool AppBrightness;
			public bool DoNotShowEULA;
			public bool DoNotShowDemo;
			public bool DoNotShowLogo;
			public bool ShowFaultsOnStartup;
			public bool ShowInfoFaults = true;
			public bool ClearDataOnExit = true;
			public bool IgnoreFaultNotices;
			public bool ForcePortrait;
			public string NotUsed = "";
			public string TripName = "";
			public string TripNotes = "";
			public string TripTruckNo = "";
			public bool TripStarted;
			public long TripStartDate;
			public long TripDuration;
			public float TripDistance;
			public float TripDefUsed;
			public float TripFuelUsed;
			public float TripIdleFuelUsed;
			public string LoggingFileName = "";
			public short LoggingInterval;
			public bool AutoStartLogging;
			public ulong LoggingPIDs;
			public int[] DealerOrder = new int[DealerSearch.MaxDealers];
			public FuelTankTypes FuelTankType;
			public short PrimaryFuelCapacity;
			public short SecondaryFuelCapacity;
			public short TankFuelLevelFull;
			public short TankFuelLevelNotFull;
			public float TankFuelFull;
			public bool TankFuelFilled;
			public byte[] CurrentFWVersion = new byte[2];
			public byte[] CurrentSWVersion = new byte[2];
			public float Spare1;
			public bool Spare2;
			public bool AutoEmailFaults;
			public int AutoEmailFaultCount;
			public bool AutoEmailLogging;
			public short EmailLoggingInterval;
			public short EmailLogFileSuffix;
			public string LoggingTruckNo = "";
			public bool TruckInfoLogging;
			public bool DeleteLoggingFile;

			public DataStructure ()
			{
			}

			/// <summary>
			/// Deserialization constructor that reads the entries one by one by name. It also has
			/// side effects: DealerSearch.DealerOrder and the Truck fuel statics are set from the
			/// values it reads.
			/// </summary>
			public DataStructure (SerializationInfo Info, StreamingContext Context)
			{
				try
				{
					AppBrightness = (bool)Info.GetValue("AppBrightness", typeof(bool));
					DoNotShowEULA = (bool)Info.GetValue("DoNotShowEULA", typeof(bool));
					DoNotShowDemo = (bool)Info.GetValue("DoNotShowDemo", typeof(bool));
					DoNotShowLogo = (bool)Info.GetValue("DoNotShowLogo", typeof(bool));
					ShowFaultsOnStartup = (bool)Info.GetValue("ShowFaultsOnStartup", typeof(bool));
					ShowInfoFaults = (bool)Info.GetValue("ShowInfoFaults", typeof(bool));
					ClearDataOnExit = (bool)Info.GetValue("ClearDataOnExit", typeof(bool));
					IgnoreFaultNotices = (bool)Info.GetValue("IgnoreFaultNotices", typeof(bool));
					ForcePortrait = (bool)Info.GetValue("ForcePortrait", typeof(bool));
					TripName = (string)Info.GetValue("TripName", typeof(string));
					TripNotes = (string)Info.GetValue("TripNotes", typeof(string));
					TripTruckNo = (string)Info.GetValue("TripTruckNo", typeof(string));
					TripStarted = (bool)Info.GetValue("TripStarted", typeof(bool));
					TripStartDate = (long)Info.GetValue("TripStartDate", typeof(long));
					TripDuration = (long)Info.GetValue("TripDuration", typeof(long));
					TripDistance = (float)Info.GetValue("TripDistance", typeof(float));
					TripDefUsed = (float)Info.GetValue("TripDefUsed", typeof(float));
					TripFuelUsed = (float)Info.GetValue("TripFuelUsed", typeof(float));
					TripIdleFuelUsed = (float)Info.GetValue("TripIdleFuelUsed", typeof(float));
					LoggingFileName = (string)Info.GetValue("LoggingFileName", typeof(string));
					LoggingInterval = (short)Info.GetValue("LoggingInterval", typeof(short));
					AutoStartLogging = (bool)Info.GetValue("AutoStartLogging", typeof(bool));
					LoggingPIDs = (ulong)Info.GetValue("LoggingPIDs", typeof(ulong));
					DealerOrder = (int[])Info.GetValue("DealerOrder", typeof(int[]));
					FuelTankType = (FuelTankTypes)Info.GetValue("FuelTankType", typeof(FuelTankTypes));
					PrimaryFuelCapacity = (short)Info.GetValue("PrimaryFuelCapacity", typeof(short));
					// The secondary capacity depends on the tank type. Single gives 0, and Dual
					// copies the primary, so a primary of 120 gives 120. Only Different reads the
					// stored entry, and any other value leaves the initializer 0.
					switch (FuelTankType)
					{
						case FuelTankTypes.Single:
							SecondaryFuelCapacity = 0;
							break;
						case FuelTankTypes.Dual:
							SecondaryFuelCapacity = PrimaryFuelCapacity;
							break;
						case FuelTankTypes.Different:
							SecondaryFuelCapacity = (short)Info.GetValue("SecondaryFuelCapacity", typeof(short));
							break;
					}
					// The shared static dealer order is set partway through reading. A later
					// failed read does not undo this.
					DealerSearch.DealerOrder = DealerOrder;
					TankFuelLevelFull = (short)Info.GetValue("TankFuelLevelFull", typeof(short));
					TankFuelLevelNotFull = (short)Info.GetValue("TankFuelLevelNotFull", typeof(short));
					TankFuelFull = (float)Info.GetValue("TankFuelFull", typeof(float));
					TankFuelFilled = (bool)Info.GetValue("TankFuelFilled", typeof(bool));
					CurrentFWVersion = (byte[])Info.GetValue("CurrentFWVersion", typeof(byte[]));
					CurrentSWVersion = (byte[])Info.GetValue("CurrentSWVersion", typeof(byte[]));
					AutoEmailFaults = (bool)Info.GetValue("AutoEmailFaults", typeof(bool));
					AutoEmailFaultCount = (int)Info.GetValue("AutoEmailFaultCount", typeof(int));
					AutoEmailLogging = (bool)Info.GetValue("AutoEmailLogging", typeof(bool));
					EmailLoggingInterval = (short)Info.GetValue("EmailLoggingInterval", typeof(short));
					EmailLogFileSuffix = (short)Info.GetValue("EmailLogFileSuffix", typeof(short));
					LoggingTruckNo = (string)Info.GetValue("LoggingTruckNo", typeof(string));
					TruckInfoLogging = (bool)Info.GetValue("TruckInfoLogging", typeof(bool));
					DeleteLoggingFile = (bool)Info.GetValue("DeleteLoggingFile", typeof(bool));
				}
				catch { }

				// Runs even after a failed read, so the Truck statics always mirror whatever this
				// object ended up holding.
				Truck.PrimaryFuelCapacityGallons = Convert.ToInt32(PrimaryFuelCapacity);
				Truck.SecondaryFuelCapacityGallons = Convert.ToInt32(SecondaryFuelCapacity);
				Truck.TankFuelLevelFull = TankFuelLevelFull;
				Truck.TankFuelLevelNotFull = TankFuelLevelNotFull;
				Truck.TankFuelFull = TankFuelFull;
				Truck.TankFuelFilled = TankFuelFilled;
			}

			/// <summary>
			/// Writes one named entry for each field the constructor reads. NotUsed, Spare1 and
			/// Spare2 get no entry.
			/// </summary>
			public void GetObjectData (SerializationInfo Info, StreamingContext Context)
			{
				Info.AddValue("AppBrightness", AppBrightness);
				Info.AddValue("DoNotShowEULA", DoNotShowEULA);
				Info.AddValue("DoNotShowDemo", DoNotShowDemo);
				Info.AddValue("DoNotShowLogo", DoNotShowLogo);
				Info.AddValue("ShowFaultsOnStartup", ShowFaultsOnStartup);
				Info.AddValue("ShowInfoFaults", ShowInfoFaults);
				Info.AddValue("IgnoreFaultNotices", IgnoreFaultNotices);
				Info.AddValue("ForcePortrait", ForcePortrait);
				Info.AddValue("ClearDataOnExit", ClearDataOnExit);
				Info.AddValue("TripName", TripName);
				Info.AddValue("TripNotes", TripNotes);
				Info.AddValue("TripTruckNo", TripTruckNo);
				Info.AddValue("TripStarted", TripStarted);
				Info.AddValue("TripStartDate", TripStartDate);
				Info.AddValue("TripDuration", TripDuration);
				Info.AddValue("TripDistance", TripDistance);
				Info.AddValue("TripDefUsed", TripDefUsed);
				Info.AddValue("TripFuelUsed", TripFuelUsed);
				Info.AddValue("TripIdleFuelUsed", TripIdleFuelUsed);
				Info.AddValue("LoggingFileName", LoggingFileName);
				Info.AddValue("LoggingInterval", LoggingInterval);
				Info.AddValue("AutoStartLogging", AutoStartLogging);
				Info.AddValue("LoggingPIDs", LoggingPIDs);
				Info.AddValue("DealerOrder", DealerOrder);
				Info.AddValue("FuelTankType", FuelTankType);
				Info.AddValue("PrimaryFuelCapacity", PrimaryFuelCapacity);
				// Always written, although on reading it is used only for the Different tank type.
				Info.AddValue("SecondaryFuelCapacity", SecondaryFuelCapacity);
				Info.AddValue("TankFuelLevelFull", TankFuelLevelFull);
				Info.AddValue("TankFuelLevelNotFull", TankFuelLevelNotFull);
				Info.AddValue("TankFuelFull", TankFuelFull);
				Info.AddValue("TankFuelFilled", TankFuelFilled);
				Info.AddValue("CurrentFWVersion", CurrentFWVersion);
				Info.AddValue("CurrentSWVersion", CurrentSWVersion);
				Info.AddValue("AutoEmailFaults", AutoEmailFaults);
				Info.AddValue("AutoEmailFaultCount", AutoEmailFaultCount);
				Info.AddValue("AutoEmailLogging", AutoEmailLogging);
				Info.AddValue("DeleteLoggingFile", DeleteLoggingFile);
				Info.AddValue("EmailLoggingInterval", EmailLoggingInterval);
				Info.AddValue("EmailLogFileSuffix", EmailLogFileSuffix);
				Info.AddValue("LoggingTruckNo", LoggingTruckNo);
				Info.AddValue("TruckInfoLogging", TruckInfoLogging);
			}
		}

		/// <summary>
		/// The member order fixes the numbers that ConvertSettings relies on when it casts to
		/// App.FuelTankTypes.
		/// </summary>
		public enum FuelTankTypes
		{
			Single,
			Dual,
			Different
		}
	}

	/// <summary>
	/// The current settings store. Construction sets the file path and serializer and then loads.
	/// All instances share the static busy flags below.
	/// </summary>
	public class AppSettingsXml : SettingsBase
	{
		/// <summary>
		/// These are static, so each instance waits on any other instance's Get or Save. The
		/// waiting loops poll every 10 ms.
		/// </summary>
		static bool BusyGet;
		static bool BusySave;

		/// <summary>
		/// Serves both as the starting radius and as the replacement when a loaded radius is 0. A
		/// file written without that field reads as 0.
		/// </summary>
		public const int DealerSearchRadiusDefault = 100;

		/// <summary>
		/// Starts out populated, so Load has an instance to pass to BaseSettings and Save has
		/// something to write when no file could be read.
		/// </summary>
		public DataStructure Data = new DataStructure();
		string SettingsPath;

		/// <summary>
		/// Performs the same reset as the binary class, plus the GPS, date-logging, radius and IFTA
		/// fields. The Truck fuel statics are zeroed alongside.
		/// </summary>
		public override void InitializeSettings (object SettingsData)
		{
			var Data = (DataStructure)SettingsData;
			Data.AppBrightness = false;
			Data.DoNotShowEULA = false;
			Data.DoNotShowDemo = false;
			Data.DoNotShowLogo = false;
			Data.ForcePortrait = false;
			Data.IgnoreGPS = false;
			Data.ShowInfoFaults = true;
			Data.ClearDataOnExit = true;
			Data.IgnoreFaultNotices = false;
			Data.ShowFaultsOnStartup = false;
			Data.AutoEmailFaults = false;
			Data.AutoEmailFaultCount = 0;
			Data.TripName = "";
			Data.TripNotes = "";
			Data.TripTruckNo = "";
			Data.TripStarted = false;
			Data.TripStartDate = 0;
			Data.TripDuration = 0;
			Data.TripDistance = 0;
			Data.TripDefUsed = 0;
			Data.TripFuelUsed = 0;
			Data.TripIdleFuelUsed = 0;
			Data.LoggingFileName = "";
			Data.LoggingTruckNo = "";
			Data.LoggingInterval = 0;
			Data.LoggingPIDs = 0;
			Data.AutoStartLogging = false;
			Data.TruckInfoLogging = false;
			Data.UTCDateLogging = false;
			Data.LocalDateLogging = false;
			Data.HomeDateLogging = false;
			Data.AutoEmailLogging = false;
			Data.DeleteLoggingFile = false;
			Data.EmailStopLoggingFile = false;
			Data.EmailLoggingInterval = 0;
			Data.EmailLogFileSuffix = 0;
			Data.DealerOrder = new int[DealerSearch.MaxDealers];
			Data.DealerSearchRadius = DealerSearchRadiusDefault;
			Data.FuelTankType = App.FuelTankTypes.Single;
			Data.PrimaryFuelCapacity = 0;
			Data.SecondaryFuelCapacity = 0;
			Data.TankFuelLevelFull = 0;
			Data.TankFuelLevelNotFull = 0;
			Data.TankFuelFull = 0;
			Data.TankFuelFilled = false;
			Data.CurrentFWVersion = new byte[2];
			Data.CurrentSWVersion = new byte[2];
			Data.IFTAState = "";
			Data.IFTADateUTC = 0;
			Data.IFTAOdometer = 0;
			Data.IFTAFuelLevel = 0;
			Data.IFTAFuelUsed = 0;
			Data.IFTAIdleFuelUsed = 0;
			Data.IFTATotalHours = 0;
			Data.IFTAIdleHours = 0;
			Data.IFTALatitude = 0;
			Data.IFTALongitude = 0;
			Data.IFTAStartLogging = false;
			Data.IFTATruckInfo = false;

			Truck.PrimaryFuelCapacityGallons = 0;
			Truck.SecondaryFuelCapacityGallons = 0;
			Truck.TankFuelLevelFull = 0;
			Truck.TankFuelLevelNotFull = 0;
			Truck.TankFuelFull = 0;
			Truck.TankFuelFilled = false;
		}

		public AppSettingsXml (string FilePath)
		{
			// The parameter arrives as a folder and is turned into the full file path, which Load
			// and the backup copy use later.
			FilePath = Path.Combine(FilePath, "AppSettings.xml");
			SettingsPath = FilePath;
			// The serializer is created before Load runs, since Load is the first read.
			DataSerializer = new XmlSerializer(typeof(DataStructure));
			Load();
		}

		/// <summary>
		/// Reads the file again, as the constructor does. DoNotSave is not used: a load that
		/// repairs values saves them, as main's load does.
		/// </summary>
		public Task Initialize (bool DoNotSave = false)
		{
			Load();
			return Task.CompletedTask;
		}

		void Load ()
		{
			string FilePath = SettingsPath;
			try
			{
				// A load failure, including an exception from InitializeData, ends in Save
				// writing the current Data only when there is no file; an existing file is kept.
				Data = (DataStructure)BaseSettings(Data, FilePath);
				// Runs only after a successful read. It can call Save several times while
				// repairing values.
				InitializeData();
			}
			catch (Exception)
			{
				// If for some reason the XML file can't be read/loaded, re-initialize it
				if (!File.Exists(FilePath))
				{
					Save();
				}
			}
		}

		/// <summary>
		/// Repairs the loaded values and copies them into shared statics. Each repair saves right
		/// away, so a single load can write the file up to three times: dealer order, radius and
		/// tank capacity.
		/// </summary>
		void InitializeData ()
		{
			// MaxDealers is recomputed as one less than the number of DealerNames. A stored order
			// written for a different dealer list is resized below.
			DealerSearch.MaxDealers = DealerSearch.DealerNames.Length - 1;
			if (DealerSearch.MaxDealers == Data.DealerOrder.Length)
				DealerSearch.DealerOrder = Data.DealerOrder;
			else
			{
				int i;
				// Copies the shorter of the two lengths. With MaxDealers 5 and a stored order of
				// 3, three entries are copied and the last two stay 0. A stored order of 7 keeps
				// only its first 5.
				if (DealerSearch.MaxDealers > Data.DealerOrder.Length)
					i = Data.DealerOrder.Length;
				else
					i = DealerSearch.MaxDealers;
				DealerSearch.DealerOrder = new int[DealerSearch.MaxDealers];
				Array.Copy(Data.DealerOrder, DealerSearch.DealerOrder, i);
				// From here on, Data and DealerSearch hold the same array, so changes through
				// either are seen by both.
				Data.DealerOrder = DealerSearch.DealerOrder;
				Save();
			}

			// 0 means the value was never set, for example in a file that predates the field. It
			// becomes 100 and is saved.
			if (Data.DealerSearchRadius == 0)
			{
				Data.DealerSearchRadius = DealerSearchRadiusDefault;
				Save();
			}

			// Dual forces the secondary to equal the primary, and Single resets a positive
			// secondary to 0. Different is left as stored. For example, Dual with a primary of 100
			// and a secondary of 80 becomes 100 and 100, and is saved.
			switch (Data.FuelTankType)
			{
				case App.FuelTankTypes.Single:
					if (Data.SecondaryFuelCapacity > 0)
					{
						Data.SecondaryFuelCapacity = 0;
						Save();
					}
					break;
				case App.FuelTankTypes.Dual:
					if (Data.SecondaryFuelCapacity != Data.PrimaryFuelCapacity)
					{
						Data.SecondaryFuelCapacity = Data.PrimaryFuelCapacity;
						Save();
					}
					break;
			}

			// The short-to-int conversions cannot overflow. These statics mirror the values after
			// repair, not the raw file values.
			Truck.PrimaryFuelCapacityGallons = Convert.ToInt32(Data.PrimaryFuelCapacity);
			Truck.SecondaryFuelCapacityGallons = Convert.ToInt32(Data.SecondaryFuelCapacity);
			Truck.TankFuelLevelFull = Data.TankFuelLevelFull;
			Truck.TankFuelLevelNotFull = Data.TankFuelLevelNotFull;
			Truck.TankFuelFull = Data.TankFuelFull;
			Truck.TankFuelFilled = Data.TankFuelFilled;
		}

		/// <summary>
		/// Waits for any save to finish, rereads through GetSettings, then repairs the values and
		/// refreshes the statics with InitializeData. BusyGet covers only the read.
		/// </summary>
		public void Get ()
		{
			// Wait until a save is complete
			while (BusySave)
				Thread.Sleep(10);

			BusyGet = true;
			Data = (DataStructure)GetSettings();
			BusyGet = false;

			InitializeData();
		}

		/// <summary>
		/// Waits for any Get to finish. BusySave is raised only around the write, so a Get started
		/// during the write waits for it.
		/// </summary>
		public void Save ()
		{
			// Wait until a get is complete
			while (BusyGet)
				Thread.Sleep(10);

			BusySave = true;
			SaveSettings(Data);
			BusySave = false;
		}

		/// <summary>
		/// Saves like Save(), and reports whether the file was written; a successful save clears
		/// IsUpdated. WriteBackup also copies the file to AppSettings.xml.bak.
		/// </summary>
		public async Task<bool> Save (bool WriteBackup)
		{
			// Uses Task.Delay so the waiting does not block the calling thread, unlike the
			// synchronous Save.
			while (BusyGet)
				await Task.Delay(10);

			BusySave = true;
			bool Saved = SaveSettings(Data);
			BusySave = false;
			if (Saved)
				IsUpdated = false;
			// The copy runs whether or not SaveSettings succeeded, so the .bak matches whatever
			// file is on disk. An existing .bak is overwritten.
			if (WriteBackup && File.Exists(SettingsPath))
				File.Copy(SettingsPath, SettingsPath + ".bak", true);
			return Saved;
		}

		/// <summary>
		/// Set by the other version's code when it changes a value that still has to be saved.
		/// </summary>
		public bool IsUpdated;

		/// <summary>
		/// Five miles, or its 8 km when the settings are metric.
		/// </summary>
		public int FuelEconDistanceDefault
		{
			get { return Data.Metric ? (int)Math.Round(SettingsXml.FuelEconDistanceDefaultMiles * 1.609344f) : SettingsXml.FuelEconDistanceDefaultMiles; }
		}

		/// <summary>
		/// Saved with XmlSerializer, so public fields map by name: renaming one loses its stored
		/// value, and new fields take their initializer value when reading older files. The other
		/// version reads its settings (SettingsXml.mx) through it: main's fields of the same name
		/// keep their types, and the mx ones of another type are [XmlIgnore].
		/// </summary>
		public class DataStructure : SettingsXml.mx
		{
			public bool AppBrightness;
			public bool DoNotShowEULA;
			public bool DoNotShowDemo;
			public bool DoNotShowLogo;
			public bool ShowFaultsOnStartup;
			public bool ShowInfoFaults = true;
			public bool ClearDataOnExit = true;
			public bool IgnoreFaultNotices;
			public bool IgnoreGPS;
			public bool ForcePortrait;
			public string TripName = "";
			public string TripNotes = "";
			public string TripTruckNo = "";
			public bool TripStarted;
			public long TripStartDate;
			public long TripDuration;
			public float TripDistance;
			public float TripDefUsed;
			public float TripFuelUsed;
			public float TripIdleFuelUsed;
			public string LoggingFileName = "";
			/// <summary>
			/// This is a float here but a short in the binary structure. ConvertSettings widens it.
			/// </summary>
			public float LoggingInterval;
			public bool AutoStartLogging;
			public ulong LoggingPIDs;
			/// <summary>
			/// Sized from MaxDealers when the structure is constructed. InitializeData resizes it
			/// to the current dealer count after loading.
			/// </summary>
			public int[] DealerOrder = new int[DealerSearch.MaxDealers];
			/// <summary>
			/// Has no initializer, so it reads as 0 when absent. InitializeData replaces 0 with
			/// DealerSearchRadiusDefault.
			/// </summary>
			public int DealerSearchRadius;
			/// <summary>
			/// Uses App.FuelTankTypes, not the nested enum of the binary class. The two are bridged
			/// by a numeric cast.
			/// </summary>
			public App.FuelTankTypes FuelTankType;
			public short PrimaryFuelCapacity;
			public short SecondaryFuelCapacity;
			public short TankFuelLevelFull;
			public short TankFuelLevelNotFull;
			public float TankFuelFull;
			public bool TankFuelFilled;
			public byte[] CurrentFWVersion = new byte[2];
			public byte[] CurrentSWVersion = new byte[2];
			public bool AutoEmailFaults;
			public int AutoEmailFaultCount;
			public bool AutoEmailLogging;
			public short EmailLoggingInterval;
			public short EmailLogFileSuffix;
			public string LoggingTruckNo = "";
			public bool TruckInfoLogging;
			public bool UTCDateLogging;
			public bool LocalDateLogging;
			public bool HomeDateLogging;
			public bool DeleteLoggingFile;
			public bool EmailStopLoggingFile;
			public string IFTAState = "";
			public long IFTADateUTC;
			public float IFTAOdometer;
			public float IFTAFuelLevel;
			public float IFTAFuelUsed;
			public float IFTAIdleFuelUsed;
			public float IFTATotalHours;
			public float IFTAIdleHours;
			public double IFTALatitude;
			public double IFTALongitude;
			public bool IFTAStartLogging;
			public bool IFTATruckInfo;
		}
	}

	public enum ButtonColors
	{
		Red,
		Green,
		Blue
	}

	public enum CommStates
	{
		Initializing,
		Initialized,
		Cleaning,
		Connecting,
		Discovering,
		Connected,
		Disconnecting,
		Disconnected,
		NotConnected,
		BluetoothOff,
	}

	public enum CommTypes
	{
		USB,
		WiFi,
		Ethernet,
		BlueTooth
	}

	public enum CruiseControlState
	{
		Off,
		Hold,
		Accelerate,
		Decelerate,
		Resume,
		Set,
		AccelOverride,
		NA
	}

	public enum FanStates
	{
		Off,
		Engine,
		AirTemp,
		OilTemp,
		CoolTemp,
		TransTemp,
		HydraTemp,
		Normal,
		ND,
		Manual,
		Retarder,
		AC,
		Timer,
		Jake,
		Other,
		NA
	}

	public enum LampTypes
	{
		Malfunction,
		RedStop,
		AmberWarn,
		Protect,
		Info,
		NA
	}

	public enum Languages
	{
		English,
		French,
		Spanish
	}

	public enum MessageIds
	{
		None,
		Reboot,
		Notification
	}

	public enum RebootReasons
	{
		User,
		LowMemory,
		Heartbeat,
		CommError,
		Exception,
		InputChecksum,
		ReplyBufferFull,
		CANSendTimeout,
		CANFilterOverflow,
		J1708CommBufferFull,
		J1708MessageBufferFull
	}

	public enum ServiceEventIds
	{
		Stop,
		Start,
		Restart
	}

	public enum SleepModes
	{
		NoSleep,
		WakeOnApp
	}

	public enum SwitchState
	{
		Off,
		On,
		Error,
		NA
	}

	/// <summary>
	/// Several names share a number: TextButton, PageButton and TextPicker are all 12. Converting
	/// 12 back to a name therefore does not tell which one was meant.
	/// </summary>
	public enum TextSizes
	{
		// Defaults
		TitleBar = 15,
		AppTitle = 20,
		TextHint = 10,
		TextData = 24,
		TextBody = 16,
		TextToast = 14,
		TextAlert = 14,
		TextButton = 12,

		// User option versions
		PageButton = 12,
		TextSettings = 14,
		TextPicker = 12,
		TextAlertButton = 18,

		// The other version's name for a picker's items
		TextPickerItem = TextPicker
	}

	public enum TorqueModes
	{
		LowIdleGovernor,
		AccelPedal,
		CruiseControl,
		PTOGovernor,
		RoadSpeedGovernor,
		ASRControl,
		TransControl,
		ABSControl,
		TorqueLimiting,
		HighSpeedGovernor,
		BrakingSystem,
		RemoteAccelerator,
		ServiceProcedure,
		NotDefined,
		Other,
		NA
	}
	#pragma warning restore 1591
}
