using System;

namespace FennoVan
{
    /// <summary>
    /// Holds the last received J1939 message. The getters are read-only from outside this class.
    /// </summary>
    public class J1939
    {
        public static CANData.PGNs PGN
        {
            get
            {
                return _PGN;
            }
        }
        private static CANData.PGNs _PGN;

        public static CANData.Sources PGNSource
        {
            get
            {
                return _PGNSource;
            }
        }
        /// <summary>
        /// Until a message arrives, the source reads as TestNoECU and the data as an empty array,
        /// never null.
        /// </summary>
        private static CANData.Sources _PGNSource = CANData.Sources.TestNoECU;

        public static byte[] PGNData
        {
            get
            {
                return _PGNData;
            }
        }
        private static byte[] _PGNData = new byte[0];
        public static TruckData Data = new TruckData();

        /// <summary>
        /// Main's "ignore the CAN bus" setting.
        /// </summary>
        public static bool IgnoreBus { get { return CANData.IgnoreCAN; } }

        public static void Initialize()
        {
            Data.Initialize();
        }

        /// <summary>
        /// Decodes the readings of the other version that main's decoder (CommData.ProcessJ1939PGN,
        /// which calls this for every PGN) does not keep, in the units its Vehicle reads: %, rpm,
        /// degrees C and kPa. Retarder torque is kept as a positive percent.
        /// </summary>
        public static void ProcessPGN(CANData.Sources Source, CANData.PGNs PGN, byte[] PGNData)
        {
            SwitchState Switch;

            switch (PGN)
            {
                //Electronic Retarder Controller 1: actual retarder percent torque
                case CANData.PGNs.ERC1 :
                    if (PGNData[1] != PidSizes.J1939NA)
                    {
                        if (Source == CANData.Sources.ExhaustRetarder)
                            Data.ExhaustBrake = (short)Math.Abs(PGNData[1] - 125);
                        else
                            Data.RetarderPercent = (short)Math.Abs(PGNData[1] - 125);
                    }
                    break;

                //Electronic Transmission Controller 1
                case CANData.PGNs.ETC1 :
                    Switch = (SwitchState)((PGNData[0] >> 2) & 3);

                    if (Switch != SwitchState.NA)
                        Data.TransTorqueLockup = Switch;

                    Switch = (SwitchState)((PGNData[0] >> 4) & 3);

                    if (Switch != SwitchState.NA)
                        Data.TransShiftInProcess = Switch;

                    if (! Helper.IsHexFF16(PGNData, 1))
                        Data.TransOutShaftSpeed = (short)((float)Helper.CAN2Int16(PGNData, 1) * 0.125f);

                    if (! Helper.IsHexFF16(PGNData, 5))
                        Data.TransInShaftSpeed = (short)((float)Helper.CAN2Int16(PGNData, 5) * 0.125f);

                    if (PGNData[7] != PidSizes.J1939NA)
                        Data.TransControllingSource = PGNData[7];
                    break;

                //Electronic Transmission Controller 2: selected and current gear, requested and current range
                case CANData.PGNs.ETC2 :
                    if (PGNData[0] != PidSizes.J1939NA)
                        Data.TransSelectedGear = (short)(PGNData[0] - 125);

                    if (PGNData[3] != PidSizes.J1939NA)
                        Data.TransCurrentGear = (short)(PGNData[3] - 125);

                    Data.TransSelectedGearText = GearText(PGNData, 4, PGNData[0], Data.TransSelectedGearText);
                    Data.TransCurrentGearText = GearText(PGNData, 6, PGNData[3], Data.TransCurrentGearText);
                    break;

                //Engine Fluid Level/Pressure: fuel delivery and crankcase pressure
                case CANData.PGNs.EngineFluidLevPres :
                    if (PGNData[0] != PidSizes.J1939NA)
                        Data.FuelPressure = (float)PGNData[0] * 4f;

                    if (! Helper.IsHexFF16(PGNData, 4))
                        Data.CrankcasePressure = (float)Helper.CAN2Int16(PGNData, 4) / 128f - 250f;
                    break;

                //Fan Drive: estimated percent fan speed
                case CANData.PGNs.FanDrive :
                    if (PGNData[0] != PidSizes.J1939NA)
                        Data.FanSpeed = (short)((float)PGNData[0] * 0.4f);
                    break;

                //Ambient Conditions: ambient air temperature
                case CANData.PGNs.AmbientConditions :
                    if (! Helper.IsHexFF16(PGNData, 3))
                        Data.AmbientTemp = (float)Helper.CAN2Int16(PGNData, 3) * 0.03125f - 273f;
                    break;

                //Retarder Fluids: hydraulic retarder oil temperature
                case CANData.PGNs.RetarderFluids :
                    if (PGNData[1] != PidSizes.J1939NA)
                        Data.RetarderTemp = (float)PGNData[1] - 40f;
                    break;

                //Aftertreatment 1 Diesel Exhaust Fluid Information: concentration
                case CANData.PGNs.DEFInfo :
                    if (PGNData[1] != PidSizes.J1939NA)
                        Data.DefConcentration = (float)PGNData[1] * 0.25f;
                    break;

                //Aftertreatment 1 Intake Gas 2: DPF intake temperature
                case CANData.PGNs.AfterTreatmentIntakeGas2 :
                    if (! Helper.IsHexFF16(PGNData, 2))
                        Data.DPFIntakeTemp = (float)Helper.CAN2Int16(PGNData, 2) * 0.03125f - 273f;
                    break;

                //Aftertreatment 1 Outlet Gas 2: DPF outlet temperature
                case CANData.PGNs.AfterTreatmentOutletGas2 :
                    if (! Helper.IsHexFF16(PGNData, 2))
                        Data.DPFExhaustTemp = (float)Helper.CAN2Int16(PGNData, 2) * 0.03125f - 273f;
                    break;

                //Diesel Particulate Filter Control 1: active regeneration status (2 = needed, not yet active)
                case CANData.PGNs.DPFControl :
                    if ((PGNData[1] & 3) != 3)
                        Data.RegenState = ((PGNData[1] & 3) == 1) ? RegenStates.Active : RegenStates.InActive;
                    break;
            }
        }

        /// <summary>
        /// The range text (two ASCII bytes) when sent; otherwise "" once the gear number has
        /// arrived, so the number is shown, or the text kept until then.
        /// </summary>
        private static string GearText(byte[] PGNData, int Offset, byte Gear, string Text)
        {
            if (! Helper.IsHexFF16(PGNData, Offset))
                return Helper.CANToString(PGNData, Offset, 2).Trim();
            if (Gear != PidSizes.J1939NA)
                return "";
            return Text;
        }
    }
}
