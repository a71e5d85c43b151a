/*
 * Holds one snapshot of truck readings. Each numeric reading starts at -1, each switch or mode at
 * NA, and each VIN or gear text at "NA" until a value arrives. Initialize puts every field back to
 * those values and allocates fresh fault lists, freeze frames and a tire array; the constructor
 * calls it, so the objects made by the field initializers are replaced at once. VIN and
 * DPFIntakePressure choose between paired readings, and the alias properties forward to existing
 * fields so both names share one value. InitializeKeyOff zeroes the received engine readings at
 * key off and leaves the unreceived ones at -1.
 */
namespace FennoVan
{
    public class TruckData
    {
        /// <summary>
        /// Initialize swaps in new Identification instances, so code that keeps a reference from
        /// before a reset holds the old object.
        /// </summary>
        public Truck.Identification Engine = new Truck.Identification();
        public Truck.Identification CabBody = new Truck.Identification();
        public Truck.Identification Brakes = new Truck.Identification();
        public Truck.Identification Transmission = new Truck.Identification();
        /// <summary>
        /// The literal "NA" marks a VIN not yet received; the VIN property compares against it, so
        /// any other text, even an empty string, counts as received.
        /// </summary>
        public string EngineVIN = "NA";
        public string CabBodyVIN = "NA";
        /// <summary>
        /// -1 marks a reading not yet received; InitializeKeyOff tests for exactly -1 before
        /// zeroing, so a reading must keep this marker until a real value arrives.
        /// </summary>
        public short RPM = -1;
        public short Speed = -1;
        /// <summary>
        /// Lo-res and hi-res readings of the same quantity are stored separately; of these pairs,
        /// only DPF intake pressure has a property that chooses between them.
        /// </summary>
        public short LoResMaxSpeed = -1;
        public short HiResMaxSpeed = -1;
        public float LoResDistance = -1;
        public float HiResDistance = -1;
        public float HiResOdometer = -1;
        public float LoResOdometer = -1;
        public short CruiseSpeed = -1;
        /// <summary>
        /// Switch and mode states use their enum's NA member as the not-received value instead of
        /// -1.
        /// </summary>
        public SwitchState CruiseActive = SwitchState.NA;
        public SwitchState CruiseSwitch = SwitchState.NA;
        public SwitchState CruiseSet = SwitchState.NA;
        public SwitchState CruiseCoast = SwitchState.NA;
        public SwitchState CruiseResume = SwitchState.NA;
        public SwitchState CruiseAccel = SwitchState.NA;
        public CruiseControlState CruiseState = CruiseControlState.NA;
        public float IdleFuelUsed = -1;
        public float NormalFuelUsed = -1;
        public float HiResFuelUsed = -1;
        public float GaseousFuelUsed = -1;
        public float PrimaryFuelLevel = -1;
        public float SecondaryFuelLevel = -1;
        public float InstFuelEcon = -1;
        public float InternalAvgFuelEcon = -1;
        public float FuelRate = -1;
        public float TotalHours = -1;
        public float IdleHours = -1;
        public float OilTemp = -1;
        public float IntakeTemp = -1;
        public float CoolantTemp = -1;
        public float TransTemp = -1;
        public float ExhaustTemp = -1;
        public float OilPressure = -1;
        public float CoolantPressure = -1;
        public float BarPressure = -1;
        public float IntakePressure = -1;
        public float BrakeApplicationPressure = -1;
        public float Brake1AirPressure = -1;
        public float Brake2AirPressure = -1;
        public float SvcBrake1AirPressure = -1;
        public float SvcBrake2AirPressure = -1;
        public SwitchState BrakeSwitch = SwitchState.NA;
        public SwitchState ClutchSwitch = SwitchState.NA;
        public SwitchState ParkBrakeSwitch = SwitchState.NA;
        public short PctLoad = -1;
        public short PctTorque = -1;
        public short DrvPctTorque = -1;
        public TorqueModes TorqueMode = TorqueModes.NA;
        public float CoolantLevel = -1;
        public short ThrottlePos = -1;
        public short AccPedPos = -1;
        public float BatteryPotential = -1;
        public FanStates FanState = FanStates.NA;
        public float DefTemp = -1;
        public short DefLevel = -1;
        public float DefLevelMeasure = -1;
        public short DPFSootPercent = -1;
        public short DPFAshPercent = -1;
        public float DPFIntakePressureLoRes = -1;
        public float DPFIntakePressureHiRes = -1;
        public SwitchState RegenInhibitSwitch = SwitchState.NA;
        public SwitchState RegenForceSwitch = SwitchState.NA;
        public float DefTotalUsed = -1;
        public int DPFRegenDuration = -1;
        public float DPFRegenDistance = -1;
        /// <summary>
        /// Active and inactive faults are kept in separate collections; AddDemoFaults fills only
        /// ActiveFaults and FreezeFrames.
        /// </summary>
        public FaultCodes ActiveFaults = new FaultCodes();
        public FaultCodes InActiveFaults = new FaultCodes();
        public FreezeFrames FreezeFrames = new FreezeFrames();

        /// <summary>
        /// Runs Initialize so that Tires, which has no field initializer, is allocated before the
        /// object is used.
        /// </summary>
        public TruckData()
        {
            Initialize();
        }

        /// <summary>
        /// Resets the readings and gives the fault lists and freeze frames new objects.
        /// LoResMaxSpeed, HiResMaxSpeed, HiResFuelUsed, DrvPctTorque, DPFSootPercent and
        /// DPFAshPercent are reset here too, so no reading keeps its last value after a reset.
        /// </summary>
        public void Initialize()
        {
            Engine = new Truck.Identification();
            CabBody = new Truck.Identification();
            Brakes = new Truck.Identification();
            Transmission = new Truck.Identification();
            EngineVIN = "NA";
            CabBodyVIN = "NA";
            RPM = -1;
            Speed = -1;
            LoResMaxSpeed = -1;
            HiResMaxSpeed = -1;
            LoResDistance = -1;
            HiResDistance = -1;
            HiResOdometer = -1;
            LoResOdometer = -1;
            CruiseSpeed = -1;
            CruiseActive = SwitchState.NA;
            CruiseSwitch = SwitchState.NA;
            CruiseSet = SwitchState.NA;
            CruiseCoast = SwitchState.NA;
            CruiseResume = SwitchState.NA;
            CruiseAccel = SwitchState.NA;
            CruiseState = CruiseControlState.NA;
            IdleFuelUsed = -1;
            NormalFuelUsed = -1;
            HiResFuelUsed = -1;
            GaseousFuelUsed = -1;
            PrimaryFuelLevel = -1;
            SecondaryFuelLevel = -1;
            InstFuelEcon = -1;
            InternalAvgFuelEcon = -1;
            FuelRate = -1;
            TotalHours = -1;
            IdleHours = -1;
            OilTemp = -1;
            IntakeTemp = -1;
            CoolantTemp = -1;
            CoolantLevel = -1;
            TransTemp = -1;
            ExhaustTemp = -1;
            OilPressure = -1;
            BarPressure = -1;
            CoolantPressure = -1;
            IntakePressure = -1;
            BrakeApplicationPressure = -1;
            Brake1AirPressure = -1;
            Brake2AirPressure = -1;
            SvcBrake1AirPressure = -1;
            SvcBrake2AirPressure = -1;
            BrakeSwitch = SwitchState.NA;
            ClutchSwitch = SwitchState.NA;
            ParkBrakeSwitch = SwitchState.NA;
            PctLoad = -1;
            PctTorque = -1;
            DrvPctTorque = -1;
            TorqueMode = TorqueModes.NA;
            ThrottlePos = -1;
            AccPedPos = -1;
            BatteryPotential = -1;
            FanState = FanStates.NA;
            DefTemp = -1;
            DefLevel = -1;
            DefLevelMeasure = -1;
            DPFSootPercent = -1;
            DPFAshPercent = -1;
            DPFIntakePressureLoRes = -1;
            DPFIntakePressureHiRes = -1;
            RegenInhibitSwitch = SwitchState.NA;
            RegenForceSwitch = SwitchState.NA;
            DefTotalUsed = -1;
            DPFRegenDuration = -1;
            DPFRegenDistance = -1;
            // Resetting these keeps them in step with the defaults of their declarations below, so
            // a reset object reads the same as a new one.
            FanSpeed = -1;
            ExhaustBrake = -1;
            RetarderPercent = -1;
            RetarderTemp = -1;
            AmbientTemp = -1;
            FuelPressure = -1;
            CrankcasePressure = -1;
            DefConcentration = -1;
            DPFIntakeTemp = -1;
            DPFExhaustTemp = -1;
            RegenState = RegenStates.NA;
            TransCurrentGear = -1;
            TransSelectedGear = -1;
            TransCurrentGearText = "NA";
            TransSelectedGearText = "NA";
            TransInShaftSpeed = -1;
            TransOutShaftSpeed = -1;
            TransControllingSource = -1;
            TransTorqueLockup = SwitchState.NA;
            TransShiftInProcess = SwitchState.NA;
            // No tire data: every tire without an axle, as the other version's readers expect.
            Tires = new VehicleData.TireClass[Vehicle.MaxTires];
            // Vehicle.MaxTires fixes the array length, and every slot gets its own TireClass, so
            // code can index any tire without a null check.
            for (int Tire = 0; Tire < Tires.Length; Tire++)
                Tires[Tire] = new VehicleData.TireClass();
            // New collections rather than cleared ones: faults and freeze frames added before the
            // reset survive only in the old objects that other code may still hold.
            ActiveFaults = new FaultCodes();
            InActiveFaults = new FaultCodes();
            FreezeFrames = new FreezeFrames();
        }

        /// <summary>
        /// Prefers the cab body VIN, then the engine VIN. For example, CabBodyVIN "NA" with
        /// EngineVIN "X" yields "X", and "NA" in both yields "NA".
        /// </summary>
        public string VIN
        {
            get
            {
                if (CabBodyVIN != "NA")
                {
                    return CabBodyVIN;
                }
                else
                {
                    if (EngineVIN != "NA")
                    {
                        return EngineVIN;
                    }
                    return "NA";
                }
            }
        }
        /// <summary>
        /// Uses the hi-res reading only when it is above zero, so a hi-res value of 0 or -1 falls
        /// back to the lo-res one. With HiRes -1 and LoRes 3.5 it returns 3.5; with both unset it
        /// returns -1.
        /// </summary>
        public float DPFIntakePressure
        {
            get
            {
                if (DPFIntakePressureHiRes > 0)
                {
                    return DPFIntakePressureHiRes;
                }
                else
                {
                    return DPFIntakePressureLoRes;
                }
            }
        }

        // The other version's readings. Those main already decodes forward to main's fields; the
        // others start not received (-1, NA; "NA" for the gear texts), are reset by Initialize and
        // are filled by J1939.ProcessPGN and the demo.
        public short EngineLoad { get { return PctLoad; } set { PctLoad = value; } }
        /// <summary>
        /// Because each alias shares its backing field, Initialize resets both names at once, and
        /// InitializeKeyOff zeroes a value written through EngineTorque or AccPedalPos by way of
        /// PctTorque or AccPedPos.
        /// </summary>
        public short EngineTorque { get { return PctTorque; } set { PctTorque = value; } }
        public short DriverTorque { get { return DrvPctTorque; } set { DrvPctTorque = value; } }
        public short AccPedalPos { get { return AccPedPos; } set { AccPedPos = value; } }
        public float LoResFuelUsed { get { return NormalFuelUsed; } set { NormalFuelUsed = value; } }
        public float AvgFuelEcon { get { return InternalAvgFuelEcon; } set { InternalAvgFuelEcon = value; } }
        public float BrakeAppPressure { get { return BrakeApplicationPressure; } set { BrakeApplicationPressure = value; } }
        public float BrakePrimaryPressure { get { return Brake1AirPressure; } set { Brake1AirPressure = value; } }
        public float BrakeSecondaryPressure { get { return Brake2AirPressure; } set { Brake2AirPressure = value; } }
        public float DefUsed { get { return DefTotalUsed; } set { DefTotalUsed = value; } }
        public float DefFluidTemp { get { return DefTemp; } set { DefTemp = value; } }
        public int RegenTime { get { return DPFRegenDuration; } set { DPFRegenDuration = value; } }
        public float RegenDistance { get { return DPFRegenDistance; } set { DPFRegenDistance = value; } }
        /// <summary>
        /// FanSpeed, ExhaustBrake, RetarderPercent and FuelPressure are among the readings
        /// InitializeKeyOff zeroes; the temperatures here keep their last value.
        /// </summary>
        public short FanSpeed = -1;
        public short ExhaustBrake = -1;
        public short RetarderPercent = -1;
        public float RetarderTemp = -1;
        public float AmbientTemp = -1;
        public float FuelPressure = -1;
        public float CrankcasePressure = -1;
        public float DefConcentration = -1;
        public float DPFIntakeTemp = -1;
        public float DPFExhaustTemp = -1;
        public RegenStates RegenState = RegenStates.NA;
        /// <summary>
        /// The numeric gears and their texts are separate fields; Initialize resets both, but no
        /// code here derives one from the other, so a writer sets each.
        /// </summary>
        public short TransCurrentGear = -1;
        public short TransSelectedGear = -1;
        public string TransCurrentGearText = "NA";
        public string TransSelectedGearText = "NA";
        public short TransInShaftSpeed = -1;
        public short TransOutShaftSpeed = -1;
        public short TransControllingSource = -1;
        public SwitchState TransTorqueLockup = SwitchState.NA;
        public SwitchState TransShiftInProcess = SwitchState.NA;
        /// <summary>
        /// Has no initializer and is non-null only because the constructor runs Initialize.
        /// </summary>
        public VehicleData.TireClass[] Tires;

        /// <summary>
        /// Hands the current ActiveFaults and FreezeFrames to VehicleData, so a later Initialize
        /// drops the demo faults by replacing both objects.
        /// </summary>
        public void AddDemoFaults()
        {
            VehicleData.AddDemoFaults(ActiveFaults, FreezeFrames);
        }

        /// <summary>
        /// At key off the engine's moving readings that have been received drop to 0; readings
        /// never received stay -1, and levels, temperatures and totals keep their last value.
        /// </summary>
        public void InitializeKeyOff()
        {
            // A reading of 1500 becomes 0, while a reading of -1 stays -1, so zero and not
            // received remain distinct after key off.
            if (RPM != -1) RPM = 0;
            if (Speed != -1) Speed = 0;
            if (PctLoad != -1) PctLoad = 0;
            if (PctTorque != -1) PctTorque = 0;
            if (DrvPctTorque != -1) DrvPctTorque = 0;
            if (ExhaustBrake != -1) ExhaustBrake = 0;
            if (RetarderPercent != -1) RetarderPercent = 0;
            if (ThrottlePos != -1) ThrottlePos = 0;
            if (AccPedPos != -1) AccPedPos = 0;
            if (FanSpeed != -1) FanSpeed = 0;
            if (FuelRate != -1) FuelRate = 0;
            if (InstFuelEcon != -1) InstFuelEcon = 0;
            // Transmission shaft speeds drop to 0 like engine speed, but gear numbers, gear texts
            // and switch states are left unchanged.
            if (TransInShaftSpeed != -1) TransInShaftSpeed = 0;
            if (TransOutShaftSpeed != -1) TransOutShaftSpeed = 0;
            // Oil, fuel, coolant and intake pressures are zeroed too, while BarPressure and the
            // brake air pressures keep their last value.
            if (OilPressure != -1) OilPressure = 0;
            if (FuelPressure != -1) FuelPressure = 0;
            if (CoolantPressure != -1) CoolantPressure = 0;
            if (IntakePressure != -1) IntakePressure = 0;
        }
    }
}
