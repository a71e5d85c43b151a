/*
 * Lists the log files that DataLogging reports, lets the user pick one, and emails or deletes that
 * file. ShowPage builds the list wrapper that the loading and selection code use, so it must run
 * before DisplayData. DisplayData reloads the names, shows the Email and Delete buttons only when
 * files exist, and preselects the top file. SelectLogFile keeps SelectedLogFileName in step with
 * the list and clears it when the same row is picked again. Email and Delete act on that stored
 * name; a delete always reloads the list, and an email reloads it only when the DeleteLoggingFile
 * setting is on.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace FennoVan
{
    public partial class DataLogFiles : AsyncBasePage
    {
        //Private vartiables
        ListViewClass LogFilesList;
        /// <summary>
        /// Length of LogFileNames after the last reload. Zero hides both buttons, and after a
        /// delete it makes the page go back.
        /// </summary>
        int NofLogFiles;
        string[] LogFileNames;
        /// <summary>
        /// Name that Email and Delete act on. Empty means nothing is selected, and both of them
        /// then return without doing anything.
        /// </summary>
        string SelectedLogFileName = "";

        //-----------------------------------
        //DataLogFiles
        //-----------------------------------
        public DataLogFiles()
        {
            InitializeComponent();
        }

        //-----------------------------------
        //OnStart
        //-----------------------------------
        public override async Task<bool> OnStart()
        {
            if (!await base.OnStart())
                return false;

            //Set buttons blank until file is selected
            EmailButton.IsVisible = false;
            DeleteButton.IsVisible = false;


            await OnResume();

            return true;
        }


        //--------------------------------------------
        //ShowPage
        //--------------------------------------------
        public override async Task ShowPage(ContentPage ContentPage)
        {
            // The base is given this page, not the ContentPage argument.
            await base.ShowPage(this);

            //Set texts
            EmailButton.SetProperties(Language.Base.LogFiles_EmailButton );
            DeleteButton.SetProperties(Language.Base.LogFiles_DeleteButton);
            Controls.SetRowHeader(LogFilesTitle, Language.Base.LogFiles_Title, TextSizes.TextBody);

            //Set font sizes
            LogFilesList = new ListViewClass(LogFilesListView, TextSizes.TextBody);
        }

        //-----------------------------
        //ConnectData
        //-----------------------------
        public async override Task<bool> ConnectData(bool ForceMonitoring = false, bool ForceShowVehicleVIN = false, bool IsReconnectingData = false, bool IsMoreDataToConnect = true)
        {
            // The base always gets false for IsMoreDataToConnect, whatever the caller passed.
            if (!await base.ConnectData(ForceMonitoring, ForceShowVehicleVIN, IsReconnectingData, false))
                return false;

            return true;
        }

        //--------------------------------
        //DisplayData
        //--------------------------------
        public override async Task DisplayData()
        {
            ShowLogFiles();
            if (NofLogFiles == 0) 
            {
                //No files
                EmailButton.IsVisible = false;
                DeleteButton.IsVisible = false;
            }
            else 
            {
                //Show buttons 
                EmailButton.IsVisible = true;
                DeleteButton.IsVisible = true;

                //Select top file
                LogFilesList.SelectedItem = LogFileNames[0];
                // The previous name is cleared first so that this call always selects the top
                // file, even if it was already the selected one.
                SelectedLogFileName = "";
                SelectLogFile();
                
                
            }
        }

        //-------------------------------------
        //ShowLogFiles
        //-------------------------------------
        void ShowLogFiles()
        {
            // Each call reads the names again, so the list shows the current files after a delete
            // or an emailing. LogFilesList must already exist here.
            LogFileNames = DataLogging.GetLogFiles();
            NofLogFiles = LogFileNames.Length;
            LogFilesList.ItemsSource = LogFileNames;
        }

        //---------------------------------------
        //EmailLogFile
        //---------------------------------------
        async Task EmailLogFile()
        {
            if (SelectedLogFileName == "")
                return;

            if (!await CheckEmail())  
                return;

            // The page stays disabled while the send runs on a worker thread, and it is enabled
            // again whether or not the send succeeded.
            await App.DisablePage();

            // With DeleteLoggingFile on, the list is reloaded after a successful send so that it
            // matches the files that remain.
            if (await Task.Run(() => DataLogging.EmailLogFile(SelectedLogFileName)))
            {
                App.Alert.ShowQuickInfoMessage(Language.Base.Logging_Emailing);

                //Delete Log File
                if (App.Settings.Data.DeleteLoggingFile)
                    await DisplayData();
            }

            await App.EnablePage();
        }

        //---------------------------------------
        //DeleteLogFile
        //---------------------------------------
        async Task DeleteLogFile()
        {
            if (SelectedLogFileName == "")
                return;

            DataLogging.DeleteLogFile(SelectedLogFileName);
            // The reload also selects the new top file, so pressing Delete again removes the next
            // file in the list.
            await DisplayData();
    
            // Once the last file is gone there is nothing left to show, so the page returns to the
            // previous one.
            if (NofLogFiles == 0)
                await App.NavigateBack();
        }


        //----------------------------
        //LogFiles_Clicked
        //----------------------------
        void LogFiles_Clicked(object sender, EventArgs e) 
        {
            // A tap hands over to SelectLogFile, which compares the tapped row with the stored
            // name.
            SelectLogFile();
        }

        //--------------------------------
        //SelectLogFile
        //--------------------------------
        void SelectLogFile()
        {
            //Select file
            string SelectedItem = LogFilesList.SelectedItem;
            // Tapping the row that is already stored clears the selection. For example, with "a"
            // stored, tapping "a" again leaves the name empty and no row selected.
            if (SelectedItem == SelectedLogFileName)
            {
                //Unselect
                SelectedLogFileName = "";
                LogFilesList.SelectedItem = null;
                return;
            }

            //Select
            SelectedLogFileName = SelectedItem;
        }

        //--------------------------------
        //EmailButton_Clicked
        //--------------------------------
        async void EmailButton_Clicked(object sender, EventArgs e)
        {
            // Event handlers must be async void, so the work itself is done in EmailLogFile.
            await EmailLogFile();
        }

        //--------------------------------
        //DeleteButton_Clicked
        //--------------------------------
        async void DeleteButton_Clicked(object sender, EventArgs e)
        {
            await DeleteLogFile();
        }
    }
}
