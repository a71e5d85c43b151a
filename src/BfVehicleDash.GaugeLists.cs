/*
 * Keeps a dash's day and night colour names, applies them to gauge controls, and holds the static
 * lists of selectable text gauges, buttons and graphic gauges. ResetColors writes AppColor
 * defaults into Data. ResetGaugeColors copies names from Data into one gauge's TextParameter or
 * GaugeParameter. The Set...Colors methods read the unqualified Day_ or Night_ name members and
 * turn each name into a Color through AppColor.GetDayColor or GetNightColor. When a lookup throws,
 * the setters reset the parameter, retry once and save the dash; GetBackgroundColor saves, retries
 * and falls back to AppColor.DefaultColor. Each method touches only the day set or only the night
 * set, chosen by IsDayColors.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace FennoVan
{
    public partial class BfVehicleDash
    {
        /// <summary>
        /// Restores one mode's colour names in Data to the application defaults, then reloads that
        /// mode. The other mode's names in Data are not touched, so resetting day colours leaves a
        /// customised night scheme as it was.
        /// </summary>
        public void ResetColors(bool IsDayColors)
        {
            if (IsDayColors)
            {
                // GetColorName turns each of the thirteen AppColor gauge constants into the name
                // string that Data stores; the setters further down turn such names back into a
                // Color with GetDayColor or GetNightColor.
                Data.Day_RimColorName = AppColor.GetColorName(AppColor.Day_GaugeRim);
                Data.Day_NameColorName = AppColor.GetColorName(AppColor.Day_GaugeName);
                Data.Day_ValueColorName = AppColor.GetColorName(AppColor.Day_GaugeValue);
                Data.Day_ScaleColorName = AppColor.GetColorName(AppColor.Day_GaugeScale);
                Data.Day_LabelColorName = AppColor.GetColorName(AppColor.Day_GaugeLabel);
                Data.Day_TickColorName = AppColor.GetColorName(AppColor.Day_GaugeTick);
                Data.Day_KnobColorName = AppColor.GetColorName(AppColor.Day_GaugeKnob);
                Data.Day_NeedleColorName = AppColor.GetColorName(AppColor.Day_GaugeNeedle);
                Data.Day_BordersColorName = AppColor.GetColorName(AppColor.Day_GaugeBorders);
                Data.Day_GoodColorName = AppColor.GetColorName(AppColor.Day_GaugeGood);
                Data.Day_WarningColorName = AppColor.GetColorName(AppColor.Day_GaugeWarning);
                Data.Day_ValueWarningColorName = AppColor.GetColorName(AppColor.Day_GaugeValueWarning);
                Data.Day_DangerColorName = AppColor.GetColorName(AppColor.Day_GaugeDanger);
                // The background is not taken from a gauge constant: it is copied as a name from
                // the page background in App.Colors.Data, so after a reset the gauge background
                // matches whatever the page background is at that moment.
                Data.Day_BackgroundColorName = App.Colors.Data.Day_PageBackground;
                // Called only after all fourteen Day_ names are written, so none of them still
                // holds its old value when the reload runs.
                LoadDayColors();
            }
            else
            {
                Data.Night_RimColorName = AppColor.GetColorName(AppColor.Night_GaugeRim);
                Data.Night_NameColorName = AppColor.GetColorName(AppColor.Night_GaugeName);
                Data.Night_ValueColorName = AppColor.GetColorName(AppColor.Night_GaugeValue);
                Data.Night_ScaleColorName = AppColor.GetColorName(AppColor.Night_GaugeScale);
                Data.Night_LabelColorName = AppColor.GetColorName(AppColor.Night_GaugeLabel);
                Data.Night_TickColorName = AppColor.GetColorName(AppColor.Night_GaugeTick);
                Data.Night_KnobColorName = AppColor.GetColorName(AppColor.Night_GaugeKnob);
                Data.Night_NeedleColorName = AppColor.GetColorName(AppColor.Night_GaugeNeedle);
                Data.Night_BordersColorName = AppColor.GetColorName(AppColor.Night_GaugeBorders);
                Data.Night_GoodColorName = AppColor.GetColorName(AppColor.Night_GaugeGood);
                Data.Night_WarningColorName = AppColor.GetColorName(AppColor.Night_GaugeWarning);
                Data.Night_ValueWarningColorName = AppColor.GetColorName(AppColor.Night_GaugeValueWarning);
                Data.Night_DangerColorName = AppColor.GetColorName(AppColor.Night_GaugeDanger);
                // Night counterpart of the page-background copy above; the value is already a
                // name, so no GetColorName call is made.
                Data.Night_BackgroundColorName = App.Colors.Data.Night_PageBackground;
                // Same ordering as the day branch: the night reload runs only once every Night_
                // name in Data has been rewritten.
                LoadNightColors();
            }
        }

        /// <summary>
        /// Copies six dash-level names from Data into one text gauge's parameter for the chosen
        /// mode: name, value, borders, warning, danger and background. The good colour is not among
        /// them, although SetTextColors does apply a GoodColor to the text gauge.
        /// </summary>
        public void ResetGaugeColors(bool IsDayColors, TextParameter TextParameter)
        {
            if (IsDayColors)
            {
                TextParameter.Day_NameColorName = Data.Day_NameColorName;
                TextParameter.Day_ValueColorName = Data.Day_ValueColorName;
                TextParameter.Day_BordersColorName = Data.Day_BordersColorName;
                // A text gauge has a single warning colour, so the parameter's Warning name
                // receives Data's ValueWarning name, not the scale Warning name; SetTextColors
                // maps WarningColor the same way.
                TextParameter.Day_WarningColorName = Data.Day_ValueWarningColorName;
                TextParameter.Day_DangerColorName = Data.Day_DangerColorName;
                // Background is copied for text gauges only; the GaugeParameter overload below has
                // no background or borders name to copy.
                TextParameter.Day_BackgroundColorName = Data.Day_BackgroundColorName;
            }
            else
            {
                TextParameter.Night_NameColorName = Data.Night_NameColorName;
                TextParameter.Night_ValueColorName = Data.Night_ValueColorName;
                TextParameter.Night_BordersColorName = Data.Night_BordersColorName;
                // Same ValueWarning-to-Warning mapping as the day branch.
                TextParameter.Night_WarningColorName = Data.Night_ValueWarningColorName;
                TextParameter.Night_DangerColorName = Data.Night_DangerColorName;
                TextParameter.Night_BackgroundColorName = Data.Night_BackgroundColorName;
            }
        }

        /// <summary>
        /// Graphic-gauge counterpart: copies twelve names, keeping Warning and ValueWarning apart.
        /// It copies neither Borders nor Background, and the linear and circular setters never
        /// apply either of them.
        /// </summary>
        public void ResetGaugeColors(bool IsDayColors, GaugeParameter GaugeParameter)
        {
            if (IsDayColors)
            {
                GaugeParameter.Day_RimColorName = Data.Day_RimColorName;
                GaugeParameter.Day_NameColorName = Data.Day_NameColorName;
                GaugeParameter.Day_ValueColorName = Data.Day_ValueColorName;
                GaugeParameter.Day_ScaleColorName = Data.Day_ScaleColorName;
                GaugeParameter.Day_LabelColorName = Data.Day_LabelColorName;
                GaugeParameter.Day_TickColorName = Data.Day_TickColorName;
                GaugeParameter.Day_KnobColorName = Data.Day_KnobColorName;
                GaugeParameter.Day_NeedleColorName = Data.Day_NeedleColorName;
                GaugeParameter.Day_GoodColorName = Data.Day_GoodColorName;
                GaugeParameter.Day_WarningColorName = Data.Day_WarningColorName;
                // Both warning names are copied separately because SetLinearColors and
                // SetCircularColors give the scale warning band and the value warning their own
                // colours.
                GaugeParameter.Day_ValueWarningColorName = Data.Day_ValueWarningColorName;
                GaugeParameter.Day_DangerColorName = Data.Day_DangerColorName;
            }
            else
            {
                GaugeParameter.Night_RimColorName = Data.Night_RimColorName;
                GaugeParameter.Night_NameColorName = Data.Night_NameColorName;
                GaugeParameter.Night_ValueColorName = Data.Night_ValueColorName;
                GaugeParameter.Night_ScaleColorName = Data.Night_ScaleColorName;
                GaugeParameter.Night_LabelColorName = Data.Night_LabelColorName;
                GaugeParameter.Night_TickColorName = Data.Night_TickColorName;
                GaugeParameter.Night_KnobColorName = Data.Night_KnobColorName;
                GaugeParameter.Night_NeedleColorName = Data.Night_NeedleColorName;
                GaugeParameter.Night_GoodColorName = Data.Night_GoodColorName;
                GaugeParameter.Night_WarningColorName = Data.Night_WarningColorName;
                GaugeParameter.Night_ValueWarningColorName = Data.Night_ValueWarningColorName;
                GaugeParameter.Night_DangerColorName = Data.Night_DangerColorName;
            }
        }

        /// <summary>
        /// Resolves the dash background name for one mode into a Color. If the first lookup throws,
        /// the dash is saved and the method calls itself with TryOnce false. If that second lookup
        /// also throws, its catch returns AppColor.DefaultColor. So there are at most two lookups
        /// and one save, and the caller gets a Color unless Save itself throws, which nothing here
        /// catches.
        /// </summary>
        public async Task<Color> GetBackgroundColor(bool IsDayColors, bool TryOnce = true)
        {
            try
            {
                if (IsDayColors)
                {
                    // Reads the unqualified Day_BackgroundColorName member, not
                    // Data.Day_BackgroundColorName, which is the one ResetColors writes.
                    return await AppColor.GetDayColor(Day_BackgroundColorName);
                }
                else
                {
                    return await AppColor.GetNightColor(Night_BackgroundColorName);
                }
            }
            catch
            {
                if (TryOnce)
                {
                    // Unlike the setters below, this saves before retrying and resets nothing;
                    // nothing in this method changes the background name between the two attempts.
                    await Save("Dash");
                    return await GetBackgroundColor(IsDayColors, false);
                }
                // Reached only on the second attempt, where TryOnce is false; returning here ends
                // the recursion instead of retrying again.
                return AppColor.DefaultColor;
            }
        }

        /// <summary>
        /// Paints seven colours on a text gauge for one mode. Each await sets one property, so if a
        /// lookup throws partway through, the properties set before it keep their new values. With
        /// TryOnce true, a failure copies Data's names into TextParameter, reruns this method with
        /// TryOnce false, and then saves the dash. With TryOnce false, a failure is silently
        /// ignored.
        /// </summary>
        public async Task SetTextColors(bool IsDayColors, BfTextGauge TextGauge, TextParameter TextParameter, bool TryOnce = true)
        {
            try
            {
                if (IsDayColors)
                {
                    TextGauge.NameColor = await AppColor.GetDayColor(Day_NameColorName);
                    TextGauge.ValueColor = await AppColor.GetDayColor(Day_ValueColorName);
                    TextGauge.BordersColor = await AppColor.GetDayColor(Day_BordersColorName);
                    TextGauge.GoodColor = await AppColor.GetDayColor(Day_GoodColorName);
                    // WarningColor comes from the ValueWarning name, matching what
                    // ResetGaugeColors copies into TextParameter.Day_WarningColorName.
                    TextGauge.WarningColor = await AppColor.GetDayColor(Day_ValueWarningColorName);
                    TextGauge.DangerColor = await AppColor.GetDayColor(Day_DangerColorName);
                    // Text gauges are the only gauges here that receive a background colour from
                    // the dash.
                    TextGauge.BackgroundColor = await AppColor.GetDayColor(Day_BackgroundColorName);
                }
                else
                {
                    TextGauge.NameColor = await AppColor.GetNightColor(Night_NameColorName);
                    TextGauge.ValueColor = await AppColor.GetNightColor(Night_ValueColorName);
                    TextGauge.BordersColor = await AppColor.GetNightColor(Night_BordersColorName);
                    TextGauge.GoodColor = await AppColor.GetNightColor(Night_GoodColorName);
                    TextGauge.WarningColor = await AppColor.GetNightColor(Night_ValueWarningColorName);
                    TextGauge.DangerColor = await AppColor.GetNightColor(Night_DangerColorName);
                    TextGauge.BackgroundColor = await AppColor.GetNightColor(Night_BackgroundColorName);
                }
            }
            catch
            {
                if (TryOnce)
                {
                    // TextParameter must not be null on this path, because ResetGaugeColors
                    // dereferences it. The reset runs before the retry, so the parameter holds
                    // Data's names whether or not the retry succeeds.
                    ResetGaugeColors(IsDayColors, TextParameter);
                    // TryOnce is false here, so a failure in this call lands in its own catch and
                    // is swallowed; the recursion cannot go deeper than one level.
                    await SetTextColors(IsDayColors, TextGauge, TextParameter, false);
                    // Runs even when the retry failed, because the retry's exception never
                    // escapes; every first-attempt failure therefore ends in a save.
                    await Save("Dash");
                }
            }
        }

        /// <summary>
        /// This applies nine colours for one mode to a linear gauge. Warning and ValueWarning are
        /// set separately, and there is no rim, knob, needle, border or background.
        /// </summary>
        /// <summary>
        /// The dash's colours on a bar gauge of no dash gauge (the signal page's): it has no
        /// parameter to reset, so it is tried once.
        /// </summary>
        public Task SetLinearColors(bool IsDayColors, BfLinearGauge LinearGauge)
        {
            // The null parameter is harmless only because TryOnce is false: the catch never
            // reaches ResetGaugeColors, which would dereference it. If a lookup fails, the colours
            // already set stay on the gauge and nothing is reset or saved.
            return SetLinearColors(IsDayColors, LinearGauge, null, false);
        }

        /// <summary>
        /// With TryOnce true, a failed lookup copies Data's twelve names into GaugeParameter,
        /// reruns with TryOnce false and then saves the dash. GaugeParameter must be non-null on
        /// that path. Properties set before the failing lookup keep their new values.
        /// </summary>
        public async Task SetLinearColors(bool IsDayColors, BfLinearGauge LinearGauge, GaugeParameter GaugeParameter, bool TryOnce = true)
        {
            try
            {
                if (IsDayColors)
                {
                    LinearGauge.NameColor = await AppColor.GetDayColor(Day_NameColorName);
                    LinearGauge.ValueColor = await AppColor.GetDayColor(Day_ValueColorName);
                    LinearGauge.ScaleColor = await AppColor.GetDayColor(Day_ScaleColorName);
                    LinearGauge.LabelColor = await AppColor.GetDayColor(Day_LabelColorName);
                    LinearGauge.TickColor = await AppColor.GetDayColor(Day_TickColorName);
                    LinearGauge.GoodColor = await AppColor.GetDayColor(Day_GoodColorName);
                    // The scale warning band takes the Warning name, while the next line gives the
                    // value warning the ValueWarning name; the text gauge uses only the latter.
                    LinearGauge.WarningColor = await AppColor.GetDayColor(Day_WarningColorName);
                    LinearGauge.ValueWarningColor = await AppColor.GetDayColor(Day_ValueWarningColorName);
                    LinearGauge.DangerColor = await AppColor.GetDayColor(Day_DangerColorName);
                }
                else
                {
                    LinearGauge.NameColor = await AppColor.GetNightColor(Night_NameColorName);
                    LinearGauge.ValueColor = await AppColor.GetNightColor(Night_ValueColorName);
                    LinearGauge.ScaleColor = await AppColor.GetNightColor(Night_ScaleColorName);
                    LinearGauge.LabelColor = await AppColor.GetNightColor(Night_LabelColorName);
                    LinearGauge.TickColor = await AppColor.GetNightColor(Night_TickColorName);
                    LinearGauge.GoodColor = await AppColor.GetNightColor(Night_GoodColorName);
                    LinearGauge.WarningColor = await AppColor.GetNightColor(Night_WarningColorName);
                    LinearGauge.ValueWarningColor = await AppColor.GetNightColor(Night_ValueWarningColorName);
                    LinearGauge.DangerColor = await AppColor.GetNightColor(Night_DangerColorName);
                }
            }
            catch
            {
                if (TryOnce)
                {
                    ResetGaugeColors(IsDayColors, GaugeParameter);
                    // The second attempt cannot recurse further, and any exception it raises is
                    // swallowed by its own catch, so the save below still runs.
                    await SetLinearColors(IsDayColors, LinearGauge, GaugeParameter, false);
                    await Save("Dash");
                }
            }
        }

        /// <summary>
        /// Applies all twelve names that ResetGaugeColors copies into a GaugeParameter: the linear
        /// gauge's nine plus rim, knob and needle. Failure handling matches SetLinearColors. The
        /// parameter is reset from Data, one retry runs with TryOnce false, and the dash is saved.
        /// Colours assigned before the failing lookup stay applied.
        /// </summary>
        public async Task SetCircularColors(bool IsDayColors, BfCircularGauge CircularGauge, GaugeParameter GaugeParameter, bool TryOnce = true)
        {
            try
            {
                if (IsDayColors)
                {
                    // Rim is assigned first, so a failing rim lookup leaves every other colour of
                    // this gauge unchanged before the retry.
                    CircularGauge.RimColor = await AppColor.GetDayColor(Day_RimColorName);
                    CircularGauge.NameColor = await AppColor.GetDayColor(Day_NameColorName);
                    CircularGauge.ValueColor = await AppColor.GetDayColor(Day_ValueColorName);
                    CircularGauge.ScaleColor = await AppColor.GetDayColor(Day_ScaleColorName);
                    CircularGauge.LabelColor = await AppColor.GetDayColor(Day_LabelColorName);
                    CircularGauge.TickColor = await AppColor.GetDayColor(Day_TickColorName);
                    CircularGauge.KnobColor = await AppColor.GetDayColor(Day_KnobColorName);
                    CircularGauge.NeedleColor = await AppColor.GetDayColor(Day_NeedleColorName);
                    CircularGauge.GoodColor = await AppColor.GetDayColor(Day_GoodColorName);
                    CircularGauge.WarningColor = await AppColor.GetDayColor(Day_WarningColorName);
                    CircularGauge.ValueWarningColor = await AppColor.GetDayColor(Day_ValueWarningColorName);
                    CircularGauge.DangerColor = await AppColor.GetDayColor(Day_DangerColorName);
                }
                else
                {
                    CircularGauge.RimColor = await AppColor.GetNightColor(Night_RimColorName);
                    CircularGauge.NameColor = await AppColor.GetNightColor(Night_NameColorName);
                    CircularGauge.ValueColor = await AppColor.GetNightColor(Night_ValueColorName);
                    CircularGauge.ScaleColor = await AppColor.GetNightColor(Night_ScaleColorName);
                    CircularGauge.LabelColor = await AppColor.GetNightColor(Night_LabelColorName);
                    CircularGauge.TickColor = await AppColor.GetNightColor(Night_TickColorName);
                    CircularGauge.KnobColor = await AppColor.GetNightColor(Night_KnobColorName);
                    CircularGauge.NeedleColor = await AppColor.GetNightColor(Night_NeedleColorName);
                    CircularGauge.GoodColor = await AppColor.GetNightColor(Night_GoodColorName);
                    CircularGauge.WarningColor = await AppColor.GetNightColor(Night_WarningColorName);
                    CircularGauge.ValueWarningColor = await AppColor.GetNightColor(Night_ValueWarningColorName);
                    CircularGauge.DangerColor = await AppColor.GetNightColor(Night_DangerColorName);
                }
            }
            catch
            {
                if (TryOnce)
                {
                    // GaugeParameter must be non-null here, because ResetGaugeColors dereferences
                    // it without a check.
                    ResetGaugeColors(IsDayColors, GaugeParameter);
                    await SetCircularColors(IsDayColors, CircularGauge, GaugeParameter, false);
                    // Saves after the retry whether or not it succeeded, in the same order as the
                    // other two setters.
                    await Save("Dash");
                }
            }
        }

        /// <summary>
        /// Static fields shared by every dash instance; all seven start as empty strings.
        /// </summary>
        public static string DashesAppPath = "";
        public static string TextGaugesPath = "";
        public static string TextGaugesAppPath = "";
        public static string GraphicGaugesPath = "";
        public static string GraphicGaugesAppPath = "";
        public static string GaugesImagePath = "";
        public static string ScreenShotPath = "";

        #region Gauge Text List
        /// <summary>
        /// Thirty-two icon file names, private to the class and ending with NoImage.png. Several
        /// come as state sets, such as RegenNA, RegenActive and RegenInActive, or EngineNA,
        /// EngineGood, EngineWarning and EngineDanger.
        /// </summary>
        static string[] IconList =
        {
            "Trip.png",
            "TPMS.png",
            "Drive.png",
            "Faults.png",
            "Next.png",
            "Prev.png",
            "Home.png",
            "Back.png",
            "Fuel.png",
            "Close.png",
            "Dimmer.png",
            "NightMode.png",
            "TripReset.png",
            "CruiseDay.png",
            "CruiseNight.png",
            "BrakeLightOn.png",
            "BrakeLightOff.png",
            "RegenNA.png",
            "RegenActive.png",
            "RegenInActive.png",
            "RetarderNA.png",
            "RetarderEngaged.png",
            "RetarderDisengaged.png",
            "EngineNA.png",
            "EngineGood.png",
            "EngineWarning.png",
            "EngineDanger.png",
            "TiresNA.png",
            "TiresGood.png",
            "TiresWarning.png",
            "TiresDanger.png",
            "NoImage.png"
        };

        /// <summary>
        /// Display names for text gauges. They are read from Language.Base once, when the static
        /// fields are initialised, so later changes to those strings do not reach this array. The
        /// 82 entries are not in TextOrder's sequence: index 3 is TripDistance here but FuelRate in
        /// TextOrder, so the two arrays can't be paired by position. This array also has a Button
        /// name, which TextOrder has no entry for, and DistanceRemaining where TextOrder has
        /// DistanceToEmpty.
        /// </summary>
        public static string[] TextNames =
        {
            Language.Base.Gauges_RPM,
            Language.Base.Gauges_Speedometer,
            Language.Base.Gauges_Odometer,
            Language.Base.Gauges_TripDistance,
            Language.Base.Gauges_FuelLevel,
            Language.Base.Gauges_DistanceRemaining,
            Language.Base.Gauges_CruiseState,
            Language.Base.Gauges_CruiseControl,
            Language.Base.Gauges_CruiseSetSpeed,
            Language.Base.Gauges_CurrentGear,
            Language.Base.Gauges_FuelTank1,
            Language.Base.Gauges_FuelTank2,
            Language.Base.Gauges_DefLevel,
            Language.Base.Gauges_Battery,
            Language.Base.Gauges_OilTemp,
            Language.Base.Gauges_CoolantTemp,
            Language.Base.Gauges_ExhaustTemp,
            Language.Base.Gauges_TransTemp,
            Language.Base.Gauges_OilPressure,
            Language.Base.Gauges_IntakePressure,
            Language.Base.Gauges_AirPressure1,
            Language.Base.Gauges_AirPressure2,
            Language.Base.Gauges_OutsideTemp,
            Language.Base.Gauges_BarPressure,
            Language.Base.Gauges_EngineStatus,
            Language.Base.Gauges_LocalTime,
            Language.Base.Gauges_HomeTime,
            Language.Base.Gauges_DualTime,
            Language.Base.Gauges_FuelRemaining,
            Language.Base.Gauges_FanState,
            Language.Base.Gauges_FuelUsed,
            Language.Base.Gauges_AvgFuelEcon,
            Language.Base.Gauges_InstFuelEcon,
            Language.Base.Gauges_TripFuelEcon,
            Language.Base.Gauges_EngineLoad,
            Language.Base.Gauges_EngineTorque,
            Language.Base.Gauges_DriverTorque,
            Language.Base.Gauges_IntakeTemp,
            Language.Base.Gauges_TotalHours,
            Language.Base.Gauges_SelectedGear,
            Language.Base.Gauges_CoolantLevel,
            Language.Base.Gauges_TripFuelUsed,
            Language.Base.Gauges_FanSpeed,
            Language.Base.Gauges_BrakeAppPressure,
            Language.Base.Gauges_FuelRate,
            Language.Base.Gauges_CoolantPressure,
            Language.Base.Gauges_RetarderTemp,
            Language.Base.Gauges_RetarderPercent,
            Language.Base.Gauges_TPMS,
            Language.Base.Gauges_Map,
            Language.Base.Gauges_Direction,
            Language.Base.Gauges_Elevation,
            Language.Base.Gauges_DefTemp,
            Language.Base.Gauges_DefConcentration,
            Language.Base.Gauges_Compass,
            Language.Base.Gauges_DPFIntakeTemp,
            Language.Base.Gauges_DPFExhaustTemp,
            Language.Base.Gauges_Text,
            Language.Base.Gauges_Button,
            Language.Base.Gauges_FuelPressure,
            Language.Base.Gauges_RegenState,
            Language.Base.Gauges_TripMeter,
            Language.Base.Gauges_TripDefUsed,
            Language.Base.Gauges_TripDefEcon,
            Language.Base.Gauges_DefUsed,
            Language.Base.Gauges_DefEconomy,
            Language.Base.Gauges_DefRemaining,
            Language.Base.Gauges_DefDistRemaining,
            Language.Base.Gauges_InputBuffer,
            Language.Base.Gauges_HoursRemaining,
            Language.Base.Gauges_Throttle,
            Language.Base.Gauges_AccelPedal,
            Language.Base.Gauges_BrakePedal,
            Language.Base.Gauges_DPFIntakePressure,
            Language.Base.Gauges_TireTemp,
            Language.Base.Gauges_TirePressure,
            Language.Base.Gauges_TripDistRemaining,
            Language.Base.Gauges_TripDefDistRemaining,
            Language.Base.Gauges_CrankcasePressure,
            Language.Base.Gauges_RetarderState,
            Language.Base.Gauges_MilesCounter,
            Language.Base.Gauges_HoursCounter
        };

        /// <summary>
        /// Text gauge types in a grouped order of 81 entries, with related readings side by side:
        /// fuel values follow Odometer, CoolantTemp through RetarderTemp form the temperature run,
        /// OilPressure through BarPressure the pressures, then DEF, DPF, trip, tyre, navigation and
        /// time values, ending with InputBuffer and Text.
        /// </summary>
        public static TextTypes[] TextOrder =
        {
            TextTypes.RPM,
            TextTypes.Speedometer,
            TextTypes.Odometer,
            TextTypes.FuelRate,
            TextTypes.FuelLevel,
            TextTypes.FuelTank1,
            TextTypes.FuelTank2,
            TextTypes.FuelUsed,
            TextTypes.InstFuelEcon,
            TextTypes.AvgFuelEcon,
            TextTypes.FuelRemaining,
            TextTypes.DistanceToEmpty,
            TextTypes.HoursRemaining,
            TextTypes.FanState,
            TextTypes.FanSpeed,
            TextTypes.EngineLoad,
            TextTypes.EngineTorque,
            TextTypes.DriverTorque,
            TextTypes.EngineStatus,
            TextTypes.Battery,
            TextTypes.TotalHours,
            TextTypes.CruiseState,
            TextTypes.CruiseControl,
            TextTypes.CruiseSetSpeed,
            TextTypes.CurrentGear,
            TextTypes.SelectedGear,
            TextTypes.CoolantLevel,
            TextTypes.CoolantTemp,
            TextTypes.OilTemp,
            TextTypes.IntakeTemp,
            TextTypes.ExhaustTemp,
            TextTypes.TransTemp,
            TextTypes.OutsideTemp,
            TextTypes.RetarderTemp,
            TextTypes.RetarderPercent,
            TextTypes.RetarderState,
            TextTypes.OilPressure,
            TextTypes.FuelPressure,
            TextTypes.IntakePressure,
            TextTypes.CrankcasePressure,
            TextTypes.CoolantPressure,
            TextTypes.BrakeAppPressure,
            TextTypes.AirPressure1,
            TextTypes.AirPressure2,
            TextTypes.BarPressure,
            TextTypes.Throttle,
            TextTypes.AccelPedal,
            TextTypes.BrakePedal,
            TextTypes.DefTemp,
            TextTypes.DefLevel,
            TextTypes.DefUsed,
            TextTypes.DefEconomy,
            TextTypes.DefRemaining,
            TextTypes.DefDistRemaining,
            TextTypes.DefConcentration,
            TextTypes.DPFIntakeTemp,
            TextTypes.DPFExhaustTemp,
            TextTypes.DPFIntakePressure,
            TextTypes.RegenState,
            TextTypes.TripMeter,
            TextTypes.TripDistance,
            TextTypes.TripFuelUsed,
            TextTypes.TripDefUsed,
            TextTypes.TripFuelEcon,
            TextTypes.TripDefEcon,
            TextTypes.TripDistRemaining,
            TextTypes.TripDefDistRemaining,
            TextTypes.Map,
            TextTypes.TPMS,
            TextTypes.TireTemp,
            TextTypes.TirePressure,
            TextTypes.Compass,
            TextTypes.Direction,
            TextTypes.Elevation,
            TextTypes.LocalTime,
            TextTypes.HomeTime,
            TextTypes.DualTime,
            TextTypes.MilesCounter,
            TextTypes.HoursCounter,
            TextTypes.InputBuffer,
            TextTypes.Text
        };
        #endregion

        #region Gauge Button List
        /// <summary>
        /// Thirteen button display names, read once from Language.Base like TextNames. The first
        /// four are Dimmer, NightMode, FuelFillUp and TripReset, while ButtonOrder starts
        /// FuelFillUp, TripReset, Dimmer and NightMode. From index 4 (BackPage) through index 12
        /// (CloseApp), the two arrays agree position by position.
        /// </summary>
        public static string[] ButtonNames =
        {
            Language.Base.Gauges_Dimmer,
            Language.Base.Gauges_NightMode,
            Language.Base.Gauges_FuelFillUp,
            Language.Base.Gauges_TripReset,
            Language.Base.Gauges_BackPage,
            Language.Base.Gauges_NextPage,
            Language.Base.Gauges_PrevPage,
            Language.Base.Gauges_HomePage,
            Language.Base.Gauges_TripPage,
            Language.Base.Gauges_DrivePage,
            Language.Base.Gauges_FaultsPage,
            Language.Base.Gauges_TPMSPage,
            Language.Base.Gauges_CloseApp
        };

        /// <summary>
        /// Same thirteen button types as ButtonNames, with the fuel fill-up and trip reset actions
        /// placed ahead of the display-brightness pair.
        /// </summary>
        public static ButtonTypes[] ButtonOrder =
        {
            ButtonTypes.FuelFillUp,
            ButtonTypes.TripReset,
            ButtonTypes.Dimmer,
            ButtonTypes.NightMode,
            ButtonTypes.BackPage,
            ButtonTypes.NextPage,
            ButtonTypes.PrevPage,
            ButtonTypes.HomePage,
            ButtonTypes.TripPage,
            ButtonTypes.DrivePage,
            ButtonTypes.FaultsPage,
            ButtonTypes.TPMSPage,
            ButtonTypes.CloseApp
        };
        #endregion

        #region Gauges List
        /// <summary>
        /// Forty display names for graphic gauges, each also present in TextNames. State, time,
        /// trip, gear and cruise readings are left out, while Compass and the counters are kept.
        /// Index 2 is FuelLevel here but EngineLoad in GaugeOrder; only RPM and Speedometer at the
        /// start, Battery at index 6, and MilesCounter, HoursCounter and InputBuffer at indices 37
        /// to 39 line up.
        /// </summary>
        public static string[] GaugeNames =
        {
            Language.Base.Gauges_RPM,
            Language.Base.Gauges_Speedometer,
            Language.Base.Gauges_FuelLevel,
            Language.Base.Gauges_FuelTank1,
            Language.Base.Gauges_FuelTank2,
            Language.Base.Gauges_DefLevel,
            Language.Base.Gauges_Battery,
            Language.Base.Gauges_OilTemp,
            Language.Base.Gauges_CoolantTemp,
            Language.Base.Gauges_ExhaustTemp,
            Language.Base.Gauges_TransTemp,
            Language.Base.Gauges_OilPressure,
            Language.Base.Gauges_IntakePressure,
            Language.Base.Gauges_AirPressure1,
            Language.Base.Gauges_AirPressure2,
            Language.Base.Gauges_OutsideTemp,
            Language.Base.Gauges_BarPressure,
            Language.Base.Gauges_EngineLoad,
            Language.Base.Gauges_EngineTorque,
            Language.Base.Gauges_DriverTorque,
            Language.Base.Gauges_IntakeTemp,
            Language.Base.Gauges_CoolantLevel,
            Language.Base.Gauges_FanSpeed,
            Language.Base.Gauges_BrakeAppPressure,
            Language.Base.Gauges_CoolantPressure,
            Language.Base.Gauges_RetarderTemp,
            Language.Base.Gauges_RetarderPercent,
            Language.Base.Gauges_DefTemp,
            Language.Base.Gauges_DefConcentration,
            Language.Base.Gauges_Compass,
            Language.Base.Gauges_DPFIntakeTemp,
            Language.Base.Gauges_DPFExhaustTemp,
            Language.Base.Gauges_FuelPressure,
            Language.Base.Gauges_Throttle,
            Language.Base.Gauges_AccelPedal,
            Language.Base.Gauges_DPFIntakePressure,
            Language.Base.Gauges_CrankcasePressure,
            Language.Base.Gauges_MilesCounter,
            Language.Base.Gauges_HoursCounter,
            Language.Base.Gauges_InputBuffer
        };

        /// <summary>
        /// The same forty gauge types as GaugeNames, ordered as engine readings first, then fuel
        /// and coolant level, temperatures, retarder percent, pressures, pedals, DEF, DPF, Compass,
        /// the two counters and InputBuffer last.
        /// </summary>
        public static GaugeTypes[] GaugeOrder =
        {
            GaugeTypes.RPM,
            GaugeTypes.Speedometer,
            GaugeTypes.EngineLoad,
            GaugeTypes.EngineTorque,
            GaugeTypes.DriverTorque,
            GaugeTypes.FanSpeed,
            GaugeTypes.Battery,
            GaugeTypes.FuelLevel,
            GaugeTypes.FuelTank1,
            GaugeTypes.FuelTank2,
            GaugeTypes.CoolantLevel,
            GaugeTypes.OilTemp,
            GaugeTypes.CoolantTemp,
            GaugeTypes.IntakeTemp,
            GaugeTypes.ExhaustTemp,
            GaugeTypes.TransTemp,
            GaugeTypes.OutsideTemp,
            GaugeTypes.RetarderTemp,
            GaugeTypes.RetarderPercent,
            GaugeTypes.OilPressure,
            GaugeTypes.FuelPressure,
            GaugeTypes.IntakePressure,
            GaugeTypes.CrankcasePressure,
            GaugeTypes.CoolantPressure,
            GaugeTypes.BrakeAppPressure,
            GaugeTypes.AirPressure1,
            GaugeTypes.AirPressure2,
            GaugeTypes.DPFIntakePressure,
            GaugeTypes.BarPressure,
            GaugeTypes.Throttle,
            GaugeTypes.AccelPedal,
            GaugeTypes.DefTemp,
            GaugeTypes.DefLevel,
            GaugeTypes.DefConcentration,
            GaugeTypes.DPFIntakeTemp,
            GaugeTypes.DPFExhaustTemp,
            GaugeTypes.Compass,
            GaugeTypes.MilesCounter,
            GaugeTypes.HoursCounter,
            GaugeTypes.InputBuffer
        };
        #endregion
    }
}
