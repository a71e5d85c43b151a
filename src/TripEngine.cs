using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace FennoVan
{
	/// <summary>
	/// The trip log's trip: started, side trips, ended, cancelled, saved as one XML file per trip
	/// (trip name plus FileExt under AppPath/TripLog), listed, loaded and e-mailed. Readings are the
	/// vehicle's, -999 meaning not available. Main's Trip page keeps its own trips (TripData).
	/// </summary>
	public static class TripEngine
	{
		/// <summary>
		/// Root element TripData, the name the settings conversion 9.3.0 gives older trip files.
		/// </summary>
		[XmlRoot("TripData")]
		public class DataClass
		{
			public string Name = "";
			public string TruckNo = "";
			public string VIN = "NA";
			public string Notes = "";
			public bool IsSideTrip;
			public bool IsDemoTrip;
			public float NonEngineFuelUsed;
			/// <summary>
			/// Home-time ticks; an EndDate of 0 marks a trip still running.
			/// </summary>
			public long StartDate;
			public long EndDate;

			public float StartOdometer = -999, EndOdometer = -999, LastOdometer = -999;
			public float StartTotalHours = -999, EndTotalHours = -999, LastTotalHours = -999;
			public float StartIdleHours = -999, EndIdleHours = -999, LastIdleHours = -999;
			public float StartFuelUsed = -999, EndFuelUsed = -999, LastFuelUsed = -999;
			public float StartIdleFuelUsed = -999, EndIdleFuelUsed = -999, LastIdleFuelUsed = -999;
			public float StartDefUsed = -999, EndDefUsed = -999, LastDefUsed = -999;
			public float LastAvgFuelEcon = -999, LastDefEconomy = -999, EndFuelEconomy = -999;
			/// <summary>
			/// Distance counted from the speed while the odometer is ignored.
			/// </summary>
			public float CalcDistance;

			public string StartCity = "", StartState = "", StartCountry = "";
			public double StartLatitude, StartLongitude;
			public string EndCity = "", EndState = "", EndCountry = "";
			public double EndLatitude, EndLongitude;
			public bool IsUserStartLocation, IsUserEndLocation;
		}

		public const string FolderName = "TripLog";
		public const string FileExt = ".xml";

		/// <summary>
		/// As main's TripData: trips up to 10 (imperial) or 20 (metric) are too short to keep.
		/// </summary>
		private const short MinTripDistance = 10;
		private const short MinTripDistanceMetric = 20;
		private const int RequestInterval = 1000;
		private const int LocationWait = 500;
		/// <summary>
		/// The speed is read once a second, and the counted distance saved once a minute.
		/// </summary>
		private const int SpeedInterval = 1000;
		private const int SpeedSaveCount = 60;

		private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(DataClass));
		private static System.Threading.Timer SpeedTimer;
		private static DateTime SpeedTime;
		private static int SpeedCount;

		public static DataClass Data = new DataClass();
		/// <summary>
		/// Name for the next trip to start; InitializeTrip keeps it, so a side trip's name survives.
		/// </summary>
		public static string TripName = "";
		/// <summary>
		/// Saved trip names, newest start first unless GetTripNames asks for the oldest first.
		/// </summary>
		public static string[] TripNames = new string[0];
		/// <summary>
		/// True for a trip not started or loaded yet, which has no file.
		/// </summary>
		public static bool IsNew = true;
		public static bool IsDataUpdated;
		/// <summary>
		/// Set when the dash started a new trip, so the trip log shows the newest trip.
		/// </summary>
		public static bool IsShowingCurrentTrip;
		public static bool IsResettingTrip;
		public static bool Demo_IsStarted;

		public static bool IsStarted
		{
			get { return Data.StartDate != 0 && Data.EndDate == 0; }
		}

		public static int NofTrips
		{
			get { return TripNames.Length; }
		}

		public static float CalcDistance
		{
			get { return Data.CalcDistance; }
		}

		public static bool IgnoreGPSLocation
		{
			get { return App.Settings.Data.IgnoreLocation || App.Settings.Data.TripIgnoreLocation; }
		}

		/// <summary>
		/// A place the user typed is not replaced from the GPS.
		/// </summary>
		public static bool IgnoreGPSStartLocation
		{
			get { return IgnoreGPSLocation || Data.IsUserStartLocation; }
		}

		public static bool IgnoreGPSEndLocation
		{
			get { return IgnoreGPSLocation || Data.IsUserEndLocation; }
		}

		public static string TripFolderPath
		{
			get
			{
				string FolderPath = Path.Combine(AppData.AppPath, FolderName);
				Directory.CreateDirectory(FolderPath);
				return FolderPath;
			}
		}

		public static async Task Initialize()
		{
			InitializeTrip();
			GetTripNames(false);
			await GetCurrentTrip();
		}

		public static void InitializeTrip()
		{
			StopSpeedTimer();
			Data = new DataClass();
			IsNew = true;
			IsDataUpdated = false;
		}

		public static void InitializeDemoTrip()
		{
			SetVehicleData(true);
		}

		/// <summary>
		/// The truck number of the settings, or else the engine's unit number.
		/// </summary>
		private static void SetVehicleData(bool IsDemoTrip)
		{
			Data.IsDemoTrip = IsDemoTrip;
			Data.VIN = App.Vehicle.VIN;
			Data.TruckNo = App.Settings.Data.TruckNo;
			if (Data.TruckNo == "" && App.Vehicle.Engine.UnitNo != "NA")
				Data.TruckNo = App.Vehicle.Engine.UnitNo;
		}

		/// <summary>
		/// A started demo trip takes its missing start and its last readings from the demo truck.
		/// </summary>
		public static void InitializeDemoData()
		{
			if (!Demo_IsStarted)
				return;

			SetStartData();
			SetLastData();
		}

		/// <summary>
		/// A new name is taken as it is; an empty one gives the home time, for example
		/// 20240105-1432.
		/// </summary>
		public static void GetTripName(string NewTripName = "")
		{
			TripName = NewTripName != "" ? NewTripName : Helper.GetHomeTime().ToString("yyyyMMdd-HHmm");
		}

		public static bool TripExists(string Name)
		{
			return Helper.FileExists(TripFolderPath, Name + FileExt);
		}

		public static async Task StartTrip()
		{
			Data.Name = TripName;
			Data.StartDate = Helper.GetHomeTime().Ticks;
			Data.EndDate = 0;
			Data.CalcDistance = 0;
			if (Data.VIN == "NA" || Data.VIN == "")
				Data.VIN = App.Vehicle.VIN;

			Data.StartOdometer = App.Vehicle.OdometerDistance;
			Data.StartFuelUsed = App.Vehicle.TotalFuelUsed;
			Data.StartIdleFuelUsed = App.Vehicle.IdleFuelUsed;
			Data.StartTotalHours = App.Vehicle.TotalHours;
			Data.StartIdleHours = App.Vehicle.IdleHours;
			Data.StartDefUsed = App.IgnoreDEF ? -999 : App.Vehicle.DefUsed;
			SetLastData();

			IsNew = false;
			await SaveTrip();
			await CheckForSpeed();
		}

		/// <summary>
		/// Fills the start readings a running trip could not take when it started (key off, no
		/// data yet).
		/// </summary>
		public static void SetStartData()
		{
			if (!IsStarted)
				return;

			Data.StartOdometer = GetStartValue(Data.StartOdometer, App.Vehicle.OdometerDistance);
			Data.StartFuelUsed = GetStartValue(Data.StartFuelUsed, App.Vehicle.TotalFuelUsed);
			Data.StartIdleFuelUsed = GetStartValue(Data.StartIdleFuelUsed, App.Vehicle.IdleFuelUsed);
			Data.StartTotalHours = GetStartValue(Data.StartTotalHours, App.Vehicle.TotalHours);
			Data.StartIdleHours = GetStartValue(Data.StartIdleHours, App.Vehicle.IdleHours);
			if (!App.IgnoreDEF)
				Data.StartDefUsed = GetStartValue(Data.StartDefUsed, App.Vehicle.DefUsed);
		}

		private static float GetStartValue(float StartValue, float Value)
		{
			if (StartValue != -999 || Value == -999)
				return StartValue;

			IsDataUpdated = true;
			return Value;
		}

		/// <summary>
		/// Keeps the readings that are available, so a trip ended with the key off uses the last
		/// good ones.
		/// </summary>
		private static void SetLastData()
		{
			Data.LastOdometer = GetValue(App.Vehicle.OdometerDistance, Data.LastOdometer);
			Data.LastFuelUsed = GetValue(App.Vehicle.TotalFuelUsed, Data.LastFuelUsed);
			Data.LastIdleFuelUsed = GetValue(App.Vehicle.IdleFuelUsed, Data.LastIdleFuelUsed);
			Data.LastTotalHours = GetValue(App.Vehicle.TotalHours, Data.LastTotalHours);
			Data.LastIdleHours = GetValue(App.Vehicle.IdleHours, Data.LastIdleHours);
			Data.LastAvgFuelEcon = GetValue(App.Vehicle.AvgFuelEcon, Data.LastAvgFuelEcon);
			if (!App.IgnoreDEF)
			{
				Data.LastDefUsed = GetValue(App.Vehicle.DefUsed, Data.LastDefUsed);
				Data.LastDefEconomy = GetValue(App.Vehicle.DefEconomy, Data.LastDefEconomy);
			}
		}

		private static float GetValue(float Value, float LastValue)
		{
			return Value != -999 ? Value : LastValue;
		}

		/// <summary>
		/// Ends and saves the running trip, and e-mails it when the trip log's auto e-mail is on. A
		/// trip that is too short is refused, as main's TripData.EndTrip refuses it.
		/// </summary>
		public static async Task<bool> EndTrip()
		{
			if (!IsStarted)
				return false;

			if (!IsValidTrip(Distance()))
			{
				AppBase.Alert.ShowErrorMessage(Language.Base.Trip_TooShort);
				return false;
			}

			SetLastData();
			Data.EndOdometer = Data.LastOdometer;
			Data.EndFuelUsed = Data.LastFuelUsed;
			Data.EndIdleFuelUsed = Data.LastIdleFuelUsed;
			Data.EndTotalHours = Data.LastTotalHours;
			Data.EndIdleHours = Data.LastIdleHours;
			Data.EndDefUsed = App.IgnoreDEF ? -999 : Data.LastDefUsed;
			Data.EndFuelEconomy = Data.LastAvgFuelEcon;
			Data.EndDate = Helper.GetHomeTime().Ticks;

			await CheckForSpeed();
			await SaveTrip();

			if (App.Settings.Data.TripAutoEmail && !Data.IsDemoTrip)
				await EmailTrip(Data.Name);

			return true;
		}

		/// <summary>
		/// The dash's trip reset: the running trip is ended (or dropped when too short to keep)
		/// and the next one starts at once. Nothing happens when the new name is already taken.
		/// </summary>
		public static async Task<bool> ResetTrip()
		{
			GetTripName();
			if (TripExists(TripName))
				return false;

			IsResettingTrip = true;
			try
			{
				if (IsStarted && IsValidTrip(Distance()))
					await EndTrip();
				else if (IsStarted)
					DeleteTrip(Data.Name);

				InitializeTrip();
				SetVehicleData(App.IsDemoMode);
				Data.NonEngineFuelUsed = App.Settings.Data.NonEngineFuelUsed;
				if (!IgnoreGPSStartLocation)
					await GetAddress(true);

				await StartTrip();
				GetTripNames(false);
				IsShowingCurrentTrip = true;
			}
			finally
			{
				IsResettingTrip = false;
			}

			return true;
		}

		/// <summary>
		/// Demo trips are kept in memory only.
		/// </summary>
		public static async Task SaveTrip()
		{
			IsDataUpdated = false;
			if (Data.IsDemoTrip || Data.Name == "")
				return;

			// The trip is written out as it is now, even if Data changes during the write.
			StringWriter Writer = new StringWriter();
			Serializer.Serialize(Writer, Data);
			string FileName = Data.Name + FileExt;
			await Task.Run(() => Helper.WriteFile(TripFolderPath, FileName, Writer.ToString()));
		}

		public static void DeleteTrip(string Name)
		{
			if (Name == Data.Name)
				StopSpeedTimer();

			Helper.DeleteFile(TripFolderPath, Name + FileExt);
		}

		public static void GetTripNames(bool IsOldestFirst)
		{
			List<DataClass> Trips = GetTrips();
			if (IsOldestFirst)
				Trips.Reverse();

			TripNames = Trips.Select(Trip => Trip.Name).ToArray();
		}

		public static async Task GetTrip(string Name)
		{
			DataClass Trip = await Task.Run(() => ReadTrip(Name));
			if (Trip == null)
				return;

			SetTrip(Trip);
			await CheckForSpeed();
		}

		/// <summary>
		/// Loads the running trip (the newest, so a side trip before its parent) and returns
		/// whether there is one.
		/// </summary>
		public static async Task<bool> GetCurrentTrip()
		{
			DataClass Trip = await Task.Run(() => GetTrips().FirstOrDefault(Item => Item.StartDate != 0 && Item.EndDate == 0));
			if (Trip == null)
				return false;

			SetTrip(Trip);
			await CheckForSpeed();
			return true;
		}

		private static void SetTrip(DataClass Trip)
		{
			StopSpeedTimer();
			Data = Trip;
			IsNew = false;
			IsDataUpdated = false;
		}

		private static List<DataClass> GetTrips()
		{
			List<DataClass> Trips = new List<DataClass>();
			foreach (string FileName in Helper.GetFileNames(TripFolderPath))
			{
				if (!FileName.EndsWith(FileExt))
					continue;

				DataClass Trip = ReadTrip(FileName.Substring(0, FileName.Length - FileExt.Length));
				if (Trip != null)
					Trips.Add(Trip);
			}

			return Trips.OrderByDescending(Trip => Trip.StartDate).ToList();
		}

		/// <summary>
		/// The file name is the trip's name; an unreadable file gives null.
		/// </summary>
		private static DataClass ReadTrip(string Name)
		{
			string Xml = Helper.ReadFile(TripFolderPath, Name + FileExt);
			if (Xml == "")
				return null;

			try
			{
				DataClass Trip = (DataClass)Serializer.Deserialize(new StringReader(Xml));
				Trip.Name = Name;
				return Trip;
			}
			catch (InvalidOperationException ex)
			{
				Helper.LogMessage("TripEngine ReadTrip - " + Name, ex);
				return null;
			}
		}

		/// <summary>
		/// Asks for the trip's readings as main's Trip page asks for them (TripPage.ConnectData),
		/// plus the speed while the distance is counted from it.
		/// </summary>
		public static Task GetData()
		{
			if (App.IsDemoMode)
				return Task.CompletedTask;

			CommData.PID[] Pids = { CommData.PID.Odometer, CommData.PID.Distance, CommData.PID.HiResDistance, CommData.PID.FuelLevel, CommData.PID.HiResFuelUsed };
			CommData.PID[] RequestPids = { App.Settings.Data.UsesGaseousFuel ? CommData.PID.GaseousFuelUsed : CommData.PID.FuelUsed,
				CommData.PID.IdleFuelUsed, CommData.PID.IdleHours, CommData.PID.TotalHours };

			App.CommData.SendPIDs(Pids);
			App.CommData.SendPIDs(RequestPids, RequestInterval);
			if (!App.IgnoreDEF)
				App.CommData.SendPID(CommData.PID.DEFTank, 30000);
			if (App.Settings.Data.TripIgnoreOdometer)
				App.CommData.SendPID(CommData.PID.Speed, SpeedInterval);

			return Task.CompletedTask;
		}

		/// <summary>
		/// With the key on and the truck's distance and fuel readings in; the key state is read
		/// again first when asked.
		/// </summary>
		public static async Task<bool> IsVehicleDataAvailable(bool IsCheckKeyOn)
		{
			if (App.IsDemoMode)
				return true;

			if (IsCheckKeyOn)
				await App.Vehicle.CheckKeyOnOff();

			return AppBase.IsConnected && App.Vehicle.IsKeyOn && App.Vehicle.TotalFuelUsed != -999 &&
				(App.Settings.Data.TripIgnoreOdometer || App.Vehicle.OdometerDistance != -999);
		}

		/// <summary>
		/// A running trip takes no readings while the truck is connected with the key off.
		/// </summary>
		public static Task CheckNoIgnition()
		{
			if (!App.IsDemoMode && AppBase.IsConnected && App.Vehicle.IsKeyOff)
				AppBase.Alert.ShowQuickInfoMessage(Language.Base.Alert_KeyIsOff);

			return Task.CompletedTask;
		}

		/// <summary>
		/// The last readings are saved before the key-off readings go NA.
		/// </summary>
		public static async Task InitializeKeyOff()
		{
			SetLastData();
			await SaveTrip();
		}

		/// <summary>
		/// While a running trip ignores the odometer, its distance is counted from the speed.
		/// </summary>
		public static Task CheckForSpeed()
		{
			if (!IsStarted || !App.Settings.Data.TripIgnoreOdometer)
				StopSpeedTimer();
			else if (SpeedTimer == null)
			{
				SpeedTime = DateTime.UtcNow;
				SpeedCount = 0;
				SpeedTimer = new System.Threading.Timer(SpeedTimerUpdate, null, SpeedInterval, SpeedInterval);
				if (!App.IsDemoMode)
					App.CommData.SendPID(CommData.PID.Speed, SpeedInterval);
			}

			return Task.CompletedTask;
		}

		/// <summary>
		/// Speed times the time since the last reading, for example 60 mph for 1 s adds 1/60 mile.
		/// </summary>
		private static async void SpeedTimerUpdate(object State)
		{
			DateTime Now = DateTime.UtcNow;
			float Speed = App.Vehicle.Speed;
			double Hours = (Now - SpeedTime).TotalHours;
			SpeedTime = Now;

			if (Speed > 0)
			{
				Data.CalcDistance += (float)(Speed * Hours);
				IsDataUpdated = true;
			}

			if (++SpeedCount % SpeedSaveCount == 0 && IsDataUpdated)
				await SaveTrip();
		}

		private static void StopSpeedTimer()
		{
			if (SpeedTimer == null)
				return;

			SpeedTimer.Dispose();
			SpeedTimer = null;
		}

		/// <summary>
		/// Fills the start or end place from the phone's position. The city is the part before
		/// the one that starts with the state, for example Fargo and ND in
		/// "3902 W Main Ave, Fargo, ND 58103, USA", and the country is the last part after it.
		/// </summary>
		public static async Task GetAddress(bool IsStartLocation)
		{
			if (!GPSData.Exists)
				return;

			double Latitude = GPSData.Latitude;
			double Longitude = GPSData.Longitude;
			string Address = await AppData.GPS.GetAddresses(Latitude, Longitude);
			string[] Parts = Address.Split(new[] { "\r\n" }, StringSplitOptions.None)[0].Split(',', '\n');
			string City = "", State = "", Country = "";

			for (int Index = 1; Index < Parts.Length; Index++)
			{
				string Part = Parts[Index].Trim();
				if (Part.Length >= 2 && Char.IsUpper(Part[0]) && Char.IsUpper(Part[1]) && (Part.Length == 2 || Part[2] == ' '))
				{
					City = Parts[Index - 1].Trim();
					State = Part.Substring(0, 2);
					if (Index < Parts.Length - 1)
						Country = Parts[Parts.Length - 1].Trim();
					break;
				}
			}

			if (IsStartLocation)
			{
				Data.StartCity = City;
				Data.StartState = State;
				Data.StartCountry = Country;
				Data.StartLatitude = Latitude;
				Data.StartLongitude = Longitude;
			}
			else
			{
				Data.EndCity = City;
				Data.EndState = State;
				Data.EndCountry = Country;
				Data.EndLatitude = Latitude;
				Data.EndLongitude = Longitude;
			}
		}

		/// <summary>
		/// Waits up to GPSBase.WaitInterval for a position, then takes its place; true when a city
		/// was found.
		/// </summary>
		public static async Task<bool> LocationExists(bool IsStartLocation)
		{
			AppData.GPS.StartListening();
			for (int Waited = 0; !GPSData.Exists && Waited < GPSBase.WaitInterval; Waited += LocationWait)
				await Task.Delay(LocationWait);

			await GetAddress(IsStartLocation);
			return (IsStartLocation ? Data.StartCity : Data.EndCity) != "";
		}

		public static bool IsValidTrip(float TripDistance)
		{
			return TripDistance > (App.Vehicle.IsMetric ? MinTripDistanceMetric : MinTripDistance);
		}

		/// <summary>
		/// Economy figures wait for the fuel economy distance of the settings.
		/// </summary>
		public static bool IsFuelEconomyReady(float TripDistance)
		{
			return TripDistance > 0 && TripDistance >= App.Settings.Data.FuelEconDistance;
		}

		/// <summary>
		/// A running trip counts to the current readings (the last ones while they are not
		/// available), an ended one to its end readings.
		/// </summary>
		public static float Distance()
		{
			return GetDistance(IsStarted);
		}

		public static float FuelUsed()
		{
			return GetUsed(IsStarted ? GetValue(App.Vehicle.TotalFuelUsed, Data.LastFuelUsed) : Data.EndFuelUsed, Data.StartFuelUsed);
		}

		public static float DefUsed()
		{
			if (App.IgnoreDEF)
				return -999;

			return GetUsed(IsStarted ? GetValue(App.Vehicle.DefUsed, Data.LastDefUsed) : Data.EndDefUsed, Data.StartDefUsed);
		}

		private static float IdleFuelUsed()
		{
			return GetUsed(IsStarted ? GetValue(App.Vehicle.IdleFuelUsed, Data.LastIdleFuelUsed) : Data.EndIdleFuelUsed, Data.StartIdleFuelUsed);
		}

		private static float GetDistance(bool IsCurrentTrip)
		{
			if (App.Settings.Data.TripIgnoreOdometer)
				return Data.CalcDistance;

			return GetUsed(IsCurrentTrip ? GetValue(App.Vehicle.OdometerDistance, Data.LastOdometer) : Data.EndOdometer, Data.StartOdometer);
		}

		private static float GetUsed(float EndValue, float StartValue)
		{
			if (EndValue == -999 || StartValue == -999)
				return -999;

			return EndValue - StartValue;
		}

		/// <summary>
		/// Distance over fuel (main's TripData.AvgFuelEconomy), for the running trip's current
		/// readings or the trip's end readings; -999 until the distance is enough.
		/// </summary>
		public static float FuelEconomy(bool IsCurrentTrip)
		{
			float TripDistance = GetDistance(IsCurrentTrip);
			float TripFuelUsed = GetUsed(IsCurrentTrip ? GetValue(App.Vehicle.TotalFuelUsed, Data.LastFuelUsed) : Data.EndFuelUsed, Data.StartFuelUsed);

			if (!IsFuelEconomyReady(TripDistance) || TripFuelUsed == -999)
				return -999;

			return TripData.AvgFuelEconomy(TripDistance, TripFuelUsed);
		}

		/// <summary>
		/// Distance over fuel less idle fuel (main's TripData.DriveFuelEconomy).
		/// </summary>
		public static float DriveEconomy()
		{
			float TripDistance = Distance();
			float TripFuelUsed = FuelUsed();
			float TripIdleFuelUsed = IdleFuelUsed();

			if (!IsFuelEconomyReady(TripDistance) || TripFuelUsed == -999 || TripIdleFuelUsed == -999)
				return -999;

			return TripData.DriveFuelEconomy(TripDistance, TripFuelUsed, TripIdleFuelUsed);
		}

		public static float DefEconomy()
		{
			float TripDistance = Distance();
			float TripDefUsed = DefUsed();

			if (!IsFuelEconomyReady(TripDistance) || TripDefUsed == -999)
				return -999;

			return TripData.AvgFuelEconomy(TripDistance, TripDefUsed);
		}

		/// <summary>
		/// Fuel remaining times the trip's economy, or the truck's average until the trip has one.
		/// </summary>
		public static float FuelDistRemaining()
		{
			float Economy = FuelEconomy(IsStarted);
			if (Economy <= 0)
				Economy = GetValue(App.Vehicle.AvgFuelEcon, Data.LastAvgFuelEcon);

			return App.Vehicle.GetDistDefRemaining(App.Vehicle.FuelCapacity, App.Vehicle.FuelRemaining, Economy);
		}

		public static float DefDistRemaining()
		{
			float Economy = DefEconomy();
			if (Economy <= 0)
				Economy = GetValue(App.Vehicle.DefEconomy, Data.LastDefEconomy);

			return App.Vehicle.GetDistDefRemaining(App.Vehicle.DefCapacity, App.Vehicle.DefRemaining, Economy);
		}

		/// <summary>
		/// A tank fill restarts the calculated fuel level; the trip keeps its non-engine fuel.
		/// </summary>
		public static Task FuelFillUp()
		{
			if (App.IsDemoMode)
				AppBase.Alert.ShowDemoFeatureWarning();
			else
			{
				App.Vehicle.FuelTankFilled();
				AppBase.Alert.ShowQuickSuccessMessage(Language.Base.Trip_FuelFillUp);
			}

			return Task.CompletedTask;
		}

		/// <summary>
		/// Sends the trip report to the user's address, as main's TripInfo sends its trip, and
		/// deletes the trip afterwards when the trip log's delete option is on.
		/// </summary>
		public static async Task EmailTrip(string Name)
		{
			string Message = Email.GetValidationMessage();
			if (Message != "")
			{
				AppBase.Alert.ShowAlert(Message);
				return;
			}

			if (Name != Data.Name)
				await GetTrip(Name);

			string Text =
				Language.Base.Trip_Name + ": " + Data.Name + "\r\n" +
				Language.Base.Trip_TruckNo + ": " + Data.TruckNo + "\r\n" +
				Language.Base.Info_VIN + ": " + Data.VIN + "\r\n" +
				Language.Base.Trip_Notes + ": " + Data.Notes + "\r\n" +
				"\r\n" +
				Language.Base.Trip_StartDate + ": " + Helper.FormatDate(Data.StartDate) + GetPlace(Data.StartCity, Data.StartState) + "\r\n" +
				Language.Base.Trip_EndDate + ": " + Helper.FormatDate(Data.EndDate) + GetPlace(Data.EndCity, Data.EndState) + "\r\n" +
				Language.Base.Trip_Duration + ": " + Helper.FormatDuration((IsStarted ? Helper.GetHomeTime().Ticks : Data.EndDate) - Data.StartDate) + Helper.GetUM(Helper.UnitOfMeasures.Time) + "\r\n" +
				Language.Base.Trip_Distance + ": " + GetText(Distance(), Helper.UnitOfMeasures.Distance) + "\r\n" +
				Language.Base.Trip_TotalHours + ": " + GetText(GetUsed(IsStarted ? GetValue(App.Vehicle.TotalHours, Data.LastTotalHours) : Data.EndTotalHours, Data.StartTotalHours), Helper.UnitOfMeasures.Hours) + "\r\n" +
				Language.Base.Trip_IdleHours + ": " + GetText(GetUsed(IsStarted ? GetValue(App.Vehicle.IdleHours, Data.LastIdleHours) : Data.EndIdleHours, Data.StartIdleHours), Helper.UnitOfMeasures.Hours) + "\r\n" +
				"\r\n" +
				Language.Base.Trip_FuelUsed + ": " + GetText(FuelUsed(), App.Settings.Data.UsesGaseousFuel ? Helper.UnitOfMeasures.Weight : Helper.UnitOfMeasures.Volume) + "\r\n" +
				Language.Base.Trip_IdleFuelUsed + ": " + GetText(IdleFuelUsed(), Helper.UnitOfMeasures.Volume) + "\r\n" +
				Language.Base.Trip_DefUsed + ": " + GetText(DefUsed(), Helper.UnitOfMeasures.Volume) + "\r\n" +
				Language.Base.Trip_NonEngineFuelUsed + ": " + GetText(Data.NonEngineFuelUsed, Helper.UnitOfMeasures.Volume) + "\r\n" +
				"\r\n" +
				Language.Base.Trip_AvgFuelEconomy + ": " + GetText(FuelEconomy(IsStarted), Helper.UnitOfMeasures.FuelEcon) + "\r\n" +
				Language.Base.Trip_YourFuelEconomy + ": " + GetText(DriveEconomy(), Helper.UnitOfMeasures.FuelEcon) + "\r\n" +
				Language.Base.Trip_DefEconomy + ": " + GetText(DefEconomy(), Helper.UnitOfMeasures.FuelEcon) + "\r\n";

			AppBase.Alert.ShowQuickInfoMessage(Language.Base.Trip_Emailing);

			Email.IsAvailable = true;
			string Subject = Language.Base.Trip_Trip + " " + Data.Name;
			await Task.Run(() => Email.SendMail(AppData.Storage.Data.EmailAddress, "", "", "", Subject, Text, ""));

			if (Email.IsSent)
			{
				AppBase.Alert.ShowQuickSuccessMessage(Language.Base.Alert_EmailSuccess);
				if (App.Settings.Data.TripDeleteTrip)
					DeleteTrip(Data.Name);
			}
			else if (Email.IsBusy)
				AppBase.Alert.ShowInfoMessage(Language.Base.Alert_EmailIsBusy);
			else if (Email.IsTimedOut)
				AppBase.Alert.ShowQuickErrorMessage(Language.Base.Alert_EmailTimedOut);
			else
				AppBase.Alert.ShowQuickErrorMessage(Language.Base.Alert_EmailFailed);
		}

		private static string GetText(float Value, Helper.UnitOfMeasures UM)
		{
			if (Value == -999)
				return App.Settings.Data.NotAvailable;

			return Helper.FormatNumber(Value, 1) + Helper.GetUM(UM);
		}

		private static string GetPlace(string City, string State)
		{
			if (City == "")
				return "";

			return ", " + City + (State != "" ? " " + State : "");
		}
	}
}
