/*
 * An About page that shows the app's software version and build date, the adapter's firmware
 * version, hardware version and serial number, company text, and notices when newer software or
 * firmware is available. The constructor builds the controls and sets their labels and text sizes.
 * ConnectData asks the adapter for its version data. UpdateGUI copies the adapter's live values
 * into the page's fields, while ShowDemo fills them with placeholders instead. Both paths then
 * call RefreshUI, which writes the fields to the labels and adds update notices only outside demo
 * mode.
 */
using Xamarin.Forms;

namespace FennoVan
{
	public partial class About : BasePage
	{
        /// <summary>
        /// These cached values let RefreshUI draw either the demo placeholders or the live adapter
        /// values through one path.
        /// </summary>
        private string FirmwareVersion;
        private string HardwareVersion;
        private string SerialNumber;

		public About ()
		{			
            InitializeComponent();
            // This must run after InitializeComponent, because it uses the named XAML controls
            // that only exist once InitializeComponent has run.
            InitializeComponents();

            if (Adapter.IsSimulating)
            {
                AppBase.Alert.ShowQuickInfoMessage("App is using the Simulator.");
            }
		}

        protected internal override void InitializeComponents()
        {
            InitializeComponents(this, App.Pages.About);
            ShowNavBar(NavLayout);

            ControlsBase.SetRowHeader(ApplicationTitle, Language.Base.About_Application, TextSizes.TextBody, 30);
            ControlsBase.SetRowTitle(SWVersionTitle, Language.Base.About_SWVersion, TextSizes.TextBody);
            ControlsBase.SetRowTitle(SWBuildDateTitle, Language.Base.About_BuildDate, TextSizes.TextBody);
            ControlsBase.SetRowHeader(AdapterTitle, Language.Base.About_Adapter, TextSizes.TextBody, 30);
            ControlsBase.SetRowTitle(FWVersionTitle, Language.Base.About_FWVersion, TextSizes.TextBody);
            ControlsBase.SetRowTitle(HWVersionTitle, Language.Base.About_HWVersion, TextSizes.TextBody);
            ControlsBase.SetRowTitle(SerialNoTitle, Language.Base.About_SerialNo, TextSizes.TextBody);
            ControlsBase.SetRowHeader(CompanyTitle, Language.Base.About_Company, TextSizes.TextBody, 30);
            ControlsBase.SetRowData(CompanyText, Language.Base.About_CompanyText, TextSizes.TextBody);
            //update when message arrives
            ControlsBase.SetRowText(SWVersionText, TextSizes.TextBody);
            ControlsBase.SetRowText(SWBuildDateText, TextSizes.TextBody);
            ControlsBase.SetRowText(FWVersionText, TextSizes.TextBody);
            ControlsBase.SetRowText(HWVersionText, TextSizes.TextBody);
            // FWUpdateText and SWUpdateText get their text only in RefreshUI's update branches.
            ControlsBase.SetRowText(FWUpdateText, TextSizes.TextBody);
            ControlsBase.SetRowText(SWUpdateText, TextSizes.TextBody);
            ControlsBase.SetRowText(SerialNoText, TextSizes.TextBody);
        }

        protected internal override void OnResume()
        {
            base.OnResume();
            OnGestureDetector.SwipeLeft = GesturesBase.SwipesLeft.About;
        }

        protected internal override void ConnectData()
        {
            base.ConnectData();
            MonitorFaults();
            // Asks the adapter for its version data; the page fields fill in when UpdateGUI reads
            // Adapter's properties.
            HomeBase.CommMessaging.GetVersion();
        }

        protected internal override void ShowDemo()
        {
            base.ShowDemo();
            // These are fixed placeholders, so the demo shows no real adapter identity.
            FirmwareVersion = "0.0";
            HardwareVersion = "0.0";
            SerialNumber = "0000000000";
            RefreshUI();
        }

        protected internal override void UpdateGUI()
        {
            base.UpdateGUI();
            FirmwareVersion = Adapter.FirmwareVersion;
            HardwareVersion = Adapter.HardwareVersion;
            SerialNumber = Adapter.SerialNumber;

            RefreshUI();
        }

        private void RefreshUI()
        {
            SWVersionText.Text = AppData.Version;
            // The "g" format is the culture's general short date and time pattern, which gives the
            // date plus hours and minutes without seconds.
            SWBuildDateText.Text = AppData.BuildDate.ToString("g");
            FWVersionText.Text = FirmwareVersion;
            HWVersionText.Text = HardwareVersion;
            SerialNoText.Text = SerialNumber;
            // Demo mode shows no update notices, since its placeholder versions have no real
            // adapter behind them.
            if (!App.IsDemoMode)
            {
                if (AppData.IsNewSWVersion)
                {
                    SWUpdateText.Text = " " + AppData.CurrentSoftwareVersion + " " + Language.Base.About_UpdateAvailable;
                    SWUpdateText.TextColor = DataColor.NewVersion;
                }
                // An incompatible adapter gets the same notice as one with older firmware, both
                // showing the current firmware version.
                if (Adapter.IsNewFWVersion || !Adapter.IsCompatible)
                {
                    FWUpdateText.Text = " " + Adapter.CurrentFirmwareVersion + " " + Language.Base.About_UpdateAvailable;
                    FWUpdateText.TextColor = DataColor.NewVersion;
                }
            }
        }
	}
}
