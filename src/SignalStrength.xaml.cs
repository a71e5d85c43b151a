/*
 * Shows a live signal-strength gauge for the connected adapter and lets the user calibrate the
 * closest and furthest signal readings. ShowPage builds the two collapsible sections and creates
 * the colored linear gauge. It also saves and clears the app-wide demo mode, and starts scanning
 * when nothing is connected. Opening either section starts a shared timer whose callback,
 * GetSignal, polls the adapter and widens the calibration bounds while calibrating; it asks the
 * app to update the GUI only when the reading changes, and UpdateGUI then calls RefreshUI to
 * redraw the visible sections. OnDisappearingAsync undoes this setup: it cancels calibration or
 * stops the timer, stops scanning and restores demo mode.
 */
using System;
using System.Threading.Tasks;
using Syncfusion.SfGauge.XForms;
using Xamarin.Forms;
using DalleLor;

namespace FennoVan
{
   public partial class SignalStrength : AsyncBasePage
   {
      #region Locals

      /// <summary>
      /// Link rows returned by Controls.GetPageLink in ShowPage; each one's LineSeparator
      /// visibility is flipped together with its section view.
      /// </summary>
      PageLink SignalStrengthLink;
      PageLink CalibrateSignalLink;

      private const int TitleWidth = 30;
      private const int TextWidth = 65;
      /// <summary>
      /// Integer division: 65 / 2 gives 32.
      /// </summary>
      private const int TextWidthHalf = (int)(TextWidth / 2);

      Color ExcellentColor = Color.Blue;

      CheckBox IgnoreOutOfRangeCheckBox;
      BfLinearGauge SignalGauge;

      /// <summary>
      /// Last reading seen by GetSignal; a tick whose reading equals it triggers no GUI update.
      /// </summary>
      int PreviousSignal;
      /// <summary>
      /// Holds App.IsDemoMode as it was when the page was shown, so OnDisappearingAsync can put it
      /// back after ShowPage has cleared it.
      /// </summary>
      bool IsDemoMode;
      /// <summary>
      /// Toggled by tapping the current-signal row; when true, RefreshUI replaces the gauge value
      /// label with the raw RSSI.
      /// </summary>
      bool ShowRSSI;
      /// <summary>
      /// Gauge boundaries as percentages, filled in ShowPage before AddLinearGauge reads them to
      /// split the scale into colored bands.
      /// </summary>
      double FairPercent;
      double GoodPercent;
      double ExcellentPercent;
      private const double WidthFactor = 2;
      private const double RangeOffset = -80;

      private const string LowSignalStrengthPercentToken = "#LowSignalStrengthPercent#";

      #endregion

      //##################################################################################################################################

      #region

      public SignalStrength()
      {
         InitializeComponent();
      }

      public override async Task<bool> OnStart()
      {
         if (!await base.OnStart())
         {
            return false;
         }

         // OnStart reuses the resume path, so starting and resuming the page run the same steps.
         await OnResume();

         return true;
      }

      public override async Task<bool> OnDisappearingAsync()
      {
         try
         {
            // OnDisapearing is called for all devices in background. Adding IgnoreDisappearing.
            if (!App.IgnoreDisappearing(IsPageLoaded))
            {
               // A running calibration is cancelled rather than only stopped, which also resets
               // the saved calibration bounds and shows the cancel message.
               if (App.IsCalibrating)
               {
                  CancelCalibration();
               }
               else
               {
                  App.StopSignalTimer();
               }

               // CheckAdapter starts scanning only when no adapter is connected, so scanning is
               // stopped under the same condition.
               if (!App.IsConnected)
               {
                  await App.CommData.Comm.StopScanning();
               }

               // Restores the demo mode saved in ShowPage.
               App.IsDemoMode = IsDemoMode;
            }

            if (!await base.OnDisappearingAsync())
            {
               return false;
            }

            return true;
         }
         catch (Exception ex)
         {
            // Errors are reported and turned into false, so the caller sees a failed result
            // instead of an exception.
            await RaiseSystemError("OnDisappearingAsync - " + App.CurrentPage.ClassId, ex);
            return false;
         }
      }

      //---------------------------------------------------------------------------------------------------------------------------------------------

      public override async Task ShowPage(ContentPage ContentPage)
      {
         // Display top menu buttons and hamburger icon
         await base.ShowPage(this);

         // The three thresholds are converted by App.SignalStrengthPercent into positions on the 0
         // to 100 gauge; they must be set before AddLinearGauge runs below.
         FairPercent = App.SignalStrengthPercent(-85);
         GoodPercent = App.SignalStrengthPercent(-70);
         ExcellentPercent = App.SignalStrengthPercent(-52);

         // Signal strength
         SignalStrengthLink = Controls.GetPageLink(SignalStrengthLayout,
            Language.Base.Settings_SignalStrengthShow, Language.Base.Settings_SignalStrengthShowText);

         Controls.SetRowLabel(CurrentSignalTitle, Language.Base.Settings_SignalStrengthCurrent, TextSizes.TitleBar);

         Controls.SetRowText(SignalStrengthInfo,
            Language.Base.Settings_SignalStrengthInfo.Replace("#SignalStrength#", Language.Base.Settings_SignalStrength),
            TextSizes.TextButton);

         // Calibrate signal
         CalibrateSignalLink = Controls.GetPageLink(CalibrateSignalLayout,
            Language.Base.Settings_CalibrateAdapter, Language.Base.Settings_CalibrateAdapterText);

         Controls.SetRowLabel(CalibratedSignalTitle, Language.Base.Settings_CalibratedSignal);
         Controls.SetRowLabel(CalibratedSignalText, App.Settings.Data.NotAvailable, TextSizes.TextBody, AppColor.TextData);
         Controls.SetRowLabel(CalibratedText, Language.Base.Settings_CalibrateWaiting);

         // The token in the instructions text is replaced with the fixed value 25.
         Controls.SetRowText(CalibrateInstructions,
            Language.Base.Settings_CalibrateInstructions.Replace(LowSignalStrengthPercentToken, "25"),
               TextSizes.TextButton);

         await AddLinearGauge();

         // Shows the gauge at 0 with the not-available text until RefreshUI has a reading.
         SignalGauge.Update(0, App.Settings.Data.NotAvailable, true);

         IgnoreOutOfRangeCheckBox = Controls.GetCheckBoxLeft(IgnoreOutOfRangeLayout, App.Settings.Data.IgnoreOutOfRange,
            Language.Base.Settings_CalibrateIgnore, Language.Base.Settings_CalibrateIgnoreText);

         CalibrateButton.Text = Language.Base.Settings_Calibrate;
         CalibratedButton.Text = Language.Base.Settings_Calibrated;
         CalibrateCancelButton.Text = Language.Base.Settings_CalibrateCancel;

         // Demo mode is switched off while this page is shown; the previous value is kept in
         // IsDemoMode.
         IsDemoMode = App.IsDemoMode;
         App.IsDemoMode = false;

         await CheckAdapter();

         // Calibration controls stay disabled unless an adapter is already connected when the page
         // is shown.
         SetLayoutEnabled(CalibrateSignalLayout, App.IsConnected);
      }

      private async Task CheckAdapter()
      {
         if (!App.IsConnected)
         {
            await App.CommData.Comm.StartScanning(false);
         }
      }

      public override async Task<bool> ConnectData(bool ForceMonitoring = false, bool ForceShowVehicleVIN = false,
         bool IsReconnectingData = false, bool IsMoreDataToConnect = true)
      {
         // Passes false for IsMoreDataToConnect whatever the caller gave, and reports only whether
         // the base connect succeeded.
         if (!await base.ConnectData(ForceMonitoring, ForceShowVehicleVIN, IsReconnectingData, false))
         {
            return false;
         }

         return true;
      }

      //---------------------------------------------------------------------------------------------------------------------------------------------

      private async Task AddLinearGauge()
      {
         Color PoorColor = AppColor.DataCritical;
         Color FairColor = AppColor.DataWarning;
         Color GoodColor = AppColor.DataOk;

         // Builds a new gauge on each call. SignalGauge must be assigned before CreateRange runs,
         // because CreateRange reads its RangeOffset and ScaledRangeWidth.
         SignalGauge = new BfLinearGauge();

         SignalGauge.StartRange = 0;
         SignalGauge.EndRange = 100;
         SignalGauge.Interval = 20;
         SignalGauge.SubInterval = 2;
         SignalGauge.MarginBottom = 60;
         SignalGauge.MatchNeedleColor = true;

         // Colors are applied first, then Create builds the gauge, and only after that are the
         // ranges built from its values.
         await App.VehicleDash.SetLinearColors(App.IsDashDayTime, SignalGauge);

         SignalGauge.Create();

         // Create ranges colors
         LinearRange rangePoor = CreateRange(0, FairPercent, PoorColor);
         // The bands follow on from each other: Poor from 0 to FairPercent, Fair up to
         // GoodPercent, Good up to ExcellentPercent, and Excellent up to EndRange (100).
         LinearRange rangeFair = CreateRange(FairPercent, GoodPercent, FairColor);
         LinearRange rangeGood = CreateRange(GoodPercent, ExcellentPercent, GoodColor);
         LinearRange rangeExcellent = CreateRange(ExcellentPercent, SignalGauge.EndRange, ExcellentColor);

         // Clears any ranges the gauge already holds so that only the four bands remain.
         SignalGauge.LinearScale.Ranges.Clear();

         SignalGauge.LinearScale.Ranges.Add(rangePoor);
         SignalGauge.LinearScale.Ranges.Add(rangeFair);
         SignalGauge.LinearScale.Ranges.Add(rangeGood);
         SignalGauge.LinearScale.Ranges.Add(rangeExcellent);

         // The top margin is negative, pulling the layout up by 60 less the scale bar size; a bar
         // size of 10, for example, gives a top margin of -50.
         double Top = -60 + SignalGauge.LinearScale.ScaleBarSize;
         double Bottom = 0;
         SignalLayout.Margin = new Thickness(0, Top, 0, Bottom);

         // The gauge is widened to at least half the page width, so a 400-wide page gives 200; a
         // wider request is left unchanged.
         double LayoutWidth = App.CurrentPage.Width / WidthFactor;

         if (SignalGauge.WidthRequest < LayoutWidth)
         {
            SignalGauge.WidthRequest = LayoutWidth;
         }

         SignalLayout.Children.Add(SignalGauge);
      }

      /// <summary>
      /// Builds one colored band of the gauge scale with equal start and end width, so the band has
      /// a constant thickness.
      /// </summary>
      private LinearRange CreateRange(double StartValue, double EndValue, Color RangeColor)
      {
         return new LinearRange()
         {
            StartValue = StartValue,
            EndValue = EndValue,
            Color = RangeColor,
            Offset = SignalGauge.RangeOffset,
            StartWidth = SignalGauge.ScaledRangeWidth,
            EndWidth = SignalGauge.ScaledRangeWidth

         };
      }

      public override async Task DisplayData()
      {
      }

      public override async Task<bool> UpdateGUI()
      {
         if (!await base.UpdateGUI())
         {
            return false;
         }

         RefreshUI();

         return true;
      }

      private void RefreshUI()
      {
         // Each section is refreshed only while its view is shown.
         if (SignalStrengthView.IsVisible)
         {
            // Two reading values are special cases, both with the gauge at 0: -127 shows the
            // not-available text and -128 shows the calibration error text.
            if (App.SignalStrength == -127)
            {
               SignalGauge.Update(0, Language.Base.Common_NA, true);
            }
            else if (App.SignalStrength == -128)
            {
               SignalGauge.Update(0, Language.Base.Settings_CalibrateError, true);
            }
            else
            {
               // Other readings become a percentage for the needle, and the label joins the
               // formatted number with App.SignalStrengthText.
               int Value = App.SignalStrengthPercent(App.SignalStrength);

               string Text = Helper.FormatNumber(Value, true) + " (" + App.SignalStrengthText + ")";

               SignalGauge.Update(Value, Text, true);

               // Set after Update so that the raw value replaces the label text Update has just
               // written.
               if (ShowRSSI)
               {
                  SignalGauge.ValueLabel.Text = App.RawSignalStrength.ToString() + " (RSSI)";
               }
            }
         }

         if (CalibrateSignalView.IsVisible)
         {
            // Calibration can start only when connected and not already running; finishing and
            // cancelling are allowed only while it runs.
            CalibrateButton.IsEnabled = App.IsConnected && !App.IsCalibrating;
            CalibratedButton.IsEnabled = App.IsCalibrating;
            CalibrateCancelButton.IsEnabled = App.IsCalibrating;

            if (App.IsCalibrating)
            {
               CalibratedText.Text = Language.Base.Settings_Calibrating;
            }
            else
            {
               if (App.Settings.Data.IsCalibrationDone)
               {
                  CalibratedText.Text = Language.Base.Settings_Calibrated;
               }
               else
               {
                  CalibratedText.Text = Language.Base.Settings_CalibrateWaiting;
               }
            }

            // The reading is shown only while calibrating, and the special values -127 and -128
            // are checked first. If a calibration is already marked done, the value comes from
            // App.PercentSignalStrength with a percent unit; otherwise it comes from
            // App.SignalStrengthPercent.
            if (App.IsCalibrating)
            {
               if (App.SignalStrength == -127)
               {
                  CalibratedSignalText.Text = App.Settings.Data.NotAvailable; 
               }
               else if (App.SignalStrength == -128)
               {
                  CalibratedSignalText.Text = Language.Base.Settings_CalibrateError;
               }
               else if (App.Settings.Data.IsCalibrationDone)
               {
                  CalibratedSignalText.Text = App.PercentSignalStrength(App.SignalStrength) + Helper.GetUM(UnitOfMeasures.Percent);
               }
               else
               {
                  CalibratedSignalText.Text = Helper.FormatNumber(App.SignalStrengthPercent(App.SignalStrength), true);
               }
            }
         }
      }

      /// <summary>
      /// The timer is created once and kept on App, so opening either section reuses it and
      /// restarts it by passing 0 and 100 to Helper.StartTimer.
      /// </summary>
      private void StartSignalTimer()
      {
         if (App.SignalTimer == null)
         {
            App.SignalTimer = new System.Threading.Timer(GetSignal);
         }

         Helper.StartTimer(ref App.SignalTimer, 0, 100);

         // Redraws at once instead of waiting for the first changed reading.
         RefreshUI();
      }

      /// <summary>
      /// System.Threading.Timer callback, so it runs on a thread-pool thread. When not connected,
      /// it keeps the last App.SignalStrength and only compares it.
      /// </summary>
      private async void GetSignal(object obj)
      {
         if (App.IsConnected)
         {
            App.SignalStrength = await App.CommData.Comm.GetSignalStrength();
         }

         if (App.SignalStrength != PreviousSignal)
         {
            PreviousSignal = App.SignalStrength;

            // While calibrating, Closest keeps the highest reading and Furthest the lowest.
            // StartCalibration seeds them with -127 and 0, so a first reading of -60, for example,
            // sets both to -60.
            if (App.IsCalibrating)
            {
               if (App.SignalStrength > App.SignalStrengthClosest)
               {
                  App.SignalStrengthClosest = App.SignalStrength;
               }

               if (App.SignalStrength < App.SignalStrengthFurthest)
               {
                  App.SignalStrengthFurthest = App.SignalStrength;
               }
            }

            // The GUI is refreshed only when the reading changes, so the polling does not redraw
            // the page on every tick.
            await App.UpdateGUI();
         }
      }

      /// <summary>
      /// Sets the live and previous readings to -127 so that RefreshUI shows not-available until a
      /// new value arrives. It also clears the done flag, and IsUpdated marks the settings as
      /// changed.
      /// </summary>
      private void StartCalibration()
      {
         App.IsCalibrating = true;

         App.SignalStrength = -127;
         PreviousSignal = App.SignalStrength;
         App.SignalStrengthClosest = -127;
         App.SignalStrengthFurthest = 0;
         App.Settings.Data.IsCalibrationDone = false;
         App.Settings.IsUpdated = true;
      }

      /// <summary>
      /// After stopping calibration, puts the saved bounds back to -40 (closest) and -100
      /// (furthest) and clears the done flag before telling the user.
      /// </summary>
      private void CancelCalibration()
      {
         App.StopCalibration();
         App.Settings.Data.IsCalibrationDone = false;
         App.Settings.Data.SignalStrengthClosest = -40;
         App.Settings.Data.SignalStrengthFurthest = -100;
         App.Settings.IsUpdated = true;

         App.Alert.ShowInfoMessage(Language.Base.Settings_CalibrateCanceled, true);
      }

      #endregion

      #region Events

      private void SignalStrength_Clicked(object sender, EventArgs e)
      {
         // Toggles the section and its separator together: the separator is shown when the view is
         // hidden and hidden when the view is shown.
         SignalStrengthView.IsVisible = !SignalStrengthView.IsVisible;
         SignalStrengthLink.LineSeparator.IsVisible = !SignalStrengthLink.LineSeparator.IsVisible;

         if (!SignalStrengthView.IsVisible)
         {
            // Closing goes through Completed, which forces the hidden state and hides the
            // keyboard; opening starts the signal timer.
            SignalStrength_Completed(sender, e);
         }
         else
         {
            StartSignalTimer();
         }
      }

      private void SignalStrength_Completed(object sender, EventArgs e)
      {
         SignalStrengthView.IsVisible = false;
         SignalStrengthLink.LineSeparator.IsVisible = true;

         DeviceHelper.HideKeyboard();
      }

      private void CurrentSignal_Clicked(object sender, EventArgs e)
      {
         // Only flips the flag; the label changes on the next RefreshUI.
         ShowRSSI = !ShowRSSI;
      }

      private void CalibrateSignal_Clicked(object sender, EventArgs e)
      {
         CalibrateSignalView.IsVisible = !CalibrateSignalView.IsVisible;
         CalibrateSignalLink.LineSeparator.IsVisible = !CalibrateSignalLink.LineSeparator.IsVisible;

         if (!CalibrateSignalView.IsVisible)
         {
            CalibrateSignal_Completed(sender, e);
         }
         else
         {
            StartSignalTimer();
         }
      }

      private void CalibrateSignal_Completed(object sender, EventArgs e)
      {
         CalibrateSignalView.IsVisible = false;
         CalibrateSignalLink.LineSeparator.IsVisible = true;

         DeviceHelper.HideKeyboard();
      }

      private void IgnoreOutOfRange_Checked(object sender, EventArgs e)
      {
         // Flips the checkbox itself and copies its new state into the settings.
         IgnoreOutOfRangeCheckBox.IsChecked = !IgnoreOutOfRangeCheckBox.IsChecked;
         App.Settings.Data.IgnoreOutOfRange = IgnoreOutOfRangeCheckBox.IsChecked;
      }

      private void CalibrateButton_Clicked(object sender, EventArgs e)
      {
         StartCalibration();
      }

      private async void CalibratedButton_Clicked(object sender, EventArgs e)
      {
         // Finishing the calibration is left to App.CalibrationDone.
         await App.CalibrationDone();
      }

      private void CalibrateCancelButton_Clicked(object sender, EventArgs e)
      {
         CancelCalibration();
      }

      #endregion
   }
}
