using System;
using System.IO;
using Xamarin.Forms;

namespace FennoVan
{
    /// <summary>
    /// Holds the English text for the app as public instance fields, each with a default value. The
    /// fields are neither const nor readonly, so any holder of an instance can overwrite a value at
    /// run time. Each new instance starts again from these defaults.
    /// </summary>
    public class ILanguage
    {
        //External file names and settings

        public string EULA_FileName = "EULA_English.txt";

        //Localized Resource strings

        //Generic

        public string Date = "Date";
        public string Local = "Local";
        public string Unknown = "Unknown";

        //EULA

        public string EULA_Title = "End User License Agreement";
        public string EULA_Agree = "I have read and agree to the terms of the agreement.";
        public string EULA_Accept = "Accept";
        public string EULA_Decline = "Decline";

        //Home

        public string Home_EULA = "EULA";
        public string Home_Home = "Home";
        public string Home_Trip = "Trip";
        public string Home_Drive = "Drive";
        public string Home_Repair = "Repair";
        public string Home_Faults = "Faults";
        public string Home_Info = "Info";
        public string Home_Logging = "Logging";
        public string Home_IFTA = "IFTA";
        public string Home_Remoting = "Remoting";
        public string Home_Settings = "Settings";
        public string Home_About = "About";

        /// <summary>
        /// The leading and trailing spaces are part of the value and pad the label. Trimming them
        /// changes how the label looks next to the other connection states.
        /// </summary>
        public string Home_Connect = "  Connect ";
        public string Home_Disconnect = "Disconnect";
        public string Home_Connecting = "Connecting...";
        public string Home_RetrievingData = "Retrieving Data...";
        public string Home_Initializing = "Initializing";
        public string Home_Initialized = "Initialized";
        public string Home_Discovering = "Discovering...";
        public string Home_Connected = "Connected";
        public string Home_Disconnecting = "Disconnecting...";
        public string Home_Disconnected = "Disconnected";
        public string Home_NotConnected = "Not Connected";
        public string Home_BluetoothOff = "Bluetooth is Off";
        public string Home_IsNewAdapter = "Initializing New Adapter...";
        public string Home_GoodBye = "Goodbye";

        //Trip

        public string Trip_CurrentTrip = "Current Trip";
        public string Trip_StartDate = "Start Date";
        public string Trip_Duration = "Duration";
        public string Trip_Distance = "Distance";
        public string Trip_DefUsed = "DEF Used";
        public string Trip_FuelUsed = "Fuel Used";
        public string Trip_IdleFuelUsed = "Idle Fuel Used";
        public string Trip_AvgFuelEconomy = "Avg Fuel Economy";
        public string Trip_YourFuelEconomy = "Your Fuel Economy";
        public string Trip_LifeToDate = "Life to Date";
        public string Trip_Odometer = "Odometer";
        public string Trip_TotalHours = "Engine Hrs";
        public string Trip_IdleHours = "Idle Hrs";

        public string Trip_FuelLevels = "Fuel Levels";
        public string Trip_FuelGauge = "Fuel Gauge";
        public string Trip_FuelGauge1 = "Fuel Gauge 1";
        public string Trip_FuelGauge2 = "Fuel Gauge 2";
        public string Trip_DefGauge = "DEF Gauge";

        public string Trip_PreviousTrips = "Previous Trips";
        public string Trip_StartButton = "Start Trip";
        public string Trip_EndButton = "End Trip";
        public string Trip_EmailButton = "Email Trip";
        public string Trip_DeleteButton = "Delete Trip";
        public string Trip_Saved = "Trip Saved";
        /// <summary>
        /// Only the message lives here. The minimum trip length is decided elsewhere, so editing
        /// this text does not change it.
        /// </summary>
        public string Trip_TooShort = "Trip is too short to save.";
        public string Trip_Deleted = "Trip Deleted";
        public string Trip_NoIdleFuelUsed = "Idle Fuel Used will not be computed for this trip.";
        public string Trip_Trip = "Trip";
        public string Trip_Info = "Trip Info";
        public string Trip_Name = "Trip Name";
        public string Trip_TruckNo = "Truck No";
        public string Trip_Notes = "Notes";
        public string Trip_Exists = "The Trip already exists. Please enter a different Trip Name.";
        public string Trip_Emailing = "Emailing Trip...";

        //Drive

        public string Drive_Performance = "Drive Performance";
        public string Drive_RPM = "RPM";
        public string Drive_Speed = "Actual Speed";
        public string Drive_MaxSpeed = "Maximum Speed";
        public string Drive_CruiseSpeed = "Cruise Set Speed";
        public string Drive_CruiseSwitch = "Cruise Control";
        public string Drive_BoostPressure = "Boost Pressure";
        public string Drive_LoadPercent = "Load Percent";
        public string Drive_DriverTorque = "Driver Torque";
        public string Drive_TorquePercent = "Percent Torque";
        public string Drive_Accelerator = "Accelerator";

        public string Drive_FuelEconomy = "Fuel Economy";
        public string Drive_FuelGauge1 = "Fuel Gauge 1";
        public string Drive_FuelGauge2 = "Fuel Gauge 2";
        public string Drive_FuelRate = "Fuel Rate";
        public string Drive_FuelUsed = "Fuel Used";
        public string Drive_IdleFuelUsed = "Idle Fuel Used";
        public string Drive_InstantFuelEconomy = "Instant Fuel Econ";
        public string Drive_AverageFuelEconomy = "Average Fuel Econ";
        public string Drive_FuelLevel = "Fuel Level";
        public string Drive_FuelCapacity = "Fuel Capacity";
        public string Drive_FuelRemaining = "Fuel Remaining";
        public string Drive_DistanceRemaining = "Distance Remaining";

        public string Drive_EngineHours = "Engine Hours";
        public string Drive_TotalHours = "Total Hours";
        public string Drive_IdleHours = "Total Idle Hours";

        public string Drive_Aftertreatment = "Aftertreatment";
        public string Drive_DefTemp = "DEF Temp";
        public string Drive_DefLevel = "DEF Gauge";
        public string Drive_DefUsed = "DEF Used";
        public string Drive_DefTotalUsed = "Total DEF Used";
        public string Drive_DPFPressure = "DPF Pressure";
        public string Drive_DPFAshPercent = "DPF Ash Percent";
        public string Drive_DPFSootPercent = "DPF Soot Percent";
        public string Drive_DPFRegenDuration = "Regen Duration";
        public string Drive_DPFRegenDistance = "Regen Distance";

        //Repair

        public string Repair_Engine = "Engine";
        public string Repair_RPM = "RPM";
        public string Repair_Speed = "Speed";
        public string Repair_BoostPressure = "Boost Pressure";
        public string Repair_LoadPercent = "Load Percent";
        public string Repair_OilPressure = "Oil Pressure";
        public string Repair_OilTemp = "Oil Temp";
        public string Repair_TransTemp = "Trans Temp";
        public string Repair_ExhaustTemp = "Exhaust Temp";
        public string Repair_DPFPressure = "DPF Pressure";

        public string Repair_Truck = "Truck";
        public string Repair_Clutch = "Clutch";
        public string Repair_Brake = "Brake";
        public string Repair_Accelerator = "Accelerator";
        public string Repair_ParkBrake = "Park Brake";
        public string Repair_Battery = "Battery";
        public string Repair_DEFLevel = "DEF Level";
        public string Repair_Odometer = "Odometer";
        public string Repair_Distance = "Distance";

        public string Repair_Coolant = "Coolant";
        public string Repair_CoolantTemp = "Coolant Temp";
        public string Repair_CoolantLevel = "Coolant Level";
        public string Repair_CoolantPressure = "Coolant Pressure";
        public string Repair_FanState = "Fan State";

        public string Repair_Brakes = "Brakes";
        public string Repair_BrakePressure = "Brake Pressure";
        public string Repair_BrakePrimary = "Brake Primary";
        public string Repair_BrakeSecondary = "Brake Secondary";

        public string Repair_Cruise = "Cruise Control";
        public string Repair_CruiseSpeed = "Set Speed";
        public string Repair_CruiseActive = "Cruise Active";
        public string Repair_CruiseOn = "Cruise On";
        public string Repair_CruiseSet = "Set";
        public string Repair_CruiseCoast = "Coast";
        public string Repair_CruiseResume = "Resume";
        public string Repair_CruiseAccel = "Accel";

        //Fault

        public string Faults_Code = "Code";
        public string Faults_Description = "Description";
        public string Faults_More = "More...";
        public string Faults_MoreRepair = "See your local repair facility.";
        public string Faults_MoreInfo = "Tap a fault to see more information";
        public string Faults_ShowButton = "Show Saved Files";
        public string Faults_ResetButton = "Reset Faults";
        public string Faults_ClearButton = "Clear Faults";
        public string Faults_Clear1587Button = "Clear All Faults";
        public string Faults_LocateButton = "Locate a Dealer";
        public string Faults_ActiveButton = "Active Faults";
        public string Faults_InActiveButton = "InActive Faults";
        public string Faults_ResetFaultsSent = "Reset faults command sent.";
        public string Faults_ClearFaultsSent = "Clear faults command sent.";
        /// <summary>
        /// The 30-second wait is plain text given to the user and is not tied to any timer in this
        /// class.
        /// </summary>
        public string Faults_ResetCycleNotice = "For some faults you may need to cycle the key off and on, wait 30 seconds, then cycle the key again.";
        public string Faults_ResetFaultsNotice = "Note that resetting faults may not be supported by your manufacturer.";
        public string Faults_ClearFaultsNotice = "Note that clearing inactive faults may not be supported by your manufacturer.";
        public string Faults_InActiveFaultsNotice = "Note that some manufacturers do not allow you to see inactive faults.";
        public string Faults_ClearFaultsWarning = "Warning! Clearing inactive faults may void your warranty. Do you still want to clear the faults?";

        public string Faults_Source = "Source";
        public string Faults_SPN = "SPN";
        public string Faults_FMI = "FMI";
        public string Faults_Occurs = "Occurs";
        public string Faults_Occurrence = "Occurrence";
        public string Faults_Lamp = "Lamp";
        public string Faults_Desc = "Desc";
        public string Faults_PID = "PID";
        public string Faults_SID = "SID";

        public string Faults_LampStop = "Stop";
        public string Faults_LampProtect = "Protect";
        public string Faults_LampWarning = "Warning";
        public string Faults_LampMalfunction = "Malfunction";
        public string Faults_LampInfo = "Info";
        public string Faults_LampNone = "NA";

        public string Faults_FreezeFrame = "Freeze Frame";
        public string Faults_RPM = "RPM";
        public string Faults_Speed = "Speed";
        public string Faults_Temp = "Temp";
        public string Faults_Load = "Load";
        public string Faults_Boost = "Boost";
        public string Faults_Torque = "Torque";

        public string Faults_SaveEmailButton = "Save/Email";
        public string Faults_MoreInfoButton = "Troubleshoot";

        public string Faults_SaveTitle = "Save Fault";
        public string Faults_FileName = "File Name";
        public string Faults_TruckNo = "Truck No";
        public string Faults_Notes = "Notes";
        public string Faults_Fault = "Fault";

        public string Faults_Files = "Saved Faults";
        public string Faults_FaultCode = "Fault Code";
        public string Faults_Occurred = "Fault Occurred";
        public string Faults_Reset = "Faults Have Been Reset";
        public string Faults_AutoEmail = "Auto Email Faults";

        public string Faults_SaveButton = "Save Fault";
        public string Faults_EmailButton = "Email Fault";
        public string Faults_DeleteButton = "Delete Fault";
        public string Faults_Saved = "Fault Saved";
        public string Faults_Deleted = "Fault Deleted";
        public string Faults_Emailing = "Emailing Fault...";

        public string Faults_DealersTitle = "Select a Dealer";
        public string Faults_DealerTitle = "Selected Dealer";
        public string Faults_DealerSearchRadius = "Search Radius";
        public string Faults_DealersRetrieving = "Retrieving Dealers...";
        public string Faults_DealerRetrieving = "Retrieving Dealer Information...";
        /// <summary>
        /// These two unit words form a pair, one for imperial and one for metric. If one is
        /// reworded, keep the other consistent.
        /// </summary>
        public string Faults_Distance = "miles";
        public string Faults_DistanceMetric = "kilometers";
        /// <summary>
        /// The "first two dealers" count is only wording. Changing the number here does not change
        /// how many dealers are listed.
        /// </summary>
        public string Faults_DealersDemo = "Adapter not connected, only showing the first two dealers.";
        public string Faults_NoGPS = "Dealer Search requires GPS. Please check your settings.";
        public string Faults_NoNetwork = "Dealer Search requires a Network connection. Please check your settings.";
        public string Faults_NoDealersSet = "There are no dealers set for searching. Use Settings to set the Dealer Search Order.";
        public string Faults_NoDealersFound = "There are no dealers found within your search radius. Try increasing the search radius in Settings.";
        public string Faults_NoRoadDistance = "Could not connect to the Internet to get road distance. Please check your Internet connection.";
        public string Faults_SortDealerButton = "Sort by Dealer";
        public string Faults_SortDistanceButton = "Sort by Distance";
        public string Faults_FilterButton = "Filter Search Results";
        public string Faults_UnFilterButton = "Un-Filter Search Results";
        public string Faults_ShowMapButton = "Show Map Directions";

        //Info

        public string Info_Truck = "Truck";
        public string Info_Engine = "Engine";
        public string Info_Brakes = "Brakes";
        public string Info_Transmission = "Transmission";

        public string Info_VIN = "VIN";
        public string Info_Make = "Make";
        public string Info_Model = "Model";
        public string Info_UnitNo = "Unit No";
        public string Info_SerialNo = "Serial No";
        public string Info_SoftwareId = "Software";

        public string Info_VOS = "Found different VINs in Truck and Engine ECU.";

        //Logging

        public string Logging_Title = "Data Logging";
        public string Logging_FileName = "File Name";
        public string Logging_TruckNo = "Truck No";
        public string Logging_Interval = "Interval";
        public string Logging_Seconds = "(secs)";
        public string Logging_AutoEmail = "Email Every";
        public string Logging_Minutes = "(mins)";
        public string Logging_EmailSaved = "Email when Logging is Stopped";
        public string Logging_DeleteFile = "Delete File after Emailing";
        public string Logging_AutoStart = "Start/Stop with Ignition Key";
        public string Logging_TruckInfo = "Include Truck Info";
        public string Logging_UTCDate = "UTC Time";
        public string Logging_LocalDate = "Local Time";
        public string Logging_HomeDate = "Home Time";

        public string Logging_Started = "Data Logging has Started.";
        public string Logging_Stopped = "Data Logging has Stopped.";

        public string Logging_DateTimeUtc = "DateTime (UTC)";
        public string Logging_DateTimeHome = "DateTime (Home)";
        public string Logging_DateTimeLocal = "DateTime (Local)";

        public string Logging_RPM = "RPM";
        public string Logging_Speed = "Speed";
        public string Logging_AccPedPos = "Accelerator Pedal Position";
        public string Logging_ThrottlePos = "Throttle Position";
        public string Logging_Distance = "Engine Distance";
        public string Logging_Odometer = "Truck Odometer";
        public string Logging_TotalHours = "Total Engine Hours";
        public string Logging_IdleHours = "Total Idle Hours";

        public string Logging_PctLoad = "Engine Load(%)";
        public string Logging_PctTorque = "Engine Torque(%)";
        public string Logging_IntakePressure = "Intake Pressure";
        public string Logging_IntakeTemp = "Intake Temperature";
        public string Logging_CoolantTemp = "Coolant Temperature";
        public string Logging_OilTemp = "Oil Temperature";
        public string Logging_TransTemp = "Transmission Temperature";
        public string Logging_ExhaustTemp = "Exhaust Temperature";

        public string Logging_FuelRate = "Fuel Rate";
        public string Logging_FuelLevel = "Fuel Level";
        public string Logging_FuelGauge = "Fuel Gauge";
        public string Logging_AvgFuelEcon = "Average Fuel Economy";
        public string Logging_InstFuelEcon = "Instant Fuel Economy";
        public string Logging_FuelUsed = "Fuel Used";
        public string Logging_HiResFuelUsed = "HiRes Fuel Used";
        public string Logging_IdleFuelUsed = "Idle Fuel Used";

        public string Logging_OilPressure = "Oil Pressure";
        public string Logging_CoolantPressure = "Coolant Pressure";
        public string Logging_BrakeAirPressure = "Brake Pressure";
        public string Logging_BrakeSwitch = "Brake Pedal Switch";
        public string Logging_ClutchSwitch = "Clutch Pedal Switch";
        public string Logging_ParkingBrake = "Parking Brake";
        public string Logging_FanState = "Fan State";

        public string Logging_BatteryPotential = "Battery Potential";
        public string Logging_CruiseControl = "Cruise Control";
        public string Logging_CruiseSwitch = "Cruise Switch";
        public string Logging_CruiseActive = "Cruise Active";
        public string Logging_CruiseSet = "Cruise Set";
        public string Logging_CruiseCoast = "Cruise Coast";
        public string Logging_CruiseResume = "Cruise Resume";
        public string Logging_CruiseAccel = "Cruise Accel";
        public string Logging_CruiseState = "Cruise State";
        public string Logging_CruiseSpeed = "Cruise Speed";

        public string Logging_GPS = "GPS Coordinates";
        public string Logging_Latitude = "Latitude";
        public string Logging_Longitude = "Longitude";
        public string Logging_State = "State";
        public string Logging_StateDuration = "State Duration";
        public string Logging_StateDistance = "State Distance";
        public string Logging_StateFuelUsed = "State Fuel Used";
        public string Logging_StateIdleFuelUsed = "State Idle Fuel Used";
        public string Logging_StateTotalHours = "State Total Hours";
        public string Logging_StateIdleHours = "State Idle Hours";

        public string Logging_IFTADisclaimer = "Notice - The data here is from the ECM and may not reflect the actual data required by IFTA.";

        public string Logging_NoDataFile = "No Data";
        public string Logging_EmailInterval = "Email Interval";
        /// <summary>
        /// Together with the next line, this tells the user that zero is rejected for both
        /// intervals. The check itself is not made here.
        /// </summary>
        public string Logging_IntervalError = "The Interval cannot be 0.";
        public string Logging_EmailIntervalError = "The Email Interval cannot be 0.";
        public string Logging_NothingToLog = "You much check at least one item to start logging.";
        public string Logging_BatteryPower = "Data Logging is not recommended under battery power.";
        public string Logging_AutoEmailIsBusy = "Logging Auto Email will be sent after the current email is sent.";
        public string Logging_AutoEmailTimeout = "Logging Auto Email timed out but it may still be sent. Check your Email Timeout Setting.";
        public string Logging_AutoEmailFailed = "Logging Auto Email failed, check your Internet connection.";

        public string Logging_StartLogging = "Start Logging";
        public string Logging_StopLogging = "Stop Logging";
        public string Logging_WaitLogging = "Waiting";
        public string Logging_ShowLogsButton = "Show Log Files";
        public string Logging_EmailSubject = "Log File";
        public string Logging_EmailBody = "Log File is Attached";
        public string Logging_Emailing = "Emailing Log File...";

        public string LogFiles_Title = "Logging Files";
        public string LogFiles_Deleted = "Log File Deleted.";
        public string LogFiles_EmailButton = "Email Log File";
        public string LogFiles_DeleteButton = "Delete Log File";

        //IFTA

        public string IFTA_Title = "IFTA";
        public string IFTA_CurrentTitle = "Current Location";
        public string IFTA_StateTitle = "In-State Totals";
        public string IFTA_State = "State";
        public string IFTA_Duration = "Duration";
        public string IFTA_StartRecording = "Start Recording";
        public string IFTA_StopRecording = "Stop Recording";
        public string IFTA_EmailButton = "Email IFTA File";
        public string IFTA_DeleteButton = "Delete IFTA File";
        public string IFTA_EmailSubject = "IFTA File";
        public string IFTA_EmailBody = "IFTA File is Attached";
        public string IFTA_Emailing = "Emailing IFTA File...";
        public string IFTA_Deleted = "IFTA File Deleted.";
        public string IFTA_StateCrossing = "Crossing State Line.";
        public string IFTA_NoGPS = "IFTA requires GPS. Please check your settings.";
        public string IFTA_NoNetwork = "IFTA requires a Network connection. Please check your settings.";

        //Remoting

        public string Remoting_Title = "Remoting";
        /// <summary>
        /// The value is built from several literals joined with '+'. Each "\n\n" puts a blank line
        /// between paragraphs, so keep those breaks when adding or removing a sentence.
        /// </summary>
        public string Remoting_Text = "Remoting allows a web browser to connect to the adapter and view your truck information and check your faults.\n\n"+
            "You can access the adapter with a web browser after starting Remoting here.\n\n" +
            "WARNING - Truck information will be sent to the browser using your mobile data connection.\n\nThe web browser app is located at the FennoVan for Trucks website.\n\n" +
            "NOTE - This feature is currently in Beta test and changes to the Remoting web pages will be on-going.";
        /// <summary>
        /// The embedded "\n" splits the button caption over two lines. The same holds for the stop
        /// caption below.
        /// </summary>
        public string Remoting_StartButton = "Start a Remote\nSession";
        public string Remoting_StopButton = "Stop the Remote\nSession";
        public string Remoting_Failed = "Failed to start Remoting";
        public string Remoting_Started = "Remoting Started";
        public string Remoting_Stopped = "Remoting Stopped";

        //Settings

        public string Settings_NumericError = "Value must be numeric.";
        public string Settings_DemoMode = "Edit requires a connected Adapter.";

        public string Settings_GeneralTitle = "General Settings";
        public string Settings_Metric = "Metric";
        public string Settings_MetricText = "Change the displayed data to metric.";
        public string Settings_AppBrightness = "App Brightness";
        public string Settings_AppBrightnessText = "Automatically brighten the screen on startup.";
        public string Settings_ShowEULA = "Do Not Show EULA";
        public string Settings_ShowEULAText = "Do not show the EULA on startup.";
        public string Settings_ShowDemo = "Do Not Show Demo Mode";
        public string Settings_ShowDemoText = "Do not allow the app to enter Demo Mode.";
        public string Settings_ShowDemoIOS = "Do Not Show Default Data";
        public string Settings_ShowDemoTextIOS = "Do not show default data when there is no connected Adapter.";
        public string Settings_ShowLogo = "Do Not Show Logo";
        public string Settings_ShowLogoText = "Do not show the logo on the Home page.";
        public string Settings_ShowFaults = "Show Faults on Startup";
        public string Settings_ShowFaultsText = "Show the fault page on startup if there are faults.";
        public string Settings_ShowInfoFaults = "Do Not Show Informational Faults";
        public string Settings_ShowInfoFaultsText = "Do not show informational faults (faults without a lamp).";
        public string Settings_ShowFaultNotices = "Do Not Show Fault Notices";
        public string Settings_ShowFaultNoticesText = "Do not show the manufacturer notices and warnings that popup on the fault page.";
        public string Settings_AutoEmailFaults = "Auto Email Faults";
        public string Settings_AutoEmailFaultsText = "Automatically email faults when they occur or when they are reset.";
        public string Settings_RememberTruck = "Remember Truck Data On Exit";
        public string Settings_RememberTruckText = "Remember truck data when exiting the app. This will improve performance if you use only one truck.";
        public string Settings_IgnoreGPS = "Ignore GPS";
        public string Settings_IgnoreGPSText = "Do not check for GPS and get your current location when the App starts. This can improve startup time but is not recommended if you use IFTA recording or Dealer searching.";
        public string Settings_ForcePortrait = "Force Portrait Mode";
        public string Settings_ForcePortraitText = "Force the app to stay in portrait mode.";
        public string Settings_ConnectLast = "Connect to Last Adapter";
        public string Settings_ConnectLastText = "Connect only to the last adapter the app connected to. This will keep the app from accidently connecting to another nearby adapter.";
        public string Settings_AllowSleep = "Allow Adapter to Sleep";
        public string Settings_AllowSleepText = "Set the Adapter to sleep after 2 minutes of no activity and wake when the App connects.";
        public string Settings_Performance = "Performance Improvement";
        /// <summary>
        /// This text points the user to the Performance Interval system setting, so its wording
        /// should stay in step with Settings_PerformanceInterval and its text.
        /// </summary>
        public string Settings_PerformanceText = "Improve the performance of slower PGNs (Brake Pressures, Odometer, Temps, etc) by interrupting faster PGNs (RPM, Speed, Fuel Economy, etc). See the Performance Interval system setting for the interrupt interval.";
        /// <summary>
        /// This is an alternative wording of the Performance Improvement text and mentions a
        /// firmware threshold as plain text. Which of the two is shown is not decided in this
        /// class.
        /// </summary>
        public string Settings_PerformanceText3_7 = "Improve the performance of slower PGNs (Brake Pressures, Odometer, Temps, etc) by slowing down faster PGNs (RPM, Speed, Fuel Economy, etc). Firmware 3.8+ will improve this setting.";
        public string Settings_IgnoreDEF = "Ignore Aftertreatment";
        public string Settings_IgnoreDEFText = "Do not attempt to retrieve Aftertreatment information (DEF Used, DPF Regens, etc). This can improve performance for trucks that do not have Aftertreatment systems or if you are not interested in the information.";
        public string Settings_GaseousFuel = "Uses Gaseous Fuel";
        public string Settings_GaseousFuelText = "Your truck uses gaseous fuel like CNG rather than normal fuel.";
        public string Settings_FactoryReset = "Reset to Factory Settings";
        public string Settings_FactoryResetText = "Reset to factory settings on next startup.";

        public string Settings_EmailAddress = "Email Address";
        public string Settings_EmailAddressText = "Enter or change your email address.";
        public string Settings_EmailAddressError = "Email address is not a valid address.";

        public string Settings_TimeZone = "Home Time Zone";
        public string Settings_TimeZoneText = "Select your home terminal time zone.";

        public string Settings_OdometerOffset = "Odometer Offset";
        public string Settings_OdometerOffsetText = "Adjust the odometer reading with a plus or minus offset.";

        public string Settings_FuelUsedOffset = "Fuel Used Offset";
        public string Settings_FuelUsedOffsetText = "Adjust the fuel used reading with a plus or minus offset.";

        public string Settings_LedBrightness = "Led Brightness";
        public string Settings_LedBrightnessText = "Adjust the brightness of the Adapter LEDs.";
        /// <summary>
        /// The range 1 to 100 is only stated to the user here. Changing the numbers does not change
        /// any validation.
        /// </summary>
        public string Settings_LedBrightnessError = "Brightness must be between 1 and 100.";

        public string Settings_DealerSearch = "Dealer Search Order";
        public string Settings_DealerSearchText = "Change the order of dealer searches.";

        public string Settings_FuelTanks = "Fuel Tanks";
        public string Settings_FuelTanksText = "Set the size and capacity of your fuel tank(s).";

        public string Settings_Language = "Language";
        public string Settings_LanguageText = "Select the App Language.";
        public string Settings_LanguageEnglish = "English";
        public string Settings_LanguageFrench = "French";
        public string Settings_LanguageSpanish = "Spanish";

        public string Settings_Theme = "Theme";
        public string Settings_ThemeText = "Select the App Theme.";
        public string Settings_ThemeDefault = "Default";
        public string Settings_ThemeSmall = "Small";
        public string Settings_ThemeNormal = "Normal";
        public string Settings_ThemeLarge = "Large";
        public string Settings_ThemeXLarge = "X-Large";

        public string Settings_System = "System";
        public string Settings_SystemText = "Advanced System Settings";

        public string Settings_Security = "Security";
        public string Settings_SecurityText = "Change your User Name and Password.";
        public string Settings_SecurityUserName = "User Name:";
        public string Settings_SecurityPassword = "Password:";
        /// <summary>
        /// The limits of 20 and 12 characters are message text only. If the enforced limits change,
        /// these strings have to be edited by hand to match.
        /// </summary>
        public string Settings_SecurityNameError = "User Name cannot exceed 20 characters.";
        public string Settings_SecurityPasswordError = "Password cannot exceed 12 characterss.";

        /// <summary>
        /// The "\n" puts the tap hint on a second line of the title.
        /// </summary>
        public string Settings_DealerOrderTitle = "Dealer Search Order\nTap a Dealer to Change";
        public string Settings_DealerOrderSelection = "Select a Dealer";
        public string Settings_DealerOrderNone = "None";

        public string Settings_FuelTanksTitle = "Fuel Tank Settings";
        public string Settings_FuelTankType = "Fuel Tank Types";
        public string Settings_FuelTankTypeText = "Single, Dual, or Different";
        public string Settings_FuelTankTypeSingle = "Single";
        public string Settings_FuelTankTypeDual = "Dual";
        public string Settings_FuelTankTypeDifferent = "Different";
        public string Settings_PrimaryFuelCapacity = "Primary Fuel Tank Capacity";
        public string Settings_PrimaryFuelCapacityText = "Set the capacity of your primary fuel tank (in gallons).";
        public string Settings_SecondaryFuelCapacity = "Secondary Fuel Tank Capacity";
        public string Settings_SecondaryFuelCapacityText = "Set the capacity of your secondary fuel tank (in gallons).";
        public string Settings_TankFuelLevelFull = "Full Tank Fuel Level";
        public string Settings_TankFuelLevelFullText = "Set the fuel level for a full tank (in %).";
        /// <summary>
        /// Together with the next lines, this describes two rules: the full level lies between 10
        /// and 100, and the full level is above the non-full level. The wording in all three
        /// messages should stay consistent with each other.
        /// </summary>
        public string Settings_TankFuelLevelFullError1 = "Full Level must be between 10 and 100.";
        public string Settings_TankFuelLevelFullError2 = "Full Tank Level must be greater than Non-Full Level.";
        public string Settings_TankFuelLevelNotFull = "Non-Full Tank Fuel Level";
        public string Settings_TankFuelLevelNotFullText = "Set the fuel level for a non-full tank (in %).";
        public string Settings_TankFuelLevelNotFullError = "Non-Full Tank Level must be less than Full Level.";

        public string Settings_SystemTitle = "System Settings";
        public string Settings_RequestedPGNs = "Requested PGNs";
        public string Settings_RequestedPGNsText = "The number of PGNs currently being requested. Tap to update.";
        public string Settings_AdapterMemory = "Adapter Memory";
        public string Settings_AdapterMemoryText = "The Adapter memory currently being used. Tap to update.";
        public string Settings_UseBLE = "Use Bluetooth Low Energy (BLE)";
        public string Settings_UseBLEText = "Always connect to the adapter using Bluetooth Low Energy (BLE) instead of Bluetooth Classic 2.1. This will speed up connection time.";
        public string Settings_UseBT21 = "Use Bluetooth Classic 2.1";
        public string Settings_UseBT21Text = "Always connect to the adapter using Bluetooth Classic 2.1 instead of Bluetooth Low Energy (BLE). This will speed up connection time.";
        public string Settings_UseBLE21EditText = "Use must restart the App to change to a BLE or Bluetooth 2.1 Adapter.";
        public string Settings_BTConnection = "Use Alternate Bluetooth Connection";
        public string Settings_BTConnectionText = "Connect to the adapter using an alternate Bluetooth connection method.";
        public string Settings_BTForceUnPair = "Force Bluetooth Unpairing";
        public string Settings_BTForceUnPairText = "Force a Bluetooth unpair and re-pair of the adapter before connecting. This is required for some phones such as the ZTE z970.";
        public string Settings_BTRetrys = "Bluetooth Connection Retrys";
        public string Settings_BTRetrysText = "Set the number of Bluetooth re-connection attempts. If your mobile device does not connect, try setting this to a value that allows for a consistent connection. If you're using multiple adapters and have connection problems, un-pair all devices before connecting.";
        public string Settings_BTTimeout = "Bluetooth Discovery Timeout";
        public string Settings_BTTimeoutText = "Set the Bluetooth discovery timeout value (in seconds).";
        public string Settings_IgnoreCAN = "Ignore J1939 Data Bus";
        public string Settings_IgnoreCANText = "Do not attempt to retrieve data from the J1939 data bus. This data bus is used in newer trucks from 2004 onwards.";
        public string Settings_IgnoreJ1708 = "Ignore J1708 Data Bus";
        public string Settings_IgnoreJ1708Text = "Do not attempt to retrieve data from the J1708 data bus. This data bus is used in older trucks and by some brake ECUs in newer trucks.";
        public string Settings_IgnoreJ1587Filtering = "Ignore J1708 Data Filtering";
        public string Settings_IgnoreJ1587FilteringText = "Do not filter out erratic and invalid data from the J1708 data bus.";
        public string Settings_J1708KeepPortOpen = "Keep J1708 Port Open";
        public string Settings_J1708KeepPortOpenText = "Keep the Adapter's J1708 port open at all times, even when the App is not connected. This is required for certain OEM's that will raise a fault if the port is not open.";
        public string Settings_Force500kBus = "Force 500K CAN Bus";
        public string Settings_Force500kBusText = "Force the Adapter to communicate with the ECUs using the 500K data bus. This will be checked if the Adapter is already communicating on the 500K bus.";
        public string Settings_IgnorePGNFiltering = "Ignore PGN Filtering";
        public string Settings_IgnorePGNFilteringText = "Instruct the Adapter to process all PGNs. This could negatively affect Adapter performance.";
        public string Settings_IgnoreHeartbeat = "Ignore Heartbeat";
        public string Settings_IgnoreHeartbeatText = "Instruct the App and the Adapter not to listen for a heartbeat. This will cause the App and the Adapter not to timeout in the event of a lost connection. This is a debugging setting.";
        public string Settings_SniffPGNs = "Sniff PGNs";
        public string Settings_SniffPGNsText = "Start/Stop PGN sniffing. This is a debugging setting.";
        public string Settings_Notifications = "Adapter Notifications";
        public string Settings_NotificationsText = "Instruct the Adapter to send system notificatons to FennoVan Support. This is a debugging setting.";
        public string Settings_HeartbeatTimeout = "Adapter Data Timeout (Heartbeat)";
        public string Settings_HeartbeatTimeoutText = "Set the Adapter's communication timeout value (in seconds).";
        public string Settings_BGHeartbeatTimeout = "Background Data Timeout (Heartbeat)";
        public string Settings_BGHeartbeatTimeoutText = "Set the Adapter's communication timeout value (in seconds) when the App is not displayed (in the background).";
        public string Settings_MaxInputBuffer = "Adapter Comm Input Buffer Size";
        public string Settings_MaxInputBufferText = "Set the Adapter's communication input buffer size.";
        /// <summary>
        /// The bound of 256 appears only in the text. The buffer-size check is not made here.
        /// </summary>
        public string Settings_MaxInputBufferError = "Comm Input Buffer must be less than 256.";
        public string Settings_MaxReplyBuffer = "Adapter Comm Output Buffer Size";
        public string Settings_MaxReplyBufferText = "Set the Adapter's communication output buffer size.";
        public string Settings_PacketTimeout = "Adapter Packet Timeout";
        public string Settings_PacketTimeoutText = "Set the Adapter's ECU packet timeout value (in milliseconds).";
        public string Settings_MaxJ1708Buffer = "Adapter J1708 Buffer Size";
        public string Settings_MaxJ1708BufferText = "Set the Adapter's J1708 data input buffer size.";
        public string Settings_J1708IdleTime = "Adapter J1708 Bus Idle Time";
        public string Settings_J1708IdleTimeText = "Set the Adapter's J1708 data bus idle time value (in milliseconds).";
        public string Settings_PerformanceInterval = "Adapter Performance Interval";
        public string Settings_PerformanceIntervalText = "Set the Adapter's performance interval (in milliseconds). This is the fast PGNs interrupt interval for the Performance Improvement setting.";
        public string Settings_MinInterval = "Adapter Minimum Interval";
        public string Settings_MinIntervalText = "Set the Adapter's minimum data transmit interval (in milliseconds). This will reduce the Bluetooth data traffic and may help with Adapter connection issues.";
        public string Settings_MaxCommBuffer = "Local Comm Buffer Size";
        public string Settings_MaxCommBufferText = "Set the local communication input buffer size (number of input packets).";
        public string Settings_EmailTimeout = "Email Timeout";
        public string Settings_EmailTimeoutText = "Set the timeout for sending an email (in seconds). Be careful with this value as it will pause the App while waiting.";
        public string Settings_SendEventLog = "Send the Event Log";
        public string Settings_SendEventLogText = "Send the event log to FennoVan Support.";
        public string Settings_AutoSendEventLog = "Auto Send the Event Log";
        public string Settings_AutoSendEventLogText = "Auto send the event log to FennoVan Support.";
        public string Settings_TestAdapter = "Check the Adapter";
        /// <summary>
        /// The LED colour sequence given here should agree with Alert_TestAdapter, which describes
        /// the same test.
        /// </summary>
        public string Settings_TestAdapterText = "Check the Adapter's LEDs, J1939 and J1708 connections. Your key must be on before starting the test. The LEDs should first blink Red, Green, and Blue, then should go solid Green.";
        public string Settings_AdvancedFunctions = "Advanced Functions";
        public string Settings_AdvancedFunctionsText = "Access to advanced functions. This should only be used at the direction of FennoVan Support.";

        //About

        public string About_Title = "Application";
        public string About_Application = "Application";
        public string About_Adapter = "Adapter";
        public string About_FWVersion = "Firmware:";
        public string About_SWVersion = "Software:";
        public string About_HWVersion = "Hardware:";
        public string About_BuildDate = "Build Date:";
        public string About_SerialNo = "Serial No:";
        public string About_Company = "Company";
        /// <summary>
        /// The text is built from several joined literals, with "\n\n" marking paragraph breaks.
        /// Each piece except the last ends with a space or a break, so the sentences don't run
        /// together.
        /// </summary>
        public string About_CompanyText = "FennoVan for Trucks is an application that wirelessly connects to the FennoVan Data Adapter plugged into the diagnostic port of your truck.\n\n" +
                                            "You can purchase the FennoVan Data Adapter from Amazon and authorized distributors. " +
                                            "You can also visit our website at adapter-vendor.example.\n\n" +
                                            "We are very interested in your opinion and any suggestions on how to make this product better. Please join our online forum at " +
                                            "adapter-vendor.example/forum and give us feedback (positive and negative).";
        public string About_UpdateAvailable = "Update Available";

        //Global

        public string Alert_OK = "OK";
        public string Alert_EnterEmailAddress = "Please enter your email address in the Settings page.";
        public string Alert_ValidateEmailAddress = "Please validate your email address in the Settings page.";
        public string Alert_EmailAddress = "This address is used to send you truck related information and to allow FennoVan Support to contact you if needed.";
        public string Alert_SystemError = "A serious error has occurred and has been sent to FennoVan Support for help in determining its cause.\n\nYou need to manually connect to the adapter.";
        public string Alert_StaticWarning = "No connection, showing static data.";
        public string Alert_DemoWarning = "Demo Mode";
        public string Alert_DemoWarningIOS = "No connection, showing default data.";
        public string Alert_DemoFeature = "Sorry, this feature requires a connected Adapter.";
        public string Alert_NotConnected = "Not Connected";
        public string Alert_RemoteWarning = "Remote mode, showing data";

        public string Alert_Reconnecting = "Attempting to re-establish connection.";
        public string Alert_Reconnected = "Adapter connection re-established.";
        public string Alert_BluetoothOff = "Bluetooth must be turned on to connect to the adapter.";
        public string Alert_LostConnection = "Lost connection to the adapter.";
        public string Alert_NoConnection = "Cannot connect or lost connection to the adapter. Try turning the key off then back on.";
        public string Alert_NoAdapter = "Cannot find the adapter. Ensure that it is paired, plugged into the truck and is blinking Blue or Green.";
        public string Alert_NoAdapterConnection = "The adapter is not responding. Wait for it to blink Blue or Green, or try unplugging and plugging it back in.";
        public string Alert_LostAdapterConnection = "Lost connection to the adapter. Ensure that it is plugged in and blinking Blue or Green.";
        public string Alert_NoRemoteConnection = "No response or an invalid response from the Remote Server. Check your Internet connection and try again.";
        public string Alert_LostRemoteConnection = "Lost connection to the Remote Server. Check your Internet connection and try again.";

        public string Alert_NewSWVersion = "There is a new version of the FennoVan app. Please download it from your App Store.";
        public string Alert_NewFWVersion = "There is a new version of the adapter firmware.\n\nContact FennoVan Support (support@adapter-vendor.example) for more information.";
        public string Alert_NoNetwork = "GPS is not available. Please ensure you have Location services turned on.";
        public string Alert_SetTimeZone = "Your home time zone has been initially set to the local time zone. You can change it in Settings.";

        public string Alert_KeyIsOn = "Key is On";
        public string Alert_KeyIsOff = "Key is Off";

        public string Alert_NotAuthenticated = "Your User Name and Password do not match the Adapter's User Name and Password.";
        public string Alert_IncompatibleVersion = "Your adapter is not compatible with this version of the app.\n\nPlease contact FennoVan Support (support@adapter-vendor.example) for instructions on how to update your adapter.";
        public string Alert_AndroidBLEError = "A Bluetooth LE connection error has occurred. You may have to power cycle the adapter and restart the app to reconnect to the adapter.\n\nIf this error continues to occur contact FennoVan Support (support@adapter-vendor.example) for assistance.";
        /// <summary>
        /// This message and the next both refer to a one-second Minimum Interval. If that value
        /// changes, both need editing, along with Settings_MinIntervalText.
        /// </summary>
        public string Alert_AndroidBLEWarning1 = "Warning, the Adapter's Minimum Interval has been set to one second. This is because Bluetooth LE on an Android device can be unstable at high data rates.";
        public string Alert_AndroidBLEWarning2 = "Warning, it is recommended that the Adapter's Minimum Interval be set to one second or greater because Bluetooth LE on an Android device can be unstable at high data rates.";

        public string Alert_ResetFactorySettings = "The app will exit and perform a factory reset.";
        public string Alert_ResetFactorySettingsIOS = "You must force close the app to perform a factory reset.";

        public string Alert_EmailSuccess = "Email was sent.";
        public string Alert_EmailFailed = "Email failed, try again later.";
        public string Alert_EmailIsBusy = "App is busy sending another email, this email may be sent after the current email is sent.";
        public string Alert_EmailTimedOut = "Email timed out but it may still be sent. Check your Email Timeout Setting.";

        public string Alert_EmailEventLog = "Emailing Event Log.";

        /// <summary>
        /// The message is joined from two literals. The first ends with "\n\n" so the closing
        /// sentence starts a new paragraph.
        /// </summary>
        public string Alert_TestAdapter = "The adapter will now check the LEDs, and the J1939 and J1708 connections.\n\nYour key must be on and the Adapter LEDs solid Blue.\n\n" +
                                            "If any of the Red, Blue, and Green LEDs do not light up, or the adapter does not stay solid Green, contact FennoVan Support.";

        public string Alert_CorruptedSettings = "Some of your settings were corrupted and have been reset. Please check them.";
    }
}
