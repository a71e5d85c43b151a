/*
 * Runs the app's home screen: it builds a grid of twelve icon buttons under a logo, spinner and
 * status line, starts or cancels the adapter connection on a worker thread, and answers
 * communication, data and alert events by enabling, dimming or swapping those buttons. Lifecycle
 * calls such as OnAppearing, OnSizeAllocated and focus changes rebuild the page through StartApp,
 * which runs ShowPage, OnCreate, OnResume and OnWindowFocusChanged in that order. Much of the
 * state it reads and writes lives in HomeBase and AppBase members such as CommMessaging,
 * IsStarting and IsEnding, so flags set here steer later events. Shutdown goes through SayGoodbye,
 * which hands EndApplicationUI back to the main thread.
 */
using System;
using System.Threading;

using System.Runtime.CompilerServices;
using Xamarin.Forms;
using static FennoVan.AppBase;

namespace FennoVan
{
    //*********************************************************************************************
    //*********************************************************************************************
    //*********************************************************************************************
    //*********************************************************************************************
    //*********************************************************************************************
    //*********************************************************************************************
    public class Home : HomeBase
    {

        //*********************************************************************************************
        //*********************************************************************************************
        //*********************************************************************************************
        //*********************************************************************************************
        //*********************************************************************************************
        //*********************************************************************************************
        private static bool FirstKeyOn = false;
        /// <summary>
        /// Set while a newly seen adapter is given time to deliver its data; ShowStatus then shows
        /// the retrieving-data text, and the flag also stops a second new-adapter timer from being
        /// created.
        /// </summary>
        private static bool RetrievingData = false;
        /// <summary>
        /// Static, and only ever set to true in this class, so the automatic jump to the Faults
        /// page in UpdateUI happens at most once for as long as the class stays loaded.
        /// </summary>
        private static bool RoutedToFaultPage = false;
        /// <summary>
        /// Set by ShowConnectButton and cleared by ShowDisconnectButton; CommHandlerUI reads it so
        /// that a Disconnected event redraws the connect button only when it is not already
        /// showing.
        /// </summary>
        private static bool ShowingConnectButton = false;
        /// <summary>
        /// Created in OnCreate and shared by the static RegisterUser overloads; a call made before
        /// it is assigned throws inside RegisterUser's try block, where the exception is logged.
        /// </summary>
        private static Registration Registration;
        /// <summary>
        /// One-shot timer created in CommDataHandlerUI for a new adapter; NewAdapterIsReady stops
        /// and disposes it and then clears the field.
        /// </summary>
        private System.Threading.Timer NewAdapterTimer;

        /// <summary>
        /// Stays 0 until OnSizeAllocated copies TripButton's measured width into it; ShowPage uses
        /// it to spread the four grid columns across the screen.
        /// </summary>
        private static double ButtonWidth;
        /// <summary>
        /// Height of the empty grid rows that separate the three rows of buttons.
        /// </summary>
        private static double RowSpacingHeight = 40;
        /// <summary>
        /// Left padding of the button grid; SetPageLabel pads each label by its negative so labels
        /// are not shifted along with the grid.
        /// </summary>
        private static int GridPaddingLeft = 0;
        /// <summary>
        /// Used as the grid's RowSpacing; being negative, it pulls each label row 10 units up
        /// toward the buttons above it.
        /// </summary>
        private static double ButtonTextSpacing = -10;

        /// <summary>
        /// The icon file names also identify the buttons: Button_Clicked compares each clicked
        /// button's Image with these constants to decide what to do.
        /// </summary>
        private const string TripImage = "trip48.png";
        private const string DriveImage = "drive48.png";
        private const string RepairImage = "repair48.png";
        private const string FaultsImage = "faults48.png";
        private const string InfoImage = "info48.png";
        private const string LoggingImage = "logging48.png";
        private const string IFTAImage = "ifta48.png";
        private const string RemotingImage = "remote48.png";
        private const string SettingsImage = "settings48.png";
        private const string AboutImage = "about48.png";
        private const string ConnectImage = "connect48.png";

        /// <summary>
        /// Connect and Disconnect buttons share one grid cell and one icon, and only one of the
        /// pair is visible at a time.
        /// </summary>
        private Button TripButton;
        private Button DriveButton;
        private Button RepairButton;
        private Button FaultsButton;
        private Button InfoButton;
        private Button LoggingButton;
        private Button IFTAButton;
        private Button RemotingButton;
        private Button SettingsButton;
        private Button AboutButton;
        private Button ConnectButton;
        private Button DisconnectButton;

        /// <summary>
        /// Each label is wrapped in a StackLayout so it can carry its own padding inside its grid
        /// cell.
        /// </summary>
        private StackLayout TripButtonLabel;
        private StackLayout DriveButtonLabel;
        private StackLayout RepairButtonLabel;
        private StackLayout FaultsButtonLabel;
        private StackLayout InfoButtonLabel;
        private StackLayout LoggingButtonLabel;
        private StackLayout IFTAButtonLabel;
        private StackLayout RemotingButtonLabel;
        private StackLayout SettingsButtonLabel;
        private StackLayout AboutButtonLabel;
        private StackLayout ConnectButtonLabel;
        private StackLayout DisconnectButtonLabel;

        /// <summary>
        /// InitializeButtons enables or dims every child of this grid, labels included, so anything
        /// added to it takes part in that dimming.
        /// </summary>
        private Grid PageButtonsGrid;
        private Label AppTitle;
        private Image LogoImage;
        private Label StatusLabel;
        private ActivityIndicator ConnectProgress;
        /// <summary>
        /// Last status text chosen by ShowStatus before it is copied into StatusLabel.
        /// </summary>
        private string Status = "";

        /// <summary>
        /// Worker thread running ConnectAdapter, so a blocking connection attempt does not stall
        /// the UI.
        /// </summary>
        private System.Threading.Thread ConnectThread;
        private DalleLor.ExceptionHandler ExHandler = new DalleLor.ExceptionHandler();

        //*********************************************************************************************
        private bool IsAnimatingFaults = false;
        /// <summary>
        /// Guards AnimateFaultsButton so only one fade loop runs at a time; IsAnimatingFaults says
        /// whether the loop should keep going.
        /// </summary>
        private bool AnimateFaultsStarted = false;
        /// <summary>
        /// Reports false while there is no CommMessaging object, which is the case after
        /// EndApplicationUI disposes it and sets it to null.
        /// </summary>
        public static bool IsRemoting
        {
            get
            {
                if (HomeBase.CommMessaging == null)
                {
                    return false;
                }
                return HomeBase.CommMessaging.IsClientRemoting;
            }
        }
        /// <summary>
        /// True while the link is discovering or connecting; the back button, the connect button
        /// and the SystemError alert use it to cancel an attempt that is still running.
        /// </summary>
        public static bool IsConnecting
        {
            get
            {
                if (HomeBase.CommMessaging == null)
                {
                    return false;
                }
                return ((HomeBase.CommMessaging.CommState == CommStates.Connecting) ||
                    (HomeBase.CommMessaging.CommState == CommStates.Discovering));
            }
        }
        /// <summary>
        /// Short-lived thread whose only job is to post EndApplicationUI to the main thread.
        /// </summary>
        private System.Threading.Thread EndApplicationThread;
        /// <summary>
        /// Delay in milliseconds, here 9 seconds, between the data from a new adapter arriving and
        /// NewAdapterIsReady showing the app.
        /// </summary>
        private long NewAdapterInterval = 9000;
        //*********************************************************************************************
        //*********************************************************************************************
        //*********************************************************************************************
        //*********************************************************************************************
        // Page Events
        //*********************************************************************************************
        public Home()
        {
            // Both branches only log, so any failure in the setup is reported as a system error
            // rather than crashing page creation.
            try
            {
                // Starting from the key-off state gives the key-state checks run from UpdateUI a
                // known previous value to compare against.
                PreviousKeyState = KeyIsOff;

                // On first start the page is built but kept hidden; StartApp makes it visible once
                // OnCreate, OnResume and the focus handling have set the buttons up.
                if (IsFirstTimeStarting)
                {
                    this.IsVisible = false;
                    // Recorded so that later orientation checks can compare the current width with
                    // this one.
                    PageWidth = AppBase.ScreenSize.Width;
                    ShowPage();

                    Helper.LogMessage("App is starting.");
                }
                else
                {
                    Helper.LogMessage("App is restarting.");
                }
            }
            catch (Exception e)
            {
                AppBase.Alert.ShowSystemError("Constructor - " + CurrentPage, e);
            }
        }
        //*********************************************************************************************
        private void ShowPage()
        {
            StackLayout VertLayoutTop;
            ScrollView VertScrollLayoutPage;
            StackLayout VertLayoutPage;

            // The page title is set before any views exist; the rest of ShowPage creates new view
            // objects on every call, which is why StartApp can rebuild the whole page.
            ControlsBase.ShowTitle(this, App.Pages.Home);

            // The logo starts hidden; ShowLogoImage and HideProgressBar decide later whether it or
            // the spinner is shown.
            LogoImage = new Image
            {
                Source = "logo.png",
                IsVisible = false,

                HorizontalOptions = LayoutOptions.Center,


                BackgroundColor = AppColor.Background
            };

            AppTitle = new Label
            {
                Text = AppData.Title,
                IsVisible = false
            };

            ConnectProgress = new ActivityIndicator
            {
                Scale = 1.5,
                IsVisible = false,
                BackgroundColor = AppColor.Background,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            // StatusLabel is a TextHint; ShowStatus writes its text and ShowLogoImage hides it.
            StatusLabel = new TextHint();

            VertLayoutTop = new StackLayout
            {
                BackgroundColor = AppColor.Background,
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Children = { LogoImage, ConnectProgress, StatusLabel }
            };

            // SetPageButton hooks every button to Button_Clicked, so the icon file name passed
            // here is what later tells the buttons apart.
            TripButton = SetPageButton(TripImage);
            DriveButton = SetPageButton(DriveImage);
            RepairButton = SetPageButton(RepairImage);
            FaultsButton = SetPageButton(FaultsImage);
            InfoButton = SetPageButton(InfoImage);
            LoggingButton = SetPageButton(LoggingImage);
            IFTAButton = SetPageButton(IFTAImage);
            RemotingButton = SetPageButton(RemotingImage);
            SettingsButton = SetPageButton(SettingsImage);
            AboutButton = SetPageButton(AboutImage);
            ConnectButton = SetPageButton(ConnectImage);
            // Disconnect deliberately reuses the connect icon, so both buttons reach the same
            // branch of Button_Clicked, which then chooses by the connection state.
            DisconnectButton = SetPageButton(ConnectImage);

            // Labels go in the row below their buttons; ButtonLabel is built from the localized
            // text for each page.
            TripButtonLabel = SetPageLabel(new ButtonLabel(Language.Base.Home_Trip));
            DriveButtonLabel = SetPageLabel(new ButtonLabel(Language.Base.Home_Drive));
            RepairButtonLabel = SetPageLabel(new ButtonLabel(Language.Base.Home_Repair));

            FaultsButtonLabel = SetPageLabel(new ButtonLabel(Language.Base.Home_Faults));
            InfoButtonLabel = SetPageLabel(new ButtonLabel(Language.Base.Home_Info));
            LoggingButtonLabel = SetPageLabel(new ButtonLabel(Language.Base.Home_Logging));

            IFTAButtonLabel = SetPageLabel(new ButtonLabel(Language.Base.Home_IFTA));
            RemotingButtonLabel = SetPageLabel(new ButtonLabel(Language.Base.Home_Remoting));
            SettingsButtonLabel = SetPageLabel(new ButtonLabel(Language.Base.Home_Settings));

            AboutButtonLabel = SetPageLabel(new ButtonLabel(Language.Base.Home_About));
            ConnectButtonLabel = SetPageLabel(new ButtonLabel(Language.Base.Home_Connect));
            DisconnectButtonLabel = SetPageLabel(new ButtonLabel(Language.Base.Home_Disconnect));

            // With a 400-wide screen and an 80-wide button, ColumnSpacing is (400 - 4*80)/4 = 20;
            // before ButtonWidth has been measured it is 0 and the spacing becomes 400/4 = 100.
            PageButtonsGrid = new Grid
            {
                Padding = new Thickness(GridPaddingLeft, 0, 0, 0),
                BackgroundColor = AppColor.Background,
                RowSpacing = ButtonTextSpacing,
                ColumnSpacing = (AppBase.ScreenSize.Width - ButtonWidth * 4) / 4,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,

                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = RowSpacingHeight },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = RowSpacingHeight },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };

            // Rows 0, 3 and 6 hold buttons, rows 1, 4 and 7 their labels, and rows 2 and 5 are the
            // fixed-height spacers; Children.Add takes column first and then row.
            PageButtonsGrid.Children.Add(TripButton, 0, 0);
            PageButtonsGrid.Children.Add(DriveButton, 1, 0);
            PageButtonsGrid.Children.Add(RepairButton, 2, 0);
            PageButtonsGrid.Children.Add(FaultsButton, 3, 0);

            PageButtonsGrid.Children.Add(TripButtonLabel, 0, 1);
            PageButtonsGrid.Children.Add(DriveButtonLabel, 1, 1);
            PageButtonsGrid.Children.Add(RepairButtonLabel, 2, 1);
            PageButtonsGrid.Children.Add(FaultsButtonLabel, 3, 1);

            PageButtonsGrid.Children.Add(InfoButton, 0, 3);
            PageButtonsGrid.Children.Add(LoggingButton, 1, 3);
            PageButtonsGrid.Children.Add(IFTAButton, 2, 3);
            PageButtonsGrid.Children.Add(RemotingButton, 3, 3);

            PageButtonsGrid.Children.Add(InfoButtonLabel, 0, 4);
            PageButtonsGrid.Children.Add(LoggingButtonLabel, 1, 4);
            PageButtonsGrid.Children.Add(IFTAButtonLabel, 2, 4);
            PageButtonsGrid.Children.Add(RemotingButtonLabel, 3, 4);

            PageButtonsGrid.Children.Add(SettingsButton, 0, 6);
            PageButtonsGrid.Children.Add(AboutButton, 1, 6);
            // Connect and Disconnect are placed in the same cell, column 2 of row 6, and
            // ShowConnectButton or ShowDisconnectButton hides whichever one does not apply; column
            // 3 of that row stays empty.
            PageButtonsGrid.Children.Add(ConnectButton, 2, 6);
            PageButtonsGrid.Children.Add(DisconnectButton, 2, 6);

            PageButtonsGrid.Children.Add(SettingsButtonLabel, 0, 7);
            PageButtonsGrid.Children.Add(AboutButtonLabel, 1, 7);
            PageButtonsGrid.Children.Add(ConnectButtonLabel, 2, 7);
            PageButtonsGrid.Children.Add(DisconnectButtonLabel, 2, 7);

            // The 10-unit top padding separates the logo and status block from the top of the
            // page.
            VertLayoutPage = new StackLayout
            {
                Padding = new Thickness(0, 10, 0, 0),
                BackgroundColor = AppColor.Background,
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Children = { VertLayoutTop, PageButtonsGrid }
            };

            // Scrolling keeps every button reachable when eight grid rows do not fit, for example
            // in landscape.
            VertScrollLayoutPage = new ScrollView
            {
                Content = VertLayoutPage,
                BackgroundColor = AppColor.Background,
                Orientation = ScrollOrientation.Vertical
            };
            Content = VertScrollLayoutPage;
        }
        //*********************************************************************************************
        private void StartApp()
        {
            // Touch stays off while the page is rebuilt and the start-up checks run.
            AllowTouch = false;

            ShowPage();
            OnCreate();
            OnResume();
            OnWindowFocusChanged(true);

            this.IsVisible = true;
            // Touch is turned back on here only when no connection spinner is showing; otherwise
            // it is left as ShowProgressBar set it.
            if (ConnectProgress.IsVisible == false)
            {
                AllowTouch = true;
            }
        }
        //*********************************************************************************************
        //*********************************************************************************************
        // Activity Events
        //*********************************************************************************************
        protected override void OnAppearing()
        {
            try
            {
                // NavPage is cleared so a stale target from an earlier button press cannot be
                // pushed again.
                base.OnAppearing();
                NavPage = null;

                // Alerts raised from here on are routed to this page's handler, which ends in
                // AlertHandlerUI.
                AppBase.Alert.SetHandler(AlertHandler);
                AppBase.BackgroundColor = this.BackgroundColor;

                if (AppBase.IsStarting)
                {
                    // When the app starts with no earlier page, every page below the top of the
                    // stack is removed so that Home is the only page left.
                    if (AppBase.PreviousPage == null)
                    {
                        while (Navigation.NavigationStack.Count > 1)
                        {
                            Navigation.RemovePage(Navigation.NavigationStack[0]);
                        }
                    }

                    // The settings, version, time zone and error checks each show an alert when
                    // they find something, and they run only while the app is starting.
                    CheckSettings();
                    Helper.GetCurrentVersions(AppData.Applications.TrucksV3);
                    CheckCurrentVersions();
                    CheckTimeZone();
                    CheckSystemError();
                }

                // A full rebuild happens on first start, when the width differs from PageWidth, or
                // after a language or theme change; otherwise the existing page is simply resumed.
                if (IsFirstTimeStarting || DalleLor.DeviceHelper.OrientationChanged(PageWidth) ||
                    IsLanguageChanged || IsThemeChanged)
                {
                    IsFirstTimeStarting = false;

                    StartApp();
                    // After a rebuild the button pair is reset, so a live connection needs the
                    // disconnect button shown again.
                    if (IsConnected == true)
                    {
                        ShowDisconnectButton();
                    }
                }
                else
                {
                    // Returning from another page without focus runs the resume steps again; in
                    // demo mode the demo warning is repeated.
                    if (!HasFocus)
                    {
                        OnResume();
                        OnWindowFocusChanged(true);

                        if (App.IsDemoMode)
                        {
                            AppBase.Alert.ShowDemoWarning();
                        }
                        else
                        {
                            // With an incompatible adapter the alert is shown and nothing more is
                            // done for this appearance.
                            if (!Adapter.IsCompatible)
                            {
                                AppBase.Alert.ShowAlert(Language.Base.Alert_IncompatibleVersion);
                                return;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Helper.LogException("OnAppearing - " + CurrentPage, e);
            }

        }
        //*********************************************************************************************
        protected override void OnDisappearing()
        {
            try
            {
                base.OnDisappearing();

                // While the app is ending the focus change is skipped, since EndApplicationUI is
                // already tearing the page down.
                if (!IsEnding)
                {
                    OnWindowFocusChanged(false);
                }
            }
            catch (Exception e)
            {
                Helper.LogException("OnDisappearing - " + CurrentPage, e);
            }
        }
        //*********************************************************************************************
        protected override bool OnBackButtonPressed()
        {
            try
            {
                // Back during a connection attempt cancels the attempt and returns true, so the
                // page stays open instead of the app closing.
                if (IsConnecting)
                {
                    // CancelConnection stops ConnectAdapter from reporting the failed connect as
                    // an adapter problem.
                    CancelConnection = true;
                    HomeBase.CommMessaging.Disconnect();
                    ShowNotConnected();

                    if (App.IsDemoMode)
                    {
                        AppBase.Alert.ShowDemoWarning();
                    }
                    else if (AppBase.WasConnected)
                    {
                        AppBase.Alert.ShowStaticWarning();
                    }
                    return true;
                }
                else
                {
                    // Otherwise every page below the top of the stack is removed and shutdown
                    // starts; returning false lets the platform carry out the back action.
                    base.OnBackButtonPressed();
                    while (Navigation.NavigationStack.Count > 1)
                    {
                        Navigation.RemovePage(Navigation.NavigationStack[0]);
                    }
                    SayGoodbye();
                }
                return false;
            }
            catch (Exception e)
            {
                // Failures are logged and false is returned, so the platform handles the back
                // press itself.
                Helper.LogException("OnBackButtonPressed - " + CurrentPage, e);
                return false;
            }
        }
        //*********************************************************************************************
        protected override void OnSizeAllocated(double width, double height)
        {
            try
            {
                // Layout passes during shutdown, or while another page is current, must not
                // rebuild this page.
                if (AppBase.IsEnding)
                {
                    return;
                }
                if ((CurrentPage != null) && (CurrentPage.GetType() != typeof(Home)))
                {
                    return;
                }

                base.OnSizeAllocated(width, height);
                // The first real layout gives TripButton a width; it is stored once and used for
                // column spacing on every later rebuild.
                if (ButtonWidth == 0)
                {
                    ButtonWidth = TripButton.Width;
                }
                // A rotation rebuilds the whole page so the grid spacing is worked out again for
                // the new width.
                if (AppBase.OrientationChanged)
                {
                    StartApp();
                }
            }
            catch (Exception e)
            {
                Helper.LogException("OnSizeAllocated - " + CurrentPage, e);
            }
        }
        //*********************************************************************************************
        //*********************************************************************************************
        // Private Functions
        //*********************************************************************************************
        private void CheckSettings()
        {
            // App settings are checked first, so when both stores are flagged the notification
            // names only App Settings; both flags are then cleared so the alert appears once.
            if (App.Settings.IsCorrupted || AppData.Storage.IsCorrupted)
            {
                string Msg = "Corrupted ";
                if (App.Settings.IsCorrupted)
                {
                    Msg += "App Settings";
                }
                else
                {
                    Msg += "Library Storage";
                }
                Helper.SendNotification(Msg);

                App.Settings.IsCorrupted = false;
                AppData.Storage.IsCorrupted = false;
                AppBase.Alert.ShowAlert(Language.Base.Alert_CorruptedSettings);
            }
        }
        //*********************************************************************************************
        private void CheckCurrentVersions()
        {
            bool FWUpdated = false;
            bool SWUpdated = false;

            // Nothing is compared while the first byte of CFWVersion is 0; otherwise the firmware
            // and software versions are each compared with the saved copies.
            if (Adapter.CFWVersion[0] != 0)
            {
                // A version counts as updated only when it differs from the saved one and its
                // IsNew flag is set; the first two elements are then copied into the settings.
                if (!Helper.ArrayEquals(Adapter.CFWVersion, App.Settings.Data.CurrentFWVersion) && Adapter.IsNewFWVersion)
                {
                    FWUpdated = true;
                    Array.Copy(Adapter.CFWVersion, App.Settings.Data.CurrentFWVersion, 2);
                }

                if (!Helper.ArrayEquals(AppData.CurrentSWVersion, App.Settings.Data.CurrentSWVersion) && AppData.IsNewSWVersion)
                {
                    SWUpdated = true;
                    Array.Copy(AppData.CurrentSWVersion, App.Settings.Data.CurrentSWVersion, 2);
                }

                // Settings are saved once for both changes before the alert; with both updated the
                // message is the firmware text, a blank line, then the software text.
                if (FWUpdated || SWUpdated)
                {
                    App.Settings.Save();
                    string msg = "";
                    if (FWUpdated)
                    {
                        msg = Language.Base.Alert_NewFWVersion;
                    }
                    if (SWUpdated)
                    {
                        if (msg == "")
                        {
                            msg = Language.Base.Alert_NewSWVersion;
                        }
                        else
                        {
                            msg = msg + "\r\n\r\n" + Language.Base.Alert_NewSWVersion;
                        }
                    }
                    FWUpdated = false;
                    SWUpdated = false;
                    AppBase.Alert.ShowAlert(msg);
                }
            }
        }
        //*********************************************************************************************
        private bool ValidateEmailAddress()
        {
            // An empty validation message means the address is valid; any other message is shown
            // to the user and the method returns false.
            string msg = Email.GetValidationMessage();
            if (msg != "")
            {
                AppBase.Alert.ShowAlert(msg);
            }
            return (msg == "");
        }
        //*********************************************************************************************
        private void CheckTimeZone()
        {
            // A negative index means no time zone has been picked; the index starts at 0 and each
            // entry whose StandardName matches the local zone overwrites it and is saved, so the
            // last match wins.
            if (AppData.Storage.Data.TimeZoneIndex<0)
            {
                AppData.Storage.Data.TimeZoneIndex = 0;
                TimeZoneInfo Zone = TimeZoneInfo.Local;
                for (int i = 0; i < AppData.TimeZones.Length; i++)
                {
                    if (AppData.TimeZones[i].StandardName == Zone.StandardName)
                    {
                        AppData.Storage.Data.TimeZoneIndex = i;
                        AppData.Storage.Save();
                    }
                }
                // The alert is shown whether or not a matching zone was found, so the user can
                // check the choice.
                AppBase.Alert.ShowAlert(Language.Base.Alert_SetTimeZone);
            }
        }
        //*********************************************************************************************
        private void CheckSystemError()
        {
            // An Exception.txt file in the app folder is taken as a sign of an earlier failure and
            // reported at start-up.
            if (Helper.FileExists(AppData.AppPath, "Exception.txt"))
            {
                AppBase.Alert.ShowSystemError();
            }
        }
        //*********************************************************************************************
        //*********************************************************************************************
        // Event Support Functions
        //*********************************************************************************************
        //*********************************************************************************************
        //*********************************************************************************************

        //*********************************************************************************************
        private void OnCreate()
        {
            // The one-time reset of flags, brightness, rotation lock and Registration runs when
            // neither the width (PageWidth is passed by ref) nor the language changed, or when the
            // theme changed.
            if ((!DalleLor.DeviceHelper.OrientationChanged(ref PageWidth) && !IsLanguageChanged) || IsThemeChanged)
            {
                AppBase.IsEnding = false;
                App.IsDemoMode = false;
                AllowTouch = false;
                AppBase.AllowRotation = false;
                Adapter.IsRebooting = false;
                HasFocus = false;
                RetrievingData = false;

                DalleLor.DeviceHelper.GetBrightnessMode();
                DalleLor.DeviceHelper.LockRotation(App.Settings.Data.ForcePortrait, AppBase.AllowRotation);

                Registration = new Registration(AppData.AppPath);
            }

            // The spinner is hidden and touch restored before the buttons are decided below.
            HideProgressBar();


            LogoImage.IsVisible = false;
            // During start-up all buttons start dimmed until a connection succeeds; after a
            // language or theme rebuild both change flags are cleared and the buttons match the
            // current connection state.
            if (IsStarting)
            {
                InitializeButtons(false);
            }
            else
            {
                IsLanguageChanged = false;
                IsThemeChanged = false;
                if (App.IsDemoMode)
                {
                    ShowNotConnected();
                }
                else
                {
                    InitializeButtons(true);
                    if (IsConnected)
                    {
                        ShowDisconnectButton();
                    }
                }
            }
            // ShowStatus runs last so the status text reflects the flags changed above.
            ShowStatus();
        }
        //*********************************************************************************************
        private void OnResume()
        {
            // A missing logo means the views were never built, so the page is built before
            // anything touches them.
            if (LogoImage == null)
            {
                ShowPage();
            }
            ShowLogoImage();

            if (App.ShowDemo)
            {
                ShowDemo();
            }
            // The adapter is left untouched without a messaging object, while remoting, in demo
            // mode, or with an incompatible adapter.
            if ((CommMessaging == null) || (IsRemoting == true) || (App.IsDemoMode) || !Adapter.IsCompatible)
            {
                return;
            }
            // InitializeAdapter itself returns at once when the link is not connected; when it is,
            // the engine id and VIN are requested again.
            InitializeAdapter();
            if (IsConnected)
            {
                GetData();
            }
        }
        //*********************************************************************************************
        protected internal override void OnWindowFocusChanged(bool WindowHasFocus)
        {
            // Nothing below runs unless HasFocus is true after the base call.
            base.OnWindowFocusChanged(WindowHasFocus);
            if (!HasFocus)
            {
                return;
            }

            DalleLor.DeviceHelper.SetBrightnessMode(App.Settings.Data.AppBrightness);
            // With a compatible adapter, an invalid email address stops start-up here; on the
            // first start the app drops into demo mode instead of connecting.
            if (Adapter.IsCompatible)
            {
                if (!ValidateEmailAddress())
                {
                    if (IsStarting)
                    {
                        IsStarting = false;
                        SetDemoMode();
                    }
                    return;
                }
            }
            else if (!Adapter.IsCompatible)
            {
                // An incompatible adapter is disconnected and every button dimmed except About,
                // the only way on from this state.
                if (IsConnected)
                {
                    CommMessaging.Disconnect();
                }
                InitializeButtons(false);
                ShowAboutButton();
                IsStarting = false;
                return;
            }
            // A pending factory reset dims the buttons and shows the reset alert; its Acknowledge
            // event later leads to SayGoodbye.
            if (App.ResetFactorySettings)
            {
                InitializeButtons(false);
                AppBase.Alert.ShowResetFactorySettingsAlert();
                IsStarting = false;
                return;
            }

            // SetHandler hooks this page to CommMessaging events, so it is called only when a
            // messaging object exists.
            if (CommMessaging != null)
            {
                SetHandler();
            }
            // On the first start the spinner is shown, which also starts the connect thread;
            // IsStarting is cleared so this happens once.
            if (IsStarting)
            {
                ShowProgressBar();
                IsStarting = false;
            }
            else
            {
                // Later focus gains show one of three states: reconnect messages, the connected
                // status with key-off or remoting warnings, or the connect button.
                if (IsReconnecting)
                {
                    ShowReconnectMessages();
                }
                else
                {
                    if (IsConnected)
                    {
                        if (CommMessaging != null)
                        {
                            ShowStatus();
                            if (KeyIsOff)
                            {
                                AppBase.Alert.ShowKeyOffWarning();
                            }
                            else if (CommMessaging.IsClientRemoting)
                            {
                                AppBase.Alert.ShowQuickInfoMessage(Language.Base.Alert_RemoteWarning);
                            }
                        }
                    }
                    else
                    {
                        ShowConnectButton();
                        // When the first byte of Adapter.FWVersion is 0 the app tries demo mode,
                        // which SetDemoMode refuses once a connection has been made.
                        if (Adapter.FWVersion[0] == 0)
                        {
                            if (!App.IsDemoMode)
                            {
                                SetDemoMode();
                                if (App.IsDemoMode)
                                {
                                    AppBase.Alert.ShowDemoWarning();
                                }
                            }
                        }
                        if (AppBase.WasConnected)
                        {
                            AppBase.Alert.ShowStaticWarning();
                        }
                    }
                }
                // The Faults button blinks in demo mode, and otherwise only while the truck has
                // active faults.
                if (App.ShowDemo)
                {
                    AnimateFaults(true);
                }
                else
                {
                    AnimateFaults(TruckHasActiveFaults);
                }
            }
        }
        //*********************************************************************************************
        //*********************************************************************************************
        // Adapter Events
        //*********************************************************************************************
        protected internal override void AdapterReconnecting()
        {
            // While the adapter reconnects, the buttons are dimmed and the spinner shown;
            // ShowProgressBar does not start a new connect thread because a reconnect is under
            // way.
            base.AdapterReconnecting();
            if (AppBase.IsEnding)
            {
                return;
            }
            ShowStatus();
            InitializeButtons(false);
            ShowProgressBar();
            // Logging stays reachable during the reconnect while logging is active and the device
            // has power.
            if ((DataLogging.IsLogging) && (AppData.Device.IsPowered))
            {
                ShowLoggingButton();
            }
            // The IFTA button is enabled when either kind of logging is running and the device has
            // power.
            if (DataLogging.IsLogging || IFTALogging.IsLogging)
            {
                if (AppData.Device.IsPowered)
                {
                    ShowIFTAButton();
                }
            }
            // The disconnect button stays on so the user can end the reconnect.
            ShowDisconnectButton();
        }
        //*********************************************************************************************
        protected internal override void AdapterReconnected()
        {
            base.AdapterReconnected();
            if (AppBase.IsEnding)
            {
                return;
            }

            // All buttons come back and the spinner goes away once the link is restored.
            InitializeButtons(true);
            HideProgressBar();
            ShowDisconnectButton();
        }
        //*********************************************************************************************
        protected internal override void AdapterNotReconnected()
        {
            base.AdapterNotReconnected();
            if (AppBase.IsEnding)
            {
                return;
            }
            // While logging continues on a powered device, the reconnect screen is kept and the
            // connect button is not shown.
            if ((DataLogging.IsLogging || IFTALogging.IsLogging) & AppData.Device.IsPowered)
            {
                return;
            }
            HideProgressBar();
            ShowConnectButton();
        }
        //*********************************************************************************************
        //*********************************************************************************************
        // Private Functions
        //*********************************************************************************************
        private void StartMessaging()
        {
            try
            {
                // An incompatible adapter is reported, logged as a notification and dropped; the
                // rest of the set-up is skipped.
                if (!Adapter.IsCompatible)
                {
                    AppBase.Alert.ShowAlert(Language.Base.Alert_IncompatibleVersion);
                    Helper.SendNotification("Incompatible Adapter.");
                    CommMessaging.Disconnect();
                }
                else
                {
                    AnimateFaults(false);
                    // Firmware older than 3.4 is treated as authenticated, so only newer firmware
                    // can fail the check below.
                    if (!Adapter.IsFWVersion_3_4_Plus)
                    {
                        Adapter.IsAuthenticated = true;
                    }

                    // An adapter that fails authentication gets the connect button and an alert,
                    // and no PIDs are requested from it.
                    if (!Adapter.IsAuthenticated)
                    {
                        ShowConnectButton();
                        AppBase.Alert.ShowAlert(Language.Base.Alert_NotAuthenticated);
                    }
                    else
                    {
                        // With an authenticated adapter, versions are checked, the adapter is
                        // remembered, and extra PIDs are synced according to firmware level before
                        // the general batch.
                        CheckCurrentVersions();
                        CommMessaging.SetLastConnectedAdapter();

                        if (Adapter.IsFWVersion_3_3_Plus)
                        {
                            CommMessaging.SendSyncPID(CommData.PIDExt.AdapterMACAddress);
                        }
                        if (Adapter.IsFWVersion_3_6_Plus)
                        {
                            CommMessaging.SendSyncPID(CommData.PIDExt.J1772Settings);
                        }


                        // The nine PIDs are sent together in one SendSyncPIDs call.
                        Pids = new CommData.PID[9];
                        Pids[0] = CommData.PID.GetSleepMode;
                        Pids[1] = CommData.PID.GetLedBrightness;
                        Pids[2] = CommData.PID.GetCANAvailable;
                        Pids[3] = CommData.PID.GetJ1708Available;
                        Pids[4] = CommData.PID.GetPerformanceMode;
                        Pids[5] = CommData.PID.GetCANAvailable;
                        Pids[6] = CommData.PID.VIN;
                        Pids[7] = CommData.PID.EngineId;
                        Pids[8] = CommData.PID.EngineSoftwareId;

                        CommMessaging.SendSyncPIDs(Pids);
                    }

                    // A key-off warning is shown for compatible adapters whether or not
                    // authentication passed, and stored settings are then pushed by
                    // InitializeAdapter.
                    if (KeyIsOff)
                    {
                        AppBase.Alert.ShowKeyOffWarning();
                    }
                    InitializeAdapter();
                }
                // A real connection ends demo mode even when the adapter turned out to be
                // incompatible.
                App.IsDemoMode = false;
                ShowStatus();

                // For a new adapter ShowApp is put off until its data has arrived, either from
                // CommDataHandlerUI or from NewAdapterIsReady after the timer.
                if (!AppData.IsNewAdapter)
                {
                    ShowApp();
                }
            }
            catch (Exception e)
            {
                AppBase.Alert.ShowSystemError("Home StartMessaging", e);
            }
        }
        //*********************************************************************************************
        private void ShowApp()
        {
            // Data is requested before the buttons are re-enabled; an incompatible adapter leaves
            // only About active.
            if (Adapter.IsCompatible)
            {
                GetData();
            }

            ShowLogoImage();
            if (Adapter.IsCompatible)
            {
                InitializeButtons(true);
            }
            else
            {
                InitializeButtons(false);
                ShowAboutButton();
            }
            // Marks that the next key-on seen by UpdateUI should request CAN availability once.
            FirstKeyOn = true;
        }
        //*********************************************************************************************
        private void InitializeAdapter()
        {
            try
            {
                // Nothing is sent while the link is down.
                if (CommMessaging.IsConnected == false)
                {
                    return;
                }
                // Adapter data is cleared first; each stored setting below is then compared with
                // the adapter's value, and only settings that differ are copied and sent.
                CommMessaging.ClearAdapterData();

                if (AppData.Storage.Data.SleepMode != Adapter.SleepMode)
                {
                    Adapter.SleepMode = AppData.Storage.Data.SleepMode;
                    CommMessaging.SendSleepMode();
                }

                if (AppData.Storage.Data.LedBrightness != Adapter.LedBrightness)
                {
                    Adapter.LedBrightness = AppData.Storage.Data.LedBrightness;
                    CommMessaging.SendLedBrightness();
                }

                // Performance mode is sent only to firmware 3.8 or later, even when the stored
                // value differs.
                if (AppData.Storage.Data.PerformanceMode != Adapter.PerformanceMode && Adapter.IsFWVersion_3_8_Plus)
                {
                    Adapter.PerformanceMode = AppData.Storage.Data.PerformanceMode;
                    CommMessaging.SendPerformanceMode();
                }

                if (AppData.Storage.Data.IgnoreDataBus != Adapter.IgnoreDataBus)
                {
                    Adapter.IgnoreDataBus = AppData.Storage.Data.IgnoreDataBus;
                    CommMessaging.SendIgnoreDataBus();
                }

                if (AppData.Storage.Data.IsHeartbeatOn != Adapter.IsHeartbeatOn)
                {
                    Adapter.IsHeartbeatOn = AppData.Storage.Data.IsHeartbeatOn;
                    CommMessaging.SendHeartbeatOnOff();
                }

                if (AppData.Storage.Data.IsNotificationsOn != Adapter.IsNotificationsOn)
                {
                    Adapter.IsNotificationsOn = AppData.Storage.Data.IsNotificationsOn;
                    CommMessaging.SendNotificatonsOnOff();
                }

                // The J1939 source and J1708 MID go out in one message, so a change to either
                // sends both.
                if ((AppData.Storage.Data.J1939Source != Adapter.J1939Source) ||
                    (AppData.Storage.Data.J1708MID != Adapter.J1708MID))
                {
                    Adapter.J1939Source = AppData.Storage.Data.J1939Source;
                    Adapter.J1708MID = AppData.Storage.Data.J1708MID;
                    CommMessaging.SendAdapterSource();
                }

                // The 500k bus setting needs firmware 3.3 or later and the J1708 keep-open setting
                // needs 3.6 or later.
                if ((AppData.Storage.Data.Force500kBus != Adapter.Is500kBus) && (Adapter.IsFWVersion_3_3_Plus == true))
                {
                    Adapter.Is500kBus = AppData.Storage.Data.Force500kBus;
                    CommMessaging.SendForce500kBus();
                }

                if ((AppData.Storage.Data.J1708KeepPortOpen != Adapter.J1708KeepPortOpen) && (Adapter.IsFWVersion_3_6_Plus == true))
                {
                    Adapter.J1708KeepPortOpen = AppData.Storage.Data.J1708KeepPortOpen;
                    CommMessaging.SendJ1708KeepPortOpen();
                }

                // After the settings are sent, adapter variables are set, data connected and fault
                // monitoring started, in that order.
                CommMessaging.SetAdpterVariables();
                ConnectData();
                MonitorFaults();
            }
            catch (Exception e)
            {
                AppBase.Alert.ShowSystemError("Home InitializeAdapter", e);
            }
        }
        //*********************************************************************************************
        private void GetData()
        {
            // Both requests are sent without waiting; the answers come back later as UpdateUI data
            // events.
            CommMessaging.SendPID(CommData.PID.EngineId);
            CommMessaging.SendPID(CommData.PID.VIN);
        }
        //*********************************************************************************************
        //*********************************************************************************************
        //*********************************************************************************************
        protected internal override void ShowDemo()
        {
            // Demo mode here only means starting the Faults button animation.
            AnimateFaults(true);
        }
        //*********************************************************************************************
        private void UpdateUI()
        {
            // The base update runs first; if it marks the app as ending, none of the steps below
            // run.
            UpdateGUI();
            if (AppBase.IsEnding)
            {
                return;
            }
            // Only the first key-on after ShowApp requests CAN availability; the flag is then
            // cleared.
            if (FirstKeyOn && KeyIsOn)
            {
                FirstKeyOn = false;
                CommMessaging.SendPID(CommData.PID.GetCANAvailable);
            }
            ShowStatus();
            CheckKeyState();
            // When J1587 reports a restart with the key on, the restart flag is cleared and each
            // active logger sends its PIDs again.
            if (KeyIsOn && J1587.IsRestarting)
            {
                J1587.IsRestarting = false;
                if (DataLogging.IsLogging)
                {
                    DataLogging.SendPids();
                }
                if (IFTALogging.IsLogging)
                {
                    IFTALogging.SendPids();
                }
            }
            // With the startup setting on, the first time active faults are seen the Faults page
            // is pushed, and RoutedToFaultPage keeps it from being pushed again.
            if (App.Settings.Data.ShowFaultsOnStartup)
            {
                if (!RoutedToFaultPage)
                {
                    if (TruckHasActiveFaults == true)
                    {
                        RoutedToFaultPage = true;
                        Navigation.PushAsync(new Faults());
                    }
                }
            }

            // Animation follows the fault state only while the key is on.
            if (KeyIsOn)
            {
                AnimateFaults(TruckHasActiveFaults);
            }
            if (Truck.VINExists)
            {
                CheckAutoEmailFaults();
            }

            // Registration waits until the engine VIN and the engine, cab body and brake ids are
            // all known.
            if (Truck.EngineVINExists && Truck.Engine.IdExists && Truck.CabBody.IdExists && Truck.Brakes.IdExists)
            {
                RegisterUser();
            }

        }
        //*********************************************************************************************
        // Buttons
        //*********************************************************************************************
        private void InitializeButtons(bool Enable)
        {
            AnimateFaults(false);
            // Every child of the grid is set, labels as well as buttons; callers such as
            // ShowAboutButton then turn single ones back on.
            foreach (View ButtonView in PageButtonsGrid.Children)
            {
                ButtonView.IsEnabled = Enable;

                if (Enable)
                {
                    ButtonView.Opacity = 1;
                }
                else
                {
                    // 0.20 is the dimmed opacity; AnimateFaultsButton restores the same value when
                    // it stops on a disabled button.
                    ButtonView.Opacity = 0.20;
                }
            }
            // Hiding the spinner here is also what lets StartApp re-enable touch.
            ConnectProgress.IsVisible = false;
        }
        //*********************************************************************************************
        private void ShowLogoImage()
        {
            // HideProgressBar shows the logo unless DoNotShowLogo is set; the text title is shown
            // in its place.
            HideProgressBar();
            if (App.Settings.Data.DoNotShowLogo)
            {
                LogoImage.IsVisible = false;
                AppTitle.IsVisible = true;
            }
            else
            {
                LogoImage.IsVisible = true;
            }
            StatusLabel.IsVisible = false;
        }
        //*********************************************************************************************
        private void ShowConnectButton()
        {
            // With an incompatible adapter the connect button is not offered.
            if (!Adapter.IsCompatible)
            {
                return;
            }
            // Set before the disconnect so a Disconnected event raised by it does not redraw the
            // button a second time.
            ShowingConnectButton = true;
            CommMessaging.Disconnect();

            ShowLogoImage();
            // All buttons are enabled, and the disconnect half of the shared cell is then hidden
            // so only Connect shows there.
            InitializeButtons(true);

            DisconnectButton.IsVisible = false;
            DisconnectButtonLabel.IsVisible = false;

            ConnectButton.Opacity = 1;
            ConnectButton.IsEnabled = true;
            ConnectButton.IsVisible = true;
            ConnectButtonLabel.Opacity = 1;
            ConnectButtonLabel.IsEnabled = true;
            ConnectButtonLabel.IsVisible = true;
        }
        //*********************************************************************************************
        private void ShowDisconnectButton()
        {
            // Hides Connect and shows Disconnect in the shared cell; the flag lets the next
            // Disconnected event bring the connect button back.
            ShowingConnectButton = false;
            ConnectButton.IsVisible = false;
            ConnectButtonLabel.IsVisible = false;

            DisconnectButton.Opacity = 1;
            DisconnectButton.IsEnabled = true;
            DisconnectButton.IsVisible = true;
            DisconnectButtonLabel.Opacity = 1;
            DisconnectButtonLabel.IsEnabled = true;
            DisconnectButtonLabel.IsVisible = true;
        }
        //*********************************************************************************************
        private void ShowAboutButton()
        {
            // Only About and its label are re-enabled, leaving the other buttons as
            // InitializeButtons set them.
            ShowLogoImage();
            AboutButton.Opacity = 1;
            AboutButton.IsEnabled = true;
            AboutButtonLabel.Opacity = 1;
            AboutButtonLabel.IsEnabled = true;
        }
        //*********************************************************************************************
        private void ShowLoggingButton()
        {
            // Re-enables one button and its label without touching the rest of the dimmed grid.
            LoggingButton.Opacity = 1;
            LoggingButton.IsEnabled = true;
            LoggingButtonLabel.Opacity = 1;
            LoggingButtonLabel.IsEnabled = true;
        }
        //*********************************************************************************************
        private void ShowIFTAButton()
        {
            IFTAButton.Opacity = 1;
            IFTAButton.IsEnabled = true;
            IFTAButtonLabel.Opacity = 1;
            IFTAButtonLabel.IsEnabled = true;
        }
        //*********************************************************************************************
        private void ShowUserDisconnected()
        {
            // ShowConnectButton already shows the logo; the static warning tells the user the
            // adapter was disconnected.
            ShowLogoImage();
            ShowConnectButton();
            AppBase.Alert.ShowStaticWarning();
        }
        //*********************************************************************************************
        private void ShowNotConnected()
        {
            ShowLogoImage();
            ShowConnectButton();
            // Registers as a demo user before deciding whether demo mode is entered.
            RegisterUser(true);
            // With demo disabled in settings, a short not-connected error is shown instead of
            // entering demo mode.
            if (App.Settings.Data.DoNotShowDemo)
            {
                AppBase.Alert.ShowQuickErrorMessage(Language.Base.Alert_NotConnected);
                return;
            }
            SetDemoMode();
        }
        //*********************************************************************************************
        private void SetDemoMode()
        {
            // Demo mode is not entered a second time, nor once a real connection has been made in
            // this run.
            if (App.IsDemoMode || AppBase.WasConnected)
            {
                return;
            }
            App.IsDemoMode = true;
            if (!App.Settings.Data.DoNotShowDemo)
            {
                AnimateFaults(true);
            }
        }
        //*********************************************************************************************
        //*********************************************************************************************
        //*********************************************************************************************
        //*********************************************************************************************
        // Support Functions
        //*********************************************************************************************
        //*********************************************************************************************
        //*********************************************************************************************
        public static void RegisterUser()
        {
            // Registers as a regular user rather than a demo user.
            RegisterUser(false);
        }
        //*********************************************************************************************
        public static void RegisterUser(bool IsDemoUser)
        {
            try
            {
                // Any failure, including Registration not yet created, is logged and not passed
                // on.
                Registration.RegisterUser(Web.Applications.Trucks, IsDemoUser);
            }
            catch (Exception e)
            {
                Helper.LogMessage("Home RegisterUser", e);
            }
        }
        //*********************************************************************************************
        private void ShowStatus()
        {
            // While starting or without a messaging object the text reads connecting; otherwise
            // the retrieving-data text wins over the text for the current CommState.
            if (AppBase.IsStarting || CommMessaging == null)
            {
                Status = Language.Base.Home_Connecting;
            }
            else
            {
                if (RetrievingData)
                {
                    Status = Language.Base.Home_RetrievingData;
                }
                else
                {
                    switch (CommMessaging.CommState)
                    {
                        case CommStates.Initializing:
                            Status = Language.Base.Home_Initializing;
                            break;
                        case CommStates.Initialized:
                            Status = Language.Base.Home_Initialized;
                            break;
                        case CommStates.BluetoothOff:
                            Status = Language.Base.Home_BluetoothOff;
                            break;
                        case CommStates.Discovering:
                            Status = Language.Base.Home_Discovering;
                            break;
                        case CommStates.Connecting:
                            Status = Language.Base.Home_Connecting;
                            break;
                        case CommStates.Connected:
                            Status = Language.Base.Home_Connected;
                            break;
                        case CommStates.Disconnecting:
                            Status = Language.Base.Home_Disconnecting;
                            break;
                        case CommStates.Disconnected:
                            Status = Language.Base.Home_Disconnected;
                            break;
                        case CommStates.NotConnected:
                            Status = Language.Base.Home_NotConnected;
                            break;
                    }
                }

            }
            // In demo mode or when connected with the logo shown, the text is cleared so only the
            // logo shows, unless a new adapter is still being read, e.g. connected, logo on, not
            // new gives an empty label.
            if ((App.IsDemoMode) || (IsConnected))
            {
                if (App.Settings.Data.DoNotShowLogo == false)
                {
                    if (AppData.IsNewAdapter)
                    {
                        Status = Language.Base.Home_IsNewAdapter;
                    }
                    else
                    {
                        Status = "";
                    }
                }
            }
            StatusLabel.Text = Status;
        }
        //*********************************************************************************************
        //*********************************************************************************************
        //*********************************************************************************************
        //*********************************************************************************************
        // Messaging
        //*********************************************************************************************
        protected internal override void CommHandlerUI(CommBase.EventIds EventId)
        {
            try
            {
                // The base handler runs first; events are ignored once CommMessaging has been
                // disposed and set to null.
                base.CommHandlerUI(EventId);
                if (CommMessaging != null)
                {
                    switch (EventId)
                    {
                        case CommBase.EventIds.Disconnected:
                            // The connect button is drawn once per disconnect; the return skips
                            // nothing else, since the switch is the last step.
                            if (!ShowingConnectButton)
                            {
                                ShowConnectButton();
                                return;
                            }
                            break;
                        case CommBase.EventIds.UpdateStatus:
                            ShowStatus();

                            // A NotConnected or BluetoothOff state while the spinner is up ends
                            // the attempt and may enter demo mode.
                            if ((CommMessaging.CommState == CommStates.NotConnected) ||
                                (CommMessaging.CommState == CommStates.BluetoothOff))
                            {
                                if (ConnectProgress.IsVisible)
                                {
                                    ShowNotConnected();
                                }
                            }
                            break;
                    }
                }
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception e)
            {
                AppBase.Alert.ShowSystemError("Home CommHandlerUI", e);
            }
        }
        //*********************************************************************************************
        protected internal override void CommDataHandlerUI(CommData.EventIds EventId)
        {
            try
            {
                base.CommDataHandlerUI(EventId);
                if (CommMessaging != null)
                {
                    switch (EventId)
                    {
                        // A fresh connection starts messaging; during a reconnect the adapter
                        // events above handle the UI instead.
                        case CommData.EventIds.Connected:
                            ShowStatus();
                            if (!CommMessaging.IsReconnecting)
                            {
                                StartMessaging();
                            }
                            break;
                        case CommData.EventIds.UpdateUI:
                            // ReceivedMessageUpdate is false while this update is handled and set
                            // back to true at the end.
                            CommMessaging.ReceivedMessageUpdate = false;
                            // VariableDataRetrieved is cleared each time; the first pass sets
                            // adapter variables, and a false result for a new adapter shows the
                            // app at once.
                            if (CommMessaging.VariableDataRetrieved)
                            {
                                CommMessaging.VariableDataRetrieved = false;
                                if (!CommMessaging.VariableDataInitialized)
                                {
                                    if (!CommMessaging.SetAdpterVariables())
                                    {
                                        if (AppData.IsNewAdapter)
                                        {
                                            AppData.IsNewAdapter = false;
                                            ShowApp();
                                        }
                                    }
                                }
                                else
                                {
                                    // Once variables are initialized, a new adapter gets one timer
                                    // of NewAdapterInterval milliseconds; a period of -1 means it
                                    // fires only once.
                                    CommMessaging.VariableDataInitialized = false;
                                    if (AppData.IsNewAdapter)
                                    {
                                        if (!RetrievingData)
                                        {
                                            RetrievingData = true;
                                            ShowStatus();
                                            NewAdapterTimer =
                                                new System.Threading.Timer(NewAdapterIsReady, null, NewAdapterInterval, -1);
                                        }
                                    }
                                }
                            }
                            // While a new adapter is still being read, UI updates wait.
                            if (!AppData.IsNewAdapter)
                            {
                                UpdateUI();
                            }
                            CommMessaging.ReceivedMessageUpdate = true;
                            break;
                    }
                }
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception e)
            {
                AppBase.Alert.ShowSystemError("Main HandleMessages", e);
            }
        }
        //*********************************************************************************************
        private void NewAdapterIsReady(object obj)
        {
            // Runs on a timer thread: the timer is stopped and freed first, then the flags are
            // cleared so ShowStatus and UpdateUI behave normally.
            NewAdapterTimer.Change(-1, -1);
            NewAdapterTimer.Dispose();
            NewAdapterTimer = null;

            AppData.IsNewAdapter = false;
            RetrievingData = false;
            // ShowApp touches views, so it is posted to the main thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                ShowApp();
            });
        }
        //*********************************************************************************************
        protected internal override void AlertHandlerUI(AlertsBase.EventIds EventId)
        {
            try
            {
                base.AlertHandlerUI(EventId);
                switch (EventId)
                {
                    case AlertsBase.EventIds.NoAdapter:
                        // A missing adapter shows the not-connected screen unless a reconnect is
                        // running, and demo mode is tried in either case.
                        if (!IsReconnecting)
                        {
                            ShowNotConnected();
                        }
                        SetDemoMode();
                        break;
                    case AlertsBase.EventIds.AdapterError:
                        if (!IsConnected)
                        {
                            ShowConnectButton();
                        }
                        break;
                    case AlertsBase.EventIds.Acknowledge:
                        // Acknowledging the reset alert marks a factory reset in progress and
                        // starts shutdown.
                        App.IsResettingFactorySettings = true;
                        SayGoodbye();
                        break;
                    case AlertsBase.EventIds.SystemError:
                        // A system error cancels any attempt still running before the connect
                        // button and demo mode are offered.
                        if (IsConnecting)
                        {
                            CancelConnection = true;
                            HomeBase.CommMessaging.Disconnect();
                        }
                        ShowConnectButton();
                        SetDemoMode();
                        break;
                    case AlertsBase.EventIds.Closed:
                        if (!IsConnected)
                        {
                            ShowConnectButton();
                        }
                        break;
                }
                // After every event, including ones not listed above, a compatible adapter leads
                // to the demo warning or, when not connected, the connect button and a static
                // warning.
                if (!Adapter.IsCompatible)
                {
                    return;
                }
                if (App.IsDemoMode)
                {
                    AppBase.Alert.ShowDemoWarning();
                    return;
                }

                if (!IsConnected)
                {
                    if (!ConnectButton.IsVisible)
                    {
                        ShowConnectButton();
                    }
                    AppBase.Alert.ShowStaticWarning();
                }
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception e)
            {
                AppBase.Alert.ShowSystemError("Main HandleMessages", e);
            }
        }
        //*********************************************************************************************
        //*********************************************************************************************
        //*********************************************************************************************
        // Connections
        //*********************************************************************************************
        private void Connect()
        {
            // Demo mode ends as soon as the user asks to connect; the disconnect button then
            // doubles as a cancel button while the spinner runs.
            App.IsDemoMode = false;

            ShowDisconnectButton();
            ShowProgressBar();
        }
        //*********************************************************************************************
        private void Disconnect()
        {
            // The user-initiated disconnect is followed by the connect button and a static
            // warning.
            CommMessaging.Disconnect();
            ShowUserDisconnected();
        }
        //*********************************************************************************************
        //*********************************************************************************************
        //*********************************************************************************************
        // Threads
        //*********************************************************************************************
        private void StartConnectThread(bool IsAppStarting)
        {
            // The thread receives IsAppStarting as a boxed object, which ConnectAdapter casts back
            // to bool.
            ConnectThread = new Thread(ConnectAdapter);
            ConnectThread.Start(IsAppStarting);
        }
        //*********************************************************************************************
        private void ConnectAdapter(object IsAppStarting)
        {
            try
            {
                // At app start the attempt waits one second before connecting.
                if ((bool)IsAppStarting)
                {
                    Thread.Sleep(1000);
                }
                if (AppBase.IsEnding)
                {
                    return;
                }

                // Handlers are attached before connecting so the connection events reach this
                // page.
                SetHandler();
                if (CommMessaging == null)
                {
                    return;
                }
                // A failed connect is reported only when the user did not cancel it: a
                // Bluetooth-off alert, or else a no-adapter alert that is also logged.
                if (CommMessaging.Connect() == false)
                {
                    if (!CancelConnection)
                    {
                        if (CommMessaging.Comm.State == CommStates.BluetoothOff)
                        {
                            AppBase.Alert.ShowBluetoothOffAlert();
                        }
                        else
                        {
                            Helper.LogMessage("The Adapter's Bluetooth is Not Connecting.");
                            AppBase.Alert.ShowNoAdapterConnectionAlert();
                        }
                    }
                }
                // Version bytes {4,3} or {4,5} turn on custom sniffing; {4,2} or {5,0} do not.
                if ((AppData.Device.VersionBytes[0] == 4) && (AppData.Device.VersionBytes[1] >= 3))
                {
                    CommMessaging.Comm.IsCustomSniffRequired = true;
                }
                // Cleared after every attempt so the next failure is reported again.
                CancelConnection = false;
            }
            catch (Exception e)
            {
                AppBase.Alert.ShowSystemError("Home ConnectAdapter", e);
            }
        }
        //*********************************************************************************************
        //*********************************************************************************************
        //*********************************************************************************************
        //*********************************************************************************************
        //*********************************************************************************************
        //*********************************************************************************************
        // Progress Animation
        //*********************************************************************************************
        private void ShowProgressBar()
        {
            // Touch stays on so the user can cancel, while rotation is locked during the attempt.
            AllowTouch = true;
            AppBase.AllowRotation = false;
            AnimateProgress(true);
            LogoImage.IsVisible = false;

            StatusLabel.IsVisible = true;
            IsTestingAdapter = false;
            // Only a user or start-up connect starts the connect thread; during a reconnect the
            // spinner alone is shown.
            if (!IsReconnecting)
            {
                IsUserConnecting = true;
                StartConnectThread(IsStarting);
                ShowDisconnectButton();
            }
        }
        //*********************************************************************************************
        private void HideProgressBar()
        {
            // Rotation is allowed again through AllowRotation, which takes the ForcePortrait
            // setting into account.
            IsUserConnecting = false;
            if (ConnectProgress.IsVisible)
            {
                AnimateProgress(false);
            }

            if (App.Settings.Data.DoNotShowLogo == false)
            {
                LogoImage.IsVisible = true;
            }

            AllowTouch = true;
            AppBase.AllowRotation = DalleLor.DeviceHelper.AllowRotation(App.Settings.Data.ForcePortrait);
        }
        //*********************************************************************************************
        private void AnimateProgress(bool Start)
        {
            // Visibility and spinning are switched together; InitializeButtons and StartApp read
            // IsVisible to tell whether an attempt is showing.
            if (Start)
            {
                ConnectProgress.IsVisible = true;
                ConnectProgress.IsRunning = true;
            }
            else
            {
                ConnectProgress.IsVisible = false;
                ConnectProgress.IsRunning = false;
            }
        }
        //*********************************************************************************************
        private void AnimateFaults(bool StartAnimation)
        {
            // Setting the flag to false stops a running loop after its current fade; a new loop
            // starts only when none is running.
            IsAnimatingFaults = StartAnimation;
            if (StartAnimation && !AnimateFaultsStarted)
            {
                AnimateFaultsStarted = true;
                AnimateFaultsButton();
            }
        }
        //*********************************************************************************************
        private async void AnimateFaultsButton()
        {
            try
            {
                // Each pass fades to 0.25 and back over 500 ms each, and the loop also stops when
                // the page loses focus.
                while (IsAnimatingFaults && HasFocus)
                {
                    await FaultsButton.FadeTo(0.25, 500);
                    await FaultsButton.FadeTo(1, 500);
                }
                // The final opacity matches the enabled state, 1 or the dimmed 0.20 used by
                // InitializeButtons.
                if (FaultsButton.IsEnabled)
                {
                    FaultsButton.Opacity = 1;
                }
                else
                {
                    FaultsButton.Opacity = 0.20;
                }
                // Cleared last so AnimateFaults can start a new loop; exceptions from the fades
                // are ignored.
                AnimateFaultsStarted = false;

            }
            catch
            {
            }
        }
        //*********************************************************************************************
        //*********************************************************************************************
        //*********************************************************************************************
        //*********************************************************************************************
        // Support Functions
        //*********************************************************************************************
        private Button SetPageButton(string IconFile)
        {
            // The icon file name is both the button's look and its identity in Button_Clicked.
            Button NewButton = new Button
            {
                Image = IconFile,
                BackgroundColor = AppColor.Background
            };
            NewButton.Clicked += Button_Clicked;
            return NewButton;
        }
        //*********************************************************************************************
        private StackLayout SetPageLabel(Label PageLabel)
        {
            // The negative left padding cancels GridPaddingLeft inside the label's cell.
            StackLayout LabelStack = new StackLayout
            {
                Padding = new Thickness(-GridPaddingLeft, 0, 0, 0),
                Children = { PageLabel }
            };
            return LabelStack;
        }
        //*********************************************************************************************
        //*********************************************************************************************
        //*********************************************************************************************
        //*********************************************************************************************
        // Events
        //*********************************************************************************************
        private async void Button_Clicked(object sender, EventArgs e)
        {
            // Any pending alert is marked closed and NavPage cleared, so only a page chosen below
            // is pushed.
            Button clickedButton = (Button)sender;

            AppBase.Alert.AlertShowing = false;
            NavPage = null;

            // The clicked icon name picks the page; the connect icon, shared by both connect
            // buttons, picks connect, cancel or disconnect instead.
            if ((string)clickedButton.Image == TripImage)
            {
                NavPage = new Trip();
            }
            else if ((string)clickedButton.Image == DriveImage)
            {
                NavPage = new Drive();
            }
            else if ((string)clickedButton.Image == RepairImage)
            {
                NavPage = new Repair();
            }
            else if ((string)clickedButton.Image == FaultsImage)
            {
                NavPage = new Faults();
            }
            else if ((string)clickedButton.Image == InfoImage)
            {
                NavPage = new Info();
            }
            else if ((string)clickedButton.Image == LoggingImage)
            {
                NavPage = new Logging();
            }
            else if ((string)clickedButton.Image == IFTAImage)
            {
                NavPage = new IFTA();
            }
            else if ((string)clickedButton.Image == RemotingImage)
            {
                NavPage = new Remoting();
            }
            else if ((string)clickedButton.Image == SettingsImage)
            {
                NavPage = new Settings1();
            }
            else if ((string)clickedButton.Image == AboutImage)
            {
                NavPage = new About();
            }
            else if ((string)clickedButton.Image == ConnectImage)
            {
                // All buttons dim first; Disconnect or ShowNotConnected later bring the connect
                // button back, and Connect shows Disconnect for cancelling.
                InitializeButtons(false);
                if (IsConnected)
                {
                    Disconnect();
                }
                else
                {
                    // A second press during an attempt cancels it and shows the not-connected
                    // screen, followed by the demo or static warning.
                    if (IsConnecting)
                    {
                        CancelConnection = true;
                        CommMessaging.Disconnect();
                        ShowNotConnected();

                        if (App.IsDemoMode)
                        {
                            AppBase.Alert.ShowDemoWarning();
                        }
                        else if (AppBase.WasConnected)
                        {
                            AppBase.Alert.ShowStaticWarning();
                        }
                    }
                    else
                    {
                        Connect();
                    }
                }
                ShowStatus();
            }
            // Page pushes are awaited so navigation finishes inside this handler.
            if (NavPage != null)
            {
                await Navigation.PushAsync(NavPage);
            }
        }
        //*********************************************************************************************
        //*********************************************************************************************
        //*********************************************************************************************
        //*********************************************************************************************
        // End App
        //*********************************************************************************************
        //*********************************************************************************************
        public void SayGoodbye()
        {
            // Starts shutdown on a new thread, which only posts EndApplicationUI to the main
            // thread, so the caller returns at once.
            EndApplicationThread = new System.Threading.Thread(EndApplication);
            EndApplicationThread.Start();
        }
        //*********************************************************************************************
        private void EndApplication()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                EndApplicationUI();
            });
        }
        //*********************************************************************************************
        private void EndApplicationUI()
        {
            try
            {
                // IsEnding is set first so size, focus and adapter handlers stop reacting while
                // the page is taken apart.
                Helper.LogMessage("App is ending.");
                AppBase.IsEnding = true;
                IsFirstTimeStarting = false;
                AnimateFaults(false);

                HideProgressBar();
                // Active loggers are stopped before storage is saved and the messaging object is
                // disposed.
                if (DataLogging.IsLogging)
                {
                    DataLogging.StopLogging();
                }
                if (IFTALogging.IsLogging)
                {
                    IFTALogging.StopLogging();
                }
                // A factory reset clears messaging data and, while still connected, tells the
                // adapter to reset before the link is disposed below.
                if (App.ResetFactorySettings)
                {
                    HomeBase.CommMessaging.InitializeData();
                    if (IsConnected)
                    {
                        CommMessaging.ResetFactorySettings();
                    }
                }

                // Sniffed data and storage are saved before the truck data is cleared.
                if (AppData.Storage.Data.SniffPGNs)
                {
                    Helper.SaveSniffData();
                }
                AppData.Storage.Save();
                if (App.Settings.Data.ClearDataOnExit)
                {
                    Truck.Initialize();
                }
                // Faults are always cleared; the rest of the truck data only when ClearDataOnExit
                // is set.
                Truck.ClearFaults();
                if (App.ResetFactorySettings)
                {
                    InitializeButtons(false);
                }
                else
                {
                    ShowConnectButton();
                }

                // After disposal CommMessaging is null, so IsRemoting and IsConnecting return
                // false and the comm handlers ignore events.
                HomeBase.CommMessaging.Dispose();
                HomeBase.CommMessaging = null;
                AppData.Device.Dispose();

                App.IsDemoMode = false;

                if (App.Settings.Data.AppBrightness)
                {
                    DalleLor.DeviceHelper.RestoreBrightnessMode();
                }

                // A factory reset deletes the app folder, clears the cache and kills the app;
                // otherwise the app is killed only when KillApp is set, and any exception during
                // shutdown is ignored.
                if (App.ResetFactorySettings)
                {
                    Helper.DeleteDirectory(AppData.AppPath);
                    DalleLor.DeviceHelper.ClearCache();
                    App.ResetFactorySettings = false;
                    DalleLor.DeviceHelper.KillApp();
                }
                else if (AppBase.KillApp)
                {
                    DalleLor.DeviceHelper.KillApp();
                }
            }
            catch (Exception)
            {
            }
        }


        //*********************************************************************************************
        //*********************************************************************************************
        //*********************************************************************************************
    }
}
