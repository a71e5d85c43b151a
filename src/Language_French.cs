/*
 * Supplies the user-facing text for one language option by assigning a fixed string to each text
 * member it sets on ILanguage. The class has no logic and keeps no state beyond those values, so
 * constructing an instance is its whole job. Other code reads the members by name afterwards.
 * Member names are grouped by a prefix that matches the screen or feature showing them: Home,
 * Trip, Drive, Repair, Faults, Info, Logging, LogFiles, IFTA, Remoting, Settings, About and Alert.
 * No value contains a composite-format placeholder such as {0}, so every string is shown as
 * written or joined with live values by the code that reads it.
 */
using System;

namespace FennoVan
{
	//
	// French language
	//
	public class Language_French : ILanguage
	{
		/// <summary>
		/// Every member is set here rather than in initializers, so a new instance is complete when
		/// the constructor returns, with nothing loaded later from files or resources. Each call
		/// rebuilds the same table. The assignments are independent literals, so their order inside
		/// a block has no effect. Adding a new text member means adding one assignment here, or the
		/// instance leaves that member at whatever default ILanguage gives it.
		/// </summary>
		public Language_French()
		{
			// These three members carry no section prefix, unlike every member assigned below
			// them.
			Date = "Date";
			Local = "Local";
			Unknown = "Unknown";

			// The license screen needs four texts: its title, the sentence the user agrees to, and
			// the two choice buttons.
			EULA_Title = "End User License Agreement";
			EULA_Agree = "I have read and agree to the terms of the agreement.";
			EULA_Accept = "Accept";
			EULA_Decline = "Decline";

			// The members from Home_EULA to Home_Connect are the labels for the app's pages and
			// main actions. The members from Home_Disconnect to Home_GoodBye describe the
			// connection to the adapter.
			Home_EULA = "EULA";
			Home_Home = "Maison";
			Home_Trip = "Voyage";
			Home_Drive = "Conduire";
			Home_Repair = "Réparation";
			Home_Faults = "Défauts";
			Home_Info = "Infos";
			Home_Logging = "Enregistrer";
			Home_IFTA = "IFTA";
			Home_Remoting = "Eloigné";
			Home_Settings = "Réglages";
			Home_About = "Environ";
			Home_Connect = "Relier";
			Home_Disconnect = "Disconnect";
			// Texts that end in " ..." name a step still in progress, such as Connecting,
			// Retrieving Data, Discovering and Disconnecting. Their counterparts without the
			// ellipsis report the finished state. Home_Initializing is the one in-progress text
			// here that has no ellipsis.
			Home_Connecting = "Connecting ...";
			Home_RetrievingData = "Retrieving Data ...";
			Home_Initializing = "Initializing";
			Home_Initialized = "Initialized";
			Home_Discovering = "Discovering ...";
			Home_Connected = "Connected";
			Home_Disconnecting = "Disconnecting ...";
			Home_Disconnected = "Disconnected";
			Home_NotConnected = "Not Connected";
			// Home_BluetoothOff is the short status form. Alert_BluetoothOff, further down, is the
			// longer text that tells the user what to do.
			Home_BluetoothOff = "Bluetooth is Off";
			Home_IsNewAdapter = "Initializing New Adapter...";
			Home_GoodBye = "Au Revoir";

			// The trip screen labels fall into three groups: the current trip's figures, the
			// life-to-date totals and gauges, and the buttons and confirmations for starting,
			// ending, emailing and deleting trips.
			Trip_CurrentTrip = "Current Trip";
			Trip_StartDate = "Start Date";
			Trip_Duration = "Duration";
			Trip_Distance = "Distance";
			Trip_DefUsed = "DEF Used";
			Trip_FuelUsed = "Fuel Used";
			Trip_IdleFuelUsed = "Idle Fuel Used";
			Trip_AvgFuelEconomy = "Avg Fuel Economy";
			Trip_YourFuelEconomy = "Your Fuel Economy";
			Trip_LifeToDate = "Life to Date";
			Trip_Odometer = "Odometer";
			// These two use the short forms "Engine Hrs" and "Idle Hrs". The Drive_ and Logging_
			// members spell out the same quantities in full, because those screens have more room.
			Trip_TotalHours = "Engine Hrs";
			Trip_IdleHours = "Idle Hrs";
			Trip_FuelLevels = "Fuel Levels";
			Trip_FuelGauge = "Fuel Gauge";
			Trip_FuelGauge1 = "Fuel Gauge 1";
			Trip_FuelGauge2 = "Fuel Gauge 2";
			Trip_DefGauge = "DEF Gauge";
			Trip_PreviousTrips = "Previous Trips";
			Trip_StartButton = "Start Trip";
			Trip_EndButton = "End Trip";
			Trip_EmailButton = "Email Trip";
			Trip_DeleteButton = "Delete Trip";
			Trip_Saved = "Trip Saved";
			// The message gives no minimum length. Whatever threshold decides that a trip is too
			// short, it is not defined in this class.
			Trip_TooShort = "Trip is too short to save.";
			Trip_Deleted = "Trip Deleted";
			// This notice tells the user that idle fuel will not be computed for the trip. It has
			// no counterpart saying that idle fuel will be computed.
			Trip_NoIdleFuelUsed = "Idle Fuel Used will not be computed for this trip.";
			Trip_Trip = "Trip";
			Trip_Info = "Trip Info";
			Trip_Name = "Trip Name";
			Trip_TruckNo = "Truck No";
			Trip_Notes = "Notes";
			// This text is phrased as a name collision with a request to retry. It fits the moment
			// a trip name entered through Trip_Name matches one already saved.
			Trip_Exists = "The Trip already exists. Please enter a different Trip Name.";
			Trip_Emailing = "Emailing Trip...";


			// These are labels for live driving readings. Fuel gauges appear both as a pair
			// (Drive_FuelGauge1 and Drive_FuelGauge2) and as a single Drive_FuelLevel, so both a
			// dual-tank and a single-tank display have wording.
			Drive_Performance = "Drive Performance";
			Drive_RPM = "RPM";
			Drive_Speed = "Actual Speed";
			Drive_MaxSpeed = "Maximum Speed";
			Drive_CruiseSpeed = "Cruise Set Speed";
			Drive_CruiseSwitch = "Cruise Control";
			Drive_BoostPressure = "Boost Pressure";
			Drive_LoadPercent = "Load Percent";
			Drive_DriverTorque = "Driver Torque";
			Drive_TorquePercent = "Percent Torque";
			Drive_Accelerator = "Accelerator";
			Drive_FuelEconomy = "Fuel Economy";
			Drive_FuelGauge1 = "Fuel Gauge 1";
			Drive_FuelGauge2 = "Fuel Gauge 2";
			Drive_FuelRate = "Fuel Rate";
			Drive_FuelUsed = "Fuel Used";
			Drive_IdleFuelUsed = "Idle Fuel Used";
			Drive_InstantFuelEconomy = "Instant Fuel Econ";
			Drive_AverageFuelEconomy = "Average Fuel Econ";
			Drive_FuelLevel = "Fuel Level";
			Drive_FuelCapacity = "Fuel Capacity";
			Drive_FuelRemaining = "Fuel Remaining";
			Drive_DistanceRemaining = "Distance Remaining";
			Drive_EngineHours = "Engine Hours";
			Drive_TotalHours = "Total Hours";
			Drive_IdleHours = "Total Idle Hours";
			// The aftertreatment subgroup covers diesel exhaust fluid (DEF) temperature, level and
			// usage, and diesel particulate filter (DPF) pressure, ash, soot and regeneration
			// figures.
			Drive_Aftertreatment = "Aftertreatment";
			Drive_DefTemp = "DEF Temp";
			// The member name says Level but the text reads "DEF Gauge", the same wording as
			// Trip_DefGauge, so the two screens label this reading the same way.
			Drive_DefLevel = "DEF Gauge";
			Drive_DefUsed = "DEF Used";
			Drive_DefTotalUsed = "Total DEF Used";
			Drive_DPFPressure = "DPF Pressure";
			Drive_DPFAshPercent = "DPF Ash Percent";
			Drive_DPFSootPercent = "DPF Soot Percent";
			Drive_DPFRegenDuration = "Regen Duration";
			Drive_DPFRegenDistance = "Regen Distance";

			// The repair screen labels are arranged under headings, each followed by its readings:
			// Repair_Engine, Repair_Truck, Repair_Coolant, Repair_Brakes and Repair_Cruise.
			Repair_Engine = "Engine";
			Repair_RPM = "RPM";
			Repair_Speed = "Speed";
			Repair_BoostPressure = "Boost Pressure";
			Repair_LoadPercent = "Load Percent";
			Repair_OilPressure = "Oil Pressure";
			Repair_OilTemp = "Oil Temp";
			Repair_TransTemp = "Trans Temp";
			Repair_ExhaustTemp = "Exhaust Temp";
			Repair_DPFPressure = "DPF Pressure";
			Repair_Truck = "Truck";
			Repair_Clutch = "Clutch";
			Repair_Brake = "Brake";
			Repair_Accelerator = "Accelerator";
			Repair_ParkBrake = "Park Brake";
			Repair_Battery = "Battery";
			Repair_DEFLevel = "DEF Level";
			Repair_Odometer = "Odometer";
			Repair_Distance = "Distance";
			Repair_Coolant = "Coolant";
			Repair_CoolantTemp = "Coolant Temp";
			Repair_CoolantLevel = "Coolant Level";
			Repair_CoolantPressure = "Coolant Pressure";
			Repair_FanState = "Fan State";
			Repair_Brakes = "Brakes";
			Repair_BrakePressure = "Brake Pressure";
			Repair_BrakePrimary = "Brake Primary";
			Repair_BrakeSecondary = "Brake Secondary";
			Repair_Cruise = "Cruise Control";
			// These short words label cruise control states and switch positions, such as set
			// speed, active, on, set, coast, resume and accel. Logging_ repeats the same states
			// with a "Cruise" prefix, because a log column has no heading to give them context.
			Repair_CruiseSpeed = "Set Speed";
			Repair_CruiseActive = "Cruise Active";
			Repair_CruiseOn = "Cruise On";
			Repair_CruiseSet = "Set";
			Repair_CruiseCoast = "Coast";
			Repair_CruiseResume = "Resume";
			Repair_CruiseAccel = "Accel";

			// The fault screen texts cover the list columns, the action buttons, the confirmations
			// shown after commands are sent, manufacturer notices, lamp names, freeze-frame
			// fields, saved fault files and the dealer search.
			Faults_Code = "Code";
			Faults_Description = "Description";
			Faults_More = "More...";
			Faults_MoreRepair = "See your local repair facility.";
			Faults_MoreInfo = "Tap a fault to see more information";
			Faults_ShowButton = "Show Saved Files";
			Faults_ResetButton = "Reset Faults";
			Faults_ClearButton = "Clear Faults";
			// "Clear All Faults" belongs to a button whose member name carries 1587. That ties it
			// to the J1587 protocol carried on the J1708 bus named in the settings below, unlike
			// the plain Faults_ClearButton.
			Faults_Clear1587Button = "Clear All Faults";
			Faults_LocateButton = "Locate a Dealer";
			Faults_ActiveButton = "Active Faults";
			Faults_InActiveButton = "InActive Faults";
			Faults_ResetFaultsSent = "Reset faults command sent.";
			Faults_ClearFaultsSent = "Clear faults command sent.";
			// The 30-second wait appears only inside this text. Changing the advised procedure
			// means editing the sentence itself.
			Faults_ResetCycleNotice = "For some faults you may need to cycle the key off and on, wait 30 seconds, then cycle the key again.";
			Faults_ResetFaultsNotice = "Note that resetting faults may not be supported by your manufacturer.";
			Faults_ClearFaultsNotice = "Note that clearing inactive faults may not be supported by your manufacturer.";
			Faults_InActiveFaultsNotice = "Note that some manufacturers do not allow you to see inactive faults.";
			// This warning ends with a yes/no question, so it suits a confirmation prompt. The
			// prompt's answer buttons are not among these strings.
			Faults_ClearFaultsWarning = "Warning! Clearing inactive faults may void your warranty. Do you still want to clear the faults?";
			Faults_Source = "Source";
			// SPN and FMI are the J1939 fault fields (suspect parameter number and failure mode
			// identifier). PID and SID are their J1587 counterparts. These abbreviations are kept
			// as they are in every language.
			Faults_SPN = "SPN";
			Faults_FMI = "FMI";
			Faults_Occurs = "Occurs";
			Faults_Occurrence = "Occurrence";
			Faults_Lamp = "Lamp";
			Faults_Desc = "Desc";
			Faults_PID = "PID";
			Faults_SID = "SID";
			// The lamp names stand for the warning lamp tied to a fault. Faults_LampNone gives
			// "NA" for a fault with no lamp, which Settings_ShowInfoFaultsText calls an
			// informational fault.
			Faults_LampStop = "Stop";
			Faults_LampProtect = "Protect";
			Faults_LampWarning = "Warning";
			Faults_LampMalfunction = "Malfunction";
			Faults_LampInfo = "Info";
			Faults_LampNone = "NA";
			// The freeze-frame labels name the engine readings captured when a fault occurred:
			// RPM, speed, temperature, load, boost and torque.
			Faults_FreezeFrame = "Freeze Frame";
			Faults_RPM = "RPM";
			Faults_Speed = "Speed";
			Faults_Temp = "Temp";
			Faults_Load = "Load";
			Faults_Boost = "Boost";
			Faults_Torque = "Torque";
			Faults_SaveEmailButton = "Save/Email";
			Faults_MoreInfoButton = "Troubleshoot";
			Faults_SaveTitle = "Save Fault";
			Faults_FileName = "File Name";
			Faults_TruckNo = "Truck No";
			Faults_Notes = "Notes";
			Faults_Fault = "Fault";
			Faults_Files = "Saved Faults";
			Faults_FaultCode = "Fault Code";
			Faults_Occurred = "Fault Occurred";
			Faults_Reset = "Faults Have Been Reset";
			Faults_AutoEmail = "Auto Email Faults";
			Faults_SaveButton = "Save Fault";
			Faults_EmailButton = "Email Fault";
			Faults_DeleteButton = "Delete Fault";
			Faults_Saved = "Fault Saved";
			Faults_Deleted = "Fault Deleted";
			Faults_Emailing = "Emailing Fault...";

			// The dealer search texts include titles, progress messages, unit words, the errors
			// shown when GPS, network or a configured search order is missing, and the sort,
			// filter and map buttons.
			Faults_DealersTitle = "Select a Dealer";
			Faults_DealerTitle = "Selected Dealer";
			Faults_DealerSearchRadius = "Search Radius";
			Faults_DealersRetrieving = "Retrieving Dealers...";
			Faults_DealerRetrieving = "Retrieving Dealer Information...";
			// The two unit words give one word for each unit system. Each word is a bare word, so
			// any number is supplied separately by the reader.
			Faults_Distance = "miles";
			Faults_DistanceMetric = "kilometers";
			// The limit of two dealers is stated only in this sentence. If the demo behaviour
			// changes, the wording must be changed here by hand.
			Faults_DealersDemo = "Adapter not connected, only showing the first two dealers.";
			Faults_NoGPS = "Dealer Search requires GPS. Please check your settings.";
			Faults_NoNetwork = "Dealer Search requires a Network connection. Please check your settings.";
			Faults_NoDealersSet = "There are no dealers set for searching. Use Settings to set the Dealer Search Order.";
			// This text points the user to Settings to widen the radius, whose label is
			// Faults_DealerSearchRadius. It relies on that setting keeping its name.
			Faults_NoDealersFound = "There are no dealers found within your search radius. Try increasing the search radius in Settings.";
			Faults_NoRoadDistance = "Could not connect to the Internet to get road distance. Please check your Internet connection.";
			Faults_SortDealerButton = "Sort by Dealer";
			Faults_SortDistanceButton = "Sort by Distance";
			Faults_FilterButton = "Filter Search Results";
			Faults_UnFilterButton = "Un-Filter Search Results";
			Faults_ShowMapButton = "Show Map Directions";

			// The truck information screen has headings for Truck, Engine, Brakes and
			// Transmission, each showing VIN, make, model, serial number and software identifiers.
			Info_Truck = "Truck";
			Info_Engine = "Engine";
			Info_Brakes = "Brakes";
			Info_Transmission = "Transmission";
			Info_VIN = "VIN";
			Info_Make = "Make";
			Info_Model = "Model";
			Info_SerialNo = "Serial No";
			Info_SoftwareId = "Software";
			// This message reports that the truck and the engine controller gave different VINs.
			// It is the one sentence in this block; the other members are short labels.
			Info_VOS = "Found different VINs in Truck and Engine ECU.";


			// The logging texts fall into three groups: the options screen, the column headers for
			// logged values, and status and email messages.
			Logging_Title = "Data Logging";
			Logging_FileName = "File Name";
			Logging_TruckNo = "Truck No";
			Logging_Interval = "Interval";
			// These are unit suffixes shown beside numeric fields. "(secs)" goes with
			// Logging_Interval, and "(mins)" goes with the "Email Every" field from
			// Logging_AutoEmail.
			Logging_Seconds = "(secs)";
			Logging_AutoEmail = "Email Every";
			Logging_Minutes = "(mins)";
			Logging_EmailSaved = "Email when Logging is Stopped";
			Logging_DeleteFile = "Delete File after Emailing";
			Logging_AutoStart = "Start/Stop with Ignition Key";
			Logging_TruckInfo = "Include Truck Info";
			// There are three time choices: UTC, local and home. The three DateTime headers below
			// match them one to one. The home zone is the one chosen under Settings_TimeZone.
			Logging_UTCDate = "UTC Time";
			Logging_LocalDate = "Local Time";
			Logging_HomeDate = "Home Time";
			Logging_Started = "Data Logging has Started.";
			Logging_Stopped = "Data Logging has Stopped.";
			Logging_DateTimeUtc = "DateTime (UTC)";
			Logging_DateTimeHome = "DateTime (Home)";
			Logging_DateTimeLocal = "DateTime (Local)";
			// From here to Logging_CruiseSpeed the texts name logged values, from engine readings
			// to cruise control. Logging_GPS, Logging_Latitude and Logging_Longitude follow them.
			Logging_RPM = "RPM";
			Logging_Speed = "Speed";
			Logging_AccPedPos = "Accelerator Pedal Position";
			Logging_ThrottlePos = "Throttle Position";
			Logging_Distance = "Engine Distance";
			Logging_Odometer = "Truck Odometer";
			Logging_TotalHours = "Total Engine Hours";
			Logging_IdleHours = "Total Idle Hours";
			Logging_PctLoad = "Engine Load(%)";
			Logging_PctTorque = "Engine Torque(%)";
			Logging_IntakePressure = "Intake Pressure";
			Logging_IntakeTemp = "Intake Temperature";
			Logging_CoolantTemp = "Coolant Temperature";
			Logging_OilTemp = "Oil Temperature";
			Logging_TransTemp = "Transmission Temperature";
			Logging_ExhaustTemp = "Exhaust Temperature";
			Logging_FuelRate = "Fuel Rate";
			Logging_FuelLevel = "Fuel Level";
			Logging_FuelGauge = "Fuel Gauge";
			Logging_AvgFuelEcon = "Average Fuel Economy";
			Logging_InstFuelEcon = "Instant Fuel Economy";
			Logging_FuelUsed = "Fuel Used";
			Logging_HiResFuelUsed = "HiRes Fuel Used";
			Logging_IdleFuelUsed = "Idle Fuel Used";
			Logging_OilPressure = "Oil Pressure";
			Logging_CoolantPressure = "Coolant Pressure";
			Logging_BrakeAirPressure = "Brake Pressure";
			Logging_BrakeSwitch = "Brake Pedal Switch";
			Logging_ClutchSwitch = "Clutch Pedal Switch";
			Logging_ParkingBrake = "Parking Brake";
			Logging_FanState = "Fan State";
			Logging_BatteryPotential = "Battery Potential";
			Logging_CruiseControl = "Cruise Control";
			Logging_CruiseSwitch = "Cruise Switch";
			Logging_CruiseActive = "Cruise Active";
			Logging_CruiseSet = "Cruise Set";
			Logging_CruiseCoast = "Cruise Coast";
			Logging_CruiseResume = "Cruise Resume";
			Logging_CruiseAccel = "Cruise Accel";
			Logging_CruiseState = "Cruise State";
			Logging_CruiseSpeed = "Cruise Speed";
			Logging_GPS = "GPS Coordinates";
			Logging_Latitude = "Latitude";
			Logging_Longitude = "Longitude";
			// The State members name per-state totals of duration, distance, fuel and hours,
			// matching IFTA_StateTitle ("In-State Totals"). IFTA is the fuel tax agreement for
			// which mileage and fuel are split by state.
			Logging_State = "State";
			Logging_StateDuration = "State Duration";
			Logging_StateDistance = "State Distance";
			Logging_StateFuelUsed = "State Fuel Used";
			Logging_StateIdleFuelUsed = "State Idle Fuel Used";
			Logging_StateTotalHours = "State Total Hours";
			Logging_StateIdleHours = "State Idle Hours";
			// This notice states that the figures come from the engine controller and may differ
			// from what IFTA reporting requires.
			Logging_IFTADisclaimer = "Notice - The data here is from the ECM and may not reflect the actual data required by IFTA.";
			Logging_NoDataFile = "No Data";
			Logging_EmailInterval = "Email Interval";
			// Both messages reject a zero value. They say nothing about negative or very large
			// values, so any other limit must be reported with different text.
			Logging_IntervalError = "The Interval cannot be 0.";
			Logging_EmailIntervalError = "The Email Interval cannot be 0.";
			Logging_NothingToLog = "You much check at least one item to start logging.";
			Logging_BatteryPower = "Data Logging is not recommended under battery power.";
			// These three messages cover three outcomes of an automatic log email: queued behind a
			// send already in progress, timed out but perhaps still delivered, and failed. They
			// mirror the general Alert_EmailIsBusy, Alert_EmailTimedOut and Alert_EmailFailed.
			Logging_AutoEmailIsBusy = "Logging Auto Email will be sent after the current email is sent.";
			Logging_AutoEmailTimeout = "Logging Auto Email timed out but it may still be sent. Check your Email Timeout Setting.";
			Logging_AutoEmailFailed = "Logging Auto Email failed, check your Internet connection.";
			Logging_StartLogging = "Start Logging";
			Logging_StopLogging = "Stop Logging";
			Logging_WaitLogging = "Waiting";
			Logging_ShowLogsButton = "Show Log Files";
			Logging_EmailSubject = "Log File";
			Logging_EmailBody = "Log File is Attached";
			Logging_Emailing = "Emailing Log File...";

			// The log file list has a title and its own email and delete buttons. The deletion
			// confirmation ends with a period, unlike Trip_Deleted and Faults_Deleted.
			LogFiles_Title = "Logging Files";
			LogFiles_Deleted = "Log File Deleted.";
			LogFiles_EmailButton = "Email Log File";
			LogFiles_DeleteButton = "Delete Log File";

			// The IFTA recording screen has the current location, in-state totals, start and stop
			// buttons, file email and delete, and a message for crossing a state line. It needs
			// GPS and network, as IFTA_NoGPS and IFTA_NoNetwork state.
			IFTA_Title = "IFTA";
			IFTA_CurrentTitle = "Current Location";
			IFTA_StateTitle = "In-State Totals";
			IFTA_State = "State";
			IFTA_Duration = "Duration";
			IFTA_StartRecording = "Start Recording";
			IFTA_StopRecording = "Stop Recording";
			IFTA_EmailButton = "Email IFTA File";
			IFTA_DeleteButton = "Delete IFTA File";
			IFTA_EmailSubject = "IFTA File";
			IFTA_EmailBody = "IFTA File is Attached";
			IFTA_Emailing = "Emailing IFTA File...";
			IFTA_Deleted = "IFTA File Deleted.";
			IFTA_StateCrossing = "Crossing State Line.";
			IFTA_NoGPS = "IFTA requires GPS. Please check your settings.";
			IFTA_NoNetwork = "IFTA requires a Network connection. Please check your settings.";


			Remoting_Title = "Remoting";
			// "\n\n" splits this text into separate paragraphs. Since it is one literal, any edit
			// must keep those escape sequences for the layout to stay the same.
			Remoting_Text = "Remoting allows a web browser to connect to the adapter and view your truck information and check your faults.\n\nYou can access the adapter with a web browser after starting Remoting here.\n\nWARNING - Truck information will be sent to the browser using your mobile data connection.\n\nThe web browser app is located at the FennoVan for Trucks website.\n\nNOTE - This feature is currently in Beta test and changes to the Remoting web pages will be on-going.";
			// The single "\n" in both remoting button labels breaks the label onto two lines.
			Remoting_StartButton = "Start a Remote\nSession";
			Remoting_StopButton = "Stop the Remote\nSession";
			Remoting_Failed = "Failed to start Remoting";
			Remoting_Started = "Remoting Started";
			Remoting_Stopped = "Remoting Stopped";


			// Most settings come in pairs: a short title (Settings_X) and a longer explanation
			// (Settings_XText). Validation errors use an Error suffix, numbered when one setting
			// has more than one error.
			Settings_NumericError = "Value must be numeric.";
			Settings_DemoMode = "Edit requires a connected Adapter.";
			Settings_GeneralTitle = "General Settings";
			Settings_Metric = "Metric";
			Settings_MetricText = "Change the displayed data to metric.";
			Settings_AppBrightness = "App Brightness";
			Settings_AppBrightnessText = "Automatically brighten the screen on startup.";
			Settings_ShowEULA = "Do Not Show EULA";
			Settings_ShowEULAText = "Do not show the EULA on startup.";
			Settings_ShowDemo = "Do Not Show Demo Mode";
			Settings_ShowDemoText = "Do not allow the app to enter Demo mode.";
			// The IOS-suffixed members are alternative texts for the same two settings. They
			// describe showing default data instead of entering a Demo mode.
			Settings_ShowDemoIOS = "Do Not Show Default Data";
			Settings_ShowDemoTextIOS = "Do not show default data when there is no connected Adapter.";
			Settings_ShowLogo = "Do Not Show Logo";
			Settings_ShowLogoText = "Do not show the logo on the Home page.";
			Settings_ShowFaults = "Show Faults on Startup";
			Settings_ShowFaultsText = "Show the fault page on startup if there are faults.";
			Settings_ShowInfoFaults = "Do Not Show Informational Faults";
			Settings_ShowInfoFaultsText = "Do not show informational faults (faults without a lamp).";
			Settings_ShowFaultNotices = "Do Not Show Fault Notices";
			Settings_ShowFaultNoticesText = "Do not show the manufacturer notices and warnings that popup on the fault page.";
			Settings_AutoEmailFaults = "Auto Email Faults";
			Settings_AutoEmailFaultsText = "Automatically email faults when they occur or when they are reset.";
			Settings_RememberTruck = "Remember Truck Data On Exit";
			Settings_RememberTruckText = "Remember truck data when exiting the app. This will improve performance if you use only one truck.";
			Settings_IgnoreGPS = "Ignore GPS";
			Settings_IgnoreGPSText = "Do not check for GPS and get your current location when the App starts. This can improve startup time but is not recommended if you use IFTA recording or Dealer searching.";
			Settings_ForcePortrait = "Force Portrait Mode";
			Settings_ForcePortraitText = "Force the app to stay in portrait mode.";
			Settings_ConnectLast = "Connect to Last Adapter";
			Settings_ConnectLastText = "Connect only to the last adapter the app connected to. This will keep the app from accidently connecting to another nearby adapter.";
			Settings_AllowSleep = "Allow Adapter to Sleep";
			// The two-minute inactivity period is written only into this explanation. It is not a
			// value this class supplies to any logic.
			Settings_AllowSleepText = "Set the Adapter to sleep after 2 minutes of no activity and wake when the App connects.";
			Settings_Performance = "Performance Improvement";
			Settings_PerformanceText = "Improve the performance of slower PGNs (Brake Pressures, Odometer, Temps, etc) by interrupting faster PGNs (RPM, Speed, Fuel Economy, etc). See the Performance Interval system setting for the interrupt interval.";
			// This is a second wording of Settings_PerformanceText, for adapters on firmware below
			// 3.8. It describes slowing fast PGNs instead of interrupting them, and it does not
			// mention the Performance Interval setting.
			Settings_PerformanceText3_7 = "Improve the performance of slower PGNs (Brake Pressures, Odometer, Temps, etc) by slowing down faster PGNs (RPM, Speed, Fuel Economy, etc). Firmware 3.8+ will improve this setting.";
			Settings_IgnoreDEF = "Ignore Aftertreatment";
			Settings_IgnoreDEFText = "Do not attempt to retrieve Aftertreatment information (DEF Used, DPF Regens). This can improve performance for trucks that do not have Aftertreatment systems or if you are not interested in the information.";
			Settings_GaseousFuel = "Uses Gaseous Fuel";
			Settings_GaseousFuelText = "Your truck uses gaseous fuel like CNG rather than normal fuel.";
			Settings_FactoryReset = "Reset to Factory Settings";
			Settings_FactoryResetText = "Reset to factory settings on next startup.";
			Settings_EmailAddress = "Email Address";
			Settings_EmailAddressText = "Enter or change your email address.";
			Settings_EmailAddressError = "Email address is not a valid address.";
			Settings_TimeZone = "Home Time Zone";
			Settings_TimeZoneText = "Select your home terminal time zone.";
			Settings_OdometerOffset = "Odometer Offset";
			Settings_OdometerOffsetText = "Adjust the odometer reading with a plus or minus offset.";
			Settings_FuelUsedOffset = "Fuel Used Offset";
			Settings_FuelUsedOffsetText = "Adjust the fuel used reading with a plus or minus offset.";
			Settings_LedBrightness = "Led Brightness";
			Settings_LedBrightnessText = "Adjust the brightness of the Adapter LEDs.";
			// The range 1 to 100 is only text. Nothing in this class enforces it, so the check
			// that raises this message and the numbers here have to agree.
			Settings_LedBrightnessError = "Brightness must be between 1 and 100.";
			Settings_DealerSearch = "Dealer Search Order";
			Settings_DealerSearchText = "Change the order of dealer searches.";
			Settings_FuelTanks = "Fuel Tanks";
			Settings_FuelTanksText = "Set the size and capacity of your fuel tank(s).";
			Settings_Language = "Language";
			Settings_LanguageText = "Select the App Language.";
			Settings_LanguageEnglish = "English";
			Settings_LanguageFrench = "French";
			Settings_LanguageSpanish = "Spanish";
			Settings_Theme = "Theme";
			Settings_ThemeText = "Select the App Theme.";
			Settings_ThemeDefault = "Default";
			Settings_ThemeSmall = "Small";
			Settings_ThemeNormal = "Normal";
			Settings_ThemeLarge = "Large";
			Settings_ThemeXLarge = "X-Large";
			Settings_System = "System";
			Settings_SystemText = "Advanced System Settings";
			Settings_Security = "Security";
			Settings_SecurityText = "Change your User Name and Password.";
			Settings_SecurityUserName = "User Name:";
			Settings_SecurityPassword = "Password:";
			// The limits of 20 characters for the user name and 12 for the password are likewise
			// only stated here. Whatever enforces them lives elsewhere.
			Settings_SecurityNameError = "User Name cannot exceed 20 characters.";
			Settings_SecurityPasswordError = "Password cannot exceed 12 characterss.";
			// The "\n" puts the instruction "Tap a Dealer to Change" on its own line under the
			// title.
			Settings_DealerOrderTitle = "Dealer Search Order\nTap a Dealer to Change";
			Settings_DealerOrderSelection = "Select a Dealer";
			Settings_DealerOrderNone = "None";
			Settings_FuelTanksTitle = "Fuel Tank Settings";
			Settings_FuelTankType = "Fuel Tank Types";
			Settings_FuelTankTypeText = "Single, Dual, or Different";
			Settings_FuelTankTypeSingle = "Single";
			Settings_FuelTankTypeDual = "Dual";
			Settings_FuelTankTypeDifferent = "Different";
			Settings_PrimaryFuelCapacity = "Primary Fuel Tank Capacity";
			// Both tank capacity explanations name gallons as the unit. That holds even though
			// Settings_Metric can switch other displayed data to metric.
			Settings_PrimaryFuelCapacityText = "Set the capacity of your primary fuel tank (in gallons).";
			Settings_SecondaryFuelCapacity = "Secondary Fuel Tank Capacity";
			Settings_SecondaryFuelCapacityText = "Set the capacity of your secondary fuel tank (in gallons).";
			Settings_TankFuelLevelFull = "Full Tank Fuel Level";
			Settings_TankFuelLevelFullText = "Set the fuel level for a full tank (in %).";
			// There are two separate full-level errors: one for a value outside 10 to 100, and one
			// for a value not above the non-full level. For example, full 95 with non-full 90
			// raises neither, while full 80 with non-full 85 matches Error2 here and the
			// NotFullError below.
			Settings_TankFuelLevelFullError1 = "Full Level must be between 10 and 100.";
			Settings_TankFuelLevelFullError2 = "Full Tank Level must be greater than Non-Full Level.";
			Settings_TankFuelLevelNotFull = "Non-Full Tank Fuel Level";
			Settings_TankFuelLevelNotFullText = "Set the fuel level for a non-full tank (in %).";
			Settings_TankFuelLevelNotFullError = "Non-Full Tank Level must be less than Full Level.";
			Settings_SystemTitle = "System Settings";
			Settings_RequestedPGNs = "Requested PGNs";
			Settings_RequestedPGNsText = "The number of PGNs currently being requested. Tap to update.";
			Settings_AdapterMemory = "Adapter Memory";
			Settings_AdapterMemoryText = "The Adapter memory currently being used. Tap to update.";
			Settings_UseBLE = "Use Bluetooth Low Energy (BLE)";
			// Settings_UseBLEText and Settings_UseBT21Text describe opposite choices with the same
			// closing sentence. Settings_UseBLE21EditText says the app must restart for either
			// change.
			Settings_UseBLEText = "Always connect to the adapter using Bluetooth Low Energy (BLE) instead of Bluetooth Classic 2.1. This will speed up connection time.";
			Settings_UseBT21 = "Use Bluetooth Classic 2.1";
			Settings_UseBT21Text = "Always connect to the adapter using Bluetooth Classic 2.1 instead of Bluetooth Low Energy (BLE). This will speed up connection time.";
			Settings_UseBLE21EditText = "Use must restart the App to change to a BLE or Bluetooth 2.1 Adapter.";
			Settings_BTConnection = "Use Alternate Bluetooth Connection";
			Settings_BTConnectionText = "Connect to the adapter using an alternate Bluetooth connection method.";
			Settings_BTForceUnPair = "Force Bluetooth Unpairing";
			Settings_BTForceUnPairText = "Force a Bluetooth unpair and re-pair of the adapter before connecting. This is required for some phones such as the ZTE z970.";
			Settings_BTRetrys = "Bluetooth Connection Retrys";
			Settings_BTRetrysText = "Set the number of Bluetooth re-connection attempts. If your mobile device does not connect, try setting this to a value that allows for a consistent connection. If you're using multiple adapters and have connection problems, un-pair all devices before connecting.";
			Settings_BTTimeout = "Bluetooth Discovery Timeout";
			Settings_BTTimeoutText = "Set the Bluetooth discovery timeout value (in seconds).";
			Settings_IgnoreCAN = "Ignore J1939 Data Bus";
			// Each bus setting names the bus it ignores. The J1939 text also says when that bus
			// came into use, and the J1708 text says that some brake controllers still use J1708.
			Settings_IgnoreCANText = "Do not attempt to retrieve data from the J1939 data bus. This data bus is used in newer trucks from 2004 onwards.";
			Settings_IgnoreJ1708 = "Ignore J1708 Data Bus";
			Settings_IgnoreJ1708Text = "Do not attempt to retrieve data from the J1708 data bus. This data bus is used in older trucks and by some brake ECUs in newer trucks.";
			Settings_IgnoreJ1587Filtering = "Ignore J1708 Data Filtering";
			Settings_IgnoreJ1587FilteringText = "Do not filter out erratic and invalid data from the J1708 data bus.";
			Settings_J1708KeepPortOpen = "Keep J1708 Port Open";
			Settings_J1708KeepPortOpenText = "Keep the Adapter's J1708 port open at all times, even when the App is not connected. This is required for certain OEM's that will raise a fault if the port is not open.";
			Settings_Force500kBus = "Force 500K CAN Bus";
			Settings_Force500kBusText = "Force the Adapter to communicate with the ECUs using the 500K data bus. This will be checked if the Adapter is already communicating on the 500K bus.";
			Settings_IgnorePGNFiltering = "Ignore PGN Filtering";
			Settings_IgnorePGNFilteringText = "Instruct the Adapter to process all PGNs. This could negatively affect Adapter performance.";
			Settings_SniffPGNs = "Sniff PGNs";
			Settings_SniffPGNsText = "Start/Stop PGN sniffing. This is a debugging setting.";
			Settings_IgnoreHeartbeat = "Ignore Heartbeat";
			Settings_IgnoreHeartbeatText = "Instruct the App and the Adapter not to listen for a heartbeat. This will cause the App and the Adapter not to timeout in the event of a lost connection. This is a debugging setting.";
			Settings_Notifications = "Adapter Notifications";
			Settings_NotificationsText = "Instruct the Adapter to send system notificatons. This is a debugging setting.";
			Settings_HeartbeatTimeout = "Adapter Data Timeout";
			Settings_HeartbeatTimeoutText = "Set the Adapter's communication timeout value (in seconds).";
			Settings_BGHeartbeatTimeout = "Background Data Timeout (Heartbeat)";
			Settings_BGHeartbeatTimeoutText = "Set the Adapter's communication timeout value (in seconds) when the App is not displayed (in the background).";
			Settings_MaxInputBuffer = "Adapter Comm Input Buffer Size";
			Settings_MaxInputBufferText = "Set the Adapter's communication input buffer size.";
			// The limit "less than 256" means 255 is the largest value the message allows. As with
			// the other ranges, this class only states it.
			Settings_MaxInputBufferError = "Comm Input Buffer must be less than 256.";
			Settings_MaxReplyBuffer = "Adapter Comm Output Buffer Size";
			Settings_MaxReplyBufferText = "Set the Adapter's communication output buffer size.";
			Settings_PacketTimeout = "Adapter Packet Timeout";
			// Units vary across these timeouts: heartbeat timeouts are in seconds, while packet,
			// bus idle, performance and minimum intervals are in milliseconds, as each explanation
			// says.
			Settings_PacketTimeoutText = "Set the Adapter's ECU packet timeout value (in milliseconds).";
			Settings_MaxJ1708Buffer = "Adapter J1708 Buffer Size";
			Settings_MaxJ1708BufferText = "Set the Adapter's J1708 data input buffer size.";
			Settings_J1708IdleTime = "Adapter J1708 Bus Idle Time";
			Settings_J1708IdleTimeText = "Set the Adapter's J1708 data bus idle time value (in milliseconds).";
			Settings_PerformanceInterval = "Adapter Performance Interval";
			Settings_PerformanceIntervalText = "Set the Adapter's performance interval (in milliseconds). This is the fast PGNs interrupt interval for the Performance Improvement setting.";
			Settings_MinInterval = "Adapter Minimum Interval";
			Settings_MinIntervalText = "Set the Adapter's minimum data transmit interval (in milliseconds). This will reduce the Bluetooth data traffic and may help with Adapter connection issues.";
			Settings_MaxCommBuffer = "Local Comm Buffer Size";
			Settings_MaxCommBufferText = "Set the local communication input buffer size (number of input packets).";
			Settings_EmailTimeout = "Email Timeout";
			Settings_EmailTimeoutText = "Set the timeout for sending an email. Be careful with this value as it will pause the App while waiting.";
			Settings_SendEventLog = "Send the Event Log";
			Settings_SendEventLogText = "Send the event log to FennoVan Support.";
			Settings_AutoSendEventLog = "Auto Send the Event Log";
			Settings_AutoSendEventLogText = "Auto send the event log to FennoVan Support.";
			Settings_TestAdapter = "Check the Adapter";
			// The expected LED sequence in this text, blinking red, green and blue and then solid
			// green, also appears in Alert_TestAdapter. Changing one without the other would give
			// the user two different descriptions of the same test.
			Settings_TestAdapterText = "Check the Adapter's LEDs, J1939 and J1708 connections. Your key must be on before starting the test. The LEDs should first blink Red, Green, and Blue, then should go solid Green.";
			Settings_AdvancedFunctions = "Advanced Functions";
			Settings_AdvancedFunctionsText = "Access to advanced functions. This should only be used at the direction of FennoVan Support.";

			// The About page labels end with a colon where a value follows, such as firmware,
			// software, hardware, build date and serial number. Titles such as About_Adapter have
			// no colon.
			About_Title = "Application";
			About_Application = "Application";
			About_Adapter = "Adapter";
			About_FWVersion = "Firmware:";
			About_SWVersion = "Software:";
			About_HWVersion = "Hardware:";
			About_BuildDate = "Build Date:";
			About_SerialNo = "Serial No:";
			About_Company = "Company";
			// The long description uses "\n\n" paragraph breaks, like Remoting_Text.
			About_CompanyText = "FennoVan for Trucks is an application that wirelessly connects to the FennoVan Data Adapter plugged into the diagnostic port of your truck.\n\nYou can purchase the FennoVan Data Adapter from Amazon and authorized distributors. You can also visit our website at adapter-vendor.example.\n\nWe are very interested in your opinion and any suggestions on how to make this product better. Please join our online forum at adapter-vendor.example/forum and give us feedback (positive and negative).";

			About_UpdateAvailable = "Update Available";


			// The Alert texts are messages for dialogs and banners about connection, email, setup,
			// version and adapter problems. Alert_OK is the common dismiss button label.
			Alert_OK = "OK";
			Alert_EnterEmailAddress = "Please enter your email address in the Settings page.";
			Alert_ValidateEmailAddress = "Please validate your email address in the Settings page.";
			Alert_EmailAddress = "This address is used to send you truck related information and to allow FennoVan Support to contact you if needed.";
			Alert_SystemError = "A serious error has occurred and has been sent to FennoVan Support for help in determining its cause.\n\nYou need to manually connect to the adapter.";
			Alert_DemoWarning = "Demo Mode";
			Alert_DemoWarningIOS = "No connection, showing default data.";
			Alert_DemoFeature = "Sorry, this feature requires a connected Adapter.";
			Alert_StaticWarning = "No connection, showing static data.";
			Alert_NotConnected = "Not Connected";
			Alert_RemoteWarning = "Remote mode, showing data";
			Alert_Reconnecting = "Attempting to re-establish connection.";
			Alert_Reconnected = "Adapter connection re-established.";
			Alert_NoConnection = "Cannot connect or lost connection to the adapter. Try turning the key off then back on.";
			Alert_NoAdapter = "Cannot find the adapter. Ensure that it is plugged into the truck and is blinking Blue or Green.";
			Alert_BluetoothOff = "Bluetooth must be turned on to connect to the adapter.";
			Alert_LostConnection = "Lost connection to the adapter.";
			Alert_LostAdapterConnection = "Lost connection to the adapter. Ensure that it is plugged in and blinking Blue or Green.";
			Alert_NoAdapterConnection = "The adapter is not responding. Wait for it to blink Blue or Green, or try unplugging and plugging it back in.";
			Alert_NoRemoteConnection = "No response or an invalid response from the Remote Server. Check your Internet connection and try again.";
			Alert_LostRemoteConnection = "Lost connection to the Remote Server. Check your Internet connection and try again.";
			Alert_NewSWVersion = "There is a new version of the FennoVan app. Please download it from the your App Store.";
			Alert_NewFWVersion = "There is a new version of the adapter firmware.\n\nContact FennoVan Support for more information.";
			Alert_SetTimeZone = "Your home time zone has been initially set to the local time zone. You can change it in Settings.";
			Alert_KeyIsOn = "Key is On";
			Alert_KeyIsOff = "Key is Off";
			Alert_NotAuthenticated = "Your User Name and Password do not match the Adapter's User Name and Password.";
			// This message uses "\r\n" for its line break, while the other multi-line strings in
			// this class use "\n".
			Alert_IncompatibleVersion = "Your adapter is not compatible with this version of the app.\r\nPlease contact FennoVan Support (support@adapter-vendor.example) for instructions on how to update your adapter.";
			Alert_AndroidBLEError = "A Bluetooth LE connection error has occurred. You may have to power cycle the adapter and restart the app to reconnect to the adapter.\n\nIf this error continues to occur contact FennoVan Support (support@adapter-vendor.example) for assistance.";
			// The first warning reports that the minimum interval has already been set to one
			// second. The second only recommends that value. Both give Bluetooth LE instability on
			// Android at high data rates as the reason.
			Alert_AndroidBLEWarning1 = "Warning, the Adapter's Minimum Interval has been set to one second. This is because Bluetooth LE on an Android device can be unstable at high data rates.";
			Alert_AndroidBLEWarning2 = "Warning, it is recommended that the Adapter's Minimum Interval be set to one second or greater because Bluetooth LE on an Android device can be unstable at high data rates.";
			// The two factory reset alerts are alternatives. One says the app will exit and reset;
			// the IOS one asks the user to force close the app instead.
			Alert_ResetFactorySettings = "The app will exit and perform a factory reset.";
			Alert_ResetFactorySettingsIOS = "You must force close the app to perform a factory reset.";
			Alert_EmailSuccess = "Email was sent.";
			Alert_EmailFailed = "Email failed, try again later.";
			Alert_EmailIsBusy = "App is busy sending another email, this email may be sent after the current email is sent.";
			Alert_EmailTimedOut = "Email timed out but it may still be sent. Check your Email Timeout Setting.";
			Alert_EmailEventLog = "Emailing Event Log.";
			Alert_TestAdapter = "The adapter will now check the LEDs, and the J1939 and J1708 connections.\n\nYour key must be on and the Adapter LEDs solid Blue.\n\nIf any of the Red, Blue, and Green LEDs do not light up, or the adapter does not stay solid Green, contact FennoVan Support.";
			// This is the last text assigned. It tells the user that some settings were reset
			// because they were corrupted and asks them to check those settings.
			Alert_CorruptedSettings = "Some of your settings were corrupted and have been reset. Please check them.";
		}
	}
}
