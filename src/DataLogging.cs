/*
 * Records selected truck readings as rows of a CSV file on a timer, and can email the file, either
 * once when logging stops or in periodic chunks. Initialize fills a table that maps each logging
 * slot to a column title and the comm PID it needs, and StartLogging must follow it, since
 * SendPids, WriteHeader and the file paths read that table and LogPath. StartLogging captures
 * truck info, opens the file and writes its header, asks the adapter for the selected PIDs in
 * three groups, and arms the logging timer, whose callback appends one row per tick. The
 * auto-email timer closes the current file, emails it, then opens the next suffixed file and
 * resumes logging. The header and every row walk the same settings bitmask in enum order, so their
 * columns line up.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Collections.Generic;

using Android.Locations;


namespace FennoVan
{
	public static class DataLogging
	{
		/// <summary>
		/// One slot of the table: either a comm PID requested from the adapter (IsPid), or a
		/// special entry such as GPS whose data comes from elsewhere.
		/// </summary>
		private class LogPid
		{
			public String Description;

			public Boolean IsPid;
			public Boolean IsGPS;
			public Boolean IsAlways;
			public Boolean OnRequest;

			/// <summary>
			/// Set only by the PID constructor; for special entries it keeps its default value.
			/// </summary>
			public CommData.PID CommPid;

			public LogPid(String Description, CommData.PID CommPid, Boolean IsAlways)
			{
				this.Description = Description;
				this.IsPid = true;
				this.IsGPS = false;
				this.CommPid = CommPid;
				// IsAlways takes the argument, so flagged PIDs go to the always-sent list.
				this.IsAlways = IsAlways;

				// A PID counts as on-request when the PGN that carries it is in the on-request
				// set; a CommPid missing from PidPGNs makes the indexer throw
				// KeyNotFoundException.
				CANData.PGNs pgn = CANData.PidPGNs[CommPid];
				this.OnRequest = CANData.OnRequestPGNs.Contains(pgn);
			}

			/// <summary>
			/// IsPid stays false, so SendPids never asks the adapter for this slot.
			/// </summary>
			public LogPid(String Description, Boolean IsGPS)
			{
				this.Description = Description;
				this.IsPid = false;
				this.IsGPS = IsGPS;
			}
		}

		/// <summary>
		/// Each value is both an index into LogPids and a bit position in the LoggingPIDs settings
		/// mask; the declared order is also the column order of the CSV.
		/// </summary>
		public enum PID : byte
		{
			RPM = 0,
			Speed,
			AccPedPos,
			ThrottlePos,
			CruiseControl,
			Distance,
			Odometer,
			TotalHours,
			IdleHours,
			PctLoad,
			PctTorque,
			IntakePressure,
			IntakeTemp,
			CoolantTemp,
			OilTemp,
			TransTemp,
			ExhaustTemp,
			FuelRate,
			FuelLevel,
			AvgFuelEcon,
			InstFuelEcon,
			FuelUsed,
			HiResFuelUsed,
			IdleFuelUsed,
			OilPressure,
			CoolantPressure,
			BrakeAirPressure,
			BrakeSwitch,
			ClutchSwitch,
			ParkingBrake,
			FanState,
			BatteryPotential,
			GPS,
			LastPid
		}

		/// <summary>
		/// LastPid is the count of real slots: RPM is 0 and GPS is 32, so MaxPIDs is 33.
		/// </summary>
		public const Int32 MaxPIDs = (Int32)PID.LastPid;

		public static Boolean IsLogging;
		public static Boolean IsEmailingLogFile;

		private static String LogFileName;

		public const String FolderName = "Logging";
		public const String FileExt = ".csv";

		private static String LogPath;
		public static String LogFilePath;

		private static Stream LoggingFile;

		/// <summary>
		/// Entries stay null until Initialize runs; IsGPSPID and SendPids dereference them without
		/// checks.
		/// </summary>
		private static LogPid[] LogPids = new LogPid[MaxPIDs];

		private static Int32 LoggingInterval;

		/// <summary>
		/// Built with no due time, so it only starts firing once StartLogging or RestartLogging
		/// calls Change.
		/// </summary>
		private static Timer LoggingTimer = new Timer(new TimerCallback(LogData));

		/// <summary>
		/// Milliseconds. Besides pacing on-request sends, it is the threshold below which
		/// timestamps get milliseconds, and the first delay after an auto-email reopen.
		/// </summary>
		private const Int32 RequestInterval = 1000;
		private static Timer RequestTimer;
		private static CommData.PID[] RequestPids;

		/// <summary>
		/// Rebuilds all 33 slots each call, so the fuel-used choice follows the current
		/// UsesGaseousFuel value.
		/// </summary>
		public static void Initialize()
		{
			LogPath = Path.Combine(AppData.AppPath, FolderName);
			InitializePid(PID.RPM, Language.Base.Logging_RPM, CommData.PID.RPM);
			InitializePid(PID.Speed, Language.Base.Logging_Speed, CommData.PID.Speed);
			InitializePid(PID.AccPedPos, Language.Base.Logging_AccPedPos, CommData.PID.AccPedPos);
			InitializePid(PID.ThrottlePos, Language.Base.Logging_ThrottlePos, CommData.PID.ThrottlePos);
			InitializePid(PID.Distance, Language.Base.Logging_Distance, CommData.PID.Distance);
			InitializePid(PID.Odometer, Language.Base.Logging_Odometer, CommData.PID.Odometer, true);
			InitializePid(PID.TotalHours, Language.Base.Logging_TotalHours, CommData.PID.TotalHours);
			InitializePid(PID.IdleHours, Language.Base.Logging_IdleHours, CommData.PID.IdleHours);
			InitializePid(PID.PctLoad, Language.Base.Logging_PctLoad, CommData.PID.PctLoad);
			InitializePid(PID.PctTorque, Language.Base.Logging_PctTorque, CommData.PID.PctTorque);
			InitializePid(PID.IntakePressure, Language.Base.Logging_IntakePressure, CommData.PID.IntakePressure);
			InitializePid(PID.IntakeTemp, Language.Base.Logging_IntakeTemp, CommData.PID.IntakeTemp);
			InitializePid(PID.CoolantTemp, Language.Base.Logging_CoolantTemp, CommData.PID.CoolantTemp, true);
			InitializePid(PID.OilTemp, Language.Base.Logging_OilTemp, CommData.PID.OilTemp, true);
			InitializePid(PID.TransTemp, Language.Base.Logging_TransTemp, CommData.PID.TransTemp, true);
			InitializePid(PID.ExhaustTemp, Language.Base.Logging_ExhaustTemp, CommData.PID.ExhaustTemp);
			InitializePid(PID.FuelRate, Language.Base.Logging_FuelRate, CommData.PID.FuelRate);
			InitializePid(PID.FuelLevel, Language.Base.Logging_FuelLevel, CommData.PID.FuelLevel, true);
			InitializePid(PID.AvgFuelEcon, Language.Base.Logging_AvgFuelEcon, CommData.PID.AvgFuelEcon);
			InitializePid(PID.InstFuelEcon, Language.Base.Logging_InstFuelEcon, CommData.PID.InstFuelEcon);
			// GetPidData makes the same gaseous/normal choice, so the value written matches the
			// PID requested.
			if (AppData.Storage.Data.UsesGaseousFuel)
				InitializePid(PID.FuelUsed, Language.Base.Logging_FuelUsed, CommData.PID.GaseousFuelUsed);
			else
				InitializePid(PID.FuelUsed, Language.Base.Logging_FuelUsed, CommData.PID.FuelUsed);
			InitializePid(PID.HiResFuelUsed, Language.Base.Logging_HiResFuelUsed, CommData.PID.HiResFuelUsed, true);
			InitializePid(PID.IdleFuelUsed, Language.Base.Logging_IdleFuelUsed, CommData.PID.IdleFuelUsed);
			InitializePid(PID.OilPressure, Language.Base.Logging_OilPressure, CommData.PID.OilPressure);
			InitializePid(PID.CoolantPressure, Language.Base.Logging_CoolantPressure, CommData.PID.CoolantPressure);
			InitializePid(PID.BrakeAirPressure, Language.Base.Logging_BrakeAirPressure, CommData.PID.BrakeAirPressure, true);
			InitializePid(PID.BrakeSwitch, Language.Base.Logging_BrakeSwitch, CommData.PID.BrakeSwitch);
			InitializePid(PID.ClutchSwitch, Language.Base.Logging_ClutchSwitch, CommData.PID.ClutchSwitch);
			InitializePid(PID.ParkingBrake, Language.Base.Logging_ParkingBrake, CommData.PID.ParkingBrake);
			InitializePid(PID.FanState, Language.Base.Logging_FanState, CommData.PID.FanState, true);
			InitializePid(PID.BatteryPotential, Language.Base.Logging_BatteryPotential, CommData.PID.Charging, true);
			InitializePid(PID.CruiseControl, Language.Base.Logging_CruiseControl, CommData.PID.CruiseControl);
			InitializePid(PID.GPS, Language.Base.Logging_GPS, true);
		}

		// Create a Standard PID
		private static void InitializePid(PID Pid, String Description, CommData.PID CommPid)
		{
			InitializePid(Pid, Description, CommPid, false);
		}

		// Create a Standard PID with an Always flag
		private static void InitializePid(PID Pid, String Description, CommData.PID CommPid, Boolean IsAlways)
		{
			LogPids[(Byte)Pid] = new LogPid(Description, CommPid, IsAlways);
		}

		// Create A Special PID
		private static void InitializePid(PID Pid, String Description, Boolean IsGPS)
		{
			LogPids[(Byte)Pid] = new LogPid(Description, IsGPS);
		}

		/// <summary>
		/// Tests bit Index of the mask; for example CoolantTemp (13) tests 1 &lt;&lt; 13 = 8192.
		/// The shift is done on a 64-bit value, so index 32 (GPS) still fits.
		/// </summary>
		public static Boolean IsLoggingPID(Int32 Index)
		{
			return (((UInt64)App.Settings.Data.LoggingPIDs & (UInt64)(1L << Index)) != 0);
		}

		public static String GetDescription(PID Pid)
		{
			return LogPids[(Byte)Pid].Description;
		}

		/// <summary>
		/// While logging the stored name is kept; otherwise a fresh timestamp name is built.
		/// </summary>
		public static String GetFileName()
		{
			if (IsLogging)
				return App.Settings.Data.LoggingFileName;
			else
				return FileNameDefault;
		}

		/// <summary>
		/// The name a log gets when none is given: the UTC time, as yyyyMMdd-HHmm.
		/// </summary>
		public static String FileNameDefault
		{
			get { return DateTime.UtcNow.ToString("yyyyMMdd-HHmm"); }
		}

		/// <summary>
		/// The start of today's default names (the UTC date); a name starting with it counts as a
		/// default name.
		/// </summary>
		public static String DefaultNamePrefix
		{
			get { return DateTime.UtcNow.ToString("yyyyMMdd"); }
		}

		public static Boolean LogFileExists(String FileName)
		{
			return File.Exists(Path.Combine(AppData.AppPath, FolderName, FileName + FileExt));
		}

		public static Int32 GetLogFileCount()
		{
			return GetLogFiles().Length;
		}

		/// <summary>
		/// Releases what an idle logger holds: its timers and its closed log file. A running log
		/// is left as it is.
		/// </summary>
		public static System.Threading.Tasks.Task Dispose()
		{
			// While a log is running nothing is released and the method just returns a completed
			// task.
			if (!IsLogging)
			{
				// A due time and period of -1 (Timeout.Infinite) stop the timer without disposing
				// it.
				LoggingTimer.Change(-1, -1);
				StopRequestTimer();
				StopAutoEmail();
				LoggingFile?.Dispose();
			}
			return System.Threading.Tasks.Task.CompletedTask;
		}

		/// <summary>
		/// Returns false with no side effects when the interval is zero, when auto-email has a zero
		/// email interval, when truck info is wanted but neither VIN nor engine id is known, or
		/// when no PID bit is set.
		/// </summary>
		public static Boolean StartAutoLogging()
		{
			if (App.Settings.Data.LoggingInterval == 0)
				return false;

			if (App.Settings.Data.AutoEmailLogging && App.Settings.Data.EmailLoggingInterval == 0)
				return false;

			if (App.Settings.Data.TruckInfoLogging && Truck.VINExists == false && Truck.Engine.IdExists == false)
				return false;

			if (App.Settings.Data.LoggingPIDs == 0)
				return false;

			// The name is saved before logging starts, so StopLogging and AutoEmail later email
			// the file under this name.
			App.Settings.Data.LoggingFileName = GetFileName();
			App.Settings.Save();
			Initialize();
			StartLogging();
			return true;
		}

		/// <summary>
		/// Scans the table for any entry built with IsGPS set.
		/// </summary>
		private static Boolean IsGPSPID()
		{
			for (Int32 Index = 0; Index < MaxPIDs; Index++)
				if (LogPids[Index].IsGPS)
					return true;

			return false;
		}

		public static String[] GetLogFiles()
		{
			return Helper.GetFileNames(Path.Combine(AppData.AppPath, FolderName));
		}

		public static void DeleteLogFile(String LogFileName)
		{
			Helper.DeleteFile(Path.Combine(AppData.AppPath, FolderName), LogFileName + FileExt);
		}

		/// <summary>
		/// IsEmailingLogFile stops overlapping sends; the result is true when the mail went out or
		/// the app is ending, false when another send is running or the mail fails.
		/// </summary>
		public static Boolean EmailLogFile(String FileName)
		{
			if (IsEmailingLogFile)
			{
				AppBase.Alert.ShowQuickInfoMessage(Language.Base.Alert_EmailIsBusy);
				return false;
			}

			IsEmailingLogFile = true;

			Email.IsAvailable = true;

			// This local hides the static LogFilePath and is built from LogPath, which Initialize
			// sets.
			String LogFilePath = Path.Combine(LogPath, FileName + FileExt);
			Email.SendMail(AppData.Storage.Data.EmailAddress, "", "", "", Language.Base.Logging_EmailSubject + " " + FileName, Language.Base.Logging_EmailBody, LogFilePath);

			// The result is read right after SendMail returns, before the ending check below.
			Boolean IsEmailSent = Email.IsSent;
			// While the app ends, no alert is shown and the file is not deleted, but true is still
			// returned.
			if (AppBase.IsEnding)
			{
				IsEmailingLogFile = false;
				return true;
			}

			if (IsEmailSent)
			{
				// The file is deleted only after a successful send.
				if (App.Settings.Data.DeleteLoggingFile)
					DeleteLogFile(FileName);

				AppBase.Alert.ShowQuickSuccessMessage(Language.Base.Alert_EmailSuccess);
				IsEmailingLogFile = false;
				return true;
			}
			else if (Email.IsBusy)
				AppBase.Alert.ShowQuickInfoMessage(Language.Base.Alert_EmailIsBusy);
			else if (Email.IsTimedOut)
				AppBase.Alert.ShowQuickErrorMessage(Language.Base.Alert_EmailTimedOut);
			else
				AppBase.Alert.ShowQuickErrorMessage(Language.Base.Alert_EmailFailed);

			IsEmailingLogFile = false;
			return false;
		}

		/// <summary>
		/// Exceptions are caught and reported; a failure after IsLogging is set leaves that flag
		/// true.
		/// </summary>
		public static void StartLogging()
		{
			try
			{
				// Reset so the increment in OpenLogFile gives the first file the suffix 1.
				App.Settings.Data.EmailLogFileSuffix = 0;

				// The setting is multiplied by 1000 to get milliseconds, for example 2 becomes
				// 2000.
				LoggingInterval = (Int32)(App.Settings.Data.LoggingInterval * 1000);

				GetTruckInfo();
				OpenLogFile();

				IsLogging = true;
				SendPids();
				if (IsGPSPID())
					AppData.GPS.StartListening();
				// The first row is written one full interval after start.
				LoggingTimer.Change(LoggingInterval, LoggingInterval);

				if (App.Settings.Data.AutoEmailLogging)
					StartAutoEmail();

				AppBase.Alert.ShowQuickInfoMessage(Language.Base.Logging_Started);
			}
			catch (Exception e)
			{
				Helper.SendNotification("Failed to Start Logging", e);
			}
		}

		private static String VIN = "";
		private static String Make = "";
		private static String Model = "";
		private static String SerialNo = "";
		private static String TruckNo = "";

		/// <summary>
		/// Make, model and serial number each prefer the cab/body value, fall back to the engine
		/// value, and otherwise stay "NA".
		/// </summary>
		private static void GetTruckInfo()
		{
			VIN = Truck.VIN;

			if (Truck.CabBody.Make != "NA")
				Make = Truck.CabBody.Make;
			else if (Truck.Engine.Make != "NA")
				Make = Truck.Engine.Make;
			else
				Make = "NA";

			if (Truck.CabBody.Model != "NA")
				Model = Truck.CabBody.Model;
			else if (Truck.Engine.Model != "NA")
				Model = Truck.Engine.Model;
			else
				Model = "NA";

			if (Truck.CabBody.SerialNo != "NA")
				SerialNo = Truck.CabBody.SerialNo;
			else if (Truck.Engine.SerialNo != "NA")
				SerialNo = Truck.Engine.SerialNo;
			else
				SerialNo = "NA";

			if (App.Settings.Data.LoggingTruckNo != "")
				TruckNo = App.Settings.Data.LoggingTruckNo;
			else
				TruckNo = "NA";
		}

		/// <summary>
		/// With auto-email on, every open takes the next saved suffix, so a base name "Trip" gives
		/// "Trip-1", then "Trip-2" after the first automatic email.
		/// </summary>
		private static void OpenLogFile()
		{
			LogFileName = App.Settings.Data.LoggingFileName;
			if (App.Settings.Data.AutoEmailLogging)
			{
				App.Settings.Data.EmailLogFileSuffix += 1;
				App.Settings.Save();
				LogFileName += "-" + App.Settings.Data.EmailLogFileSuffix;
			}

			String FileName = LogFileName + FileExt;

			LogFilePath = Path.Combine(LogPath, FileName);
			LoggingFile = Helper.GetOutputStream(LogPath, FileName);

			// The header is written on every open, so each emailed chunk is a complete CSV.
			WriteHeader();
		}

		/// <summary>
		/// The timer is stopped first so no new row is started; an already closed stream, reported
		/// by CanWrite false, ends the method early.
		/// </summary>
		public static void CloseLogFile()
		{
			try
			{
				LoggingTimer.Change(-1, -1);

				if (LoggingFile.CanWrite == false)
					return;

				// Timer.Change does not wait for a callback already running; the pause comes
				// before Flush and Close.
				Thread.Sleep(200);
				LoggingFile.Flush();
				LoggingFile.Close();
				Thread.Sleep(200);
			}
			catch (Exception e)
			{
				Helper.SendNotification("Failed to Pause Logging", e);
			}
		}

		/// <summary>
		/// The flag is cleared first, then requests stop, the file is closed, and only a closed
		/// file is emailed, under the suffixed LogFileName.
		/// </summary>
		public static void StopLogging()
		{
			try
			{
				IsLogging = false;

				StopRequestTimer();
				CloseLogFile();
				AppBase.Alert.ShowQuickInfoMessage(Language.Base.Logging_Stopped);
				if (App.Settings.Data.AutoEmailLogging)
				{
					StopAutoEmail();
					EmailLogFile(LogFileName);
				}
				else if (App.Settings.Data.EmailStopLoggingFile)
					EmailLogFile(LogFileName);

				if (IsGPSPID())
					AppData.GPS.StopListening();

				HomeBase.CommMessaging.ClearAdapterData();
			}
			catch (Exception e)
			{
				Helper.SendNotification("Failed to Stop Logging", e);
			}
		}

		/// <summary>
		/// Reopens the same path in append mode without a new header, so rows continue the file
		/// that failed to send.
		/// </summary>
		public static void RestartLogging()
		{
			try
			{
				LoggingFile = new FileStream(LogFilePath, FileMode.Append, FileAccess.Write, FileShare.Read);
				LoggingTimer.Change(LoggingInterval, LoggingInterval);
			}
			catch (Exception e)
			{
				Helper.SendNotification("Failed to Restart Logging", e);
			}
		}

		/// <summary>
		/// Makes two passes, one to count and one to fill, sorting each selected PID into always,
		/// on-request or regular, in that priority. Distance also adds HiResDistance to the always
		/// list; selecting RPM, Odometer and Distance gives regular {RPM, Distance} and always
		/// {Odometer, HiResDistance}.
		/// </summary>
		public static void SendPids()
		{
			Int32 PidCount = 0;
			Int32 AlwaysCount = 0;
			Int32 OnRequestCount = 0;

			for (Int32 Index = 0; Index < MaxPIDs; Index++)
			{
				if (IsLoggingPID(Index) && LogPids[Index].IsPid)
				{
					if (LogPids[Index].IsAlways)
						AlwaysCount++;
					else if (LogPids[Index].OnRequest)
						OnRequestCount++;
					else
						PidCount++;

					if (LogPids[Index].CommPid == CommData.PID.Distance)
						AlwaysCount++;
				}
			}

			// When only special slots such as GPS are selected, nothing is sent and the arrays
			// from an earlier call are left as they were.
			if ((PidCount + AlwaysCount + OnRequestCount) == 0)
				return;

			HomeBase.Pids = new CommData.PID[PidCount];
			RequestPids = new CommData.PID[OnRequestCount];

			CommData.PID[] AlwaysPids = new CommData.PID[AlwaysCount];

			Int32 PidIndex = 0;
			Int32 AlwaysIndex = 0;
			Int32 OnRequestIndex = 0;

			for (Int32 Index = 0; Index < MaxPIDs; Index++)
			{
				if (IsLoggingPID(Index) && LogPids[Index].IsPid)
				{
					if (LogPids[Index].IsAlways)
					{
						AlwaysPids[AlwaysIndex] = LogPids[Index].CommPid;
						AlwaysIndex++;
					}
					else if (LogPids[Index].OnRequest)
					{
						RequestPids[OnRequestIndex] = LogPids[Index].CommPid;
						OnRequestIndex++;
					}
					else
					{
						HomeBase.Pids[PidIndex] = LogPids[Index].CommPid;
						PidIndex++;
					}

					if (LogPids[Index].CommPid == CommData.PID.Distance)
					{
						AlwaysPids[AlwaysIndex] = CommData.PID.HiResDistance;
						AlwaysIndex++;
					}
				}
			}

			HomeBase.CommMessaging.SendPIDs(HomeBase.Pids);
			if (AlwaysCount > 0)
				HomeBase.CommMessaging.SendPIDs(AlwaysPids, 0);

			SendOnRequestPids();
		}

		/// <summary>
		/// Adapters older than firmware 3.7 get the on-request list resent every RequestInterval by
		/// a timer; newer ones get it once, with the interval passed along. The null check prevents
		/// a second timer.
		/// </summary>
		private static void SendOnRequestPids()
		{
			if (Adapter.IsFWVersion_3_7_Plus == false)
			{
				if (RequestTimer == null)
					StartRequestTimer();
			}
			else
				SendOnRequestPids(null);
		}

		/// <summary>
		/// Also the request timer callback; it does nothing once the app is ending.
		/// </summary>
		private static void SendOnRequestPids(Object obj)
		{
			if (AppBase.IsEnding)
				return;

			HomeBase.CommMessaging.SendPIDs(RequestPids, RequestInterval);
		}

		private static void StartRequestTimer()
		{
			// A due time of 0 sends the first request at once.
			RequestTimer = new Timer(new TimerCallback(SendOnRequestPids), null, 0, RequestInterval);
		}

		/// <summary>
		/// The reference is dropped so the next SendOnRequestPids creates a new timer.
		/// </summary>
		private static void StopRequestTimer()
		{
			if (RequestTimer != null)
			{
				RequestTimer.Change(-1, -1);
				RequestTimer = null;
			}
		}

		/// <summary>
		/// Writes the optional truck info block followed by a blank line, then one title per
		/// column: UTC, local and home date columns in that order, then each selected slot in enum
		/// order, matching WriteLog.
		/// </summary>
		private static void WriteHeader()
		{
			String LogString = "";
			if (App.Settings.Data.TruckInfoLogging)
			{
				LogString = Language.Base.Logging_TruckNo + "," + TruckNo + "\r\n" +
							Language.Base.Info_VIN + "," + VIN + "\r\n" +
							Language.Base.Info_Make + "," + Make + "\r\n" +
							Language.Base.Info_Model + "," + Model + "\r\n" +
							Language.Base.Info_SerialNo + "," + SerialNo + "\r\n\r\n";
			}

			if (App.Settings.Data.UTCDateLogging)
				LogString += Language.Base.Logging_DateTimeUtc + ",";

			if (App.Settings.Data.LocalDateLogging)
				LogString += Language.Base.Logging_DateTimeLocal + ",";

			if (App.Settings.Data.HomeDateLogging)
				LogString += Language.Base.Logging_DateTimeHome + ",";

			for (Int32 Index = 0; Index < MaxPIDs; Index++)
			{
				if (IsLoggingPID(Index))
					LogString += GetPidDescription((PID)Index) + ",";
			}

			WriteLogFile(LogString);
		}

		/// <summary>
		/// Logging timer callback; ticks while disconnected write no row, leaving gaps in the time
		/// columns.
		/// </summary>
		private static void LogData(Object sender)
		{
			if (AppBase.IsConnected)
				WriteLog();
		}

		private static void WriteLog()
		{
			String LogString = "";

			String DateFormat = "M/d/yyyy H:mm:ss";
			// An interval under one second, such as 500 ms, adds milliseconds so consecutive rows
			// stay distinct.
			if (LoggingInterval < RequestInterval)
				DateFormat += ".fff";

			DateTime UtcTime = DateTime.UtcNow;
			// TimeZoneIndex selects the home zone from AppData.TimeZones; this conversion runs on
			// every tick.
			DateTime HomeTime = TimeZoneInfo.ConvertTimeFromUtc(UtcTime, AppData.TimeZones[AppData.Storage.Data.TimeZoneIndex].Info);

			if (App.Settings.Data.UTCDateLogging)
				LogString += UtcTime.ToString(DateFormat) + ",";

			if (App.Settings.Data.LocalDateLogging)
				LogString += UtcTime.ToLocalTime().ToString(DateFormat) + ",";

			if (App.Settings.Data.HomeDateLogging)
				LogString += HomeTime.ToString(DateFormat) + ",";

			for (Int32 Index = 0; Index < MaxPIDs; Index++)
			{
				if (IsLoggingPID(Index))
					LogString += GetPidData((PID)Index) + ",";
			}

			WriteLogFile(LogString);
		}

		/// <summary>
		/// Expects a non-empty string ending in a comma: it drops that last character and adds
		/// CRLF. An empty string makes Remove throw ArgumentOutOfRangeException.
		/// </summary>
		private static void WriteLogFile(String LogString)
		{
			LogString = LogString.Remove(LogString.Length - 1, 1) + "\r\n";
			Byte[] LogBytes = Encoding.UTF8.GetBytes(LogString);
			LoggingFile.Write(LogBytes, 0, LogBytes.Length);
		}

		/// <summary>
		/// CruiseControl expands to eight columns and GPS to two; GetPidData must return the same
		/// number of comma-separated values for each.
		/// </summary>
		private static String GetPidDescription(PID Pid)
		{
			if (Pid == PID.CruiseControl)
			{
				return Language.Base.Logging_CruiseSwitch + "," +
						Language.Base.Logging_CruiseActive + "," +
						Language.Base.Logging_CruiseSet + "," +
						Language.Base.Logging_CruiseCoast + "," +
						Language.Base.Logging_CruiseResume + "," +
						Language.Base.Logging_CruiseAccel + "," +
						Language.Base.Logging_CruiseState + "," +
						Language.Base.Logging_CruiseSpeed;
			}
			else if (Pid == PID.GPS)
				return Language.Base.Logging_Latitude + "," + Language.Base.Logging_Longitude;
			else
				return GetDescription(Pid);
		}

		/// <summary>
		/// Each value uses the default ToString of the truck property; the empty default is only
		/// reached for a value outside the slots listed.
		/// </summary>
		private static String GetPidData(PID Pid)
		{
			switch (Pid)
			{
			case PID.RPM:
				return Truck.RPM.ToString();
			case PID.Speed:
				return Truck.Speed.ToString();
			case PID.AccPedPos:
				return Truck.AccPedPos.ToString();
			case PID.ThrottlePos:
				return Truck.ThrottlePos.ToString();
			case PID.Distance:
				return Truck.Distance.ToString();
			case PID.Odometer:
				return Truck.Odometer.ToString();
			case PID.TotalHours:
				return Truck.TotalHours.ToString();
			case PID.IdleHours:
				return Truck.IdleHours.ToString();
			case PID.PctLoad:
				return Truck.PctLoad.ToString();
			case PID.PctTorque:
				return Truck.PctTorque.ToString();
			case PID.IntakePressure:
				return Truck.IntakePressure.ToString();
			case PID.ExhaustTemp:
				return Truck.ExhaustTemp.ToString();
			case PID.IntakeTemp:
				return Truck.IntakeTemp.ToString();
			case PID.CoolantTemp:
				return Truck.CoolantTemp.ToString();
			case PID.OilTemp:
				return Truck.OilTemp.ToString();
			case PID.TransTemp:
				return Truck.TransTemp.ToString();
			case PID.FuelRate:
				return Truck.FuelRate.ToString();
			case PID.FuelLevel:
				return Truck.PrimaryFuelLevel.ToString();
			case PID.AvgFuelEcon:
				return Truck.AvgFuelEcon.ToString();
			case PID.InstFuelEcon:
				return Truck.InstFuelEcon.ToString();
			case PID.FuelUsed:
				if (AppData.Storage.Data.UsesGaseousFuel)
					return Truck.GaseousFuelUsed.ToString();
				else
					return Truck.NormalFuelUsed.ToString();
			case PID.HiResFuelUsed:
				return Truck.HiResFuelUsed.ToString();
			case PID.IdleFuelUsed:
				return Truck.IdleFuelUsed.ToString();
			case PID.OilPressure:
				return Truck.OilPressure.ToString();
			case PID.CoolantPressure:
				return Truck.CoolantPressure.ToString();
			case PID.BrakeAirPressure:
				return Truck.BrakeApplicationPressure.ToString();
			case PID.BrakeSwitch:
				return Truck.BrakeSwitch.ToString();
			case PID.ClutchSwitch:
				return Truck.ClutchSwitch.ToString();
			case PID.ParkingBrake:
				return Truck.ParkBrakeSwitch.ToString();
			case PID.FanState:
				return Truck.FanState.ToString();
			case PID.BatteryPotential:
				return Truck.BatteryPotential.ToString();
			case PID.CruiseControl:
				// Eight values in the same order as the eight cruise titles in GetPidDescription.
				return Truck.CruiseSwitch + "," + Truck.CruiseActive + "," + Truck.CruiseSet + "," + Truck.CruiseCoast + "," +
						Truck.CruiseResume + "," + Truck.CruiseAccel + "," + Truck.CruiseState + "," + Truck.CruiseSpeed;
			case PID.GPS:
				return GPSData.LatitudeString + "," + GPSData.LongitudeString;
			default:
				return "";
			}
		}

		/// <summary>
		/// -1 means auto-email is off, and it doubles as the infinite time passed to Change in
		/// StopAutoEmail.
		/// </summary>
		private static Int32 AutoEmailInterval = -1;
		private static Timer AutoEmailTimer = new Timer(new TimerCallback(AutoEmail));

		public static void StartAutoEmail()
		{
			if (AutoEmailInterval == -1)
			{
				// Minutes become milliseconds, for example 15 gives 900000.
				AutoEmailInterval = App.Settings.Data.EmailLoggingInterval * 60000;

				AutoEmailTimer.Change(AutoEmailInterval, AutoEmailInterval);
			}
		}

		public static void StopAutoEmail()
		{
			if (AutoEmailInterval != -1)
			{
				AutoEmailInterval = -1;

				AutoEmailTimer.Change(AutoEmailInterval, AutoEmailInterval);
			}
		}

		/// <summary>
		/// Runs one email cycle: stops its own timer, closes the file and emails it. On failure the
		/// same file is reopened and logging resumes, while this timer stays stopped. Once the app
		/// is ending it stops; otherwise it opens the next suffixed file and rearms both timers.
		/// </summary>
		private static void AutoEmail(Object sender)
		{
			AutoEmailTimer.Change(-1, -1);
			CloseLogFile();

			if (EmailLogFile(LogFileName) == false)
			{
				RestartLogging();
				return;
			}

			if (AppBase.IsEnding)
				return;

			OpenLogFile();
			// The first row in the new file comes after RequestInterval, then every
			// LoggingInterval.
			LoggingTimer.Change(RequestInterval, LoggingInterval);
			AutoEmailTimer.Change(AutoEmailInterval, AutoEmailInterval);
		}
	}
}
