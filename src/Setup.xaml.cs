/*
 * Shows a splash image and measures a hidden label and button, then runs startup once the page
 * first gets a real size. A timer fires StartAppAsync, which calls StartApp on the main thread.
 * StartApp initializes the app's services in sequence, applies pending settings changes and
 * requests permissions, then replaces this page with SetupGauges. Settings changes collected along
 * the way mark the settings as updated only at the end. Any exception shows an error panel
 * instead, whose button ends the application.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using DalleLor;

namespace FennoVan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Setup : ContentPage
    {
        /// <summary>
        /// Created on the first usable size allocation and passed by reference to
        /// Helper.StartTimer, which receives 100 and true; its callback is StartAppAsync.
        /// </summary>
        Timer       StartTimer = null;

        public Setup()
        {
            ClassId = App.ClassId(App.Pages.Setup);
            NavigationPage.SetHasNavigationBar(this, false);

            InitializeComponent();

            BackgroundColor = Color.White;

            InitializeLayout.IsVisible = false;
            SplashLayout.IsVisible = true;

            SplashImage.Source = Path.Combine("", App.SplashImage);
            SplashImage.Aspect = Aspect.AspectFit;
            SplashImage.BackgroundColor = Color.White;

            // The label and button are transparent rather than hidden, so they still get laid out
            // and their SizeChanged handlers can record real heights.
            ControlLabel.Opacity = 0;
            ControlLabel.SizeChanged += Label_SizeChanged;

            ControlButton.Opacity = 0;
            ControlButton.SizeChanged += Button_SizeChanged;
        }

        protected override void OnSizeAllocated(double Width, double Height)
        {
            base.OnSizeAllocated(Width, Height);

            // OnSizeAllocated can run several times, including with zero sizes. A left padding of
            // 0 serves as the run-once guard: after it is set to 10% of a positive width (for
            // example 400 gives 40), it is non-zero and this block is skipped.
            if( Width > 0 && Height > 0 )
            {
                if( SplashLayout.Padding.Left == 0 )
                {
                    SplashLayout.Padding = new Thickness(0.1 * Width, 0.1 * Height);
                    // A negative top padding pulls the inner layout up by 8% of the height, for
                    // example -64 for a height of 800.
                    SplashInitializeLayout.Padding = new Thickness(0, -0.08 * Height, 0, 0);

                    if( StartTimer == null )
                    {
                        StartTimer = new Timer(StartAppAsync);
                    }

                    Helper.StartTimer(ref StartTimer, 100, true);
                }
            }
        }

        //=================================
        void StartAppAsync(object sender)
        //=================================
        {
            // The timer callback does not run on the UI thread, so page, layout and navigation
            // work is sent to the main thread; exceptions are handled inside StartApp.
            MainThread.BeginInvokeOnMainThread( async () =>
            {
                await StartApp();
            });
        }

        //======================
        public async Task StartApp()
        //======================
        {
            try
            {
                // Records whether any setting changed, so App.Settings.IsUpdated is set only once,
                // at the end, and only when needed.
                bool SaveData = false;

                App.Title = App.Name;

                if( App.IsBetaVersion )
                {
                    App.Title += " Beta";
                }

                Title = App.Title;
                App.TitleBarColor = (App.Application.MainPage as NavigationPage).BarBackgroundColor;

                Adapter.Initialize();

                App.Vehicle = new Vehicle();
                App.Vehicle.Initialize();

                await Database.Initialize();

                // Read colors.xml
                App.Colors = new ColorsXml();
                await App.Colors.Initialize();

                await AppColor.Initialize();
                await AppColor.SetDayNightColors();

                // A pending language is moved into Language before SetLanguage, so it takes effect
                // on this start; the same pattern follows for font size and base.
                if( App.Settings.Data.LanguageChanged )
                {
                    App.Settings.Data.LanguageChanged = false;
                    App.Settings.Data.Language = App.Settings.Data.NewLanguage;

                    SaveData = true;
                }

                App.SetLanguage(App.Settings.Data.Language);

                if( App.Settings.Data.FontSizeChanged )
                {
                    App.Settings.Data.FontSizeChanged = false;
                    App.Settings.Data.FontSize = App.Settings.Data.NewFontSize;

                    SaveData = true;
                }

                if( App.Settings.Data.FontSizeBaseChanged )
                {
                    App.Settings.Data.FontSizeBaseChanged = false;
                    App.Settings.Data.FontSizeBase = App.Settings.Data.NewFontSizeBase;

                    SaveData = true;
                }

                DeviceHelper.GetScreenSize();

                App.SetFontSize(this);

                // After App.SetFontSize, the size it chose in Controls.AppFontSize is written back
                // when it differs from the stored one.
                if( App.Settings.Data.FontSize != Controls.AppFontSize )
                {
                    App.Settings.Data.FontSize = Controls.AppFontSize;

                    SaveData = true;
                }

                // Plain user name and password are encrypted together into UserNamePassword and
                // then cleared, so later starts skip this branch.
                if( App.Settings.Data.UserName != "" ||
                    App.Settings.Data.Password != "" )
                {
                    App.Settings.Data.UserNamePassword = Encryption.EncryptBytes(Encryption.GetUserNamePassword(App.Settings.Data.UserName, App.Settings.Data.Password), false);
                    App.Settings.Data.UserName = "";
                    App.Settings.Data.Password = "";
                    SaveData = true;
                }

                Email.Initialize();

                await EventLog.CheckAutoSend();

                try
                {
                    // A failure here is rethrown with a prefix naming this step, keeping only the
                    // inner message, and ends up on the error panel below.
                    FaultDescriptions.GetDescriptions();
                }
                catch(Exception ex)
                {
                    throw new Exception("Setup GetFaultDescriptions Exception=" + ex.Message);
                }

                // Read before it is set to true, so CheckLocationPermissions receives false only
                // on the first run.
                bool IsAppInstalled = App.Settings.Data.IsAppInstalled;

                if( !IsAppInstalled )
                {
                    App.Settings.Data.IsAppInstalled = true;
                    SaveData = true;
                }

                if( !await App.CheckLocationPermissions("", IsAppInstalled) )
                {
                    // The denial alert is shown once; setting IgnoreLocation silences it on later
                    // starts.
                    if( !App.Settings.Data.IgnoreLocation )
                    {
                        await App.Alert.ShowAlert(Language.Base.Setup_PermissionTitle, App.PermissionLocationDeniedMessage, IgnoreError: true);

                        App.Settings.Data.IgnoreLocation = true;
                        SaveData = true;
                    }
                }

                // If Bluetooth is denied, startup stops here: no navigation happens, and collected
                // setting changes are not flagged.
                if( !await App.RequestBluetoothPermission() )
                {
                    return;
                }

                await App.RequestWriteSettingsPermissions();

                DeviceHelper.SetAppBrightness(true, false);

                // Check for new SW Version
                if( !Helper.ArrayEquals(AppData.SWVersion, App.Settings.Data.CurrentSWVersion) )
                {
                    App.Settings.Data.ShowWhatsNew = true;

                    // Save Current Version
                    Array.Copy(AppData.SWVersion, App.Settings.Data.CurrentSWVersion, App.Settings.Data.CurrentSWVersion.Length);

                    SaveData = true;
                }

                App.VehicleDash = new BfVehicleDash();

                await App.VehicleDash.Initialize();

                await TripEngine.Initialize();

                App.CommData = new CommData();

                await App.CommData.InitializeComm();

                App.IsDemoMode = App.Settings.Data.IsDemoMode;

                if( SaveData )
                {
                    App.Settings.IsUpdated = true;
                }

                // Pushing SetupGauges and then removing this page leaves no way back to the setup
                // page.
                await Navigation.PushAsync( new SetupGauges(), false );

                Navigation.RemovePage(this);
            }
            catch (Exception ex)
            {
                // The exception is logged, then its message replaces the main layout on screen.
                EventLog.LogMessage("Setup StartApp", ex, false, false, true, true);

                string Title = "A System Error occurred. Please send a picture of this page (may be scrollable) to FennoVan Support at support@vendor.example.";
                string Message = Helper.GetExceptionMessage("Setup StartApp", ex, false, false, true);

                MainLayout.IsVisible = false;
                SystemErrorTitle.Text = Title;
                SystemErrorMessage.Text = Message;
                SystemErrorLayout.IsVisible = true;
                ErrorButtonLayout.IsVisible = true;
            }
        }

        void Label_SizeChanged(object sender, EventArgs e)
        { 
            // Heights are truncated to int. The layout is hidden after the first measurement.
            Controls.LabelHeight = (int)ControlLabel.Height;
            ControlLabelLayout.IsVisible = false;
        }

        void Button_SizeChanged(object sender, EventArgs e)
        { 
            Controls.ButtonHeight = (int)ControlButton.Height;
            ControlButtonLayout.IsVisible = false;
        }

        async void ErrorButton_OnClicked(object sender, EventArgs e)
        {
            // The only action left after a startup error is ending the application.
            await App.KillApplication();
        }
    }
}
