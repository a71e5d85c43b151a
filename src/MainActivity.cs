/*
 * Starts the Forms app on Android. It records the screen size and points DeviceHelper at this
 * activity, then sets up Forms, maps, dialogs and toasts, and loads Startup. Each touch goes to
 * AppBase.GestureDetector before normal dispatch, unless AppBase.AllowTouch is false.
 */
using System;

using Android.App;
using Android.OS;
using Plugin.Toasts;
using Xamarin.Forms;
using DalleLor;

namespace FennoVan
{
    /// <summary>
    /// Handling orientation and screen-size changes itself keeps the activity alive when the phone
    /// turns, so OnCreate does not run again on rotation.
    /// </summary>
    [Activity(MainLauncher = true, ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.ScreenSize)]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsApplicationActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);
                
                Acr.UserDialogs.UserDialogs.Init(this);

                AppBase.ScreenSize = new ScreenSize();
                AppBase.ScreenSize.WidthPixels = Resources.DisplayMetrics.WidthPixels;
                AppBase.ScreenSize.HeightPixels = Resources.DisplayMetrics.HeightPixels;
                // Units are pixels over density: 1080 pixels at density 3.0 give 360.
                AppBase.ScreenSize.Width = Resources.DisplayMetrics.WidthPixels / Resources.DisplayMetrics.Density;
                AppBase.ScreenSize.Height = Resources.DisplayMetrics.HeightPixels / Resources.DisplayMetrics.Density;

                // Set before LoadApplication, so DeviceHelper's Activity and Context are in place
                // while Startup loads.
                DalleLor.DeviceHelper.Activity = this;
                DalleLor.DeviceHelper.Context = ApplicationContext;

                Forms.Init(this, bundle);
                global::Xamarin.FormsMaps.Init(this, bundle);
                DependencyService.Register<Plugin.Toasts.ToastNotificatorImplementation>();
                ToastNotificatorImplementation.Init(this);
                LoadApplication(new Startup());
            }
            catch (Exception ex)
            {
                // Written to the Android log, then rethrown, so a failed start still fails.
                global::Android.Util.Log.Error("FennoVan", ex.ToString());
                throw;
            }
        }

        protected override void OnApplyThemeResource(global::Android.Content.Res.Resources.Theme theme, int resid, bool first)
        {
            // The theme resource asked for is replaced by Holo Light.
            base.OnApplyThemeResource(theme, global::Android.Resource.Style.ThemeHoloLight, first);
        }

        public override bool DispatchTouchEvent(global::Android.Views.MotionEvent TouchEvent)
        {
            try
            {
                // Returning false drops the touch before the gesture detector or any view sees it.
                if (!AppBase.AllowTouch) return false;
                AppBase.GestureDetector.OnTouchEvent(TouchEvent);
                return base.DispatchTouchEvent(TouchEvent);
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

}
