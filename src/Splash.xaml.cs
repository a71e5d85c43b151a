/*
 * Shows a logo-only splash and, half a second after it appears, starts the app on the main thread:
 * unless GPS is ignored it waits up to five seconds for a location, then records the control
 * button height and the start flags, and pushes the home page.
 */
using System;
using System.Threading;
using Xamarin.Forms;
using System.Threading.Tasks;

namespace FennoVan
{
	public partial class Splash : ContentPage
	{
		System.Threading.Timer StartAppTimer;

		public Splash ()
		{
			InitializeComponent ();

			BackgroundColor = AppColor.Background;

			ControlsBase.ShowTitle (this, App.Pages.Splash);

			LogoImage.IsVisible = true;
			InitializingLabel.IsVisible = false;
		}

		protected override void OnAppearing ()
		{
			base.OnAppearing ();

			// Due in 500 ms with an infinite period, so the callback fires only once.
			StartAppTimer = new System.Threading.Timer (StartApp, null, 500, -1);
		}

		protected override bool OnBackButtonPressed ()
		{
			try
			{
				base.OnBackButtonPressed();

				while (Navigation.NavigationStack.Count > 1)
				{
					Navigation.RemovePage (Navigation.NavigationStack[0]);
				}

				return false;
			}
			catch (Exception e)
			{
				Helper.LogException ("OnBackButtonPressed - " + AppBase.CurrentPage.ToString (), e);
				return false;
			}
		}
		 
		void StartApp (Object obj)
		{
			// Disables the timer, then hands the startup work to the main thread, because the
			// timer callback runs on a thread-pool thread.
			StartAppTimer.Change (Timeout.Infinite, Timeout.Infinite);

			Device.BeginInvokeOnMainThread(new Action(() => {

				StartApp ();
			}));
		}

		async void StartApp ()
		{
			AppBase.IsEnding = false;

			if (!App.Settings.Data.IgnoreGPS)
			{
				try
				{
					AppData.GPS.GetCurrentLocation (5000);
					// Cancelling this token ends the wait early, and the resulting exception is
					// swallowed by the empty catch.
					await Task.Delay (5000, AppData.GPS.GetCurrentLocationCancel.Token);
				}
				catch
				{
					
				}
			}

				ControlsBase.ButtonHeight = (int)ControlButton.Height;

				if (!AppBase.IsFirstTimeStarted)
				{
					AppBase.IsFirstTimeStarted = true;
					AppBase.IsFirstTimeStarting = true;
				}

				AppBase.IsStarting = true;

				Navigation.PushAsync (new Home());
		}
	}
}
