/*
 * A page that lets the user watch one CAN PGN from a chosen source and send an eight-byte PGN
 * payload. EditData parses the PGN and source entries for both the monitor and the send paths. The
 * monitor target is held in UserPGN and UserSource, while sends use PGN and Source. Starting
 * registers the target with HomeBase.CommMessaging and can request it; UpdateGUI then shows
 * matching incoming data, and stopping, also when the page disappears, unregisters it.
 */
namespace FennoVan
{
  using System;
  using System.Globalization;
  using System.Linq;
  using System.Timers;

  using Xamarin.Forms;

  public partial class Settings5 : BasePage
  {
    CheckBox RequestCheckBox;
    /// <summary>
    /// Filled by SendButton_Clicked from sixteen hex digits before each send.
    /// </summary>
    byte[] PGNData = new byte[8];
    ushort PGN;
    byte Source;
    /// <summary>
    /// Priority, DataPage and Interval are passed as they stand to CommMessaging.SendPGN.
    /// </summary>
    byte Priority = 6;

    byte DataPage;
    ushort Interval;

    /// <summary>
    /// A value of 255 makes UpdateGUI accept data from any source for UserPGN.
    /// </summary>
    byte UserSource;
    ushort UserPGN;
    /// <summary>
    /// Decides whether the monitor button starts or stops, and keeps EditData from replacing the
    /// monitor target.
    /// </summary>
    bool IsMonitoringPGN;

    const string MonitorPGN = "Monitor PGN";
    const string StopMonitoring = "Stop Monitoring";

    #region Setup

    public Settings5()
    {
      InitializeComponent();
      InitializeComponents();
    }

    protected override void OnAppearing()
    {
      base.OnAppearing();
    }

    protected override void OnDisappearing()
    {
      try
      {
        base.OnDisappearing();

        // Unregisters the monitored PGN so it is not left registered after the page is gone.
        StopMonitoringPGN();

        try
        {
          // Page types are matched by full type name; any failure while removing is swallowed so
          // OnDisappearing carries on.
          var first = Navigation.NavigationStack.FirstOrDefault(r => r.GetType().ToString() == AppBase.PreviousPage.ToString());

          if (first != null)
            Navigation.RemovePage(first);
        }
        catch { }
      }
      catch (Exception e)
      {
        Helper.LogException("OnDisappearing - " + AppBase.CurrentPage.ToString(), e);
      }
    }

    protected internal override void InitializeComponents()
    {
      base.InitializeComponents(this, App.Pages.Settings);
      ShowNavBar(NavLayout);

      ControlsBase.SetRowHeader(SettingsTitle, "Advanced Functions", TextSizes.TextBody, 27);

      ControlsBase.SetRowTitle(PGNTitle, "PGN", TextSizes.TextBody);
      ControlsBase.SetRowTitle(SourceTitle, "Source", TextSizes.TextBody);
      ControlsBase.SetRowTitle(SendPGNDataTitle, "PGN Data", TextSizes.TextBody);
      ControlsBase.SetRowTitle(RequestTitle, "Request", TextSizes.TextBody);
      RequestCheckBox = ControlsBase.GetCheckBoxRowText(RequestLayout, "", TextSizes.TextBody);

      ControlsBase.SetRowEntry(PGNEntry, "", Xamarin.Forms.Keyboard.Numeric);
      ControlsBase.SetRowEntry(SourceEntry, "", Xamarin.Forms.Keyboard.Numeric);
      ControlsBase.SetRowEntry(SendPGNDataEntry, "");

      ControlsBase.SetRowTitle(PGNDataTitle, "PGN Data", TextSizes.TextBody);
      ControlsBase.SetRowTitle(PGNSourceTitle, "Source", TextSizes.TextBody);

      ControlsBase.SetRowText(PGNDataText, TextSizes.TextBody);
      ControlsBase.SetRowText(PGNSourceText, TextSizes.TextBody);

      ControlsBase.SetRowData(WarningText, "Warning - Sending incorrect PGN data to an ECM could damage your truck. You do so at your own risk and FennoVan LLC takes no responsibility.", TextSizes.TextBody, 100);

      ControlsBase.SetButton(MonitorButton, MonitorPGN, ButtonColors.Green, 45);
      ControlsBase.SetButton(SendButton, "Send PGN", ButtonColors.Blue, 45);
    }
    #endregion

    protected internal override void OnResume()
    {
      base.OnResume();

      OnGestureDetector.SwipeLeft = GesturesBase.SwipesLeft.FaultSave;
    }

    protected internal override void ConnectData()
    {
      base.ConnectData();
    }

    protected internal override void UpdateGUI()
    {
      base.UpdateGUI();

      if (!AppBase.IsConnected)
        return;

      // Data is shown only when the last received PGN equals the target and the source matches or
      // UserSource is 255; for example, with UserSource 255 a frame from source 0 or 3 is
      // displayed.
      if (UserPGN == (ushort)HomeBase.CommMessaging.PGN)
        if (UserSource == 255 || UserSource == (byte)HomeBase.CommMessaging.PGNSource)
        {
          Source = (byte)HomeBase.CommMessaging.PGNSource;
          PGNDataText.Text = BitConverter.ToString(HomeBase.CommMessaging.PGNData);
          PGNSourceText.Text = Source + "-" + FaultCodes.GetSourceDescription(Source);
        }
    }

    void Request_Checked(object sender, EventArgs e)
    {
      // Flips the box by hand on each tap.
      RequestCheckBox.IsChecked = !RequestCheckBox.IsChecked;
    }

    // Monitor PGN
    void MonitorButton_Clicked(object sender, EventArgs e)
    {
      if (IsMonitoringPGN)
        StopMonitoringPGN();
      else
        StartMonitoringPGN();
    }

    void SendButton_Clicked(object sender, EventArgs e)
    {
      if (!EditData())
        return;

      // Spaces are removed so "01 02 03 04 05 06 07 08" becomes sixteen digits read as pairs;
      // fewer digits make Substring throw into the catch, and extra digits are ignored.
      string data = SendPGNDataEntry.Text.Trim().Replace(" ", "");

      try
      {
        for (int i = 0; i < 8; i++)
          PGNData[i] = Byte.Parse(data.Substring(i * 2, 2), NumberStyles.HexNumber);
      }
      catch
      {
        Xamarin.Helper.ShowAlert("Advanced Functions", "PGN Data must be 8 hex bytes");
        return;
      }

      SendPGN();
    }

    bool EditData()
    {
      if (!AppBase.IsConnected)
      {
        AppBase.Alert.ShowDemoFeatureWarning();
        return false;
      }

      // UInt16 limits the PGN to 0–65535, so "65262" passes and "70000" is rejected.
      if (PGNEntry.Text.Trim() == "" || !UInt16.TryParse("0" + PGNEntry.Text, out PGN))
      {
        Xamarin.Helper.ShowAlert("Advanced Functions", "Invalid PGN");
        return false;
      }

      // Writes the parsed value back, so "0061" is shown as "61".
      PGNEntry.Text = PGN.ToString();

      // Byte limits the source to 0–255.
      if (SourceEntry.Text.Trim() == "" || !Byte.TryParse("0" + SourceEntry.Text, out Source))
      {
        Xamarin.Helper.ShowAlert("Advanced Functions", "Invalid Source");
        return false;
      }

      SourceEntry.Text = Source.ToString();

      // UserPGN and UserSource are set only after both fields parse and only while not monitoring,
      // so a failed edit or a send during monitoring leaves the previous monitor target in place.
      if (!IsMonitoringPGN)
      {
        UserPGN = PGN;
        UserSource = Source;
      }

      return true;
    }

    void StartMonitoringPGN()
    {
      if(!EditData())
        return;

      PGNDataText.Text = "Waiting for data ...";
      PGNSourceText.Text = "";

      // StopMonitoringPGN must later remove the same source and PGN pair.
      HomeBase.CommMessaging.AddPGN((CANData.Sources)UserSource, (CANData.PGNs)UserPGN);

      if (RequestCheckBox.IsChecked)
        HomeBase.CommMessaging.RequestPGN((CANData.Sources)UserSource, (CANData.PGNs)UserPGN);

      MonitorButton.Text = StopMonitoring;
      IsMonitoringPGN = true;
    }

    void StopMonitoringPGN()
    {
      // When disconnected, the button text and IsMonitoringPGN stay unchanged.
      if (!AppBase.IsConnected)
        return;

      // UserPGN of 0 means nothing is registered; resetting it stops a second call from removing
      // again.
      if (UserPGN > 0)
      {
        HomeBase.CommMessaging.RemovePGN((CANData.Sources)UserSource, (CANData.PGNs)UserPGN);
        // Don't clear the PGN data field when stop montoring
        UserPGN = 0;
        UserSource = 0;
      }

      // If no PGN data is in the field, display ""
      if (PGNSourceText.Text == "")
        PGNDataText.Text = "";

      MonitorButton.Text = MonitorPGN;
      IsMonitoringPGN = false;
    }

    void SendPGN()
    {
      // Uses the PGN and Source from the latest EditData, not the monitor target.
      HomeBase.CommMessaging.SendPGN((CANData.Sources)Source, (CANData.PGNs)PGN, PGNData, Priority, DataPage, Interval);
    }
  }
}
