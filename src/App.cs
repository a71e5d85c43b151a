using System;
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
        /// Fault, FaultSave, Dealers and Dealer have their own entries but share the Faults title
        /// and icon in Controls.GetTitleName.
        /// </summary>
        public enum Pages { Splash, EULA, Home, Trip, Drive, Repair, Faults, Fault, FaultSave, Dealers, Dealer, Info, Logging, LogFiles, IFTA, Remoting, Settings, About, None };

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
        public static CommData CommData { get { return HomeBase.CommMessaging; } set { HomeBase.CommMessaging = value; } }
        public static GPS GPS { get { return AppData.GPS; } set { AppData.GPS = value; } }
        public static Network Network { get { return AppData.Network; } set { AppData.Network = value; } }
        public static string Title { get { return AppData.Title; } }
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
    }
}
