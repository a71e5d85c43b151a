/*
 * Shows one engine fault (source, SPN, FMI, occurrence count, lamp, description) and the
 * freeze-frame readings recorded with it. The constructor copies the fault from
 * Faults.SelectedFault, but falls back to the last displayed fault when neither connected nor in
 * demo mode, then remembers what it shows in static fields. Once data is connected, a background
 * thread sends freeze-frame requests a limited number of times. UpdateGUI looks for the matching
 * frame among the received ones and RefreshUI writes its values to the screen. Leaving the page
 * signals the thread to stop and waits for it to finish.
 */
using System;
using System.Threading;
using Xamarin.Forms;
using DalleLor;
using static FennoVan.AppBase;
using static FennoVan.ControlsBase;

namespace FennoVan
{
  public partial class Fault : BasePage
  {
    /// <summary>
    /// The fault this page shows, taken from Faults.SelectedFault or from the Last* statics.
    /// </summary>
    private byte Source;
    private int SPN;
    private int FMI;
    private int Occurrence;
    private LampTypes LampType;
    private string LampDescription;
    private string Description;
    private string SourceDescription;
    /// <summary>
    /// These freeze-frame values are static, so every Fault page shares them. UpdateGUI and
    /// ShowDemo write them, and RefreshUI reads them.
    /// </summary>
    public static short RPM;
    public static short Speed;
    public static float CoolantTemp;
    public static short PctLoad;
    public static float BoostPressure;
    public static TorqueModes TorqueMode;
    private string MoreInfoApp = "com.fennovan-llc.flash";

    /// <summary>
    /// These remember the most recently displayed fault, so that a page opened while disconnected
    /// shows it again.
    /// </summary>
    private static byte LastSource;
    private static int LastSPN;
    private static int LastFMI;
    private static int LastOccurrence;
    private static LampTypes LastLampType;
    private static string LastLampDescription = "";
    private static string LastDescription = "";
    private static string LastSourceDescription = "";

    private Thread FaultDataThread;
    /// <summary>
    /// Holds the number of requests still to send, and also acts as the stop signal: setting it to
    /// zero ends the loop and cuts waits short.
    /// </summary>
    private int FaultDataThreadCount = 0;
    /// <summary>
    /// Set by the worker while its loop runs, so that StopFaultDataThread can wait for it to exit.
    /// </summary>
    private bool FaultDataThreadRunning = false;

    public Fault()
    {
      InitializeComponent();

      Source = Faults.SelectedFault.Source;
      SPN = Faults.SelectedFault.SPN;
      FMI = Faults.SelectedFault.FMI;
      Occurrence = Faults.SelectedFault.Occurrence;
      LampType = Faults.SelectedFault.LampType;
      LampDescription = FaultCodes.LampDescription(LampType);
      Description = FaultCodes.FaultDescription(Faults.SelectedFault);
      SourceDescription = Faults.SelectedFault.SourceDescription;

      InitializeComponents();
      ClearScreen();

      // Without a connection or demo mode, everything read from the selection above is replaced by
      // the last shown fault.
      if (!(IsConnected || App.IsDemoMode))  //not connected
      {
        Source = LastSource;
        SPN = LastSPN;
        FMI = LastFMI;
        Occurrence = LastOccurrence;
        LampType = LastLampType;
        LampDescription = LastLampDescription;
        Description = LastDescription;
        SourceDescription = LastSourceDescription;
      }

      // Save whatever is about to be displayed, so that the next page can fall back to it.
      LastSource = Source;
      LastSPN = SPN;
      LastFMI = FMI;
      LastOccurrence = Occurrence;
      LastLampType = LampType;
      LastLampDescription = LampDescription;
      LastDescription = Description;
      LastSourceDescription = SourceDescription;

      // For example, source 0 with description D displays as "0-D".
      SourceText.Text = Source + "-" + SourceDescription;
      SPNText.Text = SPN.ToString();
      FMIText.Text = FMI.ToString();
      OccurrenceText.Text = Occurrence.ToString();
      LampText.Text = LampDescription;
      DescText.Text = Description;

      // Any lamp type other than these four is shown in the Info colour.
      if (LampType == LampTypes.RedStop)
        LampText.TextColor = LampColor.Stop;
      else if (LampType == LampTypes.AmberWarn)
        LampText.TextColor = LampColor.Warning;
      else if (LampType == LampTypes.Malfunction)
        LampText.TextColor = LampColor.Malfunction;
      else if (LampType == LampTypes.Protect)
        LampText.TextColor = LampColor.Protect;
      else
        LampText.TextColor = LampColor.Info;
    }

    protected internal override void InitializeComponents()
    {
      InitializeComponents(this, App.Pages.Fault);

      ShowNavBar(NavLayout);
      
      SetRowHeader(FaultTitle, Language.Base.Faults_Fault, TextSizes.TextBody, 25);

      SetRowTitle(SourceTitle, Language.Base.Faults_Source, TextSizes.TextBody);
      SetRowTitle(SPNTitle, Language.Base.Faults_SPN, TextSizes.TextBody);
      SetRowTitle(FMITitle, Language.Base.Faults_FMI, TextSizes.TextBody);
      SetRowTitle(OccurrenceTitle, Language.Base.Faults_Occurs, TextSizes.TextBody);
      SetRowTitle(LampTitle, Language.Base.Faults_Lamp, TextSizes.TextBody);
      SetRowTitle(DescTitle, Language.Base.Faults_Desc, TextSizes.TextBody);

      SetRowHeader(FreezeFrameTitle, Language.Base.Faults_FreezeFrame, TextSizes.TextBody, 25);

      SetRowTitle(RPMTitle, Language.Base.Faults_RPM, TextSizes.TextBody); ;
      SetRowTitle(SpeedTitle, Language.Base.Faults_Speed, TextSizes.TextBody); ;
      SetRowTitle(TempTitle, Language.Base.Faults_Temp, TextSizes.TextBody); ;
      SetRowTitle(LoadTitle, Language.Base.Faults_Load, TextSizes.TextBody); ;
      SetRowTitle(BoostTitle, Language.Base.Faults_Boost, TextSizes.TextBody); ;
      SetRowTitle(TorqueTitle, Language.Base.Faults_Torque, TextSizes.TextBody); ;

      SetRowText(SourceText, TextSizes.TextBody);
      SetRowText(SPNText, TextSizes.TextBody);
      SetRowText(FMIText, TextSizes.TextBody);
      SetRowText(OccurrenceText, TextSizes.TextBody);
      SetRowText(LampText, TextSizes.TextBody);
      SetRowText(DescText, TextSizes.TextBody, 75);

      SetRowText(RPMText, TextSizes.TextBody);
      SetRowText(SpeedText, TextSizes.TextBody);
      SetRowText(TempText, TextSizes.TextBody);
      SetRowText(LoadText, TextSizes.TextBody);
      SetRowText(BoostText, TextSizes.TextBody);
      SetRowText(TorqueText, TextSizes.TextBody);

      SetButton(SaveFaultButton, Language.Base.Faults_SaveEmailButton, ButtonColors.Blue);
      SetButton(MoreInfoButton, Language.Base.Faults_MoreInfoButton, ButtonColors.Green);

      // Hide the button when the external app it launches is not found.
      if (!DeviceHelper.AppExists(MoreInfoApp))
        MoreInfoButton.IsVisible = false;
    }

    protected internal override void OnResume()
    {
      base.OnResume();

      OnGestureDetector.SwipeLeft = GesturesBase.SwipesLeft.Fault;
    }

    protected override void OnDisappearing()
    {
      base.OnDisappearing();
      // The thread must stop so that it does not keep sending requests after the page is gone.
      // This call blocks until the worker's loop exits.
      StopFaultDataThread();
    }

    protected internal override void ConnectData()
    {
      base.ConnectData();
      // Background instances neither monitor faults nor poll for freeze frames.
      if (IsBackground)
        return;

      MonitorFaults();
      StartFaultDataThread();

    }

    private void StartFaultDataThread()
    {
      // Allows five freeze-frame requests for each start.
      FaultDataThreadCount = 5;
      FaultDataThread = new Thread(GetFaultData);
      FaultDataThread.Start();
    }

    private void StopFaultDataThread()
    {
      FaultDataThreadCount = 0;

      // Polls every 100 ms until the worker clears its flag.
      while (FaultDataThreadRunning)
        Thread.Sleep(100);
    }

    private void WaitForData(int WaitTime)
    {
      if ((FaultDataThreadCount == 0) || IsEnding)
        return;

      // Short waits sleep once. Longer ones sleep in 1-second slices, so 15000 ms becomes up to 15
      // slices that end early once the count reaches zero or the app is ending.
      if (WaitTime <= 1000)
        Thread.Sleep(WaitTime);
      else
      {
        while ((FaultDataThreadCount > 0) && !IsEnding && (WaitTime > 0))
        {
          Thread.Sleep(1000);
          WaitTime -= 1000;
        }
      }
    }

    private void GetFaultData()
    {
      // Request spacing is 500 ms normally, 15 s while the adapter simulates, and 1 s when CAN is
      // ignored.
      int Delay = 500;

      if (Adapter.IsSimulating)
        Delay = 15000;
      else if (CANData.IgnoreCAN)
        Delay = 1000;

      FaultDataThreadRunning = true;

      while (FaultDataThreadCount > 0)
      {
        if (IsEnding)
          break;

        // The count drops before each send, so a count of 5 gives five sends. After the fifth send
        // it is 0, and the final WaitForData returns at once.
        FaultDataThreadCount--;
        CommMessaging.SendPID(CommData.PID.FreezeFrames);
 
        WaitForData(Delay);
      }

      FaultDataThreadRunning = false;
    }

    private void ClearScreen()
    {
      RPMText.Text = "";
      SpeedText.Text = "";
      TempText.Text = "";
      LoadText.Text = "";
      BoostText.Text = "";
      TorqueText.Text = "";
      // Only the texts are blanked. TorqueMode is reset here, but the other static readings keep
      // their previous values until the next refresh.
      TorqueMode = TorqueModes.NA;
    }

    protected internal override void ShowDemo()
    {
      base.ShowDemo();

      RPM = 730;
      Speed = 58;
      CoolantTemp = 180;
      PctLoad = 54;
      BoostPressure = 2.61F;
      TorqueMode = TorqueModes.BrakingSystem;
      RefreshUI();
    }

    protected internal override void UpdateGUI()
    {
      base.UpdateGUI();

      // The first frame matching source, SPN and FMI wins. If no frame matches, the screen keeps
      // what it had.
      for (int i = 0; i < J1939.Data.FreezeFrames.Count; i++)
      {
        FFItems FaultItem = (FFItems)J1939.Data.FreezeFrames.Items[i];

        if ((FaultItem.Source == Source) && (FaultItem.SPN == SPN) && (FaultItem.FMI == FMI))
        {
          RPM = FaultItem.RPM;
          Speed = FaultItem.Speed;
          CoolantTemp = FaultItem.CoolantTemp;
          PctLoad = FaultItem.PctLoad;
          BoostPressure = FaultItem.IntakePressure;
          TorqueMode = FaultItem.TorqueMode;
          RefreshUI();
          break;
        }
      }
    }

    private void RefreshUI()
    {
      RPMText.Text = Convert.ToString(RPM);
      SpeedText.Text = Helper.FormatNumber(Speed);
      TempText.Text = Helper.FormatNumber(CoolantTemp);
      LoadText.Text = Helper.FormatNumber(PctLoad);
      BoostText.Text = Helper.FormatNumber(BoostPressure, 1);
      TorqueText.Text = Helper.FormatEnum(TorqueMode);
    }

    private void SaveFaultButton_Clicked(object sender, EventArgs e)
    {
      Navigation.PushAsync(new FaultSave());
    }

    private void MoreInfoButton_Clicked(object sender, EventArgs e)
    {
      // For example, SPN 110, FMI 0 and occurrence 3 are sent as "110,0,3".
      string Data = SPN + "," + FMI + "," + Occurrence;

      DeviceHelper.StartApp(MoreInfoApp, Data);
    }

  }
}
