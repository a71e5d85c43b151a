/*
 * Defines the dashboard's identifier enums and the two settings objects that describe each placed
 * item: a text, button or image tile, and a needle or linear gauge. The enums take implicit
 * sequential values and each ends its usable range with a count member. The parameter classes are
 * plain public fields with defaults, so a new instance already describes an unconfigured item.
 * Each keeps its legacy gauge-type field beside the current data, and TextParameter works out its
 * display mode from combinations of fields through read-only properties.
 */
using System;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace FennoVan
{
    public partial class BfVehicleDash
    {
        /// <summary>
        /// Members take sequential values from 0 in declaration order, so RPM is 0, InputBuffer is
        /// 39 and MaxGauges is 40, the count of members above it. Inserting a member earlier shifts
        /// every later value and MaxGauges, and any value stored as a number would then map to a
        /// different gauge. None is -1, so it never collides with a real index.
        /// </summary>
        public enum GaugeTypes
        {
            RPM,
            Speedometer,
            FuelLevel,
            FuelTank1,
            FuelTank2,
            DefLevel,
            Battery,
            OilTemp,
            CoolantTemp,
            ExhaustTemp,
            TransTemp,
            OilPressure,
            IntakePressure,
            AirPressure1,
            AirPressure2,
            OutsideTemp,
            BarPressure,
            EngineLoad,
            EngineTorque,
            DriverTorque,
            IntakeTemp,
            CoolantLevel,
            FanSpeed,
            BrakeAppPressure,
            CoolantPressure,
            RetarderTemp,
            RetarderPercent,
            DefTemp,
            DefConcentration,
            Compass,
            DPFIntakeTemp,
            DPFExhaustTemp,
            FuelPressure,
            Throttle,
            AccelPedal,
            DPFIntakePressure, // No PID for input...calculate value.
            CrankcasePressure,
            MilesCounter, // Counters...need min and max range.
            HoursCounter,
            InputBuffer,
            /// <summary>
            /// Count of the real gauge types, usable as an array size or loop bound; the two
            /// members after it get 41 and 42.
            /// </summary>
            MaxGauges,
            // Like TextTypes.RegenStatus, these sit after the count, so no gauge list offers them.
            AvgFuelEcon,
            InstFuelEcon,
            None = -1
        }
        /// <summary>
        /// Numbered separately from GaugeTypes, so members with the same name have different
        /// values: FuelTank1 is 3 there and 10 here. Converting between the two enums must go by
        /// name, not by casting the number. MaxTexts works out to 82.
        /// </summary>
        public enum TextTypes
        {
            RPM,
            Speedometer,
            Odometer,
            TripDistance,
            FuelLevel,
            DistanceToEmpty,
            CruiseState,
            CruiseControl,
            CruiseSetSpeed,
            CurrentGear,
            FuelTank1,
            FuelTank2,
            DefLevel,
            Battery,
            OilTemp,
            CoolantTemp,
            ExhaustTemp,
            TransTemp,
            OilPressure,
            IntakePressure,
            AirPressure1,
            AirPressure2,
            OutsideTemp,
            BarPressure,
            EngineStatus,
            LocalTime,
            HomeTime,
            DualTime,
            FuelRemaining,
            FanState,
            FuelUsed,
            AvgFuelEcon,
            InstFuelEcon,
            TripFuelEcon,
            EngineLoad,
            EngineTorque,
            DriverTorque,
            IntakeTemp,
            TotalHours,
            SelectedGear,
            CoolantLevel,
            TripFuelUsed,
            FanSpeed,
            BrakeAppPressure,
            FuelRate,
            CoolantPressure,
            RetarderTemp,
            RetarderPercent,
            TPMS,
            Map,
            Direction,
            Elevation,
            DefTemp,
            DefConcentration,
            Compass,
            DPFIntakeTemp,
            DPFExhaustTemp,
            Text,
            Button,
            FuelPressure,
            RegenState,
            TripMeter,
            TripDefUsed,
            TripDefEcon,
            DefUsed,
            DefEconomy,
            DefRemaining,
            DefDistRemaining,
            InputBuffer,
            HoursRemaining,
            Throttle,
            AccelPedal,
            BrakePedal,
            DPFIntakePressure,
            TireTemp,
            TirePressure,
            TripDistRemaining,
            TripDefDistRemaining,
            CrankcasePressure,
            RetarderState,
            MilesCounter, // Counters...need min and max range.
            HoursCounter,
            MaxTexts,
            /// <summary>
            /// RegenStatus, FuelLast100 and FuelLast250 take 83 to 85, past MaxTexts, so a loop
            /// bounded by MaxTexts never reaches them.
            /// </summary>
            RegenStatus,
            FuelLast100,
            FuelLast250,
            None = -1
        }
        /// <summary>
        /// Dimmer through CloseApp take 0 to 12, and NA is -1; TextParameter starts with NA until a
        /// button type is assigned.
        /// </summary>
        public enum ButtonTypes
        {
            Dimmer,
            NightMode,
            FuelFillUp,
            TripReset,
            BackPage,
            NextPage,
            PrevPage,
            HomePage,
            TripPage,
            DrivePage,
            FaultsPage,
            TPMSPage,
            CloseApp,
            NA = -1
        }
        /// <summary>
        /// Settings for one text, button or image tile on a dashboard page. Every field either has
        /// an initializer or takes the numeric default 0, so a new instance is a blank tile with
        /// centred text, font sizes of 24, a border width of 2 and IsNew true.
        /// </summary>
        public class TextParameter
        {
            public long CircularGaugeId = 0;
            public long TextId = 0;

            #region "------------------------------- Obsolete Data -------------------------------"
            /// <summary>
            /// O and P are ordinary public string fields that only carry divider text for the
            /// obsolete and production groups; nothing in this class reads them.
            /// </summary>
            public string O = "------------------------------- Obsolete Data -------------------------------";
            /// <summary>
            /// Legacy gauge type: IsOldGraphicGauge is true whenever this is anything but None,
            /// whatever GraphicGaugeType holds.
            /// </summary>
            public GaugeTypes CircularGaugeType = GaugeTypes.None;
            #endregion
            #region "------------------------------ Production Data ------------------------------"
            public string P = "------------------------------ Production Data ------------------------------";
            public TextTypes TextType = TextTypes.None;

            // General
            public bool IsTemplate = false;
            public bool IsNew = true;

            // Button
            public bool IsButton = false;
            public ButtonTypes ButtonType = ButtonTypes.NA;

            // PID item
            public long GraphicGaugeId = 0;
            /// <summary>
            /// The two flags test different fields against None, so a tile reports both old and new
            /// graphic gauge when both types are set.
            /// </summary>
            public bool IsOldGraphicGauge => CircularGaugeType != GaugeTypes.None;
            public bool IsGraphicGauge => GraphicGaugeType != GaugeTypes.None;

            public GaugeTypes GraphicGaugeType = GaugeTypes.None;
            public BFPIDs Pid = BFPIDs.NA;

            // F&S specific
            public float TripMeterSetDistance = TripMeterSetDefault; // in miles or km
            public float TripMeterSetFuelUsed = TripMeterSetDefault; // in gallons or liters
            public string Name = "";
            public bool IsTextOnly = false;
            /// <summary>
            /// True only for a text-only tile with an empty Name that is neither a map nor
            /// image-only. Example: IsTextOnly true, Name "" and DayImage "x" make IsImageOnly
            /// true, so this is false. A null Name is unequal to "" and also gives false.
            /// </summary>
            public bool IsBorderOnly => IsTextOnly && Name == "" && !IsMapGauge && !IsImageOnly;
            /// <summary>
            /// A day or a night image is enough. A null image string is unequal to "" and so counts
            /// as set.
            /// </summary>
            public bool IsImageOnly => IsTextOnly && (DayImage != "" || NightImage != "");
            public bool IsIconOnly = false;
            public bool IsAlertIcon = false;
            public bool IsTimeGauge = false;
            public bool IsAlertGauge = false;
            public bool IsTPMSGauge = false;
            public bool IsCompass = false;
            public bool IsMapGauge = false;
            public bool IsDirectionGauge = false;
            public bool IsElevationGauge = false;
            public bool IsSpeedometerGauge = false;
            public bool IsMetric = false;
            public bool IsGPSRequired = false;
            public bool IsTripMeter = false;
            public bool IsFullTripMeter = false;
            public bool IsCountDown = false;
            public bool IsCounterGauge = false;
            public bool IsMilesCounter = false;
            public bool IsAdapterBuffer = false;
            /// <summary>
            /// Starts at the outer class's NoValueMaxInt constant, not at an actual digit count.
            /// </summary>
            public int Decimals = NoValueMaxInt;
            public FontAttributes NameFontAttribute = FontAttributes.None;
            public FontAttributes ValueFontAttribute = FontAttributes.None;
            public double NameFontSize = 24;
            public double ValueFontSize = 24;
            public bool HideCruise = false;
            public bool ShowHeading = false;
            public bool ShowDirection = false;
            public bool ShowUM = true;
            public bool ShowName = true;
            public bool AlertBackground = false;
            public TextAlignment VerticalAlignment = TextAlignment.Center;
            public TextAlignment HorizontalAlignment = TextAlignment.Center;
            public int MapZoomLevel = 0;
            public double BorderWidth = 2;
            public bool ShowBorderTop = false;
            public bool ShowBorderBottom = false;
            public bool ShowBorderLeft = false;
            public bool ShowBorderRight = false;
            public bool ShowLabelColors = false;
            public bool ShowVisibleAlert = false;
            public bool ShowDrivingAlert = false;
            public bool IsLocked = false;
            public double MarginLeft = 0;
            public double MarginRight = 0;
            public double MarginTop = 0;
            public double MarginMiddle = 0;
            public double MarginBottom = 0;
            public int TireNo = 0;
            public int GroupNo = 0;
            public bool SnapToGrid = false;
            public bool SizeToGrid = false;
            // Sizing and Positioning across devices
            public double GaugeWidth = 0; // How many grids
            public double GaugeHeight = 0; // How many grids
            public double ActualWidth = 0; // Actual size of the gauge on the device
            public double ActualHeight = 0; // Actual size of the gauge on the device
            public double AbsoluteX = 0; // Actual position of the gauge on the device
            public double AbsoluteY = 0; // Actual position of the gauge on the device
            // Optional Addons
            public bool IsBehind = false; // To control the behind container
            public bool IsResizeAR = false; // To keep the aspect ratio of the back image
            public bool IsBackDrop = false; // Flag to set gauge as a back drop gauge
            public bool IsResizeBackDrop = false; // Flag fores the gauge to resize in adjust mode
            // Position, width and height are in grids: 1 grid = 50 px. If the customize templates match the device fit,
            // that grid will be multiplied back to 50 px. If not, it wil change to match the device screen size.
            public string DayImage = "";
            public string DayGoodImage = "";
            public string DayWarningImage = "";
            public string DayDangerImage = "";
            public string NightImage = "";
            public string NightGoodImage = "";
            public string NightWarningImage = "";
            public string NightDangerImage = "";
            public double ImageOpacity = 1;

            /// <summary>
            /// Colours are kept by name as strings, empty by default, with separate day and night
            /// sets; nothing here turns them into Color values.
            /// </summary>
            public string Day_NameColorName = "";
            public string Day_ValueColorName = "";
            public string Day_BordersColorName = "";
            public string Day_WarningColorName = "";
            public string Day_DangerColorName = "";
            public string Day_BackgroundColorName = "";

            public string Night_NameColorName = "";
            public string Night_ValueColorName = "";
            public string Night_BordersColorName = "";
            public string Night_WarningColorName = "";
            public string Night_DangerColorName = "";
            public string Night_BackgroundColorName = "";

            /// <summary>
            /// Each instance builds its own four Range objects, so editing one tile's warning or
            /// danger ranges never changes another tile.
            /// </summary>
            public Range WarningLowRange = new Range();
            public Range WarningHighRange = new Range();
            public Range DangerLowRange = new Range();
            public Range DangerHighRange = new Range();

            public double GaugePercent = 100; // This is a percent of the actual value.

            public string Notes = "";
            /// <summary>
            /// StartRange, EndRange, GoodRange and the counter fields have no initializer and start
            /// at 0.
            /// </summary>
            public double StartRange;
            public double EndRange;
            public double GoodRange;
            public double MilesCounter;
            public double HoursCounter;
            public double MilesCounterOdometer;
            public double HoursCounterTotalHours;
            #endregion
        }
        /// <summary>
        /// Settings for one needle or linear gauge. As with TextParameter, every field has a
        /// default: a sweep of 260 starting at 140, a knob radius of 20 and a scale range of 0 to 0
        /// until StartRange and EndRange are set.
        /// </summary>
        public class GaugeParameter
        {
            public long GaugeId = 0;
            #region "------------------------------- Obsolete Data -------------------------------"
            public string O = "------------------------------- Obsolete Data -------------------------------";
            /// <summary>
            /// Legacy type kept beside Pid; unlike TextParameter, no derived flag here reads it.
            /// </summary>
            public GaugeTypes GaugeType = GaugeTypes.None;
            #endregion
            #region "------------------------------ Production Data ------------------------------"
            public string P = "------------------------------ Production Data ------------------------------";
            public bool IsTemplate = false;
            public bool IsLinearGauge = false;
            public bool IsNew = true;
            public BFPIDs Pid = BFPIDs.NA;
            public bool IsCompass = false;
            public bool IsSpeedometerGauge = false;
            public bool IsCountDown = false;
            public bool IsCounterGauge = false;
            public bool IsMilesCounter = false;
            public bool IsAdapterBuffer = false;
            public bool IsMetric = false;
            public bool IsGPSRequired = false;
            public bool IsCircle = false;
            public bool ScaleOnTop = false;
            public bool GradientBar = false;
            public bool CounterClockwise = false;
            public bool VerticalOrientation = false;

            public string Name = "";
            public int Decimals = NoValueMaxInt;
            public double StartRange = 0;
            public double EndRange = 0;
            /// <summary>
            /// Start plus sweep is 140 + 260 = 400, so the arc ends 40 past a full turn and leaves
            /// a gap of 100.
            /// </summary>
            public double StartAngle = 140;
            public double SweepAngle = 260;
            public double Interval = 0;
            public double SubInterval = 0;
            public double KnobRadius = 20;
            public double NeedleLength = 8;
            public double NeedleThickness = 14;
            /// <summary>
            /// Evaluated once per instance at construction by calling the outer class's
            /// ScaleLabelFontSizeDefault with false and GaugeTypes.None. Later changes to
            /// IsLinearGauge or GaugeType do not refresh it.
            /// </summary>
            public double ScaleLabelFontSize = ScaleLabelFontSizeDefault(false, GaugeTypes.None);
            public FontAttributes NameFontAttribute = FontAttributes.None;
            public FontAttributes ValueFontAttribute = FontAttributes.None;
            public double BarWidth = 20;
            public double GoodRange = 0;
            public double RimWidth = 5;
            public double RangeWidth = 20;
            public double NameFontSize = 24;
            public double ValueFontSize = 24;
            public bool ShowLabels = true;
            public bool ShowRanges = true;
            public bool ShowGoodGreen = true;
            public bool ShowValueLabels = true;
            public bool ShowUM = true;
            public bool ShowName = true;
            public Color NeedleColor;
            public double GaugeScale = 1.0; // Legacy
            public bool ShowTail = false;
            public bool MatchNeedleColor = false;
            public bool ShowVisibleAlert = false; // Will display on device if not driving
            public bool ShowDrivingAlert = false; // Will display on device if driving
            public bool IsLocked = false;
            public bool ShowHeading = false;
            public bool RotateCompass = false;
            public double MarginTop = 0;
            public double MarginBottom = 0;
            public double MarginMiddle = 0;
            public double MarginLeft = 0;
            public double MarginRight = 0;
            public int PortraitFiller = 0;
            public int LandscapeFiller = 0;
            public int GroupNo = 0;
            public bool SnapToGrid = false;
            public bool SizeToGrid = false;
            /// <summary>
            /// Derived from GaugePercent on every read, for example 100 gives 1.0 and 75 gives
            /// 0.75. It has no setter, so scaling is changed through GaugePercent.
            /// </summary>
            public double SizeFactor { get => GaugePercent / 100; }
            // Sizing and Positioning across devices
            public double GaugeWidth = 0; // How many grids
            public double GaugeHeight = 0; // How many grids
            public double ActualWidth = 0; // Actual size of the gauge on the device
            public double ActualHeight = 0; // Actual size of the gauge on the device
            public double AbsoluteX = 0; // Actual position of the gauge on the device
            public double AbsoluteY = 0; // Actual position of the gauge on the device
 
            /// <summary>
            /// Same day and night split by colour name as TextParameter, with extra entries for
            /// rim, scale, label, tick, knob and needle. NeedleColor above holds a Color value
            /// directly.
            /// </summary>
            public string Day_RimColorName = "";
            public string Day_NameColorName = "";
            public string Day_ValueColorName = "";
            public string Day_ScaleColorName = "";
            public string Day_LabelColorName = "";
            public string Day_TickColorName = "";
            public string Day_KnobColorName = "";
            public string Day_NeedleColorName = "";
            public string Day_GoodColorName = ""; 
            public string Day_WarningColorName = "";
            public string Day_ValueWarningColorName = "";
            public string Day_DangerColorName = "";

            public string Night_RimColorName = "";
            public string Night_NameColorName = "";
            public string Night_ValueColorName = "";
            public string Night_ScaleColorName = "";
            public string Night_LabelColorName = "";
            public string Night_TickColorName = "";
            public string Night_KnobColorName = "";
            public string Night_NeedleColorName = "";
            public string Night_GoodColorName = "";
            public string Night_WarningColorName = "";
            public string Night_ValueWarningColorName = "";
            public string Night_DangerColorName = "";

            /// <summary>
            /// Four separate Range objects per gauge, so gauges never share warning or danger
            /// ranges.
            /// </summary>
            public Range WarningLowRange = new Range();
            public Range WarningHighRange = new Range();
            public Range DangerLowRange = new Range();
            public Range DangerHighRange = new Range();    
            
            public string Notes = "";
            public double GaugePercent = 100; // This is a percent of the actual value.
            public double MilesCounter;
            public double HoursCounter;
            public double MilesCounterOdometer;
            public double HoursCounterTotalHours;
           
            #endregion
        }
    }
}
