/*
 * A trip page where the user names a trip, enters a truck number and notes, and then either starts
 * the trip or emails a plain-text summary of it. The constructor hides both buttons. ShowData then
 * picks one of three states from the saved settings. UpdateGUI later reveals the Start button once
 * truck data exists. Emailing builds the report on the calling thread, stores it in a field, and
 * hands the sending to a background thread that reports the outcome through alerts.
 */
using System;
using System.Threading;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FennoVan
    {
    public partial class TripInfo : TripPage
        {
        /// <summary>
        /// Values loaded from settings and pushed into the controls by RefreshUI. EmailTrip
        /// compares the edited text against TruckNo and Notes to decide whether anything needs
        /// saving.
        /// </summary>
        string FileName = "", TruckNo = "", Notes = "";
        /// <summary>
        /// Written by EmailTrip before the send thread starts and read by SendTrip on that thread,
        /// so it must be filled before Start is called.
        /// </summary>
        string TripFileText;
        /// <summary>
        /// Holds only the most recently started send thread; each email tap creates a new one.
        /// </summary>
        Thread SendEmailThread;


        #region --- INITIALIZE ---
        public TripInfo()
            {
            InitializeComponent();
            InitializeComponents();
            // Both buttons start hidden. ShowData can show only the email button, and UpdateGUI is
            // the only place the Start button is made visible.
            StartTripButton.IsVisible = false;
            EmailTripButton.IsVisible = false;
            ShowData();
            }


        protected internal override void InitializeComponents()
            {
            base.InitializeComponents(this, App.Pages.Trip);
            ShowNavBar(NavLayout);

            ControlsBase.SetRowHeader(TripInfoTitle, Language.Base.Trip_Info, TextSizes.TextBody, 27);
            ControlsBase.SetRowTitle(FileNameTitle, Language.Base.Trip_Name, TextSizes.TextBody);
            ControlsBase.SetRowTitle(TruckNoTitle, Language.Base.Trip_TruckNo, TextSizes.TextBody);
            ControlsBase.SetRowTitle(NotesTitle, Language.Base.Trip_Notes, TextSizes.TextBody);

            ControlsBase.SetRowEntry(FileNameEntry, "");
            ControlsBase.SetRowEntry(TruckNoEntry, "");
            ControlsBase.SetRowEditor(NotesEditor, "");

            ControlsBase.SetButton(StartTripButton, Language.Base.Trip_StartButton, ButtonColors.Green);
            ControlsBase.SetButton(EmailTripButton, Language.Base.Trip_EmailButton, ButtonColors.Blue);
            }
        #endregion


        #region --- EVENT HANDLERS ---
        protected internal override void OnResume()
            {
            base.OnResume();
            OnGestureDetector.SwipeLeft = GesturesBase.SwipesLeft.TripInfo;
            }


        protected internal override void ShowDemo()
            {
            base.ShowDemo();
            }


        private void ShowData()
            {
            // Three cases. With no saved trip name, a fresh name is made from the UTC time as
            // year, month and day, a dash, then hour and minute. If a trip is running, both
            // buttons stay hidden. Otherwise the saved trip is loaded for editing.
            if (App.Settings.Data.TripName == "")
                {
                FileName = DateTime.UtcNow.ToString("yyyyMMdd-HHmm");
                // In this branch TruckNo and Notes keep their empty defaults, so RefreshUI clears
                // those two controls.
                EmailTripButton.IsVisible = false;
                }
            else if (App.Settings.Data.TripStarted)
                {
                StartTripButton.IsVisible = false;
                EmailTripButton.IsVisible = false;

                // An empty message means the email settings passed; any other text is shown to the
                // user as an alert.
                string EmailValidationMessage = Email.GetValidationMessage();

                if (EmailValidationMessage != "")
                    AppBase.Alert.ShowAlert(EmailValidationMessage);
                }
            else
                {
                FileName = App.Settings.Data.TripName;
                TruckNo = App.Settings.Data.TripTruckNo;
                Notes = App.Settings.Data.TripNotes;
                FileNameEntry.Focus();
                StartTripButton.IsVisible = false;

                // Emailing is offered only when the stored address has been validated.
                if (AppData.Storage.Data.EmailAddressValidated)
                    EmailTripButton.IsVisible = true;
                else
                    EmailTripButton.IsVisible = false;
                }

            // Runs after every branch. In the running-trip branch the fields are still empty, so
            // all three inputs are shown blank.
            RefreshUI();
            }


        protected internal override void UpdateGUI()
            {
            base.UpdateGUI();
            
            // This only ever turns the button on; nothing here hides it again if truck data later
            // becomes unavailable.
            if (TripData.IsTruckDataAvailable)
                StartTripButton.IsVisible = true;
            }


        void RefreshUI()
            {
            FileNameEntry.Text = FileName;
            TruckNoEntry.Text = TruckNo;
            NotesEditor.Text = Notes;
            }
        

        bool StartTrip()
            {
            // Text is trimmed, so a name made only of spaces falls back to a UTC timestamp in the
            // same format ShowData uses.
            string TripName = FileNameEntry.Text.Trim();

            if (TripName == "")
                TripName = DateTime.UtcNow.ToString("yyyyMMdd-HHmm");

            // A name that already exists is refused with an alert and no settings are changed.
            // This includes a timestamp name from a trip started earlier in the same minute.
            if (TripData.TripExists(TripName))
                {
                Xamarin.Helper.ShowAlert(Language.Base.Trip_Info, Language.Base.Trip_Exists);
                return false;
                }
            else
                {
                // The settings are written before TripData.StartTrip is called, so they are
                // already in place when it runs.
                App.Settings.Data.TripName = TripName;
                App.Settings.Data.TripTruckNo = TruckNoEntry.Text.Trim();
                App.Settings.Data.TripNotes = NotesEditor.Text.Trim();

                TripData.StartTrip();

                return true;
                }
            }


        void EmailTrip()
            {
            // Only truck number and notes are compared. A changed file name is not saved here,
            // though it is still used in the email subject.
            if (TruckNoEntry.Text.Trim() != TruckNo || NotesEditor.Text.Trim() != Notes)
                {
                App.Settings.Data.TripNotes = NotesEditor.Text.Trim();
                App.Settings.Data.TripTruckNo = TruckNoEntry.Text.Trim();
                TripData.SaveTrip();
                }

            // Both economy figures are derived from the current trip totals in settings. The
            // second one also takes the idle fuel into account.
            float AvgFE = TripData.AvgFuelEconomy(App.Settings.Data.TripDistance, App.Settings.Data.TripFuelUsed);
            float DriveFE = TripData.DriveFuelEconomy(App.Settings.Data.TripDistance, App.Settings.Data.TripFuelUsed, App.Settings.Data.TripIdleFuelUsed);

            // The report has local and UTC timestamps, then the truck, notes and VIN. It follows
            // with a current-trip section from settings and a life-to-date section from
            // TripData.TripFileData. Every line ends with a carriage return and line feed.
            TripFileText = 
                Language.Base.Date + ": " + DateTime.Now.ToString("MM/dd/yy HH:mm") + " (" + Language.Base.Local + "), " + DateTime.UtcNow.ToString("MM/dd/yy HH:mm") + " (UTC)\r\n" +
                "\r\n" +
                Language.Base.Trip_TruckNo + ": " + TruckNoEntry.Text + "\r\n" +
                Language.Base.Trip_Notes + ": " + NotesEditor.Text.Trim() + "\r\n" +
                "\r\n" +
                Language.Base.Info_VIN + ": " + Truck.VIN + "\r\n" +
                "\r\n" +
                "----- " + Language.Base.Trip_CurrentTrip + " -----\r\n" +
                "\r\n" +
                Language.Base.Trip_StartDate + ": " + Helper.FormatDate(App.Settings.Data.TripStartDate, "MM/dd/yy HH:mm") + " UTC\r\n" +
                Language.Base.Trip_Duration + ": " + Helper.FormatDuration(App.Settings.Data.TripDuration) + Helper.GetUM(Helper.UnitOfMeasures.Time) + "\r\n" +
                Language.Base.Trip_Distance + ": " + Helper.FormatNumber(App.Settings.Data.TripDistance) + Helper.GetUM(Helper.UnitOfMeasures.Distance) + "\r\n" +
                "\r\n" +
                Language.Base.Trip_DefUsed + ": " + Helper.FormatNumber(App.Settings.Data.TripDefUsed, 1) + Helper.GetUM(Helper.UnitOfMeasures.Volume) + "\r\n" +
                Language.Base.Trip_FuelUsed + ": " + Helper.FormatNumber(App.Settings.Data.TripFuelUsed, 1) + Helper.GetUM(Helper.UnitOfMeasures.Volume) + "\r\n" +
                Language.Base.Trip_IdleFuelUsed + ": " + Helper.FormatNumber(App.Settings.Data.TripIdleFuelUsed, 1) + Helper.GetUM(Helper.UnitOfMeasures.Volume) + "\r\n" +
                "\r\n" +
                Language.Base.Trip_AvgFuelEconomy + ": " + Helper.FormatNumber(AvgFE, 2) + Helper.GetUM(Helper.UnitOfMeasures.FuelEcon) + "\r\n" +
                Language.Base.Trip_YourFuelEconomy + ": " + Helper.FormatNumber(DriveFE, 2) + Helper.GetUM(Helper.UnitOfMeasures.FuelEcon) + "\r\n" +
                "\r\n" +
                "----- " + Language.Base.Trip_LifeToDate + " -----\r\n" +
                "\r\n" +
                Language.Base.Trip_Odometer + ": " + Helper.FormatNumber(TripData.TripFileData.Odometer, 1) + Helper.GetUM(Helper.UnitOfMeasures.Distance) + "\r\n" +
                Language.Base.Trip_TotalHours + ": " + Helper.FormatNumber(TripData.TripFileData.TotalHours, 1) + Helper.GetUM(Helper.UnitOfMeasures.Hours) + "\r\n" +
                Language.Base.Trip_IdleHours + ": " + Helper.FormatNumber(TripData.TripFileData.IdleHours, 1) + Helper.GetUM(Helper.UnitOfMeasures.Hours) + "\r\n" +
                "\r\n" +
                Language.Base.Trip_DefUsed + ": " + Helper.FormatNumber(TripData.TripFileData.DefUsed, 1) + Helper.GetUM(Helper.UnitOfMeasures.Volume) + "\r\n" +
                Language.Base.Trip_FuelUsed + ": " + Helper.FormatNumber(TripData.TripFileData.FuelUsed, 1) + Helper.GetUM(Helper.UnitOfMeasures.Volume) + "\r\n" +
                Language.Base.Trip_IdleFuelUsed + ": " + Helper.FormatNumber(TripData.TripFileData.IdleFuelUsed, 1) + Helper.GetUM(Helper.UnitOfMeasures.Volume) + "\r\n" +
                "\r\n";

            // This notice appears before the thread starts, so the user sees it while sending is
            // still under way.
            AppBase.Alert.ShowQuickInfoMessage(Language.Base.Trip_Emailing);

            // Sending runs off the calling thread, so the page is not held while SendMail works.
            SendEmailThread = new Thread(SendTrip);
            SendEmailThread.Start();
            }


        void SendTrip()
            {
            // The flag is set to true before every send attempt.
            Email.IsAvailable = true;
            // The recipient is the stored address. The subject combines the localized trip word
            // with the current file name text.
            Email.SendMail(AppData.Storage.Data.EmailAddress, "", "", "",
                Language.Base.Trip_Trip + " " + FileNameEntry.Text, TripFileText, "");

            // The status flags are checked in a fixed order: sent, busy, timed out. Anything else
            // counts as a failure.
            if (Email.IsSent)
                AppBase.Alert.ShowQuickSuccessMessage(Language.Base.Alert_EmailSuccess);
            else if (Email.IsBusy)
                AppBase.Alert.ShowInfoMessage(Language.Base.Alert_EmailIsBusy);
            else if (Email.IsTimedOut)
                AppBase.Alert.ShowQuickErrorMessage(Language.Base.Alert_EmailTimedOut);
            else
                AppBase.Alert.ShowQuickErrorMessage(Language.Base.Alert_EmailFailed);
            }


        private void StartTripButton_Clicked(object sender, EventArgs e)
            {
            // The page is left only when the trip actually started; on a duplicate name the user
            // stays here to change it.
            if (!StartTrip())
                return;

            // The pop is not awaited, so the handler returns before the navigation finishes.
            Navigation.PopAsync();
            }


        private void EmailTripButton_Clicked(object sender, EventArgs e)
            {
            EmailTrip();            
            }
        #endregion
        }
    }
