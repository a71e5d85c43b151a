/*
 * Holds the app's saved settings as one flat object of public fields, using SettingsBaseAsync with
 * the name "Settings" and the nested type mx as the data layout. A newly created object gets its
 * values from InitializeSettings, which also marks every version conversion as done. A loaded
 * object goes through InitializeData, which first runs CheckVersionUpdates to carry values from
 * older field layouts into newer ones. It then fills zero values with defaults, reconciles related
 * flags and fuel tank capacities, and recounts TPMS axles and tires into App. Each conversion step
 * is skipped once its Convert_Version flag is true. Save writes through the base class, clears
 * IsUpdated on success and can then write a backup.
 */
using System;
using System.Threading.Tasks;
using System.Xml.Serialization;

using Xamarin.Forms;

namespace FennoVan
{
    /// <summary>
    /// Supplies the base class with the mx data type, its first-run values, its load-time repairs
    /// and the ordered chain of version conversions. Members of this class reach the current data
    /// through the Data property, which casts the base object to mx.
    /// </summary>
    public class SettingsXml : SettingsBaseAsync
    {
        /// <summary>
        /// Plain field container for the settings base. The new modifier hides an mx nested in the
        /// base class, so code typed as SettingsXml sees this layout. Fields marked XmlIgnore are
        /// left out of the XML. The long string fields O and P hold only separator text between
        /// sections.
        /// </summary>
        public new class mx
        {
            /// <summary>
            /// The same literal that CheckCompatibility passes to the base class, and also the name
            /// of the first conversion flag.
            /// </summary>
            public const string CompatibleData = "Convert_Version_9_0_0";

            // Version Conversions
            public bool Convert_Version_9_0_0 = false;      // Added 3-15-17
            /// <summary>
            /// Each Convert_Version flag records that one step in CheckVersionUpdates has run. The
            /// flags start false, so data that never set a flag leaves it false and its step runs
            /// on the next load. InitializeSettings sets all of them true on a fresh object.
            /// </summary>
            public bool Convert_Version_9_1_0 = false;      // Added 9-20-17
            public bool Convert_Version_9_2_0 = false;      // Added 12-12-17
            public bool Convert_Version_9_2_1 = false;      // Added 2-19-19
            public bool Convert_Version_9_3_0 = false;      // Added 3-1-18
            public bool Convert_Version_9_3_1 = false;      // Added 5-11-18
            public bool Convert_Version_9_3_2 = false;      // Added 6-30-18
            public bool Convert_Version_9_5_0 = false;      // Added 10-8-18
            public bool Convert_Version_9_5_1 = false;      // Added 8-5-19
            public bool Convert_Version_9_5_5 = false;      // Added 10-28-19
            public bool Convert_Version_9_5_7 = false;      // Added 5-5-20
            public bool Convert_Version_9_5_8 = false;      // Added 5-14-20
            public bool Convert_Version_9_5_8_1 = false;    // Added 9-30-20
            public bool Convert_Version_9_6_0 = false;      // Added 6-18-21
            public bool Convert_Version_9_6_2 = false;      // Added 1-22-22
            public bool Convert_Version_9_6_4 = false;      // Added 6-15-23
            public bool Convert_Version_9_6_6 = false;      // Added 7-6-23
            public bool Convert_Version_9_6_7 = false;      // Added 12-7-23
            public bool Convert_Version_9_6_9 = false;      // Added 12-15-23
            public bool Convert_Version_9_7_3 = false;      // Added 10-18-24

            // FennoVanMobile Version 3 Specific Items
            public bool DoNotRotate = false;
            public bool SaveTrucksData = false;
            public bool IgnoreTrucksData = false;
            public bool LoggingTrucksInfo = false;

            // Obsolete Data
            public string O = "------------------------------- Obsolete Data -------------------------------";

            /// <summary>
            /// The obsolete fields below are still kept so that conversion steps can copy them into
            /// their replacements. ConvertSettings_9_2_0 reads CommInBufferSize and the two
            /// ShowCalc flags. ConvertSettings_9_3_2 reads the GPS and offset fields.
            /// ConvertSettings_9_5_1 reads the three buffer sizes. Later steps read
            /// DoNotLockScreen, DoNotShowDemo and CurrentFWSerialNo.
            /// </summary>
            public int RPMInterval;

            public ushort MaxCommInBuffer;
            public ushort MaxCommOutBuffer;
            public ushort MaxSendBuffer;
            public ushort MaxJ1708Buffer;

            /// <summary>
            /// ConvertSettings_9_0_0 maps this value onto SelectedApp. A value that matches none of
            /// its three cases leaves SelectedApp at whatever it already held. This is a stored
            /// field, separate from App.FennoVanApp, which the load code checks instead.
            /// </summary>
            public FennoVanApps FennoVanApp;
            public int CommInBufferSize;
            public bool ShowCalcFuelLevel = false;
            public bool ShowCalcFuelEconomy = false;
            public bool DoNotUseGPS = false;
            public bool DoNotUseGPSNotice = false;
            public int GPSInterval = 0;
            public double SpeedOffset = 0;
            public double AltitudeOffset = 0;
            /// <summary>
            /// ConvertSettings_9_5_1 copies this into PacketQueueMax. In the same step,
            /// AdapterBufferSize goes to MessageQueueMax and CommOutBufferSize goes to
            /// SendQueueMax.
            /// </summary>
            public int SkipPacketCount;
            public int AdapterBufferSize;
            public int CommOutBufferSize;

            /// <summary>
            /// ConvertSettings_9_5_8 stores the negation of this flag in KeepScreenOn, so true here
            /// becomes false there.
            /// </summary>
            public bool DoNotLockScreen = false; // 5-14-20
            /// <summary>
            /// ConvertSettings_9_6_4 sets IsDemoMode to the negation of this flag.
            /// </summary>
            public bool DoNotShowDemo = false; //6-15-23
            public string AudioAlertName = "";

            /// <summary>
            /// Dotted version text that only ConvertSettings_9_0_0 reads. That step parses the
            /// first three parts into CurrentSWVersion and then empties this field. When the field
            /// is already empty, it parses App.Version instead.
            /// </summary>
            public string CurrentAppVersion = "";

            /// <summary>
            /// ConvertSettings_9_3_2 copies this into SpeedometerRatio. InitializeData replaces a
            /// stored 0 here with 1.
            /// </summary>
            public float SpeedometerOffset = 1.0f;

            /// <summary>
            /// Five-byte serial used only during conversion. ConvertSettings_9_3_2 fills it from
            /// the first five entries of CurrentSerialNo, casting each to byte.
            /// ConvertSettings_9_6_6 later copies it back into a zeroed eight-entry
            /// CurrentSerialNo.
            /// </summary>
            public byte[] CurrentFWSerialNo = new byte[5] { 0, 0, 0, 0, 0 };

            // Production Variables
            public string P = "------------------------------ Production Data ------------------------------";

            /// <summary>
            /// Set from the obsolete FennoVanApp by ConvertSettings_9_0_0. It starts at Apps.Apps
            /// until that step or other code assigns it.
            /// </summary>
            public Apps SelectedApp = Apps.Apps;
            public string AppVersion = "";

            /// <summary>
            /// False on a fresh object. ConvertSettings_9_7_3 sets it true right after deleting
            /// Registration.xml from App.AppPath.
            /// </summary>
            public bool IsMovingRegistrationData = false;
            public bool IsAppInstalled = false; // 3-15-17
            public bool IsUserRegistered = false;
            public bool IsRegistrationChanged = false;

            public DeviceTypes DeviceType = DeviceTypes.Unknown;
            public string DeviceMake = "";
            public string DeviceModel = "";
            public string DeviceVersion = "";
            public string DeviceName = "";
            public string DeviceSerialNo = "";

            public bool Metric = false;

            public bool UseBLE = false;
            public bool UseBT2 = false;
            public bool AutoConnect = false;
            public bool OptimizeDataRetrieval = false;  // 7-30-17
            /// <summary>
            /// Has no initializer, so it holds the enum's zero value until assigned.
            /// InitializeSettings sets it to SleepModes.NoSleep.
            /// </summary>
            public SleepModes SleepMode; // 11-26-24
            public byte LedBrightness = 100; // 1-27-25
            /// <summary>
            /// -1 is the starting value, and InitializeSettings writes it again.
            /// </summary>
            public int TimeZoneIndex = -1; // 3-4-25
            public bool IsMilitaryTime = false; // 12-18-24

            public string EmailAddress = "";
            public bool UseLocalEmailApp = false;
            public bool EmailAddressValidated = false; // 9-20-17
            public bool EmailAddressDBInvalid = false; // 11-5-20
            public string AmazonOrderId = ""; // 5-7-20
            public string StoreEmailAddress = ""; // 1-1-22

            public bool IsAdapterRegistered = false;
            public bool ConnectStrongestAdapter = false;
            public bool ConnectLastAdapter = false;
            public string DeviceAddress = "";
            public string AdapterId = "";
            public string CurrentAdapterId = "";

            public bool Is41Board = false;
            public HardwareTypes CurrentHardwareType = HardwareTypes.NA;
            public BuildLocations CurrentBuildLocation = BuildLocations.NA;
            /// <summary>
            /// The version and date arrays keep fixed lengths: 8 for the serial number, 4 for
            /// hardware and firmware, 3 for the firmware date and 6 for the build date.
            /// InitializeSettings recreates each one at these lengths. ConvertSettings_9_3_1 pads
            /// CurrentHWVersion from two entries to four.
            /// </summary>
            public int[] CurrentSerialNo = new int[8] { 0, 0, 0, 0, 0, 0, 0, 0 }; // 6-6-23
            /// <summary>
            /// Not written to the XML, so after a load it holds only what runtime code puts in. Its
            /// length follows App.SWVersion. ConvertSettings_9_0_0 writes indexes 0 to 2, so that
            /// step needs at least three entries.
            /// </summary>
            [XmlIgnore] public int[] CurrentSWVersion = new int[App.SWVersion.Length];
            public int[] CurrentHWVersion = new int[4] { 0, 0, 0, 0 };
            /// <summary>
            /// Not written to the XML, while the ShowFWVersion array below it is stored.
            /// ConvertSettings_9_2_1 resets this array to four zeros.
            /// </summary>
            [XmlIgnore] public int[] CurrentFWVersion = new int[4] { 0, 0, 0, 0 };
            public int[] ShowFWVersion = new int[4] { 0, 0, 0, 0 };
            public int[] CurrentFWDate = new int[3] { 0, 0, 0 };
            /// <summary>
            /// When InitializeData finds 0 in the first entry, it calls Adapter.GetBuildDate.
            /// </summary>
            public int[] CurrentBuildDate = new int[6] { 0, 0, 0, 0, 0, 0 };

            public bool SecureDevice = false;
            public bool SecureAdapter = false;
            /// <summary>
            /// Both InitializeSettings and InitializeData assign this from Adapter.CreateDeviceId.
            /// A value read from the file is therefore replaced on each load.
            /// </summary>
            public string DeviceId = "";
            public string UserName = "";
            public string Password = "";
            /// <summary>
            /// Starts as an empty array rather than null, and InitializeSettings restores that.
            /// </summary>
            public byte[] UserNamePassword = new byte[0];

            public bool IsAlwaysNightMode = false;
            public bool IsAutoNightMode = false;
            /// <summary>
            /// Starts from AutoNightModeLevelDefault (30). InitializeSettings uses the same
            /// constant.
            /// </summary>
            public int AutoNightModeLevel = AutoNightModeLevelDefault;
            public int AutoNightModeInterval = 3;
            public bool IsTimeNightMode = false;
            /// <summary>
            /// Times of day stored as text. The NightBeginTime and NightEndTime properties parse
            /// them on each read.
            /// </summary>
            public string NightBegin = "0:00";
            public string NightEnd = "0:00";
            /// <summary>
            /// Each read parses NightBegin with DateTime.Parse under the current culture and keeps
            /// only the time of day. "0:00" gives TimeSpan.Zero and "22:30" gives 22:30:00. Text
            /// that DateTime.Parse cannot read makes this getter throw FormatException.
            /// </summary>
            public TimeSpan NightBeginTime
            {
                get
                {
                    return DateTime.Parse(NightBegin).TimeOfDay;
                }
            }
            /// <summary>
            /// Parses NightEnd the same way as NightBeginTime. Nothing here compares the two, so a
            /// span such as 22:00 to 6:00 gives an end earlier than the begin.
            /// </summary>
            public TimeSpan NightEndTime
            {
                get
                {
                    return DateTime.Parse(NightEnd).TimeOfDay;
                }
            }

            /// <summary>
            /// Font size, font size base and language each keep a current value, a pending New
            /// value and a Changed flag. InitializeSettings sets the pending value equal to the
            /// current one and clears the flag.
            /// </summary>
            public bool FontSizeChanged = false;
            public FontSizes FontSize;
            public FontSizes NewFontSize;
            public bool FontSizeBaseChanged = false;
            public int FontSizeBase = 0;
            public int NewFontSizeBase = 0;

            public bool LanguageChanged = false;
            public Languages Language;
            public Languages NewLanguage;

            public bool IsUserDiscoveryTimeout = false;
            /// <summary>
            /// Has no initializer, so it is 0 until assigned. InitializeSettings sets 18, and
            /// InitializeData turns a stored 0 into 18. ConvertSettings_9_6_2 raises any value
            /// below 5 to 5.
            /// </summary>
            public int DiscoveryTimeout;

            public bool IsUserConnectionTimeout = false;
            /// <summary>
            /// Same pattern as DiscoveryTimeout, using 30. ConvertSettings_9_5_0 and
            /// ConvertSettings_9_5_1 both reset it to 30. ConvertSettings_9_6_2 raises any value
            /// below 10 to 10.
            /// </summary>
            public int ConnectionTimeout;

            /// <summary>
            /// ConvertSettings_9_3_2 copies the obsolete GPSInterval here. Because InitializeData
            /// runs the conversions before its zero checks, a copied 0 becomes 1000 in the same
            /// load.
            /// </summary>
            public int LocationInterval = 1000;

            public bool AppBrightness = false;  // 1-27-25
            public bool KeepScreenOn = false;   // 6-15-23
            /// <summary>
            /// The field starts false, but InitializeSettings sets it true on a fresh object.
            /// ConvertSettings_9_6_4 derives it from DoNotShowDemo.
            /// </summary>
            public bool IsDemoMode = false; // 6-15-23
            public bool DoNotShowEULA = false; //12-18-24
            public bool ShowWhatsNew = false;
            public bool DoNotShowLogo = false; //12-3-20
            public bool DoNotShowKeyOnOff = false;  //11-19-24
            public bool LockOrientation = false;    //12-3-20
            public bool HideDescriptions = false; //8-23-21
            public bool ShowDashOnStartup = false; //10-18-24
            public bool ShowTruckIFTA = false; //10-18-24
            public bool ShowFaultsOnStartup = false; //10-18-24
            public bool DoNotShowInfoFaults = false;

            public bool AutoEmailFaults = false; //9-28-21
            public int AutoEmailFaultCount = 0;

            public bool NotificationAlerts = false; //12-5-20
            public bool ShowLocationPermission = false; //5-23-21
            public bool DoNotColorTitleBar = false; //11-4-21

            public int MaxConnectAttempts = 5;  // Changed from 20 to 5 on 11-30-19
            public int MaxReconnectAttempts = 5; // Changed from 20 to 5 on 11-30-19
            public bool RecycleBluetooth = false;
            public int BluetoothRecycleAttempt = 2;
            public bool SilentReconnection = false;
            /// <summary>
            /// Has no initializer. InitializeSettings copies MaxReconnectAttempts into it after
            /// setting that to 5, so the order of those two lines decides the value.
            /// </summary>
            public int ReconnectAudioAlerts;
            public bool SilentBackground = false; // 3-14-21
            public bool UseInsecureConnection = false;
            public bool ForceUnPair = false;
            public bool IgnoreAutoUseInsecureConnection = false;
            /// <summary>
            /// J1708 and OBD2 start ignored and J1939 does not. InitializeData forces IgnoreOBD2
            /// true whenever J1939 or J1708 is in use.
            /// </summary>
            public bool IgnoreJ1939 = false;
            public bool IgnoreJ1708 = true;
            public bool IgnoreOBD2 = true;
            public bool IgnoreDEF = false;
            public bool IgnoreTransData = false;
            public bool IgnoreCANFiltering = false;
            public bool SendAllPackets = false;
            /// <summary>
            /// ConvertSettings_9_5_7 rounds the old values ending in 33 down to whole hundreds.
            /// </summary>
            public int MinInterval = 0;
            /// <summary>
            /// The field initializers give 100 and 500. InitializeSettings, and the zero fallbacks
            /// in InitializeData, use 500 and 1000 instead.
            /// </summary>
            public bool IsPerformanceModeOn1 = false;
            public ushort PerformanceInterval1 = 100;
            public bool IsPerformanceModeOn2 = false;
            public ushort PerformanceInterval2 = 500;
            /// <summary>
            /// True when either performance mode is on. There is no stored field behind it.
            /// </summary>
            public bool IsPerformanceModeOn
            {
                get
                {
                    // Added 9-12-18
                    return IsPerformanceModeOn1 || IsPerformanceModeOn2;
                }
            }
            /// <summary>
            /// Mode 1 takes precedence. With both modes on and intervals of 500 and 1000 it returns
            /// 500. With only mode 2 on it returns 1000, and with neither on it returns 0.
            /// </summary>
            public ushort PerformanceInterval
            {
                get
                {
                    // Added 9-12-18
                    if (IsPerformanceModeOn1)
                        return PerformanceInterval1;
                    else if (IsPerformanceModeOn2)
                        return PerformanceInterval2;
                    return 0;
                }
            }
            /// <summary>
            /// A byte, so the range is 0 to 255 seconds or whatever unit App uses. InitializeData
            /// turns 0 into 30 and copies the result to App.HeartbeatTimeout. ConvertSettings_9_6_0
            /// resets it to 30.
            /// </summary>
            public byte HeartbeatTimeout = 30; // 5-3-20
            public bool IgnoreHeartbeat = false; // 3-8-24
            public byte SendDataInterval = 0; // 3-4-25
            /// <summary>
            /// Derived only from IgnoreHeartbeat, so true means IgnoreHeartbeat is false.
            /// ConvertSettings_9_6_9 clears IgnoreHeartbeat.
            /// </summary>
            public bool IsHeartbeatOn // 5-3-20
            {
                get
                {
                    return !IgnoreHeartbeat;
                }
            }
            public bool IsNotificationsOn = true;
            /// <summary>
            /// InitializeData replaces 0 with 100 in each of the four queue and buffer limits.
            /// PacketQueueMax is also raised to at least 100 by ConvertSettings_9_5_5.
            /// </summary>
            public int PacketQueueMax = 100;
            public int MessageQueueMax = 100;
            public int SendQueueMax = 100;
            public ushort SendBufferSize = 100;
            /// <summary>
            /// InitializeData replaces 0 with 10.4 here, with 1024 in J1708BufferSize and with 2500
            /// in J1708BusTimeout.
            /// </summary>
            public float J1708IdleTime = 10.4f; // 12-28-22
            public float J1708BusTimeout = 2500; // 12-28-22
            public ushort J1708BufferSize = 1024; // 6-11-23
            public bool Force500kBus = false;
            public bool J1708KeepPortOpen = true; // 6-11-23
            /// <summary>
            /// 0x2b is the 0x0b and 0x20 from its comment added together. InitializeSettings writes
            /// the same value in decimal as 43, and writes J1708MID 0xb4 as 180.
            /// </summary>
            public byte J1939Source = 0x2b; // SA[0x0b] + ECU[0x20]
            /// <summary>
            /// A ushort, so 65265 fits below its limit of 65535. InitializeData replaces a stored 0
            /// with 65265.
            /// </summary>
            public ushort CANAvailablePGN = 65265; // 9-5-23; 10-7-22
            public bool IgnoreJ1708Filtering = false; // 6-11-23
            public bool RequestJ1708Odometer = false; // 12-28-22
            public byte J1708MID = 0xb4;
            public byte OBDAvailablePID = 0x01; // 11-10-22
            /// <summary>
            /// Has no initializer. A fresh object gets OBD2.CANSettings.NoEID_500K.
            /// </summary>
            public OBD2.CANSettings OBD2CANSetting; // 8-7-23

            public bool IsCalibrationDone = false;
            public int SignalStrengthClosest;
            /// <summary>
            /// Has no initializer. InitializeSettings sets the closest value to -40 and the
            /// furthest to -100.
            /// </summary>
            public int SignalStrengthFurthest;

            public bool DisconnectedReboot = false;
            /// <summary>
            /// InitializeData replaces a stored 0 with 60.
            /// </summary>
            public ushort DisconnectedRebootInterval = 60;
            public int EmailTimeout = 5;
            public long EventLogCreateTime = 0; // 8-11-22
            public bool IsAutoSendEventLog = false; // 1-4-23

            public bool IsAssemblyTesting = false; // 9-15-18
            public bool CheckedAssemblyTest = false; // Transient // 9-27-18
            public TestStatuses TestStatus; // 9-24-18

            // Calibration Data (Dependable)
            public float OdometerOffset = 0f;
            /// <summary>
            /// Starts at 1.0, while the other calibration values start at 0. ConvertSettings_9_3_2
            /// overwrites it with the obsolete SpeedometerOffset.
            /// </summary>
            public float SpeedometerRatio = 1.0f;

            public float FuelUsedOffset = 0;
            public float FuelUsedOffsetPct = 0f;

            public float TotalHoursOffset = 0;
            public float OutsideTempOffset = 0;  // 7-30-17
            public double GPSSpeedOffset = 0;
            public double ElevationOffset = 0;
            public int HeadingOffset = 0;

            // Calibration Data (Calculated)
            public bool UsesGaseousFuel = false;
            public bool FuelTankFilled = false; // 3-1-18
            public bool CalculateFuelLevel = false;
            public bool CalculateFuelEconomy = false;
            public bool ConfirmFuelFillUp = false;
            public bool CalculateDefUsed = false;
            public float CalcDefUsed = 0;
            /// <summary>
            /// The fields initialized to -999 here are reset to -999 again by InitializeSettings.
            /// The counters beside them, such as CalcDefUsed and NonEngineFuelUsed, start at 0.
            /// </summary>
            public float CalcDefEconomy = -999;
            public float NonEngineFuelUsed = 0;
            public float PartialFuelTankFilled = 0; // In PrimaryFuelLevel
            public float PrevDefLevel = -999;
            public float PrevDefOdometer = -999;
            public float LastOdometer = -999;
            public float LastTankFuelUsed = -999;
            public float LastTotalFuelUsed = -999;
            public float LastPrimaryFuelLevel = -999;
            public float LastSecondaryFuelLevel = -999;
            public float LastDefLevel = -999;
            public float LastAvgFuelEcon = -999;
            public float LastDefEconomy = -999;

            /// <summary>
            /// Has no initializer. InitializeSettings sets it from FuelEconDistanceDefault, which
            /// gives 5 or, with Metric on, 8.
            /// </summary>
            public int FuelEconDistance; // 3-5-18

            public int AppWidth = 0;
            public int AppHeight = 0;
            public int AppPositionX = 0;
            public int AppPositionY = 0;

            public bool TripAutoEmail = false;
            public bool TripDeleteTrip = false;
            public bool TripIgnoreOdometer = false; //8-21-21
            public bool TripIgnoreLocation = false; //9-7-21

            /// <summary>
            /// InitializeData reads this to reconcile the two fuel capacities below it. A fresh
            /// object gets FuelTankTypes.Single.
            /// </summary>
            public FuelTankTypes FuelTankType;
            public float DefCapacity = 0; // 8/5/19
            /// <summary>
            /// Neither capacity is written to the XML, so both hold only runtime values.
            /// InitializeData clears a positive secondary capacity for a single tank and copies the
            /// primary capacity for a dual tank.
            /// </summary>
            [XmlIgnore] public float PrimaryFuelCapacity = 0;
            [XmlIgnore] public float SecondaryFuelCapacity = 0;
            public bool ShowFuelLevelVolume = false;

            public long BatteryWarningDate = 0; // 8-8-17

            public bool IgnoreLocation = false;
            public bool UseGPSSpeed = false;
            public bool UseGPSCompass = false;
            public bool HasGPSProvider = false;
            public bool IgnoreGPSDetection = false;
            public bool ShowGoogleMaps = false; // 8-14-20
            public bool ShowSpeedInKnots = false; // 12-18-24

            public string NotAvailable = "NA";

            /// <summary>
            /// Null on a fresh object. InitializeData assigns a new Audio.Alert on every load, so
            /// nothing from the file survives here.
            /// </summary>
            public Audio.Alert AudioAlert = null;

            // TPMS Data
            public bool TPMSEnabled = false;
            /// <summary>
            /// Has no initializer. InitializeSettings sets TPMSVendors.None and TrailerFirstAxle to
            /// -1.
            /// </summary>
            public TPMSVendors TPMSVendor;
            public int TrailerFirstAxle;
            /// <summary>
            /// Null until InitializeSettings or InitializeData fills it with six new TPMSAxleClass
            /// entries. InitializeData sums the Tires value of each entry into App.
            /// </summary>
            public App.TPMSAxleClass[] TPMSAxles;

            public bool UseBLEWarning = false;
            public bool FuelTankNotice = false;
            public bool DefTankNotice = false;
            public bool IgnoreOutOfRange = false;
            public bool MinIntervalAlerts = false;
            public bool NightModeChangeNotice = false;
            public bool EmailNotAvailableWarning = false;
            public bool NoLocationNotice = false;
            public bool ShowNoGPSNotice = false;
            public bool IgnoreLocationNotice = false;
            public bool ShowAppClosingWarning = false;
            public bool ShowBatteryWarning = false;
            public bool ShowAdapterRegistration = false;
            public bool ShowPoorSignalAlert = false;
            public bool ShowFairSignalAlert = false;
            public bool ShowLostBluetoothAlert = false;
            public bool ShowCloseAppNotice = false;
            public bool ShowDemoModeOnNotice = false;
            public bool ShowDashSaveNotice = false;
            public bool ShowDashGettingStarted = false;
            public bool ShowDashConnectedNotice = false;
            public bool ShowDashCompassNotice = false;
            public bool ShowGPSMapNotice = false;
            public bool ShowGPSHeadingNotice = false;
            public bool ShowGPSDirectionNotice = false;
            public bool ShowGPSElevationNotice = false;
            public bool ShowAutoResizeNotice = false;
            public bool ShowDashGPSRequiredNotice1 = false;
            public bool ShowDashGPSRequiredNotice2 = false;
            public bool ShowDashRangeAlertNotice = false;
            public bool ShowDashNotFullyLockedNotice = false;
            public bool ShowDashConnectedNotLockedNotice = false;
            public bool ShowGaugesNoticeStacked = false;
            public bool ShowGaugesNoticeAbsolute = false;
            public bool ShowGaugesConnectedNotice = false;
            public bool ShowAdapterBufferFullNotice = false;
            public bool ShowDataReconnection = false;
            public bool ShowPlayServicesNotice = false;
            public bool ShowAndroidScrollPanNotice = false;
            public bool ShowAndroidNextPrevPanNotice = false;
            public bool ShowJ1708NotSetNotice = false;
            public bool ShowJ1708NotNeededNotice = false;
            public bool MonitorFaults = false;
            public bool ShowWindowsStoreAppNotice = false;
            public bool FreightlinerFuelDataWarning = false; // 10-15-18
            public bool TripUpdateNotesNotice = false;
            public bool TripShowLocationNotice = false;
            public bool AppSuspendingWarning = false;
            public bool ResetCycleNotice = false;
            public bool ResetFaultsNotice = false;
            public bool ClearFaultsNotice = false;
            public bool InActiveFaultsNotice = false;
            public bool WrongOrientationNotice = false;
            public bool ShowNewFWVersionJ1708 = false;
            public bool ShowNewFirmwareNotice = false;
            public bool ShowTPMS = false;

            public bool GaugePercentSizeWarning = false;
            public bool GaugeWidthSizeWarning = false;
            public bool GaugeHeightSizeWarning = false;
            public bool GaugeLocationXWarning = false;
            public bool GaugeLocationYWarning = false;

            // Vehicle Info
            public bool ShowEngineVIN = false;
            public bool ShowCabBodyVIN = false;
            public string TruckNo = "";
            public string Engine_VIN = "NA";
            public string Engine_Make = "NA";
            public string Engine_Model = "NA";
            public string Engine_UnitNo = "NA";
            public string Engine_SerialNo = "NA";
            public string Engine_SoftwareId = "NA";
            public string CabBody_VIN = "NA";
            public string CabBody_Make = "NA";
            public string CabBody_Model = "NA";
            public string CabBody_UnitNo = "NA";
            public string CabBody_SerialNo = "NA";
            public string CabBody_SoftwareId = "NA";
            public string Brakes_Make = "NA";
            public string Brakes_Model = "NA";
            public string Brakes_UnitNo = "NA";
            public string Brakes_SerialNo = "NA";
            public string Brakes_SoftwareId = "NA";
            public string Transmission_VIN = "NA";
            public string Transmission_Make = "NA";
            public string Transmission_Model = "NA";
            public string Transmission_UnitNo = "NA";
            public string Transmission_SerialNo = "NA";
            public string Transmission_SoftwareId = "NA";
            /// <summary>
            /// Vehicle data starts ignored. SaveVehicleData has no initializer; InitializeSettings
            /// sets it true for every app except Yachts.
            /// </summary>
            public bool IgnoreVehicleData = true;
            public bool SaveVehicleData;
            public bool ShowEquipVIN = false; // 8-23-21

            /// <summary>
            /// Starts as an empty array rather than null, and InitializeSettings restores that.
            /// </summary>
            public int[] DealerOrder = new int[0];
            /// <summary>
            /// Starts from DealerSearchRadiusDefault (100). InitializeData puts the same constant
            /// back when it finds 0.
            /// </summary>
            public int DealerSearchRadius = DealerSearchRadiusDefault;

            // Truck Logging
            public string LoggingFileName = "";
            public string LoggingTruckNo = "NA";
            public float LoggingInterval = 0;
            public ulong LoggingPIDs = 0;
            public bool LoggingIsUserFileName = false;
            public bool LoggingVehicleInfo = false;
            public bool LoggingUTCDate = false;
            public bool LoggingLocalDate = false;
            public bool LoggingHomeDate = false;
            public bool LoggingAutoEmail = false;
            public bool LoggingDeleteFile = false;
            public bool LoggingStopLoggingEmail = false;
            public short LoggingEmailInterval = 0;

            // IFTA Logging
            public string IFTAState = "";
            public string IFTACountry = "";
            public long IFTADateUTC = 0;
            public float IFTAOdometer = 0;
            public float IFTAFuelLevel = 0;
            public float IFTAFuelUsed = 0;
            public float IFTAIdleFuelUsed = 0;
            public float IFTATotalHours = 0;
            public float IFTAIdleHours = 0;
            public double IFTALatitude = 0;
            public double IFTALongitude = 0;
            public bool IFTATruckInfo = false;
            public bool IFTAStartLogging = false;
            public bool DoNotShowIFTANotice = false; // 10-18-24
        }

        /// <summary>
        /// Internal, so only code in the same assembly can create the object. It adds no setup of
        /// its own beyond the base constructor.
        /// </summary>
        internal SettingsXml() : base()
        {
        }

        /// <summary>
        /// Hands the base class the mx type and the fixed name "Settings". The base creates or
        /// loads the data and calls the overrides below.
        /// </summary>
        public async Task Initialize(bool DoNotSave = false)
        {
            await Initialize(typeof(mx), SettingsName);
        }

        /// <summary>
        /// Gives a freshly created mx its first-run values. Every conversion flag is set true, so
        /// CheckVersionUpdates has nothing to convert for this object. Some values differ from the
        /// field initializers: IsDemoMode becomes true and the performance intervals become 500 and
        /// 1000. DeviceId comes from Adapter and Language from DeviceBase.
        /// </summary>
        public override async Task InitializeSettings(object SettingsData)
        {
            // Casting to mx throws InvalidCastException if the base passes any other type.
            mx s = (mx)SettingsData;

            s.Convert_Version_9_0_0 = true;
            s.Convert_Version_9_1_0 = true;
            s.Convert_Version_9_2_0 = true;
            s.Convert_Version_9_2_1 = true;
            s.Convert_Version_9_3_0 = true;
            s.Convert_Version_9_3_1 = true;
            s.Convert_Version_9_3_2 = true;
            s.Convert_Version_9_5_0 = true;
            s.Convert_Version_9_5_1 = true;
            s.Convert_Version_9_5_5 = true;
            s.Convert_Version_9_5_7 = true;
            s.Convert_Version_9_5_8 = true;
            s.Convert_Version_9_5_8_1 = true;
            s.Convert_Version_9_6_0 = true;
            s.Convert_Version_9_6_2 = true;
            s.Convert_Version_9_6_4 = true;
            s.Convert_Version_9_6_6 = true;
            s.Convert_Version_9_6_7 = true;
            s.Convert_Version_9_6_9 = true;
            s.Convert_Version_9_7_3 = true;

            s.IsMovingRegistrationData = false;
            s.IsAppInstalled = false;
            s.IsUserRegistered = false;
            s.IsRegistrationChanged = false;

            s.AppVersion = "";

            s.DeviceType = DeviceTypes.Unknown;
            s.DeviceMake = "";
            s.DeviceModel = "";
            s.DeviceVersion = "";
            s.DeviceName = "";
            s.DeviceSerialNo = "";

            s.Metric = false;

            s.UseBLE = false;
            s.UseBT2 = false;
            s.AutoConnect = false;
            s.OptimizeDataRetrieval = false; // 7-30-17
            s.SleepMode = SleepModes.NoSleep;
            s.LedBrightness = 100;
            s.TimeZoneIndex = -1;
            s.IsMilitaryTime = false; // 12-18-24
            
            s.EmailAddress = "";
            s.UseLocalEmailApp = false;
            s.EmailAddressValidated = false;
            s.EmailAddressDBInvalid = false; // 11-5-20
            s.AmazonOrderId = ""; // 5-7-20
            s.StoreEmailAddress = ""; // 1-1-22

            s.IsAdapterRegistered = false;
            s.ConnectStrongestAdapter = false;
            s.ConnectLastAdapter = false;
            s.DeviceAddress = "";
            s.AdapterId = "";
            s.CurrentAdapterId = "";

            s.Is41Board = false;
            s.CurrentHardwareType = HardwareTypes.NA;
            s.CurrentBuildLocation = BuildLocations.NA;
            // Each array is rebuilt at its fixed length instead of being cleared in place, so any
            // reference to the old array keeps its old values.
            s.CurrentSerialNo = new int[8] { 0, 0, 0, 0, 0, 0, 0, 0 }; // 6-6-23
            s.CurrentSWVersion = new int[App.SWVersion.Length];
            s.CurrentHWVersion = new int[4] { 0, 0, 0, 0 };
            s.CurrentFWVersion = new int[4] { 0, 0, 0, 0 };
            s.ShowFWVersion = new int[4] { 0, 0, 0, 0 };
            s.CurrentFWDate = new int[3] { 0, 0, 0 };
            s.CurrentBuildDate = new int[6] { 0, 0, 0, 0, 0, 0 };

            s.SecureDevice = false;
            s.SecureAdapter = false;
            s.DeviceId = Adapter.CreateDeviceId();
            s.UserName = "";
            s.Password = "";
            s.UserNamePassword = new byte[0];

            s.FontSizeBaseChanged = false;
            s.FontSizeBase = 0;
            s.NewFontSizeBase = 0;
            s.IsUserDiscoveryTimeout = false;
            s.DiscoveryTimeout = 18;
            s.IsUserConnectionTimeout = false;
            s.ConnectionTimeout = 30;

            s.MaxConnectAttempts = 5;
            s.MaxReconnectAttempts = 5;
            s.RecycleBluetooth = false;
            s.BluetoothRecycleAttempt = 2;

            s.SilentReconnection = false;
            // Must follow the MaxReconnectAttempts assignment above, since it copies that value,
            // currently 5.
            s.ReconnectAudioAlerts = s.MaxReconnectAttempts;
            s.SilentBackground = false; // 3-14-21

            s.UseInsecureConnection = false;
            s.ForceUnPair = false;
            s.IgnoreAutoUseInsecureConnection = false;

            s.IgnoreJ1939 = false;
            s.IgnoreJ1708 = true;
            s.IgnoreOBD2 = true;
            s.IgnoreDEF = false;
            s.IgnoreTransData = false;
            s.IgnoreCANFiltering = false;
            s.SendAllPackets = false;

            s.IsPerformanceModeOn1 = false; // 12-6-18
            s.PerformanceInterval1 = 500;
            s.IsPerformanceModeOn2 = false; // 12-6-18
            s.PerformanceInterval2 = 1000;

            s.IgnoreHeartbeat = false;
            s.HeartbeatTimeout = 30;
            s.IsNotificationsOn = true;

            s.PacketQueueMax = 100;
            s.MessageQueueMax = 100;
            s.SendQueueMax = 100;
            s.SendBufferSize = 100;
            s.J1708IdleTime = 10.4f;
            s.J1708BusTimeout = 2500;
            s.J1708BufferSize = 1024;
            s.SendDataInterval = 0;
            // Written in decimal: 43 is 0x2b and 180 on the next line is 0xb4, matching the field
            // initializers.
            s.J1939Source = 43;
            s.J1708MID = 180;
            s.CANAvailablePGN = 65265;
            s.OBDAvailablePID = 1;
            s.OBD2CANSetting = OBD2.CANSettings.NoEID_500K;
            s.Force500kBus = false;
            s.J1708KeepPortOpen = true;
            s.IgnoreJ1708Filtering = false;
            s.RequestJ1708Odometer = false;

            s.IsCalibrationDone = false;
            s.SignalStrengthClosest = -40;
            s.SignalStrengthFurthest = -100;

            s.DisconnectedReboot = false;
            s.DisconnectedRebootInterval = 60;
            s.EmailTimeout = 5;
            s.EventLogCreateTime = 0;
            s.IsAutoSendEventLog = false;

            s.IsAssemblyTesting = false;
            s.CheckedAssemblyTest = false;
            s.TestStatus = TestStatuses.NA;

            s.OdometerOffset = 0;
            s.SpeedometerRatio = 1.0f;

            s.FuelUsedOffset = 0;
            s.FuelUsedOffsetPct = 0;

            s.TotalHoursOffset = 0;
            s.OutsideTempOffset = 0;
            s.GPSSpeedOffset = 0;
            s.HeadingOffset = 0;
            s.ElevationOffset = 0;

            s.UsesGaseousFuel = false;
            s.FuelTankFilled = false;
            s.CalculateFuelLevel = false;
            s.CalculateFuelEconomy = false;
            s.ConfirmFuelFillUp = false;
            s.CalcDefUsed = 0;
            s.CalculateDefUsed = false;

            s.PrevDefLevel = -999;
            s.PrevDefOdometer = -999;
            s.NonEngineFuelUsed = 0;

            s.PartialFuelTankFilled = 0;
            s.LastOdometer = -999;
            s.LastTankFuelUsed = -999;
            s.LastTotalFuelUsed = -999;
            s.LastPrimaryFuelLevel = -999;
            s.LastSecondaryFuelLevel = -999;
            s.LastDefLevel = -999;
            s.LastAvgFuelEcon = -999;
            s.LastDefEconomy = -999;

            s.FuelEconDistance = FuelEconDistanceDefault;

            s.AppBrightness = false;
            s.DoNotShowEULA = false;
            s.ShowWhatsNew = false;
            s.KeepScreenOn = false;
            // Fresh objects start in demo mode, unlike the field initializer, which is false.
            s.IsDemoMode = true;
            s.DoNotShowLogo = false;
            s.DoNotShowKeyOnOff = false;
            s.LockOrientation = false;
            s.HideDescriptions = false;
            s.ShowDashOnStartup = false;
            s.ShowTruckIFTA = false;
            s.ShowFaultsOnStartup = false;
            s.DoNotShowInfoFaults = false;
            s.AutoEmailFaults = false; // 9-28-21
            s.AutoEmailFaultCount = 0;
            s.NotificationAlerts = false;
            s.ShowLocationPermission = false;
            s.DoNotColorTitleBar = false;

            s.FontSizeChanged = false;
            s.FontSize = FontSizes.Default;
            s.NewFontSize = FontSizes.Default;

            s.LanguageChanged = false;
            // Current and pending language both start from the device language, so nothing counts
            // as pending.
            s.Language = DeviceBase.UserLanguage;
            s.NewLanguage = DeviceBase.UserLanguage;

            s.IsAlwaysNightMode = false;
            s.IsAutoNightMode = false;
            s.AutoNightModeLevel = AutoNightModeLevelDefault;
            s.AutoNightModeInterval = 3;
            s.IsTimeNightMode = false;
            s.NightBegin = "0:00";
            s.NightEnd = "0:00";

            s.DealerOrder = new int[0];
            s.DealerSearchRadius = 100;

            s.TripAutoEmail = false;
            s.TripDeleteTrip = false;
            s.TripIgnoreOdometer = false;
            s.TripIgnoreLocation = false;

            s.FuelTankType = FuelTankTypes.Single;
            s.DefCapacity = 0;
            s.PrimaryFuelCapacity = 0;
            s.SecondaryFuelCapacity = 0;

            s.ShowFuelLevelVolume = false;

            s.IgnoreLocation = false;
            s.UseGPSSpeed = false;
            s.UseGPSCompass = false;
            s.HasGPSProvider = false;
            s.IgnoreGPSDetection = false;
            s.ShowGoogleMaps = false;
            s.ShowSpeedInKnots = false;
            s.LocationInterval = 1000;

            s.MonitorFaults = false;

            s.ShowEngineVIN = false;
            s.ShowCabBodyVIN = false;
            s.IgnoreVehicleData = true;
            // True for every app except Yachts.
            s.SaveVehicleData = (App.FennoVanApp != Apps.Yachts);
            s.BatteryWarningDate = 0; // 8-8-17

            s.NotAvailable = "NA";

            s.AudioAlert = null;

            // TPMS Data
            s.TPMSEnabled = false;
            s.TPMSVendor = TPMSVendors.None;
            s.TrailerFirstAxle = -1;
            // Builds six non-null entries so the loop in InitializeData can read Tires without a
            // null check.
            s.TPMSAxles = new App.TPMSAxleClass[6];
            for (int i = 0; i < s.TPMSAxles.Length; i++)
                s.TPMSAxles[i] = new App.TPMSAxleClass();

            s.UseBLEWarning = false;
            s.FuelTankNotice = false;
            s.DefTankNotice = false;
            s.IgnoreOutOfRange = false;
            s.MinIntervalAlerts = false;
            s.NightModeChangeNotice = false;
            s.ShowBatteryWarning = false;
            s.ShowAdapterRegistration = false;
            s.ShowPoorSignalAlert = false;
            s.ShowFairSignalAlert = false;
            s.ShowLostBluetoothAlert = false;
            s.ShowCloseAppNotice = false;
            s.ShowDemoModeOnNotice = false;
            s.ShowAppClosingWarning = false;
            s.EmailNotAvailableWarning = false;
            s.NoLocationNotice = false;
            s.ShowNoGPSNotice = false;
            s.IgnoreLocationNotice = false;
            s.ShowDashSaveNotice = false;
            s.ShowDashGettingStarted = false;
            s.ShowDashConnectedNotice = false;
            s.ShowAutoResizeNotice = false;
            s.ShowDashRangeAlertNotice = false;
            s.ShowDashNotFullyLockedNotice = false;
            s.ShowDashConnectedNotLockedNotice = false;
            s.ShowGaugesNoticeStacked = false;
            s.ShowGaugesNoticeAbsolute = false;
            s.ShowGaugesConnectedNotice = false;
            s.ShowDataReconnection = false;
            s.ShowAdapterBufferFullNotice = false;
            s.ShowPlayServicesNotice = false;
            s.ShowAndroidScrollPanNotice = false;
            s.ShowJ1708NotSetNotice = false;
            s.ShowJ1708NotNeededNotice = false;
            s.ShowDashCompassNotice = false;
            s.ShowGPSMapNotice = false;
            s.ShowGPSHeadingNotice = false;
            s.ShowGPSDirectionNotice = false;
            s.ShowGPSElevationNotice = false;
            s.ShowDashGPSRequiredNotice1 = false;
            s.ShowDashGPSRequiredNotice2 = false;
            s.ShowAndroidNextPrevPanNotice = false;
            s.ShowWindowsStoreAppNotice = false;
            s.FreightlinerFuelDataWarning = false;
            s.TripUpdateNotesNotice = false;
            s.TripShowLocationNotice = false;
            s.AppSuspendingWarning = false;
            s.ResetCycleNotice = false;
            s.ResetFaultsNotice = false;
            s.ClearFaultsNotice = false;
            s.InActiveFaultsNotice = false;
            s.WrongOrientationNotice = false;
            s.ShowNewFWVersionJ1708 = false;
            s.ShowNewFirmwareNotice = false;

            s.GaugePercentSizeWarning = false;
            s.GaugeWidthSizeWarning = false;
            s.GaugeHeightSizeWarning = false;
            s.GaugeLocationXWarning = false;
            s.GaugeLocationYWarning = false;

            s.TruckNo = "";
            s.Engine_VIN = "NA";
            s.Engine_Make = "NA";
            s.Engine_Model = "NA";
            s.Engine_UnitNo = "NA";
            s.Engine_SerialNo = "NA";
            s.Engine_SoftwareId = "NA";
            s.CabBody_VIN = "NA";
            s.CabBody_Make = "NA";
            s.CabBody_Model = "NA";
            s.CabBody_UnitNo = "NA";
            s.CabBody_SerialNo = "NA";
            s.CabBody_SoftwareId = "NA";
            s.Brakes_Make = "NA";
            s.Brakes_Model = "NA";
            s.Brakes_UnitNo = "NA";
            s.Brakes_SerialNo = "NA";
            s.Brakes_SoftwareId = "NA";
            s.Transmission_VIN = "NA";
            s.Transmission_Make = "NA";
            s.Transmission_Model = "NA";
            s.Transmission_UnitNo = "NA";
            s.Transmission_SerialNo = "NA";
            s.Transmission_SoftwareId = "NA";

            s.LoggingFileName = "";
            s.LoggingTruckNo = "NA";
            s.LoggingInterval = 0;
            s.LoggingPIDs = 0;
            s.LoggingIsUserFileName = false;
            s.LoggingVehicleInfo = false;
            s.LoggingUTCDate = false;
            s.LoggingLocalDate = false;
            s.LoggingHomeDate = false;
            s.LoggingAutoEmail = false;
            s.LoggingDeleteFile = false;
            s.LoggingStopLoggingEmail = false;
            s.LoggingEmailInterval = 0;

            s.IFTAState = "";
            s.IFTADateUTC = 0;
            s.IFTAOdometer = 0;
            s.IFTAFuelLevel = 0;
            s.IFTAFuelUsed = 0;
            s.IFTAIdleFuelUsed = 0;
            s.IFTATotalHours = 0;
            s.IFTAIdleHours = 0;
            s.IFTALatitude = 0;
            s.IFTALongitude = 0;
            s.IFTATruckInfo = false;
            s.IFTAStartLogging = false;
            s.DoNotShowIFTANotice = false;
        }

        /// <summary>
        /// Repairs a loaded mx before use. It runs the version conversions first, then rebuilds
        /// runtime objects, adjusts linked flags, replaces zero values with defaults, reconciles
        /// tank capacities and recounts TPMS totals into App. It returns true on its only return
        /// path, so failures can surface only as exceptions.
        /// </summary>
        public override async Task<bool> InitializeData(object SettingsData)
        {
            mx s = (mx)SettingsData;

            // CheckVersionUpdates reads and writes through the Data property rather than the s
            // parameter.
            CheckVersionUpdates();

            // A 0 in the first build-date entry means no build date has been set yet.
            if (s.CurrentBuildDate[0] == 0)
            {
                Adapter.GetBuildDate(); // main works BuildDate out from the serial number on each read
            }

            s.DeviceId = Adapter.CreateDeviceId();
            // A new alert object replaces whatever was in the field, including one left by a
            // previous load.
            s.AudioAlert = new Audio.Alert();

            // Only a flag that is currently false changes. It becomes true for every app except
            // Yachts, so a stored true is never cleared here.
            if (!s.FreightlinerFuelDataWarning)
                s.FreightlinerFuelDataWarning = (App.FennoVanApp != Apps.Yachts);

            // OBD2 is switched off whenever J1939 or J1708 is in use. Only when both are ignored
            // does the stored OBD2 flag stand.
            if ((!s.IgnoreJ1939) || (!s.IgnoreJ1708))
                s.IgnoreOBD2 = true;

            // Knots are kept only for the Yachts app, so the other apps always lose a stored true
            // here.
            if (App.FennoVanApp != Apps.Yachts)
                s.ShowSpeedInKnots = false; // 12-18-24

            if (s.HeartbeatTimeout == 0)
                s.HeartbeatTimeout = 30; // 5-3-20

            // Copies the heartbeat timeout into App, after the zero check above has replaced 0
            // with 30.
            App.HeartbeatTimeout = App.Settings.Data.HeartbeatTimeout;

            // A 0 in each of these fields counts as unset and is replaced with a default, mostly
            // the value InitializeSettings gives. Any nonzero value passes through unchanged,
            // including a negative one in a signed field.
            if (s.DiscoveryTimeout == 0)
                s.DiscoveryTimeout = 18;
            if (s.ConnectionTimeout == 0)
                s.ConnectionTimeout = 30; // 11-30-19
            if (s.DealerSearchRadius == 0)
                s.DealerSearchRadius = SettingsXml.DealerSearchRadiusDefault;
            if (s.LocationInterval == 0)
                s.LocationInterval = 1000;
            if (s.PerformanceInterval1 == 0)
                s.PerformanceInterval1 = 500;
            if (s.PerformanceInterval2 == 0)
                s.PerformanceInterval2 = 1000;
            if (s.SpeedometerOffset == 0)
                s.SpeedometerOffset = 1f;
            if (s.EmailTimeout == 0)
                s.EmailTimeout = 5;
            // This fills in 2500, the same value as the field default and InitializeSettings.
            if (s.J1708BusTimeout == 0)
                s.J1708BusTimeout = 2500;
            if (s.J1708BufferSize == 0)
                s.J1708BufferSize = 1024;
            if (s.J1708IdleTime == 0)
                s.J1708IdleTime = 10.4f;
            if (s.PacketQueueMax == 0)
                s.PacketQueueMax = 100;
            if (s.MessageQueueMax == 0)
                s.MessageQueueMax = 100;
            if (s.SendQueueMax == 0)
                s.SendQueueMax = 100;
            if (s.SendBufferSize == 0)
                s.SendBufferSize = 100;
            if (s.DisconnectedRebootInterval == 0)
                s.DisconnectedRebootInterval = 60;
            if (s.CANAvailablePGN == 0)
                s.CANAvailablePGN = 65265;

            // For a single tank, a positive secondary capacity is cleared. For a dual tank, the
            // secondary capacity is made equal to the primary, so a primary of 100 gives a
            // secondary of 100. Any other tank type leaves both capacities as they are.
            switch (s.FuelTankType)
            {
                case FuelTankTypes.Single:
                    if (s.SecondaryFuelCapacity > 0)
                        s.SecondaryFuelCapacity = 0;
                    break;
                case FuelTankTypes.Dual:
                    if (s.SecondaryFuelCapacity != s.PrimaryFuelCapacity)
                        s.SecondaryFuelCapacity = s.PrimaryFuelCapacity;
                    break;
            }

            // The totals are reset before counting, so calling InitializeData again does not add
            // to the previous counts.
            App.TPMSAxles = 0;
            App.TPMSTires = 0;
            // A file with no axle list gets the same six empty entries as a new install.
            if (s.TPMSAxles == null)
            {
                s.TPMSAxles = new App.TPMSAxleClass[6];
                for (int i = 0; i < s.TPMSAxles.Length; i++)
                    s.TPMSAxles[i] = new App.TPMSAxleClass();
            }
            // Only axles with at least one tire are counted. Tires of {2, 4, 0, 0, 0, 0} give 2
            // axles and 6 tires.
            for (int i = 0; i < s.TPMSAxles.Length; i++)
            {
                if (s.TPMSAxles[i].Tires > 0)
                {
                    App.TPMSAxles++;
                    App.TPMSTires += s.TPMSAxles[i].Tires;
                }
            }

            return true;
        }

        /// <summary>
        /// Runs the conversion steps oldest first, each guarded by its own flag. Every block sets
        /// IsConverted and its flag before calling its step, so a step that throws has already been
        /// marked as done. Later steps can rely on earlier ones having run in the same pass.
        /// </summary>
        private void CheckVersionUpdates()
        {
            if (!Data.Convert_Version_9_0_0)
            {
                IsConverted = true;
                Data.Convert_Version_9_0_0 = true;
                // Clearing the 9.1.0 flag makes the next block run in the same pass, even when the
                // stored data already had that flag true.
                Data.Convert_Version_9_1_0 = false;

                ConvertSettings_9_0_0();
            }

            if (!Data.Convert_Version_9_1_0)
            {
                IsConverted = true;
                Data.Convert_Version_9_1_0 = true;

                ConvertSettings_9_1_0();
            }

            if (!Data.Convert_Version_9_2_0)
            {
                IsConverted = true;
                Data.Convert_Version_9_2_0 = true;

                ConvertSettings_9_2_0();
            }

            if (!Data.Convert_Version_9_2_1)
            {
                IsConverted = true;
                Data.Convert_Version_9_2_1 = true;

                ConvertSettings_9_2_1();
            }

            if (!Data.Convert_Version_9_3_0)
            {
                IsConverted = true;
                Data.Convert_Version_9_3_0 = true;

                ConvertSettings_9_3_0();
            }

            if (!Data.Convert_Version_9_3_1)
            {
                IsConverted = true;
                Data.Convert_Version_9_3_1 = true;

                ConvertSettings_9_3_1();
            }

            if (!Data.Convert_Version_9_3_2)
            {
                IsConverted = true;
                Data.Convert_Version_9_3_2 = true;

                ConvertSettings_9_3_2();
            }

            if (!Data.Convert_Version_9_5_0)
            {
                IsConverted = true;
                Data.Convert_Version_9_5_0 = true;

                ConvertSettings_9_5_0();
            }

            if (!Data.Convert_Version_9_5_1)
            {
                IsConverted = true;
                Data.Convert_Version_9_5_1 = true;

                ConvertSettings_9_5_1();
            }

            if (!Data.Convert_Version_9_5_5)
            {
                IsConverted = true;
                Data.Convert_Version_9_5_5 = true;

                ConvertSettings_9_5_5();
            }

            if (!Data.Convert_Version_9_5_7)
            {
                IsConverted = true;
                Data.Convert_Version_9_5_7 = true;

                ConvertSettings_9_5_7();
            }

            if (!Data.Convert_Version_9_5_8)
            {
                IsConverted = true;
                Data.Convert_Version_9_5_8 = true;

                ConvertSettings_9_5_8();
            }

            if (!Data.Convert_Version_9_5_8_1)
            {
                IsConverted = true;
                Data.Convert_Version_9_5_8_1 = true;

                ConvertSettings_9_5_8_1();
            }

            if (!Data.Convert_Version_9_6_0)
            {
                IsConverted = true;
                Data.Convert_Version_9_6_0 = true;

                ConvertSettings_9_6_0();
            }

            if (!Data.Convert_Version_9_6_2)
            {
                IsConverted = true;
                Data.Convert_Version_9_6_2 = true;

                ConvertSettings_9_6_2();
            }

            if (!Data.Convert_Version_9_6_4)
            {
                IsConverted = true;
                Data.Convert_Version_9_6_4 = true;

                ConvertSettings_9_6_4();
            }

            // Missing either flag runs the one shared step, and both flags are then set together.
            if ((!Data.Convert_Version_9_6_6) || (!Data.Convert_Version_9_6_7))
            {
                IsConverted = true;
                Data.Convert_Version_9_6_6 = true;
                Data.Convert_Version_9_6_7 = true;

                ConvertSettings_9_6_6();
            }

            if (!Data.Convert_Version_9_6_9) // 12-15-23
            {
                IsConverted = true;
                Data.Convert_Version_9_6_9 = true;

                ConvertSettings_9_6_9();
            }

            if (!Data.Convert_Version_9_7_3) // 10-18-24
            {
                IsConverted = true;
                Data.Convert_Version_9_7_3 = true;

                ConvertSettings_9_7_3();
            }
        }

        /// <summary>
        /// Copies the obsolete app choice into SelectedApp, then parses a dotted version string
        /// into the first three entries of CurrentSWVersion.
        /// </summary>
        private void ConvertSettings_9_0_0()
        {
            // Converting to a new Version

            switch (Data.FennoVanApp)
            {
                case FennoVanApps.Trucks:
                    Data.SelectedApp = Apps.Trucks;
                    break;
                case FennoVanApps.Yachts:
                    Data.SelectedApp = Apps.Yachts;
                    break;
                case FennoVanApps.Motorhomes:
                    Data.SelectedApp = Apps.Motorhomes;
                    break;
            }

            // "9.2.1" splits into {"9", "2", "1"}. The stored CurrentAppVersion wins over
            // App.Version when it is not empty.
            string[] sVerArr;
            if (Data.CurrentAppVersion != "")
                sVerArr = Data.CurrentAppVersion.Split(".", StringSplitOptions.None);
            else
                sVerArr = App.Version.Split(".", StringSplitOptions.None);

            // Keeps only the first character of a third part that contains "Beta": "1Beta" becomes
            // "1", and "12Beta" also becomes "1".
            if (sVerArr[2].Contains("Beta"))
                sVerArr[2] = sVerArr[2].Substring(0, 1);

            // int.Parse throws FormatException on any part that is not a plain integer.
            // CurrentSWVersion must have at least three entries.
            Data.CurrentSWVersion[0] = int.Parse(sVerArr[0]);
            Data.CurrentSWVersion[1] = int.Parse(sVerArr[1]);
            Data.CurrentSWVersion[2] = int.Parse(sVerArr[2]);

            // Emptied so the old text is not parsed again.
            Data.CurrentAppVersion = "";
        }

        private void ConvertSettings_9_1_0()
        {
            // Only an exact 20 becomes 5. ConvertSettings_9_2_0 does the same for 10.
            if (Data.EmailTimeout == 20)
                Data.EmailTimeout = 5;
        }

        private void ConvertSettings_9_2_0()
        {
            if (Data.EmailTimeout == 10)
                Data.EmailTimeout = 5;

            // Replaces App.Vehicle with a new object and resets its stored fuel data before the
            // obsolete fuel flags are copied.
            App.Vehicle = new Vehicle();
            App.Vehicle.ResetLastFuelData();

            Data.MessageQueueMax = Data.CommInBufferSize;
            Data.CalculateFuelLevel = Data.ShowCalcFuelLevel;
            Data.CalculateFuelEconomy = Data.ShowCalcFuelEconomy;
            // True only when neither J1939 nor J1708 is ignored.
            Data.OptimizeDataRetrieval = ((!Data.IgnoreJ1939) && (!Data.IgnoreJ1708));
        }

        private void ConvertSettings_9_2_1()
        {
            // CurrentFWVersion is not stored in the XML, while CurrentHWVersion is. Both end at
            // four zeros.
            Data.CurrentFWVersion = new int[4] { 0, 0, 0, 0 };
            Data.CurrentHWVersion = new int[4] { 0, 0, 0, 0 };
        }

        private void ConvertSettings_9_3_0()
        {
            // Copies the old GPS provider flag into the detection-skip flag.
            Data.IgnoreGPSDetection = Data.HasGPSProvider;

            // Directory.GetFiles throws DirectoryNotFoundException if TripEngine.TripFolderPath
            // does not exist.
            string[] saFiles = System.IO.Directory.GetFiles(TripEngine.TripFolderPath);
            foreach (string sFile in saFiles)
            {
                string sTemp = System.IO.File.ReadAllText(sFile);
                // Only files containing "TripFileDataClass" are rewritten. "<TripFileDataClass>"
                // becomes "<FileDataClass>" and then "<TripData>". Any other tag starting with
                // Trip also loses the prefix, so "<TripName>" becomes "<Name>". Closing tags
                // change the same way.
                if (sTemp.Contains("TripFileDataClass"))
                {
                    sTemp = sTemp.Replace("<Trip", "<");
                    sTemp = sTemp.Replace("</Trip", "</");
                    sTemp = sTemp.Replace("FileDataClass", "TripData");

                    System.IO.File.WriteAllText(sFile, sTemp);
                }
            }
        }

        /// <summary>
        /// Keeps the first two hardware entries and pads to four, so {2, 1} becomes {2, 1, 0, 0}.
        /// It needs at least two entries to read.
        /// </summary>
        private void ConvertSettings_9_3_1()
        {
            int[] HW = new int[2];
            HW[0] = Data.CurrentHWVersion[0];
            HW[1] = Data.CurrentHWVersion[1];

            Data.CurrentHWVersion = new int[4] { 0, 0, 0, 0 };

            Data.CurrentHWVersion[0] = HW[0];
            Data.CurrentHWVersion[1] = HW[1];
        }

        private void ConvertSettings_9_3_2()
        {
            // Moves the obsolete GPS and offset fields into their replacements, one for one.
            Data.LocationInterval = Data.GPSInterval;
            Data.IgnoreLocation = Data.DoNotUseGPS;
            Data.IgnoreLocationNotice = Data.DoNotUseGPSNotice;

            Data.SpeedometerRatio = Data.SpeedometerOffset;
            Data.GPSSpeedOffset = Data.SpeedOffset;
            Data.ElevationOffset = Data.AltitudeOffset;

            // Copies the shorter of the two lengths, which is five here. The byte cast keeps only
            // the low eight bits, so 300 becomes 44.
            for (int i = 0; i < Data.CurrentSerialNo.Length && i < Data.CurrentFWSerialNo.Length; i++)
                Data.CurrentFWSerialNo[i] = (byte)Data.CurrentSerialNo[i];
        }

        private void ConvertSettings_9_5_0()
        {
            // Resets the connection timeout to 30 whatever its stored value; ConvertSettings_9_5_1
            // repeats this.
            Data.ConnectionTimeout = 30;
            Data.IsUserConnectionTimeout = false;
        }

        private void ConvertSettings_9_5_1()
        {
            Data.ConnectionTimeout = 30;
            Data.IsUserConnectionTimeout = false;

            // Moves the three obsolete buffer sizes into the newer queue limits.
            Data.PacketQueueMax = Data.SkipPacketCount;
            Data.MessageQueueMax = Data.AdapterBufferSize;
            Data.SendQueueMax = Data.CommOutBufferSize;
        }

        private void ConvertSettings_9_5_5()
        {
            // Raises PacketQueueMax to at least 100: 40 becomes 100 and 150 stays.
            if (Data.PacketQueueMax < DealerSearchRadiusDefault)
                Data.PacketQueueMax = DealerSearchRadiusDefault;
        }

        /// <summary>
        /// Maps old MinInterval values to new ones as in the table below. Any other value, such as
        /// 0 or 450, is left unchanged and IsConverted is set false.
        /// </summary>
        private void ConvertSettings_9_5_7()
        {
            /*
             * 333 => 0
             * 433 => 400
             * 533 => 500
             * 633 => 600
             * 733 => 700
             * 833 => 800
             * 933 => 900
             */

            if (Data.MinInterval == 333)
                Data.MinInterval = 0;
            else if (Data.MinInterval == 433)
                Data.MinInterval = 400;
            else if (Data.MinInterval == 533)
                Data.MinInterval = 500;
            else if (Data.MinInterval == 633)
                Data.MinInterval = 600;
            else if (Data.MinInterval == 733)
                Data.MinInterval = 700;
            else if (Data.MinInterval == 833)
                Data.MinInterval = 800;
            else if (Data.MinInterval == 933)
                Data.MinInterval = 900;
            else
                IsConverted = false;
        }

        private void ConvertSettings_9_5_8()
        {
            // Turns the obsolete lock flag into its inverse.
            Data.KeepScreenOn = !Data.DoNotLockScreen;
        }

        private void ConvertSettings_9_5_8_1()
        {
            // Clears the stored adapter address.
            Data.DeviceAddress = "";
        }

        private void ConvertSettings_9_6_0()
        {
            // Resets the heartbeat timeout to 30 whatever its stored value.
            Data.HeartbeatTimeout = 30;
        }

        /// <summary>
        /// Enforces minimum timeouts. A discovery timeout of 3 becomes 5, a connection timeout of 8
        /// becomes 10, and larger values stay.
        /// </summary>
        private void ConvertSettings_9_6_2()
        {
            // 1/22/22
            if (Data.DiscoveryTimeout < 5)
                Data.DiscoveryTimeout = 5;
            if (Data.ConnectionTimeout < 10)
                Data.ConnectionTimeout = 10;
        }

        private void ConvertSettings_9_6_4()
        {
            // Derives demo mode from the inverse of the obsolete DoNotShowDemo flag.
            Data.IsDemoMode = !Data.DoNotShowDemo;
        }

        /// <summary>
        /// Rebuilds the eight-entry serial from the five stored bytes, so the last three entries
        /// are 0. CurrentFWSerialNo must hold at least five entries.
        /// </summary>
        private void ConvertSettings_9_6_6()
        {
            Data.CurrentSerialNo = new int[8] { 0, 0, 0, 0, 0, 0, 0, 0 };

            for (int i = 0; i < 5; i++)
                Data.CurrentSerialNo[i] = Data.CurrentFWSerialNo[i];
        }

        private void ConvertSettings_9_6_9()
        {
            // Clears the send interval and turns the heartbeat back on.
            Data.SendDataInterval = 0;
            Data.IgnoreHeartbeat = false;
        }

        private void ConvertSettings_9_7_3()
        {
            // Deletes the registration file and sets the flag that marks registration data as
            // moving.
            Helper.DeleteFile(App.AppPath, "Registration.xml", false);
            Data.IsMovingRegistrationData = true;
        }

        /// <summary>
        /// Always passes false to the base Save. IsUpdated is cleared only when the base returns
        /// true, and a requested backup runs whatever the save result was.
        /// </summary>
        public override async Task<bool> Save(bool WriteBackup = false)
        {
            bool ret = await base.Save(false);
            if (ret)
                IsUpdated = false;

            if (WriteBackup) Backup();

            return ret;
        }

        /// <summary>
        /// Passes the base the fixed literal that matches mx.CompatibleData.
        /// </summary>
        public override void CheckCompatibility(string CompatibleData)
        {
            base.CheckCompatibility("Convert_Version_9_0_0");
        }

        #region Public Constants

        /// <summary>
        /// SettingsName is the name Initialize hands to the base class. The other constants match
        /// the literal defaults used in mx and InitializeSettings.
        /// </summary>
        public const string SettingsName = "Settings";
        public const string NightTimesDefault = "0:00";
        public const int AutoNightModeLevelDefault = 30;
        public const int AutoNightModeIntervalDefault = 3;
        public const int DealerSearchRadiusDefault = 100;
        /// <summary>
        /// Stays in miles; FuelEconDistanceDefault converts it when Metric is on.
        /// </summary>
        public const int FuelEconDistanceDefaultMiles = 5;

        #endregion

        /// <summary>
        /// Save clears this flag after a successful write.
        /// </summary>
        public bool IsUpdated = false;

        /// <summary>
        /// Hides the base Data with a typed view. The cast throws InvalidCastException if the base
        /// holds anything other than an mx.
        /// </summary>
        public new mx Data
        {
            get
            {
                return (mx)base.Data;
            }
        }
        /// <summary>
        /// Reads Data.Metric at each call. With Metric on, 5 × 1.609344 = 8.04672 rounds to 8;
        /// otherwise the result is 5.
        /// </summary>
        public int FuelEconDistanceDefault // 3-5-18
        {
            get
            {
                if (Data.Metric)
                {
                    return (int)Math.Round(FuelEconDistanceDefaultMiles * 1.609344f);
                }
                else
                    return FuelEconDistanceDefaultMiles;
            }
        }
    }
}
