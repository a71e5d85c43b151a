/*
 * Shows the app's alerts on a page through AlertsBase and adds quick-info warnings plus two alerts
 * whose closing reports its own event. ShowResetFactorySettingsAlert and
 * ShowNoRemoteConnectionAlert set a flag before calling ShowAlert. When ShowAlertUI is not in base
 * mode, it awaits the displayed alert. It then reports the event for the flag that is set and
 * clears that flag, or reports Closed when neither flag is set.
 */
using System;

using Xamarin.Forms;

namespace FennoVan
{
	public class Alerts : AlertsBase
	{
		public enum EventIds
		{
			/// <summary>
			/// Values continue from 4, so ResetFactorySettings is 5 and NoRemoteConnection is 6.
			/// They are passed to HandleAlert by casting them to AlertsBase.EventIds.
			/// </summary>
			NextEventId = 4,
			ResetFactorySettings,
			NoRemoteConnection
		}

		private bool ResetFactorySettings=false;
		private bool NoRemoteConnectionAlert=false;

		//Constructor
		public Alerts(ContentPage AppPage, AlertHandler HandleAlertEvent)
		{
			BaseAlerts(AppPage, HandleAlertEvent);
		}

		/// <summary>
		/// Alerts of a page, which handles their closing when it is one of the app's pages.
		/// </summary>
		public Alerts(ContentPage AppPage) : this(AppPage, AppPage is HomeBase Page ? Page.AlertHandler : (AlertHandler)null)
		{
		}

		//Methods
		public void ShowDemoWarning()
		{
			// Nothing is shown when the stored DoNotShowDemo setting is on.
			if (App.Settings.Data.DoNotShowDemo) return;
			
			string Message = Language.Base.Alert_DemoWarning;

			ShowQuickInfoMessage(Message);
		}

		public void ShowDemoFeatureWarning()
		{
			ShowQuickInfoMessage(Language.Base.Alert_DemoFeature);
		}

		public void ShowStaticWarning()
		{
			ShowQuickInfoMessage(Language.Base.Alert_StaticWarning);
		}

		public void ShowKeyOffWarning()
		{
			ShowQuickInfoMessage(Language.Base.Alert_KeyIsOff);
		}

		public void ShowKeyOnWarning()
		{
			ShowQuickInfoMessage(Language.Base.Alert_KeyIsOn);
		}

		public async override void ShowAlertUI(string Message)
		{
			if (IsBaseAlert)
			{
				base.ShowAlertUI(Message);
			}
			else
			{
				var AlertTask = ShowAlertWait(Message);
				// A null task means no alert was shown, so no close event is reported.
				if (AlertTask == null) return;
				await AlertTask;

				// The reset flag is checked first: if both flags are set, only
				// ResetFactorySettings is reported, and the remote-connection flag stays set for
				// the next close.
				if (ResetFactorySettings)
				{
					ResetFactorySettings = false;
					HandleAlert((AlertsBase.EventIds)EventIds.ResetFactorySettings);
				}
				else if (NoRemoteConnectionAlert)
				{
					NoRemoteConnectionAlert = false;
					HandleAlert((AlertsBase.EventIds)EventIds.NoRemoteConnection);
				}
				else
				{
					this.HandleAlert(AlertsBase.EventIds.Closed);
				}
			}
		}

		public void ShowResetFactorySettingsAlert()
		{
			ResetFactorySettings = true;

			string Message = Language.Base.Alert_ResetFactorySettings;

			ShowAlert(Message);
		}

		public void ShowNoRemoteConnectionAlert()
		{
			NoRemoteConnectionAlert = true;

			ShowAlert(Language.Base.Alert_LostRemoteConnection);
		}
	}
}
