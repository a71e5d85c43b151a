/*
 * Holds a vehicle dash layout of text items and gauges, loaded from and saved to a file through
 * DashXml, along with the default ranges, limits, colour names and image names its items use. The
 * constructor works out the dash and gauge folder paths and creates the folders. Initialize must
 * then load a file into Data before anything reads TextParameters, GaugeParameters or the counts,
 * because Data is null until then. Initialize runs CheckVersionUpdates, which applies each pending
 * ConvertDash step to the loaded data in version order, marks it done, and saves the dash as
 * "Dash" when any step changed it. Save can switch the dash to another file name, and later saves
 * use that name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace FennoVan
{
    public partial class BfVehicleDash
    {
        /// <summary>
        /// Save replaces this with a new DashXml when asked to write under a different name, so a
        /// reference to the old instance taken before such a save no longer points at the dash
        /// being saved.
        /// </summary>
        public DashXml Dash;
        /// <summary>
        /// Taken from Dash.Data in Initialize and null until then. Every count, list property and
        /// conversion step reads it, and Save hands it back to Dash before writing.
        /// </summary>
        public DashXml.DashDataClass Data;
        /// <summary>
        /// Names the file Dash was loaded from or last saved to. Save compares its argument with
        /// this to decide whether to open a different file, and Clear saves under it. Initialize
        /// turns an empty name into "Dash" before storing it.
        /// </summary>
        private string DashFilePathName = "Dash";
        /// <summary>
        /// Set only by CheckVersionUpdates: IsVersion5Updated when the 5.1.3 step ran on this load,
        /// and IsVersion9Updated when the 9.7.0 step did. Initialize clears both first, so they
        /// describe the latest load only.
        /// </summary>
        public bool IsVersion5Updated;
        public bool IsVersion9Updated;
        /// <summary>
        /// Copies Dash.IsConverted once all conversion steps have run. When it is true,
        /// MinimumVersion has been raised to App.SWVersion and the dash has been saved as "Dash".
        /// </summary>
        public bool IsDataConverted;

        /// <summary>
        /// The -999 given to many Warning, Danger and Tachometer constants below is the same value
        /// as NoValueMax and NoValueMaxInt.
        /// </summary>
        public const float NoValueMax = -999.0f;
        public const int NoValueMaxInt = -999;
        /// <summary>
        /// ConvertDash_5_1_0 writes this as the EndRange of remaining and to-empty items, so their
        /// range tops out at 99999.
        /// </summary>
        public const double ValueMax = 99999.0;

        /// <summary>
        /// ConvertDash_5_0_3 treats any id at or below this value, zero or negative, as one that
        /// has not been assigned and gives the item a fresh id.
        /// </summary>
        public const long InitialParameterId = 0;

        public const int TachometerFactor = 100;

        public const string DashesFolder = "Dashes";
        public const string GaugesFolder = "Gauges";
        public const string ImagesFolder = "Images";
        public const string TextGaugesFolder = "Text";
        public const string GraphicGaugesFolder = "Graphic";
        public const string TemplatesFolder = "Templates";

        public const string MapName = "Map";
        public const string ImageName = "Image";
        public const string BordersName = "Borders";
        public const string BackDropName = "Backdrop";
        public const string TemplateName = "Template";

        public const string ScreenShotFile = "ScreenShot";
        public const string ScreenShotExt = ".jpg";
        /// <summary>
        /// 512 * 1024 is 524288.
        /// </summary>
        public const int ScreenshotMaxSize = 512 * 1024;

        public const string AutoSaveName = "Auto Saved";

        /// <summary>
        /// These are .NET custom date and time format strings. "h:mm" gives the hour on the 12-hour
        /// clock with no leading zero and two-digit minutes, so 23:05 shows as "11:05". Adding
        /// TimeAMFormat's " tt" appends a space and the culture's AM or PM designator.
        /// </summary>
        public const string TimeFormat = "h:mm";
        public const string DefaultTime = "11:59";
        public const string TimeAMFormat = " tt";

        public const string NoName = "!#&*";

        /// <summary>
        /// Full size as a percent. ConvertDash_9_1_0 multiplies a legacy scale factor by it, and
        /// SizeFactor divides a percent by 100 to get back a factor.
        /// </summary>
        public const int DefaultPercent = 100;
        public const int DefaultWidth = 0;
        public const int DefaultHeight = 0;
        public const int DefaultTextSize = 24;

        public const int DefaultAlertCount = 1;

        public const int NormalFontSize = 24;
        public const int LargeFontSize = 36;

        public const float TripMeterSetDefault = -999;

        // Additional Dash Custom Color Requirements
        /// <summary>
        /// GetBackgroundColor and the Set*Colors methods read these fields, not Data. ResetColors
        /// and ResetGaugeColors write to Data and to the parameters instead.
        /// </summary>
        public string Day_RimColorName = "";
        public string Day_NameColorName = "";
        public string Day_ValueColorName = "";
        public string Day_BordersColorName = "";
        public string Day_ScaleColorName = "";
        public string Day_LabelColorName = "";
        public string Day_TickColorName = "";
        public string Day_KnobColorName = "";
        public string Day_NeedleColorName = "";
        public string Day_GoodColorName = "";
        public string Day_WarningColorName = "";
        public string Day_ValueWarningColorName = "";
        public string Day_DangerColorName = "";
        public string Day_BackgroundColorName = "";

        /// <summary>
        /// The Night_ fields hold the same fourteen colour roles as the Day_ fields above, one for
        /// one.
        /// </summary>
        public string Night_RimColorName = "";
        public string Night_NameColorName = "";
        public string Night_ValueColorName = "";
        public string Night_BordersColorName = "";
        public string Night_ScaleColorName = "";
        public string Night_LabelColorName = "";
        public string Night_TickColorName = "";
        public string Night_KnobColorName = "";
        public string Night_NeedleColorName = "";
        public string Night_GoodColorName = "";
        public string Night_WarningColorName = "";
        public string Night_ValueWarningColorName = "";
        public string Night_DangerColorName = "";
        public string Night_BackgroundColorName = "";

        // Additional Dash Image Requirements
        private const string Png = ".png";
        public const string NoImage = "NoImage.png";
        /// <summary>
        /// Holds ".jpg" (ScreenShotExt) and ".png". It is an untyped ArrayList, so its entries come
        /// back as object and must be cast to string before string methods can be used.
        /// </summary>
        public System.Collections.ArrayList ImageExtensions = new System.Collections.ArrayList()
        {
            ScreenShotExt,
            Png
        };
        private const string CruiseDayImage = "CruiseDay.png";
        private const string CruiseNightImage = "CruiseNight.png";
        public const string BackImage = "Back.png";
        public const string HomeImage = "Home.png";
        public const string NextImage = "Next.png";
        public const string PrevImage = "Prev.png";
        public const string DimmerImage = "Dimmer.png";
        public const string NightModeImage = "NightMode.png";
        public const string FuelImage = "Fuel.png";
        public const string TripImage = "Trip.png";
        public const string TPMSImage = "TPMS.png";
        public const string CloseImage = "Close.png";
        public const string DriveImage = "Drive.png";
        public const string FaultsImage = "Faults.png";
        public const string TripResetImage = "TripReset.png";
        public const string NAFileName = "NA";
        public const string GoodFileName = "Good";
        public const string WarningFileName = "Warning";
        public const string DangerFileName = "Danger";
        private const string BrakePedalFileName = "BrakeLight";
        private const string BrakePedalOnImage = "BrakeLightOn.png";
        private const string BrakePedalOffImage = "BrakeLightOff.png";
        private const string RegenFileName = "Regen";
        private const string RegenNAImage = "RegenNA.png";
        private const string RegenActiveImage = "RegenActive.png";
        private const string RegenInActiveImage = "RegenInActive.png";
        private const string RetarderFileName = "Retarder";
        private const string RetarderNAImage = "RetarderNA.png";
        private const string RetarderEngagedImage = "RetarderEngaged.png";
        private const string RetarderDisengagedImage = "RetarderDisengaged.png";
        /// <summary>
        /// Each status icon's file names are built from a base name plus a state word plus ".png".
        /// For example, "Engine" with GoodFileName "Good" gives "EngineGood.png", and the NA,
        /// Warning and Danger forms follow the same pattern.
        /// </summary>
        private const string EngineStatusFileName = "Engine";
        private const string EngineNAImage = "EngineNA.png";
        private const string EngineGoodImage = "EngineGood.png";
        private const string EngineWarningImage = "EngineWarning.png";
        private const string EngineDangerImage = "EngineDanger.png";
        private const string TiresFileName = "Tires";
        private const string TiresNAImage = "TiresNA.png";
        private const string TiresGoodImage = "TiresGood.png";
        private const string TiresWarningImage = "TiresWarning.png";
        private const string TiresDangerImage = "TiresDanger.png";

        // Additional Dash Parameter Constraints
        public const int MaxTexts = 82;
        public const int MaxGauges = 40;

        private double Start_Offset;
        private float Start_Interval;

        /// <summary>
        /// The tachometer scale runs from 0 to 3000, with major marks every 500 and minor marks
        /// every 100, which gives six major steps. Only the high danger limit is set, at 2500; the
        /// other three limits are -999.
        /// </summary>
        private const float Tachometer_Interval = 500;
        private const float Tachometer_SubInterval = 100;
        public const int Tachometer_Start = 0;
        public const int Tachometer_End = 3000;
        private const float Tachometer_WarningLow = -999;
        private const float Tachometer_WarningHigh = -999;
        private const float Tachometer_DangerLow = -999;
        private const float Tachometer_DangerHigh = 2500;

        public const int Speedometer_Decimals = 0;
        /// <summary>
        /// The plain spacings, 10 and 5, go with the 0 to 90 mph range below. The Metric pair, 20
        /// and 5, is a separate set of spacings.
        /// </summary>
        private const float Speedometer_Interval = 10;
        private const float Speedometer_SubInterval = 5;
        private const float Speedometer_IntervalMetric = 20;
        private const float Speedometer_SubIntervalMetric = 5;
        public const int Speedometer_Start = 0;
        public const int Speedometer_End = 90;       // Mph
        private const float Speedometer_WarningLow = -999;
        private const float Speedometer_DangerLow = -999;
        private const float Speedometer_WarningHigh = 70;
        private const float Speedometer_DangerHigh = 80;

        public const int CoolantLevel_Decimals = 1;
        private const float CoolantLevel_Interval = 25;
        private const float CoolantLevel_SubInterval = 5;
        public const int CoolantLevel_Start = 0;
        public const int CoolantLevel_End = 100;
        /// <summary>
        /// Level gauges pair a Good value with low limits only. Coolant level warns at 75 and
        /// reaches danger at 0, with Good at 90. Its high limits are -999.
        /// </summary>
        private const float CoolantLevel_Good = 90;
        private const float CoolantLevel_DangerLow = 0;
        private const float CoolantLevel_WarningLow = 75;
        private const float CoolantLevel_DangerHigh = -999;
        private const float CoolantLevel_WarningHigh = -999;

        public const int FuelLevel_Decimals = 1;
        private const float FuelLevel_Interval = 25;
        private const float FuelLevel_SubInterval = 5;
        public const int FuelLevel_Start = 0;
        public const int FuelLevel_End = 100;
        /// <summary>
        /// Fuel level uses the same layout at lower values: Good at 25, a warning at 5 and danger
        /// at 0, across a 0 to 100 range.
        /// </summary>
        private const float FuelLevel_Good = 25;
        private const float FuelLevel_DangerLow = 0;
        private const float FuelLevel_WarningLow = 5;
        private const float FuelLevel_DangerHigh = -999;
        private const float FuelLevel_WarningHigh = -999;

        public const int FuelTank_Decimals = 1;
        public const float FuelTank_Interval = 10;
        private const float FuelTank_SubInterval = 5;

        /// <summary>
        /// These Temp_ values carry no item name, unlike the per-item temperature ranges and limits
        /// that follow.
        /// </summary>
        private const float Temp_Start = 0;
        private const float Temp_Good = 0;
        private const float Temp_Interval = 30;
        private const float Temp_SubInterval = 10;
        private const float Temp_IntervalMetric = 20;
        private const float Temp_SubIntervalMetric = 5;

        public const int CoolantTemp_Decimals = 0;
        public const int CoolantTemp_Start = 0;
        public const int CoolantTemp_End = 270;
        private const float CoolantTemp_WarningLow = -999;
        private const float CoolantTemp_DangerLow = -999;
        private const float CoolantTemp_WarningHigh = 215;
        private const float CoolantTemp_DangerHigh = 240;

        public const int OilTemp_Decimals = 0;
        public const int OilTemp_Start = 0;
        public const int OilTemp_End = 300;
        private const float OilTemp_WarningLow = -999;
        private const float OilTemp_DangerLow = -999;
        private const float OilTemp_WarningHigh = 250;
        private const float OilTemp_DangerHigh = 280;

        public const int TransTemp_Decimals = 0;
        public const int TransTemp_Start = 0;
        public const int TransTemp_End = 300;
        private const float TransTemp_WarningLow = -999;
        private const float TransTemp_DangerLow = -999;
        private const float TransTemp_WarningHigh = 250;
        private const float TransTemp_DangerHigh = 280;

        public const int IntakeTemp_Decimals = 0;
        /// <summary>
        /// Intake temperature is the only temperature item in this group that starts below zero.
        /// Its low warning, -20, sits exactly at the start of its range.
        /// </summary>
        public const int IntakeTemp_Start = -20;
        public const int IntakeTemp_End = 250;
        private const float IntakeTemp_WarningLow = -20;
        private const float IntakeTemp_DangerLow = -999;
        private const float IntakeTemp_WarningHigh = 200;
        private const float IntakeTemp_DangerHigh = 220;

        public const int ExhaustTemp_Decimals = 0;
        private const float ExhaustTemp_Interval = 200;
        private const float ExhaustTemp_SubInterval = 100;
        private const float ExhaustTemp_IntervalMetric = 100;
        private const float ExhaustTemp_SubIntervalMetric = 50;
        public const int ExhaustTemp_Start = 0;
        public const int ExhaustTemp_End = 1600;
        private const float ExhaustTemp_WarningLow = -999;
        private const float ExhaustTemp_WarningHigh = -999;
        private const float ExhaustTemp_DangerLow = -999;
        private const float ExhaustTemp_DangerHigh = 1200;

        public const int RetarderTemp_Decimals = 0;
        private const float RetarderTemp_Interval = 20;
        private const float RetarderTemp_SubInterval = 5;
        private const float RetarderTemp_IntervalMetric = 10;
        private const float RetarderTemp_SubIntervalMetric = 5;
        public const int RetarderTemp_Start = 0;
        public const int RetarderTemp_End = 200;
        private const float RetarderTemp_WarningLow = -999;
        private const float RetarderTemp_DangerLow = -999;
        private const float RetarderTemp_WarningHigh = 160;
        private const float RetarderTemp_DangerHigh = 180;

        public const int OutsideTemp_Decimals = 0;
        private const float OutsideTemp_Interval = 20;
        private const float OutsideTemp_SubInterval = 5;
        private const float OutsideTemp_IntervalMetric = 10;
        private const float OutsideTemp_SubIntervalMetric = 5;
        public const int OutsideTemp_Start = -20;
        public const int OutsideTemp_End = 140;
        /// <summary>
        /// Outside temperature sets all five points inside its -20 to 140 range, in order: danger
        /// low at -20, warning low at 0, Good at 32, warning high at 100 and danger high at 120.
        /// </summary>
        private const float OutsideTemp_Good = 32;
        private const float OutsideTemp_WarningLow = 0;
        private const float OutsideTemp_WarningHigh = 100;
        private const float OutsideTemp_DangerLow = -20;
        private const float OutsideTemp_DangerHigh = 120;

        private const float Pressure_Start = 0;
        private const float Pressure_Good = 0;
        private const float Pressure_Interval = 20;
        private const float Pressure_SubInterval = 5;
        private const float Pressure_IntervalMetric = 100;
        private const float Pressure_SubIntervalMetric = 50;

        public const int OilPressure_Decimals = 0;
        public const int OilPressure_Start = 0;
        public const int OilPressure_End = 100;        // psi
        private const float OilPressure_Good = 20;
        private const float OilPressure_WarningLow = 10;
        private const float OilPressure_WarningHigh = 60;
        private const float OilPressure_DangerLow = 0;
        private const float OilPressure_DangerHigh = 80;

        public const int FuelPressure_Decimals = 0;
        public const int FuelPressure_Start = 0;
        public const int FuelPressure_End = 100;        // psi
        private const float FuelPressure_Good = 45;
        private const float FuelPressure_WarningLow = 25;
        private const float FuelPressure_WarningHigh = -999;
        private const float FuelPressure_DangerLow = 0;
        private const float FuelPressure_DangerHigh = -999;

        public const int BrakeAppPressure_Decimals = 0;
        public const int BrakeAppPressure_Start = 0;
        public const int BrakeAppPressure_End = 120;        // psi
        private const float BrakeAppPressure_WarningLow = -999;
        private const float BrakeAppPressure_DangerLow = -999;
        private const float BrakeAppPressure_WarningHigh = -999;
        private const float BrakeAppPressure_DangerHigh = -999;

        public const int AirPressure_Decimals = 0;
        private const float AirPressure_IntervalMetric = 200;
        private const float AirPressure_SubIntervalMetric = 50;
        public const int AirPressure_Start = 0;
        public const int AirPressure_End = 160;        // psi
        /// <summary>
        /// Air pressure defines only the Metric spacings, 200 and 50, next to its 0 to 160 psi
        /// range. Only Good (60) and danger low (0) are set; the other limits are -999.
        /// </summary>
        private const float AirPressure_Good = 60;
        private const float AirPressure_WarningLow = -999;
        private const float AirPressure_DangerLow = 0;
        private const float AirPressure_WarningHigh = -999;
        private const float AirPressure_DangerHigh = -999;

        public const int CrankcasePressure_Decimals = 1;
        private const float CrankcasePressure_Interval = 1;
        private const float CrankcasePressure_SubInterval = 0;
        private const float CrankcasePressure_IntervalMetric = 5;
        private const float CrankcasePressure_SubIntervalMetric = 1;
        /// <summary>
        /// Crankcase pressure is the only pressure range here that starts below zero, at -1. It
        /// keeps one decimal, and Good is placed at the start of the range.
        /// </summary>
        public const int CrankcasePressure_Start = -1;
        public const int CrankcasePressure_End = 8;       // psi
        private const float CrankcasePressure_Good = -1;
        private const float CrankcasePressure_WarningLow = -999;
        private const float CrankcasePressure_DangerLow = -999;
        private const float CrankcasePressure_WarningHigh = 4;
        private const float CrankcasePressure_DangerHigh = 6;

        public const int IntakePressure_Decimals = 0;
        private const float IntakePressure_Interval = 10;
        private const float IntakePressure_SubInterval = 5;
        private const float IntakePressure_IntervalMetric = 100;
        private const float IntakePressure_SubIntervalMetric = 20;
        public const int IntakePressure_Start = 0;
        public const int IntakePressure_End = 70;        // psi
        private const float IntakePressure_WarningLow = -999;
        private const float IntakePressure_DangerLow = -999;
        private const float IntakePressure_WarningHigh = -999;
        private const float IntakePressure_DangerHigh = -999;

        public const int CoolantPressure_Decimals = 0;
        private const float CoolantPressure_Interval = 5;
        private const float CoolantPressure_SubInterval = 0;
        private const float CoolantPressure_IntervalMetric = 50;
        private const float CoolantPressure_SubIntervalMetric = 10;
        public const int CoolantPressure_Start = 0;
        public const int CoolantPressure_End = 40;       // psi
        private const float CoolantPressure_Good = 5;
        private const float CoolantPressure_WarningLow = 2;
        private const float CoolantPressure_WarningHigh = 20;
        private const float CoolantPressure_DangerLow = 0;
        private const float CoolantPressure_DangerHigh = 30;

        /// <summary>
        /// DPF intake pressure keeps two decimals with a 0.1 minor spacing on its 0 to 10 range. It
        /// warns at 5 and reaches danger at 8.
        /// </summary>
        public const int DPFIntakePressure_Decimals = 2;
        private const float DPFIntakePressure_Interval = 1;
        private const float DPFIntakePressure_SubInterval = 0.1f;
        private const float DPFIntakePressure_IntervalMetric = 10;
        private const float DPFIntakePressure_SubIntervalMetric = 1;
        public const int DPFIntakePressure_Start = 0;
        public const int DPFIntakePressure_End = 10;       // kPa
        private const float DPFIntakePressure_WarningLow = -999;
        private const float DPFIntakePressure_WarningHigh = 5;
        private const float DPFIntakePressure_DangerLow = -999;
        private const float DPFIntakePressure_DangerHigh = 8;

        public const int BarPressure_Decimals = 2;
        private const float BarPressure_Interval = 1;
        private const float BarPressure_SubInterval = 0.1f;
        private const float BarPressure_IntervalMetric = 20;
        private const float BarPressure_SubIntervalMetric = 5;
        /// <summary>
        /// Barometric pressure covers only 27 to 32, with two decimals. Good is 29, the warnings
        /// are at 28 and 31, danger low equals the start at 27, and danger high is -999.
        /// </summary>
        public const int BarPressure_Start = 27;
        public const int BarPressure_End = 32;
        private const float BarPressure_Good = 29;
        private const float BarPressure_WarningLow = 28;
        private const float BarPressure_WarningHigh = 31;
        private const float BarPressure_DangerLow = 27;
        private const float BarPressure_DangerHigh = -999;

        public const int DefTemp_Decimals = 0;
        private const float DefTemp_Interval = 20;
        private const float DefTemp_SubInterval = 10;
        private const float DefTemp_IntervalMetric = 10;
        private const float DefTemp_SubIntervalMetric = 5;
        public const int DefTemp_Start = 0;
        public const int DefTemp_End = 160;
        private const float DefTemp_WarningLow = -999;
        private const float DefTemp_DangerLow = -999;
        private const float DefTemp_WarningHigh = 120;
        private const float DefTemp_DangerHigh = 140;

        public const int DefLevel_Decimals = 1;
        private const float DefLevel_Interval = 10;
        private const float DefLevel_SubInterval = 5;
        public const int DefLevel_Start = 0;
        public const int DefLevel_End = 100;
        private const float DefLevel_Good = 25;
        private const float DefLevel_DangerLow = 0;
        private const float DefLevel_WarningLow = 5;
        private const float DefLevel_DangerHigh = -999;
        private const float DefLevel_WarningHigh = -999;

        public const int DefConcentration_Decimals = 1;
        private const float DefConcentration_Interval = 5;
        private const float DefConcentration_SubInterval = 1;
        public const int DefConcentration_Start = 25;
        public const int DefConcentration_End = 40;
        /// <summary>
        /// DEF concentration has a narrow good band: warnings at 30 and 33.5 on either side of Good
        /// at 31.5, and dangers at 25, which is the range start, and at 34.5, inside a 25 to 40
        /// range.
        /// </summary>
        private const float DefConcentration_Good = 31.5f;
        private const float DefConcentration_WarningLow = 30;
        private const float DefConcentration_WarningHigh = 33.5f;
        private const float DefConcentration_DangerLow = 25;
        private const float DefConcentration_DangerHigh = 34.5f;

        public const int DPFIntakeTemp_Decimals = 0;
        private const float DPFIntakeTemp_Interval = 200;
        private const float DPFIntakeTemp_SubInterval = 100;
        private const float DPFIntakeTemp_IntervalMetric = 100;
        private const float DPFIntakeTemp_SubIntervalMetric = 50;
        public const int DPFIntakeTemp_Start = 0;
        public const int DPFIntakeTemp_End = 1400;
        private const float DPFIntakeTemp_WarningLow = -999;
        private const float DPFIntakeTemp_DangerLow = -999;
        private const float DPFIntakeTemp_WarningHigh = 800;
        private const float DPFIntakeTemp_DangerHigh = 1000;

        public const int DPFExhaustTemp_Decimals = 0;
        private const float DPFExhaustTemp_Interval = 200;
        private const float DPFExhaustTemp_SubInterval = 100;
        private const float DPFExhaustTemp_IntervalMetric = 100;
        private const float DPFExhaustTemp_SubIntervalMetric = 50;
        public const int DPFExhaustTemp_Start = 0;
        public const int DPFExhaustTemp_End = 1600;
        private const float DPFExhaustTemp_WarningLow = -999;
        private const float DPFExhaustTemp_DangerLow = -999;
        private const float DPFExhaustTemp_WarningHigh = 1000;
        private const float DPFExhaustTemp_DangerHigh = 1200;

        public const int EngineLoad_Decimals = 1;
        public const int EngineLoad_Start = 0;
        public const int EngineLoad_End = 100;
        private const float EngineLoad_Interval = 10;
        private const float EngineLoad_SubInterval = 5;

        public const int EngineTorque_Decimals = 1;
        public const int EngineTorque_Start = 0;
        public const int EngineTorque_End = 100;
        private const float EngineTorque_Interval = 10;
        private const float EngineTorque_SubInterval = 5;

        public const int DriverTorque_Decimals = 1;
        public const int DriverTorque_Start = 0;
        public const int DriverTorque_End = 100;
        private const float DriverTorque_Interval = 10;
        private const float DriverTorque_SubInterval = 5;

        public const int FanSpeed_Decimals = 0;
        public const int FanSpeed_Start = 0;
        public const int FanSpeed_End = 100;
        private const float FanSpeed_Interval = 10;
        private const float FanSpeed_SubInterval = 5;

        public const int RetarderPercent_Decimals = 1;
        public const int RetarderPercent_Start = 0;
        public const int RetarderPercent_End = 100;
        private const float RetarderPercent_Interval = 10;
        private const float RetarderPercent_SubInterval = 5;

        public const int Throttle_Decimals = 1;
        public const int Throttle_Start = 0;
        public const int Throttle_End = 100;
        private const float Throttle_Interval = 10;
        private const float Throttle_SubInterval = 5;

        public const int AccelPedal_Decimals = 1;
        public const int AccelPedal_Start = 0;
        public const int AccelPedal_End = 100;
        private const float AccelPedal_Interval = 10;
        private const float AccelPedal_SubInterval = 5;

        public const int Battery_Decimals = 1;
        private const float Battery_Interval = 1;
        private const float Battery_SubInterval = 0;
        public const int Battery_Start = 10;
        public const int Battery_End = 18;
        /// <summary>
        /// Battery limits within the 10 to 18 range are ordered danger low 10, warning low 11, Good
        /// 12.5, warning high 15 and danger high 16, with one decimal shown.
        /// </summary>
        private const float Battery_Good = 12.5f;
        private const float Battery_WarningLow = 11;
        private const float Battery_WarningHigh = 15;
        private const float Battery_DangerLow = 10;
        private const float Battery_DangerHigh = 16;


        // Not Variable
        private const int TireTemp_Decimals = 0;

        private const int TirePressure_Decimals = 0;


        // Gauges that are not Variable
        public const int Compass_Decimals = 0;
        public const int Compass_Start = 0;
        public const int Compass_End = 360;
        private const float Compass_Interval = 90;      // For regular view - not graphic
        private const float Compass_SubInterval = 22.5f;
        private const double Compass_ValueFontSize = 48.0;
        /// <summary>
        /// (360 * 3) / 4 is 270. With a 360 sweep the compass dial makes one full turn starting at
        /// 270 degrees.
        /// </summary>
        public const int Compass_StartAngle = (360 * 3) / 4;
        public const int Compass_SweepAngle = 360;

        private const int Counter_Decimals = 0;
        private const int Counter_Interval = 1000;      // For regular view - not graphic
        private const int Counter_SubInterval = 0;
        private const int Counter_End = 1000;

        private const int AdapterBuffer_Decimals = 0;
        public const int AdapterBuffer_Interval = 10;      // For regular view - not graphic
        private const int AdapterBuffer_SubInterval = 0;
        private const int AdapterBuffer_End = 100;
        private const float AdapterBuffer_WarningHigh = 50;
        private const float AdapterBuffer_DangerHigh = 80;

        public bool IsVersionUpdated
        {
            // True when either group of conversion steps ran on the latest Initialize.
            get { return IsVersion5Updated || IsVersion9Updated; }
        }

        public int TextCount
        {
            get { return TextParameters.Count; }
        }

        public int GaugeCount
        {
            get { return GaugeParameters.Count; }
        }

        public int Count
        {
            get { return TextCount + GaugeCount; }
        }

        public bool GaugesExist
        {
            // An absolute layout counts text items and gauges together, but a simple dash counts
            // only gauges. So a dash with three text items and no gauges gives true in absolute
            // layout and false as a simple dash. This reads Data, so it needs Initialize first.
            get { return ((Data.IsAbsoluteLayout && (Count > 0)) || (Data.IsSimpleDash && (GaugeCount > 0))); }
        }
        /// <summary>
        /// Turns a percent into a multiplier: 75 gives 0.75 and DefaultPercent, 100, gives 1.0.
        /// </summary>
        public double SizeFactor(double GaugePercent)
        {
            return GaugePercent / 100.0;
        }

        /// <summary>
        /// Uses the same divide-by-100 as SizeFactor, so a base width of 250 gives 2.5.
        /// </summary>
        public double WidthFactor(double BaseWidth)
        {
            return BaseWidth / 100.0;
        }

        /// <summary>
        /// Compares the name with every IconList entry, ignoring case, and returns true only when
        /// no entry matches. So "home.png" is not a user icon if IconList holds "Home.png". A null
        /// FileName throws on ToLower.
        /// </summary>
        public static bool IsUserIcon(string FileName)
        {
            return Array.IndexOf((from s in IconList select s.ToLower()).ToArray(), FileName.ToLower()) < 0;
        }

        public bool HasDirectionGauge
        {
            // Scans only the text items, returning on the first Direction item. Graphic gauges in
            // GaugeParameters are not looked at, and an empty list gives false.
            get
            {
                foreach (var p in TextParameters)
                    if (p.TextType == TextTypes.Direction)
                        return true;
                return false;
            }
        }

        public bool HasElevationGauge
        {
            get
            {
                foreach (var p in TextParameters)
                    if (p.TextType == TextTypes.Elevation)
                        return true;
                return false;
            }
        }

        public bool IsAppCompatible
        {
            // Compares App.SWVersion with Data.MinimumVersion one component at a time from the
            // first, leaving out the last component of SWVersion. The first component that differs
            // decides the result, and a tie on every compared component counts as compatible. For
            // example, software starting 9, 7 against a minimum of 9, 5, 4: 9 ties, then 7 > 5
            // returns true.
            get
            {
                for (var i = 0; i < (App.SWVersion.Length - 1); i++)
                {
                    if (App.SWVersion[i] > Data.MinimumVersion[i])
                        return true;
                    if (App.SWVersion[i] < Data.MinimumVersion[i])
                        return false;
                }
                return true;
            }
        }

        public List<TextParameter> TextParameters
        {
            // A view over Data's own list, not a copy. The setter replaces Data's list, so the
            // counts and scans here see the new list at once.
            get { return Data.TextParametersArray; }
            set { Data.TextParametersArray = value; }
        }

        public List<GaugeParameter> GaugeParameters
        {
            get { return Data.GaugeParametersArray; }
            set { Data.GaugeParametersArray = value; }
        }

        /// <summary>
        /// Creates only the DashXml holder; no file is read until Initialize. The folder paths are
        /// fixed here and do not change later.
        /// </summary>
        public BfVehicleDash()
        {
            Dash = new DashXml();

            // The plain gauge paths stay relative, like "Dashes/Gauges/Text" with the platform's
            // separator, and the AppPath versions prefix App.AppPath. Directory.CreateDirectory
            // also creates any missing parent folders, so Gauges is made along with Text and
            // Graphic.
            DashesAppPath = Path.Combine(App.AppPath, DashesFolder);
            TextGaugesPath = Path.Combine(DashesFolder, Path.Combine(GaugesFolder, TextGaugesFolder));
            GraphicGaugesPath = Path.Combine(DashesFolder, Path.Combine(GaugesFolder, GraphicGaugesFolder));
            TextGaugesAppPath = Path.Combine(App.AppPath, TextGaugesPath);
            GraphicGaugesAppPath = Path.Combine(App.AppPath, GraphicGaugesPath);
            // Any failure while creating the folders is caught and dropped, so the constructor
            // does not throw from here even if a folder is still missing afterwards.
            try
            {
                if (!Directory.Exists(DashesAppPath))
                    Directory.CreateDirectory(DashesAppPath);
                if (!Directory.Exists(TextGaugesAppPath))
                    Directory.CreateDirectory(TextGaugesAppPath);
                if (!Directory.Exists(GraphicGaugesAppPath))
                    Directory.CreateDirectory(GraphicGaugesAppPath);
            }
            catch { }
        }

        public async Task<bool> Initialize()
        {
            // A call to Initialize() with no arguments binds to this overload rather than to the
            // one with optional parameters, because C# prefers the candidate that needs no
            // defaults filled in. Both end up loading "Dash" and allowing the conversion save.
            return await Initialize("Dash", false);
        }

        public async Task<bool> Initialize(string FilePathName = "Dash", bool DoNotSave = false)
        {
            // Cleared before loading so a second Initialize does not report conversions from an
            // earlier file.
            IsVersion5Updated = false;
            IsVersion9Updated = false;

            if (FilePathName == "")
                FilePathName = "Dash";
            DashFilePathName = FilePathName;
            // If DashXml cannot initialize, this returns false before Data is reassigned. Data
            // then keeps whatever it held before, which is null on a first call. No conversion,
            // path or colour setup runs in that case.
            if (!(await Dash.Initialize(FilePathName)))
                return false;
            Data = Dash.Data;

            // Runs after Data is assigned because every step reads and edits Data. It may also
            // save the file and may throw after reporting the error.
            await CheckVersionUpdates();

            // The image and screenshot paths are set, and LoadColors runs, only after conversion,
            // so they see the converted data.
            GaugesImagePath = Path.Combine(App.AppPath, ImagesFolder);
            ScreenShotPath = Path.Combine(GaugesImagePath, ScreenShotFile + ScreenShotExt);
            LoadColors();

            return true;
        }

        private async Task CheckVersionUpdates()
        {
            // Each step is guarded by its own Convert_Version flag, so it runs at most once per
            // file, and the steps run in version order. Later steps read fields that earlier ones
            // set, such as IsMapGauge, set in 5.1.1 and tested in 9.3.0. A file with every flag
            // already set passes through unchanged and is not saved.
            try
            {
                // Dash Changes
                if (!Data.Convert_Version_5_0_0)
                {
                    // Up to 9.5.4, reaching a pending step marks the dash converted whatever the
                    // step does.
                    Dash.IsConverted = true;
                    Data.Convert_Version_5_0_0 = true;
                }
                if (!Data.Convert_Version_5_0_2)
                {
                    Dash.IsConverted = true;
                    // There is no separate 5.0.1 step; its flag is set together with 5.0.2, so a
                    // file missing both only runs ConvertDash_5_0_2.
                    Data.Convert_Version_5_0_1 = true;
                    Data.Convert_Version_5_0_2 = true;

                    ConvertDash_5_0_2();

                }
                if (!Data.Convert_Version_5_0_3)
                {
                    Dash.IsConverted = true;
                    Data.Convert_Version_5_0_3 = true;
                    ConvertDash_5_0_3();
                }
                if (!Data.Convert_Version_5_0_4)
                {
                    Dash.IsConverted = true;
                    Data.Convert_Version_5_0_4 = true;
                    ConvertDash_5_0_4();
                }
                if (!Data.Convert_Version_5_1_0)
                {
                    Dash.IsConverted = true;
                    Data.Convert_Version_5_1_0 = true;
                    ConvertDash_5_1_0();
                }

                if (!Data.Convert_Version_5_1_1)
                {
                    Dash.IsConverted = true;
                    Data.Convert_Version_5_1_1 = true;
                    ConvertDash_5_1_1();
                }

                if (!Data.Convert_Version_5_1_2)
                {
                    Dash.IsConverted = true;
                    Data.Convert_Version_5_1_2 = true;
                    ConvertDash_5_1_2();
                }

                if (!Data.Convert_Version_5_1_3)
                {
                    Dash.IsConverted = true;
                    Data.Convert_Version_5_1_3 = true;
                    ConvertDash_5_1_3();
                    // Set only inside this branch, so the flag means the 5.1.3 step ran on this
                    // load, not that some other 5.x step did.
                    IsVersion5Updated = true;
                }

                if (!Data.Convert_Version_9_0_1)
                {
                    Dash.IsConverted = true;
                    Data.Convert_Version_9_0_1 = true;
                    ConvertDash_9_0_1();
                }
                if (!Data.Convert_Version_9_1_0)
                {
                    Dash.IsConverted = true;
                    Data.Convert_Version_9_1_0 = true;
                    ConvertDash_9_1_0();
                }
                if (!Data.Convert_Version_9_1_3)
                {
                    Dash.IsConverted = true;
                    Data.Convert_Version_9_1_3 = true;
                    ConvertDash_9_1_3();
                }
                if (!Data.Convert_Version_9_2_0)
                {
                    Dash.IsConverted = true;
                    Data.Convert_Version_9_2_0 = true;
                    ConvertDash_9_2_0();
                }
                if (!Data.Convert_Version_9_2_3)
                {
                    Dash.IsConverted = true;
                    Data.Convert_Version_9_2_3 = true;
                    ConvertDash_9_2_3();
                }
                if (!Data.Convert_Version_9_3_0)
                {
                    Dash.IsConverted = true;
                    Data.Convert_Version_9_3_0 = true;
                    ConvertDash_9_3_0();
                }
                if (!Data.Convert_Version_9_3_1)
                {
                    Dash.IsConverted = true;
                    Data.Convert_Version_9_3_1 = true;
                    ConvertDash_9_3_1();
                }
                if (!Data.Convert_Version_9_4_2)
                {
                    Dash.IsConverted = true;
                    Data.Convert_Version_9_4_2 = true;
                    ConvertDash_9_4_2();
                }
                if (!Data.Convert_Version_9_5_0)
                {
                    Dash.IsConverted = true;
                    Data.Convert_Version_9_5_0 = true;
                    ConvertDash_9_5_0();
                }
                if (!Data.Convert_Version_9_5_4)
                {
                    Dash.IsConverted = true;
                    Data.Convert_Version_9_5_4 = true;
                    ConvertDash_9_5_4();
                }
                // From here on, each step returns whether it changed anything, and that result
                // is added to IsConverted. A later step that returns false leaves a true from an
                // earlier step in place.
                if (!Data.Convert_Version_9_5_6)
                {
                    Data.Convert_Version_9_5_6 = true;
                    Dash.IsConverted |= ConvertDash_9_5_6();
                }
                if (!Data.Convert_Version_9_6_5)
                {
                    Data.Convert_Version_9_6_5 = true;
                    Dash.IsConverted |= ConvertDash_9_6_5();
                }
                if (!Data.Convert_Version_9_7_0)
                {
                    Data.Convert_Version_9_7_0 = true;
                    Dash.IsConverted |= ConvertDash_9_7_0();
                    // Set only when the 9.7.0 flag was unset, even if that step itself changed
                    // nothing.
                    IsVersion9Updated = true;
                }

                IsDataConverted = Dash.IsConverted;

                if (IsDataConverted)
                {
                    // This replaces the version stamped by the last step that ran with the running
                    // software's version. The save goes to "Dash", so a dash loaded under another
                    // name becomes the "Dash" file after conversion, as Save switches names.
                    Data.MinimumVersion = App.SWVersion;
                    await Save("Dash");
                }
            }
            catch (Exception ex)
            {
                // The exception is first passed to Email.SendException. A new Exception carrying
                // only the message is then thrown, so Initialize's caller gets the error without
                // the original stack trace.
                await Email.SendException("Dash CheckVersionUpdates", ex, false, true, false, true);
                throw new Exception(ex.Message);
            }
        }

        private void ConvertDash_5_0_2()
        {
            // Removes every button whose ButtonType is NA. After each removal the scan starts
            // over, because RemoveAt shifts the later items down one index. The loop ends after a
            // full pass that removes nothing, which happens at once on an empty list.
            bool found = false;
            while (!found)
            {
                found = true;
                for (int i = 0; i < Data.TextParametersArray.Count; i++)
                {
                    TextParameter p = Data.TextParametersArray[i];
                    if (p.IsButton && (p.ButtonType == ButtonTypes.NA))
                    {
                        Data.TextParametersArray.RemoveAt(i);
                        found = false;
                        break;
                    }
                }
            }

            // Home, local and dual time items are marked as time gauges. Other items are left as
            // they are, with no flag cleared.
            foreach (var p in Data.TextParametersArray)
                if ((p.TextType == TextTypes.HomeTime) || (p.TextType == TextTypes.LocalTime) || (p.TextType == TextTypes.DualTime))
                    p.IsTimeGauge = true;
        }

        // Each step below brings the dash data from the previous file version to its own: items
        // saved before a field existed get the value a new item of their type gets, and the step
        // stamps its version as the minimum the file now needs.
        private void ConvertDash_5_0_3()
        {
            // Items saved before ids existed get one. The counters first move past any id already
            // in the file, so no id is handed out twice.
            Data.TextParameterId = Math.Max(Data.TextParameterId, Data.TextParametersArray.Select(p => p.TextId).DefaultIfEmpty().Max());
            // DefaultIfEmpty makes Max return 0 for an empty list instead of throwing. For
            // example, a stored counter of 3 with ids 0, 5 and 2 moves to 5 before the item with
            // id 0 gets an id from Data.NextTextParameterId.
            Data.GaugeParameterId = Math.Max(Data.GaugeParameterId, Data.GaugeParametersArray.Select(p => p.GaugeId).DefaultIfEmpty().Max());
            foreach (var p in Data.TextParametersArray)
                if (p.TextId <= InitialParameterId)
                    p.TextId = Data.NextTextParameterId;
            foreach (var p in Data.GaugeParametersArray)
                if (p.GaugeId <= InitialParameterId)
                    p.GaugeId = Data.NextGaugeParameterId;
            Data.MinimumVersion = new int[] { 5, 0, 3 };
        }

        private void ConvertDash_5_0_4()
        {
            // The old dial link moves to GraphicGaugeType/GraphicGaugeId. An old id that is not in
            // the dash links the first gauge of that type, as a new item does.
            foreach (var p in Data.TextParametersArray)
                if (p.IsOldGraphicGauge)
                {
                    p.GraphicGaugeType = p.CircularGaugeType;
                    // If no gauge of GraphicGaugeType exists either, GetGaugeParameter gives null
                    // and the id falls back to 0. The old CircularGauge fields are then cleared,
                    // so IsOldGraphicGauge can be tested again without repeating the move.
                    p.GraphicGaugeId = IsGraphicGaugeInDash(p.CircularGaugeId) ? p.CircularGaugeId : (GetGaugeParameter(p.GraphicGaugeType)?.GaugeId ?? 0);
                    p.CircularGaugeType = GaugeTypes.None;
                    p.CircularGaugeId = 0;
                }
            Data.MinimumVersion = new int[] { 5, 0, 4 };
        }

        private void ConvertDash_5_1_0()
        {
            // Remaining and to-empty items become alert gauges with no upper range limit.
            foreach (var p in Data.TextParametersArray)
                switch (p.TextType)
                {
                    case TextTypes.FuelRemaining:
                    case TextTypes.DistanceToEmpty:
                    case TextTypes.HoursRemaining:
                    case TextTypes.DefRemaining:
                    case TextTypes.DefDistRemaining:
                    case TextTypes.TripDistRemaining:
                    case TextTypes.TripDefDistRemaining:
                        p.IsAlertGauge = true;
                        // ValueMax, 99999, becomes the top of the range.
                        p.EndRange = ValueMax;
                        break;
                }
            Data.MinimumVersion = new int[] { 5, 1, 0 };
        }

        private void ConvertDash_5_1_1()
        {
            foreach (var p in Data.TextParametersArray)
            {
                // The Is...Gauge flags are derived from TextType. Direction and Elevation also set
                // IsGPSRequired through the chained assignment.
                if (p.TextType == TextTypes.Map)
                    p.IsMapGauge = true;
                if (p.TextType == TextTypes.Direction)
                    p.IsDirectionGauge = p.IsGPSRequired = true;
                if (p.TextType == TextTypes.Elevation)
                    p.IsElevationGauge = p.IsGPSRequired = true;
            }
            Data.MinimumVersion = new int[] { 5, 1, 1 };
        }

        private void ConvertDash_5_1_2()
        {
            foreach (var p in Data.TextParametersArray)
            {
                if (p.TextType == TextTypes.Compass)
                    p.IsCompass = true;
                if (p.TextType == TextTypes.Speedometer)
                    p.IsSpeedometerGauge = true;
            }
            foreach (var p in Data.GaugeParametersArray)
            {
                if (p.GaugeType == GaugeTypes.Compass)
                    p.IsCompass = true;
                if (p.GaugeType == GaugeTypes.Speedometer)
                    p.IsSpeedometerGauge = true;
            }
            Data.MinimumVersion = new int[] { 5, 1, 2 };
        }

        private void ConvertDash_5_1_3()
        {
            // Status items become alert icons with their default NA, good, warning and danger
            // images.
            foreach (var p in Data.TextParametersArray)
                if (!p.IsAlertIcon && ((p.TextType == TextTypes.EngineStatus) || (p.TextType == TextTypes.TPMS) || (p.TextType == TextTypes.RegenState) || (p.TextType == TextTypes.RetarderState)))
                {
                    p.IsIconOnly = true;
                    p.IsAlertIcon = true;
                    ResetIconImages(p);
                }
            Data.MinimumVersion = new int[] { 5, 1, 3 };
        }

        private void ConvertDash_9_0_1()
        {
            // Colour names left empty take the default dash and gauge colours.
            if (Data.Day_RimColorName == "")
                ResetColors(true);
            // Only the Rim colour name is checked, as the sign that the whole day or night colour
            // set is missing. ResetColors(true) fills the day set and ResetColors(false) the night
            // set.
            if (Data.Night_RimColorName == "")
                ResetColors(false);
            // Text items are tested on their Day name colour and gauges on their Day rim colour.
            // An empty one means the item gets its default colours.
            foreach (var p in Data.TextParametersArray)
                if (p.Day_NameColorName == "")
                    LoadDefaultTextColors(p);
            foreach (var p in Data.GaugeParametersArray)
                if (p.Day_RimColorName == "")
                    LoadDefaultGaugeColors(p);
            Data.MinimumVersion = new int[] { 9, 0, 1 };
        }

        private void ConvertDash_9_1_0()
        {
            // A legacy scale factor becomes GaugePercent, so a scale of 0.75 gives 75.
            foreach (var p in Data.GaugeParametersArray)
                if (p.GaugeScale != 1.0)
                {
                    p.GaugePercent = p.GaugeScale * DefaultPercent;
                    // The scale is reset to 1.0 so the old factor does not stay beside the new
                    // percent. A scale that is already 1.0 leaves GaugePercent untouched.
                    p.GaugeScale = 1.0;
                }
            Data.MinimumVersion = new int[] { 9, 1, 0 };
        }

        private void ConvertDash_9_1_3()
        {
            foreach (var p in Data.TextParametersArray)
                if (p.TextType == TextTypes.TripMeter)
                    p.IsTripMeter = true;
            Data.MinimumVersion = new int[] { 9, 1, 3 };
        }

        private void ConvertDash_9_2_0()
        {
            foreach (var p in Data.TextParametersArray)
                if (p.TextType == TextTypes.InputBuffer)
                    p.IsAdapterBuffer = true;
            foreach (var p in Data.GaugeParametersArray)
                if (p.GaugeType == GaugeTypes.InputBuffer)
                    p.IsAdapterBuffer = true;
            Data.MinimumVersion = new int[] { 9, 2, 0 };
        }

        private void ConvertDash_9_2_3()
        {
            foreach (var p in Data.TextParametersArray)
            {
                // Tire temperature and pressure become both TPMS and alert gauges. The TPMS item
                // itself is only marked as a TPMS gauge, because 5.1.3 had already made it an
                // alert icon.
                if ((p.TextType == TextTypes.TireTemp) || (p.TextType == TextTypes.TirePressure))
                    p.IsTPMSGauge = p.IsAlertGauge = true;
                if (p.TextType == TextTypes.TPMS)
                    p.IsTPMSGauge = true;
            }
            Data.MinimumVersion = new int[] { 9, 2, 3 };
        }

        private void ConvertDash_9_3_0()
        {
            // A map saved before gauge sizes existed gets the size and borders of a new map.
            foreach (var p in Data.TextParametersArray)
                if (p.IsMapGauge && (p.GaugeWidth == 0) && (p.GaugeHeight == 0))
                {
                    // 200 wide by 300 high with all four borders shown. A map with either size
                    // already set keeps its size and borders.
                    p.GaugeWidth = 200;
                    p.GaugeHeight = 300;
                    p.ShowBorderTop = p.ShowBorderBottom = p.ShowBorderLeft = p.ShowBorderRight = true;
                }
            Data.MinimumVersion = new int[] { 9, 3, 0 };
        }

        private void ConvertDash_9_3_1()
        {
            // Grid options moved onto each item; they start as the dash's own.
            foreach (var p in Data.TextParametersArray)
            {
                // Every item is overwritten, including any that already had its own grid settings.
                p.SnapToGrid = Data.SnapToGrid;
                p.SizeToGrid = Data.SizeToGrid;
            }
            foreach (var p in Data.GaugeParametersArray)
            {
                p.SnapToGrid = Data.SnapToGrid;
                p.SizeToGrid = Data.SizeToGrid;
            }
            Data.MinimumVersion = new int[] { 9, 3, 1 };
        }

        private void ConvertDash_9_4_2()
        {
            // IsNew defaults to true, but items read from a saved file are not new.
            foreach (var p in Data.TextParametersArray)
                p.IsNew = false;
            foreach (var p in Data.GaugeParametersArray)
                p.IsNew = false;
            Data.MinimumVersion = new int[] { 9, 4, 2 };
        }

        private void ConvertDash_9_5_0()
        {
            // The 9.5.0 step hands all of its work to UpdateMetric and only stamps the version
            // itself.
            UpdateMetric();
            Data.MinimumVersion = new int[] { 9, 5, 0 };
        }

        private void ConvertDash_9_5_4()
        {
            // Buttons saved without an image get their icon.
            foreach (var p in Data.TextParametersArray)
                if (p.IsButton && (p.DayImage == ""))
                {
                    p.IsIconOnly = true;
                    SetButtonImage(p);
                }
            Data.MinimumVersion = new int[] { 9, 5, 4 };
        }

        private bool ConvertDash_9_5_6()
        {
            // Fuel and DEF levels follow the volume setting.
            if (!UpdateFuelVolumes())
                return false;
            // When UpdateFuelVolumes reports no change, the version is not stamped and false is
            // returned. The 9.5.6 flag is already set by then, so the step is not tried again on a
            // later load.
            Data.MinimumVersion = new int[] { 9, 5, 6 };
            return true;
        }

        private bool ConvertDash_9_6_5()
        {
            // Round fuel level gauges still at the common label size take their larger default.
            bool Converted = false;
            // Only round FuelLevel gauges whose label size still equals the common default are
            // changed, so a size the user chose is kept. Linear gauges are skipped.
            foreach (var p in Data.GaugeParametersArray)
                if (!p.IsLinearGauge && (p.GaugeType == GaugeTypes.FuelLevel) && (p.ScaleLabelFontSize == ScaleLabelFontSizeDefault()))
                {
                    p.ScaleLabelFontSize = ScaleLabelFontSizeDefault(true, GaugeTypes.FuelLevel);
                    Converted = true;
                }
            if (Converted)
                Data.MinimumVersion = new int[] { 9, 6, 5 };
            return Converted;
        }

        private bool ConvertDash_9_7_0()
        {
            bool Converted = false;
            foreach (var p in Data.TextParametersArray)
                if (!p.IsCounterGauge && ((p.TextType == TextTypes.MilesCounter) || (p.TextType == TextTypes.HoursCounter)))
                {
                    p.IsCounterGauge = true;
                    // True for a miles counter and false for an hours counter, so the flag follows
                    // TextType or GaugeType.
                    p.IsMilesCounter = p.TextType == TextTypes.MilesCounter;
                    Converted = true;
                }
            foreach (var p in Data.GaugeParametersArray)
                if (!p.IsCounterGauge && ((p.GaugeType == GaugeTypes.MilesCounter) || (p.GaugeType == GaugeTypes.HoursCounter)))
                {
                    p.IsCounterGauge = true;
                    p.IsMilesCounter = p.GaugeType == GaugeTypes.MilesCounter;
                    Converted = true;
                }
            if (Converted)
                Data.MinimumVersion = new int[] { 9, 7, 0 };
            return Converted;
        }

        /// <summary>
        /// Writes the dash data through DashXml. A name other than the file loaded is opened (or
        /// created) first and becomes the dash's file from then on, so a dash loaded from the
        /// Dashes folder and saved as "Dash" is the working dash again.
        /// </summary>
        public async Task<bool> Save(string FilePathName)
        {
            // The new DashXml is initialized under the new name, and its own loaded data is
            // replaced by Data two lines below. So the file written holds this dash, not what was
            // in that file before.
            if (FilePathName != DashFilePathName)
            {
                DashXml SaveDash = new DashXml();
                await SaveDash.Initialize(FilePathName);
                Dash = SaveDash;
                DashFilePathName = FilePathName;
            }
            // Needed in both branches: after a switch Dash holds the new file's data, and even
            // without a switch Data is the copy every edit went through.
            Dash.Data = Data;
            return await Dash.Save();
        }

        /// <summary>
        /// Takes every gauge off the dash, which is saved so; as when such a dash is loaded, its
        /// dates are cleared.
        /// </summary>
        public async Task Clear()
        {
            // Clearing both lists sets TextCount, GaugeCount and Count to zero, so GaugesExist
            // becomes false until items are added again.
            Data.TextParametersArray.Clear();
            Data.GaugeParametersArray.Clear();
            Data.CreateDate = "";
            Data.UpdateDate = "";
            await Save(DashFilePathName);
        }
    }
}
