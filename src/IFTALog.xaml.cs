/*
 * Shows live vehicle readings and per-jurisdiction totals for an IFTA log, and lets the user start
 * or stop recording and email or delete the log file. OnStart shows a one-time notice, sets the
 * file buttons, starts a 30-second timer that polls the location while not recording, and calls
 * DisplayData. UpdateGUI copies vehicle counters, subtracts the baselines saved in settings at
 * recording start to get the state totals, and watches IFTALogging.IsLogging and several
 * availability flags, calling SetButtons whenever one changes. RefreshUI then writes every label.
 * Leaving the page pauses the timer and saves the recording flag, and closing disposes the timer.
 */
using System;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Essentials;

using Acr.UserDialogs;

namespace FennoVan
{
    public partial class IFTALog : AsyncBasePage
    {
        /// <summary>
        /// An empty string means no jurisdiction is known yet; RefreshUI then tries one lookup and
        /// otherwise shows coordinates or the not-available text.
        /// </summary>
        string State = "";
        string Country = "";

        /// <summary>
        /// Filled only from the saved recording start in UpdateGUI and cleared in InitializeState;
        /// RefreshUI reads a latitude of exactly 0 as no position.
        /// </summary>
        double Latitude;
        double Longitude;
        /// <summary>
        /// Latest whole-vehicle counters, copied from App.Vehicle in UpdateGUI or set to sample
        /// values in ShowDemo.
        /// </summary>
        float Odometer;
        float FuelGauge;
        float FuelUsed;
        float IdleFuelUsed;
        float TotalHours;
        float IdleHours;

        /// <summary>
        /// Built once in ShowPage; being non-null marks that the page's rows and labels are already
        /// set up.
        /// </summary>
        CheckBox TruckInfoCheckBox;
        /// <summary>
        /// VinExists, EngineIdExists and IFTADataAvailable are only ever set from false to true, in
        /// UpdateGUI, and each such change calls SetButtons to re-evaluate the Start button.
        /// </summary>
        bool VinExists;
        bool EngineIdExists;
        bool IFTADataAvailable;
        /// <summary>
        /// Mirrors App.GPS.IsValidLocation(); UpdateGUI calls SetButtons only when the value flips.
        /// </summary>
        bool GPSDataExists;

        /// <summary>
        /// Page-side copy of IFTALogging.IsLogging. UpdateGUI compares the two to react exactly
        /// once to a start or stop, and while it is true the timer skips location polling.
        /// </summary>
        bool LoggingStarted;

        /// <summary>
        /// -1 marks a total that has not been computed. UpdateGUI fills these only when a recording
        /// start time is saved, and InitializeState puts them back to -1. StateDuration is in
        /// DateTime ticks.
        /// </summary>
        long StateDuration = -1L;
        float StateDistance = -1;
        float StateFuelUsed = -1;
        float StateIdleFuelUsed = -1;
        float StateTotalHours = -1;
        float StateIdleHours = -1;

        /// <summary>
        /// In milliseconds, so the state timer fires every 30 seconds.
        /// </summary>
        int StateTimerInterval = 30000;
        System.Threading.Timer StateTimer;

        // MARK: Constructors

        public IFTALog()
        {
            InitializeComponent();
        }

        // MARK: Public Overrides

        public override async Task<bool> OnStart()
        {
            // When the base start fails, none of the page setup below runs.
            if (!await base.OnStart()) return false;

            // The disclaimer keeps appearing until the user confirms it once; the saved flag then
            // suppresses it on later starts.
            if (!App.Settings.Data.DoNotShowIFTANotice)
            {
                if (await App.Alert.ShowConfirmAlertGotIt(Language.Base.IFTA_Title, Language.Base.Logging_IFTADisclaimer))
                {
                    App.Settings.Data.DoNotShowIFTANotice = true;
                    App.Settings.IsUpdated = true;
                }
            }

            // Email and Delete can only act on an existing log file.
            if (IFTALogging.FileExists())
            {
                EmailButton.IsEnabled = true;
                DeleteButton.IsEnabled = true;
            }
            else
            {
                EmailButton.IsEnabled = false;
                DeleteButton.IsEnabled = false;
            }

            // The timer is armed before the first display so location polling begins at once.
            StartStateTimer();

            await DisplayData();

            await OnResume();

            return true;
        }

        /// <summary>
        /// The caller's arguments are ignored; the base call always sets the background colour and
        /// never delays the data connection.
        /// </summary>
        public override async Task<bool> OnAppearingAsync(bool SetBackgroundColor = true, bool DelayConnectData = false)
        {
            // The log's folder is set before the base class uses it, as main's IFTA page does.
            IFTALogging.Initialize();

            return await base.OnAppearingAsync(true, false);
        }

        public override async Task<bool> OnDisappearingAsync()
        {
            try
            {
                // The timer stop, vehicle-info stop and settings save run only when
                // App.IgnoreDisappearing does not say to skip, but the base handler below runs in
                // both cases.
                if (!App.IgnoreDisappearing(IsPageLoaded))
                {
                    // Pauses without disposing, so OnStart can re-arm the same timer.
                    StopStateTImer();

                    await App.Vehicle.StopVehicleInfo();

                    // It will always stop during disappearing. So we need to remember it
                    if (!App.IsDemoMode && App.Settings.Data.IFTAStartLogging != App.IsIFTALogging)
                    {
                        // The setting is written and flagged for saving only when it differs from
                        // the current logging state, and never in demo mode.
                        App.Settings.Data.IFTAStartLogging = App.IsIFTALogging;
                        App.Settings.IsUpdated = true;
                    }

                    // The logger is disposed only when it is not recording, so a recording in
                    // progress outlives the page.
                    if (!IFTALogging.IsLogging)
                    {
                        await IFTALogging.Dispose();
                    }
                }

                await base.OnDisappearingAsync();

                return true;
            }
            catch (Exception e)
            {
                await RaiseSystemError("IFTALog OnDisappearing - " + App.CurrentPage.ToString(), e);
                return false;
            }
        }

        public override async Task OnClosingAsync()
        {
            try
            {
                await base.OnClosingAsync();

                // Unlike the pause in OnDisappearingAsync, this disposes the timer and clears the
                // field, so a later StartStateTimer builds a new one.
                EndStateTImer();
            }
            catch (Exception e)
            {
                await RaiseSystemError("OnClosingAsync - " + App.CurrentPage.ToString(), e);
            }
        }

        public override async Task ShowPage(ContentPage ContentPage)
        {
            await base.ShowPage(this);

            // ShowPage can run more than once; after the first call the checkbox exists and the
            // setup below is skipped.
            if (TruckInfoCheckBox != null) return;

            // Initialize the UI

            Controls.SetRowHeader(CurrentTitle, Language.Base.IFTA_CurrentTitle, TextSizes.TextBody);

            Controls.SetRowTitle(StateTitle, Language.Base.IFTA_State, TextSizes.TextBody);
            Controls.SetRowTitle(OdometerTitle, Language.Base.Trip_Odometer, TextSizes.TextBody);
            Controls.SetRowTitle(FuelGaugeTitle, Language.Base.IFTA_FuelGauge1, TextSizes.TextBody);
            Controls.SetRowTitle(FuelUsedTitle, Language.Base.Trip_FuelUsed, TextSizes.TextBody);
            Controls.SetRowTitle(IdleFuelUsedTitle, Language.Base.Trip_IdleFuelUsed, TextSizes.TextBody);
            Controls.SetRowTitle(TotalHoursTitle, Language.Base.Trip_TotalHours, TextSizes.TextBody);
            Controls.SetRowTitle(IdleHoursTitle, Language.Base.Trip_IdleHours, TextSizes.TextBody);

            Controls.SetRowHeader(StateTotalsTitle, Language.Base.IFTA_StateTitle, TextSizes.TextBody);
            Controls.SetRowTitle(StateDurationTitle, Language.Base.Trip_Duration, TextSizes.TextBody);
            Controls.SetRowTitle(StateDistanceTitle, Language.Base.Trip_Distance, TextSizes.TextBody);
            Controls.SetRowTitle(StateFuelUsedTitle, Language.Base.Trip_FuelUsed, TextSizes.TextBody);
            Controls.SetRowTitle(StateIdleFuelUsedTitle, Language.Base.Trip_IdleFuelUsed, TextSizes.TextBody);
            Controls.SetRowTitle(StateTotalHoursTitle, Language.Base.Trip_TotalHours, TextSizes.TextBody);
            Controls.SetRowTitle(StateIdleHoursTitle, Language.Base.Trip_IdleHours, TextSizes.TextBody);

            Controls.SetRowText(StateText, TextSizes.TextBody);
            Controls.SetRowText(OdometerText, TextSizes.TextBody);
            Controls.SetRowText(FuelGaugeText, TextSizes.TextBody);
            Controls.SetRowText(FuelUsedText, TextSizes.TextBody);
            Controls.SetRowText(IdleFuelUsedText, TextSizes.TextBody);
            Controls.SetRowText(TotalHoursText, TextSizes.TextBody);
            Controls.SetRowText(IdleHoursText, TextSizes.TextBody);

            Controls.SetRowText(StateDurationText, TextSizes.TextBody);
            Controls.SetRowText(StateDistanceText, TextSizes.TextBody);
            Controls.SetRowText(StateFuelUsedText, TextSizes.TextBody);
            Controls.SetRowText(StateIdleFuelUsedText, TextSizes.TextBody);
            Controls.SetRowText(StateTotalHoursText, TextSizes.TextBody);
            Controls.SetRowText(StateIdleHoursText, TextSizes.TextBody);

            TruckInfoCheckBox = Controls.GetCheckBoxRow(TruckInfoLayout, Language.Base.IFTA_TruckInfo, TextSizes.TextBody, false);

            StartStopButton.Text = Language.Base.IFTA_StartRecording;
            EmailButton.Text = Language.Base.IFTA_EmailButton;
            DeleteButton.Text = Language.Base.IFTA_DeleteButton;

            // Seeds the GPS flag so UpdateGUI's first comparison reacts only to a real change.
            GPSDataExists = App.GPS.IsValidLocation();

            SetButtons();
        }

        public override async Task<bool> ConnectData(bool ForceMonitoring = false, bool ForceShowVehicleVIN = false, bool IsReconnectingData = false, bool IsMoreDataToConnect = true)
        {
            // The caller's monitoring flag is replaced by false and ForceShowVehicleVIN by true.
            if (!await base.ConnectData(false, true, IsReconnectingData, IsMoreDataToConnect)) return false;

            await DataConnected();

            return true;
        }

        // MARK: UI

        void StartStateTimer()
        {
            // Created without a due time, so it does not fire until Change arms it; its callbacks
            // arrive on a thread-pool thread.
            if (StateTimer == null) StateTimer = new System.Threading.Timer(StateTimerUI);

            // Due time and period are both 30000 ms; calling this again restarts the count from
            // now.
            StateTimer.Change(StateTimerInterval, StateTimerInterval);
        }

        void StopStateTImer()
        {
            if (StateTimer != null)
            {
                // -1 for both values is Timeout.Infinite, which disarms the timer but keeps the
                // object for reuse.
                StateTimer.Change(-1, -1);
            }
        }

        void EndStateTImer()
        {
            if (StateTimer != null)
            {
                StateTimer.Change(-1, -1);
                StateTimer.Dispose();
                StateTimer = null;
            }
        }

        void StateTimerUI(System.Object nullobj)
        {
            // Timer callbacks run off the UI thread, so the state lookup and label updates are
            // marshalled to the main thread.
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                await StateDataHandlerUI();
            });
        }

        async Task StateDataHandlerUI()
        {
            // While recording, UpdateGUI takes the state from the saved recording start, so
            // polling happens only when not recording.
            if (!LoggingStarted) await GetState();
        }

        public override async Task DisplayData()
        {
            if (!LoggingStarted)
            {
                // The logger refreshes its state from the device; its State is read afterwards
                // rather than the call's result.
                IFTALogging.GetState(null);

                // Check the device location on the first run
                if (IFTALogging.State == "") await App.Alert.ShowAlert(Language.Base.IFTA_Title, Language.Base.IFTA_NoLocation, 0, 0, true);
            }

            // Restores the stored truck-info choice; SetButtons reads the same setting.
            TruckInfoCheckBox.IsChecked = App.Settings.Data.IFTATruckInfo;

            SetButtons();
        }

        public override async Task ShowDemo()
        {
            await base.ShowDemo();

            // The device is not connected in demo mode
            if (App.GPS.State == "")
            {
                // The sample location replaces the GPS fields only when GPS reports no state, so a
                // real fix is kept.
                App.GPS.City = "Bostom";
                App.GPS.StateCode = "MA";
                App.GPS.CountryCode = "USA";
                App.GPS.CountryName = "United States";

                App.GPS.Latitude = 42.3600825;
                App.GPS.Longitude = -71.0588801;
            }

            State = App.GPS.State;

            // Fixed sample values; the state totals are set directly rather than derived from
            // saved baselines.
            Odometer = 1792038;
            FuelGauge = 100;
            FuelUsed = 98321.7f;
            IdleFuelUsed = 2407.3f;
            TotalHours = 472916;
            IdleHours = 19372;

            StateDuration = 459000000000L;
            StateDistance = 387;
            StateFuelUsed = 77.4f;
            StateIdleFuelUsed = 9.1f;
            StateTotalHours = 7.9f;
            StateIdleHours = 1.3f;

            // All three buttons are enabled regardless of connection or log file.
            StartStopButton.IsEnabled = true;
            EmailButton.IsEnabled = true;
            DeleteButton.IsEnabled = true;

            await RefreshUI();
        }

        public override async Task<bool> UpdateGUI()
        {
            if (!await base.UpdateGUI()) return false;

            // Update values
            await App.Vehicle.GetVehicleInfo(false);

            // These are the counters the saved baselines are subtracted from below.
            Odometer = App.Vehicle.OdometerDistance;
            FuelGauge = App.Vehicle.PrimaryFuelLevel;
            FuelUsed = App.Vehicle.TotalFuelUsed;
            IdleFuelUsed = App.Vehicle.IdleFuelUsed;
            TotalHours = App.Vehicle.TotalHours;
            IdleHours = App.Vehicle.IdleHours;

            // Calculate state totals
            if (App.Settings.Data.IFTADateUTC > 0L)
            {
                // Reached only when a start time is stored; an empty saved state cancels the
                // baseline by zeroing the time.
                if (App.Settings.Data.IFTAState == "")
                {
                    // The app recording file was create but did not save the state. It probably
                    // crashed before it processed the state.
                    App.Settings.Data.IFTADateUTC = 0L;
                }
                else
                {
                    State = App.Settings.Data.IFTAState;
                    Country = App.Settings.Data.IFTACountry;
                    Latitude = App.Settings.Data.IFTALatitude;
                    Longitude = App.Settings.Data.IFTALongitude;

                    // Each total is the current counter minus the value saved at recording start;
                    // e.g. an odometer of 1200 with 1000 saved gives a distance of 200. Duration
                    // is now minus the saved UTC ticks, so it grows on every refresh.
                    StateDuration = DateTime.UtcNow.Ticks - App.Settings.Data.IFTADateUTC;
                    StateDistance = App.Vehicle.OdometerDistance - App.Settings.Data.IFTAOdometer;
                    StateFuelUsed = App.Vehicle.TotalFuelUsed - App.Settings.Data.IFTAFuelUsed;
                    StateIdleFuelUsed = App.Vehicle.IdleFuelUsed - App.Settings.Data.IFTAIdleFuelUsed;
                    StateTotalHours = App.Vehicle.TotalHours - App.Settings.Data.IFTATotalHours;
                    StateIdleHours = App.Vehicle.IdleHours - App.Settings.Data.IFTAIdleHours;
                }
            }

            if (GPSDataExists != App.GPS.IsValidLocation())
            {
                GPSDataExists = App.GPS.IsValidLocation();
                SetButtons();
            }

            // SendPids runs only on the transition into recording, not on every refresh.
            if (!LoggingStarted && IFTALogging.IsLogging)
            {
                LoggingStarted = true;

                IFTALogging.SendPids();

                SetButtons();
            }
            else if (LoggingStarted && !IFTALogging.IsLogging)
            {
                // Recording ended without this page's button; the page flag follows and the
                // buttons return to the idle layout.
                LoggingStarted = false;

                SetButtons();
            }

            // Checked against the current State; once true it stays true for the page's lifetime.
            if (!IFTADataAvailable && IFTALogging.IsIFTADataAvailable(State))
            {
                IFTADataAvailable = true;
                SetButtons();
            }

            // VIN and engine id are tracked only while truck info is checked.
            if (TruckInfoCheckBox.IsChecked)
            {
                if (!VinExists && App.Vehicle.VINExists)
                {
                    VinExists = true;
                    SetButtons();
                }

                if (!EngineIdExists && App.Vehicle.Engine.IdExists)
                {
                    EngineIdExists = true;
                    SetButtons();
                }
            }

            await RefreshUI();

            return true;
        }

        async Task RefreshUI()
        {
            // When no state is known, one lookup is tried before the label text is chosen.
            if (State == "") await GetIFTAState();

            if (State == "")
            {
                // Without a state, the label shows the coordinates as formatted by
                // App.GPS.LatLongString, or the not-available text when latitude is 0.
                if (Latitude == 0) StateText.Text = App.Settings.Data.NotAvailable;
                else StateText.Text = App.GPS.LatLongString(Latitude, Longitude, 6);
            }
            else StateText.Text = State;

            // Yellow marks a recording whose state is known while the logger reports GPS as
            // missing.
            if (State != "" && IFTALogging.IsLogging && IFTALogging.IsMissingGPS)
            {
                StateText.BackgroundColor = Color.Yellow;
            }
            else
            {
                StateText.BackgroundColor = AppColor.PageBackground;
            }

            var DurationUM = Helper.GetUM(UnitOfMeasures.Time);

            // TimeSpan reads StateDuration as ticks; 864000000000 ticks is exactly one day, so
            // from one day on the day-and-time unit is used. With the -1 sentinel Days is 0 and
            // the plain time unit stays.
            if (new TimeSpan(StateDuration).Days > 0) DurationUM = Helper.GetUM(UnitOfMeasures.DayTime);

            OdometerText.Text = Helper.FormatNumber(Odometer, 1, true) + Helper.GetUM(UnitOfMeasures.Distance);

            FuelGaugeText.Text = Helper.FormatNumber(FuelGauge) + Helper.GetUM(UnitOfMeasures.Percent);

            // Total fuel uses a weight unit for gaseous fuel and volume otherwise, while idle fuel
            // always uses volume.
            if (App.Settings.Data.UsesGaseousFuel) FuelUsedText.Text = Helper.FormatNumber(FuelUsed, 1, true) + Helper.GetUM(UnitOfMeasures.Weight);
            else FuelUsedText.Text = Helper.FormatNumber(FuelUsed, 1, true) + Helper.GetUM(UnitOfMeasures.Volume);

            IdleFuelUsedText.Text = Helper.FormatNumber(IdleFuelUsed, 1, true) + Helper.GetUM(UnitOfMeasures.Volume);

            TotalHoursText.Text = Helper.FormatNumber(TotalHours, 1, true);
            IdleHoursText.Text = Helper.FormatNumber(IdleHours, 1, true);

            StateDurationText.Text = Helper.FormatDuration(StateDuration) + DurationUM;
            StateDistanceText.Text = Helper.FormatNumber(StateDistance, 1, true) + Helper.GetUM(UnitOfMeasures.Distance);
            if (App.Settings.Data.UsesGaseousFuel) StateFuelUsedText.Text = Helper.FormatNumber(StateFuelUsed, 1, true) + Helper.GetUM(UnitOfMeasures.Weight);
            else StateFuelUsedText.Text = Helper.FormatNumber(StateFuelUsed, 1, true) + Helper.GetUM(UnitOfMeasures.Volume);
            StateIdleFuelUsedText.Text = Helper.FormatNumber(StateIdleFuelUsed, 1, true) + Helper.GetUM(UnitOfMeasures.Volume);
            StateTotalHoursText.Text = Helper.FormatNumber(StateTotalHours, 1, true);
            StateIdleHoursText.Text = Helper.FormatNumber(StateIdleHours, 1, true);

            Controls.SetTextColorNA(StateText);

            Controls.SetTextColor(Odometer, OdometerText);
            Controls.SetTextColor(FuelGauge, FuelGaugeText);
            Controls.SetTextColor(FuelUsed, FuelUsedText);
            Controls.SetTextColor(IdleFuelUsed, IdleFuelUsedText);
            Controls.SetTextColor(TotalHours, TotalHoursText);
            Controls.SetTextColor(IdleHours, IdleHoursText);

            Controls.SetTextColor(StateDuration, StateDurationText);
            Controls.SetTextColor(StateDistance, StateDistanceText);
            Controls.SetTextColor(StateFuelUsed, StateFuelUsedText);
            Controls.SetTextColor(StateIdleFuelUsed, StateIdleFuelUsedText);
            Controls.SetTextColor(StateTotalHours, StateTotalHoursText);
            Controls.SetTextColor(StateIdleHours, StateIdleHoursText);
        }
        
        /// <summary>
        /// Called by the timer and by InitializeState: looks up the state, then redraws all labels.
        /// </summary>
        async Task GetState()
        {
            await GetIFTAState();
            await RefreshUI();
        }

        async Task<bool> GetIFTAState()
        {
            // The page copies the logger's state only when it is non-empty and differs, so a lost
            // fix leaves the last known state shown. It returns true only on a change, and the
            // callers in this page ignore the result.
            IFTALogging.GetState(null);

            if (IFTALogging.State != "" && State != IFTALogging.State)
            {
                State = IFTALogging.State;
                Country = IFTALogging.Country;
                return true;
            }

            return false;
        }
        
        async Task StartStopLogging()
        {
            try
            {
                if (!IFTALogging.IsLogging)
                {
                    // Fuel counters at zero or below ask for confirmation; declining leaves
                    // logging off and the buttons unchanged.
                    if (App.Vehicle.TotalFuelUsed <= 0 || App.Vehicle.IdleFuelUsed <= 0)
                    {
                        if (!await App.Alert.ShowConfirmAlert(Language.Base.IFTA_Title, Language.Base.IFTA_NoFuelData))
                        {
                            return;
                        }
                    }

                    // We are unsure if the file will be deleted. Disable th buttons to avoid forking the code
                    EmailButton.IsEnabled = false;
                    DeleteButton.IsEnabled = false;

                    // The click handler runs SetButtons afterwards, which keeps Email and Delete
                    // disabled while IsLogging holds.
                    IFTALogging.StartLogging();

                    EventLog.LogMessage("Starting IFTA Recording");
                }
                else
                {
                    IFTALogging.StopLogging();

                    // The click handler's following SetButtons call then sets these buttons
                    // according to whether the log file exists.
                    EmailButton.IsEnabled = true;
                    DeleteButton.IsEnabled = true;

                    EventLog.LogMessage("Stopping IFTA Recording");
                }
            }
            catch (Exception e)
            {
                // Failures go out as a notification rather than an on-screen error; the click
                // handler still runs SetButtons.
                await Email.SendNotification("IFTALog Failed to Start/Stop IFTA Logging", e);
            }
        }

        /// <summary>
        /// Sets every control from IFTALogging.IsLogging, file existence, connection, the
        /// truck-info setting and the availability flags, so it can be called after any change.
        /// Example: connected, truck info on, VIN seen but no engine id: Start shows the wait text
        /// and is disabled.
        /// </summary>
        void SetButtons()
        {
            // While recording, only Stop can be used; truck info and the log file cannot be
            // changed.
            if (IFTALogging.IsLogging)
            {
                TruckInfoCheckBox.IsEnabled = false;
                StartStopButton.Text = Language.Base.IFTA_StopRecording;
                StartStopButton.IsEnabled = true;
                EmailButton.IsEnabled = false;
                DeleteButton.IsEnabled = false;
            }
            else
            {
                TruckInfoCheckBox.IsEnabled = true;
                if (IFTALogging.FileExists())
                {
                    EmailButton.IsEnabled = true;
                    DeleteButton.IsEnabled = true;
                }
                else
                {
                    EmailButton.IsEnabled = false;
                    DeleteButton.IsEnabled = false;
                }

                if (!App.IsConnected) StartStopButton.IsEnabled = false;
                else
                {
                    // Reads the stored truck-info setting rather than the checkbox itself.
                    if ((App.Settings.Data.IFTATruckInfo && (!VinExists || !EngineIdExists)) || !IFTADataAvailable)
                    {
                        StartStopButton.Text = Language.Base.Logging_WaitButton;
                        StartStopButton.IsEnabled = false;
                    }
                    else
                    {
                        StartStopButton.Text = Language.Base.IFTA_StartRecording;
                        StartStopButton.IsEnabled = true;
                    }
                }
            }
        }

        // MARK: Event Handlers

        async void State_DoubleClicked(object sender, EventArgs e)
        {
            // The placeholders come from the current GPS fields, not from the location saved at
            // recording start.
            var Msg = Language.Base.Alert_ShowMap.Replace("#City#", App.GPS.City).Replace("#State#", App.GPS.State).Replace("#Country#", App.GPS.CountryName)
                                                  .Replace("#Latitude#", App.GPS.LatitudeString()).Replace("#Longitude#", App.GPS.LongitudeString());

            if (await App.Alert.ShowConfirmAlert(Language.Base.IFTA_Title, Msg))
            {
                // The map opens only after the user confirms.
                await App.ShowMap(Language.Base.IFTA_Title, 0, 0);
            }
        }

        void TruckInfo_Checked(object sender, EventArgs e)
        {
            // The handler inverts the box's value itself and saves the result, which DisplayData
            // restores on later displays.
            TruckInfoCheckBox.IsChecked = !TruckInfoCheckBox.IsChecked;
            App.Settings.Data.IFTATruckInfo = TruckInfoCheckBox.IsChecked;
            App.Settings.IsUpdated = true;

            SetButtons();
        }

        async void StartStopButton_Clicked(object sender, EventArgs e)
        {
            await StartStopLogging();

            SetButtons();
        }

        async void EmailButton_Clicked(object sender, EventArgs e)
        {
            // Emailing runs off the UI thread; the buttons and values are refreshed after it
            // finishes.
            await Task.Run(() => IFTALogging.EmailLogFile());

            SetButtons();

            await UpdateGUI();
        }

        async void DeleteButton_Clicked(object sender, EventArgs e)
        {
            IFTALogging.DeleteLogFile();

            // After deletion the page fields go back to their sentinels and the logger's settings
            // are reset before the buttons are recomputed.
            await InitializeState();

            SetButtons();

            await UpdateGUI();
        }

        /// <summary>
        /// Restores the empty strings and -1 values that mean no recording baseline, clears the
        /// logger's saved settings, then looks up the location again and redraws.
        /// </summary>
        async Task InitializeState()
        {
            State = "";
            Country = "";
            Latitude = 0;
            Longitude = 0;
            StateDuration = -1L;
            StateDistance = -1;
            StateFuelUsed = -1;
            StateIdleFuelUsed = -1;
            StateTotalHours = -1;
            StateIdleHours = -1;

            IFTALogging.InitializeSettings();

            await GetState();
        }
    }
}
