/*
 * Runs a settings page that starts and stops data logging. ShowPage builds the option rows and one
 * row per data item, and DisplayData fills them from App.Settings.Data. UpdateGUI then polls the
 * logging and vehicle state and refreshes which controls are enabled. The fields hold the user's
 * edits between events, and SaveData writes them back to the settings. The checkbox fields are
 * assigned only in ShowPage, so DisplayData, SetStartStopLogging, SetStartStopButton and SaveData
 * rely on it having run first.
 */
using System;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Acr.UserDialogs;
using DalleLor;

namespace FennoVan
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class DataLog : AsyncBasePage
  { // DataLog

    #region Properties

    /// <summary>
    /// In demo mode this returns the language's demo prefix, which is put in front of log file
    /// names; otherwise it returns an empty string, so names are unchanged.
    /// </summary>
    private string FileNamePrefix
    { get { return App.IsDemoMode ? Language.Base.Demo_Prefix : ""; } }

    #endregion

    #region Initialize

    private string FileName = "";
    private string TruckNo = "";

    /// <summary>
    /// Number of checked data-item rows. ShowPage counts it and PIDCheckBox_Checked adjusts it; at
    /// zero, SetStartStopButton hides the start button.
    /// </summary>
    private int CheckCount = 0;
    /// <summary>
    /// Logging interval in seconds, parsed by EditInterval. SaveData narrows it to short, which
    /// drops any fraction: 2.5 is saved as 2.
    /// </summary>
    private float Interval = 0;
    /// <summary>
    /// Interval for automatic email, in minutes; it is validated only while auto email is checked.
    /// </summary>
    private int EmailInterval = 0;
    private ulong LoggingPIDs = 0;
    /// <summary>
    /// VinExists and EngineIdExists latch to true once the vehicle reports a VIN or engine id, or
    /// while vehicle info logging is off. Nothing in this page sets them back to false.
    /// </summary>
    private bool VinExists = false;
    private bool EngineIdExists = false;
    /// <summary>
    /// Logging state as last seen by UpdateGUI, so that the controls are rebuilt only when
    /// DataLogging.IsLogging changes.
    /// </summary>
    private bool LoggingStarted = false;
    /// <summary>
    /// Set while the user navigates to the log file list, so that OnDisappearingAsync keeps the
    /// logger alive for that page.
    /// </summary>
    private bool IsShowingLogFiles = false;

    /// <summary>
    /// Created in ShowPage by Controls.GetCheckBoxRow and null before that runs; the tap handlers
    /// below toggle their IsChecked themselves.
    /// </summary>
    private CheckBox AutoEmailCheckBox;
    private CheckBox EmailStopCheckBox;
    private CheckBox DeleteLogCheckBox;
    private CheckBox VehicleInfoCheckBox;
    private CheckBox UTCDateCheckBox;
    private CheckBox LocalDateCheckBox;
    private CheckBox HomeDateCheckBox;

    public DataLog()
    { // DataLog
      InitializeComponent();
    } // DataLog

    #endregion

    #region Common

    public override async Task<bool> OnStart()
    {
      if (!await base.OnStart()) return false;
      // OnResume runs here too, so the fuel-used warning check also happens on first start.
      await OnResume();
      return true;
    }

    public override async Task<bool> OnAppearingAsync(bool SetBackgroundColor = true, bool DelayConnectData = false)
    { // OnAppearingAsync
      // The logger is set up again before the base class loads the page, as main's Logging page
      // does: its item names follow the language and the fuel setting.
      DataLogging.Initialize();
      // Whatever the caller passes, true and false are always sent to the base.
      return await base.OnAppearingAsync(true, false);
    } // OnAppearingAsync

    public override async Task<bool> OnDisappearingAsync()
    { // OnDisappearingAsync
      try
      { // try
        // When App.IgnoreDisappearing returns true, only the base handler runs and nothing is
        // stopped or saved.
        if (!App.IgnoreDisappearing(IsPageLoaded))
        { // if
          // Vehicle info polling stops first, then SaveData keeps the user's unsaved edits.
          await App.Vehicle.StopVehicleInfo();

          SaveData();
          // The logger is released on leaving only when no log is running and the user is not
          // opening the log file list, which still uses it.
          if (!IsShowingLogFiles && !DataLogging.IsLogging)
          { // if
            await DataLogging.Dispose();
          } // if

          // Cleared so that the next time the page is left, the logger can be released as normal.
          IsShowingLogFiles = false;
        } // if

        return await base.OnDisappearingAsync();
      } // try
      catch (Exception Error)
      {
        // Errors are reported together with the current page's ClassId, and false is returned to
        // the caller.
        await RaiseSystemError("OnDisappearingAsync - " + App.CurrentPage.ClassId, Error);
        return false;
      } // catch
    } // OnDisappearingAsync

    public override async Task ShowPage(ContentPage ContentPage)
    { // ShowPage
      #region Page Title

      await base.ShowPage(this);

      #endregion

      #region Fonts

      Controls.SetRowHeader(FileInfoTitle, Language.Base.Logging_Title, TextSizes.TextBody, 27);
      Controls.SetRowTitle(FileNameTitle, Language.Base.Logging_FileName, TextSizes.TextBody);
      Controls.SetRowTitle(TruckNoTitle, Language.Base.Logging_TruckNo, TextSizes.TextBody);
      Controls.SetRowTitle(IntervalTitle, Language.Base.Logging_Interval, TextSizes.TextBody);
      Controls.SetRowTitle(IntervalSeconds, Language.Base.Seconds, TextSizes.TextBody);
      Controls.SetRowTitle(EmailIntervalText, Language.Base.Minutes, TextSizes.TextBody);

      // The "#Vehicle#" placeholder in the label is replaced with App.VehicleType.
      VehicleInfoCheckBox = Controls.GetCheckBoxRow(VehicleInfoLayout, Language.Base.Logging_VehicleInfo.Replace("#Vehicle#", App.VehicleType), TextSizes.TextBody);

      Controls.SetRowHeader(EmailOptionsTitle, Language.Base.Logging_EmailOptions, TextSizes.TextBody, 27);
      AutoEmailCheckBox = Controls.GetCheckBoxRow(AutoEmailLayout, Language.Base.Logging_AutoEmail, TextSizes.TextBody);
      EmailStopCheckBox = Controls.GetCheckBoxRow(EmailStopLayout, Language.Base.Logging_EmailSaved, TextSizes.TextBody);
      DeleteLogCheckBox = Controls.GetCheckBoxRow(DeleteLogLayout, Language.Base.Logging_DeleteFile, TextSizes.TextBody);

      Controls.SetRowHeader(TimeOptionsTitle, Language.Base.Logging_TimeOptions, TextSizes.TextBody, 27);
      UTCDateCheckBox = Controls.GetCheckBoxRow(UTCDateLayout, Language.Base.Logging_UTCDate, TextSizes.TextBody);
      LocalDateCheckBox = Controls.GetCheckBoxRow(LocalDateLayout, Language.Base.Logging_LocalDate, TextSizes.TextBody);
      HomeDateCheckBox = Controls.GetCheckBoxRow(HomeDateLayout, Language.Base.Logging_HomeDate, TextSizes.TextBody);

      IntervalEntry.KeyboardType = KeyboardTypes.Numeric;
      EmailIntervalEntry.KeyboardType = KeyboardTypes.Numeric;
      #endregion

      #region DataOptions

      Controls.SetRowHeader(DataOptionsTitle, Language.Base.Logging_DataOptions, TextSizes.TextBody, 27);

      // The mask is loaded before the rows are built. Each row's checked state comes from
      // DataLogging.IsLoggingPID, and CheckCount counts the checked rows.
      LoggingPIDs = App.Settings.Data.LoggingPIDs;
      // Builds one row per data item; the loop index is the item number, its bit position in
      // LoggingPIDs and the checkbox TabIndex, so it must stay below 64 for the ulong mask and
      // match the DataLogging.PID values.
      for (byte I = 0; I < DataLogging.MaxPIDs; I++)
      { // for
        StackLayout RowLayout = new StackLayout
        {
          Orientation = StackOrientation.Vertical,
          VerticalOptions = LayoutOptions.FillAndExpand
        };
        // The tap is attached to the row layout rather than to the checkbox. The handler gets the
        // checkbox as Children[0] and the item's bit from its TabIndex.
        TapGestureRecognizer Tap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
        Tap.Tapped += PIDCheckBox_Checked;
        RowLayout.GestureRecognizers.Add(Tap);

        CheckBox CheckBox = Controls.GetCheckBoxRow(RowLayout, DataLogging.GetDescription((DataLogging.PID)I), TextSizes.TextBody);
        CheckBox.TabIndex = I;
        CheckBox.IsChecked = DataLogging.IsLoggingPID(I);
        if (CheckBox.IsChecked) CheckCount++;
        LogOptionsLayout.Children.Add(RowLayout);
      } // for

      #endregion

      #region Buttons

      StartStopButton.SetProperties(Language.Base.Logging_StartButton);
      ShowLogsButton.SetProperties(Language.Base.Logging_ShowLogsButton);
      #endregion

      #region FreightlinerMode

      // The truck number row is shown only when App.FennoVanApp is Apps.Trucks.
      if (App.FennoVanApp != Apps.Trucks) TruckNoEntryLayout.IsVisible = false;
      #endregion

      #region IgnoreVehicleInfo

      // When vehicle data is ignored and no VIN is known, the vehicle info row is hidden and its
      // setting is cleared. Otherwise SetStartStopButton would keep the button on the wait text.
      if (App.Settings.Data.IgnoreVehicleData)
      { // if
        if (!App.Vehicle.VINExists)
        { // if
          VehicleInfoLayout.IsVisible = false;
          App.Settings.Data.TruckInfoLogging = false;
        } // if
      } // if
      #endregion

      SetStartStopLogging();
    } // ShowPage

    public override async Task<bool> ConnectData(bool ForceMonitoring = false, bool ForceShowVehicleVIN = false, bool IsReconnectingData = false, bool IsMoreDataToConnect = true)
    { // ConnectData
      // The base always receives ForceMonitoring false and ForceShowVehicleVIN true, and
      // DataConnected runs only if the base call succeeds.
      if (!await base.ConnectData(false, true, IsReconnectingData: IsReconnectingData, IsMoreDataToConnect: IsMoreDataToConnect)) return false;

      await DataConnected();
      return true;
    } // ConnectData

    public override async Task OnResume()
    { // OnResume
      await base.OnResume();
      await App.CheckFreightlinerWarning(Language.Base.Logging_FuelUsed);
    } // OnResume

    public override async Task ShowDemo()
    { // ShowDemo
      await base.ShowDemo();

      // One UpdateGUI pass refreshes the logging and vehicle state after the demo starts.
      await UpdateGUI();
    } // ShowDemo

    public override async Task DisplayData()
    { // DisplayData
      // The default name comes from DataLogging.GetFileName, with the demo prefix in front when in
      // demo mode.
      FileName = FileNamePrefix + DataLogging.GetFileName();
      #region TruckNo

      // Precedence: a non-empty TruckNo setting wins. Otherwise LoggingTruckNo is used unless it
      // is "NA". Otherwise the field keeps its current value, which starts as "".
      if (App.Settings.Data.TruckNo != "")
      { // if
        TruckNo = App.Settings.Data.TruckNo;
      } // if
      else if (App.Settings.Data.LoggingTruckNo != "NA")
      { // if
        TruckNo = App.Settings.Data.LoggingTruckNo;
      } // if
      #endregion

      Interval = App.Settings.Data.LoggingInterval;
      EmailInterval = App.Settings.Data.EmailLoggingInterval;

      #region Fonts

      FileNameEntry.Text = FileName;
      TruckNoEntry.Text = TruckNo;
      IntervalEntry.Text = Interval.ToString();
      AutoEmailCheckBox.IsChecked = App.Settings.Data.AutoEmailLogging;
      EmailStopCheckBox.IsChecked = App.Settings.Data.EmailStopLoggingFile;
      DeleteLogCheckBox.IsChecked = App.Settings.Data.DeleteLoggingFile;
      EmailIntervalEntry.Text = EmailInterval.ToString();
      VehicleInfoCheckBox.IsChecked = App.Settings.Data.TruckInfoLogging;
      UTCDateCheckBox.IsChecked = App.Settings.Data.LoggingUTCDate;
      LocalDateCheckBox.IsChecked = App.Settings.Data.LoggingLocalDate;
      HomeDateCheckBox.IsChecked = App.Settings.Data.LoggingHomeDate;
      #endregion

      SetStartStopLogging();
    } // DisplayData

    public override async Task<bool> UpdateGUI()
    { // UpdateGUI
      if (!await base.UpdateGUI()) return false;

      // While vehicle info logging is on, each update requests vehicle info.
      if (App.Settings.Data.TruckInfoLogging) await App.Vehicle.GetVehicleInfo(false);

      // Logging can start or stop without this page's button; SetStartStopLogging runs only on a
      // change seen here.
      if (!LoggingStarted && DataLogging.IsLogging)
      { // if
        LoggingStarted = true;
        SetStartStopLogging();
      } // if
      else if (LoggingStarted && !DataLogging.IsLogging)
      { // else
        LoggingStarted = false;
        SetStartStopLogging();
      } // else

      // The VIN latch is set when the VIN is known, or when vehicle info is not being logged.
      if (App.Vehicle.VINExists || !App.Settings.Data.TruckInfoLogging)
      { // if
        if (!VinExists)
        { // if
          VinExists = true;
          SetStartStopLogging();
        } // if
      } // if

      if (App.Vehicle.Engine.IdExists || !App.Settings.Data.TruckInfoLogging)
      { // if
        if (!EngineIdExists)
        { // if
          EngineIdExists = true;

          // The engine's unit number fills the truck number only when TruckNo is still empty and
          // the unit number is not "NA".
          if (App.Vehicle.Engine.UnitNo != "NA" && TruckNo == "")
          { // if
            TruckNo = App.Vehicle.Engine.UnitNo;
            TruckNoEntry.Text = TruckNo;
          } // if

          SetStartStopLogging();
        } // if
      } // if

      return true;
    } // UpdateGUI

    /// <summary>
    /// While logging, every input and item checkbox is disabled, the button shows the stop text and
    /// the log list button is hidden. Otherwise the inputs are enabled, and SetStartStopButton
    /// decides the button.
    /// </summary>
    private void SetStartStopLogging()
    { // SetStartStopLogging
      if (DataLogging.IsLogging)
      { // if
        #region Stop

        FileNameEntry.IsEnabled = TruckNoEntry.IsEnabled = IntervalEntry.IsEnabled = EmailIntervalEntry.IsEnabled = false;
        AutoEmailCheckBox.IsEnabled = EmailStopCheckBox.IsEnabled = DeleteLogCheckBox.IsEnabled = VehicleInfoCheckBox.IsEnabled = false;
        UTCDateCheckBox.IsEnabled = LocalDateCheckBox.IsEnabled = HomeDateCheckBox.IsEnabled = false;

        EnableCheckboxes(false);

        StartStopButton.Text = Language.Base.Logging_StopButton;
        StartStopButton.IsVisible = true;
        StartStopButton.IsEnabled = true;

        ShowLogsButton.IsVisible = false;
        #endregion
      } // if
      else
      { // else
        #region Start

        FileNameEntry.IsEnabled = TruckNoEntry.IsEnabled = IntervalEntry.IsEnabled = EmailIntervalEntry.IsEnabled = true;
        AutoEmailCheckBox.IsEnabled = EmailStopCheckBox.IsEnabled = DeleteLogCheckBox.IsEnabled = VehicleInfoCheckBox.IsEnabled = true;
        UTCDateCheckBox.IsEnabled = LocalDateCheckBox.IsEnabled = HomeDateCheckBox.IsEnabled = true;

        EnableCheckboxes(true);

        SetStartStopButton();

        ShowLogsButton.IsVisible = true;
        // The log list can be opened only when at least one log file exists.
        ShowLogsButton.IsEnabled = DataLogging.GetLogFileCount() > 0;
        #endregion
      } // else
    } // SetStartStopLogging

    private void EnableCheckboxes(bool IsEnabled)
    { // EnableCheckboxes
      // Assumes LogOptionsLayout holds exactly the rows built in ShowPage, each with its CheckBox
      // as the first child; adding any other child to that layout would break the casts.
      for (int I = 0; I < DataLogging.MaxPIDs; I++)
      { // for
        var child = LogOptionsLayout.Children[I];
        var checkbox = (child as StackLayout).Children[0] as CheckBox;
        checkbox.IsEnabled = IsEnabled;
      } // for
    } // EnableCheckboxes

    private void SetStartStopButton()
    { // SetStartStopButton
      // The button is hidden when no item is checked or the interval is 0; for example, clearing
      // the interval entry hides it.
      if ((CheckCount == 0) || (Interval == 0))
      { // if
        StartStopButton.IsVisible = false;
        return;
      } // if

      StartStopButton.IsVisible = true;
      StartStopButton.Text = Language.Base.Logging_StartButton;

      // With vehicle info logging on, the button stays disabled with the wait text until both
      // VinExists and EngineIdExists are true.
      if (App.Settings.Data.TruckInfoLogging)
      { // if
        if (!VinExists || !EngineIdExists)
        { // if
          StartStopButton.Text = Language.Base.Logging_WaitButton;
          StartStopButton.IsEnabled = false;
          return;
        } // if
      } // if

      StartStopButton.IsEnabled = true;
    } // SetStartStopButton

    /// <summary>
    /// Start path in order: validate the intervals, warn if not on power, resolve the file name,
    /// check email, save, then start. Stop path: save, then stop.
    /// </summary>
    private async Task StartStopLogging()
    { // StartStopLogging
      try
      {
        if (!DataLogging.IsLogging)
        { // if
          // If a check below returns early, the list button stays hidden until
          // StartStopButton_Clicked calls SetStartStopLogging.
          ShowLogsButton.IsVisible = false;

          if (!await EditInterval()) return;
          if (!await EditEmailInterval()) return;

          if (!AppData.Device.IsPowered)
          { // if
            // This is only a warning; logging still starts on battery.
            await App.Alert.ShowAlert(Language.Base.Logging_Title, Language.Base.Logging_BatteryPower);
          } // if

          FileName = FileNameEntry.Text.Trim();
          // An empty entry falls back to the demo prefix plus DataLogging.FileNameDefault.
          if (FileName == "") FileName = FileNamePrefix + DataLogging.FileNameDefault;

          // If the file exists, a generated name is replaced by the default name. A user-typed
          // name stops the start with an alert and puts focus on the entry.
          if (DataLogging.LogFileExists(FileName))
          { // if
            if (!App.Settings.Data.LoggingIsUserFileName)
              FileName = FileNamePrefix + DataLogging.FileNameDefault;
            else
            {
              await App.Alert.ShowAlert(Language.Base.Logging_Title, Language.Base.Logging_File_Exists);
              FileNameEntry.Focus();
              return;
            }
          } // if

          FileNameEntry.Text = FileName;
          TruckNo = TruckNoEntry.Text.Trim();

          if (App.Settings.Data.AutoEmailLogging)
          { // if
            // When auto email is on, CheckEmail is awaited before logging starts.
            await CheckEmail();
          } // if

          // The resolved file name, truck number, mask and options are written to settings before
          // DataLogging.StartLogging is called.
          SaveData();
          DataLogging.StartLogging();
        } // if
        else
        { // else
          SaveData();
          DataLogging.StopLogging();
          ShowLogsButton.IsVisible = true;
        } // else
      }
      catch (Exception Error)
      { await Email.SendNotification("DataLog Failed to Start/Stop Data Logging", Error); }
    } // StartStopLogging

    /// <summary>
    /// Copies the fields and the checkbox states into App.Settings.Data, then sets IsUpdated.
    /// </summary>
    private void SaveData()
    { // SaveData
      App.Settings.Data.LoggingFileName = FileName;
      App.Settings.Data.LoggingTruckNo = TruckNo;

      App.Settings.Data.LoggingInterval = (short)Interval;
      App.Settings.Data.EmailLoggingInterval = (short)EmailInterval;
      App.Settings.Data.LoggingPIDs = LoggingPIDs;
      App.Settings.Data.AutoEmailLogging = AutoEmailCheckBox.IsChecked;
      App.Settings.Data.EmailStopLoggingFile = EmailStopCheckBox.IsChecked;
      App.Settings.Data.DeleteLoggingFile = DeleteLogCheckBox.IsChecked;
      App.Settings.Data.TruckInfoLogging = VehicleInfoCheckBox.IsChecked;
      App.Settings.Data.LoggingUTCDate = UTCDateCheckBox.IsChecked;
      App.Settings.Data.LoggingLocalDate = LocalDateCheckBox.IsChecked;
      App.Settings.Data.LoggingHomeDate = HomeDateCheckBox.IsChecked;

      App.Settings.IsUpdated = true;
    } // SaveData
    #endregion

    #region Events

    /// <summary>
    /// A non-empty name that does not start with DataLogging.DefaultNamePrefix marks a user file
    /// name. Otherwise a freshly generated name replaces the entry. In demo mode, names not
    /// starting with that prefix get the demo prefix, so "trip1" becomes the prefix plus "trip1".
    /// The method always returns true.
    /// </summary>
    private bool EditFileName()
    { // EditFileName
      string EditText = FileNameEntry.Text.Trim();
      if ((EditText != "") && (!EditText.StartsWith(DataLogging.DefaultNamePrefix)))
      { // if
        App.Settings.Data.LoggingIsUserFileName = true;
      } // if
      else
      { // else
        App.Settings.Data.LoggingIsUserFileName = false;
        EditText = DataLogging.GetFileName();
        FileNameEntry.Text = EditText;
      } // else

      if (App.IsDemoMode && (!EditText.StartsWith(DataLogging.DefaultNamePrefix)))
      { // if
        EditText = FileNamePrefix + EditText;
        FileNameEntry.Text = EditText;
      } // if

      FileName = EditText;

      return true;
    } // EditFileName

    private async Task<bool> EditInterval()
    { // EditInterval
      // A "0" is put in front so that an empty entry parses as 0 instead of failing: "" gives "0",
      // which is 0, and "1.5" gives "01.5", which is 1.5. A failed parse leaves Interval at 0.
      if (!float.TryParse("0" + IntervalEntry.Text.Trim(), out Interval))
      { // if
        await App.Alert.ShowAlert(Language.Base.Logging_Interval, Language.Base.Settings_NumericError);
        return false;
      } // if

      // The entry is rewritten with the parsed value, so "07" shows as "7".
      IntervalEntry.Text = Interval.ToString();

      // An interval of 0 is rejected here, and SetStartStopButton also hides the button for it.
      if (Interval == 0)
      { // if
        await App.Alert.ShowAlert(Language.Base.Logging_Title, Language.Base.Logging_IntervalError);
        return false;
      } // if

      return true;
    } // EditInterval

    private async Task<bool> EditEmailInterval()
    { // EditEmailInterval
      if (!AutoEmailCheckBox.IsChecked) return true;

      // Same "0" prefix as EditInterval: "" parses as 0 and fails the zero check below, while "-1"
      // becomes "0-1" and fails the parse.
      if (!int.TryParse("0" + EmailIntervalEntry.Text.Trim(), out EmailInterval))
      { // if
        await App.Alert.ShowAlert(Language.Base.Logging_EmailInterval, Language.Base.Settings_NumericError);
        return false;
      } // if

      EmailIntervalEntry.Text = EmailInterval.ToString();

      if (EmailInterval == 0)
      { // if
        await App.Alert.ShowAlert(Language.Base.Logging_Title, Language.Base.Logging_EmailIntervalError);
        return false;
      } // if

      return true;
    } // EditEmailInterval

    private async void AutoEmail_Checked(object sender, EventArgs e)
    { // AutoEmail_Checked
      // The handler flips the checkbox itself. Turning it on requires CheckEmailAddress to
      // succeed; otherwise the box is cleared again.
      AutoEmailCheckBox.IsChecked = !AutoEmailCheckBox.IsChecked;

      if (AutoEmailCheckBox.IsChecked)
      { // if
        if (!await CheckEmailAddress())
        { // if
          AutoEmailCheckBox.IsChecked = false;
          return;
        } // if

        // An invalid email interval leaves the box checked and moves focus to the entry.
        if (!await EditEmailInterval()) EmailIntervalEntry.Focus();
      } // if
    } // AutoEmail_Checked

    /// <summary>
    /// These row handlers only flip their checkbox; the new state reaches settings through
    /// SaveData.
    /// </summary>
    private void EmailStop_Checked(object sender, EventArgs e)
    { EmailStopCheckBox.IsChecked = !EmailStopCheckBox.IsChecked; }

    private void DeleteLog_Checked(object sender, EventArgs e)
    { DeleteLogCheckBox.IsChecked = !DeleteLogCheckBox.IsChecked; }

    private void VehicleInfo_Checked(object sender, EventArgs e)
    { // VehicleInfo_Checked
      VehicleInfoCheckBox.IsChecked = !VehicleInfoCheckBox.IsChecked;
      // The wait-for-vehicle rule depends on this option, so the button is recomputed.
      SetStartStopButton();
    } // VehicleInfo_Checked

    private void UTCDate_Checked(object sender, EventArgs e)
    { UTCDateCheckBox.IsChecked = !UTCDateCheckBox.IsChecked; }

    private void LocalDate_Checked(object sender, EventArgs e)
    { LocalDateCheckBox.IsChecked = !LocalDateCheckBox.IsChecked; }

    private void HomeDate_Checked(object sender, EventArgs e)
    { HomeDateCheckBox.IsChecked = !HomeDateCheckBox.IsChecked; }

    private async void PIDCheckBox_Checked(object sender, EventArgs e)
    { // PIDCheckBox_Checked
      StackLayout Layout = sender as StackLayout;
      CheckBox CheckBox = Layout.Children[0] as CheckBox;
      // TabIndex holds the item number given in ShowPage.
      byte PID = (byte)CheckBox.TabIndex;
      CheckBox.IsChecked = !CheckBox.IsChecked;
      // For item 5 the mask is 1UL << 5 = 32. Checking the row ORs it in, and unchecking ANDs with
      // ~32 to clear only that bit.
      ulong Mask = 1UL << PID;
      if (CheckBox.IsChecked)
      { // if
        CheckCount++;
        LoggingPIDs = LoggingPIDs | Mask;
      } // if
      else
      { // else
        CheckCount--;
        LoggingPIDs = LoggingPIDs & ~Mask;
      } // else

      // Checking the GPS item while GPS is unavailable shows an alert, but the item stays checked.
      if ((PID == (int)DataLogging.PID.GPS) && CheckBox.IsChecked && !App.GPS.IsAvailable)
      { // if
        await App.Alert.ShowAlert(Language.Base.Logging_Title, Language.Base.Alert_GPSRequired.Replace("#IgnoreLocation#", Language.Base.Settings_IgnoreLocation));
      } // if

      SetStartStopButton();
    } // PIDCheckBox_Checked

    private void FileNameEntry_Completed(object sender, EventArgs e)
    { // FileNameEntry_Completed
      DeviceHelper.HideKeyboard();
      EditFileName();
    } // FileNameEntry_Completed

    private void TruckNoEntry_Completed(object sender, EventArgs e)
    { // TruckNoEntry_Completed
      DeviceHelper.HideKeyboard();
    } // TruckNoEntry_Completed

    private async void IntervalEntry_Completed(object sender, EventArgs e)
    { // IntervalEntry_Completed
      DeviceHelper.HideKeyboard();
      // A failed parse sets Interval to 0, so the button is recomputed either way and is hidden in
      // that case.
      if (!await EditInterval()) IntervalEntry.Focus();
      SetStartStopButton();
    } // IntervalEntry_Completed

    private async void EmailIntervalEntry_Completed(object sender, EventArgs e)
    { // EmailIntervalEntry_Completed
      DeviceHelper.HideKeyboard();
      if (!await EditEmailInterval()) EmailIntervalEntry.Focus();
    } // EmailIntervalEntry_Completed

    private async void StartStopButton_Clicked(object sender, EventArgs e)
    {
      // SetStartStopLogging runs even when StartStopLogging returned early, which restores the
      // controls and the list button.
      await StartStopLogging();
      SetStartStopLogging();
    }

    private async void ShowLogsButton_Clicked(object sender, EventArgs e)
    { // ShowLogsButton_Clicked
      // The flag keeps OnDisappearingAsync from releasing the logger while the file list page uses
      // it.
      IsShowingLogFiles = true;
      await App.Navigate(App.Pages.DataLogFiles);
    } // ShowLogsButton_Clicked
    #endregion
  } // DataLog
}
