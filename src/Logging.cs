/*
 * Runs the data-logging settings page: it loads saved logging options into entries and checkboxes,
 * keeps them in the fields below, and writes them back to App.Settings on start, stop or when the
 * page disappears. PIDCheckBox_Check keeps the 33 PID checkboxes in step with a 64-bit mask in
 * which array position N is bit N. SetStartLoggingButton is the one place that decides which
 * inputs are editable and how the Start/Stop button looks. UpdateGUI calls it again whenever
 * DataLogging.IsLogging changes or the truck's VIN or engine id first becomes available.
 * StartStopLogging checks the interval entries before it hands control to DataLogging.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FennoVan
{
    public partial class Logging : BasePage
    {
        /// <summary>
        /// Array position is the PID bit number. DisplayData reads it with IsLoggingPID(Index) and
        /// PIDCheckBox_Check writes bit Index, so the order set up in InitializeComponents must
        /// match the PID bit order.
        /// </summary>
        private CheckBox[] PIDCheckBox = new CheckBox[33];
        /// <summary>
        /// Null until InitializeComponents builds the rows. AutoStartCheckBox is created after most
        /// of them and doubles as the "already built" marker.
        /// </summary>
        private CheckBox AutoStartCheckBox, AutoEmailCheckBox, EmailStopCheckBox, DeleteLogCheckBox, TruckInfoCheckBox, UTCDateCheckBox, LocalDateCheckBox, HomeDateCheckBox;
        /// <summary>
        /// FileName, TruckNo, Interval, EmailInterval and LoggingPIDs are what SaveData persists.
        /// Entry text only reaches settings after it has been copied into these fields.
        /// </summary>
        private string FileName = "";
        private string TruckNo = "";
        private float Interval;
        private int EmailInterval;
        /// <summary>
        /// Bit N set means PIDCheckBox[N] is checked. With indices 0 to 32 the largest possible
        /// mask is 8589934591.
        /// </summary>
        private UInt64 LoggingPIDs;
        /// <summary>
        /// Last seen values of DataLogging.IsLogging, Truck.VINExists and Truck.Engine.IdExists.
        /// UpdateGUI compares against them so the button is refreshed only on a change. VinExists
        /// and EngineIdExists are only ever set to true here.
        /// </summary>
        private bool VinExists, EngineIdExists, LoggingStarted;

        public Logging()
        {
            // XAML controls must exist before InitializeComponents styles them, and the checkboxes
            // must exist before DisplayData sets IsChecked on them.
            this.InitializeComponent();
            DataLogging.Initialize();
            this.InitializeComponents();
            DisplayData();
        }

        protected override void OnDisappearing()
        {
            try
            {
                base.OnDisappearing();
                // When the app is ending, settings are not saved from here. Any exception is
                // logged with the current page name rather than thrown.
                if (AppBase.IsEnding) return;
                SaveData();
            }
            catch (Exception ex) { Helper.LogException("OnDisappearing - " + AppBase.CurrentPage.ToString(), ex); }
        }

        protected override internal void InitializeComponents()
        {
            // The base setup and the nav bar run on every call. Everything after the guard builds
            // controls, and the guard makes sure that happens only once.
            InitializeComponents(this, App.Pages.Logging);
            ShowNavBar(this.NavLayout);
            if (AutoStartCheckBox != null) return;
            ControlsBase.SetRowHeader(LoggingTitle, Language.Base.Logging_Title, TextSizes.TextBody, 27);
            ControlsBase.SetRowTitle(FileNameTitle, Language.Base.Logging_FileName, TextSizes.TextBody);
            ControlsBase.SetRowTitle(TruckNoTitle, Language.Base.Logging_TruckNo, TextSizes.TextBody);
            ControlsBase.SetRowTitle(IntervalTitle, Language.Base.Logging_Interval, TextSizes.TextBody);
            ControlsBase.SetRowTitle(IntervalSeconds, Language.Base.Logging_Seconds, TextSizes.TextBody);
            ControlsBase.SetRowTitle(EmailIntervalText, Language.Base.Logging_Minutes, TextSizes.TextBody);
            AutoEmailCheckBox = ControlsBase.GetCheckBoxRowText(AutoEmailLayout, Language.Base.Logging_AutoEmail, TextSizes.TextBody);
            EmailStopCheckBox = ControlsBase.GetCheckBoxRowText(EmailStopLayout, Language.Base.Logging_EmailSaved, TextSizes.TextBody);
            DeleteLogCheckBox = ControlsBase.GetCheckBoxRowText(DeleteLogLayout, Language.Base.Logging_DeleteFile, TextSizes.TextBody);
            AutoStartCheckBox = ControlsBase.GetCheckBoxRowText(AutoStartLayout, Language.Base.Logging_AutoStart, TextSizes.TextBody);
            TruckInfoCheckBox = ControlsBase.GetCheckBoxRowText(TruckInfoLayout, Language.Base.Logging_TruckInfo, TextSizes.TextBody);
            UTCDateCheckBox = ControlsBase.GetCheckBoxRowText(UTCDateLayout, Language.Base.Logging_UTCDate, TextSizes.TextBody);
            LocalDateCheckBox = ControlsBase.GetCheckBoxRowText(LocalDateLayout, Language.Base.Logging_LocalDate, TextSizes.TextBody);
            HomeDateCheckBox = ControlsBase.GetCheckBoxRowText(HomeDateLayout, Language.Base.Logging_HomeDate, TextSizes.TextBody);
            ControlsBase.SetRowEntry(FileNameEntry, "");
            ControlsBase.SetRowEntry(TruckNoEntry, "");
            ControlsBase.SetRowEntry(IntervalEntry, "", Keyboard.Numeric);
            ControlsBase.SetRowEntry(EmailIntervalEntry, "", Keyboard.Numeric);
            // Each row's label comes from DataLogging.GetDescription for the PID whose bit equals
            // this array index.
            PIDCheckBox[0] = ControlsBase.GetCheckBoxRowText(Check1Layout, DataLogging.GetDescription(DataLogging.PID.RPM), TextSizes.TextBody);
            PIDCheckBox[1] = ControlsBase.GetCheckBoxRowText(Check2Layout, DataLogging.GetDescription(DataLogging.PID.Speed), TextSizes.TextBody);
            PIDCheckBox[2] = ControlsBase.GetCheckBoxRowText(Check3Layout, DataLogging.GetDescription(DataLogging.PID.AccPedPos), TextSizes.TextBody);
            PIDCheckBox[3] = ControlsBase.GetCheckBoxRowText(Check4Layout, DataLogging.GetDescription(DataLogging.PID.ThrottlePos), TextSizes.TextBody);
            PIDCheckBox[4] = ControlsBase.GetCheckBoxRowText(Check5Layout, DataLogging.GetDescription(DataLogging.PID.CruiseControl), TextSizes.TextBody);
            PIDCheckBox[5] = ControlsBase.GetCheckBoxRowText(Check6Layout, DataLogging.GetDescription(DataLogging.PID.Distance), TextSizes.TextBody);
            PIDCheckBox[6] = ControlsBase.GetCheckBoxRowText(Check7Layout, DataLogging.GetDescription(DataLogging.PID.Odometer), TextSizes.TextBody);
            PIDCheckBox[7] = ControlsBase.GetCheckBoxRowText(Check8Layout, DataLogging.GetDescription(DataLogging.PID.TotalHours), TextSizes.TextBody);
            PIDCheckBox[8] = ControlsBase.GetCheckBoxRowText(Check9Layout, DataLogging.GetDescription(DataLogging.PID.IdleHours), TextSizes.TextBody);
            PIDCheckBox[9] = ControlsBase.GetCheckBoxRowText(Check10Layout, DataLogging.GetDescription(DataLogging.PID.PctLoad), TextSizes.TextBody);
            PIDCheckBox[10] = ControlsBase.GetCheckBoxRowText(Check11Layout, DataLogging.GetDescription(DataLogging.PID.PctTorque), TextSizes.TextBody);
            PIDCheckBox[11] = ControlsBase.GetCheckBoxRowText(Check12Layout, DataLogging.GetDescription(DataLogging.PID.IntakePressure), TextSizes.TextBody);
            PIDCheckBox[12] = ControlsBase.GetCheckBoxRowText(Check13Layout, DataLogging.GetDescription(DataLogging.PID.IntakeTemp), TextSizes.TextBody);
            PIDCheckBox[13] = ControlsBase.GetCheckBoxRowText(Check14Layout, DataLogging.GetDescription(DataLogging.PID.CoolantTemp), TextSizes.TextBody);
            PIDCheckBox[14] = ControlsBase.GetCheckBoxRowText(Check15Layout, DataLogging.GetDescription(DataLogging.PID.OilTemp), TextSizes.TextBody);
            PIDCheckBox[15] = ControlsBase.GetCheckBoxRowText(Check16Layout, DataLogging.GetDescription(DataLogging.PID.TransTemp), TextSizes.TextBody);
            PIDCheckBox[16] = ControlsBase.GetCheckBoxRowText(Check17Layout, DataLogging.GetDescription(DataLogging.PID.ExhaustTemp), TextSizes.TextBody);
            PIDCheckBox[17] = ControlsBase.GetCheckBoxRowText(Check18Layout, DataLogging.GetDescription(DataLogging.PID.FuelRate), TextSizes.TextBody);
            PIDCheckBox[18] = ControlsBase.GetCheckBoxRowText(Check19Layout, DataLogging.GetDescription(DataLogging.PID.FuelLevel), TextSizes.TextBody);
            PIDCheckBox[19] = ControlsBase.GetCheckBoxRowText(Check20Layout, DataLogging.GetDescription(DataLogging.PID.AvgFuelEcon), TextSizes.TextBody);
            PIDCheckBox[20] = ControlsBase.GetCheckBoxRowText(Check21Layout, DataLogging.GetDescription(DataLogging.PID.InstFuelEcon), TextSizes.TextBody);
            PIDCheckBox[21] = ControlsBase.GetCheckBoxRowText(Check22Layout, DataLogging.GetDescription(DataLogging.PID.FuelUsed), TextSizes.TextBody);
            PIDCheckBox[22] = ControlsBase.GetCheckBoxRowText(Check23Layout, DataLogging.GetDescription(DataLogging.PID.HiResFuelUsed), TextSizes.TextBody);
            PIDCheckBox[23] = ControlsBase.GetCheckBoxRowText(Check24Layout, DataLogging.GetDescription(DataLogging.PID.IdleFuelUsed), TextSizes.TextBody);
            PIDCheckBox[24] = ControlsBase.GetCheckBoxRowText(Check25Layout, DataLogging.GetDescription(DataLogging.PID.OilPressure), TextSizes.TextBody);
            PIDCheckBox[25] = ControlsBase.GetCheckBoxRowText(Check26Layout, DataLogging.GetDescription(DataLogging.PID.CoolantPressure), TextSizes.TextBody);
            PIDCheckBox[26] = ControlsBase.GetCheckBoxRowText(Check27Layout, DataLogging.GetDescription(DataLogging.PID.BrakeAirPressure), TextSizes.TextBody);
            PIDCheckBox[27] = ControlsBase.GetCheckBoxRowText(Check28Layout, DataLogging.GetDescription(DataLogging.PID.BrakeSwitch), TextSizes.TextBody);
            PIDCheckBox[28] = ControlsBase.GetCheckBoxRowText(Check29Layout, DataLogging.GetDescription(DataLogging.PID.ClutchSwitch), TextSizes.TextBody);
            PIDCheckBox[29] = ControlsBase.GetCheckBoxRowText(Check30Layout, DataLogging.GetDescription(DataLogging.PID.ParkingBrake), TextSizes.TextBody);
            PIDCheckBox[30] = ControlsBase.GetCheckBoxRowText(Check31Layout, DataLogging.GetDescription(DataLogging.PID.FanState), TextSizes.TextBody);
            PIDCheckBox[31] = ControlsBase.GetCheckBoxRowText(Check32Layout, DataLogging.GetDescription(DataLogging.PID.BatteryPotential), TextSizes.TextBody);
            PIDCheckBox[32] = ControlsBase.GetCheckBoxRowText(Check33Layout, DataLogging.GetDescription(DataLogging.PID.GPS), TextSizes.TextBody);
            // The button is created green with start text. SetStartLoggingButton later changes its
            // text, visibility and enabled state, but not its colour.
            ControlsBase.SetButton(this.StartStopButton, Language.Base.Logging_StartLogging, ButtonColors.Green);
            ControlsBase.SetButton(this.ShowLogsButton, Language.Base.Logging_ShowLogsButton, ButtonColors.Blue);
        }

        protected override internal void OnResume()
        {
            base.OnResume();
            // Points the left swipe gesture at the logging target each time the page resumes.
            OnGestureDetector.SwipeLeft = GesturesBase.SwipesLeft.Logging;
        }

        protected override internal void ConnectData()
        {
            base.ConnectData();
            MonitorFaults();
            bool IsBackground = AppBase.IsBackground;
        }

        protected override internal void UpdateGUI()
        {
            base.UpdateGUI();
            // Reacts only when the logging state has changed since the last pass. This catches
            // logging started or stopped outside this page, for example by the auto-start setting.
            if (!LoggingStarted && DataLogging.IsLogging)
            {
                LoggingStarted = true;
                SetStartLoggingButton();
            }
            else if (LoggingStarted && !DataLogging.IsLogging)
            {
                LoggingStarted = false;
                SetStartLoggingButton();
            }
            // A VIN or engine id can arrive after the page opens. Once it does, the "wait" state
            // in SetStartLoggingButton can be lifted.
            if (Truck.VINExists && !VinExists)
            {
                VinExists = true;
                SetStartLoggingButton();
            }
            if (Truck.Engine.IdExists && !EngineIdExists)
            {
                EngineIdExists = true;
                // The engine unit number fills the truck number only when the user has not entered
                // one and the value is not "NA". For example, UnitNo "1234" with an empty TruckNo
                // sets both the field and the entry to "1234".
                if (Truck.Engine.UnitNo != "NA" && TruckNo == "")
                {
                    TruckNo = Truck.Engine.UnitNo;
                    TruckNoEntry.Text = TruckNo;
                }
                SetStartLoggingButton();
            }
        }

        private void DisplayData()
        {
            // The file name comes from DataLogging.GetFileName rather than straight from settings.
            FileName = DataLogging.GetFileName();
            TruckNo = App.Settings.Data.LoggingTruckNo;
            Interval = App.Settings.Data.LoggingInterval;
            EmailInterval = App.Settings.Data.EmailLoggingInterval;
            // A stored mask greater than 8589934592 is cleared to zero and saved before use. Every
            // mask the 33 checkboxes can produce is at most 8589934591.
            if (App.Settings.Data.LoggingPIDs > 8589934592UL)
            {
                App.Settings.Data.LoggingPIDs = 0;
                App.Settings.Save();
            }
            LoggingPIDs = App.Settings.Data.LoggingPIDs;

            FileNameEntry.Text = FileName;
            TruckNoEntry.Text = TruckNo;
            IntervalEntry.Text = Interval.ToString();
            AutoEmailCheckBox.IsChecked = App.Settings.Data.AutoEmailLogging;
            EmailStopCheckBox.IsChecked = App.Settings.Data.EmailStopLoggingFile;
            DeleteLogCheckBox.IsChecked = App.Settings.Data.DeleteLoggingFile;
            EmailIntervalEntry.Text = EmailInterval .ToString();
            AutoStartCheckBox.IsChecked = App.Settings.Data.AutoStartLogging;
            TruckInfoCheckBox.IsChecked = App.Settings.Data.TruckInfoLogging;
            UTCDateCheckBox.IsChecked = App.Settings.Data.UTCDateLogging;
            LocalDateCheckBox.IsChecked = App.Settings.Data.LocalDateLogging;
            HomeDateCheckBox.IsChecked = App.Settings.Data.HomeDateLogging;

            // The checkbox states come from DataLogging.IsLoggingPID, not from the LoggingPIDs
            // field loaded just above.
            for (int Index = 0; Index < PIDCheckBox.Length; Index++)
                PIDCheckBox[Index].IsChecked = DataLogging.IsLoggingPID(Index);

            SetStartLoggingButton();
        }

        /// <summary>
        /// While logging, every input is locked and only Stop is shown. When idle, inputs are
        /// unlocked and Start is hidden if no PID is checked or Interval is 0. When truck-info
        /// logging is on and either the VIN or the engine id has not yet been seen, the idle button
        /// is forced visible but disabled with the wait text.
        /// </summary>
        private void SetStartLoggingButton()
        {
            if (DataLogging.IsLogging)
            {
                FileNameEntry.IsEnabled = TruckNoEntry.IsEnabled = IntervalEntry.IsEnabled = false;
                AutoEmailCheckBox.IsEnabled = EmailStopCheckBox.IsEnabled = DeleteLogCheckBox.IsEnabled = AutoStartCheckBox.IsEnabled = TruckInfoCheckBox.IsEnabled = false;
                EmailIntervalEntry.IsEnabled = UTCDateCheckBox.IsEnabled = LocalDateCheckBox.IsEnabled = HomeDateCheckBox.IsEnabled = false;
                for (int Index = 0; Index < PIDCheckBox.Length; Index++) PIDCheckBox[Index].IsEnabled = false;
                StartStopButton.Text = Language.Base.Logging_StopLogging;
                StartStopButton.IsVisible = true;
                ShowLogsButton.IsVisible = false;
            }
            else
            {
                FileNameEntry.IsEnabled = TruckNoEntry.IsEnabled = IntervalEntry.IsEnabled = true;
                AutoEmailCheckBox.IsEnabled = EmailStopCheckBox.IsEnabled = DeleteLogCheckBox.IsEnabled = AutoStartCheckBox.IsEnabled = TruckInfoCheckBox.IsEnabled = true;
                EmailIntervalEntry.IsEnabled = UTCDateCheckBox.IsEnabled = LocalDateCheckBox.IsEnabled = HomeDateCheckBox.IsEnabled = true;
                for (int Index = 0; Index < PIDCheckBox.Length; Index++) PIDCheckBox[Index].IsEnabled = true;
                StartStopButton.Text = Language.Base.Logging_StartLogging;
                // Interval is 0 either when it was loaded as 0 or after EditInterval failed,
                // because TryParse sets its out value to 0 on failure.
                if (CheckCount == 0 || Interval == 0) StartStopButton.IsVisible = false;
                else StartStopButton.IsVisible = true;
                StartStopButton.IsEnabled = true;
                ShowLogsButton.IsVisible = true;
            }
            // When truck-info logging is off the button is always enabled. This also re-enables it
            // after an earlier wait state once the option is turned off.
            if (!App.Settings.Data.TruckInfoLogging) StartStopButton.IsEnabled = true;
            else
            {
                if (!DataLogging.IsLogging)
                {
                    if (!VinExists || !EngineIdExists)
                    {
                        StartStopButton.Text = Language.Base.Logging_WaitLogging;
                        StartStopButton.IsVisible = true;
                        StartStopButton.IsEnabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Starting checks the interval fields and may abort with an alert. It then fixes the file
        /// name and truck number, saves the settings and starts DataLogging. Stopping saves the
        /// settings and stops DataLogging.
        /// </summary>
        private void StartStopLogging()
        {
            // Demo mode returns before anything is saved or started.
            if (App.IsDemoMode)
            {
                AppBase.Alert.ShowDemoFeatureWarning();
                return;
            }
            try
            {
                if (!DataLogging.IsLogging)
                {
                    // The show-logs button is hidden before validation. If validation aborts,
                    // SetStartLoggingButton in the click handler restores it.
                    ShowLogsButton.IsVisible = false;
                    if (!EditInterval()) return;
                    if (!EditEmailInterval()) return;
                    // Running without external power only triggers an alert. Logging still starts.
                    if (!AppData.Device.IsPowered) Xamarin.Helper.ShowAlert(Language.Base.Logging_Title, Language.Base.Logging_BatteryPower);
                    FileName = FileNameEntry.Text.Trim();
                    // A blank name becomes the UTC time as yyyyMMdd-HHmm, so a start at 14:05 UTC
                    // gives a name ending in "-1405".
                    if (FileName == "") FileName = DateTime.UtcNow.ToString("yyyyMMdd-HHmm");
                    TruckNo = TruckNoEntry.Text.Trim();
                    if (App.IsDemoMode) FileName += "-" + Language.Base.Logging_NoDataFile;
                    string ValidationMessage = Email.GetValidationMessage();
                    // An email validation message is shown but does not prevent logging from
                    // starting.
                    if (ValidationMessage != "") AppBase.Alert.ShowAlert(ValidationMessage);
                    // Settings are saved before StartLogging, so the persisted values already hold
                    // what was just entered.
                    SaveData();
                    DataLogging.StartLogging();
                }
                else
                {
                    SaveData();
                    DataLogging.StopLogging();
                    ShowLogsButton.IsVisible = true;
                }
            }
            catch (Exception ex)
            {
                // Failures are reported with SendNotification instead of an alert, and the button
                // state is still refreshed by the caller.
                Helper.SendNotification("Failed to Start/Stop Data Logging", ex);
            }
        }

        /// <summary>
        /// Counts the checked PID boxes on every read. This goes by the checkboxes, not by the
        /// LoggingPIDs mask.
        /// </summary>
        private int CheckCount
        {
            get
            {
                int CheckCount = 0;
                for (int Index = 0; Index < PIDCheckBox.Length; Index++)
                {
                    if (PIDCheckBox[Index].IsChecked) CheckCount++;
                }
                return CheckCount;
            }
        }

        private void SaveData()
        {
            App.Settings.Data.LoggingFileName = FileName;
            App.Settings.Data.LoggingTruckNo = TruckNo;
            App.Settings.Data.LoggingInterval = Interval;
            App.Settings.Data.LoggingPIDs = LoggingPIDs;
            // The cast keeps only the low 16 bits, so an entered 40000 is stored as -25536.
            App.Settings.Data.EmailLoggingInterval = (short)EmailInterval;
            App.Settings.Save();
        }

        private bool EditInterval()
        {
            // Prefixing "0" lets a blank entry parse as 0, which is then reported as an interval
            // error rather than a numeric one. ".5" becomes "0.5" and parses to 0.5. "-1" becomes
            // "0-1", which fails to parse, so negative values get the numeric error.
            if (!float.TryParse("0" + IntervalEntry.Text.Trim(), out Interval))
            {
                Xamarin.Helper.ShowAlert(Language.Base.Logging_Interval, Language.Base.Settings_NumericError);
                return false;
            }
            // Writes the parsed value back so the entry shows its normalised form, for example
            // "0.50" becomes "0.5".
            IntervalEntry.Text = Interval.ToString();
            if (Interval == 0)
            {
                Xamarin.Helper.ShowAlert(Language.Base.Logging_Title, Language.Base.Logging_IntervalError);
                return false;
            }
            return true;
        }

        private bool EditEmailInterval()
        {
            // With auto-email off the entry is not checked at all, and EmailInterval keeps its
            // loaded value.
            if (!AutoEmailCheckBox.IsChecked) return true;
            // The same "0" prefix as EditInterval applies: blank gives 0 and the email interval
            // error, and a negative value fails the parse.
            if (!int.TryParse("0" + EmailIntervalEntry.Text.Trim(), out EmailInterval))
            {
                Xamarin.Helper.ShowAlert(Language.Base.Logging_EmailInterval, Language.Base.Settings_NumericError);
                return false;
            }
            EmailIntervalEntry.Text = EmailInterval.ToString();
            if (EmailInterval == 0)
            {
                Xamarin.Helper.ShowAlert(Language.Base.Logging_Title, Language.Base.Logging_EmailIntervalError);
                return false;
            }
            return true;
        }

        private void AutoEmail_Checked(object sender, EventArgs e)
        {
            // The handler inverts the box's own state and saves the setting at once. The flag and
            // date options below are not held in fields or saved by SaveData.
            AutoEmailCheckBox.IsChecked = !AutoEmailCheckBox.IsChecked;
            // Deleting the log file is offered only while auto-email is on.
            DeleteLogCheckBox.IsEnabled = AutoEmailCheckBox.IsChecked;
            App.Settings.Data.AutoEmailLogging = AutoEmailCheckBox.IsChecked;
            App.Settings.Save();
        }

        private void EmailStop_Checked(object sender, EventArgs e)
        {
            EmailStopCheckBox.IsChecked = !EmailStopCheckBox.IsChecked;
            App.Settings.Data.EmailStopLoggingFile = EmailStopCheckBox.IsChecked;
            App.Settings.Save();
        }

        private void DeleteLog_Checked(object sender, EventArgs e)
        {
            DeleteLogCheckBox.IsChecked = !DeleteLogCheckBox.IsChecked;
            App.Settings.Data.DeleteLoggingFile = DeleteLogCheckBox.IsChecked;
            App.Settings.Save();
        }

        private void AutoStart_Checked(object sender, EventArgs e)
        {
            AutoStartCheckBox.IsChecked = !AutoStartCheckBox.IsChecked;
            App.Settings.Data.AutoStartLogging = AutoStartCheckBox.IsChecked;
            App.Settings.Save();
        }

        private void TruckInfo_Checked(object sender, EventArgs e)
        {
            TruckInfoCheckBox.IsChecked = !TruckInfoCheckBox.IsChecked;
            App.Settings.Data.TruckInfoLogging = TruckInfoCheckBox.IsChecked;
            App.Settings.Save();
            // Changing truck-info logging can add or remove the wait state, so the button is
            // recalculated immediately.
            SetStartLoggingButton();
        }

        private void UTCDate_Checked(object sender, EventArgs e)
        {
            UTCDateCheckBox.IsChecked = !UTCDateCheckBox.IsChecked;
            App.Settings.Data.UTCDateLogging = UTCDateCheckBox.IsChecked;
            App.Settings.Save();
        }

        private void LocalDate_Checked(object sender, EventArgs e)
        {
            LocalDateCheckBox.IsChecked = !LocalDateCheckBox.IsChecked;
            App.Settings.Data.LocalDateLogging = LocalDateCheckBox.IsChecked;
            App.Settings.Save();
        }

        private void HomeDate_Checked(object sender, EventArgs e)
        {
            HomeDateCheckBox.IsChecked = !HomeDateCheckBox.IsChecked;
            App.Settings.Data.HomeDateLogging = HomeDateCheckBox.IsChecked;
            App.Settings.Save();
        }

        /// <summary>
        /// Each handler passes its zero-based array index, so CheckBox1 maps to PID bit 0 and
        /// CheckBox33 to bit 32.
        /// </summary>
        private void CheckBox1_Checked(object sender, EventArgs e) { PIDCheckBox_Check(0); }
        private void CheckBox2_Checked(object sender, EventArgs e) { PIDCheckBox_Check(1); }
        private void CheckBox3_Checked(object sender, EventArgs e) { PIDCheckBox_Check(2); }
        private void CheckBox4_Checked(object sender, EventArgs e) { PIDCheckBox_Check(3); }
        private void CheckBox5_Checked(object sender, EventArgs e) { PIDCheckBox_Check(4); }
        private void CheckBox6_Checked(object sender, EventArgs e) { PIDCheckBox_Check(5); }
        private void CheckBox7_Checked(object sender, EventArgs e) { PIDCheckBox_Check(6); }
        private void CheckBox8_Checked(object sender, EventArgs e) { PIDCheckBox_Check(7); }
        private void CheckBox9_Checked(object sender, EventArgs e) { PIDCheckBox_Check(8); }
        private void CheckBox10_Checked(object sender, EventArgs e) { PIDCheckBox_Check(9); }
        private void CheckBox11_Checked(object sender, EventArgs e) { PIDCheckBox_Check(10); }
        private void CheckBox12_Checked(object sender, EventArgs e) { PIDCheckBox_Check(11); }
        private void CheckBox13_Checked(object sender, EventArgs e) { PIDCheckBox_Check(12); }
        private void CheckBox14_Checked(object sender, EventArgs e) { PIDCheckBox_Check(13); }
        private void CheckBox15_Checked(object sender, EventArgs e) { PIDCheckBox_Check(14); }
        private void CheckBox16_Checked(object sender, EventArgs e) { PIDCheckBox_Check(15); }
        private void CheckBox17_Checked(object sender, EventArgs e) { PIDCheckBox_Check(16); }
        private void CheckBox18_Checked(object sender, EventArgs e) { PIDCheckBox_Check(17); }
        private void CheckBox19_Checked(object sender, EventArgs e) { PIDCheckBox_Check(18); }
        private void CheckBox20_Checked(object sender, EventArgs e) { PIDCheckBox_Check(19); }
        private void CheckBox21_Checked(object sender, EventArgs e) { PIDCheckBox_Check(20); }
        private void CheckBox22_Checked(object sender, EventArgs e) { PIDCheckBox_Check(21); }
        private void CheckBox23_Checked(object sender, EventArgs e) { PIDCheckBox_Check(22); }
        private void CheckBox24_Checked(object sender, EventArgs e) { PIDCheckBox_Check(23); }
        private void CheckBox25_Checked(object sender, EventArgs e) { PIDCheckBox_Check(24); }
        private void CheckBox26_Checked(object sender, EventArgs e) { PIDCheckBox_Check(25); }
        private void CheckBox27_Checked(object sender, EventArgs e) { PIDCheckBox_Check(26); }
        private void CheckBox28_Checked(object sender, EventArgs e) { PIDCheckBox_Check(27); }
        private void CheckBox29_Checked(object sender, EventArgs e) { PIDCheckBox_Check(28); }
        private void CheckBox30_Checked(object sender, EventArgs e) { PIDCheckBox_Check(29); }
        private void CheckBox31_Checked(object sender, EventArgs e) { PIDCheckBox_Check(30); }
        private void CheckBox32_Checked(object sender, EventArgs e) { PIDCheckBox_Check(31); }
        private void CheckBox33_Checked(object sender, EventArgs e) { PIDCheckBox_Check(32); }

        /// <summary>
        /// Inverts the box and mirrors it into the mask, which stays in memory until SaveData. For
        /// example, Index 2 gives BitValue 4: checking ORs in 4, and unchecking ANDs with ~4.
        /// </summary>
        private void PIDCheckBox_Check(int Index)
        {
            PIDCheckBox[Index].IsChecked = !PIDCheckBox[Index].IsChecked;
            UInt64 BitValue = 1UL << Index;
            if (PIDCheckBox[Index].IsChecked) LoggingPIDs |= BitValue;
            else LoggingPIDs &= ~BitValue;
            // Visibility here depends only on the check count. Interval and the truck-info wait
            // state are reapplied on the next SetStartLoggingButton call.
            if (CheckCount == 0) StartStopButton.IsVisible = false;
            else StartStopButton.IsVisible = true;
        }

        private void IntervalEntry_Completed(object sender, EventArgs e)
        {
            // A failed check leaves the button as it was. A valid interval only shows the button,
            // never hides it.
            if (!EditInterval()) return;
            if (CheckCount > 0) StartStopButton.IsVisible = true;
        }

        private void EmailIntervalEntry_Completed(object sender, EventArgs e)
        {
            if (!EditEmailInterval()) return;
            // This shows the button after a valid email interval even though that value does not
            // affect visibility in SetStartLoggingButton.
            if (CheckCount > 0) StartStopButton.IsVisible = true;
        }

        private void StartStopButton_Clicked(object sender, EventArgs e)
        {
            StartStopLogging();
            // Runs after every attempt, successful, aborted or failed, so the controls match the
            // current DataLogging.IsLogging state.
            SetStartLoggingButton();
        }

        private void ShowLogsButton_Clicked(object sender, EventArgs e)
        {
            // Opens the log file list on top of this page. Settings are saved through
            // OnDisappearing as the page is left.
            Navigation.PushAsync(new LogFiles());
        }
    }
}
