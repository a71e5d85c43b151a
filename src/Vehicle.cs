/*
 * Merges vehicle readings from the J1939, J1708 and OBD2 data holders into one view for the rest
 * of the app. Each reading comes from the first source that has a value and is returned in metric
 * or, when the Metric setting is off, converted to imperial units, with -999 when no source has
 * it. Several fuel, DEF, odometer and economy readings also save their last good value in
 * App.Settings.Data and fall back on it, and fuel level and DEF used can be computed from fuel
 * used and tank fills instead of read. System.Threading.Timer callbacks track the ignition key
 * with 3-second on and off delays, and other timers poll for VINs and component ids until CheckVIN
 * and CheckInfo see them arrive. Demo mode fills J1939.Data with fixed values converted from
 * imperial constants, and the nested Identification class holds each component's identity strings,
 * falling back on saved ones.
 */
using System;
using System.Threading.Tasks;

namespace FennoVan
{
    /// <summary>
    /// Vehicle data.
    /// </summary>
    public class Vehicle
    {
        #region Initialize Vehicle

        /// <summary>
        /// Ten flags record which identities have been confirmed and had their request PID removed.
        /// CheckVIN and CheckInfo set them once the matching Identification reports data. GetVIN
        /// and GetInfo test them to decide whether to poll at all, and StopVINRequest and
        /// StopInfoRequest remove the request PIDs for any still false. Initialize clears them all,
        /// so the next GetVIN or GetInfo asks for every identity again instead of trusting flags
        /// set before that call.
        /// </summary>
        private bool EngineVINExists;
        private bool CabBodyVINExists;
        private bool EngineIdExists;
        private bool CabBodyIdExists;
        private bool BrakesIdExists;
        private bool TransIdExists;
        private bool EngineSoftwareIdExists;
        private bool CabBodySoftwareIdExists;
        private bool BrakesSoftwareIdExists;
        private bool TransSoftwareIdExists;

        /// <summary>
        /// Initialize the vehicle.
        /// </summary>
        internal void Initialize()
        {
            // Clearing the confirmation flags first lets the next GetVIN and GetInfo request every
            // identity again rather than skip ones confirmed before this call.
            EngineVINExists = false;
            CabBodyVINExists = false;
            EngineIdExists = false;
            CabBodyIdExists = false;
            TransIdExists = false;
            BrakesIdExists = false;
            EngineSoftwareIdExists = false;
            CabBodySoftwareIdExists = false;
            TransSoftwareIdExists = false;
            BrakesSoftwareIdExists = false;

            // Each bus module resets its own state here. ClearDemoData relies on this call to undo
            // the demo state, because it writes nothing back into J1939.Data itself.
            J1939.Initialize();
            J1708.Initialize();
            OBD2.Initialize();

            // Zero disables the dead reckoning in CheckTimeDistance and CheckTimeOdometer until
            // LoResDistance and LoResOdometer next see a new reported value and reseed these
            // accumulators with it.
            TimeDistance = 0;
            DistancePrevTime = 0;
            TimeOdometer = 0;
            OdometerPrevTime = 0;
        }

        /// <summary>
        /// Stop the vehicle timers.
        /// </summary>
        public void Dispose()
        {
            // Stops, through Helper.StopTimer, the four timers that drive the key-on and key-off
            // delays and the VIN and info polling loops.
            Helper.StopTimer(ref KeyOnTimer, true);
            Helper.StopTimer(ref KeyOffTimer, true);
            Helper.StopTimer(ref VINRequestTimer, true);
            Helper.StopTimer(ref InfoRequestTimer, true);
        }

        #endregion

        #region Demo Data

        /// <summary>
        /// Is the key on.
        /// </summary>
        public const bool Demo_IsKeyOn = true;

        /// <summary>
        /// Engine VIN.
        /// </summary>
        public static string Demo_EngineVIN = "NA";

        /// <summary>
        /// Engine Make.
        /// </summary>
        public static string Demo_EngineMake = "NA";

        /// <summary>
        /// Engine Model.
        /// </summary>
        public static string Demo_EngineModel = "NA";

        /// <summary>
        /// Engine UnitNo.
        /// </summary>
        public static string Demo_EngineUnitNo = "NA";

        /// <summary>
        /// Engine Serial No.
        /// </summary>
        public static string Demo_EngineSerialNo = "NA";

        /// <summary>
        /// Engine Software Id.
        /// </summary>
        public static string Demo_EngineSoftwareId = "NA";

        /// <summary>
        /// Cab Body VIN.
        /// </summary>
        public static string Demo_CabBodyVIN = "NA";

        /// <summary>
        /// Cab Body Make.
        /// </summary>
        public static string Demo_CabBodyMake = "NA";

        /// <summary>
        /// Cab Body Model.
        /// </summary>
        public static string Demo_CabBodyModel = "NA";

        /// <summary>
        /// Cab Body UnitNo.
        /// </summary>
        public static string Demo_CabBodyUnitNo = "NA";

        /// <summary>
        /// Cab Body Serial No.
        /// </summary>
        public static string Demo_CabBodySerialNo = "NA";

        /// <summary>
        /// Cab Body Software Id.
        /// </summary>
        public static string Demo_CabBodySoftwareId = "NA";

        /// <summary>
        /// Brakes Make.
        /// </summary>
        public const string Demo_BrakesMake = "MERWB";

        /// <summary>
        /// Brakes Model.
        /// </summary>
        public const string Demo_BrakesModel = "ABS 4008651630";

        /// <summary>
        /// Brakes UnitNo.
        /// </summary>
        public const string Demo_BrakesUnitNo = "NA";

        /// <summary>
        /// Brakes Serial No.
        /// </summary>
        public const string Demo_BrakesSerialNo = "694407";

        /// <summary>
        /// Brakes Software Id.
        /// </summary>
        public const string Demo_BrakesSoftwareId = "NA";

        /// <summary>
        /// Transmission Make.
        /// </summary>
        public const string Demo_TransMake = "EATON";

        /// <summary>
        /// Transmission Model.
        /// </summary>
        public const string Demo_TransModel = "FO-xxE318B-MXP";

        /// <summary>
        /// Transmission UnitNo.
        /// </summary>
        public const string Demo_TransUnitNo = "NA";

        /// <summary>
        /// Transmission Serial No.
        /// </summary>
        public const string Demo_TransSerialNo = "318295";

        /// <summary>
        /// Transmission Software Id.
        /// </summary>
        public const string Demo_TransSoftwareId = "NA";

        /// <summary>
        /// RPM.
        /// </summary>
        public const Int16 Demo_RPM = 1730;

        /// <summary>
        /// Speed.
        /// </summary>
        public static Int16 Demo_Speed;
        /// <summary>
        /// Speed.
        /// </summary>
        public const Int16 Demo_Speed_Imperial = 60;

        /// <summary>
        /// Max Speed.
        /// </summary>
        public static Int16 Demo_MaxSpeed;
        /// <summary>
        /// Max Speed.
        /// </summary>
        public const Int16 Demo_MaxSpeed_Imperial = 70;

        /// <summary>
        /// Distance.
        /// </summary>
        public const float Demo_Distance_Imperial = 139047;
        /// <summary>
        /// Metric counterpart of Demo_Distance_Imperial, filled in by InitializeDemoData by
        /// dividing by the kilometre-to-mile factor 0.621371: 139047 / 0.621371 is about 223775.
        /// Demo values go into J1939.Data in metric so that the distance getters, which multiply by
        /// 0.621371 when the Metric setting is off, show the imperial constant again.
        /// </summary>
        public static float Demo_Distance;

        /// <summary>
        /// Odometer.
        /// </summary>
        public const float Demo_Odometer_Imperial = 135046;
        /// <summary>
        /// Filled by InitializeDemoData from Demo_Odometer_Imperial the same way: 135046 / 0.621371
        /// is about 217336 kilometres, which LoResOdometer turns back into 135046 miles when the
        /// Metric setting is off.
        /// </summary>
        public static float Demo_Odometer;

        /// <summary>
        /// Miles Counter.
        /// </summary>
        public const float Demo_MilesCounter = 2700.92f;

        /// <summary>
        /// Hours Counter.
        /// </summary>
        public const float Demo_HoursCounter = 1458.32f;

        /// <summary>
        /// Trip Meter Distance.
        /// </summary>
        public const float Demo_TripMeterDistance = 134308;

        /// <summary>
        /// Trip Meter Fuel Used.
        /// </summary>
        public const float Demo_TripMeterFuelUsed = 20973.5f;

        /// <summary>
        /// Trip Meter Fuel Economy.
        /// </summary>
        public const float Demo_TripMeterFuelEconomy = 6.4037f;

        /// <summary>
        /// Engine Load.
        /// </summary>
        public const Int16 Demo_EngineLoad = 54;

        /// <summary>
        /// Engine Torque.
        /// </summary>
        public const Int16 Demo_EngineTorque = 45;

        /// <summary>
        /// Driver Torque.
        /// </summary>
        public const Int16 Demo_DriverTorque = Demo_EngineLoad - 13;

        /// <summary>
        /// Torque Mode.
        /// </summary>
        public const TorqueModes Demo_TorqueMode = TorqueModes.AccelPedal;

        /// <summary>
        /// Fan Speed.
        /// </summary>
        public static Int16 Demo_FanSpeed;
        /// <summary>
        /// Fan Speed.
        /// </summary>
        public const Int16 Demo_FanSpeed_Imperial = 65;

        /// <summary>
        /// Fan State.
        /// </summary>
        public const FanStates Demo_FanState = FanStates.Engine;

        /// <summary>
        /// Cruise Speed.
        /// </summary>
        public static Int16 Demo_CruiseSpeed;
        /// <summary>
        /// Cruise Speed.
        /// </summary>
        public const Int16 Demo_CruiseSpeed_Imperial = 60;

        /// <summary>
        /// Cruise Active.
        /// </summary>
        public const SwitchStates Demo_CruiseActive = SwitchStates.Off;

        /// <summary>
        /// Cruise Switch.
        /// </summary>
        public const SwitchStates Demo_CruiseSwitch = SwitchStates.On;

        /// <summary>
        /// Cruise Set.
        /// </summary>
        public const SwitchStates Demo_CruiseSet = SwitchStates.On;

        /// <summary>
        /// Cruise Coast.
        /// </summary>
        public const SwitchStates Demo_CruiseCoast = SwitchStates.Off;

        /// <summary>
        /// Cruise Resume.
        /// </summary>
        public const SwitchStates Demo_CruiseResume = SwitchStates.Off;

        /// <summary>
        /// Cruise Accel.
        /// </summary>
        public const SwitchStates Demo_CruiseAccel = SwitchStates.On;

        /// <summary>
        /// Cruise State.
        /// </summary>
        public const CruiseStates Demo_CruiseState = CruiseStates.Ready;

        /// <summary>
        /// Idle Fuel Used.
        /// </summary>
        public const float Demo_IdleFuelUsed_Imperial = 1407.3f;
        /// <summary>
        /// Set by InitializeDemoData to litres by dividing the gallon constant by 0.26417205:
        /// 1407.3 / 0.26417205 is about 5327.2. IdleFuelUsed multiplies by the same factor in
        /// imperial mode, giving 1407.3 again.
        /// </summary>
        public static float Demo_IdleFuelUsed;

        /// <summary>
        /// Normal Fuel Used.
        /// </summary>
        public const float Demo_NormalFuelUsed_Imperial = 21093.5f;
        public static float Demo_NormalFuelUsed;

        /// <summary>
        /// Gaseous Fuel Used.
        /// </summary>
        public const float Demo_GaseousFuelUsed_Imperial = 21093.5f;
        public static float Demo_GaseousFuelUsed;

        /// <summary>
        /// Primary Fuel Capacity.
        /// </summary>
        public const Int16 Demo_PrimaryFuelCapacity = 100;

        /// <summary>
        /// Secondary Fuel Capacity.
        /// </summary>
        public const Int16 Demo_SecondaryFuelCapacity = 50;

        /// <summary>
        /// Fuel Capacity.
        /// </summary>
        public const Int16 Demo_FuelCapacity = Demo_PrimaryFuelCapacity + Demo_SecondaryFuelCapacity;

        /// <summary>
        /// Primary Fuel Level.
        /// </summary>
        public const Int16 Demo_PrimaryFuelLevel = 80;

        /// <summary>
        /// Secondary Fuel Level.
        /// </summary>
        public const Int16 Demo_SecondaryFuelLevel = 100;

        /// <summary>
        /// Fuel Level.
        /// </summary>
        public const Int16 Demo_FuelLevel = 0;

        /// <summary>
        /// Fuel Rate.
        /// </summary>
        public const float Demo_FuelRate_Imperial = 8.6f;
        /// <summary>
        /// Litres per hour from Demo_FuelRate_Imperial: 8.6 / 0.26417205 is about 32.55, which
        /// FuelRate multiplies back to 8.6 in imperial mode.
        /// </summary>
        public static float Demo_FuelRate;

        /// <summary>
        /// Inst Fuel Economy.
        /// </summary>
        public const float Demo_InstFuelEcon_Imperial = 4.16f;
        /// <summary>
        /// Demo_InstFuelEcon_Imperial divided by 2.352146, the factor ECMAvgFuelEcon and
        /// InstFuelEcon multiply by when not metric: 4.16 / 2.352146 is about 1.769.
        /// </summary>
        public static float Demo_InstFuelEcon;

        /// <summary>
        /// Internal Avg Fuel Economy.
        /// </summary>
        public const float Demo_InternalAvgFuelEcon_Imperial = 5.73f;
        public static float Demo_InternalAvgFuelEcon;

        /// <summary>
        /// Fuel Remaining.
        /// </summary>
        public const float Demo_FuelRemaining = 0;

        /// <summary>
        /// Distance Remaining.
        /// </summary>
        public const float Demo_DistanceRemaining = Demo_FuelRemaining * Demo_InternalAvgFuelEcon_Imperial;

        /// <summary>
        /// Total Hours.
        /// </summary>
        public const float Demo_TotalHours = 72916;

        /// <summary>
        /// Idle Hours.
        /// </summary>
        public const float Demo_IdleHours = 9372;

        /// <summary>
        /// Hours Remaining.
        /// </summary>
        public const float Demo_HoursRemaining = 63;

        /// <summary>
        /// Oil Temp.
        /// </summary>
        public const float Demo_OilTemp_Imperial = 150f;
        /// <summary>
        /// Set by InitializeDemoData through Helper.FarenheitToCelcius; the temperature getters
        /// apply Helper.CelciusToFarenheit when the Metric setting is off, so the shown value
        /// returns to the imperial constant.
        /// </summary>
        public static float Demo_OilTemp;

        /// <summary>
        /// Trans Temp.
        /// </summary>
        public const float Demo_TransTemp_Imperial = 200f;
        public static float Demo_TransTemp;

        /// <summary>
        /// Intake Temp.
        /// </summary>
        public const float Demo_IntakeTemp_Imperial = 120f;
        public static float Demo_IntakeTemp;

        /// <summary>
        /// Coolant Temp.
        /// </summary>
        public const float Demo_CoolantTemp_Imperial = 180f;
        public static float Demo_CoolantTemp;

        /// <summary>
        /// Exhaust Temp.
        /// </summary>
        public const float Demo_ExhaustTemp_Imperial = 1100f;
        public static float Demo_ExhaustTemp;

        /// <summary>
        /// Retarder Temp.
        /// </summary>
        public const float Demo_RetarderTemp_Imperial = 150f;
        public static float Demo_RetarderTemp;

        /// <summary>
        /// Ambient Temp.
        /// </summary>
        public const float Demo_AmbientTemp_Imperial = 72f;
        public static float Demo_AmbientTemp;

        /// <summary>
        /// Oil Pressure.
        /// </summary>
        public const float Demo_OilPressure_Imperial = 53.7f;
        /// <summary>
        /// Kilopascals from Demo_OilPressure_Imperial: 53.7 / 0.14503774 is about 370.2, and
        /// OilPressure multiplies by 0.14503774 in imperial mode to show 53.7.
        /// </summary>
        public static float Demo_OilPressure;

        /// <summary>
        /// Fuel Pressure.
        /// </summary>
        public const float Demo_FuelPressure_Imperial = 75.5f;
        public static float Demo_FuelPressure;

        /// <summary>
        /// Intake Pressure.
        /// </summary>
        public const float Demo_IntakePressure_Imperial = 28.61f;
        public static float Demo_IntakePressure;

        /// <summary>
        /// Coolant Pressure.
        /// </summary>
        public const float Demo_CoolantPressure_Imperial = 15;
        public static float Demo_CoolantPressure;

        /// <summary>
        /// Crankcase Pressure.
        /// </summary>
        public const float Demo_CrankcasePressure_Imperial = 2.5f;
        public static float Demo_CrankcasePressure;

        /// <summary>
        /// Barometric Pressure.
        /// </summary>
        public const float Demo_BarPressure_Imperial = 29.92f;
        /// <summary>
        /// Unlike the other demo pressures this one is multiplied, by 3.38639, the
        /// inch-of-mercury-to-kilopascal factor: 29.92 × 3.38639 is about 101.32. BarPressure then
        /// shows it ×10 (about 1013.2) when metric and ×0.2953 (about 29.92) when imperial.
        /// </summary>
        public static float Demo_BarPressure;

        /// <summary>
        /// Exhaust Brake.
        /// </summary>
        public const Int16 Demo_ExhaustBrake = 20;

        /// <summary>
        /// Retarder Percent.
        /// </summary>
        public const Int16 Demo_RetarderPercent = 30;

        /// <summary>
        /// Brake Application Pressure.
        /// </summary>
        public const float Demo_BrakeAppPressure_Imperial = 43.7f;
        public static float Demo_BrakeAppPressure;

        /// <summary>
        /// Brake Primary Pressure.
        /// </summary>
        public const float Demo_BrakePrimaryPressure_Imperial = 121f;
        public static float Demo_BrakePrimaryPressure;

        /// <summary>
        /// Brake Secondary Pressure.
        /// </summary>
        public const float Demo_BrakeSecondaryPressure_Imperial = 123f;
        public static float Demo_BrakeSecondaryPressure;

        /// <summary>
        /// Demo Trans Current Gear Value.
        /// </summary>
        public const Int16 Demo_TransCurrentGear = 6;

        /// <summary>
        /// Demo Trans Selected Gear Value.
        /// </summary>
        public const Int16 Demo_TransSelectedGear = 5;

        /// <summary>
        /// Demo Trans Current Gear Text.
        /// </summary>
        public const string Demo_TransCurrentGearText = "D6";

        /// <summary>
        /// Demo Trans Selected Gear Text.
        /// </summary>
        public const string Demo_TransSelectedGearText = "D5";

        /// <summary>
        /// Demo Trans InShaft Speed.
        /// </summary>
        public const Int16 Demo_TransInShaftSpeed = 2530;

        /// <summary>
        /// Demo Trans OutShaft Speed.
        /// </summary>
        public const Int16 Demo_TransOutShaftSpeed = 1730;

        /// <summary>
        /// Demo Trans Torque Lockup.
        /// </summary>
        public const SwitchStates Demo_TransTorqueLockup = SwitchStates.Off;

        /// <summary>
        /// Demo Trans Controlling Source.
        /// </summary>
        public const Int16 Demo_TransControllingSource = 3;

        /// <summary>
        /// Demo Trans Shift In Process.
        /// </summary>
        public const SwitchStates Demo_TransShiftInProcess = SwitchStates.Off;

        /// <summary>
        /// Coolant Level.
        /// </summary>
        public const Int16 Demo_CoolantLevel = 100;

        /// <summary>
        /// Throttle Position.
        /// </summary>
        public const Int16 Demo_ThrottlePos = 10;

        /// <summary>
        /// Accelerator Pedal Position.
        /// </summary>
        public const Int16 Demo_AccPedalPos = 10;

        /// <summary>
        /// Battery Potential.
        /// </summary>
        public const float Demo_BatteryPotential = 14.5f;

        /// <summary>
        /// Brake Switch.
        /// </summary>
        public const SwitchStates Demo_BrakeSwitch = SwitchStates.Off;

        /// <summary>
        /// Clutch Switch.
        /// </summary>
        public const SwitchStates Demo_ClutchSwitch = SwitchStates.Off;

        /// <summary>
        /// Park Brake Switch.
        /// </summary>
        public const SwitchStates Demo_ParkBrakeSwitch = SwitchStates.Off;

        /// <summary>
        /// Def Concentration.
        /// </summary>
        public const float Demo_DefConcentration = 32.5f;

        /// <summary>
        /// Def Temp.
        /// </summary>
        public const float Demo_DefTemp_Imperial = 78;
        public static float Demo_DefTemp;

        /// <summary>
        /// Def Level.
        /// </summary>
        public const Int16 Demo_DefLevel = 75;

        /// <summary>
        /// Def Capacity.
        /// </summary>
        public const Int16 Demo_DefCapacity = 10;

        /// <summary>
        /// Def Economy.
        /// </summary>
        public const float Demo_DefEconomy_Imperial = 285;
        /// <summary>
        /// Not taken from a constant directly but derived in InitializeDemoData as Demo_Distance /
        /// Demo_DefTotalUsed, both already metric: about 223775 / 2029, roughly 110.3.
        /// </summary>
        public static float Demo_DefEconomy;

        /// <summary>
        /// Def Remaining.
        /// </summary>
        public const float Demo_DefRemaining = Demo_DefLevel <= 0 ? 7 : Demo_DefCapacity * Demo_DefLevel / 100;

        /// <summary>
        /// Def Distance To Empty.
        /// </summary>
        public const float Demo_DefDistToEmpty = Demo_DefRemaining * Demo_DefEconomy_Imperial;

        /// <summary>
        /// DPF Ash Percent.
        /// </summary>
        public const Int16 Demo_DPFAshPercent = 10;

        /// <summary>
        /// DPF Soot Percent.
        /// </summary>
        public const Int16 Demo_DPFSootPercent = 20;

        /// <summary>
        /// DPF Intake Temp.
        /// </summary>
        public const float Demo_DPFIntakeTemp_Imperial = 600;
        public static float Demo_DPFIntakeTemp;

        /// <summary>
        /// DPF Exhaust Temp.
        /// </summary>
        public const float Demo_DPFExhaustTemp_Imperial = 900;
        public static float Demo_DPFExhaustTemp;

        /// <summary>
        /// DPF Intake Pressure.
        /// </summary>
        public const float Demo_DPFIntakePressure_Imperial = 1.3f;
        public static float Demo_DPFIntakePressure;

        /// <summary>
        /// Def Total Used.
        /// </summary>
        public static float Demo_DefTotalUsed;
        /// <summary>
        /// Def Total Used.
        /// </summary>
        public const float Demo_DefTotalUsed_Imperial = 536;

        /// <summary>
        /// DPF Regen Time.
        /// </summary>
        public const Int32 Demo_DPFRegenTime = 38880;

        /// <summary>
        /// DPF Regen Distance.
        /// </summary>
        public const float Demo_DPFRegenDistance = 620;

        /// <summary>
        /// Tire Temp.
        /// </summary>
        public const float Demo_TireTemp_Imperial = 120;
        /// <summary>
        /// Celsius value of 120 °F via Helper.FarenheitToCelcius, copied into every demo tire's
        /// Temperature by InitializeDemoData.
        /// </summary>
        public static float Demo_TireTemp;

        /// <summary>
        /// Tire Pressure.
        /// </summary>
        public const float Demo_TirePressure_Imperial = 115;
        /// <summary>
        /// Kilopascals from 115 / 0.14503774, about 792.9; InitializeDemoData copies it into every
        /// generated demo tire before a few of them are given faults.
        /// </summary>
        public static float Demo_TirePressure;

        /// <summary>
        /// Regen State.
        /// </summary>
        public const RegenStates Demo_RegenState = RegenStates.Active;

        /// <summary>
        /// Regen Force Switch.
        /// </summary>
        public const SwitchStates Demo_RegenForceSwitch = SwitchStates.Off;

        /// <summary>
        /// Regen Inhibit Switch.
        /// </summary>
        public const SwitchStates Demo_RegenInhibitSwitch = SwitchStates.Off;

        /// <summary>
        /// Input Buffer.
        /// </summary>
        public const Int32 Demo_InputBuffer = 25;

        /// <summary>
        /// Demo Fault Notes.
        /// </summary>
        public const string Demo_FaultNotes = "Needs shop work";

        /// <summary>
        /// Set the demo data values.
        /// </summary>
        public void InitializeDemoData()
        {
            // Demo data starts from an App state that is neither connected nor authenticated.
            App.HasBeenConnected = false;
            App.WasAuthenticated = false;

            if (App.Settings.Data.IgnoreVehicleData)
            {
                Demo_CabBodyVIN = InfoNA;
                Demo_CabBodyMake = InfoNA;
                Demo_CabBodyModel = InfoNA;
                Demo_CabBodyUnitNo = InfoNA;
                Demo_CabBodySerialNo = InfoNA;
                Demo_CabBodySoftwareId = InfoNA;
                Demo_EngineVIN = InfoNA;
                Demo_EngineMake = InfoNA;
                Demo_EngineModel = InfoNA;
                Demo_EngineUnitNo = InfoNA;
                Demo_EngineSerialNo = InfoNA;
                Demo_EngineSoftwareId = InfoNA;
            }

            // The demo cab/body identity depends on the app kind: Apps.Yachts and every other kind
            // get different cab/body strings, while the engine strings are the same in both
            // branches.
            if (App.FennoVanApp == Apps.Yachts)
            {
                Demo_CabBodyVIN = "1FUJBBCK37PX18496";
                Demo_CabBodyMake = "Freightliner";
                Demo_CabBodyModel = "Columbia";
                Demo_CabBodyUnitNo = "T-768";
                Demo_CabBodySerialNo = "AB8197";
                Demo_CabBodySoftwareId = "16838060*14702937";

                Demo_EngineVIN = "472901S0003450";
                Demo_EngineMake = "Detroit Diesel";
                Demo_EngineModel = "D472901";
                Demo_EngineUnitNo = InfoNA;
                Demo_EngineSerialNo = "472901S0003450";
                Demo_EngineSoftwareId = "03882010*00056952*2126*06610928";
            }
            else
            {
                Demo_CabBodyVIN = "5VBBA37A8GA116483";
                Demo_CabBodyMake = "Tiffin";
                Demo_CabBodyModel = "Allegro Bus";
                Demo_CabBodyUnitNo = InfoNA;
                Demo_CabBodySerialNo = "AB8197";
                Demo_CabBodySoftwareId = "16838060*14702937";

                Demo_EngineVIN = "472901S0003450";
                Demo_EngineMake = "Detroit Diesel";
                Demo_EngineModel = "D472901";
                Demo_EngineUnitNo = InfoNA;
                Demo_EngineSerialNo = "472901S0003450";
                Demo_EngineSoftwareId = "03882010*00056952*2126*06610928";
            }

            // Demo speeds are stored in km/h. Dividing the mph constants by 0.621371 and casting
            // to Int16 truncates, so 60 mph becomes 96.56 and then 96, which Speed shows back as
            // Math.Round(96 × 0.621371) = 60 mph when the speedometer ratio is 1.
            Demo_Speed = (Int16)(Demo_Speed_Imperial / 0.621371f);
            Demo_FanSpeed = (Int16)(Demo_FanSpeed_Imperial / 0.621371f);
            Demo_CruiseSpeed = (Int16)(Demo_CruiseSpeed_Imperial / 0.621371f);
            Demo_MaxSpeed = (Int16)(Demo_MaxSpeed_Imperial / 0.621371f);

            // Float distances are kept unrounded, so LoResDistance and LoResOdometer convert them
            // back to the exact imperial constants.
            Demo_Distance = Demo_Distance_Imperial / 0.621371f;
            Demo_Odometer = Demo_Odometer_Imperial / 0.621371f;

            // Fuel volumes, DEF used and the fuel rate go from gallons to litres by dividing by
            // 0.26417205, matching the multiplication the fuel getters apply in imperial mode.
            Demo_IdleFuelUsed = Demo_IdleFuelUsed_Imperial / 0.26417205f;
            Demo_NormalFuelUsed = Demo_NormalFuelUsed_Imperial / 0.26417205f;
            Demo_GaseousFuelUsed = Demo_GaseousFuelUsed_Imperial / 0.26417205f;
            Demo_DefTotalUsed = Demo_DefTotalUsed_Imperial / 0.26417205f;
            Demo_FuelRate = Demo_FuelRate_Imperial / 0.26417205f;

            // Economy goes from miles per gallon to kilometres per litre by dividing by 2.352146;
            // 5.73 becomes about 2.436.
            Demo_InstFuelEcon = Demo_InstFuelEcon_Imperial / 2.352146f;
            Demo_InternalAvgFuelEcon = Demo_InternalAvgFuelEcon_Imperial / 2.352146f;

            // Converting with Helper.FarenheitToCelcius means the Celsius-to-Fahrenheit step in
            // each temperature getter reproduces the imperial constant when the Metric setting is
            // off.
            Demo_OilTemp = Helper.FarenheitToCelcius(Demo_OilTemp_Imperial);
            Demo_DefTemp = Helper.FarenheitToCelcius(Demo_DefTemp_Imperial);
            Demo_TireTemp = Helper.FarenheitToCelcius(Demo_TireTemp_Imperial);
            Demo_IntakeTemp = Helper.FarenheitToCelcius(Demo_IntakeTemp_Imperial);
            Demo_TransTemp = Helper.FarenheitToCelcius(Demo_TransTemp_Imperial);
            Demo_CoolantTemp = Helper.FarenheitToCelcius(Demo_CoolantTemp_Imperial);
            Demo_ExhaustTemp = Helper.FarenheitToCelcius(Demo_ExhaustTemp_Imperial);
            Demo_AmbientTemp = Helper.FarenheitToCelcius(Demo_AmbientTemp_Imperial);
            Demo_RetarderTemp = Helper.FarenheitToCelcius(Demo_RetarderTemp_Imperial);
            Demo_DPFIntakeTemp = Helper.FarenheitToCelcius(Demo_DPFIntakeTemp_Imperial);
            Demo_DPFExhaustTemp = Helper.FarenheitToCelcius(Demo_DPFExhaustTemp_Imperial);

            // Barometric pressure is the one multiplied rather than divided; every other pressure
            // goes from psi to kilopascals by dividing by 0.14503774, the factor the pressure
            // getters multiply by in imperial mode.
            Demo_BarPressure = (float)(Demo_BarPressure_Imperial * 3.38639f);
            Demo_OilPressure = (float)(Demo_OilPressure_Imperial / 0.14503774f);
            Demo_FuelPressure = (float)(Demo_FuelPressure_Imperial / 0.14503774f);
            Demo_TirePressure = (float)(Demo_TirePressure_Imperial / 0.14503774f);
            Demo_DPFIntakePressure = (float)(Demo_DPFIntakePressure_Imperial / 0.14503774f);
            Demo_IntakePressure = (float)(Demo_IntakePressure_Imperial / 0.14503774f);
            Demo_CoolantPressure = (float)(Demo_CoolantPressure_Imperial / 0.14503774f);
            Demo_CrankcasePressure = (float)(Demo_CrankcasePressure_Imperial / 0.14503774f);
            Demo_BrakeAppPressure = (float)(Demo_BrakeAppPressure_Imperial / 0.14503774f);
            Demo_BrakePrimaryPressure = (float)(Demo_BrakePrimaryPressure_Imperial / 0.14503774f);
            Demo_BrakeSecondaryPressure = (float)(Demo_BrakeSecondaryPressure_Imperial / 0.14503774f);

            // Both operands are already metric here, so the ratio is in kilometres per litre. It
            // has to come after the distance and DEF-used conversions above; before them both
            // static fields still hold zero.
            Demo_DefEconomy = Demo_Distance / Demo_DefTotalUsed;

            // From here the converted demo values are written into J1939.Data, which every merged
            // getter reads first, so J1939.Data alone supplies each demo reading that has a J1939
            // field.
            J1939.Data.RPM = Demo_RPM;
            J1939.Data.Speed = Demo_Speed;
            J1939.Data.LoResMaxSpeed = Demo_MaxSpeed;

            J1939.Data.LoResDistance = Demo_Distance;
            J1939.Data.LoResOdometer = Demo_Odometer;

            J1939.Data.EngineLoad = Demo_EngineLoad;
            J1939.Data.EngineTorque = Demo_EngineTorque;
            J1939.Data.DriverTorque = Demo_DriverTorque;
            J1939.Data.TorqueMode = Demo_TorqueMode;

            J1939.Data.FanSpeed = Demo_FanSpeed;
            J1939.Data.FanState = Demo_FanState;
            J1939.Data.CruiseSpeed = Demo_CruiseSpeed;
            J1939.Data.CruiseActive = Demo_CruiseActive;
            J1939.Data.CruiseSwitch = Demo_CruiseSwitch;
            J1939.Data.CruiseSet = Demo_CruiseSet;
            J1939.Data.CruiseCoast = Demo_CruiseCoast;
            J1939.Data.CruiseResume = Demo_CruiseResume;
            J1939.Data.CruiseAccel = Demo_CruiseAccel;
            // CruiseStates and CruiseControlState are separate enums; the cast keeps the
            // underlying number, and the CruiseState getter casts it back when reading.
            J1939.Data.CruiseState = (CruiseControlState)Demo_CruiseState;
            J1939.Data.IdleFuelUsed = Demo_IdleFuelUsed;
            J1939.Data.LoResFuelUsed = Demo_NormalFuelUsed;
            J1939.Data.GaseousFuelUsed = Demo_GaseousFuelUsed;
            J1939.Data.PrimaryFuelLevel = Demo_PrimaryFuelLevel;
            J1939.Data.SecondaryFuelLevel = Demo_SecondaryFuelLevel;
            J1939.Data.FuelRate = Demo_FuelRate;
            J1939.Data.InstFuelEcon = Demo_InstFuelEcon;
            J1939.Data.AvgFuelEcon = Demo_InternalAvgFuelEcon;
            J1939.Data.TotalHours = Demo_TotalHours;
            J1939.Data.IdleHours = Demo_IdleHours;

            J1939.Data.OilTemp = Demo_OilTemp;
            J1939.Data.TransTemp = Demo_TransTemp;
            J1939.Data.IntakeTemp = Demo_IntakeTemp;
            J1939.Data.CoolantTemp = Demo_CoolantTemp;
            J1939.Data.ExhaustTemp = Demo_ExhaustTemp;
            J1939.Data.RetarderTemp = Demo_RetarderTemp;
            J1939.Data.AmbientTemp = Demo_AmbientTemp;
            J1939.Data.OilPressure = Demo_OilPressure;
            J1939.Data.FuelPressure = Demo_FuelPressure;
            J1939.Data.IntakePressure = Demo_IntakePressure;
            J1939.Data.CoolantPressure = Demo_CoolantPressure;
            J1939.Data.CrankcasePressure = Demo_CrankcasePressure;
            J1939.Data.BarPressure = Demo_BarPressure;

            J1939.Data.ExhaustBrake = Demo_ExhaustBrake;
            J1939.Data.RetarderPercent = Demo_RetarderPercent;
            J1939.Data.BrakeAppPressure = Demo_BrakeAppPressure;
            J1939.Data.BrakePrimaryPressure = Demo_BrakePrimaryPressure;
            J1939.Data.BrakeSecondaryPressure = Demo_BrakeSecondaryPressure;

            J1939.Data.TransCurrentGear = Demo_TransCurrentGear;
            J1939.Data.TransSelectedGear = Demo_TransSelectedGear;
            J1939.Data.TransCurrentGearText = Demo_TransCurrentGearText;
            J1939.Data.TransSelectedGearText = Demo_TransSelectedGearText;
            J1939.Data.TransInShaftSpeed = Demo_TransInShaftSpeed;
            J1939.Data.TransOutShaftSpeed = Demo_TransOutShaftSpeed;
            J1939.Data.TransTorqueLockup = Demo_TransTorqueLockup;
            J1939.Data.TransControllingSource = Demo_TransControllingSource;
            J1939.Data.TransShiftInProcess = Demo_TransShiftInProcess;

            J1939.Data.CoolantLevel = Demo_CoolantLevel;
            J1939.Data.ThrottlePos = Demo_ThrottlePos;
            J1939.Data.AccPedalPos = Demo_AccPedalPos;
            J1939.Data.BatteryPotential = Demo_BatteryPotential;
            J1939.Data.BrakeSwitch = Demo_BrakeSwitch;
            J1939.Data.ClutchSwitch = Demo_ClutchSwitch;
            J1939.Data.ParkBrakeSwitch = Demo_ParkBrakeSwitch;

            J1939.Data.DefTemp = Demo_DefTemp;
            J1939.Data.DefLevel = Demo_DefLevel;
            J1939.Data.DefConcentration = Demo_DefConcentration;
            J1939.Data.DefFluidTemp = Demo_DefTemp;
            J1939.Data.DPFIntakePressureHiRes = Demo_DPFIntakePressure;
            J1939.Data.DPFIntakeTemp = Demo_DPFIntakeTemp;
            J1939.Data.DPFExhaustTemp = Demo_DPFExhaustTemp;
            J1939.Data.DPFAshPercent = Demo_DPFAshPercent;
            J1939.Data.DPFSootPercent = Demo_DPFSootPercent;
            J1939.Data.DefUsed = Demo_DefTotalUsed;
            J1939.Data.RegenState = Demo_RegenState;
            J1939.Data.RegenTime = Demo_DPFRegenTime;
            J1939.Data.RegenDistance = Demo_DPFRegenDistance;
            J1939.Data.RegenForceSwitch = Demo_RegenForceSwitch;
            J1939.Data.RegenInhibitSwitch = Demo_RegenInhibitSwitch;

            // The Yachts demo adds fixed amounts on top of the metric values already stored, so
            // for example LoResDistance grows by 1000000 and TotalHours by 100000 before any unit
            // conversion by the getters.
            if (App.FennoVanApp == Apps.Yachts)
            {
                J1939.Data.LoResDistance += 1000000;
                J1939.Data.LoResOdometer += 1000000;
                J1939.Data.IdleFuelUsed += 1000;
                J1939.Data.LoResFuelUsed += 10000;
                J1939.Data.TotalHours += 100000;
                J1939.Data.IdleHours += 10000;
            }

            // Setting each component's IdExists makes the Vehicle Engine, CabBody, Brakes and
            // Transmission getters take the J1939 path and copy these strings into their cached
            // Identification objects through From.
            J1939.Data.CabBody.IdExists = true;
            J1939.Data.CabBodyVIN = Demo_CabBodyVIN;
            J1939.Data.CabBody.Make = Demo_CabBodyMake;
            J1939.Data.CabBody.Model = Demo_CabBodyModel;
            J1939.Data.CabBody.UnitNo = Demo_CabBodyUnitNo;
            J1939.Data.CabBody.SerialNo = Demo_CabBodySerialNo;
            J1939.Data.CabBody.SoftwareId = Demo_CabBodySoftwareId;

            J1939.Data.Engine.IdExists = true;
            J1939.Data.EngineVIN = Demo_EngineVIN;
            J1939.Data.Engine.Make = Demo_EngineMake;
            J1939.Data.Engine.Model = Demo_EngineModel;
            J1939.Data.Engine.UnitNo = Demo_EngineUnitNo;
            J1939.Data.Engine.SerialNo = Demo_EngineSerialNo;
            J1939.Data.Engine.SoftwareId = Demo_EngineSoftwareId;

            // Brakes and transmission identities come from constants, with unit number and
            // software id set to InfoNA.
            J1939.Data.Brakes.IdExists = true;
            J1939.Data.Brakes.Make = Demo_BrakesMake;
            J1939.Data.Brakes.Model = Demo_BrakesModel;
            J1939.Data.Brakes.UnitNo = InfoNA;
            J1939.Data.Brakes.SerialNo = Demo_BrakesSerialNo;
            J1939.Data.Brakes.SoftwareId = InfoNA;

            J1939.Data.Transmission.IdExists = true;
            J1939.Data.Transmission.Make = Demo_TransMake;
            J1939.Data.Transmission.Model = Demo_TransModel;
            J1939.Data.Transmission.UnitNo = InfoNA;
            J1939.Data.Transmission.SerialNo = Demo_TransSerialNo;
            J1939.Data.Transmission.SoftwareId = InfoNA;

            // Demo tires are built only when App.TPMSTires is positive. The axle layout comes from
            // App.Settings.Data.TPMSAxles, whose per-axle Tires counts must together cover
            // NumTires, since Axle is used as an index into that array.
            int NumTires = App.TPMSTires;
            if (NumTires > 0)
            {
                int Axle = 0;
                int Tire = 0;

                J1939.Data.Tires = new VehicleData.TireClass[NumTires];

                // Every tire gets its own new TireClass, replacing whatever array J1939.Data held.
                for (int TireNo = 0; TireNo < J1939.Data.Tires.Length; TireNo++)
                {
                    J1939.Data.Tires[TireNo] = new VehicleData.TireClass();
                    J1939.Data.Tires[TireNo].Axle = Axle;
                    J1939.Data.Tires[TireNo].Number = Tire;
                    if (App.Settings.Data.TPMSAxles[Axle].Tires == 2 && Tire == 4)
                        J1939.Data.Tires[TireNo].Number = 2;

                    // Tires are numbered axle by axle: Tire counts up within an axle and, on
                    // reaching that axle's count minus one, Axle moves on and Tire restarts at 0.
                    // With TPMSAxles tire counts of 2 and 4 and six tires, the (Axle, Number)
                    // pairs are (0,0), (0,1), (1,0), (1,1), (1,2), (1,3).
                    if (Tire == App.Settings.Data.TPMSAxles[Axle].Tires - 1)
                    {
                        Axle++;
                        Tire = 0;
                    }
                    else
                        Tire++;

                    // Each tire starts with the demo pressure and temperature and every status OK,
                    // so before the overrides below none of them trips TireAlertDanger,
                    // TireAlertWarning or TireAlertIndex.
                    J1939.Data.Tires[TireNo].Pressure = Demo_TirePressure;
                    J1939.Data.Tires[TireNo].Temperature = Demo_TireTemp;
                    J1939.Data.Tires[TireNo].LeakageRate = 0;
                    J1939.Data.Tires[TireNo].Status = TireStatuses.OK;
                    J1939.Data.Tires[TireNo].SensorStatus = TireSensorStatuses.On;
                    J1939.Data.Tires[TireNo].TemperatureStatus = TireTemperatureStatuses.OK;
                    J1939.Data.Tires[TireNo].ElectricalFault = TireElectricalFaults.OK;
                    J1939.Data.Tires[TireNo].PressureLevel = TirePressureLevels.OK;
                }

                // Tire index 1 becomes a leaking, under-pressure tire with a nonzero LeakageRate,
                // which IsTireAlertDanger treats as danger and which TireAlertIndex returns, since
                // index 0 stays healthy.
                J1939.Data.Tires[1].Pressure = 551.5808f;
                J1939.Data.Tires[1].LeakageRate = 373.46616f;
                J1939.Data.Tires[1].Status = TireStatuses.Leaking;
                J1939.Data.Tires[1].PressureLevel = TirePressureLevels.Under;

                // With more than two tires, index 2 gets an over-temperature status (a danger
                // condition), index 3 an error status with its sensor off (warning conditions)
                // and, past four tires, index 4 an electrical fault (a warning condition).
                if (NumTires > 2)
                {
                    J1939.Data.Tires[2].Temperature = Helper.FarenheitToCelcius(Demo_CoolantTemp_Imperial);
                    J1939.Data.Tires[2].Status = TireStatuses.OK;
                    J1939.Data.Tires[2].TemperatureStatus = TireTemperatureStatuses.Over;

                    J1939.Data.Tires[3].Status = TireStatuses.Error;
                    J1939.Data.Tires[3].SensorStatus = TireSensorStatuses.Off;

                    if (NumTires > 4)
                        J1939.Data.Tires[4].ElectricalFault = TireElectricalFaults.Faulted;
                }
            }

            // Fills J1939.Data.ActiveFaults with the demo fault list; ClearDemoFaults empties that
            // list again.
            J1939.Data.AddDemoFaults();

            // The key is forced on without the debounce timers, and IsKeyChanged is set as if a
            // key-on had just been seen.
            IsKeyOn = true;
            IsKeyChanged = true;

            // The RPM getter now returns the demo 1730 from J1939.Data, so the engine counts as
            // started and EngineStartTime is stamped with the current time.
            CheckEngineStarted(RPM);
        }

        /// <summary>
        /// Clear the demo data values.
        /// </summary>
        public void ClearDemoData()
        {
            // Initialize reinitializes the three bus modules and clears the VIN and info flags;
            // the static demo fields keep their values.
            Initialize();

            // The key goes off directly, bypassing SetKeyOff, so no key-off notice is shown and
            // InitializeKeyOff does not run.
            IsKeyOn = false;
            IsKeyChanged = false;

            // If no source has an RPM after the reset, the getter yields -999, CheckEngineStarted
            // treats that as not running and EngineStartTime returns to long.MaxValue.
            CheckEngineStarted(RPM);
        }

        /// <summary>
        /// Clear the demo faults values.
        /// </summary>
        public void ClearDemoFaults()
        {
            // Only J1939 active faults are cleared, the list AddDemoFaults fills; inactive faults
            // and the other buses are left as they are.
            J1939.Data.ActiveFaults.Clear();
        }

        #endregion

        #region Key On/Off

        /// <summary>
        /// IsKeyOnFirstTime limits the App.ReconnectData call in CheckKeyOnOff to the first key-on
        /// after InitializeKeyState. CheckKeyFirstTime forces IsKeyChanged true on the first
        /// completed key check, so that check always acts: SetKeyOn if the key is on, the key-off
        /// timer if not.
        /// </summary>
        private bool IsKeyOnFirstTime = true;
        private bool CheckKeyFirstTime = true;
        /// <summary>
        /// Delays the first key check by KeyStateDelay (1000 ms) when CheckCANJ1708Available finds
        /// neither J1939 nor J1708 ignored; its callback is CheckKeyState(object).
        /// </summary>
        private System.Threading.Timer KeyStateTimer;
        private bool KeyStateTimerElapsed;
        private const int KeyStateDelay = 1000;
        /// <summary>
        /// Key-on debounce: CheckKeyOnOff starts it the first time a usable bus is seen and reports
        /// no decision. After KeyOnDelay (3000 ms) CheckKeyOn marks it elapsed and repeats the key
        /// check, which then reports the key on.
        /// </summary>
        private System.Threading.Timer KeyOnTimer;
        private bool KeyOnTimerElapsed;
        private const int KeyOnDelay = 3000;
        /// <summary>
        /// Key-off debounce: started when a key check reads off while the last acted-on state was
        /// on. After KeyOffDelay (3000 ms) CheckKeyOff runs the key-off work only if no later key
        /// check has turned the key back on, so a short off reading followed by an on reading
        /// causes no key-off.
        /// </summary>
        private System.Threading.Timer KeyOffTimer;
        private bool KeyOffTimerElapsed;
        private const int KeyOffDelay = 3000;

        /// <summary>
        /// Is the key on.
        /// </summary>
        public bool IsKeyOn;

        /// <summary>
        /// Is the key on/off updated.
        /// </summary>
        public bool IsKeyChanged;

        /// <summary>
        /// Is the key on previously.
        /// </summary>
        private bool IsPreviousKeyOn;

        /// <summary>
        /// Is the key off.
        /// </summary>
        public bool IsKeyOff
        {
            get
            {
                // Reports off only once the off delay has run out with the key still off; during
                // the three seconds after an off reading this stays false even though IsKeyOn is
                // already false.
                return !IsKeyOn && KeyOffTimerElapsed;
            }
        }

        /// <summary>
        /// Last bus availability that ShowCANJ1708Available logged, so only transitions are logged.
        /// InitializeKeyState resets both to false, so a bus that is already present is logged at
        /// the next key change.
        /// </summary>
        private bool IsKeyCANAvailable;
        private bool IsKeyJ1708Available;

        /// <summary>
        /// Info Not Available text.
        /// </summary>
        public const string InfoNA = "NA";

        /// <summary>
        /// Initialize the Key state.
        /// </summary>
        public void InitializeKeyState()
        {
            // In demo mode the key is simply on and no timers are created; InitializeDemoData and
            // ClearDemoData set the key state themselves.
            if (App.IsDemoMode)
            {
                IsKeyOn = true;
                return;
            }

            // Every key flag returns to its start value so the next key check behaves as the
            // first: CheckKeyFirstTime forces a key change and IsKeyOnFirstTime enables the
            // one-off reconnect again.
            IsKeyOn = false;
            IsKeyChanged = false;
            IsPreviousKeyOn = false;
            IsKeyOnFirstTime = true;
            CheckKeyFirstTime = true;

            IsKeyCANAvailable = false;
            IsKeyJ1708Available = false;
            KeyStateTimerElapsed = false;
            KeyOnTimerElapsed = false;
            KeyOffTimerElapsed = false;

            // Timers are created once and reused. Constructed with only a callback, a
            // System.Threading.Timer has an infinite due time, so none fires until
            // StartKeyStateTimer, StartKeyOnTimer or StartKeyOffTimer sets one through
            // Helper.StartTimer.
            if (KeyStateTimer == null)
            {
                KeyStateTimer = new System.Threading.Timer(CheckKeyState);
            }
            if (KeyOnTimer == null)
            {
                KeyOnTimer = new System.Threading.Timer(CheckKeyOn);
            }
            if (KeyOffTimer == null)
            {
                KeyOffTimer = new System.Threading.Timer(CheckKeyOff);
            }
        }

        /// <summary>
        /// Start the Key state timer.
        /// </summary>
        private void StartKeyStateTimer()
        {
            // Schedules CheckKeyState(object) after KeyStateDelay, 1000 ms.
            Helper.StartTimer(ref KeyStateTimer, KeyStateDelay, true);
        }

        /// <summary>
        /// Start the Key on timer.
        /// </summary>
        private void StartKeyOnTimer()
        {
            // The elapsed flag is cleared before starting, so CheckKeyOnOff keeps returning false
            // until CheckKeyOn sets it.
            KeyOnTimerElapsed = false;
            Helper.StartTimer(ref KeyOnTimer, KeyOnDelay, true);
        }

        /// <summary>
        /// Start the Key off timer.
        /// </summary>
        private void StartKeyOffTimer()
        {
            // Clearing the flag first keeps IsKeyOff false for the whole off delay.
            KeyOffTimerElapsed = false;
            Helper.StartTimer(ref KeyOffTimer, KeyOffDelay, true);
        }

        /// <summary>
        /// KeyOnTimer callback: marks the on delay as over and repeats the key check, which now
        /// passes the debounce in CheckKeyOnOff and, if the bus is still usable, reports the key
        /// on.
        /// </summary>
        private async void CheckKeyOn(object obj)
        {
            KeyOnTimerElapsed = true;
            await CheckKeyState();
        }

        /// <summary>
        /// KeyOffTimer callback: marks the off delay as over and, if no key check has turned the
        /// key back on meanwhile, runs SetKeyOff and resets the engine-started state with RPM 0.
        /// </summary>
        private async void CheckKeyOff(object obj)
        {
            KeyOffTimerElapsed = true;
            if (IsKeyOff)
            {
                await SetKeyOff();
                CheckEngineStarted(0);
            }
        }

        /// <summary>
        /// Check for CAN and J1708 data buses.
        /// </summary>
        public async Task CheckCANJ1708Available()
        {
            // When either bus is ignored the key is checked at once; otherwise the check is
            // deferred by KeyStateDelay through KeyStateTimer.
            if (J1939.IgnoreBus || J1708.IgnoreBus)
                await CheckKeyState();
            else
            {
                StartKeyStateTimer();
            }
        }

        /// <summary>
        /// Check the vehicle's ignition key status.
        /// </summary>
        public async void CheckKeyState(object obj)
        {
            if (KeyStateTimerElapsed)
            {
                return;
            }
            KeyOffTimerElapsed = true;
            await CheckKeyState();
        }

        /// <summary>
        /// Check the vehicle's ignition key status.
        /// </summary>
        public async Task CheckKeyState()
        {
            // No key check runs while the app is ending, the user is disconnecting or the adapter
            // reports busy. Nothing retries it here, so the state waits for the next caller or
            // timer callback.
            if (App.IsEnding || App.IsUserDisconnecting)
                return;
            if (Adapter.IsBusy)
            {
                return;
            }

            // False means CheckKeyOnOff has only started the key-on delay. CheckKeyFirstTime then
            // stays set, so the repeat from CheckKeyOn still counts as the first check.
            if (!await CheckKeyOnOff())
                return;

            // Only the on transition is acted on here; the off transition is handled later by
            // CheckKeyOff once the off delay has passed.
            if (IsKeyChanged && IsKeyOn)
                await SetKeyOn();

            CheckKeyFirstTime = false;
        }

        /// <summary>
        /// Show if CAN bus and J1708 bus are available.
        /// </summary>
        private void ShowCANJ1708Available()
        {
            // W holds the connected or disconnected wording; each bus is logged, without a popup,
            // only when its availability differs from the value last logged.
            string W;

            if (IsKeyCANAvailable != Adapter.IsCANAvailable)
            {
                IsKeyCANAvailable = Adapter.IsCANAvailable;
                if (Adapter.IsCANAvailable)
                    W = "connected to the ";
                else
                    W = "disconnected from the ";
                EventLog.LogMessage("Adapter is " + W + Adapter.CanBusToString() + ".", showPopup:false);
            }

            if (IsKeyJ1708Available != Adapter.IsJ1708Available)
            {
                IsKeyJ1708Available = Adapter.IsJ1708Available;
                if (Adapter.IsJ1708Available)
                    W = "connected to the ";
                else
                    W = "disconnected from the ";
                EventLog.LogMessage("Adapter is " + W + "J1708 Data Bus.", showPopup: false);
            }
        }

        /// <summary>
        /// Format key on/off text.
        /// </summary>
        private string GetKeyOnOffText(string KeyOnOffText)
        {
            string LogText = KeyOnOffText;

            // Demo mode prefixes the alert text with Language.Base.Demo_Prefix.
            if (App.IsDemoMode)
                LogText = Language.Base.Demo_Prefix + LogText;

            return LogText;
        }

        /// <summary>
        /// Check if the key switch is on.
        /// </summary>
        public async Task<bool> CheckKeyOnOff()
        {
            // Demo mode never changes the key state here; IsKeyOn keeps whatever
            // InitializeDemoData or ClearDemoData set.
            if (App.IsDemoMode)
            {
                return true;
            }

            // The key is assumed off unless one of the cases below shows it on, so losing
            // authentication or every usable bus reads as key off.
            IsKeyOn = false;

            // Replayed data counts as key on regardless of what the adapter reports.
            if (App.CommData.IsPlayingData)
            {
                IsKeyOn = true;
            }
            else if (App.IsAuthenticated)
            {
                // A bus counts only if the adapter reports it and a module reading it is not
                // ignored: CAN serves both J1939 and OBD2, the J1708 bus only J1708.
                if ((Adapter.IsCANAvailable && (!J1939.IgnoreBus || !OBD2.IgnoreBus)) || (Adapter.IsJ1708Available && !J1708.IgnoreBus))
                {
                    // First sighting: start the 3-second on delay and return false so
                    // CheckKeyState does nothing yet. KeyOnTimerElapsed is cleared only by
                    // StartKeyOnTimer and InitializeKeyState, so once one delay has run, later
                    // sightings report the key on at once.
                    if (!KeyOnTimerElapsed)
                    {
                        StartKeyOnTimer();
                        return false;
                    }

                    IsKeyOn = true;
                }
            }

            // A change is any difference from the state last acted on by SetKeyOn or SetKeyOff, or
            // the first completed check. Example: previous off and now on gives true; previous on
            // and still on gives false.
            IsKeyChanged = (IsKeyOn != IsPreviousKeyOn) || CheckKeyFirstTime;

            if (IsKeyOn)
            {
                // Any on reading clears the off delay's flag, so IsKeyOff reads false again.
                KeyOffTimerElapsed = false;

                // Adapters whose IsFWVersion_3_22_Plus flag is false get one App.ReconnectData on
                // the first key-on since InitializeKeyState.
                if (IsKeyOnFirstTime && !Adapter.IsFWVersion_3_22_Plus)
                {
                    IsKeyOnFirstTime = false;
                    await App.ReconnectData();
                }
            }
            else if (IsKeyChanged)
            {
                // IsPreviousKeyOn stays true until SetKeyOff runs, so every off reading during the
                // delay counts as a change, clears KeyOffTimerElapsed and starts the off timer
                // again through Helper.StartTimer. Once SetKeyOff has run, off readings no longer
                // start it.
                StartKeyOffTimer();
            }

            return true;
        }

        /// <summary>
        /// Set if the key is on in the Vehicle class and other parts of the application.
        /// </summary>
        private async Task SetKeyOn()
        {
            // The event log entry is skipped in demo mode, but the on-screen notice still appears
            // unless DoNotShowKeyOnOff is set.
            if (!App.IsDemoMode)
                EventLog.LogMessage("Ignition key is On.", false);

            if (!App.Settings.Data.DoNotShowKeyOnOff)
                App.Alert.ShowQuickInfoMessage(GetKeyOnOffText(Language.Base.Alert_KeyIsOn), true, false);

            // Logs any bus availability change since the last key event.
            ShowCANJ1708Available();

            // Automatic data and IFTA logging start on key-on only outside demo mode, each guarded
            // so a logger already running is not started again.
            if (!App.IsDemoMode)
            {
                if (App.Settings.Data.AutoStartLogging && !DataLogging.IsLogging)
                    DataLogging.StartLogging();

                if (App.Settings.Data.IFTAStartLogging && !IFTALogging.IsLogging)
                    IFTALogging.StartLogging();
            }

            // Recording the state last acted on is what lets CheckKeyOnOff recognise the next
            // change.
            IsPreviousKeyOn = true;
        }

        /// <summary>
        /// Set if the key is off in the Vehicle class and other parts of the application.
        /// </summary>
        private async Task SetKeyOff()
        {
            // As with key-on, the event log entry is skipped in demo mode.
            if (!App.IsDemoMode)
                EventLog.LogMessage("Ignition key is Off.", false);

            // Key-off resets run before the notice is shown.
            await InitializeKeyOff();

            if (!App.Settings.Data.DoNotShowKeyOnOff)
                App.Alert.ShowQuickInfoMessage(GetKeyOnOffText(Language.Base.Alert_KeyIsOff), true, false);

            ShowCANJ1708Available();

            // From here off readings no longer count as changes, so the off timer is not started
            // again.
            IsPreviousKeyOn = false;
        }

        /// <summary>
        /// Initialize the Key off.
        /// </summary>
        public async Task InitializeKeyOff()
        {
            // Resets key-off state in the trip engine, when it is started, and in each bus data
            // holder whose bus is not ignored. It is public, so callers outside the key timers can
            // run the same reset.
            if (TripEngine.IsStarted)
                await TripEngine.InitializeKeyOff();
            if (!J1939.IgnoreBus)
                J1939.Data.InitializeKeyOff();
            if (!J1708.IgnoreBus)
                J1708.Data.InitializeKeyOff();
            if (!OBD2.IgnoreBus)
                OBD2.Data.InitializeKeyOff();
        }

        #endregion

        #region Engine Start Status

        /// <summary>
        /// Engine start time.
        /// </summary>
        public long EngineStartTime = long.MaxValue;

        /// <summary>
        /// Is the engine started.
        /// </summary>
        private bool IsEngineStarted;

        /// <summary>
        /// Is the engine started.
        /// </summary>
        public bool CheckEngineStarted(Int32 RPM)
        {
            // Zero or negative RPM, including the -999 not-available value, means not running: the
            // start time returns to long.MaxValue.
            if (RPM <= 0)
            {
                EngineStartTime = long.MaxValue;
                IsEngineStarted = false;
            }
            else if (!IsEngineStarted)
            {
                // Only the first positive RPM after a stop stamps the start time, in UTC ticks;
                // later positive readings keep it. Example: RPM 0, then 650, then 700 takes the
                // time at 650 and keeps it at 700.
                IsEngineStarted = true;
                EngineStartTime = DateTime.UtcNow.Ticks;
            }

            return IsEngineStarted;
        }

        #endregion

        #region Vehicle Unit Info

        // Main's J1939 ids (Truck.Identification) seen through this version's Identification.
        private readonly Identification J1939Engine = new Identification(ComponentTypes.Engine);
        private readonly Identification J1939CabBody = new Identification(ComponentTypes.CabBody);
        private readonly Identification J1939Brakes = new Identification(ComponentTypes.Brakes);
        private readonly Identification J1939Transmission = new Identification(ComponentTypes.Transmission);

        /// <summary>
        /// Vehicle Engine Unit info.
        /// </summary>
        public Identification Engine
        {
            get
            {
                // When J1939 has identified the engine, its values and J1939's engine VIN are
                // copied into the cached J1939Engine object, the same instance on every read.
                // Otherwise J1708's Identification is returned as it stands.
                if (J1939.Data.Engine.IdExists)
                    return J1939Engine.From(J1939.Data.Engine, J1939.Data.EngineVIN);
                return J1708.Data.Engine;
            }
        }

        /// <summary>
        /// Vehicle CabBody Unit info.
        /// </summary>
        public Identification CabBody
        {
            get
            {
                // Same choice for the cab/body, passing J1939's cab/body VIN.
                if (J1939.Data.CabBody.IdExists)
                    return J1939CabBody.From(J1939.Data.CabBody, J1939.Data.CabBodyVIN);
                return J1708.Data.CabBody;
            }
        }

        /// <summary>
        /// Vehicle Brakes Unit info.
        /// </summary>
        public Identification Brakes
        {
            get
            {
                // Brakes and transmission have no VIN in J1939.Data, so From keeps its InfoNA
                // default for it.
                if (J1939.Data.Brakes.IdExists)
                    return J1939Brakes.From(J1939.Data.Brakes);
                return J1708.Data.Brakes;
            }
        }

        /// <summary>
        /// Vehicle Transmission Unit info.
        /// </summary>
        public Identification Transmission
        {
            get
            {
                if (J1939.Data.Transmission.IdExists)
                    return J1939Transmission.From(J1939.Data.Transmission);
                return J1708.Data.Transmission;
            }
        }

        #endregion

        #region Vehicle VIN

        /// <summary>
        /// VIN
        /// </summary>
        public string VIN
        {
            get
            {
                // ShowEngineVIN and ShowCabBodyVIN pick a source even when it has no VIN, in which
                // case that Identification's fallback, a saved or demo VIN or InfoNA, is shown.
                // Otherwise the engine VIN wins over the cab/body VIN when both exist.
                if (App.Settings.Data.ShowEngineVIN)
                    return Engine.VIN;
                if (App.Settings.Data.ShowCabBodyVIN)
                    return CabBody.VIN;

                if (Engine.VINExists)
                    return Engine.VIN;
                if (CabBody.VINExists)
                    return CabBody.VIN;

                return InfoNA;
            }
        }

        /// <summary>
        /// Is the VIN currently available.
        /// </summary>
        public bool VINExists
        {
            get
            {
                // True if either component reports a VIN; for the J1939 objects that includes a
                // VIN loaded from saved settings by the Identification constructor.
                return Engine.VINExists || CabBody.VINExists;
            }
        }

        #endregion

        #region Vehicle Engine

        /// <summary>
        /// Odometer warning value.
        /// </summary>
        public const int OdometerWarning = 4000;

        /// <summary>
        /// Odometer alert value.
        /// </summary>
        public const int OdometerAlert = 10000;

        /// <summary>
        /// RPM. (-999 = NA, -888 = BUSY)
        /// </summary>
        public Int16 RPM
        {
            // Sources are tried in priority order J1939, J1708, OBD2; the first that has a value
            // wins (J1939's TruckData marks "not received" with -1, the others with -999). The same
            // order is used by most merged readings below.
            get
            {
                if (J1939.Data.RPM != -1)
                    return J1939.Data.RPM;
                if (J1708.Data.RPM != -999)
                    return J1708.Data.RPM;
                if (OBD2.Data.RPM != -999)
                    return OBD2.Data.RPM;

                return -999;
            }
            // The setter writes only to the first source that currently has a value, in the
            // getter's order; when none has one the value is dropped.
            set
            {
                if (J1939.Data.RPM != -1)
                {
                    J1939.Data.RPM = value;
                    return;
                }
                if (J1708.Data.RPM != -999)
                {
                    J1708.Data.RPM = value;
                    return;
                }
                if (OBD2.Data.RPM != -999)
                {
                    OBD2.Data.RPM = value;
                    return;
                }
            }
        }

        /// <summary>
        /// Raw km/h from the chosen source, kept in a field because CheckTimeDistance and
        /// CheckTimeOdometer read it; later in the getter it is replaced by the ratio-adjusted
        /// value.
        /// </summary>
        private float _Speed = -999;
        /// <summary>
        /// Speed. (-999 = NA)
        /// </summary>
        public float Speed
        {
            get
            {
                // UseGPSSpeed makes App.GPS.Speed the source regardless of bus data; every source
                // is treated as km/h from here on.
                if (App.Settings.Data.UseGPSSpeed)
                    _Speed = App.GPS.Speed;
                else if (J1939.Data.Speed != -1)
                    _Speed = J1939.Data.Speed;
                else if (J1708.Data.Speed != -999)
                    _Speed = J1708.Data.Speed;
                else if (OBD2.Data.Speed != -999)
                    _Speed = OBD2.Data.Speed;
                else
                    return -999;

                // Each Speed read advances the dead-reckoned distance and odometer using the raw
                // speed just read, before any ratio, so those estimates grow only while something
                // reads Speed.
                CheckTimeDistance();
                CheckTimeOdometer();

                // Yachts showing knots return km/h × 0.539957, unrounded and without the
                // speedometer ratio; Yachts in other units fall through without the ratio too;
                // every other app applies SpeedometerRatio and rounds. Example: 100 km/h with
                // ratio 1.02 gives 102 km/h, then 63 mph in imperial.
                if (App.FennoVanApp == Apps.Yachts)
                {
                    if (App.Settings.Data.ShowSpeedInKnots)
                        return (float)(_Speed * 0.539957f);
                }
                else
                    _Speed = (float)Math.Round(_Speed * App.Settings.Data.SpeedometerRatio);


                if (IsMetric)
                    return _Speed;
                return (float)Math.Round(_Speed * 0.621371f);
            }
            set
            {
                // The setter treats a value of 0 or more as present for every source, and J1939's
                // Speed is Int16, so a fractional value is truncated there.
                if (J1939.Data.Speed >= 0)
                {
                    J1939.Data.Speed = (short)value;
                    return;
                }
                if (J1708.Data.Speed >= 0)
                {
                    J1708.Data.Speed = value;
                    return;
                }
                if (OBD2.Data.Speed >= 0)
                {
                    OBD2.Data.Speed = value;
                    return;
                }
            }
        }

        /// <summary>
        /// Is Metric.
        /// </summary>
        public bool IsMetric
        {
            get
            {
                return App.Settings.Data.Metric;
            }
        }

        private Int16 _LoResMaxSpeed = -999;
        /// <summary>
        /// Max Speed. (-999 = NA)
        /// </summary>
        public Int16 MaxSpeed
        {
            get
            {
                // Each resolution is read once into a local, so its getter and source lookup run
                // only once per call.
                Int16 HiResMax = HiResMaxSpeed;
                Int16 LoResMax = LoResMaxSpeed;

                // Not available only when both are; a positive high-resolution value wins, then a
                // positive low-resolution one, and 0 is returned when one is available but neither
                // is positive.
                if (HiResMax == -999 && LoResMax == -999)
                    return -999;
                if (HiResMax > 0)
                    return HiResMax;
                if (LoResMax > 0)
                    return LoResMax;

                return 0;
            }
        }

        /// <summary>
        /// Max Speed. (-999 = NA)
        /// </summary>
        public Int16 LoResMaxSpeed
        {
            get
            {
                // J1939 marks a missing value with -1, the others with -999; the chosen km/h value
                // is rounded to whole mph when the Metric setting is off.
                if (J1939.Data.LoResMaxSpeed != -1)
                    _LoResMaxSpeed = J1939.Data.LoResMaxSpeed;
                else if (J1708.Data.LoResMaxSpeed != -999)
                    _LoResMaxSpeed = J1708.Data.LoResMaxSpeed;
                else if (OBD2.Data.LoResMaxSpeed != -999)
                    _LoResMaxSpeed = OBD2.Data.LoResMaxSpeed;
                else
                    return -999;

                if (IsMetric)
                    return _LoResMaxSpeed;
                return (Int16)Math.Round(_LoResMaxSpeed * 0.621371f);
            }
        }

        private Int16 _HiResMaxSpeed = -999;
        /// <summary>
        /// Max Speed. (-999 = NA)
        /// </summary>
        public Int16 HiResMaxSpeed
        {
            get
            {
                // High-resolution maximum speed exists only in J1939.Data; -1 becomes -999.
                _HiResMaxSpeed = J1939.Data.HiResMaxSpeed;
                if (_HiResMaxSpeed == -1)
                    return -999;

                if (IsMetric)
                    return _HiResMaxSpeed;
                return (Int16)Math.Round(_HiResMaxSpeed * 0.621371f);
            }
        }

        /// <summary>
        /// Distance. (-999 = NA)
        /// </summary>
        public float Distance
        {
            get
            {
                // When both resolutions are positive the larger wins. Each mention re-runs the
                // getter, including LoResDistance's estimate logic. Example: HiRes 1000.2 and
                // LoRes 1000.5 give 1000.5.
                if (HiResDistance > 0 && LoResDistance > 0)
                {
                    if (HiResDistance > LoResDistance)
                        return HiResDistance;
                    return LoResDistance;
                }
                if (HiResDistance > 0)
                    return HiResDistance;
                if (LoResDistance > 0)
                    return LoResDistance;
                // Zero from either resolution gives 0 instead of not available.
                if (HiResDistance == 0 || LoResDistance == 0)
                    return 0;

                return -999;
            }
        }

        /// <summary>
        /// PrevLoResDistance is the last value a source actually reported. Comparing with it tells
        /// a real update from a repeat, because _LoResDistance may be replaced by the dead-reckoned
        /// estimate below.
        /// </summary>
        private float PrevLoResDistance = -999;
        private float _LoResDistance = -999;
        /// <summary>
        /// Distance. (-999 = NA)
        /// </summary>
        public float LoResDistance
        {
            get
            {
                // Only positive values count here, so a source reporting 0 is treated as having no
                // distance.
                if (J1939.Data.LoResDistance > 0)
                    _LoResDistance = J1939.Data.LoResDistance;
                else if (J1708.Data.LoResDistance > 0)
                    _LoResDistance = J1708.Data.LoResDistance;
                else if (OBD2.Data.LoResDistance > 0)
                    _LoResDistance = OBD2.Data.LoResDistance;
                else
                    return -999;

                // A new reported value reseeds the estimate: TimeDistance restarts from it and the
                // clock from now. While the source repeats the same value, the larger estimate
                // from CheckTimeDistance is returned. Example: source stuck at 1000 km, 36 s of
                // Speed reads at 100 km/h, and 1001 km is returned until the source reports
                // something new.
                if (_LoResDistance != PrevLoResDistance)
                {
                    PrevLoResDistance = _LoResDistance;
                    TimeDistance = _LoResDistance;
                    DistancePrevTime = DateTime.UtcNow.Ticks;
                }
                else if (_LoResDistance < TimeDistance)
                    _LoResDistance = (float)TimeDistance;

                // Conversion comes after the estimate, so TimeDistance stays in the source's
                // kilometres.
                if (IsMetric)
                    return _LoResDistance;
                return _LoResDistance * 0.621371f;
            }
        }

        private float _HiResDistance = -999;
        /// <summary>
        /// Distance. (-999 = NA)
        /// </summary>
        public float HiResDistance
        {
            get
            {
                // The raw J1939 value is scaled down by a thousand in both unit systems: divided
                // by 1000 for metric, multiplied by 0.000621371 (0.621371 / 1000) otherwise.
                _HiResDistance = J1939.Data.HiResDistance;
                if (_HiResDistance == -1)
                    return -999;

                if (IsMetric)
                    return _HiResDistance / 1000;
                return _HiResDistance * 0.000621371f;
            }
        }

        /// <summary>
        /// Get the Distance in the odometer. (-999 = NA)
        /// </summary>
        public float OdometerDistance
        {
            get
            {
                // Prefers the odometer, then trip distance, then LastOdometer from settings.
                // Outside demo mode any live value is saved as LastOdometer, in the current
                // display units and before the offset is added.
                float OdometerDistance = -999;
                float OdometerValue = Odometer;

                if (OdometerValue > 0)
                    OdometerDistance = OdometerValue;
                else
                {
                    float DistanceValue = Distance;

                    if (DistanceValue > 0)
                        OdometerDistance = DistanceValue;
                }

                if (OdometerDistance == -999)
                    OdometerDistance = App.Settings.Data.LastOdometer;
                else if (!App.IsDemoMode)
                {
                    App.Settings.Data.LastOdometer = OdometerDistance;
                    App.Settings.IsUpdated = true;
                }

                // OdometerOffset is added to live and saved values alike, but never to -999.
                // Example: odometer 120000 with offset 250 gives 120250.
                if (OdometerDistance == -999)
                    return -999;
                return OdometerDistance + App.Settings.Data.OdometerOffset;
            }
        }

        /// <summary>
        /// Odometer. (-999 = NA)
        /// </summary>
        public float Odometer
        {
            get
            {
                // Same choice as Distance: the larger positive resolution, 0 if either reports 0,
                // else -999.
                if (HiResOdometer > 0 && LoResOdometer > 0)
                {
                    if (HiResOdometer > LoResOdometer)
                        return HiResOdometer;
                    return LoResOdometer;
                }
                if (HiResOdometer > 0)
                    return HiResOdometer;
                if (LoResOdometer > 0)
                    return LoResOdometer;
                if (HiResOdometer == 0 || LoResOdometer == 0)
                    return 0;

                return -999;
            }
        }

        /// <summary>
        /// Previous-value and cache pair for the odometer, working as PrevLoResDistance and
        /// _LoResDistance do, with TimeOdometer and CheckTimeOdometer in place of the distance
        /// estimate.
        /// </summary>
        private float PrevLoResOdometer = -999;
        private float _LoResOdometer = -999;
        /// <summary>
        /// Odometer. (-999 = NA)
        /// </summary>
        public float LoResOdometer
        {
            get
            {
                if (J1939.Data.LoResOdometer > 0)
                    _LoResOdometer = J1939.Data.LoResOdometer;
                else if (J1708.Data.LoResOdometer > 0)
                    _LoResOdometer = J1708.Data.LoResOdometer;
                else if (OBD2.Data.LoResOdometer > 0)
                    _LoResOdometer = OBD2.Data.LoResOdometer;
                else
                    return -999;

                // A new reported odometer reseeds TimeOdometer and its clock; a repeated value is
                // replaced by the estimate when the estimate is larger.
                if (_LoResOdometer != PrevLoResOdometer)
                {
                    PrevLoResOdometer = _LoResOdometer;
                    TimeOdometer = _LoResOdometer;
                    OdometerPrevTime = DateTime.UtcNow.Ticks;
                }
                else if (_LoResOdometer < TimeOdometer)
                    _LoResOdometer = (float)TimeOdometer;

                if (IsMetric)
                    return _LoResOdometer;
                return (float)(_LoResOdometer * 0.621371f);
            }
        }

        private float _HiResOdometer = -999;
        /// <summary>
        /// Odometer. (-999 = NA)
        /// </summary>
        public float HiResOdometer
        {
            get
            {
                // High-resolution odometer, J1939 only, scaled down by a thousand like
                // HiResDistance.
                _HiResOdometer = J1939.Data.HiResOdometer;
                if (_HiResOdometer == -1)
                    return -999;

                if (IsMetric)
                    return _HiResOdometer / 1000;
                return (float)(_HiResOdometer * 0.000621371f);
            }
        }

        /// <summary>
        /// Dead-reckoned distance and the tick count of its last update; 0 means no estimate yet,
        /// and LoResDistance reseeds both on every new reported value.
        /// </summary>
        private double TimeDistance = 0;
        private long DistancePrevTime = 0;

        /// <summary>
        /// Adds speed × elapsed time to TimeDistance. The divisor 3600000 is the number of
        /// milliseconds in an hour, so with _Speed in km/h and a millisecond TimeDiff the increment
        /// is in kilometres: 90 km/h over 2000 ms adds 0.05.
        /// </summary>
        private void CheckTimeDistance()
        {
            // Nothing happens until LoResDistance has seeded the estimate, and DistancePrevTime
            // does not move before then either.
            if (TimeDistance == 0)
                return;

            long TimeDiff = Helper.TimeDiff(DistancePrevTime);
            // The timestamp moves on even at zero speed, so time spent stopped is never multiplied
            // by a later speed.
            DistancePrevTime = DateTime.UtcNow.Ticks;

            if (_Speed > 0)
            {
                double Distance = (_Speed * TimeDiff) / 3600000.0;
                TimeDistance += Distance;
            }
        }

        private double TimeOdometer = 0;
        private long OdometerPrevTime = 0;

        /// <summary>
        /// Same dead reckoning as CheckTimeDistance, kept separately for the odometer estimate read
        /// by LoResOdometer.
        /// </summary>
        private void CheckTimeOdometer()
        {
            if (TimeOdometer == 0)
                return;

            long TimeDiff = Helper.TimeDiff(OdometerPrevTime);
            OdometerPrevTime = DateTime.UtcNow.Ticks;

            if (_Speed > 0)
            {
                double Distance = (_Speed * TimeDiff) / 3600000.0;
                TimeOdometer += Distance;
            }
        }

        /// <summary>
        /// Engine load. (-999 = NA)
        /// </summary>
        public Int16 EngineLoad
        {
            get
            {
                if (J1939.Data.EngineLoad != -1)
                    return J1939.Data.EngineLoad;
                if (J1708.Data.EngineLoad != -999)
                    return J1708.Data.EngineLoad;
                if (OBD2.Data.EngineLoad != -999)
                    return OBD2.Data.EngineLoad;

                return -999;
            }
            // The setter writes to the first source with a value, in the getter's order, and drops
            // the value when none has one.
            set
            {
                if (J1939.Data.EngineLoad != -1)
                {
                    J1939.Data.EngineLoad = value;
                    return;
                }
                if (J1708.Data.EngineLoad != -999)
                {
                    J1708.Data.EngineLoad = value;
                    return;
                }
                if (OBD2.Data.EngineLoad != -999)
                {
                    OBD2.Data.EngineLoad = value;
                    return;
                }
            }
        }

        /// <summary>
        /// Engine torque. (-999 = NA)
        /// </summary>
        public Int16 EngineTorque
        {
            get
            {
                // IsActualTorque is reset on every read and set only when the value comes from
                // J1708's ActualTorque, the last fallback, so read EngineTorque before checking
                // IsActualTorque.
                IsActualTorque = false;

                if (J1939.Data.EngineTorque != -1)
                    return J1939.Data.EngineTorque;
                if (J1708.Data.EngineTorque != -999)
                    return J1708.Data.EngineTorque;
                if (OBD2.Data.EngineTorque != -999)
                    return OBD2.Data.EngineTorque;
                if (J1708.Data.ActualTorque != -999)
                {
                    IsActualTorque = true;
                    return J1708.Data.ActualTorque;
                }

                return -999;
            }
            // The setter follows the same order, ending with J1708's ActualTorque.
            set
            {
                if (J1939.Data.EngineTorque != -1)
                {
                    J1939.Data.EngineTorque = value;
                    return;
                }
                if (J1708.Data.EngineTorque != -999)
                {
                    J1708.Data.EngineTorque = value;
                    return;
                }
                if (OBD2.Data.EngineTorque != -999)
                {
                    OBD2.Data.EngineTorque = value;
                    return;
                }
                if (J1708.Data.ActualTorque != -999)
                {
                    J1708.Data.ActualTorque = value;
                    return;
                }
            }
        }

        /// <summary>
        /// Driver torque. (-999 = NA)
        /// </summary>
        public Int16 DriverTorque
        {
            get
            {
                // The getter reads J1939 only, while the setter below tries all three sources.
                return J1939.Data.DriverTorque != -1 ? J1939.Data.DriverTorque : (Int16)(-999);
            }
            set
            {
                if (J1939.Data.DriverTorque != -1)
                {
                    J1939.Data.DriverTorque = value;
                    return;
                }
                if (J1708.Data.DriverTorque != -999)
                {
                    J1708.Data.DriverTorque = value;
                    return;
                }
                if (OBD2.Data.DriverTorque != -999)
                {
                    OBD2.Data.DriverTorque = value;
                    return;
                }
            }
        }

        /// <summary>
        /// Is actual torque.
        /// </summary>
        public bool IsActualTorque = false;

        /// <summary>
        /// Torque mode. (-999 = NA)
        /// </summary>
        public TorqueModes TorqueMode
        {
            get
            {
                // Passed straight from J1939.Data, with no fallback.
                return J1939.Data.TorqueMode;
            }
        }

        private Int16 _CruiseSpeed = -999;
        /// <summary>
        /// Cruise speed. (-999 = NA)
        /// </summary>
        public Int16 CruiseSpeed
        {
            get
            {
                // J1939 counts as present when non-negative rather than when not -1; the chosen
                // km/h value is rounded to whole mph in imperial mode.
                if (J1939.Data.CruiseSpeed >= 0)
                    _CruiseSpeed = J1939.Data.CruiseSpeed;
                else if (J1708.Data.CruiseSpeed != -999)
                    _CruiseSpeed = J1708.Data.CruiseSpeed;
                else if (OBD2.Data.CruiseSpeed != -999)
                    _CruiseSpeed = OBD2.Data.CruiseSpeed;
                else
                    return -999;

                if (IsMetric)
                    return _CruiseSpeed;
                return (Int16)Math.Round(_CruiseSpeed * 0.621371f);
            }
        }

        /// <summary>
        /// Cruise active switch.
        /// </summary>
        public SwitchStates CruiseActive
        {
            get
            {
                // Switch states come from J1939 unless it reports NA, else from J1708, which may
                // itself be NA; OBD2 is not consulted. The other cruise, brake, clutch and park
                // brake switches work the same way.
                if (J1939.Data.CruiseActive != SwitchStates.NA)
                    return J1939.Data.CruiseActive;

                return J1708.Data.CruiseActive;
            }
        }

        /// <summary>
        /// Cruise switch.
        /// </summary>
        public SwitchStates CruiseSwitch
        {
            get
            {
                if (J1939.Data.CruiseSwitch != SwitchStates.NA)
                    return J1939.Data.CruiseSwitch;

                return J1708.Data.CruiseSwitch;
            }
        }

        /// <summary>
        /// Cruise set switch.
        /// </summary>
        public SwitchStates CruiseSet
        {
            get
            {
                if (J1939.Data.CruiseSet != SwitchStates.NA)
                    return J1939.Data.CruiseSet;

                return J1708.Data.CruiseSet;
            }
        }

        /// <summary>
        /// Cruise coast switch.
        /// </summary>
        public SwitchStates CruiseCoast
        {
            get
            {
                if (J1939.Data.CruiseCoast != SwitchStates.NA)
                    return J1939.Data.CruiseCoast;

                return J1708.Data.CruiseCoast;
            }
        }

        /// <summary>
        /// Cruise resume switch.
        /// </summary>
        public SwitchStates CruiseResume
        {
            get
            {
                if (J1939.Data.CruiseResume != SwitchStates.NA)
                    return J1939.Data.CruiseResume;

                return J1708.Data.CruiseResume;
            }
        }

        /// <summary>
        /// Cruise accel switch.
        /// </summary>
        public SwitchStates CruiseAccel
        {
            get
            {
                if (J1939.Data.CruiseAccel != SwitchStates.NA)
                    return J1939.Data.CruiseAccel;

                return J1708.Data.CruiseAccel;
            }
        }

        /// <summary>
        /// Cruise state. (-999 = NA)
        /// </summary>
        public CruiseStates CruiseState
        {
            get
            {
                // J1939 keeps the state as CruiseControlState; it is cast to CruiseStates by
                // underlying value, and J1708's value is already CruiseStates.
                if (J1939.Data.CruiseState != CruiseControlState.NA)
                    return (CruiseStates)J1939.Data.CruiseState;

                return J1708.Data.CruiseState;
            }
        }

        /// <summary>
        /// Total Fuel Used. (-999 = NA)
        /// </summary>
        public float TotalFuelUsed
        {
            get
            {
                // Source order: high-resolution fuel used, then low-resolution, then gaseous, each
                // only when positive; each getter has already applied its own unit conversion.
                float TotalFuelUsedValue = -999;
                float HiResFuelUsedValue = HiResFuelUsed;
                if (HiResFuelUsedValue > 0)
                    TotalFuelUsedValue = HiResFuelUsedValue;
                else
                {
                    float LoResFuelUsedValue = LoResFuelUsed;

                    if (LoResFuelUsedValue > 0)
                        TotalFuelUsedValue = LoResFuelUsedValue;
                    else
                    {
                        float GaseousFuelUsedValue = GaseousFuelUsed;

                        if (GaseousFuelUsedValue > 0)
                            TotalFuelUsedValue = GaseousFuelUsedValue;
                        else if (LoResFuelUsedValue < 0 && GaseousFuelUsedValue < 0)
                            TotalFuelUsedValue = -999;
                    }
                }

                // Outside demo mode the total is saved as LastTotalFuelUsed, before offsets, and
                // used as the fallback when no source has one.
                if (App.IsDemoMode == false)
                {
                    if (TotalFuelUsedValue == -999)
                    {
                        TotalFuelUsedValue = App.Settings.Data.LastTotalFuelUsed;
                    }
                    else
                    {
                        App.Settings.Data.LastTotalFuelUsed = TotalFuelUsedValue;
                        App.Settings.IsUpdated = true;

                        // This completes a fill that FuelTankFilled recorded while fuel used was
                        // unknown: the first total available afterwards becomes the tank baseline
                        // LastTankFuelUsed and the pending flag is cleared.
                        if (App.Settings.Data.CalculateFuelLevel && App.Settings.Data.FuelTankFilled)
                        {
                            App.Settings.Data.FuelTankFilled = false;
                            App.Settings.Data.LastTankFuelUsed = TotalFuelUsedValue;
                            App.Settings.IsUpdated = true;
                        }
                    }
                }

                // Offsets apply to live and saved totals: FuelUsedOffset is added first, then
                // FuelUsedOffsetPct percent of the result. Example: 1000 + 50 = 1050, then 2% adds
                // 21, giving 1071.
                if (TotalFuelUsedValue != -999)
                {
                    TotalFuelUsedValue += App.Settings.Data.FuelUsedOffset;
                    TotalFuelUsedValue += (TotalFuelUsedValue * App.Settings.Data.FuelUsedOffsetPct / 100);
                }

                return TotalFuelUsedValue;
            }
        }

        private float _IdleFuelUsed = -999;
        /// <summary>
        /// Idle fuel. (-999 = NA)
        /// </summary>
        public float IdleFuelUsed
        {
            get
            {
                // Only positive readings count, so a source reporting 0 idle fuel is skipped in
                // favour of the next.
                if (J1939.Data.IdleFuelUsed > 0)
                    _IdleFuelUsed = J1939.Data.IdleFuelUsed;
                else if (J1708.Data.IdleFuelUsed > 0)
                    _IdleFuelUsed = J1708.Data.IdleFuelUsed;
                else if (OBD2.Data.IdleFuelUsed > 0)
                    _IdleFuelUsed = OBD2.Data.IdleFuelUsed;
                else
                    return -999;

                // Litres become US gallons when the Metric setting is off; the field holds the
                // converted value until the next read reloads it.
                if (IsMetric == false)
                    _IdleFuelUsed *= 0.26417205f;

                return _IdleFuelUsed;
            }
        }

        private float _LoResFuelUsed = -999;
        /// <summary>
        /// Loresolution fuel. (-999 = NA)
        /// </summary>
        public float LoResFuelUsed
        {
            get
            {
                if (J1939.Data.LoResFuelUsed > 0)
                    _LoResFuelUsed = J1939.Data.LoResFuelUsed;
                else if (J1708.Data.LoResFuelUsed > 0)
                    _LoResFuelUsed = J1708.Data.LoResFuelUsed;
                else if (OBD2.Data.LoResFuelUsed > 0)
                    _LoResFuelUsed = OBD2.Data.LoResFuelUsed;
                else
                    return -999;

                // Same litre-to-gallon step as IdleFuelUsed.
                if (IsMetric == false)
                    _LoResFuelUsed *= 0.26417205f;

                return _LoResFuelUsed;
            }
        }

        private float _HiResFuelUsed = -999;
        /// <summary>
        /// Hiresolution fuel. (-999 = NA)
        /// </summary>
        public float HiResFuelUsed
        {
            get
            {
                // High-resolution fuel used exists only in J1939.Data; -1 becomes -999.
                _HiResFuelUsed = J1939.Data.HiResFuelUsed;
                if (_HiResFuelUsed == -1)
                    return -999;

                if (IsMetric == false)
                    _HiResFuelUsed *= 0.26417205f;

                return _HiResFuelUsed;
            }
        }

        private float _GaseousFuelUsed = -999;
        /// <summary>
        /// Gaseous fuel used. (-999 = NA)
        /// </summary>
        public float GaseousFuelUsed
        {
            get
            {
                _GaseousFuelUsed = J1939.Data.GaseousFuelUsed;
                if (_GaseousFuelUsed == -1)
                    return -999;

                // Gaseous fuel is multiplied by 2.2046225, the kilogram-to-pound factor, instead
                // of the volume factor used by the other fuel totals.
                if (IsMetric == false)
                    _GaseousFuelUsed *= 2.2046225f;

                return _GaseousFuelUsed;
            }
        }

        /// <summary>
        /// Fuel level. (-999 = NA)
        /// </summary>
        public float FuelLevel
        {
            get
            {
                // Not available without a configured capacity or a primary level; without a
                // secondary level the primary stands alone.
                if (FuelCapacity == -999)
                    return -999;

                if (PrimaryFuelLevel == -999)
                    return -999;

                if (SecondaryFuelLevel == -999)
                    return PrimaryFuelLevel;

                // In volume mode both levels are volumes and simply add. Otherwise the result is a
                // capacity-weighted percentage: 80% of 100 and 100% of 50 give (8000 + 5000) /
                // 150, about 86.7%.
                if (App.Settings.Data.ShowFuelLevelVolume)
                    return PrimaryFuelLevel + SecondaryFuelLevel;

                return (PrimaryFuelLevel * PrimaryFuelCapacity + SecondaryFuelLevel * SecondaryFuelCapacity) / FuelCapacity;
            }
        }

        /// <summary>
        /// Primary fuel level. (-999 = NA)
        /// </summary>
        public float PrimaryFuelLevel
        {
            get
            {
                // With CalculateFuelLevel, outside demo mode, the level comes from fuel used since
                // the last fill rather than from the bus; a zero or unset primary capacity makes
                // it not available.
                if (!App.IsDemoMode && App.Settings.Data.CalculateFuelLevel)
                {
                    if (PrimaryFuelCapacity == 0 || PrimaryFuelCapacity == -999)
                        return -999;

                    // CalculatedFuelLevel returns -999 until a positive total and a tank baseline
                    // exist.
                    float CalcFuelLevel = CalculatedFuelLevel(PrimaryFuelCapacity);
                    if (CalcFuelLevel == -999)
                        return -999;

                    if (App.Settings.Data.ShowFuelLevelVolume)
                        return CalcFuelLevel;

                    // Example: 55 left in a 100 capacity gives 55%.
                    return (CalcFuelLevel / PrimaryFuelCapacity) * (float)100;
                }

                // Bus order J1939 (-1 missing), J1708, OBD2 (-999 missing); sources report a
                // percentage.
                float Value = -999;

                if (J1939.Data.PrimaryFuelLevel != -1)
                    Value = J1939.Data.PrimaryFuelLevel;
                else if (J1708.Data.PrimaryFuelLevel != -999)
                    Value = J1708.Data.PrimaryFuelLevel;
                else if (OBD2.Data.PrimaryFuelLevel != -999)
                    Value = OBD2.Data.PrimaryFuelLevel;

                // With no source the last saved level is returned unchanged, possibly -999 after
                // ResetLastFuelData, and in whatever unit it was saved in.
                if (Value == -999)
                {
                    return App.Settings.Data.LastPrimaryFuelLevel;
                }

                // Volume mode turns the percentage into a volume: 80% of 100 gives 80.
                if (App.Settings.Data.ShowFuelLevelVolume)
                    Value = (Value / 100) * PrimaryFuelCapacity;

                // Outside demo mode every live reading is saved for the fallback above.
                if (!App.IsDemoMode)
                {
                    App.Settings.Data.LastPrimaryFuelLevel = Value;
                    App.Settings.IsUpdated = true;
                }

                return Value;
            }
        }

        /// <summary>
        /// Secondary fuel level. (-999 = NA)
        /// </summary>
        public float SecondaryFuelLevel
        {
            get
            {
                if (!App.IsDemoMode && App.Settings.Data.CalculateFuelLevel)
                {
                    if (SecondaryFuelCapacity == 0 || SecondaryFuelCapacity == -999)
                        return -999;

                    float CalcFuelLevel = CalculatedFuelLevel(SecondaryFuelCapacity);
                    if (CalcFuelLevel == -999)
                        return -999;

                    if (App.Settings.Data.ShowFuelLevelVolume)
                        return CalcFuelLevel;

                    return (CalcFuelLevel / SecondaryFuelCapacity) * (float)100;
                }

                // Only J1939 carries a secondary level; -1 falls back to the saved value.
                float Value = J1939.Data.SecondaryFuelLevel;
                if (Value == -1)
                {
                    return App.Settings.Data.LastSecondaryFuelLevel;
                }

                if (App.Settings.Data.ShowFuelLevelVolume)
                    Value = (Value / 100) * SecondaryFuelCapacity;

                if (!App.IsDemoMode)
                {
                    App.Settings.Data.LastSecondaryFuelLevel = Value;
                    App.Settings.IsUpdated = true;
                }

                return Value;
            }
        }

        /// <summary>
        /// Estimates a tank's contents from fuel used since the last fill: FuelTankFilled records
        /// TotalFuelUsed as LastTankFuelUsed, PartialFuelTankFilled is added to the tank and
        /// NonEngineFuelUsed taken from it.
        /// </summary>
        private float CalculatedFuelLevel(float FuelCapacity)
        {
            // A zero capacity returns 0 rather than -999; both level getters rule out zero before
            // calling.
            if (FuelCapacity == 0)
                return 0;
            // A pending fill, recorded while fuel used was unknown, means a full tank plus partial
            // fills minus non-engine use.
            if (App.Settings.Data.FuelTankFilled)
                return FuelCapacity + App.Settings.Data.PartialFuelTankFilled - App.Settings.Data.NonEngineFuelUsed;

            // Needs a positive total and a baseline; the saved total counts too, since
            // TotalFuelUsed falls back on LastTotalFuelUsed.
            float FuelUsed = TotalFuelUsed;
            if (FuelUsed <= 0)
                return -999;
            if (App.Settings.Data.LastTankFuelUsed == -999)
            {
                return -999;
            }

            // Example: capacity 100, total 1250, baseline 1200, partial 10, non-engine 5 gives 100
            // − (1250 − 1205) = 55.
            float FuelLevel = FuelCapacity - (FuelUsed - (App.Settings.Data.LastTankFuelUsed + App.Settings.Data.PartialFuelTankFilled - App.Settings.Data.NonEngineFuelUsed));
            // A total that has run past the capacity clamps the level to 0 instead of going
            // negative.
            if (FuelLevel < 0)
                return 0;

            return FuelLevel;
        }

        /// <summary>
        /// Fuel remaining. (-999 = NA)
        /// </summary>
        public float FuelRemaining
        {
            get
            {
                if (FuelCapacity == -999)
                    return -999;

                // FuelLevel is read once, so its source reads and saves run once per call.
                float FuelValue = FuelLevel;
                if (FuelValue == -999)
                    return -999;

                // Percent mode turns the level into a volume with the total capacity: 86.7% of 150
                // gives about 130.
                if (App.Settings.Data.ShowFuelLevelVolume == false)
                    FuelValue = FuelCapacity * FuelValue / 100;

                if (FuelValue == -999)
                    return 0;
                return FuelValue;
            }
        }

        /// <summary>
        /// Average fuel economy. (-999 = NA)
        /// </summary>
        public float AvgFuelEcon
        {
            get
            {
                float FuelEconomy;
                // The ECM's average is used unless CalculateFuelEconomy is set or it is
                // unavailable.
                float ECMAvgFuelEconomy = ECMAvgFuelEcon;

                if (ECMAvgFuelEconomy > 0 && !App.Settings.Data.CalculateFuelEconomy)
                {
                    FuelEconomy = ECMAvgFuelEconomy;
                }
                else
                {
                    // Calculated economy is lifetime odometer distance over lifetime fuel used,
                    // both in display units: 120000 miles on 20000 gallons gives 6.
                    float DistanceValue = OdometerDistance;
                    float FuelUsedValue = TotalFuelUsed;

                    if (DistanceValue > 0 && FuelUsedValue > 0)
                    {
                        FuelEconomy = DistanceValue / FuelUsedValue;
                    }
                    else
                    {
                        FuelEconomy = -999;
                    }
                }

                // When neither way works the last saved economy is returned, possibly -999.
                if (FuelEconomy == -999)
                {
                    return App.Settings.Data.LastAvgFuelEcon;
                }

                // Live results are saved for that fallback outside demo mode.
                if (!App.IsDemoMode)
                {
                    App.Settings.Data.LastAvgFuelEcon = FuelEconomy;
                    App.Settings.IsUpdated = true;
                }

                return FuelEconomy;
            }
        }

        private float _ECMAvgFuelEcon = -999;
        /// <summary>
        /// ECM Average fuel economy. (-999 = NA)
        /// </summary>
        public float ECMAvgFuelEcon
        {
            get
            {
                if (J1939.Data.AvgFuelEcon > 0)
                    _ECMAvgFuelEcon = J1939.Data.AvgFuelEcon;
                else if (J1708.Data.AvgFuelEcon > 0)
                    _ECMAvgFuelEcon = J1708.Data.AvgFuelEcon;
                else if (OBD2.Data.AvgFuelEcon > 0)
                    _ECMAvgFuelEcon = OBD2.Data.AvgFuelEcon;
                else
                    return -999;

                if (IsMetric)
                    return _ECMAvgFuelEcon;

                // Kilometres per litre become miles per US gallon via 2.352146: 2.436 gives about
                // 5.73.
                return _ECMAvgFuelEcon * 2.352146f;
            }
        }

        private float _InstFuelEcon = -999;
        /// <summary>
        /// Instantaneous fuel economy. (-999 = NA)
        /// </summary>
        public float InstFuelEcon
        {
            get
            {
                if (J1939.Data.InstFuelEcon > 0)
                    _InstFuelEcon = J1939.Data.InstFuelEcon;
                else if (J1708.Data.InstFuelEcon > 0)
                    _InstFuelEcon = J1708.Data.InstFuelEcon;
                else if (OBD2.Data.InstFuelEcon > 0)
                    _InstFuelEcon = OBD2.Data.InstFuelEcon;
                else
                    return -999;

                if (IsMetric)
                    return _InstFuelEcon;

                // Same conversion as ECMAvgFuelEcon.
                return (float)(_InstFuelEcon * 2.352146f);
            }
        }

        private float _FuelRate = -999;
        /// <summary>
        /// Fuel rate. (-999 = NA)
        /// </summary>
        public float FuelRate
        {
            get
            {
                // J1939 and J1708 accept 0 as a valid rate, OBD2 only positive values; litres per
                // hour become gallons per hour when not metric.
                if (J1939.Data.FuelRate >= 0)
                    _FuelRate = J1939.Data.FuelRate;
                else if (J1708.Data.FuelRate >= 0)
                    _FuelRate = J1708.Data.FuelRate;
                else if (OBD2.Data.FuelRate > 0)
                    _FuelRate = OBD2.Data.FuelRate;
                else
                    return -999;

                if (IsMetric)
                    return _FuelRate;

                return _FuelRate * 0.26417205f;
            }
        }

        /// <summary>
        /// Fuel capacity. (-999 = NA)
        /// </summary>
        public float FuelCapacity
        {
            get
            {
                // Sum of both tank capacities; a total of 0 means no capacity is configured and
                // reads as not available.
                float Capacity = PrimaryFuelCapacity + SecondaryFuelCapacity;

                if (Capacity == 0)
                    return -999;

                return Capacity;
            }
        }

        /// <summary>
        /// Primary fuel capacity. (-999 = NA)
        /// </summary>
        public float PrimaryFuelCapacity
        {
            get
            {
                // In demo mode an unset capacity (0 or -999) falls back to the demo 100, so demo
                // fuel levels and distances have a capacity to work with; outside demo mode the
                // setting is returned as is.
                if (App.IsDemoMode)
                {
                    if (App.Settings.Data.PrimaryFuelCapacity == 0 || App.Settings.Data.PrimaryFuelCapacity == -999)
                        return Vehicle.Demo_PrimaryFuelCapacity;
                }
                return App.Settings.Data.PrimaryFuelCapacity;
            }
        }

        /// <summary>
        /// Secondary fuel capacity. (-999 = NA)
        /// </summary>
        public float SecondaryFuelCapacity
        {
            get
            {
                // The demo fallback of 50 applies only when the tank type is not Single; a
                // single-tank demo returns the setting.
                if (App.IsDemoMode && App.Settings.Data.FuelTankType != FuelTankTypes.Single)
                {
                    if (App.Settings.Data.SecondaryFuelCapacity == 0 || App.Settings.Data.SecondaryFuelCapacity == -999)
                        return Vehicle.Demo_SecondaryFuelCapacity;
                }
                return App.Settings.Data.SecondaryFuelCapacity;
            }
        }

        /// <summary>
        /// Def fuel capacity. (-999 = NA)
        /// </summary>
        public float DefCapacity
        {
            get
            {
                // Demo mode with DEF shown falls back to the demo 10 for an unset capacity;
                // otherwise a 0 capacity means not available, while -999 passes through unchanged.
                if (App.IsDemoMode && App.IgnoreDEF == false)
                {
                    if (App.Settings.Data.DefCapacity == 0 || App.Settings.Data.DefCapacity == -999)
                        return Vehicle.Demo_DefCapacity;
                }
                else if (App.Settings.Data.DefCapacity == 0)
                    return -999;
                return App.Settings.Data.DefCapacity;
            }
        }

        /// <summary>
        /// Store the values after a fuel tank fill.
        /// </summary>
        public void FuelTankFilled()
        {
            // Fills are not recorded in demo mode.
            if (App.IsDemoMode)
                return;

            // If fuel used is unknown now, the fill is only flagged: TotalFuelUsed completes it
            // when a total arrives, and CalculatedFuelLevel meanwhile treats the tank as full.
            // Otherwise the current total becomes the baseline at once.
            float FuelUsed = TotalFuelUsed;
            if (FuelUsed == -999)
            {
                App.Settings.Data.FuelTankFilled = true;
            }
            else
            {
                App.Settings.Data.FuelTankFilled = false;
                App.Settings.Data.LastTankFuelUsed = FuelUsed;
            }
            // A fill resets the partial-fill and non-engine adjustments that CalculatedFuelLevel
            // applies.
            App.Settings.Data.NonEngineFuelUsed = 0;
            App.Settings.Data.PartialFuelTankFilled = 0;
            App.Settings.IsUpdated = true;
        }

        /// <summary>
        /// Def fluid level. (-999 = NA)
        /// </summary>
        public float DefLevel
        {
            get
            {
                // Not available without a DEF capacity; J1939 is the only source, reporting a
                // percentage.
                if (DefCapacity == -999)
                    return -999;

                float Value = J1939.Data.DefLevel;
                if (Value == -1)
                {
                    return App.Settings.Data.LastDefLevel;
                }

                // Volume mode: 75% of 10 gives 7.5.
                if (App.Settings.Data.ShowFuelLevelVolume)
                    Value = (Value / 100) * DefCapacity;

                // Live readings are saved; PrevDefLevel is seeded from the first one, so
                // CalculateDefUsed starts counting from this level.
                if (!App.IsDemoMode)
                {
                    App.Settings.Data.LastDefLevel = Value;
                    if (App.Settings.Data.PrevDefLevel == -999)
                        App.Settings.Data.PrevDefLevel = Value;
                    App.Settings.IsUpdated = true;
                }

                return Value;
            }
        }

        /// <summary>
        /// Def fluid remaining. (-999 = NA)
        /// </summary>
        public float DefRemaining
        {
            get
            {
                float DefFluidLevel = DefLevel;
                float DefFluidCapacity = DefCapacity;

                if (DefFluidCapacity == -999 || DefFluidLevel == -999)
                    return -999;

                // In volume mode DefLevel is already a volume; otherwise it is a percentage of
                // capacity: 10 × 75 / 100 = 7.5.
                if (App.Settings.Data.ShowFuelLevelVolume)
                    return DefFluidLevel;

                return DefFluidCapacity * DefFluidLevel / 100;
            }
        }

        private float _DefUsed = -999;
        /// <summary>
        /// Def used. (-999 = NA)
        /// </summary>
        public float DefUsed
        {
            get
            {
                // With CalculateDefUsed the amount is accumulated from level drops instead of read
                // from J1939.
                if (App.Settings.Data.CalculateDefUsed)
                    _DefUsed = CalculateDefUsed();
                else
                    _DefUsed = J1939.Data.DefUsed != -1 ? J1939.Data.DefUsed : -999;

                if (_DefUsed == -999)
                    return -999;

                if (IsMetric)
                    return _DefUsed;
                else
                    return (float)(_DefUsed * 0.26417205f);
            }
        }

        /// <summary>
        /// Accumulates DEF used from drops in DefLevel between calls, keeping the running total in
        /// CalcDefUsed and the last level in PrevDefLevel; a rise in level only raises the
        /// reference level and adds nothing.
        /// </summary>
        private float CalculateDefUsed()
        {
            float DefLevelValue = DefLevel;
            if (DefLevelValue == -999)
                return -999;

            // The odometer at the first calculation becomes the reference distance for
            // CalculateDefEconomy.
            if (App.Settings.Data.PrevDefOdometer == -999)
            {
                App.Settings.Data.PrevDefOdometer = OdometerDistance;
            }

            float DefUsed;
            if (DefLevelValue >= App.Settings.Data.PrevDefLevel)
            {
                DefUsed = App.Settings.Data.CalcDefUsed;
                if (DefLevelValue > App.Settings.Data.PrevDefLevel)
                    App.Settings.Data.PrevDefLevel = DefLevelValue;
            }
            else
            {
                // Example: level drops from 80 to 75 with capacity 10, so (5 / 100) × 10 = 0.5 is
                // added to the total.
                DefUsed = (((App.Settings.Data.PrevDefLevel - DefLevelValue) / 100) * DefCapacity);
                DefUsed += App.Settings.Data.CalcDefUsed;
                App.Settings.Data.PrevDefLevel = DefLevelValue;
            }

            // The running total is stored before any unit scaling, so later calls keep adding to
            // the same stored value.
            App.Settings.Data.CalcDefUsed = DefUsed;

            if (IsMetric)
                return App.Settings.Data.CalcDefUsed;
            else
                return App.Settings.Data.CalcDefUsed * 3.7854118f;
        }

        private float CalculateDefEconomy()
        {
            // Not available before a reference odometer exists or while nothing has been counted,
            // which also avoids dividing by zero.
            if (App.Settings.Data.PrevDefOdometer == -999 || App.Settings.Data.CalcDefUsed == 0)
                return -999;
            // Distance since the reference over DEF counted since then: 500 / 2 gives 250; the
            // result is also saved in CalcDefEconomy.
            App.Settings.Data.CalcDefEconomy = (OdometerDistance - App.Settings.Data.PrevDefOdometer) / App.Settings.Data.CalcDefUsed;
            return App.Settings.Data.CalcDefEconomy;
        }

        /// <summary>
        /// Def economy. (-999 = NA)
        /// </summary>
        public float DefEconomy
        {
            get
            {
                float FuelEconomy;

                // Needs a positive odometer and a positive DEF used, otherwise the saved
                // LastDefEconomy is returned.
                float DistanceValue = OdometerDistance;
                float FuelUsedValue = DefUsed;

                if (DistanceValue > 0 && FuelUsedValue > 0)
                {
                    // Calculated mode measures distance since the first DEF calculation; otherwise
                    // lifetime odometer over lifetime DEF used.
                    if (App.Settings.Data.CalculateDefUsed)
                        FuelEconomy = CalculateDefEconomy();
                    else
                        FuelEconomy = DistanceValue / FuelUsedValue;
                }
                else
                {
                    return App.Settings.Data.LastDefEconomy;
                }

                if (!App.IsDemoMode)
                {
                    App.Settings.Data.LastDefEconomy = FuelEconomy;
                    App.Settings.IsUpdated = true;
                }

                return FuelEconomy;
            }
        }

        private float _DefTemp = -999;
        /// <summary>
        /// Def temperature. (-999 = NA)
        /// </summary>
        public float DefTemp
        {
            get
            {
                // J1939 only; Celsius is converted with Helper.CelciusToFarenheit when not metric.
                _DefTemp = J1939.Data.DefTemp;
                if (_DefTemp == -1)
                    return -999;

                if (IsMetric)
                    return _DefTemp;

                return Helper.CelciusToFarenheit(_DefTemp);
            }
        }

        /// <summary>
        /// Def Concentration. (-999 = NA)
        /// </summary>
        public float DefConcentration
        {
            get
            {
                // Passed through without unit conversion; -1 becomes -999.
                return J1939.Data.DefConcentration != -1 ? J1939.Data.DefConcentration : -999;
            }
        }

        private float _DefFluidTemp = -999;
        /// <summary>
        /// Def fluid temperature. (-999 = NA)
        /// </summary>
        public float DefFluidTemp
        {
            get
            {
                _DefFluidTemp = J1939.Data.DefFluidTemp;
                if (_DefFluidTemp == -1)
                    return -999;

                if (IsMetric)
                    return _DefFluidTemp;

                return Helper.CelciusToFarenheit(_DefFluidTemp);
            }
        }

        /// <summary>
        /// Distance remaining. (-999 = NA)
        /// </summary>
        public float DistanceRemaining
        {
            get
            {
                // Fuel capacity, remaining fuel and average economy in display units: 130 gallons
                // at 6 miles per gallon gives 780 miles.
                return GetDistDefRemaining(FuelCapacity, FuelRemaining, AvgFuelEcon);
            }
        }

        /// <summary>
        /// Def Distance remaining. (-999 = NA)
        /// </summary>
        public float DefDistRemaining
        {
            get
            {
                // Same calculation for DEF: 7.5 remaining at an economy of 285 gives 2137.5.
                return GetDistDefRemaining(DefCapacity, DefRemaining, DefEconomy);
            }
        }

        /// <summary>
        /// Distance or Def remaining. (-999 = NA)
        /// </summary>
        public float GetDistDefRemaining(float FuelCapacity, float FuelRemaining, float FuelEconomy)
        {
            // Not available if capacity or remaining is missing; a positive economy multiplies,
            // -999 is passed on, and zero or any other negative economy gives 0.
            if (FuelCapacity == -999)
                return -999;

            if (FuelRemaining == -999)
                return -999;

            if (FuelEconomy > 0)
                return FuelRemaining * FuelEconomy;

            if (FuelEconomy == -999)
                return -999;

            return 0;
        }

        private float _TotalHours = -999;
        /// <summary>
        /// Total hours. (-999 = NA)
        /// </summary>
        public float TotalHours
        {
            get
            {
                if (J1939.Data.TotalHours != -1)
                    _TotalHours = J1939.Data.TotalHours;
                else if (J1708.Data.TotalHours != -999)
                    _TotalHours = J1708.Data.TotalHours;
                else if (OBD2.Data.TotalHours != -999)
                    _TotalHours = OBD2.Data.TotalHours;
                else
                    return -999;

                // TotalHoursOffset from settings is added; idle hours get no offset.
                return _TotalHours + App.Settings.Data.TotalHoursOffset;
            }
        }

        private float _IdleHours = -999;
        /// <summary>
        /// Idle hours. (-999 = NA)
        /// </summary>
        public float IdleHours
        {
            get
            {
                if (J1939.Data.IdleHours != -1)
                    _IdleHours = J1939.Data.IdleHours;
                else if (J1708.Data.IdleHours != -999)
                    _IdleHours = J1708.Data.IdleHours;
                else if (OBD2.Data.IdleHours != -999)
                    _IdleHours = OBD2.Data.IdleHours;
                else
                    return -999;

                // Same source order as TotalHours, returned without an offset.
                return _IdleHours;
            }
        }

        /// <summary>
        /// Hours remaining. (-999 = NA)
        /// </summary>
        public float HoursRemaining
        {
            get
            {
                // Remaining fuel over the current fuel rate, both in display units: 130 gallons at
                // 8.6 per hour gives about 15.1 hours.
                if (FuelCapacity == -999)
                    return -999;

                float Remaining = FuelRemaining;
                if (Remaining == -999)
                    return -999;

                if (FuelRate == -999)
                    return -999;

                return Remaining / FuelRate;
            }
        }

        private float _OilTemp = -999;
        /// <summary>
        /// Oil temperature. (-999 = NA)
        /// </summary>
        public float OilTemp
        {
            get
            {
                // Bus order J1939 (-1 missing), J1708, OBD2 (-999 missing); the Celsius value is
                // converted with Helper.CelciusToFarenheit when not metric. The other temperature
                // getters follow this pattern.
                if (J1939.Data.OilTemp != -1)
                    _OilTemp = J1939.Data.OilTemp;
                else if (J1708.Data.OilTemp != -999)
                    _OilTemp = J1708.Data.OilTemp;
                else if (OBD2.Data.OilTemp != -999)
                    _OilTemp = OBD2.Data.OilTemp;
                else
                    return -999;

                if (IsMetric)
                    return _OilTemp;

                return Helper.CelciusToFarenheit(_OilTemp);
            }
        }

        private float _CoolantTemp = -999;
        /// <summary>
        /// Coolant temperature. (-999 = NA)
        /// </summary>
        public float CoolantTemp
        {
            get
            {
                if (J1939.Data.CoolantTemp != -1)
                    _CoolantTemp = J1939.Data.CoolantTemp;
                else if (J1708.Data.CoolantTemp != -999)
                    _CoolantTemp = J1708.Data.CoolantTemp;
                else if (OBD2.Data.CoolantTemp != -999)
                    _CoolantTemp = OBD2.Data.CoolantTemp;
                else
                    return -999;

                if (IsMetric)
                    return _CoolantTemp;

                return Helper.CelciusToFarenheit(_CoolantTemp);
            }
        }

        private float _TransTemp = -999;
        /// <summary>
        /// Transmission temperature. (-999 = NA)
        /// </summary>
        public float TransTemp
        {
            get
            {
                if (J1939.Data.TransTemp != -1)
                    _TransTemp = J1939.Data.TransTemp;
                else if (J1708.Data.TransTemp != -999)
                    _TransTemp = J1708.Data.TransTemp;
                else if (OBD2.Data.TransTemp != -999)
                    _TransTemp = OBD2.Data.TransTemp;
                else
                    return -999;

                if (IsMetric)
                    return _TransTemp;

                return Helper.CelciusToFarenheit(_TransTemp);
            }
        }

        private float _RetarderTemp = -999;
        /// <summary>
        /// Retarder Temperature. (-999 = NA)
        /// </summary>
        public float RetarderTemp
        {
            get
            {
                if (J1939.Data.RetarderTemp != -1)
                    _RetarderTemp = J1939.Data.RetarderTemp;
                else if (J1708.Data.RetarderTemp != -999)
                    _RetarderTemp = J1708.Data.RetarderTemp;
                else if (OBD2.Data.RetarderTemp != -999)
                    _RetarderTemp = OBD2.Data.RetarderTemp;
                else
                    return -999;

                if (IsMetric)
                    return _RetarderTemp;

                return Helper.CelciusToFarenheit(_RetarderTemp);
            }
        }

        private float _ExhaustTemp = -999;
        /// <summary>
        /// Exhaust temperature. (-999 = NA)
        /// </summary>
        public float ExhaustTemp
        {
            get
            {
                // Exhaust temperature has no OBD2 source.
                if (J1939.Data.ExhaustTemp != -1)
                    _ExhaustTemp = J1939.Data.ExhaustTemp;
                else if (J1708.Data.ExhaustTemp != -999)
                    _ExhaustTemp = J1708.Data.ExhaustTemp;
                else
                    return -999;

                if (IsMetric)
                    return _ExhaustTemp;

                return Helper.CelciusToFarenheit(_ExhaustTemp);
            }
        }

        private float _IntakeTemp = -999;
        /// <summary>
        /// Intake temperature. (-999 = NA)
        /// </summary>
        public float IntakeTemp
        {
            get
            {
                if (J1939.Data.IntakeTemp != -1)
                    _IntakeTemp = J1939.Data.IntakeTemp;
                else if (J1708.Data.IntakeTemp != -999)
                    _IntakeTemp = J1708.Data.IntakeTemp;
                else if (OBD2.Data.IntakeTemp != -999)
                    _IntakeTemp = OBD2.Data.IntakeTemp;
                else
                    return -999;

                if (IsMetric)
                    return _IntakeTemp;

                return Helper.CelciusToFarenheit(_IntakeTemp);
            }
        }

        private float _AmbientTemp = -999;
        /// <summary>
        /// Ambient temperature. (-999 = NA)
        /// </summary>
        public float AmbientTemp
        {
            get
            {
                if (J1939.Data.AmbientTemp != -1)
                    _AmbientTemp = J1939.Data.AmbientTemp;
                else if (J1708.Data.AmbientTemp != -999)
                    _AmbientTemp = J1708.Data.AmbientTemp;
                else if (OBD2.Data.AmbientTemp != -999)
                    _AmbientTemp = OBD2.Data.AmbientTemp;
                else
                    return -999;

                // The Fahrenheit conversion comes first, so OutsideTempOffset is in the displayed
                // unit and is added in both unit systems.
                if (IsMetric == false)
                    _AmbientTemp = Helper.CelciusToFarenheit(_AmbientTemp);

                return _AmbientTemp + App.Settings.Data.OutsideTempOffset;
            }
        }

        private float _OilPressure = -999;
        /// <summary>
        /// Oil pressure. (-999 = NA)
        /// </summary>
        public float OilPressure
        {
            get
            {
                // Bus order J1939, J1708, OBD2; kilopascals become psi via 0.14503774 when not
                // metric, so 370.2 shows as 53.7. The other pressure getters follow this pattern.
                if (J1939.Data.OilPressure != -1)
                    _OilPressure = J1939.Data.OilPressure;
                else if (J1708.Data.OilPressure != -999)
                    _OilPressure = J1708.Data.OilPressure;
                else if (OBD2.Data.OilPressure != -999)
                    _OilPressure = OBD2.Data.OilPressure;
                else
                    return -999;

                if (IsMetric)
                    return _OilPressure;

                return _OilPressure * 0.14503774f;
            }
        }

        private float _FuelPressure = -999;
        /// <summary>
        /// Fuel pressure. (-999 = NA)
        /// </summary>
        public float FuelPressure
        {
            get
            {
                if (J1939.Data.FuelPressure != -1)
                    _FuelPressure = J1939.Data.FuelPressure;
                else if (J1708.Data.FuelPressure != -999)
                    _FuelPressure = J1708.Data.FuelPressure;
                else if (OBD2.Data.FuelPressure != -999)
                    _FuelPressure = OBD2.Data.FuelPressure;
                else
                    return -999;

                if (IsMetric)
                    return _FuelPressure;

                return _FuelPressure * 0.14503774f;
            }
        }

        private float _CoolantPressure = -999;
        /// <summary>
        /// Coolant pressure. (-999 = NA)
        /// </summary>
        public float CoolantPressure
        {
            get
            {
                if (J1939.Data.CoolantPressure != -1)
                    _CoolantPressure = J1939.Data.CoolantPressure;
                else if (J1708.Data.CoolantPressure != -999)
                    _CoolantPressure = J1708.Data.CoolantPressure;
                else if (OBD2.Data.CoolantPressure != -999)
                    _CoolantPressure = OBD2.Data.CoolantPressure;
                else
                    return -999;

                if (IsMetric)
                    return _CoolantPressure;

                return _CoolantPressure * 0.14503774f;
            }
        }

        private float _CrankcasePressure = -999;
        /// <summary>
        /// Crankcase pressure. (-999 = NA)
        /// </summary>
        public float CrankcasePressure
        {
            get
            {
                if (J1939.Data.CrankcasePressure != -1)
                    _CrankcasePressure = J1939.Data.CrankcasePressure;
                else if (J1708.Data.CrankcasePressure != -999)
                    _CrankcasePressure = J1708.Data.CrankcasePressure;
                else if (OBD2.Data.CrankcasePressure != -999)
                    _CrankcasePressure = OBD2.Data.CrankcasePressure;
                else
                    return -999;

                if (IsMetric)
                    return _CrankcasePressure;

                return _CrankcasePressure * 0.14503774f;
            }
        }

        private float _IntakePressure = -999;
        /// <summary>
        /// Intake pressure. (-999 = NA)
        /// </summary>
        public float IntakePressure
        {
            get
            {
                if (J1939.Data.IntakePressure != -1)
                    _IntakePressure = J1939.Data.IntakePressure;
                else if (J1708.Data.IntakePressure != -999)
                    _IntakePressure = J1708.Data.IntakePressure;
                else if (OBD2.Data.IntakePressure != -999)
                    _IntakePressure = OBD2.Data.IntakePressure;
                else
                    return -999;

                if (IsMetric)
                    return _IntakePressure;

                return _IntakePressure * 0.14503774f;
            }
        }

        /// <summary>
        /// Boost pressure. (-999 = NA)
        /// </summary>
        public float BoostPressure
        {
            get
            {
                // Boost pressure is the intake pressure reading under another name, with the same
                // units.
                return IntakePressure;
            }
        }

        private float _BarPressure = -999;
        /// <summary>
        /// Atmospheric pressure. (-999 = NA)
        /// </summary>
        public float BarPressure
        {
            get
            {
                if (J1939.Data.BarPressure != -1)
                    _BarPressure = J1939.Data.BarPressure;
                else if (J1708.Data.BarPressure != -999)
                    _BarPressure = J1708.Data.BarPressure;
                else if (OBD2.Data.BarPressure != -999)
                    _BarPressure = OBD2.Data.BarPressure;
                else
                    return -999;

                // The source value is in kilopascals: metric shows it ×10 (101.32 gives 1013.2),
                // imperial ×0.2953 (101.32 gives 29.92).
                if (IsMetric)
                    return _BarPressure * 10f;

                return _BarPressure * 0.2953f;
            }
        }

        /// <summary>
        /// Tire Data.
        /// </summary>
        public VehicleData.TireClass[] Tires
        {
            get
            {
                // The first source whose first tire has an axle assigned (Axle of 0 or more)
                // supplies the whole array; with none, J1939's array is returned anyway. Each
                // source must hold at least one tire for the [0] index.
                if (J1939.Data.Tires[0].Axle >= 0)
                    return J1939.Data.Tires;
                else if (J1708.Data.Tires[0].Axle >= 0)
                    return J1708.Data.Tires;
                else if (OBD2.Data.Tires[0].Axle >= 0)
                    return OBD2.Data.Tires;

                return J1939.Data.Tires;
            }
        }

        /// <summary>
        /// Has Tire Data.
        /// </summary>
        public bool HasTireData(int TireNo)
        {
            // TireNo is one-based, with 0 also mapped to the first tire. A tire has data once both
            // its axle and number are non-negative.
            if (TireNo > 0)
                TireNo--;
            return Tires[TireNo].Axle >= 0 && Tires[TireNo].Number >=0;
        }

        /// <summary>
        /// Number of Tires.
        /// </summary>
        public const int MaxTires = 16;

        /// <summary>
        /// Is there trailer tires.
        /// </summary>
        public bool HasTrailerTires
        {
            get
            {
                // A negative TrailerFirstAxle setting means no trailer tires.
                return App.Settings.Data.TrailerFirstAxle >= 0;
            }
        }

        /// <summary>
        /// Is tire alert danger.
        /// </summary>
        public bool TireAlertDanger(int TireNo)
        {
            // A positive TireNo checks that one tire, one-based; 0 or less checks every tire and
            // returns true at the first in danger.
            if (TireNo > 0)
                return IsTireAlertDanger(TireNo - 1);

            for (int i = 0; i < Tires.Length; i++)
            {
                if (IsTireAlertDanger(i))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Danger means any leakage, over-temperature, a leaking status, or a pressure level that
        /// is NA or extremely under.
        /// </summary>
        private bool IsTireAlertDanger(int TireNo)
        {
            if (Tires[TireNo].LeakageRate > 0)
                return true;
            if (Tires[TireNo].TemperatureStatus == TireTemperatureStatuses.Over)
                return true;
            if (Tires[TireNo].Status == TireStatuses.Leaking)
                return true;
            if (Tires[TireNo].PressureLevel == TirePressureLevels.NA || Tires[TireNo].PressureLevel == TirePressureLevels.ExtremeUnder)
                return true;
            return false;
        }

        /// <summary>
        /// Is tire alert warning.
        /// </summary>
        public bool TireAlertWarning(int TireNo)
        {
            // Same one-based or all-tires rule as TireAlertDanger.
            if (TireNo > 0)
                return IsTireAlertWarning(TireNo - 1);

            for (int i = 0; i < Tires.Length; i++)
            {
                if (IsTireAlertWarning(i))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Warning means an error status or temperature error, a sensor off, pressure over, under,
        /// across-axle or error, or an electrical fault or error.
        /// </summary>
        private bool IsTireAlertWarning(int Index)
        {
            if (Tires[Index].Status == TireStatuses.Error)
                return true;
            if (Tires[Index].SensorStatus == TireSensorStatuses.Off)
                return true;
            if (Tires[Index].TemperatureStatus == TireTemperatureStatuses.Error)
                return true;
            if (Tires[Index].PressureLevel == TirePressureLevels.Over || Tires[Index].PressureLevel == TirePressureLevels.Under || Tires[Index].PressureLevel == TirePressureLevels.AcrossAxle || Tires[Index].PressureLevel == TirePressureLevels.Error)
                return true;
            if (Tires[Index].ElectricalFault == TireElectricalFaults.Faulted || Tires[Index].ElectricalFault == TireElectricalFaults.Error)
                return true;
            return false;
        }

        /// <summary>
        /// Tire alert index.
        /// </summary>
        public int TireAlertIndex
        {
            get
            {
                // Returns the zero-based index of the first tire with a danger condition or a
                // warning condition; a sensor that is only Off does not select a tire here. -1
                // means no tire matched.
                for (int i = 0; i < Tires.Length; i++)
                {
                    if (Tires[i].LeakageRate > 0)
                        return i;
                    if (Tires[i].Status == TireStatuses.Leaking || Tires[i].Status == TireStatuses.Error)
                        return i;
                    if (Tires[i].TemperatureStatus == TireTemperatureStatuses.Over || Tires[i].TemperatureStatus == TireTemperatureStatuses.Error)
                        return i;
                    if (Tires[i].PressureLevel == TirePressureLevels.Over || Tires[i].PressureLevel == TirePressureLevels.Under || Tires[i].PressureLevel == TirePressureLevels.NA || Tires[i].PressureLevel == TirePressureLevels.ExtremeUnder || Tires[i].PressureLevel == TirePressureLevels.AcrossAxle || Tires[i].PressureLevel == TirePressureLevels.Error)
                        return i;
                    if (Tires[i].ElectricalFault == TireElectricalFaults.Faulted || Tires[i].ElectricalFault == TireElectricalFaults.Error)
                        return i;
                }
                return -1;
            }
        }

        private float _BrakeAppPressure = -999;
        /// <summary>
        /// Brake application pressure. (-999 = NA)
        /// </summary>
        public float BrakeAppPressure
        {
            get
            {
                // Same source order and kilopascal-to-psi step as the other pressures; the primary
                // and secondary brake pressures below work the same way.
                if (J1939.Data.BrakeAppPressure != -1)
                    _BrakeAppPressure = J1939.Data.BrakeAppPressure;
                else if (J1708.Data.BrakeAppPressure != -999)
                    _BrakeAppPressure = J1708.Data.BrakeAppPressure;
                else if (OBD2.Data.BrakeAppPressure != -999)
                    _BrakeAppPressure = OBD2.Data.BrakeAppPressure;
                else
                    return -999;

                if (IsMetric)
                    return _BrakeAppPressure;

                return _BrakeAppPressure * 0.14503774f;
            }
        }

        private float _BrakePrimaryPressure = -999;
        /// <summary>
        /// Brake primary pressure. (-999 = NA)
        /// </summary>
        public float BrakePrimaryPressure
        {
            get
            {
                if (J1939.Data.BrakePrimaryPressure != -1)
                    _BrakePrimaryPressure = J1939.Data.BrakePrimaryPressure;
                else if (J1708.Data.BrakePrimaryPressure != -999)
                    _BrakePrimaryPressure = J1708.Data.BrakePrimaryPressure;
                else if (OBD2.Data.BrakePrimaryPressure != -999)
                    _BrakePrimaryPressure = OBD2.Data.BrakePrimaryPressure;
                else
                    return -999;

                if (IsMetric)
                    return _BrakePrimaryPressure;

                return _BrakePrimaryPressure * 0.14503774f;
            }
        }

        private float _BrakeSecondaryPressure = -999;
        /// <summary>
        /// Brake secondary pressure. (-999 = NA)
        /// </summary>
        public float BrakeSecondaryPressure
        {
            get
            {
                if (J1939.Data.BrakeSecondaryPressure != -1)
                    _BrakeSecondaryPressure = J1939.Data.BrakeSecondaryPressure;
                else if (J1708.Data.BrakeSecondaryPressure != -999)
                    _BrakeSecondaryPressure = J1708.Data.BrakeSecondaryPressure;
                else if (OBD2.Data.BrakeSecondaryPressure != -999)
                    _BrakeSecondaryPressure = OBD2.Data.BrakeSecondaryPressure;
                else
                    return -999;

                if (IsMetric)
                    return _BrakeSecondaryPressure;

                return _BrakeSecondaryPressure * 0.14503774f;
            }
        }

        /// <summary>
        /// Exhaust brake. (-999 = NA)
        /// </summary>
        public Int16 ExhaustBrake
        {
            get
            {
                // Percentages from J1939, then J1708, then OBD2, with no unit conversion;
                // RetarderPercent below works the same way.
                if (J1939.Data.ExhaustBrake != -1)
                    return J1939.Data.ExhaustBrake;
                if (J1708.Data.ExhaustBrake != -999)
                    return J1708.Data.ExhaustBrake;
                if (OBD2.Data.ExhaustBrake != -999)
                    return OBD2.Data.ExhaustBrake;

                return -999;
            }
        }

        /// <summary>
        /// Retarder percent. (-999 = NA)
        /// </summary>
        public Int16 RetarderPercent
        {
            get
            {
                if (J1939.Data.RetarderPercent != -1)
                    return J1939.Data.RetarderPercent;
                if (J1708.Data.RetarderPercent != -999)
                    return J1708.Data.RetarderPercent;
                if (OBD2.Data.RetarderPercent != -999)
                    return OBD2.Data.RetarderPercent;

                return -999;
            }
        }

        /// <summary>
        /// Retarder state.
        /// </summary>
        public RetarderStates RetarderState
        {
            get
            {
                // Derived from the percentage: -999 gives NA, 0 gives Disengaged, anything else
                // Engaged.
                if (RetarderPercent == -999)
                    return RetarderStates.NA;
                if (RetarderPercent == 0)
                    return RetarderStates.Disengaged;
                return RetarderStates.Engaged;
            }
        }

        /// <summary>
        /// Is the Retarder engaged.
        /// </summary>
        public bool IsRetarderEngaged
        {
            get
            {
                return RetarderState == RetarderStates.Engaged;
            }
        }

        /// <summary>
        /// Is the Retarder disengaged.
        /// </summary>
        public bool IsRetarderDisengaged
        {
            get
            {
                return RetarderState == RetarderStates.Disengaged;
            }
        }

        /// <summary>
        /// Is the transmission shifting.
        /// </summary>
        public SwitchStates TransShiftInProcess
        {
            get
            {
                return J1939.Data.TransShiftInProcess;
            }
        }

        /// <summary>
        /// Transmission current gear.
        /// </summary>
        public string TransCurrentGear
        {
            get
            {
                // Combines the numeric gear and its text through GetTransGear.
                return GetTransGear(TransCurrentGearValue, TransCurrentGearText);
            }
        }

        /// <summary>
        /// Transmission current gear value.
        /// </summary>
        public Int16 TransCurrentGearValue
        {
            get
            {
                // Same source order as the other merged readings, with -999 when none has a gear.
                if (J1939.Data.TransCurrentGear != -1)
                    return J1939.Data.TransCurrentGear;
                if (J1708.Data.TransCurrentGear != -999)
                    return J1708.Data.TransCurrentGear;
                if (OBD2.Data.TransCurrentGear != -999)
                    return OBD2.Data.TransCurrentGear;

                return -999;
            }
        }

        /// <summary>
        /// Transmission current gear text.
        /// </summary>
        public string TransCurrentGearText
        {
            get
            {
                // J1939 marks missing text with the literal "NA", J1708 and OBD2 with the
                // NotAvailable setting; the chosen string is returned untrimmed.
                if (J1939.Data.TransCurrentGearText != "NA")
                    return J1939.Data.TransCurrentGearText;
                if (J1708.Data.TransCurrentGearText != App.Settings.Data.NotAvailable)
                    return J1708.Data.TransCurrentGearText;
                if (OBD2.Data.TransCurrentGearText != App.Settings.Data.NotAvailable)
                    return OBD2.Data.TransCurrentGearText;

                return App.Settings.Data.NotAvailable;
            }
        }

        /// <summary>
        /// Transmission selected gear.
        /// </summary>
        public string TransSelectedGear
        {
            get
            {
                return GetTransGear(TransSelectedGearValue, TransSelectedGearText);
            }
        }

        /// <summary>
        /// Transmission selected gear value.
        /// </summary>
        public Int16 TransSelectedGearValue
        {
            get
            {
                if (J1939.Data.TransSelectedGear != -1)
                    return J1939.Data.TransSelectedGear;
                if (J1708.Data.TransSelectedGear != -999)
                    return J1708.Data.TransSelectedGear;
                if (OBD2.Data.TransSelectedGear != -999)
                    return OBD2.Data.TransSelectedGear;

                return -999;
            }
        }

        /// <summary>
        /// Transmission selected gear text.
        /// </summary>
        public string TransSelectedGearText
        {
            get
            {
                if (J1939.Data.TransSelectedGearText != "NA")
                    return J1939.Data.TransSelectedGearText;
                if (J1708.Data.TransSelectedGearText != App.Settings.Data.NotAvailable)
                    return J1708.Data.TransSelectedGearText;
                if (OBD2.Data.TransSelectedGearText != App.Settings.Data.NotAvailable)
                    return OBD2.Data.TransSelectedGearText;

                return App.Settings.Data.NotAvailable;
            }
        }

        /// <summary>
        /// Transmission InShaft speed.
        /// </summary>
        public Int16 TransInShaftSpeed
        {
            get
            {
                return J1939.Data.TransInShaftSpeed != -1 ? J1939.Data.TransInShaftSpeed : (Int16)(-999);
            }
        }

        /// <summary>
        /// Transmission OutShaft speed.
        /// </summary>
        public Int16 TransOutShaftSpeed
        {
            get
            {
                return J1939.Data.TransOutShaftSpeed != -1 ? J1939.Data.TransOutShaftSpeed : (Int16)(-999);
            }
        }

        /// <summary>
        /// Torque converter lockup engaged status.
        /// </summary>
        public SwitchStates TransTorqueLockup
        {
            get
            {
                return J1939.Data.TransTorqueLockup;
            }
        }

        /// <summary>
        /// Transmission Controlling Source.
        /// </summary>
        public Int16 TransControllingSource
        {
            get
            {
                return J1939.Data.TransControllingSource != -1 ? J1939.Data.TransControllingSource : (Int16)(-999);
            }
        }

        /// <summary>
        /// Get the transmission gear text.
        /// </summary>
        private string GetTransGear(Int16 Gear, string GearText)
        {
            // Any non-empty text wins, trimmed, including a NotAvailable string, so the numeric
            // gear is used only when the text is empty.
            if (GearText != "")
                return GearText.Trim();

            // Numbers map as -999 to NotAvailable, 0 to "N", 6 to "6" and -1 to "R1".
            if (Gear == -999)
                return App.Settings.Data.NotAvailable;

            if (Gear == 0)
                return "N";

            if (Gear > 0)
                return Gear.ToString();
            return "R" + (-Gear).ToString();
        }

        /// <summary>
        /// Brake switch.
        /// </summary>
        public SwitchStates BrakeSwitch
        {
            get
            {
                if (J1939.Data.BrakeSwitch != SwitchStates.NA)
                    return J1939.Data.BrakeSwitch;

                return J1708.Data.BrakeSwitch;
            }
        }

        /// <summary>
        /// Clutch switch.
        /// </summary>
        public SwitchStates ClutchSwitch
        {
            get
            {
                if (J1939.Data.ClutchSwitch != SwitchStates.NA)
                    return J1939.Data.ClutchSwitch;

                return J1708.Data.ClutchSwitch;
            }
        }

        /// <summary>
        /// Park brake switch.
        /// </summary>
        public SwitchStates ParkBrakeSwitch
        {
            get
            {
                if (J1939.Data.ParkBrakeSwitch != SwitchStates.NA)
                    return J1939.Data.ParkBrakeSwitch;

                return J1708.Data.ParkBrakeSwitch;
            }
        }

        /// <summary>
        /// Coolant level. (-999 = NA)
        /// </summary>
        public float CoolantLevel
        {
            get
            {
                if (J1939.Data.CoolantLevel != -1)
                    return J1939.Data.CoolantLevel;
                if (J1708.Data.CoolantLevel != -999)
                    return J1708.Data.CoolantLevel;
                if (OBD2.Data.CoolantLevel != -999)
                    return OBD2.Data.CoolantLevel;

                return -999;
            }
        }

        /// <summary>
        /// ThrottlePos. (-999 = NA)
        /// </summary>
        public Int16 ThrottlePos
        {
            get
            {
                if (J1939.Data.ThrottlePos != -1)
                    return J1939.Data.ThrottlePos;
                if (J1708.Data.ThrottlePos != -999)
                    return J1708.Data.ThrottlePos;
                if (OBD2.Data.ThrottlePos != -999)
                    return OBD2.Data.ThrottlePos;

                return -999;
            }
        }

        /// <summary>
        /// AccPedPos. (-999 = NA)
        /// </summary>
        public Int16 AccPedPos
        {
            get
            {
                if (J1939.Data.AccPedalPos != -1)
                    return J1939.Data.AccPedalPos;
                if (J1708.Data.AccPedalPos != -999)
                    return J1708.Data.AccPedalPos;
                if (OBD2.Data.AccPedalPos != -999)
                    return OBD2.Data.AccPedalPos;

                return -999;
            }
        }

        /// <summary>
        /// BatteryPotential. (-999 = NA)
        /// </summary>
        public float BatteryPotential
        {
            get
            {
                if (J1939.Data.BatteryPotential != -1)
                    return J1939.Data.BatteryPotential;
                if (J1708.Data.BatteryPotential != -999)
                    return J1708.Data.BatteryPotential;
                if (OBD2.Data.BatteryPotential != -999)
                    return OBD2.Data.BatteryPotential;

                return -999;
            }
        }

        /// <summary>
        /// Fan State.
        /// </summary>
        public FanStates FanState
        {
            get
            {
                return J1939.Data.FanState;
            }
        }

        /// <summary>
        /// Fan speed. (-999 = NA)
        /// </summary>
        public Int16 FanSpeed
        {
            get
            {
                if (J1939.Data.FanSpeed != -1)
                    return J1939.Data.FanSpeed;
                if (J1708.Data.FanSpeed != -999)
                    return J1708.Data.FanSpeed;
                if (OBD2.Data.FanSpeed != -999)
                    return OBD2.Data.FanSpeed;

                return -999;
            }
        }

        /// <summary>
        /// DPF Ash Percent.
        /// </summary>
        public Int16 DPFAshPercent
        {
            get
            {
                // J1939 only; -1 becomes -999, and DPFSootPercent below works the same way.
                return J1939.Data.DPFAshPercent != -1 ? J1939.Data.DPFAshPercent : (Int16)(-999);
            }
        }

        /// <summary>
        /// DPF Soot Percent.
        /// </summary>
        public Int16 DPFSootPercent
        {
            get
            {
                return J1939.Data.DPFSootPercent != -1 ? J1939.Data.DPFSootPercent : (Int16)(-999);
            }
        }

        /// <summary>
        /// DPF intake pressure. (-999 = NA)
        /// </summary>
        public float DPFIntakePressure
        {
            get
            {
                // Same choice as Distance: the larger positive resolution, 0 if either reports 0,
                // else -999; both resolutions are kilopascals converted to psi when not metric.
                if (DPFIntakePressureHiRes > 0 && DPFIntakePressureLoRes > 0)
                {
                    if (DPFIntakePressureHiRes > DPFIntakePressureLoRes)
                        return DPFIntakePressureHiRes;
                    return DPFIntakePressureLoRes;
                }
                if (DPFIntakePressureHiRes > 0)
                    return DPFIntakePressureHiRes;
                if (DPFIntakePressureLoRes > 0)
                    return DPFIntakePressureLoRes;
                if (DPFIntakePressureHiRes == 0 || DPFIntakePressureLoRes == 0)
                    return 0;

                return -999;
            }
        }

        private float _DPFIntakePressureLoRes = -999;
        /// <summary>
        /// DPF intake loresolution pressure. (-999 = NA)
        /// </summary>
        public float DPFIntakePressureLoRes
        {
            get
            {
                // J1939 only; -1 becomes -999.
                _DPFIntakePressureLoRes = J1939.Data.DPFIntakePressureLoRes;
                if (_DPFIntakePressureLoRes == -1)
                    return -999;

                if (IsMetric)
                    return _DPFIntakePressureLoRes;

                return (float)(_DPFIntakePressureLoRes * 0.14503774f);
            }
        }

        private float _DPFIntakePressureHiRes = -999;
        /// <summary>
        /// DPF intake hiresolution pressure. (-999 = NA)
        /// </summary>
        public float DPFIntakePressureHiRes
        {
            get
            {
                _DPFIntakePressureHiRes = J1939.Data.DPFIntakePressureHiRes;
                if (_DPFIntakePressureHiRes == -1)
                    return -999;

                if (IsMetric)
                    return _DPFIntakePressureHiRes;

                return (float)(_DPFIntakePressureHiRes * 0.14503774f);
            }
        }

        private float _DPFIntakeTemp = -999;
        /// <summary>
        /// DPF intake temperature. (-999 = NA)
        /// </summary>
        public float DPFIntakeTemp
        {
            get
            {
                // J1939 only; Celsius is converted with Helper.CelciusToFarenheit when not metric,
                // as for DPFExhaustTemp below.
                _DPFIntakeTemp = J1939.Data.DPFIntakeTemp;
                if (_DPFIntakeTemp == -1)
                    return -999;

                if (IsMetric)
                    return _DPFIntakeTemp;

                return Helper.CelciusToFarenheit(_DPFIntakeTemp);
            }
        }

        private float _DPFExhaustTemp = -999;
        /// <summary>
        /// DPF exhaust temperature. (-999 = NA)
        /// </summary>
        public float DPFExhaustTemp
        {
            get
            {
                _DPFExhaustTemp = J1939.Data.DPFExhaustTemp;
                if (_DPFExhaustTemp == -1)
                    return -999;

                if (IsMetric)
                    return _DPFExhaustTemp;

                return Helper.CelciusToFarenheit(_DPFExhaustTemp);
            }
        }

        /// <summary>
        /// DPF regen status.
        /// </summary>
        public RegenStates RegenState
        {
            get
            {
                return J1939.Data.RegenState;
            }
        }

        /// <summary>
        /// Is DPF Regen Active.
        /// </summary>
        public bool IsRegenActive
        {
            get
            {
                return RegenState == RegenStates.Active;
            }
        }

        /// <summary>
        /// Is DPF Regen InActive.
        /// </summary>
        public bool IsRegenInActive
        {
            get
            {
                return RegenState == RegenStates.InActive;
            }
        }

        /// <summary>
        /// DPF regen duration. (-999 = NA)
        /// </summary>
        public Int32 RegenDuration
        {
            get
            {
                // J1939 only; -1 becomes -999, with no unit conversion.
                return J1939.Data.RegenTime != -1 ? J1939.Data.RegenTime : -999;
            }
        }

        /// <summary>
        /// Public cache of the last raw J1939 regen distance, overwritten on every RegenDistance
        /// read.
        /// </summary>
        public float _RegenDistance = -999;

        /// <summary>
        /// DPF distance since the last regeneration. (-999 = NA)
        /// </summary>
        public float RegenDistance
        {
            get
            {
                _RegenDistance = J1939.Data.RegenDistance;
                if (_RegenDistance == -1)
                    return -999;

                if (IsMetric)
                    return _RegenDistance;

                // Kilometres become miles when not metric.
                return (float)(_RegenDistance * 0.621371f);
            }
        }

        /// <summary>
        /// Dpf regen request force switch.
        /// </summary>
        public SwitchStates RegenForceSwitch
        {
            get
            {
                return J1939.Data.RegenForceSwitch;
            }
        }

        /// <summary>
        /// Dpf regen request inhibit switch.
        /// </summary>
        public SwitchStates RegenInhibitSwitch
        {
            get
            {
                return J1939.Data.RegenInhibitSwitch;
            }
        }

        #endregion

        #region Vehicle Faults

        /// <summary>
        /// Clear fault codes.
        /// </summary>
        public void ClearFaults()
        {
            // Clears active and inactive lists for J1939 and J1708 but only the active list for
            // OBD2.
            J1939.Data.ActiveFaults.Clear();
            J1939.Data.InActiveFaults.Clear();
            J1708.Data.ActiveFaults.Clear();
            J1708.Data.InActiveFaults.Clear();
            OBD2.Data.ActiveFaults.Clear();
        }

        /// <summary>
        /// Are fault codes not available.
        /// </summary>
        public bool IsFaultsNotAvailable
        {
            get
            {
                // True only when none of the three buses can supply fault codes.
                return (J1939.Data.ActiveFaults.NotAvailable && J1708.Data.ActiveFaults.NotAvailable && OBD2.Data.ActiveFaults.NotAvailable);
            }
        }

        /// <summary>
        /// Are there any active fault codes.
        /// </summary>
        public bool HasActiveFaults
        {
            get
            {
                // With DoNotShowInfoFaults set only non-informational faults count; otherwise any
                // active fault does.
                return (ActiveFaultsCount > 0 && !App.Settings.Data.DoNotShowInfoFaults) || (ActiveFaultsNonInfoCount > 0 && App.Settings.Data.DoNotShowInfoFaults);
            }
        }

        /// <summary>
        /// Active fault codes count.
        /// </summary>
        public int ActiveFaultsCount
        {
            get
            {
                // Sum across the three buses.
                return J1939.Data.ActiveFaults.Count +
                       J1708.Data.ActiveFaults.Count +
                       OBD2.Data.ActiveFaults.Count;
            }
        }

        /// <summary>
        /// Active fault stop codes count.
        /// </summary>
        public int ActiveFaultsStopCount
        {
            get
            {
                return J1939.Data.ActiveFaults.StopCount +
                       J1708.Data.ActiveFaults.StopCount +
                       OBD2.Data.ActiveFaults.StopCount;
            }
        }

        /// <summary>
        /// Active fault warning codes count.
        /// </summary>
        public int ActiveFaultsWarningCount
        {
            get
            {
                return J1939.Data.ActiveFaults.WarningCount +
                       J1708.Data.ActiveFaults.WarningCount +
                       OBD2.Data.ActiveFaults.WarningCount;
            }
        }

        /// <summary>
        /// Active fault codes count excluding the informational faults.
        /// </summary>
        public int ActiveFaultsNonInfoCount
        {
            get
            {
                // OBD2 contributes its full active count, with no informational split.
                return J1939.Data.ActiveFaults.NonInfoCount +
                       J1708.Data.ActiveFaults.NonInfoCount +
                       OBD2.Data.ActiveFaults.Count;
            }
        }

        /// <summary>
        /// Inactive fault codes count.
        /// </summary>
        public int InActiveFaultsCount
        {
            get
            {
                // Inactive faults come only from J1939 and J1708.
                return J1939.Data.InActiveFaults.Count +
                       J1708.Data.InActiveFaults.Count;
            }
        }

        /// <summary>
        /// Inactive fault codes count excluding the informational faults.
        /// </summary>
        public int InActiveFaultsNonInfoCount
        {
            get
            {
                return J1939.Data.InActiveFaults.NonInfoCount +
                       J1708.Data.InActiveFaults.NonInfoCount;
            }
        }

        #endregion

        #region Vehicle Information

        /// <summary>
        /// Is the VIN retrieval in progress.
        /// </summary>
        private bool IsRetrievingVIN;
        /// <summary>
        /// Is the Info retrieval in progress.
        /// </summary>
        private bool IsRetrievingInfo;
        /// <summary>
        /// Is the Engine Id retrieval in progress.
        /// </summary>
        private bool IsRetrievingEngineId;
        /// <summary>
        /// The number of retries before stopping the VIN retrieval.
        /// </summary>
        private const Int32 MaxVINRetrievalRetries = 4;
        /// <summary>
        /// Number of attempts at retrieving the VIN.
        /// </summary>
        private int VINRetrievalRetries;
        /// <summary>
        /// Vehicle retrieval sequence.
        /// 0 = Engine VIN, 1 = Chassis VIN
        /// </summary>
        private Int32 VINRetrievalSequence;
        /// <summary>
        /// Info retrieval sequence.
        /// 0 = Engine Id, 1 = Vehicle Id, 2 = Brakes Id, 3 = Trans Id
        /// 4 = Engine SWId, 5 = Vehicle SWId, 6 = Brakes SWId, 7 = Trans SWId
        /// </summary>
        private Int32 InfoRetrievalSequence;
        /// <summary>
        /// Timers for the two polling loops: VIN requests alternate every VINIntervalDefault (2000
        /// ms), info requests step through eight ids every InfoIntervalDefault (3000 ms).
        /// </summary>
        private System.Threading.Timer VINRequestTimer;
        private System.Threading.Timer InfoRequestTimer;
        private const Int32 VINIntervalDefault = 2000;
        private const Int32 InfoIntervalDefault = 3000;

        /// <summary>
        /// VIN Request Interval.
        /// </summary>
        internal int VehicleVINInterval
        {
            get
            {
                return VINIntervalDefault;
            }
        }

        /// <summary>
        /// Request the VIN and other information.
        /// </summary>
        public async Task GetVIN(bool AddBAMRTS = false)
        {
            // Nothing is requested while not connected.
            if (App.IsConnected == false)
                return;
            if (AddBAMRTS)
                await App.CommData.AddBAMRTS(false, true);

            // When one VIN is already known the requested-VIN PID is added; the method then stops
            // if both are known, or if the known one is the one ShowEngineVIN or ShowCabBodyVIN
            // asks for.
            if (EngineVINExists || CabBodyVINExists)
            {
                App.CommData.AddRequestedVINPID();
                if (EngineVINExists && CabBodyVINExists)
                    return;

                if (EngineVINExists && App.Settings.Data.ShowEngineVIN)
                    return;

                if (CabBodyVINExists && App.Settings.Data.ShowCabBodyVIN)
                    return;
            }

            // The polling timer is created only if none exists; the retry count and sequence are
            // reset on every call.
            if (VINRequestTimer == null)
                StartVINRequest();

            VINRetrievalRetries = 0;
            VINRetrievalSequence = 0;
            IsRetrievingVIN = true;
        }

        /// <summary>
        /// Request the VIN and other information.
        /// </summary>
        private async void GetVIN(object nullobj)
        {
            // Timer callback: stops polling when the app is ending or disconnected.
            if (App.IsEnding || App.IsConnected == false)
            {
                await StopVINRequest();
                return;
            }

            // After MaxVINRetrievalRetries (4) sent requests the loop is stopped through
            // StopVINRequest.
            if (VINRetrievalRetries == MaxVINRetrievalRetries)
            {
                await StopVINRequest();
                return;
            }

            // Sequence 0 asks for the engine VIN and moves to 1; if the engine VIN is already
            // known it falls through to the cab/body step in the same tick. Only ticks that send
            // count as retries. With neither VIN the ticks send engine, cab/body, engine,
            // cab/body, and the fifth stops the loop.
            if (VINRetrievalSequence == 0)
            {
                VINRetrievalSequence++;
                if (EngineVINExists == false)
                {
                    EngineVINExists = false;
                    await App.CommData.SendPid(BFPIDs.EngineVIN);
                    VINRetrievalRetries++;
                    return;
                }
            }
            // Sequence 1 requests the cab/body VIN and returns the sequence to 0.
            if (VINRetrievalSequence == 1)
            {
                VINRetrievalSequence = 0;
                if (CabBodyVINExists == false)
                {
                    CabBodyVINExists = false;
                    await App.CommData.SendPid(BFPIDs.CabBodyVIN);
                    VINRetrievalRetries++;
                    return;
                }
            }
        }

        /// <summary>
        /// Check if the VIN have been retrieved.
        /// </summary>
        public async Task CheckVIN()
        {
            // Does nothing unless GetVIN has started the VIN loop.
            if (IsRetrievingVIN == false)
                return;

            // Each newly seen VIN is marked once and its request PID removed; with both in hand
            // the loop stops.
            if (Engine.VINExists && !EngineVINExists)
            {
                EngineVINExists = true;
                await App.CommData.RemovePid(BFPIDs.EngineVIN);
            }
            if (CabBody.VINExists && !CabBodyVINExists)
            {
                CabBodyVINExists = true;
                await App.CommData.RemovePid(BFPIDs.CabBodyVIN);
            }

            if (EngineVINExists && CabBodyVINExists)
                await StopVINRequest();
        }

        /// <summary>
        /// Start the vehicle information timer.
        /// </summary>
        private void StartVINRequest()
        {
            // Creates a new timer each time with GetVIN(object) as callback and passes 0 and
            // VehicleVINInterval to Helper.StartTimer.
            VINRequestTimer = new System.Threading.Timer(GetVIN);
            Helper.StartTimer(ref VINRequestTimer, 0, VehicleVINInterval, false);
        }

        /// <summary>
        /// Stop the vehicle information timer.
        /// </summary>
        public async Task StopVINRequest()
        {
            // Guarded by IsRetrievingVIN, so a second call does nothing.
            if (IsRetrievingVIN == false)
                return;
            IsRetrievingVIN = false;

            Helper.StopTimer(ref VINRequestTimer, false);

            // PID removal needs a connection; without one only the timer is stopped.
            if (App.IsConnected == false)
                return;
            // Request PIDs for VINs never received are removed here; received ones were already
            // removed by CheckVIN.
            if (EngineVINExists == false)
                await App.CommData.RemovePid(BFPIDs.EngineVIN);
            if (CabBodyVINExists == false)
                await App.CommData.RemovePid(BFPIDs.CabBodyVIN);

            // If any VIN arrived and the info loop is not running,
            // App.CommData.RemoveRequestedMSPID is called as well.
            if (EngineVINExists || CabBodyVINExists)
            {
                if (!IsRetrievingInfo)
                    App.CommData.RemoveRequestedMSPID();
            }
        }

        /// <summary>
        /// Info Request Interval.
        /// </summary>
        internal int InfoInterval
        {
            get
            {
                return InfoIntervalDefault;
            }
        }

        /// <summary>
        /// Request information.
        /// </summary>
        public void GetInfo()
        {
            // No info requests while disconnected.
            if (App.IsConnected == false)
                return;

            // The loop runs only when the IgnoreOBD2 setting is on; otherwise the method returns
            // without requesting.
            if (!App.Settings.Data.IgnoreOBD2)
                return;

            // Nothing to do once all eight ids are confirmed.
            if (EngineIdExists && CabBodyIdExists &&
                BrakesIdExists && TransIdExists &&
                EngineSoftwareIdExists && CabBodySoftwareIdExists &&
                BrakesSoftwareIdExists && TransSoftwareIdExists)
                return;

            // The timer is created only if none exists; the sequence restarts at the engine id on
            // every call.
            if (InfoRequestTimer == null)
                StartInfoRequest();

            InfoRetrievalSequence = 0;
            IsRetrievingInfo = true;
        }

        /// <summary>
        /// Request information.
        /// </summary>
        private async void GetInfo(object nullobj)
        {
            // Info timer callback: one request per tick for the next missing id, in the order
            // engine, cab/body, brakes and transmission ids, then their software ids; ids already
            // present are skipped within the same tick. The sequence wraps to 0 after step 7, and
            // unlike the VIN loop there is no retry limit.
            if (App.IsEnding || App.IsConnected == false)
            {
                await StopInfoRequest();
                return;
            }

            if (InfoRetrievalSequence == 0)
            {
                InfoRetrievalSequence++;
                if (Engine.IdExists == false)
                {
                    EngineIdExists = false;
                    await App.CommData.SendPid(BFPIDs.EngineId, (Int32)InfoInterval);
                    return;
                }
            }
            if (InfoRetrievalSequence == 1)
            {
                InfoRetrievalSequence++;
                if (CabBody.IdExists == false)
                {
                    CabBodyIdExists = false;
                    await App.CommData.SendPid(BFPIDs.VehicleId, (Int32)InfoInterval);
                    return;
                }
            }
            if (InfoRetrievalSequence == 2)
            {
                InfoRetrievalSequence++;
                if (Brakes.IdExists == false)
                {
                    BrakesIdExists = false;
                    await App.CommData.SendPid(BFPIDs.BrakesId, (Int32)InfoInterval);
                    return;
                }
            }
            if (InfoRetrievalSequence == 3)
            {
                InfoRetrievalSequence++;
                if (Transmission.IdExists == false)
                {
                    TransIdExists = false;
                    await App.CommData.SendPid(BFPIDs.TransId, (Int32)InfoInterval);
                    return;
                }
            }
            if (InfoRetrievalSequence == 4)
            {
                InfoRetrievalSequence++;
                if (Engine.SoftwareIdExists == false)
                {
                    EngineSoftwareIdExists = false;
                    await App.CommData.SendPid(BFPIDs.EngineSoftwareId, (Int32)InfoInterval);
                    return;
                }
            }
            if (InfoRetrievalSequence == 5)
            {
                InfoRetrievalSequence++;
                if (CabBody.SoftwareIdExists == false)
                {
                    CabBodySoftwareIdExists = false;
                    await App.CommData.SendPid(BFPIDs.VehicleSoftwareId, (Int32)InfoInterval);
                    return;
                }
            }
            if (InfoRetrievalSequence == 6)
            {
                InfoRetrievalSequence++;
                if (Brakes.SoftwareIdExists == false)
                {
                    BrakesSoftwareIdExists = false;
                    await App.CommData.SendPid(BFPIDs.BrakesSoftwareId, (Int32)InfoInterval);
                    return;
                }
            }
            if (InfoRetrievalSequence == 7)
            {
                InfoRetrievalSequence = 0;
                if (Transmission.SoftwareIdExists == false)
                {
                    TransSoftwareIdExists = false;
                    await App.CommData.SendPid(BFPIDs.TransSoftwareId, (Int32)InfoInterval);
                    return;
                }
            }
        }

        /// <summary>
        /// Check if the information have been retrieved.
        /// </summary>
        public async Task CheckInfo()
        {
            // Works like CheckVIN for the eight ids: mark each newly present one, remove its
            // request PID, and stop the loop once all are in.
            if (IsRetrievingInfo == false)
                return;

            if (Engine.IdExists && !EngineIdExists)
            {
                EngineIdExists = true;
                await App.CommData.RemovePid(BFPIDs.EngineId);
            }
            if (CabBody.IdExists && !CabBodyIdExists)
            {
                CabBodyIdExists = true;
                await App.CommData.RemovePid(BFPIDs.VehicleId);
            }
            if (Brakes.IdExists && !BrakesIdExists)
            {
                BrakesIdExists = true;
                await App.CommData.RemovePid(BFPIDs.BrakesId);
            }
            if (Transmission.IdExists && !TransIdExists)
            {
                TransIdExists = true;
                await App.CommData.RemovePid(BFPIDs.TransId);
            }
            if (Engine.SoftwareIdExists && !EngineSoftwareIdExists)
            {
                EngineSoftwareIdExists = true;
                await App.CommData.RemovePid(BFPIDs.EngineSoftwareId);
            }
            if (CabBody.SoftwareIdExists && !CabBodySoftwareIdExists)
            {
                CabBodySoftwareIdExists = true;
                await App.CommData.RemovePid(BFPIDs.VehicleSoftwareId);
            }
            if (Brakes.SoftwareIdExists && !BrakesSoftwareIdExists)
            {
                BrakesSoftwareIdExists = true;
                await App.CommData.RemovePid(BFPIDs.BrakesSoftwareId);
            }
            if (Transmission.SoftwareIdExists && !TransSoftwareIdExists)
            {
                TransSoftwareIdExists = true;
                await App.CommData.RemovePid(BFPIDs.TransSoftwareId);
            }
            if (EngineIdExists && CabBodyIdExists &&
                BrakesIdExists && TransIdExists &&
                EngineSoftwareIdExists && CabBodySoftwareIdExists &&
                BrakesSoftwareIdExists && TransSoftwareIdExists)
            {
                await StopInfoRequest();
            }
        }

        /// <summary>
        /// Start the information timer.
        /// </summary>
        private void StartInfoRequest()
        {
            // New timer with GetInfo(object) as callback, passed 0 and InfoInterval through
            // Helper.StartTimer.
            InfoRequestTimer = new System.Threading.Timer(GetInfo);
            Helper.StartTimer(ref InfoRequestTimer, 0, InfoInterval, false);
        }

        /// <summary>
        /// Stop the information timer.
        /// </summary>
        public async Task StopInfoRequest()
        {
            // The IsRetrievingInfo guard makes repeat calls do nothing; with a connection, request
            // PIDs for every id still missing are removed.
            if (IsRetrievingInfo == false)
                return;
            IsRetrievingInfo = false;

            Helper.StopTimer(ref InfoRequestTimer, false);

            if (App.IsConnected == false)
                return;
            if (EngineIdExists == false)
                await App.CommData.RemovePid(BFPIDs.EngineId);
            if (CabBodyIdExists == false)
                await App.CommData.RemovePid(BFPIDs.VehicleId);
            if (BrakesIdExists == false)
                await App.CommData.RemovePid(BFPIDs.BrakesId);
            if (TransIdExists == false)
                await App.CommData.RemovePid(BFPIDs.TransId);
            if (EngineSoftwareIdExists == false)
                await App.CommData.RemovePid(BFPIDs.EngineSoftwareId);
            if (CabBodySoftwareIdExists == false)
                await App.CommData.RemovePid(BFPIDs.VehicleSoftwareId);
            if (BrakesSoftwareIdExists == false)
                await App.CommData.RemovePid(BFPIDs.BrakesSoftwareId);
            if (TransSoftwareIdExists == false)
                await App.CommData.RemovePid(BFPIDs.TransSoftwareId);
        }

        /// <summary>
        /// Request the VIN and other information.
        /// </summary>
        public async Task GetVehicleInfo(bool MonitorFaults = false)
        {
            // Each call requests the VIN (BFPIDs.VIN) and engine id when missing and not already
            // requested, and removes a request once its value exists; nothing happens once both
            // exist. It shares IsRetrievingVIN with the timer-based VIN loop.
            if (VINExists && Engine.IdExists)
                return;

            if (!VINExists && IsRetrievingVIN == false)
            {
                IsRetrievingVIN = true;
                await App.CommData.SendPid(BFPIDs.VIN, (Int32)InfoInterval);
            }

            if (Engine.IdExists == false && IsRetrievingEngineId == false)
            {
                IsRetrievingEngineId = true;
                await App.CommData.SendPid(BFPIDs.EngineId, (Int32)InfoInterval);
            }

            if (IsRetrievingVIN && VINExists)
            {
                IsRetrievingVIN = false;
                await App.CommData.RemovePid(BFPIDs.VIN);
            }

            if (IsRetrievingEngineId && Engine.IdExists)
            {
                IsRetrievingEngineId = false;
                await App.CommData.RemovePid(BFPIDs.EngineId);
            }
        }

        /// <summary>
        /// Stop requesting the vehicle information.
        /// </summary>
        public async Task StopVehicleInfo()
        {
            // Removes whichever of the two requests GetVehicleInfo left running.
            if (IsRetrievingVIN)
            {
                IsRetrievingVIN = false; 
                await App.CommData.RemovePid(BFPIDs.VIN);
            }
            if (IsRetrievingEngineId)
            {
                IsRetrievingEngineId = false; 
                await App.CommData.RemovePid(BFPIDs.EngineId);
            }
        }

        /// <summary>
        /// Reset the saved vehicle information.
        /// </summary>
        public void ResetSavedInfo()
        {
            // Saved identity goes back to InfoNA; Identification getters fall back on these
            // settings, so any field not set in this session reads NA afterwards.
            App.Settings.Data.Engine_VIN = InfoNA;
            App.Settings.Data.Engine_Make = InfoNA;
            App.Settings.Data.Engine_Model = InfoNA;
            App.Settings.Data.Engine_UnitNo = InfoNA;
            App.Settings.Data.Engine_SerialNo = InfoNA;
            App.Settings.Data.Engine_SoftwareId = InfoNA;

            App.Settings.Data.CabBody_VIN = InfoNA;
            App.Settings.Data.CabBody_Make = InfoNA;
            App.Settings.Data.CabBody_Model = InfoNA;
            App.Settings.Data.CabBody_UnitNo = InfoNA;
            App.Settings.Data.CabBody_SerialNo = InfoNA;
            App.Settings.Data.CabBody_SoftwareId = InfoNA;

            App.Settings.Data.Brakes_Make = InfoNA;
            App.Settings.Data.Brakes_Model = InfoNA;
            App.Settings.Data.Brakes_UnitNo = InfoNA;
            App.Settings.Data.Brakes_SerialNo = InfoNA;
            App.Settings.Data.Brakes_SoftwareId = InfoNA;

            App.Settings.Data.Transmission_Make = InfoNA;
            App.Settings.Data.Transmission_Model = InfoNA;
            App.Settings.Data.Transmission_UnitNo = InfoNA;
            App.Settings.Data.Transmission_SerialNo = InfoNA;
            App.Settings.Data.Transmission_SoftwareId = InfoNA;
        }

        /// <summary>
        /// Reset the saved fuel information.
        /// </summary>
        public void ResetLastFuelData()
        {
            // Fuel history returns to not available: -999 makes each fallback report NA and makes
            // CalculatedFuelLevel wait for a new baseline.
            App.Settings.Data.FuelTankFilled = false;
            App.Settings.Data.NonEngineFuelUsed = 0;
            App.Settings.Data.PartialFuelTankFilled = 0;

            App.Settings.Data.LastOdometer = -999;

            App.Settings.Data.LastTankFuelUsed = -999;

            App.Settings.Data.LastTotalFuelUsed = -999;

            App.Settings.Data.LastPrimaryFuelLevel = -999;
            App.Settings.Data.LastSecondaryFuelLevel = -999;
            App.Settings.Data.LastDefLevel = -999;
            App.Settings.Data.LastAvgFuelEcon = -999;
            App.Settings.Data.LastDefEconomy = -999;
            App.Settings.IsUpdated = true;
        }

        #endregion

        #region Identification Class

        /// <summary>
        /// Identification details.
        /// </summary>
        public class Identification
        {
            /// <summary>
            /// Saving to settings is off in demo mode even when the SaveVehicleData setting is on.
            /// </summary>
            private bool SaveVehicleData
            {
                get
                {
                    return App.Settings.Data.SaveVehicleData && !App.IsDemoMode;
                }
            }
            /// <summary>
            /// Picks which group of App.Settings.Data fields this object reads and writes; only
            /// Engine and CabBody have a saved VIN.
            /// </summary>
            private ComponentTypes ComponentType;
            /// <summary>
            /// Scratch buffers for UpdateComponent's split of a component id into its fields.
            /// </summary>
            private byte[] MakeBytes = new byte[0];
            private byte[] ModelBytes = new byte[0];
            private byte[] SerialNoBytes = new byte[0];
            private byte[] UnitNoBytes = new byte[0];

            /// <summary>
            /// Is data available for VIN.
            /// </summary>
            public bool VINExists;
            /// <summary>
            /// Is data available for Id.
            /// </summary>
            public bool IdExists;
            /// <summary>
            /// Is data available for SoftwareId.
            /// </summary>
            public bool SoftwareIdExists;

            private string _VIN = Vehicle.InfoNA;
            /// <summary>
            /// VIN
            /// </summary>
            public string VIN
            {
                get
                {
                    // A value set in this session wins; otherwise Engine and CabBody fall back on
                    // the demo VIN in demo mode or the saved VIN, and other components read NA.
                    if (_VIN != Vehicle.InfoNA)
                        return _VIN;

                    if (ComponentType == ComponentTypes.Engine)
                    {
                        if (App.IsDemoMode)
                            return Vehicle.Demo_EngineVIN;
                        return App.Settings.Data.Engine_VIN;
                    }

                    if (ComponentType == ComponentTypes.CabBody)
                    {
                        if (App.IsDemoMode)
                            return Vehicle.Demo_CabBodyVIN;
                        return App.Settings.Data.CabBody_VIN;
                    }

                    return InfoNA;
                }
                set
                {
                    // Input is trimmed; an empty result resets to NA without clearing VINExists,
                    // and an unchanged value does nothing.
                    value = value.Trim();

                    if (value == "")
                    {
                        _VIN = Vehicle.InfoNA;
                        return;
                    }

                    if (_VIN == value)
                        return;
                    _VIN = value;
                    // A new VIN sets VINExists, which CheckVIN and Vehicle.VINExists read, and is
                    // saved to the matching settings field when saving is on.
                    VINExists = true;

                    if (SaveVehicleData)
                    {
                        if (ComponentType == ComponentTypes.Engine)
                            App.Settings.Data.Engine_VIN = _VIN;
                        else if (ComponentType == ComponentTypes.CabBody)
                            App.Settings.Data.CabBody_VIN = _VIN;
                        App.Settings.IsUpdated = true;
                    }
                }
            }

            private string _Make = Vehicle.InfoNA;
            /// <summary>
            /// Make
            /// </summary>
            public string Make
            {
                get
                {
                    // Same fallback as VIN, with no demo branch and a saved field for each
                    // component type.
                    if (_Make != Vehicle.InfoNA)
                        return _Make;

                    if (ComponentType == ComponentTypes.Engine)
                        return App.Settings.Data.Engine_Make;
                    if (ComponentType == ComponentTypes.CabBody)
                        return App.Settings.Data.CabBody_Make;
                    if (ComponentType == ComponentTypes.Brakes)
                        return App.Settings.Data.Brakes_Make;
                    if (ComponentType == ComponentTypes.Transmission)
                        return App.Settings.Data.Transmission_Make;

                    return InfoNA;
                }
                set
                {
                    value = value.Trim();

                    if (value == "")
                    {
                        _Make = Vehicle.InfoNA;
                        return;
                    }

                    if (_Make == value)
                        return;
                    _Make = value;
                    // Setting a new make is what marks the component as identified (IdExists).
                    IdExists = true;

                    if (SaveVehicleData)
                    {
                        if (ComponentType == ComponentTypes.Engine)
                            App.Settings.Data.Engine_Make = _Make;
                        else if (ComponentType == ComponentTypes.CabBody)
                            App.Settings.Data.CabBody_Make = _Make;
                        else if (ComponentType == ComponentTypes.Brakes)
                            App.Settings.Data.Brakes_Make = _Make;
                        else if (ComponentType == ComponentTypes.Transmission)
                            App.Settings.Data.Transmission_Make = _Make;
                        App.Settings.IsUpdated = true;
                    }
                }
            }

            private string _Model = Vehicle.InfoNA;
            /// <summary>
            /// Model
            /// </summary>
            public string Model
            {
                get
                {
                    if (_Model != Vehicle.InfoNA)
                        return _Model;

                    if (ComponentType == ComponentTypes.Engine)
                        return App.Settings.Data.Engine_Model;
                    if (ComponentType == ComponentTypes.CabBody)
                        return App.Settings.Data.CabBody_Model;
                    if (ComponentType == ComponentTypes.Brakes)
                        return App.Settings.Data.Brakes_Model;
                    if (ComponentType == ComponentTypes.Transmission)
                        return App.Settings.Data.Transmission_Model;

                    return InfoNA;
                }
                set
                {
                    value = value.Trim();

                    if (value == "")
                    {
                        _Model = Vehicle.InfoNA;
                        return;
                    }

                    if (_Model == value)
                        return;
                    // Model, unit number and serial number change no Exists flag.
                    _Model = value;

                    if (SaveVehicleData)
                    {
                        if (ComponentType == ComponentTypes.Engine)
                            App.Settings.Data.Engine_Model = _Model;
                        else if (ComponentType == ComponentTypes.CabBody)
                            App.Settings.Data.CabBody_Model = _Model;
                        else if (ComponentType == ComponentTypes.Brakes)
                            App.Settings.Data.Brakes_Model = _Model;
                        else if (ComponentType == ComponentTypes.Transmission)
                            App.Settings.Data.Transmission_Model = _Model;
                        App.Settings.IsUpdated = true;
                    }
                }
            }

            private string _UnitNo = Vehicle.InfoNA;
            /// <summary>
            /// Unit No.
            /// </summary>
            public string UnitNo
            {
                get
                {
                    if (_UnitNo != Vehicle.InfoNA)
                        return _UnitNo;

                    if (ComponentType == ComponentTypes.Engine)
                        return App.Settings.Data.Engine_UnitNo;
                    if (ComponentType == ComponentTypes.CabBody)
                        return App.Settings.Data.CabBody_UnitNo;
                    if (ComponentType == ComponentTypes.Brakes)
                        return App.Settings.Data.Brakes_UnitNo;
                    if (ComponentType == ComponentTypes.Transmission)
                        return App.Settings.Data.Transmission_UnitNo;

                    return InfoNA;
                }
                set
                {
                    // UnitNo is compared and stored as given, without trimming.
                    if (value == "")
                    {
                        _UnitNo = Vehicle.InfoNA;
                        return;
                    }

                    if (_UnitNo == value)
                        return;
                    _UnitNo = value;

                    if (SaveVehicleData)
                    {
                        if (ComponentType == ComponentTypes.Engine)
                            App.Settings.Data.Engine_UnitNo = _UnitNo;
                        else if (ComponentType == ComponentTypes.CabBody)
                            App.Settings.Data.CabBody_UnitNo = _UnitNo;
                        else if (ComponentType == ComponentTypes.Brakes)
                            App.Settings.Data.Brakes_UnitNo = _UnitNo;
                        else if (ComponentType == ComponentTypes.Transmission)
                            App.Settings.Data.Transmission_UnitNo = _UnitNo;
                        App.Settings.IsUpdated = true;
                    }
                }
            }

            private string _SerialNo = Vehicle.InfoNA;
            /// <summary>
            /// Serial No.
            /// </summary>
            public string SerialNo
            {
                get
                {
                    if (_SerialNo != Vehicle.InfoNA)
                        return _SerialNo;

                    if (ComponentType == ComponentTypes.Engine)
                        return App.Settings.Data.Engine_SerialNo;
                    if (ComponentType == ComponentTypes.CabBody)
                        return App.Settings.Data.CabBody_SerialNo;
                    if (ComponentType == ComponentTypes.Brakes)
                        return App.Settings.Data.Brakes_SerialNo;
                    if (ComponentType == ComponentTypes.Transmission)
                        return App.Settings.Data.Transmission_SerialNo;

                    return InfoNA;
                }
                set
                {
                    value = value.Trim();

                    if (value == "")
                    {
                        _SerialNo = Vehicle.InfoNA;
                        return;
                    }

                    if (_SerialNo == value)
                        return;
                    _SerialNo = value;

                    if (SaveVehicleData)
                    {
                        if (ComponentType == ComponentTypes.Engine && App.IsDemoMode == false)
                            App.Settings.Data.Engine_SerialNo = _SerialNo;
                        else if (ComponentType == ComponentTypes.CabBody)
                            App.Settings.Data.CabBody_SerialNo = _SerialNo;
                        else if (ComponentType == ComponentTypes.Brakes)
                            App.Settings.Data.Brakes_SerialNo = _SerialNo;
                        else if (ComponentType == ComponentTypes.Transmission)
                            App.Settings.Data.Transmission_SerialNo = _SerialNo;
                        App.Settings.IsUpdated = true;
                    }
                }
            }

            private string _SoftwareId = Vehicle.InfoNA;
            /// <summary>
            /// Software Id.
            /// </summary>
            public string SoftwareId
            {
                get
                {
                    if (_SoftwareId != Vehicle.InfoNA)
                        return _SoftwareId;

                    if (ComponentType == ComponentTypes.Engine)
                        return App.Settings.Data.Engine_SoftwareId;
                    if (ComponentType == ComponentTypes.CabBody)
                        return App.Settings.Data.CabBody_SoftwareId;
                    if (ComponentType == ComponentTypes.Brakes)
                        return App.Settings.Data.Brakes_SoftwareId;
                    if (ComponentType == ComponentTypes.Transmission)
                        return App.Settings.Data.Transmission_SoftwareId;

                    return InfoNA;
                }
                set
                {
                    value = value.Trim();

                    if (value == "")
                    {
                        _SoftwareId = Vehicle.InfoNA;
                        return;
                    }

                    if (_SoftwareId == value)
                        return;
                    _SoftwareId = value;
                    // A new software id sets SoftwareIdExists, which CheckInfo and the info loop
                    // read.
                    SoftwareIdExists = true;

                    if (SaveVehicleData)
                    {
                        if (ComponentType == ComponentTypes.Engine)
                            App.Settings.Data.Engine_SoftwareId = _SoftwareId;
                        else if (ComponentType == ComponentTypes.CabBody)
                            App.Settings.Data.CabBody_SoftwareId = _SoftwareId;
                        else if (ComponentType == ComponentTypes.Brakes)
                            App.Settings.Data.Brakes_SoftwareId = _SoftwareId;
                        else if (ComponentType == ComponentTypes.Transmission)
                            App.Settings.Data.Transmission_SoftwareId = _SoftwareId;
                        App.Settings.IsUpdated = true;
                    }
                }
            }

            /// <summary>
            /// Constructor.
            /// </summary>
            public Identification(ComponentTypes ComponentType)
            {
                // ComponentType must be set first, because the property getters below use it to
                // pick saved settings.
                this.ComponentType = ComponentType;

                // Reading each property while its field still holds NA loads the saved value, or
                // the demo VIN in demo mode, into the field, so later getters return it directly.
                _VIN = VIN;
                _Make = Make;
                _Model = Model;
                _UnitNo = UnitNo;
                _SerialNo = SerialNo;
                _SoftwareId = SoftwareId;

                // Loaded values count as existing: a VIN or make already saved in settings makes
                // VINExists or IdExists true from construction.
                VINExists = _VIN != Vehicle.InfoNA;
                IdExists = _Make != Vehicle.InfoNA;
                SoftwareIdExists = _SoftwareId != Vehicle.InfoNA;

                MakeBytes = new byte[0];
                ModelBytes = new byte[0];
                UnitNoBytes = new byte[0];
                SerialNoBytes = new byte[0];
            }

            /// <summary>
            /// Takes the values main's J1939 decoder holds for this component (its VIN is kept
            /// apart, in TruckData). Values still NA leave the saved ones in place.
            /// </summary>
            public Identification From(Truck.Identification Id, string VIN = InfoNA)
            {
                // Only values other than InfoNA are copied, so saved values survive for fields
                // J1939 has not sent; each copy goes through the property setter, which trims,
                // saves and sets the Exists flags.
                if (VIN != InfoNA) this.VIN = VIN;
                if (Id.Make != InfoNA) Make = Id.Make;
                if (Id.Model != InfoNA) Model = Id.Model;
                if (Id.UnitNo != InfoNA) UnitNo = Id.UnitNo;
                if (Id.SerialNo != InfoNA) SerialNo = Id.SerialNo;
                if (Id.SoftwareId != InfoNA) SoftwareId = Id.SoftwareId;
                // IdExists finally mirrors the J1939 holder's flag, overriding whatever the Make
                // setter set.
                IdExists = Id.IdExists;
                return this;
            }

            /// <summary>
            /// Update the component Id.
            /// </summary>
            public void UpdateComponent(byte[] ComponentId)
            {
                // Parses a '*'-separated component id laid out as make, model, serial number, unit
                // number; the buffers are cleared first so a previous parse cannot carry over.
                MakeBytes = new byte[0];
                ModelBytes = new byte[0];
                UnitNoBytes = new byte[0];
                SerialNoBytes = new byte[0];

                // The first pass sizes the buffers from the separator positions. Example:
                // "AB*CD*EF" (8 bytes): the '*' at 2 gives Make 2 bytes, the '*' at 5 gives Model
                // 5 − 2 − 1 = 2.
                for (int i = 0; i < ComponentId.Length; i++)
                {
                    if (ComponentId[i] == '*')
                    {
                        if (MakeBytes.Length == 0)
                            MakeBytes = new byte[i];
                        else if (ModelBytes.Length == 0)
                            ModelBytes = new byte[i - MakeBytes.Length - 1];
                        else if (SerialNoBytes.Length == 0)
                            SerialNoBytes = new byte[i - MakeBytes.Length - ModelBytes.Length - 2];
                        else if (UnitNoBytes.Length == 0)
                            UnitNoBytes = new byte[i - MakeBytes.Length - ModelBytes.Length - SerialNoBytes.Length - 3];
                    }
                }
                // The field after the last separator takes the rest of the input; in the example
                // SerialNo gets 8 − 2 − 2 − 2 = 2 bytes and UnitNo stays empty.
                if (ModelBytes.Length == 0)
                    ModelBytes = new byte[ComponentId.Length - MakeBytes.Length - 1];
                else if (SerialNoBytes.Length == 0)
                    SerialNoBytes = new byte[ComponentId.Length - MakeBytes.Length - ModelBytes.Length - 2];
                else if (UnitNoBytes.Length == 0)
                    UnitNoBytes = new byte[ComponentId.Length - MakeBytes.Length - ModelBytes.Length - 1 - SerialNoBytes.Length - 2];

                short MakeIndex = 0;
                short ModelIndex = 0;
                short SerialNoIndex = 0;
                short UnitNoIndex = 0;

                // The second pass copies non-separator bytes into the buffers in order, filling
                // each before the next: AB into Make, CD into Model, EF into SerialNo.
                for (int i = 0; i < ComponentId.Length; i++)
                {
                    if (ComponentId[i] != '*')
                    {
                        if (MakeIndex < MakeBytes.Length)
                        {
                            MakeBytes[MakeIndex] = ComponentId[i];
                            MakeIndex++;
                        }
                        else if (ModelIndex < ModelBytes.Length)
                        {
                            ModelBytes[ModelIndex] = ComponentId[i];
                            ModelIndex++;
                        }
                        else if (SerialNoIndex < SerialNoBytes.Length)
                        {
                            SerialNoBytes[SerialNoIndex] = ComponentId[i];
                            SerialNoIndex++;
                        }
                        else if (UnitNoIndex < UnitNoBytes.Length)
                        {
                            UnitNoBytes[UnitNoIndex] = ComponentId[i];
                            UnitNoIndex++;
                        }
                    }
                }

                // Results go through Helper.CANToString and the property setters, so empty fields
                // reset to NA and a new non-empty make marks the component identified.
                Make = Helper.CANToString(MakeBytes);
                Model = Helper.CANToString(ModelBytes);
                UnitNo = Helper.CANToString(UnitNoBytes);
                SerialNo = Helper.CANToString(SerialNoBytes);
            }

            /// <summary>
            /// Update the software Id.
            /// </summary>
            public void UpdateSoftwareId(byte[] PGNBytes)
            {
                // The whole PGN payload becomes the software id via Helper.CANToString; a new
                // non-empty result sets SoftwareIdExists.
                SoftwareId = Helper.CANToString(PGNBytes);
            }
        }

        #endregion
    }
}
