/*
 * Decodes SAE J1708 vehicle-bus parameters into the application's vehicle data. Initialize must
 * run first: it fills the BFPids table that maps application parameters to MID/PID pairs, sets
 * ValidMIDs and creates Data, and ProcessPid and AddValidMIDs rely on all of these. ProcessPid
 * validates the source MID and the PID, then scales the payload into J1708Filter or Data fields.
 * It hands component IDs, diagnostics and multi-section parameters to helper parsers.
 * Multi-section payloads are collected per source in the private MSPID store and, once every
 * section has arrived, fed back through ProcessPid as one payload. All state is static and shared
 * by every caller.
 */
using System;
using System.Collections.Generic;
using FennoVan;

namespace FennoVan
{
	public class J1708
	{
		/// <summary>
		/// Values are MID numbers as they appear on the bus. Cab and AfterTreatment share -1, which
		/// no byte received from the bus can equal.
		/// </summary>
		public enum MIDs
		{
			Global                  = 0x00,    //MID 000 Global for all MIDs
			Engine                  = 128,
			Transmission            = 130,
			Brakes                  = 136,
			Instruments             = 140,
			VehicleManagement       = 142,
			ClimateControl          = 146,
			DriverInfo              = 171,
			ELD                     = 179,
			FennoVan                = 180,

			Body                    = 249,
			Cab                     = -1,
			AfterTreatment          = -1,
			Simulator               = 254, //Simulator
			NoECU 					= 252, //Used when no valid MIDs are supported
			
		};

		/// <summary>
		/// Values are PID numbers from the bus, plus entries specific to this application.
		/// ExtendedBoost at 439 cannot arrive in a single byte, and NoECU shares 255 with
		/// Extension. GlobalRequest and SpecificRequest reuse 0 and 128, so IsValidPID treats those
		/// numbers as defined.
		/// </summary>
		public enum PIDs
		{
			Ping = 1,				//Used to simulate a response to determine J1708 EOF errors

			FanSpeed = 26,
			CruiseSwitches = 41,   // SID
			FaultLamps = 44,        // Fault Lamps
			ThrottlePos = 51,
			EngineTorque = 68,

			ParkingBrake = 70,     // 1 - Switch
			MaxSpeed = 74,         // Max Road Speed

			Speed = 84,            // PID 084: Road Speed
			CruiseControl = 85,   // 1 - Switch / Status
			CruiseSetSpeed = 86,  // Cruise Set Speed
			AccPedPos = 91,        // Accelerator Pedal Position
			ActualTorque = 93,     // Actual Torque
			FuelPressure = 94,     // Fuel Pressure

			EngineLoad = 92,

			FuelLevel = 96,
			OilPressure = 100,
			CrankcasePressure = 101,
			IntakePressure = 102,
			IntakeTemp = 105,
			BarPressure = 108,
			CoolantPressure = 109,
			CoolantTemp = 110,
			CoolantLevel = 111,

			BrakeAppPressure = 116,
			BrakePrimaryPressure = 117,
			BrakeSecondaryPressure = 118,
			RetarderTemp = 120,
			RetarderStatus = 121,
			RetarderPercent = 122,
			
			TransSelectedGear = 162, // Requested PID

			TransCurrentGear = 163, // Requested PID

			Charging = 168,
			AmbientAirTemp = 171,
			AirInputTemp = 172,
			ExhaustTemp = 173,
			OilTemp = 175,
			TransTemp = 177,
			FuelRate = 183,

			InstFuelEcon = 184,
			AvgFuelEcon = 185,

			RPM = 190,

			MultiSection        = 192,  // Multi Section Parameters
			Diagnostics         = 194,
			ClearFault          = 195,
			ClearFaultResponse  = 196,

			SoftwareId          = 234,
			IdleHours           = 235,  // Engine Hours at Idle
			IdleFuelUsed        = 236,  // Fuel used at Idle
			VIN                 = 237,
			ComponentId         = 243,
			Distance            = 245,  // Total Vehicle Distance
			TotalHours          = 247,  // Total Engine Hours
			FuelUsed            = 250,  // Total Fuel Used
			Propietary          = 254,
			Extension           = 255,

			//PIDs Below this line are not part of SAE J1708 and are specific to this application

			ExtendedBoost = 439,

			GlobalRequest     =  0,
			SpecificRequest   = 128,
			NoECU = 255,
		};

		/// <summary>
		/// Set by InitializePIDs and null until then, so IsValidMID and AddValidMIDs throw if
		/// Initialize has not run.
		/// </summary>
		public static byte[] ValidMIDs;

		//Used when no MIDs have been defined
		public const byte DefaultMID = 0xB4;

		public const int FaultCodeBase = 9000;

		/// <summary>
		/// Second byte of the most recent ClearFaultResponse payload that was longer than one byte.
		/// </summary>
		public static byte ClearFaultsResponse;

		/// <summary>
		/// Created by Initialize. ProcessPid writes switch states, VINs, gear text, component IDs
		/// and faults here.
		/// </summary>
		public static VehicleData Data;

		/// <summary>
		/// One MID/PID pair registered for an application parameter. OnRequest is true only for
		/// pairs registered through the four-argument InitializePid with true.
		/// </summary>
		public class J1708PID
		{
			public MIDs MID;
			public PIDs PID;
			public bool OnRequest;

			public J1708PID( MIDs MID, PIDs Pid, bool OnRequest)
			{
				this.MID = MID;
				this.PID = Pid;
				this.OnRequest = OnRequest;
			}
		}

		/// <summary>
		/// PerformancePIDs1 and PerformancePIDs2 are built by InitializePIDs and stay null until
		/// Initialize runs.
		/// </summary>
		public static List<PIDs> PerformancePIDs1;

		public static List<PIDs> PerformancePIDs2;

		/// <summary>
		/// Maps a MID number to a different source number through a fixed table; for example 130
		/// (Transmission) gives 3. Any MID without its own case, including Global, DriverInfo and
		/// ELD, gives 255.
		/// </summary>
		public static int GetSource( int Source )
		{
			switch( (MIDs) Source )
			{
				case MIDs.Engine:
					return 0;

				case MIDs.Transmission:
					return 3;

				case MIDs.Brakes:
					return 11;

				case MIDs.Instruments:
					return 23;

				case MIDs.ClimateControl:
					return 25;

				case MIDs.Body:
					return 33;

				case MIDs.Cab:
				case MIDs.VehicleManagement:
					return 49;

				case MIDs.Global:
					return 255;

				default:
					return 255;
			}
		}

		public static bool IgnoreBus
		{
			// With no App.Settings loaded, the bus counts as ignored.
			get
			{
				if( App.Settings == null )
					return true;
				return App.Settings.Data.IgnoreJ1708;
			}
			set
			{
				// Writes the setting and flags it as updated only when the value actually changes,
				// so repeated equal assignments do not mark the settings as changed.
				if( value != App.Settings.Data.IgnoreJ1708 )
				{
					App.Settings.Data.IgnoreJ1708 = value;
					App.Settings.IsUpdated = true;
				}
			}
		}

		/// <summary>
		/// Both steps must be done before any ProcessPid call, because decoding writes into Data
		/// and validation reads ValidMIDs.
		/// </summary>
		public static void Initialize()
		{
			InitializePIDs();
			Data = new VehicleData();
		}
		
		/// <summary>
		/// Rebuilds every static table. Clearing BFPids first keeps a second call from appending
		/// duplicate pairs to each list.
		/// </summary>
		private static void InitializePIDs()
		{
			#region Initialize J1708 PIDs
			//Engine
			BFPids.Clear();

			// Each byte is one of the MIDs enum values. ProcessPid rejects any source that is not
			// in this list, and AddValidMIDs sends the list in this order.
			ValidMIDs = new byte[]
			{
				0x80, //128, //Engine
				0x82, //130, //Transmission
				0x88, //136, //Brakes
				0x8C, //140, //Instruments 
				0x8E, //142, //Vehicle Management
				0x92, //146, //Climate Control
				0xAB, //171, //Driver Information
				0xF9, //249, //Cab/Body
			};

			// A BFPIDs key may be registered several times, and each call appends another pair to
			// that key's list. For example, CruiseSpeed below gets both CruiseControl and
			// CruiseSetSpeed from Engine.
			InitializePid( BFPIDs.RPM, MIDs.Engine, PIDs.RPM);
			InitializePid( BFPIDs.Speed, MIDs.Engine, PIDs.Speed); 
			InitializePid( BFPIDs.FanSpeed, MIDs.Engine, PIDs.FanSpeed);
			InitializePid( BFPIDs.ThrottlePos, MIDs.Engine, PIDs.ThrottlePos);
			
			InitializePid( BFPIDs.ParkBrakeSwitch, MIDs.Engine, PIDs.ParkingBrake);
			InitializePid( BFPIDs.CruiseSpeed, MIDs.Engine, PIDs.CruiseControl);
			InitializePid( BFPIDs.CruiseSpeed, MIDs.Engine, PIDs.CruiseSetSpeed);
			InitializePid( BFPIDs.BrakeSwitch, MIDs.Engine, PIDs.CruiseControl);
			InitializePid( BFPIDs.ClutchSwitch, MIDs.Engine, PIDs.CruiseControl);
			InitializePid( BFPIDs.AccPedal, MIDs.Engine, PIDs.AccPedPos);
			
			InitializePid( BFPIDs.EngineLoad, MIDs.Engine, PIDs.EngineLoad);
			InitializePid( BFPIDs.EngineTorque, MIDs.Engine, PIDs.EngineTorque);
			InitializePid( BFPIDs.EngineTorque, MIDs.Engine, PIDs.ActualTorque );
			
			InitializePid( BFPIDs.OilPressure, MIDs.Engine, PIDs.OilPressure );
			InitializePid( BFPIDs.FuelPressure, MIDs.Engine, PIDs.FuelPressure );
			InitializePid( BFPIDs.IntakePressure, MIDs.Engine, PIDs.IntakePressure );
			// IntakePressure maps to both IntakePressure and ExtendedBoost, which ProcessPid
			// decodes into the same J1708Filter field.
			InitializePid( BFPIDs.IntakePressure, MIDs.Engine, PIDs.ExtendedBoost );
			InitializePid( BFPIDs.CoolantPressure, MIDs.Engine, PIDs.CoolantPressure );
			InitializePid( BFPIDs.CrankcasePressure, MIDs.Engine, PIDs.CrankcasePressure );
			InitializePid( BFPIDs.BarPressure, MIDs.Engine, PIDs.BarPressure );
			
			InitializePid( BFPIDs.OilTemp, MIDs.Engine, PIDs.OilTemp);
			InitializePid( BFPIDs.IntakeTemp, MIDs.Engine, PIDs.IntakeTemp );
			InitializePid( BFPIDs.ExhaustTemp, MIDs.Engine, PIDs.ExhaustTemp );
			InitializePid( BFPIDs.CoolantTemp, MIDs.Engine, PIDs.CoolantTemp );
			InitializePid( BFPIDs.AmbientAirTemp, MIDs.Engine, PIDs.AmbientAirTemp );
			InitializePid( BFPIDs.CoolantLevel, MIDs.Engine, PIDs.CoolantLevel );
			
			InitializePid( BFPIDs.BatteryPotential, MIDs.Engine, PIDs.Charging );
			
			InitializePid( BFPIDs.FuelRate, MIDs.Engine, PIDs.FuelRate );
			InitializePid( BFPIDs.InstFuelEcon, MIDs.Engine, PIDs.InstFuelEcon );
			InitializePid( BFPIDs.AvgFuelEcon, MIDs.Engine, PIDs.AvgFuelEcon );

			// These pairs use MIDs.Global instead of a specific source MID.
			InitializePid( BFPIDs.Odometer, MIDs.Global, PIDs.Distance );
			InitializePid( BFPIDs.FuelLevel, MIDs.Global, PIDs.FuelLevel );

			InitializePid( BFPIDs.TransTemp, MIDs.Global, PIDs.TransTemp);
			
			InitializePid( BFPIDs.RetarderTemp, MIDs.Global, PIDs.RetarderTemp );
			InitializePid( BFPIDs.RetarderPercent, MIDs.Global, PIDs.RetarderPercent );

			// One key can collect several PIDs; BrakeAirPressure lists three brake pressures.
			InitializePid( BFPIDs.BrakeAirPressure, MIDs.Global, PIDs.BrakeAppPressure );
			InitializePid( BFPIDs.BrakeAirPressure, MIDs.Global, PIDs.BrakePrimaryPressure );
			InitializePid( BFPIDs.BrakeAirPressure, MIDs.Global, PIDs.BrakeSecondaryPressure );

			InitializePid( BFPIDs.TransGear, MIDs.Global, PIDs.TransSelectedGear );
			InitializePid( BFPIDs.TransGear, MIDs.Global, PIDs.TransCurrentGear );

			// Pairs registered from here on with true are flagged OnRequest.
			InitializePid( BFPIDs.MaxSpeed, MIDs.Engine, PIDs.MaxSpeed, true );
			
			InitializePid( BFPIDs.IdleHours, MIDs.Engine, PIDs.IdleHours, true );
			InitializePid( BFPIDs.TotalHours, MIDs.Engine, PIDs.TotalHours, true );

			InitializePid( BFPIDs.FuelUsed, MIDs.Engine, PIDs.FuelUsed, true );
			InitializePid( BFPIDs.IdleFuelUsed, MIDs.Engine, PIDs.IdleFuelUsed, true );
			InitializePid( BFPIDs.VIN, MIDs.Engine, PIDs.VIN, true );
			
			// VIN is registered under four MIDs. ProcessPid stores an Engine VIN and any other
			// source's VIN separately.
			InitializePid( BFPIDs.VIN, MIDs.Body, PIDs.VIN, true );
			InitializePid( BFPIDs.VIN, MIDs.Instruments, PIDs.VIN, true );
			InitializePid( BFPIDs.VIN, MIDs.VehicleManagement, PIDs.VIN, true );
			
			//MID Multiplexing
			InitializePid(BFPIDs.EngineVIN, MIDs.Engine, PIDs.VIN, true );
			InitializePid(BFPIDs.CabBodyVIN, MIDs.Body, PIDs.VIN, true );
			InitializePid(BFPIDs.CabBodyVIN, MIDs.Instruments, PIDs.VIN, true );
			InitializePid(BFPIDs.CabBodyVIN ,MIDs.VehicleManagement, PIDs.VIN, true );
			
			InitializePid( BFPIDs.EngineComponentId, MIDs.Engine, PIDs.ComponentId, true );
			
			InitializePid( BFPIDs.EngineSoftwareId, MIDs.Engine, PIDs.SoftwareId, true );
			
			//MID Multiplexing
			InitializePid( BFPIDs.CabBodyComponentId, MIDs.Body, PIDs.ComponentId, true );
			InitializePid( BFPIDs.CabBodyComponentId, MIDs.Instruments, PIDs.ComponentId, true );
			InitializePid( BFPIDs.CabBodyComponentId, MIDs.VehicleManagement, PIDs.ComponentId, true );
			InitializePid( BFPIDs.CabBodySoftwareId, MIDs.Body, PIDs.SoftwareId, true );
			InitializePid( BFPIDs.CabBodySoftwareId, MIDs.Instruments, PIDs.SoftwareId, true );
			InitializePid( BFPIDs.CabBodySoftwareId, MIDs.VehicleManagement, PIDs.SoftwareId, true );
			
			InitializePid( BFPIDs.BrakesComponentId, MIDs.Brakes, PIDs.ComponentId, true );
			InitializePid( BFPIDs.BrakesSoftwareId, MIDs.Brakes, PIDs.SoftwareId, true );
			
			//Faults
			InitializePid( BFPIDs.Faults, MIDs.Global, PIDs.Diagnostics );
			// Faults and ClearFaults list the same three Global PIDs.
			InitializePid( BFPIDs.Faults, MIDs.Global, PIDs.FaultLamps );
			InitializePid( BFPIDs.Faults, MIDs.Global, PIDs.ClearFaultResponse );
			
			//Clear Faults
			InitializePid( BFPIDs.ClearFaults, MIDs.Global, PIDs.Diagnostics );
			InitializePid( BFPIDs.ClearFaults, MIDs.Global, PIDs.FaultLamps );
			InitializePid( BFPIDs.ClearFaults, MIDs.Global, PIDs.ClearFaultResponse );

			PerformancePIDs1 = new List<PIDs>()
			{
				PIDs.RPM,
				PIDs.Speed,
				PIDs.AccPedPos,
				PIDs.EngineLoad,
				PIDs.ThrottlePos,
				PIDs.CruiseControl,
				PIDs.BrakeAppPressure,
				PIDs.FuelRate,
				PIDs.InstFuelEcon,
				PIDs.RetarderStatus,
			};

			PerformancePIDs2 = new List<PIDs>()
			{
				PIDs.TransSelectedGear,
				PIDs.TransCurrentGear,
			};
			#endregion Initialize J1708 PIDs
		}

		/// <summary>
		/// Initialized at declaration so that InitializePIDs can clear it on the first call. Maps
		/// each application parameter to its ordered list of pairs.
		/// </summary>
		public static Dictionary<BFPIDs, List<J1708PID>> BFPids = new Dictionary<BFPIDs, List<J1708PID>>();

		/// <summary>
		/// Scratch reference set by InitializePid; after initialization it holds the list for the
		/// last key registered.
		/// </summary>
		public static List<J1708PID> J1708Pids;
		
		private static void InitializePid(BFPIDs BFPid, MIDs MID, PIDs Pid)
		{
			InitializePid( BFPid, MID, Pid, false );
		}
		
		/// <summary>
		/// Appends the pair to the key's existing list, or creates a one-item list for a new key.
		/// Registering the same pair twice adds it twice.
		/// </summary>
		private static void InitializePid(BFPIDs BFPid, MIDs MID, PIDs PID, bool OnRequest)
		{
			J1708PID Pid = new J1708PID( MID, PID, OnRequest );
			if( BFPids.ContainsKey( BFPid ) )
			{
				J1708Pids = BFPids[BFPid];
				J1708Pids.Add(Pid);
				BFPids[BFPid] = J1708Pids;
			}
			else
			{
				J1708Pids = new List<J1708PID>();
				J1708Pids.Add(Pid);
				BFPids.Add( BFPid, J1708Pids );
			}
		}

		public static List<PIDs> RequestedPids = new List<PIDs>();

		/// <summary>
		/// Builds a payload of byte 0xD2, the MID count, then each valid MID in table order. With
		/// the eight MIDs set in InitializePIDs it is 10 bytes: 0xD2, 8, 0x80, 0x82 and so on.
		/// </summary>
		public static byte[] AddValidMIDs()
		{
			// No MIDs gives an empty array rather than a two-byte header with count 0.
			if( ValidMIDs.Length == 0 )
				return new byte[]{};

			byte[] Packet = new byte[ 2 + ValidMIDs.Length];
			Packet[0] = 0xD2;
			Packet[1] = (byte)ValidMIDs.Length;
			for( int x=0; x<ValidMIDs.Length; x++)
				Packet[x+2] = ValidMIDs[x];
			return Packet;
		}

		#region Data Validation
		public static bool IsValidMID( MIDs MID )
		{
			return IsValidMID( (int) MID );
		}

		/// <summary>
		/// Linear scan of ValidMIDs. MIDs absent from it, such as Global, FennoVan and Simulator,
		/// are rejected, as is the -1 shared by Cab and AfterTreatment.
		/// </summary>
		public static bool IsValidMID( int MID )
		{
			foreach( byte ValidMID in ValidMIDs )
				if( ValidMID == MID )
					return true;
			return false;
		}

		/// <summary>
		/// Accepts any number that is a defined PIDs value, including 439 and the request markers 0
		/// and 128. It does not check that the PID has a decoding case in ProcessPid.
		/// </summary>
		public static bool IsValidPID( PIDs PID )
		{
			return Enum.IsDefined( typeof( PIDs ), PID );
		}

		public static bool IsValidFaultPID( int PID )
		{
			return FaultDescriptions.PIDs.ContainsKey( PID );
		}
		
		/// <summary>
		/// Looks up a combined key of MID * 1000 + SID; MID 136 with SID 5 gives 136005.
		/// </summary>
		public static bool IsValidFaultSID( int MID, int SID )
		{
			uint MIDSID = (uint) (MID * 1000) + (uint) SID;
			return FaultDescriptions.SIDs.ContainsKey( MIDSID );
		}

		public static bool IsValidFaultFMI( int FMI )
		{
			return FaultDescriptions.FMIs.ContainsKey( FMI );
		}

		#endregion Data Validation

		#region Process Data
		/// <summary>
		/// Record of the last ProcessPid call that returned true. ProcessPid's parameters shadow
		/// these names, which is why they are assigned as J1708.PID and so on.
		/// </summary>
		public static PIDs PID;
		public static MIDs MID = MIDs.NoECU;
		public static byte[] MIDData = new byte[]{};
		/// <summary>
		/// Returns true when the pair passes both checks, the case decodes without throwing and,
		/// for the component, diagnostic and multi-section cases, the helper succeeds; a PID with
		/// no case still returns true. Single-byte values are skipped when the byte is 0xFF, and
		/// wider values when Helper.IsHexFF16 or IsHexFF32 reports the payload, so the previous
		/// reading stays in place. Any exception gives false.
		/// </summary>
		public static bool ProcessPid( MIDs MID, PIDs PID, byte[] MIDData )
		{
			try
			{
				//Check if MID and PID is valid
				if(! IsValidMID(MID) )
					return false;
				
				if(! IsValidPID(PID) )
					return false;

				// Receives one decoded bit at a time in the switch cases below.
				SwitchStates State;
				switch( PID )
				{
					case PIDs.RPM:
						// Two-byte value in quarter-rpm steps: raw 8000 gives 2000 rpm, and the
						// short cast truncates fractions.
						if(!Helper.IsHexFF16(MIDData) )
						{
							J1708Filter.RPM =(short)( Helper.CANToInt16( MIDData ) * 0.25f);
							App.Vehicle.CheckEngineStarted( Data.RPM );
						}
						break;
					
					case PIDs.Speed:
						// One byte at 0.805 km/h per step: 100 gives 80.5 km/h.
						if(MIDData[0] != 0xFF)
							J1708Filter.Speed =(float)( MIDData[0] * 0.805f ); //km/h
						break;

					case PIDs.MaxSpeed:
						// Same scale as Speed, but the short cast truncates: 100 gives 80.
						if(MIDData[0] != 0xFF)
							J1708Filter.LoResMaxSpeed =(short)( MIDData[0] * 0.805f ); //km/h
						break;
						
					case PIDs.Distance:
						// The same PID goes to Distance when Engine sends it and to Odometer when
						// any other valid MID does, both at 0.161 per step: raw 1000 gives 161.
						if(MID==MIDs.Engine)
						{
							if(!Helper.IsHexFF32(MIDData ))
								J1708Filter.Distance =(float) Helper.CANToInt32( MIDData ) * 0.161f;
						}
						else
						{
							if(!Helper.IsHexFF32(MIDData ))
								J1708Filter.Odometer =(float) Helper.CANToInt32( MIDData ) * 0.161f;
						}
						break;
					
				
					//Engine Parameters
					case PIDs.CoolantTemp:
						// Stored as the raw byte, with no scale or offset.
						if(MIDData[0] != 0xFF)
							J1708Filter.CoolantTemp = MIDData[0];
						break;
					
			
					case PIDs.OilTemp:
						if(!Helper.IsHexFF16(MIDData ))
							J1708Filter.OilTemp =(float)( Helper.CANToInt16( MIDData ) * 0.25f );
						break;
					
					case PIDs.TransTemp:
						if(!Helper.IsHexFF16(MIDData) )
							J1708Filter.TransTemp = (float) (Helper.CANToInt16( MIDData ) * 0.25f);
						break;
					
					case PIDs.RetarderTemp:
						if(MIDData[0] != 0xFF)
							J1708Filter.RetarderTemp = MIDData[0] * 2f;
						break;
					
					case PIDs.ExhaustTemp:
						if(!Helper.IsHexFF16(MIDData) )
							J1708Filter.ExhaustTemp =(float)( Helper.CANToInt16( MIDData ) * 0.25f );
						break;
					
					case PIDs.IntakeTemp:
						if(MIDData[0] != 0xFF)
							J1708Filter.IntakeTemp = MIDData[0];
						break;

					case PIDs.AmbientAirTemp:
						if(!Helper.IsHexFF16(MIDData) )
							J1708Filter.AmbientAirTemp =(float)( Helper.CANToInt16( MIDData ) * 0.25f );
						break;
					
					case PIDs.FuelPressure:
						if(MIDData[0] != 0xFF)
							J1708Filter.FuelPressure =(short)( MIDData[0] * 3.45f ); //kPa
						break;
					
					case PIDs.OilPressure:
						if(MIDData[0] != 0xFF)
							J1708Filter.OilPressure =(short)( MIDData[0] * 3.45f ); //kPa
						break;
					
					case PIDs.CrankcasePressure:
						// Read as a signed byte so that negative pressures survive: 0xF0 is -16,
						// giving about -13.8 kPa. 0xFF, which would be -1, is still skipped.
						if(MIDData[0] != 0xFF)
							J1708Filter.CrankcasePressure =(float)( ((sbyte) MIDData[0]) * 0.862f ); //kPa
						break;
					
					case PIDs.IntakePressure: //Manifold Air Pressure
						if(MIDData[0] != 0xFF)
							J1708Filter.IntakePressure =(float)( MIDData[0] * 0.862f ); //kPa
						break;
					
					case PIDs.CoolantPressure:
						if(MIDData[0] != 0xFF)
							J1708Filter.CoolantPressure =(float)( MIDData[0] * 0.862f ); //kPa
						break;

					// Writes the same field as IntakePressure, at 0.125 per step from two bytes,
					// so whichever of the two PIDs arrived last wins.
					case PIDs.ExtendedBoost:
						if(!Helper.IsHexFF16(MIDData) )
							J1708Filter.IntakePressure =(float)( Helper.CANToInt16( MIDData ) * 0.125f );
						break;

					case PIDs.BrakeAppPressure:
						if(MIDData[0] != 0xFF)
							J1708Filter.BrakeApplicationPressure =(float)( MIDData[0] * 4.14f ); //kPa
						break;
					
					case PIDs.BrakePrimaryPressure:
						if(MIDData[0] != 0xFF)
							J1708Filter.Brake1AirPressure =(float)( MIDData[0] * 4.14f ); //kPa
						break;
					
					case PIDs.BrakeSecondaryPressure:
						if(MIDData[0] != 0xFF)
							J1708Filter.Brake2AirPressure =(float)( MIDData[0] * 4.14f ); //kPa
						break;

					case PIDs.BarPressure:
						if(MIDData[0] != 0xFF)
							J1708Filter.BarPressure =(float)( MIDData[0] * 0.431f ); //kPa
						break;
					
					case PIDs.CoolantLevel:
						if(MIDData[0] != 0xFF)
							J1708Filter.CoolantLevel =(short)( MIDData[0] *.5f ); //%
						break;
					
					case PIDs.FuelLevel:
						if(MIDData[0] != 0xFF)
							J1708Filter.FuelLevel =(float)( MIDData[0] * .5f ); //%
						break;
					
					case PIDs.FuelUsed:
						if(!Helper.IsHexFF32(MIDData) )
							J1708Filter.LoResFuelUsed =(float)Helper.CANToInt32( MIDData ) * .473f; //in Liters Note Conversion
						break;
					
					case PIDs.IdleFuelUsed:
						if(!Helper.IsHexFF32(MIDData) )
							J1708Filter.IdleFuelUsed =(float)Helper.CANToInt32( MIDData ) * 0.473f;
						break;
					
					case PIDs.FuelRate:
						//Engine Fuel Rate
						if(!Helper.IsHexFF16(MIDData) )
							J1708Filter.FuelRate =(float)( Helper.CANToInt16( MIDData ) * .059f );
						break;
					
					case PIDs.InstFuelEcon:
						//Instantaneous Fuel Economy
						if(!Helper.IsHexFF16(MIDData) )
							J1708Filter.InstFuelEcon =(float)( Helper.CANToInt16( MIDData ) * 0.00166072f );
						break;
					
					case PIDs.AvgFuelEcon:
						if(!Helper.IsHexFF16(MIDData) )
							J1708Filter.AvgFuelEcon =(float)( Helper.CANToInt16( MIDData ) * 0.00166072f );
						break;
					
					case PIDs.FanSpeed:
						if(MIDData[0] != 0xFF)
							J1708Filter.FanSpeed =(short)( MIDData[0] * .500f );
						break;
					
					case PIDs.TotalHours:
						if(!Helper.IsHexFF32(MIDData) )
							J1708Filter.TotalHours =(float) Helper.CANToInt32( MIDData ) * 0.05f;
						break;
					
					case PIDs.IdleHours:
						if(!Helper.IsHexFF32(MIDData) )
							J1708Filter.IdleHours =(float) Helper.CANToInt32( MIDData ) * 0.05f;
						break;

					case PIDs.EngineLoad:
						if(MIDData[0] != 0xFF)
							J1708Filter.EngineLoad =(short)( MIDData[0] * .5f );
						break;
					
					case PIDs.EngineTorque:
						if(MIDData[0] != 0xFF)
							J1708Filter.EngineTorque =(short)( MIDData[0] * .5f );
						break;
					
					// Scaled by 27.1 per step: raw 10 gives 271.
					case PIDs.ActualTorque:
						if(MIDData[0] != 0xFF)
							J1708Filter.ActualTorque =(short)( MIDData[0] * 27.1f );
						break;
					
					case PIDs.RetarderPercent:
						if(MIDData[0] != 0xFF)
							J1708Filter.RetarderPercent =(short)( MIDData[0] * 0.5f );
						break;
					
					// Each of the eight bits of the first byte is shifted down to 0 or 1 and cast
					// to SwitchStates. A field is updated unless that value equals
					// SwitchStates.NA. For example, 0x21 sets CruiseSwitch and BrakeSwitch from 1
					// and the other six fields from 0.
					case PIDs.CruiseControl:
						State =(SwitchStates)((int)MIDData[0] & 0x01); 
						if( State != SwitchStates.NA )
							Data.CruiseSwitch = State;
						
						State =(SwitchStates)(((int)MIDData[0] & 0x02) >> 1); 
						if(State != SwitchStates.NA)
							Data.CruiseSet = State;
						
						State =(SwitchStates)(((int)MIDData[0] & 0x04) >> 2); 
						if(State != SwitchStates.NA)
							Data.CruiseCoast = State;
						
						State =(SwitchStates)(((int)MIDData[0] & 0x08) >> 3); 
						if(State != SwitchStates.NA)
							Data.CruiseResume = State;
						
						State =(SwitchStates)(((int)MIDData[0] & 0x10) >> 4); 
						if(State != SwitchStates.NA)
							Data.CruiseAccel = State;
						
						State =(SwitchStates)(((int)MIDData[0] & 0x20) >> 5); 
						if(State != SwitchStates.NA)
							Data.BrakeSwitch = State;
						
						State =(SwitchStates)(((int)MIDData[0] & 0x40) >> 6); 
						if(State != SwitchStates.NA)
							Data.ClutchSwitch = State;

						State =(SwitchStates)(((int)MIDData[0] & 0x80) >> 7);
						if(State != SwitchStates.NA)
							Data.CruiseActive = State;		//Cruise Active
						break;

					case PIDs.CruiseSetSpeed:
						if(MIDData[0] != 0xFF)
							J1708Filter.CruiseSpeed =(short)( MIDData[0] * 0.805f );
						break;
					
					case PIDs.VIN:
						// Each VIN is set only once: after VINExists is true for Engine or
						// CabBody, later VIN payloads for it are ignored.
						if( MID == MIDs.Engine)
						{
							if(!Data.Engine.VINExists )
								Data.Engine.VIN = Helper.CANToString( MIDData ); //ASCII
						}
						else
						{
							if(!Data.CabBody.VINExists )
								Data.CabBody.VIN = Helper.CANToString( MIDData );
						}
						break;
					
					case PIDs.AccPedPos:
						if(MIDData[0] != 0xFF)
							J1708Filter.AccPedPos =(short) ( MIDData[0] * 0.4f );
						break;
					
					case PIDs.ThrottlePos:
						if(MIDData[0] != 0xFF)
							J1708Filter.ThrottlePos = (short) ( MIDData[0] * 0.4f );
						break;
					
					case PIDs.ParkingBrake:
						State =(SwitchStates)((int)MIDData[0] & 0x01);
						if(State != SwitchStates.NA)
							Data.ParkBrakeSwitch = State;
						break;
					
					case PIDs.Charging:
						if(!Helper.IsHexFF16(MIDData) )
							J1708Filter.BatteryPotential = (float) ( Helper.CANToInt16( MIDData ) * 0.05f );
						break;

					//Requested PID
					case PIDs.TransSelectedGear:
						// Passes 0 and 2 to Helper.CANToString with no availability check, so any
						// payload replaces the text.
						Data.TransSelectedGearText = Helper.CANToString( MIDData, 0, 2 );
						break;
					
					//Requested PID
					case PIDs.TransCurrentGear:
						Data.TransCurrentGearText = Helper.CANToString( MIDData, 0, 2 );
						break;

					// These three cases fail the whole call when their parser fails, so the
					// last-processed record is not updated.
					case PIDs.ComponentId:
						if(!UpdateComponentId( MID, MIDData ) )
							return false;
						break;

					case PIDs.Diagnostics:
						if(!UpdateDiagnostics( MID, MIDData, 1 ) )
							return false;
						break;

					// Stores the result byte when present but returns false, so this PID never
					// updates the last-processed record.
					case PIDs.ClearFaultResponse:
						if( MIDData.Length>1)
							ClearFaultsResponse = MIDData[1];
						return false;
					
					// Also returns false. Reading MIDData[0] makes an empty payload throw, which
					// still ends in false.
					case PIDs.FaultLamps:
						int Lamps = MIDData[0];
						return false;

					// Gives true for a first section, and for the last section when the assembled
					// payload is processed successfully. Middle sections and rejected ones give
					// false.
					case PIDs.MultiSection:
						if(!Update_MSPID( MID, MIDData ) )
							return false;
						break;
				}
			
				// Reached only on success. For a completed multi-section parameter, the nested
				// ProcessPid call stores the inner PID and the assembled payload first. This outer
				// call then overwrites them with MultiSection and the final section's bytes.
				J1708.PID = PID;


				J1708.MID = MID;
				J1708.MIDData = MIDData;
			}
			catch
			{
				// Many cases index MIDData[0] without a length check, so a short payload ends here
				// as false.
				return false;
			}
			return true;
		}

		//Multi Section Parameters
		private static MSPIDs MSPID = new MSPIDs();
		/// <summary>
		/// Per-source store of multi-section collections. Each method locks the dictionary, and a
		/// source has at most one collection at a time.
		/// </summary>
		private class MSPIDs
		{
			public Dictionary<MIDs, Packets> SourcePackets;
			public MSPIDs()
			{
				SourcePackets = new Dictionary<MIDs, Packets>();
			}

			/// <summary>
			/// Creates a fresh collection every time, replacing any existing one for the source,
			/// and returns it.
			/// </summary>
			public Packets AddPacket( MIDs Source )
			{
				lock( SourcePackets )
				{
					Packets NewPackets = new Packets();
					if( SourcePackets.ContainsKey( Source) )
						SourcePackets[Source] = NewPackets;
					else
						SourcePackets.Add( Source, NewPackets );
					return SourcePackets[Source];
				}
			}

			/// <summary>
			/// Returns null when no collection is open for the source, which Get_MSPID_Data treats
			/// as a stray section.
			/// </summary>
			public Packets GetPacket( MIDs Source )
			{
				lock( SourcePackets )
				{
					if( SourcePackets.ContainsKey( Source ) )
						return SourcePackets[ Source ];
					else
						return null;
				}
			}

			public void RemovePackets( MIDs Source )
			{
				lock( SourcePackets)
					SourcePackets.Remove( Source );
			}
			
			//Multi-Section Parameter packets
			public class Packets
			{
				/// <summary>
				/// NofPackets is the expected section count, and NextPacketNo is the 1-based number
				/// of the section still wanted. The collection is complete once NextPacketNo
				/// exceeds NofPackets.
				/// </summary>
				public PIDs PID;
				public byte NofPackets;
				public Int16 DataLength;
				public byte NextPacketNo;

				public void ClearDataPackets( ) 
				{
					lock( DataPackets )
						DataPackets.Clear();
				}

				/// <summary>
				/// SortedList.Add throws on a repeated packet number, so callers must reject
				/// duplicates first.
				/// </summary>
				public void AddDataPacket(byte PacketNo, byte[] DataPacket )
				{
					lock( DataPackets )
						DataPackets.Add( PacketNo, DataPacket );
				}

				/// <summary>
				/// Concatenates the fragments in ascending packet number into a fixed 239-byte
				/// buffer. Unused bytes stay zero, and fragments totalling more than 239 bytes make
				/// Array.Copy throw.
				/// </summary>
				public byte[] GetDataPackets(  )
				{
					lock( DataPackets )
					{
						int CurrentIndex = 0;
						byte[] AllPackets = new byte[239];

						foreach( byte[] DataPacket in DataPackets.Values)
						{
							System.Array.Copy( DataPacket, 0, AllPackets, CurrentIndex, DataPacket.Length );
							CurrentIndex+= DataPacket.Length;
						}
						return AllPackets;
					}
				}
				/// <summary>
				/// Keyed by packet number, so enumeration follows section order. It also serves as
				/// the lock object.
				/// </summary>
				public SortedList<byte,byte[] > DataPackets = new SortedList<byte, byte[]>();
			}
		} 
		
		/// <summary>
		/// The low nibble of MIDData[1] is the section index counted from 0. A value of 0 means a
		/// first section with a header, and any other value means a data section; for example, 0x20
		/// starts a collection and 0x21 is the second section. A payload shorter than two bytes
		/// throws, which ProcessPid turns into false.
		/// </summary>
		private static bool Update_MSPID(MIDs MID, byte[] MIDData)
		{
			if(( MIDData[1] & 0xF ) + 1 == 1)
				return Get_MSPID(MID, MIDData );
			else
				return Get_MSPID_Data(MID, MIDData );
		}
			
		/// <summary>
		/// Handles the first section. MIDData[0] is the carried PID, the high nibble of MIDData[1]
		/// is the section count minus one, MIDData[2] is the total data length, and the bytes from
		/// index 3 on are section 1. Any partial collection for this source is discarded and
		/// replaced.
		/// </summary>
		private static bool Get_MSPID(MIDs Source, byte[] MIDData )
		{	
			try
			{	
				int DataLength = MIDData.Length;
				
				// At least one data byte must follow the three header bytes.
				if( DataLength < 4)
					return false;
				
				//Packet 1 contains PID = 00 - 255
				PIDs PID = (PIDs)MIDData[0];
				if(! IsValidPID( PID ) )
					return false;

				//Remove any Packets not complete, so that the received packets can be reassmbled
				MSPID.RemovePackets( Source );
				
				//Add a Empty Packet Collection Instance
				MSPacket = MSPID.AddPacket( Source );
				
				//Packet 1 contains PID = 00 - 255
				MSPacket.PID = PID;

				//Nof. Packets = 1-16
				MSPacket.NofPackets = (byte)( MIDData[1]>>4 );
				// For example, MIDData[1] = 0x20 gives high nibble 2 and NofPackets 3; a 4-bit
				// nibble caps the count at 16.
				MSPacket.NofPackets++;

				MSPacket.DataLength = MIDData[2];
				MSPacket.ClearDataPackets();

				int SourceIndex = 3;
				// Section 1 takes everything after the header, so a 10-byte MIDData gives a 7-byte
				// fragment under key 1. NextPacketNo 2 is the number Get_MSPID_Data expects next.
				byte[]DataPacket = new byte[DataLength - SourceIndex];
				Array.Copy( MIDData, SourceIndex, DataPacket, 0, DataPacket.Length);
				MSPacket.AddDataPacket( 1, DataPacket );
				MSPacket.NextPacketNo = 2;
				return true;
			}
			catch( Exception excep )
			{
				// Failures are reported by email with the source, the header fields and the
				// payload in hex, and the section is rejected.
				Email.SendNotification( "J1708 Get_MSPID - Source=" + ((int) Source).ToString() + ", PID=" + MSPacket.PID.ToString() + ", NofPackets=" + MSPacket.NofPackets.ToString() + ", DataLength=" + MIDData.Length.ToString() + ", MIDData=" +Helper.BytesToHexString( MIDData, false, 0 ), excep, true, true, "" );
				return false;
			}
		}

		/// <summary>
		/// Working collection shared by Get_MSPID and Get_MSPID_Data. Each call reassigns it, so it
		/// is not tied to one source between calls.
		/// </summary>
		private static MSPIDs.Packets MSPacket;
		
		/// <summary>
		/// Handles every section after the first. It needs an open collection for this source whose
		/// PID matches MIDData[0], and it accepts only the packet number it expects next. When the
		/// last expected section is stored, the assembled payload is processed as the carried PID
		/// and that result is returned; every other path returns false.
		/// </summary>
		private static bool Get_MSPID_Data(MIDs Source, byte[] MIDData )
		{
			byte PacketNo = 0;
			try
			{
				//Check we started with the correct Source
				MSPacket = MSPID.GetPacket( Source );
				if( MSPacket == null)
					return false;

				//Check we have the correct PID to match the packet
				PIDs PID = MSPacket.PID;
				// The low nibble counts from 0, so adding 1 matches the 1-based NextPacketNo.
				PacketNo = (byte)( MIDData[1] & 0xF );
				PacketNo++;
				if( (byte)PID != MIDData[0] )
					return false;
				
				// This covers the final packet number arriving after NextPacketNo has already
				// passed NofPackets. It is only logged, and execution falls through to store the
				// bytes.
				if( PacketNo == MSPacket.NofPackets && MSPacket.NextPacketNo > MSPacket.NofPackets )
				{
					//We already have all the packets - Packet is either a duplicate or out of sequence
					EventLog.LogMessage("J1708 Get_MSPID_Data - Ignoring Next Packet, PID="+ PID.ToString() +", Source="+Source.ToString()+", PacketNo="+PacketNo.ToString()+", NofPackets="+MSPacket.NofPackets.ToString()+", NextPacketNo="+MSPacket.NextPacketNo.ToString(), false );
				}
				else
				{
					// With NextPacketNo 3, packet 2 is rejected here as a duplicate, packet 4
					// fails the next check, and only packet 3 is stored.
					if( PacketNo < MSPacket.NextPacketNo )
					{
						//We already have this packet
						EventLog.LogMessage("J1708 Get_MSPID_Data - Ignoring Duplicate Packet, PID="+ PID.ToString() +", Source="+Source.ToString()+", PacketNo="+PacketNo.ToString()+", NofPackets="+MSPacket.NofPackets.ToString()+", NextPacketNo="+MSPacket.NextPacketNo.ToString(), false );
						return false;
					}
					
					if( PacketNo != MSPacket.NextPacketNo || PacketNo > MSPacket.NofPackets )
					{
						//We have a packet out of sequence: 
						//  (1) Missed Packet in Sequence, or 
						//  (2) Incorrect Packet No, or 
						//  (3) More packets then expected.
						EventLog.LogMessage("J1708 Get_MSPID_Data - Packet out of sequence, PID="+ PID.ToString() +", Source="+Source.ToString()+", PacketNo="+PacketNo.ToString()+", NofPackets="+MSPacket.NofPackets.ToString()+", NextPacketNo="+MSPacket.NextPacketNo.ToString(),false );
						return false;
					}
				}

				//Start coping after the PID Packet No and SubPacketNo
				int SourceIndex = 2;

				//Add the next packet to Data Packets
				byte[] DataPacket = new byte[(MIDData.Length - SourceIndex)];
				Array.Copy( MIDData, SourceIndex, DataPacket, 0, DataPacket.Length);
				// Stored under NextPacketNo, which equals PacketNo once the checks above pass.
				MSPacket.AddDataPacket( MSPacket.NextPacketNo, DataPacket );
				MSPacket.NextPacketNo++;

				//Do we have all the packets collected already?
				if( MSPacket.NextPacketNo > MSPacket.NofPackets)
				{
					// For example, NofPackets 3 completes after section 3, when NextPacketNo
					// reaches 4. The first DataLength bytes of the concatenated buffer become the
					// payload, so zero padding is dropped; a DataLength above 239 makes the copy
					// throw into the catch. The per-source state is removed, so the next section
					// from this source must be a new first section.
					MIDData = new byte[MSPacket.DataLength];
					Array.Copy( MSPacket.GetDataPackets(), MIDData, MIDData.Length );
					MSPID.RemovePackets( Source );
					return ProcessPid( Source , PID, MIDData );
				}

				//We haven't collecte all the data packets yet.
				return false;
			}
			catch( Exception excep )
			{
				Email.SendNotification( "J1708 Get_MSPID_Data - Source=" + ((int) Source).ToString() + ", PID=" + MSPacket.PID.ToString() + ", PacketNo="+PacketNo.ToString()+", NofPackets=" + MSPacket.NofPackets.ToString() + ", DataLength=" + MIDData.Length.ToString() + ", MIDData=" + Helper.BytesToHexString( MIDData, false, 0 ), excep, true, true, "" );
				return false;
			}
		}
		#endregion Process Data

		#region Component IDs

		/// <summary>
		/// Accepts a component-ID payload only when its first byte echoes the MID it came from,
		/// then passes the remaining bytes to that MID's component record in Data. Body,
		/// Instruments and VehicleManagement all share CabBody. Returns false on a mismatch or for
		/// a MID without a case, such as ClimateControl.
		/// </summary>
		private static bool UpdateComponentId(MIDs MID, byte[] MIDData)
		{
			MIDs ResponseMID = (MIDs)MIDData[0];
			int FunctionIndex = 1;
			if( MID != ResponseMID)
			{
				EventLog.LogMessage("J1708 UpdateComponentId - Mismatched MIDs, Requested MID="+MID.ToString()+", Returned MID=" + ((byte) ResponseMID).ToString(), false );
				return false;
			}
		
			byte[] ComponentId = new byte[MIDData.Length - FunctionIndex];

			Array.Copy( MIDData, FunctionIndex, ComponentId, 0, ComponentId.Length );
			switch( MID )
			{
				case MIDs.Engine:
					Data.Engine.UpdateComponent( ComponentId );
					return true;
				
				case MIDs.Body:
				case MIDs.Cab:
				case MIDs.VehicleManagement:
				case MIDs.Instruments:
					Data.CabBody.UpdateComponent( ComponentId );
					return true;

				case MIDs.Transmission:
					Data.Transmission.UpdateComponent( ComponentId );
					return true;
				
				case MIDs.Brakes:
					Data.Brakes.UpdateComponent( ComponentId );
					return true;
			}

			return false;
		}

		#endregion Component IDs

		#region Fault Codes

		//{..., [FMI, Count]} 
		private static bool UpdateDiagnostics(MIDs MID, byte[] MIDData, byte Index )
		{
			// Parses a diagnostics payload of 2- or 3-byte entries: a code byte, a status byte,
			// and a SID byte when status bit 0x80 is set. Index 1 asks it to detect whether
			// MIDData[0] is a leading count. It returns false if a read runs past the end, after
			// earlier entries may already have been stored.
			int NofBytes = MIDData.Length;
			try
			{
				if( NofBytes > 0 )
				{
					int Fmi, Count;
					byte PCode;
					bool CodeSet, Active, MIL;

					// MIDData[0] can only be a count if it equals the number of bytes after it,
					// and the entries from index 1 must then exactly fill the rest. For example,
					// [4, a, b, c, d] with 0x80 clear in b and d walks Index 1, 3, 5, ends at
					// length 5 and keeps Index 1; otherwise parsing restarts at 0.
					if(Index == 1)
					{
						//Determine if packet contains Valid FMI and Count, or just SPN section
						if( MIDData[0] != MIDData.Length-1 )
							Index = 0;
						else
						{
							//Determine if there are only invalid faults listed
							while( Index < NofBytes-1)
							{ 
								Index++;
								PCode =(byte)( MIDData[Index] & 0x80); 
								Index++;
								if( PCode > 0 )
									Index++;
							}
							if( Index != NofBytes )
								Index=0; 
							else
								Index=1;
						}
					}

					// Each pass needs at least two bytes left, so a single trailing byte is
					// ignored.
					while( Index < NofBytes-1)
					{ 
						Fmi = MIDData[Index];
						Index++;
						
						int Both = MIDData[Index];
						Index++;
						// Status byte as decoded here: the low nibble is Count and 0x10 sets
						// CodeSet. Active and MIL are true when bits 0x20 and 0x40 are clear, and
						// 0x80 means a SID byte follows.
						Count		= (int) (Both & 0x0F);
						CodeSet		= ((Both & 0x10) > 0);
						Active			= (Both & 0x20) == 0;
						MIL			= (Both & 0x40) == 0;
						PCode		= (byte)( Both & 0x80);

						// For any MID other than Engine, the first entry that is both CodeSet and
						// Active ends parsing with success, and later entries are left unread.
						if( CodeSet && Active && (MID != MIDs.Engine))
							return true;
						
						// Active codes are moved into a separate range by adding 256: code byte
						// 100 becomes 356 when active and stays 100 otherwise.
						if( Active )
							Fmi += 256;
						
						byte SID;
						if(PCode > 0)
						{ 
							SID = MIDData[Index];
							Index++;
						}
						else
							SID = 0;

						// Entries rejected by J1708Filter.ValidFaultCode are dropped. Kept entries
						// go to ActiveFaults when MIL is true and to InActiveFaults otherwise, so
						// the 0x40 bit chooses the list, not Active.
						if( J1708Filter.ValidFaultCode( (int) MID, Fmi, Count, SID, CodeSet, Active))
						{
							if( MIL )
								Data.ActiveFaults.Update( (byte) MID, Fmi, Count, SID, CodeSet, Active);
							else
								Data.InActiveFaults.Update( (byte) MID, Fmi, Count, SID, CodeSet, Active);
						}
					}
				}
				else
				{
					// An empty payload is treated as no faults for this MID and passed to
					// J1708Filter.ClearFaults.
					J1708Filter.ClearFaults( MID );
				}
				return true;
			}
			catch(Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Empties both fault collections in Data and does not touch J1708Filter. Data must already
		/// exist from Initialize.
		/// </summary>
		public static void ClearFaults()
		{
			J1708.Data.ActiveFaults.Clear();
			J1708.Data.InActiveFaults.Clear();
		}
		#endregion Fault Codes
	}
}
