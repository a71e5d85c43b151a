/*
 * Holds the latest decoded vehicle readings, identification records, tire states and fault lists,
 * with -999 marking a reading that has not been received and NA marking an unknown switch or
 * state. The constructor runs Initialize, which puts the readings back to those markers and
 * replaces the identification, tire and fault objects. InitializeKeyOff then moves only the
 * readings that have been received into a resting state, restoring saved fuel levels, Def level
 * and average economy from App.Settings. Demo faults with matching freeze frames can be appended
 * and are flagged as demo data. The tire and gear-text properties convert or substitute values on
 * read and leave the stored values unchanged.
 */
using System;
using System.Linq;

namespace FennoVan
{
    /// <summary>
    /// Whole-number readings are short or int and fractional ones float, and each numeric reading
    /// starts at -999. Code using them has to test for -999 before showing or calculating with
    /// them.
    /// </summary>
    public class VehicleData
    {
        public Vehicle.Identification Engine;
        public Vehicle.Identification CabBody;
        public Vehicle.Identification Brakes;
        public Vehicle.Identification Transmission;

        //Data
        public short RPM = -999;                     // Unit of measurement in RPM
        public float Speed = -999;                   // Unit of measurement in MPH

        public short LoResMaxSpeed = -999;            // Unit of measurement in kph
        public short HiResMaxSpeed = -999;            // Unit of measurement in meters per second

        public float LoResDistance = -999;
        public float HiResDistance = -999;

        public float HiResOdometer = -999;
        public float LoResOdometer = -999;

        public short CruiseSpeed = -999;             //  Set Speed...in miles per hr when received
        public SwitchStates CruiseActive = SwitchStates.NA; // Cruise Switches
        public SwitchStates CruiseSwitch = SwitchStates.NA;
        public SwitchStates CruiseSet = SwitchStates.NA;
        public SwitchStates CruiseCoast = SwitchStates.NA;
        public SwitchStates CruiseResume = SwitchStates.NA;
        public SwitchStates CruiseAccel = SwitchStates.NA;

        public CruiseStates CruiseState = CruiseStates.NA;       // Cruise Control info.
        public float IdleFuelUsed = -999;     // Unknown Source
        public float LoResFuelUsed = -999;    // Unknown Source
        public float HiResFuelUsed = -999;    // 0-65532.775
        public float GaseousFuelUsed = -999;  // 0-2105540607 kg or 0 - 4,639,457 scf
        public float DefUsed = -999;          // 0-2105540607 l or 0 - 557,471 gal

        public float PrimaryFuelLevel = -999;      // %
        public float SecondaryFuelLevel = -999;    // %
        public float DefLevel = -999;         // 0-100%

        public float InstFuelEcon = -999; // Units
        public float AvgFuelEcon = -999; // Kilometers per liter...shows MPG or KML in app
        public float FuelRate = -999;       // Liters per hour

        public float TotalHours = -999;     // Hours
        public float IdleHours = -999;      // Hours

        public float OilTemp = -999;        // Engine Oil
        public float CoolantTemp = -999;    // Coolant
        public float RetarderTemp = -999;   // Retarder Oil
        public float TransTemp = -999;      // Trans Oil
        public float ExhaustTemp = -999;    // Main Exhaust Temp
        public float IntakeTemp = -999;     // Air Filter Temp
        public float AmbientTemp = -999;    // Air In
        public float DefTemp = -999;        // After Treatment Temp... Diesel Particulate Filter under MMDTC/Ford
        public float DefFluidTemp = -999;   // Urea Fluid Temp
        public float DPFIntakeTemp = -999;  // Outake temp of DPF before entering turbo.
        public float DPFExhaustTemp = -999; // Inlet temp of DPF after exiting turbo.
        public float FuelPressure = -999;      // Fuel Delivery Pressure
        public float OilPressure = -999;     // Oil
        public float CrankcasePressure = -999;      // Crank Case Pressure
        public float IntakePressure = -999;  // Boost
        public float CoolantPressure = -999;    // Coolant Presssure
        public float BarPressure = -999;        // Atmospheric pressure
        public float BrakeAppPressure = -999;   // Air Brake Pressure
        public float BrakePrimaryPressure = -999;      // Air Brake Primary Pressure
        public float BrakeSecondaryPressure = -999;      // Air Brake Secondary Pressure
        public float DPFIntakePressureLoRes = -999;   // Estimated DPF Back Pressure...Air In Heavy Duty...Lo Res
        public float DPFIntakePressureHiRes = -999;   // Estimated DPF Back Pressure...Air In Heavy Duty...Hi Res

        public short ExhaustBrake = -999;
        public short RetarderPercent = -999;
        public SwitchStates BrakeSwitch = SwitchStates.NA;
        public SwitchStates ClutchSwitch = SwitchStates.NA;
        public SwitchStates ParkBrakeSwitch = SwitchStates.NA;

        public short EngineLoad = -999;    // Percent of max power being used
        public short EngineTorque = -999;  // Static torque level of engine
        public short ActualTorque = -999;  // Calculated from actual load conditions currently using
        public short DriverTorque = -999;  // Torque requested by accelerator pedal
        public TorqueModes TorqueMode = TorqueModes.NA; // Engine's control mode at the time

        public float CoolantLevel = -999;      // Percent of Full
        public short ThrottlePos = -999;
        public short AccPedalPos = -999;
        public float BatteryPotential = -999;

        public FanStates FanState = FanStates.NA;
        public short FanSpeed = -999;

        public short TransCurrentGear = -999;
        /// <summary>
        /// Backing text for the gear properties further down; Initialize fills it with the
        /// NotAvailable text from settings.
        /// </summary>
        private string _TransCurrentGearText = "";        
        public short TransSelectedGear = -999;
        private string _TransSelectedGearText = ""; 
        public SwitchStates TransShiftInProcess = SwitchStates.NA; // Trans Status 1 4.1.1.8.1
        public short TransInShaftSpeed = -999;
        public short TransOutShaftSpeed = -999;  
        public SwitchStates TransTorqueLockup = SwitchStates.NA;   // Trans Status 1 4.1.1.8.4
        public short TransControllingSource = -999;

        // Diesel Stuff
        public float DefConcentration = -999;
        public short DPFSootPercent = -999;
        public short DPFAshPercent = -999;
        public RegenStates RegenState = RegenStates.NA;
        public int RegenTime = -999;
        public float RegenDistance = -999;
        public SwitchStates RegenInhibitSwitch = SwitchStates.NA;
        public SwitchStates RegenForceSwitch = SwitchStates.NA;

        // Tires
        public TireClass[] Tires;
        public bool IsTireDataError = false;

        /// <summary>
        /// The fault and freeze-frame collections start empty and are replaced, not cleared, by
        /// Initialize.
        /// </summary>
        public FaultCodes ActiveFaults = new FaultCodes();
        public FaultCodes InActiveFaults = new FaultCodes();
        public FreezeFrames FreezeFrames = new FreezeFrames();

        /// <summary>
        /// Sends construction through the same Initialize used for a later full reset. Because that
        /// reads App.Settings.Data.NotAvailable, settings must be loaded before the first
        /// VehicleData is created.
        /// </summary>
        public VehicleData()
        {
            Initialize();
        }

        //Methods
        public void Initialize()
        {
            Engine = new Vehicle.Identification(ComponentTypes.Engine);
            CabBody = new Vehicle.Identification(ComponentTypes.CabBody);
            Brakes = new Vehicle.Identification(ComponentTypes.Brakes);
            Transmission = new Vehicle.Identification(ComponentTypes.Transmission);

            //Data
            RPM = -999;                     // Unit of measurement in RPM
            Speed = -999;                   // Unit of measurement in MPH

            LoResDistance = -999;

            HiResDistance = -999;

            HiResOdometer = -999;
            LoResOdometer = -999;
            
            CruiseSpeed = -999;             //  Set Speed...in miles per hr when received
            CruiseActive = SwitchStates.NA; // Cruise Switches
            CruiseSwitch = SwitchStates.NA;
            CruiseSet = SwitchStates.NA;
            CruiseCoast = SwitchStates.NA;
            CruiseResume = SwitchStates.NA;
            CruiseAccel = SwitchStates.NA;

            CruiseState = CruiseStates.NA;

            HiResMaxSpeed = -999;            // Unit of measurement in kph
            LoResMaxSpeed = -999;            // Unit of measurement in meters per second

            IdleFuelUsed = -999;     // 0-2105540607 L
            HiResFuelUsed = -999;    // 0-65532.775
            LoResFuelUsed = -999;    // 0-502.488
            GaseousFuelUsed = -999;  // 0-2105540607 kg or 0 - 4,639,457 scf
            DefUsed = -999;          // 0-2105540607 l or 0 - 557,471 gal

            PrimaryFuelLevel = -999;         // 0-100%
            SecondaryFuelLevel = -999;       // 0-100%
            DefLevel = -999;        // 0-100%
            CoolantLevel = -999;

            InstFuelEcon = -999; // Miles per Gallon
            AvgFuelEcon = -999; // Kilometers per liter...shows MPL or KML in app
            FuelRate = -999;       // Liters per hour

            TotalHours = -999;
            IdleHours = -999;

            OilTemp = -999;
            TransTemp = -999;       // Degrees C
            CoolantTemp = -999;
            ExhaustTemp = -999;
            RetarderTemp = -999;
            IntakeTemp = -999;
            AmbientTemp = -999;
            DefTemp = -999;
            DefFluidTemp = -999;
            DPFIntakeTemp = -999;
            DPFExhaustTemp = -999;

            OilPressure = -999;   // 0-100 PSI
            BarPressure = -999;   // 0-100 PSI
            FuelPressure = -999;    // 0-100 PSI
            CoolantPressure = -999;  // 0-100 PSI
            IntakePressure = -999;
            BrakeAppPressure = -999;
            BrakePrimaryPressure = -999;
            BrakeSecondaryPressure = -999;
            DPFIntakePressureLoRes = -999;
            DPFIntakePressureHiRes = -999;

            BrakeSwitch = SwitchStates.NA;
            ClutchSwitch = SwitchStates.NA;
            ParkBrakeSwitch = SwitchStates.NA;

            EngineLoad = -999;	     // 0-200%
            EngineTorque = -999;           // Raw Value from PID
            DriverTorque = -999;           // Raw Value from PID
            TorqueMode = TorqueModes.NA;

            ThrottlePos = -999;
            AccPedalPos = -999;

            FanSpeed = -999;
            FanState = FanStates.NA;

            RetarderPercent = -999;

            BatteryPotential = -999;

            // Assigned through the properties, so the setter trims the text; with the gear number
            // at -999, the getter would return NotAvailable even if this text were empty.
            TransCurrentGearText = App.Settings.Data.NotAvailable;
            TransSelectedGearText = App.Settings.Data.NotAvailable;

            TransCurrentGear = -999;       // Current Gear in Trans
            TransSelectedGear = -999;      // Desired Gear for Trans (Odo in Truck)

            TransInShaftSpeed = -999;      // Input Speed
            TransOutShaftSpeed = -999;     // Output Speed
            TransControllingSource = -999;

            TransShiftInProcess = SwitchStates.NA;  // Shift Status - 1 = Not Engaged, 2 = Engaged
                                                    // Lockup Status - 0 = Not Locked, 1 = Locked
                                                    // Driveline Status -0 = Neutral, 1 = Drive, 2 = Reverse 
                                                    // Shifter in process - 1 = Not Acive, 2 = Active
                                                    // Torque Converter - 0 = Unlocked 1 = Locked

            Tires = new TireClass[16];
            for (int t = 0; t < Tires.Length; t++)
            {
                Tires[t] = new TireClass();
            }

            IsTireDataError = false;

            DefConcentration = -999;
            DPFAshPercent = -999;
            DPFSootPercent = -999;
            RegenTime = -999;
            RegenDistance = -999;
            RegenState = RegenStates.NA;
            RegenForceSwitch = SwitchStates.NA;
            RegenInhibitSwitch = SwitchStates.NA;

            ActiveFaults = new FaultCodes();
            InActiveFaults = new FaultCodes();
            FreezeFrames = new FreezeFrames();
        }
        /// <summary>
        /// Changes a reading only when it is not -999, so a sensor that never reported stays not
        /// received instead of showing 0. Speed, load, torque and pressures drop to 0, temperatures
        /// drop to a fixed resting value, and levels and average economy are restored from the last
        /// values saved in App.Settings.Data.
        /// </summary>
        public void InitializeKeyOff()
        {
            if (RPM != -999) RPM = 0;
            if (Speed != -999) Speed = 0;

            if (EngineLoad != -999) EngineLoad = 0;
            if (EngineTorque != -999) EngineTorque = 0;
            if (DriverTorque != -999) DriverTorque = 0;
            if (ExhaustBrake != -999) ExhaustBrake = 0;
            if (RetarderPercent != -999) RetarderPercent = 0;
            if (ThrottlePos != -999) ThrottlePos = 0;
            if (AccPedalPos != -999) AccPedalPos = 0;

            if (FanSpeed != -999) FanSpeed = 0;

            if (BatteryPotential != -999) BatteryPotential = 0;

            // With ShowFuelLevelVolume, the saved level becomes a percent of PrimaryFuelCapacity:
            // a saved 50 with capacity 200 gives 50 * 100 / 200 = 25. Otherwise the saved value is
            // copied as it is.
            if (PrimaryFuelLevel != -999)
            {
                if (App.Settings.Data.ShowFuelLevelVolume)
                {
                    PrimaryFuelLevel = (App.Settings.Data.LastPrimaryFuelLevel * 100) / App.Vehicle.PrimaryFuelCapacity;
                }
                else
                {
                    PrimaryFuelLevel = App.Settings.Data.LastPrimaryFuelLevel;
                }
            }

            if (SecondaryFuelLevel != -999)
            {
                if (App.Settings.Data.ShowFuelLevelVolume)
                {
                    // A secondary capacity of 0 or -999 sets the level to 0 instead of being used
                    // as the divisor.
                    if (App.Vehicle.SecondaryFuelCapacity == 0 || App.Vehicle.SecondaryFuelCapacity == -999)
                    {
                        SecondaryFuelLevel = 0;
                    } else
                    {
                        SecondaryFuelLevel = ((App.Settings.Data.LastSecondaryFuelLevel * 100) / App.Vehicle.SecondaryFuelCapacity);
                    }
                }
                else
                {
                    SecondaryFuelLevel = App.Settings.Data.LastSecondaryFuelLevel;
                }
            }

            // Same rule as the primary tank, against DefCapacity: a saved 5 with capacity 20 gives
            // 25.
            if (DefLevel != -999)
            {
                if (App.Settings.Data.ShowFuelLevelVolume)
                {
                    DefLevel = (App.Settings.Data.LastDefLevel * 100) / App.Vehicle.DefCapacity;
                }
                else
                {
                    DefLevel = App.Settings.Data.LastDefLevel;
                }
            }

            // The saved average is multiplied by 0.42514372 before it is stored, so a saved 10
            // becomes 4.2514372.
            if (AvgFuelEcon != -999) AvgFuelEcon = App.Settings.Data.LastAvgFuelEcon * 0.42514372F;

            if (InstFuelEcon != -999) InstFuelEcon = 0;
            if (FuelRate != -999) FuelRate = 0;
            if (CoolantLevel != -999) CoolantLevel = 0;

            if (TransInShaftSpeed != -999) TransInShaftSpeed = 0;
            if (TransOutShaftSpeed != -999) TransOutShaftSpeed = 0;

            // Temperatures go through InitializeKeyOffTemp, with intake and ambient starting from
            // -20 and the rest from 0.
            if (OilTemp != -999) OilTemp = InitializeKeyOffTemp(0);
            if (CoolantTemp != -999) CoolantTemp = InitializeKeyOffTemp(0);
            if (RetarderTemp != -999) RetarderTemp = InitializeKeyOffTemp(0);
            if (TransTemp != -999) TransTemp = InitializeKeyOffTemp(0);
            if (ExhaustTemp != -999) ExhaustTemp = InitializeKeyOffTemp(0);
            if (IntakeTemp != -999) IntakeTemp = InitializeKeyOffTemp(-20);
            if (AmbientTemp != -999) AmbientTemp = InitializeKeyOffTemp(-20);
            if (DefTemp != -999) DefTemp = InitializeKeyOffTemp(0);
            if (DefFluidTemp != -999) DefFluidTemp = InitializeKeyOffTemp(0);
            if (DPFIntakeTemp != -999) DPFIntakeTemp = InitializeKeyOffTemp(0);
            if (DPFExhaustTemp != -999) DPFExhaustTemp = InitializeKeyOffTemp(0);

            if (OilPressure != -999) OilPressure = 0;
            if (FuelPressure != -999) FuelPressure = 0;
            if (CoolantPressure != -999) CoolantPressure = 0;
            // BarPressure gets 27, unlike the other pressures, which drop to 0.
            if (BarPressure != -999) BarPressure = 27;
            if (IntakePressure != -999) IntakePressure = 0;
            if (BrakeAppPressure != -999) BrakeAppPressure = 0;
            if (BrakePrimaryPressure != -999) BrakePrimaryPressure = 0;
            if (BrakeSecondaryPressure != -999) BrakeSecondaryPressure = 0;
            if (DPFIntakePressureLoRes != -999) DPFIntakePressureLoRes = 0;
            if (DPFIntakePressureHiRes != -999) DPFIntakePressureHiRes = 0;
        }
        /// <summary>
        /// Returns Temp unchanged when App.Vehicle.IsMetric is set; otherwise Temp is taken as
        /// Fahrenheit and converted with Helper.FarenheitToCelcius. The result therefore depends on
        /// the unit setting at the moment of key-off.
        /// </summary>
        private float InitializeKeyOffTemp(float Temp)
        {
            if (App.Vehicle.IsMetric) return Temp;
            else return Helper.FarenheitToCelcius(Temp);
        }
      
        /// <summary>
        /// Instance shortcut that adds the demo faults to this object's own ActiveFaults and
        /// FreezeFrames.
        /// </summary>
        public void AddDemoFaults()
        {
            AddDemoFaults(ActiveFaults, FreezeFrames);
        }

        /// <summary>
        /// Appends demo faults, each flagged IsDemoData, to the given list and records one freeze
        /// frame per fault with the same source, SPN and FMI. The counter j numbers the faults, so
        /// SourceIndex is the source value times 100 plus j; for a source whose value is 1, the
        /// second fault gets 102. Nothing is cleared first, so a second call adds the entries
        /// again.
        /// </summary>
        public static void AddDemoFaults(FaultCodes ActiveFaults, FreezeFrames FreezeFrames)
        {
            // Demo Fault 1
            int j = 0;
            FaultItems f;
            j = j + 1; f = new FaultItems();
            f.IsDemoData = true;
            f.Source = (int)FaultSources.Vehicle;
            f.SPN = 97; // Moisture in the fuel filter.
            f.FMI = 0; // Above normal
            f.Occurrence = 0;
            f.LampType = LampTypes.RedStop;
            f.SourceIndex = (byte)f.Source * 100 + j;
            ActiveFaults.Items.Add(f);
            AddDemoFreezeFrame(FreezeFrames, f.Source, f.SPN, f.FMI);

            // Demo Fault 2
            j = j + 1; f = new FaultItems();
            f.IsDemoData = true;
            f.Source = (int)FaultSources.Vehicle;
            f.SPN = 629; // Control Module.
            f.FMI = 19; // Received network data in error
            f.Occurrence = 1;
            f.LampType = LampTypes.Info;
            f.SourceIndex = (byte)f.Source * 100 + j;
            ActiveFaults.Items.Add(f);
            AddDemoFreezeFrame(FreezeFrames, f.Source, f.SPN, f.FMI);

            // Demo Fault 3
            j = j + 1; f = new FaultItems();
            f.IsDemoData = true;
            f.Source = (int)FaultSources.Retarder;
            f.SPN = 77;  // Retarder Temp
            f.FMI = 3; // Voltage is above normal
            f.Occurrence = 2;
            f.LampType = LampTypes.AmberWarn;
            f.SourceIndex = (byte)f.Source * 100 + j;
            ActiveFaults.Items.Add(f);
            AddDemoFreezeFrame(FreezeFrames, f.Source, f.SPN, f.FMI);

            // Demo Fault 4
            j = j + 1;
            f.IsDemoData = true;
            f.SourceIndex = (byte)f.Source * 100 + j;
            ActiveFaults.Items.Add(f);
            AddDemoFreezeFrame(FreezeFrames, f.Source, f.SPN, f.FMI);

            // Runs only after every demo entry has been added.
            ActiveFaults.GetCounts();
        }
        /// <summary>
        /// Builds one freeze frame with a fixed RPM of 1730 and load of 54 under accelerator-pedal
        /// torque mode, plus Vehicle's demo speed, coolant temperature and intake pressure. Speed
        /// is multiplied by 1.609344 and cut to a short, so 60 gives 96.56 and is stored as 96.
        /// Intake pressure is scaled by 6.89476 the same way, so 30 gives 206.84 and is stored as
        /// 206.
        /// </summary>
        private static void AddDemoFreezeFrame(FreezeFrames FreezeFrames, int Source, int SPN, int FMI)
        {
            FFItems j = new FFItems();
            j.Source = (byte)Source;
            j.SPN = (uint)SPN;
            j.FMI = FMI;
            j.RPM = 1730;
            j.PctLoad = 54;
            j.TorqueMode = TorqueModes.AccelPedal;
            j.Speed = (short)(Vehicle.Demo_Speed * 1.609344f);
            j.CoolantTemp = Helper.FarenheitToCelcius(Vehicle.Demo_CoolantTemp);
            j.IntakePressure = (short)(Vehicle.Demo_IntakePressure * 6.89476f);
            FreezeFrames.Items.Add(j);
        }

        /// <summary>
        /// Returns NotAvailable only when the gear number is -999 and no text has been stored; once
        /// text is set it is returned even while the number is -999. The setter trims the text, and
        /// a null value throws because Trim is called on it.
        /// </summary>
        public string TransCurrentGearText
        {
            get
            {
                if (TransCurrentGear == -999 && _TransCurrentGearText == "") return App.Settings.Data.NotAvailable;
                return _TransCurrentGearText;
            }
            set { _TransCurrentGearText = value.Trim(); }
        }
        /// <summary>
        /// Same rules as TransCurrentGearText, keyed on TransSelectedGear.
        /// </summary>
        public string TransSelectedGearText
        {
            get
            {
                if (TransSelectedGear == -999 && _TransSelectedGearText == "") return App.Settings.Data.NotAvailable;
                return _TransSelectedGearText;
            }
            set { _TransSelectedGearText = value.Trim(); }
        }
        
        /// <summary>
        /// Readings for one tire. The backing fields keep the value as received, and each getter
        /// converts it on read according to App.Vehicle.IsMetric, so switching units changes what
        /// is returned without rewriting the data.
        /// </summary>
        public class TireClass
        {
            public int Axle = -999;
            public int Number = -999;
            public bool IsTrailer = false;
            public bool IsFrontTrailerAxle = false;
            private float _Pressure = -999;
            public float Pressure
            {
                get
                {
                    // The -999 marker is checked before scaling, so not received never turns into
                    // a number. When not metric, a stored 700 reads as 700 * 0.14503774 = 101.53.
                    if (_Pressure == -999) return -999;
                    if (App.Vehicle.IsMetric) return _Pressure;
                    else return (_Pressure * 0.14503774f);
                }
                set { _Pressure = value; }
            }
            private float _Temperature = -999;
            public float Temperature
            {
                get
                {
                    // When not metric, the value goes through Helper.CelciusToFarenheit, and -999
                    // passes through untouched.
                    if (_Temperature == -999) return -999;
                    if (App.Vehicle.IsMetric) return _Temperature;
                    else return Helper.CelciusToFarenheit(_Temperature);
                }
                set { _Temperature = value; }
            }
            private float _LeakageRate = -999;
            public float LeakageRate
            {
                get
                {
                    // When not metric, the value is multiplied by 0.000145038, so a stored 1000
                    // reads as 0.145038.
                    if (_LeakageRate == -999) return -999;
                    if (App.Vehicle.IsMetric) return _LeakageRate;
                    else return (_LeakageRate * 0.000145038f);
                }
                set { _LeakageRate = value; }
            }
            public TireStatuses Status = TireStatuses.NA;
            public TireSensorStatuses SensorStatus = TireSensorStatuses.NA;
            public TireTemperatureStatuses TemperatureStatus = TireTemperatureStatuses.NA;
            public TireElectricalFaults ElectricalFault = TireElectricalFaults.NA;
            public TirePressureLevels PressureLevel = TirePressureLevels.NA;
        }

    }
}
