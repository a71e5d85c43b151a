using Android.App;
using Android.Content.PM;
using Android.Net;
using Android.Provider;
using android = Android;
using FennoVan;
using System;
using System.Threading.Tasks;
using Android.Media;
using Xamarin.Forms;

namespace DalleLor
{
    /// <summary>
    /// Holds the current activity and application context, so every member here needs
    /// MainActivity.OnCreate to have set Activity and Context first.
    /// </summary>
    public static class DeviceHelper
    {
        public static DeviceBase.Types DeviceType;
        public static Activity Activity;
        public static android.Content.Context Context;

        public static void SetRotation(bool ForcePortrait)
        {
            if (ForcePortrait)
            {
                Activity.RequestedOrientation = ScreenOrientation.Portrait;
            }
        }

        public static void LockRotation(bool ForcePortrait, bool AllowRotation)
        {
            if (ForcePortrait)
            {
                Activity.RequestedOrientation = ScreenOrientation.Portrait;
            }
            else if (!AllowRotation)
            {
                // Maps the current configuration orientation to a requested orientation,
                // fixing the screen in whichever way it is held now.
                Activity.RequestedOrientation = Activity.Resources.Configuration.Orientation == android.Content.Res.Orientation.Landscape
                                                ? ScreenOrientation.Landscape
                                                : ScreenOrientation.Portrait;
            }
        }

        public static bool AllowRotation(bool ForcePortrait)
        {
            if (ForcePortrait)
            {
                Activity.RequestedOrientation = ScreenOrientation.Portrait;
                return false;
            }

            // User lets the device sensor and the user's rotation setting decide the orientation
            // again.
            Activity.RequestedOrientation = ScreenOrientation.User;
            return true;
        }

        public static bool OrientationChanged(double PageWidth)
        {
            return OrientationChanged(ref PageWidth);
        }

        /// <summary>
        /// Returns true and stores the screen width in PageWidth only when rotation is allowed and
        /// the width differs from the last value seen, so a caller can skip layout work when
        /// nothing changed.
        /// </summary>
        public static bool OrientationChanged(ref double PageWidth)
        {
            if (!AppBase.AllowRotation || PageWidth == AppBase.ScreenSize.Width) return false;

            PageWidth = AppBase.ScreenSize.Width;
            return true;
        }

        public static void GetBrightnessMode()
        {
            // Stays -1 when the setting cannot be read; the other brightness methods treat a
            // negative value as "do nothing".
            var BrightnessMode = -1;

            try
            {
                BrightnessMode = android.Provider.Settings.System.GetInt(Activity.ContentResolver,
                                                                          android.Provider.Settings.System.ScreenBrightnessMode);
            }
            catch { }

            AppData.BrightnessMode = BrightnessMode;
        }

        public static void SetBrightnessMode(bool AppBrightness)
        {
            try
            {
                // Without a saved mode there is nothing to restore later, so the system setting is
                // left alone.
                if (AppData.BrightnessMode < 0) return;

                if (AppBrightness)
                {
                    // Mode 0 turns off automatic brightness so the window brightness of 1.0 below
                    // takes effect at full level.
                    android.Provider.Settings.System.PutInt(Activity.ContentResolver,
                                                             android.Provider.Settings.System.ScreenBrightnessMode,
                                                             0);
                    SetActivityBrightness(1.0f);
                }
                else
                {
                    RestoreBrightnessMode();
                    // A negative window brightness hands control back to the system setting.
                    SetActivityBrightness(-1.0f);
                }
            }
            catch { }
        }

        public static void RestoreBrightnessMode()
        {
            try
            {
                if (AppData.BrightnessMode < 0) return;

                android.Provider.Settings.System.PutInt(Activity.ContentResolver,
                                                         android.Provider.Settings.System.ScreenBrightnessMode,
                                                         AppData.BrightnessMode);
            }
            catch { }
        }

        public static void SetActivityBrightness(float ScreenBrightness)
        {
            // Attributes gives back a copy, so it has to be assigned back before the change
            // applies to the window.
            var Params = Activity.Window.Attributes;
            Params.ScreenBrightness = ScreenBrightness;
            Activity.Window.Attributes = Params;
        }

        public static bool AppExists(string PackageName)
        {
            return Activity.PackageManager.GetLaunchIntentForPackage(PackageName) != null;
        }

        public static bool StartApp(string PackageName)
        {
            return StartApp(PackageName, "");
        }

        public static bool StartApp(string PackageName, string Parameters)
        {
            try
            {
                // GetLaunchIntentForPackage returns null for a package with no launcher entry; the
                // catch below then turns that into false.
                var Intent = Activity.PackageManager.GetLaunchIntentForPackage(PackageName);
                Intent.PutExtra("parameters", Parameters);
                Activity.StartActivity(Intent);
                return true;
            }
            catch { return false; }
        }

        public static void HideKeyboard()
        {
            var imm = (android.Views.InputMethods.InputMethodManager)Context.GetSystemService(android.Content.Context.InputMethodService);
            // CurrentFocus is null when no view has focus, and then there is nothing to hide.
            var FocusedView = Activity.CurrentFocus;
            if (FocusedView == null) return;
            imm.HideSoftInputFromWindow(FocusedView.WindowToken, android.Views.InputMethods.HideSoftInputFlags.None);
        }

        public static void PlayRingtone()
        {
            try
            {
                android.Net.Uri notification = android.Media.RingtoneManager.GetDefaultUri(android.Media.RingtoneType.Notification);
                var ringtone = android.Media.RingtoneManager.GetRingtone(Context, notification);
                ringtone.Play();
            }
            catch { }
        }

        public static void DialPhoneNo(string PhoneNo)
        {
            var UriString = "tel:" + PhoneNo;
            var uri = android.Net.Uri.Parse(UriString);
            var Intent = new android.Content.Intent(android.Content.Intent.ActionDial, uri);
            // NewTask lets the dialer start as its own task, separate from this app's back stack.
            Intent.SetFlags(android.Content.ActivityFlags.NewTask);
            Activity.StartActivity(Intent);
        }

        public static void NavigateURL(string UriString)
        {
            var uri = android.Net.Uri.Parse(UriString);
            var Intent = new android.Content.Intent(android.Content.Intent.ActionView, uri);
            Intent.SetFlags(android.Content.ActivityFlags.NewTask);
            Activity.StartActivity(Intent);
        }

        public static void ClearCache()
        {
            // Only the app's own cache directory is removed; the other app storage stays.
            Helper.DeleteDirectory(Context.CacheDir.AbsolutePath);
        }

        /// <summary>
        /// Moves what an earlier version of the app left in its binary settings files into the XML
        /// settings, as main's start does (App.IsInvalidMigratedApp tells when they could not be
        /// read).
        /// </summary>
        public static Task MigrateApp(Apps SelectedApp)
        {
            return Task.Run(() =>
            {
                Helper.LogMessage("Moving the earlier settings of the " + SelectedApp + " app.");
                App.SettingsOld = new AppSettings(AppData.AppPath);
                AppData.StorageOld = new Storage(AppData.AppPath);
            });
        }

        public static void KillApp()
        {
            android.OS.Process.KillProcess(android.OS.Process.MyPid());
        }

        /// <summary>
        /// Plays one sound file through Android's MediaPlayer and reports Started and Ended to the
        /// handler. Volume is on the alert scale, 0 to Audio.VolumeMax.
        /// </summary>
        public class AudioPlayer : IDisposable
        {
            public delegate void EventHandler(Audio.Events EventId);

            private readonly MediaPlayer Player = new MediaPlayer();
            private readonly EventHandler Handler;
            private TaskCompletionSource<bool> Playing;
            private double _Volume = Audio.VolumeMax;

            public AudioPlayer(string FilePath, EventHandler Handler)
            {
                this.Handler = Handler;
                Player.SetDataSource(FilePath);
                Player.Prepare();
                Player.Completion += (sender, e) =>
                {
                    Playing?.TrySetResult(true);
                    Handler?.Invoke(Audio.Events.Ended);
                };
            }

            public double Volume
            {
                get { return _Volume; }
                set
                {
                    _Volume = value;
                    float Level = (float)(value / Audio.VolumeMax);
                    Player.SetVolume(Level, Level);
                }
            }

            // Milliseconds.
            public int Duration { get { return Player.Duration; } }

            /// <summary>
            /// Returns when the sound has played to its end or has been stopped.
            /// </summary>
            public async Task Play()
            {
                Playing = new TaskCompletionSource<bool>();
                Handler?.Invoke(Audio.Events.Started);
                Player.Start();
                await Playing.Task;
            }

            public void Stop()
            {
                Player.Stop();
                Playing?.TrySetResult(false);
            }

            public void Dispose()
            {
                Stop();
                Player.Release();
            }
        }

        #region Other version's device functions

        /// <summary>
        /// Locks the screen in the orientation it has (Locked), as LockRotation(false, false) does.
        /// </summary>
        public static void LockRotation(bool Locked)
        {
            LockRotation(false, !Locked);
        }

        /// <summary>
        /// The screen turns with the phone again, unless the settings keep it in portrait.
        /// </summary>
        public static void UnlockRotation()
        {
            AllowRotation(App.Settings.Data.ForcePortrait);
        }

        /// <summary>
        /// The page shown has no title bar; a full-screen dash also hides the phone's status bar and
        /// is drawn under it, so its gauges start below it (App.FullScreenOffsetY).
        /// </summary>
        public static void RemoveTitleBar()
        {
            TitleBarPage = AppBase.CurrentPage;
            NavigationPage.SetHasNavigationBar(TitleBarPage, false);
            if (App.VehicleDash?.Data == null || !App.VehicleDash.Data.FullScreen)
                return;

            Activity.Window.AddFlags(android.Views.WindowManagerFlags.Fullscreen);
            int StatusBarId = Activity.Resources.GetIdentifier("status_bar_height", "dimen", "android");
            App.FullScreenOffsetY = StatusBarId > 0 ? Activity.Resources.GetDimensionPixelSize(StatusBarId) / Activity.Resources.DisplayMetrics.Density : 0;
        }

        private static Page TitleBarPage;

        /// <summary>
        /// The page whose title bar RemoveTitleBar took has it again.
        /// </summary>
        public static void RestoreTitleBar()
        {
            if (TitleBarPage != null)
                NavigationPage.SetHasNavigationBar(TitleBarPage, true);
            TitleBarPage = null;
            Activity.Window.ClearFlags(android.Views.WindowManagerFlags.Fullscreen);
            App.FullScreenOffsetX = 0;
            App.FullScreenOffsetY = 0;
        }

        /// <summary>
        /// The screen's size in units, from the display as MainActivity takes it.
        /// </summary>
        public static void GetScreenSize()
        {
            var Metrics = Activity.Resources.DisplayMetrics;
            AppBase.ScreenSize.WidthPixels = Metrics.WidthPixels;
            AppBase.ScreenSize.HeightPixels = Metrics.HeightPixels;
            AppBase.ScreenSize.Width = Metrics.WidthPixels / Metrics.Density;
            AppBase.ScreenSize.Height = Metrics.HeightPixels / Metrics.Density;
        }

        /// <summary>
        /// The app's brightness setting as main's Home applies it: at the start the phone's mode is
        /// taken first; at the end the phone's mode is given back.
        /// </summary>
        public static void SetAppBrightness(bool IsStarting, bool IsEnding)
        {
            if (IsStarting)
                GetBrightnessMode();

            if (!IsEnding)
                SetBrightnessMode(App.Settings.Data.AppBrightness);
            else if (App.Settings.Data.AppBrightness)
                RestoreBrightnessMode();
        }

        public static void SetBrightness(float ScreenBrightness)
        {
            SetActivityBrightness(ScreenBrightness);
        }

        /// <summary>
        /// A notice outside the app (the toast service's), shown also while the app is in the
        /// background.
        /// </summary>
        public static void ShowNotification(string Title, string Text)
        {
            DependencyService.Get<Plugin.Toasts.IToastNotificator>()?.Notify(Plugin.Toasts.ToastNotificationType.Warning, Title, Text, TimeSpan.FromSeconds(10));
        }

        public static void ShowNotification(string Text)
        {
            ShowNotification(AppData.Title, Text);
        }

        public static void ClearNotifications()
        {
            DependencyService.Get<Plugin.Toasts.IToastNotificator>()?.HideAll();
        }

        /// <summary>
        /// The screen as a JPEG image.
        /// </summary>
        public static async Task<byte[]> CaptureScreen()
        {
            Xamarin.Essentials.ScreenshotResult Screen = await Xamarin.Essentials.Screenshot.CaptureAsync();
            using (System.IO.Stream Image = await Screen.OpenReadAsync(Xamarin.Essentials.ScreenshotFormat.Jpeg))
            using (System.IO.MemoryStream Bytes = new System.IO.MemoryStream())
            {
                await Image.CopyToAsync(Bytes);
                return Bytes.ToArray();
            }
        }

        /// <summary>
        /// The image scaled to Width by Height units, as a PNG; an image the phone cannot read is
        /// kept as it is.
        /// </summary>
        public static Task<byte[]> ResizeImage(byte[] ImageBytes, double Width, double Height)
        {
            return Task.Run(() =>
            {
                using (android.Graphics.Bitmap Image = android.Graphics.BitmapFactory.DecodeByteArray(ImageBytes, 0, ImageBytes.Length))
                {
                    if (Image == null)
                        return ImageBytes;

                    float Density = Activity.Resources.DisplayMetrics.Density;
                    using (android.Graphics.Bitmap Scaled = android.Graphics.Bitmap.CreateScaledBitmap(Image, (int)(Width * Density), (int)(Height * Density), true))
                    using (System.IO.MemoryStream Bytes = new System.IO.MemoryStream())
                    {
                        Scaled.Compress(android.Graphics.Bitmap.CompressFormat.Png, 100, Bytes);
                        return Bytes.ToArray();
                    }
                }
            });
        }

        /// <summary>
        /// One of the phone's sensors (its compass, its light sensor) and its last reading, which
        /// comes once it is started; IsAvailable when the phone has it.
        /// </summary>
        public class PhoneSensor : Java.Lang.Object, android.Hardware.ISensorEventListener
        {
            private readonly android.Hardware.SensorType Type;
            private bool IsListening;

            public float Value;
            public bool HasValue;

            public PhoneSensor(android.Hardware.SensorType Type)
            {
                this.Type = Type;
            }

            private static android.Hardware.SensorManager Manager
            {
                get { return Context?.GetSystemService(android.Content.Context.SensorService) as android.Hardware.SensorManager; }
            }

            public bool IsAvailable { get { return Manager?.GetDefaultSensor(Type) != null; } }

            // A compass's reading: degrees from north.
            public int Heading { get { return ((int)Math.Round(Value) % 360 + 360) % 360; } }

            public void Start()
            {
                if (!IsListening && IsAvailable)
                    IsListening = Manager.RegisterListener(this, Manager.GetDefaultSensor(Type), android.Hardware.SensorDelay.Ui);
            }

            /// <summary>
            /// Starts again with no reading, so the next one is fresh.
            /// </summary>
            public void Initialize()
            {
                if (IsListening)
                    Manager.UnregisterListener(this);
                IsListening = false;
                HasValue = false;
                Start();
            }

            public void OnSensorChanged(android.Hardware.SensorEvent Event)
            {
                Value = Event.Values[0];
                HasValue = true;
            }

            public void OnAccuracyChanged(android.Hardware.Sensor Sensor, android.Hardware.SensorStatus Accuracy)
            {
                // The readings are taken as they come.
            }
        }

        /// <summary>
        /// The app's window made Width by Height units, as on a phone of that screen; false when
        /// the window cannot take it.
        /// </summary>
        public static bool ResizeApp(double Width, double Height)
        {
            try
            {
                float Density = Activity.Resources.DisplayMetrics.Density;
                Activity.Window.SetLayout((int)(Width * Density), (int)(Height * Density));
                return true;
            }
            catch (Exception ex)
            {
                Helper.LogMessage("DeviceHelper ResizeApp", ex);
                return false;
            }
        }

        #endregion
    }
}
