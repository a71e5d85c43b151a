/*
 * Holds the static J1939 tables and shared state for the CAN side. The tables record which PGN
 * carries each PID, which source addresses to ask for it, which PGNs are fetched on request or
 * arrive as BAM or RTS transfers, and their priorities and intervals. Initialize resets
 * availability and the per-source PGN array, then rebuilds every table, so these lookups are null
 * until it has run. A separate user PGN store, keyed by source and PGN, is swapped as whole arrays
 * while the methods wait on two busy flags, and Initialize leaves it untouched.
 */
using System;
using System.Collections.Generic;

namespace FennoVan
{
	public class CANData
	{
		public static bool IsAvailable = false;
		/// <summary>
		/// Starts as an empty array rather than null, so a loop over it runs zero times before
		/// anything is stored.
		/// </summary>
		public static SourcePGN[] SourcePGNs = new SourcePGN[] {};
		/// <summary>
		/// Replaced by a new array on each add or remove, never resized in place.
		/// </summary>
		public static UserPGN[] UserPGNs = new UserPGN[] {};
		public static bool IgnoreCAN;
		public static PIDSources PidSources;
		/// <summary>
		/// Pairs one PID with one source address; a PID may appear in several pairs, one per
		/// source.
		/// </summary>
		public class PIDSource
		{
			public CommData.PID PID;
			public CANData.Sources Source;

			public PIDSource(CommData.PID Pid, CANData.Sources Source)
			{
				this.PID = Pid;
				this.Source = Source;
			}
		}
		/// <summary>
		/// Keeps PID/source pairs in insertion order with no duplicate check, so adding the same
		/// pair twice stores it twice.
		/// </summary>
		public class PIDSources
		{
			List<PIDSource> PidSources;
			/// <summary>
			/// A one-element list holding Global. Sources returns this same instance for any PID
			/// with no entry, for example RPM, which InitializePGNs never registers.
			/// </summary>
			List<CANData.Sources> DefaultSource;
			public PIDSources()
			{
				PidSources = new List<PIDSource>();
				DefaultSource = new List<CANData.Sources>();
				DefaultSource.Add(CANData.Sources.Global);
			}
			public void Add(CommData.PID Pid, CANData.Sources Source)
			{
				PidSources.Add(new PIDSource(Pid, Source));
			}
			/// <summary>
			/// Removes only the first matching pair. The method returns right after Remove because
			/// continuing a foreach over a List that has just changed throws
			/// InvalidOperationException.
			/// </summary>
			public void Remove(CommData.PID Pid, CANData.Sources Source)
			{
				foreach (PIDSource it in PidSources)
				{
					if (it.PID == Pid && it.Source == Source)
					{
						PidSources.Remove(it);
						return;
					}
				}
			}
			/// <summary>
			/// Collects every source registered for the PID in insertion order; for example,
			/// Odometer yields Cab, Body, Instruments. A PID with no pairs gets the shared Global
			/// default instead of an empty list.
			/// </summary>
			public List<CANData.Sources> Sources(CommData.PID Pid)
			{
				List<CANData.Sources> Sources = new List<CANData.Sources>();
				foreach (PIDSource it in PidSources)
				{
					if (it.PID == Pid)
						Sources.Add(it.Source);
				}
				if (Sources.Count == 0)
					return DefaultSource;
				else
					return Sources;
			}
		}
		/// <summary>
		/// One PGN record tied to a source address; MessageData starts as an empty array rather
		/// than null.
		/// </summary>
		public class SourcePGN
		{
			public int PGN;
			public byte Source;
			public byte PacketNo;
			public byte NofPackets;
			public int DataLength;
			public byte[] MessageData = new byte[] {};
			public bool Received;
		}
		/// <summary>
		/// PGN numbers used as keys across the tables. The _BAM and _RTS variants of TP_CM and
		/// TP_DT hold an address in the low byte: 0xFF is 255, the Global value in Sources, and
		/// 0x2B is 43, the FennoVan value.
		/// </summary>
		public enum PGNs
		{
			TP_CM = 0xEC00,  //Transport Protocol - Connection Management (TP_CM)
			TP_CM_BAM = 0xECFF,
			TP_CM_RTS = 0xEC2B,
			TP_DT = 0xEB00,  //Transport Protocol - Data Transfer(TP_DT)
			TP_DT_BAM = 0xEBFF,
			TP_DT_RTS = 0xEB2B,
			TripReset = 0xDE00,
			CabMessage = 0xE000,
			Request = 0xEA00,  // J1939 Requests
			ERC1 = 0xF000, //Electronic Retarder Controller 1 (ERC1 - 61440)
			ETC1 = 0xF002, //Electronic Transmission Controller 1 (ETC1 - 61442)
			EEC2 = 0xF003, //Electronic Engine Controller 2-EEC2 61443 sec
			EEC1 = 0xF004, //Electronic Engine Controller #1-EEC1 61444 sec
			ETC2 = 0xF005, //Electronic Transmission Controller 2 (ETC2 - 61445)
			HiResFuelConsumption = 0xFD09, // High Resolution Fuel Consumption (HI-RES Fuel)64777sec
			AfterTreatmentService = 0xFD7B, //After _Treatmen Service (65)/After Treatmen Service (64891)
			DPFControl = 0xFD7C, //Diesel Particulate Filter Control 1 (DPFC1 - 64892)
			J2012DTC = 0xFD8A, //OBDII Diagnostic Trouble Code 2012 (J2012DTC - 64906)
			AfterTreatmentGas = 0xFD8C, //Aftertreatment #1 Intake Gas
			AfterTreatmentInfo = 0xFD98, //After_Treatmen Information (65)/After Treatmen Information (64920)
			DEFInfo = 0xFD9B, //Aftertreatment 1 Diesel Exhaust Fluid Information (A1DEFI - 64923)
			AfterTreatmentOutletGas2 = 0xFDB3, //Aftertreatment 1 Outlet Gas 2 (AT1OG2 - 64947)
			AfterTreatmentIntakeGas2 = 0xFDB4, //Aftertreatment 1 Intake Gas 2 (AT1IG2 - 64948)
			DEFTank = 0xFE56, //DEF Tank Information1 (DEFTK1 - 65110)
			AirPressure = 0xFEAE, //Air Pressure (AIRP - 65198)
			GaseousFuelConsumption = 0xFEAF, //Gaseous Fusll Consumption (G-FC - 65199)
			FuelInformation = 0xFEB3, //Fuel Information-FEB3(65203)
			FanDrive = 0xFEBD, //FanDrive
			HiResVehicleDist = 0xFEC1, //High Resolution Vehicle Distance (HI-RES - 65217)
			DM1 = 0xFECA, //Diagnostic Message 1
			DM2 = 0xFECB, //Diagnostic Message 2
			DM3 = 0xFECC, //Diagnostic Message 3
			DM4 = 0xFECD, //Diagnostic Message 4
			DM5 = 0xFECE, //Diagnostic Message 5
			DM6 = 0xFECF, //Diagnostic Message 6
			DM11 = 0xFED3, //DM11_ECM_Diagnostics_Clear_Reset_Active_Codes
			DM12 = 0xFED4, //DM12_ECM_Diagnostics_Emissions_Related_Active Codes
			DM13 = 0xDFFF, //DM13_ECM_Diagnostic_Control Message
			DM24 = 0xFDB6, //24 DM24_SPN_Support
			DM25 = 0xFDB7, //25 DM25_EXP_FF
			SoftwareId = 0xFEDA, //Software ID
			IdleOperation = 0xFEDC, //Idle Operation
			VehicleDist = 0xFEE0, // Vehicle Distance
			EngineHoursRevolutions = 0xFEE5, //Engine Hours, RPM (HOURS - 65253)
			FuelConsumption = 0xFEE9, //Fuel Consumption (FUEL - 65257)
			ComponentId = 0xFEEB, //Component ID (COMPID -65259)
			VehicleId = 0xFEEC, //Vehicle ID (VEHID - 65260)
			CruiseControlSpeedSetup = 0xFEED,  //Cruise Control Speed Setup (65261)
			EngineTemp = 0xFEEE, //Engine Temperature (65262)
			EngineFluidLevPres = 0xFEEF, //Engine Fluid Level/Pressure-EFL/P1-FEEF
			CruiseControlVehSpeed = 0xFEF1, //Cruise Control/Vehicle Speed-FEF1
			FuelEconomy = 0xFEF2, //Fuel Economy (Liquid) - FEF2
			AmbientConditions = 0xFEF5, //Ambient Conditions - AMB
			InletExhaustCond = 0xFEF6, //Inlet/Exhaust Conditions - IC1
			VehicleElectricalPower = 0xFEF7, //Vehicle Electrical Power-VEP-65271
			TransmissionFluids = 0xFEF8, //Transmission Fluids-TF-65272
			Brakes = 0xFEFA, //Brakes-BRK 65274
			RetarderFluids = 0xFEFB, //Retarder Fluids-RF 65275
			DashDisplay = 0xFEFC, // Dash Display
			J1587 = 0xFFFE, //J1587 messages
			End = 0x0000
		}

		/// <summary>
		/// J1939 source addresses as byte values. Global (255) is the wildcard in user PGN lookups
		/// and the fallback in PIDSources.
		/// </summary>
		public enum Sources : byte
		{
			Engine = 0,
			Engine2 = 1,
			Transmission = 3,
			Brakes = 11,
			Instruments = 23,
			ClimateControl = 25,
			Body = 33,
			ExhaustRetarder = 41,
			FennoVan = 43,
			Cab = 49,
			Exhaust = 61,
			AfterTreatment = 85,
			TestNoECU = 252,
			FlashTester = 253,
			Simulator = 254,
			Global = 255,
		};
		/// <summary>
		/// One PGN the program holds data for, identified by the pair of source and PGN.
		/// </summary>
		public class UserPGN
		{
			public CANData.Sources Source;
			public CANData.PGNs PGN;
			public byte Priority;
			public byte[] Data;

			public UserPGN(CANData.Sources Source, CANData.PGNs PGN)
			{
				this.Source = Source;
				this.PGN = PGN;
				// The data is eight zero bytes until AddUserPGNData replaces the array, and
				// Priority stays 0 until then.
				this.Data = new byte[8];
			}
		}
		public enum RequestedTypes : byte
		{
			Normal = 0,
			RTS = 1,
			BAM = 2
		}
		/// <summary>
		/// Control byte values of J1939 transport protocol connection management: clear to send,
		/// end-of-message acknowledgment and abort.
		/// </summary>
		public const byte CTS = 17;
		public const byte EOM = 19;
		public const byte Abort = 255;
		public static Dictionary<CommData.PID, PGNs> PidPGNs;
		public static Dictionary<PGNs, byte> PGNPriorities;
		public static Dictionary<PGNs, short> PerformancePGNs;  //Fixed PGN Intervals for performance
		/// <summary>
		/// Both maps are filled by InitializePGNs. They share eight PGNs; ERC1 and ETC2 appear only
		/// in PerformancePGNs.
		/// </summary>
		public static Dictionary<PGNs, short> MinIntervalPGNs;  //Minimum PGN Intervals for initial subscription
		public static List<PGNs> OnRequestPGNs;
		/// <summary>
		/// RTSPGNs is a subset of OnRequestPGNs. DM1 is the only BAM entry, and it is not in the
		/// on-request list.
		/// </summary>
		public static List<PGNs> RTSPGNs;
		public static List<PGNs> BAMPGNs;
		public const int DefaultPriority = 6;

		public static UInt32 ArbId;
		public static byte RequestedPGNs = 0;
		public const ushort PerformanceInterval = 500;
		/// <summary>
		/// Busy flags around UserPGNs, held as plain static bools rather than locks. Add waits
		/// while a remove is flagged, remove waits while an add is flagged, and the data readers
		/// wait while either flag is set.
		/// </summary>
		private static bool AddingUserPGN = false;
		private static bool RemovingingUserPGN = false;
		#region User PGN Management

		/// <summary>
		/// Appends a (Source, PGN) entry unless that exact pair already exists, in which case it
		/// returns with nothing changed. Example: with 2 entries, Idx is 3, the two old entries are
		/// copied, and the new one goes at index 2.
		/// </summary>
		public static void AddUserPGN(CANData.Sources Source, CANData.PGNs PGN)
		{
			while (RemovingingUserPGN)
			{
				System.Threading.Thread.Sleep(1);
			}
			foreach (UserPGN it in UserPGNs)
			{
				if (it.Source == Source && it.PGN == PGN)
					return;
			}
			AddingUserPGN = true;
			int Idx = UserPGNs.Length + 1;
			UserPGN[] OldPGNs = new UserPGN[Idx];
			Array.Copy(UserPGNs, OldPGNs, UserPGNs.Length);
			OldPGNs[UserPGNs.Length] = new UserPGN(Source, PGN);
			// UserPGNs is reassigned only once the complete new array exists, so a loop already
			// running over the old array keeps its own reference.
			UserPGN[] NewPGNs = new UserPGN[Idx];
			Array.Copy(OldPGNs, NewPGNs, Idx);
			UserPGNs = NewPGNs;
			AddingUserPGN = false;
		}
		/// <summary>
		/// Replaces the store with an empty array once no add is in progress; references already
		/// held to the old array still see the old entries.
		/// </summary>
		public static void RemoveAllUserPGNs()
		{
			while (AddingUserPGN)
			{
				System.Threading.Thread.Sleep(1);
			}
			RemovingingUserPGN = false;
			UserPGNs = new UserPGN[] { };
			RemovingingUserPGN = false;
		}
		/// <summary>
		/// Finds the first entry matching both Source and PGN and rebuilds the array without it.
		/// RemovingingUserPGN also serves as the found marker, so with no match the method returns
		/// with the flag false and the array unchanged.
		/// </summary>
		public static void RemoveUserPGN(CANData.Sources Source, CANData.PGNs PGN)
		{
			while (AddingUserPGN)
			{
				System.Threading.Thread.Sleep(1);
			}
			RemovingingUserPGN = false;
			int Idx = -1;
			for (Idx = 0; Idx < UserPGNs.Length; Idx++)
			{
				if (UserPGNs[Idx].Source == Source && UserPGNs[Idx].PGN == PGN)
				{
					RemovingingUserPGN = true;
					break;
				}
			}
			if (RemovingingUserPGN == false)
				return;
			int NewLength = UserPGNs.Length - 1; 
			UserPGN[] OldPGNs = new UserPGN[NewLength];
			// Example: 4 entries with the match at Idx 1 give NewLength 3; index 0 is copied
			// first, then indexes 2 and 3 fill positions 1 and 2. Idx 0 and Idx equal to
			// NewLength, the last entry, each need only one copy.
			if (Idx == 0)
				Array.Copy(UserPGNs, 1, OldPGNs, 0, NewLength);
			else if (Idx == NewLength)
				Array.Copy(UserPGNs, 0, OldPGNs, 0, NewLength);
			else
			{
				Array.Copy(UserPGNs, 0, OldPGNs, 0, Idx);
				Array.Copy(UserPGNs, Idx + 1, OldPGNs, Idx, NewLength - Idx);
			}
			UserPGN[] NewPGNs = new UserPGN[NewLength];
			Array.Copy(OldPGNs, NewPGNs, NewLength);
			UserPGNs = NewPGNs;
			RemovingingUserPGN = false;
		}
		/// <summary>
		/// Updates the first entry, in array order, whose PGN matches and whose source is PGNSource
		/// or Global, so a Global entry accepts data from any source. The caller's array is stored
		/// by reference and its length is not checked. Returns false when no entry matches, so data
		/// for a PGN never added with AddUserPGN is not kept.
		/// </summary>
		public static bool AddUserPGNData(CANData.Sources PGNSource, CANData.PGNs PGN, byte Priority, byte[] PGNData)
		{
			while (AddingUserPGN || RemovingingUserPGN)
			{
				System.Threading.Thread.Sleep(1);
			}
			foreach (UserPGN it in UserPGNs)
			{
				if (it.Source == PGNSource || it.Source == Sources.Global)
				{
					if (it.PGN == PGN)
					{
						it.Priority = Priority;
						it.Data = PGNData;
						return true;
					}
				}
			}
			return false;
		}
		/// <summary>
		/// Passing Global means only entries stored under Global can match, because the source test
		/// becomes Global or Global.
		/// </summary>
		public static byte[] GetUserPGNData(CANData.PGNs PGN)
		{
			return GetUserPGNData(Sources.Global, PGN);
		}
		/// <summary>
		/// Uses the same matching rule as AddUserPGNData and returns the stored array itself. When
		/// nothing matches it returns a fresh array of eight zero bytes rather than null.
		/// </summary>
		public static byte[] GetUserPGNData(CANData.Sources PGNSource, CANData.PGNs PGN)
		{
			while (AddingUserPGN || RemovingingUserPGN)
			{
				System.Threading.Thread.Sleep(1);
			}
			foreach (UserPGN it in UserPGNs)
			{
				if (it.Source == PGNSource || it.Source == CANData.Sources.Global)
				{
					if (it.PGN == PGN)
						return it.Data;
				}
			}
			return new byte[8];
		}
		#endregion
		/// <summary>
		/// Resets availability and the per-source PGN array, then rebuilds the lookup tables;
		/// UserPGNs and IgnoreCAN keep their values.
		/// </summary>
		public static void Initialize()
		{
			IsAvailable = false;
			SourcePGNs = new SourcePGN[] { };
			InitializePGNs();
		}
		/// <summary>
		/// Creates fresh collections on every call, so calling it again replaces entries instead of
		/// duplicating them.
		/// </summary>
		private static void InitializePGNs()
		{
			OnRequestPGNs = new List<PGNs>();
			OnRequestPGNs.Add(PGNs.AfterTreatmentInfo);
			OnRequestPGNs.Add(PGNs.GaseousFuelConsumption);
			OnRequestPGNs.Add(PGNs.FuelInformation);
			OnRequestPGNs.Add(PGNs.IdleOperation);
			OnRequestPGNs.Add(PGNs.EngineHoursRevolutions);
			OnRequestPGNs.Add(PGNs.CruiseControlSpeedSetup);
			OnRequestPGNs.Add(PGNs.FuelConsumption);
			OnRequestPGNs.Add(PGNs.ComponentId);
			OnRequestPGNs.Add(PGNs.SoftwareId);
			OnRequestPGNs.Add(PGNs.VehicleId);
			OnRequestPGNs.Add(PGNs.J2012DTC);
			OnRequestPGNs.Add(PGNs.DM2);
			OnRequestPGNs.Add(PGNs.DM4);

			BAMPGNs = new List<PGNs>();
			BAMPGNs.Add(PGNs.DM1);

			RTSPGNs = new List<PGNs>();
			RTSPGNs.Add(PGNs.AfterTreatmentInfo);
			RTSPGNs.Add(PGNs.ComponentId);
			RTSPGNs.Add(PGNs.SoftwareId);
			RTSPGNs.Add(PGNs.VehicleId);
			RTSPGNs.Add(PGNs.J2012DTC);
			RTSPGNs.Add(PGNs.DM2);
			RTSPGNs.Add(PGNs.DM4);

			PGNPriorities = new Dictionary<PGNs, byte>();
			PGNPriorities[PGNs.EEC1] = 3;
			PGNPriorities[PGNs.EEC2] = 3;

			PerformancePGNs = new Dictionary<PGNs, short>();
			PerformancePGNs[PGNs.EEC1] = 500;
			PerformancePGNs[PGNs.EEC2] = 500;
			PerformancePGNs[PGNs.VehicleDist] = 1000;
			PerformancePGNs[PGNs.CruiseControlVehSpeed] = 1000;
			PerformancePGNs[PGNs.FuelEconomy] = 1000;
			PerformancePGNs[PGNs.InletExhaustCond] = 1000;
			PerformancePGNs[PGNs.EngineFluidLevPres] = 1000;
			PerformancePGNs[PGNs.AfterTreatmentGas] = 1000;
			PerformancePGNs[PGNs.ERC1] = 1000;
			PerformancePGNs[PGNs.ETC2] = 1000;

			MinIntervalPGNs = new Dictionary<PGNs, short>();
			MinIntervalPGNs[PGNs.EEC1] = 50;
			MinIntervalPGNs[PGNs.EEC2] = 50;
			MinIntervalPGNs[PGNs.VehicleDist] = 100;
			MinIntervalPGNs[PGNs.CruiseControlVehSpeed] = 100;
			MinIntervalPGNs[PGNs.FuelEconomy] = 100;
			MinIntervalPGNs[PGNs.InletExhaustCond] = 500;
			MinIntervalPGNs[PGNs.EngineFluidLevPres] = 500;
			MinIntervalPGNs[PGNs.AfterTreatmentGas] = 500;

			// Several PIDs share one PGN; for example, RPM, PctTorque and DrvPctTorque all map to
			// EEC1.
			PidPGNs = new Dictionary<CommData.PID, PGNs>();

			PidPGNs[CommData.PID.RPM] = PGNs.EEC1;
			PidPGNs[CommData.PID.PctTorque] = PGNs.EEC1;
			PidPGNs[CommData.PID.DrvPctTorque] = PGNs.EEC1;
			PidPGNs[CommData.PID.AccPedPos] = PGNs.EEC2;
			PidPGNs[CommData.PID.PctLoad] = PGNs.EEC2;

			PidPGNs[CommData.PID.Odometer] = PGNs.VehicleDist;
			PidPGNs[CommData.PID.HiResDistance] = PGNs.HiResVehicleDist;
			PidPGNs[CommData.PID.Distance] = PGNs.HiResVehicleDist;

			PidPGNs[CommData.PID.IdleHours] = PGNs.IdleOperation;
			PidPGNs[CommData.PID.IdleFuelUsed] = PGNs.IdleOperation;

			PidPGNs[CommData.PID.TotalHours] = PGNs.EngineHoursRevolutions;

			PidPGNs[CommData.PID.FuelUsed] = PGNs.FuelConsumption;
			PidPGNs[CommData.PID.HiResFuelUsed] = PGNs.HiResFuelConsumption;
			PidPGNs[CommData.PID.GaseousFuelUsed] = PGNs.GaseousFuelConsumption;
			PidPGNs[CommData.PID.DEFTank] = PGNs.DEFTank;

			PidPGNs[CommData.PID.CoolantTemp] = PGNs.EngineTemp;
			PidPGNs[CommData.PID.OilTemp] = PGNs.EngineTemp;

			PidPGNs[CommData.PID.OilPressure] = PGNs.EngineFluidLevPres;
			PidPGNs[CommData.PID.CoolantPressure] = PGNs.EngineFluidLevPres;
			PidPGNs[CommData.PID.CoolantLevel] = PGNs.EngineFluidLevPres;

			PidPGNs[CommData.PID.CruiseControl] = PGNs.CruiseControlVehSpeed;
			PidPGNs[CommData.PID.BrakeSwitch] = PGNs.CruiseControlVehSpeed;
			PidPGNs[CommData.PID.Speed] = PGNs.CruiseControlVehSpeed;
			PidPGNs[CommData.PID.ClutchSwitch] = PGNs.CruiseControlVehSpeed;
			PidPGNs[CommData.PID.ParkingBrake] = PGNs.CruiseControlVehSpeed;

			PidPGNs[CommData.PID.MaxSpeed] = PGNs.CruiseControlSpeedSetup;
			PidPGNs[CommData.PID.FanState] = PGNs.FanDrive;
			PidPGNs[CommData.PID.FuelRate] = PGNs.FuelEconomy;
			PidPGNs[CommData.PID.InstFuelEcon] = PGNs.FuelEconomy;
			PidPGNs[CommData.PID.AvgFuelEcon] = PGNs.FuelEconomy;
			PidPGNs[CommData.PID.ThrottlePos] = PGNs.FuelEconomy;

			PidPGNs[CommData.PID.BarPressure] = PGNs.AmbientConditions;

			PidPGNs[CommData.PID.DPFIntakePressureLoRes] = PGNs.InletExhaustCond;
			PidPGNs[CommData.PID.IntakeTemp] = PGNs.InletExhaustCond;
			PidPGNs[CommData.PID.IntakePressure] = PGNs.InletExhaustCond;
			PidPGNs[CommData.PID.ExhaustTemp] = PGNs.InletExhaustCond;

			PidPGNs[CommData.PID.Charging] = PGNs.VehicleElectricalPower;
			PidPGNs[CommData.PID.RegenInhibit] = PGNs.CabMessage;
			PidPGNs[CommData.PID.RegenForce] = PGNs.CabMessage;

			PidPGNs[CommData.PID.FuelLevel] = PGNs.DashDisplay;
			PidPGNs[CommData.PID.FuelLevelTank1] = PGNs.DashDisplay;
			PidPGNs[CommData.PID.FuelLevelTank2] = PGNs.DashDisplay;

			PidPGNs[CommData.PID.TransTemp] = PGNs.TransmissionFluids;

			PidPGNs[CommData.PID.BrakeAirPressure] = PGNs.Brakes;
			PidPGNs[CommData.PID.AirPressure] = PGNs.AirPressure;

			PidPGNs[CommData.PID.DPFIntakePressureHiRes] = PGNs.AfterTreatmentGas;
			PidPGNs[CommData.PID.AfterTreatmentService] = PGNs.AfterTreatmentService;
			PidPGNs[CommData.PID.AfterTreatmentInfo] = PGNs.AfterTreatmentInfo;

			PidPGNs[CommData.PID.RetarderPercent] = PGNs.ERC1;
			PidPGNs[CommData.PID.RetarderTemp] = PGNs.RetarderFluids;
			PidPGNs[CommData.PID.TransGear] = PGNs.ETC2;
			PidPGNs[CommData.PID.DefConcentration] = PGNs.DEFInfo;
			PidPGNs[CommData.PID.DPFIntakeTemp] = PGNs.AfterTreatmentIntakeGas2;
			PidPGNs[CommData.PID.DPFExhaustTemp] = PGNs.AfterTreatmentOutletGas2;
			PidPGNs[CommData.PID.RegenState] = PGNs.DPFControl;

			PidPGNs[CommData.PID.EngineId] = PGNs.ComponentId;
			PidPGNs[CommData.PID.TruckId] = PGNs.ComponentId;
			PidPGNs[CommData.PID.TransId] = PGNs.ComponentId;
			PidPGNs[CommData.PID.BrakesId] = PGNs.ComponentId;

			PidPGNs[CommData.PID.EngineSoftwareId] = PGNs.SoftwareId;
			PidPGNs[CommData.PID.TruckSoftwareId] = PGNs.SoftwareId;
			PidPGNs[CommData.PID.TransSoftwareId] = PGNs.SoftwareId;
			PidPGNs[CommData.PID.BrakesSoftwareId] = PGNs.SoftwareId;

			PidPGNs[CommData.PID.VIN] = PGNs.VehicleId;

			PidPGNs[CommData.PID.ActiveFaults] = PGNs.DM1; // Multiple Source Addresses
			PidPGNs[CommData.PID.InActiveFaults] = PGNs.DM2; // Multiple Source Addresses
			PidPGNs[CommData.PID.FreezeFrames] = PGNs.DM4; // Multiple Source Addresses

			// Registers the source addresses to use for each PID. A PID not listed here resolves
			// to Global through PIDSources.Sources.
			PidSources = new PIDSources();

			// Engine PGNs
			PidSources.Add(CommData.PID.TotalHours, Sources.Engine);
			PidSources.Add(CommData.PID.IdleHours, Sources.Engine);
			PidSources.Add(CommData.PID.FuelUsed, Sources.Engine);
			PidSources.Add(CommData.PID.IdleFuelUsed, Sources.Engine);
			PidSources.Add(CommData.PID.HiResDistance, Sources.Engine);

			PidSources.Add(CommData.PID.Odometer, Sources.Cab);
			PidSources.Add(CommData.PID.Odometer, Sources.Body);
			PidSources.Add(CommData.PID.Odometer, Sources.Instruments);

			// ActiveFaults is registered explicitly as Global, which is the same result the
			// fallback would give.
			PidSources.Add(CommData.PID.ActiveFaults, Sources.Global);

			PidSources.Add(CommData.PID.EngineId, Sources.Engine);

			PidSources.Add(CommData.PID.TruckId, Sources.Cab);
			PidSources.Add(CommData.PID.TruckId, Sources.Body);

			PidSources.Add(CommData.PID.TransId, Sources.Transmission);
			PidSources.Add(CommData.PID.BrakesId, Sources.Brakes);

			PidSources.Add(CommData.PID.EngineSoftwareId, Sources.Engine);

			PidSources.Add(CommData.PID.TruckSoftwareId, Sources.Cab);
			PidSources.Add(CommData.PID.TruckSoftwareId, Sources.Body);

			PidSources.Add(CommData.PID.TransSoftwareId, Sources.Transmission);
			PidSources.Add(CommData.PID.BrakesSoftwareId, Sources.Brakes);

			PidSources.Add(CommData.PID.VIN, Sources.Engine);
			PidSources.Add(CommData.PID.VIN, Sources.Cab);
			PidSources.Add(CommData.PID.VIN, Sources.Body);

			PidSources.Add(CommData.PID.InActiveFaults, Sources.Engine);
			PidSources.Add(CommData.PID.InActiveFaults, Sources.Cab);
			PidSources.Add(CommData.PID.InActiveFaults, Sources.Body);
			PidSources.Add(CommData.PID.InActiveFaults, Sources.Instruments);
			PidSources.Add(CommData.PID.InActiveFaults, Sources.Transmission);
			PidSources.Add(CommData.PID.InActiveFaults, Sources.Brakes);

			PidSources.Add(CommData.PID.FreezeFrames, Sources.Engine);
			PidSources.Add(CommData.PID.FreezeFrames, Sources.Cab);
			PidSources.Add(CommData.PID.FreezeFrames, Sources.Body);
			PidSources.Add(CommData.PID.FreezeFrames, Sources.Instruments);
			PidSources.Add(CommData.PID.FreezeFrames, Sources.Transmission);
			PidSources.Add(CommData.PID.FreezeFrames, Sources.Brakes);

			PidSources.Add(CommData.PID.AfterTreatmentInfo, Sources.Engine);
			PidSources.Add(CommData.PID.AfterTreatmentInfo, Sources.Cab);
			PidSources.Add(CommData.PID.AfterTreatmentInfo, Sources.Body);
			PidSources.Add(CommData.PID.AfterTreatmentInfo, Sources.Instruments);
			PidSources.Add(CommData.PID.AfterTreatmentInfo, Sources.AfterTreatment);

			PidSources.Add(CommData.PID.J2012Faults, Sources.Engine);
			PidSources.Add(CommData.PID.J2012Faults, Sources.Cab);
			PidSources.Add(CommData.PID.J2012Faults, Sources.Body);
			PidSources.Add(CommData.PID.J2012Faults, Sources.Instruments);
			PidSources.Add(CommData.PID.J2012Faults, Sources.Transmission);
			PidSources.Add(CommData.PID.J2012Faults, Sources.Brakes);
		}

		/// <summary>
		/// Empties only SourcePGNs; the lookup tables and UserPGNs stay as they are.
		/// </summary>
		public static void CleanPGNs()
		{
			SourcePGNs = new SourcePGN[] { };
		}
	}
}
