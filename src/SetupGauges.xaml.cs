/*
 * Builds two invisible probe text gauges, waits for their first size reports and stores those
 * sizes in static BfTextGauge properties, then opens the first real page. OnAppearing awaits
 * Initialize, which adds the probes to their layouts with SizeChanged handlers attached. The
 * handlers record the sizes, hide the layouts and set the two flags that OnAppearing polls.
 * StartApp then pushes Home or EULA. If that push throws, the page shows an error, notifies,
 * emails the exception and kills the app.
 */
using System;

using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;
using Syncfusion.ListView.XForms;
using System.Xml.Serialization;
using System.IO;
using DalleLor;

namespace FennoVan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SetupGauges : ContentPage
    {
        //
        // Constructors and Destructors
        //

        public SetupGauges()
        {
            // Do not show the nav bar
            NavigationPage.SetHasNavigationBar(this, false);
            //
            // Load the page
            InitializeComponent();
            //
            // Set background
            this.BackgroundColor = Color.White;
            this.Title = App.Title;
            //
            // Set labels
            InitializingLabel.Text = Language.Base.Startup_Initializing;
            InitializingLabel.FontSize = 30;
            InitializingLabel.TextColor = Color.Black;
            InitializingLabel.IsVisible = true;
        }

        //
        // OnAppearing
        //
        
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Initialize
            await this.Initialize();
            //
            // Wait for the gauges to learn their size
            int Timeout = 1000;
            // Timeout drops by 100 after each 100 ms sleep, going 900, 800 … 0. Zero is not below
            // zero, so the break comes after the eleventh sleep, at -100. StartApp therefore runs
            // after about 1.1 s even if a gauge never reported its size.
            while (!TextGaugeSized || !TextOnlyGaugeSized)
            {
                await Helper.SleepAsync(100);
                //
                // Reduce Timeout
                Timeout -= 100;
                if (Timeout < 0)
                    break;
            }
            //
            // Start App
            await this.StartApp();
        }

        //
        // OnSizeAllocated
        //
        protected override void OnSizeAllocated(double Width, double Height)
        {
            base.OnSizeAllocated(Width, Height);
        }

        //
        // Initialize
        //
        bool TextGaugeSized = false;
        /// <summary>
        /// Both flags start false and are only ever set to true, by the SizeChanged handlers. The
        /// polling loop in OnAppearing reads them.
        /// </summary>
        bool TextOnlyGaugeSized = false;

        /// <summary>
        /// Opacity 0 keeps the probes unseen while they still take part in layout. They only get a
        /// size once they are added to their layouts at the end of each block.
        /// </summary>
        async Task Initialize()
        {
            // Create some gauges so that we can get their default size
            BfTextGauge TextGauge = new BfTextGauge();
            TextGauge.TextType          = BfVehicleDash.TextTypes.SelectedGear;
            TextGauge.Opacity           = 0;
            TextGauge.Name              = "X";
            await TextGauge.Create(true);
            TextGauge.Update("X", 0);
            // The handler is attached before Children.Add so that the first size allocation after
            // adding is not missed.
            TextGauge.SizeChanged += TextGauge_SizeChanged;
            TextGaugeLayout.Children.Add(TextGauge);

            BfTextGauge TextOnlyGauge = new BfTextGauge();
            TextOnlyGauge.TextType      = BfVehicleDash.TextTypes.Text;
            TextOnlyGauge.Opacity       = 0;
            TextOnlyGauge.IsTextOnly    = true;
            TextOnlyGauge.Name          = "X";
            await TextOnlyGauge.Create(true);
            TextOnlyGauge.SizeChanged += TextOnlyGauge_SizeChanged;
            TextOnlyGaugeLayout.Children.Add(TextOnlyGauge);
        }

        //
        // StartApp
        //
        public async Task StartApp()
        {
            // Any exception thrown while pushing the first page ends the app after it is reported.
            try
            {
                //
                // First page
                if (App.Settings.Data.DoNotShowEULA)
                    await Navigation.PushAsync(new Home(), false);
                else
                    await Navigation.PushAsync(new EULA(), false);
            }
            catch (Exception Ex)
            {
                string ErrorMessage = Language.Base.Startup_GaugesSystemError;
                SystemErrorLabel.Text           = ErrorMessage;
                SystemErrorLabel.IsVisible      = true;
                // The notification and the email each have their own empty catch, so neither
                // failure can stop KillApplication from running.
                try
                {
                    DeviceHelper.ShowNotification(ErrorMessage);
                }
                catch { }
                //
                // Email developer
                try
                {
                    await Email.SendNotification("SetupGauges StartApp", Ex);
                }
                catch { }
                //
                // Kill App
                await App.KillApplication();
            }
        }

        //
        // TextGauge_SizeChanged
        //
        void TextGauge_SizeChanged(object sender, EventArgs e)
        {
            // The size comes from the inner NameValueLayout, not from the gauge itself. It is
            // written to static properties that every BfTextGauge shares. If SizeChanged fires
            // again, the values are overwritten.
            StackLayout NameValueLayout = (sender as BfTextGauge).NameValueLayout;
            BfTextGauge.BaseWidth       = NameValueLayout.Width;
            BfTextGauge.BaseHeight      = NameValueLayout.Height;
            //
            // Don't show
            TextGaugeLayout.IsVisible = false;

            TextGaugeSized              = true;
        }

        //
        // TextOnlyGauge_SizeChanged
        //
        void TextOnlyGauge_SizeChanged(object sender, EventArgs e)
        {
            // This handler mirrors TextGauge_SizeChanged but fills the text-only base size.
            StackLayout NameValueLayout = (sender as BfTextGauge).NameValueLayout;
            BfTextGauge.BaseTextOnlyWidth   = NameValueLayout.Width;
            BfTextGauge.BaseTextOnlyHeight  = NameValueLayout.Height;
            //
            // Don't show
            TextOnlyGaugeLayout.IsVisible = false;

            TextOnlyGaugeSized = true;
        }
    }
}
