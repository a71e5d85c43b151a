using Android.Content.PM;
using System;
using Xamarin.Forms;

namespace FennoVan
{
    /// <summary>
    ///     Remoting page in Settings
    /// </summary>
    public partial class Remoting
    {
        #region Constructor

        public Remoting()
        {
            // InitializeComponent must run first: it creates RemotingTitle, RemotingText,
            // RemotingButton and NavLayout from the XAML, which InitializeComponents then
            // configures.
            InitializeComponent();
            InitializeComponents();
        }

        #endregion


        #region Initialize Components

        /// <summary>
        ///     Initialize all the controls and layout
        /// </summary>
        protected internal override void InitializeComponents()
        {
            InitializeComponents(this, App.Pages.Remoting);


            #region Assemble Navigation bar

            ShowNavBar(NavLayout);

            #endregion


            #region Assemble Controls

            // Header
            ControlsBase.SetRowHeader(RemotingTitle, Language.Base.Remoting_Title, TextSizes.TextBody);

            // RemoteControl Informations
            ControlsBase.SetRowTitle(RemotingText, Language.Base.Remoting_Text, TextSizes.TextBody);

            // Start or Stop button depending on the current remoting state
            if (Home.IsRemoting)
            {
                ControlsBase.SetButton(RemotingButton, Language.Base.Remoting_StopButton, ButtonColors.Green);
            }
            else
            {
                ControlsBase.SetButton(RemotingButton, Language.Base.Remoting_StartButton, ButtonColors.Green);
            }

            #endregion
        }

        #endregion


        #region OnResume

        protected internal override void OnResume()
        {
            base.OnResume();

            // Set on each resume, so the left swipe follows this page rather than whichever page
            // was shown before.
            OnGestureDetector.SwipeLeft = GesturesBase.SwipesLeft.Remoting;
        }

        #endregion


        #region Buttons - Remoting and Login

        /// <summary>
        ///     Remoting Connect button
        /// </summary>
        private void RemotingButton_Clicked(object sender, EventArgs e)
        {
            // Demo mode is checked before any remoting state is touched, so in demo no connection
            // call is made and the button text never changes.
            if (App.IsDemoMode)
            {
                // Feature is not available in Demo mode
                AppBase.Alert.ShowDemoFeatureWarning();
                return;
            }

            RemoteConnect();
        }

        /// <summary>
        ///     Called when Remoting button is tapped
        /// </summary>
        private void RemoteConnect()
        {
            // Am I connected?
            if (Home.IsRemoting)
            {
                // The same button toggles: the current Home.IsRemoting value, not the button text,
                // decides whether this tap stops or starts.
                StopRemoting();
            }
            else
            {
                StartRemoting();
            }
        }


        /// <summary>
        ///     Start Remoting
        /// </summary>
        private void StartRemoting()
        {
            // disable Remoting while connecting
            RemotingButton.IsEnabled = false;

            // The button stays disabled across both calls so a second tap cannot start another
            // session while the first is still connecting.
            HomeBase.CommMessaging.StartRemoting();
            HomeBase.CommMessaging.ConnectRemoting();

            // enable back Connect button
            RemotingButton.IsEnabled = true;

            // Home.IsRemoting is read again only after both calls return, so they must finish
            // before this check; it is the only success signal for the start.
            if (!Home.IsRemoting)
            {
                AppBase.Alert.ShowErrorMessage(Language.Base.Remoting_Failed);
                return;
            }

            AppBase.Alert.ShowQuickInfoMessage(Language.Base.Remoting_Started);
            RemotingButton.Text = Language.Base.Remoting_StopButton;
        }


        /// <summary>
        ///     Stop Remoting
        /// </summary>
        private void StopRemoting()
        {
            HomeBase.CommMessaging.DisconnectRemoting();

            // The label is switched back without re-reading Home.IsRemoting, so it shows Start
            // even if the disconnect did not take effect.
            RemotingButton.Text = Language.Base.Remoting_StartButton;

            AppBase.Alert.ShowQuickInfoMessage(Language.Base.Remoting_Stopped);
        }

        #endregion
    }
}
