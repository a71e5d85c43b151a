// The other version's enums. Where main already has the same values, its name is an alias of
// main's type (the numeric casts in J1708.cs use J1939's 2-bit switch order, as SwitchState does).
global using SwitchStates = FennoVan.SwitchState;
global using FuelTankTypes = FennoVan.App.FuelTankTypes;
global using BuildLocations = FennoVan.Adapter.BuildLocations;
global using UnitOfMeasures = FennoVan.Helper.UnitOfMeasures;

namespace FennoVan
{
	/// <summary>
	/// Off to NA are main's CruiseControlState (J1939 order), so a J1939 state casts across;
	/// On, Ready and Pause are the states the dash works out from the cruise switches.
	/// </summary>
	public enum CruiseStates { Off, Hold, Accelerate, Decelerate, Resume, Set, AccelOverride, NA, On, Ready, Pause }

	public enum RegenStates { InActive, Active, NA }

	public enum RetarderStates { Disengaged, Engaged, NA }

	public enum ComponentTypes { Engine, CabBody, Brakes, Transmission }

	public enum Apps { Apps, Trucks, Yachts, Motorhomes, Firefighters }

	public enum FennoVanApps { FennoVan, Truck, Trucks, Yachts, Motorhomes }

	public enum TestStatuses { NA, TestSuccess, TestingJ1939Failed, TestingJ1708Failed, TesterJ1939Failed, TesterJ1708Failed }

	public enum TPMSVendors { None, PressurePro }

	public enum DeviceTypes { Unknown }

	public enum HardwareTypes { NA }

	public enum FontSizes { Default, Small, Medium, Large, Xlarge }

	public enum KeyboardTypes { Text, Numeric, NumericMinusSign, Email }

	/// <summary>
	/// The adapter's assembly test is main's adapter test command.
	/// </summary>
	public enum PIDCommands : byte { AssemblyTest = (byte)CommData.PIDExt.Test }

	/// <summary>
	/// J1939 source addresses: 0 is the engine, 15 the engine retarder.
	/// </summary>
	public enum FaultSources { Vehicle = 0, Retarder = 15 }

	// Tire states in the order of the J1939 TPMS bit fields (TIRE PGN 65268).
	public enum TireStatuses { OK, Leaking, Error, NA }

	public enum TireSensorStatuses { Off, On, Error, NA }

	public enum TireTemperatureStatuses { OK, Over, Error, NA }

	public enum TireElectricalFaults { OK, Faulted, Error, NA }

	public enum TirePressureLevels { ExtremeOver, Over, OK, Under, ExtremeUnder, AcrossAxle, Error, NA }

	/// <summary>
	/// The values the app shows and logs, whatever bus (J1939, J1708 or OBD2) they come from.
	/// </summary>
	public enum BFPIDs
	{
		NA, RPM, EngineRPM, Speed, VehicleSpeed, WheelBasedVehicleSpeed, MaxSpeed, CruiseControl, CruiseSpeed,
		Odometer, OdometerKilometers, Distance, HiResDistance, TotalHours, EngineHours, IdleHours,
		FuelLevel, FuelRate, FuelUsed, IdleFuelUsed, TripFuel, NavigationTripFuel, InstFuelEcon, AvgFuelEcon,
		DefLevel, DefUsed, DefTemp, DefConcentration, CoolantLevel, CoolantTemp, OilTemp, IntakeTemp, TransTemp,
		ExhaustTemp, AmbientAirTemp, OutsideTemperature, RetarderTemp, DPFIntakeTemp, DPFExhaustTemp, DPFExhaustTemperature,
		OilPressure, FuelPressure, IntakePressure, BoostPressure, CrankcasePressure, CoolantPressure, BarPressure,
		BrakeAirPressure, DPFPressureLoRes, TirePressure, RetarderPercent, EngineLoad, EngineTorque, DriverTorque,
		ThrottlePos, AccPedal, AccPedalPos, BatteryVoltage, BatteryPotential, FanState, FanSpeed, ImpellerSpeed,
		RegenState, TransGear, Transmission2, BrakeSwitch, ClutchSwitch, ParkBrakeSwitch, Faults, ActiveFaults, ClearFaults,
		VIN, EngineVIN, CabBodyVIN, EngineId, VehicleId, BrakesId, TransId, EngineComponentId, CabBodyComponentId,
		BrakesComponentId, EngineSoftwareId, VehicleSoftwareId, BrakesSoftwareId, TransSoftwareId, CabBodySoftwareId,
		SPNS_Tire1, SPNS_Tire7
	}

	/// <summary>
	/// What the dash utilities page does when the dash or gauge customizing page opens it.
	/// </summary>
	public enum DashUtility { Load, Save, Share, Import, Upload, Backup, Restore }
}
