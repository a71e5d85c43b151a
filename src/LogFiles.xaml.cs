/*
 * Lists up to twenty log files in fixed label slots, in the reverse of the order returned by
 * DataLogging.GetLogFiles, and lets the user tap one to select it and then email or delete it.
 * DisplayData runs on every OnResume and after each delete; it calls ShowLogFiles, which refills
 * LogFileNames through GetLogFiles, repaints the labels and selects the first row. Button
 * visibility depends on the file count and on the validated-email flag. The tap handlers, the
 * email action and the delete action all share SelectedLogFileIndex, and emailing runs on its own
 * thread.
 */
using System;
using Xamarin.Forms;
using System.Threading;

namespace FennoVan
{
    public partial class LogFiles : BasePage
    {
        /// <summary>
        /// Sizes both arrays and matches the twenty LogFileNText labels wired into LogFileNamesText
        /// in InitializeComponents.
        /// </summary>
        const int MaxLogFiles = 20;
        int NofLogFiles;
        /// <summary>
        /// A value of -1 means no row is highlighted, and SelectLogFile then skips clearing an old
        /// highlight.
        /// </summary>
        int SelectedLogFileIndex = -1;
        /// <summary>
        /// An empty string marks an unused slot, and ShowLogFiles hides the label for that slot.
        /// </summary>
        string[] LogFileNames = new string[MaxLogFiles];
        Label[] LogFileNamesText = new Label[MaxLogFiles];
        /// <summary>
        /// Replaced by a new thread on every email click.
        /// </summary>
        private Thread SendEmailThread;


        public LogFiles ()
		{
			InitializeComponent ();
            InitializeComponents();

            // Both buttons stay hidden until DisplayData knows whether any files exist.
            EmailButton.IsVisible = false;
            DeleteButton.IsVisible = false;
        }

        protected internal override void InitializeComponents()
        {
            InitializeComponents(this, App.Pages.LogFiles);
            ShowNavBar(NavLayout);

            ControlsBase.SetButton(EmailButton, Language.Base.LogFiles_EmailButton, ButtonColors.Blue, 30);
            ControlsBase.SetButton(DeleteButton, Language.Base.LogFiles_DeleteButton, ButtonColors.Red, 30);
            ControlsBase.SetRowHeader(LogFilesTitle, Language.Base.LogFiles_Title, TextSizes.TextBody);
            ControlsBase.SetRowText(LogFile1Text, TextSizes.TextBody);
            ControlsBase.SetRowText(LogFile2Text, TextSizes.TextBody);
            ControlsBase.SetRowText(LogFile3Text, TextSizes.TextBody);
            ControlsBase.SetRowText(LogFile4Text, TextSizes.TextBody);
            ControlsBase.SetRowText(LogFile5Text, TextSizes.TextBody);
            ControlsBase.SetRowText(LogFile6Text, TextSizes.TextBody);
            ControlsBase.SetRowText(LogFile7Text, TextSizes.TextBody);
            ControlsBase.SetRowText(LogFile8Text, TextSizes.TextBody);
            ControlsBase.SetRowText(LogFile9Text, TextSizes.TextBody);
            ControlsBase.SetRowText(LogFile10Text, TextSizes.TextBody);
            ControlsBase.SetRowText(LogFile11Text, TextSizes.TextBody);
            ControlsBase.SetRowText(LogFile12Text, TextSizes.TextBody);
            ControlsBase.SetRowText(LogFile13Text, TextSizes.TextBody);
            ControlsBase.SetRowText(LogFile14Text, TextSizes.TextBody);
            ControlsBase.SetRowText(LogFile15Text, TextSizes.TextBody);
            ControlsBase.SetRowText(LogFile16Text, TextSizes.TextBody);
            ControlsBase.SetRowText(LogFile17Text, TextSizes.TextBody);
            ControlsBase.SetRowText(LogFile18Text, TextSizes.TextBody);
            ControlsBase.SetRowText(LogFile19Text, TextSizes.TextBody);
            ControlsBase.SetRowText(LogFile20Text, TextSizes.TextBody);
            // Lets the loops and SelectLogFile reach a label by slot index; the order must match
            // the indexes passed by the LogFileN_Clicked handlers.
            LogFileNamesText[0] = LogFile1Text;
            LogFileNamesText[1] = LogFile2Text;
            LogFileNamesText[2] = LogFile3Text;
            LogFileNamesText[3] = LogFile4Text;
            LogFileNamesText[4] = LogFile5Text;
            LogFileNamesText[5] = LogFile6Text;
            LogFileNamesText[6] = LogFile7Text;
            LogFileNamesText[7] = LogFile8Text;
            LogFileNamesText[8] = LogFile9Text;
            LogFileNamesText[9] = LogFile10Text;
            LogFileNamesText[10] = LogFile11Text;
            LogFileNamesText[11] = LogFile12Text;
            LogFileNamesText[12] = LogFile13Text;
            LogFileNamesText[13] = LogFile14Text;
            LogFileNamesText[14] = LogFile15Text;
            LogFileNamesText[15] = LogFile16Text;
            LogFileNamesText[16] = LogFile17Text;
            LogFileNamesText[17] = LogFile18Text;
            LogFileNamesText[18] = LogFile19Text;
            LogFileNamesText[19] = LogFile20Text;

            // This check is repeated in DisplayData on every resume, so validating the address
            // later is picked up there.
            if (AppData.Storage.Data.EmailAddressValidated == false)
                EmailButton.IsVisible = false;

            // A non-empty validation message is shown to the user as an alert.
            string Message = Email.GetValidationMessage();
            if (Message != "")
                AppBase.Alert.ShowAlert(Message);
        }

        protected internal override void OnResume()
        {
            base.OnResume();

            OnGestureDetector.SwipeLeft = GesturesBase.SwipesLeft.LogFiles;

            // Refreshes the list on each resume, so files created or removed while the page was
            // away are reflected.
            DisplayData();
        }

        protected internal override void ConnectData()
        {
            base.ConnectData();
            MonitorFaults();
        }

        private void DisplayData()
        {
            ShowLogFiles();

            // With no files there is no selection, and hiding both buttons keeps their handlers
            // from indexing with SelectedLogFileIndex -1.
            if (NofLogFiles == 0)
            {
                EmailButton.IsVisible = false;
                DeleteButton.IsVisible = false;
            }
            else
            {
                if (AppData.Storage.Data.EmailAddressValidated == false)
                    EmailButton.IsVisible = false;
                else
                    EmailButton.IsVisible = true;
                DeleteButton.IsVisible = true;
            }
        }

        private void ShowLogFiles()
        {
            GetLogFiles();

            for (int Index = 0; Index < MaxLogFiles; Index++)
            {
                // Empty names belong to unused slots, so those labels are blanked and hidden.
                if (LogFileNames[Index] == "")
                {
                    LogFileNamesText[Index].Text = "";
                    LogFileNamesText[Index].IsVisible = false;
                }
                else
                {
                    LogFileNamesText[Index].Text = LogFileNames[Index];
                    LogFileNamesText[Index].IsVisible = true;
                }
                // Every row's highlight is cleared here; the reset to -1 below then stops
                // SelectLogFile from clearing the highlight a second time.
                LogFileNamesText[Index].BackgroundColor = AppBase.BackgroundColor;
            }

            SelectedLogFileIndex = -1;

            // Selecting row 0 gives Email and Delete a target whenever they are visible.
            if (NofLogFiles > 0)
                SelectLogFile(0);
        }

        private void GetLogFiles()
        {
            string[] Files = DataLogging.GetLogFiles();
            // NofLogFiles holds the full count, even above MaxLogFiles; DisplayData only compares
            // it with zero.
            NofLogFiles = Files.Length;
            // FileIndex walks the returned array backwards. For example, files [a, b, c] give
            // LogFileNames [c, b, a, "", ...]. With 25 files, slots 0 to 19 take Files[24] down to
            // Files[5].
            int FileIndex = NofLogFiles - 1;
            for (int LogFileIndex = 0; LogFileIndex < MaxLogFiles; LogFileIndex++)
            {
                // Past the real files FileIndex goes negative, but it is only read while
                // LogFileIndex < NofLogFiles.
                if (LogFileIndex < NofLogFiles)
                    LogFileNames[LogFileIndex] = Files[FileIndex].Replace(".csv", "");
                else
                    LogFileNames[LogFileIndex] = "";
                FileIndex--;
            }
        }

        private void SelectLogFile(int Index)
        {
            // Only the previous row is restored, so at most one label carries the selected colour.
            if (SelectedLogFileIndex >= 0)
                LogFileNamesText[SelectedLogFileIndex].BackgroundColor = AppBase.BackgroundColor;
            LogFileNamesText[Index].BackgroundColor = DataColor.Selected;
            SelectedLogFileIndex = Index;
        }

        private void LogFile1_Clicked(object sender, EventArgs e)
        {
            LogFiles_Clicked(0);
        }

        private void LogFile2_Clicked(object sender, EventArgs e)
        {
            LogFiles_Clicked(1);
        }

        private void LogFile3_Clicked(object sender, EventArgs e)
        {
            LogFiles_Clicked(2);
        }

        private void LogFile4_Clicked(object sender, EventArgs e)
        {
            LogFiles_Clicked(3);
        }

        private void LogFile5_Clicked(object sender, EventArgs e)
        {
            LogFiles_Clicked(4);
        }

        private void LogFile6_Clicked(object sender, EventArgs e)
        {
            LogFiles_Clicked(5);
        }

        private void LogFile7_Clicked(object sender, EventArgs e)
        {
            LogFiles_Clicked(6);
        }

        private void LogFile8_Clicked(object sender, EventArgs e)
        {
            LogFiles_Clicked(7);
        }

        private void LogFile9_Clicked(object sender, EventArgs e)
        {
            LogFiles_Clicked(8);
        }

        private void LogFile10_Clicked(object sender, EventArgs e)
        {
            LogFiles_Clicked(9);
        }

        private void LogFile11_Clicked(object sender, EventArgs e)
        {
            LogFiles_Clicked(10);
        }
        private void LogFile12_Clicked(object sender, EventArgs e)
        {
            LogFiles_Clicked(11);
        }
        private void LogFile13_Clicked(object sender, EventArgs e)
        {
            LogFiles_Clicked(12);
        }
        private void LogFile14_Clicked(object sender, EventArgs e)
        {
            LogFiles_Clicked(13);
        }
        private void LogFile15_Clicked(object sender, EventArgs e)
        {
            LogFiles_Clicked(14);
        }
        private void LogFile16_Clicked(object sender, EventArgs e)
        {
            LogFiles_Clicked(15);
        }
        private void LogFile17_Clicked(object sender, EventArgs e)
        {
            LogFiles_Clicked(16);
        }
        private void LogFile18_Clicked(object sender, EventArgs e)
        {
            LogFiles_Clicked(17);
        }
        private void LogFile19_Clicked(object sender, EventArgs e)
        {
            LogFiles_Clicked(18);
        }
        private void LogFile20_Clicked(object sender, EventArgs e)
        {
            LogFiles_Clicked(19);
        }

        /// <summary>
        /// All twenty tap handlers route here; a tap only changes the highlight and the stored
        /// index.
        /// </summary>
        private void LogFiles_Clicked(int Index)
        {
            SelectLogFile(Index);
        }

        private void EmailButton_Clicked(object sender, EventArgs e)
        {
            // The message appears at once, before the send starts, so the UI is not held up while
            // the file is emailed.
            AppBase.Alert.ShowQuickInfoMessage(Language.Base.Logging_Emailing);
            SendEmailThread = new Thread(new ThreadStart(SendLogFile));
            SendEmailThread.Start();
        }

        private void SendLogFile()
        {
            // The index is read when the thread runs, not at click time, and the name is passed
            // without its ".csv" suffix.
            DataLogging.EmailLogFile(LogFileNames[SelectedLogFileIndex]);
        }

        private void DeleteButton_Clicked(object sender, EventArgs e)
        {
            // The file is deleted by its displayed name, and DisplayData then re-reads the list,
            // selects row 0 again or hides both buttons if no files remain.
            DataLogging.DeleteLogFile(LogFileNames[SelectedLogFileIndex]);
            AppBase.Alert.ShowQuickSuccessMessage(Language.Base.LogFiles_Deleted);
            DisplayData();
        }
    }
}
