/*
 * Holds app-wide state as static fields: page references, status flags for startup, connection and
 * display, gesture switches, and the two database connection strings. Initialize clears the status
 * and communication flags. It then initializes Email and rebuilds the connection strings from
 * ConnectionTimeout and the stored server settings. The language, theme and gesture helpers read
 * or write shared objects held elsewhere (AppData.Storage, Language.Base, ControlsBase,
 * GestureDetector), so those must be set up before the helpers run.
 */
using Xamarin.Forms;
using System;

namespace FennoVan
{
    public class AppBase
    {
        public static Application Application;
        public static ContentPage NavPage;
        public static Color BackgroundColor;
        public static ScreenSize ScreenSize;

        public static ContentPage CurrentPage;
        public static ContentPage PreviousPage;
        public static Alerts Alert;

        public static string DBConnectionString;
        public static string DBConnectionStringAlt;

        /// <summary>
        /// Inserted into both connection strings when they are built, so a change takes effect only
        /// after SetDBConnectionStrings runs again.
        /// </summary>
        public static short ConnectionTimeout = 5;   //seconds

        //Flags
        public static bool IsFirstTimeStarted = false;
        public static bool IsFirstTimeStarting = false;

        //Status
        public static bool IsInstalling = false;
        public static bool IsStarting = false;
        public static bool AllowRotation = false;
        public static bool OrientationChanged = false;
        public static bool IsLanguageChanged = false;
        public static bool IsThemeChanged = false;

        //Communications
        public static bool IsUsingBLE = false;
        public static bool IsUsingBT21 = false;
        public static short ConnectionRetrys = 0;
        public static bool IsConnected = false;
        public static bool WasConnected = false;
        public static bool IsReconnecting = false;
        public static bool IsEnding = false;
        public static bool IsUserConnecting = false;
        public static bool IsTestingAdapter = false;
        public static bool KillApp = false;

        public static bool IsBackground = false;
        /// <summary>
        /// Derived rather than stored: changing IsBackground is the only way to change it.
        /// </summary>
        public static bool IsForeground { get { return !IsBackground; } }

        public static bool UseWebEmail = false;

        public const ushort EmailTimeoutDefault = 10;   //(s)

        /// <summary>
        /// Resets only the Status and Communications flags and UseWebEmail. IsFirstTimeStarted,
        /// IsFirstTimeStarting, IsInstalling and ConnectionRetrys keep their values.
        /// </summary>
        public static void Initialize()
        {
            IsStarting = false;
            AllowRotation = false;
            OrientationChanged = false;
            IsLanguageChanged = false;
            IsThemeChanged = false;

            IsUsingBLE = false;
            IsUsingBT21 = false;
            IsConnected = false;
            WasConnected = false;
            IsReconnecting = false;
            IsEnding = false;
            IsUserConnecting = false;
            IsTestingAdapter = false;
            KillApp = false;
            IsBackground = false;

            UseWebEmail = false;

            Email.Initialize();

            SetDBConnectionStrings();
        }

        /// <summary>
        /// Builds both strings from ConnectionTimeout and the DBServer settings, so call this again
        /// after they change.
        /// With the default of 5, they end in "Connection Timeout=5".
        /// </summary>
        public static void SetDBConnectionStrings()
        {
            // The servers are settings; until the settings are loaded their defaults apply.
            StorageXml.DataStructure Settings = AppData.Storage != null ? AppData.Storage.Data : new StorageXml.DataStructure();
            DBConnectionString = "Server=" + Settings.DBServer + "; Database=FennoVan_Master; User Id=YOUR_DB_USER; Password=YOUR_DB_PASSWORD; Connection Timeout=" + ConnectionTimeout.ToString();

            DBConnectionStringAlt = "Server=" + Settings.DBServerAlt + "; Database=FennoVan_Master; User Id=YOUR_DB_USER; Password=YOUR_DB_PASSWORD; Connection Timeout=" + ConnectionTimeout.ToString();
        }

        //Gestures
        private static bool _AllowTouch = false;
        /// <summary>
        /// The setter also sets AllowGestures, so GestureDetector must be assigned first or setting
        /// this throws a NullReferenceException.
        /// </summary>
        public static bool AllowTouch
        {
            get { return _AllowTouch; }
            set
            {
                _AllowTouch = value;
                AllowGestures = value;
            }
        }

        public static GestureListener GestureDetector;

        /// <summary>
        /// Has no backing field; it reads and writes GestureDetector.IsEnabled directly, so it
        /// needs a non-null GestureDetector.
        /// </summary>
        public static bool AllowGestures
        {
            get { return GestureDetector.IsEnabled; }
            set { GestureDetector.IsEnabled = value; }
        }

        /// <summary>
        /// Uses the stored Language setting, so AppData.Storage must already be loaded.
        /// </summary>
        public static void SetLanguage()
        {
            SetLanguage(AppData.Storage.Data.Language);
        }

        public static void SetLanguage(Languages AppLanguage)
        {
            // A value with no case here leaves Language.Base as it was.
            switch (AppLanguage)
            {
                case Languages.English: Language.Base = new ILanguage(); break;
                case Languages.French: Language.Base = new Language_French(); break;
                case Languages.Spanish: Language.Base = new Language_Spanish(); break;
            }
        }

        public static void SetTheme()
        {
            // With the Default theme, ControlsBase.SetTheme picks the theme; any other stored
            // value is assigned to ControlsBase.AppTheme as is.
            if (AppData.Storage.Data.Theme == ControlsBase.Themes.Default) { ControlsBase.SetTheme(); }
            else { ControlsBase.AppTheme = AppData.Storage.Data.Theme; }
        }

        public static void Navigate(GesturesBase.SwipesLeft SwipeLeft)
        {
        }

        public AppBase() { }
    }
}
