/*
 * Builds the application object: it initializes components and static helpers, then, on the first
 * construction only, registers itself in AppBase and sets up shared device, network, owner,
 * settings, storage, theme, language, GPS and truck state. It then picks the first page, EULA or
 * Splash, from a stored setting and wraps it in a NavigationPage. Any exception during
 * construction is logged rather than rethrown. The lifecycle overrides only defer to the base
 * class.
 */
using System;
using System.Reflection;
using Acr.UserDialogs;
using DalleLor;
using Xamarin.Forms;

namespace FennoVan
{
  public partial class Startup : Application
  {
    public Startup()
    {
      try
      {
        InitializeComponent();

        App.Initialize();

        Adapter.Initialize();

        // Later constructions skip this block and keep the existing shared state, but still
        // rebuild MainPage.
        if (AppBase.Application == null)
        {
          AppBase.Application = this;

          AppData.Initialize( Assembly.GetExecutingAssembly() );
          AppData.Device = new Device(DeviceHelper.DeviceType);
          AppData.Network = new Network();
          AppData.Owner = new Owner();

          App.ResetFactorySettings = false;
          App.IsResettingFactorySettings = false;

          App.SettingsOld = new AppSettings(AppData.AppPath);
          AppData.StorageOld = new Storage(AppData.AppPath);
          App.Settings = new AppSettingsXml(AppData.AppPath);
          AppData.Storage = new StorageXml(AppData.AppPath);
          AppBase.SetDBConnectionStrings();

          AppBase.SetTheme();

          // The owner's email is copied into storage only when storage has none and the owner has
          // one, and then saved.
          if (!AppData.Owner.EmailAddress.Equals("") && AppData.Storage.Data.EmailAddress.Equals(""))
          {
            AppData.Storage.Data.EmailAddress = AppData.Owner.EmailAddress;
            AppData.Storage.Save();
          }

          Helper.OpenEventLog();

          AppBase.SetLanguage();
          // Runs after SetLanguage so that entry 0 gets localized text.
          DealerSearch.DealerNames[0] = Language.Base.Settings_DealerOrderNone;

          if (AppData.GPS == null)
          {
            AppData.GPS = new GPS();
          }

          Truck.Initialize();

          try
          {
            FaultDescriptions.GetDescriptions();
          }
          catch (Exception)
          {
            Helper.LogMessage("Missing Fault Description File");
          }

          AppBase.GestureDetector = new GestureListener();
        }

        if (App.Settings.Data.DoNotShowEULA)
        {
          AppBase.NavPage = new Splash();
        }
        else
        {
          AppBase.NavPage = new EULA();
        }

        MainPage = new NavigationPage(AppBase.NavPage);
      }
      catch (Exception ex)
      {
        // On failure, MainPage may stay unset.
        Helper.LogMessage("Startup failed: " + ex);
      }
    }

    protected override void OnStart()
    {
      base.OnStart();
    }

    protected override void OnSleep()
    {
      base.OnSleep();
    }

    protected override void OnResume()
    {
      base.OnResume();
    }
  }
}
