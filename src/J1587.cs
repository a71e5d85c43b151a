/*
 * Turns J1587 bus messages, each a MID, a PID and its data bytes, into readings stored in
 * J1587Filter and in the shared TruckData in Data. Initialize must run first: it resets the flags,
 * rebuilds the lookup tables (CommData.PID to J1587 entries, and the MID filter in ValidMIDs) and
 * initializes Data. ProcessPid is the entry point for each received parameter. Single-byte and
 * multi-byte values are scaled directly. Component ids and diagnostics are passed to helper
 * methods. Multi-section PIDs are collected in MidPids until the last section arrives, then joined
 * and decoded again by UpdateMSPidPGN.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace FennoVan
{
	public class J1587
	{
		public enum MIDs
		{
			Global = 0,
			Engine = 128,
			Transmission = 130,
			Brakes = 136,
			Instruments = 140,
			VehicleManagement = 142,
			ClimateControl = 146,
			DriverInfo = 171,
			Body = 249,
            /// <summary>
            /// Cab and AfterTreatment share the value -1, so they compare equal, and a switch can
            /// list only one of them as a case label.
            /// </summary>
            Cab = -1,
            AfterTreatment  = -1,
		}

		public enum PIDs
		{
			CruiseSwitches       = 41,
			FaultLamps           = 44,
			ThrottlePos          = 51,
			PctTorque            = 68,
			ParkingBrake         = 70,
			MaxSpeed             = 74,
			Speed                = 84,
			CruiseControl        = 85,
			CruiseSetSpeed       = 86,
			AccPedPos            = 91,
			PctLoad              = 92,
			FuelLevel            = 96,
			OilPressure          = 100,
			IntakePressure       = 102,
			IntakeTemp           = 105,
			BarPressure          = 108,
			CoolantPressure      = 109,
			CoolantTemp          = 110,
			CoolantLevel         = 111,
			BrakeAppPressure     = 116,
			BrakePrimaryPressure = 117,
			BrakeSecondaryPressure = 118,
			Charging             = 168,
			OilTemp              = 175,
			TransTemp            = 177,
			FuelRate             = 183,
			InstFuelEcon         = 184,
			AvgFuelEcon          = 185,
			RPM                  = 190,
			MultiSection         = 192,
			Diagnostics          = 194,
			ClearFault           = 195,
			ClearFaultResponse   = 196,
			SoftwareId           = 234,
			IdleHours            = 235,
			IdleFuelUsed         = 236,
			VIN                  = 237,
			ComponentId          = 243,
			Distance             = 245,
			TotalHours           = 247,
			FuelUsed             = 250,
			GlobalRequest        = 0x00,
			/// <summary>
			/// SpecificRequest is 128, the same number as MIDs.Engine, but the two enums are
			/// separate types.
			/// </summary>
			SpecificRequest      = 0x80,
		}

        /// <summary>
        /// One J1587 parameter that a CommData.PID maps to. OnRequest marks entries that
        /// InitializePids registers with the flag set, as opposed to ones registered through the
        /// three-argument overload.
        /// </summary>
        public class J1587PID
        {
            public MIDs MID;
            public PIDs PID;
            public bool OnRequest;

            public J1587PID(MIDs MID, PIDs Pid, bool OnRequest)
            {
                this.MID = MID;
                this.PID = Pid;
                this.OnRequest = OnRequest;
            }
        }
        
        /// <summary>
        /// Used as a scratch variable by InitializePid, so after initialization it refers to
        /// whichever list was touched last.
        /// </summary>
        public static ArrayList J1587Pids;
        /// <summary>
        /// Holds only ClimateControl until InitializePids replaces it with the eight-MID list.
        /// </summary>
        public static byte[] ValidMIDs = new byte[] { (byte)MIDs.ClimateControl };
        /// <summary>
        /// Key is a CommData.PID and the value is an ArrayList of J1587PID. One key can hold
        /// several entries, and one J1587 PID can sit under several keys.
        /// </summary>
        public static Hashtable J1939Pids = new Hashtable();
        /// <summary>
        /// Holds the multi-section packets received so far. The key is MID * 1000 + target PID, so
        /// MID 128 with PID 243 gives 128243.
        /// </summary>
        private static Hashtable MidPids = new Hashtable();

		/// <summary>
		/// Initialize resets both flags to false; nothing else in this class writes them.
		/// </summary>
		public static bool IsAvailable = false;
		public static bool IsRestarting = false;
		public static TruckData Data = new TruckData();
		/// <summary>
		/// Shared scratch fields for UpdateMSPids. Because they are static, every call reuses the
		/// same references.
		/// </summary>
		private static MultiSectionPid MSPid;
		private static ArrayList MSPids;

		/// <summary>
		/// Written from byte 1 of a ClearFaultResponse parameter, and only when DataLength exceeds
		/// 1.
		/// </summary>
		public static byte ClearFaultsResponse;
		public static bool IgnoreJ1708;
		private static Truck PrevTruck;

		/// <summary>
		/// One section of a multi-section PID. PacketNo and NofPackets are 1-based. PidLength is
		/// filled only for section 1, which carries the total length.
		/// </summary>
		private class MultiSectionPid
		{
			public byte Pid;
			public byte PacketNo;
			public byte NofPackets;
			public byte PidLength;
			public byte[] Data;
		}


		/// <summary>
		/// Maps a MID to a one-byte source number. Global and any unlisted MID both give 255; for
		/// example, Transmission gives 3.
		/// </summary>
		public static byte GetSource(MIDs MID)
		{
			switch (MID)
			{
				case MIDs.Engine:
					return 0;
				case MIDs.Transmission:
					return 3;
				case MIDs.Cab:
				case MIDs.VehicleManagement:
					return 49;
				case MIDs.Global:
					return 255;
				case MIDs.Brakes:
					return 11;
				case MIDs.Body:
					return 33;
				case MIDs.Instruments:
					return 23;
				case MIDs.ClimateControl:
					return 25;
				default:
					return 255;
			}
		}

		public const int FaultCodeBase = 9000;

		/// <summary>
		/// Rebuilt on every InitializePids call with values of 500 or 1000 per PID.
		/// </summary>
		public static Dictionary<PIDs, short> PerformancePIDs;

		public static void Initialize()
		{
			IsAvailable = false;
			IsRestarting = false;

			// Tables go first, then Data, so Data.Initialize runs after the PID lists are in
			// place.
			InitializePids();
			Data.Initialize();
		}

		private static void InitializePids()
		{
            // Clearing first keeps a repeated Initialize from appending duplicate J1587PID entries
            // to existing lists.
            J1939Pids.Clear();
            MidPids.Clear();

            // Set bus listen mids
            ValidMIDs = new byte[8];
            // The eight bytes equal the enum values Engine, Transmission, Brakes, Instruments,
            // VehicleManagement, ClimateControl, DriverInfo and Body (0x80 = 128 … 0xF9 = 249).
            ValidMIDs[0] = 0x80;
            ValidMIDs[1] = 0x82;
            ValidMIDs[2] = 0x88;
            ValidMIDs[3] = 0x8C;
            ValidMIDs[4] = 0x8E;
            ValidMIDs[5] = 0x92;
            ValidMIDs[6] = 0xAB;
            ValidMIDs[7] = 0xF9;

			InitializePid((CommData.PID)62, MIDs.Engine, PIDs.ThrottlePos);
			InitializePid((CommData.PID)53, MIDs.Engine, PIDs.ParkingBrake);
			InitializePid((CommData.PID)18, MIDs.Engine, PIDs.Speed);
			InitializePid((CommData.PID)19, MIDs.Engine, PIDs.MaxSpeed);
			InitializePid((CommData.PID)20, MIDs.Engine, PIDs.CruiseControl);
			// Key 20 now holds both CruiseControl and CruiseSetSpeed. CruiseControl is also
			// registered under keys 51 and 54.
			InitializePid((CommData.PID)20, MIDs.Engine, PIDs.CruiseSetSpeed);
			InitializePid((CommData.PID)51, MIDs.Engine, PIDs.CruiseControl);
			InitializePid((CommData.PID)54, MIDs.Engine, PIDs.CruiseControl);
			InitializePid((CommData.PID)61, MIDs.Engine, PIDs.AccPedPos);
			InitializePid((CommData.PID)58, MIDs.Engine, PIDs.PctLoad);
			InitializePid((CommData.PID)59, MIDs.Engine, PIDs.PctTorque);
			InitializePid((CommData.PID)36, MIDs.Global, PIDs.FuelLevel);
			InitializePid((CommData.PID)48, MIDs.Engine, PIDs.OilPressure);
			InitializePid((CommData.PID)50, MIDs.Engine, PIDs.IntakePressure);
			InitializePid((CommData.PID)49, MIDs.Engine, PIDs.BarPressure);
			InitializePid((CommData.PID)44, MIDs.Engine, PIDs.IntakeTemp);
			InitializePid((CommData.PID)41, MIDs.Engine, PIDs.CoolantTemp);
			InitializePid((CommData.PID)42, MIDs.Engine, PIDs.CoolantLevel);
			InitializePid((CommData.PID)43, MIDs.Engine, PIDs.CoolantPressure);
			InitializePid((CommData.PID)52, MIDs.Engine, PIDs.BrakeAppPressure);
			// Key 52 collects three brake pressure entries in call order: application, primary,
			// secondary.
			InitializePid((CommData.PID)52, MIDs.Engine, PIDs.BrakePrimaryPressure);
			InitializePid((CommData.PID)52, MIDs.Engine, PIDs.BrakeSecondaryPressure);
			InitializePid((CommData.PID)63, MIDs.Engine, PIDs.Charging);
			InitializePid((CommData.PID)46, MIDs.Engine, PIDs.OilTemp);
			InitializePid((CommData.PID)47, MIDs.Global, PIDs.TransTemp);
			InitializePid((CommData.PID)35, MIDs.Engine, PIDs.FuelRate);
			InitializePid((CommData.PID)34, MIDs.Engine, PIDs.InstFuelEcon);
			InitializePid((CommData.PID)33, MIDs.Engine, PIDs.AvgFuelEcon);
			InitializePid((CommData.PID)17, MIDs.Engine, PIDs.RPM);
			InitializePid((CommData.PID)22, MIDs.Global, PIDs.Distance);
			// Engine pids on request
			InitializePid((CommData.PID)19, MIDs.Engine, PIDs.MaxSpeed,    true);
			InitializePid((CommData.PID)40, MIDs.Engine, PIDs.IdleHours,   true);
			InitializePid((CommData.PID)39, MIDs.Engine, PIDs.TotalHours,  true);
			InitializePid((CommData.PID)27, MIDs.Engine, PIDs.IdleFuelUsed,true);
			InitializePid((CommData.PID)24, MIDs.Engine, PIDs.FuelUsed,    true);
			InitializePid((CommData.PID)16, MIDs.Engine, PIDs.VIN,         true);
			InitializePid((CommData.PID)8,  MIDs.Engine, PIDs.ComponentId, true);
			InitializePid((CommData.PID)12, MIDs.Engine, PIDs.SoftwareId,  true);
			// Body/VehicleMgmt/Instruments pids on request
			InitializePid((CommData.PID)9,  MIDs.Body,   PIDs.ComponentId, true);
			InitializePid((CommData.PID)9,  MIDs.VehicleManagement, PIDs.ComponentId, true);
			InitializePid((CommData.PID)9,  MIDs.Instruments, PIDs.ComponentId, true);
			InitializePid((CommData.PID)13, MIDs.Body,   PIDs.SoftwareId,  true);
			InitializePid((CommData.PID)13, MIDs.VehicleManagement, PIDs.SoftwareId, true);
			InitializePid((CommData.PID)13, MIDs.Instruments, PIDs.SoftwareId, true);
			// Brake component id on request
			InitializePid((CommData.PID)11, MIDs.Brakes, PIDs.ComponentId, true);
			InitializePid((CommData.PID)15, MIDs.Brakes, PIDs.SoftwareId,  true);
			// Defaults
			InitializePid((CommData.PID)65, MIDs.Global, PIDs.Diagnostics);
			InitializePid((CommData.PID)65, MIDs.Global, PIDs.FaultLamps);
			InitializePid((CommData.PID)65, MIDs.Global, PIDs.ClearFaultResponse);
			InitializePid((CommData.PID)67, MIDs.Global, PIDs.Diagnostics);
			InitializePid((CommData.PID)67, MIDs.Global, PIDs.FaultLamps);
			InitializePid((CommData.PID)67, MIDs.Global, PIDs.ClearFaultResponse);

			PerformancePIDs = new System.Collections.Generic.Dictionary<PIDs, short>();
			PerformancePIDs[PIDs.ThrottlePos] = 1000;
			PerformancePIDs[PIDs.Speed] = 500;
			PerformancePIDs[PIDs.CruiseControl] = 1000;
			PerformancePIDs[PIDs.AccPedPos] = 500;
			PerformancePIDs[PIDs.PctLoad] = 500;
			PerformancePIDs[PIDs.BrakeAppPressure] = 500;
			PerformancePIDs[PIDs.FuelRate] = 1000;
			PerformancePIDs[PIDs.InstFuelEcon] = 1000;
			PerformancePIDs[PIDs.RPM] = 500;
		}

        /// <summary>
        /// Shorthand that registers the entry with OnRequest false.
        /// </summary>
        private static void InitializePid( CommData.PID CommData_Pid, MIDs MID, PIDs Pid)
		{
            InitializePid(CommData_Pid, MID, Pid, false);
		}

        private static void InitializePid(CommData.PID CommData_Pid, MIDs MID, PIDs PID, bool OnRequest)
        {
            // If pid is not a member of the protocol pids add a new record otherwise update existing
            J1587PID NewPid = new J1587PID(MID, PID, OnRequest);
            // On the first use of a key a new list is created. Later uses append to the stored
            // list, so writing it back into the table changes nothing.
            if (!J1939Pids.Contains(CommData_Pid))
            {
                J1587Pids = new ArrayList();
                J1587Pids.Add(NewPid);
                J1939Pids.Add(CommData_Pid, J1587Pids);
            }
            else
            {
                J1587Pids = (ArrayList)J1939Pids[CommData_Pid];
                J1587Pids.Add(NewPid);
                J1939Pids[CommData_Pid] = J1587Pids;
            }
        }


		/// <summary>
		/// Builds the MID filter bytes. Byte 0 is the constant 210 and byte 1 is the MID count,
		/// followed by the MIDs; with the eight MIDs set by InitializePids the result is ten bytes.
		/// </summary>
		public static byte[] AddValidMIDs()
		{
            // No valid mids means listen everything
            if (ValidMIDs.Length == 0)
                return new byte[0];

            int index;
            byte[] bytes = new byte[ValidMIDs.Length + 2];
            bytes[0] = 210;
            bytes[1] = (byte)ValidMIDs.Length;
            for (index = 0; index < ValidMIDs.Length; index++)
            {
                bytes[index + 2] = ValidMIDs[index];
            }
            return bytes;
		}

        /// <summary>
        /// Returns true only when a value was decoded and stored. Unlisted PIDs, the not-available
        /// markers (0xFF, or all-FF checked by IsHexFF16/32) and any exception all fall through to
        /// false.
        /// </summary>
        public static bool ProcessPid(byte MID, int PID, byte DataLength, byte[] MIDData)
		{
			try
			{
				switch ((PIDs)PID)
				{
				    case PIDs.RPM:
						// Raw 16-bit value times 0.25, truncated to short; a raw 4800 gives 1200.
						if (!Helper.IsHexFF16(MIDData))
						{
							J1587Filter.RPM = (short)(Helper.CAN2Int16(MIDData) * 0.25f);
							return true;
						}
					    break;
				    case PIDs.Speed:
					    if (MIDData[0] != 0xFF)
						{
							// The cast truncates: a raw 100 gives 80.5, stored as 80.
							J1587Filter.Speed = (short)(MIDData[0] * 0.805f);
							return true;
						}
					    break;
				    case PIDs.MaxSpeed:
					    if (MIDData[0] != 0xFF)
						{
							J1587Filter.LoResMaxSpeed = (short)(MIDData[0] * 0.805f);
							return true;
						}
					    break;
				    case PIDs.Distance:
					    // The same PID goes to Distance when sent by the engine and to Odometer
					    // for any other MID.
					    if (MID == (byte)MIDs.Engine)
						{
							if (!Helper.IsHexFF32(MIDData))
							{
								J1587Filter.Distance = Helper.CAN2Int32(MIDData) * 0.161f;
								return true;
							}
						}
						else
						{
							if (!Helper.IsHexFF32(MIDData))
							{
								J1587Filter.Odometer = Helper.CAN2Int32(MIDData) * 0.161f;
								return true;
							}
						}
					    break;
				    case PIDs.OilTemp:
					    if (!Helper.IsHexFF16(MIDData))
						{
							// The 16-bit raw value is scaled by 0.25 and cast to ushort before the
							// temperature conversion, so the fractional part is dropped.
							J1587Filter.OilTemp = Helper.FarenheitToCelcius((ushort)(Helper.CAN2Int16(MIDData) * 0.25f));
							return true;
						}
					    break;
				    case PIDs.TransTemp:
					    if (!Helper.IsHexFF16(MIDData))
						{
							J1587Filter.TransTemp = Helper.FarenheitToCelcius((ushort)(Helper.CAN2Int16(MIDData) * 0.25f));
							return true;
						}
					    break;
				    case PIDs.IntakeTemp:
					    if (MIDData[0] != 0xFF)
						{
							J1587Filter.IntakeTemp = Helper.FarenheitToCelcius(MIDData[0]);
							return true;
						}
					    break;
				    case PIDs.OilPressure:
					    if (MIDData[0] != 0xFF)
						{
							// A raw 50 gives 172.5, truncated to 172.
							J1587Filter.OilPressure = (short)(MIDData[0] * 3.45f);
							return true;
						}
					    break;
				    case PIDs.IntakePressure:
					    if (MIDData[0] != 0xFF)
						{
							J1587Filter.IntakePressure = MIDData[0] * 0.862f;
							return true;
						}
					    break;
				    case PIDs.BarPressure:
					    if (MIDData[0] != 0xFF)
						{
							J1587Filter.BarPressure = MIDData[0] * 0.431f;
							return true;
						}
					    break;
				    case PIDs.CoolantLevel:
					    if (MIDData[0] != 0xFF)
						{
							// A raw 200 gives 100.
							J1587Filter.CoolantLevel = (short)(MIDData[0] * 0.5f);
							return true;
						}
					    break;
				    case PIDs.CoolantTemp:
					    if (MIDData[0] != 0xFF)
						{
							J1587Filter.CoolantTemp = Helper.FarenheitToCelcius(MIDData[0]);
							return true;
						}
					    break;
				    case PIDs.CoolantPressure:
					    if (MIDData[0] != 0xFF)
						{
							J1587Filter.CoolantPressure = MIDData[0] * 0.862f;
							return true;
						}
					    break;
				    case PIDs.FuelLevel:
					    if (MIDData[0] != 0xFF)
						{
							J1587Filter.FuelLevel = MIDData[0] * 0.5f;
							return true;
						}
					    break;
				    case PIDs.FuelUsed:
					    if (!Helper.IsHexFF32(MIDData))
						{
							J1587Filter.NormalFuelUsed = Helper.CAN2Int32(MIDData) * 0.473f;
							return true;
						}
					    break;
				    case PIDs.IdleFuelUsed:
					    if (!Helper.IsHexFF32(MIDData))
						{
							J1587Filter.IdleFuelUsed = Helper.CAN2Int32(MIDData) * 0.473f;
							return true;
						}
					    break;
				    case PIDs.FuelRate:
					    if (!Helper.IsHexFF16(MIDData))
						{
							// The result is kept as a float, so no truncation; a raw 100 gives
							// 5.9.
							J1587Filter.FuelRate = Helper.CAN2Int16(MIDData) * 0.059f;
							return true;
						}
					    break;
				    case PIDs.InstFuelEcon:
					    if (!Helper.IsHexFF16(MIDData))
						{
							J1587Filter.InstFuelEcon = Helper.CAN2Int16(MIDData) * 0.00166072f;
							return true;
						}
					    break;
				    case PIDs.AvgFuelEcon:
					    if (!Helper.IsHexFF16(MIDData))
						{
							J1587Filter.AvgFuelEcon = Helper.CAN2Int16(MIDData) * 0.00166072f;
							return true;
						}
					    break;
					case PIDs.TotalHours:
						if (!Helper.IsHexFF32(MIDData))
						{
							// A raw 20 gives 1.0.
							J1587Filter.TotalHours = Helper.CAN2Int32(MIDData) * 0.05f;
							return true;
						}
						break;
					case PIDs.IdleHours:
					    if (!Helper.IsHexFF32(MIDData))
						{
							J1587Filter.IdleHours = Helper.CAN2Int32(MIDData) * 0.05f;
							return true;
						}
					    break;
				    case PIDs.BrakeAppPressure:
					    if (MIDData[0] != 0xFF)
						{
							J1587Filter.BrakeApplicationPressure = MIDData[0] * 4.14f;
							return true;
						}
					    break;
				    case PIDs.BrakePrimaryPressure:
					    if (MIDData[0] != 0xFF)
						{
							J1587Filter.Brake1AirPressure = MIDData[0] * 4.14f;
							return true;
						}
					    break;
				    case PIDs.BrakeSecondaryPressure:
					    if (MIDData[0] != 0xFF)
						{
							J1587Filter.Brake2AirPressure = MIDData[0] * 4.14f;
							return true;
						}
					    break;
				    case PIDs.PctLoad:
					    if (MIDData[0] != 0xFF)
						{
							J1587Filter.PctLoad = (short)(MIDData[0] * 0.5f);
							return true;
						}
					    break;
				    case PIDs.PctTorque:
					    if (MIDData[0] != 0xFF)
						{
							J1587Filter.PctTorque = (short)(MIDData[0] * 0.5f);
							return true;
						}
					    break;
				    case PIDs.CruiseControl:
						// Each of the eight bits is cast to SwitchState and stored unless it
						// equals SwitchState.NA. Bit 0x01 is the cruise switch and bit 0x80 is
						// cruise active. This case returns true whatever was stored.
						SwitchState tmpVal = (SwitchState)(MIDData[0] & 0x01);
						if (tmpVal != SwitchState.NA)
							Data.CruiseSwitch = tmpVal;
						tmpVal = (SwitchState)((MIDData[0] & 0x02) >> 1);
						if (tmpVal != SwitchState.NA)
							Data.CruiseSet = tmpVal;
						tmpVal = (SwitchState)((MIDData[0] & 0x04) >> 2);
						if (tmpVal != SwitchState.NA)
							Data.CruiseCoast = tmpVal;
						tmpVal = (SwitchState)((MIDData[0] & 0x08) >> 3);
						if (tmpVal != SwitchState.NA)
							Data.CruiseResume = tmpVal;
						tmpVal = (SwitchState)((MIDData[0] & 0x10) >> 4);
						if (tmpVal != SwitchState.NA)
							Data.CruiseAccel = tmpVal;
						tmpVal = (SwitchState)((MIDData[0] & 0x20) >> 5);
						if (tmpVal != SwitchState.NA)
							Data.BrakeSwitch = tmpVal;
						tmpVal = (SwitchState)((MIDData[0] & 0x40) >> 6);
						if (tmpVal != SwitchState.NA)
							Data.ClutchSwitch = tmpVal;
						tmpVal = (SwitchState)((MIDData[0] & 0x80) >> 7);
						if (tmpVal != SwitchState.NA)
							Data.CruiseActive = tmpVal;
						return true;
					case PIDs.CruiseSetSpeed:
						if (MIDData[0] != 0xFF)
						{
							J1587Filter.CruiseSpeed = (short)(MIDData[0] * 0.805f);
							return true;
						}
					    break;
				    case PIDs.VIN:
						// Only the first engine VIN is taken. Byte 0 is skipped and the rest is
						// converted and trimmed; later VIN messages return false.
						if (Data.EngineVIN == "NA")
						{
							byte[] tdata = new byte[MIDData.Length - 1];
							Array.Copy(MIDData, 1, tdata, 0, tdata.Length);
							Data.EngineVIN = Helper.CAN2String(tdata).Trim();
							return true;
						}
					    break;
				    case PIDs.ComponentId:
						return UpdateComponentId(MID, DataLength, MIDData);
				    case PIDs.Diagnostics:
						// Index 1 asks UpdateDiagnostics to test whether byte 0 is a byte count.
						return UpdateDiagnostics(MID, DataLength, MIDData, 1);
				    case PIDs.ClearFaultResponse:
					    // The response byte is kept, but the method still reports false.
					    if (DataLength > 1)
							ClearFaultsResponse = MIDData[1];
					    return false;
				    // Nothing is stored for fault lamps, and the case reports false.
				    case PIDs.FaultLamps:
						var byte0 = MIDData[0];
						return false;
				    case PIDs.AccPedPos:
					    if (MIDData[0] != 0xFF)
						{
							// A raw 250 gives 100.
							J1587Filter.AccPedPos = (short)(MIDData[0] * 0.4f);
							return true;
						}
					    break;
				    case PIDs.ThrottlePos:
					    if (MIDData[0] != 0xFF)
						{
							J1587Filter.ThrottlePos = (short)(MIDData[0] * 0.4f);
							return true;
						}
					    break;
				    case PIDs.ParkingBrake:
						// Only bit 0 is read here, unlike the eight bits decoded for cruise
						// control.
						SwitchState tmpVal2 = (SwitchState)(MIDData[0] & 0x01);
						if (tmpVal2 != SwitchState.NA)
						{
							Data.ParkBrakeSwitch = tmpVal2;
							return true;
						}
					    break;
				    case PIDs.Charging:
					    if (!Helper.IsHexFF16(MIDData))
						{
							// A raw 280 gives 14.0.
							J1587Filter.BatteryPotential = Helper.CAN2Int16(MIDData) * 0.05f;
							return true;
						}
					    break;
				    case PIDs.MultiSection:
					    return UpdateMSPids(MID, DataLength, MIDData);
				}
			}
			catch
			{
			}
			return false;
		}

		/// <summary>
		/// Byte 0 is the target PID. The low nibble of byte 1 is the section index and the high
		/// nibble is the last index, both 0-based. Section 1 adds a length byte. Returns false
		/// while sections are still missing, and true when a sequence is dropped or decoded.
		/// Exceptions return false.
		/// </summary>
		private static bool UpdateMSPids(byte MID, byte DataLength, byte[] MIDData)
		{
			MSPid = new MultiSectionPid();

			try
			{
				MSPid.Pid = MIDData[0];
				// A byte 1 of 0x21 gives PacketNo 2 and NofPackets 3.
				MSPid.PacketNo = (byte)((MIDData[1] & 0x0F) + 1);
				MSPid.NofPackets = (byte)((MIDData[1] >> 4) + 1);

				byte Offset = 2;
				if (MSPid.PacketNo == 1)
				{
					MSPid.PidLength = MIDData[2];
					Offset = 3;
				}

				MSPid.Data = new byte[MIDData.Length - Offset];
				Array.Copy(MIDData, Offset, MSPid.Data, 0, MSPid.Data.Length);

				uint PidKey = (uint)(MID * 1000 + MSPid.Pid);

				// Save the packets
				if (MidPids.Contains(PidKey))
				{
					MSPids = (ArrayList)MidPids[PidKey];
					bool found = false;
					// A section matching an already stored one on PID, number and count is
					// ignored, so a repeated packet does not enter the list twice.
					foreach (MultiSectionPid spid in MSPids)
					{
						if (spid.Pid == MSPid.Pid && spid.PacketNo == MSPid.PacketNo && spid.NofPackets == MSPid.NofPackets)
						{
							found = true;
							break;
						}
					}
					if (!found)
					{
						MSPids.Add(MSPid);
						MidPids[PidKey] = MSPids;
					}
				}
				else
				{
					MSPids = new ArrayList();
					MSPids.Add(MSPid);
					MidPids.Add(PidKey, MSPids);
				}

				// If all the data arrived process it
				if (MSPid.PacketNo == MSPid.NofPackets)
				{
					int MultiSectionDataLength = 0;
					byte CompletePacketCounter = 0;
					byte PidLength = 0;
					// Sections are joined into a fixed 239-byte buffer. More data than that makes
					// Array.Copy throw, which the catch turns into false.
					byte[] MultiSectionData = new byte[239];

					MSPids = (ArrayList)MidPids[PidKey];
					foreach (MultiSectionPid sspid in MSPids)
					{
						CompletePacketCounter++;
						// The list is in arrival order, so entry n must be section n. Arrival 1, 3
						// fails at the second entry, and the stored sections are discarded.
						if (CompletePacketCounter != sspid.PacketNo)
						{
							MidPids.Remove(PidKey);
							return true;
						}
						if (sspid.PacketNo == 1)
						{
							PidLength = sspid.PidLength;
							Array.Copy(sspid.Data, 0, MultiSectionData, 0, sspid.Data.Length);
							MultiSectionDataLength = sspid.Data.Length;
						}
						else
						{
							Array.Copy(sspid.Data, 0, MultiSectionData, MultiSectionDataLength, sspid.Data.Length);
							MultiSectionDataLength += sspid.Data.Length;
						}
					}

					// Removing the key lets the next transmission of this PID start with an empty
					// list.
					MidPids.Remove(PidKey);
					// The whole 239-byte buffer is passed along, and PidLength from section 1
					// tells the decoder how much of it is valid.
					return UpdateMSPidPGN(MID, MSPid.Pid, PidLength, MultiSectionData);
				}
			}
			catch (Exception)
			{
			}
			return false;
		}

		/// <summary>
		/// Decodes a reassembled multi-section PID. DataLength is the length byte from section 1,
		/// and MIDData is the joined buffer.
		/// </summary>
		private static bool UpdateMSPidPGN(byte MID, int Pid, byte DataLength, byte[] MIDData)
		{
			switch ((PIDs)Pid)
			{
			case PIDs.VIN:
				// Unlike the single-message path, this stores the VIN every time and does not trim
				// it.
				if (MID == (byte)MIDs.Engine)
					Data.EngineVIN = Helper.CAN2String(MIDData, DataLength);
				else
					Data.CabBodyVIN = Helper.CAN2String(MIDData, DataLength);
				return true;
			case PIDs.Diagnostics:
				// Index 0 because the joined data has no leading count byte to test.
				return UpdateDiagnostics(MID, DataLength, MIDData, 0);
			case PIDs.ComponentId:
				// A zero byte is prepended because UpdateComponentId always drops byte 0. A length
				// of 20 gives 21 bytes here and 20 again after the strip.
				byte[] cdata = new byte[DataLength + 1];
				Array.Copy(MIDData, 0, cdata, 1, DataLength);
				return UpdateComponentId(MID, (byte)(DataLength + 1), cdata);
			}
			return false;
		}

		/// <summary>
		/// Drops byte 0 and sends the remaining DataLength - 1 bytes to the part object for the
		/// MID. DataLength 0 gives a negative array size, which throws, and both callers catch
		/// that. MIDs not listed, such as ClimateControl, return false.
		/// </summary>
		private static bool UpdateComponentId(byte MID, byte DataLength, byte[] MIDData)
		{
			byte[] tdata = new byte[DataLength - 1];
			Array.Copy(MIDData, 1, tdata, 0, tdata.Length);

			switch ((MIDs)MID)
			{
			case MIDs.Instruments:
			case MIDs.VehicleManagement:
			case MIDs.Cab:
			case MIDs.Body:
				Data.CabBody.Update(tdata);
				return true;
			case MIDs.Brakes:
				Data.Brakes.Update(tdata);
				return true;
			case MIDs.Transmission:
				Data.Transmission.Update(tdata);
				return true;
			case MIDs.Engine:
				Data.Engine.Update(tdata);
				return true;
			}
			return false;
		}

	    /// <summary>
	    /// The MID picks the source recorded with each fault, and unlisted MIDs count as Engine.
	    /// Each entry is a code byte and a bits byte, plus an occurrence byte when bit 0x80 is set.
	    /// Returns true once parsing finishes, including when DataLength is 0, and false on any
	    /// exception.
	    /// </summary>
	    private static bool UpdateDiagnostics(byte MID, byte DataLength, byte[] MIDData, byte Index)
		{
		    int spn;
			
		    CANData.Sources src;
			switch ((MIDs)MID)
		    {
			    case MIDs.Cab:
			    case MIDs.VehicleManagement:
				    src = CANData.Sources.Cab;
				    break;
			    case MIDs.Engine:
				    src = CANData.Sources.Engine;
				    break;
			    case MIDs.Brakes:
				    src = CANData.Sources.Brakes;
				    break;
			    case MIDs.Transmission:
				    src = CANData.Sources.Transmission;
				    break;
				case MIDs.Body:
					src = CANData.Sources.Body;
					break;
				case MIDs.Instruments:
					src = CANData.Sources.Instruments;
					break;
				case MIDs.ClimateControl:
					src = CANData.Sources.ClimateControl;
					break;
				default:
				    src = CANData.Sources.Engine;
				    break;
		    }

		    try
			{
				if (DataLength > 0)
				{
					// Check whether the first byte is a count of the bytes that follow
					if (Index == 1)
					{
						if (MIDData[0] == MIDData.Length - 1)
						{
							// Walks the entries from index 1. If they end exactly at DataLength,
							// byte 0 was a count and parsing starts at 1. For [4, 0x10, 0x05,
							// 0x20, 0x03] the walk ends at 5, so Index becomes 1.
							while (Index < DataLength - 1)
							{
								Index++;
								byte checkBits = MIDData[Index++];
								if ((byte)(checkBits & 0x80) > 0)
									Index++;
							}
							if (Index == DataLength)
								Index = 1;
							else
								Index = 0;
						}
						else
							Index = 0;
					}

					// Entire struct may consist of more identical structs
					while (Index < DataLength - 1)
					{
						spn = MIDData[Index++];
						byte bits = MIDData[Index++];
						// Low nibble is the FMI. A set 0x10 means enabled. A clear 0x20 means red
						// lamp and a clear 0x40 means active, so those two are inverted.
						int fmi =     (byte)(bits & 0x0F);
						bool enabled =    (byte)(bits & 0x10) > 0;
						bool redLamp =    (byte)(bits & 0x20) == 0;
						bool amberLamp =  (byte)(bits & 0x40) == 0;
						bool ocurrence =  (byte)(bits & 0x80) > 0;

						// This returns at once, so any entries after such a fault in the same
						// message are not recorded.
						if (enabled && redLamp && MID != (byte)MIDs.Engine) // Fault codes from non engine modules has pos 6 set to RED/enabled
						    return true;

						if (redLamp)
						    spn += 256;

						byte oc;
						if (ocurrence)
							oc = MIDData[Index++];
						else
							oc = 0;
						
						// The amber flag being true, i.e. bit 0x40 clear, sends the fault to
						// ActiveFaults; otherwise it goes to InActiveFaults.
						if (amberLamp) // Active
							Data.ActiveFaults.Update((byte)src, spn, fmi, oc, enabled, redLamp);
						else
							Data.InActiveFaults.Update((byte)src, spn, fmi, oc, enabled, redLamp);
					}
				}

				return true;
			}
			catch(Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Only empties the two locally held fault lists; nothing is sent on the bus.
		/// </summary>
		public static void ClearFaults()
		{
			Data.ActiveFaults.Clear();
			Data.InActiveFaults.Clear();
		}
	}
}
