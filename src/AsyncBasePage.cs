using System;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;

namespace FennoVan
{
  /// <summary>
  /// Turns main's sync page calls into calls of the other version's async members: OnResume
  /// (rotation), UpdateGUI (data came), ShowDemo and ConnectData (a reconnect). The Main* members
  /// run main's own work of the same calls.
  /// </summary>
  public abstract class AsyncPageBridge : BasePage
  {
    protected internal override void OnResume() { Run(OnResumeBridge, "OnResume"); }
    protected internal override void ShowDemo() { Run(ShowDemoBridge, "ShowDemo"); }
    protected internal override void UpdateGUI() { Run(UpdateGUIBridge, "UpdateGUI"); }
    protected internal override void ConnectData() { Run(ConnectDataBridge, "ConnectData"); }

    protected abstract Task OnResumeBridge();
    protected abstract Task ShowDemoBridge();
    protected abstract Task UpdateGUIBridge();
    protected abstract Task ConnectDataBridge();

    protected void MainShowDemo() { base.ShowDemo(); }
    protected void MainUpdateGUI() { base.UpdateGUI(); }
    protected void MainConnectData() { base.ConnectData(); }

    protected async void Run(Func<Task> Call, string Name)
    {
      try
      {
        await Call();
      }
      catch (Exception Error)
      {
        AppBase.Alert.ShowSystemError("AsyncPageBridge " + Name + " - " + AppBase.CurrentPage, Error);
      }
    }
  }

  /// <summary>
  /// The other version's page base. When the page appears: OnStart once (it shows the page with
  /// ShowPage and resumes it), later OnResume; then the background and, unless delayed,
  /// ConnectData. UpdateGUI runs as data comes; OnDisappearingAsync when the page goes, then
  /// OnClosingAsync when it was popped.
  /// </summary>
  public class AsyncBasePage : AsyncPageBridge
  {
    #region Header

    public bool IsPageLoaded;
    public bool IsPageLoading;
    public bool IsPageBuilt;
    public bool IsPageStarting { get; private set; }
    public bool IsReloadingPage { get { return App.IsReloadingPage; } }

    private bool IsPageStarted;
    private bool IsPageShown;
    private bool IsAppearing;
    private bool IsUpdatingGUI;
    private bool IsDataConnected;

    #endregion

    #region Constructor

    public AsyncBasePage()
    {
      ClassId = GetType().Name;
    }

    #endregion

    #region Main Events

    protected override async void OnAppearing()
    {
      // Main's OnResume call from OnAppearing is left out: OnAppearingAsync resumes the page in
      // its order.
      IsAppearing = true;
      base.OnAppearing();
      IsAppearing = false;

      try
      {
        await OnAppearingAsync();
      }
      catch (Exception Error)
      {
        await RaiseSystemError("OnAppearingAsync - " + ClassId, Error);
      }
    }

    protected override async void OnDisappearing()
    {
      base.OnDisappearing();
      IsDataConnected = false;

      try
      {
        await OnDisappearingAsync();

        // A popped page is no longer in the navigation stack.
        if (!Navigation.NavigationStack.Contains(this))
        {
          await OnClosingAsync();
        }
      }
      catch (Exception Error)
      {
        Helper.LogException("OnDisappearingAsync - " + ClassId, Error);
      }
    }

    protected internal override void AdapterReconnecting()
    {
      base.AdapterReconnecting();
      Run(LostConnection, "LostConnection");
    }

    #endregion

    #region Lifecycle

    public virtual async Task<bool> OnAppearingAsync(bool SetBackgroundColor = true, bool DelayConnectData = false)
    {
      IsPageLoading = true;

      if (!IsPageStarted)
      {
        IsPageStarting = true;
        IsPageStarted = await OnStart();
        IsPageStarting = false;

        if (!IsPageStarted)
        {
          IsPageLoading = false;
          return false;
        }

        IsPageBuilt = true;
      }
      else
      {
        await OnResume();
      }

      if (SetBackgroundColor)
      {
        BackgroundColor = AppColor.Background;
      }

      IsPageLoading = false;
      IsPageLoaded = true;

      if (!DelayConnectData)
      {
        await CheckConnectData();
      }

      return true;
    }

    /// <summary>
    /// Runs once, on the first appearance: shows the page. The pages resume themselves after it.
    /// </summary>
    public virtual async Task<bool> OnStart()
    {
      if (AppBase.IsEnding)
      {
        return false;
      }

      await ShowPage(this);
      IsPageShown = true;
      return true;
    }

    public virtual async Task ShowPage(ContentPage ContentPage)
    {
      if (ContentPage.Title == null)
      {
        ContentPage.Title = AppData.Title;
      }
    }

    /// <summary>
    /// As main's OnResume: the page's values, then the demo, or without live data one update.
    /// Live data is connected by OnAppearingAsync.
    /// </summary>
    public new virtual async Task OnResume()
    {
      await DisplayData();

      if (App.ShowDemo)
      {
        await ShowDemo();
        return;
      }

      if (!AppBase.IsConnected || Home.IsRemoting)
      {
        await UpdateGUI();
      }
    }

    /// <summary>
    /// The page's own values; the base page has none to show.
    /// </summary>
    public virtual Task DisplayData()
    {
      return Task.CompletedTask;
    }

    public new virtual async Task ShowDemo()
    {
      MainShowDemo();
    }

    /// <summary>
    /// Main's update (key state, truck info, faults); false while the page is not shown yet.
    /// </summary>
    public new virtual async Task<bool> UpdateGUI()
    {
      if (AppBase.IsEnding || !IsPageShown)
      {
        return false;
      }

      MainUpdateGUI();
      return true;
    }

    /// <summary>
    /// Main's data connection, then the faults and the VIN when asked. A page that requests data
    /// of its own (IsMoreDataToConnect) calls DataConnected when it is done.
    /// </summary>
    public virtual async Task<bool> ConnectData(bool ForceMonitoring = false, bool ForceShowVehicleVIN = false, bool IsReconnectingData = false, bool IsMoreDataToConnect = true)
    {
      IsDataConnected = false;

      if (App.ShowDemo || !AppBase.IsConnected || CommMessaging == null || Home.IsRemoting)
      {
        return false;
      }

      SetHandler();
      MainConnectData();

      if (ForceMonitoring)
      {
        MonitorFaults();
      }

      if (ForceShowVehicleVIN && App.Vehicle != null)
      {
        await App.Vehicle.GetVIN(IsReconnectingData);
      }

      if (!IsMoreDataToConnect)
      {
        await DataConnected();
      }

      return true;
    }

    public async Task DataConnected()
    {
      IsDataConnected = true;
    }

    /// <summary>
    /// Connects the page's data unless it is connected already.
    /// </summary>
    public async Task CheckConnectData()
    {
      if (!IsDataConnected)
      {
        await ConnectData(false, false, false, true);
      }
    }

    public virtual async Task LostConnection()
    {
      IsDataConnected = false;
    }

    /// <summary>
    /// Saves the settings the page changed.
    /// </summary>
    public virtual async Task<bool> OnDisappearingAsync()
    {
      await AutoSaveDash();

      if (App.Settings.IsUpdated)
      {
        return await App.Settings.Save(false);
      }

      return true;
    }

    /// <summary>
    /// The popped page starts again if it is shown again.
    /// </summary>
    public virtual async Task OnClosingAsync()
    {
      IsPageLoaded = false;
      IsPageStarted = false;
      IsPageShown = false;
    }

    #endregion

    #region Bridge

    protected override async Task OnResumeBridge()
    {
      // Main's OnResume call while the page appears is taken over by OnAppearingAsync; any other
      // comes after the screen turned.
      if (IsAppearing)
      {
        return;
      }

      App.IsRotatingPage = true;
      try
      {
        await OnResume();
      }
      finally
      {
        App.IsRotatingPage = false;
      }
    }

    protected override Task ShowDemoBridge() { return ShowDemo(); }

    protected override async Task UpdateGUIBridge()
    {
      // As main's sync update, one update runs at a time; data that comes meanwhile is shown by
      // the next one.
      if (IsUpdatingGUI)
      {
        return;
      }

      IsUpdatingGUI = true;
      try
      {
        await UpdateGUI();
      }
      finally
      {
        IsUpdatingGUI = false;
      }
    }

    protected override Task ConnectDataBridge() { return ConnectData(false, false, true, true); }

    #endregion

    #region Page Functions

    public virtual async Task RaiseSystemError(string Message, Exception Error)
    {
      AppBase.Alert.ShowSystemError(Message, Error);
    }

    /// <summary>
    /// Shows the e-mail address notice when the address is not valid or not validated.
    /// </summary>
    public async Task<bool> CheckEmail()
    {
      string Message = Email.GetValidationMessage();
      if (Message != "")
      {
        await App.Alert.ShowAlert(AppData.Title, Message);
      }

      return Message == "";
    }

    /// <summary>
    /// As CheckEmail, but an address not validated yet is taken.
    /// </summary>
    public async Task<bool> CheckEmailAddress()
    {
      string Message = Email.GetValidationMessage();
      if (Message == Language.Base.Alert_ValidateEmailAddress)
      {
        return true;
      }

      return await CheckEmail();
    }

    public void SetLayoutEnabled(Layout Layout, bool IsEnabled)
    {
      Layout.IsEnabled = IsEnabled;
      Layout.Opacity = IsEnabled ? 1 : ControlsBase.DisabledOpacity;
    }

    /// <summary>
    /// Whether a size allocation is for this page's built layout.
    /// </summary>
    public bool DoSizeAllocated()
    {
      return IsPageBuilt && AppBase.CurrentPage == this;
    }

    /// <summary>
    /// Ends the app as Home's Back does.
    /// </summary>
    public Task EndApplicationUI()
    {
      return App.KillApplication();
    }

    #endregion

    #region Dash

    /// <summary>
    /// Set by a page that changed the dash; as the page goes, the dash is also kept as the
    /// "Auto Saved" dash when the dash says so.
    /// </summary>
    public bool UpdateAutoSaveDash;

    private async Task AutoSaveDash()
    {
      if (!UpdateAutoSaveDash)
      {
        return;
      }

      UpdateAutoSaveDash = false;
      if (App.VehicleDash?.Data != null && App.VehicleDash.Data.AutoSaveDash)
      {
        await App.VehicleDash.Save(System.IO.Path.Combine(BfVehicleDash.DashesFolder, BfVehicleDash.AutoSaveName));
        await App.VehicleDash.Save("Dash");
      }
    }

    /// <summary>
    /// The dash is loaded and this app can show it; otherwise why not is shown.
    /// </summary>
    public async Task<bool> CheckDash()
    {
      string Message = "";
      if (App.VehicleDash?.Data == null || App.VehicleDash.Dash.IsCorrupted)
      {
        Message = Language.Base.Dash_Customize_DashCorrupted;
      }
      else if (App.VehicleDash.Dash.NotCompatible)
      {
        Message = Language.Base.Dash_Common_NotCompatibleThis + Language.Base.Dash_Common_NotCompatible;
      }
      else if (!App.VehicleDash.IsAppCompatible)
      {
        Message = Language.Base.Dash_Common_NotAppCompatible.Replace("#AppVersion#", string.Join(".", App.VehicleDash.Data.MinimumVersion));
      }

      if (Message != "")
      {
        await App.Alert.ShowAlert(Language.Base.Dash_View_Title, Message);
      }
      return Message == "";
    }

    #endregion
  }

  /// <summary>
  /// The other version's settings page: as main's SettingsPage, it saves the settings and the
  /// stored data and reloads the settings each time the page goes.
  /// </summary>
  public class AsyncSettingsPage : AsyncBasePage
  {
    public override async Task<bool> OnDisappearingAsync()
    {
      try
      {
        // Saved on every visit, as main's SettingsPage does, then read back.
        App.Settings.IsUpdated = true;
        bool IsSaved = await base.OnDisappearingAsync();

        App.Settings.Get();
        AppData.Storage.Save();
        return IsSaved;
      }
      catch (Exception Error)
      {
        Helper.LogException("OnDisappearingAsync - " + ClassId, Error);
        return false;
      }
    }
  }
}
