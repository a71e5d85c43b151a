/*
 * Filters raw vehicle readings one signal at a time before they reach the shared J1587.Data
 * record. Each static write-only property range-checks the incoming value and compares it with the
 * last value it accepted for that signal. A jump larger than that signal's band is only passed on
 * once enough out-of-band readings arrive in a row; until then J1587.Data is rewritten with the
 * last accepted value. The last value and run counter for each signal live in private static
 * fields, so their state carries from call to call for the whole process. When
 * AppData.Storage.Data.IgnoreJ1587Filtering is true, every property copies its value straight
 * through and leaves that state untouched.
 */
namespace FennoVan
{
	/// <summary>
	/// Holds no instance state and exposes setters only; the filtered result of each setter is read
	/// back from J1587.Data, where it is stored.
	/// </summary>
	public class J1587Filter
	{
		/// <summary>
		/// Band is 100 either side of the last accepted value, with an exception for 0. Example:
		/// last accepted 800, readings 1200, 1210, 1190 give counts 1, 2, 3, so J1587.Data.RPM
		/// stays 800 for two calls and becomes 1190 on the third. A reading of 850 at any point in
		/// that run would be accepted at once and clear the count.
		/// </summary>
		public static short RPM
		{
			set
			{
                // With filtering switched off the value is stored as given, even if negative or
                // above 5000, and neither _RPM nor RPM_Count changes. When filtering is switched
                // back on, the next reading is compared with whatever _RPM held before.
                if (AppData.Storage.Data.IgnoreJ1587Filtering)
                {
                    J1587.Data.RPM = value;
                }
                else
                {
                    // Readings outside 0 to 5000 are discarded without touching J1587.Data.RPM,
                    // and the run counter is cleared, so an out-of-range reading breaks a run of
                    // outliers. Against a last value of 800, readings 1500, 9000, 1500 count 1,
                    // then 0, then 1.
                    if (value < 0 || value > 5000)
                    {
                        RPM_Count = 0;
                        return;
                    }
                    // A negative value already stored in J1587.Data.RPM makes this reading the new
                    // baseline with no band check. The test is on the shared record, not on _RPM,
                    // which starts at 0. If the record is not negative on the first call, early
                    // readings are judged against 0, so a first reading of 1500 is only stored on
                    // the third such reading in a row.
                    if (J1587.Data.RPM < 0)
                    {
                        _RPM = value;
                        RPM_Count = 0;
                    }
                    else
                    {
                        // Out-of-band readings in either direction share one counter, so the run
                        // need not repeat the same value. Against 800, readings 1500, 300, 2000
                        // also reach a count of 3, and 2000 is accepted.
                        if (value > _RPM + 100)
                        {
                            RPM_Count++;
                        }
                        else if (value < _RPM - 100 && value != 0)
                        {
                            RPM_Count++;
                        }
                        else
                        {
                            // Reached for readings within 100 of _RPM and for any reading of
                            // exactly 0, which the preceding test exempts. A drop from 1500
                            // straight to 0 is therefore accepted on the first reading, while a
                            // rise from 0 to 800 is still treated as an outlier.
                            _RPM = value;
                            RPM_Count = 0;
                        }
                        // The limit test follows the band test, so the third consecutive outlier
                        // is the one accepted. Clearing the count centres the next band on that
                        // value, and RPM_Count never exceeds 3.
                        if (RPM_Count > 2)
                        {
                            _RPM = value;
                            RPM_Count = 0;
                        }
                    }
                    // Runs for every in-range reading, outlier or not. An outlier leaves _RPM
                    // unchanged, so this rewrites the previous accepted value and also replaces
                    // any other value placed in J1587.Data.RPM since the last call.
                    J1587.Data.RPM = _RPM;
                }
			}
		}

		/// <summary>
		/// Same scheme as RPM with a band of 5 and a range of 0 to 160. Example: last accepted 60,
		/// a reading of 64 is taken at once, a reading of 70 is held back until two more
		/// out-of-band readings follow, and a reading of 0 is taken at once.
		/// </summary>
		public static short Speed
		{
			set
			{
                if (AppData.Storage.Data.IgnoreJ1587Filtering)
                {
                    J1587.Data.Speed = value;
                }
                else
                {
                    // Out-of-range readings leave J1587.Data.Speed as it was and clear
                    // Speed_Count, so they interrupt any run of outliers.
                    if (value < 0 || value > 160)
                    {
                        Speed_Count = 0;
                        return;
                    }
                    // Seeds _Speed from the reading when the stored speed is negative. _Speed
                    // itself starts at 0, so without a negative stored value the first moving
                    // readings are judged against 0.
                    if (J1587.Data.Speed < 0)
                    {
                        _Speed = value;
                        Speed_Count = 0;
                    }
                    else
                    {
                        if (value > _Speed + 5)
                        {
                            Speed_Count++;
                        }
                        else if (value < _Speed - 5 && value != 0)
                        {
                            Speed_Count++;
                        }
                        else
                        {
                            // The value != 0 exemption above lands here, so a stop is shown on the
                            // first zero reading whatever the previous speed. A value exactly 5
                            // above or below the last one is still inside the band because both
                            // tests are strict.
                            _Speed = value;
                            Speed_Count = 0;
                        }
                        // With the limit of 2, the third outlier in a row replaces _Speed. Against
                        // 60, readings 90, 91, 92 leave 60 stored twice and then store 92.
                        if (Speed_Count > 2)
                        {
                            _Speed = value;
                            Speed_Count = 0;
                        }
                    }
                    J1587.Data.Speed = _Speed;
                }
			}
		}

		/// <summary>
		/// Treated as a value that only grows: a reading is accepted at once only if it is no lower
		/// than the last accepted one and at most 2 above it. Example: last 1000, then 1001.5 is
		/// accepted, 1003 is counted, and 999.9 is counted too, since any decrease is an outlier
		/// here.
		/// </summary>
		public static float Distance
		{
			set
			{
                if (AppData.Storage.Data.IgnoreJ1587Filtering)
                {
                    J1587.Data.LoResDistance = value;
                }
                else
                {
                    // Readings above 4828032 or below 0 are dropped and the run counter cleared,
                    // leaving LoResDistance unchanged.
                    if (value < 0 || value > 4828032)
                    {
                        Distance_Count = 0;
                        return;
                    }
                    // A negative stored LoResDistance lets the next in-range reading become the
                    // baseline directly. Since _Distance starts at 0, a first reading such as 5000
                    // against a non-negative record is an outlier and is stored only on the third
                    // such reading in a row.
                    if (J1587.Data.LoResDistance < 0)
                    {
                        _Distance = value;
                        Distance_Count = 0;
                    }
                    else
                    {
                        // This property has no zero exemption, so a reading of 0 after a positive
                        // distance is an outlier like any other decrease.
                        if (value > _Distance + 2)
                        {
                            Distance_Count++;
                        }
                        else if (value < _Distance)
                        {
                            Distance_Count++;
                        }
                        else
                        {
                            _Distance = value;
                            Distance_Count = 0;
                        }
                        // Accepting the third outlier lets the filter follow a reset or a large
                        // jump. Readings 0, 0, 0 after 1000 leave 1000 stored twice and then store
                        // 0, after which small increments from 0 are accepted normally.
                        if (Distance_Count > 2)
                        {
                            _Distance = value;
                            Distance_Count = 0;
                        }
                    }
                    // Written on each in-range filtered call, so after one
                    // J1587.Data.LoResDistance holds the last accepted value.
                    J1587.Data.LoResDistance = _Distance;
                }
			}
		}

		/// <summary>
		/// Same monotonic scheme as Distance, applied to LoResOdometer with its own state. Example:
		/// last 250000, a reading of 250001 is accepted, 250010 is counted, and a decrease to
		/// 249999 is also counted.
		/// </summary>
		public static float Odometer
		{
			set
			{
                if (AppData.Storage.Data.IgnoreJ1587Filtering)
                {
                    J1587.Data.LoResOdometer = value;
                }
                else
                {
                    // Shares the bounds used by Distance, 0 to 4828032; out-of-range readings
                    // change nothing but the counter.
                    if (value < 0 || value > 4828032)
                    {
                        Odometer_Count = 0;
                        return;
                    }
                    // Seeding from a negative stored odometer skips both the band test and the
                    // decrease test, so any in-range value is taken, even one lower than
                    // _Odometer.
                    if (J1587.Data.LoResOdometer < 0)
                    {
                        _Odometer = value;
                        Odometer_Count = 0;
                    }
                    else
                    {
                        // A value equal to _Odometer, or up to 2 above it, falls through to the
                        // else branch; equality counts as in-band because the decrease test uses a
                        // strict less-than.
                        if (value > _Odometer + 2)
                        {
                            Odometer_Count++;
                        }
                        else if (value < _Odometer)
                        {
                            Odometer_Count++;
                        }
                        else
                        {
                            _Odometer = value;
                            Odometer_Count = 0;
                        }
                        // Upward jumps and decreases share the counter, so after 250000 a mixed
                        // run of 260000, 100, 260000 still accepts the third reading.
                        if (Odometer_Count > 2)
                        {
                            _Odometer = value;
                            Odometer_Count = 0;
                        }
                    }
                    J1587.Data.LoResOdometer = _Odometer;
                }
			}
		}

		/// <summary>
		/// Monotonic scheme with a tighter band of 1 and an upper bound of 122400. Example: last
		/// 5000.0, then 5000.9 is accepted, while 5001.5 is counted and so is 4999.0.
		/// </summary>
		public static float TotalHours
		{
			set
			{
                if (AppData.Storage.Data.IgnoreJ1587Filtering)
                {
                    J1587.Data.TotalHours = value;
                }
                else
                {
                    // Out-of-range hour readings are ignored and clear the counter, so they are
                    // neither shown nor counted toward a run of outliers.
                    if (value < 0 || value > 122400)
                    {
                        TotalHours_Count = 0;
                        return;
                    }
                    if (J1587.Data.TotalHours < 0)
                    {
                        _TotalHours = value;
                        TotalHours_Count = 0;
                    }
                    else
                    {
                        // Steady steps of at most 1 each pass on the first try. A reading that
                        // advances by more than 1 between calls is held back until the third
                        // out-of-band reading in a row.
                        if (value > _TotalHours + 1)
                        {
                            TotalHours_Count++;
                        }
                        else if (value < _TotalHours)
                        {
                            TotalHours_Count++;
                        }
                        else
                        {
                            _TotalHours = value;
                            TotalHours_Count = 0;
                        }
                        if (TotalHours_Count > 2)
                        {
                            _TotalHours = value;
                            TotalHours_Count = 0;
                        }
                    }
                    J1587.Data.TotalHours = _TotalHours;
                }
			}
		}

		/// <summary>
		/// Same scheme as TotalHours, using its own state: band 1 above, no tolerance below, upper
		/// bound 54400. Example: last 1200.0, then 1200.5 is accepted; 1202 followed by 1203 and
		/// 1204 leaves 1200.5 stored twice and then stores 1204.
		/// </summary>
		public static float IdleHours
		{
			set
			{
                if (AppData.Storage.Data.IgnoreJ1587Filtering)
                {
                    J1587.Data.IdleHours = value;
                }
                else
                {
                    // Rejection clears IdleHours_Count and returns before the shared record is
                    // written.
                    if (value < 0 || value > 54400)
                    {
                        IdleHours_Count = 0;
                        return;
                    }
                    if (J1587.Data.IdleHours < 0)
                    {
                        _IdleHours = value;
                        IdleHours_Count = 0;
                    }
                    else
                    {
                        if (value > _IdleHours + 1)
                        {
                            IdleHours_Count++;
                        }
                        else if (value < _IdleHours)
                        {
                            IdleHours_Count++;
                        }
                        else
                        {
                            _IdleHours = value;
                            IdleHours_Count = 0;
                        }
                        if (IdleHours_Count > 2)
                        {
                            _IdleHours = value;
                            IdleHours_Count = 0;
                        }
                    }
                    J1587.Data.IdleHours = _IdleHours;
                }
			}
		}

		/// <summary>
		/// Monotonic scheme with a band of 4 above the last accepted value and an upper bound of
		/// 3785411. Example: last 10000, then 10003.5 is accepted, 10005 is counted, and 9999 is
		/// counted.
		/// </summary>
		public static float NormalFuelUsed
		{
			set
			{
                if (AppData.Storage.Data.IgnoreJ1587Filtering)
                {
                    J1587.Data.NormalFuelUsed = value;
                }
                else
                {
                    if (value < 0 || value > 3785411)
                    {
                        NormalFuelUsed_Count = 0;
                        return;
                    }
                    if (J1587.Data.NormalFuelUsed < 0)
                    {
                        _NormalFuelUsed = value;
                        NormalFuelUsed_Count = 0;
                    }
                    else
                    {
                        // Steps of up to 4 pass at once. Anything larger, or any decrease, must
                        // arrive three times in a row as an outlier before it replaces
                        // _NormalFuelUsed.
                        if (value > _NormalFuelUsed + 4)
                        {
                            NormalFuelUsed_Count++;
                        }
                        else if (value < _NormalFuelUsed)
                        {
                            NormalFuelUsed_Count++;
                        }
                        else
                        {
                            _NormalFuelUsed = value;
                            NormalFuelUsed_Count = 0;
                        }
                        if (NormalFuelUsed_Count > 2)
                        {
                            _NormalFuelUsed = value;
                            NormalFuelUsed_Count = 0;
                        }
                    }
                    J1587.Data.NormalFuelUsed = _NormalFuelUsed;
                }
			}
		}

		/// <summary>
		/// Same rules as NormalFuelUsed, with its own state and an upper bound of 113562: band 4
		/// above, none below.
		/// </summary>
		public static float IdleFuelUsed
		{
			set
			{
                if (AppData.Storage.Data.IgnoreJ1587Filtering)
                {
                    J1587.Data.IdleFuelUsed = value;
                }
                else
                {
                    if (value < 0 || value > 113562)
                    {
                        IdleFuelUsed_Count = 0;
                        return;
                    }
                    if (J1587.Data.IdleFuelUsed < 0)
                    {
                        _IdleFuelUsed = value;
                        IdleFuelUsed_Count = 0;
                    }
                    else
                    {
                        // Example: last 500, then 503 is accepted. Then 510, 511, 512 each exceed
                        // 507, so 503 is stored twice and 512 on the third reading.
                        if (value > _IdleFuelUsed + 4)
                        {
                            IdleFuelUsed_Count++;
                        }
                        else if (value < _IdleFuelUsed)
                        {
                            IdleFuelUsed_Count++;
                        }
                        else
                        {
                            _IdleFuelUsed = value;
                            IdleFuelUsed_Count = 0;
                        }
                        if (IdleFuelUsed_Count > 2)
                        {
                            _IdleFuelUsed = value;
                            IdleFuelUsed_Count = 0;
                        }
                    }
                    J1587.Data.IdleFuelUsed = _IdleFuelUsed;
                }
			}
		}

		/// <summary>
		/// Two-sided band of 12 with the zero exemption and a range of 0 to 113. Example: last 20,
		/// then 30 is accepted, 40 is counted, 5 is counted, and 0 is accepted at once.
		/// </summary>
		public static float FuelRate
		{
			set
			{
                if (AppData.Storage.Data.IgnoreJ1587Filtering)
                {
                    J1587.Data.FuelRate = value;
                }
                else
                {
                    if (value < 0 || value > 113)
                    {
                        FuelRate_Count = 0;
                        return;
                    }
                    if (J1587.Data.FuelRate < 0)
                    {
                        _FuelRate = value;
                        FuelRate_Count = 0;
                    }
                    else
                    {
                        if (value > _FuelRate + 12)
                        {
                            FuelRate_Count++;
                        }
                        else if (value < _FuelRate - 12 && value != 0)
                        {
                            FuelRate_Count++;
                        }
                        else
                        {
                            // Exactly 0 lands here regardless of the previous rate, so the stored
                            // rate can fall to 0 in one reading. A rise from 0 by more than 12
                            // still needs three readings in a row.
                            _FuelRate = value;
                            FuelRate_Count = 0;
                        }
                        if (FuelRate_Count > 2)
                        {
                            _FuelRate = value;
                            FuelRate_Count = 0;
                        }
                    }
                    J1587.Data.FuelRate = _FuelRate;
                }
			}
		}

		/// <summary>
		/// Band of 1 either side, with no zero exemption and a range of 0 to 35. Unlike the other
		/// signals, the run limit is 10, so eleven out-of-band readings in a row are needed before
		/// a jump is accepted.
		/// </summary>
		public static float InstFuelEcon
		{
			set
			{
                if (AppData.Storage.Data.IgnoreJ1587Filtering)
                {
                    J1587.Data.InstFuelEcon = value;
                }
                else
                {
                    if (value < 0 || value > 35)
                    {
                        InstFuelEcon_Count = 0;
                        return;
                    }
                    if (J1587.Data.InstFuelEcon < 0)
                    {
                        _InstFuelEcon = value;
                        InstFuelEcon_Count = 0;
                    }
                    else
                    {
                        // Example: against a last value of 7.0, readings of 7.8 or 6.2 would each
                        // be accepted, while 8.5 and 5.5 would each be counted. A reading of 0
                        // also counts, since this property has no zero exemption.
                        if (value > _InstFuelEcon + 1)
                        {
                            InstFuelEcon_Count++;
                        }
                        else if (value < _InstFuelEcon - 1)
                        {
                            InstFuelEcon_Count++;
                        }
                        else
                        {
                            _InstFuelEcon = value;
                            InstFuelEcon_Count = 0;
                        }
                        // The count runs from 1 to 11, and the eleventh outlier is accepted and
                        // the counter cleared, so InstFuelEcon_Count stays at most 11. One in-band
                        // reading anywhere in the run resets it to 0.
                        if (InstFuelEcon_Count > 10)
                        {
                            _InstFuelEcon = value;
                            InstFuelEcon_Count = 0;
                        }
                    }
                    J1587.Data.InstFuelEcon = _InstFuelEcon;
                }
			}
		}

		/// <summary>
		/// Stores into J1587.Data.InternalAvgFuelEcon in both branches, and the negative seed check
		/// reads that same field. Band of 1 either side, no zero exemption.
		/// </summary>
		public static float AvgFuelEcon
		{
			set
			{
                if (AppData.Storage.Data.IgnoreJ1587Filtering)
                {
                    J1587.Data.InternalAvgFuelEcon = value;
                }
                else
                {
                    // Readings above 6 or below 0 are discarded here, even though InstFuelEcon
                    // accepts values up to 35.
                    if (value < 0 || value > 6)
                    {
                        AvgFuelEcon_Count = 0;
                        return;
                    }
                    if (J1587.Data.InternalAvgFuelEcon < 0)
                    {
                        _AvgFuelEcon = value;
                        AvgFuelEcon_Count = 0;
                    }
                    else
                    {
                        // Example: last 4.0, then readings 5.5, 5.6, 5.7 each exceed 5.0, so 4.0
                        // is stored twice and 5.7 on the third. A reading of 3.2 in that run would
                        // instead have been accepted and reset the count.
                        if (value > _AvgFuelEcon + 1)
                        {
                            AvgFuelEcon_Count++;
                        }
                        else if (value < _AvgFuelEcon - 1)
                        {
                            AvgFuelEcon_Count++;
                        }
                        else
                        {
                            _AvgFuelEcon = value;
                            AvgFuelEcon_Count = 0;
                        }
                        if (AvgFuelEcon_Count > 2)
                        {
                            _AvgFuelEcon = value;
                            AvgFuelEcon_Count = 0;
                        }
                    }
                    J1587.Data.InternalAvgFuelEcon = _AvgFuelEcon;
                }
			}
		}

		/// <summary>
		/// Range 0 to 100, band 1 either side, with the zero exemption. Example: last 50, then 50.8
		/// is accepted, 48 is counted, and 0 is accepted immediately.
		/// </summary>
		public static float FuelLevel
		{
			set
			{
				if (AppData.Storage.Data.IgnoreJ1587Filtering)
				{
					J1587.Data.PrimaryFuelLevel = value;
				}
				else
				{

					if (value < 0 || value > 100)
					{
						FuelLevel_Count = 0;
						return;
					}
					if (J1587.Data.PrimaryFuelLevel < 0)
					{
						_FuelLevel = value;
						FuelLevel_Count = 0;
					}
					else
					{
						if (value > _FuelLevel + 1)
						{
							FuelLevel_Count++;
						}
						else if (value < _FuelLevel - 1 && value != 0)
						{
							FuelLevel_Count++;
						}
						else
						{
							// Exactly 0 reaches this branch from any previous level. Once the
							// level is 0, a refill reading of 60 is an upward outlier and is shown
							// only on the third such reading in a row.
							_FuelLevel = value;
							FuelLevel_Count = 0;
						}
						if (FuelLevel_Count > 2)
						{
							_FuelLevel = value;
							FuelLevel_Count = 0;
						}
					}
					J1587.Data.PrimaryFuelLevel = _FuelLevel;
				}
			}
		}

		/// <summary>
		/// Range 0 to 120 with a band of 2 either side and no zero exemption. Example: last 90,
		/// then 91.5 is accepted, 93 is counted, and 87 is counted.
		/// </summary>
		public static float OilTemp
		{
			set
			{
                if (AppData.Storage.Data.IgnoreJ1587Filtering)
                {
                    J1587.Data.OilTemp = value;
                }
                else
                {
                    // Negative readings are dropped here, so with filtering on this setter never
                    // stores a negative OilTemp; only the passthrough branch above can.
                    if (value < 0 || value > 120)
                    {
                        OilTemp_Count = 0;
                        return;
                    }
                    if (J1587.Data.OilTemp < 0)
                    {
                        _OilTemp = value;
                        OilTemp_Count = 0;
                    }
                    else
                    {
                        if (value > _OilTemp + 2)
                        {
                            OilTemp_Count++;
                        }
                        else if (value < _OilTemp - 2)
                        {
                            OilTemp_Count++;
                        }
                        else
                        {
                            _OilTemp = value;
                            OilTemp_Count = 0;
                        }
                        if (OilTemp_Count > 2)
                        {
                            _OilTemp = value;
                            OilTemp_Count = 0;
                        }
                    }
                    J1587.Data.OilTemp = _OilTemp;
                }
			}
		}

		/// <summary>
		/// Range 0 to 140 with a wide band of 35 either side. Example: last 100, then 130 is
		/// accepted, 136 is counted, and 60 is counted.
		/// </summary>
		public static float CoolantPressure
		{
			set
			{
                if (AppData.Storage.Data.IgnoreJ1587Filtering)
                {
                    J1587.Data.CoolantPressure = value;
                }
                else
                {
                    if (value < 0 || value > 140)
                    {
                        CoolantPressure_Count = 0;
                        return;
                    }
                    if (J1587.Data.CoolantPressure < 0)
                    {
                        _CoolantPressure = value;
                        CoolantPressure_Count = 0;
                    }
                    else
                    {
                        // Readings above 140 are rejected before this test, so an upward outlier
                        // is only possible while _CoolantPressure is below 105.
                        if (value > _CoolantPressure + 35)
                        {
                            CoolantPressure_Count++;
                        }
                        else if (value < _CoolantPressure - 35)
                        {
                            CoolantPressure_Count++;
                        }
                        else
                        {
                            _CoolantPressure = value;
                            CoolantPressure_Count = 0;
                        }
                        if (CoolantPressure_Count > 2)
                        {
                            _CoolantPressure = value;
                            CoolantPressure_Count = 0;
                        }
                    }
                    J1587.Data.CoolantPressure = _CoolantPressure;
                }
			}
		}

		/// <summary>
		/// Same band and range as OilTemp, 2 either side and 0 to 120, with separate state.
		/// </summary>
		public static float TransTemp
		{
			set
			{
                if (AppData.Storage.Data.IgnoreJ1587Filtering)
                {
                    J1587.Data.TransTemp = value;
                }
                else
                {
                    if (value < 0 || value > 120)
                    {
                        TransTemp_Count = 0;
                        return;
                    }
                    if (J1587.Data.TransTemp < 0)
                    {
                        _TransTemp = value;
                        TransTemp_Count = 0;
                    }
                    else
                    {
                        // Example: last 70, then 72 is accepted because both tests are strict,
                        // while 72.5 would be counted.
                        if (value > _TransTemp + 2)
                        {
                            TransTemp_Count++;
                        }
                        else if (value < _TransTemp - 2)
                        {
                            TransTemp_Count++;
                        }
                        else
                        {
                            _TransTemp = value;
                            TransTemp_Count = 0;
                        }
                        if (TransTemp_Count > 2)
                        {
                            _TransTemp = value;
                            TransTemp_Count = 0;
                        }
                    }
                    J1587.Data.TransTemp = _TransTemp;
                }
			}
		}

		/// <summary>
		/// Band of 2 either side, with a range of 0 to 100.
		/// </summary>
		public static float IntakeTemp
		{
			set
			{
                if (AppData.Storage.Data.IgnoreJ1587Filtering)
                {
                    J1587.Data.IntakeTemp = value;
                }
                else
                {
                    // Readings above 100 are rejected here, even though OilTemp and TransTemp
                    // accept values up to 120.
                    if (value < 0 || value > 100)
                    {
                        IntakeTemp_Count = 0;
                        return;
                    }
                    if (J1587.Data.IntakeTemp < 0)
                    {
                        _IntakeTemp = value;
                        IntakeTemp_Count = 0;
                    }
                    else
                    {
                        // Example: last 30, then 31 is accepted and 25 is counted. Three readings
                        // of 25 in a row store 25 on the third.
                        if (value > _IntakeTemp + 2)
                        {
                            IntakeTemp_Count++;
                        }
                        else if (value < _IntakeTemp - 2)
                        {
                            IntakeTemp_Count++;
                        }
                        else
                        {
                            _IntakeTemp = value;
                            IntakeTemp_Count = 0;
                        }
                        if (IntakeTemp_Count > 2)
                        {
                            _IntakeTemp = value;
                            IntakeTemp_Count = 0;
                        }
                    }
                    J1587.Data.IntakeTemp = _IntakeTemp;
                }
			}
		}

		/// <summary>
		/// Range 0 to 690 with a band of 35 either side. Example: last 300, then 330 is accepted,
		/// 340 is counted, and 250 is counted.
		/// </summary>
		public static float OilPressure
		{
			set
			{
                if (AppData.Storage.Data.IgnoreJ1587Filtering)
                {
                    J1587.Data.OilPressure = value;
                }
                else
                {
                    if (value < 0 || value > 690)
                    {
                        OilPressure_Count = 0;
                        return;
                    }
                    if (J1587.Data.OilPressure < 0)
                    {
                        _OilPressure = value;
                        OilPressure_Count = 0;
                    }
                    else
                    {
                        // There is no zero exemption here, so a drop from 300 to 0 is an outlier
                        // and is shown only on the third out-of-band reading in a row.
                        if (value > _OilPressure + 35)
                        {
                            OilPressure_Count++;
                        }
                        else if (value < _OilPressure - 35)
                        {
                            OilPressure_Count++;
                        }
                        else
                        {
                            _OilPressure = value;
                            OilPressure_Count = 0;
                        }
                        if (OilPressure_Count > 2)
                        {
                            _OilPressure = value;
                            OilPressure_Count = 0;
                        }
                    }
                    J1587.Data.OilPressure = _OilPressure;
                }
			}
		}

		/// <summary>
		/// Range 0 to 350, band 35 either side. Example: last 100, then 120 is accepted; 200, 210,
		/// 220 leave 120 stored twice and store 220 on the third.
		/// </summary>
		public static float IntakePressure
		{
			set
			{
                if (AppData.Storage.Data.IgnoreJ1587Filtering)
                {
                    J1587.Data.IntakePressure = value;
                }
                else
                {
                    if (value < 0 || value > 350)
                    {
                        IntakePressure_Count = 0;
                        return;
                    }
                    if (J1587.Data.IntakePressure < 0)
                    {
                        _IntakePressure = value;
                        IntakePressure_Count = 0;
                    }
                    else
                    {
                        if (value > _IntakePressure + 35)
                        {
                            IntakePressure_Count++;
                        }
                        else if (value < _IntakePressure - 35)
                        {
                            IntakePressure_Count++;
                        }
                        else
                        {
                            _IntakePressure = value;
                            IntakePressure_Count = 0;
                        }
                        if (IntakePressure_Count > 2)
                        {
                            _IntakePressure = value;
                            IntakePressure_Count = 0;
                        }
                    }
                    J1587.Data.IntakePressure = _IntakePressure;
                }
			}
		}

		/// <summary>
		/// Range 0 to 110 with band 35 either side, so upward outliers are possible only while
		/// _BarPressure is below 75.
		/// </summary>
		public static float BarPressure
		{
			set
			{
                if (AppData.Storage.Data.IgnoreJ1587Filtering)
                {
                    J1587.Data.BarPressure = value;
                }
                else
                {
                    if (value < 0 || value > 110)
                    {
                        BarPressure_Count = 0;
                        return;
                    }
                    if (J1587.Data.BarPressure < 0)
                    {
                        _BarPressure = value;
                        BarPressure_Count = 0;
                    }
                    else
                    {
                        // Example: last 90, then 60 is accepted since it lies within 35; only a
                        // reading under 55 counts as a low outlier.
                        if (value > _BarPressure + 35)
                        {
                            BarPressure_Count++;
                        }
                        else if (value < _BarPressure - 35)
                        {
                            BarPressure_Count++;
                        }
                        else
                        {
                            _BarPressure = value;
                            BarPressure_Count = 0;
                        }
                        if (BarPressure_Count > 2)
                        {
                            _BarPressure = value;
                            BarPressure_Count = 0;
                        }
                    }
                    J1587.Data.BarPressure = _BarPressure;
                }
			}
		}

		/// <summary>
		/// Range 0 to 100, band 1 either side, no zero exemption. Example: last 80, then 80.5 is
		/// accepted, 82 is counted, and 0 is counted, unlike FuelLevel, where 0 is taken at once.
		/// </summary>
		public static float CoolantLevel
		{
			set
			{
                if (AppData.Storage.Data.IgnoreJ1587Filtering)
                {
                    J1587.Data.CoolantLevel = value;
                }
                else
                {
                    if (value < 0 || value > 100)
                    {
                        CoolantLevel_Count = 0;
                        return;
                    }
                    if (J1587.Data.CoolantLevel < 0)
                    {
                        _CoolantLevel = value;
                        CoolantLevel_Count = 0;
                    }
                    else
                    {
                        if (value > _CoolantLevel + 1)
                        {
                            CoolantLevel_Count++;
                        }
                        else if (value < _CoolantLevel - 1)
                        {
                            CoolantLevel_Count++;
                        }
                        else
                        {
                            _CoolantLevel = value;
                            CoolantLevel_Count = 0;
                        }
                        if (CoolantLevel_Count > 2)
                        {
                            _CoolantLevel = value;
                            CoolantLevel_Count = 0;
                        }
                    }
                    J1587.Data.CoolantLevel = _CoolantLevel;
                }
			}
		}

		/// <summary>
		/// Same limits as OilTemp, a range of 0 to 120 and a band of 2 either side, with its own
		/// state.
		/// </summary>
		public static float CoolantTemp
		{
			set
			{
                if (AppData.Storage.Data.IgnoreJ1587Filtering)
                {
                    J1587.Data.CoolantTemp = value;
                }
                else
                {
                    if (value < 0 || value > 120)
                    {
                        CoolantTemp_Count = 0;
                        return;
                    }
                    if (J1587.Data.CoolantTemp < 0)
                    {
                        _CoolantTemp = value;
                        CoolantTemp_Count = 0;
                    }
                    else
                    {
                        // Example: last 85, then 88 is counted. Three readings of 88 in a row
                        // leave 85 stored twice and then store 88, after which 89 and 90 are each
                        // accepted.
                        if (value > _CoolantTemp + 2)
                        {
                            CoolantTemp_Count++;
                        }
                        else if (value < _CoolantTemp - 2)
                        {
                            CoolantTemp_Count++;
                        }
                        else
                        {
                            _CoolantTemp = value;
                            CoolantTemp_Count = 0;
                        }
                        if (CoolantTemp_Count > 2)
                        {
                            _CoolantTemp = value;
                            CoolantTemp_Count = 0;
                        }
                    }
                    J1587.Data.CoolantTemp = _CoolantTemp;
                }
			}
		}

		/// <summary>
		/// Range 0 to 100, band 1 either side, with the zero exemption. Since value and _PctLoad
		/// are shorts, _PctLoad + 1 is computed as an int and cannot overflow. Example: last 40,
		/// then 41 is accepted, 43 is counted, and 0 is accepted.
		/// </summary>
		public static short PctLoad
		{
			set
			{
                if (AppData.Storage.Data.IgnoreJ1587Filtering)
                {
                    J1587.Data.PctLoad = value;
                }
                else
                {
                    if (value < 0 || value > 100)
                    {
                        PctLoad_Count = 0;
                        return;
                    }
                    if (J1587.Data.PctLoad < 0)
                    {
                        _PctLoad = value;
                        PctLoad_Count = 0;
                    }
                    else
                    {
                        if (value > _PctLoad + 1)
                        {
                            PctLoad_Count++;
                        }
                        else if (value < _PctLoad - 1 && value != 0)
                        {
                            PctLoad_Count++;
                        }
                        else
                        {
                            _PctLoad = value;
                            PctLoad_Count = 0;
                        }
                        if (PctLoad_Count > 2)
                        {
                            _PctLoad = value;
                            PctLoad_Count = 0;
                        }
                    }
                    J1587.Data.PctLoad = _PctLoad;
                }
			}
		}

		/// <summary>
		/// Same rules as PctLoad, with separate state.
		/// </summary>
		public static short PctTorque
		{
			set
			{
                if (AppData.Storage.Data.IgnoreJ1587Filtering)
                {
                    J1587.Data.PctTorque = value;
                }
                else
                {
                    if (value < 0 || value > 100)
                    {
                        PctTorque_Count = 0;
                        return;
                    }
                    if (J1587.Data.PctTorque < 0)
                    {
                        _PctTorque = value;
                        PctTorque_Count = 0;
                    }
                    else
                    {
                        // Example: last 40, then readings 39, 38, 37 are each accepted, since
                        // every step is within 1 of the previous accepted value. A gradual fall is
                        // followed exactly, while a single jump from 40 to 37 is counted.
                        if (value > _PctTorque + 1)
                        {
                            PctTorque_Count++;
                        }
                        else if (value < _PctTorque - 1 && value != 0)
                        {
                            PctTorque_Count++;
                        }
                        else
                        {
                            _PctTorque = value;
                            PctTorque_Count = 0;
                        }
                        if (PctTorque_Count > 2)
                        {
                            _PctTorque = value;
                            PctTorque_Count = 0;
                        }
                    }
                    J1587.Data.PctTorque = _PctTorque;
                }
			}
		}

		/// <summary>
		/// Stores into J1587.Data.BrakeApplicationPressure but keeps its state in the fields named
		/// BrakeAppPressure. Range 0 to 690, band 35 either side, no zero exemption.
		/// </summary>
		public static float BrakeApplicationPressure
		{
			set
			{
                if (AppData.Storage.Data.IgnoreJ1587Filtering)
                {
                    J1587.Data.BrakeApplicationPressure = value;
                }
                else
                {
                    if (value < 0 || value > 690)
                    {
                        BrakeAppPressure_Count = 0;
                        return;
                    }
                    if (J1587.Data.BrakeApplicationPressure < 0)
                    {
                        _BrakeAppPressure = value;
                        BrakeAppPressure_Count = 0;
                    }
                    else
                    {
                        // Example: last 0, then readings 200, 210, 205 leave 0 stored twice and
                        // store 205 on the third. A reading of 30 would have been accepted
                        // instead.
                        if (value > _BrakeAppPressure + 35)
                        {
                            BrakeAppPressure_Count++;
                        }
                        else if (value < _BrakeAppPressure - 35)
                        {
                            BrakeAppPressure_Count++;
                        }
                        else
                        {
                            _BrakeAppPressure = value;
                            BrakeAppPressure_Count = 0;
                        }
                        if (BrakeAppPressure_Count > 2)
                        {
                            _BrakeAppPressure = value;
                            BrakeAppPressure_Count = 0;
                        }
                    }
                    J1587.Data.BrakeApplicationPressure = _BrakeAppPressure;
                }
			}
		}

		/// <summary>
		/// Range 0 to 1034, band 35 either side. Example: last 800, then 830 is accepted, 900 is
		/// counted, and 700 is counted.
		/// </summary>
		public static float Brake1AirPressure
		{
			set
			{
                if (AppData.Storage.Data.IgnoreJ1587Filtering)
                {
                    J1587.Data.Brake1AirPressure = value;
                }
                else
                {
                    if (value < 0 || value > 1034)
                    {
                        Brake1AirPressure_Count = 0;
                        return;
                    }
                    if (J1587.Data.Brake1AirPressure < 0)
                    {
                        _Brake1AirPressure = value;
                        Brake1AirPressure_Count = 0;
                    }
                    else
                    {
                        if (value > _Brake1AirPressure + 35)
                        {
                            Brake1AirPressure_Count++;
                        }
                        else if (value < _Brake1AirPressure - 35)
                        {
                            Brake1AirPressure_Count++;
                        }
                        else
                        {
                            _Brake1AirPressure = value;
                            Brake1AirPressure_Count = 0;
                        }
                        if (Brake1AirPressure_Count > 2)
                        {
                            _Brake1AirPressure = value;
                            Brake1AirPressure_Count = 0;
                        }
                    }
                    J1587.Data.Brake1AirPressure = _Brake1AirPressure;
                }
			}
		}

		/// <summary>
		/// Same limits as Brake1AirPressure but with its own _Brake2AirPressure and counter, so a
		/// run of outliers on one signal does not affect the other.
		/// </summary>
		public static float Brake2AirPressure
		{
			set
			{
                if (AppData.Storage.Data.IgnoreJ1587Filtering)
                {
                    J1587.Data.Brake2AirPressure = value;
                }
                else
                {
                    if (value < 0 || value > 1034)
                    {
                        Brake2AirPressure_Count = 0;
                        return;
                    }
                    if (J1587.Data.Brake2AirPressure < 0)
                    {
                        _Brake2AirPressure = value;
                        Brake2AirPressure_Count = 0;
                    }
                    else
                    {
                        if (value > _Brake2AirPressure + 35)
                        {
                            Brake2AirPressure_Count++;
                        }
                        else if (value < _Brake2AirPressure - 35)
                        {
                            Brake2AirPressure_Count++;
                        }
                        else
                        {
                            _Brake2AirPressure = value;
                            Brake2AirPressure_Count = 0;
                        }
                        if (Brake2AirPressure_Count > 2)
                        {
                            _Brake2AirPressure = value;
                            Brake2AirPressure_Count = 0;
                        }
                    }
                    J1587.Data.Brake2AirPressure = _Brake2AirPressure;
                }
			}
		}

		/// <summary>
		/// Range check only: any reading from 0 to 160 is stored at once with no band or counter,
		/// and out-of-range readings leave the stored value unchanged.
		/// </summary>
		public static short LoResMaxSpeed
		{
			set
			{
                if (AppData.Storage.Data.IgnoreJ1587Filtering)
                {
                    J1587.Data.LoResMaxSpeed = value;
                }
                else
                {
                    // There is no counter to reset because this property keeps no filter state.
                    if (value < 0 || value > 160)
                    {
                        return;
                    }
                    J1587.Data.LoResMaxSpeed = value;
                }
			}
		}

		/// <summary>
		/// Same as LoResMaxSpeed: readings from 0 to 160 go into CruiseSpeed unfiltered, and others
		/// are dropped.
		/// </summary>
		public static short CruiseSpeed
		{
			set
			{
                if (AppData.Storage.Data.IgnoreJ1587Filtering)
                {
                    J1587.Data.CruiseSpeed = value;
                }
                else
                {
                    if (value < 0 || value > 160)
                    {
                        return;
                    }
                    J1587.Data.CruiseSpeed = value;
                }
			}
		}

		/// <summary>
		/// Range 0 to 100 with a band of 10 either side and the zero exemption. Example: last 20,
		/// then 28 is accepted, 35 is counted, and a release to 0 is accepted at once.
		/// </summary>
		public static short AccPedPos
		{
			set
			{
                if (AppData.Storage.Data.IgnoreJ1587Filtering)
                {
                    J1587.Data.AccPedPos = value;
                }
                else
                {
                    if (value < 0 || value > 100)
                    {
                        AccPedPos_Count = 0;
                        return;
                    }
                    if (J1587.Data.AccPedPos < 0)
                    {
                        _AccPedPos = value;
                        AccPedPos_Count = 0;
                    }
                    else
                    {
                        // Upward jumps larger than 10 are shown only on the third reading: 20
                        // followed by 60, 62, 65 stores 20, 20 and then 65.
                        if (value > _AccPedPos + 10)
                        {
                            AccPedPos_Count++;
                        }
                        else if (value < _AccPedPos - 10 && value != 0)
                        {
                            AccPedPos_Count++;
                        }
                        else
                        {
                            _AccPedPos = value;
                            AccPedPos_Count = 0;
                        }
                        if (AccPedPos_Count > 2)
                        {
                            _AccPedPos = value;
                            AccPedPos_Count = 0;
                        }
                    }
                    J1587.Data.AccPedPos = _AccPedPos;
                }
			}
		}

		/// <summary>
		/// Same rules as AccPedPos, applied to ThrottlePos with its own state.
		/// </summary>
		public static short ThrottlePos
		{
			set
			{
                if (AppData.Storage.Data.IgnoreJ1587Filtering)
                {
                    J1587.Data.ThrottlePos = value;
                }
                else
                {
                    if (value < 0 || value > 100)
                    {
                        ThrottlePos_Count = 0;
                        return;
                    }
                    if (J1587.Data.ThrottlePos < 0)
                    {
                        _ThrottlePos = value;
                        ThrottlePos_Count = 0;
                    }
                    else
                    {
                        // Example: each compared with a last value of 50, a reading of 45 would be
                        // accepted, 35 counted, and 0 accepted at once because of the zero
                        // exemption.
                        if (value > _ThrottlePos + 10)
                        {
                            ThrottlePos_Count++;
                        }
                        else if (value < _ThrottlePos - 10 && value != 0)
                        {
                            ThrottlePos_Count++;
                        }
                        else
                        {
                            _ThrottlePos = value;
                            ThrottlePos_Count = 0;
                        }
                        if (ThrottlePos_Count > 2)
                        {
                            _ThrottlePos = value;
                            ThrottlePos_Count = 0;
                        }
                    }
                    J1587.Data.ThrottlePos = _ThrottlePos;
                }
			}
		}

		/// <summary>
		/// Range 0 to 20, band 1 either side, no zero exemption. Example: last 13.8, then 14.5 is
		/// accepted and 12.5 is counted. A sudden 0 is counted as well and is shown only as the
		/// third outlier in a row.
		/// </summary>
		public static float BatteryPotential
		{
			set
			{
                if (AppData.Storage.Data.IgnoreJ1587Filtering)
                {
                    J1587.Data.BatteryPotential = value;
                }
                else
                {
                    if (value < 0 || value > 20)
                    {
                        BatteryPotential_Count = 0;
                        return;
                    }
                    if (J1587.Data.BatteryPotential < 0)
                    {
                        _BatteryPotential = value;
                        BatteryPotential_Count = 0;
                    }
                    else
                    {
                        if (value > _BatteryPotential + 1)
                        {
                            BatteryPotential_Count++;
                        }
                        else if (value < _BatteryPotential - 1)
                        {
                            BatteryPotential_Count++;
                        }
                        else
                        {
                            _BatteryPotential = value;
                            BatteryPotential_Count = 0;
                        }
                        if (BatteryPotential_Count > 2)
                        {
                            _BatteryPotential = value;
                            BatteryPotential_Count = 0;
                        }
                    }
                    J1587.Data.BatteryPotential = _BatteryPotential;
                }
			}
		}

		/// <summary>
		/// Filter state, one pair per filtered signal: a byte run counter and the last accepted
		/// value, typed like its property. A counter is cleared as soon as it passes its limit, so
		/// it peaks at 3, or 11 for InstFuelEcon, and a byte is enough. All values start at 0,
		/// which serves as the reference until a negative stored value seeds a signal or a run of
		/// outliers replaces it.
		/// </summary>
		private static byte RPM_Count = 0;
		private static short _RPM = 0;
		private static byte Speed_Count = 0;
		private static short _Speed = 0;
		private static byte Distance_Count = 0;
		private static float _Distance = 0;
		private static byte Odometer_Count = 0;
		private static float _Odometer = 0;
		private static byte TotalHours_Count = 0;
		private static float _TotalHours = 0;
		private static byte IdleHours_Count = 0;
		private static float _IdleHours = 0;
		private static byte NormalFuelUsed_Count = 0;
		private static float _NormalFuelUsed = 0;
		private static byte IdleFuelUsed_Count = 0;
		private static float _IdleFuelUsed = 0;
		private static byte FuelRate_Count = 0;
		private static float _FuelRate = 0;
		/// <summary>
		/// Reaches 11 before it is cleared, because InstFuelEcon uses a limit of 10 rather than 2.
		/// </summary>
		private static byte InstFuelEcon_Count = 0;
		private static float _InstFuelEcon = 0;
		private static byte AvgFuelEcon_Count = 0;
		private static float _AvgFuelEcon = 0;
		private static byte FuelLevel_Count = 0;
		private static float _FuelLevel = 0;
		private static byte OilTemp_Count = 0;
		private static float _OilTemp = 0;
		private static byte CoolantPressure_Count = 0;
		private static float _CoolantPressure = 0;
		private static byte TransTemp_Count = 0;
		private static float _TransTemp = 0;
		private static byte IntakeTemp_Count = 0;
		private static float _IntakeTemp = 0;
		private static byte OilPressure_Count = 0;
		private static float _OilPressure = 0;
		private static byte IntakePressure_Count = 0;
		private static float _IntakePressure = 0;
		private static byte BarPressure_Count = 0;
		private static float _BarPressure = 0;
		private static byte CoolantLevel_Count = 0;
		private static float _CoolantLevel = 0;
		private static byte CoolantTemp_Count = 0;
		private static float _CoolantTemp = 0;
		private static byte PctLoad_Count = 0;
		private static short _PctLoad = 0;
		private static byte PctTorque_Count = 0;
		private static short _PctTorque = 0;
		/// <summary>
		/// State for the BrakeApplicationPressure property despite the shorter name.
		/// </summary>
		private static byte BrakeAppPressure_Count = 0;
		private static float _BrakeAppPressure = 0;
		private static byte Brake1AirPressure_Count = 0;
		private static float _Brake1AirPressure = 0;
		private static byte Brake2AirPressure_Count = 0;
		private static float _Brake2AirPressure = 0;
		private static byte AccPedPos_Count = 0;
		private static short _AccPedPos = 0;
		private static byte ThrottlePos_Count = 0;
		private static short _ThrottlePos = 0;
		private static byte BatteryPotential_Count = 0;
		private static float _BatteryPotential = 0;
	}
}
