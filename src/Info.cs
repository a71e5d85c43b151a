/*
 * Displays the identity details (VIN, make, model, unit number, serial number and software id) for
 * the truck cab/body, engine, brakes and transmission, and keeps requesting any ids the Truck
 * model does not yet hold. ConnectData starts the cycle through GetTruckInfo. That method either
 * sends the PID requests once, for adapter firmware 3.7 or later, or runs them from a
 * System.Threading.Timer. UpdateGUI then calls CheckTruckInfo to remove each PID once its id has
 * arrived, copies the Truck values into the string fields, and lets RefreshUI push them to the
 * labels. The App.*Exists flags are the state shared between sending and removing a PID. ShowDemo
 * fills the same fields with fixed sample values instead.
 */
using System;
using System.Threading;
using Xamarin.Forms;


namespace FennoVan
{

    public partial class Info : BasePage
    {
        /// <summary>
        /// SetRowTitle gets this width for every title column and SetRowText gets TextWidth for
        /// every value cell; the two add up to 100.
        /// </summary>
        const int TitleWidth = 25;
        const int TextWidth = 75;

        /// <summary>
        /// Working copies of the displayed values, filled by UpdateGUI from the Truck model or by
        /// ShowDemo. RefreshUI reads them, and a value of exactly "NA" hides its row. Brakes and
        /// transmission have no VIN field.
        /// </summary>
        string TruckVIN;
        string TruckMake;
        string TruckModel;
        string TruckUnitNo;
        string TruckSerialNo;
        string TruckSoftwareId;

        string EngineVIN;
        string EngineMake;
        string EngineModel;
        string EngineUnitNo;
        string EngineSerialNo;
        string EngineSoftwareId;

        string BrakesMake;
        string BrakesModel;
        string BrakesUnitNo;
        string BrakesSerialNo;
        string BrakesSoftwareId;

        string TransMake;
        string TransModel;
        string TransUnitNo;
        string TransSerialNo;
        string TransSoftwareId;

        /// <summary>
        /// VINOutOfSync asks RefreshUI to show the VIN alert. DisplayedVOS limits that alert to one
        /// showing until ConnectData resets both flags.
        /// </summary>
        bool VINOutOfSync = false;
        bool DisplayedVOS = false;

        bool ThreadRunning;
        bool ThreadStopped;
        Thread TruckDataThread;
        /// <summary>
        /// Non-null only while the periodic request cycle runs; GetTruckInfo() checks for null
        /// before starting a new timer.
        /// </summary>
        Timer RequestTimer;


        /// <summary>
        /// InitializeComponent must run first because InitializeComponents styles the controls it
        /// creates. Any failure is reported as a system error naming the current page rather than
        /// escaping the constructor.
        /// </summary>
        public Info()
        {
            try
            {
                InitializeComponent();

                InitializeComponents();
            }
            catch (Exception e)
            {
                AppBase.Alert.ShowSystemError("Constructor - " + AppBase.CurrentPage, e);
            }
        }

        /// <summary>
        /// Registers the page as App.Pages.Info and shows the nav bar. It then styles each of the
        /// four sections the same way: a header (all four pass 30), localized title captions at
        /// TitleWidth, and value cells at TextWidth. Brakes and transmission get one title fewer
        /// because they have no VIN row.
        /// </summary>
        protected internal override void InitializeComponents()
        {
            base.InitializeComponents(this, App.Pages.Info);

            ShowNavBar(NavLayout);

            ControlsBase.SetRowHeader(TruckTitle, Language.Base.Info_Truck, TextSizes.TextBody, 30);
            ControlsBase.SetRowTitle(TruckVINTitle, Language.Base.Info_VIN, TextSizes.TextBody, TitleWidth);
            ControlsBase.SetRowTitle(TruckMakeTitle, Language.Base.Info_Make, TextSizes.TextBody, TitleWidth);
            ControlsBase.SetRowTitle(TruckModelTitle, Language.Base.Info_Model, TextSizes.TextBody, TitleWidth);
            ControlsBase.SetRowTitle(TruckUnitNoTitle, Language.Base.Info_UnitNo, TextSizes.TextBody, TitleWidth);
            ControlsBase.SetRowTitle(TruckSerialNoTitle, Language.Base.Info_SerialNo, TextSizes.TextBody, TitleWidth);
            ControlsBase.SetRowTitle(TruckSoftwareIdTitle, Language.Base.Info_SoftwareId, TextSizes.TextBody, TitleWidth);

            ControlsBase.SetRowHeader(EngineTitle, Language.Base.Info_Engine, TextSizes.TextBody, 30);
            ControlsBase.SetRowTitle(EngineVINTitle, Language.Base.Info_VIN, TextSizes.TextBody, TitleWidth);
            ControlsBase.SetRowTitle(EngineMakeTitle, Language.Base.Info_Make, TextSizes.TextBody, TitleWidth);
            ControlsBase.SetRowTitle(EngineModelTitle, Language.Base.Info_Model, TextSizes.TextBody, TitleWidth);
            ControlsBase.SetRowTitle(EngineUnitNoTitle, Language.Base.Info_UnitNo, TextSizes.TextBody, TitleWidth);
            ControlsBase.SetRowTitle(EngineSerialNoTitle, Language.Base.Info_SerialNo, TextSizes.TextBody, TitleWidth);
            ControlsBase.SetRowTitle(EngineSoftwareIdTitle, Language.Base.Info_SoftwareId, TextSizes.TextBody, TitleWidth);

            ControlsBase.SetRowHeader(BrakesTitle, Language.Base.Info_Brakes, TextSizes.TextBody, 30);
            ControlsBase.SetRowTitle(BrakesMakeTitle, Language.Base.Info_Make, TextSizes.TextBody, TitleWidth);
            ControlsBase.SetRowTitle(BrakesModelTitle, Language.Base.Info_Model, TextSizes.TextBody, TitleWidth);
            ControlsBase.SetRowTitle(BrakesUnitNoTitle, Language.Base.Info_UnitNo, TextSizes.TextBody, TitleWidth);
            ControlsBase.SetRowTitle(BrakesSerialNoTitle, Language.Base.Info_SerialNo, TextSizes.TextBody, TitleWidth);
            ControlsBase.SetRowTitle(BrakesSoftwareIdTitle, Language.Base.Info_SoftwareId, TextSizes.TextBody, TitleWidth);

            ControlsBase.SetRowHeader(TransTitle, Language.Base.Info_Transmission, TextSizes.TextBody, 30);
            ControlsBase.SetRowTitle(TransMakeTitle, Language.Base.Info_Make, TextSizes.TextBody, TitleWidth);
            ControlsBase.SetRowTitle(TransModelTitle, Language.Base.Info_Model, TextSizes.TextBody, TitleWidth);
            ControlsBase.SetRowTitle(TransUnitNoTitle, Language.Base.Info_UnitNo, TextSizes.TextBody, TitleWidth);
            ControlsBase.SetRowTitle(TransSerialNoTitle, Language.Base.Info_SerialNo, TextSizes.TextBody, TitleWidth);
            ControlsBase.SetRowTitle(TransSoftwareIdTitle, Language.Base.Info_SoftwareId, TextSizes.TextBody, TitleWidth);

            // Value cells get only size and width here; their text is set later by RefreshUI.
            ControlsBase.SetRowText(TruckVINText, TextSizes.TextBody, TextWidth);
            ControlsBase.SetRowText(TruckMakeText, TextSizes.TextBody, TextWidth);
            ControlsBase.SetRowText(TruckModelText, TextSizes.TextBody, TextWidth);
            ControlsBase.SetRowText(TruckUnitNoText, TextSizes.TextBody, TextWidth);
            ControlsBase.SetRowText(TruckSerialNoText, TextSizes.TextBody, TextWidth);
            ControlsBase.SetRowText(TruckSoftwareIdText, TextSizes.TextBody, TextWidth);
            ControlsBase.SetRowText(EngineVINText, TextSizes.TextBody, TextWidth);
            ControlsBase.SetRowText(EngineMakeText, TextSizes.TextBody, TextWidth);
            ControlsBase.SetRowText(EngineModelText, TextSizes.TextBody, TextWidth);
            ControlsBase.SetRowText(EngineUnitNoText, TextSizes.TextBody, TextWidth);
            ControlsBase.SetRowText(EngineSerialNoText, TextSizes.TextBody, TextWidth);
            ControlsBase.SetRowText(EngineSoftwareIdText, TextSizes.TextBody, TextWidth);
            ControlsBase.SetRowText(BrakesMakeText, TextSizes.TextBody, TextWidth);
            ControlsBase.SetRowText(BrakesModelText, TextSizes.TextBody, TextWidth);
            ControlsBase.SetRowText(BrakesUnitNoText, TextSizes.TextBody, TextWidth);
            ControlsBase.SetRowText(BrakesSerialNoText, TextSizes.TextBody, TextWidth);
            ControlsBase.SetRowText(BrakesSoftwareIdText, TextSizes.TextBody, TextWidth);
            ControlsBase.SetRowText(TransMakeText, TextSizes.TextBody, TextWidth);
            ControlsBase.SetRowText(TransModelText, TextSizes.TextBody, TextWidth);
            ControlsBase.SetRowText(TransUnitNoText, TextSizes.TextBody, TextWidth);
            ControlsBase.SetRowText(TransSerialNoText, TextSizes.TextBody, TextWidth);
            ControlsBase.SetRowText(TransSoftwareIdText, TextSizes.TextBody, TextWidth);
        }

        /// <summary>
        /// Stopping the timer here keeps its callback from sending further PID requests after the
        /// page leaves the screen.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // STOP REQUEST TIMER
            StopRequestTimer();
        }

        /// <summary>
        /// Points the swipe-left gesture at the Info entry each time the page resumes.
        /// </summary>
        protected internal override void OnResume()
        {
            base.OnResume();

            // UPDATE SWIPES LEFT
            OnGestureDetector.SwipeLeft = GesturesBase.SwipesLeft.Info;
        }

        protected internal override void ConnectData()
        {
            base.ConnectData();

            // Fault monitoring runs even in the background. The info requests and the VIN alert
            // reset below happen only in the foreground.
            MonitorFaults();

            if (AppBase.IsBackground)
                return;

            // RESET VARIABLES
            VINOutOfSync = false;
            // Clearing DisplayedVOS lets the VIN alert show again, once, for this connection.
            DisplayedVOS = false;

            // GET TRUCK INFO
            GetTruckInfo();
        }

        /// <summary>
        /// Resets the interval to its default before choosing a path. Firmware 3.7 or later gets
        /// one direct round of requests. Older firmware gets a timer that fires at once and then
        /// periodically. The null check keeps a second timer from starting while one already runs.
        /// </summary>
        void GetTruckInfo()
        {
            TruckInfoInterval = TruckInfoIntervalDefault;

            if (Adapter.IsFWVersion_3_7_Plus)
                GetTruckInfo(null);
            else if (RequestTimer == null)
                StartRequestTimer();
        }

        /// <summary>
        /// Shared by the direct call and the timer callback, which runs on a thread-pool thread.
        /// For each id the Truck model lacks, it clears the matching App flag so CheckTruckInfo
        /// will later remove the PID, then sends that PID with the current interval. Ids already
        /// present are skipped, so a fully populated truck sends nothing.
        /// </summary>
        void GetTruckInfo(object obj)
        {
            // No requests go out once AppBase.IsEnding is set.
            if (AppBase.IsEnding)
                return;

            // Setting 15000 also moves the interval off its default, which stops CheckTruckInfo
            // from restarting the cycle on every update while simulating.
            if (Adapter.IsSimulating)
                TruckInfoInterval = 15000;

            // The transmission is checked by IdExists here; the four software-id checks below use
            // SoftwareIdExists.
            if (!Truck.Transmission.IdExists)
            {
                App.TransIdExists = false;

                HomeBase.CommMessaging.SendPID(CommData.PID.TransId, TruckInfoInterval);
            }

            if (!Truck.Engine.SoftwareIdExists)
            {
                App.EngineSoftwareIdExists = false;

                HomeBase.CommMessaging.SendPID(CommData.PID.EngineSoftwareId, TruckInfoInterval);
            }

            if (!Truck.CabBody.SoftwareIdExists)
            {
                App.TruckSoftwareIdExists = false;

                HomeBase.CommMessaging.SendPID(CommData.PID.TruckSoftwareId, TruckInfoInterval);
            }

            if (!Truck.Transmission.SoftwareIdExists)
            {
                App.TransSoftwareIdExists = false;

                HomeBase.CommMessaging.SendPID(CommData.PID.TransSoftwareId, TruckInfoInterval);
            }

            if (!Truck.Brakes.SoftwareIdExists)
            {
                App.BrakesSoftwareIdExists = false;

                HomeBase.CommMessaging.SendPID(CommData.PID.BrakesSoftwareId, TruckInfoInterval);
            }
        }

        /// <summary>
        /// Runs on every UpdateGUI. If simulating while the interval is still at its default, it
        /// restarts the request cycle and skips the id checks this time. Example: a timer started
        /// before simulation began is stopped, GetTruckInfo runs again, and the next request round
        /// sets the interval to 15000, so this branch is not taken on later updates.
        /// </summary>
        void CheckTruckInfo()
        {
            if (Adapter.IsSimulating && TruckInfoInterval == TruckInfoIntervalDefault)
            {
                StopRequestTimer();
                GetTruckInfo();
                return;
            }


            // Each id that has arrived while its flag is still false gets its flag set and its PID
            // removed. The flag keeps RemovePID from being called again on later updates until
            // GetTruckInfo clears it.
            if (Truck.Transmission.IdExists && !App.TransIdExists)
            {
                App.TransIdExists = true;
                HomeBase.CommMessaging.RemovePID(CommData.PID.TransId);
            }

            if (Truck.Engine.SoftwareIdExists && !App.EngineSoftwareIdExists)
            {
                App.EngineSoftwareIdExists = true;
                HomeBase.CommMessaging.RemovePID(CommData.PID.EngineSoftwareId);
            }

            if (Truck.CabBody.SoftwareIdExists && !App.TruckSoftwareIdExists)
            {
                App.TruckSoftwareIdExists = true;
                HomeBase.CommMessaging.RemovePID(CommData.PID.TruckSoftwareId);
            }

            if (Truck.Transmission.SoftwareIdExists && !App.TransSoftwareIdExists)
            {
                App.TransSoftwareIdExists = true;
                HomeBase.CommMessaging.RemovePID(CommData.PID.TransSoftwareId);
            }

            if (Truck.Brakes.SoftwareIdExists && !App.BrakesSoftwareIdExists)
            {
                App.BrakesSoftwareIdExists = true;
                HomeBase.CommMessaging.RemovePID(CommData.PID.BrakesSoftwareId);
            }
        }

        /// <summary>
        /// A due time of 0 sends the first round immediately. The period is fixed when the timer is
        /// built, so changing TruckInfoInterval later does not change how often this timer fires.
        /// </summary>
        void StartRequestTimer()
        {
            RequestTimer = new Timer(GetTruckInfo, null, 0, TruckInfoInterval);
        }

        /// <summary>
        /// Change with Infinite for both due time and period stops further callbacks. Clearing the
        /// reference lets GetTruckInfo start a fresh timer. The method does nothing when no timer
        /// exists.
        /// </summary>
        void StopRequestTimer()
        {
            if (RequestTimer != null)
            {
                RequestTimer.Change(Timeout.Infinite, Timeout.Infinite);
                RequestTimer = null;
            }
        }

        /// <summary>
        /// Fills every field with fixed sample values, bypassing the Truck model, then refreshes.
        /// Empty strings still show their rows, because only "NA" hides one.
        /// </summary>
        protected internal override void ShowDemo()
        {
            base.ShowDemo();

            TruckVIN = "1FUJBBCK37PX18496";
            TruckMake = "Freightliner";
            TruckModel = "Columbia";
            TruckUnitNo = "1";
            TruckSerialNo = "AB8197";
            TruckSoftwareId = "16838060*14702937";
            EngineVIN = "1FUJBBCK37PX18496";
            EngineMake = "Detroit Diesel";
            EngineModel = "D472901";
            EngineUnitNo = "";
            EngineSerialNo = "472901S0003450";
            EngineSoftwareId = "03882010*00056952*2126*06610928";
            BrakesMake = "MERWB";
            BrakesModel = "ABS 4008651630";
            BrakesUnitNo = "";
            BrakesSerialNo = "694407";
            BrakesSoftwareId = "";
            TransMake = "EATON";
            TransModel = "FO-xxE318B-MXP";
            TransUnitNo = "";
            TransSerialNo = "318295";
            TransSoftwareId = "";

            RefreshUI();
        }

        /// <summary>
        /// CheckTruckInfo runs first so PIDs for newly arrived ids are removed before the values
        /// are copied. The two VIN values come from Truck.CabBodyVIN and Truck.EngineVIN, not from
        /// the section objects.
        /// </summary>
        protected internal override void UpdateGUI()
        {
            base.UpdateGUI();

            CheckTruckInfo();


            TruckVIN = Truck.CabBodyVIN;
            TruckMake = Truck.CabBody.Make;
            TruckModel = Truck.CabBody.Model;
            TruckUnitNo = Truck.CabBody.UnitNo;
            TruckSerialNo = Truck.CabBody.SerialNo;
            TruckSoftwareId = Truck.CabBody.SoftwareId;
            EngineVIN = Truck.EngineVIN;
            EngineMake = Truck.Engine.Make;
            EngineModel = Truck.Engine.Model;
            EngineUnitNo = Truck.Engine.UnitNo;
            EngineSerialNo = Truck.Engine.SerialNo;
            EngineSoftwareId = Truck.Engine.SoftwareId;
            BrakesMake = Truck.Brakes.Make;
            BrakesModel = Truck.Brakes.Model;
            BrakesUnitNo = Truck.Brakes.UnitNo;
            BrakesSerialNo = Truck.Brakes.SerialNo;
            BrakesSoftwareId = Truck.Brakes.SoftwareId;
            TransMake = Truck.Transmission.Make;
            TransModel = Truck.Transmission.Model;
            TransUnitNo = Truck.Transmission.UnitNo;
            TransSerialNo = Truck.Transmission.SerialNo;
            TransSoftwareId = Truck.Transmission.SoftwareId;

            RefreshUI();
        }

        /// <summary>
        /// Writes each field to its label and shows a row only when its value is not exactly "NA",
        /// using ordinal, case-sensitive equality. Every field must be non-null here, because
        /// Equals is called on each one.
        /// </summary>
        void RefreshUI()
        {
            // TRUCK
            TruckVINText.Text = TruckVIN;
            TruckMakeText.Text = TruckMake;
            TruckModelText.Text = TruckModel;
            TruckUnitNoText.Text = TruckUnitNo;
            TruckSerialNoText.Text = TruckSerialNo;
            TruckSoftwareIdText.Text = TruckSoftwareId;

            TruckVINRow.IsVisible = !TruckVIN.Equals("NA");
            TruckMakeRow.IsVisible = !TruckMake.Equals("NA");
            TruckModelRow.IsVisible = !TruckModel.Equals("NA");
            TruckUnitNoRow.IsVisible = !TruckUnitNo.Equals("NA");
            TruckSerialNoRow.IsVisible = !TruckSerialNo.Equals("NA");
            TruckSoftwareIdRow.IsVisible = !TruckSoftwareId.Equals("NA");


            // ENGINE
            EngineVINText.Text = EngineVIN;
            EngineMakeText.Text = EngineMake;
            EngineModelText.Text = EngineModel;
            EngineUnitNoText.Text = EngineUnitNo;
            EngineSerialNoText.Text = EngineSerialNo;
            EngineSoftwareIdText.Text = EngineSoftwareId;

            EngineVINRow.IsVisible = !EngineVIN.Equals("NA");
            EngineMakeRow.IsVisible = !EngineMake.Equals("NA");
            EngineModelRow.IsVisible = !EngineModel.Equals("NA");
            EngineUnitNoRow.IsVisible = !EngineUnitNo.Equals("NA");
            EngineSerialNoRow.IsVisible = !EngineSerialNo.Equals("NA");
            EngineSoftwareIdRow.IsVisible = !EngineSoftwareId.Equals("NA");


            // BRAKES
            BrakesMakeText.Text = BrakesMake;
            BrakesModelText.Text = BrakesModel;
            BrakesUnitNoText.Text = BrakesUnitNo;
            BrakesSerialNoText.Text = BrakesSerialNo;
            BrakesSoftwareIdText.Text = BrakesSoftwareId;

            BrakesMakeRow.IsVisible = !BrakesMake.Equals("NA");
            BrakesModelRow.IsVisible = !BrakesModel.Equals("NA");
            BrakesUnitNoRow.IsVisible = !BrakesUnitNo.Equals("NA");
            BrakesSerialNoRow.IsVisible = !BrakesSerialNo.Equals("NA");
            BrakesSoftwareIdRow.IsVisible = !BrakesSoftwareId.Equals("NA");

            // The brake section stays visible if any of make, model, serial or software id is not
            // "NA". The unit number is not consulted: if those four are all "NA", the section
            // hides even when BrakesUnitNo holds a value.
            BrakesRows.IsVisible = (!BrakesMake.Equals("NA") ||
                                    !BrakesModel.Equals("NA") ||
                                    !BrakesSerialNo.Equals("NA") ||
                                    !BrakesSoftwareId.Equals("NA"));


            // TRANSMISSION
            TransMakeText.Text = TransMake;
            TransModelText.Text = TransModel;
            TransUnitNoText.Text = TransUnitNo;
            TransSerialNoText.Text = TransSerialNo;
            TransSoftwareIdText.Text = TransSoftwareId;

            TransMakeRow.IsVisible = !TransMake.Equals("NA");
            TransModelRow.IsVisible = !TransModel.Equals("NA");
            TransUnitNoRow.IsVisible = !TransUnitNo.Equals("NA");
            TransSerialNoRow.IsVisible = !TransSerialNo.Equals("NA");
            TransSoftwareIdRow.IsVisible = !TransSoftwareId.Equals("NA");

            // The transmission section follows the same rule, again ignoring the unit number.
            TransRows.IsVisible = (!TransMake.Equals("NA") ||
                                   !TransModel.Equals("NA") ||
                                   !TransSerialNo.Equals("NA") ||
                                   !TransSoftwareId.Equals("NA"));


            // VOS ALERT
            if (VINOutOfSync && !DisplayedVOS)
            {
                // Shown at most once per connection, because DisplayedVOS stays true until
                // ConnectData clears it.
                Xamarin.Helper.ShowAlert(Language.Base.Info_VIN, Language.Base.Info_VOS);
                DisplayedVOS = true;
            }
        }
    }
}
