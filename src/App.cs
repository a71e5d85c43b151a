using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace FennoVan
{
    /// <summary>
    /// App-wide state for the truck data app: static settings, demo and factory-reset flags, icon
    /// file names, the page list and swipe navigation.
    /// </summary>
    public class App : AppBase
    {
        public static AppSettings SettingsOld;
        public static AppSettingsXml Settings;
        public static bool IsDemoMode;
        public static bool ResetFactorySettings;
        public static bool IsResettingFactorySettings;

        public const string EULAIcon = "eula32.png";
        public const string HomeIcon = "home32.png";
        public const string TripIcon = "trip32.png";
        public const string DriveIcon = "drive32.png";
        public const string RepairIcon = "repair32.png";
        public const string FaultsIcon = "faults32.png";
        public const string InfoIcon = "info32.png";
        public const string LoggingIcon = "logging32.png";
        public const string IFTAIcon = "ifta32.png";
        public const string RemotingIcon = "remote32.png";
        public const string SettingsIcon = "settings32.png";
        public const string AboutIcon = "about32.png";

        /// <summary>
        /// As ShowMap; IsRoute opens the route from the phone's position to there, as Dealer's map
        /// link does.
        /// </summary>
        public static Task ShowMap(string Title, double Latitude, double Longitude, bool IsRoute)
        {
            if (!IsRoute)
                return ShowMap(Title, Latitude, Longitude);

            DalleLor.DeviceHelper.NavigateURL("http://maps.google.com/maps?saddr=" + GPSData.LatitudeString + "," + GPSData.LongitudeString + "&daddr=" + GPSData.ToString(Latitude) + "," + GPSData.ToString(Longitude));
            return Task.CompletedTask;
        }

        /// <summary>
        /// Fault, FaultSave, Dealers and Dealer have their own entries but share the Faults title
        /// and icon in Controls.GetTitleName.
        /// </summary>
        public enum Pages { Splash, EULA, Home, Trip, Drive, Repair, Faults, Fault, FaultSave, Dealers, Dealer, Info, Logging, LogFiles, IFTA, Remoting, Settings, About, None,
            DashView, GaugeCustomize, Back, DashCustomize, DashGauges, AudioAlerts, DashDownload, DashUtilities, TripLog, TPMS, Settings1, DashColors, DataLogFiles, GaugeColors, Setup, SetupApp };

        /// <summary>
        /// The demo is shown only when demo mode is on and the user has not opted out. Settings
        /// must already be loaded before this is read, or Settings.Data throws.
        /// </summary>
        public static bool ShowDemo { get { return (IsDemoMode && !Settings.Data.DoNotShowDemo); } }

        public enum FuelTankTypes { Single, Dual, Different };

        // The other version's app state. Where main holds the same value under another owner
        // (AppData, AppBase, Adapter, HomeBase, the storage settings), the member forwards to it.
        public static Apps FennoVanApp;
        public static Vehicle Vehicle;
        public static ColorsXml Colors;
        public static int TPMSAxles, TPMSTires;
        public static bool WasAuthenticated, IsUserDisconnecting;
        public static NavigationBar NavBar;
        /// <summary>
        /// Set when a changed setting (the tire monitor) takes effect only after a restart.
        /// </summary>
        public static bool RestartApp;
        public static bool IsIFTALogging { get { return IFTALogging.IsLogging; } }
        public static string Name { get { return AppData.Product; } }

        /// <summary>
        /// The vehicle the app is for, as the texts name it.
        /// </summary>
        public static string VehicleType
        {
            get
            {
                switch (FennoVanApp)
                {
                    case Apps.Yachts: return "Yacht";
                    case Apps.Motorhomes: return "Motorhome";
                    case Apps.Firefighters: return "Fire Truck";
                    default: return "Truck";
                }
            }
        }

        /// <summary>
        /// The old settings files (AppSettings.bin, Storage.bin) that MigrateApp moved could not be
        /// read: they were left by a version too old.
        /// </summary>
        public static bool IsInvalidMigratedApp
        {
            get { return (SettingsOld != null && SettingsOld.IsCorrupted) || (AppData.StorageOld != null && AppData.StorageOld.IsCorrupted); }
        }

        /// <summary>
        /// Set while a file picker is open over the page, and while a page is shown again in a
        /// new instance; the page's disappearing is not a leaving then.
        /// </summary>
        public static bool IsBrowsing, IsReloadingPage;
        public static CommData CommData { get { return HomeBase.CommMessaging; } set { HomeBase.CommMessaging = value; } }
        public static GPS GPS { get { return AppData.GPS; } set { AppData.GPS = value; } }
        public static Network Network { get { return AppData.Network; } set { AppData.Network = value; } }
        public static string Title { get { return AppData.Title; } set { AppData.Title = value; } }
        public static string Version { get { return AppData.Version; } }
        public static int[] SWVersion { get { return Array.ConvertAll(AppData.SWVersion, v => (int)v); } }
        public static string AppPath { get { return AppData.AppPath; } }
        public static bool HasBeenConnected { get { return WasConnected; } set { WasConnected = value; } }
        public static bool IsAuthenticated { get { return Adapter.IsAuthenticated; } }
        public static bool IsConnectionTimedOut { get { return CommData?.Comm != null && CommData.Comm.IsTimedOut; } }
        public static bool IgnoreDEF { get { return AppData.Storage.Data.IgnoreDEF; } }
        public static byte HeartbeatTimeout { get { return AppData.Storage.Data.HeartbeatTimeout; } set { AppData.Storage.Data.HeartbeatTimeout = value; } }

        /// <summary>
        /// One axle of the tire pressure monitor's layout.
        /// </summary>
        public class TPMSAxleClass
        {
            public int Tires;
            public bool IsTrailer;
        }

        /// <summary>
        /// Reconnects the adapter as main's data page does after a lost link.
        /// </summary>
        public static Task ReconnectData()
        {
            return Task.Run(() => CommData?.Reconnect());
        }

        public static bool VinExists, EngineIdExists, TruckIdExists, TransIdExists, BrakesIdExists;
        public static bool EngineSoftwareIdExists, TruckSoftwareIdExists, TransSoftwareIdExists, BrakesSoftwareIdExists;

        /// <summary>
        /// Clears the demo, factory-reset and the nine "exists" flags after AppBase.Initialize has
        /// run. IsResettingFactorySettings is not touched here.
        /// </summary>
        public static void Initialize()
        {
            AppBase.Initialize();

            IsDemoMode = false;
            ResetFactorySettings = false;

            // These flags start false and are only raised by code elsewhere. Until then, callers
            // should treat the vehicle and controller IDs as not yet read.
            VinExists = false;
            EngineIdExists = false;
            TruckIdExists = false;
            TransIdExists = false;
            BrakesIdExists = false;

            EngineSoftwareIdExists = false;
            TruckSoftwareIdExists = false;
            TransSoftwareIdExists = false;
            BrakesSoftwareIdExists = false;
        }

        /// <summary>
        /// Pushes the page named by a left swipe, unless that page type is already on top. This
        /// keeps repeated swipes from stacking copies of the same page.
        /// </summary>
        public static void Navigate(GesturesBase.SwipesLeft SwipeLeft)
        {
            switch (SwipeLeft)
            {
                // The push is not awaited, so a fast second swipe can land before CurrentPage
                // changes. CurrentPage must be set when a swipe arrives.
                case Gestures.SwipesLeft.Trip: if (CurrentPage.GetType() != typeof(Trip)) { CurrentPage.Navigation.PushAsync(new Trip()); } break;
                case Gestures.SwipesLeft.TripInfo: if (CurrentPage.GetType() != typeof(TripInfo)) { CurrentPage.Navigation.PushAsync(new TripInfo()); } break;
                case Gestures.SwipesLeft.Repair: if (CurrentPage.GetType() != typeof(Repair)) { CurrentPage.Navigation.PushAsync(new Repair()); } break;
                case Gestures.SwipesLeft.Drive: if (CurrentPage.GetType() != typeof(Drive)) { CurrentPage.Navigation.PushAsync(new Drive()); } break;
                case Gestures.SwipesLeft.Faults: if (CurrentPage.GetType() != typeof(Faults)) { CurrentPage.Navigation.PushAsync(new Faults()); } break;
                case Gestures.SwipesLeft.Fault: if (CurrentPage.GetType() != typeof(Fault)) { CurrentPage.Navigation.PushAsync(new Fault()); } break;
                case Gestures.SwipesLeft.FaultSave: if (CurrentPage.GetType() != typeof(FaultSave)) { CurrentPage.Navigation.PushAsync(new FaultSave()); } break;
                case Gestures.SwipesLeft.Info: if (CurrentPage.GetType() != typeof(Info)) { CurrentPage.Navigation.PushAsync(new Info()); } break;
                case Gestures.SwipesLeft.Remoting: if (CurrentPage.GetType() != typeof(Remoting)) { CurrentPage.Navigation.PushAsync(new Remoting()); } break;
                case Gestures.SwipesLeft.Logging: if (CurrentPage.GetType() != typeof(Logging)) { CurrentPage.Navigation.PushAsync(new Logging()); } break;
                case Gestures.SwipesLeft.IFTA: if (CurrentPage.GetType() != typeof(IFTA)) { CurrentPage.Navigation.PushAsync(new IFTA()); } break;
                case Gestures.SwipesLeft.Settings1: if (CurrentPage.GetType() != typeof(Settings1)) { CurrentPage.Navigation.PushAsync(new Settings1()); } break;
                case Gestures.SwipesLeft.Settings2: if (CurrentPage.GetType() != typeof(Settings2)) { CurrentPage.Navigation.PushAsync(new Settings2()); } break;
                case Gestures.SwipesLeft.Settings3: if (CurrentPage.GetType() != typeof(Settings3)) { CurrentPage.Navigation.PushAsync(new Settings3()); } break;
                case Gestures.SwipesLeft.Settings4: if (CurrentPage.GetType() != typeof(Settings4)) { CurrentPage.Navigation.PushAsync(new Settings4()); } break;
                case Gestures.SwipesLeft.Dealers: if (CurrentPage.GetType() != typeof(Dealers)) { CurrentPage.Navigation.PushAsync(new Dealers()); } break;
                case Gestures.SwipesLeft.Dealer: if (CurrentPage.GetType() != typeof(Dealer)) { CurrentPage.Navigation.PushAsync(new Dealer()); } break;
                case GesturesBase.SwipesLeft.About: if (CurrentPage.GetType() != typeof(About)) { CurrentPage.Navigation.PushAsync(new About()); } break;
                // Swipe values with no case here, such as Home, do nothing.
                default: break;
            }
        }

        #region Other version's navigation

        /// <summary>
        /// A page's id: its class name (the other version's pages set it as their ClassId).
        /// </summary>
        public static string ClassId(Pages AppPage)
        {
            return AppPage.ToString();
        }

        public static string PreviousPageId
        {
            get
            {
                if (PreviousPage == null)
                    return "";
                return string.IsNullOrEmpty(PreviousPage.ClassId) ? PreviousPage.GetType().Name : PreviousPage.ClassId;
            }
        }

        /// <summary>
        /// A page's disappearing is no leaving while it has not loaded or a file picker is open.
        /// </summary>
        public static bool IgnoreDisappearing(bool IsPageLoaded)
        {
            return !IsPageLoaded || IsBrowsing;
        }

        /// <summary>
        /// The page class of that name, or null.
        /// </summary>
        public static Type GetPageType(string Name)
        {
            Type PageType = typeof(App).Assembly.GetType(typeof(App).Namespace + "." + Name);
            return PageType != null && typeof(Page).IsAssignableFrom(PageType) ? PageType : null;
        }

        /// <summary>
        /// A new page of that class; an argument goes to its public field of the argument's type.
        /// </summary>
        public static Page CreatePage(Type PageType, object Arg = null)
        {
            Page NewPage = (Page)Activator.CreateInstance(PageType);
            if (Arg != null)
            {
                foreach (System.Reflection.FieldInfo Field in PageType.GetFields())
                {
                    if (Field.FieldType.IsInstanceOfType(Arg))
                    {
                        Field.SetValue(NewPage, Arg);
                        break;
                    }
                }
            }
            return NewPage;
        }

        /// <summary>
        /// A new page of that id, or null when there is no such page class.
        /// </summary>
        public static Page CreatePage(Pages AppPage, object Arg = null)
        {
            Type PageType = GetPageType(ClassId(AppPage));
            return PageType == null ? null : CreatePage(PageType, Arg);
        }

        /// <summary>
        /// Pushes a new page of that id on the navigation stack, unless it is the page shown.
        /// </summary>
        public static async Task Navigate(Pages AppPage, object Arg = null)
        {
            if (AppPage == Pages.Home)
            {
                await NavigateHome();
                return;
            }
            if (AppPage == Pages.Back)
            {
                await NavigateBack();
                return;
            }

            if (CurrentPage.GetType().Name == ClassId(AppPage))
                return;

            // Taken before the new page is made: a page makes itself the current one.
            INavigation Navigation = CurrentPage.Navigation;
            Page NewPage = CreatePage(AppPage, Arg);
            if (NewPage != null)
                await Navigation.PushAsync(NewPage);
        }

        public static async Task NavigateBack()
        {
            if (CurrentPage.Navigation.NavigationStack.Count > 1)
                await CurrentPage.Navigation.PopAsync();
        }

        /// <summary>
        /// Back to Home, the root of the stack once a page is shown over it.
        /// </summary>
        public static Task NavigateHome()
        {
            return CurrentPage.Navigation.PopToRootAsync();
        }

        /// <summary>
        /// Takes input from the page (the current one when none is given) while it works.
        /// </summary>
        public static Task DisablePage(ContentPage AppPage = null)
        {
            return SetPageEnabled(AppPage ?? CurrentPage, false);
        }

        public static Task EnablePage(ContentPage AppPage = null)
        {
            return SetPageEnabled(AppPage ?? CurrentPage, true);
        }

        private static Task SetPageEnabled(ContentPage AppPage, bool IsEnabled)
        {
            return Xamarin.Forms.Device.InvokeOnMainThreadAsync(() => { AppPage.IsEnabled = IsEnabled; });
        }

        /// <summary>
        /// Ends the app as Home's Back does (Home's clean-up); before Home is shown, the process
        /// ends.
        /// </summary>
        public static Task EndApplication()
        {
            foreach (Page StackPage in CurrentPage.Navigation.NavigationStack)
            {
                if (StackPage is Home HomePage)
                {
                    HomePage.SayGoodbye();
                    return Task.CompletedTask;
                }
            }
            return KillMe();
        }

        /// <summary>
        /// Ends the app and its process.
        /// </summary>
        public static Task KillApplication()
        {
            KillApp = true;
            return EndApplication();
        }

        public static Task KillMe()
        {
            DalleLor.DeviceHelper.KillApp();
            return Task.CompletedTask;
        }

        #endregion

        #region Other version's start and services

        /// <summary>
        /// The other version's start on its first page: the app state and data (title, version,
        /// folder) as main's Startup sets them; the page is the current one and shows the alerts.
        /// </summary>
        public static void Initialize(ContentPage StartPage)
        {
            Initialize();
            AppData.Initialize(typeof(App).Assembly);
            CurrentPage = StartPage;
            Alert = new Alerts(StartPage);
        }

        /// <summary>
        /// Notifications show through the toast service (no run-time permission on the Android the
        /// app runs on); true when it is there.
        /// </summary>
        public static Task<bool> RequestNotificationPermission()
        {
            return Task.FromResult(DependencyService.Get<Plugin.Toasts.IToastNotificator>() != null);
        }

        /// <summary>
        /// The storage permission is the app's manifest one; true when the app's folder can be
        /// written.
        /// </summary>
        public static Task<bool> RequestStoragePermissions()
        {
            return Task.Run(() =>
            {
                try
                {
                    string Folder = ExternalStorage.GetPath();
                    System.IO.Directory.CreateDirectory(Folder);
                    string TestFile = System.IO.Path.Combine(Folder, ".write");
                    System.IO.File.WriteAllText(TestFile, "");
                    System.IO.File.Delete(TestFile);
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            });
        }

        /// <summary>
        /// The app's folder under external storage, made if missing.
        /// </summary>
        public static Task InitializeAppPath()
        {
            AppData.AppPath = ExternalStorage.GetPath();
            System.IO.Directory.CreateDirectory(AppData.AppPath);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Turns the phone's Bluetooth off and on again, so the next connection starts clean.
        /// </summary>
        public static async Task<bool> RestartBluetooth()
        {
            Android.Bluetooth.BluetoothAdapter BTAdapter = Android.Bluetooth.BluetoothAdapter.DefaultAdapter;
            if (BTAdapter == null)
                return false;

            BTAdapter.Disable();
            for (int Wait = 0; BTAdapter.IsEnabled && Wait < 30; Wait++)
                await Task.Delay(100);

            BTAdapter.Enable();
            for (int Wait = 0; !BTAdapter.IsEnabled && Wait < 30; Wait++)
                await Task.Delay(100);

            return BTAdapter.IsEnabled;
        }

        /// <summary>
        /// On a Freightliner, whose engine data can be missing or wrong, a notice that the value
        /// may be, until the user chooses Got It.
        /// </summary>
        public static async Task CheckFreightlinerWarning(string DataName)
        {
            if (!Settings.Data.FreightlinerFuelDataWarning || Truck.CabBody.Make != "Freightliner")
                return;

            if (await Alert.ShowConfirmAlertGotIt(DataName, Language.Base.Alert_FreightlinerData.Replace("#Data#", DataName)))
            {
                Settings.Data.FreightlinerFuelDataWarning = false;
                Settings.IsUpdated = true;
            }
        }

        /// <summary>
        /// Opens the map at a position (the phone's at 0, 0), as Dealer's map link does.
        /// </summary>
        public static Task ShowMap(string Title, double Latitude = 0, double Longitude = 0)
        {
            if (Latitude == 0 && Longitude == 0)
            {
                Latitude = GPSData.Latitude;
                Longitude = GPSData.Longitude;
            }

            DalleLor.DeviceHelper.NavigateURL("http://maps.google.com/maps?q=" + GPSData.ToString(Latitude) + "," + GPSData.ToString(Longitude) + "(" + Uri.EscapeDataString(Title) + ")");
            return Task.CompletedTask;
        }

        #endregion

        #region Other version's dash

        public static BfVehicleDash VehicleDash;

        /// <summary>
        /// Night by the settings: always, between NightBegin and NightEnd (over midnight when
        /// NightBegin is the later), or with auto night mode while the phone's light sensor reads
        /// less than AutoNightModeLevel lux.
        /// </summary>
        public static bool IsNightTime
        {
            get
            {
                if (Settings.Data.IsAlwaysNightMode)
                    return true;

                if (Settings.Data.IsTimeNightMode)
                {
                    TimeSpan Now = DateTime.Now.TimeOfDay, Begin = Settings.Data.NightBeginTime, End = Settings.Data.NightEndTime;
                    if (Begin <= End ? (Now >= Begin && Now < End) : (Now >= Begin || Now < End))
                        return true;
                }

                if (!Settings.Data.IsAutoNightMode)
                    return false;

                LightSensor.Start();
                return LightSensor.HasValue && LightSensor.Value < Settings.Data.AutoNightModeLevel;
            }
        }

        /// <summary>
        /// The dash's own time of day: the night mode it took from IsNightTime when it was loaded,
        /// which its night mode button turns over; IsNightTime while no dash is loaded.
        /// </summary>
        public static bool IsDashNightTime { get { return VehicleDash?.Data != null ? VehicleDash.Data.IsNightMode : IsNightTime; } }
        public static bool IsDashDayTime { get { return !IsDashNightTime; } }

        public static DalleLor.DeviceHelper.PhoneSensor Compass = new DalleLor.DeviceHelper.PhoneSensor(Android.Hardware.SensorType.Orientation);
        public static DalleLor.DeviceHelper.PhoneSensor LightSensor = new DalleLor.DeviceHelper.PhoneSensor(Android.Hardware.SensorType.Light);

        /// <summary>
        /// Where the top-left of the screen lies in a full-screen dash, which is drawn under the
        /// phone's status bar: DeviceHelper.RemoveTitleBar and RestoreTitleBar set them. Gauges
        /// keep below and right of it, and their positions are kept from it.
        /// </summary>
        public static double FullScreenOffsetX, FullScreenOffsetY;

        public static bool IsLandscape { get { return ScreenSize.Width > ScreenSize.Height; } }

        /// <summary>
        /// The swipes between pages (main's gesture detector).
        /// </summary>
        public static bool IsSwipeEnabled
        {
            get { return GestureDetector != null && AllowGestures; }
            set { if (GestureDetector != null) AllowGestures = value; }
        }

        public static bool IsTakingScreenshot, ShowDemoDataOnce;
        public static Color TitleBarColor;
        public const string SplashImage = "logo.png";
        public static bool IsBetaVersion { get { return AppData.Version.Contains(" Beta "); } }

        // A page that appears while the app is still marked in the background is coming back from it.
        public static bool IsWasBackground { get { return IsBackground; } }
        public static bool ResetApp { get { return IsResettingFactorySettings; } }

        private static Audio _AudioPlayer;
        /// <summary>
        /// The player of alert sounds and spoken alerts, made when first needed.
        /// </summary>
        public static Audio AudioPlayer { get { return _AudioPlayer ??= new Audio(); } }

        private static readonly string[] CompassPoints = { "N", "NE", "E", "SE", "S", "SW", "W", "NW" };

        /// <summary>
        /// The compass point of a heading (degrees from north); without ShowDirection, with the
        /// heading after it ("E 112°").
        /// </summary>
        public static string Direction(double Heading, bool ShowDirection)
        {
            int Degrees = ((int)Math.Round(Heading) % 360 + 360) % 360;
            string Point = CompassPoints[(int)Math.Round(Degrees / 45.0) % CompassPoints.Length];
            return ShowDirection ? Point : Point + " " + Degrees + "°";
        }

        /// <summary>
        /// Shows the page shown again in a new instance (a dash in its other day or night mode).
        /// IsReloadingPage stays set until the new page has loaded.
        /// </summary>
        public static async Task ReloadPage()
        {
            ContentPage OldPage = CurrentPage;
            INavigation Navigation = OldPage.Navigation;
            IsReloadingPage = true;
            try
            {
                Page NewPage = CreatePage(OldPage.GetType());
                await Navigation.PushAsync(NewPage, false);
                Navigation.RemovePage(OldPage);
                for (int Wait = 0; NewPage is AsyncBasePage Loading && !Loading.IsPageLoaded && Wait < 100; Wait++)
                    await Task.Delay(100);
            }
            finally
            {
                IsReloadingPage = false;
            }
        }

        /// <summary>
        /// The page shown shows the data again, as when new data comes.
        /// </summary>
        public static Task UpdateGUI()
        {
            return Xamarin.Forms.Device.InvokeOnMainThreadAsync(() => (CurrentPage as BasePage)?.UpdateGUI());
        }

        /// <summary>
        /// The window's brightness can be set when the phone's brightness mode could be read.
        /// </summary>
        public static bool IsBrightnessSupported { get { return AppData.BrightnessMode >= 0; } }

        /// <summary>
        /// The window's brightness, 0 to 1; full while the phone's setting decides.
        /// </summary>
        public static float CurrentBrightness
        {
            get
            {
                float Brightness = DalleLor.DeviceHelper.Activity.Window.Attributes.ScreenBrightness;
                return Brightness < 0 ? 1 : Brightness;
            }
        }

        /// <summary>
        /// The text sizes of the font size setting; Default takes them from the screen, as main's
        /// theme does. The page is laid out again in them.
        /// </summary>
        public static void SetFontSize(ContentPage Page)
        {
            ControlsBase.SetTheme();
            if (Settings.Data.FontSize != FontSizes.Default)
                ControlsBase.AppTheme = (ControlsBase.Themes)Settings.Data.FontSize;
            Page.ForceLayout();
        }

        /// <summary>
        /// Location takes no run-time permission on the Android the app runs on: it is there when
        /// the phone has a GPS receiver, which then starts as main's start makes it. Otherwise a
        /// notice titled Title tells so, except on the first start.
        /// </summary>
        public static async Task<bool> CheckLocationPermissions(string Title, bool IsAppInstalled)
        {
            GPS ??= new GPS();
            if (GPS.HasGPSProvider)
                return true;

            if (Title != "" && IsAppInstalled)
                await Alert.ShowAlert(Title, PermissionLocationDeniedMessage);
            return false;
        }

        public static string PermissionLocationDeniedMessage { get { return Language.Base.Setup_PermissionLocationDenied.Replace("#App#", Name); } }

        /// <summary>
        /// True when the phone has Bluetooth (its permission is the app's manifest one).
        /// </summary>
        public static Task<bool> RequestBluetoothPermission()
        {
            return Task.FromResult(Android.Bluetooth.BluetoothAdapter.DefaultAdapter != null);
        }

        /// <summary>
        /// True when the phone's brightness setting can be read and so written (main's app
        /// brightness).
        /// </summary>
        public static Task<bool> RequestWriteSettingsPermissions()
        {
            DalleLor.DeviceHelper.GetBrightnessMode();
            return Task.FromResult(IsBrightnessSupported);
        }

        /// <summary>
        /// A file the user picked (Helper.Browse): its name, its extension in lower case and its
        /// bytes; Status tells when none was picked or it could not be read.
        /// </summary>
        public class FileDataContents
        {
            public FileDataStatus Status = FileDataStatus.Cancel;
            public string FileName = "";
            public string FileExt = "";
            public byte[] DataArray = new byte[0];
            public string FileShortName { get { return System.IO.Path.GetFileNameWithoutExtension(FileName); } }
        }

        public enum FileDataStatus { Read, Cancel, Error };

        #endregion

        #region Other version's signal strength

        // Readings of the adapter's signal in dBm; these two mark no reading and a failed one.
        public const int SignalStrengthNA = -127, SignalStrengthError = -128;

        public static int SignalStrength = SignalStrengthNA;
        public static int SignalStrengthClosest, SignalStrengthFurthest;
        public static bool IsCalibrating;
        public static System.Threading.Timer SignalTimer;

        /// <summary>
        /// The reading as the radio gives it (RSSI).
        /// </summary>
        public static int RawSignalStrength { get { return SignalStrength; } }

        /// <summary>
        /// A reading (the last one for SignalStrengthNA) as a percent of the calibrated range in
        /// the settings, from the furthest (0) to the closest (100).
        /// </summary>
        public static int SignalStrengthPercent(int Signal)
        {
            if (Signal == SignalStrengthNA)
                Signal = SignalStrength;
            return SignalPercent(Signal, Settings.Data.SignalStrengthFurthest, Settings.Data.SignalStrengthClosest);
        }

        /// <summary>
        /// A reading as a percent of the range the calibration running has found.
        /// </summary>
        public static int PercentSignalStrength(int Signal)
        {
            return SignalPercent(Signal, SignalStrengthFurthest, SignalStrengthClosest);
        }

        private static int SignalPercent(int Signal, int Furthest, int Closest)
        {
            if (Closest <= Furthest)
                return 0;
            return Math.Max(0, Math.Min(100, (Signal - Furthest) * 100 / (Closest - Furthest)));
        }

        /// <summary>
        /// The last reading in words, by the bands the signal page colours (25, 50 and 80 percent).
        /// </summary>
        public static string SignalStrengthText
        {
            get
            {
                int Percent = SignalStrengthPercent(SignalStrengthNA);
                if (Percent < 25)
                    return Language.Base.Settings_SignalPoor;
                if (Percent < 50)
                    return Language.Base.Settings_SignalFair;
                if (Percent < 80)
                    return Language.Base.Settings_SignalGood;
                return Language.Base.Settings_SignalExcellent;
            }
        }

        public static void StopSignalTimer()
        {
            Helper.StopTimer(ref SignalTimer);
        }

        public static void StopCalibration()
        {
            IsCalibrating = false;
            StopSignalTimer();
        }

        /// <summary>
        /// Ends the calibration with the range it found, which the settings keep; with no range
        /// found the calibration is not done.
        /// </summary>
        public static async Task CalibrationDone()
        {
            IsCalibrating = false;
            if (SignalStrengthClosest > SignalStrengthFurthest)
            {
                Settings.Data.SignalStrengthClosest = SignalStrengthClosest;
                Settings.Data.SignalStrengthFurthest = SignalStrengthFurthest;
                Settings.Data.IsCalibrationDone = true;
                Settings.IsUpdated = true;
            }
            else
            {
                await Alert.ShowAlert(Language.Base.Settings_CalibrateAdapter, Language.Base.Settings_CalibrateError);
            }
            await UpdateGUI();
        }

        #endregion

        #region Other version's dash customizing

        // What the customizing pages hand to the dash utilities page: what to do (DashUtility),
        // the gauge in edit and its kind, the id of the gauge a restore replaces and the name of
        // a backup.
        public static DashUtility DashUtility;
        public static BfVehicleDash.TextParameter TextParameter;
        public static BfVehicleDash.GaugeParameter GaugeParameter;
        public static bool IsTextGauge, IsGraphicGauge;
        public static long GaugeRestoreId;
        public static string BackupGaugeName = "";

        /// <summary>
        /// Set while the page shown is resumed for the screen turning (main turns a page in place).
        /// </summary>
        public static bool IsRotatingPage;

        public static string UserEmailAddress { get { return AppData.Storage.Data.EmailAddress; } }

        /// <summary>
        /// The height of the screen above the page shown: its title bar and the phone's status bar.
        /// </summary>
        public static double TitleBarHeight
        {
            get { return CurrentPage != null && CurrentPage.Height > 0 ? Math.Max(0, ScreenSize.Height - CurrentPage.Height) : 0; }
        }

        /// <summary>
        /// Left and right swipes between pages; off while a view in the page scrolls sideways.
        /// </summary>
        public static bool SwipeHorizontal
        {
            set { if (GestureDetector != null) GestureDetector.SwipeHorizontal = value; }
        }

        public static ImageSource NoImageSource { get { return ImageSource.FromFile(BfVehicleDash.NoImage); } }

        /// <summary>
        /// Takes the page shown before, when it has that id, out from under the page shown.
        /// </summary>
        public static void RemovePreviousPage(string PageId)
        {
            if (PreviousPage != null && PreviousPage != CurrentPage && PreviousPageId == PageId && CurrentPage.Navigation.NavigationStack.Contains(PreviousPage))
                CurrentPage.Navigation.RemovePage(PreviousPage);
        }

        #endregion
    }
}
