/*
 * Backs a page that saves the currently selected truck fault as a text report, lists up to ten
 * saved reports, and emails or deletes them. GetFaultFiles reads the folder into FaultFileNames,
 * ShowFaultFiles copies those names into ten fixed labels, and SelectedFaultFileIndex records
 * which label is highlighted, where -1 means none. The selection decides what Email sends: the
 * saved file if a row is selected, otherwise a freshly built FaultText. Typing in any entry drops
 * the row selection, and Save and Delete rebuild the list and reselect the first row.
 */
using System;
using System.IO;
using System.Threading;
using Xamarin.Forms;

namespace FennoVan
{
    public partial class FaultSave : BasePage
    {
	    /// <summary>
	    /// Sizes both per-row arrays and must match the ten FaultFileN labels and click handlers
	    /// wired in InitializeComponents.
	    /// </summary>
	    private const int MaxFaultFiles = 10;
        private string FileExt = ".txt";
        private string FolderPath = Path.Combine(AppData.AppPath, "Faults");
        /// <summary>
        /// Counts every file the helper returned, so it can exceed MaxFaultFiles even though only
        /// ten rows are shown.
        /// </summary>
        private int NofFaultFiles;
        private Label[] FaultFileNamesText = new Label[MaxFaultFiles];
        /// <summary>
        /// Index into FaultFileNamesText and FaultFileNames of the highlighted row; -1 means no row
        /// is selected.
        /// </summary>
        private int SelectedFaultFileIndex = -1;
        /// <summary>
        /// Holds the entry's original color, captured in InitializeComponents before ShowData
        /// paints it with the selection color, so SelectFaultFile can restore it.
        /// </summary>
        private Color FileNameEntryBackColor;
        private string[] FaultFileNames = new string[MaxFaultFiles];
        private Thread SendEmailThread;

        public FaultSave()
		{
			// InitializeComponent must run first so the XAML controls exist before
			// InitializeComponents and ShowData use them.
			InitializeComponent();
			
            InitializeComponents();
            ShowData();
		}

 	    protected internal override void InitializeComponents()
	    {
		    base.InitializeComponents(this, App.Pages.FaultSave);
            ShowNavBar(NavLayout);

            ControlsBase.SetRowHeader(FaultSaveTitle, Language.Base.Faults_SaveTitle, TextSizes.TextBody, 27);
            ControlsBase.SetRowTitle(FileNameTitle, Language.Base.Faults_FileName, TextSizes.TextBody);
            ControlsBase.SetRowTitle(TruckNoTitle, Language.Base.Faults_TruckNo, TextSizes.TextBody);
            ControlsBase.SetRowTitle(NotesTitle, Language.Base.Faults_Notes, TextSizes.TextBody);
            ControlsBase.SetRowEntry(FileNameEntry, "");
            ControlsBase.SetRowEntry(TruckNoEntry, "");
            ControlsBase.SetRowEditor(NotesEditor, "");

            ControlsBase.SetRowHeader(FaultFilesTitle, Language.Base.Faults_Files, TextSizes.TextBody);

            ControlsBase.SetRowText(FaultFile1Text, TextSizes.TextBody);
            ControlsBase.SetRowText(FaultFile2Text, TextSizes.TextBody);
            ControlsBase.SetRowText(FaultFile3Text, TextSizes.TextBody);
            ControlsBase.SetRowText(FaultFile4Text, TextSizes.TextBody);
            ControlsBase.SetRowText(FaultFile5Text, TextSizes.TextBody);
            ControlsBase.SetRowText(FaultFile6Text, TextSizes.TextBody);
            ControlsBase.SetRowText(FaultFile7Text, TextSizes.TextBody);
            ControlsBase.SetRowText(FaultFile8Text, TextSizes.TextBody);
            ControlsBase.SetRowText(FaultFile9Text, TextSizes.TextBody);
            ControlsBase.SetRowText(FaultFile10Text, TextSizes.TextBody);

            // Array order defines the row index used by FaultFiles_Clicked, so label N must sit at
            // index N-1.
            FaultFileNamesText[0] = FaultFile1Text;
            FaultFileNamesText[1] = FaultFile2Text;
            FaultFileNamesText[2] = FaultFile3Text;
            FaultFileNamesText[3] = FaultFile4Text;
            FaultFileNamesText[4] = FaultFile5Text;
            FaultFileNamesText[5] = FaultFile6Text;
            FaultFileNamesText[6] = FaultFile7Text;
            FaultFileNamesText[7] = FaultFile8Text;
            FaultFileNamesText[8] = FaultFile9Text;
            FaultFileNamesText[9] = FaultFile10Text;

            ControlsBase.SetButton(SaveButton, Language.Base.Faults_SaveButton, ButtonColors.Green, 30);
			ControlsBase.SetButton(EmailButton, Language.Base.Faults_EmailButton, ButtonColors.Blue, 30);
			ControlsBase.SetButton(DeleteButton, Language.Base.Faults_DeleteButton, ButtonColors.Red, 30);

            // The Email button starts hidden without a validated address, and nothing on this page
            // shows it again later.
            if (!AppData.Storage.Data.EmailAddressValidated)
            { EmailButton.IsVisible = false; }

            string msg = Email.GetValidationMessage();
            if (msg != "") { AppBase.Alert.ShowAlert(msg); }

            // Any edit or completion in the three inputs routes to SelectFileName, which switches
            // the page from file mode to current-fault mode.
            FileNameEntry.TextChanged += SelectFileName;
            TruckNoEntry.TextChanged += SelectFileName;
            NotesEditor.TextChanged += SelectFileName;

            FileNameEntry.Completed += SelectFileName;
            TruckNoEntry.Completed += SelectFileName;
            NotesEditor.Completed += SelectFileName;

            FileNameEntryBackColor = FileNameEntry.BackgroundColor;
	    }

        protected internal override void OnResume()
		{
            base.OnResume();
            OnGestureDetector.SwipeLeft = GesturesBase.SwipesLeft.FaultSave;
        }

        protected internal override void ConnectData()
        {
            base.ConnectData();
            MonitorFaults();
        }

        /// <summary>
        /// Editing and saving are only possible while Faults.SelectedFault is set; otherwise the
        /// inputs are disabled and the file name is cleared.
        /// </summary>
        void ShowData()
        {
            ShowFaultFiles();

            if (Faults.SelectedFault == null)
            {
                SaveButton.IsVisible = false;
                FileNameEntry.Text = "";
                FileNameEntry.IsEnabled = false;
                TruckNoEntry.IsEnabled = false;
                NotesEditor.IsEnabled = false;
            }
            else
            {
                SaveButton.IsVisible = true;
                // Default name is the UTC time in yyyyMMdd-HHmm form, highlighted to show that
                // Email will send the current fault.
                FileNameEntry.Text = DateTime.UtcNow.ToString("yyyyMMdd-HHmm");
                FileNameEntry.BackgroundColor = DataColor.Selected;
                FileNameEntry.IsEnabled = true;
                TruckNoEntry.IsEnabled = true;
                NotesEditor.IsEnabled = true;
            }
        }

        /// <summary>
        /// Clearing SelectedFaultFileIndex here means any earlier row selection is discarded on
        /// each refresh.
        /// </summary>
        void ShowFaultFiles()
        {
            GetFaultFiles();

            for (int i = 0; i < MaxFaultFiles; i++)
            {
                if (FaultFileNames[i] == "")
                {
                    FaultFileNamesText[i].Text = "";
                    FaultFileNamesText[i].IsVisible = false;
                }
                else
                {
                    FaultFileNamesText[i].Text = FaultFileNames[i];
                    FaultFileNamesText[i].IsVisible = true;
                }

                FaultFileNamesText[i].BackgroundColor = AppBase.BackgroundColor;
            }
            SelectedFaultFileIndex = -1;

            // With no current fault, the first saved file is auto-selected so Email and Delete
            // have a target; with a fault, no row is selected and Delete is hidden.
            if (NofFaultFiles > 0 && Faults.SelectedFault == null)
            { SelectFaultFile(0); }
            else
            { DeleteButton.IsVisible = false; }
            
            // Email is hidden only when there is neither a saved file nor a current fault to send.
            if (NofFaultFiles == 0 && Faults.SelectedFault == null)
            { EmailButton.IsVisible = false; }          
        }

        /// <summary>
        /// Fills the slots in reverse of the helper's order: files a, b, c become c, b, a followed
        /// by seven empty strings. With more than ten files, only the last ten returned are kept.
        /// </summary>
        void GetFaultFiles()
        {
            string[] files = Helper.GetFileNames(FolderPath);
            NofFaultFiles = files.Length;

            int Index = NofFaultFiles - 1;
            for (int i = 0; i < MaxFaultFiles; i++)
            {
                if (i < NofFaultFiles)
                { FaultFileNames[i] = files[Index].Replace(FileExt, ""); }
                else
                { FaultFileNames[i] = ""; }                              

                // Index keeps decreasing past the last file, but it is only read while i is below
                // NofFaultFiles.
                Index--;
            }
        }

        /// <summary>
        /// Callers must pass an index in 0..9; the previous highlight is cleared first so only one
        /// row is ever highlighted.
        /// </summary>
        void SelectFaultFile(int Index)
        {
            if (SelectedFaultFileIndex >= 0)
            { FaultFileNamesText[SelectedFaultFileIndex].BackgroundColor = AppBase.BackgroundColor; }

            // Restores the file name entry to its normal color so it no longer looks like the send
            // target.
            if (Faults.SelectedFault != null)
            { FileNameEntry.BackgroundColor = FileNameEntryBackColor; }

            FaultFileNamesText[Index].BackgroundColor = DataColor.Selected;
            SelectedFaultFileIndex = Index;

            DeleteButton.IsVisible = true;
        }

        void SaveFaultFile()
        {
            // The saved name is the trimmed entry text plus .txt, written in the same folder that
            // GetFaultFiles lists.
            Helper.WriteFile(FolderPath, FileNameEntry.Text.Trim() + ".txt", FaultText);
        }

        void DeleteFaultFile()
        {
            // Relies on SelectedFaultFileIndex being a valid row; the Delete button is only
            // visible while one is selected.
            string FileName = FaultFileNames[SelectedFaultFileIndex];
            Helper.DeleteFile(FolderPath, FileName + FileExt);
        }

        /// <summary>
        /// Sends the live report built by FaultText, using the trimmed file name in the subject.
        /// </summary>
        void EmailFault()
        {
            Email.IsAvailable = true;
            Email.SendMail(AppData.Storage.Data.EmailAddress, "", "", "",
                Language.Base.Faults_Fault + " " + FileNameEntry.Text.Trim(), FaultText, "");
        }

        /// <summary>
        /// Reads the saved report back from disk and sends it, using the row's name in the subject.
        /// </summary>
        void EmailFaultFile()
        {
            Email.IsAvailable = true;
            string FileName = FaultFileNames[SelectedFaultFileIndex];
            string FileText = Helper.ReadFile(FolderPath, FileName + FileExt);
            Email.SendMail(AppData.Storage.Data.EmailAddress, "", "", "",
                Language.Base.Faults_Fault + " " + FileName, FileText, "");
        }

        /// <summary>
        /// Builds the report each time it is read, so it reflects the current inputs and fault; it
        /// dereferences Faults.SelectedFault and so needs a selected fault. Times are given in both
        /// local time and UTC, and coolant temperature and boost pressure are rounded to two
        /// places.
        /// </summary>
        string FaultText
        {
            get
            {
                return Language.Base.Date + ": " + DateTime.Now.ToString("MM/dd/yy HH:mm") + " (" + Language.Base.Local + "), "
                                                 + DateTime.UtcNow.ToString("MM/dd/yy HH:mm") + " (UTC)" + "\r\n\r\n" +
                    Language.Base.Faults_TruckNo + ": " + TruckNoEntry.Text.Trim() + "\r\n" +
                    Language.Base.Faults_Notes + ": " + NotesEditor.Text.Trim() + "\r\n\r\n" +
                    Language.Base.Info_VIN + ": " + Truck.VIN + "\r\n" +
                    Language.Base.Info_SerialNo + ": " + Truck.Engine.SerialNo + "\r\n\r\n" +

                    Language.Base.Faults_FaultCode + " " + Faults.SelectedFault.Code + "\r\n" +
                    Language.Base.Faults_Source + ": " + Faults.SelectedFault.Source + "-" + Faults.SelectedFault.SourceDescription + "\r\n" +
                    Language.Base.Faults_SPN + ": " + Faults.SelectedFault.SPN + "\r\n" +
                    Language.Base.Faults_FMI + ": " + Faults.SelectedFault.FMI + "\r\n" +
                    Language.Base.Faults_Lamp + ": " + FaultCodes.LampDescription(Faults.SelectedFault.LampType) + "\r\n" +
                    Language.Base.Faults_Occurrence + ": " + Faults.SelectedFault.Occurrence + "\r\n" +
                    Language.Base.Faults_Desc + ": " + FaultCodes.FaultDescription(Faults.SelectedFault) + "\r\n\r\n" +

                    Language.Base.Faults_FreezeFrame + " -\r\n" +
                    Language.Base.Faults_RPM + ": " + Fault.RPM + "\r\n" +
                    Language.Base.Faults_Speed + ": " + Fault.Speed + "\r\n" +
                    Language.Base.Faults_Temp + ": " + Helper.Round(Fault.CoolantTemp, 2) + "\r\n" +
                    Language.Base.Faults_Load + ": " + Fault.PctLoad + "\r\n" +
                    Language.Base.Faults_Boost + ": " + Helper.Round(Fault.BoostPressure, 2) + "\r\n" +
                    Language.Base.Faults_Torque + ": " + Fault.TorqueMode + "\r\n";
            }
        }

        /// <summary>
        /// Clearing the row selection here makes SendFaults take the EmailFault path for the
        /// current fault.
        /// </summary>
        void SelectFileName(object sender, EventArgs e)
        {
            if(SelectedFaultFileIndex >= 0)
            {
                FaultFileNamesText[SelectedFaultFileIndex].BackgroundColor = AppBase.BackgroundColor;
                SelectedFaultFileIndex = -1;
                DeleteButton.IsVisible = false;
            }

            FileNameEntry.BackgroundColor = DataColor.Selected;
        }

        void FaultFile1_Clicked(object sender, EventArgs e)
        { FaultFiles_Clicked(0); }

        void FaultFile2_Clicked(object sender, EventArgs e)
        { FaultFiles_Clicked(1); }

        void FaultFile3_Clicked(object sender, EventArgs e)
        { FaultFiles_Clicked(2); }

        void FaultFile4_Clicked(object sender, EventArgs e)
        { FaultFiles_Clicked(3); }

        void FaultFile5_Clicked(object sender, EventArgs e)
        { FaultFiles_Clicked(4); }

        void FaultFile6_Clicked(object sender, EventArgs e)
        { FaultFiles_Clicked(5); }

        void FaultFile7_Clicked(object sender, EventArgs e)
        { FaultFiles_Clicked(6); }

        void FaultFile8_Clicked(object sender, EventArgs e)
        { FaultFiles_Clicked(7); }

        void FaultFile9_Clicked(object sender, EventArgs e)
        { FaultFiles_Clicked(8); }

        void FaultFile10_Clicked(object sender, EventArgs e)
        { FaultFiles_Clicked(9); }

        void FaultFiles_Clicked(int Index)
        {
            SelectFaultFile(Index);
        }

        /// <summary>
        /// An empty or whitespace-only file name silently cancels the save.
        /// </summary>
        void SaveButton_Clicked(object sender, EventArgs e)
        {
            if (App.IsDemoMode)
            { AppBase.Alert.ShowDemoFeatureWarning(); }
            else
            {
                if(FileNameEntry.Text.Trim() == "")
                { return; }

                SaveFaultFile();
                AppBase.Alert.ShowQuickSuccessMessage(Language.Base.Faults_Saved);
                // After the save the list is rebuilt, and the first row, which GetFaultFiles fills
                // from the last name the helper returns, is highlighted.
                ShowFaultFiles();
                SelectFaultFile(0);
            }
        }

        void EmailButton_Clicked(object sender, EventArgs e)
        {
			if (App.IsDemoMode)
			{ AppBase.Alert.ShowDemoFeatureWarning(); }
			else
            {
                // Returns when there is neither a selected row nor a file name to use as the
                // subject of the current fault.
                if(SelectedFaultFileIndex == -1 && FileNameEntry.Text.Trim() == "")
                { return; }

                AppBase.Alert.ShowQuickInfoMessage(Language.Base.Faults_Emailing);

                // Sending runs on a background thread; SendFaults reads SelectedFaultFileIndex
                // when the thread runs, not when the button was pressed.
                SendEmailThread = new Thread(SendFaults);
                SendEmailThread.Start();
            }
		}

        void SendFaults()
        {
			if (SelectedFaultFileIndex == -1)
            { EmailFault(); }
            else
            { EmailFaultFile(); }

			// The result is reported by checking the Email flags in priority order: sent, then
			// busy, then timed out, and otherwise failure.
			if (Email.IsSent)
			{ AppBase.Alert.ShowQuickSuccessMessage(Language.Base.Alert_EmailSuccess); }
			else if (Email.IsBusy)
			{ AppBase.Alert.ShowInfoMessage(Language.Base.Alert_EmailIsBusy); }
			else if (Email.IsTimedOut)
			{ AppBase.Alert.ShowQuickErrorMessage(Language.Base.Alert_EmailTimedOut); }
			else
			{ AppBase.Alert.ShowQuickErrorMessage(Language.Base.Alert_EmailFailed); }
        }

        void DeleteButton_Clicked(object sender, EventArgs e)
        {
			if (App.IsDemoMode)
			{ AppBase.Alert.ShowDemoFeatureWarning(); }
			else
			{
				DeleteFaultFile();
				AppBase.Alert.ShowQuickSuccessMessage(Language.Base.Faults_Deleted);
				// ShowFaultFiles already selects row 0 when there is no current fault; this call
				// also selects it while a fault is selected, provided any files remain.
				ShowFaultFiles();
				if(NofFaultFiles > 0)
				{ SelectFaultFile(0); }
			}
        }
    }
}
