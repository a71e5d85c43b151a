/*
 * Feeds the dashboard gauges their live readings and manages the colour names they draw with. One
 * lookup turns a gauge type into a current vehicle or GPS value, and another turns a text type
 * into a time. ResetIconImages restores default icons, and SetSnapAbsoluteXY aligns a position to
 * the layout grid. The colour methods move day and night colour names between AppColor defaults,
 * the shared Data store, this dash's own fields and per-gauge TextParameter or GaugeParameter
 * objects. LoadColors fills the dash's fields, UpdateColors writes them back out, and the async
 * overloads then repaint one gauge.
 */
using System;
using System.Threading.Tasks;

namespace FennoVan {
    public partial class BfVehicleDash {
        /// <summary>
        /// Picks the time a text gauge shows. HomeTime always comes from Helper.GetHomeTime, and
        /// LocalTime comes from converting the current UTC instant to local time. DualTime switches
        /// between those two on ShowHomeTime, so a caller alternates them by flipping that flag.
        /// Any other text type falls back to DateTime.Now, which is also local time, so types
        /// without a clock of their own still get a value instead of an exception.
        /// </summary>
        public DateTime GetTextTimeData(TextTypes TextType, bool ShowHomeTime = false) {
            switch (TextType) {
                case TextTypes.HomeTime: return Helper.GetHomeTime();
                case TextTypes.LocalTime: return DateTime.UtcNow.ToLocalTime();
                case TextTypes.DualTime: return ShowHomeTime ? Helper.GetHomeTime() : DateTime.UtcNow.ToLocalTime();
                default: return DateTime.Now;
            }
        }

        /// <summary>
        /// Returns the current reading a linear gauge should display, chosen only by its GaugeType.
        /// Nearly every case reads a property of App.Vehicle. Several names differ between the
        /// gauge type and the property it reads: FuelTank1 reads PrimaryFuelLevel, AirPressure2
        /// reads BrakeSecondaryPressure, OutsideTemp reads AmbientTemp and MilesCounter reads
        /// OdometerDistance. Check this mapping before renaming either side.
        /// </summary>
        public float GetLinearData(BfLinearGauge LinearGauge) {
            switch (LinearGauge.GaugeType) {
                case GaugeTypes.RPM: return App.Vehicle.RPM;
                case GaugeTypes.Speedometer: return App.Vehicle.Speed;
                case GaugeTypes.MilesCounter: return App.Vehicle.OdometerDistance;
                case GaugeTypes.FanSpeed: return App.Vehicle.FanSpeed;
                case GaugeTypes.EngineLoad: return App.Vehicle.EngineLoad;
                case GaugeTypes.EngineTorque: return App.Vehicle.EngineTorque;
                case GaugeTypes.DriverTorque: return App.Vehicle.DriverTorque;
                case GaugeTypes.CoolantLevel: return App.Vehicle.CoolantLevel;
                case GaugeTypes.FuelLevel: return App.Vehicle.FuelLevel;
                case GaugeTypes.FuelTank1: return App.Vehicle.PrimaryFuelLevel;
                case GaugeTypes.FuelTank2: return App.Vehicle.SecondaryFuelLevel;
                case GaugeTypes.DefLevel: return App.Vehicle.DefLevel;
                case GaugeTypes.Battery: return App.Vehicle.BatteryPotential;
                case GaugeTypes.CoolantTemp: return App.Vehicle.CoolantTemp;
                case GaugeTypes.OilTemp: return App.Vehicle.OilTemp;
                case GaugeTypes.TransTemp: return App.Vehicle.TransTemp;
                case GaugeTypes.ExhaustTemp: return App.Vehicle.ExhaustTemp;
                case GaugeTypes.IntakeTemp: return App.Vehicle.IntakeTemp;
                case GaugeTypes.OutsideTemp: return App.Vehicle.AmbientTemp;
                case GaugeTypes.DefTemp: return App.Vehicle.DefTemp;
                case GaugeTypes.DPFIntakeTemp: return App.Vehicle.DPFIntakeTemp;
                case GaugeTypes.DPFExhaustTemp: return App.Vehicle.DPFExhaustTemp;
                case GaugeTypes.RetarderTemp: return App.Vehicle.RetarderTemp;
                case GaugeTypes.RetarderPercent: return App.Vehicle.RetarderPercent;
                case GaugeTypes.OilPressure: return App.Vehicle.OilPressure;
                case GaugeTypes.FuelPressure: return App.Vehicle.FuelPressure;
                case GaugeTypes.IntakePressure: return App.Vehicle.IntakePressure;
                case GaugeTypes.CoolantPressure: return App.Vehicle.CoolantPressure;
                case GaugeTypes.CrankcasePressure: return App.Vehicle.CrankcasePressure;
                case GaugeTypes.BrakeAppPressure: return App.Vehicle.BrakeAppPressure;
                case GaugeTypes.AirPressure1: return App.Vehicle.BrakePrimaryPressure;
                case GaugeTypes.AirPressure2: return App.Vehicle.BrakeSecondaryPressure;
                case GaugeTypes.DPFIntakePressure: return App.Vehicle.DPFIntakePressure;
                case GaugeTypes.BarPressure: return App.Vehicle.BarPressure;
                case GaugeTypes.HoursCounter: return App.Vehicle.TotalHours;
                case GaugeTypes.DefConcentration: return App.Vehicle.DefConcentration;
                case GaugeTypes.Throttle: return App.Vehicle.ThrottlePos;
                case GaugeTypes.AccelPedal: return App.Vehicle.AccPedPos;
                // Compass is the one case read from App.GPS rather than App.Vehicle.
                case GaugeTypes.Compass: return App.GPS.Heading;
                // InputBuffer has no live source and always yields 25.
                case GaugeTypes.InputBuffer: return 25f;
                // Any gauge type not listed returns -999 rather than throwing. A new GaugeType
                // must be added here and in GetCircularData, or its gauge receives -999 instead of
                // a reading.
                default: return -999f;
            }
        }

        /// <summary>
        /// Uses the same mapping as GetLinearData case for case, but keyed on a circular gauge's
        /// GaugeType. The two switches are separate copies, so adding or changing a gauge type
        /// means editing both; otherwise linear and circular gauges of that type show different
        /// values.
        /// </summary>
        public float GetCircularData(BfCircularGauge CircularGauge) {
            switch (CircularGauge.GaugeType) {
                case GaugeTypes.RPM: return App.Vehicle.RPM;
                case GaugeTypes.Speedometer: return App.Vehicle.Speed;
                case GaugeTypes.MilesCounter: return App.Vehicle.OdometerDistance;
                case GaugeTypes.FanSpeed: return App.Vehicle.FanSpeed;
                case GaugeTypes.EngineLoad: return App.Vehicle.EngineLoad;
                case GaugeTypes.EngineTorque: return App.Vehicle.EngineTorque;
                case GaugeTypes.DriverTorque: return App.Vehicle.DriverTorque;
                case GaugeTypes.CoolantLevel: return App.Vehicle.CoolantLevel;
                case GaugeTypes.FuelLevel: return App.Vehicle.FuelLevel;
                case GaugeTypes.FuelTank1: return App.Vehicle.PrimaryFuelLevel;
                case GaugeTypes.FuelTank2: return App.Vehicle.SecondaryFuelLevel;
                case GaugeTypes.DefLevel: return App.Vehicle.DefLevel;
                case GaugeTypes.Battery: return App.Vehicle.BatteryPotential;
                case GaugeTypes.CoolantTemp: return App.Vehicle.CoolantTemp;
                case GaugeTypes.OilTemp: return App.Vehicle.OilTemp;
                case GaugeTypes.TransTemp: return App.Vehicle.TransTemp;
                case GaugeTypes.ExhaustTemp: return App.Vehicle.ExhaustTemp;
                case GaugeTypes.IntakeTemp: return App.Vehicle.IntakeTemp;
                case GaugeTypes.OutsideTemp: return App.Vehicle.AmbientTemp;
                case GaugeTypes.DefTemp: return App.Vehicle.DefTemp;
                case GaugeTypes.DPFIntakeTemp: return App.Vehicle.DPFIntakeTemp;
                case GaugeTypes.DPFExhaustTemp: return App.Vehicle.DPFExhaustTemp;
                case GaugeTypes.RetarderTemp: return App.Vehicle.RetarderTemp;
                case GaugeTypes.RetarderPercent: return App.Vehicle.RetarderPercent;
                case GaugeTypes.OilPressure: return App.Vehicle.OilPressure;
                case GaugeTypes.FuelPressure: return App.Vehicle.FuelPressure;
                case GaugeTypes.IntakePressure: return App.Vehicle.IntakePressure;
                case GaugeTypes.CoolantPressure: return App.Vehicle.CoolantPressure;
                case GaugeTypes.CrankcasePressure: return App.Vehicle.CrankcasePressure;
                case GaugeTypes.BrakeAppPressure: return App.Vehicle.BrakeAppPressure;
                case GaugeTypes.AirPressure1: return App.Vehicle.BrakePrimaryPressure;
                case GaugeTypes.AirPressure2: return App.Vehicle.BrakeSecondaryPressure;
                case GaugeTypes.DPFIntakePressure: return App.Vehicle.DPFIntakePressure;
                case GaugeTypes.BarPressure: return App.Vehicle.BarPressure;
                case GaugeTypes.HoursCounter: return App.Vehicle.TotalHours;
                case GaugeTypes.DefConcentration: return App.Vehicle.DefConcentration;
                case GaugeTypes.Throttle: return App.Vehicle.ThrottlePos;
                case GaugeTypes.AccelPedal: return App.Vehicle.AccPedPos;
                case GaugeTypes.Compass: return App.GPS.Heading;
                case GaugeTypes.InputBuffer: return 25f;
                default: return -999f;
            }
        }

        /// <summary>
        /// Restores a text parameter's icon images from the defaults that LoadDefaultTextParameter
        /// builds for the same TextType and ButtonType. For alert icons, AlertIconDayFileName sets
        /// the scope. An empty string resets the day image of all four states (NA, good, warning,
        /// danger) and blanks every night image. A name equal to NAFileName, GoodFileName,
        /// WarningFileName or DangerFileName resets only that state's day image and leaves its
        /// night image unchanged. Any other name changes nothing.
        /// </summary>
        public void ResetIconImages(TextParameter TextParameter, string AlertIconDayFileName = "")
        {
            // The defaults are rebuilt on each call from TextType and ButtonType alone, so the
            // parameter's other settings play no part in which icons come back.
            TextParameter DefaultTextParameter = LoadDefaultTextParameter(TextParameter.TextType, TextParameter.ButtonType);
            // The branch follows the default parameter's IsAlertIcon, not a flag on the passed-in
            // parameter, so the text and button type decide which branch runs.
            if (DefaultTextParameter.IsAlertIcon) {
                // Example: with AlertIconDayFileName equal to WarningFileName, this test and the
                // good and danger tests fail. Only DayWarningImage is reset below, and all night
                // images keep their current values.
                if (AlertIconDayFileName == "" || AlertIconDayFileName == NAFileName) {
                    TextParameter.DayImage = DefaultTextParameter.DayImage;
                    if (AlertIconDayFileName == "") {
                        TextParameter.NightImage = "";
                    }
                }
                if (AlertIconDayFileName == "" || AlertIconDayFileName == GoodFileName) {
                    TextParameter.DayGoodImage = DefaultTextParameter.DayGoodImage;
                    if (AlertIconDayFileName == "") {
                        TextParameter.NightGoodImage = "";
                    }
                }
                if (AlertIconDayFileName == "" || AlertIconDayFileName == WarningFileName) {
                    TextParameter.DayWarningImage = DefaultTextParameter.DayWarningImage;
                    if (AlertIconDayFileName == "") {
                        TextParameter.NightWarningImage = "";
                    }
                }
                if (AlertIconDayFileName == "" || AlertIconDayFileName == DangerFileName) {
                    TextParameter.DayDangerImage = DefaultTextParameter.DayDangerImage;
                    if (AlertIconDayFileName == "") {
                        TextParameter.NightDangerImage = "";
                    }
                }
            } else {
                // Outside alert icons the file name argument is ignored. Cruise control is the one
                // text type whose default night image is copied as well. Every other type gets the
                // default day image and an empty night image.
                if (TextParameter.TextType == TextTypes.CruiseControl) {
                    TextParameter.DayImage = DefaultTextParameter.DayImage;
                    TextParameter.NightImage = DefaultTextParameter.NightImage;
                } else {
                    TextParameter.DayImage = DefaultTextParameter.DayImage;
                    TextParameter.NightImage = "";
                }
            }
        }

        /// <summary>
        /// Snaps a position to the layout grid by rounding each coordinate to the nearest multiple
        /// of the grid size, changing the caller's variables through ref. An axis is snapped only
        /// when two conditions hold: its grid size is above 1, and the position minus the given
        /// offset and the app's full-screen offset for that axis is positive. Positions at or
        /// before that origin keep their exact value.
        /// </summary>
        public void SetSnapAbsoluteXY(ref double AbsoluteX, ref double AbsoluteY, double OffsetX = 0, double OffsetY = 0, double FullScreenOffsetY = 0) {
            // Example: GridSizeHorizontal 10 and AbsoluteX 27 give 27 / 10 + 0.5 = 3.2, cast to 3,
            // so X becomes 30. AbsoluteX 24 gives 2.9, cast to 2, so X becomes 20. The int cast
            // truncates toward zero, which rounds half up for a non-negative quotient.
            if (Data.GridSizeHorizontal > 1 && AbsoluteX - OffsetX - App.FullScreenOffsetX > 0) {
                AbsoluteX = (int)(AbsoluteX / Data.GridSizeHorizontal + 0.5) * Data.GridSizeHorizontal;
            }
            // Unlike X, the vertical value first has the FullScreenOffsetY argument subtracted,
            // while the guard tests App.FullScreenOffsetY. Example: GridSizeVertical 8, AbsoluteY
            // 50 and FullScreenOffsetY 10 give (50 - 10) / 8 + 0.5 = 5.5, cast to 5, so Y becomes
            // 40. The subtracted offset is not added back.
            if (Data.GridSizeVertical > 1 && AbsoluteY - OffsetY - App.FullScreenOffsetY > 0) {
                AbsoluteY = (int)((AbsoluteY - FullScreenOffsetY) / Data.GridSizeVertical + 0.5) * Data.GridSizeVertical;
            }
        }

        /// <summary>
        /// Fills a text parameter with the app's default palette, turning each AppColor value into
        /// its name through AppColor.GetColorName. A text parameter holds six roles per mode: name,
        /// value, borders, warning, danger and background. Its single warning role takes the
        /// value-warning default, not the gauge-warning one. This matches how
        /// LoadColors(TextParameter) maps it onto Day_ValueWarningColorName.
        /// </summary>
        public void LoadDefaultTextColors(TextParameter TextParameter) {
            TextParameter.Day_NameColorName = AppColor.GetColorName(AppColor.Day_GaugeName);
            TextParameter.Day_ValueColorName = AppColor.GetColorName(AppColor.Day_GaugeValue);
            TextParameter.Day_BordersColorName = AppColor.GetColorName(AppColor.Day_GaugeBorders);
            TextParameter.Day_WarningColorName = AppColor.GetColorName(AppColor.Day_GaugeValueWarning);
            TextParameter.Day_DangerColorName = AppColor.GetColorName(AppColor.Day_GaugeDanger);
            TextParameter.Day_BackgroundColorName = AppColor.GetColorName(AppColor.Day_GaugeBackground);
            TextParameter.Night_NameColorName = AppColor.GetColorName(AppColor.Night_GaugeName);
            TextParameter.Night_ValueColorName = AppColor.GetColorName(AppColor.Night_GaugeValue);
            TextParameter.Night_BordersColorName = AppColor.GetColorName(AppColor.Night_GaugeBorders);
            TextParameter.Night_WarningColorName = AppColor.GetColorName(AppColor.Night_GaugeValueWarning);
            TextParameter.Night_DangerColorName = AppColor.GetColorName(AppColor.Night_GaugeDanger);
            TextParameter.Night_BackgroundColorName = AppColor.GetColorName(AppColor.Night_GaugeBackground);
        }

        /// <summary>
        /// Fills a gauge parameter with default names for twelve roles in both day and night modes.
        /// Unlike text parameters, gauges get separate warning (GaugeWarning) and value-warning
        /// (GaugeValueWarning) colours. They receive no borders or background colours here.
        /// </summary>
        public void LoadDefaultGaugeColors(GaugeParameter GaugeParameter) {
            GaugeParameter.Day_RimColorName = AppColor.GetColorName(AppColor.Day_GaugeRim);
            GaugeParameter.Day_NameColorName = AppColor.GetColorName(AppColor.Day_GaugeName);
            GaugeParameter.Day_ValueColorName = AppColor.GetColorName(AppColor.Day_GaugeValue);
            GaugeParameter.Day_ScaleColorName = AppColor.GetColorName(AppColor.Day_GaugeScale);
            GaugeParameter.Day_LabelColorName = AppColor.GetColorName(AppColor.Day_GaugeLabel);
            GaugeParameter.Day_TickColorName = AppColor.GetColorName(AppColor.Day_GaugeTick);
            GaugeParameter.Day_KnobColorName = AppColor.GetColorName(AppColor.Day_GaugeKnob);
            GaugeParameter.Day_NeedleColorName = AppColor.GetColorName(AppColor.Day_GaugeNeedle);
            GaugeParameter.Day_GoodColorName = AppColor.GetColorName(AppColor.Day_GaugeGood);
            GaugeParameter.Day_WarningColorName = AppColor.GetColorName(AppColor.Day_GaugeWarning);
            GaugeParameter.Day_ValueWarningColorName = AppColor.GetColorName(AppColor.Day_GaugeValueWarning);
            GaugeParameter.Day_DangerColorName = AppColor.GetColorName(AppColor.Day_GaugeDanger);
            GaugeParameter.Night_RimColorName = AppColor.GetColorName(AppColor.Night_GaugeRim);
            GaugeParameter.Night_NameColorName = AppColor.GetColorName(AppColor.Night_GaugeName);
            GaugeParameter.Night_ValueColorName = AppColor.GetColorName(AppColor.Night_GaugeValue);
            GaugeParameter.Night_ScaleColorName = AppColor.GetColorName(AppColor.Night_GaugeScale);
            GaugeParameter.Night_LabelColorName = AppColor.GetColorName(AppColor.Night_GaugeLabel);
            GaugeParameter.Night_TickColorName = AppColor.GetColorName(AppColor.Night_GaugeTick);
            GaugeParameter.Night_KnobColorName = AppColor.GetColorName(AppColor.Night_GaugeKnob);
            GaugeParameter.Night_NeedleColorName = AppColor.GetColorName(AppColor.Night_GaugeNeedle);
            GaugeParameter.Night_GoodColorName = AppColor.GetColorName(AppColor.Night_GaugeGood);
            GaugeParameter.Night_WarningColorName = AppColor.GetColorName(AppColor.Night_GaugeWarning);
            GaugeParameter.Night_ValueWarningColorName = AppColor.GetColorName(AppColor.Night_GaugeValueWarning);
            GaugeParameter.Night_DangerColorName = AppColor.GetColorName(AppColor.Night_GaugeDanger);
        }

        /// <summary>
        /// Reloads this dash's own colour fields from Data, day set then night set. The two sets
        /// use separate fields, so their order does not matter.
        /// </summary>
        public void LoadColors() {
            LoadDayColors();
            LoadNightColors();
        }

        /// <summary>
        /// Copies the fourteen day colour names from Data into this dash's fields. UpdateColors
        /// writes them back, so edits to these fields reach Data only after that call.
        /// </summary>
        public void LoadDayColors() {
            Day_RimColorName = Data.Day_RimColorName;
            Day_NameColorName = Data.Day_NameColorName;
            Day_ValueColorName = Data.Day_ValueColorName;
            Day_BordersColorName = Data.Day_BordersColorName;
            Day_ScaleColorName = Data.Day_ScaleColorName;
            Day_LabelColorName = Data.Day_LabelColorName;
            Day_TickColorName = Data.Day_TickColorName;
            Day_KnobColorName = Data.Day_KnobColorName;
            Day_NeedleColorName = Data.Day_NeedleColorName;
            Day_GoodColorName = Data.Day_GoodColorName;
            Day_WarningColorName = Data.Day_WarningColorName;
            Day_ValueWarningColorName = Data.Day_ValueWarningColorName;
            Day_DangerColorName = Data.Day_DangerColorName;
            Day_BackgroundColorName = Data.Day_BackgroundColorName;
        }

        /// <summary>
        /// Night counterpart of LoadDayColors, copying the same fourteen roles from Data.
        /// </summary>
        public void LoadNightColors() {
            Night_RimColorName = Data.Night_RimColorName;
            Night_NameColorName = Data.Night_NameColorName;
            Night_ValueColorName = Data.Night_ValueColorName;
            Night_BordersColorName = Data.Night_BordersColorName;
            Night_ScaleColorName = Data.Night_ScaleColorName;
            Night_LabelColorName = Data.Night_LabelColorName;
            Night_TickColorName = Data.Night_TickColorName;
            Night_KnobColorName = Data.Night_KnobColorName;
            Night_NeedleColorName = Data.Night_NeedleColorName;
            Night_GoodColorName = Data.Night_GoodColorName;
            Night_WarningColorName = Data.Night_WarningColorName;
            Night_ValueWarningColorName = Data.Night_ValueWarningColorName;
            Night_DangerColorName = Data.Night_DangerColorName;
            Night_BackgroundColorName = Data.Night_BackgroundColorName;
        }

        /// <summary>
        /// Loads this dash's fields from one text gauge's parameter. Only the six text roles per
        /// mode are set, so rim, scale, label, tick, knob, needle, good and warning keep whatever
        /// they held before. The parameter's WarningColorName lands in ValueWarningColorName, and
        /// UpdateColors(TextParameter) maps it back the same way, so a load followed by an update
        /// returns the same names.
        /// </summary>
        public void LoadColors(TextParameter TextParameter) {
            Day_NameColorName = TextParameter.Day_NameColorName;
            Day_ValueColorName = TextParameter.Day_ValueColorName;
            Day_BordersColorName = TextParameter.Day_BordersColorName;
            Day_ValueWarningColorName = TextParameter.Day_WarningColorName;
            Day_DangerColorName = TextParameter.Day_DangerColorName;
            Day_BackgroundColorName = TextParameter.Day_BackgroundColorName;
            Night_NameColorName = TextParameter.Night_NameColorName;
            Night_ValueColorName = TextParameter.Night_ValueColorName;
            Night_BordersColorName = TextParameter.Night_BordersColorName;
            Night_ValueWarningColorName = TextParameter.Night_WarningColorName;
            Night_DangerColorName = TextParameter.Night_DangerColorName;
            Night_BackgroundColorName = TextParameter.Night_BackgroundColorName;
        }

        /// <summary>
        /// Loads the text parameter's colours into this dash's fields, then repaints the given text
        /// gauge for day or night mode through SetTextColors. The fields are set before the null
        /// check, so a null gauge still changes them and only the repaint is skipped.
        /// </summary>
        public async Task LoadColors(bool IsDayColors, BfTextGauge TextGauge, TextParameter TextParameter) {
            LoadColors(TextParameter);
            if (TextGauge != null) {
                await SetTextColors(IsDayColors, TextGauge, TextParameter, true);
            }
        }

        /// <summary>
        /// Loads this dash's fields from a gauge parameter, covering twelve roles in both modes.
        /// Borders and background are not read from the parameter, so those two fields keep their
        /// previous values.
        /// </summary>
        public void LoadColors(GaugeParameter GaugeParameter) {
            Day_RimColorName = GaugeParameter.Day_RimColorName;
            Day_NameColorName = GaugeParameter.Day_NameColorName;
            Day_ValueColorName = GaugeParameter.Day_ValueColorName;
            Day_ScaleColorName = GaugeParameter.Day_ScaleColorName;
            Day_LabelColorName = GaugeParameter.Day_LabelColorName;
            Day_TickColorName = GaugeParameter.Day_TickColorName;
            Day_KnobColorName = GaugeParameter.Day_KnobColorName;
            Day_NeedleColorName = GaugeParameter.Day_NeedleColorName;
            Day_GoodColorName = GaugeParameter.Day_GoodColorName;
            Day_WarningColorName = GaugeParameter.Day_WarningColorName;
            Day_ValueWarningColorName = GaugeParameter.Day_ValueWarningColorName;
            Day_DangerColorName = GaugeParameter.Day_DangerColorName;
            Night_RimColorName = GaugeParameter.Night_RimColorName;
            Night_NameColorName = GaugeParameter.Night_NameColorName;
            Night_ValueColorName = GaugeParameter.Night_ValueColorName;
            Night_ScaleColorName = GaugeParameter.Night_ScaleColorName;
            Night_LabelColorName = GaugeParameter.Night_LabelColorName;
            Night_TickColorName = GaugeParameter.Night_TickColorName;
            Night_KnobColorName = GaugeParameter.Night_KnobColorName;
            Night_NeedleColorName = GaugeParameter.Night_NeedleColorName;
            Night_GoodColorName = GaugeParameter.Night_GoodColorName;
            Night_WarningColorName = GaugeParameter.Night_WarningColorName;
            Night_ValueWarningColorName = GaugeParameter.Night_ValueWarningColorName;
            Night_DangerColorName = GaugeParameter.Night_DangerColorName;
        }

        /// <summary>
        /// Follows the same pattern as the text overload: the fields are set from the parameter
        /// first, then SetLinearColors repaints the linear gauge when one is given.
        /// </summary>
        public async Task LoadColors(bool IsDayColors, BfLinearGauge LinearGauge, GaugeParameter GaugeParameter) {
            LoadColors(GaugeParameter);
            if (LinearGauge != null) {
                await SetLinearColors(IsDayColors, LinearGauge, GaugeParameter, true);
            }
        }

        /// <summary>
        /// Circular counterpart: loads the fields, then repaints through SetCircularColors unless
        /// the gauge is null.
        /// </summary>
        public async Task LoadColors(bool IsDayColors, BfCircularGauge CircularGauge, GaugeParameter GaugeParameter) {
            LoadColors(GaugeParameter);
            if (CircularGauge != null) {
                await SetCircularColors(IsDayColors, CircularGauge, GaugeParameter, true);
            }
        }

        /// <summary>
        /// Copies a template's colour names into a text parameter field for field, warning to
        /// warning. This dash's own fields and Data are untouched; only the caller's parameter
        /// changes.
        /// </summary>
        public void LoadTemplateColors(TextParameter TextParameter, TextParameter TemplateParameter) {
            TextParameter.Day_NameColorName = TemplateParameter.Day_NameColorName;
            TextParameter.Day_ValueColorName = TemplateParameter.Day_ValueColorName;
            TextParameter.Day_BordersColorName = TemplateParameter.Day_BordersColorName;
            TextParameter.Day_WarningColorName = TemplateParameter.Day_WarningColorName;
            TextParameter.Day_DangerColorName = TemplateParameter.Day_DangerColorName;
            TextParameter.Day_BackgroundColorName = TemplateParameter.Day_BackgroundColorName;
            TextParameter.Night_NameColorName = TemplateParameter.Night_NameColorName;
            TextParameter.Night_ValueColorName = TemplateParameter.Night_ValueColorName;
            TextParameter.Night_BordersColorName = TemplateParameter.Night_BordersColorName;
            TextParameter.Night_WarningColorName = TemplateParameter.Night_WarningColorName;
            TextParameter.Night_DangerColorName = TemplateParameter.Night_DangerColorName;
            TextParameter.Night_BackgroundColorName = TemplateParameter.Night_BackgroundColorName;
        }

        /// <summary>
        /// Gauge version of the template copy: twelve roles per mode move from the template to the
        /// target parameter, and this dash's fields stay as they are.
        /// </summary>
        public void LoadTemplateColors(GaugeParameter GaugeParameter, GaugeParameter TemplateParameter) {
            GaugeParameter.Day_RimColorName = TemplateParameter.Day_RimColorName;
            GaugeParameter.Day_NameColorName = TemplateParameter.Day_NameColorName;
            GaugeParameter.Day_ValueColorName = TemplateParameter.Day_ValueColorName;
            GaugeParameter.Day_ScaleColorName = TemplateParameter.Day_ScaleColorName;
            GaugeParameter.Day_LabelColorName = TemplateParameter.Day_LabelColorName;
            GaugeParameter.Day_TickColorName = TemplateParameter.Day_TickColorName;
            GaugeParameter.Day_KnobColorName = TemplateParameter.Day_KnobColorName;
            GaugeParameter.Day_NeedleColorName = TemplateParameter.Day_NeedleColorName;
            GaugeParameter.Day_GoodColorName = TemplateParameter.Day_GoodColorName;
            GaugeParameter.Day_WarningColorName = TemplateParameter.Day_WarningColorName;
            GaugeParameter.Day_ValueWarningColorName = TemplateParameter.Day_ValueWarningColorName;
            GaugeParameter.Day_DangerColorName = TemplateParameter.Day_DangerColorName;
            GaugeParameter.Night_RimColorName = TemplateParameter.Night_RimColorName;
            GaugeParameter.Night_NameColorName = TemplateParameter.Night_NameColorName;
            GaugeParameter.Night_ValueColorName = TemplateParameter.Night_ValueColorName;
            GaugeParameter.Night_ScaleColorName = TemplateParameter.Night_ScaleColorName;
            GaugeParameter.Night_LabelColorName = TemplateParameter.Night_LabelColorName;
            GaugeParameter.Night_TickColorName = TemplateParameter.Night_TickColorName;
            GaugeParameter.Night_KnobColorName = TemplateParameter.Night_KnobColorName;
            GaugeParameter.Night_NeedleColorName = TemplateParameter.Night_NeedleColorName;
            GaugeParameter.Night_GoodColorName = TemplateParameter.Night_GoodColorName;
            GaugeParameter.Night_WarningColorName = TemplateParameter.Night_WarningColorName;
            GaugeParameter.Night_ValueWarningColorName = TemplateParameter.Night_ValueWarningColorName;
            GaugeParameter.Night_DangerColorName = TemplateParameter.Night_DangerColorName;
        }

        /// <summary>
        /// Writes all twenty-eight colour fields of this dash back into Data, the reverse of
        /// LoadColors(). Code reading Data sees edits to the fields only after this runs.
        /// </summary>
        public void UpdateColors() {
            Data.Day_RimColorName = Day_RimColorName;
            Data.Day_NameColorName = Day_NameColorName;
            Data.Day_ValueColorName = Day_ValueColorName;
            Data.Day_BordersColorName = Day_BordersColorName;
            Data.Day_ScaleColorName = Day_ScaleColorName;
            Data.Day_LabelColorName = Day_LabelColorName;
            Data.Day_TickColorName = Day_TickColorName;
            Data.Day_KnobColorName = Day_KnobColorName;
            Data.Day_NeedleColorName = Day_NeedleColorName;
            Data.Day_GoodColorName = Day_GoodColorName;
            Data.Day_WarningColorName = Day_WarningColorName;
            Data.Day_ValueWarningColorName = Day_ValueWarningColorName;
            Data.Day_DangerColorName = Day_DangerColorName;
            Data.Day_BackgroundColorName = Day_BackgroundColorName;
            Data.Night_RimColorName = Night_RimColorName;
            Data.Night_NameColorName = Night_NameColorName;
            Data.Night_ValueColorName = Night_ValueColorName;
            Data.Night_BordersColorName = Night_BordersColorName;
            Data.Night_ScaleColorName = Night_ScaleColorName;
            Data.Night_LabelColorName = Night_LabelColorName;
            Data.Night_TickColorName = Night_TickColorName;
            Data.Night_KnobColorName = Night_KnobColorName;
            Data.Night_NeedleColorName = Night_NeedleColorName;
            Data.Night_GoodColorName = Night_GoodColorName;
            Data.Night_WarningColorName = Night_WarningColorName;
            Data.Night_ValueWarningColorName = Night_ValueWarningColorName;
            Data.Night_DangerColorName = Night_DangerColorName;
            Data.Night_BackgroundColorName = Night_BackgroundColorName;
        }

        /// <summary>
        /// Writes this dash's fields into a text parameter, the reverse of
        /// LoadColors(TextParameter). ValueWarningColorName goes to the parameter's
        /// WarningColorName, and the dash's separate warning field is not used.
        /// </summary>
        public void UpdateColors(TextParameter TextParameter) {
            TextParameter.Day_NameColorName = Day_NameColorName;
            TextParameter.Day_ValueColorName = Day_ValueColorName;
            TextParameter.Day_BordersColorName = Day_BordersColorName;
            TextParameter.Day_WarningColorName = Day_ValueWarningColorName;
            TextParameter.Day_DangerColorName = Day_DangerColorName;
            TextParameter.Day_BackgroundColorName = Day_BackgroundColorName;
            TextParameter.Night_NameColorName = Night_NameColorName;
            TextParameter.Night_ValueColorName = Night_ValueColorName;
            TextParameter.Night_BordersColorName = Night_BordersColorName;
            TextParameter.Night_WarningColorName = Night_ValueWarningColorName;
            TextParameter.Night_DangerColorName = Night_DangerColorName;
            TextParameter.Night_BackgroundColorName = Night_BackgroundColorName;
        }

        /// <summary>
        /// Writes this dash's twelve roles per mode into a gauge parameter, the reverse of
        /// LoadColors(GaugeParameter). The borders and background fields are not written.
        /// </summary>
        public void UpdateColors(GaugeParameter GaugeParameter) {
            GaugeParameter.Day_RimColorName = Day_RimColorName;
            GaugeParameter.Day_NameColorName = Day_NameColorName;
            GaugeParameter.Day_ValueColorName = Day_ValueColorName;
            GaugeParameter.Day_ScaleColorName = Day_ScaleColorName;
            GaugeParameter.Day_LabelColorName = Day_LabelColorName;
            GaugeParameter.Day_TickColorName = Day_TickColorName;
            GaugeParameter.Day_KnobColorName = Day_KnobColorName;
            GaugeParameter.Day_NeedleColorName = Day_NeedleColorName;
            GaugeParameter.Day_GoodColorName = Day_GoodColorName;
            GaugeParameter.Day_WarningColorName = Day_WarningColorName;
            GaugeParameter.Day_ValueWarningColorName = Day_ValueWarningColorName;
            GaugeParameter.Day_DangerColorName = Day_DangerColorName;
            GaugeParameter.Night_RimColorName = Night_RimColorName;
            GaugeParameter.Night_NameColorName = Night_NameColorName;
            GaugeParameter.Night_ValueColorName = Night_ValueColorName;
            GaugeParameter.Night_ScaleColorName = Night_ScaleColorName;
            GaugeParameter.Night_LabelColorName = Night_LabelColorName;
            GaugeParameter.Night_TickColorName = Night_TickColorName;
            GaugeParameter.Night_KnobColorName = Night_KnobColorName;
            GaugeParameter.Night_NeedleColorName = Night_NeedleColorName;
            GaugeParameter.Night_GoodColorName = Night_GoodColorName;
            GaugeParameter.Night_WarningColorName = Night_WarningColorName;
            GaugeParameter.Night_ValueWarningColorName = Night_ValueWarningColorName;
            GaugeParameter.Night_DangerColorName = Night_DangerColorName;
        }
    }
}
