/*
 * Event handlers for the dash customization page. Each one validates a control's input, writes the
 * accepted value into App.VehicleDash.Data and sets UpdateDash (plus UpdateSnapToGrid or
 * UpdateSizeToGrid where relevant) to mark the dash as changed. The grid-size, gauges-per-row and
 * app-resize sections work the same way: a Clicked handler toggles the section view and its link
 * separator, a Completed handler closes it and hides the keyboard, and an _Edit method parses and
 * stores the value. When an _Edit method returns false, the section is reopened and its entry
 * refocused. Navigation handlers check that this page is current, disable it, usually run
 * CheckEdit, and call EnablePage when no navigation happens.
 */
using System;
using System.Xml.Serialization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FennoVan
{
	public partial class DashCustomize : AsyncBasePage
	{
		/// <summary>
		/// Validates the group number, then the factor, and stops at the first failure. A factor of
		/// 1 is refused as no resize. If the first ResizeGauges call (last argument true) returns
		/// false, the user is asked yes/no and the call is repeated with the last argument false.
		/// Group 0 selects the whole-dash completion text; any other group selects the group text.
		/// </summary>
		async void ResizeButton_Clicked(System.Object sender, System.EventArgs e)
		{
			if (!await ResizeGroupNo_Edit()) return;
			if (!await ResizeFactor_Edit()) return;
			if (ResizeFactor == 1)
			{
				ResizeFactorEntry.Focus();
				await ShowEditAlert(Language.Base.Dash_Customize_ResizeFactor, Language.Base.Dash_Customize_ResizeNoResize);
				return;
			}
			if (!await App.VehicleDash.ResizeGauges(ResizeGroupNo, ResizeFactor, true, true))
			{
				if (!await ShowEditConfirmAlertYesNo(Language.Base.Dash_Customize_ResizeFactor, Language.Base.Dash_Customize_ResizeError)) return;
				await App.VehicleDash.ResizeGauges(ResizeGroupNo, ResizeFactor, true, false);
			}
			var GroupText = ResizeGroupNo == 0 ? Language.Base.Dash_Customize_ResizeCompleteDash : Language.Base.Dash_Customize_ResizeCompleteGroup;
			await App.Alert.ShowAlert(Language.Base.Dash_Customize_ResizeDash, GroupText);
			UpdateDash = true;
		}

		async void SnapToGrid_Checked(System.Object sender, System.EventArgs e)
		{
			// The handler flips IsChecked itself, so from here the box shows the requested state.
			// A declined confirmation flips it back before returning, so Data.SnapToGrid and the
			// update flags stay unchanged.
			SnapToGridCheckBox.IsChecked = !SnapToGridCheckBox.IsChecked;
			if (GaugesExists)
			{
				// Turning the option on shows the snap-to-grid warning, and turning it off shows
				// the general update warning. Neither is asked when no gauges exist.
				var WarningText = SnapToGridCheckBox.IsChecked ? Language.Base.Dash_Customize_SnapToGridWarning : Language.Base.Dash_Customize_UpdateAlertWarning;
				if (!await App.Alert.ShowConfirmAlert(Language.Base.Gauges_Common_SnapToGrid, WarningText)) { SnapToGridCheckBox.IsChecked = !SnapToGridCheckBox.IsChecked;  return; }
			}
			App.VehicleDash.Data.SnapToGrid = SnapToGridCheckBox.IsChecked;
			UpdateSnapToGrid = true;
			UpdateDash = true;
		}

		async void SizeToGrid_Checked(System.Object sender, System.EventArgs e)
		{
			SizeToGridCheckBox.IsChecked = !SizeToGridCheckBox.IsChecked;
			// Turning the option on is refused with an alert unless App.IsDemoMode is true, and
			// the box is forced back to unchecked. Turning it off is never blocked here.
			if (SizeToGridCheckBox.IsChecked && !App.IsDemoMode)
			{
				await App.Alert.ShowAlert(Language.Base.Gauges_Common_SizeToGrid, Language.Base.Gauges_Common_SizeToGridDemoMode);
				SizeToGridCheckBox.IsChecked = false;
				return;
			}
			if (GaugesExists)
			{
				var WarningText = SizeToGridCheckBox.IsChecked ? Language.Base.Dash_Customize_SizeToGridWarning : Language.Base.Dash_Customize_UpdateAlertWarning;
				if (!await App.Alert.ShowConfirmAlert(Language.Base.Gauges_Common_SizeToGrid, WarningText)) { SizeToGridCheckBox.IsChecked = !SizeToGridCheckBox.IsChecked; return; }
			}
			App.VehicleDash.Data.SizeToGrid = SizeToGridCheckBox.IsChecked;
			UpdateSizeToGrid = true;
			UpdateDash = true;
		}

		void GridSize_Clicked(System.Object sender, System.EventArgs e)
		{
			// Ignores the event unless this page is App.CurrentPage, compared by ClassId.
			if (App.CurrentPage.ClassId != ClassId) return;
			GridSizeView.IsVisible = !GridSizeView.IsVisible;
			GridSizeLink.LineSeparator.IsVisible = !GridSizeLink.LineSeparator.IsVisible;
			// Closing through the link reuses the Completed path. It only hides the view and the
			// keyboard; the grid values are saved by the per-entry Completed handlers.
			if (!GridSizeView.IsVisible) GridSize_Completed(sender, e);
		}

		void GridSize_Completed(System.Object sender, System.EventArgs e)
		{
			GridSizeView.IsVisible = false;
			GridSizeLink.LineSeparator.IsVisible = true;
			DalleLor.DeviceHelper.HideKeyboard();
		}

		async void GridSizeVerticalEntry_Completed(System.Object sender, System.EventArgs e)
		{
			// A rejected value keeps the section open and puts focus back on the entry so it can
			// be corrected.
			if (!await GridSizeVertical_Edit())
			{
				GridSizeView.IsVisible = true;
				GridSizeLink.LineSeparator.IsVisible = false;
				GridSizeVerticalEntry.Focus();
			}
		}

		async void GridSizeHorizontalEntry_Completed(System.Object sender, System.EventArgs e)
		{
			if (!await GridSizeHorizontal_Edit())
			{
				GridSizeView.IsVisible = true;
				GridSizeLink.LineSeparator.IsVisible = false;
				GridSizeHorizontalEntry.Focus();
			}
		}

		async System.Threading.Tasks.Task<bool> GridSizeVertical_Edit()
		{
			// A result of -999 makes this method return false without an alert of its own. A 0 is
			// replaced by 10, and 1 or any other negative is refused with an alert. For example, 0
			// stores 10, 1 shows the edit alert, and 25 stores 25. The entry text is then
			// rewritten from the stored value.
			var Value = (int)await EditNumeric(GridSizeVerticalEntry, Language.Base.Dash_Customize_GridSizeVertical);
			if (Value == -999) return false;
			if (Value == 0) Value = 10;
			else if (Value <= 1) { await App.Alert.ShowAlert(Language.Base.Dash_Customize_GridSizeVertical, Language.Base.Dash_Customize_GridSizeEdit); return false; }
			UpdateDash = true;
			App.VehicleDash.Data.GridSizeVertical = (int)Value;
			GridSizeVerticalEntry.Text = Helper.NumericToString(App.VehicleDash.Data.GridSizeVertical);
			return true;
		}

		async System.Threading.Tasks.Task<bool> GridSizeHorizontal_Edit()
		{
			// Same rules as the vertical edit, applied to the horizontal grid size: -999 fails
			// silently, 0 becomes 10, and other values up to 1 are refused.
			var Value = (int)await EditNumeric(GridSizeHorizontalEntry, Language.Base.Dash_Customize_GridSizeHorizontal);
			if (Value == -999) return false;
			if (Value == 0) Value = 10;
			else if (Value <= 1) { await App.Alert.ShowAlert(Language.Base.Dash_Customize_GridSizeHorizontal, Language.Base.Dash_Customize_GridSizeEdit); return false; }
			UpdateDash = true;
			App.VehicleDash.Data.GridSizeHorizontal = (int)Value;
			GridSizeHorizontalEntry.Text = Helper.NumericToString(App.VehicleDash.Data.GridSizeHorizontal);
			return true;
		}

		void GaugesPerRowPortrait_Clicked(System.Object sender, System.EventArgs e)
		{
			if (App.CurrentPage.ClassId != ClassId) return;
			GaugesPerRowPortraitView.IsVisible = !GaugesPerRowPortraitView.IsVisible;
			GaugesPerRowPortraitLink.LineSeparator.IsVisible = !GaugesPerRowPortraitLink.LineSeparator.IsVisible;
			// Opening the section focuses the entry. Closing it runs Completed, which validates
			// and saves the value and may reopen the section.
			if (GaugesPerRowPortraitView.IsVisible) GaugesPerRowPortraitEntry.Focus();
			else GaugesPerRowPortrait_Completed(sender, e);
		}

		async void GaugesPerRowPortrait_Completed(System.Object sender, System.EventArgs e)
		{
			if (!await GaugesPerRowPortrait_Edit())
			{
				GaugesPerRowPortraitView.IsVisible = true;
				GaugesPerRowPortraitLink.LineSeparator.IsVisible = false;
				GaugesPerRowPortraitEntry.Focus();
			}
			else
			{
				GaugesPerRowPortraitView.IsVisible = false;
				GaugesPerRowPortraitLink.LineSeparator.IsVisible = true;
				DalleLor.DeviceHelper.HideKeyboard();
			}
		}

		async System.Threading.Tasks.Task<bool> GaugesPerRowPortrait_Edit()
		{
			byte Count;
			// Prefixing "0" makes blank text parse as 0 and leaves digits unchanged ("12" becomes
			// "012", which parses as 12). Text above 255 or with a sign fails as a byte and shows
			// the numeric error.
			if (!byte.TryParse("0" + GaugesPerRowPortraitEntry.Text.Trim(), out Count)) 
			{ 
				await ShowEditAlert(Language.Base.Dash_Customize_PerRowPortrait, Language.Base.Settings_NumericError); 
				return false;
			}
			// In portrait, 0 or blank becomes 1 gauge per row. Accepted values are 1 to 40, so
			// "41" shows the per-row error.
			if (Count == 0) Count = 1;
			if (Count < 1 || Count > 40) { await ShowEditAlert(Language.Base.Dash_Customize_PerRowPortrait, Language.Base.Dash_Customize_PerRowError); return false; }
			App.VehicleDash.Data.GaugesPerRowPortrait = Count;
			GaugesPerRowPortraitEntry.Text = Count.ToString();
			UpdateDash = true;
			return true;
		}

		void GaugesPerRowLandscape_Clicked(System.Object sender, System.EventArgs e)
		{
			if (App.CurrentPage.ClassId != ClassId) return;
			GaugesPerRowLandscapeView.IsVisible = !GaugesPerRowLandscapeView.IsVisible;
			GaugesPerRowLandscapeLink.LineSeparator.IsVisible = !GaugesPerRowLandscapeLink.LineSeparator.IsVisible;
			if (GaugesPerRowLandscapeView.IsVisible) GaugesPerRowLandscapeEntry.Focus();
			else GaugesPerRowLandscape_Completed(sender, e);
		}

		async void GaugesPerRowLandscape_Completed(System.Object sender, System.EventArgs e)
		{
			if (!await GaugesPerRowLandscape_Edit())
			{
				GaugesPerRowLandscapeView.IsVisible = true;
				GaugesPerRowLandscapeLink.LineSeparator.IsVisible = false;
				GaugesPerRowLandscapeEntry.Focus();
			}
			else
			{
				GaugesPerRowLandscapeView.IsVisible = false;
				GaugesPerRowLandscapeLink.LineSeparator.IsVisible = true;
				DalleLor.DeviceHelper.HideKeyboard();
			}
		}

		async System.Threading.Tasks.Task<bool> GaugesPerRowLandscape_Edit()
		{
			byte Count;
			if (!byte.TryParse("0" + GaugesPerRowLandscapeEntry.Text.Trim(), out Count))
			{
				await ShowEditAlert(Language.Base.Dash_Customize_PerRowLandscape, Language.Base.Settings_NumericError);
				return false;
			}
			// In landscape, 0 or blank becomes 40 rather than 1. The accepted range is still 1 to
			// 40.
			if (Count == 0) Count = 40;
			if (Count < 1 || Count > 40) { await ShowEditAlert(Language.Base.Dash_Customize_PerRowLandscape, Language.Base.Dash_Customize_PerRowError); return false; }
			App.VehicleDash.Data.GaugesPerRowLandscape = (byte)Count;
			GaugesPerRowLandscapeEntry.Text = Count.ToString();
			UpdateDash = true;
			return true;
		}

		void ResizeApp_Clicked(System.Object sender, System.EventArgs e)
		{
			if (App.CurrentPage.ClassId != ClassId) return;
			ResizeAppView.IsVisible = !ResizeAppView.IsVisible;
			ResizeAppLink.LineSeparator.IsVisible = !ResizeAppLink.LineSeparator.IsVisible;
			if (!ResizeAppView.IsVisible) ResizeApp_Completed(sender, e);
		}

		void ResizeApp_Completed(System.Object sender, System.EventArgs e)
		{
			ResizeAppView.IsVisible = false;
			ResizeAppLink.LineSeparator.IsVisible = true;
			DalleLor.DeviceHelper.HideKeyboard();
		}

		void ResizeAppLandscape_Checked(System.Object sender, System.EventArgs e)
		{
			// The flag follows the flipped checkbox. The width and height are recomputed only once
			// a device has been picked.
			ResizeAppLandscapeCheckBox.IsChecked = !ResizeAppLandscapeCheckBox.IsChecked;
			IsResizeAppLandscape = ResizeAppLandscapeCheckBox.IsChecked;
			if (AppDevice != null) SetResizeAppSize(); 
		}

		void ResizeApp_SelectedIndexChanged(System.Object sender, System.EventArgs e)
		{
			// A negative SelectedIndex means nothing is selected and is ignored. ResizeAppDevices
			// is indexed by the picker position, so both lists must keep the same order.
			if (ResizeAppPicker.SelectedIndex < 0) return;
			AppDevice = (AppDevices)ResizeAppDevices[ResizeAppPicker.SelectedIndex];
			SetResizeAppSize();
			ResizeAppButton.IsEnabled = AppWidth != 0;
		}

		void SetResizeAppSize()
		{
			// Landscape takes the device Width and Height as they are, and portrait swaps them.
			// For example, Width 800 and Height 600 give AppWidth 600 and AppHeight 800 in
			// portrait. A zero width blanks both entries, which leaves ResizeAppButton disabled in
			// the picker handler.
			if (IsResizeAppLandscape)
			{
				AppWidth = AppDevice.Width;
				AppHeight = AppDevice.Height;
			}
			else
			{
				AppWidth = AppDevice.Height;
				AppHeight = AppDevice.Width;
			}
			if (AppWidth == 0)
			{
				ResizeAppWidthEntry.Text = "";
				ResizeAppHeightEntry.Text = "";
				return;
			}
			ResizeAppWidthEntry.Text = AppWidth.ToString();
			ResizeAppHeightEntry.Text = AppHeight.ToString();
		}

		async void ResizeAppWidthEntry_Completed(System.Object sender, System.EventArgs e)
		{
			DalleLor.DeviceHelper.GetScreenSize();
			if (!await ResizeAppWidth_Edit())
			{
				ResizeAppView.IsVisible = true;
				ResizeAppLink.LineSeparator.IsVisible = false;
				ResizeAppWidthEntry.Focus();
			}
		}

		async System.Threading.Tasks.Task<bool> ResizeAppWidth_Edit()
		{
			var Value = (int)await EditNumeric(ResizeAppWidthEntry, Language.Base.Dash_Customize_ResizeApp);
			// Any negative result, including -999, fails. Zero is accepted but keeps the resize
			// button disabled, because the button needs both width and height to be nonzero.
			if (Value < 0) return false;
			ResizeAppWidthEntry.Text = Value.ToString();
			AppWidth = (int)Value;
			ResizeAppButton.IsEnabled = AppWidth != 0 && AppHeight != 0;
			return true;
		}

		async void ResizeAppHeightEntry_Completed(System.Object sender, System.EventArgs e)
		{
			DalleLor.DeviceHelper.GetScreenSize();
			if (!await ResizeAppHeight_Edit())
			{
				ResizeAppView.IsVisible = true;
				ResizeAppLink.LineSeparator.IsVisible = false;
				ResizeAppHeightEntry.Focus();
			}
		}

		async System.Threading.Tasks.Task<bool> ResizeAppHeight_Edit()
		{
			var Value = (int)await EditNumeric(ResizeAppHeightEntry, Language.Base.Dash_Customize_ResizeApp);
			// Same rules as the width edit: negatives fail, and the button is enabled only when
			// both dimensions are nonzero.
			if (Value < 0) return false;
			ResizeAppHeightEntry.Text = Value.ToString();
			AppHeight = (int)Value;
			ResizeAppButton.IsEnabled = AppWidth != 0 && AppHeight != 0;
			return true;
		}

		async void ResizeAppButton_Clicked(System.Object sender, System.EventArgs e)
		{
			// If ResizeApp returns false, the page stays as it is. On success the section is
			// closed and the page is reloaded.
			if (!await ResizeApp()) return;
			ResizeApp_Completed(sender, e);
			App.ReloadPage();
		}

		async void AudioAlert_Clicked(System.Object sender, System.EventArgs e)
		{
			if (App.CurrentPage.ClassId != ClassId) return;
			await App.DisablePage();
			// If CheckEdit fails, the page is re-enabled and stays current.
			if (!await CheckEdit()) { await EnablePage(); return; }
			// The range-alert warning is informational only (ShowAlert, not a confirmation), so
			// navigation always continues. AudioAlert receives the dash's RangeAlert before the
			// page opens.
			if (GaugesExists) await App.Alert.ShowAlert(Language.Base.Dash_Customize_RangeAlerts, Language.Base.Dash_Customize_RangeAlertsWarning);
			UpdateDash = true;
			AudioAlert.Range = App.VehicleDash.Data.RangeAlert;
			AudioAlert.Title = Language.Base.AudioAlert_DashTitle;
			AudioAlert.AlertShowText = Language.Base.AudioAlert_ShowText;
			await App.Navigate(App.Pages.AudioAlerts, AudioAlert);
		}

		async void Colors_Clicked(System.Object sender, System.EventArgs e)
		{
			if (App.CurrentPage.ClassId != ClassId) return;
			await App.DisablePage();
			if (!await CheckEdit()) { await EnablePage(); return; }
			UpdateDash = true;
			await App.Navigate(App.Pages.DashColors);
		}

		async void LoadDash_Clicked(System.Object sender, System.EventArgs e)
		{
			if (App.CurrentPage.ClassId != ClassId) return;
			await App.DisablePage();
			// Load and Import pass IgnoreEdit, which skips CheckEdit, while Save, Share and Upload
			// run it. The page is re-enabled only when NavigateUtility returns false.
			if (!await NavigateUtility(DashUtility.Load, true)) await EnablePage();
		}

		async void SaveDash_Clicked(System.Object sender, System.EventArgs e)
		{
			if (App.CurrentPage.ClassId != ClassId) return;
			await App.DisablePage();
			if (!await NavigateUtility(DashUtility.Save)) await EnablePage();
		}

		async void ShareDash_Clicked(System.Object sender, System.EventArgs e)
		{
			if (App.CurrentPage.ClassId != ClassId) return;
			await App.DisablePage();
			if (!await NavigateUtility(DashUtility.Share)) await EnablePage();
		}

		async void ImportDash_Clicked(System.Object sender, System.EventArgs e)
		{
			if (App.CurrentPage.ClassId != ClassId) return;
			await App.DisablePage();
			if (!await NavigateUtility(DashUtility.Import, true)) await EnablePage();
		}

		async void UploadDash_Clicked(System.Object sender, System.EventArgs e)
		{
			if (App.CurrentPage.ClassId != ClassId) return;
			// Upload needs a validated email address, the network and the database. These are
			// checked before the page is disabled, so a failed check only shows an alert.
			// LockGauges(true) runs just before navigating.
			if (!App.Settings.Data.EmailAddressValidated) { await App.Alert.ShowAlert(Language.Base.Dash_Customize_Upload, Language.Base.Dash_Customize_NoEmailAddress); return; }
			if (!App.Network.IsAvailable || !Database.IsAvailable) { await App.Alert.ShowAlert(Language.Base.Dash_Customize_Upload, Language.Base.Dash_Customize_NoNetwork); return; }
			await App.DisablePage();
			LockGauges(true);
			if (!await NavigateUtility(DashUtility.Upload)) await EnablePage();
		}

		async void RemoveDash_Clicked(System.Object sender, System.EventArgs e)
		{
			if (App.CurrentPage.ClassId != ClassId) return;
			if (!App.Network.IsAvailable || !Database.IsAvailable) { await App.Alert.ShowAlert(Language.Base.Dash_Customize_Remove, Language.Base.Dash_Customize_NoNetwork); return; }
			// Nothing is disabled or removed unless the user answers yes.
			if (!await App.Alert.ShowConfirmAlertYesNo(Language.Base.Dash_Customize_Remove, Language.Base.Dash_Customize_RemoveWarning)) return;
			await App.DisablePage();
			await RemoveDash();
			await EnablePage();
		}

		async void Download_Clicked(System.Object sender, System.EventArgs e)
		{
			if (App.CurrentPage.ClassId != ClassId) return;
			await App.DisablePage();
			if (!await DownloadDash()) await EnablePage();
		}

		async System.Threading.Tasks.Task<bool> DownloadDash()
		{
			// Returns false when the network or database is unavailable, so Download_Clicked
			// re-enables the page.
			if (!App.Network.IsAvailable || !Database.IsAvailable) { await App.Alert.ShowAlert(Language.Base.Dash_Customize_Download, Language.Base.Dash_Customize_NoNetwork); return false; }
			await App.Navigate(App.Pages.DashDownload);
			return true;
		}

		async System.Threading.Tasks.Task<bool> NavigateUtility(DashUtility DashUtility, bool IgnoreEdit = false)
		{
			// Skips CheckEdit when IgnoreEdit is true. It stores the chosen operation in
			// App.DashUtility before opening the DashUtilities page and returns true once
			// navigation has been awaited.
			if (!IgnoreEdit) { if (!await CheckEdit()) return false; }
			App.DashUtility = DashUtility;
			await App.Navigate(App.Pages.DashUtilities);
			return true;
		}

		async System.Threading.Tasks.Task EnablePage()
		{
			// Re-enables the page through App and then refreshes the buttons with SetButtons.
			await App.EnablePage();
			SetButtons();
		}

		async void ShowButton_Clicked(System.Object sender, System.EventArgs e)
		{
			if (App.CurrentPage.ClassId != ClassId) return;
			await App.DisablePage();
			if (!await CheckEdit()) { await EnablePage(); return; }
			await ShowDash();
		}

		async void CustomizeButton_Clicked(System.Object sender, System.EventArgs e)
		{
			if (App.CurrentPage.ClassId != ClassId) return;
			await App.DisablePage();
			if (!await CheckEdit()) { await EnablePage(); return; }
			await CustomizeGauges();
		}

		async void ClearButton_Clicked(System.Object sender, System.EventArgs e)
		{
			if (App.CurrentPage.ClassId != ClassId) return;
			await App.DisablePage();
			// Clear runs without CheckEdit, and the page is always re-enabled afterwards.
			await ClearDash(true);
			await EnablePage();
		}

		async void HomeButton_Clicked(System.Object sender, System.EventArgs e)
		{
			if (App.CurrentPage.ClassId != ClassId) return;
			await App.DisablePage();
			// GoHome runs only when CheckEdit passes. EnablePage runs either way.
			if (await CheckEdit()) await GoHome();
			await EnablePage();
		}
	}
}
