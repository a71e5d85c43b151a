/*
 * Screens raw J1708 signal readings before they are written to the shared J1708.Data store, unless
 * App.Settings.Data.IgnoreJ1708Filtering is set, in which case each setter copies its input
 * straight through. With filtering on, each setter drops readings outside its range; most then
 * compare the reading with the last accepted value held in a static field. A jump larger than that
 * signal's variance is held back until it repeats enough times in a row, and the held or new value
 * is then published to J1708.Data. ValidFaultCode applies the same repeat-before-accept rule to
 * diagnostic fault codes, keeping pending codes in a static list that ClearFaults prunes by MID.
 * All state is static, so there is one filter per signal for the whole process.
 */
using System;

namespace FennoVan
{
	/// <summary>
	/// Every member is static and every signal property has only a setter, so callers push raw
	/// readings in and read the filtered result back from J1708.Data.
	/// </summary>
	public class J1708Filter
	{
		#region  Filter Private fields
		/// <summary>
		/// A counter must exceed this value, so an out-of-band reading is accepted on its third
		/// consecutive arrival; InstFuelEcon uses its own threshold instead.
		/// </summary>
		private const int GoodCount = 2;
		#region  Maximums
		/// <summary>
		/// Upper range bounds checked against the raw setter input; a signal without a matching
		/// _Min constant has a lower bound of 0. For the temperature setters these bounds are
		/// compared before Helper.FarenheitToCelcius runs, so they are in the input's units.
		/// </summary>
		private const short RPM_Max = 3000;
		private const float Speed_Max = 144.84096f;
		private const float Distance_Max = 4.828032E+06f;
		private const float TotalHours_Max = 122400f;
		private const float IdleHours_Max = 54400f;
		private const float ActualTorque_Max = 4067.4597f;
		private const float TotalFuelUsed_Max = 3785411.8f;
		private const float IdleFuelUsed_Max = 113562.35f;
		private const float FuelRate_Max = 113.562355f;
		private const float InstFuelEcon_Max = 21.257187f;
		private const float AveFuelEcon_Max = 6.377156f;
		private const float Percent_Max = 100f;
		private const float CoolantTemp_Max = 270f;
		private const float OilTemp_Max = 300f;
		private const float RetarderTemp_Max = 200f;
		private const float TransTemp_Max = 300f;
		private const float ExhaustTemp_Max = 1600f;
		private const float IntakeTemp_Max = 250f;
		private const float IntakeTemp_Min = -20f;
		private const float OutsideTemp_Max = 140f;
		private const float OutsideTemp_Min = -20f;
		private const float FuelPressure_Max = 689.476f;
		private const float OilPressure_Max = 689.476f;
		/// <summary>
		/// This is the only range here that allows negative readings, which is why the
		/// CrankcasePressure setter checks for -999 rather than for any negative value.
		/// </summary>
		private const float CrankcasePressure_Min = -103.4214f;
		private const float CrankcasePressure_Max = 55.15808f;
		private const float IntakePressure_Max = 482.6332f;
		private const float CoolantPressure_Max = 275.7904f;
		private const float BrakePressure_Max = 827.3712f;
		private const float BrakePrimaryPressure_Max = 1103.1616f;
		private const float BrakeSecondaryPressure_Max = 1103.1616f;
		private const float BarPressure_Max = 108.36448f;
		private const float BatteryVolts_Max = 18f;
		#endregion
		#region  Variances
		/// <summary>
		/// Each variance is the half-width of the band around the last accepted value inside which
		/// a new reading is accepted at once. For example, with RPM_Variance 100 and a baseline of
		/// 1500, readings from 1400 to 1600 pass straight through.
		/// </summary>
		private const short RPM_Variance = 100;
		private const float Speed_Variance = 16.093441f;
		private const float Distance_Variance = 3.218688f;
		private const float Hours_Variance = 1f;
		private const float ActualTorque_Variance = 13.558199f;
		private const float TotalFuelUsed_Variance = 7.5708237f;
		private const float IdleFuelUsed_Variance = 2f;
		private const float FuelRate_Variance = 11.3562355f;
		private const float InstFuelEcon_Variance = 4.251437f;
		private const float AveFuelEcon_Variance = 1.2754312f;
		private const float Percent_Variance = 10f;
		private const float CoolantTemp_Variance = 10f;
		private const float OilTemp_Variance = 10f;
		private const float RetarderTemp_Variance = 10f;
		private const float TransTemp_Variance = 10f;
		private const float ExhaustTemp_Variance = 40f;
		private const float IntakeTemp_Variance = 10f;
		private const float OutsideTemp_Variance = 5f;
		private const float FuelPressure_Variance = 68.9476f;
		private const float OilPressure_Variance = 68.9476f;
		private const float CrankcasePressure_Variance = 68.9476f;
		private const float IntakePressure_Variance = 68.9476f;
		private const float CoolantPressure_Variance = 68.9476f;
		private const float BrakePressure_Variance = 68.9476f;
		private const float BrakePrimaryPressure_Variance = 34.4738f;
		private const float BrakeSecondaryPressure_Variance = 34.4738f;
		private const float BarPressure_Variance = 3.38639f;
		private const float BatteryVolts_Variance = 2f;
		#endregion
		#region  Counts
		/// <summary>
		/// Consecutive out-of-band readings per signal. They are reset by any in-band reading, by
		/// any out-of-range reading and by acceptance, so they never get past GoodCount + 1 (or 11
		/// for InstFuelEcon) and the byte cannot wrap.
		/// </summary>
		private static byte RPM_Count;
		private static byte Speed_Count;
		private static byte Distance_Count;
		private static byte Odometer_Count;
		private static byte TotalHours_Count;
		private static byte IdleHours_Count;
		private static byte LoResFuelUsed_Count;
		private static byte IdleFuelUsed_Count;
		private static byte FuelRate_Count;
		private static byte InstFuelEcon_Count;
		private static byte AvgFuelEcon_Count;
		private static byte FuelLevel_Count;
		private static byte CoolantLevel_Count;
		private static byte ExhaustTemp_Count;
		private static byte OilTemp_Count;
		private static byte TransTemp_Count;
		private static byte CoolantTemp_Count;
		private static byte RetarderTemp_Count;
		private static byte IntakeTemp_Count;
		private static byte AmbientAirTemp_Count;
		private static byte CoolantPressure_Count;
		private static byte FuelPressure_Count;
		private static byte OilPressure_Count;
		private static byte CrankcasePressure_Count;
		private static byte IntakePressure_Count;
		private static byte BarPressure_Count;
		private static byte FanSpeed_Count;
		private static byte EngineLoad_Count;
		private static byte EngineTorque_Count;
		private static byte ActualTorque_Count;
		private static byte RetarderPercent_Count;
		private static byte BrakeAppPressure_Count;
		private static byte Brake1AirPressure_Count;
		private static byte Brake2AirPressure_Count;
		private static byte AccPedPos_Count;
		private static byte ThrottlePos_Count;
		private static byte BatteryPotential_Count;
		#endregion

		/// <summary>
		/// Pending fault codes stored as boxed _FaultCode values. Contains, IndexOf and Remove
		/// compare boxed structs field by field, Count included.
		/// </summary>
		private static System.Collections.ArrayList FaultCodes = new System.Collections.ArrayList();

		#region _FaultCode

		/// <summary>
		/// One pending fault report. Because list lookups compare all fields, two entries match
		/// only if MID, SidPid, FMI, IsSID, IsExpanded and Count are all equal.
		/// </summary>
		private struct _FaultCode
		{
			/// <summary>
			/// Reports seen before this one: 0 after the first report, 1 after the second.
			/// </summary>
			public int Count;
			public int MID;
			public int SidPid;
			public int FMI;
			public bool IsSID;
			public bool IsExpanded;
		}
		#endregion
		#region  Private J1708 fields
		/// <summary>
		/// Last accepted value per signal, in the setter's input units and before any conversion.
		/// Each is the reference for the next jump check, and each is seeded when the published
		/// value shows no baseline.
		/// </summary>
		private static short _RPM;
		private static float _Speed;
		private static float _Distance;
		private static float _Odometer;
		private static float _TotalHours;
		private static float _IdleHours;
		private static float _LoResFuelUsed;
		private static float _IdleFuelUsed;
		private static float _FuelRate;
		private static float _InstFuelEcon;
		private static float _AvgFuelEcon;
		private static float _FuelLevel;
		private static float _CoolantLevel;
		private static float _ExhaustTemp;
		private static float _OilTemp;
		private static float _TransTemp;
		private static float _CoolantTemp;
		private static float _RetarderTemp;
		private static float _IntakeTemp;
		private static float _AmbientAirTemp;
		private static float _CoolantPressure;
		private static float _FuelPressure;
		private static float _OilPressure;
		private static float _CrankcasePressure;
		private static float _IntakePressure;
		private static float _BarPressure;
		private static short _FanSpeed;
		private static short _EngineLoad;
		private static short _EngineTorque;
		private static short _ActualTorque;
		private static short _RetarderPercent;
		private static float _BrakeAppPressure;
		private static float _Brake1AirPressure;
		private static float _Brake2AirPressure;
		private static short _AccPedPos;
		private static short _ThrottlePos;
		private static float _BatteryPotential;
		/// <summary>
		/// Scratch value shared by ClearFaults and ValidFaultCode. ValidFaultCode sets all of its
		/// identifying fields before using it.
		/// </summary>
		private static _FaultCode FaultCode;
		#endregion
		#endregion



		#region  Filtered J1708 Properties
		/// <summary>
		/// Debounces engine speed. Trace with baseline 1500: a reading of 1700 is above 1600, so
		/// the counter goes to 1 and 1500 stays published. A second 1700 makes it 2. A third makes
		/// it 3, which exceeds GoodCount, so 1700 becomes the baseline and is published.
		/// </summary>
		public static short RPM
		{
			set
			{
				// The bypass writes straight to J1708.Data and leaves _RPM and RPM_Count
				// untouched. When filtering resumes, the jump check compares against the last
				// value accepted while filtering was on.
				if ((App.Settings.Data.IgnoreJ1708Filtering)) {
					J1708.Data.RPM = value;
				}
				else {
					// An impossible reading is dropped without publishing anything, and it breaks
					// any run of outliers in progress.
					if ((value < 0 || value > RPM_Max)) {
						RPM_Count = 0;
						return;
					}
					// A negative published value means there is no baseline yet, so this reading
					// is taken as the baseline without a jump check.
					if ((J1708.Data.RPM < 0)) {
						_RPM = value;
						RPM_Count = 0;
					}
					else {
						if ((value > (_RPM + RPM_Variance))) {
							RPM_Count = (byte)(RPM_Count + 1);
						}
						else {
							// A drop to exactly zero is exempt from the low-side check and is
							// accepted at once, so an engine stop shows immediately. A rise from
							// zero still has to repeat, because the high-side check has no such
							// exemption.
							if ((value < (_RPM - RPM_Variance) && value != 0)) {
								RPM_Count = (byte)(RPM_Count + 1);
							}
							else {
								_RPM = value;
								RPM_Count = 0;
							}
						}
						// Reached after any branch. Only a counter that has just been incremented
						// can exceed GoodCount here.
						if ((RPM_Count > GoodCount)) {
							_RPM = value;
							RPM_Count = 0;
						}
					}
					// Publishes the baseline, which is unchanged if this reading was held back.
					J1708.Data.RPM = _RPM;
				}
			}
		}


		/// <summary>
		/// Same scheme as RPM. A drop to zero is accepted immediately, and any reading within
		/// ±Speed_Variance of the baseline replaces it.
		/// </summary>
		public static float Speed
		{
			set
			{
				if ((App.Settings.Data.IgnoreJ1708Filtering)) {
					J1708.Data.Speed = value;
				}
				else {
					if ((value < 0 || value > Speed_Max)) {
						Speed_Count = 0;
						return;
					}
					if ((J1708.Data.Speed < 0)) {
						_Speed = value;
						Speed_Count = 0;
					}
					else {
						if ((value > (_Speed + Speed_Variance))) {
							Speed_Count = (byte)(Speed_Count + 1);
						}
						else {
							if ((value < (_Speed - Speed_Variance) && value != 0)) {
								Speed_Count = (byte)(Speed_Count + 1);
							}
							else {
								_Speed = value;
								Speed_Count = 0;
							}
						}
						if ((Speed_Count > GoodCount)) {
							_Speed = value;
							Speed_Count = 0;
						}
					}
					J1708.Data.Speed = _Speed;
				}
			}
		}


		/// <summary>
		/// Treated as a rising total. A reading is accepted at once only if it lies between the
		/// baseline and baseline + Distance_Variance.
		/// </summary>
		public static float Distance
		{
			set
			{
				if ((App.Settings.Data.IgnoreJ1708Filtering)) {
					J1708.Data.LoResDistance = value;
				}
				else {
					if ((value < 0 || value > Distance_Max)) {
						Distance_Count = 0;
						return;
					}
					if ((J1708.Data.LoResDistance < 0)) {
						_Distance = value;
						Distance_Count = 0;
					}
					else {
						if ((value > (_Distance + Distance_Variance))) {
							Distance_Count = (byte)(Distance_Count + 1);
						}
						else {
							// Any decrease counts as an outlier, so a counter reset on the bus is
							// published only after three consecutive lower readings.
							if ((value < _Distance)) {
								Distance_Count = (byte)(Distance_Count + 1);
							}
							else {
								_Distance = value;
								Distance_Count = 0;
							}
						}
						if ((Distance_Count > GoodCount)) {
							_Distance = value;
							Distance_Count = 0;
						}
					}
					J1708.Data.LoResDistance = _Distance;
				}
			}
		}


		/// <summary>
		/// Uses the Distance limits and variance but keeps its own baseline, _Odometer, and
		/// publishes to LoResOdometer.
		/// </summary>
		public static float Odometer
		{
			set
			{
				if ((App.Settings.Data.IgnoreJ1708Filtering)) {
					J1708.Data.LoResOdometer = value;
				}
				else {
					// A reading outside 0..Distance_Max is dropped without publishing.
					if ((value < 0 || value > Distance_Max)) {
						Distance_Count = 0;
						return;
					}
					if ((value < 0 || value > Distance_Max)) {
						Odometer_Count = 0;
						return;
					}
					// Checks LoResOdometer, not LoResDistance, for a negative published value, so
					// the two totals are seeded independently.
					if ((J1708.Data.LoResOdometer < 0)) {
						_Odometer = value;
						Odometer_Count = 0;
					}
					else {
						if ((value > (_Odometer + Distance_Variance))) {
							Odometer_Count = (byte)(Odometer_Count + 1);
						}
						else {
							if ((value < _Odometer)) {
								Odometer_Count = (byte)(Odometer_Count + 1);
							}
							else {
								_Odometer = value;
								Odometer_Count = 0;
							}
						}
						if ((Odometer_Count > GoodCount)) {
							_Odometer = value;
							Odometer_Count = 0;
						}
					}
					J1708.Data.LoResOdometer = _Odometer;
				}
			}
		}


		/// <summary>
		/// Rising total. With baseline 1000.0, readings of 1000.0 to 1001.0 are accepted at once,
		/// while 1002.0, or anything below 1000.0, must arrive three times running.
		/// </summary>
		public static float TotalHours
		{
			set
			{
				if ((App.Settings.Data.IgnoreJ1708Filtering)) {
					J1708.Data.TotalHours = value;
				}
				else {
					if ((value < 0 || value > TotalHours_Max)) {
						TotalHours_Count = 0;
						return;
					}
					if ((J1708.Data.TotalHours < 0)) {
						_TotalHours = value;
						TotalHours_Count = 0;
					}
					else {
						if ((value > (_TotalHours + Hours_Variance))) {
							TotalHours_Count = (byte)(TotalHours_Count + 1);
						}
						else {
							if ((value < _TotalHours)) {
								TotalHours_Count = (byte)(TotalHours_Count + 1);
							}
							else {
								_TotalHours = value;
								TotalHours_Count = 0;
							}
						}
						if ((TotalHours_Count > GoodCount)) {
							_TotalHours = value;
							TotalHours_Count = 0;
						}
					}
					J1708.Data.TotalHours = _TotalHours;
				}
			}
		}

		/// <summary>
		/// Same rising-total scheme as TotalHours, sharing Hours_Variance but bounded by
		/// IdleHours_Max.
		/// </summary>
		public static float IdleHours
		{
			set
			{
				if ((App.Settings.Data.IgnoreJ1708Filtering)) {
					J1708.Data.IdleHours = value;
				}
				else {
					if ((value < 0 || value > IdleHours_Max)) {
						IdleHours_Count = 0;
						return;
					}
					if ((J1708.Data.IdleHours < 0)) {
						_IdleHours = value;
						IdleHours_Count = 0;
					}
					else {
						if ((value > (_IdleHours + Hours_Variance))) {
							IdleHours_Count = (byte)(IdleHours_Count + 1);
						}
						else {
							if ((value < _IdleHours)) {
								IdleHours_Count = (byte)(IdleHours_Count + 1);
							}
							else {
								_IdleHours = value;
								IdleHours_Count = 0;
							}
						}
						if ((IdleHours_Count > GoodCount)) {
							_IdleHours = value;
							IdleHours_Count = 0;
						}
					}
					J1708.Data.IdleHours = _IdleHours;
				}
			}
		}


		/// <summary>
		/// Rising total bounded by TotalFuelUsed_Max. Increases up to TotalFuelUsed_Variance are
		/// accepted at once; larger increases and any decrease are debounced.
		/// </summary>
		public static float LoResFuelUsed
		{
			set
			{
				if ((App.Settings.Data.IgnoreJ1708Filtering)) {
					J1708.Data.LoResFuelUsed = value;
				}
				else {
					if ((value < 0 || value > TotalFuelUsed_Max)) {
						LoResFuelUsed_Count = 0;
						return;
					}
					if ((J1708.Data.LoResFuelUsed < 0)) {
						_LoResFuelUsed = value;
						LoResFuelUsed_Count = 0;
					}
					else {
						if ((value > (_LoResFuelUsed + TotalFuelUsed_Variance))) {
							LoResFuelUsed_Count = (byte)(LoResFuelUsed_Count + 1);
						}
						else {
							if ((value < _LoResFuelUsed)) {
								LoResFuelUsed_Count = (byte)(LoResFuelUsed_Count + 1);
							}
							else {
								_LoResFuelUsed = value;
								LoResFuelUsed_Count = 0;
							}
						}
						if ((LoResFuelUsed_Count > GoodCount)) {
							_LoResFuelUsed = value;
							LoResFuelUsed_Count = 0;
						}
					}
					J1708.Data.LoResFuelUsed = _LoResFuelUsed;
				}
			}
		}


		/// <summary>
		/// Rising total with a fixed step allowance of 2 per reading before debouncing starts.
		/// </summary>
		public static float IdleFuelUsed
		{
			set
			{
				if ((App.Settings.Data.IgnoreJ1708Filtering)) {
					J1708.Data.IdleFuelUsed = value;
				}
				else {
					if ((value < 0 || value > IdleFuelUsed_Max)) {
						IdleFuelUsed_Count = 0;
						return;
					}
					if ((J1708.Data.IdleFuelUsed < 0)) {
						_IdleFuelUsed = value;
						IdleFuelUsed_Count = 0;
					}
					else {
						if ((value > (_IdleFuelUsed + IdleFuelUsed_Variance))) {
							IdleFuelUsed_Count = (byte)(IdleFuelUsed_Count + 1);
						}
						else {
							if ((value < _IdleFuelUsed)) {
								IdleFuelUsed_Count = (byte)(IdleFuelUsed_Count + 1);
							}
							else {
								_IdleFuelUsed = value;
								IdleFuelUsed_Count = 0;
							}
						}
						if ((IdleFuelUsed_Count > GoodCount)) {
							_IdleFuelUsed = value;
							IdleFuelUsed_Count = 0;
						}
					}
					J1708.Data.IdleFuelUsed = _IdleFuelUsed;
				}
			}
		}


		/// <summary>
		/// Rate signal with a two-sided band; a drop to exactly zero bypasses debouncing, as with
		/// RPM.
		/// </summary>
		public static float FuelRate
		{
			set
			{
				if ((App.Settings.Data.IgnoreJ1708Filtering)) {
					J1708.Data.FuelRate = value;
				}
				else {
					if ((value < 0 || value > FuelRate_Max)) {
						FuelRate_Count = 0;
						return;
					}
					if ((J1708.Data.FuelRate < 0)) {
						_FuelRate = value;
						FuelRate_Count = 0;
					}
					else {
						if ((value > (_FuelRate + FuelRate_Variance))) {
							FuelRate_Count = (byte)(FuelRate_Count + 1);
						}
						else {
							if ((value < (_FuelRate - FuelRate_Variance) && value != 0)) {
								FuelRate_Count = (byte)(FuelRate_Count + 1);
							}
							else {
								_FuelRate = value;
								FuelRate_Count = 0;
							}
						}
						if ((FuelRate_Count > GoodCount)) {
							_FuelRate = value;
							FuelRate_Count = 0;
						}
					}
					J1708.Data.FuelRate = _FuelRate;
				}
			}
		}

		/// <summary>
		/// Two-sided band with no zero exemption, so a fall to zero is debounced like any other
		/// jump.
		/// </summary>
		public static float InstFuelEcon
		{
			set
			{
				if ((App.Settings.Data.IgnoreJ1708Filtering)) {
					J1708.Data.InstFuelEcon = value;
				}
				else {
					if ((value < 0 || value > InstFuelEcon_Max)) {
						InstFuelEcon_Count = 0;
						return;
					}
					if ((J1708.Data.InstFuelEcon < 0)) {
						_InstFuelEcon = value;
						InstFuelEcon_Count = 0;
					}
					else {
						if ((value > (_InstFuelEcon + InstFuelEcon_Variance))) {
							InstFuelEcon_Count = (byte)(InstFuelEcon_Count + 1);
						}
						else {
							if ((value < (_InstFuelEcon - InstFuelEcon_Variance))) {
								InstFuelEcon_Count = (byte)(InstFuelEcon_Count + 1);
							}
							else {
								_InstFuelEcon = value;
								InstFuelEcon_Count = 0;
							}
						}
						// Uses a threshold of 10 instead of GoodCount, so an out-of-band value is
						// accepted only on its eleventh consecutive arrival.
						if ((InstFuelEcon_Count > 10)) {
							_InstFuelEcon = value;
							InstFuelEcon_Count = 0;
						}
					}
					J1708.Data.InstFuelEcon = _InstFuelEcon;
				}
			}
		}

		/// <summary>
		/// Two-sided band with no zero exemption, using the standard GoodCount threshold.
		/// </summary>
		public static float AvgFuelEcon
		{
			set
			{
				if ((App.Settings.Data.IgnoreJ1708Filtering)) {
					J1708.Data.AvgFuelEcon = value;
				}
				else {
					if ((value < 0 || value > AveFuelEcon_Max)) {
						AvgFuelEcon_Count = 0;
						return;
					}
					if ((J1708.Data.AvgFuelEcon < 0)) {
						_AvgFuelEcon = value;
						AvgFuelEcon_Count = 0;
					}
					else {
						if ((value > (_AvgFuelEcon + AveFuelEcon_Variance))) {
							AvgFuelEcon_Count = (byte)(AvgFuelEcon_Count + 1);
						}
						else {
							if ((value < (_AvgFuelEcon - AveFuelEcon_Variance))) {
								AvgFuelEcon_Count = (byte)(AvgFuelEcon_Count + 1);
							}
							else {
								_AvgFuelEcon = value;
								AvgFuelEcon_Count = 0;
							}
						}
						if ((AvgFuelEcon_Count > GoodCount)) {
							_AvgFuelEcon = value;
							AvgFuelEcon_Count = 0;
						}
					}
					J1708.Data.AvgFuelEcon = _AvgFuelEcon;
				}
			}
		}


		/// <summary>
		/// Percentage signal published to PrimaryFuelLevel; a reading of zero skips the low-side
		/// debounce.
		/// </summary>
		public static float FuelLevel
		{
			set
			{
				if ((App.Settings.Data.IgnoreJ1708Filtering)) {
					J1708.Data.PrimaryFuelLevel = value;
				}
				else {
					if ((value < 0 || value > Percent_Max)) {
						FuelLevel_Count = 0;
						return;
					}
					if ((J1708.Data.PrimaryFuelLevel < 0)) {
						_FuelLevel = value;
						FuelLevel_Count = 0;
					}
					else {
						if ((value > (_FuelLevel + Percent_Variance))) {
							FuelLevel_Count = (byte)(FuelLevel_Count + 1);
						}
						else {
							if ((value < (_FuelLevel - Percent_Variance) && value != 0)) {
								FuelLevel_Count = (byte)(FuelLevel_Count + 1);
							}
							else {
								_FuelLevel = value;
								FuelLevel_Count = 0;
							}
						}
						if ((FuelLevel_Count > GoodCount)) {
							_FuelLevel = value;
							FuelLevel_Count = 0;
						}
					}
					J1708.Data.PrimaryFuelLevel = _FuelLevel;
				}
			}
		}

		/// <summary>
		/// Percentage signal whose drops, including to zero, are debounced.
		/// </summary>
		public static float CoolantLevel
		{
			set
			{
				if ((App.Settings.Data.IgnoreJ1708Filtering)) {
					J1708.Data.CoolantLevel = value;
				}
				else {
					if ((value < 0 || value > Percent_Max)) {
						CoolantLevel_Count = 0;
						return;
					}
					if ((J1708.Data.CoolantLevel < 0)) {
						_CoolantLevel = value;
						CoolantLevel_Count = 0;
					}
					else {
						if ((value > (_CoolantLevel + Percent_Variance))) {
							CoolantLevel_Count = (byte)(CoolantLevel_Count + 1);
						}
						else {
							if ((value < (_CoolantLevel - Percent_Variance))) {
								CoolantLevel_Count = (byte)(CoolantLevel_Count + 1);
							}
							else {
								_CoolantLevel = value;
								CoolantLevel_Count = 0;
							}
						}
						if ((CoolantLevel_Count > GoodCount)) {
							_CoolantLevel = value;
							CoolantLevel_Count = 0;
						}
					}
					J1708.Data.CoolantLevel = _CoolantLevel;
				}
			}
		}


		/// <summary>
		/// The filter runs on the raw input value, and Helper.FarenheitToCelcius is applied only
		/// when publishing, so ExhaustTemp_Max and ExhaustTemp_Variance apply to unconverted
		/// readings.
		/// </summary>
		public static float ExhaustTemp
		{
			set
			{
				if ((App.Settings.Data.IgnoreJ1708Filtering)) {
					// The bypass converts as well, so J1708.Data.ExhaustTemp holds converted
					// values on both paths.
					J1708.Data.ExhaustTemp = Helper.FarenheitToCelcius(value);
				}
				else {
					if ((value < 0 || value > ExhaustTemp_Max)) {
						ExhaustTemp_Count = 0;
						return;
					}
					// The baseline test reads the already converted published value and treats any
					// negative one as having no baseline.
					if ((J1708.Data.ExhaustTemp < 0)) {
						_ExhaustTemp = value;
						ExhaustTemp_Count = 0;
					}
					else {
						if ((value > (_ExhaustTemp + ExhaustTemp_Variance))) {
							ExhaustTemp_Count = (byte)(ExhaustTemp_Count + 1);
						}
						else {
							if ((value < (_ExhaustTemp - ExhaustTemp_Variance))) {
								ExhaustTemp_Count = (byte)(ExhaustTemp_Count + 1);
							}
							else {
								_ExhaustTemp = value;
								ExhaustTemp_Count = 0;
							}
						}
						if ((ExhaustTemp_Count > GoodCount)) {
							_ExhaustTemp = value;
							ExhaustTemp_Count = 0;
						}
					}
					// Converts the raw baseline on every publish; the baseline itself stays
					// unconverted.
					J1708.Data.ExhaustTemp = Helper.FarenheitToCelcius(_ExhaustTemp);
				}
			}
		}


		/// <summary>
		/// Same convert-on-publish temperature scheme as ExhaustTemp, with OilTemp limits.
		/// </summary>
		public static float OilTemp
		{
			set
			{
				if ((App.Settings.Data.IgnoreJ1708Filtering)) {
					J1708.Data.OilTemp = Helper.FarenheitToCelcius(value);
				}
				else {
					if ((value < 0 || value > OilTemp_Max)) {
						OilTemp_Count = 0;
						return;
					}
					if ((J1708.Data.OilTemp < 0)) {
						_OilTemp = value;
						OilTemp_Count = 0;
					}
					else {
						if ((value > (_OilTemp + OilTemp_Variance))) {
							OilTemp_Count = (byte)(OilTemp_Count + 1);
						}
						else {
							if ((value < (_OilTemp - OilTemp_Variance))) {
								OilTemp_Count = (byte)(OilTemp_Count + 1);
							}
							else {
								_OilTemp = value;
								OilTemp_Count = 0;
							}
						}
						if ((OilTemp_Count > GoodCount)) {
							_OilTemp = value;
							OilTemp_Count = 0;
						}
					}
					J1708.Data.OilTemp = Helper.FarenheitToCelcius(_OilTemp);
				}
			}
		}


		/// <summary>
		/// Same convert-on-publish temperature scheme, with TransTemp limits.
		/// </summary>
		public static float TransTemp
		{
			set
			{
				if ((App.Settings.Data.IgnoreJ1708Filtering)) {
					J1708.Data.TransTemp = Helper.FarenheitToCelcius(value);
				}
				else {
					if ((value < 0 || value > TransTemp_Max)) {
						TransTemp_Count = 0;
						return;
					}
					if ((J1708.Data.TransTemp < 0)) {
						_TransTemp = value;
						TransTemp_Count = 0;
					}
					else {
						if ((value > (_TransTemp + TransTemp_Variance))) {
							TransTemp_Count = (byte)(TransTemp_Count + 1);
						}
						else {
							if ((value < (_TransTemp - TransTemp_Variance))) {
								TransTemp_Count = (byte)(TransTemp_Count + 1);
							}
							else {
								_TransTemp = value;
								TransTemp_Count = 0;
							}
						}
						if ((TransTemp_Count > GoodCount)) {
							_TransTemp = value;
							TransTemp_Count = 0;
						}
					}
					J1708.Data.TransTemp = Helper.FarenheitToCelcius(_TransTemp);
				}
			}
		}


		/// <summary>
		/// Same convert-on-publish temperature scheme, with CoolantTemp limits.
		/// </summary>
		public static float CoolantTemp
		{
			set
			{
				if ((App.Settings.Data.IgnoreJ1708Filtering)) {
					J1708.Data.CoolantTemp = Helper.FarenheitToCelcius(value);
				}
				else {
					if ((value < 0 || value > CoolantTemp_Max)) {
						CoolantTemp_Count = 0;
						return;
					}
					if ((J1708.Data.CoolantTemp < 0)) {
						_CoolantTemp = value;
						CoolantTemp_Count = 0;
					}
					else {
						if ((value > (_CoolantTemp + CoolantTemp_Variance))) {
							CoolantTemp_Count = (byte)(CoolantTemp_Count + 1);
						}
						else {
							if ((value < (_CoolantTemp - CoolantTemp_Variance))) {
								CoolantTemp_Count = (byte)(CoolantTemp_Count + 1);
							}
							else {
								_CoolantTemp = value;
								CoolantTemp_Count = 0;
							}
						}
						if ((CoolantTemp_Count > GoodCount)) {
							_CoolantTemp = value;
							CoolantTemp_Count = 0;
						}
					}
					J1708.Data.CoolantTemp = Helper.FarenheitToCelcius(_CoolantTemp);
				}
			}
		}


		/// <summary>
		/// Same convert-on-publish temperature scheme, with RetarderTemp limits.
		/// </summary>
		public static float RetarderTemp
		{
			set
			{
				if ((App.Settings.Data.IgnoreJ1708Filtering)) {
					J1708.Data.RetarderTemp = Helper.FarenheitToCelcius(value);
				}
				else {
					if ((value < 0 || value > RetarderTemp_Max)) {
						RetarderTemp_Count = 0;
						return;
					}
					if ((J1708.Data.RetarderTemp < 0)) {
						_RetarderTemp = value;
						RetarderTemp_Count = 0;
					}
					else {
						if ((value > (_RetarderTemp + RetarderTemp_Variance))) {
							RetarderTemp_Count = (byte)(RetarderTemp_Count + 1);
						}
						else {
							if ((value < (_RetarderTemp - RetarderTemp_Variance))) {
								RetarderTemp_Count = (byte)(RetarderTemp_Count + 1);
							}
							else {
								_RetarderTemp = value;
								RetarderTemp_Count = 0;
							}
						}
						if ((RetarderTemp_Count > GoodCount)) {
							_RetarderTemp = value;
							RetarderTemp_Count = 0;
						}
					}
					J1708.Data.RetarderTemp = Helper.FarenheitToCelcius(_RetarderTemp);
				}
			}
		}


		/// <summary>
		/// Accepts readings from IntakeTemp_Min to IntakeTemp_Max and uses -999 rather than any
		/// negative value to mark a missing reading. Sub-zero readings are therefore valid here.
		/// </summary>
		public static float IntakeTemp
		{
			set
			{
				if ((App.Settings.Data.IgnoreJ1708Filtering)) {
					J1708.Data.IntakeTemp = Helper.FarenheitToCelcius(value);
				}
				else {
					if ((value == -999f || value < IntakeTemp_Min || value > IntakeTemp_Max)) {
						IntakeTemp_Count = 0;
						return;
					}
					// A published value of exactly -999 marks no baseline; other negative
					// published values still go through the jump check.
					if ((J1708.Data.IntakeTemp == -999f)) {
						_IntakeTemp = value;
						IntakeTemp_Count = 0;
					}
					else {
						if ((value > (_IntakeTemp + IntakeTemp_Variance))) {
							IntakeTemp_Count = (byte)(IntakeTemp_Count + 1);
						}
						else {
							if ((value < (_IntakeTemp - IntakeTemp_Variance))) {
								IntakeTemp_Count = (byte)(IntakeTemp_Count + 1);
							}
							else {
								_IntakeTemp = value;
								IntakeTemp_Count = 0;
							}
						}
						if ((IntakeTemp_Count > GoodCount)) {
							_IntakeTemp = value;
							IntakeTemp_Count = 0;
						}
					}
					J1708.Data.IntakeTemp = Helper.FarenheitToCelcius(_IntakeTemp);
				}
			}
		}


		/// <summary>
		/// The range test is applied to the reading plus the configured outside-temperature offset,
		/// but the baseline, the jump check and the published value all use the reading without the
		/// offset.
		/// </summary>
		public static float AmbientAirTemp
		{
			set
			{
				if ((App.Settings.Data.IgnoreJ1708Filtering)) {
					J1708.Data.AmbientTemp = Helper.FarenheitToCelcius(value);
				}
				else {
					// Keeps the offset out of the stored and published value.
					float test = value;
					// In metric mode the offset is a Celsius difference, so it is scaled to
					// Fahrenheit degrees before it is added to the test value.
					if ((App.Settings.Data.Metric)) {
						test += App.Settings.Data.OutsideTempOffset * 9f / 5f;
					} else {
						test += App.Settings.Data.OutsideTempOffset;
					}

					// Worked example in metric mode with an offset of 5: test = value + 9, so a
					// reading of 135 gives 144, which exceeds OutsideTemp_Max (140), and the
					// reading is dropped.
					if ((value == -999f || test < OutsideTemp_Min || test > OutsideTemp_Max)) {
						AmbientAirTemp_Count = 0;
						return;
					}
					// As with IntakeTemp, only a published value of exactly -999 seeds the
					// baseline.
					if ((J1708.Data.AmbientTemp == -999f)) {
						_AmbientAirTemp = value;
						AmbientAirTemp_Count = 0;
					}
					else {
						if ((value > (_AmbientAirTemp + OutsideTemp_Variance))) {
							AmbientAirTemp_Count = (byte)(AmbientAirTemp_Count + 1);
						}
						else {
							if ((value < (_AmbientAirTemp - OutsideTemp_Variance))) {
								AmbientAirTemp_Count = (byte)(AmbientAirTemp_Count + 1);
							}
							else {
								_AmbientAirTemp = value;
								AmbientAirTemp_Count = 0;
							}
						}
						if ((AmbientAirTemp_Count > GoodCount)) {
							_AmbientAirTemp = value;
							AmbientAirTemp_Count = 0;
						}
					}
					J1708.Data.AmbientTemp = Helper.FarenheitToCelcius(_AmbientAirTemp);
				}
			}
		}


		/// <summary>
		/// Pressure with a two-sided band of ±CoolantPressure_Variance and no zero exemption.
		/// </summary>
		public static float CoolantPressure
		{
			set
			{
				if ((App.Settings.Data.IgnoreJ1708Filtering)) {
					J1708.Data.CoolantPressure = value;
				}
				else {
					if ((value < 0 || value > CoolantPressure_Max)) {
						CoolantPressure_Count = 0;
						return;
					}
					if ((J1708.Data.CoolantPressure < 0)) {
						_CoolantPressure = value;
						CoolantPressure_Count = 0;
					}
					else {
						if ((value > (_CoolantPressure + CoolantPressure_Variance))) {
							CoolantPressure_Count = (byte)(CoolantPressure_Count + 1);
						}
						else {
							if ((value < (_CoolantPressure - CoolantPressure_Variance))) {
								CoolantPressure_Count = (byte)(CoolantPressure_Count + 1);
							}
							else {
								_CoolantPressure = value;
								CoolantPressure_Count = 0;
							}
						}
						if ((CoolantPressure_Count > GoodCount)) {
							_CoolantPressure = value;
							CoolantPressure_Count = 0;
						}
					}
					J1708.Data.CoolantPressure = _CoolantPressure;
				}
			}
		}


		/// <summary>
		/// Same two-sided pressure scheme, bounded by FuelPressure_Max.
		/// </summary>
		public static float FuelPressure
		{
			set
			{
				if ((App.Settings.Data.IgnoreJ1708Filtering)) {
					J1708.Data.FuelPressure = value;
				}
				else {
					if ((value < 0 || value > FuelPressure_Max)) {
						FuelPressure_Count = 0;
						return;
					}
					if ((J1708.Data.FuelPressure < 0)) {
						_FuelPressure = value;
						FuelPressure_Count = 0;
					}
					else {
						if ((value > (_FuelPressure + FuelPressure_Variance))) {
							FuelPressure_Count = (byte)(FuelPressure_Count + 1);
						}
						else {
							if ((value < (_FuelPressure - FuelPressure_Variance))) {
								FuelPressure_Count = (byte)(FuelPressure_Count + 1);
							}
							else {
								_FuelPressure = value;
								FuelPressure_Count = 0;
							}
						}
						if ((FuelPressure_Count > GoodCount)) {
							_FuelPressure = value;
							FuelPressure_Count = 0;
						}
					}
					J1708.Data.FuelPressure = _FuelPressure;
				}
			}
		}

		/// <summary>
		/// Same two-sided pressure scheme, bounded by OilPressure_Max.
		/// </summary>
		public static float OilPressure
		{
			set
			{
				if ((App.Settings.Data.IgnoreJ1708Filtering)) {
					J1708.Data.OilPressure = value;
				}
				else {
					if ((value < 0 || value > OilPressure_Max)) {
						OilPressure_Count = 0;
						return;
					}
					if ((J1708.Data.OilPressure < 0)) {
						_OilPressure = value;
						OilPressure_Count = 0;
					}
					else {
						if ((value > (_OilPressure + OilPressure_Variance))) {
							OilPressure_Count = (byte)(OilPressure_Count + 1);
						}
						else {
							if ((value < (_OilPressure - OilPressure_Variance))) {
								OilPressure_Count = (byte)(OilPressure_Count + 1);
							}
							else {
								_OilPressure = value;
								OilPressure_Count = 0;
							}
						}
						if ((OilPressure_Count > GoodCount)) {
							_OilPressure = value;
							OilPressure_Count = 0;
						}
					}
					J1708.Data.OilPressure = _OilPressure;
				}
			}
		}


		/// <summary>
		/// The only pressure whose range includes negative values. The range check has no -999
		/// clause, so the value -999 is rejected as out of range.
		/// </summary>
		public static float CrankcasePressure
		{
			set
			{
				if ((App.Settings.Data.IgnoreJ1708Filtering)) {
					J1708.Data.CrankcasePressure = value;
				}
				else {
					if ((value < CrankcasePressure_Min || value > CrankcasePressure_Max)) {
						CrankcasePressure_Count = 0;
						return;
					}
					// A published value of exactly -999 seeds the baseline, because a negative
					// published value can be a genuine reading here.
					if ((J1708.Data.CrankcasePressure == -999f)) {
						_CrankcasePressure = value;
						CrankcasePressure_Count = 0;
					}
					else {
						if ((value > (_CrankcasePressure + CrankcasePressure_Variance))) {
							CrankcasePressure_Count = (byte)(CrankcasePressure_Count + 1);
						}
						else {
							if ((value < (_CrankcasePressure - CrankcasePressure_Variance))) {
								CrankcasePressure_Count = (byte)(CrankcasePressure_Count + 1);
							}
							else {
								_CrankcasePressure = value;
								CrankcasePressure_Count = 0;
							}
						}
						if ((CrankcasePressure_Count > GoodCount)) {
							_CrankcasePressure = value;
							CrankcasePressure_Count = 0;
						}
					}
					J1708.Data.CrankcasePressure = _CrankcasePressure;
				}
			}
		}


		/// <summary>
		/// Same two-sided pressure scheme, bounded by IntakePressure_Max.
		/// </summary>
		public static float IntakePressure
		{
			set
			{
				if ((App.Settings.Data.IgnoreJ1708Filtering)) {
					J1708.Data.IntakePressure = value;
				}
				else {
					if ((value < 0 || value > IntakePressure_Max)) {
						IntakePressure_Count = 0;
						return;
					}
					if ((J1708.Data.IntakePressure < 0)) {
						_IntakePressure = value;
						IntakePressure_Count = 0;
					}
					else {
						if ((value > (_IntakePressure + IntakePressure_Variance))) {
							IntakePressure_Count = (byte)(IntakePressure_Count + 1);
						}
						else {
							if ((value < (_IntakePressure - IntakePressure_Variance))) {
								IntakePressure_Count = (byte)(IntakePressure_Count + 1);
							}
							else {
								_IntakePressure = value;
								IntakePressure_Count = 0;
							}
						}
						if ((IntakePressure_Count > GoodCount)) {
							_IntakePressure = value;
							IntakePressure_Count = 0;
						}
					}
					J1708.Data.IntakePressure = _IntakePressure;
				}
			}
		}


		/// <summary>
		/// Two-sided pressure scheme with a narrower band, ±BarPressure_Variance.
		/// </summary>
		public static float BarPressure
		{
			set
			{
				if ((App.Settings.Data.IgnoreJ1708Filtering)) {
					J1708.Data.BarPressure = value;
				}
				else {
					if ((value < 0 || value > BarPressure_Max)) {
						BarPressure_Count = 0;
						return;
					}
					if ((J1708.Data.BarPressure < 0)) {
						_BarPressure = value;
						BarPressure_Count = 0;
					}
					else {
						if ((value > (_BarPressure + BarPressure_Variance))) {
							BarPressure_Count = (byte)(BarPressure_Count + 1);
						}
						else {
							if ((value < (_BarPressure - BarPressure_Variance))) {
								BarPressure_Count = (byte)(BarPressure_Count + 1);
							}
							else {
								_BarPressure = value;
								BarPressure_Count = 0;
							}
						}
						if ((BarPressure_Count > GoodCount)) {
							_BarPressure = value;
							BarPressure_Count = 0;
						}
					}
					J1708.Data.BarPressure = _BarPressure;
				}
			}
		}


		/// <summary>
		/// Short-valued percentage. The comparisons with float constants are done in float, and a
		/// drop to zero is accepted at once.
		/// </summary>
		public static short FanSpeed
		{
			set
			{
				if ((App.Settings.Data.IgnoreJ1708Filtering)) {
					J1708.Data.FanSpeed = value;
				}
				else {
					if ((value < 0 || value > Percent_Max)) {
						FanSpeed_Count = 0;
						return;
					}
					if ((J1708.Data.FanSpeed < 0)) {
						_FanSpeed = value;
						FanSpeed_Count = 0;
					}
					else {
						if ((value > (_FanSpeed + Percent_Variance))) {
							FanSpeed_Count = (byte)(FanSpeed_Count + 1);
						}
						else {
							if ((value < (_FanSpeed - Percent_Variance) && value != 0)) {
								FanSpeed_Count = (byte)(FanSpeed_Count + 1);
							}
							else {
								_FanSpeed = value;
								FanSpeed_Count = 0;
							}
						}
						if ((FanSpeed_Count > GoodCount)) {
							_FanSpeed = value;
							FanSpeed_Count = 0;
						}
					}
					J1708.Data.FanSpeed = _FanSpeed;
				}
			}
		}

		/// <summary>
		/// Same short percentage scheme as FanSpeed, including the zero exemption.
		/// </summary>
		public static short EngineLoad
		{
			set
			{
				if ((App.Settings.Data.IgnoreJ1708Filtering)) {
					J1708.Data.EngineLoad = value;
				}
				else {
					if ((value < 0 || value > Percent_Max)) {
						EngineLoad_Count = 0;
						return;
					}
					if ((J1708.Data.EngineLoad < 0)) {
						_EngineLoad = value;
						EngineLoad_Count = 0;
					}
					else {
						if ((value > (_EngineLoad + Percent_Variance))) {
							EngineLoad_Count = (byte)(EngineLoad_Count + 1);
						}
						else {
							if ((value < (_EngineLoad - Percent_Variance) && value != 0)) {
								EngineLoad_Count = (byte)(EngineLoad_Count + 1);
							}
							else {
								_EngineLoad = value;
								EngineLoad_Count = 0;
							}
						}
						if ((EngineLoad_Count > GoodCount)) {
							_EngineLoad = value;
							EngineLoad_Count = 0;
						}
					}
					J1708.Data.EngineLoad = _EngineLoad;
				}
			}
		}


		/// <summary>
		/// Same short percentage scheme as FanSpeed, bounded by Percent_Max rather than by a torque
		/// limit.
		/// </summary>
		public static short EngineTorque
		{
			set
			{
				if ((App.Settings.Data.IgnoreJ1708Filtering)) {
					J1708.Data.EngineTorque = value;
				}
				else {
					if ((value < 0 || value > Percent_Max)) {
						EngineTorque_Count = 0;
						return;
					}
					if ((J1708.Data.EngineTorque < 0)) {
						_EngineTorque = value;
						EngineTorque_Count = 0;
					}
					else {
						if ((value > (_EngineTorque + Percent_Variance))) {
							EngineTorque_Count = (byte)(EngineTorque_Count + 1);
						}
						else {
							if ((value < (_EngineTorque - Percent_Variance) && value != 0)) {
								EngineTorque_Count = (byte)(EngineTorque_Count + 1);
							}
							else {
								_EngineTorque = value;
								EngineTorque_Count = 0;
							}
						}
						if ((EngineTorque_Count > GoodCount)) {
							_EngineTorque = value;
							EngineTorque_Count = 0;
						}
					}
					J1708.Data.EngineTorque = _EngineTorque;
				}
			}
		}


		/// <summary>
		/// Short-valued, bounded by ActualTorque_Max, with a band of ±ActualTorque_Variance; zero
		/// bypasses the low-side check.
		/// </summary>
		public static short ActualTorque
		{
			set
			{
				if ((App.Settings.Data.IgnoreJ1708Filtering)) {
					J1708.Data.ActualTorque = value;
				}
				else {
					if ((value < 0 || value > ActualTorque_Max)) {
						ActualTorque_Count = 0;
						return;
					}
					if ((J1708.Data.ActualTorque < 0)) {
						_ActualTorque = value;
						ActualTorque_Count = 0;
					}
					else {
						if ((value > (_ActualTorque + ActualTorque_Variance))) {
							ActualTorque_Count = (byte)(ActualTorque_Count + 1);
						}
						else {
							if ((value < (_ActualTorque - ActualTorque_Variance) && value != 0)) {
								ActualTorque_Count = (byte)(ActualTorque_Count + 1);
							}
							else {
								_ActualTorque = value;
								ActualTorque_Count = 0;
							}
						}
						if ((ActualTorque_Count > GoodCount)) {
							_ActualTorque = value;
							ActualTorque_Count = 0;
						}
					}
					J1708.Data.ActualTorque = _ActualTorque;
				}
			}
		}


		/// <summary>
		/// Same short percentage scheme as FanSpeed, including the zero exemption.
		/// </summary>
		public static short RetarderPercent
		{
			set
			{
				if ((App.Settings.Data.IgnoreJ1708Filtering)) {
					J1708.Data.RetarderPercent = value;
				}
				else {
					if ((value < 0 || value > Percent_Max)) {
						RetarderPercent_Count = 0;
						return;
					}
					if ((J1708.Data.RetarderPercent < 0)) {
						_RetarderPercent = value;
						RetarderPercent_Count = 0;
					}
					else {
						if ((value > (_RetarderPercent + Percent_Variance))) {
							RetarderPercent_Count = (byte)(RetarderPercent_Count + 1);
						}
						else {
							if ((value < (_RetarderPercent - Percent_Variance) && value != 0)) {
								RetarderPercent_Count = (byte)(RetarderPercent_Count + 1);
							}
							else {
								_RetarderPercent = value;
								RetarderPercent_Count = 0;
							}
						}
						if ((RetarderPercent_Count > GoodCount)) {
							_RetarderPercent = value;
							RetarderPercent_Count = 0;
						}
					}
					J1708.Data.RetarderPercent = _RetarderPercent;
				}
			}
		}


		/// <summary>
		/// Two-sided pressure band with no zero exemption, published to BrakeAppPressure.
		/// </summary>
		public static float BrakeApplicationPressure
		{
			set
			{
				if ((App.Settings.Data.IgnoreJ1708Filtering)) {
					J1708.Data.BrakeAppPressure = value;
				}
				else {
					if ((value < 0 || value > BrakePressure_Max)) {
						BrakeAppPressure_Count = 0;
						return;
					}
					if ((J1708.Data.BrakeAppPressure < 0)) {
						_BrakeAppPressure = value;
						BrakeAppPressure_Count = 0;
					}
					else {
						if ((value > (_BrakeAppPressure + BrakePressure_Variance))) {
							BrakeAppPressure_Count = (byte)(BrakeAppPressure_Count + 1);
						}
						else {
							if ((value < (_BrakeAppPressure - BrakePressure_Variance))) {
								BrakeAppPressure_Count = (byte)(BrakeAppPressure_Count + 1);
							}
							else {
								_BrakeAppPressure = value;
								BrakeAppPressure_Count = 0;
							}
						}
						if ((BrakeAppPressure_Count > GoodCount)) {
							_BrakeAppPressure = value;
							BrakeAppPressure_Count = 0;
						}
					}
					J1708.Data.BrakeAppPressure = _BrakeAppPressure;
				}
			}
		}


		/// <summary>
		/// Published to BrakePrimaryPressure, with a tighter band than BrakeApplicationPressure.
		/// </summary>
		public static float Brake1AirPressure
		{
			set
			{
				if ((App.Settings.Data.IgnoreJ1708Filtering)) {
					J1708.Data.BrakePrimaryPressure = value;
				}
				else {
					if ((value < 0 || value > BrakePrimaryPressure_Max)) {
						Brake1AirPressure_Count = 0;
						return;
					}
					if ((J1708.Data.BrakePrimaryPressure < 0)) {
						_Brake1AirPressure = value;
						Brake1AirPressure_Count = 0;
					}
					else {
						if ((value > (_Brake1AirPressure + BrakePrimaryPressure_Variance))) {
							Brake1AirPressure_Count = (byte)(Brake1AirPressure_Count + 1);
						}
						else {
							if ((value < (_Brake1AirPressure - BrakePrimaryPressure_Variance))) {
								Brake1AirPressure_Count = (byte)(Brake1AirPressure_Count + 1);
							}
							else {
								_Brake1AirPressure = value;
								Brake1AirPressure_Count = 0;
							}
						}
						if ((Brake1AirPressure_Count > GoodCount)) {
							_Brake1AirPressure = value;
							Brake1AirPressure_Count = 0;
						}
					}
					J1708.Data.BrakePrimaryPressure = _Brake1AirPressure;
				}
			}
		}


		/// <summary>
		/// Mirrors Brake1AirPressure, writing to BrakeSecondaryPressure.
		/// </summary>
		public static float Brake2AirPressure
		{
			set
			{
				if ((App.Settings.Data.IgnoreJ1708Filtering)) {
					J1708.Data.BrakeSecondaryPressure = value;
				}
				else {
					if ((value < 0 || value > BrakeSecondaryPressure_Max)) {
						Brake2AirPressure_Count = 0;
						return;
					}
					if ((J1708.Data.BrakeSecondaryPressure < 0)) {
						_Brake2AirPressure = value;
						Brake2AirPressure_Count = 0;
					}
					else {
						if ((value > (_Brake2AirPressure + BrakeSecondaryPressure_Variance))) {
							Brake2AirPressure_Count = (byte)(Brake2AirPressure_Count + 1);
						}
						else {
							if ((value < (_Brake2AirPressure - BrakeSecondaryPressure_Variance))) {
								Brake2AirPressure_Count = (byte)(Brake2AirPressure_Count + 1);
							}
							else {
								_Brake2AirPressure = value;
								Brake2AirPressure_Count = 0;
							}
						}
						if ((Brake2AirPressure_Count > GoodCount)) {
							_Brake2AirPressure = value;
							Brake2AirPressure_Count = 0;
						}
					}
					J1708.Data.BrakeSecondaryPressure = _Brake2AirPressure;
				}
			}
		}


		/// <summary>
		/// Range check only: there is no baseline, counter or jump check, so every in-range reading
		/// is published at once.
		/// </summary>
		public static short LoResMaxSpeed
		{
			set
			{
				if ((App.Settings.Data.IgnoreJ1708Filtering)) {
					J1708.Data.LoResMaxSpeed = value;
				}
				else {
					// The short is compared with the float Speed_Max, so with the current constant
					// the largest value accepted is 144.
					if ((value < 0 || value > Speed_Max)) {
						return;
					}
					J1708.Data.LoResMaxSpeed = value;
				}
			}
		}


		/// <summary>
		/// Range check only, same as LoResMaxSpeed; every in-range reading is published at once.
		/// </summary>
		public static short CruiseSpeed
		{
			set
			{
				if ((App.Settings.Data.IgnoreJ1708Filtering)) {
					J1708.Data.CruiseSpeed = value;
				}
				else {
					if ((value < 0 || value > Speed_Max)) {
						return;
					}
					J1708.Data.CruiseSpeed = value;
				}
			}
		}


		/// <summary>
		/// Short percentage published to AccPedalPos; a release to zero is accepted at once, while
		/// presses larger than the band are debounced.
		/// </summary>
		public static short AccPedPos
		{
			set
			{
				if ((App.Settings.Data.IgnoreJ1708Filtering)) {
					J1708.Data.AccPedalPos = value;
				}
				else {
					if ((value < 0 || value > Percent_Max)) {
						AccPedPos_Count = 0;
						return;
					}
					if ((J1708.Data.AccPedalPos < 0)) {
						_AccPedPos = value;
						AccPedPos_Count = 0;
					}
					else {
						if ((value > (_AccPedPos + Percent_Variance))) {
							AccPedPos_Count = (byte)(AccPedPos_Count + 1);
						}
						else {
							if ((value < (_AccPedPos - Percent_Variance) && value != 0)) {
								AccPedPos_Count = (byte)(AccPedPos_Count + 1);
							}
							else {
								_AccPedPos = value;
								AccPedPos_Count = 0;
							}
						}
						if ((AccPedPos_Count > GoodCount)) {
							_AccPedPos = value;
							AccPedPos_Count = 0;
						}
					}
					J1708.Data.AccPedalPos = _AccPedPos;
				}
			}
		}

		/// <summary>
		/// Same short percentage scheme as AccPedPos, published to ThrottlePos.
		/// </summary>
		public static short ThrottlePos
		{
			set
			{
				if ((App.Settings.Data.IgnoreJ1708Filtering)) {
					J1708.Data.ThrottlePos = value;
				}
				else {
					if ((value < 0 || value > Percent_Max)) {
						ThrottlePos_Count = 0;
						return;
					}
					if ((J1708.Data.ThrottlePos < 0)) {
						_ThrottlePos = value;
						ThrottlePos_Count = 0;
					}
					else {
						if ((value > (_ThrottlePos + Percent_Variance))) {
							ThrottlePos_Count = (byte)(ThrottlePos_Count + 1);
						}
						else {
							if ((value < (_ThrottlePos - Percent_Variance) && value != 0)) {
								ThrottlePos_Count = (byte)(ThrottlePos_Count + 1);
							}
							else {
								_ThrottlePos = value;
								ThrottlePos_Count = 0;
							}
						}
						if ((ThrottlePos_Count > GoodCount)) {
							_ThrottlePos = value;
							ThrottlePos_Count = 0;
						}
					}
					J1708.Data.ThrottlePos = _ThrottlePos;
				}
			}
		}


		/// <summary>
		/// Two-sided band of ±BatteryVolts_Variance, within 0..BatteryVolts_Max, with no zero
		/// exemption.
		/// </summary>
		public static float BatteryPotential
		{
			set
			{
				if ((App.Settings.Data.IgnoreJ1708Filtering)) {
					J1708.Data.BatteryPotential = value;
				}
				else {
					if ((value < 0 || value > BatteryVolts_Max)) {
						BatteryPotential_Count = 0;
						return;
					}
					if ((J1708.Data.BatteryPotential < 0)) {
						_BatteryPotential = value;
						BatteryPotential_Count = 0;
					}
					else {
						if ((value > (_BatteryPotential + BatteryVolts_Variance))) {
							BatteryPotential_Count = (byte)(BatteryPotential_Count + 1);
						}
						else {
							if ((value < (_BatteryPotential - BatteryVolts_Variance))) {
								BatteryPotential_Count = (byte)(BatteryPotential_Count + 1);
							}
							else {
								_BatteryPotential = value;
								BatteryPotential_Count = 0;
							}
						}
						if ((BatteryPotential_Count > GoodCount)) {
							_BatteryPotential = value;
							BatteryPotential_Count = 0;
						}
					}
					J1708.Data.BatteryPotential = _BatteryPotential;
				}
			}
		}
		#endregion

		/// <summary>
		/// Removes only the first pending entry whose MID matches; any later entries for the same
		/// MID remain in the list.
		/// </summary>
		public static void ClearFaults(J1708.MIDs MID)
		{
			for (int i = 0; i < FaultCodes.Count; i++) {
				// Unboxes a copy into the shared scratch field, overwriting whatever
				// ValidFaultCode last left there.
				FaultCode = (_FaultCode)FaultCodes[i];
				if (FaultCode.MID == (int) MID) {
					// Breaking straight after RemoveAt means the shifted indexes never need to be
					// handled.
					FaultCodes.RemoveAt(i);
					break;
				}
			}
		}

        /// <summary>
        /// Returns true when a fault code passes the J1708 validity checks and, with filtering on,
        /// when this is its third report in a row; otherwise returns false. Trace: the first report
        /// adds the code with Count 0, the second raises it to 1, the third finds Count 1 and
        /// removes it then returns true, and a fourth starts over.
        /// </summary>
        public static bool ValidFaultCode(int MID, int SidPid, int FMI, int Occurrence, bool IsSID, bool IsExpanded)
		{
			// The MID, SID or PID, and FMI checks run before the bypass, so invalid codes are
			// rejected even with filtering off.
			if ((!J1708.IsValidMID(MID)))
				return false;

			if ((IsSID)) {
				if ((!J1708.IsValidFaultSID(MID, SidPid)))
					return false;
			}
			else {
				if ((!J1708.IsValidFaultPID(SidPid)))
					return false;
			}
			if ((!J1708.IsValidFaultFMI(FMI)))
				return false;

			// With filtering off, valid codes are accepted immediately and the pending list is
			// neither read nor changed.
			if ((App.Settings.Data.IgnoreJ1708Filtering)) {
				return true;
			}
			// Count is left to the loop below, because list lookups compare it along with these
			// fields.
			FaultCode.MID = MID;
			FaultCode.SidPid = SidPid;
			FaultCode.FMI = FMI;
			FaultCode.IsSID = IsSID;
			FaultCode.IsExpanded = IsExpanded;
			// Probes for a pending entry at each possible Count, from 0 to 2, since equality
			// includes Count.
			for (int i = 0; i <= 2; i++) {
				FaultCode.Count = i;
				// The entry found is the one whose fields, Count included, equal the probe.
				if (FaultCodes.Contains(FaultCode)) {
					// An entry seen at least twice is removed and the code is accepted.
					if (i >= 1) {
						FaultCodes.Remove(FaultCode);
                        return true;
					}
					else {
						// Items come out of the ArrayList as unboxed copies, so the incremented
						// copy must be stored back at the same index for the change to persist.
						int idx = FaultCodes.IndexOf(FaultCode);
						_FaultCode fc = (_FaultCode)FaultCodes[idx];
						fc.Count++;
						FaultCodes[idx] = fc;
					}
					return false;
				}
			}
			// Count is reset from the loop's last probe value so that a new entry always starts at
			// 0.
			FaultCode.Count = 0;
			FaultCodes.Add(FaultCode);
			return false;
        }
	}
}
