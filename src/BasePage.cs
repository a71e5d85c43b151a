/*
 * A base page that, whenever it appears, is resized or regains focus, re-checks screen width and
 * then, depending on demo mode, connection and remoting state, shows the demo, refreshes the GUI
 * or connects data. It also trims the navigation stack back to a Home page and reacts to comm and
 * alert UI events. A flashing fault icon in a nav bar is driven by an async loop that shares two
 * flags with AnimateFaults.
 */
using System;

using Xamarin.Forms;

using DalleLor;

namespace FennoVan
{
  public class BasePage : HomeBase
  {
    #region Header

    /// <summary>
    /// Set only by ShowNavBar, which must run before AnimateFaults(true) so the fade loop has an
    /// icon to animate.
    /// </summary>
    private NavBar FormNavBar;

    #endregion

    #region Constructor

    public BasePage()
    {
      #region PageWidth

      // Only a negative PageWidth is replaced with the screen width; a width already set is kept.
      if (PageWidth < 0)
      {
        PageWidth = AppBase.ScreenSize.Width;
      }

      #endregion

      // Initialize Screen Orientation
      DeviceHelper.SetRotation(App.Settings.Data.ForcePortrait);
    }

    #endregion

    #region Main Events

    protected override void OnAppearing()
    {
      try
      {
        base.OnAppearing();

        // Restore layouts
        if (DeviceHelper.OrientationChanged(PageWidth))
        {
          // Layout is restored before OnResume runs, and OnResume checks orientation again with
          // the ref overload.
          InitializeComponents();
        }

        OnResume();

        OnWindowFocusChanged(true);

        #region Remove Excessive Pages

        // Example: stack [A, Home, C] has Home second from the top, so A is removed, leaving
        // [Home, C], and the count of 2 ends the loop; if the page under the top is not Home,
        // nothing is removed.
        while (Navigation.NavigationStack.Count > 2)
        {
          if (Navigation.NavigationStack[Navigation.NavigationStack.Count - 2].ToString() != typeof(Home).ToString())
          {
            break;
          }

          Navigation.RemovePage(Navigation.NavigationStack[0]);
        }
        #endregion
      }
      catch (Exception Error)
      {
        AppBase.Alert.ShowSystemError("BasePage OnAppearing - " + AppBase.CurrentPage, Error);
      }
    }

    protected override void OnDisappearing()
    {
      try
      {
        base.OnDisappearing();

        // While the app is ending, the focus-loss step that stops the fault animation is skipped.
        if (AppBase.IsEnding)
        {
          return;
        }

        OnWindowFocusChanged(false);
      }
      catch (Exception Error)
      {
        Helper.LogException("OnDisappearing - " + AppBase.CurrentPage, Error);
      }
    }

    protected override void OnSizeAllocated(double width, double height)
    {
      try
      {
        // Only process OnSizedAllocated for panels
        if (AppBase.CurrentPage != null && AppBase.CurrentPage.Title != this.Title)
        {
          return;
        }

        base.OnSizeAllocated(width, height);

        // Resume and focus handling rerun only when the orientation flag is set.
        if (!AppBase.OrientationChanged)
        {
          return;
        }

        OnResume();

        OnWindowFocusChanged(true);
      }
      catch (Exception Error)
      {
        Helper.LogException("OnSizeAllocated - " + AppBase.CurrentPage, Error);
      }
    }

    protected override bool OnBackButtonPressed()
    {
      base.OnBackButtonPressed();

      return false;    // false calls the default OnBackButtonPressed method
    }

    #endregion

    #region Control Events

    protected internal virtual void OnResume()
    {
      // Check for screen orientation change
      bool OrientationChanged = DeviceHelper.OrientationChanged(ref PageWidth);
      if (OrientationChanged)
      {
        InitializeComponents();
      }

      // The checks run in order: demo, disconnected, remoting, orientation change, and data is
      // connected only when all of them pass; SetHandler runs before the remoting check.
      if (App.ShowDemo) // in Demo mode
      {
        ShowDemo();
        return;
      }

      if (!AppBase.IsConnected)
      {
        UpdateGUI();
        return;
      }

      SetHandler();

      if (Home.IsRemoting)
      {
        UpdateGUI();
        return;
      }

      // After a layout rebuild the data connection is skipped for this pass.
      if (OrientationChanged)
      {
        return;
      }

      ConnectData();
    }

    protected internal override void OnWindowFocusChanged(bool WindowHasFocus)
    {
      base.OnWindowFocusChanged(WindowHasFocus);

      if (!WindowHasFocus)
      {
        // Clearing the flag ends the fade loop once its current cycle finishes.
        AnimateFaults(false);
        return;
      }

      if (AppBase.IsConnected)
      {
        SetHandler();

        if (KeyIsOn && CommMessaging.IsClientRemoting)
        {
          AppBase.Alert.ShowQuickInfoMessage(FennoVan.Language.Base.Alert_RemoteWarning);
        }
      }
    }

    #endregion

    #region Screen Functions

    protected internal override void CommDataHandlerUI(CommData.EventIds EventId)
    {
      try
      {
        base.CommDataHandlerUI(EventId);

        if (CommMessaging == null || EventId == CommData.EventIds.Nothing)
        {
          return;
        }

        switch (EventId)
        {
        case CommData.EventIds.UpdateUI:
        {
          // The flag stays false while UpdateGUI runs; if UpdateGUI throws, the catch below does
          // not set it back to true.
          CommMessaging.ReceivedMessageUpdate = false;
          UpdateGUI();
          CommMessaging.ReceivedMessageUpdate = true;

          break;
        }
        }
      }
      catch (System.Threading.ThreadAbortException) { }
      catch (Exception Error)
      {
        AppBase.Alert.ShowSystemError("Main HandleMessages", Error);
      }
    }

    protected internal override void AlertHandlerUI(AlertsBase.EventIds EventId)
    {
      try
      {
        switch (EventId)
        {
        case AlertsBase.EventIds.RemoteTimeout:
        {
          CommMessaging.ReceivedRemoteMessageTimeout = true;
          break;
        }            
        }
      }
      catch (Exception Error)
      {
        AppBase.Alert.ShowSystemError("BasePage AlertHandlerUI", Error);
      }
    }

    protected internal override void ConnectData()
    {
      base.ConnectData();

      // Set only after the base connect returns without throwing.
      CommMessaging.DataRetrieved1Time = true;
    }

    /// <summary>
    /// Checks for duplicate faults and autosend email settings
    /// </summary>
    protected internal override void MonitorFaults()
    {
      base.MonitorFaults();
    }

    protected internal virtual void InitializeComponents()
    {
      // Placeholder for restoring screen layout
    }

    protected internal override void ShowDemo()
    {
      AnimateFaults(true);
    }

    protected internal override void UpdateGUI()
    {
      base.UpdateGUI();

      CheckKeyState();

      // Check for restarted J1587.StartProcessing()
      if (KeyIsOn && J1587.IsRestarting)
      {
        // The restart flag is cleared before reconnecting, so a single restart triggers only one
        // ConnectData.
        J1587.IsRestarting = false;
        ConnectData();
      }

      // Check for Faults Animation
      if (KeyIsOn)
      {
        AnimateFaults(TruckHasActiveFaults);
      }

      CheckAutoEmailFaults();
    }

    #endregion

    #region Nav Bar

    /// <summary>
    /// This method overrides ShowNavBar from HomeBase
    /// </summary>
    public new void ShowNavBar(StackLayout NavLayout)
    {
      // Each call builds a new NavBar and replaces whatever the layout held.
      FormNavBar = new NavBar();
      NavLayout.Children.Clear();
      NavLayout.Children.Add(FormNavBar);

      // Set Animate Faults button
      if (App.IsDemoMode)
      {
        AnimateFaults(true);
        return;
      }

      AnimateFaults(TruckHasActiveFaults);
      return;
    }

    #endregion

    #region Animate Faults

    private bool IsAnimatingFaults;       //  for NavBar button
    private bool AnimateFaultsStarted;    //  so task runs only 1 time

    /// <summary>
    /// This method turns on or off the flashing fault icon in the NavBar
    /// </summary>
    /// <param name="StartAnimation">Whether to start or stop</param>
    private void AnimateFaults(bool StartAnimation)
    {
      // Passing false stops the running loop; passing true while a loop runs only keeps it going,
      // since AnimateFaultsStarted blocks a second loop.
      IsAnimatingFaults = StartAnimation;

      if (StartAnimation && !AnimateFaultsStarted)
      {
        AnimateFaultsStarted = true;
        AnimateFaultsButton();
      }
    }

    /// <summary>
    /// This method changes the opacity of the fault icon
    /// The opacity functions are asynchronous
    /// </summary>
    private async void AnimateFaultsButton()
    {
      try
      {
        while (IsAnimatingFaults)
        {
          // The fifth nav button fades to 25% opacity over 500 ms and back over 500 ms, one blink
          // per second.
          await FormNavBar.NavButtons.Children[4].FadeTo(0.25, 500);
          await FormNavBar.NavButtons.Children[4].FadeTo(1.0, 500);
        }

        // Opacity is reset to full at once, and the started flag is cleared so the next
        // AnimateFaults(true) can start a new loop.
        await FormNavBar.NavButtons.Children[4].FadeTo(1.0, 0);
        AnimateFaultsStarted = false;
      }
      catch { }
    }

    #endregion
  }
}
