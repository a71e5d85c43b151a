/*
 * Base Xamarin.Forms page that plugs every page into the app's shared communication, alert and
 * gesture handling. The constructor makes the page current, subscribes its handler methods to its
 * events and gives those events to a new Alerts object and to the single static CommData. The
 * public handlers post each event to the main thread, where virtual UI methods that subclasses may
 * override react to it. A reconnect leads to ConnectData, which resets adapter data, requests PIDs
 * and starts truck-info requests; UpdateGUI then calls CheckTruckInfo to drop each PID once its
 * value exists. Static members track ignition key state and auto-email active faults.
 */
using System;

using Xamarin.Forms;

namespace FennoVan
{
    public class HomeBase : ContentPage
    {
        /// <summary>
        /// These events serve as delegate holders: each instance adds its own methods to them in
        /// the constructor and passes them to Alerts and CommData.
        /// </summary>
        protected internal event AlertsBase.AlertHandler AlertHandlerEvent;
        protected internal event CommData.CommHandler CommHandlerEvent;
        protected internal event CommData.CommDataHandler CommDataHandlerEvent;
        protected internal event CommClient.RemoteHandler RemoteHandlerEvent;

        public bool HasFocus = false;
        public OnGestureListener OnGestureDetector;
        private DalleLor.ExceptionHandler ExHandler = new DalleLor.ExceptionHandler();
        
        #region Initialize

        public HomeBase()
        {
            // OnAppearing sets this again, so the page is current both from construction and
            // whenever it is shown.
            AppBase.CurrentPage = this;

            AlertHandlerEvent += new AlertsBase.AlertHandler(AlertHandler);
            // A new Alerts is built for each constructed page, so AppBase.Alert reports back to
            // the most recently constructed page.
            AppBase.Alert = new Alerts(this, AlertHandlerEvent);

            CommHandlerEvent += new CommData.CommHandler(CommHandler);
            // The same CommHandler method is attached to both the CommData and CommClient remote
            // delegates, so remote events go through the same CommHandlerUI switch.
            RemoteHandlerEvent += new CommClient.RemoteHandler(CommHandler);

            CommDataHandlerEvent += new CommData.CommDataHandler(CommDataHandler);

            // CommMessaging is static, so only the first page creates it; every page, including
            // that first one, then points its callbacks at itself through SetHandler.
            if (CommMessaging == null)
                CommMessaging = new CommData(CommDataHandlerEvent, CommHandlerEvent);

            CommMessaging.SetHandler(CommDataHandlerEvent, CommHandlerEvent);

            OnGestureDetector = new OnGestureListener();
            AppBase.GestureDetector.SetListener(OnGestureDetector);
            // Only horizontal swipes are reported to the listener.
            AppBase.GestureDetector.SwipeVertical = false;
        }

        protected internal virtual void InitializeComponents(ContentPage ContentPage, App.Pages AppPage)
        {
            this.BackgroundColor = AppColor.Background;

            ControlsBase.ShowTitle(ContentPage, AppPage);
        }

        #endregion

        #region Navigation

        protected override void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                AppBase.CurrentPage = this;
            }
            catch (Exception ex)
            {
                // The message uses AppBase.CurrentPage, which the try block may already have set
                // to this page.
                AppBase.Alert.ShowSystemError("BasePage OnAppearing - " + AppBase.CurrentPage.ToString(), ex);
            }
        }

        protected override void OnDisappearing()
        {
            try
            {
                base.OnDisappearing();
                // Stopping the timer here keeps a hidden page from sending periodic truck-info
                // requests.
                AppBase.PreviousPage = this;
                StopRequestTimer();
            }
            catch (Exception ex)
            {
                Helper.LogException("OnDisappearing - " + AppBase.CurrentPage.ToString(), ex);
            }
        }

        public double PageWidth = -1;
        /// <summary>
        /// OrientationChanged is reset on every call and set only when the width differs from the
        /// stored width. Example: stored 360 wide, new size 640x360, so the size is stored and the
        /// flag is true; a later 640x300 keeps the stored height of 360 because the width did not
        /// change.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            try
            {
                base.OnSizeAllocated(width, height);
                AppBase.OrientationChanged = false;

                if(AppBase.ScreenSize.Width == width)
                    return;

                AppBase.ScreenSize.Height = height;
                AppBase.ScreenSize.Width = width;
                AppBase.OrientationChanged = true;
            }
            catch (Exception ex)
            {
                Helper.LogException("OnSizeAllocated - " + AppBase.CurrentPage.ToString(), ex);
            }
        }

        /// <summary>
        /// The base result is discarded; returning false lets the default back navigation proceed.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            base.OnBackButtonPressed();

            return false;
        }

        protected internal virtual void OnWindowFocusChanged(bool WindowHasFocus)
        {
            HasFocus = WindowHasFocus;
        }

        #endregion

        #region Reconnect

        /// <summary>
        /// The ringtone and lost-connection error are skipped for internal reconnects; the
        /// reconnecting info message is always shown unless the app is ending.
        /// </summary>
        protected internal virtual void AdapterReconnecting()
        {
            if(AppBase.IsEnding)
                return;

            if(!CommMessaging.IsInternalReconnect)
                DalleLor.DeviceHelper.PlayRingtone();

            ShowReconnectMessages();
        }

        internal void ShowReconnectMessages()
        {
            if(AppBase.IsEnding)
                return;

            if(!CommMessaging.IsInternalReconnect)
                AppBase.Alert.ShowErrorMessage(Language.Base.Alert_LostConnection);

            AppBase.Alert.ShowInfoMessage(Language.Base.Alert_Reconnecting);
        }

        /// <summary>
        /// After a reconnect, ConnectData rebuilds the adapter's request list from scratch.
        /// </summary>
        protected internal virtual void AdapterReconnected()
        {
            if(AppBase.IsEnding)
                return;

            AppBase.Alert.ShowSuccessMessage(Language.Base.Alert_Reconnected);

            ConnectData();
        }

        /// <summary>
        /// While data or IFTA logging runs on a powered device, another reconnect is attempted
        /// instead of alerting the user.
        /// </summary>
        protected internal virtual void AdapterNotReconnected()
        {
            if(AppBase.IsEnding)
                return;

            if((DataLogging.IsLogging || IFTALogging.IsLogging) && AppData.Device.IsPowered)
                CommMessaging.Reconnect();
            else
                AppBase.Alert.ShowLostAdapterConnectionAlert();
        }

        #endregion

        #region Communications

        /// <summary>
        /// Lets a page that becomes active again route CommData callbacks back to itself.
        /// </summary>
        protected internal virtual void SetHandler()
        {
            CommMessaging.SetHandler(CommDataHandlerEvent, CommHandlerEvent);
        }

        #region Comm Handler

        public void CommHandler(CommBase.EventIds EventId)
        {
            Device.BeginInvokeOnMainThread
            (() =>
                {
                    CommHandlerUI(EventId);
                }
            );
        }
        
        /// <summary>
        /// Events are ignored while CommMessaging is null; exceptions are shown as a system error
        /// with this method's name.
        /// </summary>
        protected internal virtual void CommHandlerUI(CommBase.EventIds EventId)
        {
            try
            {
                if(CommMessaging != null)
                {
                    switch (EventId)
                    {
                        // Connect and data errors fall through to a bare break and show nothing.
                        case (CommBase.EventIds.ConnectError):
                        case (CommBase.EventIds.DataError):
                            break;

                        // No-adapter alerts are suppressed while a reconnect is in progress.
                        case (CommBase.EventIds.NoAdapter):
                            if(AppBase.IsReconnecting)
                                break;

                            AppBase.Alert.ShowNoAdapterAlert();
                            break;

                        case (CommBase.EventIds.SystemError):
                            AppBase.Alert.ShowSystemError();
                            break;

                        case (CommBase.EventIds.RemoteError):
                            // The timeout flag is false while the alert call runs and true
                            // afterwards, the same pattern as RemoteTimeout below.
                            CommMessaging.ReceivedRemoteMessageTimeout = false;
                            AppBase.Alert.ShowSystemError();
                            CommMessaging.ReceivedRemoteMessageTimeout = true;
                            break;

                        case (CommBase.EventIds.AndroidBLEError):
                            // The connection is dropped before the BLE error alert is shown.
                            CommMessaging.Disconnect();
                            AppBase.Alert.ShowAlert(Language.Base.Alert_AndroidBLEError);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                AppBase.Alert.ShowSystemError("BasePage CommHandlerUI", ex);
            }
        }

        #endregion

        #region CommData Handler

        public void CommDataHandler(CommData.EventIds EventId)
        {
            Device.BeginInvokeOnMainThread
            (() =>
                {
                    CommDataHandlerUI(EventId);
                }
            );
        }

        protected internal virtual void CommDataHandlerUI(CommData.EventIds EventId)
        {
            try
            {
                if(CommMessaging != null)
                {
                    switch (EventId)
                    {
                        // Reconnect events are forwarded to the virtual Adapter methods, so
                        // subclasses can change reconnect behaviour without touching this switch.
                        case (CommData.EventIds.Reconnecting):
                            AdapterReconnecting();
                            break;

                        case (CommData.EventIds.Reconnected):
                            AdapterReconnected();
                            break;

                        case (CommData.EventIds.NotReconnected):
                            AdapterNotReconnected();
                            break;

                        case (CommData.EventIds.SystemError):
                            AppBase.Alert.ShowSystemError();
                            break;

                        case (CommData.EventIds.ConnectTimeout):
                            AppBase.Alert.ShowNoConnectionAlert();
                            break;

                        case (CommData.EventIds.AdapterTimeout):
                            AppBase.Alert.ShowNoAdapterConnectionAlert();
                            break;

                        case (CommData.EventIds.RemoteTimeout):
                            CommMessaging.ReceivedRemoteMessageTimeout = false;
                            AppBase.Alert.ShowNoRemoteConnectionAlert();
                            CommMessaging.ReceivedRemoteMessageTimeout = true;
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                AppBase.Alert.ShowSystemError("BasePage MessageHandlerUI", ex);
            }
        }

        #endregion

        #region Alert Handler

        public void AlertHandler(AlertsBase.EventIds EventId)
        {
            Device.BeginInvokeOnMainThread
            (() =>
                {
                    AlertHandlerUI(EventId);
                }
            );
        }
        
        protected internal virtual void AlertHandlerUI(AlertsBase.EventIds EventId)
        {
            try
            {
                // Only AlertRemoteConnection is handled; every other alert event is ignored.
                switch (EventId)
                {
                    case (AlertsBase.EventIds.AlertRemoteConnection):
                        CommMessaging.ReceivedRemoteMessageTimeout = true;
                        break;
                }
            }
            catch (Exception ex)
            {
                AppBase.Alert.ShowSystemError("BasePage AlertHandlerUI", ex);
            }
        }

        #endregion

        /// <summary>
        /// Local and adapter data are cleared first, so the global J1587 message, global BAM/RTS
        /// and GetMessages requests start from an empty list. Truck-info requests follow, then any
        /// running logging session re-sends its own PIDs.
        /// </summary>
        protected internal virtual void ConnectData()
        {
            CommMessaging.ClearLocalData();
            CommMessaging.ClearAdapterData();

            CommMessaging.AddMSPID(J1587.MIDs.Global);
            CommMessaging.AddBAMRTS(CANData.Sources.Global);
            CommMessaging.SendPIDs
            (
                new CommData.PID[] { CommData.PID.GetMessages }
            );

            GetTruckInfo();

            if(DataLogging.IsLogging)
                DataLogging.SendPids();

            if(IFTALogging.IsLogging)
                IFTALogging.SendPids();
        }

        /// <summary>
        /// Does nothing in the background. J1587 faults are cleared and the diagnostics PID added
        /// unless J1708 is ignored; active faults are requested in both cases.
        /// </summary>
        protected internal virtual void MonitorFaults()
        {
            if(AppBase.IsBackground)
                return;

            if(!J1587.IgnoreJ1708)
            {
                J1587.ClearFaults();
                CommMessaging.AddPID(J1587.MIDs.Global, J1587.PIDs.Diagnostics, true, 0);
            }

            CommMessaging.SendPID(CommData.PID.ActiveFaults);
        }

        #region Request Truck Info

        /// <summary>
        /// Interval in milliseconds passed to SendPID and used as the timer period; 15000 replaces
        /// the default while simulating.
        /// </summary>
        public int TruckInfoInterval;
        public const int TruckInfoIntervalDefault = 2000; 
        private System.Threading.Timer RequestTimer = null;

        /// <summary>
        /// Resets the interval to 2000. Adapters without firmware 3.7+ get a timer that fires at
        /// once and then every interval; newer firmware gets a single direct request that passes
        /// the interval to SendPID.
        /// </summary>
        private void GetTruckInfo()
        {
            TruckInfoInterval = TruckInfoIntervalDefault;
            if(!Adapter.IsFWVersion_3_7_Plus)
            {
                if (RequestTimer == null)
                    StartRequestTimer();
            }
            else
                GetTruckInfo(null);
        }

        /// <summary>
        /// Requests the first missing id in the order VIN, engine id, truck id; the VIN and engine
        /// branches return, so only one of those is requested per call. Brakes id is requested with
        /// the truck id or once the first three exist. Example: VIN and engine present, cab and
        /// brakes missing, so TruckId and BrakesId are both sent. Clearing each App flag lets
        /// CheckTruckInfo notice the value's arrival.
        /// </summary>
        private void GetTruckInfo(object obj)
        {
            if (AppBase.IsEnding)
                return;

            // The 15000 applies to this call and later SendPID intervals; an already running timer
            // keeps the period it was created with.
            if(Adapter.IsSimulating)
                TruckInfoInterval = 15000;

            if(!Truck.VINExists)
            {
                App.VinExists = false;
                CommMessaging.SendPID(CommData.PID.VIN, TruckInfoInterval);
                return;
            }
            else if(!Truck.Engine.IdExists)
            {
                App.EngineIdExists = false;
                CommMessaging.SendPID(CommData.PID.EngineId, TruckInfoInterval);
                return;
            }
            else if(!Truck.CabBody.IdExists)
            {
                App.TruckIdExists = false;
                CommMessaging.SendPID(CommData.PID.TruckId, TruckInfoInterval);
            }

            if(!Truck.Brakes.IdExists)
            {
                App.BrakesIdExists = false;
                CommMessaging.SendPID(CommData.PID.BrakesId, TruckInfoInterval);
            }
        }

        /// <summary>
        /// Runs from UpdateGUI and takes at most one branch per call. When an id exists but its App
        /// flag is still false, the flag is set, that PID is removed and the next missing id is
        /// requested. Brakes is last, so it has no follow-up request. While simulating with the
        /// default interval, the request is restarted instead.
        /// </summary>
        private void CheckTruckInfo()
        {
            if(Adapter.IsSimulating && TruckInfoInterval == TruckInfoIntervalDefault)
            {
                StopRequestTimer();
                GetTruckInfo();
            }
            else if(Truck.VINExists && !App.VinExists)
            {
                App.VinExists = true;
                CommMessaging.RemovePID(CommData.PID.VIN);
                GetTruckInfo();
            }
            else if(Truck.Engine.IdExists && !App.EngineIdExists)
            {
                App.EngineIdExists = true;
                CommMessaging.RemovePID(CommData.PID.EngineId);
                GetTruckInfo();
            }
            else if(Truck.CabBody.IdExists && !App.TruckIdExists)
            {
                App.TruckIdExists = true;
                CommMessaging.RemovePID(CommData.PID.TruckId);
                GetTruckInfo();
            }
            else if(Truck.Brakes.IdExists && !App.BrakesIdExists)
            {
                App.BrakesIdExists = true;
                CommMessaging.RemovePID(CommData.PID.BrakesId);
            }
        }

        private void StartRequestTimer()
        {
            // Due time 0 makes the first request immediate; the callback runs on a thread-pool
            // thread, not the UI thread.
            RequestTimer = new System.Threading.Timer(GetTruckInfo, null, 0, TruckInfoInterval);
        }

        private void StopRequestTimer()
        {
            if(RequestTimer != null)
            {
                // Infinite due time and period stop further callbacks; clearing the reference lets
                // GetTruckInfo() start a new timer.
                RequestTimer.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
                RequestTimer = null;
            }
        }

        #endregion

        protected internal virtual void ShowDemo()
        {
        }

        /// <summary>
        /// Subclasses call or override this to refresh the page; the base version only advances the
        /// truck-info request chain.
        /// </summary>
        protected internal virtual void UpdateGUI()
        {
            if(AppBase.IsEnding)
                return;

            CheckTruckInfo();
        }

        #endregion




        /// <summary>
        /// Info-level faults count only when ShowInfoFaults is on. Example: 2 active faults that
        /// are all info-level give true with the setting on and false with it off, since the
        /// non-info count is 0.
        /// </summary>
        public static bool TruckHasActiveFaults
        {
            get
            {
                return (Truck.ActiveFaultsCount > 0 && App.Settings.Data.ShowInfoFaults) || (Truck.ActiveFaultsNonInfoCount > 0 && !App.Settings.Data.ShowInfoFaults);
            }
        }



        #region KEY STATE

        /// <summary>
        /// Set during type initialization while CommMessaging is still null, so it starts as key
        /// off (true).
        /// </summary>
        public static bool PreviousKeyState = KeyIsOff;

        /// <summary>
        /// Key on means CommMessaging reports the bus as available.
        /// </summary>
        public static bool KeyIsOn
        {
            get
            {
                return (CommMessaging != null && CommMessaging.IsBusAvailable);
            }
        }

        public static bool KeyIsOff
        {
            get
            {
                return !KeyIsOn;
            }
        }

        /// <summary>
        /// Acts only when the key state differs from the last recorded one. While the adapter is
        /// busy or the app is disconnected, PreviousKeyState is left unchanged, so the transition
        /// is still handled on a later call. Key on shows a warning and auto-starts logging per
        /// settings; key off shows a warning and stops any running logging.
        /// </summary>
        public static void CheckKeyState()
        {
            if (KeyIsOff == PreviousKeyState || Adapter.IsBusy || !AppBase.IsConnected)
                return;

            PreviousKeyState = KeyIsOff;


            if (KeyIsOn)
            {
                AppBase.Alert.ShowKeyOnWarning();

                if (App.Settings.Data.AutoStartLogging && !DataLogging.IsLogging)
                    DataLogging.StartAutoLogging();

                if (App.Settings.Data.IFTAStartLogging && !IFTALogging.IsLogging)
                    IFTALogging.StartLogging();
            }
            else
            {
                AppBase.Alert.ShowKeyOffWarning();

                if (DataLogging.IsLogging)
                    DataLogging.StopLogging();

                if (IFTALogging.IsLogging)
                    IFTALogging.StopLogging();
            }
        }

        #endregion

        #region E-Mail Auto Faults

        /// <summary>
        /// One CommData shared by all pages; the constructor creates it only when it is null.
        /// </summary>
        public static CommData CommMessaging;
        public static CommData.PID[] Pids;
        public bool CancelConnection;

        /// <summary>
        /// Guards against a second call starting while fault emails are still being sent.
        /// </summary>
        private bool IsEmailingFaults = false;

        /// <summary>
        /// Only the total fault count is compared with the saved count, so a different set of
        /// faults with the same total sends nothing. Example: saved 2, now 3 J1939 and 0 J1587
        /// faults, so 3 is saved and three emails are sent. A drop to 0 sends one reset email
        /// instead.
        /// </summary>
        public void CheckAutoEmailFaults()
        {
            if(!App.Settings.Data.AutoEmailFaults)
                return;

            if(IsEmailingFaults)
                return;

            IsEmailingFaults = true;

            int FaultCount = 0;
            FaultCodes j1939faults = null, j1587faults = null;
            // With no active faults the lists stay null and FaultCount stays 0, so the foreach
            // branch below is reached only when both copies exist.
            if(Truck.ActiveFaultsCount > 0)
            {
                // Copies give the loops below a fixed set of faults to iterate.
                j1939faults = J1939.Data.ActiveFaults.Copy();
                j1587faults = J1587.Data.ActiveFaults.Copy();

                FaultCount = j1939faults.Count + j1587faults.Count;
            }

            if(App.Settings.Data.AutoEmailFaultCount == FaultCount)
            {
                IsEmailingFaults = false;
                return;
            }

            // The new count is saved before sending, so the same count is not emailed again on a
            // later check.
            App.Settings.Data.AutoEmailFaultCount = FaultCount;
            App.Settings.Save();

            Email.IsAvailable = true;

            if (FaultCount == 0)
                Email.SendMail(AppData.Storage.Data.EmailAddress, "", "", "", Language.Base.Faults_AutoEmail + " - " + Language.Base.Faults_Reset, Language.Base.Faults_Reset, "");
            else
            {
                foreach (FaultItems faultItem in j1939faults.Items)
                    EmailFault(faultItem);

                foreach (FaultItems faultItem in j1587faults.Items)
                    EmailFault(faultItem);
            }

            IsEmailingFaults = false;
        }

        /// <summary>
        /// Sends one email per fault to the stored address, with the fault code in the subject. The
        /// body has the local and UTC time as MM/dd/yy HH:mm, the VIN, the engine serial number and
        /// the fault's source, SPN, FMI, lamp, occurrence and description. Nothing is sent once the
        /// app is ending.
        /// </summary>
        private void EmailFault(FaultItems FaultItem)
        {
            if(AppBase.IsEnding)
                return;

            string EmailText = "";

            EmailText = Language.Base.Date + ": " + DateTime.Now.ToString("MM/dd/yy HH:mm") + " (" + Language.Base.Local + "), " + DateTime.UtcNow.ToString("MM/dd/yy HH:mm") + " (UTC)" + "\r\n" +
                        "\r\n" +
                        Language.Base.Info_VIN + ": " + Truck.VIN + "\r\n" +
                        Language.Base.Info_SerialNo + ": " + Truck.Engine.SerialNo + "\r\n" +
                        "\r\n" +
                        Language.Base.Faults_FaultCode + " " + FaultItem.Code + "\r\n" +
                        Language.Base.Faults_Source + ": " + FaultItem.SourceDescription + "\r\n" +
                        Language.Base.Faults_SPN + ": " + FaultItem.SPN + "\r\n" +
                        Language.Base.Faults_FMI + ": " + FaultItem.FMI + "\r\n" +
                        Language.Base.Faults_Lamp + ": " + FaultCodes.LampDescription(FaultItem.LampType) + "\r\n" +
                        Language.Base.Faults_Occurrence + ": " +  FaultItem.Occurrence + "\r\n" +
                        Language.Base.Faults_Desc + ": " + FaultCodes.FaultDescription(FaultItem);

            Email.SendMail(AppData.Storage.Data.EmailAddress, "", "", "", Language.Base.Faults_AutoEmail + " - " + Language.Base.Faults_FaultCode + " " + FaultItem.Code, EmailText, "");
        }

        #endregion
    }
}
