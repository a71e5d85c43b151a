using System;
using System.IO;
using System.Text;
using System.Threading;

namespace FennoVan
{
	/// <summary>
	/// IFTA fuel-tax log: one CSV row per state driven through, with the distance, fuel and hours
	/// from the truck's totals since the state was entered. The state's start values are kept in
	/// App.Settings (IFTAState, IFTADateUTC, IFTAOdometer, ...) so they survive a restart.
	/// </summary>
	public static class IFTALogging
	{
		public static Boolean IsLogging;
		public static Boolean IsEmailingLogFile;

		/// <summary>
		/// The state (or country code) parsed from the last GPS address, "" when none was found.
		/// </summary>
		public static String State = "";

		/// <summary>
		/// The country of State: its name for a country code, USA for a state.
		/// </summary>
		public static String Country
		{
			get { return State == "" ? "" : AppData.GPS.GetCountry(State); }
		}

		/// <summary>
		/// No GPS position is known, so a state crossing would go unseen.
		/// </summary>
		public static Boolean IsMissingGPS
		{
			get { return !GPSData.Exists; }
		}

		public const String FolderName = "IFTA";
		public const String FileName = "IFTA.csv";

		private static String LogPath;
		private static Stream LogFile;

		private const Int32 StateTimerInterval = 30000;	// 30 seconds
		private static Timer StateTimer = new Timer(new TimerCallback(CheckState));

		private const Int32 RequestInterval = 1000;
		private static Timer RequestTimer;
		private static CommData.PID[] RequestPids;

		public static void Initialize()
		{
			LogPath = Path.Combine(AppData.AppPath, FolderName);
		}

		/// <summary>
		/// Clears the saved state start values; the logging choices are kept.
		/// </summary>
		public static void InitializeSettings()
		{
			App.Settings.Data.IFTAState = "";
			App.Settings.Data.IFTADateUTC = 0;
			App.Settings.Data.IFTAOdometer = 0;
			App.Settings.Data.IFTAFuelLevel = 0;
			App.Settings.Data.IFTAFuelUsed = 0;
			App.Settings.Data.IFTAIdleFuelUsed = 0;
			App.Settings.Data.IFTATotalHours = 0;
			App.Settings.Data.IFTAIdleHours = 0;
			App.Settings.Data.IFTALatitude = 0;
			App.Settings.Data.IFTALongitude = 0;
			App.Settings.Save();
		}

		public static Boolean FileExists()
		{
			Initialize();
			return File.Exists(Path.Combine(LogPath, FileName));
		}

		/// <summary>
		/// A state is known and the truck reports its odometer and fuel used.
		/// </summary>
		public static Boolean IsIFTADataAvailable(String State)
		{
			return State != "" && Truck.Odometer > 0 && Truck.TotalFuelUsed > 0;
		}

		public static void SendPids()
		{
			CommData.PID[] Pids = { CommData.PID.Odometer, CommData.PID.HiResDistance, CommData.PID.FuelLevel, CommData.PID.HiResFuelUsed };
			HomeBase.CommMessaging.SendPIDs(Pids, 0);

			RequestPids = new CommData.PID[4];
			if (AppData.Storage.Data.UsesGaseousFuel)
				RequestPids[0] = CommData.PID.GaseousFuelUsed;
			else
				RequestPids[0] = CommData.PID.FuelUsed;
			RequestPids[1] = CommData.PID.IdleFuelUsed;
			RequestPids[2] = CommData.PID.IdleHours;
			RequestPids[3] = CommData.PID.TotalHours;

			// As in DataLogging: older firmware gets the requests resent by a timer.
			if (Adapter.IsFWVersion_3_7_Plus == false)
			{
				if (RequestTimer == null)
					RequestTimer = new Timer(new TimerCallback(SendOnRequestPids), null, 0, RequestInterval);
			}
			else
				SendOnRequestPids(null);
		}

		private static void SendOnRequestPids(Object obj)
		{
			if (AppBase.IsEnding)
				return;

			HomeBase.CommMessaging.SendPIDs(RequestPids, RequestInterval);
		}

		private static void StopRequestTimer()
		{
			if (RequestTimer != null)
			{
				RequestTimer.Change(-1, -1);
				RequestTimer = null;
			}
		}

		/// <summary>
		/// Takes the state from the current GPS address. While logging, a new state records the
		/// row of the state left and starts the new one.
		/// </summary>
		public static void GetState(Object obj)
		{
			State = AppData.GPS.ParseState();
			if (State != "")
			{
				AppData.GPS.StateCode = State;
				AppData.GPS.CountryCode = AppData.GPS.CountryName = Country;
			}

			if (!IsLogging || State == "" || State == App.Settings.Data.IFTAState)
				return;

			// Logging started before any state was known: the first state found takes it over.
			if (App.Settings.Data.IFTAState == "")
			{
				App.Settings.Data.IFTAState = State;
				App.Settings.Save();
				return;
			}

			OpenLogFile();
			RecordData();
			CloseLogFile();
			StartState(State);
			AppBase.Alert.ShowQuickInfoMessage(Language.Base.IFTA_StateCrossing);
		}

		private static void CheckState(Object obj)
		{
			AppData.GPS.GetCurrentAddress();
			GetState(null);
		}

		/// <summary>
		/// Keeps the truck's totals now as the start of the state's row.
		/// </summary>
		private static void StartState(String NewState)
		{
			App.Settings.Data.IFTAState = NewState;
			App.Settings.Data.IFTADateUTC = DateTime.UtcNow.Ticks;
			App.Settings.Data.IFTAOdometer = Truck.Odometer;
			App.Settings.Data.IFTAFuelLevel = Truck.PrimaryFuelLevel;
			App.Settings.Data.IFTAFuelUsed = Truck.TotalFuelUsed;
			App.Settings.Data.IFTAIdleFuelUsed = Truck.IdleFuelUsed;
			App.Settings.Data.IFTATotalHours = Truck.TotalHours;
			App.Settings.Data.IFTAIdleHours = Truck.IdleHours;
			App.Settings.Data.IFTALatitude = GPSData.Latitude;
			App.Settings.Data.IFTALongitude = GPSData.Longitude;
			App.Settings.Save();
		}

		public static void StartLogging()
		{
			try
			{
				Initialize();
				GetState(null);
				StartState(State);

				// A new file gets its header here.
				OpenLogFile();
				CloseLogFile();

				IsLogging = true;
				AppData.GPS.StartListening();
				StateTimer.Change(StateTimerInterval, StateTimerInterval);
			}
			catch (Exception e)
			{
				Helper.SendNotification("Failed to Start IFTA Logging", e);
			}
		}

		public static void StopLogging()
		{
			try
			{
				IsLogging = false;
				StateTimer.Change(-1, -1);
				StopRequestTimer();

				OpenLogFile();
				RecordData();
				CloseLogFile();

				AppData.GPS.StopListening();
			}
			catch (Exception e)
			{
				Helper.SendNotification("Failed to Stop IFTA Logging", e);
			}
		}

		public static void OpenLogFile()
		{
			Initialize();
			LogFile = Helper.GetOutputStream(LogPath, FileName, true);
			if (LogFile.Length == 0)
				WriteHeader();
		}

		public static void CloseLogFile()
		{
			if (LogFile == null || LogFile.CanWrite == false)
				return;

			LogFile.Flush();
			LogFile.Close();
		}

		private static void WriteHeader()
		{
			String LogString = "";
			if (App.Settings.Data.IFTATruckInfo)
			{
				LogString = Language.Base.Info_VIN + "," + Truck.VIN + "\r\n" +
							Language.Base.Info_Make + "," + Truck.CabBody.Make + "\r\n" +
							Language.Base.Info_Model + "," + Truck.CabBody.Model + "\r\n" +
							Language.Base.Info_SerialNo + "," + Truck.Engine.SerialNo + "\r\n\r\n";
			}

			LogString += Language.Base.IFTA_State + "," +
						Language.Base.Logging_DateTimeUtc + "," +
						Language.Base.Trip_Duration + "," +
						Language.Base.Trip_Odometer + "," +
						Language.Base.Trip_Distance + "," +
						Language.Base.Trip_FuelUsed + "," +
						Language.Base.Trip_IdleFuelUsed + "," +
						Language.Base.Trip_TotalHours + "," +
						Language.Base.Trip_IdleHours + "\r\n";

			WriteLogFile(LogString);
		}

		/// <summary>
		/// Writes the row of the current state: its start date, then the odometer now and what was
		/// driven, burnt and run since the state started. Nothing when no state was started.
		/// </summary>
		public static void RecordData()
		{
			if (App.Settings.Data.IFTADateUTC == 0)
				return;

			DateTime StartDate = new DateTime(App.Settings.Data.IFTADateUTC, DateTimeKind.Utc);
			TimeSpan Duration = DateTime.UtcNow - StartDate;

			String LogString = App.Settings.Data.IFTAState + "," +
							StartDate.ToString("M/d/yyyy H:mm:ss") + "," +
							Duration.ToString(@"d\.hh\:mm\:ss") + "," +
							Truck.Odometer + "," +
							(Truck.Odometer - App.Settings.Data.IFTAOdometer) + "," +
							(Truck.TotalFuelUsed - App.Settings.Data.IFTAFuelUsed) + "," +
							(Truck.IdleFuelUsed - App.Settings.Data.IFTAIdleFuelUsed) + "," +
							(Truck.TotalHours - App.Settings.Data.IFTATotalHours) + "," +
							(Truck.IdleHours - App.Settings.Data.IFTAIdleHours) + "\r\n";

			WriteLogFile(LogString);
		}

		private static void WriteLogFile(String LogString)
		{
			Byte[] LogBytes = Encoding.UTF8.GetBytes(LogString);
			LogFile.Write(LogBytes, 0, LogBytes.Length);
		}

		public static Boolean EmailLogFile()
		{
			if (IsEmailingLogFile)
			{
				AppBase.Alert.ShowQuickInfoMessage(Language.Base.Alert_EmailIsBusy);
				return false;
			}

			IsEmailingLogFile = true;

			Email.IsAvailable = true;

			Initialize();
			Email.SendMail(AppData.Storage.Data.EmailAddress, "", "", "", Language.Base.IFTA_EmailSubject, Language.Base.IFTA_EmailBody, Path.Combine(LogPath, FileName));

			Boolean IsEmailSent = Email.IsSent;
			if (IsEmailSent)
				AppBase.Alert.ShowQuickSuccessMessage(Language.Base.Alert_EmailSuccess);
			else if (Email.IsBusy)
				AppBase.Alert.ShowQuickInfoMessage(Language.Base.Alert_EmailIsBusy);
			else if (Email.IsTimedOut)
				AppBase.Alert.ShowQuickErrorMessage(Language.Base.Alert_EmailTimedOut);
			else
				AppBase.Alert.ShowQuickErrorMessage(Language.Base.Alert_EmailFailed);

			IsEmailingLogFile = false;
			return IsEmailSent;
		}

		/// <summary>
		/// Releases what an idle log holds: its timers and its file. A running log is left as it
		/// is.
		/// </summary>
		public static System.Threading.Tasks.Task Dispose()
		{
			if (!IsLogging)
			{
				StateTimer.Change(-1, -1);
				StopRequestTimer();
				CloseLogFile();
			}
			return System.Threading.Tasks.Task.CompletedTask;
		}

		public static void DeleteLogFile()
		{
			Initialize();
			Helper.DeleteFile(LogPath, FileName);
			AppBase.Alert.ShowQuickInfoMessage(Language.Base.IFTA_Deleted);
		}
	}
}
