/*
 * Drives a full-screen vehicle dashboard page made of text, linear and circular gauges. On start
 * and resume it snapshots the configured dash, rebuilds the gauge layout when that dash changed,
 * and on first load runs the locked graphic gauges through their test before showing data.
 * ConnectData walks every text and graphic gauge to build a deduplicated list of data ids, sends
 * it to App.CommData, then UpdateUI tracks engine, driving and map-location transitions before
 * RefreshUI redraws the gauges. Page flags such as IsInitialized, IsRetrievedData, IsExiting,
 * IsNavigating and IsPaning gate each redraw, so they must be set in the order the lifecycle
 * methods use.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using DalleLor;

namespace FennoVan
{
    public partial class DashView : AsyncBasePage
    {
        #region Constructors

        public DashView()
        {
            // IsPageBuilt stays false until InitializeGauges has loaded the gauges.
            IsPageBuilt = false;
            InitializeComponent();
        }
        #endregion
        #region Android Devices

        public override async Task<bool> OnStart()
        {
            // If the base start fails, none of the page state below is reset.
            if (!await base.OnStart()) { return false; }
            IsInitialized = false;
            // RefreshUI draws nothing while IsRetrievedData is false. Marking data as already
            // retrieved when the app has connected before, or has no connection at all, lets the
            // dash draw without waiting for ConnectData.
            IsRetrievedData = App.HasBeenConnected || !App.IsConnected;
            // A page reload leaves IsLoadingPage false. That skips the gauge test sweep in
            // OnAppearingAsync, and OnResume only rebuilds gauges if another condition asks for
            // it.
            IsLoadingPage = !App.IsReloadingPage;
            DeviceHelper.ClearNotifications();
            // OnResume does the shared work of rebuilding gauges and applying colours, so start
            // and resume take the same path.
            await OnResume();
            return true;
        }
          
        /// <summary>
        /// Static, so the result is shared across every DashView instance. CheckScreenShot leaves
        /// it as image bytes, an empty array when the user declines, or null when the capture
        /// throws.
        /// </summary>
        public static byte[] ScreenCapture;
        /// <summary>
        /// Static request flag. When set, OnAppearingAsync shows the dash, captures it and
        /// navigates back instead of running its normal checks.
        /// </summary>
        public static bool TakeScreenShot;
        bool ScrollPanSwitching = true;
        bool IsCorruptedDash;

        /// <summary>
        /// StartPage is a const, so using it here before its declaration is allowed.
        /// </summary>
        int PageNo = StartPage;
        const int StartPage = 1;
        const int MaxPages = 10;

        public override async Task<bool> OnAppearingAsync(bool SetBackgroundColor = true, bool DelayConnectData = false)
        {
            // Calls the base with fixed arguments (no background colour, delayed data connect)
            // whatever values the caller passed. This page sets its own colours in OnResume and
            // connects data itself at the end of this method.
            if (!await base.OnAppearingAsync(false, true)) { return false; }
            // The page stays disabled while gauges are tested and checked, and is enabled again
            // further down.
            await App.DisablePage();
            DeviceHelper.RemoveTitleBar();
            if (!await CheckDash())
            {
                // Records that the dash failed CheckDash before leaving, so the page is not shown
                // with a dash it cannot display.
                IsCorruptedDash = true;
                await App.NavigateBack();
                return false;
            }
            // The test sweep runs only on the first load, and never while taking a screenshot, so
            // the captured image shows real values.
            if (IsLoadingPage && !TakeScreenShot) { await TestGauges(); }
            await ShowDash();
            if (TakeScreenShot)
            {
                // Screenshot mode returns here and skips the tank, GPS, map and compass checks,
                // EnablePage and CheckConnectData, because CheckScreenShot navigates back straight
                // away.
                await CheckScreenShot();
                return true;
            }
            App.IsTakingScreenshot = false;
            if (IsCheckFuelTankCapacity) { await CheckFuelTankCapacity(); }
            if (IsCheckDefTankCapacity) { await CheckDefTankCapacity(); }
            await CheckDashNotFullyLocked();
            // The heading, direction and elevation checks run only inside the GPS check, since
            // those gauges depend on GPS being available.
            if (IsGPSRequired)
            {
                await CheckGPSRequired();
                if (HasCompassGauge) { await CheckGPSHeading(); }
                if (HasDirectionGauge) { await CheckGPSDirection(); }
                if (HasElevationGauge) { await CheckGPSElevation(); }
            }
            if (HasMapGauge) { await CheckMap(); }
            if (IsUsingCompass) { await CheckCompass(); }
            await App.EnablePage();
            // IsLoadingPage is cleared only after the page is enabled, so any later appearance
            // skips the test sweep and the forced rebuild.
            IsLoadingPage = false;
            // Data connection is the last step, after every gauge exists and the page is
            // interactive.
            await CheckConnectData();
            return true;
        }
        public override async Task<bool> OnDisappearingAsync()
        {
            try
            {
                // App.IgnoreDisappearing decides, from whether the page has loaded, if this
                // disappearance is a real exit. Only a real exit tears down the dash.
                if (!App.IgnoreDisappearing(IsPageLoaded)) { await ExitViewDash(); }
                if (!await base.OnDisappearingAsync()) { return false; }
                return true;
            }
            catch (Exception Ex)
            {
                // Errors are reported with the ClassId of the current page and turned into a false
                // result instead of being rethrown.
                await RaiseSystemError("OnDisappearingAsync - " + App.CurrentPage.ClassId, Ex);
                return false;
            }
        }
        public override async Task OnClosingAsync()
        {
            try
            {
                // Closing always tears down the dash, without the IgnoreDisappearing test used
                // when the page disappears.
                await ExitViewDash();
                await base.OnClosingAsync();
            }
            catch (Exception Ex)
            {
                await RaiseSystemError("OnClosingAsync - " + App.CurrentPage.ClassId, Ex);
            }
        }
        /// <summary>
        /// This is async void, so an exception could not reach any caller. The catch below is the
        /// only place errors from this method are handled.
        /// </summary>
        protected override async void OnSizeAllocated(double Width, double Height)
        {
            try
            {
                // DoSizeAllocated can veto the resize, in which case the base layout pass is
                // skipped as well.
                if (!DoSizeAllocated()) { return; }
                base.OnSizeAllocated(Width, Height);
            }
            catch (Exception Ex)
            {
                await RaiseSystemError("DashView OnSizeAllocated - " + App.CurrentPage.ClassId, Ex);
            }
        }
        public override async Task ShowPage(ContentPage ContentPage)
        {
            // The page always shows itself, whatever ContentPage argument is passed.
            await base.ShowPage(this);
            // ShowDash clears IsInitialStartup again after the first full redraw, so it marks only
            // the first display after ShowPage.
            IsInitialStartup = true;
            DeviceHelper.RemoveTitleBar();
        }
        public override async Task<bool> ConnectData(bool ForceMonitoring = false, bool ForceShowVehicleVIN = false, bool IsReconnectingData = false, bool IsMoreDataToConnect = true)
        {
            if (!await base.ConnectData(ForceMonitoring, ForceShowVehicleVIN, IsReconnectingData, IsMoreDataToConnect))
            {
                // A failed base connect still sets IsRetrievedData, so RefreshUI is not blocked
                // forever and the dash can draw what it has.
                IsRetrievedData = true;
                return false;
            }
            // The VIN request is stopped before the gauge data ids are sent.
            await App.Vehicle.StopVINRequest();
            // The list is rebuilt from scratch on every connect, so ids from gauges removed since
            // the last connect are not requested again.
            PidList.Clear();
            // Text gauges go first. Some of their ids (for example MaxSpeed and DefUsed) are sent
            // straight away with their own interval, and the rest are collected in PidList.
            for (int Index = 0; Index < App.VehicleDash.TextCount; Index++) { await GetTextGaugeData(Index); }
            for (int Index = 0; Index < App.VehicleDash.GaugeCount; Index++) { GetGraphicGaugeData(Index); }
            // Sends the collected list, then ensures speed and RPM are requested, because UpdateUI
            // reads both on every update.
            await SendPIDs();
            // Trip data is fetched only when GetTripData is set.
            if (GetTripData) { await TripEngine.GetData(); }
            IsRetrievedData = true;
            // IsRetrievedData is set before DataConnected and UpdateUI, so this first UpdateUI is
            // allowed through RefreshUI and draws the gauges.
            await DataConnected();
            await UpdateUI();
            return true;
        }
        private async Task CheckScreenShot()
        {
            // Restores full opacity, since TestGauges leaves the page at 0.3.
            Opacity = 1.0;
            try
            {
                if (await App.Alert.ShowConfirmAlert(Language.Base.Dash_Customize_Upload, Language.Base.Dash_Customize_ScreenShot))
                {
                    ScreenCapture = await DeviceHelper.CaptureScreen();
                }
                else
                {
                    // An empty array, not null, marks that the user declined. Null below marks a
                    // failed capture, so the reader of ScreenCapture can tell the two apart.
                    ScreenCapture = new byte[] { };
                }
            }
            catch (Exception Ex)
            {
                ScreenCapture = null;
                EventLog.LogMessage("DashView CheckScreenShot", Ex, true);
            }
            // Cleared before navigating back, so the next appearance runs the normal path.
            TakeScreenShot = false;
            await AppNavigate(App.Pages.Back);
        }
        private async Task InitializeGauges()
        {
            // Snapshots the dash gauge lists. IsDashEqual compares later states against this copy
            // to decide whether a rebuild is needed.
            CopyDash();
            // The row width depends on orientation at build time. Rotating afterwards keeps this
            // value until the next rebuild.
            if (App.IsLandscape) { GaugesPerRow = App.VehicleDash.Data.GaugesPerRowLandscape; }
            else { GaugesPerRow = App.VehicleDash.Data.GaugesPerRowPortrait; }
            // Resets cruise, fault, regen, retarder and brake state for a fresh build. The two
            // _Changed flags are set to true so the first redraw paints regen and retarder even
            // when nothing has changed.
            IsCruiseOn = false;
            IsCruiseActive = false;
            CruiseSetSpeed = 0;
            IsStopFault = false;
            IsWarningFault = false;
            IsRegenActive = false;
            RegenState_Changed = true;
            IsRetarderEngaged = false;
            RetarderState_Changed = true;
            IsBrakeSwitchOn = false;
            IsResizingToGridFonts = false;
            // The status array has one slot more than the tire count. For example, 6 tires give
            // TPMSTiresPlus 7, and indices 0 to 6 each get a fresh TPMSStatus.
            TPMSTiresPlus = App.TPMSTires + 1;
            TPMSStatuses = new TPMSStatus[TPMSTiresPlus];
            for (int Index = 0; Index < TPMSTiresPlus; Index++) { TPMSStatuses[Index] = new TPMSStatus(); }
            GridSizeVertical = App.VehicleDash.Data.GridSizeVertical;
            GridSizeHorizontal = App.VehicleDash.Data.GridSizeHorizontal;
            // Auto-resize applies only to absolute layouts with the AutoResizeDash setting on.
            IsAutoResizing = App.VehicleDash.Data.AutoResizeDash && App.VehicleDash.Data.IsAbsoluteLayout;
            //only auto-resize if the screen doesn't natively match the size its supposed to be
            if (IsAutoResizing && App.ScreenSize.Width(this) == App.VehicleDash.Data.Width && App.ScreenSize.Height(this) == App.VehicleDash.Data.Height)
            { IsAutoResizing = false; }
            // LoadGauges creates the gauge views. OnResume may call it again after AutoResizeDash.
            await LoadGauges();
            // Marks the layout as built once the gauge views exist.
            IsPageBuilt = true;
        }
        private async Task TestGauges()
        {
            // With no graphic gauges the method returns at once, and the page opacity is left
            // unchanged.
            if (App.VehicleDash.GaugeCount == 0) { return; }
            Opacity = 1.0;
            object Gauge;
            BfLinearGauge LinearGauge; //BfLinearGauge already used
            BfCircularGauge CircularGauge;
            // First pass starts the test on every locked linear or circular gauge. Unlocked gauges
            // and other views are skipped.
            for (int GaugeIndex = 0; GaugeIndex < App.VehicleDash.GaugeCount; GaugeIndex++)
            {
                if (IsExiting) { return; }
                Gauge = GetGraphicGauge(GaugeIndex);
                if (Gauge is BfLinearGauge)
                {
                    LinearGauge = (BfLinearGauge)Gauge;
                    if (LinearGauge.IsLocked) { LinearGauge.Test(); }
                }
                else if (Gauge is BfCircularGauge)
                {
                    CircularGauge = (BfCircularGauge)Gauge;
                    if (CircularGauge.IsLocked) { CircularGauge.Test(); }
                }
            }
            // Polls until a full pass finds no gauge still testing. The first gauge found running
            // causes a 100 ms sleep and a rescan from the start, so the loop ends only after a
            // pass that completes without a break.
            bool IsTestRunning = true;
            while (IsTestRunning)
            {
                IsTestRunning = false;
                for (int GaugeIndex = 0; GaugeIndex < App.VehicleDash.GaugeCount; GaugeIndex++)
                {
                    // Leaving the page stops the wait at once. Opacity is then not dimmed.
                    if (IsExiting) { return; }
                    Gauge = GetGraphicGauge(GaugeIndex);
                    if (Gauge is BfLinearGauge)
                    {
                        LinearGauge = (BfLinearGauge)Gauge;
                        IsTestRunning = LinearGauge.IsTestRunning;
                    }
                    else if (Gauge is BfCircularGauge)
                    {
                        CircularGauge = (BfCircularGauge)Gauge;
                        IsTestRunning = CircularGauge.IsTestRunning;
                    }
                    else { continue; }
                    if (IsTestRunning)
                    {
                        await Helper.SleepAsync(100);
                        break;
                    }
                }
            }
            // Dims the page after the sweep. CheckScreenShot sets it back to 1.0.
            Opacity = 0.3;
        }
        /// <summary>
        /// Maps a graphic gauge number to its view by counting children in layout order. Text
        /// gauges are skipped in absolute layouts, while in stacked layouts every child of every
        /// row is counted. Example: absolute children [Text, Linear, Text, Circular] with Index 1
        /// returns the Circular view. Returns null when Index is past the last counted gauge.
        /// </summary>
        private object GetGraphicGauge(int Index)
        {
            // Uses the page field GaugeIndex as the counter, so any other user of that field sees
            // it changed after this call.
            GaugeIndex = 0;
            object Gauge;
            if (App.VehicleDash.Data.IsAbsoluteLayout)
            {
                for (int ViewIndex = 0; ViewIndex < GaugesAbsoluteLayout.Children.Count; ViewIndex++)
                {
                    Gauge = GaugesAbsoluteLayout.Children[ViewIndex];
                    if (Gauge is BfTextGauge) { continue; }
                    if (Index == GaugeIndex) { return Gauge; }
                    GaugeIndex++;
                }
            }
            else
            {
                for (int ViewIndex = 0; ViewIndex < GaugesStackLayout.Children.Count; ViewIndex++)
                {
                    // Assigning to GaugeRowLayout goes through its setter, which also sets each
                    // row back to horizontal and reapplies the centred or start alignment.
                    GaugeRowLayout = (StackLayout)GaugesStackLayout.Children[ViewIndex];
                    for (int GaugesIndex = 0; GaugesIndex < GaugeRowLayout.Children.Count; GaugesIndex++)
                    {
                        Gauge = GaugeRowLayout.Children[GaugesIndex];
                        if (Index == GaugeIndex) { return Gauge; }
                        GaugeIndex++;
                    }
                }
            }
            return null;
        }
        public override async Task OnResume()
        {
            if (!IsPageStarting)
            {
                // Outside page start, a dash with nothing configured sends the user back instead
                // of showing an empty page.
                if (App.VehicleDash.Count == 0)
                {
                    await App.NavigateBack();
                    return;
                }
            }
            // Clears the exit and navigation guards so UpdateUI and TestGauges run again after a
            // return to the page.
            IsExiting = false;
            IsNavigating = false;
            // Coming back from the gauge customize page forces a rebuild below, even when the dash
            // lists compare equal.
            WasCustomizingGauges = (App.PreviousPageId == App.ClassId(App.Pages.GaugeCustomize));
            if (App.IsDashNightTime)
            { await AppColor.SetBackgroundColors(this, App.VehicleDash.Data.Night_BackgroundColorName); }
            else
            { await AppColor.SetBackgroundColors(this, App.VehicleDash.Data.Day_BackgroundColorName); }
            App.AudioPlayer.Stop();
            StopClickTimer(false);
            if (App.VehicleDash.Data.LockOrientation) { DeviceHelper.LockRotation(true); }
            else { DeviceHelper.UnlockRotation(); }
            // Scrolling dashes turn off app swipe, presumably so swipes are free for scrolling.
            // CheckAndroidPan further down handles them.
            if (App.VehicleDash.Data.IsScrolling) { App.IsSwipeEnabled = false; }
            // Rebuilds the gauges on first load, on reload, after customizing, or when the
            // configured dash no longer matches the snapshot taken by CopyDash.
            if (IsLoadingPage || IsReloadingPage || WasCustomizingGauges || !IsDashEqual) { await InitializeGauges(); }
            // The notice is considered at most once per page instance and never during a
            // screenshot.
            if (!ShownDashNotice && !TakeScreenShot)
            {
                string AlertMessage = "";
                // Absolute layouts get the drag-and-drop notice and simple dashes the shorter
                // customize notice, each only until the user has confirmed it once. Other dash
                // kinds get no notice, because AlertMessage stays empty.
                if (App.VehicleDash.Data.IsAbsoluteLayout && !App.Settings.Data.ShowGaugesNoticeAbsolute)
                {
                    AlertMessage =
                    Language.Base.Dash_View_ShowDragDrop + "\r\n\r\n" +
                    Language.Base.Dash_View_ShowCustomize +
                    Language.Base.Dash_View_ShowSingleTap1 +
                    Language.Base.Dash_View_ShowSetup;
                    AlertMessage += Language.Base.Dash_View_ShowSingleTap2;
                }
                else if (App.VehicleDash.Data.IsSimpleDash && !App.Settings.Data.ShowGaugesNoticeStacked)
                { AlertMessage = Language.Base.Dash_View_ShowCustomize; }
                if (AlertMessage != "")
                {
                    AlertMessage += Language.Base.Dash_View_GettinStarted;
                    // Only a confirmation stores the setting for good. Dismissing without
                    // confirming lets the notice show again on a later page instance.
                    if (await App.Alert.ShowConfirmAlertGotIt(Language.Base.Dash_View_Title, AlertMessage))
                    {
                        if (App.VehicleDash.Data.IsAbsoluteLayout) { App.Settings.Data.ShowGaugesNoticeAbsolute = true; }
                        else { App.Settings.Data.ShowGaugesNoticeStacked = true; }
                        // Marks the settings as changed.
                        App.Settings.IsUpdated = true;
                    }
                }
                // Set even when no notice was needed or it was not confirmed, so this page
                // instance does not ask again.
                ShownDashNotice = true;
            }
            if (App.VehicleDash.Data.IsScrolling) { await CheckAndroidPan(); }
            await base.OnResume();
            // Auto-resize runs after the base resume, once on first load, and the gauges are
            // loaded again at the new size.
            if (IsLoadingPage && IsAutoResizing)
            {
                await AutoResizeDash();
                IsAutoResizing = false;
                await LoadGauges();
            }
            // The AutoResizeDash setting is one-shot: it is cleared after first use and
            // GaugesUpdatedInternal records that the dash data changed.
            if (App.VehicleDash.Data.AutoResizeDash)
            {
                App.VehicleDash.Data.AutoResizeDash = false;
                GaugesUpdatedInternal = true;
            }
        }
        #endregion
        #region Gauges

        /// <summary>
        /// Data ids collected from the gauges during ConnectData. AddPID keeps it free of NA and
        /// duplicates.
        /// </summary>
        List<BFPIDs> PidList = new List<BFPIDs>();
        /// <summary>
        /// Field initializers run at page construction, so App.Settings.Data must already be loaded
        /// when the page is created.
        /// </summary>
        string TransCurrentGear = App.Settings.Data.NotAvailable;
        string TransSelectedGear = App.Settings.Data.NotAvailable;
        FanStates FanState = FanStates.NA;
        SwitchStates BrakeSwitch = SwitchStates.NA;

        /// <summary>
        /// Layout containers. Only one of GaugesAbsoluteLayout or GaugesStackLayout holds the
        /// gauges, chosen by the dash's IsAbsoluteLayout flag.
        /// </summary>
        private ContentView GaugesContentView;
        private ScrollView GaugesScrollView;
        private ScrollView GaugesHorizontalScroll;
        private StackLayout GaugesStackLayout;
        private AbsoluteLayout GaugesAbsoluteLayout;
        private StackLayout _GaugeRowLayout;
        private BfTextGauge TextGauge;
        private BfLinearGauge LinearGauge;
        private BfCircularGauge CircularGauge;
        private BfTextGauge NextGauge;
        private BfTextGauge PrevGauge;
        private BfTextGauge MapGauge;

        /// <summary>
        /// Set by ShowDash. UpdateGUI and RefreshUI do nothing until it is true.
        /// </summary>
        private bool IsInitialized;
        /// <summary>
        /// Gates RefreshUI. OnStart, ConnectData and ShowDemo set it.
        /// </summary>
        private bool IsRetrievedData;
        private bool IsInitialStartup;
        private bool IsAutoResizing;
        private bool IsDataChanged;
        private bool IsOdometerChanged;
        private bool IsFuelUsedChanged;
        private bool IsTotalHoursChanged;
        private bool IsTripDistanceChanged;
        private bool IsTripFuelUsedChanged;
        private bool IsResizingToGridFonts;
        private bool IsCheckFuelTankCapacity;
        private bool IsCheckDefTankCapacity;

        private bool WasCustomizingGauges;
        private bool HasTripGauges;
        private bool GetTripData;
        private bool IsTripMarker;
        private float TripMeterDistance;
        private float TripMeterFuelUsed;
        private float TripMeterFuelEconomy;
        private bool HasOdometerGauge;
        private bool HasFuelUsedGauge;
        private bool HasElevationGauge;
        private bool HasDirectionGauge;
        private bool HasTripDistanceGauge;
        private bool HasTripFuelUsedGauge;
        private bool IsGaugesAllLocked;
        private string AlertTTS;

        private bool IsBehindGauges;
        private bool IsBackDropGauges;
        private bool IsBorderOnlyGauges;
        private bool IsTPMSGauge;
        private int TireNo;
        private bool IsGPSRequired;
        private bool IsUsingCompass;
        private bool HasMapGauge;
        private bool HasTimeGauges;
        private bool HasCompassGauge;
        private bool IsUpdatingMap;
        private bool IsLockedNextGauge;
        private bool IsLockedPrevGauge;
        private double NextAbsoluteX;
        private double NextAbsoluteY;
        private double PrevAbsoluteX;
        private double PrevAbsoluteY;
        private bool ShowHomeTime;

        private bool IsScrolling;
        private bool IsPaning;
        private double StartPanX;
        private double StartPanY;
        private double PanTotalX;
        private double PanTotalY;
        private double PanTranslationX;
        private double PanTranslationY;
        private double PanGaugeAbsoluteX;
        private double PanGaugeAbsoluteY;
        private View PanGauge;
        private bool ShownDashNotice;
        private bool ShownFuelFillUp;
        private bool ShownTPMSNotEnabled;
        /// <summary>
        /// True from OnStart until the end of OnAppearingAsync. It drives the test sweep, the
        /// forced rebuild and the one-time auto-resize.
        /// </summary>
        private bool IsLoadingPage;

        /// <summary>
        /// Every assignment reconfigures the row: horizontal orientation plus alignment from the
        /// dash's IsCentered flag.
        /// </summary>
        private StackLayout GaugeRowLayout
        {
            get { return _GaugeRowLayout; }
            set
            {
                _GaugeRowLayout = value;
                _GaugeRowLayout.Orientation = StackOrientation.Horizontal;
                //values other than default have issues
                if (App.VehicleDash.Data.IsCentered)
                { GaugeRowLayout.HorizontalOptions = LayoutOptions.CenterAndExpand; }
                else
                { GaugeRowLayout.HorizontalOptions = LayoutOptions.StartAndExpand; }
            }
        }

        /// <summary>
        /// Copies the lists rather than keeping references, so later edits to App.VehicleDash show
        /// up as differences in IsDashEqual.
        /// </summary>
        private void CopyDash()
        {
            TextParameters = new List<BfVehicleDash.TextParameter>(App.VehicleDash.TextParameters);
            GaugeParameters = new List<BfVehicleDash.GaugeParameter>(App.VehicleDash.GaugeParameters);
        }
        /// <summary>
        /// True before the first CopyDash (no snapshot yet). Otherwise it compares counts and then
        /// ids position by position, so the same gauges in a new order count as a change. Other
        /// gauge settings are not compared.
        /// </summary>
        private bool IsDashEqual
        {
            get
            {
                if (TextParameters == null) { return true; }
                if (TextParameters.Count != App.VehicleDash.TextCount) { return false; }
                // GaugeParameters is not null-checked because CopyDash always sets it together
                // with TextParameters.
                if (GaugeParameters.Count != App.VehicleDash.GaugeCount) { return false; }
                for (int Index = 0; Index < TextParameters.Count; Index++)
                {
                    if (TextParameters[Index].TextId != App.VehicleDash.TextParameters[Index].TextId) { return false; }
                }
                for (int Index = 0; Index < GaugeParameters.Count; Index++)
                {
                    if (GaugeParameters[Index].GaugeId != App.VehicleDash.GaugeParameters[Index].GaugeId) { return false; }
                }
                return true;
            }
        }

        /// <summary>
        /// The three kind flags clear each other when set, so at most one is true. Setting any of
        /// them to false clears all three.
        /// </summary>
        private bool IsTextGauge
        {
            get { return _IsTextGauge; }
            set
            {
                _IsTextGauge = value;
                _IsLinearGauge = false;
                _IsCircularGauge = false;
            }
        }
        private bool _IsTextGauge;
        private bool IsLinearGauge
        {
            get { return _IsLinearGauge; }
            set
            {
                _IsLinearGauge = value;
                _IsTextGauge = false;
                _IsCircularGauge = false;
            }
        }
        private bool _IsLinearGauge;
        private bool IsCircularGauge
        {
            get { return _IsCircularGauge; }
            set
            {
                _IsCircularGauge = value;
                _IsTextGauge = false;
                _IsLinearGauge = false;
            }
        }
        private bool _IsCircularGauge;
        /// <summary>
        /// Speaks the gauge's own name when it has one, else its type name. When neither the text
        /// nor the linear flag is set, the circular gauge is used.
        /// </summary>
        private string TTSGaugeName
        {
            get
            {
                string GaugeName;
                if (IsTextGauge) { GaugeName = TextGauge.Name; }
                else if (IsLinearGauge) { GaugeName = LinearGauge.Name; }
                else { GaugeName = CircularGauge.Name; }
                if (GaugeName != "") { return GaugeName; }
                if (IsTextGauge) { return TextGauge.TypeName; }
                if (IsLinearGauge) { return LinearGauge.TypeName; }
                return CircularGauge.TypeName;
            }
        }
        /// <summary>
        /// A map gauge counts only once its DashMap exists. UpdateUI tracks location changes only
        /// then.
        /// </summary>
        private bool IsDashMap
        {
            get { return HasMapGauge && MapGauge.DashMap != null; }
        }
        private bool IsLockedNextPrevGauges
        {
            get { return IsLockedNextGauge && IsLockedPrevGauge; }
        }
        private double GaugesAbsoluteLayoutHeight
        {
            get { return GaugesAbsoluteLayout.Bounds.Height; }
        }

        /// <summary>
        /// Collects an id for the batch sent by SendPIDs, ignoring NA and ids already listed.
        /// </summary>
        private void AddPID(BFPIDs Pid)
        {
            if (Pid == BFPIDs.NA) { return; }
            if (!PidList.Contains(Pid)) { PidList.Add(Pid); }
        }
        /// <summary>
        /// This overload sends the id straight away with its own interval instead of adding it to
        /// the batch. SendPIDs therefore does not see these ids.
        /// </summary>
        private async Task AddPID(BFPIDs Pid, int Interval)
        {
            await App.CommData.SendPid(Pid, Interval);
        }
        private async Task SendPIDs()
        {
            // The list is copied into an array for SendPids.
            BFPIDs[] Data = new BFPIDs[PidList.Count];
            PidList.CopyTo(Data);
            await App.CommData.SendPids(Data);
            // Speed and RPM are always requested at 1000 ms if no gauge asked for them, because
            // UpdateUI derives engine and driving state from them.
            if (!PidList.Contains(BFPIDs.VehicleSpeed)) { await App.CommData.SendPid(BFPIDs.VehicleSpeed, 1000); }
            if (!PidList.Contains(BFPIDs.EngineRPM)) { await App.CommData.SendPid(BFPIDs.EngineRPM, 1000); }
        }

        private async Task ShowDash()
        {
            // Must be set before UpdateGUI, which returns false while IsInitialized is false.
            IsInitialized = true;
            await UpdateGUI();
            IsShowingDash = true;
            // Raises every change flag, including each tire's temperature and pressure flags, so
            // ShowGaugeData repaints every gauge once instead of only changed ones.
            Time_Changed = true;
            Location_Changed = true;
            TripDistance_Reset = true;
            RegenState_Changed = true;
            RetarderState_Changed = true;
            for (int TireIndex = 0; TireIndex < TPMSTiresPlus; TireIndex++)
            {
                TPMSStatuses[TireIndex].TireTempChanged = true;
                TPMSStatuses[TireIndex].TirePressureChanged = true;
            }
            await ShowGaugeData();
            // IsShowingDash brackets only this first full redraw.
            IsShowingDash = false;
            IsInitialStartup = false;
        }
        private async Task GetTextGaugeData(int Index)
        {
            BfVehicleDash.TextParameter TextParameter = App.VehicleDash.TextParameters[Index];
            // MaxSpeed is sent directly at 1000 ms and DefUsed at 3000 ms. All other ids join the
            // batch.
            switch (TextParameter.Pid)
            {
                case BFPIDs.MaxSpeed:
                    await AddPID(TextParameter.Pid, 1000);
                    break;
                case BFPIDs.DefUsed:
                    await AddDefUsed();
                    break;
                default:
                    AddPID(TextParameter.Pid);
                    break;
            }
            // Adds the supporting ids a text type needs for its derived value. Example: a full
            // TripMeter adds wheel speed and odometer, then trip fuel plus either FuelRate or
            // NavigationTripFuel.
            switch (TextParameter.TextType)
            {
                case BfVehicleDash.TextTypes.Odometer:
                case BfVehicleDash.TextTypes.TripDistance:
                case BfVehicleDash.TextTypes.MilesCounter: AddDistance(); break;
                case BfVehicleDash.TextTypes.TripMeter:
                    AddDistance();
                    if (TextParameter.IsFullTripMeter) { AddFuelUsed(); }
                    break;
                case BfVehicleDash.TextTypes.FuelLevel:
                case BfVehicleDash.TextTypes.FuelTank1:
                case BfVehicleDash.TextTypes.FuelRemaining:
                case BfVehicleDash.TextTypes.FuelUsed: AddFuelUsed(); break;
                case BfVehicleDash.TextTypes.AvgFuelEcon:
                    // Average economy needs distance and fuel data only when the app calculates it
                    // itself.
                    if (App.Settings.Data.CalculateFuelEconomy)
                    {
                        AddDistance();
                        AddFuelUsed();
                    }
                    break;
                case BfVehicleDash.TextTypes.HoursRemaining:
                    AddFuelUsed();
                    AddPID(BFPIDs.EngineHours);
                    break;
                case BfVehicleDash.TextTypes.DistanceToEmpty:
                case BfVehicleDash.TextTypes.TripFuelEcon:
                case BfVehicleDash.TextTypes.TripDistRemaining:
                    AddDistance();
                    AddFuelUsed();
                    AddPID(BFPIDs.FuelLevel);
                    break;
                case BfVehicleDash.TextTypes.ExhaustTemp:
                    // Exhaust temperature is requested only when DEF is not ignored in settings.
                    if (!App.Settings.Data.IgnoreDEF) { AddPID(BFPIDs.DPFExhaustTemperature); }
                    break;
                case BfVehicleDash.TextTypes.DefRemaining:
                    await AddDefUsed();
                    break;
                case BfVehicleDash.TextTypes.DefDistRemaining:
                case BfVehicleDash.TextTypes.TripDefDistRemaining:
                    AddDistance();
                    await AddDefUsed();
                    break;
                case BfVehicleDash.TextTypes.DPFIntakePressure:
                    AddPID(BFPIDs.BoostPressure);
                    break;
                case BfVehicleDash.TextTypes.TPMS:
                case BfVehicleDash.TextTypes.TireTemp:
                case BfVehicleDash.TextTypes.TirePressure:
                    // Tire data is requested as on the TPMS page: the first tires always, the
                    // trailer's only for vehicles with trailer tires.
                    AddPID(BFPIDs.SPNS_Tire1);
                    if (App.Vehicle.HasTrailerTires)
                    { AddPID(BFPIDs.SPNS_Tire7); }
                    break;
            }
        }
        /// <summary>
        /// Distance values need both wheel-based speed and odometer.
        /// </summary>
        private void AddDistance()
        {
            AddPID(BFPIDs.WheelBasedVehicleSpeed);
            AddPID(BFPIDs.OdometerKilometers);
        }
        /// <summary>
        /// Trip fuel is always added. The rate id depends on the fuel kind: gaseous fuel uses
        /// NavigationTripFuel instead of FuelRate.
        /// </summary>
        private void AddFuelUsed()
        {
            AddPID(BFPIDs.TripFuel);
            if (App.Settings.Data.UsesGaseousFuel)
            { AddPID(BFPIDs.NavigationTripFuel); }
            else
            { AddPID(BFPIDs.FuelRate); }
        }
        /// <summary>
        /// DEF use is always sent directly at a 3000 ms interval, never through the batch.
        /// </summary>
        private async Task AddDefUsed()
        {
            await AddPID(BFPIDs.DefUsed, 3000);
        }
        /// <summary>
        /// A graphic gauge's own id always joins the batch, then its type may add supporting ids.
        /// Unlike text gauges, none are sent directly.
        /// </summary>
        private void GetGraphicGaugeData(int Index)
        {
            BfVehicleDash.GaugeParameter GaugeParameter = App.VehicleDash.GaugeParameters[Index];
            AddPID(GaugeParameter.Pid);
            switch (GaugeParameter.GaugeType)
            {
                case BfVehicleDash.GaugeTypes.AvgFuelEcon:
                case BfVehicleDash.GaugeTypes.InstFuelEcon:
                    AddFuelUsed();
                    break;
                case BfVehicleDash.GaugeTypes.OutsideTemp:
                    AddPID(BFPIDs.OutsideTemperature);
                    break;
                case BfVehicleDash.GaugeTypes.ExhaustTemp:
                    if (!App.Settings.Data.IgnoreDEF) { AddPID(BFPIDs.DPFExhaustTemperature); }
                    break;
                case BfVehicleDash.GaugeTypes.MilesCounter:
                    AddDistance();
                    break;
                case BfVehicleDash.GaugeTypes.DPFIntakePressure:
                    AddPID(BFPIDs.BoostPressure);
                    break;
            }
        }

        public override async Task ShowDemo()
        {
            await base.ShowDemo();
            // Demo data needs no connection, so RefreshUI is unblocked at once.
            IsRetrievedData = true;
            await UpdateGUI();
            // Fire-and-forget: a background task queues CheckSnapSizeToGrid on the main thread,
            // and ShowDemo returns without waiting for it.
            _ = Task.Run(() =>
            {
                MainThread.BeginInvokeOnMainThread(() => { CheckSnapSizeToGrid(); });
            });
        }
        public override async Task LostConnection()
        {
            await base.LostConnection();
            // The vehicle is reset to key-off before the redraw, so gauges show that state.
            await App.Vehicle.InitializeKeyOff();
            await UpdateUI();
        }
        public override async Task<bool> UpdateGUI()
        {
            if (!IsInitialized) { return false; }
            if (App.IsDemoMode)
            { if (MapGauge != null) { App.ShowDemoDataOnce = true; } }
            if (!await base.UpdateGUI()) { return false; }
            await UpdateUI();
            return true;
        }
        private async Task UpdateUI()
        {
            // Updates are skipped while leaving, navigating or panning a gauge. The next call
            // after that catches up.
            if (IsExiting) { return; }
            if (IsNavigating) { return; }
            if (IsPaning) { return; }
            bool IsEngineRunning = App.Vehicle.CheckEngineStarted(App.Vehicle.RPM);
            // True only on the transition into a running engine. Example: previous IsEngineStarted
            // false and now running gives true; the next call with both true gives false.
            IsEngineStarting = IsEngineRunning && (IsEngineRunning != IsEngineStarted);
            IsEngineStarted = IsEngineRunning;
            // Shown alerts are reset each time the engine starts, so they can be shown again for
            // the new run.
            if (IsEngineStarting) { ResetShownAlerts(); }
            bool IsVehicleMoving = (App.Vehicle.Speed > 0);
            // On any change of moving state IsDrivingStarted follows it, so it is true only when
            // movement begins. RefreshUI clears it after its extra redraw.
            if (IsVehicleMoving != IsDriving)
            {
                IsDriving = IsVehicleMoving;
                IsDrivingStarted = IsVehicleMoving;
            }
            if (IsDashMap)
            {
                // Location_Changed is recomputed on each update, true only when the GPS position
                // differs from the last one stored for the map.
                if ((MapLatitude != App.GPS.Latitude) || (MapLongitude != App.GPS.Longitude))
                {
                    Location_Changed = true;
                    MapLatitude = App.GPS.Latitude;
                    MapLongitude = App.GPS.Longitude;
                }
                else { Location_Changed = false; }
            }
            await RefreshUI();
        }
        private async Task RefreshUI()
        {
            if (!IsInitialized) { return; }
            // Draws nothing until data has been retrieved or marked as retrieved, and nothing
            // while exiting.
            if (!IsRetrievedData) { return; }
            if (IsExiting) { return; }
            await ShowGaugeData();
            // Driving starting or the engine starting triggers a second redraw right after the
            // first.
            if (IsDrivingStarted || IsEngineStarting)
            {
                await ShowGaugeData();
                // Only IsDrivingStarted is cleared here. IsEngineStarting is recomputed on the
                // next UpdateUI.
                IsDrivingStarted = false;
            }
        }

        /// <summary>
        /// Shared counter, overwritten by GetGraphicGauge on each call.
        /// </summary>
        private int GaugeIndex;
        private int GaugesPerRow;
        private int FillerCount;
        private int FillerIndex;
        private bool SnapToGrid;
        private bool SizeToGrid;
        private int GridSizeVertical;
        private int GridSizeHorizontal;
        private bool ScrollVertical;
        private bool ScrollHorizontal;
        private int ScrollOffsetY;
        private int ScrollOffsetX;
        private double RightOffset;
        private double BottomOffset;
        private bool SetiOSSafeArea;
        private bool DashUpdated;
        private bool GaugeChanged;
        private bool GaugesUpdated;
        private bool GaugesUpdatedInternal;
        private bool IsSwipeEnabled;

        private bool IsGaugeClick;
        private bool IsNavigating;
        private long EngineWarmUpTime;
        private bool IsEngineStarting;
        private bool IsEngineStarted;

        private System.Threading.Timer ClickTimer;
        private int ClickCount;
        private bool IgnoreClick;

        private System.Threading.Timer ClockTimer;
        private bool IsClockTimerRunning;
        private bool IsExiting;
        private long TimeMinute;

        int RPM;
        //Text
        float Speed;
        float TotalHours;
        float TripDistance;
        float DistanceRemaining;
        float DefDistRemaining;
        float FuelUsed;
        float DefUsed;
        float DefEconomy;
        float AverageFuelEconomy;
        float InstantFuelEconomy;
        float TripFuelUsed;
        float TripDefUsed;
        float TripFuelEconomy;
        float TripDefEcon;
        float TripDistRemaining;
        float TripDefDistRemaining;
        float OilTemp;
        float DefTemp;
        float CoolantTemp;
        float IntakeTemp;
        float ExhaustTemp;
        float RetarderTemp;
        float TransTemp;
        float OutsideTemp;
        float DPFIntakeTemp;
        float DPFExhaustTemp;
        float OilPressure;
        float FuelPressure;
        float BoostPressure;
        float CoolantPressure;
        float CrankcasePressure;
        float DPFIntakePressure;
        float BarPressure;
        float BrakeAppPressure;
        float BrakePrimaryPressure;
        float BrakeSecondaryPressure;

        int EngineLoad;
        int EngineTorque;
        float DriverTorque;
        int RetarderPercent;
        float FuelLevel;
        float DefLevel;
        float CoolantLevel;
        float PrimaryFuelLevel;
        float SecondaryFuelLevel;
        float FuelRate;
        float FuelRemaining;
        float DefRemaining;
        float HoursRemaining;
        float DefConcentration;
        int FanSpeed;
        float BatteryPotential;
        float OdometerDistance;
        float Throttle;
        float AccelPedal;
        double MapLatitude;
        double MapLongitude;
        bool IsCruiseOn;
        bool IsCruiseActive;
        bool IsCruiseStateOn;
        bool IsCruiseStateActive;
        int CruiseSetSpeed;
        CruiseStates CruiseState;
        bool IsStopFault;
        bool IsWarningFault;
        bool IsRegenActive;
        bool IsRetarderEngaged;
        bool IsBrakeSwitchOn;
        int TPMSTiresPlus;
        TPMSStatus[] TPMSStatuses;
        float Elevation = -999;
        int GPSHeading = -999;
        bool PrevShowPacketQueue = true;
        bool IsDriving;
        bool IsDrivingStarted;
        bool IsShowingDash;
        bool Time_Changed;
        bool Location_Changed;
        bool TripDistance_Reset;
        bool RegenState_Changed;
        bool RetarderState_Changed;
        bool ShowPacketQueue;
        int InputBufferCount;
        int InputBufferPercent;

        #endregion
        #region Send Data

        /// <summary>
        /// Snapshot taken by CopyDash. It stays null until the first InitializeGauges, and
        /// IsDashEqual treats null as equal.
        /// </summary>
        List<BfVehicleDash.TextParameter> TextParameters;
        List<BfVehicleDash.GaugeParameter> GaugeParameters;

        private bool TempShowError;

        #endregion
    }
}
