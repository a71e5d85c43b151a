/*
 * Runs an adapter assembly test from one page: it shows numbered instructions, and one button
 * either connects the adapter or disconnects it. After a successful connection, the page sends the
 * assembly-test command. OnStart copies the app-wide demo flag into IsDemoMode, clears that flag,
 * and fixes Bluetooth settings before restarting Bluetooth; OnDisappearingAsync puts the flag
 * back. The button's own text holds the connect/disconnect state: ConnectAdapter reads it and
 * SetConnectButton writes it. ShowStatus records each reported result in TestStatus, which
 * DisconnectAdapter checks to decide whether to wait before showing Disconnected.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FennoVan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Testing : AsyncBasePage
    {
        //Properties
        private bool IsDemoMode;

        public const string Test_Title = "FennoVan Assembly Test";
        /// <summary>
        /// Shown by ShowStatus for TestStatuses.TestSuccess; each of the four failure texts below
        /// matches one failure status in the same if/else chain.
        /// </summary>
        public const string Test_Successful = "The Assembly Test was Successful.\n\nBoth the Adapter and the Tester LEDs should be solid Green.\n\nDisconnect the Adapter and wait for the LEDs to blink Blue. Then Package the Adapter and send it to Shipping.\n\nAfter the Adapter is disconnected, Ensure the Tester LEDs are blinking Blue. If not, unplug and re-plug the Tester.";
        public const string TestingJ1939_Failed = "The CAN connection from the Tester to the Adapter failed.\n\nDisconnect the Adapter and wait for the LEDs to blink Blue. Then Unplug and re-plug the Adapter and try the Test again.\n\nIf the Test continues to fail, Note this Error and send the Adapter to Repair.";
        public const string TestingJ1708_Failed = "The 485 connection from the Tester to the Adapter failed.\n\nDisconnect the Adapter and wait for the LEDs to blink Blue. Then Unplug and re-plug the Adapter and try the Test again.\n\nIf the Test continues to fail, Note this Error and send the Adapter to Repair.";
        public const string TesterJ1939_Failed = "The CAN connection from the Adapter to the Tester failed.\n\nDisconnect the Adapter and wait for the LEDs to blink Blue. Then Unplug and re-plug the Adapter and try the Test again.\n\nIf the Test continues to fail, Note this Error and send the Adapter to Repair.";
        public const string TesterJ1708_Failed = "The 485 connection from the Adapter to the Tester failed.\n\nDisconnect the Adapter and wait for the LEDs to blink Blue. Then Unplug and re-plug the Adapter and try the Test again.\n\nIf the Test continues to fail, Note this Error and send the Adapter to Repair.";
        public const string Test_Failed = "\n\nDisconnect the Adapter and wait for the LEDs to blink Blue. Then Unplug and re-plug the Adapter and try the Test again.\n\nIf the Test continues to fail, Note this Error and send the Adapter to Repair.";
        public const string Test_ConnectionFailed = "Unable to connect Bluetooth to the Adapter. Try again or restart the App.\n\nIf this continues, Note this Error and send the Adapter to Repair.";
        public const string Test_CommandFailed = "Unable to send the Test command to the Adapter. The Adapter will now be disconnected. Try again or restart the App.\n\nIf this continues, Note this Error and send the Adapter to Repair.";
        public const string Test_BluetoothFailed = " Try again or restart the App.\n\nIf this continues, Note this Error and send the Adapter to Repair.";
        public const string Test_SendToRepair = "Note this Error and send the Adapter to Repair.";

        /// <summary>
        /// ConnectAdapter compares ConnectButton.Text with this constant to pick the connect path
        /// over the disconnect path, so changing either button label changes that choice too.
        /// </summary>
        public const string Test_ConnectButton = "Connect";
        public const string Test_DisconnectButton = "Disconnect";

        /// <summary>
        /// An instance field rather than a const, because it is built by concatenation; the steps
        /// are separated by blank lines, and ShowPage copies the text into the Instructions
        /// control.
        /// </summary>
        public string Assembly_Instructions = "1.  Ensure the Test Buck Tester LEDs are blinking Blue. If not, unplug and re-plug the Tester." +

                                              "\n\n" + "2.  Plug the Adapter into the Test Buck. The Adapter LEDs will start pulsating Magenta after a short pause then the Adapter LEDs will start blinking Blue." +

                                              "\n\n" + "3.  If the Adapter LEDs do not blink Blue, reject the Adapter and send it to Repair." +

                                              "\n\n" + "4.  Connect the Adapter. The Adapter will immediately start the LED and Connection Test." +

                                              "\n\n" + "5.  Verify that all (3) Adapter LEDs blink Red, Green, and Blue for 3 seconds each. If any of the (3) LEDs are not visible, reject the Adapter." +

                                              "\n\n" + "6.  After the LED Test, the Adapter LEDs will go solid Red for 3 seconds, then start the CAN and 485 Connection Test." +

                                              "\n\n" + "7.  Wait for the Adapter and the Tester LEDs to go solid Green (good) or start blinking Cyan and/or Magenta (faulty). A notification will be shown indicating the test status." +

                                              "\n\n" + "8.  If the LEDs are blinking Cyan or Magenta, Disconnect the Adapter, unplug and re-plug the Adapter, then Connect and try the Test again." +

                                              "\n\n" + "9.  If the LEDs never go solid Green, Record the fault (Adapter LEDs and/or Tester LEDs). Note, Cyan LEDs indicates a faulty CAN connection and Magenta LEDs indicates a faulty 485 connection." +

                                              "\n\n" + "10. Disconnect the Adapter and wait for the LEDs to start blinking Blue." +

                                              "\n\n" + "11. If the Adapter is faulty, reject the Adapter and send it to Repair." +

                                              "\n\n" + "12. If the Adapter passed all tests, remove the Adapter from the Test Buck, insert it into the Package Container, and send it to Shipping." +

                                              "\n\n" + "13. After the Adapter is disconnected, Ensure the Tester LEDs are blinking Blue. If not, unplug and re-plug the Tester.";

        /// <summary>
        /// Texts written to StatusLabel as connecting, testing and disconnecting go on.
        /// </summary>
        public const string Status_Connecting = "Connecting...";
        public const string Status_Connected = "Connected";
        public const string Status_Completed = "Completed";
        public const string Status_Disconnecting = "Disconnecting...";
        public const string Status_Disconnected = "Disconnected";
        public const string Status_ConnectFailed = "Connection Failed";
        public const string Status_Testing = "Testing...";
        public const string Status_TestingFailed = "Test Failed;";

        /// <summary>
        /// In milliseconds: DisconnectAdapter pauses 8000 ms, which is 8 seconds, after stopping
        /// the connection, but only when a test result has been recorded.
        /// </summary>
        private const int DisconnectWaitTime = 8000;

        /// <summary>
        /// Set to NA at the start of each connect attempt and overwritten by ShowStatus;
        /// DisconnectAdapter reads it to decide whether to pause.
        /// </summary>
        private TestStatuses TestStatus;

        //Constructor
        public Testing()
        {
            InitializeComponent();
        }

        //Private Methods
        public override async Task<bool> OnStart()
        {
            // If the base start fails, the page stops here without touching settings or Bluetooth.
            if (!await base.OnStart()) { return false; }

            await OnResume(); 

            // Initialize saves the settings before RestartBluetooth is called on the next line, so
            // the forced values are already stored when the restart begins.
            await Initialize();

            await App.RestartBluetooth();

            return true;
        }

        public override async Task<bool> OnDisappearingAsync()
        {
            try
            {
                // The saved demo flag goes back to the app unless App.IgnoreDisappearing reports
                // that this disappearance should be skipped.
                if (!App.IgnoreDisappearing(IsPageLoaded)) { App.IsDemoMode = IsDemoMode; }

                if (!await base.OnDisappearingAsync()) { return false; }

                return true;
            }
            catch (Exception ex)
            {
                // Exceptions are reported through RaiseSystemError and turned into a false result
                // instead of being thrown to the caller.
                await RaiseSystemError("OnDisappearingAsync - " + App.CurrentPage.ClassId, ex);
                return false;
            }
        }
            
        private async Task Initialize()
        {
            // Keeps the app's demo setting so that OnDisappearingAsync can restore it; the flag is
            // then forced off while this page is in use.
            IsDemoMode = App.IsDemoMode;
            App.IsDemoMode = false;
            
            App.Settings.Data.UseBLE = true;
            App.Settings.Data.RecycleBluetooth = true;
            App.Settings.Data.MinInterval = 300;
            // Together with the next line, this allows one connect attempt and no reconnect
            // attempts.
            App.Settings.Data.MaxConnectAttempts = 1;
            App.Settings.Data.MaxReconnectAttempts = 0;
            // These are only lower bounds: a DiscoveryTimeout of 10 becomes 18, while 25 stays 25;
            // ConnectionTimeout is clamped to at least 30 the same way.
            if (App.Settings.Data.DiscoveryTimeout < 18) { App.Settings.Data.DiscoveryTimeout = 18; }
            if (App.Settings.Data.ConnectionTimeout < 30) { App.Settings.Data.ConnectionTimeout = 30; }

            await App.Settings.Save(false);
        }

        public override async Task ShowPage(ContentPage ContentPage)
        {
            await base.ShowPage(this);

            Controls.SetRowText(Instructions, TextSizes.TextSettings, 100, 1);

            Controls.SetRowHint(StatusLabel, "", TextSizes.TextBody);

            ConnectButton.Text = Test_ConnectButton;

            Instructions.Text = Assembly_Instructions;

            ConnectButton.IsVisible = true;
            ConnectButton.Focus();
            // Passing false lets App.IsConnected decide the label, so a page opened while already
            // connected shows Disconnect.
            SetConnectButton(false);
        }

        private async Task ConnectAdapter()
        {
            await App.Alert.CancelAlert();

            StatusLabel.Text = "";
            StatusLabel.IsVisible = true;

            ConnectProgress.IsVisible = true;
            ConnectProgress.IsRunning = true;

            // The button text is the state: Connect starts a new connection and test, and any
            // other text disconnects.
            if (ConnectButton.Text == Test_ConnectButton)
            {
                // Shows Disconnect while the connection is being made, so a second click takes the
                // disconnect branch.
                SetConnectButton(true);

                // Clears any earlier result, so a disconnect before a new status arrives skips the
                // 8-second wait.
                TestStatus = TestStatuses.NA;

                StatusLabel.Text = Status_Connecting;

                App.IsUserConnecting = true;
                App.IsUserDisconnecting = false;

                // On failure the status label is hidden and the button goes back to the label that
                // matches App.IsConnected.
                if (!await App.CommData.ConnectAdapter())
                {
                    StatusLabel.IsVisible = false;

                    SetConnectButton(false);
                }
                else
                {
                    await ConnectData(false, false, false, true);

                    StatusLabel.Text = Status_Connected;

                    SetConnectButton(false);

                    // The test command is sent only after the label and button show the connected
                    // state.
                    await TestAdapter();
                }
            }
            else
            {
                StatusLabel.Text = Status_Disconnecting;

                App.IsUserDisconnecting = true;

                await DisconnectAdapter();
            }

            // Runs after either branch, so the user connect and disconnect flags and the spinner
            // are always reset.
            App.IsUserConnecting = false;
            App.IsUserDisconnecting = false;

            ConnectProgress.IsVisible = false;
            ConnectProgress.IsRunning = false;
        }

        private void SetConnectButton(bool ShowDisconnectLabel = false)
        {
            // When the adapter is not compatible, the text and enabled state stay as they were;
            // for example, the button stays disabled after DisconnectAdapter turns it off.
            if (!Adapter.IsCompatible) { return; }

            if (App.IsConnected || ShowDisconnectLabel) { ConnectButton.Text = Test_DisconnectButton; } else { ConnectButton.Text = Test_ConnectButton; }
            ConnectButton.IsEnabled = true;
        }

        private async Task TestAdapter()
        {
            // Guards against a connection that dropped between ConnectAdapter and this call.
            if (!App.IsConnected) { return; }

            StatusLabel.Text = Status_Testing;

            await App.CommData.ClearAdapterData(true, false);

            // If the command cannot be sent, the user gets an alert, the adapter is disconnected
            // and Bluetooth is restarted. On success, nothing more happens here, and the result is
            // shown later through ShowStatus.
            if (!await App.CommData.SendSyncPid(PIDCommands.AssemblyTest))
            {
                App.Alert.ShowAlert(Test_Title, Test_CommandFailed, 0, 0, true);
                await DisconnectAdapter();
                await App.RestartBluetooth();

                return;
            }
        }

        public async Task ShowStatus(TestStatuses Status)
        {
            // Calls itself on the main thread because it changes UI controls, then returns so the
            // body does not also run on the calling thread.
            if (!MainThread.IsMainThread)
            {
                await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    await ShowStatus(Status);
                });

                return;
            }

            await Controls.ScrollToBottom(Scrollview, false);

            TestStatus = Status;

            // Any status outside the five listed below, NA for example, produces this text in the
            // alert.
            string DEFAULT = "Unknown Status...";

            string Complete = DEFAULT; 

            if (Status == TestStatuses.TestSuccess)
            {
                Complete = Test_Successful;
            }
            else if (Status == TestStatuses.TestingJ1939Failed)
            {
                Complete = TestingJ1939_Failed;
            }
            else if (Status == TestStatuses.TestingJ1708Failed)
            {
                Complete = TestingJ1708_Failed;
            }
            else if (Status == TestStatuses.TesterJ1939Failed)
            {
                Complete = TesterJ1939_Failed;
            }
            else if (Status == TestStatuses.TesterJ1708Failed)
            {
                Complete = TesterJ1708_Failed;
            }

            // The alert appears only after TestStatus is set, so a disconnect that follows will
            // see the recorded result.
            await App.Alert.ShowAlert(Test_Title, Complete, 0, 0, true);
        }

        private async Task DisconnectAdapter()
        {
            // Does nothing once the app is ending.
            if (App.IsEnding) { return; }

            // Moves to the main thread the same way ShowStatus does, since it changes the button,
            // label and scroll view.
            if (!MainThread.IsMainThread)
            {
                await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    await DisconnectAdapter();
                });

                return;
            }

            // Disabled during the stop and the wait; SetConnectButton enables it again at the end,
            // but only for a compatible adapter.
            ConnectButton.IsEnabled = false;

            await App.CommData.StopConnection();

            App.WasConnected = false;

            // Only a recorded result triggers the pause; a disconnect without any result skips it.
            if (TestStatus != TestStatuses.NA) { await Helper.SleepAsync(DisconnectWaitTime); }

            StatusLabel.Text = Status_Disconnected;

            // Uses the default false, so the label follows App.IsConnected after the connection
            // has been stopped.
            SetConnectButton();

            // Returns the view to the top, where the instructions start; ShowStatus scrolls to the
            // bottom when a result is reported.
            await Controls.ScrollToTop(Scrollview, false);
        }

        // Events

        private async void ConnectButton_Clicked(object sender, EventArgs e)
        {
            // The async void handler awaits the whole connect or disconnect path, so the next
            // click sees the button text left by that path.
            await ConnectAdapter();
        }
    }
}
