/*
 * Fits each dashboard gauge's scale to the vehicle's unit system and supplies live readings for
 * text gauges. UpdateMetricRanges switches on gauge type. It handles the speedometer inline and
 * hands temperature and pressure gauges to SetTempRanges or SetPressureRanges, along with
 * per-gauge imperial defaults and tick spacings. Those methods either write defaults or convert
 * the gauge's current bounds from the opposite unit system, then snap each bound through
 * GetRangeValue and shift EndRange by the start's remainder. The value -999 marks an unset bound
 * and passes through every converter unchanged. The text readers map a TextTypes value to a
 * vehicle, GPS or trip figure, or to a formatted string.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using static FennoVan.DashXml;

namespace FennoVan
{
    //Support for multiple vehicle gauges that can be shown on one page
    public partial class BfVehicleDash
    {        
        #region Parameters
        /// <summary>
        /// Rewrites the interval, sub-interval and range bounds of GaugeParameter in place through
        /// ref, then returns the same parameter. SetDefaults chooses between loading fixed defaults
        /// and converting the gauge's current bounds. The conversion path treats those bounds as
        /// being in the unit system opposite to App.Vehicle.IsMetric. Gauge types with no case here
        /// fall through the switch and come back unchanged.
        /// </summary>
        public GaugeParameter UpdateMetricRanges(GaugeTypes GaugeType, ref GaugeParameter GaugeParameter, bool SetDefaults = false)
        {
            switch (GaugeType)
            {
                case GaugeTypes.Speedometer:
                    // When the vehicle is not metric the dial works in mph. Defaults below are
                    // written directly in mph, while the else branch converts the current figures
                    // from km/h.
                    if (!App.Vehicle.IsMetric)
                    {
                        //MPH Ranges
                        GaugeParameter.Interval = 10.0f;
                        GaugeParameter.SubInterval = 5.0f;
                        // Defaults only touch EndRange and the two high thresholds. StartRange,
                        // GoodRange and the low thresholds keep whatever the parameter already
                        // held.
                        if (SetDefaults)
                        {
                            //Use the Standard Defaults
                            GaugeParameter.EndRange = 90;
                            GaugeParameter.WarningHighRange.Value = 70;
                            GaugeParameter.DangerHighRange.Value = 80;
                        }
                        else
                        {
                            // Each current bound is read as km/h, converted to mph and pushed up
                            // to the next multiple of its spacing. For example, an EndRange of 160
                            // becomes 99.42, rounds to 99, and GetRangeValue lifts it to 100.
                            GaugeParameter.StartRange = GetSpeedRange(GaugeParameter.StartRange, 10.0f);
                            GaugeParameter.EndRange = GetSpeedRange(GaugeParameter.EndRange, 10.0f);
                            // Thresholds snap to the 5 mph sub-interval rather than the 10 mph
                            // labels, so they can sit between labelled ticks.
                            GaugeParameter.GoodRange = GetSpeedRange(GaugeParameter.GoodRange, 5.0f);
                            GaugeParameter.DangerLowRange.Value = GetSpeedRange(GaugeParameter.DangerLowRange.Value, 5.0f);
                            GaugeParameter.DangerHighRange.Value = GetSpeedRange(GaugeParameter.DangerHighRange.Value, 5.0f);

                            //The End Range must be a multiple of the interval
                            Start_Offset = GaugeParameter.StartRange % GaugeParameter.Interval;
                            // Adding the start's remainder keeps EndRange minus StartRange a whole
                            // number of intervals. StartRange 5 with Interval 10 gives an offset
                            // of 5, so an EndRange of 90 becomes 95 and the span stays 90. In this
                            // mph branch the shift only runs for converted values, not for
                            // defaults.
                            if (Start_Offset != 0)
                            { GaugeParameter.EndRange += Start_Offset; }
                        }
                    }
                    else
                    {
                        //KPH Ranges
                        GaugeParameter.Interval = 20.0f;
                        GaugeParameter.SubInterval = 5.0f;
                        // The mph defaults are converted to km/h on 20 km/h labels. EndRange 90
                        // becomes 144.84, rounds to 145, and is lifted to the next multiple of 20,
                        // giving 160.
                        if (SetDefaults)
                        {
                            //Use the Standard Defaults
                            GaugeParameter.EndRange = GetMetricSpeedRange(90, -999, true, 20.0f);
                            // WarningHigh 70 becomes 112.65, then 113, then 115 on the 5 km/h
                            // sub-interval; DangerHigh 80 becomes 129, then 130. Both are floored
                            // at the StartRange already present, because defaults do not reset it.
                            GaugeParameter.WarningHighRange.Value = GetMetricSpeedRange(70, GaugeParameter.StartRange, true, 5.0f);
                            GaugeParameter.DangerHighRange.Value = GetMetricSpeedRange(80, GaugeParameter.StartRange, true, 5.0f);
                        }
                        else
                        {
                            // Converting existing bounds treats them as mph. StartRange and
                            // EndRange pass -999 as the limit, so Math.Max only keeps them from
                            // dropping below -999. GoodRange and DangerLow are floored at the new
                            // StartRange instead, so StartRange must be computed first.
                            GaugeParameter.StartRange = GetMetricSpeedRange(GaugeParameter.StartRange, -999, true, 20.0f);
                            GaugeParameter.EndRange = GetMetricSpeedRange(GaugeParameter.EndRange, -999, true, 20.0f);
                            GaugeParameter.GoodRange = GetMetricSpeedRange(GaugeParameter.GoodRange, GaugeParameter.StartRange, true, 5.0f);
                            GaugeParameter.DangerLowRange.Value = GetMetricSpeedRange(GaugeParameter.DangerLowRange.Value, GaugeParameter.StartRange, true, 5.0f);
                            // DangerHigh is capped at the new EndRange through Math.Min, so a
                            // converted high threshold cannot exceed the end of the dial. If
                            // EndRange is itself -999, the cap returns -999.
                            GaugeParameter.DangerHighRange.Value = GetMetricSpeedRange(GaugeParameter.DangerHighRange.Value, GaugeParameter.EndRange, false, 5.0f);
                        }

                        //The End Range must be a multiple of the interval
                        Start_Offset = GaugeParameter.StartRange % GaugeParameter.Interval;
                        // Unlike the mph branch, the km/h branch applies the end offset after
                        // defaults as well, using whatever StartRange the parameter already held.
                        if (Start_Offset != 0)
                        { GaugeParameter.EndRange += Start_Offset; }
                    }
                    break;
                case GaugeTypes.CoolantTemp:
                    // Arguments after the demo value run in this order: start, end, good, warning
                    // low, warning high, danger low, danger high, then the imperial interval and
                    // sub-interval, then the metric interval and sub-interval. Defaults are given
                    // in Fahrenheit, and -999 leaves a threshold unset.
                    SetTempRanges(
                        ref GaugeParameter, SetDefaults, Vehicle.Demo_CoolantTemp, 
                        Temp_Start, 270, Temp_Good, -999, 
                        CoolantTemp_WarningHigh, -999, 
                        CoolantTemp_DangerHigh, Temp_Interval, 
                        Temp_SubInterval, Temp_IntervalMetric,
                        Temp_SubIntervalMetric);
                    break;
                case GaugeTypes.OilTemp:
                    // Oil temperature warns at 250 and reaches danger at 280 on a scale ending at
                    // 300, with no low thresholds.
                    SetTempRanges(
                        ref GaugeParameter, SetDefaults, Vehicle.Demo_OilTemp, 
                        Temp_Start, 300, Temp_Good, -999,
                        250, -999, 280, Temp_Interval,
                        Temp_SubInterval, Temp_IntervalMetric,
                        Temp_SubIntervalMetric);
                    break;
                case GaugeTypes.TransTemp:
                    // Transmission temperature uses the same literal defaults as oil temperature.
                    SetTempRanges(
                        ref GaugeParameter, SetDefaults, Vehicle.Demo_TransTemp, 
                        Temp_Start, 300, Temp_Good, -999,
                        250, -999, 280, Temp_Interval,
                        Temp_SubInterval, Temp_IntervalMetric,
                        Temp_SubIntervalMetric);
                    break;
                case GaugeTypes.ExhaustTemp:
                    // Exhaust temperature has a wide scale, so labels fall every 200 with
                    // sub-ticks every 100 in Fahrenheit, and every 100 and 50 in Celsius. Only a
                    // danger-high threshold at 1200 is set.
                    SetTempRanges(
                        ref GaugeParameter, SetDefaults, Vehicle.Demo_ExhaustTemp, 
                        Temp_Start, 1600, Temp_Good, -999,
                        -999, -999, 1200, 200,
                        100, 100,
                        50);
                    break;
                case GaugeTypes.RetarderTemp:
                    // Retarder temperature ends at 200, with 20 and 5 imperial spacing and 10 and
                    // 5 metric spacing. Because 20 is a multiple of 10, its converted start snaps
                    // to 10 rather than 20.
                    SetTempRanges(
                        ref GaugeParameter, SetDefaults, Vehicle.Demo_RetarderTemp, 
                        Temp_Start, 200, Temp_Good, -999,
                        RetarderTemp_WarningHigh, -999, RetarderTemp_DangerHigh, 20,
                        5, 10,
                        5);
                    break;
                case GaugeTypes.IntakeTemp:
                    // Intake temperature starts below zero at -20, with warning-low at -20, good
                    // at 0 and warning-high at 200. Its imperial interval of 30 is a multiple of
                    // 10, so its start snaps to 10.
                    SetTempRanges(
                        ref GaugeParameter, SetDefaults, Vehicle.Demo_IntakeTemp, 
                        -20, 250, 0, -20,
                        200, -999, IntakeTemp_DangerHigh, 30,
                        10, 20,
                        5);
                    break;
                case GaugeTypes.DefTemp:
                    // DEF temperature ends at 160 and warns at 120, with 20 and 10 imperial
                    // spacing and 10 and 5 metric spacing.
                    SetTempRanges(
                        ref GaugeParameter, SetDefaults, Vehicle.Demo_DefTemp, 
                        Temp_Start, 160, Temp_Good, -999,
                        120, -999, DefTemp_DangerHigh, 20, 
                        10, 10, 
                        5);
                    break;
                case GaugeTypes.DPFIntakeTemp:
                    // DPF intake temperature has a danger-high of 1000 on a 1400 scale, using the
                    // same wide spacing as exhaust temperature.
                    SetTempRanges(
                        ref GaugeParameter, SetDefaults, Vehicle.Demo_DPFIntakeTemp, 
                        Temp_Start, 1400, Temp_Good, -999,
                        DPFIntakeTemp_WarningHigh, -999, 1000, 200, 
                        100, 100, 
                        50);
                    break;
                case GaugeTypes.DPFExhaustTemp:
                    // DPF exhaust temperature warns at 1000 and reaches danger at 1200 on a 1600
                    // scale.
                    SetTempRanges(
                        ref GaugeParameter, SetDefaults, Vehicle.Demo_DPFExhaustTemp, 
                        Temp_Start, 1600, Temp_Good, -999,
                        1000, -999, 1200, 200, 
                        100, 100, 
                        50);
                    break;
                case GaugeTypes.OutsideTemp:
                    // Outside temperature sets thresholds on both sides: warning-low 0 and
                    // danger-low -20 below, warning-high 100 and danger-high 120 above. The end of
                    // its scale comes from DefTemp_DangerHigh.
                    SetTempRanges(
                        ref GaugeParameter, SetDefaults, Vehicle.Demo_AmbientTemp,
                        -20, DefTemp_DangerHigh, OutsideTemp_Good, 0,
                        100, -20, 120, 20, 
                        5, 10, 
                        5);
                    break;

                case GaugeTypes.OilPressure:
                    // Pressure gauges use the same positional order with defaults in psi; the last
                    // two numbers are the kPa interval and sub-interval. Oil pressure has
                    // warning-low 10, danger-low 0, warning-high 60 and danger-high 80 on a 0 to
                    // 100 scale.
                    SetPressureRanges(
                        ref GaugeParameter, SetDefaults, Vehicle.Demo_OilPressure, 
                        0, 100, 20, 10,
                        60, 0, 80, 20,
                        5, 100, 50);
                    break;
                case GaugeTypes.FuelPressure:
                    // Fuel pressure has good at 45, warning-low at 25 and danger-low at 0, with no
                    // high thresholds.
                    SetPressureRanges(
                        ref GaugeParameter, SetDefaults, Vehicle.Demo_FuelPressure, 
                        0, 100, 45, 25,
                        -999, 0, -999, 20, 
                        5, 100, 
                        50);
                    break;
                case GaugeTypes.IntakePressure:
                    // Intake pressure sets only a 0 to 70 scale and good at 0, with no warning or
                    // danger thresholds.
                    SetPressureRanges(
                        ref GaugeParameter, SetDefaults, Vehicle.Demo_IntakePressure, 
                        0, 70, 0, -999,
                        -999, -999, -999, 10, 
                        5, 100, 
                        20);
                    break;
                case GaugeTypes.CoolantPressure:
                    // Coolant pressure's imperial sub-interval is 0. GetRangeValue then skips
                    // snapping, so converted thresholds are only rounded to whole psi by
                    // GetPressureRange.
                    SetPressureRanges(
                        ref GaugeParameter, SetDefaults, Vehicle.Demo_CoolantPressure, 
                        0, 40, 5, 2,
                        20, 0, 30, 5, 
                        0, 50, 
                        10);
                    break;
                case GaugeTypes.CrankcasePressure:
                    // Crankcase pressure starts at -1 psi. In kPa the interval is 5, which is not
                    // a multiple of 10, so Start_Interval is 5. Then -1 psi becomes -6.89, rounds
                    // to -7, and GetRangeValue pushes it away from zero to -10.
                    SetPressureRanges(
                        ref GaugeParameter, SetDefaults, Vehicle.Demo_CrankcasePressure, 
                        -1, 8, -1, -999,
                        4, -999, 6, 1,
                        0, 5, 
                        1);
                    break;
                case GaugeTypes.BrakeAppPressure:
                    // Brake application pressure has a 0 to 120 scale and no thresholds.
                    SetPressureRanges(
                        ref GaugeParameter, SetDefaults, Vehicle.Demo_BrakeAppPressure, 
                        0, 120, 0, -999,
                        -999, -999, -999, 20, 
                        5, 100, 
                        50);
                    break;
                case GaugeTypes.AirPressure1:
                    // Both air pressure gauges share these defaults: good at 60 and danger-low at
                    // 0 on a 0 to 160 scale, with 200 and 50 kPa spacing.
                    SetPressureRanges(
                        ref GaugeParameter, SetDefaults, Vehicle.Demo_BrakePrimaryPressure, 
                        0, 160, 60, -999,
                        -999, 0, -999, 20, 
                        5, 200, 
                        50);
                    break;
                case GaugeTypes.AirPressure2:
                    SetPressureRanges(
                        ref GaugeParameter, SetDefaults, Vehicle.Demo_BrakeSecondaryPressure, 
                        0, 160, 60, -999,
                        -999, 0, -999, 20, 
                        5, 200, 
                        50);
                    break;
                case GaugeTypes.DPFIntakePressure:
                    // GetPressureRange rounds to a whole psi before snapping, so the 0.1
                    // sub-interval leaves whole values as they are. For example, 5 is nudged to
                    // 5.04998, which is 50.4998 tenths; that rounds to 50, giving back 5.
                    SetPressureRanges(
                        ref GaugeParameter, SetDefaults, Vehicle.Demo_DPFIntakePressure, 
                        0, 10, 0, -999,
                        5, -999, 8, 1, 
                        0.1f, 10, 
                        1);
                    break;
                case GaugeTypes.BarPressure:
                    // Barometric pressure passes its own pair of conversion factors in place of
                    // the psi and kPa defaults, so both pressure converters scale by these
                    // instead. Its thresholds come from shared class constants.
                    SetPressureRanges(
                        ref GaugeParameter, SetDefaults, Vehicle.Demo_BarPressure, 
                        BarPressure_DangerLow, 32, BarPressure_Good, BarPressure_WarningLow,
                        BarPressure_WarningHigh, BarPressure_DangerLow, -999, 1,
                        0.1f, 20, 
                        5, 
                        0.02953f, 33.8639f);
                    // Decimals is set here because SetPressureRanges does not touch it: two places
                    // in the non-metric unit, none in metric.
                    if (!App.Vehicle.IsMetric) { GaugeParameter.Decimals = 2; }
                    else { GaugeParameter.Decimals = 0; }
                    break;
            }

            // The same parameter the caller passed by ref is returned, so callers can use either
            // the argument or the return value.
            return GaugeParameter;
        }

        /// <summary>
        /// Applies one temperature gauge's scale. The Fahrenheit branch uses the imperial spacing
        /// and reads converted bounds as Celsius. The Celsius branch uses the metric spacing and
        /// converts both defaults and current bounds from Fahrenheit. Start_Interval is a class
        /// member that is overwritten here and read by the StartRange conversion that follows.
        /// </summary>
        private void SetTempRanges(ref GaugeParameter GaugeParameter, bool SetDefaults, float Demo_Temp,
                                  float Temp_Start, float Temp_End, float Temp_Good, float Temp_WarningLow,
                                  float Temp_WarningHigh, float Temp_DangerLow, float Temp_DangerHigh, float Temp_Interval,
                                  float Temp_SubInterval, float Temp_IntervalMetric,
                                  float Temp_SubIntervalMetric)
        {
            // Any interval divisible by 10, such as 20, 30 or 200, makes StartRange snap to
            // multiples of 10; any other interval makes it snap to the interval itself.
            if (!App.Vehicle.IsMetric)                                                                 //Fahrenheit
            {

                //The start interval must be a multiple of 10 for Fahrenheit
                if (Temp_Interval % 10 == 0) { Start_Interval = 10; }
                else { Start_Interval = Temp_Interval; }

                GaugeParameter.Interval = Temp_Interval;
                GaugeParameter.SubInterval = Temp_SubInterval;
                // Fahrenheit defaults are copied as given, including -999 for unset thresholds,
                // with no snapping and no end offset.
                if (SetDefaults)
                {
                    GaugeParameter.StartRange = Temp_Start;
                    GaugeParameter.EndRange = Temp_End;
                    GaugeParameter.GoodRange = Temp_Good;
                    GaugeParameter.WarningLowRange.Value = Temp_WarningLow;
                    GaugeParameter.WarningHighRange.Value = Temp_WarningHigh;
                    GaugeParameter.DangerLowRange.Value = Temp_DangerLow;
                    GaugeParameter.DangerHighRange.Value = Temp_DangerHigh;
                }
                else
                {
                    // Each current bound is converted with Helper.CelciusToFarenheit, rounded to a
                    // whole degree, and lifted to the next multiple of its spacing. The start uses
                    // Start_Interval, the end uses the label interval, and every threshold uses
                    // the sub-interval. Thresholds are kept at or above -999 only, not limited by
                    // StartRange or EndRange.
                    GaugeParameter.StartRange = GetTempRange(GaugeParameter.StartRange, Start_Interval);
                    GaugeParameter.EndRange = GetTempRange(GaugeParameter.EndRange, Temp_Interval);
                    GaugeParameter.GoodRange = GetTempRange(GaugeParameter.GoodRange, Temp_SubInterval);
                    GaugeParameter.WarningLowRange.Value = GetTempRange(GaugeParameter.WarningLowRange.Value, Temp_SubInterval);
                    GaugeParameter.WarningHighRange.Value = GetTempRange(GaugeParameter.WarningHighRange.Value, Temp_SubInterval);
                    GaugeParameter.DangerLowRange.Value = GetTempRange(GaugeParameter.DangerLowRange.Value, Temp_SubInterval);
                    GaugeParameter.DangerHighRange.Value = GetTempRange(GaugeParameter.DangerHighRange.Value, Temp_SubInterval);

                    //The End Range must be a multiple of the interval
                    Start_Offset = GaugeParameter.StartRange % Temp_Interval;
                    // C# % keeps the dividend's sign. With StartRange -20 and an interval of 30
                    // the offset is -20, so an EndRange of 270 becomes 250 and the span stays 270,
                    // nine intervals.
                    if (Start_Offset != 0)
                    { GaugeParameter.EndRange += Start_Offset; }
                }
            }
            else                                                                                       //Celcius
            {
                //The start interval must be a multiple of 10
                if (Temp_IntervalMetric % 10 == 0) { Start_Interval = 10; }
                else { Start_Interval = Temp_IntervalMetric; }

                GaugeParameter.Interval = Temp_IntervalMetric;
                GaugeParameter.SubInterval = Temp_SubIntervalMetric;
                // In Celsius even the defaults go through conversion, so the Fahrenheit constants
                // become whole Celsius multiples. High thresholds are capped at the new EndRange
                // and low ones floored at the new StartRange, so StartRange and EndRange must be
                // assigned first.
                if (SetDefaults)
                {
                    GaugeParameter.StartRange = GetMetricTempRange(Temp_Start, -999, true, Start_Interval);
                    GaugeParameter.EndRange = GetMetricTempRange(Temp_End, -999, true, Temp_IntervalMetric);
                    GaugeParameter.GoodRange = GetMetricTempRange(Temp_Good, GaugeParameter.StartRange, true, Temp_SubIntervalMetric);
                    GaugeParameter.WarningLowRange.Value = GetMetricTempRange(Temp_WarningLow, GaugeParameter.StartRange, true, Temp_SubIntervalMetric);
                    GaugeParameter.WarningHighRange.Value = GetMetricTempRange(Temp_WarningHigh, GaugeParameter.EndRange, false, Temp_SubIntervalMetric);
                    GaugeParameter.DangerLowRange.Value = GetMetricTempRange(Temp_DangerLow, GaugeParameter.StartRange, true, Temp_SubIntervalMetric);
                    GaugeParameter.DangerHighRange.Value = GetMetricTempRange(Temp_DangerHigh, GaugeParameter.EndRange, false, Temp_SubIntervalMetric);
                }
                else
                {
                    // Current bounds are read as Fahrenheit with the same floors and caps. The end
                    // offset below then runs for both defaults and converted values.
                    GaugeParameter.StartRange = GetMetricTempRange(GaugeParameter.StartRange, -999, true, Start_Interval);
                    GaugeParameter.EndRange = GetMetricTempRange(GaugeParameter.EndRange, -999, true, Temp_IntervalMetric);
                    GaugeParameter.GoodRange = GetMetricTempRange(GaugeParameter.GoodRange, GaugeParameter.StartRange, true, Temp_SubIntervalMetric);
                    GaugeParameter.WarningLowRange.Value = GetMetricTempRange(GaugeParameter.WarningLowRange.Value, GaugeParameter.StartRange, true, Temp_SubIntervalMetric);
                    GaugeParameter.WarningHighRange.Value = GetMetricTempRange(GaugeParameter.WarningHighRange.Value, GaugeParameter.EndRange, false, Temp_SubIntervalMetric);
                    GaugeParameter.DangerLowRange.Value = GetMetricTempRange(GaugeParameter.DangerLowRange.Value, GaugeParameter.StartRange, true, Temp_SubIntervalMetric);
                    GaugeParameter.DangerHighRange.Value = GetMetricTempRange(GaugeParameter.DangerHighRange.Value, GaugeParameter.EndRange, false, Temp_SubIntervalMetric);
                }

                //The End Range must be a multiple of the interval
                Start_Offset = GaugeParameter.StartRange % Temp_IntervalMetric;
                if (Start_Offset != 0)
                { GaugeParameter.EndRange += Start_Offset; }
            }
        }

        /// <summary>
        /// Follows the same structure as SetTempRanges, using psi and kPa. Conversion turns current
        /// kPa bounds into psi in the imperial branch, and ConversionMetric turns psi into kPa in
        /// the metric branch. Both factors are overridden for barometric pressure.
        /// </summary>
        private void SetPressureRanges(ref GaugeParameter GaugeParameter, bool SetDefaults, float Demo_Pressure,
                                      float Pressure_Start, float Pressure_End, float Pressure_Good, float Pressure_WarningLow,
                                      float Pressure_WarningHigh, float Pressure_DangerLow, float Pressure_DangerHigh, float Pressure_Interval,
                                      float Pressure_SubInterval, float Pressure_IntervalMetric,
                                      float Pressure_SubIntervalMetric, float Conversion = 0.14503774f,
                                      float ConversionMetric = 6.89476f)
        {
            // An imperial interval of 1, as for crankcase and DPF intake pressure, is not
            // divisible by 10, so those starts snap to 1.
            if (!App.Vehicle.IsMetric)                                                                 //PSI
            {
                //The start interval must be a multiple of 10 for PSI
                if (Pressure_Interval % 10 == 0) { Start_Interval = 10; }
                else { Start_Interval = Pressure_Interval; }

                GaugeParameter.Interval = Pressure_Interval;
                GaugeParameter.SubInterval = Pressure_SubInterval;
                // psi defaults are copied as given, with no snapping or end offset.
                if (SetDefaults)
                {
                    GaugeParameter.StartRange = Pressure_Start;
                    GaugeParameter.EndRange = Pressure_End;
                    GaugeParameter.GoodRange = Pressure_Good;
                    GaugeParameter.WarningLowRange.Value = Pressure_WarningLow;
                    GaugeParameter.WarningHighRange.Value = Pressure_WarningHigh;
                    GaugeParameter.DangerLowRange.Value = Pressure_DangerLow;
                    GaugeParameter.DangerHighRange.Value = Pressure_DangerHigh;
                }
                else
                {
                    // For example, a current EndRange of 700 kPa times 0.14503774 is 101.53. That
                    // rounds to 102, and on a 20 psi interval GetRangeValue lifts it to 120.
                    GaugeParameter.StartRange = GetPressureRange(GaugeParameter.StartRange, Start_Interval, Conversion);
                    GaugeParameter.EndRange = GetPressureRange(GaugeParameter.EndRange, Pressure_Interval, Conversion);
                    GaugeParameter.GoodRange = GetPressureRange(GaugeParameter.GoodRange, Pressure_SubInterval, Conversion);
                    GaugeParameter.WarningLowRange.Value = GetPressureRange(GaugeParameter.WarningLowRange.Value, Pressure_SubInterval, Conversion);
                    GaugeParameter.WarningHighRange.Value = GetPressureRange(GaugeParameter.WarningHighRange.Value, Pressure_SubInterval, Conversion);
                    GaugeParameter.DangerLowRange.Value = GetPressureRange(GaugeParameter.DangerLowRange.Value, Pressure_SubInterval, Conversion);
                    GaugeParameter.DangerHighRange.Value = GetPressureRange(GaugeParameter.DangerHighRange.Value, Pressure_SubInterval, Conversion);

                    //The End Range must be a multiple of the interval
                    Start_Offset = GaugeParameter.StartRange % Pressure_Interval;
                    if (Start_Offset != 0)
                    { GaugeParameter.EndRange += Start_Offset; }
                }
            }
            else                                                                                       //KPA
            {
                //The start interval must be a multiple of 10
                if (Pressure_IntervalMetric % 10 == 0) { Start_Interval = 10; }
                else { Start_Interval = Pressure_IntervalMetric; }

                GaugeParameter.Interval = Pressure_IntervalMetric;
                GaugeParameter.SubInterval = Pressure_SubIntervalMetric;
                // Oil pressure in kPa: End 100 psi is 689.48, which rounds to 689 and lifts to 700
                // on the 100 interval. DangerHigh 80 is 551.58, then 552, then 600 on the 50
                // sub-interval, and it stays under the 700 cap. WarningHigh 60 becomes 450.
                if (SetDefaults)
                {
                    GaugeParameter.StartRange = GetMetricPressureRange(Pressure_Start, -999, true, Start_Interval, ConversionMetric);
                    GaugeParameter.EndRange = GetMetricPressureRange(Pressure_End, -999, true, Pressure_IntervalMetric, ConversionMetric);
                    // GoodRange uses the StartRange just computed as its floor: 20 psi becomes
                    // 137.9, then 138, then 150, which stays above a StartRange of 0.
                    GaugeParameter.GoodRange = GetMetricPressureRange(Pressure_Good, GaugeParameter.StartRange, true, Pressure_SubIntervalMetric, ConversionMetric);
                    GaugeParameter.WarningLowRange.Value = GetMetricPressureRange(Pressure_WarningLow, GaugeParameter.StartRange, true, Pressure_SubIntervalMetric, ConversionMetric);
                    GaugeParameter.WarningHighRange.Value = GetMetricPressureRange(Pressure_WarningHigh, GaugeParameter.EndRange, false, Pressure_SubIntervalMetric, ConversionMetric);
                    GaugeParameter.DangerLowRange.Value = GetMetricPressureRange(Pressure_DangerLow, GaugeParameter.StartRange, true, Pressure_SubIntervalMetric, ConversionMetric);
                    GaugeParameter.DangerHighRange.Value = GetMetricPressureRange(Pressure_DangerHigh, GaugeParameter.EndRange, false, Pressure_SubIntervalMetric, ConversionMetric);
                }
                else
                {
                    // Current bounds are read as psi and converted with the same floors and caps
                    // as the defaults.
                    GaugeParameter.StartRange = GetMetricPressureRange(GaugeParameter.StartRange, -999, true, Start_Interval, ConversionMetric);
                    GaugeParameter.EndRange = GetMetricPressureRange(GaugeParameter.EndRange, -999, true, Pressure_IntervalMetric, ConversionMetric);
                    GaugeParameter.GoodRange = GetMetricPressureRange(GaugeParameter.GoodRange, GaugeParameter.StartRange, true, Pressure_SubIntervalMetric, ConversionMetric);
                    GaugeParameter.WarningLowRange.Value = GetMetricPressureRange(GaugeParameter.WarningLowRange.Value, GaugeParameter.StartRange, true, Pressure_SubIntervalMetric, ConversionMetric);
                    GaugeParameter.WarningHighRange.Value = GetMetricPressureRange(GaugeParameter.WarningHighRange.Value, GaugeParameter.EndRange, false, Pressure_SubIntervalMetric, ConversionMetric);
                    GaugeParameter.DangerLowRange.Value = GetMetricPressureRange(GaugeParameter.DangerLowRange.Value, GaugeParameter.StartRange, true, Pressure_SubIntervalMetric, ConversionMetric);
                    GaugeParameter.DangerHighRange.Value = GetMetricPressureRange(GaugeParameter.DangerHighRange.Value, GaugeParameter.EndRange, false, Pressure_SubIntervalMetric, ConversionMetric);
                }

                //The End Range must be a multiple of the interval
                Start_Offset = GaugeParameter.StartRange % Pressure_IntervalMetric;
                // A StartRange of -10 with interval 5 gives an offset of 0, so EndRange stays. A
                // StartRange of 10 with interval 20 would add 10.
                if (Start_Offset != 0)
                { GaugeParameter.EndRange += Start_Offset; }
            }
        }

        /// <summary>
        /// Converts a km/h bound to mph, rounds it to whole mph and snaps it up to a multiple of
        /// Interval. The value -999 returns before conversion so unset thresholds stay unset. The
        /// only clamp is GetRangeValue's default floor of -999.
        /// </summary>
        private double GetSpeedRange(double Value, float Interval = 10)
        {
            if (Value == -999) { return Value; }
            Value = Math.Round(Value = Value * 0.6213709712028503);       //Convert back from KPH to MPH
            return GetRangeValue(Value, Interval);
        }

        /// <summary>
        /// Converts mph to km/h and rounds to a whole number. MinMaxValue and IsMaxValue are handed
        /// to GetRangeValue to floor the snapped result when true, or cap it when false.
        /// </summary>
        private double GetMetricSpeedRange(double Value, double MinMaxValue, bool IsMaxValue, float Interval = 10)
        {
            if (Value == -999) { return Value; }
            Value = Math.Round(Math.Round(Value = Value * 1.6093440055847168));   //Convert from MPH to KPH
            return GetRangeValue(Value, Interval, MinMaxValue, IsMaxValue);
        }
        /// <summary>
        /// Converts Celsius to Fahrenheit through Helper and rounds to a whole degree before
        /// snapping. The double is narrowed to float for the helper call.
        /// </summary>
        private double GetTempRange(double Value, float Interval = 10)
        {
            if (Value == -999) { return Value; }
            Value = Math.Round(Helper.CelciusToFarenheit((float)Value));
            return GetRangeValue(Value, Interval);
        }
        /// <summary>
        /// Converts Fahrenheit to Celsius through Helper, with the same floor or cap options as the
        /// other metric converters.
        /// </summary>
        private double GetMetricTempRange(double Value, double MinMaxValue, bool IsMaxValue, float Interval = 10)
        {
            if (Value == -999) { return Value; }
            Value = Math.Round(Helper.FarenheitToCelcius((float)Value));
            return GetRangeValue(Value, Interval, MinMaxValue, IsMaxValue);
        }
        /// <summary>
        /// Multiplies by Conversion, which defaults to the kPa-to-psi factor and which barometric
        /// pressure overrides, then rounds to a whole unit before snapping.
        /// </summary>
        private double GetPressureRange(double Value, float Interval = 10, float Conversion = 0.14503774f)
        {
            if (Value == -999) { return Value; }
            Value = Math.Round(Value * Conversion);                //Kpa to psi
            return GetRangeValue(Value, Interval);
        }
        /// <summary>
        /// Multiplies by Conversion, the psi-to-kPa factor unless overridden, then rounds, snaps
        /// and applies the floor or cap.
        /// </summary>
        private double GetMetricPressureRange(double Value, double MinMaxValue, bool IsMaxValue, float Interval = 10, float Conversion = 6.89476f)
        {
            if (Value == -999) { return Value; }
            Value = Math.Round(Value * Conversion);                //Psi to Kpa
            return GetRangeValue(Value, Interval, MinMaxValue, IsMaxValue);
        }
        /// <summary>
        /// Snaps a value to a multiple of Interval, moving it away from zero, then clamps it.
        /// Adding Interval/2.001 before rounding makes positive values round up unless they are
        /// within 0.00025 of an interval above a multiple. So 145 with interval 20 becomes 154.995,
        /// which is 7.75 intervals and rounds to 8, giving 160. By contrast, 140 becomes 7.49975
        /// intervals and stays 140.
        /// </summary>
        private double GetRangeValue(double Value, float Interval, double MinMaxValue = -999, bool IsMaxValue = true)
        {
            //Adjust the interval value towards the next highest point
            if (Value > 0) { Value = Value + (Interval / 2.001); }
            else { Value = Value - (Interval / 2.001); }

            // Negative values and zero were shifted down instead, so -7 with interval 5 becomes
            // -1.9 intervals and lands on -10, while 0 stays 0. An Interval of 0 skips this step,
            // leaving the value unchanged.
            if (Interval != 0) { Value = Math.Round(Value / Interval) * Interval; }

            // When IsMaxValue is true the result is the larger of the value and MinMaxValue,
            // acting as a floor; when false it is the smaller, acting as a cap. With the default
            // -999 and true, only values below -999 change.
            if (IsMaxValue) { return Math.Max(MinMaxValue, Value); }
            else { return Math.Min(MinMaxValue, Value); }
        }
        #endregion

        /// <summary>
        /// Tire gauges carry a 1-based TireNo that is mapped to an index into App.Vehicle.Tires. A
        /// TireNo of 0 or less returns -999, the same no-data value the other overload uses. All
        /// other text types go to the TextTypes overload.
        /// </summary>
        public float GetTextNumericData(BfTextGauge TextGauge)
        {
            int TireOffset;

            switch (TextGauge.TextType)
            {
                case TextTypes.TireTemp:
                    TireOffset = TextGauge.TireNo - 1;
                    if (TireOffset < 0) { return -999; }
                    return App.Vehicle.Tires[TireOffset].Temperature;

                case TextTypes.TirePressure:
                    TireOffset = TextGauge.TireNo - 1;
                    if (TireOffset < 0) { return -999; }
                    return App.Vehicle.Tires[TireOffset].Pressure;

                default:
                    return GetTextNumericData(TextGauge.TextType);
            }
        }

        /// <summary>
        /// Reads one numeric value for a text type. If a TextParameter exists for the type,
        /// App.Settings.Data.Metric is set to that parameter's IsMetric while the value is read.
        /// The finally block restores the saved setting after every return, including the -999
        /// default, and after any exception from a property read.
        /// </summary>
        public float GetTextNumericData(TextTypes TextType)
        {
            bool IsMetric = App.Settings.Data.Metric;

            TextParameter TextParameter = GetTextParameter(TextType);
            // With no TextParameter the global setting is left as it is for the read.
            if (TextParameter != null)
            { App.Settings.Data.Metric = TextParameter.IsMetric; }

            try
            {
                switch (TextType)
                {
                    case TextTypes.RPM:
                        return App.Vehicle.RPM;
                    case TextTypes.Speedometer:
                        return App.Vehicle.Speed;
                    case TextTypes.Odometer:
                    // Odometer and MilesCounter read the same distance, just as TotalHours and
                    // HoursCounter share one value below.
                    case TextTypes.MilesCounter:
                        return App.Vehicle.OdometerDistance;
                    case TextTypes.FanSpeed:
                        return App.Vehicle.FanSpeed;
                    case TextTypes.EngineLoad:
                        return App.Vehicle.EngineLoad;
                    case TextTypes.EngineTorque:
                        return App.Vehicle.EngineTorque;
                    case TextTypes.DriverTorque:
                        return App.Vehicle.DriverTorque;
                    case TextTypes.CoolantLevel:
                        return App.Vehicle.CoolantLevel;
                    case TextTypes.FuelLevel:
                        return App.Vehicle.FuelLevel;
                    case TextTypes.FuelTank1:
                        return App.Vehicle.PrimaryFuelLevel;
                    case TextTypes.FuelTank2:
                        return App.Vehicle.SecondaryFuelLevel;
                    case TextTypes.DefLevel:
                        return App.Vehicle.DefLevel;
                    case TextTypes.Battery:
                        return App.Vehicle.BatteryPotential;
                    case TextTypes.CoolantTemp:
                        return App.Vehicle.CoolantTemp;
                    case TextTypes.OilTemp:
                        return App.Vehicle.OilTemp;
                    case TextTypes.TransTemp:
                        return App.Vehicle.TransTemp;
                    case TextTypes.ExhaustTemp:
                        return App.Vehicle.ExhaustTemp;
                    case TextTypes.IntakeTemp:
                        return App.Vehicle.IntakeTemp;
                    case TextTypes.OutsideTemp:
                        return App.Vehicle.AmbientTemp;
                    case TextTypes.DefTemp:
                        return App.Vehicle.DefTemp;
                    case TextTypes.DPFIntakeTemp:
                        return App.Vehicle.DPFIntakeTemp;
                    case TextTypes.DPFExhaustTemp:
                        return App.Vehicle.DPFExhaustTemp;
                    case TextTypes.RetarderTemp:
                        return App.Vehicle.RetarderTemp;
                    case TextTypes.RetarderPercent:
                        return App.Vehicle.RetarderPercent;
                    case TextTypes.OilPressure:
                        return App.Vehicle.OilPressure;
                    case TextTypes.FuelPressure:
                        return App.Vehicle.FuelPressure;
                    case TextTypes.IntakePressure:
                        return App.Vehicle.IntakePressure;
                    case TextTypes.CoolantPressure:
                        return App.Vehicle.CoolantPressure;
                    case TextTypes.CrankcasePressure:
                        return App.Vehicle.CrankcasePressure;
                    case TextTypes.BrakeAppPressure:
                        return App.Vehicle.BrakeAppPressure;
                    case TextTypes.AirPressure1:
                        return App.Vehicle.BrakePrimaryPressure;
                    case TextTypes.AirPressure2:
                        return App.Vehicle.BrakeSecondaryPressure;
                    case TextTypes.DPFIntakePressure:
                        return App.Vehicle.DPFIntakePressure;
                    case TextTypes.BarPressure:
                        return App.Vehicle.BarPressure;
                    case TextTypes.FuelRate:
                        return App.Vehicle.FuelRate;
                    case TextTypes.TotalHours:
                    case TextTypes.HoursCounter:
                        return App.Vehicle.TotalHours;
                    case TextTypes.HoursRemaining:
                        return App.Vehicle.HoursRemaining;
                    case TextTypes.FuelUsed:
                        return App.Vehicle.TotalFuelUsed;
                    case TextTypes.DefUsed:
                        return App.Vehicle.DefUsed;
                    case TextTypes.AvgFuelEcon:
                        return App.Vehicle.AvgFuelEcon;
                    case TextTypes.InstFuelEcon:
                        return App.Vehicle.InstFuelEcon;
                    case TextTypes.DefEconomy:
                        return App.Vehicle.DefEconomy;
                    case TextTypes.DefConcentration:
                        return App.Vehicle.DefConcentration;
                    case TextTypes.Throttle:
                        return App.Vehicle.ThrottlePos;
                    case TextTypes.AccelPedal:
                        return App.Vehicle.AccPedPos;
                    case TextTypes.Direction:
                    // Direction and Compass both give the numeric GPS heading; GetTextStringData
                    // turns Direction into text.
                    case TextTypes.Compass:
                        return App.GPS.Heading;
                    case TextTypes.Elevation:
                        // Elevation is cast to float to match the return type.
                        return (float)App.GPS.Elevation;

                    case TextTypes.FuelRemaining:
                        return App.Vehicle.FuelRemaining;
                    case TextTypes.DefRemaining:
                        return App.Vehicle.DefRemaining;
                    case TextTypes.DistanceToEmpty:
                        return App.Vehicle.DistanceRemaining;
                    case TextTypes.DefDistRemaining:
                        return App.Vehicle.DefDistRemaining;

                    case TextTypes.TripDistance:
                        // Trip figures come from TripEngine rather than the vehicle; FuelEconomy
                        // is called with true.
                        return TripEngine.Distance();
                    case TextTypes.TripFuelUsed:
                        return TripEngine.FuelUsed();
                    case TextTypes.TripDefUsed:
                        return TripEngine.DefUsed();
                    case TextTypes.TripFuelEcon:
                        return TripEngine.FuelEconomy(true);
                    case TextTypes.TripDefEcon:
                        return TripEngine.DefEconomy();
                    case TextTypes.TripDistRemaining:
                        return TripEngine.FuelDistRemaining();
                    case TextTypes.TripDefDistRemaining:
                        return TripEngine.DefDistRemaining();
                    case TextTypes.InputBuffer:
                        // InputBuffer always reads as a fixed 25.
                        return (float)25;

                    default:
                        // -999 is the no-data value for text types not listed, such as FanState
                        // and the other string-only types.
                        return -999;
                }
            }
            finally
            {
                App.Settings.Data.Metric = IsMetric;
            }
        }

        /// <summary>
        /// Returns display text for text types whose value is a state or formatted string.
        /// CruiseControl and every unlisted type yield an empty string.
        /// </summary>
        public string GetTextStringData(BfTextGauge TextGauge)
        {
            switch (TextGauge.TextType)
            {
                case TextTypes.FanState:
                    return Helper.FormatEnum(App.Vehicle.FanState);
                case TextTypes.BrakePedal:
                    return Helper.FormatEnum(App.Vehicle.BrakeSwitch);
                case TextTypes.Direction:
                    // Direction is formatted from the same GPS heading the numeric reader returns,
                    // with the gauge's ShowDirection option passed to App.Direction.
                    return App.Direction(App.GPS.Heading, TextGauge.ShowDirection);
                case TextTypes.CruiseControl:
                    return "";
                case TextTypes.CruiseState:
                    return Helper.FormatEnum(App.Vehicle.CruiseState);
                case TextTypes.CruiseSetSpeed:
                    // The int cast truncates the cruise set speed to a whole number before
                    // formatting.
                    return Helper.FormatNumber((int)App.Vehicle.CruiseSpeed, true);
                default:
                    return "";
            }
        }
    }
}
