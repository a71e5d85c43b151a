/*
 * Merges readings from two vehicle data sources, J1939.Data and J1587.Data, into one static view
 * of the truck for display. Most properties prefer the J1939 value. They fall back to J1587 when
 * the J1939 value is negative or SwitchState.NA, or when an Identification has not been filled.
 * When IsMetric is false, results are then converted to US units. Derived values are built on top
 * of these: distance and odometer, fuel remaining from configured tank capacities and gauge
 * levels, and range from remaining fuel times average economy. Reading TankFuelUsed, or anything
 * built on it, also updates the shared tank-fill tracking fields.
 */
using System;

namespace FennoVan
{
    public class Truck
    {
        // Unit Settings
        public static Boolean IsMetric = false;

        /// <summary>
        /// Initializes the J1939 store first, then the J1587 store.
        /// </summary>
        public static void Initialize()
        {
            J1939.Data.Initialize();
            J1587.Data.Initialize();
        }

        // Truck Identification

        public class Identification
        {
            /// <summary>
            /// Stays false until Update has run once. The Truck component getters use this flag to
            /// choose the J1939 copy over the J1587 copy.
            /// </summary>
            public Boolean IdExists = false;

            public String Make = "NA";
            public String Model = "NA";
            public String SerialNo = "NA";
            public String SoftwareId = "NA";
            public String UnitNo = "NA";

            /// <summary>
            /// "NA" is the sentinel for a missing software id, as set by SetSoftwareId.
            /// </summary>
            public Boolean SoftwareIdExists
            {
                get
                {
                    if (SoftwareId != "NA")
                        return true;

                    return false;
                }
            }

            /// <summary>
            /// Scratch buffers that are rebuilt on every Update. During the first pass, a length of
            /// zero means the field has not been sized yet.
            /// </summary>
            private byte[] _Make = new byte[0];
            private byte[] _Model = new byte[0];
            private byte[] _SerialNo = new byte[0];
            private byte[] _UnitNo = new byte[0];

            public Identification() { }

            /// <summary>
            /// Splits a separator-delimited id into make, model, serial number and unit number in
            /// two passes. The first pass sizes each buffer from the separator positions, and the
            /// second copies the non-separator bytes into the buffers in order.
            /// </summary>
            public void Update(byte[] ComponentId)
            {
                _Make = new byte[0];
                _Model = new byte[0];
                _SerialNo = new byte[0];
                _UnitNo = new byte[0];

                // Each separator sizes the first still-empty buffer: its position minus the
                // earlier field lengths minus one per earlier separator. For "AB*CD*EF*GH",
                // separators at 2, 5 and 8 give Make 2, Model 5-2-1=2 and SerialNo 8-2-2-2=2, and
                // the tail code below gives UnitNo 11-2-2-1-2-2=2. Separators after the fourth
                // field change nothing.
                for (int i = 0; i < ComponentId.Length; i++)
                {
                    if (ComponentId[i] == 0x2A) // Seperator
                    {
                        if (_Make.Length == 0)
                            _Make = new byte[i];
                        else if (_Model.Length == 0)
                            _Model = new byte[Math.Max(0, i - _Make.Length - 1)];
                        else if (_SerialNo.Length == 0)
                            _SerialNo = new byte[Math.Max(0, i - _Make.Length - _Model.Length - 2)];
                        else if (_UnitNo.Length == 0)
                            _UnitNo = new byte[Math.Max(0, i - _Make.Length - _Model.Length - _SerialNo.Length - 3)];
                    }
                }
                // Sizes whichever field follows the last separator. The else-if chain means only
                // the first unsized field gets the remaining bytes. Each branch subtracts one
                // separator per earlier field.
                if (_Model.Length == 0)
                    _Model = new byte[Math.Max(0, ComponentId.Length - _Make.Length - 1)];
                else if (_SerialNo.Length == 0)
                    _SerialNo = new byte[Math.Max(0, ComponentId.Length - _Make.Length - _Model.Length - 2)];
                else if (_UnitNo.Length == 0)
                    _UnitNo = new byte[Math.Max(0, ComponentId.Length - _Make.Length - _Model.Length - 1 - _SerialNo.Length - 2)];

                // Fills the buffers strictly in order, moving to the next buffer only when the
                // current one is full. Separators are skipped, and bytes left over once all four
                // buffers are full are dropped.
                int MakeIndex = 0, ModelIndex = 0, SerialNoIndex = 0, UnitNoIndex = 0;
                for (int i = 0; i < ComponentId.Length; i++)
                {
                    if (ComponentId[i] != 0x2A) 
                    {
                        if (MakeIndex < _Make.Length)
                        {
                            _Make[MakeIndex] = ComponentId[i];
                            MakeIndex++;
                        }
                        else if (ModelIndex < _Model.Length)
                        {
                            _Model[ModelIndex] = ComponentId[i];
                            ModelIndex++;
                        }
                        else if (SerialNoIndex < _SerialNo.Length)
                        {
                            _SerialNo[SerialNoIndex] = ComponentId[i];
                            SerialNoIndex++;
                        }
                        else if (UnitNoIndex < _UnitNo.Length)
                        {
                            _UnitNo[UnitNoIndex] = ComponentId[i];
                            UnitNoIndex++;
                        }
                    }
                }

                // Each field is trimmed, and an empty result becomes "NA". IdExists is set even
                // when every field ends up as "NA", so an id that parses to nothing still takes
                // priority over the J1587 copy.
                Make = Helper.CAN2String(_Make).Trim();
                Model = Helper.CAN2String(_Model).Trim();
                SerialNo = Helper.CAN2String(_SerialNo).Trim();
                UnitNo = Helper.CAN2String(_UnitNo).Trim();
                if (Make == "")
                    Make = "NA";
                if (Model == "")
                    Model = "NA";
                if (SerialNo == "")
                    SerialNo = "NA";
                if (UnitNo == "")
                    UnitNo = "NA";
                IdExists = true;
            }

            /// <summary>
            /// Sets only SoftwareId and leaves IdExists and the other fields untouched, so it can
            /// be called before or after Update.
            /// </summary>
            public void SetSoftwareId(byte[] PGNBytes)
            {
                SoftwareId = Helper.CAN2String(PGNBytes).Trim();
                if (SoftwareId == "")
                    SoftwareId = "NA";
            }
        }

        // Implementation

        public static Identification Engine
        {
            // Returns the J1939 identification once its Update has run, and the J1587 one
            // otherwise. CabBody, Brakes and Transmission below choose between their two copies by
            // the same rule.
            get
            {
                if (J1939.Data.Engine.IdExists)
                    return J1939.Data.Engine;
                else
                    return J1587.Data.Engine;    
            }
        }

        public static Identification CabBody
        {
            get
            {
                if (J1939.Data.CabBody.IdExists)
                    return J1939.Data.CabBody;
                else
                    return J1587.Data.CabBody;
            }
        }

        public static Identification Brakes
        {
            get
            {
                if (J1939.Data.Brakes.IdExists)
                    return J1939.Data.Brakes;
                else
                    return J1587.Data.Brakes;
            }
        }

        public static Identification Transmission
        {
            get
            {
                if (J1939.Data.Transmission.IdExists)
                    return J1939.Data.Transmission;
                else
                    return J1587.Data.Transmission;
            }
        }

        // Trip Info

        public static String VIN
        {
            get
            {
                // When the J1939 VIN is "NA", this falls back to the J1587 EngineVIN. The J1587
                // store exposes no separate VIN for this getter.
                if (J1939.Data.VIN != "NA")
                    return J1939.Data.VIN;
                else
                    return J1587.Data.EngineVIN;
            }
        }

        public static Boolean VINExists
        {
            get
            {
                // Tests the merged VIN, so a VIN from either source counts.
                if (VIN != "NA")
                    return true;
                return false;
            }
        }

        public static String EngineVIN
        {
            get
            {
                if (J1939.Data.EngineVIN != "NA")
                    return J1939.Data.EngineVIN;
                else
                    return J1587.Data.EngineVIN;
            }
        }

        public static Boolean EngineVINExists
        {
            get
            {
                if (EngineVIN != "NA")
                    return true;
                return false;
            }
        }

        public static String CabBodyVIN
        {
            get
            {
                // Comes from J1939 only and has no J1587 fallback.
                return J1939.Data.CabBodyVIN;
            }
        }

        // Engine Status

        public static Int16 RPM
        {
            get
            {
                // A negative J1939 value counts as missing. The J1587 value is returned as it is,
                // so it may be negative too.
                if (J1939.Data.RPM >= 0)
                    return J1939.Data.RPM;

                return J1587.Data.RPM;
            }
        }

        /// <summary>
        /// Overwritten on every read of Speed before use, so it carries no state between reads. The
        /// other underscore fields paired with getters below behave the same way.
        /// </summary>
        private static Int16 _Speed = -1;
        public static Int16 Speed
        {
            get
            {
                // Converts km/h to mph with 0.621371 and rounds: 100 becomes 62.1371, then 62.
                // Negative missing values return before conversion, so -1 stays -1 in both unit
                // modes.
                if (J1939.Data.Speed >= 0)
                    _Speed = J1939.Data.Speed;
                else
                    _Speed = J1587.Data.Speed;

                if (IsMetric)
                    return _Speed;

                if (_Speed < 0)
                    return _Speed;

                return (Int16)Helper.Round(_Speed * 0.621371F, 0);
            }
        }

        public static Boolean IsOff
        {
            get
            {
                // Only an RPM of exactly 0 counts as off. A missing RPM of -1 does not.
                return (RPM == 0);
            }
        }

        private static Int16 _LoResMaxSpeed = -1;
        public static Int16 LoResMaxSpeed
        {
            get
            {
                if (J1939.Data.LoResMaxSpeed >= 0)
                    _LoResMaxSpeed = J1939.Data.LoResMaxSpeed;
                else
                    _LoResMaxSpeed = J1587.Data.LoResMaxSpeed;

                if (IsMetric)
                    return _LoResMaxSpeed;

                if (_LoResMaxSpeed < 0)
                    return _LoResMaxSpeed;

                return (Int16)Helper.Round(_LoResMaxSpeed * 0.621371F, 0);
            }
        }

        private static Int16 _HiResMaxSpeed = -1;
        public static Int16 HiResMaxSpeed
        {
            get
            {
                // Comes from J1939 only. It is converted and guarded for negatives like Speed.
                _HiResMaxSpeed = J1939.Data.HiResMaxSpeed;

                if (IsMetric)
                    return _HiResMaxSpeed;

                if (_HiResMaxSpeed < 0)
                    return _HiResMaxSpeed;

                return (Int16)Helper.Round(_HiResMaxSpeed * 0.621371F, 0);
            }
        }

        public static Int16 MaxSpeed
        {
            get
            {
                // The local names say MPH, but in metric mode the values are km/h.
                Int16 HiResMaxSpeedMPH = HiResMaxSpeed;
                Int16 LoResMaxSpeedMPH = LoResMaxSpeed;
                
                // A positive hi-res value wins, then a positive lo-res value. -1 is returned only
                // when both are negative. Any other mix, such as hi-res 0 with lo-res -1, gives 0.
                if (HiResMaxSpeedMPH < 0 && LoResMaxSpeedMPH < 0)
                    return -1;

                if (HiResMaxSpeedMPH > 0)
                    return HiResMaxSpeedMPH;

                if (LoResMaxSpeedMPH > 0)
                    return LoResMaxSpeedMPH;

                return 0;
            }
        }

        private static Int16 _CruiseSpeed = -1;
        public static Int16 CruiseSpeed
        {
            get
            {
                // Same fallback, guard and rounding as Speed.
                if (J1939.Data.CruiseSpeed >= 0)
                    _CruiseSpeed = J1939.Data.CruiseSpeed;
                else
                    _CruiseSpeed = J1587.Data.CruiseSpeed;

                if (IsMetric)
                    return _CruiseSpeed;

                if (_CruiseSpeed < 0)
                    return _CruiseSpeed;

                return (Int16)Helper.Round(_CruiseSpeed * 0.621371F, 0);
            }
        }

        public static SwitchState CruiseActive
        {
            get
            {
                // Each cruise switch takes the J1939 state unless it is SwitchState.NA, then uses
                // J1587 as it is.
                if (J1939.Data.CruiseActive != SwitchState.NA)
                    return J1939.Data.CruiseActive;

                return J1587.Data.CruiseActive;
            }
        }

        public static SwitchState CruiseSwitch
        {
            get
            {
                if (J1939.Data.CruiseSwitch != SwitchState.NA)
                    return J1939.Data.CruiseSwitch;

                return J1587.Data.CruiseSwitch;
            }
        }

        public static SwitchState CruiseSet
        {
            get
            {
                if (J1939.Data.CruiseSet != SwitchState.NA)
                    return J1939.Data.CruiseSet;

                return J1587.Data.CruiseSet;
            }
        }

        public static SwitchState CruiseCoast
        {
            get
            {
                if (J1939.Data.CruiseCoast != SwitchState.NA)
                    return J1939.Data.CruiseCoast;

                return J1587.Data.CruiseCoast;
            }
        }

        public static SwitchState CruiseResume
        {
            get
            {
                if (J1939.Data.CruiseResume != SwitchState.NA)
                    return J1939.Data.CruiseResume;

                return J1587.Data.CruiseResume;
            }
        }

        public static SwitchState CruiseAccel
        {
            get
            {
                if (J1939.Data.CruiseAccel != SwitchState.NA)
                    return J1939.Data.CruiseAccel;

                return J1587.Data.CruiseAccel;
            }
        }

        /// <summary>
        /// A plain field. Nothing in this class derives it from the cruise switch properties.
        /// </summary>
        public static CruiseControlState CruiseState = CruiseControlState.NA;

        private static Single _LoResDistance = -1;
        public static Single LoResDistance
        {
            get
            {
                // There is no negative guard before conversion. In US mode the -1 marker becomes
                // about -0.62, which is still negative, so the < 0 tests in Distance and
                // IsDistanceOdometer still treat it as missing.
                if (J1939.Data.LoResDistance >= 0)
                    _LoResDistance = J1939.Data.LoResDistance;
                else
                    _LoResDistance = J1587.Data.LoResDistance;

                if (IsMetric)
                    return _LoResDistance;

                return (Single)(_LoResDistance * 0.621371F);
            }
        }

        private static Single _HiResDistance = -1;
        public static Single HiResDistance
        {
            get
            {
                // The source value is treated as metres. 5000 gives 5 km, or about 3.107 mi with
                // 0.000621371. A -1 marker stays negative after either scaling.
                _HiResDistance = J1939.Data.HiResDistance;

                if (IsMetric)
                    return (Single)_HiResDistance / 1000.0F;

                return (Single)(_HiResDistance * 0.000621371F);
            }
        }

        private static Single _LoResOdometer = -1;
        public static Single LoResOdometer
        {
            get
            {
                // Comes from J1587 only, in km. Converted like LoResDistance.
                _LoResOdometer = J1587.Data.LoResOdometer;

                if (IsMetric)
                    return _LoResOdometer;

                return (Single)(_LoResOdometer * 0.621371F);
            }
        }

        private static Single _HiResOdometer = -1;
        public static Single HiResOdometer
        {
            get
            {
                // Comes from J1939 only. Scaled like HiResDistance.
                _HiResOdometer = J1939.Data.HiResOdometer;

                if (IsMetric)
                    return (Single)_HiResOdometer / 1000.0F;

                return (Single)(_HiResOdometer * 0.000621371F);
            }
        }

        public static Single Distance
        {
            get
            {
                // Both readings are taken before the support check, so each source is read once
                // per call.
                Single HiResDistanceMi = HiResDistance;
                Single LoResDistanceMi = LoResDistance;
                
                if (!IsDistanceOdometer)
                    return -1;  // Not supported
 
                // With no trip distance from either source, this falls back to Odometer, which
                // includes the stored odometer offset. Distance and Odometer call each other, but
                // the calls stop after one step. If both distances are negative and
                // IsDistanceOdometer passed, an odometer reading must be non-negative, so Odometer
                // does not call back.
                if (HiResDistanceMi < 0 && LoResDistanceMi < 0)
                    return Odometer;

                // Hi-res beats lo-res only when positive. Readings that are both zero, or zero and
                // negative, give 0.
                if (HiResDistanceMi > 0)
                    return HiResDistanceMi;

                if (LoResDistanceMi > 0)
                    return LoResDistanceMi;

                return 0;
            }
        }

        public static Single Odometer
        {
            get
            {
                Single HiResOdometerMi = HiResOdometer;
                Single LoResOdometerMi = LoResOdometer;
                
                if (!IsDistanceOdometer)
                    return -1;  // Not supported
 
                // With both odometers negative, the trip distance plus the stored offset is used
                // instead. The offset is added only on this path and the two positive-reading
                // paths, so a zero reading returns 0 without it.
                if (HiResOdometerMi < 0 && LoResOdometerMi < 0)
                    return Distance + AppData.Storage.Data.OdometerOffset;

                if (HiResOdometerMi > 0)
                    return HiResOdometerMi + AppData.Storage.Data.OdometerOffset;

                if (LoResOdometerMi > 0)
                    return LoResOdometerMi + AppData.Storage.Data.OdometerOffset;

                return 0;
            }
        }

        private static Boolean IsDistanceOdometer
        {
            get
            {
                // Tests the unit-converted values, which keep their sign, so the result is the
                // same in both unit modes.
                if (HiResDistance >= 0 || LoResDistance >= 0 || HiResOdometer >= 0 || LoResOdometer >= 0)
                    return true;

                return false;
            }
        }

        // Fuel

        public static Single TotalHours
        {
            get
            {
                // TotalHours and IdleHours both prefer a non-negative J1939 value and are returned
                // without unit conversion.
                if (J1939.Data.TotalHours >= 0)
                    return J1939.Data.TotalHours;

                return J1587.Data.TotalHours;
            }
        }

        public static Single IdleHours
        {
            get
            {
                if (J1939.Data.IdleHours >= 0)
                    return J1939.Data.IdleHours;

                return J1587.Data.IdleHours;
            }
        }

        private static Single _IdleFuelUsed = -1;
        public static Single IdleFuelUsed
        {
            get
            {
                // Converts litres to US gallons with 0.264172052. Unlike NormalFuelUsed, no stored
                // offset is added.
                if (J1939.Data.IdleFuelUsed >= 0)
                    _IdleFuelUsed = J1939.Data.IdleFuelUsed;
                else
                    _IdleFuelUsed = J1587.Data.IdleFuelUsed;

                if (IsMetric)
                    return _IdleFuelUsed;

                return (Single)(_IdleFuelUsed * 0.264172052F);
            }
        }

        private static Single _NormalFuelUsed = -1;
        public static Single NormalFuelUsed
        {
            get
            {
                // The stored FuelUsedOffset is added after conversion in both modes. The sign of
                // the result therefore depends on the offset as well as on the reading.
                if (J1939.Data.NormalFuelUsed >= 0)
                    _NormalFuelUsed = J1939.Data.NormalFuelUsed;
                else
                    _NormalFuelUsed = J1587.Data.NormalFuelUsed;

                if (IsMetric)
                    return _NormalFuelUsed + AppData.Storage.Data.FuelUsedOffset;

                return ((Single)(_NormalFuelUsed * 0.264172052F)) + AppData.Storage.Data.FuelUsedOffset;
            }
        }

        private static Single _HiResFuelUsed = -1;
        public static Single HiResFuelUsed
        {
            get
            {
                // Comes from J1939 only. Converted and offset like NormalFuelUsed.
                _HiResFuelUsed = J1939.Data.HiResFuelUsed;

                if (IsMetric)
                    return _HiResFuelUsed + AppData.Storage.Data.FuelUsedOffset;

                return ((Single)(_HiResFuelUsed * 0.264172052F)) + AppData.Storage.Data.FuelUsedOffset;
            }
        }

        private static Single _GaseousFuelUsed = -1;
        public static Single GaseousFuelUsed
        {
            get
            {
                // Converts kilograms to pounds with 2.20462247, then adds the same FuelUsedOffset
                // as the liquid totals.
                _GaseousFuelUsed = J1939.Data.GaseousFuelUsed;

                if (IsMetric)
                    return _GaseousFuelUsed + AppData.Storage.Data.FuelUsedOffset;

                return ((Single)(_GaseousFuelUsed * 2.20462247F)) + AppData.Storage.Data.FuelUsedOffset;
            }
        }

        public static Single TotalFuelUsed
        {
            get
            {
                // The first positive total wins, in this order: hi-res, normal, gaseous. Each
                // later source is read only if the earlier ones were not positive.
                Single HiResFuelUsedGals = HiResFuelUsed;

                if (HiResFuelUsedGals > 0.0F)
                    return HiResFuelUsedGals;

                Single NormalFuelUsedGals = NormalFuelUsed;

                if (NormalFuelUsedGals > 0.0F)
                    return NormalFuelUsedGals;

                Single GaseousFuelUsedGals = GaseousFuelUsed;

                if (GaseousFuelUsedGals > 0.0F)
                    return GaseousFuelUsedGals;

                // Only the normal and gaseous totals are checked for -1. If those are not both
                // negative, the fallback is 0.
                if (NormalFuelUsedGals < 0.0F && GaseousFuelUsedGals < 0.0F)
                    return -1;

                return 0;
            }
        }

        /// <summary>
        /// Tank-fill tracking shared with TankFuelUsed. TankFuelFull holds the TotalFuelUsed
        /// reading taken at the last fill. The two int thresholds are compared with GaugeFuelLevel
        /// percentages, and TankFuelFilled latches once a fill is recorded.
        /// </summary>
        public static Single TankFuelFull = 0;
        public static int TankFuelLevelFull;
        public static int TankFuelLevelNotFull;
        public static Boolean TankFuelFilled = false;

        /// <summary>
        /// This getter changes shared state. It records a new fill baseline and manages the latch
        /// before computing fuel used since that fill.
        /// </summary>
        public static Single TankFuelUsed
        {
            get
            {
                // At or above the full threshold with the latch open, the current total becomes
                // the baseline if it is larger than the old one. Dropping below the not-full
                // threshold reopens the latch. A gauge that hovers near the full level therefore
                // cannot record a second baseline until it has fallen below the lower threshold.
                if (GaugeFuelLevel >= TankFuelLevelFull)
                {
                    if (TankFuelFilled == false)
                    {
                        if (TotalFuelUsed > TankFuelFull)
                        {
                            TankFuelFull = TotalFuelUsed;
                            TankFuelFilled = true;
                        }
                    }
                } else if (GaugeFuelLevel < TankFuelLevelNotFull && TankFuelFilled == true)
                {
                    TankFuelFilled = false;
                }

                // With no baseline yet, one is estimated from the gauges. For example, capacity
                // 200 with 120 and 30 remaining gives 50 used. A total of 1000 then gives a
                // baseline of 950, and this getter returns 50. With capacity 0, -1 is returned and
                // no baseline is set.
                if (TankFuelFull == 0)
                {
                    if (FuelCapacity == 0)
                        return -1;

                    Single TankFuelRemaining = FuelCapacity - PrimaryFuelRemaining - SecondaryFuelRemaining;
                    TankFuelFull = TotalFuelUsed - TankFuelRemaining;
                }
                return TotalFuelUsed - TankFuelFull;
            }
        }

        public static Single PrimaryFuelLevel
        {
            get
            {
                // A non-negative J1939 level wins. Otherwise the J1587 level is used, which may be
                // negative.
                if (J1939.Data.PrimaryFuelLevel >= 0)
                    return J1939.Data.PrimaryFuelLevel;

                return J1587.Data.PrimaryFuelLevel;
            }
        }

        public static Single SecondaryFuelLevel
        {
            get
            {
                // Comes from J1939 only. A zero level here switches SecondaryFuelRemaining to the
                // primary level.
                return J1939.Data.SecondaryFuelLevel;
            }
        }
        public static Single TankFuelLevel
        {
            get
            {
                // A percentage of capacity based on usage rather than the gauge. When
                // FuelRemaining is -1 the result is slightly negative, for example -0.5 for a
                // capacity of 200.
                if (FuelCapacity == 0)
                    return 0;

                    return (FuelRemaining / FuelCapacity) * 100;
            }
        }

        public static Single GaugeFuelLevel
        {
            get
            {
                // A percentage from the gauges alone. For example, 75 primary plus 25 secondary
                // over a capacity of 200 gives 50.
                if (PrimaryFuelRemaining < 0)
                    return -1;

                if (FuelCapacity == 0)
                    return 0;

                return ((PrimaryFuelRemaining + SecondaryFuelRemaining)/FuelCapacity) * 100;
            }
        }

        public static Single PrimaryFuelRemaining
        {
            get
            {
                if (PrimaryFuelLevel < 0)
                    return -1;

                // Otherwise capacity times the level percentage. For example, 150 gallons at 40
                // gives 60.
                if (PrimaryFuelLevel == 0)
                    return 0;

                return (PrimaryFuelCapacity * PrimaryFuelLevel) / 100;
            }
        }

        public static Single SecondaryFuelRemaining
        {
            get
            {
                // A tank with no secondary capacity and no level reading contributes 0.
                if ((SecondaryFuelLevel == 0) && (SecondaryFuelCapacity == 0))
                    return 0;

                // A secondary level of exactly 0 is taken as no separate reading. The secondary
                // tank is then assumed to match the primary level, so 50 capacity at a primary
                // level of 50 gives 25.
                if (SecondaryFuelLevel == 0)
                    return (SecondaryFuelCapacity * PrimaryFuelLevel) / 100;

                return (SecondaryFuelCapacity * SecondaryFuelLevel) / 100;
            }
        }

        public static Single FuelRemaining
        {
            get
            {
                // Also updates the fill latch and baseline through TankFuelUsed.
                Single TankFuelUsedGals = TankFuelUsed;

                if (TankFuelUsedGals < 0)
                    return -1;

                // Capacity minus fuel used since the fill, clamped at 0. For example, 200 minus 50
                // gives 150, and 200 minus 230 gives 0.
                Single CurrentTotalFuelRemaining = FuelCapacity - TankFuelUsedGals;

                if (CurrentTotalFuelRemaining > 0)
                    return CurrentTotalFuelRemaining; 
                
                return 0;
            }
        }


        private static Single _InstFuelEcon = -1;
        public static Single InstFuelEcon
        {
            get
            {
                // Converts km/L to US mpg with 2.352146: 3 km/L gives about 7.06 mpg. There is no
                // negative guard before the factor, so -1 stays negative.
                if (J1939.Data.InstFuelEcon >= 0)
                    _InstFuelEcon = J1939.Data.InstFuelEcon;
                else
                    _InstFuelEcon = J1587.Data.InstFuelEcon;

                if (IsMetric)
                    return _InstFuelEcon;

                return (Single)(_InstFuelEcon * 2.352146F);
            }
        }

        private static Single _InternalAvgFuelEcon = -1;
        public static Single InternalAvgFuelEcon
        {
            get
            {
                // Same source choice and conversion as InstFuelEcon.
                if (J1939.Data.InternalAvgFuelEcon >= 0)
                    _InternalAvgFuelEcon = J1939.Data.InternalAvgFuelEcon;
                else
                    _InternalAvgFuelEcon = J1587.Data.InternalAvgFuelEcon;

                if (IsMetric)
                    return _InternalAvgFuelEcon;

                return (Single)(_InternalAvgFuelEcon * 2.352146F);
            }
        }

        public static Single AvgFuelEcon
        {
            get
            {
                Single InternalAvgFuelEconMPG = InternalAvgFuelEcon;
                Single CurrentTotalFuelUsed = TotalFuelUsed;

                // A positive engine-reported average wins. Otherwise economy is computed as
                // Distance over TotalFuelUsed, for example 650 / 100 = 6.5. TotalFuelUsed is read
                // a second time for the division.
                if (InternalAvgFuelEconMPG > 0)
                    return InternalAvgFuelEconMPG;

                if (CurrentTotalFuelUsed > 0)
                    return Distance / TotalFuelUsed;

                // -1 is returned only when both inputs are negative. A zero average with zero fuel
                // used gives 0.
                if (InternalAvgFuelEconMPG < 0 && CurrentTotalFuelUsed < 0)
                    return -1;

                return 0;
            }
        }

        private static Single _FuelRate = -1;
        public static Single FuelRate
        {
            get
            {
                // Uses the same litre-to-gallon factor as the fuel totals, but adds no offset.
                if (J1939.Data.FuelRate >= 0)
                    _FuelRate = J1939.Data.FuelRate;
                else
                    _FuelRate = J1587.Data.FuelRate;

                if (IsMetric)
                    return _FuelRate;

                return (Single)(_FuelRate * 0.264172052F);
            }
        }

        public static int PrimaryFuelCapacity
        {
            get
            {
                // Capacities are configured in gallons. Metric mode converts with 3.78541178 and
                // truncates to an int, so 100 gallons gives 378.
                if (IsMetric)
                    return (int)(PrimaryFuelCapacityGallons * 3.78541178F);

                return PrimaryFuelCapacityGallons;
            }
        }

        public static int SecondaryFuelCapacity
        {
            get
            {
                if (IsMetric)
                    return (int)(SecondaryFuelCapacityGallons * 3.78541178F);

                return SecondaryFuelCapacityGallons;
            }
        }

        public static int FuelCapacity
        {
            get
            {
                // Sum of the two converted capacities. It stays 0 until the gallon fields below
                // are set, which makes TankFuelLevel and GaugeFuelLevel return 0 and makes
                // TankFuelUsed return -1 while no baseline exists.
                return (PrimaryFuelCapacity + SecondaryFuelCapacity);
            }
        }

        /// <summary>
        /// Set from outside this class. All fuel capacity math reads these two fields through the
        /// converting properties above.
        /// </summary>
        public static int PrimaryFuelCapacityGallons = 0;
        public static int SecondaryFuelCapacityGallons = 0;

        public static Single DistanceRemaining
        {
            get
            {
                // Range is remaining fuel times average economy, for example 50 gal × 6.5 mpg =
                // 325 mi. The sign of FuelRemaining passes straight into the product.
                Single AvgFuelEconMPG = AvgFuelEcon;

                if (AvgFuelEconMPG > 0)
                    return FuelRemaining * AvgFuelEconMPG;

                if (AvgFuelEconMPG < 0)
                    return -1;

                return 0;
            }
        }
        
        // Engine Gauges

        private static Single _OilTemp = -1;
        public static Single OilTemp
        {
            get
            {
                // Any negative J1939 reading, including a sub-zero temperature, is treated as
                // missing and replaced by J1587. In US mode the result goes through
                // Helper.CelciusToFarenheit without a negative guard. The other temperatures below
                // follow the same pattern.
                if (J1939.Data.OilTemp >= 0)
                    _OilTemp = J1939.Data.OilTemp;
                else
                    _OilTemp = J1587.Data.OilTemp;

                if (IsMetric)
                    return _OilTemp;

                return Helper.CelciusToFarenheit(_OilTemp);
            }
        }

        private static Single _IntakeTemp = -1;
        public static Single IntakeTemp
        {
            get
            {
                if (J1939.Data.IntakeTemp >= 0)
                    _IntakeTemp = J1939.Data.IntakeTemp;
                else
                    _IntakeTemp = J1587.Data.IntakeTemp;

                if (IsMetric)
                    return _IntakeTemp;

                return Helper.CelciusToFarenheit(_IntakeTemp);
            }
        }

        private static Single _CoolantTemp = -1;
        public static Single CoolantTemp
        {
            get
            {
                if (J1939.Data.CoolantTemp >= 0)
                    _CoolantTemp = J1939.Data.CoolantTemp;
                else
                    _CoolantTemp = J1587.Data.CoolantTemp;

                if (IsMetric)
                    return _CoolantTemp;

                return Helper.CelciusToFarenheit(_CoolantTemp);
            }
        }

        private static Single _TransTemp = -1;
        public static Single TransTemp
        {
            get
            {
                if (J1939.Data.TransTemp >= 0)
                    _TransTemp = J1939.Data.TransTemp;
                else
                    _TransTemp = J1587.Data.TransTemp;

                if (IsMetric)
                    return _TransTemp;

                return Helper.CelciusToFarenheit(_TransTemp);
            }
        }

        private static Single _ExhaustTemp = -1;
        public static Single ExhaustTemp
        {
            get
            {
                // Comes from J1939 only, with the same conversion as OilTemp.
                _ExhaustTemp = J1939.Data.ExhaustTemp;

                if (IsMetric)
                    return _ExhaustTemp;

                return Helper.CelciusToFarenheit(_ExhaustTemp);
            }
        }

        private static Single _OilPressure = -1;
        public static Single OilPressure
        {
            get
            {
                // Converts kPa to psi with 0.145037738: 300 kPa gives about 43.5 psi. The other
                // pressures below use the same factor with no negative guard.
                if (J1939.Data.OilPressure >= 0)
                    _OilPressure = J1939.Data.OilPressure;
                else
                    _OilPressure = J1587.Data.OilPressure;

                if (IsMetric)
                    return _OilPressure;

                return (Single)(_OilPressure * 0.145037738F);
            }
        }

        private static Single _CoolantPressure = -1;
        public static Single CoolantPressure
        {
            get
            {
                if (J1939.Data.CoolantPressure >= 0)
                    _CoolantPressure = J1939.Data.CoolantPressure;
                else
                    _CoolantPressure = J1587.Data.CoolantPressure;

                if (IsMetric)
                    return _CoolantPressure;

                return (Single)(_CoolantPressure * 0.145037738F);
            }
        }

        private static Single _BarPressure = -1;
        public static Single BarPressure
        {
            get
            {
                if (J1939.Data.BarPressure >= 0)
                    _BarPressure = J1939.Data.BarPressure;
                else
                    _BarPressure = J1587.Data.BarPressure;

                if (IsMetric)
                    return _BarPressure;

                return (Single)(_BarPressure * 0.145037738F);
            }
        }

        private static Single _IntakePressure = -1;
        public static Single IntakePressure
        {
            get
            {
                if (J1939.Data.IntakePressure >= 0)
                    _IntakePressure = J1939.Data.IntakePressure;
                else
                    _IntakePressure = J1587.Data.IntakePressure;

                if (IsMetric)
                    return _IntakePressure;

                return (Single)(_IntakePressure * 0.145037738F);
            }
        }

        public static Single BoostPressure
        {
            get
            {
                // A direct alias of IntakePressure, already converted.
                return IntakePressure;
            }
        }

        private static Single _BrakeApplicationPressure = -1;
        public static Single BrakeApplicationPressure
        {
            get
            {
                if (J1939.Data.BrakeApplicationPressure >= 0)
                    _BrakeApplicationPressure = J1939.Data.BrakeApplicationPressure;
                else
                    _BrakeApplicationPressure = J1587.Data.BrakeApplicationPressure;

                if (IsMetric)
                    return _BrakeApplicationPressure;

                return (Single)(_BrakeApplicationPressure * 0.145037738F);
            }
        }

        private static Single _Brake1AirPressure = -1;
        public static Single Brake1AirPressure
        {
            get
            {
                if (J1939.Data.Brake1AirPressure >= 0)
                    _Brake1AirPressure = J1939.Data.Brake1AirPressure;
                else
                    _Brake1AirPressure = J1587.Data.Brake1AirPressure;

                if (IsMetric)
                    return _Brake1AirPressure;

                return (Single)(_Brake1AirPressure * 0.145037738F);
            }
        }

        private static Single _Brake2AirPressure = -1;
        public static Single Brake2AirPressure
        {
            get
            {
                if (J1939.Data.Brake2AirPressure >= 0)
                    _Brake2AirPressure = J1939.Data.Brake2AirPressure;
                else
                    _Brake2AirPressure = J1587.Data.Brake2AirPressure;

                if (IsMetric)
                    return _Brake2AirPressure;

                return (Single)(_Brake2AirPressure * 0.145037738F);
            }
        }

        private static Single _SvcBrake1AirPressure = -1;
        public static Single SvcBrake1AirPressure
        {
            get
            {
                // Comes from J1939 only. Used as the alternative reading in BrakePrimaryPressure.
                _SvcBrake1AirPressure = J1939.Data.SvcBrake1AirPressure;

                if (IsMetric)
                    return _SvcBrake1AirPressure;

                return (Single)(_SvcBrake1AirPressure * 0.145037738F);
            }
        }

        private static Single _SvcBrake2AirPressure = -1;
        public static Single SvcBrake2AirPressure
        {
            get
            {
                _SvcBrake2AirPressure = J1939.Data.SvcBrake2AirPressure;

                if (IsMetric)
                    return _SvcBrake2AirPressure;

                return (Single)(_SvcBrake2AirPressure * 0.145037738F);
            }
        }

        public static Single BrakePrimaryPressure
        {
            get
            {
                // A negative reading on either side selects the other one. A Brake1 reading of
                // exactly 0 also yields the service reading. For example, Brake1 0 with service
                // 110 gives 110, and Brake1 95 with service 110 gives 95.
                Single Brake1 = Brake1AirPressure;
                Single SvcBrake1 = SvcBrake1AirPressure;

                if (Brake1 < 0)
                    return SvcBrake1;

                if (SvcBrake1 < 0)
                    return Brake1;

                if (Brake1 == 0)
                    return SvcBrake1;

                return Brake1;
            }
        }

        public static Single BrakeSecondaryPressure
        {
            get
            {
                // Same selection rule as BrakePrimaryPressure, applied to the second circuit.
                Single Brake2 = Brake2AirPressure;
                Single SvcBrake2 = SvcBrake2AirPressure;

                if (Brake2 < 0)
                    return SvcBrake2;

                if (SvcBrake2 < 0)
                    return Brake2;

                if (Brake2 == 0)
                    return SvcBrake2;

                return Brake2;
            }
        }

        public static SwitchState BrakeSwitch
        {
            get
            {
                // Uses the J1939 state unless it is SwitchState.NA. ClutchSwitch and
                // ParkBrakeSwitch follow the same rule.
                if (J1939.Data.BrakeSwitch != SwitchState.NA)
                    return J1939.Data.BrakeSwitch;

                return J1587.Data.BrakeSwitch;
            }
        }

        public static SwitchState ClutchSwitch
        {
            get
            {
                if (J1939.Data.ClutchSwitch != SwitchState.NA)
                    return J1939.Data.ClutchSwitch;

                return J1587.Data.ClutchSwitch;
            }
        }

        public static SwitchState ParkBrakeSwitch
        {
            get
            {
                if (J1939.Data.ParkBrakeSwitch != SwitchState.NA)
                    return J1939.Data.ParkBrakeSwitch;

                return J1587.Data.ParkBrakeSwitch;
            }
        }

        public static Int16 PctLoad
        {
            get
            {
                // Integer percentages prefer a non-negative J1939 value and are returned without
                // conversion.
                if (J1939.Data.PctLoad >= 0)
                    return J1939.Data.PctLoad;

                return J1587.Data.PctLoad;
            }
        }

        public static Int16 PctTorque
        {
            get
            {
                if (J1939.Data.PctTorque >= 0)
                    return J1939.Data.PctTorque;

                return J1587.Data.PctTorque;
            }
        }

        public static Int16 DrvPctTorque
        {
            get
            {
                // Comes from J1939 only, as does TorqueMode below.
                return J1939.Data.DrvPctTorque;
            }
        }

        public static TorqueModes TorqueMode
        {
            get
            {
                return J1939.Data.TorqueMode;
            }
        }

        public static Single CoolantLevel
        {
            get
            {
                // CoolantLevel, ThrottlePos, AccPedPos and BatteryPotential use the same
                // non-negative J1939 preference, without unit conversion.
                if (J1939.Data.CoolantLevel >= 0)
                    return J1939.Data.CoolantLevel;

                return J1587.Data.CoolantLevel;
            }
        }

        public static Int16 ThrottlePos
        {
            get
            {
                if (J1939.Data.ThrottlePos >= 0)
                    return J1939.Data.ThrottlePos;

                return J1587.Data.ThrottlePos;
            }
        }

        public static Int16 AccPedPos
        {
            get
            {
                if (J1939.Data.AccPedPos >= 0)
                    return J1939.Data.AccPedPos;

                return J1587.Data.AccPedPos;
            }
        }

        public static Single BatteryPotential
        {
            get
            {
                if (J1939.Data.BatteryPotential >= 0)
                    return J1939.Data.BatteryPotential;

                return J1587.Data.BatteryPotential;
            }
        }

        // Fan State
        public static FanStates FanState
        {
            get
            {
                // Comes from J1939 only and is passed through unchanged.
                return J1939.Data.FanState;
            }
        }

                // DEF
        private static Single _DefTemp = -1;
        public static Single DefTemp
        {
            get
            {
                // Comes from J1939 only. Converted like OilTemp in US mode.
                _DefTemp = J1939.Data.DefTemp;

                if (IsMetric)
                    return _DefTemp;

                return Helper.CelciusToFarenheit(_DefTemp);
            }
        }

        public static Int16 DefLevel
        {
            get
            {
                // Comes from J1939 only and is not converted.
                return J1939.Data.DefLevel;
            }
        }

        private static Single _DefLevelMeasure = -1;

        public static Single DefLevelMeasure
        {
            get
            {
                // Converts millimetres to inches with 0.0393700787: 500 mm gives about 19.69 in.
                _DefLevelMeasure = J1939.Data.DefLevelMeasure;

                if (IsMetric)
                    return _DefLevelMeasure;

                return (Single)(_DefLevelMeasure * 0.0393700787F);
            }
        }

        public static Int16 DPFSootPercent
        {
            get
            {
                // The soot and ash percentages come from J1939 only and are not converted.
                return J1939.Data.DPFSootPercent;
            }
        }

        public static Int16 DPFAshPercent
        {
            get
            {
                return J1939.Data.DPFAshPercent;
            }
        }

        public static Single DPFIntakePressure
        {
            get
            {
                // Returned raw in both modes, unlike the LoRes and HiRes variants, which convert
                // to psi.
                return J1939.Data.DPFIntakePressure;
            }
        }

        private static Single _DPFIntakePressureLoRes = -1;
        public static Single DPFIntakePressureLoRes
        {
            get
            {
                _DPFIntakePressureLoRes = J1939.Data.DPFIntakePressureLoRes;

                if (IsMetric)
                    return _DPFIntakePressureLoRes;

                return (Single)(_DPFIntakePressureLoRes * 0.145037738F);
            }
        }

        private static Single _DPFIntakePressureHiRes = -1;
        public static Single DPFIntakePressureHiRes
        {
            get
            {
                _DPFIntakePressureHiRes = J1939.Data.DPFIntakePressureHiRes;

                if (IsMetric)
                    return _DPFIntakePressureHiRes;

                return (Single)(_DPFIntakePressureHiRes * 0.145037738F);
            }
        }

        public static SwitchState RegenInhibitSwitch
        {
            get
            {
                // Both regen switches come from J1939 only, with no J1587 fallback.
                return J1939.Data.RegenInhibitSwitch;
            }
        }

        public static SwitchState RegenForceSwitch
        {
            get
            {
                return J1939.Data.RegenForceSwitch;
            }
        }

        /// <summary>
        /// A public field, but DefTotalUsed overwrites it on every read.
        /// </summary>
        public static Single _DefTotalUsed = -1;
        public static Single DefTotalUsed
        {
            get
            {
                // Comes from J1939 only. Converted from litres to gallons with no offset.
                _DefTotalUsed = J1939.Data.DefTotalUsed;

                if (IsMetric)
                    return _DefTotalUsed;

                return (Single)(_DefTotalUsed * 0.264172052F);
            }
        }

        public static int DefRegenDuration
        {
            get
            {
                // Reads the J1939 DPF regen duration unchanged, with no unit conversion.
                return J1939.Data.DPFRegenDuration;
            }
        }

        public static Single _DefRegenDistance = -1;
        public static Single DefRegenDistance
        {
            get
            {
                // Reads the J1939 DPF regen distance. Converted from km to miles with 0.621371 and
                // no negative guard.
                _DefRegenDistance = J1939.Data.DPFRegenDistance;

                if (IsMetric)
                    return _DefRegenDistance;

                return (Single)(_DefRegenDistance * 0.621371F);
            }
        }

        // Faults
        public static void ClearFaults()
        {
            // Empties the active and inactive lists of both sources, so every count below reads 0
            // until new faults arrive.
            J1939.Data.ActiveFaults.Clear();
            J1939.Data.InActiveFaults.Clear();
            J1587.Data.ActiveFaults.Clear();
            J1587.Data.InActiveFaults.Clear();
        }

        public static int ActiveFaultsCount
        {
            get
            {
                // Every fault count sums the J1939 and J1587 lists. NonInfoCount is supplied by
                // the list type.
                return J1939.Data.ActiveFaults.Count + J1587.Data.ActiveFaults.Count;
            }
        }

        public static int ActiveFaultsNonInfoCount
        {
            get
            {
                return J1939.Data.ActiveFaults.NonInfoCount + J1587.Data.ActiveFaults.NonInfoCount;
            }
        }

        public static int InActiveFaultsCount
        {
            get
            {
                return J1939.Data.InActiveFaults.Count + J1587.Data.InActiveFaults.Count;
            }
        }

        public static int InActiveFaultsNonInfoCount
        {
            get
            {
                return J1939.Data.InActiveFaults.NonInfoCount + J1587.Data.InActiveFaults.NonInfoCount;
            }
        }
    }
}
