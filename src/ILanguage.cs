/*
 * Holds the app's English user-facing text as public string fields on one class, grouped by
 * comment headings that follow the app's pages: generic words, EULA, Home, Trip, Drive, Repair,
 * Faults, Info, Logging, IFTA, Remoting, Settings, About, alerts, dashes, colours and gauges.
 * There are no methods, so no call order applies and reading a field is the whole interface. Many
 * values are not complete messages. Some start or end with a space or line breaks so they can be
 * joined to another field, and many contain #Name# tokens that stay as literal text unless
 * something replaces them. A few values, such as the EULA file name, are not display text.
 */
using System;
using System.IO;
using Xamarin.Forms;

namespace FennoVan
{
    /// <summary>
    /// Every field is an instance field with an initializer, so each new ILanguage gets its own set
    /// of references to these English strings, assigned before any constructor body runs. None is
    /// const or readonly. Code that holds an instance can therefore assign new text to any field,
    /// and only that instance changes. A field set to null adds nothing when joined with + but
    /// throws when a member such as Replace or Length is called on it.
    /// </summary>
    public class ILanguage
    {
        //External file names and settings

        public string EULA_FileName = "EULA_English.txt";

        //Localized Resource strings

        //Generic

        public string Date = "Date";
        /// <summary>
        /// These generic words have no page prefix. Local here is the single word, and
        /// Logging_LocalDate separately holds "Local Time", so changing one leaves the other as it
        /// is.
        /// </summary>
        public string Local = "Local";
        public string Unknown = "Unknown";
        /// <summary>
        /// The parentheses are part of the value, so a label shown next to it gets them without
        /// adding its own. Logging_Minutes and Logging_Seconds hold the same text in separate
        /// fields. Changing one member of either pair does not change the other.
        /// </summary>
        public string Minutes = "(mins)";
        public string Seconds = "(secs)";

        //EULA

        public string EULA_Title = "End User License Agreement";
        /// <summary>
        /// EULA_Agree is a complete sentence ending in a period. EULA_Accept and EULA_Decline are
        /// single words, short enough to fit as choices under the agreement titled by EULA_Title.
        /// </summary>
        public string EULA_Agree = "I have read and agree to the terms of the agreement.";
        public string EULA_Accept = "Accept";
        public string EULA_Decline = "Decline";

        //Home

        public string Home_EULA = "EULA";
        /// <summary>
        /// Together with Home_EULA just above, these twelve fields, from Home_EULA to Home_About,
        /// are one- or two-word page names. Several repeat section words found elsewhere, such as
        /// Trip_Trip and IFTA_Title, yet each lives in its own field and can be reworded alone.
        /// </summary>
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
        /// The value has two spaces before Connect and one after, which makes it ten characters
        /// long, the same as "Disconnect" below. Trimming it, or comparing it to a trimmed string,
        /// gives "Connect" with seven characters instead. Code that matches the exact value must
        /// therefore include the spaces.
        /// </summary>
        public string Home_Connect = "  Connect ";
        public string Home_Disconnect = "Disconnect";
        /// <summary>
        /// The in-progress states end with three dots: Connecting, Retrieving Data, Discovering and
        /// Disconnecting. The finished states, Connected and Disconnected, do not.
        /// Home_Initializing has no dots, while Startup_Initializing further down holds
        /// "Initializing..." with them, so the two forms are separate fields.
        /// </summary>
        public string Home_Connecting = "Connecting...";
        public string Home_RetrievingData = "Retrieving Data...";
        public string Home_Initializing = "Initializing";
        public string Home_Initialized = "Initialized";
        public string Home_Discovering = "Discovering...";
        public string Home_Connected = "Connected";
        public string Home_Disconnecting = "Disconnecting...";
        public string Home_Disconnected = "Disconnected";
        public string Home_NotConnected = "Not Connected";
        /// <summary>
        /// Home_BluetoothOff and Home_NotConnected are short status phrases without a final period.
        /// Alert_BluetoothOff and Alert_NotConnected hold the longer or matching alert wording, so
        /// the Home and Alert forms can differ.
        /// </summary>
        public string Home_BluetoothOff = "Bluetooth is Off";
        public string Home_IsNewAdapter = "Initializing New Adapter...";
        public string Home_GoodBye = "Goodbye";

        /// <summary>
        /// The value is the same as Dash_Customize_Download. Because they are separate fields,
        /// editing the Home wording does not reach the dash customize page.
        /// </summary>
        public string Home_DashDownload = "Download a Dash";

        //Trip

        public string Trip_CurrentTrip = "Current Trip";
        /// <summary>
        /// The trip summary labels carry no unit of measure, so any unit shown next to them comes
        /// from other text. Trip_TotalHours holds "Engine Hrs" and Trip_IdleHours holds "Idle Hrs".
        /// What appears on screen is the value, whatever the field name suggests.
        /// </summary>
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

        /// <summary>
        /// Trip_FuelGauge is the unnumbered label. Trip_FuelGauge1 and Trip_FuelGauge2 add the
        /// digit inside the value. Drive_FuelGauge1, Drive_FuelGauge2 and IFTA_FuelGauge1 repeat
        /// the same words in their own fields.
        /// </summary>
        public string Trip_FuelLevels = "Fuel Levels";
        public string Trip_FuelGauge = "Fuel Gauge";
        public string Trip_FuelGauge1 = "Fuel Gauge 1";
        public string Trip_FuelGauge2 = "Fuel Gauge 2";
        public string Trip_DefGauge = "DEF Gauge";

        /// <summary>
        /// Button captions use title case without periods, while the results that follow, such as
        /// Trip_Saved and Trip_Deleted, are short confirmations. Trip_TooShort is a full sentence
        /// with a period.
        /// </summary>
        public string Trip_PreviousTrips = "Previous Trips";
        public string Trip_StartButton = "Start Trip";
        public string Trip_EndButton = "End Trip";
        public string Trip_EmailButton = "Email Trip";
        public string Trip_DeleteButton = "Delete Trip";
        public string Trip_Saved = "Trip Saved";
        public string Trip_TooShort = "Trip is too short to save.";
        public string Trip_Deleted = "Trip Deleted";
        /// <summary>
        /// This is a complete sentence that stands on its own. It has no token, so the words "Idle
        /// Fuel Used" are fixed in it and do not follow edits to Trip_IdleFuelUsed.
        /// </summary>
        public string Trip_NoIdleFuelUsed = "Idle Fuel Used will not be computed for this trip.";
        public string Trip_Trip = "Trip";
        public string Trip_Info = "Trip Info";
        public string Trip_Name = "Trip Name";
        public string Trip_TruckNo = "Truck No";
        public string Trip_Notes = "Notes";
        /// <summary>
        /// The message tells the user to choose a different Trip Name. It repeats the Trip_Name
        /// label literally instead of using a token, so renaming that label leaves this sentence
        /// unchanged.
        /// </summary>
        public string Trip_Exists = "The Trip already exists. Please enter a different Trip Name.";
        public string Trip_Emailing = "Emailing Trip...";

        /// <summary>
        /// Trip_Location and Trip_Locations differ only by the final s. Start, end and current
        /// location labels follow as separate fields, so a plural or singular form can be chosen by
        /// field.
        /// </summary>
        public string Trip_TripNotes = "Trip Notes";
        public string Trip_VIN = "VIN";
        public string Trip_Location = "Location";
        public string Trip_Locations = "Trip Locations";
        public string Trip_StartLocation = "Start Location";
        public string Trip_EndLocation = "End Location";
        public string Trip_CurrentLocation = "Current Location";
        public string Trip_EndDate = "End Date";
        /// <summary>
        /// Trip_AutoEmail and Trip_DeleteTrip read as option labels, phrased as conditions such as
        /// "when Ended" and "after Emailing". Trip_IgnoreOdometer and Trip_IgnoreLocation are
        /// option labels in the same style.
        /// </summary>
        public string Trip_AutoEmail = "Email Trip when Ended";
        public string Trip_DeleteTrip = "Delete Trip after Emailing";
        /// <summary>
        /// Trip_IgnoreLocation holds "Ignore Trip Locations". The messages below name this option
        /// either through a token or by repeating those exact words.
        /// </summary>
        public string Trip_IgnoreOdometer = "Ignore Odometer";
        public string Trip_IgnoreLocation = "Ignore Trip Locations";
        public string Trip_TripEconomy = "Trip Economy";
        public string Trip_DriveEconomy = "Drive Economy";
        public string Trip_FuelEconomy = "Fuel Economy";
        public string Trip_DefEconomy = "DEF Economy";
        public string Trip_FuelRemaining = "Fuel Remaining";
        public string Trip_DefRemaining = "DEF Remaining";
        public string Trip_DistanceRemaining = "Distance Remaining";
        public string Trip_NonEngineFuelUsed = "Non-Engine Fuel Used";
        public string Trip_Enter = "Enter";
        public string Trip_Total = "Total";
        public string Trip_Add = "Add";
        public string Trip_Calculating = "Calculating...";
        /// <summary>
        /// Trip_Calculating ends with three dots and Trip_CalculatingDash has none. A caller that
        /// needs the word without the ellipsis reads the second field instead of trimming the
        /// first.
        /// </summary>
        public string Trip_CalculatingDash = "Calculating";
        public string Trip_Waiting = "Waiting for Key On";
        /// <summary>
        /// Trip_NewTrip and Trip_NewButton both hold "New Trip". Trip_FillUpButton and
        /// Trip_FuelFillUp both hold "Fuel Fill Up", as does Gauges_FuelFillUp. Each copy is edited
        /// separately.
        /// </summary>
        public string Trip_NewTrip = "New Trip";
        public string Trip_NewButton = "New Trip";
        public string Trip_CancelButton = "Cancel Trip";
        public string Trip_SideTripButton = "Side Trip";
        public string Trip_FillUpButton = "Fuel Fill Up";
        public string Trip_PartialFuelFilledButton = "Partial Fill Up";
        public string Trip_FuelFillUp = "Fuel Fill Up";
        public string Trip_Canceled = "Trip Canceled";
        /// <summary>
        /// Trip_StartConfirm and Trip_EndConfirm are yes-or-no questions ending in a question mark.
        /// The answer words for such prompts appear among the Alert fields, for example Alert_Yes
        /// and Alert_No.
        /// </summary>
        public string Trip_StartConfirm = "Do you want to start a new trip?";
        public string Trip_EndConfirm = "Do you want to end the trip?";
        /// <summary>
        /// The #Location# token is literal text inside the value. If it were replaced with "Depot",
        /// the result would read "Starting location: Depot". Trip_EndingLocation on the next line
        /// has the same token in the same place.
        /// </summary>
        public string Trip_StartingLocation = "Starting location: #Location#";
        public string Trip_EndingLocation = "Ending location: #Location#";
        public string Trip_NoStartLocation = "The start location is not set.";
        public string Trip_NoEndLocation = "The end location is not set.";
        /// <summary>
        /// This is a single complete sentence. It says that ending the trip while the adapter is
        /// not connected uses the last data received.
        /// </summary>
        public string Trip_EndNotConnected = "The adapter is not connected, so the trip will end with the last data received.";
        public string Trip_LocationWait = "Getting your location...";
        public string Trip_NoLocation1 = "Could not get your current location. The previous end location will be kept.";
        /// <summary>
        /// Two tokens sit inside single quotes. Substituting Trip_IgnoreLocation ("Ignore Trip
        /// Locations") for #IgnoreTripLocation# and Settings_IgnoreLocation ("Ignore Location") for
        /// #IgnoreLocation# gives "...or check 'Ignore Trip Locations' to stop getting trip
        /// locations. Locations are also ignored when 'Ignore Location' is turned on in Settings."
        /// </summary>
        public string Trip_NoLocation2 = "Could not get your location from GPS. Check that Location services are turned on, or check '#IgnoreTripLocation#' to stop getting trip locations. Locations are also ignored when '#IgnoreLocation#' is turned on in Settings.";
        /// <summary>
        /// Only the settings name is a token here. The words "Ignore Trip Locations" are spelled
        /// out, so renaming Trip_IgnoreLocation changes the checkbox label but not this notice.
        /// </summary>
        public string Trip_IgnoreLocationNotice = "'#IgnoreLocation#' is turned off in Settings, but Ignore Trip Locations is checked, so the trip locations will not be taken from GPS.";
        /// <summary>
        /// The value starts with two line feeds, so when it is appended to another message, for
        /// example Trip_NoLocation1, the hint begins as a new paragraph after a blank line. Without
        /// the leading \n\n it would run straight on from the previous sentence's period.
        /// </summary>
        public string Trip_ManualLocations = "\n\nYou can still enter the trip locations yourself by tapping the Location fields.";
        /// <summary>
        /// These three notices each state what Demo Mode does not save or what data it uses. Each
        /// is a complete sentence with its own period.
        /// </summary>
        public string Trip_NewDemoTrip = "The app is in Demo Mode, so this trip will use demo data.";
        public string Trip_DemoFillUpNotice = "Partial fill ups are not saved in Demo Mode.";
        public string Trip_DemoNonEngineFuelNotice = "Non-engine fuel used is not saved in Demo Mode.";
        /// <summary>
        /// These two confirmations describe the effect on the fuel economy calculation after
        /// non-engine fuel is removed or a partial fill up is added. Each ends with a period and
        /// can stand alone.
        /// </summary>
        public string Trip_NonEngineFuelRemoved = "The non-engine fuel used has been removed from the trip fuel economy.";
        public string Trip_PartialFuelTankFilled = "The partial fill up has been added and will be used in the next fuel economy calculation.";
        public string Trip_UpdateNotesNotice = "You can edit the notes of this trip. Your changes are saved with the trip.";

        //Drive

        public string Drive_Performance = "Drive Performance";
        /// <summary>
        /// The drive performance labels are plain nouns with no units. Drive_Speed reads "Actual
        /// Speed", which keeps it apart from Drive_MaxSpeed and Drive_CruiseSpeed on the same page.
        /// </summary>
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

        /// <summary>
        /// The fuel labels largely repeat the Trip wording but live in separate Drive fields.
        /// Drive_InstantFuelEconomy and Drive_AverageFuelEconomy shorten Economy to "Econ" in the
        /// value itself.
        /// </summary>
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

        /// <summary>
        /// Drive_EngineHours is the group heading. Drive_TotalHours reads "Total Hours" and
        /// Drive_IdleHours reads "Total Idle Hours", which differ from the shorter "Engine Hrs" and
        /// "Idle Hrs" used on the Trip page.
        /// </summary>
        public string Drive_EngineHours = "Engine Hours";
        public string Drive_TotalHours = "Total Hours";
        public string Drive_IdleHours = "Total Idle Hours";

        /// <summary>
        /// Drive_DefLevel holds "DEF Gauge", the same as Trip_DefGauge, while Repair_DEFLevel and
        /// Gauges_DefLevel hold "DEF Level". DEF and DPF stay upper case in every value.
        /// </summary>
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
        /// <summary>
        /// The Repair labels are split under group headings: Engine, Truck, Coolant, Brakes and
        /// Cruise Control. Each heading value is a single word or a short phrase, and the readings
        /// below it carry no units.
        /// </summary>
        public string Repair_RPM = "RPM";
        public string Repair_Speed = "Speed";
        public string Repair_BoostPressure = "Boost Pressure";
        public string Repair_LoadPercent = "Load Percent";
        public string Repair_OilPressure = "Oil Pressure";
        public string Repair_OilTemp = "Oil Temp";
        public string Repair_TransTemp = "Trans Temp";
        public string Repair_ExhaustTemp = "Exhaust Temp";
        public string Repair_DPFPressure = "DPF Pressure";

        /// <summary>
        /// Repair_Odometer and Repair_Distance are separate labels with different words. Replacing
        /// one does not rename the other.
        /// </summary>
        public string Repair_Truck = "Truck";
        public string Repair_Clutch = "Clutch";
        public string Repair_Brake = "Brake";
        public string Repair_Accelerator = "Accelerator";
        public string Repair_ParkBrake = "Park Brake";
        public string Repair_Battery = "Battery";
        public string Repair_DEFLevel = "DEF Level";
        public string Repair_Odometer = "Odometer";
        public string Repair_Distance = "Distance";

        /// <summary>
        /// Repair_Coolant acts as the group heading, followed by four coolant and fan readings.
        /// </summary>
        public string Repair_Coolant = "Coolant";
        public string Repair_CoolantTemp = "Coolant Temp";
        public string Repair_CoolantLevel = "Coolant Level";
        public string Repair_CoolantPressure = "Coolant Pressure";
        public string Repair_FanState = "Fan State";

        /// <summary>
        /// Repair_Brakes is plural and heads the group, while Repair_Brake on the Truck list above
        /// is singular.
        /// </summary>
        public string Repair_Brakes = "Brakes";
        public string Repair_BrakePressure = "Brake Pressure";
        public string Repair_BrakePrimary = "Brake Primary";
        public string Repair_BrakeSecondary = "Brake Secondary";

        /// <summary>
        /// The cruise values are the shortest form of each state, such as Set, Coast, Resume and
        /// Accel. Logging_CruiseSet and its neighbours hold longer forms with "Cruise" in front.
        /// </summary>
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
        /// <summary>
        /// Faults_Description is the full word and Faults_Desc further down is the short column
        /// form. Faults_More ends with three dots, as a link that leads to more text.
        /// </summary>
        public string Faults_Description = "Description";
        public string Faults_More = "More...";
        public string Faults_MoreRepair = "See your local repair facility.";
        public string Faults_MoreInfo = "Tap a fault to see more information";
        /// <summary>
        /// Faults_Clear1587Button reads "Clear All Faults", while Faults_ClearButton reads "Clear
        /// Faults". The two captions are distinct values.
        /// </summary>
        public string Faults_ShowButton = "Show Saved Files";
        public string Faults_ResetButton = "Reset Faults";
        public string Faults_ClearButton = "Clear Faults";
        public string Faults_Clear1587Button = "Clear All Faults";
        public string Faults_LocateButton = "Locate a Dealer";
        public string Faults_ActiveButton = "Active Faults";
        public string Faults_InActiveButton = "InActive Faults";
        /// <summary>
        /// The two "command sent" confirmations state only that a command was sent, not that it
        /// worked. The notices that follow say that support depends on the manufacturer.
        /// </summary>
        public string Faults_ResetFaultsSent = "Reset faults command sent.";
        public string Faults_ClearFaultsSent = "Clear faults command sent.";
        /// <summary>
        /// The waiting time in this sentence is written as digits inside the text. It is not
        /// derived from any value in this class, so changing a timer elsewhere does not update the
        /// wording.
        /// </summary>
        public string Faults_ResetCycleNotice = "For some faults you may need to cycle the key off and on, wait 30 seconds, then cycle the key again.";
        public string Faults_ResetFaultsNotice = "Note that resetting faults may not be supported by your manufacturer.";
        public string Faults_ClearFaultsNotice = "Note that clearing inactive faults may not be supported by your manufacturer.";
        public string Faults_InActiveFaultsNotice = "Note that some manufacturers do not allow you to see inactive faults.";
        /// <summary>
        /// The warning ends with a question mark and asks for a yes-or-no decision. It follows
        /// Faults_ClearFaultsNotice, which covers the same action without a question.
        /// </summary>
        public string Faults_ClearFaultsWarning = "Warning! Clearing inactive faults may void your warranty. Do you still want to clear the faults?";

        /// <summary>
        /// These short column headers include three-letter codes that stay upper case.
        /// Faults_Occurs and Faults_Occurrence are different words in separate fields.
        /// </summary>
        public string Faults_Source = "Source";
        public string Faults_SPN = "SPN";
        public string Faults_FMI = "FMI";
        public string Faults_Occurs = "Occurs";
        public string Faults_Occurrence = "Occurrence";
        public string Faults_Lamp = "Lamp";
        public string Faults_Desc = "Desc";
        public string Faults_PID = "PID";
        public string Faults_SID = "SID";

        /// <summary>
        /// The six lamp words run from Stop to NA. Faults_LampNone holds "NA" without a slash,
        /// while Common_NA holds "N/A", so the two not-available marks look different on screen.
        /// </summary>
        public string Faults_LampStop = "Stop";
        public string Faults_LampProtect = "Protect";
        public string Faults_LampWarning = "Warning";
        public string Faults_LampMalfunction = "Malfunction";
        public string Faults_LampInfo = "Info";
        public string Faults_LampNone = "NA";

        /// <summary>
        /// The freeze-frame labels are single words without units, and each is shorter than its
        /// Drive or Repair counterpart.
        /// </summary>
        public string Faults_FreezeFrame = "Freeze Frame";
        public string Faults_RPM = "RPM";
        public string Faults_Speed = "Speed";
        public string Faults_Temp = "Temp";
        public string Faults_Load = "Load";
        public string Faults_Boost = "Boost";
        public string Faults_Torque = "Torque";

        /// <summary>
        /// Faults_SaveEmailButton puts a slash between two actions in one caption.
        /// Faults_MoreInfoButton holds "Troubleshoot", a value unlike its field name.
        /// </summary>
        public string Faults_SaveEmailButton = "Save/Email";
        public string Faults_MoreInfoButton = "Troubleshoot";

        /// <summary>
        /// These are the save-dialog labels. Faults_FileName, Faults_TruckNo and Faults_Notes hold
        /// the same words as the Logging and Trip labels but are separate fields.
        /// </summary>
        public string Faults_SaveTitle = "Save Fault";
        public string Faults_FileName = "File Name";
        public string Faults_TruckNo = "Truck No";
        public string Faults_Notes = "Notes";
        public string Faults_Fault = "Fault";

        /// <summary>
        /// Faults_Reset is a past-tense statement, "Faults Have Been Reset". Faults_AutoEmail holds
        /// the same words as Settings_AutoEmailFaults.
        /// </summary>
        public string Faults_Files = "Saved Faults";
        public string Faults_FaultCode = "Fault Code";
        public string Faults_Occurred = "Fault Occurred";
        public string Faults_Reset = "Faults Have Been Reset";
        public string Faults_AutoEmail = "Auto Email Faults";

        /// <summary>
        /// The save, email and delete captions are paired with their results, Faults_Saved and
        /// Faults_Deleted. Faults_Emailing ends with three dots as an in-progress status.
        /// </summary>
        public string Faults_SaveButton = "Save Fault";
        public string Faults_EmailButton = "Email Fault";
        public string Faults_DeleteButton = "Delete Fault";
        public string Faults_Saved = "Fault Saved";
        public string Faults_Deleted = "Fault Deleted";
        public string Faults_Emailing = "Emailing Fault...";

        /// <summary>
        /// Faults_Distance and Faults_DistanceMetric are plural, lower-case unit words, one
        /// imperial and one metric, written to follow a number. Both retrieval messages end with
        /// three dots.
        /// </summary>
        public string Faults_DealersTitle = "Select a Dealer";
        public string Faults_DealerTitle = "Selected Dealer";
        public string Faults_DealerSearchRadius = "Search Radius";
        public string Faults_DealersRetrieving = "Retrieving Dealers...";
        public string Faults_DealerRetrieving = "Retrieving Dealer Information...";
        public string Faults_Distance = "miles";
        public string Faults_DistanceMetric = "kilometers";
        /// <summary>
        /// The count of dealers shown is written as a word inside the sentence. It is not a value
        /// any code can read from here.
        /// </summary>
        public string Faults_DealersDemo = "Adapter not connected, only showing the first two dealers.";
        /// <summary>
        /// These four messages name what the dealer search needs: GPS, a network connection, at
        /// least one dealer in the search order, or a larger search radius. Each ends with a
        /// pointer to Settings or a check to make.
        /// </summary>
        public string Faults_NoGPS = "Dealer Search requires GPS. Please check your settings.";
        public string Faults_NoNetwork = "Dealer Search requires a Network connection. Please check your settings.";
        public string Faults_NoDealersSet = "There are no dealers set for searching. Use Settings to set the Dealer Search Order.";
        public string Faults_NoDealersFound = "There are no dealers found within your search radius. Try increasing the search radius in Settings.";
        public string Faults_NoRoadDistance = "Could not connect to the Internet to get road distance. Please check your Internet connection.";
        /// <summary>
        /// These are button captions in opposite pairs: sort by dealer or by distance, and filter
        /// or un-filter. Each action's wording can be changed without affecting its partner.
        /// </summary>
        public string Faults_SortDealerButton = "Sort by Dealer";
        public string Faults_SortDistanceButton = "Sort by Distance";
        public string Faults_FilterButton = "Filter Search Results";
        public string Faults_UnFilterButton = "Un-Filter Search Results";
        public string Faults_ShowMapButton = "Show Map Directions";

        //Info

        public string Info_Truck = "Truck";
        /// <summary>
        /// The Info headings name the four parts whose identity is listed: Truck, Engine, Brakes
        /// and Transmission.
        /// </summary>
        public string Info_Engine = "Engine";
        public string Info_Brakes = "Brakes";
        public string Info_Transmission = "Transmission";

        /// <summary>
        /// These identity labels are plain nouns without colons. The About page labels such as
        /// About_SerialNo end with a colon instead.
        /// </summary>
        public string Info_VIN = "VIN";
        public string Info_Make = "Make";
        public string Info_Model = "Model";
        public string Info_UnitNo = "Unit No";
        public string Info_SerialNo = "Serial No";
        public string Info_SoftwareId = "Software";

        /// <summary>
        /// This is a complete sentence about two modules reporting different VINs. It contains no
        /// token, so it does not name which values differed.
        /// </summary>
        public string Info_VOS = "Found different VINs in Truck and Engine ECU.";

        //Logging

        public string Logging_Title = "Data Logging";
        /// <summary>
        /// The logging setup labels pair with the unit fields below. Logging_Interval is followed
        /// by Logging_Seconds ("(secs)") and Logging_AutoEmail by Logging_Minutes ("(mins)").
        /// </summary>
        public string Logging_FileName = "File Name";
        public string Logging_TruckNo = "Truck No";
        public string Logging_Interval = "Interval";
        public string Logging_Seconds = "(secs)";
        public string Logging_AutoEmail = "Email Every";
        public string Logging_Minutes = "(mins)";
        /// <summary>
        /// These four checkbox labels describe conditions. Logging_TruckInfo is fixed text, while
        /// Logging_VehicleInfo further down holds a #Vehicle# token for the same idea.
        /// </summary>
        public string Logging_EmailSaved = "Email when Logging is Stopped";
        public string Logging_DeleteFile = "Delete File after Emailing";
        public string Logging_AutoStart = "Start/Stop with Ignition Key";
        public string Logging_TruckInfo = "Include Truck Info";
        /// <summary>
        /// Logging_UTCDate, Logging_LocalDate and Logging_HomeDate are the three time choices. The
        /// Logging_DateTime fields below hold the matching column headers with the zone in
        /// parentheses.
        /// </summary>
        public string Logging_UTCDate = "UTC Time";
        public string Logging_LocalDate = "Local Time";
        public string Logging_HomeDate = "Home Time";

        /// <summary>
        /// The started and stopped messages are full sentences with a period. They can be shown as
        /// they are, without joining anything.
        /// </summary>
        public string Logging_Started = "Data Logging has Started.";
        public string Logging_Stopped = "Data Logging has Stopped.";

        /// <summary>
        /// DateTime is written as one word, with the zone in parentheses after it. A log file that
        /// uses these headers gets exactly these strings as column names.
        /// </summary>
        public string Logging_DateTimeUtc = "DateTime (UTC)";
        public string Logging_DateTimeHome = "DateTime (Home)";
        public string Logging_DateTimeLocal = "DateTime (Local)";

        /// <summary>
        /// These are log column headers. Logging_Distance reads "Engine Distance" and
        /// Logging_Odometer reads "Truck Odometer", so the two distance sources stay distinct in a
        /// file.
        /// </summary>
        public string Logging_RPM = "RPM";
        public string Logging_Speed = "Speed";
        public string Logging_AccPedPos = "Accelerator Pedal Position";
        public string Logging_ThrottlePos = "Throttle Position";
        public string Logging_Distance = "Engine Distance";
        public string Logging_Odometer = "Truck Odometer";
        public string Logging_TotalHours = "Total Engine Hours";
        public string Logging_IdleHours = "Total Idle Hours";

        /// <summary>
        /// The percent sign sits in parentheses directly after the word with no space, as in
        /// "Engine Load(%)". A header compared as text must match this spacing.
        /// </summary>
        public string Logging_PctLoad = "Engine Load(%)";
        public string Logging_PctTorque = "Engine Torque(%)";
        public string Logging_IntakePressure = "Intake Pressure";
        public string Logging_IntakeTemp = "Intake Temperature";
        public string Logging_CoolantTemp = "Coolant Temperature";
        public string Logging_OilTemp = "Oil Temperature";
        public string Logging_TransTemp = "Transmission Temperature";
        public string Logging_ExhaustTemp = "Exhaust Temperature";

        /// <summary>
        /// Logging_FuelLevel and Logging_FuelGauge are different headers. Logging_HiResFuelUsed
        /// adds "HiRes" in front of "Fuel Used" to tell it apart from Logging_FuelUsed.
        /// </summary>
        public string Logging_FuelRate = "Fuel Rate";
        public string Logging_FuelLevel = "Fuel Level";
        public string Logging_FuelGauge = "Fuel Gauge";
        public string Logging_AvgFuelEcon = "Average Fuel Economy";
        public string Logging_InstFuelEcon = "Instant Fuel Economy";
        public string Logging_FuelUsed = "Fuel Used";
        public string Logging_HiResFuelUsed = "HiRes Fuel Used";
        public string Logging_IdleFuelUsed = "Idle Fuel Used";

        /// <summary>
        /// The pressure and switch headers name their source in words. Logging_BrakeAirPressure
        /// reads "Brake Pressure" rather than including "Air".
        /// </summary>
        public string Logging_OilPressure = "Oil Pressure";
        public string Logging_CoolantPressure = "Coolant Pressure";
        public string Logging_BrakeAirPressure = "Brake Pressure";
        public string Logging_BrakeSwitch = "Brake Pedal Switch";
        public string Logging_ClutchSwitch = "Clutch Pedal Switch";
        public string Logging_ParkingBrake = "Parking Brake";
        public string Logging_FanState = "Fan State";

        /// <summary>
        /// The cruise headers all start with "Cruise", unlike the bare Repair values such as Set
        /// and Coast. This keeps each log column name clear on its own.
        /// </summary>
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

        /// <summary>
        /// Logging_GPS holds "GPS Coordinates". The State headers that follow name per-state
        /// totals, which match the IFTA page.
        /// </summary>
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

        /// <summary>
        /// The disclaimer is one sentence that starts with "Notice -". It can be shown as it is,
        /// without a token to fill.
        /// </summary>
        public string Logging_IFTADisclaimer = "Notice - The data here is from the ECM and may not reflect the actual data required by IFTA.";

        /// <summary>
        /// Logging_IntervalError and Logging_EmailIntervalError both name zero as the rejected
        /// value. The digit is part of the text, not a checked limit.
        /// </summary>
        public string Logging_NoDataFile = "No Data";
        public string Logging_EmailInterval = "Email Interval";
        public string Logging_IntervalError = "The Interval cannot be 0.";
        public string Logging_EmailIntervalError = "The Email Interval cannot be 0.";
        /// <summary>
        /// This is a complete sentence asking for at least one checked item. It has no token and no
        /// leading space.
        /// </summary>
        public string Logging_NothingToLog = "You much check at least one item to start logging.";
        public string Logging_BatteryPower = "Data Logging is not recommended under battery power.";
        /// <summary>
        /// The three auto-email messages cover a busy queue, a timeout and a failure. The timeout
        /// text points to the Email Timeout setting by its label, Settings_EmailTimeout.
        /// </summary>
        public string Logging_AutoEmailIsBusy = "Logging Auto Email will be sent after the current email is sent.";
        public string Logging_AutoEmailTimeout = "Logging Auto Email timed out but it may still be sent. Check your Email Timeout Setting.";
        public string Logging_AutoEmailFailed = "Logging Auto Email failed, check your Internet connection.";

        /// <summary>
        /// Logging_StartLogging and Logging_StartButton both hold "Start Logging".
        /// Logging_StopLogging and Logging_StopButton, and Logging_WaitLogging and
        /// Logging_WaitButton, are also equal pairs held in separate fields.
        /// </summary>
        public string Logging_StartLogging = "Start Logging";
        public string Logging_StopLogging = "Stop Logging";
        public string Logging_WaitLogging = "Waiting";
        public string Logging_ShowLogsButton = "Show Log Files";
        /// <summary>
        /// Logging_EmailSubject and Logging_EmailBody are a subject and body pair. The body is a
        /// short sentence without a period.
        /// </summary>
        public string Logging_EmailSubject = "Log File";
        public string Logging_EmailBody = "Log File is Attached";
        public string Logging_Emailing = "Emailing Log File...";

        /// <summary>
        /// The three option headings group the logging settings. Logging_VehicleInfo holds a
        /// #Vehicle# token: replaced with "Truck", it reads "Include Truck Info", the same as
        /// Logging_TruckInfo.
        /// </summary>
        public string Logging_EmailOptions = "Email Options";
        public string Logging_TimeOptions = "Time Options";
        public string Logging_DataOptions = "Data Options";
        public string Logging_VehicleInfo = "Include #Vehicle# Info";
        public string Logging_StartButton = "Start Logging";
        public string Logging_StopButton = "Stop Logging";
        public string Logging_WaitButton = "Waiting";
        /// <summary>
        /// The message asks for a different file name. It has no token, so the clashing name is not
        /// shown in it.
        /// </summary>
        public string Logging_File_Exists = "The log file already exists. Please enter a different File Name.";

        /// <summary>
        /// The LogFiles fields are the captions and result for the saved log list. LogFiles_Deleted
        /// ends with a period, unlike the Logging button captions.
        /// </summary>
        public string LogFiles_Title = "Logging Files";
        public string LogFiles_Deleted = "Log File Deleted.";
        public string LogFiles_EmailButton = "Email Log File";
        public string LogFiles_DeleteButton = "Delete Log File";

        //IFTA

        public string IFTA_Title = "IFTA";
        /// <summary>
        /// IFTA_CurrentTitle holds "Current Location", the same as Trip_CurrentLocation.
        /// IFTA_StateTitle heads the per-state totals.
        /// </summary>
        public string IFTA_CurrentTitle = "Current Location";
        public string IFTA_StateTitle = "In-State Totals";
        public string IFTA_State = "State";
        public string IFTA_Duration = "Duration";
        /// <summary>
        /// Start Recording and Stop Recording are the two states of one action. The email and
        /// delete captions that follow mirror the Logging ones.
        /// </summary>
        public string IFTA_StartRecording = "Start Recording";
        public string IFTA_StopRecording = "Stop Recording";
        public string IFTA_EmailButton = "Email IFTA File";
        public string IFTA_DeleteButton = "Delete IFTA File";
        public string IFTA_EmailSubject = "IFTA File";
        public string IFTA_EmailBody = "IFTA File is Attached";
        public string IFTA_Emailing = "Emailing IFTA File...";
        public string IFTA_Deleted = "IFTA File Deleted.";
        /// <summary>
        /// IFTA_StateCrossing is a short sentence with a period. IFTA_NoGPS and IFTA_NoNetwork
        /// follow the same wording as Faults_NoGPS and Faults_NoNetwork, in separate fields.
        /// </summary>
        public string IFTA_StateCrossing = "Crossing State Line.";
        public string IFTA_NoGPS = "IFTA requires GPS. Please check your settings.";
        public string IFTA_NoNetwork = "IFTA requires a Network connection. Please check your settings.";

        /// <summary>
        /// IFTA_TruckInfo holds the same words as Logging_TruckInfo. IFTA_NoFuelData ends with a
        /// yes-or-no question about starting anyway.
        /// </summary>
        public string IFTA_FuelGauge1 = "Fuel Gauge 1";
        public string IFTA_TruckInfo = "Include Truck Info";
        public string IFTA_NoLocation = "Could not get your current state. Check that Location services are turned on.";
        public string IFTA_NoFuelData = "The fuel used is not available from the engine, so the state fuel totals will not be recorded. Do you want to start recording?";

        //Remoting

        public string Remoting_Title = "Remoting";
        /// <summary>
        /// Four literal pieces are joined with + into one value. Three of them end with \n\n, and
        /// the third also has \n\n inside it. The result is five paragraphs separated by blank
        /// lines. Editing one piece must keep its trailing line breaks, or two paragraphs merge.
        /// </summary>
        public string Remoting_Text = "Remoting allows a web browser to connect to the adapter and view your truck information and check your faults.\n\n"+
            "You can access the adapter with a web browser after starting Remoting here.\n\n" +
            "WARNING - Truck information will be sent to the browser using your mobile data connection.\n\nThe web browser app is located at the FennoVan for Trucks website.\n\n" +
            "NOTE - This feature is currently in Beta test and changes to the Remoting web pages will be on-going.";
        /// <summary>
        /// Each caption has one \n inside it, so it shows on two lines, for example "Start a
        /// Remote" above "Session".
        /// </summary>
        public string Remoting_StartButton = "Start a Remote\nSession";
        public string Remoting_StopButton = "Stop the Remote\nSession";
        /// <summary>
        /// Failure, start and stop results are short phrases without periods.
        /// </summary>
        public string Remoting_Failed = "Failed to start Remoting";
        public string Remoting_Started = "Remoting Started";
        public string Remoting_Stopped = "Remoting Stopped";

        //Settings

        public string Settings_NumericError = "Value must be numeric.";
        /// <summary>
        /// Settings_NumericError and Settings_DemoMode are sentences used when editing a setting.
        /// Settings_DemoMode says that editing needs a connected adapter.
        /// </summary>
        public string Settings_DemoMode = "Edit requires a connected Adapter.";

        /// <summary>
        /// From here, most settings come as a pair: a short label, then a field with the same name
        /// plus Text that holds a full explanatory sentence. Changing one of the pair leaves the
        /// other as it was.
        /// </summary>
        public string Settings_GeneralTitle = "General Settings";
        public string Settings_Metric = "Metric";
        public string Settings_MetricText = "Change the displayed data to metric.";
        public string Settings_AppBrightness = "App Brightness";
        public string Settings_AppBrightnessText = "Automatically brighten the screen on startup.";
        /// <summary>
        /// These labels are worded as negatives ("Do Not Show ..."), while the field names read
        /// Show. The label therefore names what turning the option on will hide.
        /// </summary>
        public string Settings_ShowEULA = "Do Not Show EULA";
        public string Settings_ShowEULAText = "Do not show the EULA on startup.";
        public string Settings_ShowDemo = "Do Not Show Demo Mode";
        public string Settings_ShowDemoText = "Do not allow the app to enter Demo Mode.";
        /// <summary>
        /// The IOS variants say "Default Data" and "no connected Adapter" where Settings_ShowDemo
        /// and Settings_ShowDemoText say "Demo Mode". They are separate fields holding separate
        /// wording.
        /// </summary>
        public string Settings_ShowDemoIOS = "Do Not Show Default Data";
        public string Settings_ShowDemoTextIOS = "Do not show default data when there is no connected Adapter.";
        public string Settings_ShowLogo = "Do Not Show Logo";
        public string Settings_ShowLogoText = "Do not show the logo on the Home page.";
        /// <summary>
        /// Settings_ShowFaults is worded positively, unlike the "Do Not Show" labels around it.
        /// Settings_ShowInfoFaultsText defines informational faults in parentheses as faults
        /// without a lamp.
        /// </summary>
        public string Settings_ShowFaults = "Show Faults on Startup";
        public string Settings_ShowFaultsText = "Show the fault page on startup if there are faults.";
        public string Settings_ShowInfoFaults = "Do Not Show Informational Faults";
        public string Settings_ShowInfoFaultsText = "Do not show informational faults (faults without a lamp).";
        public string Settings_ShowFaultNotices = "Do Not Show Fault Notices";
        public string Settings_ShowFaultNoticesText = "Do not show the manufacturer notices and warnings that popup on the fault page.";
        /// <summary>
        /// Settings_AutoEmailFaults holds the same words as Faults_AutoEmail. The Text field adds
        /// when the email is sent.
        /// </summary>
        public string Settings_AutoEmailFaults = "Auto Email Faults";
        public string Settings_AutoEmailFaultsText = "Automatically email faults when they occur or when they are reset.";
        public string Settings_RememberTruck = "Remember Truck Data On Exit";
        public string Settings_RememberTruckText = "Remember truck data when exiting the app. This will improve performance if you use only one truck.";
        /// <summary>
        /// The Text sentence notes that ignoring GPS affects IFTA recording and dealer searching,
        /// which matches the GPS messages in those sections.
        /// </summary>
        public string Settings_IgnoreGPS = "Ignore GPS";
        public string Settings_IgnoreGPSText = "Do not check for GPS and get your current location when the App starts. This can improve startup time but is not recommended if you use IFTA recording or Dealer searching.";
        public string Settings_ForcePortrait = "Force Portrait Mode";
        public string Settings_ForcePortraitText = "Force the app to stay in portrait mode.";
        public string Settings_ConnectLast = "Connect to Last Adapter";
        public string Settings_ConnectLastText = "Connect only to the last adapter the app connected to. This will keep the app from accidently connecting to another nearby adapter.";
        /// <summary>
        /// The sleep delay is written as a number inside the sentence. It is not a value read from
        /// anywhere in this class.
        /// </summary>
        public string Settings_AllowSleep = "Allow Adapter to Sleep";
        public string Settings_AllowSleepText = "Set the Adapter to sleep after 2 minutes of no activity and wake when the App connects.";
        /// <summary>
        /// The two Text variants describe the same Performance Improvement setting. The first
        /// refers to the "Performance Interval" setting, whose label is
        /// Settings_PerformanceInterval further down.
        /// </summary>
        public string Settings_Performance = "Performance Improvement";
        public string Settings_PerformanceText = "Improve the performance of slower PGNs (Brake Pressures, Odometer, Temps, etc) by interrupting faster PGNs (RPM, Speed, Fuel Economy, etc). See the Performance Interval system setting for the interrupt interval.";
        public string Settings_PerformanceText3_7 = "Improve the performance of slower PGNs (Brake Pressures, Odometer, Temps, etc) by slowing down faster PGNs (RPM, Speed, Fuel Economy, etc). Firmware 3.8+ will improve this setting.";
        /// <summary>
        /// Each Text value explains its label in one or two sentences. These values are longer than
        /// typical setting descriptions, so a layout that shows them needs room to wrap.
        /// </summary>
        public string Settings_IgnoreDEF = "Ignore Aftertreatment";
        public string Settings_IgnoreDEFText = "Do not attempt to retrieve Aftertreatment information (DEF Used, DPF Regens, etc). This can improve performance for trucks that do not have Aftertreatment systems or if you are not interested in the information.";
        public string Settings_GaseousFuel = "Uses Gaseous Fuel";
        public string Settings_GaseousFuelText = "Your truck uses gaseous fuel like CNG rather than normal fuel.";
        /// <summary>
        /// The label and its Text describe a reset applied at the next startup.
        /// Alert_ResetFactorySettings and its IOS variant hold the follow-up messages.
        /// </summary>
        public string Settings_FactoryReset = "Reset to Factory Settings";
        public string Settings_FactoryResetText = "Reset to factory settings on next startup.";

        /// <summary>
        /// Settings_EmailAddressError says the address is not valid. Alert_EnterEmailAddress and
        /// Alert_ValidateEmailAddress point back to this setting.
        /// </summary>
        public string Settings_EmailAddress = "Email Address";
        public string Settings_EmailAddressText = "Enter or change your email address.";
        public string Settings_EmailAddressError = "Email address is not a valid address.";

        public string Settings_TimeZone = "Home Time Zone";
        public string Settings_TimeZoneText = "Select your home terminal time zone.";

        /// <summary>
        /// Both offset descriptions allow a plus or minus value. Settings_FuelUsedOffsetTitle and
        /// Settings_FuelUsedOffsetPctTitle further down label the amount and percent forms.
        /// </summary>
        public string Settings_OdometerOffset = "Odometer Offset";
        public string Settings_OdometerOffsetText = "Adjust the odometer reading with a plus or minus offset.";

        public string Settings_FuelUsedOffset = "Fuel Used Offset";
        public string Settings_FuelUsedOffsetText = "Adjust the fuel used reading with a plus or minus offset.";

        public string Settings_LedBrightness = "Led Brightness";
        public string Settings_LedBrightnessText = "Adjust the brightness of the Adapter LEDs.";
        /// <summary>
        /// The range 1 to 100 is written into the text. A different limit in validation would leave
        /// this message showing the old numbers.
        /// </summary>
        public string Settings_LedBrightnessError = "Brightness must be between 1 and 100.";

        public string Settings_DealerSearch = "Dealer Search Order";
        public string Settings_DealerSearchText = "Change the order of dealer searches.";

        public string Settings_FuelTanks = "Fuel Tanks";
        public string Settings_FuelTanksText = "Set the size and capacity of your fuel tank(s).";

        /// <summary>
        /// The three language names are written in English in this English text set. A different
        /// instance could hold other spellings for the same fields.
        /// </summary>
        public string Settings_Language = "Language";
        public string Settings_LanguageText = "Select the App Language.";
        public string Settings_LanguageEnglish = "English";
        public string Settings_LanguageFrench = "French";
        public string Settings_LanguageSpanish = "Spanish";

        /// <summary>
        /// The five theme names run from Default to X-Large. Their order in the source does not
        /// matter, because each is read by field name.
        /// </summary>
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
        /// The limits of 20 and 12 characters are written into the text, not taken from any value
        /// here.
        /// </summary>
        public string Settings_SecurityNameError = "User Name cannot exceed 20 characters.";
        public string Settings_SecurityPasswordError = "Password cannot exceed 12 characterss.";

        /// <summary>
        /// The \n splits the title into two lines: "Dealer Search Order" above "Tap a Dealer to
        /// Change".
        /// </summary>
        public string Settings_DealerOrderTitle = "Dealer Search Order\nTap a Dealer to Change";
        public string Settings_DealerOrderSelection = "Select a Dealer";
        public string Settings_DealerOrderNone = "None";

        public string Settings_FuelTanksTitle = "Fuel Tank Settings";
        public string Settings_FuelTankType = "Fuel Tank Types";
        /// <summary>
        /// The Text value lists the three choices, Single, Dual and Different, which match the
        /// three Settings_FuelTankType fields that follow.
        /// </summary>
        public string Settings_FuelTankTypeText = "Single, Dual, or Different";
        public string Settings_FuelTankTypeSingle = "Single";
        public string Settings_FuelTankTypeDual = "Dual";
        public string Settings_FuelTankTypeDifferent = "Different";
        public string Settings_PrimaryFuelCapacity = "Primary Fuel Tank Capacity";
        /// <summary>
        /// Both capacity descriptions name gallons in the text itself. No unit is taken from the
        /// Metric setting here.
        /// </summary>
        public string Settings_PrimaryFuelCapacityText = "Set the capacity of your primary fuel tank (in gallons).";
        public string Settings_SecondaryFuelCapacity = "Secondary Fuel Tank Capacity";
        public string Settings_SecondaryFuelCapacityText = "Set the capacity of your secondary fuel tank (in gallons).";
        public string Settings_TankFuelLevelFull = "Full Tank Fuel Level";
        public string Settings_TankFuelLevelFullText = "Set the fuel level for a full tank (in %).";
        /// <summary>
        /// The three level messages describe a rule across two settings: Full must be between 10
        /// and 100 and greater than Non-Full, and Non-Full must be less than Full. The numbers are
        /// literal text.
        /// </summary>
        public string Settings_TankFuelLevelFullError1 = "Full Level must be between 10 and 100.";
        public string Settings_TankFuelLevelFullError2 = "Full Tank Level must be greater than Non-Full Level.";
        public string Settings_TankFuelLevelNotFull = "Non-Full Tank Fuel Level";
        public string Settings_TankFuelLevelNotFullText = "Set the fuel level for a non-full tank (in %).";
        public string Settings_TankFuelLevelNotFullError = "Non-Full Tank Level must be less than Full Level.";

        public string Settings_SystemTitle = "System Settings";
        /// <summary>
        /// The Requested PGNs and Adapter Memory descriptions both end with "Tap to update.", so
        /// their values are refreshed when tapped, not live.
        /// </summary>
        public string Settings_RequestedPGNs = "Requested PGNs";
        public string Settings_RequestedPGNsText = "The number of PGNs currently being requested. Tap to update.";
        public string Settings_AdapterMemory = "Adapter Memory";
        public string Settings_AdapterMemoryText = "The Adapter memory currently being used. Tap to update.";
        /// <summary>
        /// The BLE and Bluetooth 2.1 descriptions mirror each other: each says to always use one
        /// method instead of the other. Both end with the same sentence about connection time.
        /// </summary>
        public string Settings_UseBLE = "Use Bluetooth Low Energy (BLE)";
        public string Settings_UseBLEText = "Always connect to the adapter using Bluetooth Low Energy (BLE) instead of Bluetooth Classic 2.1. This will speed up connection time.";
        public string Settings_UseBT21 = "Use Bluetooth Classic 2.1";
        public string Settings_UseBT21Text = "Always connect to the adapter using Bluetooth Classic 2.1 instead of Bluetooth Low Energy (BLE). This will speed up connection time.";
        public string Settings_UseBLE21EditText = "Use must restart the App to change to a BLE or Bluetooth 2.1 Adapter.";
        /// <summary>
        /// The unpair description names a specific phone as an example. The retry description
        /// covers two cases: a single device that will not connect, and several adapters.
        /// </summary>
        public string Settings_BTConnection = "Use Alternate Bluetooth Connection";
        public string Settings_BTConnectionText = "Connect to the adapter using an alternate Bluetooth connection method.";
        public string Settings_BTForceUnPair = "Force Bluetooth Unpairing";
        public string Settings_BTForceUnPairText = "Force a Bluetooth unpair and re-pair of the adapter before connecting. This is required for some phones such as the ZTE z970.";
        public string Settings_BTRetrys = "Bluetooth Connection Retrys";
        public string Settings_BTRetrysText = "Set the number of Bluetooth re-connection attempts. If your mobile device does not connect, try setting this to a value that allows for a consistent connection. If you're using multiple adapters and have connection problems, un-pair all devices before connecting.";
        public string Settings_BTTimeout = "Bluetooth Discovery Timeout";
        public string Settings_BTTimeoutText = "Set the Bluetooth discovery timeout value (in seconds).";
        /// <summary>
        /// The J1939 and J1708 descriptions say which trucks use each bus.
        /// Settings_IgnoreJ1587Filtering and its Text field hold wording that names J1708.
        /// </summary>
        public string Settings_IgnoreCAN = "Ignore J1939 Data Bus";
        public string Settings_IgnoreCANText = "Do not attempt to retrieve data from the J1939 data bus. This data bus is used in newer trucks from 2004 onwards.";
        public string Settings_IgnoreJ1708 = "Ignore J1708 Data Bus";
        public string Settings_IgnoreJ1708Text = "Do not attempt to retrieve data from the J1708 data bus. This data bus is used in older trucks and by some brake ECUs in newer trucks.";
        public string Settings_IgnoreJ1587Filtering = "Ignore J1708 Data Filtering";
        public string Settings_IgnoreJ1587FilteringText = "Do not filter out erratic and invalid data from the J1708 data bus.";
        /// <summary>
        /// Settings_Force500kBusText says the option will be checked if the adapter already uses
        /// that bus, so the label can appear checked without the user setting it.
        /// </summary>
        public string Settings_J1708KeepPortOpen = "Keep J1708 Port Open";
        public string Settings_J1708KeepPortOpenText = "Keep the Adapter's J1708 port open at all times, even when the App is not connected. This is required for certain OEM's that will raise a fault if the port is not open.";
        public string Settings_Force500kBus = "Force 500K CAN Bus";
        public string Settings_Force500kBusText = "Force the Adapter to communicate with the ECUs using the 500K data bus. This will be checked if the Adapter is already communicating on the 500K bus.";
        public string Settings_IgnorePGNFiltering = "Ignore PGN Filtering";
        public string Settings_IgnorePGNFilteringText = "Instruct the Adapter to process all PGNs. This could negatively affect Adapter performance.";
        /// <summary>
        /// These three descriptions end with "This is a debugging setting." That closing sentence
        /// is repeated in each value, not shared.
        /// </summary>
        public string Settings_IgnoreHeartbeat = "Ignore Heartbeat";
        public string Settings_IgnoreHeartbeatText = "Instruct the App and the Adapter not to listen for a heartbeat. This will cause the App and the Adapter not to timeout in the event of a lost connection. This is a debugging setting.";
        public string Settings_SniffPGNs = "Sniff PGNs";
        public string Settings_SniffPGNsText = "Start/Stop PGN sniffing. This is a debugging setting.";
        public string Settings_Notifications = "Adapter Notifications";
        public string Settings_NotificationsText = "Instruct the Adapter to send system notificatons to FennoVan Support. This is a debugging setting.";
        /// <summary>
        /// The two heartbeat descriptions differ only in the background condition. Both name
        /// seconds as the unit.
        /// </summary>
        public string Settings_HeartbeatTimeout = "Adapter Data Timeout (Heartbeat)";
        public string Settings_HeartbeatTimeoutText = "Set the Adapter's communication timeout value (in seconds).";
        public string Settings_BGHeartbeatTimeout = "Background Data Timeout (Heartbeat)";
        public string Settings_BGHeartbeatTimeoutText = "Set the Adapter's communication timeout value (in seconds) when the App is not displayed (in the background).";
        /// <summary>
        /// The buffer descriptions name input, output and J1708 sizes. Settings_MaxInputBufferError
        /// gives 256 as the upper bound in literal text.
        /// </summary>
        public string Settings_MaxInputBuffer = "Adapter Comm Input Buffer Size";
        public string Settings_MaxInputBufferText = "Set the Adapter's communication input buffer size.";
        public string Settings_MaxInputBufferError = "Comm Input Buffer must be less than 256.";
        public string Settings_MaxReplyBuffer = "Adapter Comm Output Buffer Size";
        public string Settings_MaxReplyBufferText = "Set the Adapter's communication output buffer size.";
        /// <summary>
        /// Settings_PacketTimeoutText, Settings_J1708IdleTimeText, Settings_PerformanceIntervalText
        /// and Settings_MinIntervalText name milliseconds as their unit. The heartbeat and
        /// discovery timeouts above use seconds.
        /// </summary>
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
        /// <summary>
        /// Settings_MaxCommBufferText measures size in input packets, unlike the adapter buffer
        /// descriptions above, which name no unit.
        /// </summary>
        public string Settings_MaxCommBuffer = "Local Comm Buffer Size";
        public string Settings_MaxCommBufferText = "Set the local communication input buffer size (number of input packets).";
        /// <summary>
        /// Settings_EmailTimeoutText warns that the app pauses while it waits. Alert_EmailTimedOut
        /// and Logging_AutoEmailTimeout refer back to this setting.
        /// </summary>
        public string Settings_EmailTimeout = "Email Timeout";
        public string Settings_EmailTimeoutText = "Set the timeout for sending an email (in seconds). Be careful with this value as it will pause the App while waiting.";
        public string Settings_SendEventLog = "Send the Event Log";
        public string Settings_SendEventLogText = "Send the event log to FennoVan Support.";
        public string Settings_AutoSendEventLog = "Auto Send the Event Log";
        public string Settings_AutoSendEventLogText = "Auto send the event log to FennoVan Support.";
        /// <summary>
        /// The Text sentence lists the expected LED sequence. Alert_TestAdapter further down
        /// repeats the check in its own wording with different detail.
        /// </summary>
        public string Settings_TestAdapter = "Check the Adapter";
        public string Settings_TestAdapterText = "Check the Adapter's LEDs, J1939 and J1708 connections. Your key must be on before starting the test. The LEDs should first blink Red, Green, and Blue, then should go solid Green.";
        public string Settings_AdvancedFunctions = "Advanced Functions";
        public string Settings_AdvancedFunctionsText = "Access to advanced functions. This should only be used at the direction of FennoVan Support.";

        /// <summary>
        /// Settings_IgnoreLocation holds "Ignore Location". Several messages contain an
        /// #IgnoreLocation# token that reads naturally with this value in its place.
        /// </summary>
        public string Settings_IgnoreLocation = "Ignore Location";
        public string Settings_LockOrientation = "Lock Screen Orientation";
        public string Settings_AudioAlert = "Audio Alerts";
        public string Settings_SilentBackground = "Silent in Background";
        /// <summary>
        /// Settings_SilentBackgroundText and Settings_SilentReconnectionText each begin "Do not
        /// play", which describes what turning the option on stops.
        /// </summary>
        public string Settings_SilentBackgroundText = "Do not play audio alerts while the app is in the background.";
        public string Settings_SilentReconnection = "Silent Reconnection";
        public string Settings_SilentReconnectionText = "Do not play an audio alert when the app reconnects to the adapter.";

        public string Settings_FuelDefTitle = "Fuel and DEF Settings";
        public string Settings_FuelTankTypeSelection = "Select a Fuel Tank Type";
        /// <summary>
        /// This sentence states that zero is not allowed for the primary tank capacity. The zero is
        /// literal text.
        /// </summary>
        public string Settings_PrimaryFuelCapacityZero = "The primary fuel tank capacity cannot be 0.";
        public string Settings_DefCapacity = "DEF Tank Capacity";
        public string Settings_DefCapacityText = "Set the capacity of your DEF tank (in gallons).";
        public string Settings_CalculateDefUsed = "Calculate DEF Used";
        public string Settings_CalculateDefUsedText = "Calculate the DEF used from the DEF level and the DEF tank capacity.";
        public string Settings_FuelEconDistance = "Fuel Economy Distance";
        /// <summary>
        /// The #FuelEconDistance# token sits before the final period. Replaced with "100 miles",
        /// the sentence would end "The default is 100 miles."
        /// </summary>
        public string Settings_FuelEconDistanceText = "Set the distance used to calculate the average fuel economy. The default is #FuelEconDistance#.";
        public string Settings_FuelUsedOffsetTitle = "Amount";
        public string Settings_FuelUsedOffsetPctTitle = "Percent";
        /// <summary>
        /// The range of -100 to 100 is written into the text, including the minus sign.
        /// </summary>
        public string Settings_FuelUsedOffsetPctError = "The percent must be between -100 and 100.";
        public string Settings_ShowFuelLevelVolume = "Show Fuel Level as Volume";
        public string Settings_ShowFuelLevelVolumeText = "Show the fuel and DEF levels as a volume instead of a percent.";
        /// <summary>
        /// This confirmation states that dash gauges were updated after the volume option changed.
        /// </summary>
        public string Settings_ShowFuelLevelVolumeChange = "The fuel and DEF level gauges on your dash have been updated.";
        public string Settings_CalculateFuelLevel = "Calculate Fuel Level";
        /// <summary>
        /// Settings_CalculateFuelLevelText and Settings_CalculateFuelEconomyText each say what the
        /// calculation uses instead of the engine's value. Settings_ConfirmFuelFillUpText asks
        /// before a fill up resets the level.
        /// </summary>
        public string Settings_CalculateFuelLevelText = "Calculate the fuel level from the fuel used since the last fill up and the fuel tank capacity.";
        public string Settings_CalculateFuelEconomy = "Calculate Fuel Economy";
        public string Settings_CalculateFuelEconomyText = "Calculate the fuel economy from the distance and the fuel used instead of using the engine's value.";
        public string Settings_ConfirmFuelFillUp = "Confirm Fuel Fill Up";
        public string Settings_ConfirmFuelFillUpText = "Ask before a fuel fill up resets the calculated fuel level.";
        public string Settings_ResetLastFuelData = "The fuel tank capacity has changed, so the fuel statistics have been reset.";
        /// <summary>
        /// The value starts with a space, so appended to Settings_ResetLastFuelData it reads
        /// "...have been reset. Connect to the adapter..." with one space after the period.
        /// </summary>
        public string Settings_ResetLastFuelDataConnect = " Connect to the adapter to start collecting new fuel data.";
        public string Settings_ResetDefFuelData = "The DEF tank capacity has changed, so the DEF statistics have been reset.";

        public string Settings_SignalStrength = "Signal Strength";
        public string Settings_SignalStrengthShow = "Show Signal Strength";
        public string Settings_SignalStrengthShowText = "Show the Bluetooth signal strength between your device and the adapter.";
        public string Settings_SignalStrengthCurrent = "Current Signal Strength";
        /// <summary>
        /// The #SignalStrength# token starts the sentence. Replaced with Settings_SignalStrength
        /// ("Signal Strength"), it reads "Signal Strength is shown as a percent of the strongest
        /// signal."
        /// </summary>
        public string Settings_SignalStrengthInfo = "#SignalStrength# is shown as a percent of the strongest signal. If the signal is weak, move your device closer to the adapter.";
        public string Settings_CalibrateAdapter = "Calibrate the Adapter Signal";
        public string Settings_CalibrateAdapterText = "Calibrate the signal strength for where your device is used and where the adapter is plugged in.";
        public string Settings_CalibratedSignal = "Calibrated Signal";
        public string Settings_CalibrateWaiting = "Waiting to Calibrate";
        public string Settings_Calibrating = "Calibrating...";
        /// <summary>
        /// The token is followed by a literal percent sign. Replaced with 20, the last sentence
        /// reads "You are alerted when the signal drops below 20%." The number itself is not in
        /// this class.
        /// </summary>
        public string Settings_CalibrateInstructions = "Tap Calibrate, then walk from the adapter to the furthest place you use your device and back again. Tap Calibrated when done. You are alerted when the signal drops below #LowSignalStrengthPercent#%.";
        public string Settings_CalibrateIgnore = "Ignore Out of Range";
        public string Settings_CalibrateIgnoreText = "Do not alert when the signal strength is out of the calibrated range.";
        public string Settings_Calibrate = "Calibrate";
        public string Settings_Calibrated = "Calibrated";
        public string Settings_CalibrateCancel = "Cancel";
        public string Settings_CalibrateCanceled = "Calibration canceled.";
        /// <summary>
        /// Calibrate, Calibrated, Cancel and Calibration canceled are separate fields.
        /// Settings_CalibrateError is a short label without a period.
        /// </summary>
        public string Settings_CalibrateError = "Signal Error";

        public string Settings_TPMS = "Tire Pressure Monitoring";
        public string Settings_TPMSTitle = "Tire Pressure Monitoring Settings";
        public string Settings_TPMSEnabled = "Enable TPMS";
        public string Settings_TPMSEnabledText = "Show the tire pressures and temperatures from your Tire Pressure Monitoring System (TPMS).";
        public string Settings_TPMSVendor = "TPMS Vendor";
        public string Settings_TPMSAxle = "Axle";
        public string Settings_TPMSTires = "Tires";
        public string Settings_TPMSTrailer = "Trailer";
        /// <summary>
        /// The #TPMSAxle# token sits between two words. Replaced with "2", it reads "Axle 2 Tires".
        /// </summary>
        public string Settings_TPMSAxleTire = "Axle #TPMSAxle# Tires";
        /// <summary>
        /// The allowed tire counts of 2, 3, 4 or 0 are written in the text. The three messages that
        /// follow describe ordering rules for axles and trailers.
        /// </summary>
        public string Settings_TPMSTireEdit = "An axle can have 2, 3 or 4 tires, or 0 if it is not used.";
        public string Settings_TPMSAxleTires = "The first axle must have tires.";
        public string Settings_TPMSAxleEdit = "An axle without tires cannot be followed by an axle with tires. Enter the axles in order from front to back.";
        public string Settings_TPMSTrailerTires = "A trailer axle must have tires.";
        public string Settings_TPMSNoVendor = "Please select a TPMS vendor.";
        public string Settings_TPMSNoTires = "Please enter the number of tires for at least one axle.";
        public string Settings_TPMSDisabled = "Tire pressure monitoring has been turned off.";
        public string Settings_TPMSRestartApp = "The app needs to restart for this change to take effect.";

        //About

        public string About_Title = "Application";
        /// <summary>
        /// About_Title and About_Application both hold "Application". About_Adapter heads the
        /// adapter details.
        /// </summary>
        public string About_Application = "Application";
        public string About_Adapter = "Adapter";
        /// <summary>
        /// These labels end with a colon, as prefixes placed before a value, unlike the Info
        /// labels, which have no colon.
        /// </summary>
        public string About_FWVersion = "Firmware:";
        public string About_SWVersion = "Software:";
        public string About_HWVersion = "Hardware:";
        public string About_BuildDate = "Build Date:";
        public string About_SerialNo = "Serial No:";
        public string About_Company = "Company";
        /// <summary>
        /// Five literal pieces are joined with +. The first and third end with \n\n to start new
        /// paragraphs, and the second and fourth end with a space, so the words at each join stay
        /// apart.
        /// </summary>
        public string About_CompanyText = "FennoVan for Trucks is an application that wirelessly connects to the FennoVan Data Adapter plugged into the diagnostic port of your truck.\n\n" +
                                            "You can purchase the FennoVan Data Adapter from Amazon and authorized distributors. " +
                                            "You can also visit our website at adapter-vendor.example.\n\n" +
                                            "We are very interested in your opinion and any suggestions on how to make this product better. Please join our online forum at " +
                                            "adapter-vendor.example/forum and give us feedback (positive and negative).";
        public string About_UpdateAvailable = "Update Available";

        //Global

        public string Alert_OK = "OK";
        /// <summary>
        /// The first two alerts both send the user to the Settings page. Alert_EmailAddress
        /// explains what the address is used for.
        /// </summary>
        public string Alert_EnterEmailAddress = "Please enter your email address in the Settings page.";
        public string Alert_ValidateEmailAddress = "Please validate your email address in the Settings page.";
        public string Alert_EmailAddress = "This address is used to send you truck related information and to allow FennoVan Support to contact you if needed.";
        /// <summary>
        /// The \n\n puts the closing instruction, to connect manually, in its own paragraph after a
        /// blank line.
        /// </summary>
        public string Alert_SystemError = "A serious error has occurred and has been sent to FennoVan Support for help in determining its cause.\n\nYou need to manually connect to the adapter.";
        /// <summary>
        /// These are banner texts. Alert_DemoWarning is two words, and Alert_RemoteWarning has no
        /// final period.
        /// </summary>
        public string Alert_StaticWarning = "No connection, showing static data.";
        public string Alert_DemoWarning = "Demo Mode";
        public string Alert_DemoWarningIOS = "No connection, showing default data.";
        public string Alert_DemoFeature = "Sorry, this feature requires a connected Adapter.";
        public string Alert_NotConnected = "Not Connected";
        public string Alert_RemoteWarning = "Remote mode, showing data";

        /// <summary>
        /// Reconnecting and Reconnected form a before-and-after pair. The other connection alerts
        /// describe separate failures, each with its own advice.
        /// </summary>
        public string Alert_Reconnecting = "Attempting to re-establish connection.";
        public string Alert_Reconnected = "Adapter connection re-established.";
        public string Alert_BluetoothOff = "Bluetooth must be turned on to connect to the adapter.";
        public string Alert_LostConnection = "Lost connection to the adapter.";
        public string Alert_NoConnection = "Cannot connect or lost connection to the adapter. Try turning the key off then back on.";
        public string Alert_NoAdapter = "Cannot find the adapter. Ensure that it is paired, plugged into the truck and is blinking Blue or Green.";
        public string Alert_NoAdapterConnection = "The adapter is not responding. Wait for it to blink Blue or Green, or try unplugging and plugging it back in.";
        public string Alert_LostAdapterConnection = "Lost connection to the adapter. Ensure that it is plugged in and blinking Blue or Green.";
        /// <summary>
        /// The two remote-server messages end with the same advice to check the Internet connection
        /// and try again.
        /// </summary>
        public string Alert_NoRemoteConnection = "No response or an invalid response from the Remote Server. Check your Internet connection and try again.";
        public string Alert_LostRemoteConnection = "Lost connection to the Remote Server. Check your Internet connection and try again.";

        /// <summary>
        /// Alert_NewSWVersion and Alert_NewFWVersion announce software and firmware updates. The
        /// firmware message uses \n\n before the contact sentence.
        /// </summary>
        public string Alert_NewSWVersion = "There is a new version of the FennoVan app. Please download it from your App Store.";
        public string Alert_NewFWVersion = "There is a new version of the adapter firmware.\n\nContact FennoVan Support (support@adapter-vendor.example) for more information.";
        public string Alert_NoNetwork = "GPS is not available. Please ensure you have Location services turned on.";
        /// <summary>
        /// This one-time notice says the home time zone started as the local zone and can be
        /// changed in Settings.
        /// </summary>
        public string Alert_SetTimeZone = "Your home time zone has been initially set to the local time zone. You can change it in Settings.";

        /// <summary>
        /// These two status phrases state the key position and have no periods.
        /// </summary>
        public string Alert_KeyIsOn = "Key is On";
        public string Alert_KeyIsOff = "Key is Off";

        public string Alert_NotAuthenticated = "Your User Name and Password do not match the Adapter's User Name and Password.";
        /// <summary>
        /// The \n\n splits the message into a statement and a contact paragraph.
        /// Alert_AndroidBLEError uses the same layout.
        /// </summary>
        public string Alert_IncompatibleVersion = "Your adapter is not compatible with this version of the app.\n\nPlease contact FennoVan Support (support@adapter-vendor.example) for instructions on how to update your adapter.";
        public string Alert_AndroidBLEError = "A Bluetooth LE connection error has occurred. You may have to power cycle the adapter and restart the app to reconnect to the adapter.\n\nIf this error continues to occur contact FennoVan Support (support@adapter-vendor.example) for assistance.";
        /// <summary>
        /// The two Android warnings differ in effect. The first states that the Minimum Interval
        /// has been set to one second, and the second only recommends it.
        /// </summary>
        public string Alert_AndroidBLEWarning1 = "Warning, the Adapter's Minimum Interval has been set to one second. This is because Bluetooth LE on an Android device can be unstable at high data rates.";
        public string Alert_AndroidBLEWarning2 = "Warning, it is recommended that the Adapter's Minimum Interval be set to one second or greater because Bluetooth LE on an Android device can be unstable at high data rates.";

        /// <summary>
        /// Alert_ResetFactorySettingsIOS says the user must force close the app, while
        /// Alert_ResetFactorySettings says the app exits by itself.
        /// </summary>
        public string Alert_ResetFactorySettings = "The app will exit and perform a factory reset.";
        public string Alert_ResetFactorySettingsIOS = "You must force close the app to perform a factory reset.";

        /// <summary>
        /// Success, failure, busy and timed-out are four separate outcomes. The busy and timed-out
        /// texts both say the email may still be sent.
        /// </summary>
        public string Alert_EmailSuccess = "Email was sent.";
        public string Alert_EmailFailed = "Email failed, try again later.";
        public string Alert_EmailIsBusy = "App is busy sending another email, this email may be sent after the current email is sent.";
        public string Alert_EmailTimedOut = "Email timed out but it may still be sent. Check your Email Timeout Setting.";

        public string Alert_EmailEventLog = "Emailing Event Log.";

        /// <summary>
        /// The first piece ends with \n\n and itself contains another \n\n, so with the second
        /// piece the result is three paragraphs. The key-on and solid-Blue conditions sit in the
        /// middle paragraph.
        /// </summary>
        public string Alert_TestAdapter = "The adapter will now check the LEDs, and the J1939 and J1708 connections.\n\nYour key must be on and the Adapter LEDs solid Blue.\n\n" +
                                            "If any of the Red, Blue, and Green LEDs do not light up, or the adapter does not stay solid Green, contact FennoVan Support.";

        /// <summary>
        /// This is a complete sentence asking the user to check settings that were reset because
        /// they were corrupted.
        /// </summary>
        public string Alert_CorruptedSettings = "Some of your settings were corrupted and have been reset. Please check them.";

        /// <summary>
        /// These are short answer and dialog words. Alert_AppClosingTitle and
        /// Alert_AppClosingNotice pair a title with its message.
        /// </summary>
        public string Alert_GotIt = "Got It";
        public string Alert_Yes = "Yes";
        public string Alert_No = "No";
        public string Alert_Cancel = "Cancel";
        public string Alert_AppClosingTitle = "Closing the App";
        public string Alert_AppClosingNotice = "The app will close and disconnect from the adapter. To use it again, open it from your device.";
        /// <summary>
        /// The #Data# token sits mid-sentence and takes the name of the missing value. The sentence
        /// already has its final period after "wrong".
        /// </summary>
        public string Alert_FreightlinerData = "Freightliner engines may not send their #Data# to the adapter, so it can be missing or wrong.";
        public string Alert_MigrationTitle = "App Migration";
        /// <summary>
        /// The \n\n separates the explanation from the question. The last sentence says what the No
        /// answer does.
        /// </summary>
        public string Alert_MigrationFailed = "Your settings could not be moved from the previous version of #FennoVanApp# because that version is too old.\n\nDo you want to close the app? Tap No to continue with a new setup.";
        /// <summary>
        /// The #FuelTanks# token names a settings page. Replaced with Settings_FuelTanks ("Fuel
        /// Tanks"), it reads "Set it in Fuel Tanks to see the fuel remaining...".
        /// Alert_DefTankNotice uses the same token.
        /// </summary>
        public string Alert_FuelTankNotice = "Your fuel tank capacity is not set. Set it in #FuelTanks# to see the fuel remaining and the distance remaining.";
        public string Alert_DefTankNotice = "Your DEF tank capacity is not set. Set it in #FuelTanks# to see the DEF remaining and the DEF economy.";
        public string Alert_GPSRequired = "This requires GPS. Check that Location services are turned on and that '#IgnoreLocation#' is turned off in Settings.";
        /// <summary>
        /// Five tokens and three \n escapes build a small address block. There is a blank line
        /// after the city line and another before the question, and the latitude and longitude sit
        /// on their own lines.
        /// </summary>
        public string Alert_ShowMap = "#City#, #State#, #Country#\n\nLatitude: #Latitude#\nLongitude: #Longitude#\n\nShow this location on a map?";
        public string Alert_CompassNotAvailable = "Your device does not have a compass.";
        /// <summary>
        /// Both fragments start with a space. Either one appended to Alert_CompassNotAvailable
        /// gives "Your device does not have a compass. The gauge will show the GPS heading while
        /// you are moving."
        /// </summary>
        public string Alert_CompassNotAvailableGPS = " The gauge will show the GPS heading while you are moving.";
        public string Alert_CompassNotAvailableNoGPS = " GPS is not available either, so the gauge cannot show a heading.";

        //Common

        public string Common_NA = "N/A";
        /// <summary>
        /// The leading space lets this sentence be appended to any message that ends in a period.
        /// The result keeps one space between the sentences.
        /// </summary>
        public string Common_ContactSupport = " If the problem continues, contact FennoVan Support (support@adapter-vendor.example).";
        /// <summary>
        /// The wording matches Trip_IgnoreLocationNotice but for the opposite setting state.
        /// #IgnoreLocation# reads "Ignore Location" when Settings_IgnoreLocation is put in its
        /// place.
        /// </summary>
        public string Common_IgnoreLocationTurnedOn = "'#IgnoreLocation#' is turned on in Settings, so the trip locations will not be taken from GPS.";

        //Demo

        public string Demo_Prefix = "Demo_";

        //Startup

        public string Startup_Initializing = "Initializing...";
        /// <summary>
        /// Startup_AppSelection ends with a colon, and the four vehicle names that follow are its
        /// choices.
        /// </summary>
        public string Startup_AppSelection = "Select the app for your vehicle:";
        public string Startup_AppTrucks = "Trucks";
        public string Startup_AppYachts = "Yachts";
        public string Startup_AppMotorhomes = "Motorhomes";
        public string Startup_AppFirefighters = "Firefighters";
        /// <summary>
        /// The value ends with "to " and a trailing space, so the sentence is finished only by text
        /// placed right after it.
        /// </summary>
        public string Startup_AppSystemError = "A system error has occurred while starting the app. Please send a screenshot of this page to ";
        public string Startup_GaugesSystemError = "A system error has occurred while setting up the gauges. It has been sent to FennoVan Support and the app will now close.";

        //Setup

        public string Setup_PermissionTitle = "Location Permission";

        //AudioAlert

        public string AudioAlert_DashTitle = "Dash Audio Alerts";
        /// <summary>
        /// The #Range# token comes first. Replaced with Gauges_Customize_WarningLow ("Warning
        /// Low"), the title reads "Warning Low Audio Alert".
        /// </summary>
        public string AudioAlert_GaugetTitle = "#Range# Audio Alert";
        public string AudioAlert_CurrentGauge = "Current Gauge";
        /// <summary>
        /// Unknown Gauge and Current Gauge are distinct labels. The field name UnknowGauge is used
        /// as it stands.
        /// </summary>
        public string AudioAlert_UnknowGauge = "Unknown Gauge";
        public string AudioAlert_Show = "Show Alert";
        public string AudioAlert_ShowText = "Show the audio alerts for the ranges of all the gauges on this dash.";
        /// <summary>
        /// The #RangeValue# token sits before the final period, and AudioAlert_RangeValue2 begins
        /// with a space. Put in its place, the sentence reads "...required to show this alert when
        /// the gauge value is in this range."
        /// </summary>
        public string AudioAlert_RangeValue1 = "An alert sound file or text to speech is required to show this alert#RangeValue#.";
        public string AudioAlert_RangeValue2 = " when the gauge value is in this range";
        public string AudioAlert_WarmUp = "Warm Up Time";
        public string AudioAlert_WarmUpText = "Set how long the engine must run before the alert is shown (in seconds).";
        /// <summary>
        /// AudioAlert_CountText1 starts with a space, so it can follow AudioAlert_CountText to add
        /// the minimum of 1 as a second sentence.
        /// </summary>
        public string AudioAlert_Count = "Alert Count";
        public string AudioAlert_CountText = "Set the number of times the alert is played.";
        public string AudioAlert_CountText1 = " The minimum is 1.";
        public string AudioAlert_Timeout = "Alert Timeout";
        /// <summary>
        /// In this description, zero is a special value that keeps the alert until it is closed,
        /// rather than a zero-second timeout.
        /// </summary>
        public string AudioAlert_TimeoutText = "Set how long the alert stays on the screen (in seconds). Use 0 to keep it until it is closed.";
        public string AudioAlert_File = "Alert Sound File";
        public string AudioAlert_FileText = "The sound file played for the alert. Use Browse to select a sound file on your device.";
        /// <summary>
        /// The four file messages cover a missing file, an empty file, an unsupported extension and
        /// a reserved name. AudioAlert_FileReserved holds an #AlertName# token at its start.
        /// </summary>
        public string AudioAlert_FileMissing = "The alert sound file could not be found. Use Browse to select another file.";
        public string AudioAlert_FileEmpty = "The selected sound file is empty.";
        public string AudioAlert_FileExtension = "The selected file is not a supported sound file (for example .mp3, .m4a or .wav).";
        public string AudioAlert_FileReserved = "#AlertName# is the name of the default alert sound. Rename your file and try again.";
        public string AudioAlert_BrowseError = "The selected sound file could not be read.";
        public string AudioAlert_Volume = "Alert Volume";
        public string AudioAlert_VolumeText = "Set the volume of the alert sound (in %).";
        public string AudioAlert_TTS = "Text to Speech";
        public string AudioAlert_TTSText = "The text spoken after the alert sound. Use @Gauge to speak the gauge name.";
        public string AudioAlert_TTSPlaceHolder = "Enter the text to speak";
        public string AudioAlert_TTSPitch = "Speech Pitch";
        /// <summary>
        /// The pitch range of 1 to 20 and the default of 10 are literal numbers in the sentence.
        /// </summary>
        public string AudioAlert_TTSPitchText = "Set the pitch of the spoken text, from 1 to 20. The default is 10.";
        public string AudioAlert_TTSVolume = "Speech Volume";
        public string AudioAlert_TTSVolumeText = "Set the volume of the spoken text (in %).";
        public string AudioAlert_BrowseButton = "Browse";
        public string AudioAlert_PlayButton = "Play";
        public string AudioAlert_StopButton = "Stop";
        public string AudioAlert_ResetButton = "Reset";
        public string AudioAlert_RestoreButton = "Restore";
        /// <summary>
        /// The warning ends with a question and says that user-added sound files will be deleted.
        /// </summary>
        public string AudioAlert_ResetWarning = "Reset the app audio alerts to their defaults? The sound files you have added will be deleted.";
        public string AudioAlert_PlayError = "The alert could not be played. Check the sound file and the text to speech settings.";

        //TPMS

        public string TPMS_Title = "Tire Pressure Monitoring";
        /// <summary>
        /// TPMS_Disabled points to Settings. Settings_TPMSEnabled and Settings_TPMSEnabledText hold
        /// the matching option.
        /// </summary>
        public string TPMS_Disabled = "Tire pressure monitoring is not enabled. You can turn it on in Settings.";
        public string TPMS_Axle = "Axle";
        public string TPMS_Number = "Tire No";
        public string TPMS_Pressure = "Pressure";
        public string TPMS_Temperature = "Temperature";
        public string TPMS_Status = "Status";
        public string TPMS_SensorStatus = "Sensor Status";
        public string TPMS_ElectricalFault = "Electrical Fault";
        public string TPMS_PressureLevel = "Pressure Level";
        public string TPMS_TemperatureStatus = "Temperature Status";
        public string TPMS_LeakageRate = "Leakage Rate";
        /// <summary>
        /// TPMS_Trailer ends with a space, and TPMS_Outside and TPMS_Inside start with one. So
        /// "Left" + " Outside" gives "Left Outside", and the trailer word stays apart from whatever
        /// follows it.
        /// </summary>
        public string TPMS_Trailer = "Trailer ";
        public string TPMS_Front = "Front";
        public string TPMS_Rear = "Rear";
        public string TPMS_Left = "Left";
        public string TPMS_Right = "Right";
        public string TPMS_Outside = " Outside";
        public string TPMS_Inside = " Inside";
        /// <summary>
        /// Prev and Next are the TPMS page buttons, separate from Dash_Download_Prev and
        /// Dash_Download_Next, which end with a space.
        /// </summary>
        public string TPMS_PrevButton = "Prev";
        public string TPMS_NextButton = "Next";

        //Dash

        public string Dash_Common_DashConverted = " The dash was made with an older version of the app and has been converted.";
        /// <summary>
        /// The first value ends with a space after its period, so with Dash_Common_NotCompatible
        /// appended it reads "This dash is not compatible with this version of the app. It may have
        /// been made with a newer version...". Dash_Common_DashConverted instead starts with its
        /// space.
        /// </summary>
        public string Dash_Common_NotCompatibleThis = "This dash is not compatible with this version of the app. ";
        public string Dash_Common_NotCompatible = "It may have been made with a newer version of the app or the file may be damaged.";
        /// <summary>
        /// The #AppVersion# token holds the minimum version number within the sentence.
        /// </summary>
        public string Dash_Common_NotAppCompatible = "This dash requires version #AppVersion# or later of the app. Please update the app from your App Store.";

        public string Dash_Customize_Title = "Customize Dash";
        public string Dash_Customize_AddRemoveGauges = "Add/Remove Gauges";
        public string Dash_Customize_AddRemoveGaugesText = "Add, remove and order the gauges on your dash.";
        public string Dash_Customize_ShowSimpleDash = "Show Simple Dash";
        public string Dash_Customize_ShowSimpleDashText = "Show the gauges stacked in rows instead of placing them anywhere on the dash.";
        /// <summary>
        /// The warning ends with a yes-or-no question. It states that every gauge will be locked
        /// when they are placed in rows.
        /// </summary>
        public string Dash_Customize_ShowSimpleDashWarning = "The gauges will be placed in rows and all of them will be locked. Do you want to continue?";
        public string Dash_Customize_UseTemplate = "Use Gauge Templates";
        public string Dash_Customize_UseTemplateText = "New gauges are added with the settings of the gauge marked as the template for that type.";
        public string Dash_Customize_AutoSave = "Auto Save Dash";
        /// <summary>
        /// The #AutoSave# token sits inside single quotes, as the name the dash is saved under.
        /// </summary>
        public string Dash_Customize_AutoSaveText = "Automatically save the dash as '#AutoSave#' when you change it.";
        public string Dash_Customize_AutoResize = "Auto Resize Dash";
        public string Dash_Customize_AutoResizeText = "Automatically resize the gauges to fit your screen when the dash was made on a different device.";
        /// <summary>
        /// The #AutoResize# token starts the sentence. Replaced with Dash_Customize_AutoResize
        /// ("Auto Resize Dash"), it reads "Auto Resize Dash has been turned off because...".
        /// </summary>
        public string Dash_Customize_AutoResizeNotice = "#AutoResize# has been turned off because the dash scrolls both vertically and horizontally.";
        public string Dash_Customize_LockGauges = "Lock Gauges";
        public string Dash_Customize_LockGaugesText = "Lock all the gauges so that they cannot be moved or resized on the dash.";
        public string Dash_Customize_LockOrientation = "Lock Orientation";
        /// <summary>
        /// The token is spelled #Settings_LockOrientation#, like a field name.
        /// Settings_LockOrientation holds "Lock Screen Orientation", which would read naturally
        /// inside the quotes.
        /// </summary>
        public string Dash_Customize_LockOrientationText = "Keep the dash in its current orientation when the device is rotated. This overrides '#Settings_LockOrientation#' in Settings.";
        public string Dash_Customize_IgnoreSingleTap = "Ignore Single Tap";
        public string Dash_Customize_IgnoreSingleTapText = "Do not leave the dash when it is tapped once, so that it is not closed by mistake.";
        public string Dash_Customize_FullScreen = "Full Screen";
        public string Dash_Customize_FullScreenText = "Show the dash on the full screen without the title bar.";
        public string Dash_Customize_ScrollVertical = "Scroll Vertically";
        public string Dash_Customize_ScrollVerticalText = "Allow the dash to scroll up and down when the gauges do not fit on the screen.";
        public string Dash_Customize_ScrollHorizontal = "Scroll Horizontally";
        public string Dash_Customize_ScrollHorizontalText = "Allow the dash to scroll left and right when the gauges do not fit on the screen.";
        public string Dash_Customize_AreCenteredAll = "Center All Gauges";
        public string Dash_Customize_AreCenteredAllText = "Center the gauges in each row of the dash.";
        /// <summary>
        /// Dash_Customize_GroupNo and Dash_Customize_ResizeGroup both hold "Group No". The two
        /// group warnings cover removing all gauges from groups and putting all of them in one
        /// group.
        /// </summary>
        public string Dash_Customize_GroupNoText = "Set the group number of all the gauges. Gauges in a group can be resized together.";
        public string Dash_Customize_GroupNo = "Group No";
        public string Dash_Customize_GroupButton = "Update";
        public string Dash_Customize_GroupNoWarning1 = "All the gauges will be removed from their groups. Do you want to continue?";
        public string Dash_Customize_GroupNoWarning2 = "All the gauges will be put in this group. Do you want to continue?";
        public string Dash_Customize_GroupUpdated = "The group number of the gauges has been updated.";
        public string Dash_Customize_ResizeDash = "Resize Gauges";
        public string Dash_Customize_ResizeDashText = "Resize all the gauges on the dash, or only the gauges in one group.";
        public string Dash_Customize_ResizeGroup = "Group No";
        public string Dash_Customize_ResizeFactor = "Resize Factor";
        public string Dash_Customize_ResizeButtonDash = "Resize Dash";
        public string Dash_Customize_ResizeButtonGroup = "Resize Group";
        /// <summary>
        /// The resize texts rule out a factor of 1, because it changes nothing, and a factor of 0,
        /// which is not allowed. Dash_Customize_ResizeError asks before resizing past screen or
        /// minimum limits.
        /// </summary>
        public string Dash_Customize_ResizeNoResize = "A resize factor of 1 does not change the size of the gauges.";
        public string Dash_Customize_ResizeZero = "The resize factor cannot be 0.";
        public string Dash_Customize_ResizeError = "Some gauges will be larger than the screen or smaller than their minimum size. Do you want to resize them anyway?";
        public string Dash_Customize_ResizeCompleteDash = "The gauges on the dash have been resized.";
        public string Dash_Customize_ResizeCompleteGroup = "The gauges in the group have been resized.";
        public string Dash_Customize_GridSize = "Grid Size";
        /// <summary>
        /// The default grid size of 10 and the minimum in Dash_Customize_GridSizeEdit are literal
        /// numbers in the text.
        /// </summary>
        public string Dash_Customize_GridSizeText = "Set the size of the grid used to place and size the gauges. Enter 0 to use the default of 10.";
        public string Dash_Customize_GridSizeHorizontal = "Horizontal";
        public string Dash_Customize_GridSizeVertical = "Vertical";
        public string Dash_Customize_GridSizeEdit = "The grid size must be greater than 1.";
        /// <summary>
        /// The leading space lets this sentence follow another setting's description as a second
        /// sentence.
        /// </summary>
        public string Dash_Customize_UpdateAllGauges = " This updates all the gauges on the dash.";
        public string Dash_Customize_SnapToGridWarning = "All the gauges on the dash will be moved to the nearest grid line. Do you want to continue?";
        public string Dash_Customize_SizeToGridWarning = "All the gauges on the dash will be sized to the grid. Do you want to continue?";
        public string Dash_Customize_UpdateAlertWarning = "This change will update all the gauges on the dash. Do you want to continue?";
        public string Dash_Customize_RangeAlerts = "Range Alerts";
        /// <summary>
        /// The value ends with an opening single quote after "under", so the quoted setting name
        /// and its closing quote come from text appended after it.
        /// </summary>
        public string Dash_Customize_RangeAlertsText = "Set the audio alerts for the gauge ranges on this dash. The default alert sound is set in Settings under '";
        public string Dash_Customize_RangeAlertsWarning = "These alerts are used by the gauges on the dash that do not have their own range alerts set.";
        public string Dash_Customize_RangeAlertsWarning1 = "The dash range alerts are turned on. The gauges you add will use them unless you set their own range alerts.";
        public string Dash_Customize_PerRowPortrait = "Gauges per Row (Portrait)";
        public string Dash_Customize_PerRowPortraitText = "Set the number of gauges in each row when the device is in portrait mode.";
        public string Dash_Customize_PerRowLandscape = "Gauges per Row (Landscape)";
        public string Dash_Customize_PerRowLandscapeText = "Set the number of gauges in each row when the device is in landscape mode.";
        /// <summary>
        /// The range of 1 to 40 gauges per row is written into the text.
        /// </summary>
        public string Dash_Customize_PerRowError = "The number of gauges per row must be between 1 and 40.";
        public string Dash_Customize_CompassNotice = "The compass gauge uses your device's compass. Keep the device flat and away from metal for the best reading.";
        /// <summary>
        /// This has the same text as Dash_View_GPSRequiredGauges1, held in a separate field.
        /// </summary>
        public string Dash_Customize_GPSRequiredGauges1 = "Some of the gauges on this dash require GPS, but '#IgnoreLocation#' is turned on in Settings.";
        public string Dash_Customize_ShowButton = "Show Dash";
        public string Dash_Customize_CustomizeButton = "Customize Gauges";
        public string Dash_Customize_ClearButton = "Clear Dash";
        /// <summary>
        /// The clear warning ends with a question. Dash_Customize_Clear is the short confirmation
        /// that follows it.
        /// </summary>
        public string Dash_Customize_ClearWarning = "All the gauges will be removed from the dash. Do you want to continue?";
        public string Dash_Customize_Clear = "Dash Cleared";

        public string Dash_Customize_Load = "Load a Dash";
        public string Dash_Customize_LoadText = "Load a dash that you have saved on this device.";
        public string Dash_Customize_LoadSelect = "Select a Dash";
        public string Dash_Customize_LoadButton = "Load";
        /// <summary>
        /// The load warning ends with a question. The no-dashes, loaded, failed and corrupted
        /// messages each cover a different outcome.
        /// </summary>
        public string Dash_Customize_LoadWarning = "The gauges on your current dash will be replaced. Do you want to continue?";
        public string Dash_Customize_LoadNoDashes = "There are no saved dashes to load.";
        public string Dash_Customize_Loaded = "The dash has been loaded.";
        public string Dash_Customize_LoadFailed = "The dash could not be loaded.";
        public string Dash_Customize_DashCorrupted = "The dash file is damaged and cannot be used. You can delete it.";
        public string Dash_Customize_DashNotes = "Notes";
        public string Dash_Customize_Merge = "Merge a Dash";
        public string Dash_Customize_MergeButton = "Merge";
        /// <summary>
        /// Merging is described as adding gauges to the current dash, in contrast to the load
        /// warning, which says the gauges are replaced.
        /// </summary>
        public string Dash_Customize_MergeWarning = "The gauges of the selected dash will be added to your current dash. Do you want to continue?";
        public string Dash_Customize_Merged = "The dash has been merged.";
        public string Dash_Customize_MergeFailed = "The dash could not be merged.";
        public string Dash_Customize_Delete = "Delete a Dash";
        public string Dash_Customize_DeleteButton = "Delete";
        public string Dash_Customize_DeleteWarning = "The selected dash will be deleted. Do you want to continue?";
        public string Dash_Customize_Deleted = "The dash has been deleted.";
        public string Dash_Customize_DeleteFailed = "The dash could not be deleted.";
        public string Dash_Customize_Save = "Save the Dash";
        public string Dash_Customize_SaveText = "Save your current dash on this device.";
        public string Dash_Customize_SaveFileName = "Dash Name";
        public string Dash_Customize_NamePlaceholder = "Enter a dash name";
        /// <summary>
        /// The default name "My Dash" contains a space. Dash_Customize_SaveEdit2 covers names with
        /// characters that are not allowed in a file name.
        /// </summary>
        public string Dash_Customize_SaveDefaultName = "My Dash";
        public string Dash_Customize_SaveButton = "Save";
        public string Dash_Customize_SaveEdit1 = "Please enter a dash name.";
        public string Dash_Customize_SaveEdit2 = "The dash name contains characters that are not allowed in a file name.";
        public string Dash_Customize_Saved = "The dash has been saved.";
        public string Dash_Customize_SaveFailed = "The dash could not be saved.";
        public string Dash_Customize_Share = "Share a Dash";
        public string Dash_Customize_ShareText = "Email one of your saved dashes to yourself or to another person.";
        /// <summary>
        /// The leading space lets this sentence follow Dash_Customize_ShareText as a second
        /// sentence.
        /// </summary>
        public string Dash_Customize_ShareNotesText = " You can add notes to the email.";
        public string Dash_Customize_ShareSelect = "Select a Dash";
        public string Dash_Customize_ShareEmail = "Email To";
        public string Dash_Customize_ShareButton = "Share";
        public string Dash_Customize_ShareNoDashes = "There are no saved dashes to share.";
        public string Dash_Customize_ShareSending = "Sending the dash...";
        public string Dash_Customize_ShareSent = "The dash has been sent.";
        public string Dash_Customize_ShareEmailError = "The dash could not be sent.";
        public string Dash_Customize_ShareEmailSubject = "FennoVan Custom Dash";
        /// <summary>
        /// Two tokens are inside the body. #ImportDash# sits in single quotes, and
        /// Dash_Customize_Import ("Import a Dash") would read naturally there.
        /// </summary>
        public string Dash_Customize_ShareEmailBody1 = "A FennoVan custom dash is attached. To use it, save the attachments on your device, then go to #CustomDash# and tap '#ImportDash#'.";
        public string Dash_Customize_MyDashNotes = "My Dash Notes:";
        /// <summary>
        /// This value starts with two \r\n pairs, where other fields use \n line breaks. It adds a
        /// blank line before its sentence. Dash_Customize_ShareEmailBody3 starts with a space so it
        /// can follow on the same line.
        /// </summary>
        public string Dash_Customize_ShareEmailBody2 = "\r\n\r\nThis dash was shared with you by a user of the FennoVan app.";
        public string Dash_Customize_ShareEmailBody3 = " To get the app, search for FennoVan in your App Store.";
        public string Dash_Customize_Import = "Import a Dash";
        public string Dash_Customize_ImportText = "Import a dash file and its gauge images from your device, for example from the attachments of a shared dash email.";
        public string Dash_Customize_BrowseButton = "Browse";
        /// <summary>
        /// The import warning ends with a question. The messages after it cover a canceled import,
        /// read errors, a wrong file type and failures for the dash or an image.
        /// </summary>
        public string Dash_Customize_ImportWarning = "The imported dash will replace your current dash. Do you want to continue?";
        public string Dash_Customize_ImportCancelled = "The import was canceled.";
        public string Dash_Customize_ImportBrowseError = "The selected files could not be read.";
        public string Dash_Customize_ImportFileError = "Only dash files and gauge image files can be imported.";
        public string Dash_Customize_ImportFailed = "The files could not be imported.";
        public string Dash_Customize_ImportDashFailed = "The dash could not be imported.";
        public string Dash_Customize_ImportImageFailed = "The gauge image could not be imported.";
        public string Dash_Customize_ImportSuccess = "The files have been imported.";
        public string Dash_Customize_Upload = "Upload a Dash";
        public string Dash_Customize_UploadText = "Upload your current dash to the FennoVan dash library so that other users can download it.";
        /// <summary>
        /// The notice lists what will be added to the library, including the email address, and
        /// ends with a question.
        /// </summary>
        public string Dash_Customize_UploadNotice = "Your dash, a screenshot of it and your email address will be added to the FennoVan dash library. Do you want to continue?";
        public string Dash_Customize_UploadButton = "Upload";
        public string Dash_Customize_UploadNotes = "You have not added any notes. Notes help other users choose a dash. Do you want to add notes?";
        public string Dash_Customize_ScreenShot = "A screenshot of your dash will be taken for the dash library. Do you want to continue?";
        public string Dash_Customize_UploadScreenshot = "The screenshot of the dash could not be taken.";
        public string Dash_Customize_UploadCancelled = "The upload was canceled.";
        public string Dash_Customize_Uploading = "Uploading the dash...";
        public string Dash_Customize_Uploaded = "The dash has been uploaded.";
        public string Dash_Customize_UploadFailed = "The dash could not be uploaded.";
        /// <summary>
        /// Uploading requires a validated email address, as Dash_Customize_NoEmailAddress says, and
        /// Dash_Customize_NoNetwork requires an Internet connection.
        /// </summary>
        public string Dash_Customize_NoEmailAddress = "Please enter and validate your email address in Settings before uploading a dash.";
        public string Dash_Customize_NoNetwork = "This requires an Internet connection. Please check your connection and try again.";
        public string Dash_Customize_Remove = "Remove a Dash";
        public string Dash_Customize_RemoveText = "Remove your current dash from the FennoVan dash library.";
        public string Dash_Customize_RemoveWarning = "Your current dash will be removed from the dash library. Do you want to continue?";
        /// <summary>
        /// Removing from the library needs the current dash to have a name. The messages that
        /// follow report progress, success and failure.
        /// </summary>
        public string Dash_Customize_RemoveNoName = "Your current dash has no name, so it cannot be found in the dash library.";
        public string Dash_Customize_Removing = "Removing the dash...";
        public string Dash_Customize_Removed = "The dash has been removed from the dash library.";
        public string Dash_Customize_RemoveFailed = "The dash could not be removed from the dash library.";
        public string Dash_Customize_Download = "Download a Dash";
        public string Dash_Customize_DownloadText = "Download a dash from the FennoVan dash library.";
        /// <summary>
        /// This is a complete sentence saying memory ran short for the screenshots.
        /// </summary>
        public string Dash_Customize_DownloadMemory = "There is not enough memory to show all the dash screenshots.";
        public string Dash_Customize_ResizeApp = "Resize the App";
        /// <summary>
        /// The resize texts use Width and Height labels and a Landscape option, and report success
        /// or failure.
        /// </summary>
        public string Dash_Customize_ResizeAppText = "Resize the app window to the screen size of another device to design a dash for it.";
        public string Dash_Customize_ResizeAppDevices = "Select a Device";
        public string Dash_Customize_ResizeAppLandscape = "Landscape";
        public string Dash_Customize_ResizeAppWidth = "Width";
        public string Dash_Customize_ResizeAppHeight = "Height";
        public string Dash_Customize_ResizeAppButton = "Resize";
        public string Dash_Customize_ResizeAppSuccess = "The app has been resized.";
        public string Dash_Customize_ResizeAppFailed = "The app could not be resized.";

        public string Dash_DownLoad_Title = "Dash Library";
        public string Dash_DownLoad_Name = "Name";
        public string Dash_DownLoad_Email = "Email";
        public string Dash_DownLoad_Device = "Device";
        public string Dash_DownLoad_Notes = "Notes";
        public string Dash_DownLoad_DBError = "The dash library is not available. Please try again later.";
        /// <summary>
        /// The #DashName# token sits inside single quotes, as it does in Dash_DownLoad_Success.
        /// Dash_DownLoad_Replace starts with a space so it can be appended as a second sentence.
        /// </summary>
        public string Dash_DownLoad_Confirm = "Do you want to download the dash '#DashName#'?";
        public string Dash_DownLoad_Replace = " It will replace your current dash.";
        public string Dash_Download_Downloading = "Downloading the dash...";
        public string Dash_DownLoad_Success = "The dash '#DashName#' has been downloaded.";
        public string Dash_DownLoad_Failed = "The dash could not be downloaded.";
        /// <summary>
        /// Both values end with a space, so a count or word placed right after them stays apart
        /// from the label.
        /// </summary>
        public string Dash_Download_Next = "Next ";
        public string Dash_Download_Prev = "Prev ";

        public string Dash_Gauges_TextGaugesAdd = "Text Gauges";
        public string Dash_Gauges_TextGaugesAddText = "Add, remove and order the text gauges on your dash.";
        public string Dash_Gauges_ButtonGaugesAdd = "Button Gauges";
        public string Dash_Gauges_ButtonGaugesAddText = "Add, remove and order the button gauges on your dash.";
        public string Dash_Gauges_GraphicGaugesAdd = "Graphic Gauges";
        public string Dash_Gauges_GraphicGaugesAddText = "Add, remove and order the graphic gauges on your dash.";
        public string Dash_Gauges_AddGauges = "Add Gauges";
        /// <summary>
        /// Dash_Gauges_AddGaugesText and Dash_Gauges_OrderGaugesText each describe one gesture. The
        /// multiple-copy texts explain adding and removing repeated gauges.
        /// </summary>
        public string Dash_Gauges_AddGaugesText = "Tap a gauge to add it to or remove it from your dash.";
        public string Dash_Gauges_OrderGauges = "Order Gauges";
        public string Dash_Gauges_OrderGaugesText = "Hold and drag a gauge to change its order. Tap a gauge to select it.";
        public string Dash_Gauges_AddMultipleText = "Tap Add again to add more copies of the gauge.";
        public string Dash_Gauges_RemoveMultipleText = "This gauge has been added more than once. Remove the copies in Order Gauges.";
        /// <summary>
        /// The #UseGaugeTemplate# token sits in single quotes. Dash_Customize_UseTemplate holds
        /// "Use Gauge Templates", the same wording as the option label.
        /// </summary>
        public string Dash_Gauges_UseTemplateNotice = "Gauge templates are available for this type of gauge. Do you want to turn on '#UseGaugeTemplate#'?";
        public string Dash_Gauges_SaveAlert = "Do you want to save the changes to your gauges?";
        public string Dash_Gauges_AddButton = "Add";
        public string Dash_Gauges_RemoveButton = "Remove";
        public string Dash_Gauges_SaveButton = "Save";
        public string Dash_Gauges_DoneButton = "Done";
        public string Dash_Gauges_ZOrderButton = "Order Gauges";
        /// <summary>
        /// The three values cover gauges above, below, or both, as separate fields.
        /// </summary>
        public string Dash_Gauges_MoreUp = "More gauges above";
        public string Dash_Gauges_MoreDown = "More gauges below";
        public string Dash_Gauges_MoreUpDown = "More gauges above and below";

        public string Dash_View_Title = "Dash";
        /// <summary>
        /// Dash_View_Gauge starts with a space, so appended to a gauge name it gives "Speed Gauge".
        /// </summary>
        public string Dash_View_Gauge = " Gauge";
        public string Dash_View_ShowDragDrop = "Hold and drag a gauge to move it on the dash.";
        public string Dash_View_ShowCustomize = "Double tap the dash to customize it, or double tap a gauge to customize the gauge.";
        /// <summary>
        /// Dash_View_ShowSingleTap1 starts with a space and has no period. Followed by
        /// Dash_View_ShowSetup it reads " Single tap the dash to leave it and go back to the
        /// previous page." Dash_View_ShowSingleTap2 then starts a new sentence with its own space.
        /// </summary>
        public string Dash_View_ShowSingleTap1 = " Single tap the dash to leave it";
        public string Dash_View_ShowSetup = " and go back to the previous page.";
        public string Dash_View_ShowSingleTap2 = " Single tap a button gauge to use it.";
        /// <summary>
        /// The leading \n\n puts the getting-started hint in its own paragraph when it is appended
        /// to the help text above.
        /// </summary>
        public string Dash_View_GettinStarted = "\n\nTo get started, double tap the dash and add your gauges.";
        /// <summary>
        /// The Android scroll and pan texts describe four ways to move: swiping in every direction,
        /// swiping between pages, swiping to scroll with a tap to switch modes, and page buttons.
        /// </summary>
        public string Dash_View_AndroidScroll = "Swipe up, down, left or right to scroll the dash.";
        public string Dash_View_AndroidPan = "Swipe to move to the next or previous page of the dash.";
        public string Dash_View_AndroidScrollPan1 = "Swipe to scroll the dash.";
        public string Dash_View_AndroidScrollPan2 = " Tap an unlocked gauge to switch between scrolling the dash and moving the gauges.";
        public string Dash_View_AndroidNextPrevPan = "Use the Next Page and Prev Page buttons to move between the pages of the dash.";
        public string Dash_View_ScrollOff = "Scrolling is turned off for this dash.";
        public string Dash_View_ScrollNotice = "There are no more pages.";
        public string Dash_View_AutoResizeNotice = "Resizing the gauges to fit your screen...";
        /// <summary>
        /// These two notices describe unlocked gauges, one while driving and one while Lock Gauges
        /// is on.
        /// </summary>
        public string Dash_View_ConnectedNotLocked = "Some gauges are not locked and can be moved while you drive. Lock them in Customize Dash to avoid moving them by mistake.";
        public string Dash_View_NotFullyLocked = "Lock Gauges is turned on, but some gauges are not locked.";
        /// <summary>
        /// The value starts with \n\n and ends with a question, so appended to an alert it asks on
        /// a separate paragraph whether to keep showing it.
        /// </summary>
        public string Dash_View_AlertContinue = "\n\nDo you want to keep showing this alert?";
        /// <summary>
        /// Two tokens: #GaugeName# first, then #Range#. With "Oil Temp" and "Danger High", it reads
        /// "Oil Temp is in the Danger High range."
        /// </summary>
        public string Dash_View_RangeAlert = "#GaugeName# is in the #Range# range.";
        /// <summary>
        /// The #Fault# token takes the fault kind. With Gauges_Common_WarningFault ("Warning
        /// Fault") it reads "The engine has an active Warning Fault."
        /// </summary>
        public string Dash_View_EngineAlert = "The engine has an active #Fault#. Check the Faults page for more information.";
        /// <summary>
        /// Each alert comes as a short title and a one-sentence warning. The tire alert has two
        /// levels, warning and danger.
        /// </summary>
        public string Dash_View_RegenAlert = "DPF Regeneration";
        public string Dash_View_RegenAlertWarning = "A DPF regeneration is in progress.";
        public string Dash_View_RetarderAlert = "Retarder";
        public string Dash_View_RetarderAlertWarning = "The retarder is engaged.";
        public string Dash_View_TPMSAlert = "Tire Pressure";
        public string Dash_View_TPMSAlertWarning = "A tire has a pressure or temperature warning.";
        public string Dash_View_TPMSAlertDanger = "A tire has a dangerous pressure or temperature.";
        public string Dash_View_CounterReset = "Reset Counter";
        /// <summary>
        /// Both reset prompts are yes-or-no questions. The counter prompt names zero as the value
        /// it resets to.
        /// </summary>
        public string Dash_View_CounterResetText = "Do you want to reset the counter to 0?";
        public string Dash_View_TripMeterReset = "Do you want to reset the trip meter?";
        /// <summary>
        /// #FuelTanks# and #CalculateFuelLevel# are tokens. The second sits in single quotes, where
        /// Settings_CalculateFuelLevel ("Calculate Fuel Level") would fit.
        /// </summary>
        public string Dash_View_FuelTankCapacities = "Fuel Fill Up needs your fuel tank capacities. Set them in #FuelTanks#.";
        public string Dash_View_ShowCalcFuelLevel = "To show the fuel level after a fill up, turn on '#CalculateFuelLevel#' in #FuelTanks#.";
        public string Dash_View_GPSRequiredGauges1 = "Some of the gauges on this dash require GPS, but '#IgnoreLocation#' is turned on in Settings.";
        /// <summary>
        /// The GPS texts cover three cases: GPS ignored in Settings, Location services off, and no
        /// GPS on the device. The heading and direction notes add that they show only while moving.
        /// </summary>
        public string Dash_View_GPSRequiredGauges2 = "Some of the gauges on this dash require GPS. Check that Location services are turned on.";
        public string Dash_View_GPSRequiredGaugesNoGPS = "Some of the gauges on this dash require GPS, but your device does not have GPS.";
        public string Dash_View_GPSHeading = "The compass uses the GPS heading, which is only shown while you are moving.";
        public string Dash_View_GPSDirection = "The direction is taken from GPS and is only shown while you are moving.";
        public string Dash_View_GPSGaugeNoGPS = "This gauge requires GPS, which is not available. Check that Location services are turned on.";
        /// <summary>
        /// The map status texts are short phrases without periods, each naming why no map is drawn.
        /// </summary>
        public string Dash_View_MapNotLocked = "Lock the gauge to show the map";
        public string Dash_View_MapNoNetwork = "No Internet connection";
        public string Dash_View_MapNoCoordinates = "Waiting for GPS location";
        public string Dash_View_MapPaused = "Map paused";
        public string Dash_View_TripStart = "Trip Start";

        //CustomColors

        public string CustomColors_Title = "App Colors";
        public string CustomColors_ColorsTitle = "Colors";
        public string CustomColors_ColorsDashText = "Change the colors of the dash and its gauges.";
        public string CustomColors_ColorsGaugeText = "Change the colors of this gauge.";
        public string CustomColors_DashTitle = "Dash";
        /// <summary>
        /// The value is only the #DashGauge# token and a trailing space, so whatever replaces the
        /// token is followed by one space before the next text.
        /// </summary>
        public string CustomColors_DashGauge = "#DashGauge# ";
        public string CustomColors_DayButton = "Day Colors";
        public string CustomColors_NightButton = "Night Colors";
        public string CustomColors_SelectAppColor = "Tap an item to change its color";
        public string CustomColors_SelectDashColor = "Tap a part of the dash to change its color";
        public string CustomColors_SelectGaugeColor = "Tap a part of the gauge to change its color";
        public string CustomColors_SelectColor = "Select a color";
        public string CustomColors_ApplyButton = "Apply";
        public string CustomColors_ResetButton = "Reset";
        public string CustomColors_UpdateButton = "Update Gauges";
        public string CustomColors_ResetWarning = "The day and night app colors will be reset to their defaults. Do you want to continue?";
        public string CustomColors_ResetDashWarning = "The dash colors will be reset to their defaults. Do you want to continue?";
        /// <summary>
        /// The #DayNightColors# token takes which colour set is reset. The warning ends with a
        /// question.
        /// </summary>
        public string CustomColors_ResetGaugeWarning = "The #DayNightColors# of this gauge will be reset to the dash colors. Do you want to continue?";
        /// <summary>
        /// This is a complete notice explaining that applied dash colours reach existing gauges
        /// only through Update Gauges, which is the label held in CustomColors_UpdateButton.
        /// </summary>
        public string CustomColors_ApplyDashWarning = "The dash colors have been applied. New gauges will use these colors. Tap Update Gauges to use them on the gauges already on the dash.";
        public string CustomColors_UpdateWarning = "All the gauges on the dash will be changed to the dash colors. Do you want to continue?";
        public string CustomColors_SaveChanges = "Do you want to apply your color changes?";
        public string CustomColors_NavigateHome = "The app will go back to the Home page to apply the new colors.";
        public string CustomColors_GeneralTitle = "General";
        /// <summary>
        /// These are names of colour targets, grouped under General, Text and Data headings.
        /// CustomColors_DataOk holds "OK", the same as Alert_OK, in a separate field.
        /// </summary>
        public string CustomColors_PageForeground = "Page Text";
        public string CustomColors_PageBackground = "Page Background";
        public string CustomColors_PageButton = "Page Buttons";
        public string CustomColors_ProgressBar = "Progress Bar";
        public string CustomColors_LineSeparator = "Line Separator";
        public string CustomColors_TextTitle = "Text";
        public string CustomColors_RowHeader = "Row Header";
        public string CustomColors_TextDesc = "Title Text";
        public string CustomColors_TextData = "Data Text";
        public string CustomColors_TextInfo = "Info Text";
        public string CustomColors_TextLink = "Link Text";
        public string CustomColors_TextHint = "Hint Text";
        public string CustomColors_TextHilite = "Highlighted Text";
        public string CustomColors_EditForeground = "Entry Text";
        public string CustomColors_EditBackground = "Entry Background";
        public string CustomColors_DataTitle = "Data";
        public string CustomColors_DataOk = "OK";
        public string CustomColors_DataNA = "Not Available";
        public string CustomColors_DataWarning = "Warning";
        public string CustomColors_DataCritical = "Critical";
        public string CustomColors_ListItemTitle = "List Items";
        public string CustomColors_ListItemBorder = "Border";
        public string CustomColors_ListItemSelected = "Selected";
        public string CustomColors_ListItemInDash = "In Dash";
        public string CustomColors_ListItemReorder = "Reorder";
        public string CustomColors_ListItemNotInDash = "Not in Dash";
        public string CustomColors_ButtonBorder = "Button Border";
        public string CustomColors_Button1Title = "Blue Buttons";
        public string CustomColors_Button2Title = "Green Buttons";
        public string CustomColors_Button3Title = "Red Buttons";
        /// <summary>
        /// These twelve fields hold four distinct values, each repeated for the Blue, Green and Red
        /// button sets. Editing one colour's labels leaves the other two unchanged.
        /// </summary>
        public string CustomColors_BlueButtonEnabledText = "Enabled Text";
        public string CustomColors_BlueButtonDisabledText = "Disabled Text";
        public string CustomColors_BlueButtonEnabledBackground = "Enabled Background";
        public string CustomColors_BlueButtonDisabledBackground = "Disabled Background";
        public string CustomColors_GreenButtonEnabledText = "Enabled Text";
        public string CustomColors_GreenButtonDisabledText = "Disabled Text";
        public string CustomColors_GreenButtonEnabledBackground = "Enabled Background";
        public string CustomColors_GreenButtonDisabledBackground = "Disabled Background";
        public string CustomColors_RedButtonEnabledText = "Enabled Text";
        public string CustomColors_RedButtonDisabledText = "Disabled Text";
        public string CustomColors_RedButtonEnabledBackground = "Enabled Background";
        public string CustomColors_RedButtonDisabledBackground = "Disabled Background";
        /// <summary>
        /// The gauge part names are single words used as colour targets. CustomColors_GaugeGood,
        /// CustomColors_GaugeWarning and CustomColors_GaugeDanger match the range names used in
        /// gauge customisation.
        /// </summary>
        public string CustomColors_GaugeRim = "Rim";
        public string CustomColors_GaugeName = "Name";
        public string CustomColors_GaugeTick = "Ticks";
        public string CustomColors_GaugeKnob = "Knob";
        public string CustomColors_GaugeNeedle = "Needle";
        public string CustomColors_GaugeBorders = "Borders";
        public string CustomColors_GaugeGood = "Good";
        public string CustomColors_GaugeWarning = "Warning";
        public string CustomColors_GaugeDanger = "Danger";
        public string CustomColors_GaugeScale = "Scale";
        public string CustomColors_GaugeLabel = "Labels";
        public string CustomColors_GaugeValue = "Value";
        public string CustomColors_GaugeValueWarning = "Value Warning";
        public string CustomColors_Background = "Background";

        //Gauges

        public string Gauges_RPM = "RPM";
        /// <summary>
        /// Several gauge names differ from their field names. Gauges_Speedometer reads "Speed",
        /// Gauges_TotalHours reads "Engine Hours" and Gauges_MilesCounter reads "Distance Counter".
        /// </summary>
        public string Gauges_Speedometer = "Speed";
        public string Gauges_Odometer = "Odometer";
        public string Gauges_TripDistance = "Trip Distance";
        public string Gauges_FuelLevel = "Fuel Level";
        public string Gauges_DistanceRemaining = "Distance Remaining";
        public string Gauges_CruiseState = "Cruise State";
        public string Gauges_CruiseControl = "Cruise Control";
        public string Gauges_CruiseSetSpeed = "Cruise Set Speed";
        public string Gauges_CurrentGear = "Current Gear";
        public string Gauges_FuelTank1 = "Fuel Tank 1";
        public string Gauges_FuelTank2 = "Fuel Tank 2";
        public string Gauges_DefLevel = "DEF Level";
        public string Gauges_Battery = "Battery";
        public string Gauges_OilTemp = "Oil Temp";
        public string Gauges_CoolantTemp = "Coolant Temp";
        public string Gauges_ExhaustTemp = "Exhaust Temp";
        public string Gauges_TransTemp = "Trans Temp";
        public string Gauges_OilPressure = "Oil Pressure";
        public string Gauges_IntakePressure = "Intake Pressure";
        public string Gauges_AirPressure1 = "Air Pressure 1";
        public string Gauges_AirPressure2 = "Air Pressure 2";
        public string Gauges_OutsideTemp = "Outside Temp";
        public string Gauges_BarPressure = "Barometric Pressure";
        public string Gauges_EngineStatus = "Engine Status";
        public string Gauges_LocalTime = "Local Time";
        public string Gauges_HomeTime = "Home Time";
        public string Gauges_DualTime = "Dual Time";
        public string Gauges_FuelRemaining = "Fuel Remaining";
        public string Gauges_FanState = "Fan State";
        public string Gauges_FuelUsed = "Fuel Used";
        public string Gauges_AvgFuelEcon = "Avg Fuel Economy";
        public string Gauges_InstFuelEcon = "Instant Fuel Economy";
        public string Gauges_TripFuelEcon = "Trip Fuel Economy";
        public string Gauges_EngineLoad = "Engine Load";
        public string Gauges_EngineTorque = "Engine Torque";
        public string Gauges_DriverTorque = "Driver Torque";
        public string Gauges_IntakeTemp = "Intake Temp";
        public string Gauges_TotalHours = "Engine Hours";
        public string Gauges_SelectedGear = "Selected Gear";
        public string Gauges_CoolantLevel = "Coolant Level";
        public string Gauges_TripFuelUsed = "Trip Fuel Used";
        public string Gauges_FanSpeed = "Fan Speed";
        public string Gauges_BrakeAppPressure = "Brake App Pressure";
        public string Gauges_FuelRate = "Fuel Rate";
        public string Gauges_CoolantPressure = "Coolant Pressure";
        public string Gauges_RetarderTemp = "Retarder Temp";
        public string Gauges_RetarderPercent = "Retarder Percent";
        public string Gauges_TPMS = "TPMS";
        public string Gauges_Map = "Map";
        public string Gauges_Direction = "Direction";
        public string Gauges_Elevation = "Elevation";
        public string Gauges_DefTemp = "DEF Temp";
        public string Gauges_DefConcentration = "DEF Concentration";
        public string Gauges_Compass = "Compass";
        public string Gauges_DPFIntakeTemp = "DPF Intake Temp";
        public string Gauges_DPFExhaustTemp = "DPF Exhaust Temp";
        public string Gauges_Text = "Text";
        public string Gauges_Button = "Button";
        public string Gauges_FuelPressure = "Fuel Pressure";
        public string Gauges_RegenState = "Regen State";
        public string Gauges_TripMeter = "Trip Meter";
        public string Gauges_TripDefUsed = "Trip DEF Used";
        public string Gauges_TripDefEcon = "Trip DEF Economy";
        public string Gauges_DefUsed = "DEF Used";
        public string Gauges_DefEconomy = "DEF Economy";
        public string Gauges_DefRemaining = "DEF Remaining";
        /// <summary>
        /// Gauges_DefDistRemaining reads "DEF Range". Gauges_TripDistRemaining and
        /// Gauges_TripDefDistRemaining read "Trip Fuel Range" and "Trip DEF Range".
        /// </summary>
        public string Gauges_DefDistRemaining = "DEF Range";
        public string Gauges_InputBuffer = "Input Buffer";
        public string Gauges_HoursRemaining = "Hours Remaining";
        public string Gauges_Throttle = "Throttle";
        public string Gauges_AccelPedal = "Accelerator Pedal";
        public string Gauges_BrakePedal = "Brake Pedal";
        public string Gauges_DPFIntakePressure = "DPF Intake Pressure";
        public string Gauges_TireTemp = "Tire Temp";
        public string Gauges_TirePressure = "Tire Pressure";
        public string Gauges_TripDistRemaining = "Trip Fuel Range";
        public string Gauges_TripDefDistRemaining = "Trip DEF Range";
        public string Gauges_CrankcasePressure = "Crankcase Pressure";
        public string Gauges_RetarderState = "Retarder State";
        public string Gauges_MilesCounter = "Distance Counter";
        public string Gauges_HoursCounter = "Hours Counter";

        /// <summary>
        /// These are the names of button gauges that perform actions or move between pages, as
        /// opposed to gauges that show a reading.
        /// </summary>
        public string Gauges_Dimmer = "Dimmer";
        public string Gauges_NightMode = "Night Mode";
        public string Gauges_FuelFillUp = "Fuel Fill Up";
        public string Gauges_TripReset = "Trip Reset";
        public string Gauges_BackPage = "Back";
        public string Gauges_NextPage = "Next Page";
        public string Gauges_PrevPage = "Prev Page";
        public string Gauges_HomePage = "Home Page";
        public string Gauges_TripPage = "Trip Page";
        public string Gauges_DrivePage = "Drive Page";
        public string Gauges_FaultsPage = "Faults Page";
        public string Gauges_TPMSPage = "TPMS Page";
        public string Gauges_CloseApp = "Close App";

        /// <summary>
        /// The leading \n\n places the tap hint in its own paragraph after the gauge text it is
        /// appended to.
        /// </summary>
        public string Gauges_View_TapMoreInfo = "\n\nTap the gauge for more information.";

        public string Gauges_Common_TextSelection = "Text Gauge";
        public string Gauges_Common_GraphicSelection = "Graphic Gauge";
        public string Gauges_Common_GroupNo = "Group No";
        public string Gauges_Common_SnapToGrid = "Snap to Grid";
        public string Gauges_Common_SnapToGridText = "Move the gauges to the nearest grid line when they are moved.";
        public string Gauges_Common_SizeToGrid = "Size to Grid";
        public string Gauges_Common_SizeToGridText = "Size the gauges to the grid when they are resized.";
        /// <summary>
        /// This sentence limits Size to Grid to Demo Mode. Gauges_Common_SnapSizeToGridLocked
        /// covers a locked gauge.
        /// </summary>
        public string Gauges_Common_SizeToGridDemoMode = "Size to Grid can only be turned on in Demo Mode.";
        public string Gauges_Common_SnapSizeToGridLocked = "The gauge is locked. Unlock it to use the grid.";
        /// <summary>
        /// This is a full sentence about customising while the adapter is connected, asking for the
        /// vehicle to be parked.
        /// </summary>
        public string Gauges_Common_ConnectedWarning = "The adapter is connected. Please customize your gauges only while the vehicle is parked.";
        public string Gauges_Common_Warning = "Warning";
        public string Gauges_Common_Danger = "Danger";
        public string Gauges_Common_WarningFault = "Warning Fault";
        public string Gauges_Common_StopFault = "Stop Fault";
        public string Gauges_Common_TPMS = "Tire Pressure Monitoring";
        /// <summary>
        /// Two tokens: #TPMSGauge# for the gauge name and #TPMSSettings# for the settings entry.
        /// Settings_TPMS ("Tire Pressure Monitoring") would read naturally in the second.
        /// </summary>
        public string Gauges_Common_TPMSNotEnabled = "The #TPMSGauge# gauge needs tire pressure monitoring. Turn it on in Settings under #TPMSSettings#.";

        public string Gauges_Customize_Title = "Customize Gauge";
        public string Gauges_Customize_TextGauges = "Text Gauges";
        public string Gauges_Customize_GraphicGauges = "Graphic Gauges";
        public string Gauges_Customize_ShowButton = "Show";
        public string Gauges_Customize_SaveButton = "Save";
        public string Gauges_Customize_ResetButton = "Reset";
        public string Gauges_Customize_Save = "Do you want to save the changes to this gauge?";
        public string Gauges_Customize_Saved = "Gauge Saved";
        public string Gauges_Customize_ResetWarning = "The gauge will be reset to its default settings. Do you want to continue?";
        public string Gauges_Customize_GaugeReset = "Gauge Reset";
        /// <summary>
        /// The value ends with " - ", a dash with a space on each side, so the warning text that
        /// follows sits after the separator.
        /// </summary>
        public string Gauges_Customize_Warning = "Warning - ";

        public string Gauges_Customize_Backup = "Back Up Gauge";
        public string Gauges_Customize_BackupText = "Save a copy of this gauge so that you can restore it later.";
        /// <summary>
        /// Both fragments start with a space, so either can be appended to
        /// Gauges_Customize_BackupText as a second sentence.
        /// </summary>
        public string Gauges_Customize_BackupText1 = " The gauge is saved before it is backed up.";
        public string Gauges_Customize_BackupText2 = " Enter a name and notes for the backup.";
        public string Gauges_Customize_BackupFileName = "Backup Name";
        public string Gauges_Customize_NamePlaceholder = "Enter a backup name";
        public string Gauges_Customize_Notes = "Notes";
        public string Gauges_Customize_BackupButton = "Back Up";
        /// <summary>
        /// The backup name error mirrors Dash_Customize_SaveEdit2 for dash names, in a separate
        /// field.
        /// </summary>
        public string Gauges_Customize_BackupEdit1 = "The backup name contains characters that are not allowed in a file name.";
        public string Gauges_Customize_BackedUp = "The gauge has been backed up.";
        public string Gauges_Customize_BackUpFailed = "The gauge could not be backed up.";
        public string Gauges_Customize_BackUpSaveFailed = "The gauge could not be saved before the backup.";
        public string Gauges_Customize_Restore = "Restore Gauge";
        public string Gauges_Customize_RestoreText = "Restore this gauge from one of its backups.";
        public string Gauges_Customize_RestoreSelect = "Select a Backup";
        public string Gauges_Customize_RestoreButton = "Restore";
        public string Gauges_Customize_DeleteButton = "Delete";
        /// <summary>
        /// The restore and delete messages report success or failure for one backup, and say when
        /// none exists.
        /// </summary>
        public string Gauges_Customize_RestoreNoGauges = "There are no gauge backups to restore.";
        public string Gauges_Customize_Restored = "The gauge has been restored.";
        public string Gauges_Customize_RestoreFailed = "The gauge could not be restored.";
        public string Gauges_Customize_Deleted = "The backup has been deleted.";
        public string Gauges_Customize_DeleteFailed = "The backup could not be deleted.";

        public string Gauges_Customize_GaugeName = "Name";
        public string Gauges_Customize_GaugeText = "Text";
        /// <summary>
        /// #GaugeName# is filled with Gauges_Customize_NameLowerCase ("name") or
        /// Gauges_Customize_TextLowerCase ("text"). With "name", Gauges_Customize_NameText reads
        /// "Change the gauge name shown on the dash."
        /// </summary>
        public string Gauges_Customize_Name = "Gauge #GaugeName#";
        public string Gauges_Customize_NameText = "Change the gauge #GaugeName# shown on the dash.";
        /// <summary>
        /// Both fragments start with a space and contain #GaugeName#. With "text", the second reads
        /// " Leave the text blank to show only the borders."
        /// </summary>
        public string Gauges_Customize_BlankName = " Leave the #GaugeName# blank to use the default name.";
        public string Gauges_Customize_BlankNameTextOnly = " Leave the #GaugeName# blank to show only the borders.";
        public string Gauges_Customize_NameLowerCase = "name";
        public string Gauges_Customize_TextLowerCase = "text";
        public string Gauges_Customize_NameFontLabel = "Name";
        public string Gauges_Customize_TextFontLabel = "Text";
        public string Gauges_Customize_ValueFontLabel = "Value";
        public string Gauges_Customize_NameFontAttribute = "Name";
        public string Gauges_Customize_TextFontAttribute = "Text";
        public string Gauges_Customize_ValueFontAttribute = "Value";
        public string Gauges_Customize_FontSize = "Font Size";
        /// <summary>
        /// The #NameText# token takes "name" or "text", as in "Set the font size of the gauge name
        /// and value." Gauges_Customize_FontSizeEdit holds the bounds as #MinValue# and #MaxValue#
        /// tokens rather than numbers.
        /// </summary>
        public string Gauges_Customize_FontSizeText = "Set the font size of the gauge #NameText# and value.";
        public string Gauges_Customize_FontSizeEdit = "The font size must be between #MinValue# and #MaxValue#.";
        public string Gauges_Customize_FontAttribute = "Font Style";
        public string Gauges_Customize_FontAttributeText = "Set the font style of the gauge #NameText# and value.";
        /// <summary>
        /// The four font styles are Normal, Bold, Italic and Bold Italic. The field for Normal is
        /// named FontAttributeNone.
        /// </summary>
        public string Gauges_Customize_FontAttributeNone = "Normal";
        public string Gauges_Customize_FontAttributeBold = "Bold";
        public string Gauges_Customize_FontAttributeItalic = "Italic";
        public string Gauges_Customize_FontAttributeBoldItalic = "Bold Italic";

        public string Gauges_Customize_Location = "Location";
        public string Gauges_Customize_AbsoluteX = "X";
        public string Gauges_Customize_AbsoluteY = "Y";
        /// <summary>
        /// #MaxWidth# and #MaxHeight# are the upper bounds for X and Y. Zero is written as a
        /// literal lower bound.
        /// </summary>
        public string Gauges_Customize_LocationAbsoluteText = "Set the location of the gauge on the dash. X can be from 0 to #MaxWidth# and Y from 0 to #MaxHeight#.";
        /// <summary>
        /// The value starts with a space and a lower-case word, so it follows a coordinate label.
        /// With Gauges_Customize_AbsoluteX it reads "X should be from 0 to #MaxValue# to keep the
        /// gauge on the screen."
        /// </summary>
        public string Gauges_Customize_LocationEdit = " should be from 0 to #MaxValue# to keep the gauge on the screen.";
        public string Gauges_Customize_CenterButton = "Center";
        public string Gauges_Customize_CenterButtonHelp = "Tap Center to place the gauge in the middle of the screen.";
        public string Gauges_Customize_Size = "Size";
        public string Gauges_Customize_SizePercent = "Percent";
        public string Gauges_Customize_SizeWidth = "Width";
        public string Gauges_Customize_SizeHeight = "Height";
        public string Gauges_Customize_SizeText1 = "Set the size of the gauge as a percent, or set its width and height.";
        /// <summary>
        /// Gauges_Customize_SizeText2 and Gauges_Customize_SizeText3 both start with a space and
        /// give different meanings for a width or height of zero: fit the text, or keep the image
        /// size.
        /// </summary>
        public string Gauges_Customize_SizeText2 = " A width or height of 0 sizes the gauge to fit its text.";
        public string Gauges_Customize_SizeText3 = " A width or height of 0 keeps the size of the image.";
        public string Gauges_Customize_SizeText4 = "Set the size of the gauge as a percent of its default size, or set its width and height.";
        /// <summary>
        /// The three range messages share the #MinValue# and #MaxValue# tokens. The numbers are
        /// filled in per message.
        /// </summary>
        public string Gauges_Customize_SizePercentRange = "The recommended size is from #MinValue#% to #MaxValue#%.";
        public string Gauges_Customize_SizeWidthRange = "The recommended width is from #MinValue# to #MaxValue#.";
        public string Gauges_Customize_SizeHeightRange = "The recommended height is from #MinValue# to #MaxValue#.";
        public string Gauges_Customize_SizeWidthHeightEdit = "Please set the width or the height of the gauge.";
        public string Gauges_Customize_Spacing = "Spacing";
        public string Gauges_Customize_SpacingText = "Set the space around the gauge.";
        /// <summary>
        /// The leading space lets this sentence follow Gauges_Customize_SpacingText. It explains
        /// the Middle spacing and says negative values are allowed.
        /// </summary>
        public string Gauges_Customize_SpacingTextRows = " Middle is the space between the name and the value. Negative values are allowed.";
        public string Gauges_Customize_SpacingAbsoluteText = "Set the space around the gauge #NameText# and value. Negative values are allowed.";
        public string Gauges_Customize_SpacingLeft = "Left";
        public string Gauges_Customize_SpacingRight = "Right";
        public string Gauges_Customize_SpacingTop = "Top";
        public string Gauges_Customize_SpacingBottom = "Bottom";
        public string Gauges_Customize_SpacingMiddle = "Middle";
        public string Gauges_Customize_PortraitFiller = "Portrait Filler";
        public string Gauges_Customize_PortraitFillerText = "Set the number of empty spaces to leave after this gauge in portrait mode.";
        public string Gauges_Customize_LandscapeFiller = "Landscape Filler";
        public string Gauges_Customize_LandscapeFillerText = "Set the number of empty spaces to leave after this gauge in landscape mode.";
        /// <summary>
        /// The filler must be less than the number of gauges per row, which itself is between 1 and
        /// 40 according to Dash_Customize_PerRowError.
        /// </summary>
        public string Gauges_Customize_FillerEdit = "The filler must be less than the number of gauges per row.";
        public string Gauges_Customize_Alignment = "Alignment";
        public string Gauges_Customize_AlignmentText = "Set how the gauge text is aligned in the gauge.";
        /// <summary>
        /// The six alignment words cover vertical (Top, Middle, Bottom) and horizontal (Left,
        /// Center, Right) placement.
        /// </summary>
        public string Gauges_Customize_TopAlignment = "Top";
        public string Gauges_Customize_MiddleAlignment = "Middle";
        public string Gauges_Customize_BottomAlignment = "Bottom";
        public string Gauges_Customize_LeftAlignment = "Left";
        public string Gauges_Customize_CenterAlignment = "Center";
        public string Gauges_Customize_RightAlignment = "Right";
        public string Gauges_Customize_Borders = "Borders";
        public string Gauges_Customize_BordersText = "Select the borders to draw around the gauge and set their width.";
        public string Gauges_Customize_BorderTop = "Top";
        public string Gauges_Customize_BorderBottom = "Bottom";
        public string Gauges_Customize_BorderLeft = "Left";
        public string Gauges_Customize_BorderRight = "Right";
        public string Gauges_Customize_BorderWidth = "Border Width";

        public string Gauges_Customize_TextImage = "Text Image";
        public string Gauges_Customize_TextImageText = "Show an image in the gauge, with a separate image for night mode.";
        public string Gauges_Customize_IconImage = "Icon Images";
        public string Gauges_Customize_IconImageText = "Change the icon images shown for the good, warning and danger states, with separate images for night mode.";
        public string Gauges_Customize_Day = "Day";
        public string Gauges_Customize_Night = "Night";
        public string Gauges_Customize_Image = "Image";
        public string Gauges_Customize_Images = "Images";
        /// <summary>
        /// Both captions have a #DayNight# token and a trailing space. With Gauges_Customize_Day
        /// ("Day") the first becomes "Browse Day " and leaves room for a following word.
        /// </summary>
        public string Gauges_Customize_BrowseImageButton = "Browse #DayNight# ";
        public string Gauges_Customize_RemoveImageButton = "Remove #DayNight# ";
        public string Gauges_Customize_IsBehind = "Image Behind Text";
        public string Gauges_Customize_IsResizeAR = "Keep Aspect Ratio";
        public string Gauges_Customize_IsBackDrop = "Backdrop";
        public string Gauges_Customize_ImageOpacity = "Opacity (%)";
        public string Gauges_Customize_ImageCancelled = "The image selection was canceled.";
        public string Gauges_Customize_ImageBrowseError = "The selected image could not be read.";
        public string Gauges_Customize_ImageFileError = "The selected file is not a supported image file.";
        public string Gauges_Customize_ImageFailed = "The image could not be added to the gauge.";
        /// <summary>
        /// The day and night images must be different files, and this error covers the case where
        /// they are the same.
        /// </summary>
        public string Gauges_Customize_ImageFileDuplicate = "The day and night images cannot be the same file.";
        public string Gauges_Customize_ImageFileSystemName = "This file name is used by an app icon. Rename the file and try again.";
        /// <summary>
        /// Two tokens sit before "icon". Gauges_Customize_ImageIconFileReset and
        /// Gauges_Customize_ImageIconFileRemove start with a space, so either can follow this
        /// question.
        /// </summary>
        public string Gauges_Customize_ImageIconFileSelect = "Do you want to select a new image for the #GaugeName# #IconAlertFileName# icon?";
        public string Gauges_Customize_ImageIconFileReset = " Tap Cancel to reset the icon to its default image.";
        public string Gauges_Customize_ImageIconFileRemove = " Tap Cancel to remove the night image.";

        public string Gauges_Customize_ShowRanges = "Show Ranges";
        public string Gauges_Customize_ShowRangesText = "Show the good, warning and danger ranges on the gauge.";
        public string Gauges_Customize_AlertBackground = "Alert Background";
        public string Gauges_Customize_AlertBackgroundText = "Change the gauge background to the warning or danger color when its value is in that range.";
        public string Gauges_Customize_VisibleAlert = "Show Only on Alert";
        /// <summary>
        /// Show Only on Alert hides the gauge outside warning and danger ranges.
        /// Gauges_Customize_VisibleDrivingWarning requires one such alert to be on first.
        /// </summary>
        public string Gauges_Customize_VisibleAlertText = "Hide the gauge unless its value is in a warning or danger range.";
        public string Gauges_Customize_DrivingAlert = "Alert Only When Driving";
        public string Gauges_Customize_DrivingAlertText = "Show the alerts of this gauge only while the vehicle is moving.";
        public string Gauges_Customize_VisibleDrivingWarning = "Turn on at least one warning or danger alert before using this option.";
        public string Gauges_Customize_RangeValue = "Value";
        /// <summary>
        /// The #Range# token appears in these texts. With "Warning Low",
        /// Gauges_Customize_RangeAlertText reads "Set the Warning Low value and its alert."
        /// </summary>
        public string Gauges_Customize_RangeAlertText = "Set the #Range# value and its alert.";
        public string Gauges_Customize_RangeAudioAlertText = "Set the audio alert for this range. The default alert is set in #RangeAlerts# on the Customize Dash page.";
        public string Gauges_Customize_ShowRangeAlert = "Show an alert when the gauge value is in the #Range#.";
        public string Gauges_Customize_WarningLow = "Warning Low";
        public string Gauges_Customize_WarningHigh = "Warning High";
        public string Gauges_Customize_DangerLow = "Danger Low";
        public string Gauges_Customize_DangerHigh = "Danger High";
        public string Gauges_Customize_WarningLowRange = "Warning Low Range";
        public string Gauges_Customize_WarningHighRange = "Warning High Range";
        public string Gauges_Customize_DangerLowRange = "Danger Low Range";
        public string Gauges_Customize_DangerHighRange = "Danger High Range";
        public string Gauges_Customize_WarningRange = "Warning Range";
        public string Gauges_Customize_DangerRange = "Danger Range";
        public string Gauges_Customize_WarningAlert = "Warning Alert";
        public string Gauges_Customize_DangerAlert = "Danger Alert";
        /// <summary>
        /// "At or below" and "at or above" mean the limit value itself triggers the alert. For
        /// example, a Warning High of 220 shows a warning at exactly 220.
        /// </summary>
        public string Gauges_Customize_WarningLowText = "A warning is shown when the value is at or below this value.";
        public string Gauges_Customize_WarningHighText = "A warning is shown when the value is at or above this value.";
        public string Gauges_Customize_DangerLowText = "A danger alert is shown when the value is at or below this value.";
        public string Gauges_Customize_DangerHighText = "A danger alert is shown when the value is at or above this value.";
        /// <summary>
        /// These fragments start with a space and are read after a range name. Together they
        /// describe the order Danger Low &lt; Warning Low &lt; Good &lt; Warning High &lt; Danger
        /// High. For example, "Warning Low" + Gauges_Customize_RangeWarningLowEdit gives "Warning
        /// Low must be greater than the Danger Low value."
        /// </summary>
        public string Gauges_Customize_RangeEdit = " must be between the Start and End values of the gauge.";
        public string Gauges_Customize_RangeGoodLowEdit = " must be less than the Good value.";
        public string Gauges_Customize_RangeGoodHighEdit = " must be greater than the Good value.";
        public string Gauges_Customize_RangeWarningLowEdit = " must be greater than the Danger Low value.";
        public string Gauges_Customize_RangeWarningHighEdit = " must be less than the Danger High value.";
        public string Gauges_Customize_RangeDangerLowEdit = " must be less than the Warning Low value.";
        public string Gauges_Customize_RangeDangerHighEdit = " must be greater than the Warning High value.";
        public string Gauges_Customize_FaultTPMSAlertText = "Set the alert shown when #FaultTPMS#.";
        /// <summary>
        /// The #FaultAlert# and #TPMSAlert# tokens sit before a final period. The lower-case
        /// phrases below have no period. With Gauges_Customize_FaultWarningText it reads "Show an
        /// alert when the engine has an active warning fault."
        /// </summary>
        public string Gauges_Customize_ShowFaultAlert = "Show an alert when #FaultAlert#.";
        public string Gauges_Customize_ShowTPMSAlert = "Show an alert when #TPMSAlert#.";
        public string Gauges_Customize_FaultWarningText = "the engine has an active warning fault";
        public string Gauges_Customize_FaultDangerText = "the engine has an active stop fault";
        public string Gauges_Customize_RegenWarningText = "a DPF regeneration is in progress";
        public string Gauges_Customize_RetarderWarningText = "the retarder is engaged";
        public string Gauges_Customize_TPMSWarningText = "a tire has a pressure or temperature warning";
        public string Gauges_Customize_TPMSDangerText = "a tire has a dangerous pressure or temperature";

        public string Gauges_Customize_Start = "Start";
        public string Gauges_Customize_StartText = "Set the lowest value shown on the gauge.";
        public string Gauges_Customize_End = "End";
        public string Gauges_Customize_EndText = "Set the highest value shown on the gauge.";
        public string Gauges_Customize_EndEdit = "The End value must be greater than the Start value.";
        public string Gauges_Customize_StartEndCounter = " The counter starts from this value.";
        public string Gauges_Customize_Interval = "Interval";
        public string Gauges_Customize_IntervalText = "Set the interval between the labels of the scale.";
        /// <summary>
        /// The interval rule is greater than 0 and not more than End. The sub-interval rule is 0 or
        /// more and less than Interval. So with an Interval of 10, sub-intervals from 0 to just
        /// under 10 are accepted.
        /// </summary>
        public string Gauges_Customize_IntervalEdit = "The Interval must be greater than 0 and not more than the End value.";
        public string Gauges_Customize_SubInterval = "Sub Interval";
        public string Gauges_Customize_SubIntervalText = "Set the interval between the small ticks of the scale. Use 0 for no small ticks.";
        public string Gauges_Customize_SubIntervalEdit = "The Sub Interval must be 0 or more and less than the Interval.";
        public string Gauges_Customize_Good = "Good";
        public string Gauges_Customize_GoodText = "Set the value at the middle of the good range. The warning and danger ranges are set on each side of it.";
        public string Gauges_Customize_GoodTextAlerts = "Set the value shown as good. The warning and danger alerts are set below it.";
        public string Gauges_Customize_StartAngle = "Start Angle";
        /// <summary>
        /// Angles are measured clockwise from the right, so 90 points straight down. Each default
        /// is held in a token such as #StartAngle#, not as a number.
        /// </summary>
        public string Gauges_Customize_StartAngleText = "Set the angle where the scale starts, in degrees clockwise from the right. The default is #StartAngle#.";
        public string Gauges_Customize_StartAngleEdit = "The Start Angle must be between #MinValue# and #MaxValue#.";
        public string Gauges_Customize_SweepAngle = "Sweep Angle";
        public string Gauges_Customize_SweepAngleText = "Set the angle the scale covers, in degrees. The default is #SweepAngle#.";
        public string Gauges_Customize_SweepAngleEdit = "The Sweep Angle must be between #MinValue# and #MaxValue#.";
        public string Gauges_Customize_RangeWidth = "Range Width";
        public string Gauges_Customize_RangeWidthText = "Set the width of the ranges shown on the gauge. The default is #RangeWidth#.";
        public string Gauges_Customize_RangeWidthEdit = "The Range Width must be between #MinValue# and #MaxValue#.";
        public string Gauges_Customize_BarWidth = "Bar Width";
        /// <summary>
        /// Gauges_Customize_BarWidthText uses the #RangeWidth# token for its default, the same
        /// token as Gauges_Customize_RangeWidthText, so filling it puts the same number in both.
        /// </summary>
        public string Gauges_Customize_BarWidthText = "Set the width of the gauge bar. The default is #RangeWidth#.";
        public string Gauges_Customize_BarWidthEdit = "The Bar Width must be between #MinValue# and #MaxValue#.";
        public string Gauges_Customize_RimWidth = "Rim Width";
        public string Gauges_Customize_RimWidthText = "Set the width of the gauge rim. The default is #RimWidth#.";
        /// <summary>
        /// The rim limits use #MinRimValue# and #MaxRimValue#, not the #MinValue# and #MaxValue#
        /// pair used by the neighbouring messages.
        /// </summary>
        public string Gauges_Customize_RimWidthEdit = "The Rim Width must be between #MinRimValue# and #MaxRimValue#.";
        public string Gauges_Customize_KnobRadius = "Knob Radius";
        public string Gauges_Customize_KnobRadiusText = "Set the radius of the needle knob. The default is #KnobRadius#.";
        public string Gauges_Customize_KnobRadiusEdit = "The Knob Radius must be between #MinValue# and #MaxValue#.";
        public string Gauges_Customize_NeedleLength = "Needle Length";
        public string Gauges_Customize_NeedleLengthText = "Set the length of the needle. The default is #NeedleLength#.";
        public string Gauges_Customize_NeedleLengthEdit = "The Needle Length must be between #MinValue# and #MaxValue#.";
        public string Gauges_Customize_NeedleThickness = "Needle Thickness";
        public string Gauges_Customize_NeedleThicknessText = "Set the thickness of the needle. The default is #NeedleThickness#.";
        public string Gauges_Customize_NeedleThicknessEdit = "The Needle Thickness must be between #MinValue# and #MaxValue#.";
        public string Gauges_Customize_ScaleLabelFontSize = "Scale Label Font Size";
        public string Gauges_Customize_ScaleLabelFontSizeText = "Set the font size of the scale labels. The default is #ScaleLabelFontSize#.";
        /// <summary>
        /// This message rejects only zero for the scale label font size. It gives no range.
        /// </summary>
        public string Gauges_Customize_ScaleLabelFontSizeEdit = "The Scale Label Font Size cannot be 0.";
        public string Gauges_Customize_ScaleOnTop = "Scale on Top";
        public string Gauges_Customize_ScaleOnTopText = "Show the scale above the bar instead of below it.";
        public string Gauges_Customize_ScaleOnLeft = "Scale on Left";
        public string Gauges_Customize_ScaleOnLeftText = "Show the scale on the left of the bar instead of on the right.";
        public string Gauges_Customize_GradientBar = "Gradient Bar";
        public string Gauges_Customize_GradientBarText = "Fill the bar with a color gradient across its ranges.";
        public string Gauges_Customize_VerticalOrientation = "Vertical Orientation";
        public string Gauges_Customize_VerticalOrientationText = "Show the bar gauge vertically instead of horizontally.";
        /// <summary>
        /// The leading space lets this Android note follow Gauges_Customize_VerticalOrientationText
        /// as a second sentence.
        /// </summary>
        public string Gauges_Customize_VerticalOrientationTextAndroid = " On some Android devices the gauge may need to be resized after this change.";
        public string Gauges_Customize_CounterClockwise = "Counter Clockwise";
        public string Gauges_Customize_CounterClockwiseText = "Move the needle counter clockwise as the value increases.";
        public string Gauges_Customize_ReverseOrder = "Reverse Order";
        public string Gauges_Customize_ReverseOrderText = "Show the scale from the highest value to the lowest.";
        public string Gauges_Customize_ShowGreen = "Show Good Range";
        public string Gauges_Customize_ShowGreenText = "Show the good range in green on the gauge.";
        public string Gauges_Customize_ShowLabels = "Show Labels";
        public string Gauges_Customize_ShowLabelsText = "Show the scale labels on the gauge.";
        public string Gauges_Customize_ShowValue = "Show Value";
        public string Gauges_Customize_ShowValueText = "Show the value on the gauge.";
        public string Gauges_Customize_ShowUM = "Show Units";
        public string Gauges_Customize_ShowUMText = "Show the unit of measure with the value.";
        public string Gauges_Customize_ShowName = "Show Name";
        public string Gauges_Customize_ShowNameText = "Show the gauge name.";
        public string Gauges_Customize_HideCruise = "Hide When Off";
        public string Gauges_Customize_HideCruiseText = "Hide the cruise gauge while the cruise control is off.";
        public string Gauges_Customize_ShowFullTripMeter = "Show Full Trip Meter";
        public string Gauges_Customize_ShowFullTripMeterText = "Show the distance, fuel used and fuel economy in the trip meter.";
        public string Gauges_Customize_ShowHeading = "Show Heading";
        public string Gauges_Customize_ShowHeadingText = "Show the heading in degrees.";
        public string Gauges_Customize_ShowDirection = "Show Direction";
        /// <summary>
        /// The compass points are written in the sentence with an ellipsis after E.
        /// </summary>
        public string Gauges_Customize_ShowDirectionText = "Show the direction as a compass point (N, NE, E, ...).";
        public string Gauges_Customize_RotateCompass = "Rotate Compass";
        public string Gauges_Customize_RotateCompassText = "Rotate the compass dial instead of the needle.";
        public string Gauges_Customize_ShowTail = "Show Tail";
        public string Gauges_Customize_ShowTailText = "Show the tail of the compass needle.";
        public string Gauges_Customize_MatchNeedleColor = "Match Needle Color";
        public string Gauges_Customize_MatchNeedleColorText = "Color the needle with the color of the range the value is in.";
        public string Gauges_Customize_TireNo = "Tire No";
        public string Gauges_Customize_TireNoText = "Set the number of the tire shown by this gauge.";
        /// <summary>
        /// The tire number is limited by the tire count set in Settings, which the TPMS settings
        /// texts describe as 2, 3, 4 or 0 per axle.
        /// </summary>
        public string Gauges_Customize_TireNoEdit = "The Tire No cannot be more than the number of tires set in the TPMS settings.";
        public string Gauges_Customize_GroupNoText = "Set the group number of the gauge. Gauges in a group can be resized together.";
        public string Gauges_Customize_Decimals = "Decimals";
        public string Gauges_Customize_DecimalsText = "Set the number of decimals shown in the value.";
        /// <summary>
        /// The limit of 15 decimals is literal text.
        /// </summary>
        public string Gauges_Customize_DecimalsEdit = "The number of decimals cannot be more than 15.";
        public string Gauges_Customize_Metric = "Metric";
        public string Gauges_Customize_MetricText = "Show the value of this gauge in metric units.";
        public string Gauges_Customize_LinearGauge = "Bar Gauge";
        public string Gauges_Customize_LinearGaugeText = "Show the gauge as a bar instead of a dial.";
        public string Gauges_Customize_CircleGauge = "Circle Gauge";
        public string Gauges_Customize_CircleGaugeText = "Show the gauge as a full circle.";
        public string Gauges_Customize_CountDown = "Count Down";
        public string Gauges_Customize_CountDownText = "Count down from the End value to the Start value.";
        public string Gauges_Customize_Template = "Template";
        public string Gauges_Customize_TemplateText = "Use this gauge as the template for new gauges of the same type.";
        /// <summary>
        /// The #UseGaugeTemplate# token sits in single quotes, as in Dash_Gauges_UseTemplateNotice.
        /// It names the dash option a template depends on.
        /// </summary>
        public string Gauges_Customize_TemplateAssign = "New gauges of this type will use the settings of this gauge when '#UseGaugeTemplate#' is turned on in Customize Dash.";
        public string Gauges_Customize_LockGauge = "Lock Gauge";
        public string Gauges_Customize_LockGaugeText = "Lock the gauge so that it cannot be moved or resized on the dash.";
        /// <summary>
        /// The leading space lets this note follow the snap-to-grid description as a second
        /// sentence.
        /// </summary>
        public string Gauges_Customize_SnapToGridNote = " The gauge is moved when it is next shown.";

        /// <summary>
        /// This field sits at the end of the class, apart from Setup_PermissionTitle, but fields
        /// are read by name, so their position in the class does not matter. The #App# token starts
        /// the sentence.
        /// </summary>
        public string Setup_PermissionLocationDenied = "#App# cannot find your location. Trip locations, IFTA states and the GPS gauges need it; allow the app to use your location in the phone's settings.";
        /// <summary>
        /// The four signal levels run from Poor to Excellent. They are plain words, with no percent
        /// thresholds written in the text.
        /// </summary>
        public string Settings_SignalPoor = "Poor";
        public string Settings_SignalFair = "Fair";
        public string Settings_SignalGood = "Good";
        public string Settings_SignalExcellent = "Excellent";
    }
}
