/*
 * Shows a splash and start-up page that prepares the app, then either opens the previously
 * selected app variant or lets the user pick one. Once the page first gets a real size, a timer
 * starts StartApp on the main thread. StartApp asks for permissions, backs up and loads the
 * settings, and calls Navigate when an app is already installed. Navigate records the choice, runs
 * migration and CheckAppMigration, then replaces this page with the Setup page. Any failure during
 * start-up switches the page to an error view whose button closes the app.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace FennoVan
{
    public partial class SetupApp : ContentPage
    {
        private const string InitializingText = "Initializing ...";
        /// <summary>
        /// Stays null until the first sized layout creates it, which keeps start-up from being
        /// scheduled twice.
        /// </summary>
        private Timer StartTimer;
        /// <summary>
        /// Set in StartApp before the settings are loaded, and read later by CheckAppMigration.
        /// </summary>
        private bool SettingsExist;
        
        public SetupApp()
        {
            ClassId = App.ClassId(App.Pages.SetupApp);
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            // English is set before ShowPage so the Language.Base strings it reads are English.
            App.SetLanguage(Languages.English);
            ShowPage();
        }

        protected override void OnSizeAllocated(double Width, double Height)
        {
            base.OnSizeAllocated(Width, Height);
            // Layout passes can report zero or negative sizes before the page is measured, and
            // these are ignored.
            if (Width <= 0 || Height <= 0) return;
            // This runs only once, while the left padding is still zero and no timer exists. For
            // example, a width of 800 gives a left padding of 200.
            if (AppSelectLayout.Padding.Left == 0 && StartTimer == null)
            {
                double Padding = 0;
                Padding = Width / 4;
                AppSelectLayout.Padding = new Thickness(Padding, 20, 0, 0);
                StartTimer ??= new Timer(StartAppAsync);
                Helper.StartTimer(ref StartTimer, 100, true);
            }
        }
        
        void StartAppAsync(object sender)
        {
            // A System.Threading.Timer callback runs on a pool thread, and StartApp changes UI
            // elements, so the work is moved to the main thread.
            MainThread.BeginInvokeOnMainThread(async () => { await StartApp(); });
        }

        private void ShowPage()
        {
            SplashImage.Source = "logoSplash.png";
            SplashImage.Aspect = Aspect.AspectFit;
            SplashImage.BackgroundColor = Color.White;
            
            InitializeLayout.IsVisible = true;
            InitializingLabel.Text = Language.Base.Startup_Initializing;
            InitializingLabel.FontSize = 30;
            InitializingLabel.TextColor = Color.Black;

            AppSelectLabel.Text = Language.Base.Startup_AppSelection;
            AppSelectLabel.FontSize = 18;
            AppSelectLabel.TextColor = Color.Blue;

            AppSelect1.Content = Language.Base.Startup_AppTrucks;
            AppSelect1.FontSize = 18;
            AppSelect1.TextColor = Color.Green;

            AppSelect2.Content = Language.Base.Startup_AppYachts;
            AppSelect2.FontSize = 18;
            AppSelect2.TextColor = Color.Green;

            AppSelect3.Content = Language.Base.Startup_AppMotorhomes;
            AppSelect3.FontSize = 18;
            AppSelect3.TextColor = Color.Green;

            AppSelect4.Content = Language.Base.Startup_AppFirefighters;
            AppSelect4.FontSize = 18;
            AppSelect4.TextColor = Color.Green;
            AppSelect4.IsVisible = false;
        }
        
        public async Task StartApp()
        {
            try
            {
                App.Initialize(this);
                Title = App.Title;
                await App.RequestNotificationPermission();
                // A refusal throws into the catch below, which shows the error view rather than
                // continuing without storage.
                if (!await App.RequestStoragePermissions())
                    throw new Exception("User declined storage permission");
                await App.InitializeAppPath();

                var FileName = "AppSettings.xml";
                SettingsExist = Helper.FileExists(App.AppPath, FileName);
                // Checked before the settings are loaded, so SettingsExist shows whether this is a
                // fresh install. AppSettings.xml and Dash.xml are copied to .bak before Initialize
                // reads them.
                if (SettingsExist)
                {
                    var FileName2 = "Dash.xml";
                    Helper.CopyFile(App.AppPath, FileName, FileName + ".bak");
                    Helper.CopyFile(App.AppPath, FileName2, FileName2 + ".bak");
                }
                App.Settings = new AppSettingsXml(App.AppPath);
                await App.Settings.Initialize(true);

                EventLog.Open();
                // Only an installed app with a concrete selection, not Apps.Apps, skips the manual
                // choice.
                if (App.Settings.Data.IsAppInstalled && (App.Settings.Data.SelectedApp != Apps.Apps))
                {
                    InitializeLayout.IsVisible = true;
                    await Navigate(App.Settings.Data.SelectedApp);
                }
                // This is also reached when Navigate returns early, so the selection list becomes
                // visible.
                InitializeLayout.IsVisible = false;
                SplashLayout.IsVisible = true;
                AppSelectLayout.IsVisible = true;
            }
            catch (Exception E)
            {
                // Logging has its own try because EventLog may be what failed, and a second
                // failure must not stop the error view from showing.
                try
                {
                    EventLog.Open();
                    EventLog.LogMessage("SetupApp StartApp", E);
                }
                catch
                {
                }

                var Title = Language.Base.Startup_AppSystemError + "support@company.example.";
                var Message = Helper.GetExceptionMessage("SetupApp StartApp", E);
                MainLayout.IsVisible = false;
                SystemErrorTitle.Text = Title;
                SystemErrorMessage.Text = Message;
                SystemErrorLayout.IsVisible = true;
                ErrorButtonLayout.IsVisible = true;
            }
        }
        
        /// <summary>
        /// The Setup page is pushed before this page is removed, so the stack is never empty and
        /// back navigation cannot return here.
        /// </summary>
        private async Task Navigate(Apps SelectedApp)
        {
            App.FennoVanApp = SelectedApp;
            App.Settings.Data.SelectedApp = SelectedApp;
            await DalleLor.DeviceHelper.MigrateApp(SelectedApp);
            if (!await CheckAppMigration())
                return;

            await Navigation.PushAsync(App.CreatePage(App.Pages.Setup), false);
            Navigation.RemovePage(this);            
        }
        
        private async Task<bool> CheckAppMigration()
        {
            // Only an existing install can fail migration. Answering yes kills the app and returns
            // false, while answering no continues with true.
            if (SettingsExist && App.IsInvalidMigratedApp)
            {
                EventLog.LogMessage("App Migration Failed (version too old).");
                // The #FennoVanApp# placeholder in the message is replaced with App.Name.
                if (await App.Alert.ShowConfirmAlertYesNo(Language.Base.Alert_MigrationTitle, Language.Base.Alert_MigrationFailed.Replace("#FennoVanApp#", App.Name)))
                {
                    await App.KillMe();
                    return false;
                }
            }
            return true;
        }

        private async void AppSelect1_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            await Navigate(Apps.Trucks);
        }

        private async void AppSelect2_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            await Navigate(Apps.Yachts);
        }

        private async void AppSelect3_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            await Navigate(Apps.Motorhomes);
        }

        private async void AppSelect4_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            await Navigate(Apps.Firefighters);
        }

        /// <summary>
        /// This button appears only in the error view set up by StartApp's catch block.
        /// </summary>
        private async void ErrorButton_OnClicked(object sender, EventArgs e)
        {
            await App.KillApplication();
        }        
    }
}
