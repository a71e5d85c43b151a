/*
 * Android launcher activity that sets up the plugins and Xamarin.Forms before loading the app, and
 * turns Android lifecycle callbacks into the app's foreground, background and closing flags and
 * events.
 */
namespace FennoVan;

using Android.App;
using Android.Content.PM;
using Android.Runtime;
using Xamarin.Forms.Platform.Android;
using DalleLor;

/// <summary>
/// Size and orientation changes are handled in place through OnConfigurationChanged instead of
/// recreating the activity.
/// </summary>
[Activity(MainLauncher = true, ConfigurationChanges = (ConfigChanges.ScreenSize | ConfigChanges.Orientation))]

public class StartApp : FormsApplicationActivity
	{
	protected override void OnCreate(Android.OS.Bundle bundle)
		{
		try
			{
			base.OnCreate(bundle);
			Acr.UserDialogs.UserDialogs.Init(this);
			Plugin.CurrentActivity.CrossCurrentActivity.Current.Init(this, bundle);
			Syncfusion.Licensing.SyncfusionLicenseProvider.RegisterLicense("YOUR-SYNCFUSION-LICENSE-KEY");

			DeviceHelper.Activity = this;
			DeviceHelper.Context = ApplicationContext;

			// Page name from the "parameters" extra, or empty when it is absent.
			App.OutOfMemoryPage = Intent.GetStringExtra("parameters") ?? "";
			
			Xamarin.Forms.Forms.Init(this, bundle);
			Xamarin.FormsMaps.Init(this, bundle);
			Xamarin.Essentials.Platform.Init(this, bundle);

			LoadApplication(new Startup());
			}
		catch (System.Exception ex)
			{
			// Logs the failure, then rethrows it.
			Android.Util.Log.Error("StartApp", ex.ToString());
			throw;
			}
		}

	public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
		{
		// Permission results go to both permission libraries before the base.
		Plugin.Permissions.PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
		Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
		base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
		}

	protected override void OnApplyThemeResource(Android.Content.Res.Resources.Theme theme, int resid, bool first)
		{
		// The requested theme id is replaced with a fixed one.
		base.OnApplyThemeResource(theme, 16973934, first);
		}

	public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
		{
		base.OnConfigurationChanged(newConfig);
		DeviceHelper.DeviceRotated(newConfig.Orientation);
		}

	protected override void OnStart()
		{
		base.OnStart();
		// IsForeground is raised only on a change from the background; OnStop does the same for
		// IsBackground.
		if (App.IsForeground) return;
		App.IsForeground = true;
		App.IsBackground = false;
		App.RaiseEvent(AppEventIds.IsForeground);
		}

	protected override void OnResume()
		{
		base.OnResume();
		}

	protected override void OnStop()
		{
		base.OnStop();
		if (App.IsBackground) return;
		App.IsBackground = true;
		App.IsForeground = false;
		App.RaiseEvent(AppEventIds.IsBackground);
		}

	protected override async void OnDestroy()
		{
		base.OnDestroy();
		// The shutdown runs only once.
		if (App.IsClosing) return;
		// Captured before the closing event is raised; after WaitForAppToEnd, the process is
		// killed only if a connection existed at this point.
		bool WasConnected = App.IsConnected;
		App.IsClosing = true;
		App.RaiseEvent(AppEventIds.IsClosing);
		await App.WaitForAppToEnd();
		if (WasConnected)
			{
			DeviceHelper.KillApp();
			}
		}
	}
