/*
 * On leaving view, saves app settings, reloads them, then saves app storage, logging any exception
 * instead of letting it propagate.
 */
using System;
using Xamarin.Forms;

namespace FennoVan
{
	public class SettingsPage : BasePage
	{
		protected override void OnDisappearing ()
		{
			try
			{
				base.OnDisappearing();

				App.Settings.Save();
				App.Settings.Get();
				AppData.Storage.Save();
			}
			catch (Exception e)
			{
				Helper.LogException ("OnDisappearing - " + AppBase.CurrentPage.ToString(), e);
			}
		}
	}
}
