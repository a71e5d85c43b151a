/*
 * Runs one dash or gauge file utility on a Xamarin.Forms page, chosen by App.DashUtility: load,
 * merge or delete a saved dash, save the current dash, share one by email, import dash and image
 * files, upload the dash with a screenshot, or back up, restore or remove a single gauge.
 * ShowPageData hides every view, header and button row, then the Show method for the chosen
 * utility reveals its own part and builds lists of tappable rows from file names on disk. A row
 * tap stores the selection in fields (DashFileName, DashFilePath, DashNameLabel, RestoreGaugeName)
 * that the button handlers read later, so a tap must come before its buttons act. Most operations
 * reload the shared App.VehicleDash from a file, and several reload it again afterward with
 * Initialize() to bring back the working dash. An upload saves, navigates to DashView for a
 * screenshot, and finishes in OnResume when App.IsTakingScreenshot is set.
 */
#region Using Directives

using System;
using System.Collections;
using System.IO;
using System.Threading.Tasks;

using Xamarin.Forms;

using DalleLor;

#endregion

namespace FennoVan
{
	public partial class DashUtilities : AsyncBasePage
	{
		#region Private Declarations

		/// <summary>
		/// Header links built in ShowPage, one above each utility's section; BackupGaugeLink's
		/// separator is reached again from BackupGaugeEntry_Completed.
		/// </summary>
		PageLink LoadDashLink;
		PageLink SaveDashLink;
		PageLink ShareDashLink;
		PageLink ImportDashLink;
		PageLink BackupGaugeLink;
		PageLink RestoreGaugeLink;

		// Backup links
		Label GaugeNameLabel;
		/// <summary>
		/// GetRestoreGauges uses these two labels as scratch while building rows and sets them to
		/// null at the end. RestoreGauge_Click then uses them to remember the highlighted row, so
		/// the next tap can clear its highlight.
		/// </summary>
		Label GaugeNotesLabel;
		/// <summary>
		/// Set by BackupButton_Clicked. When true, the page navigates back once the dash has been
		/// reinitialized.
		/// </summary>
		public bool IsGaugeBackedUp = false;

		/// <summary>
		/// Folder for the current gauge kind, picked from App.IsGraphicGauge in the backup, restore
		/// and list code. BackupGaugeAppPath is the matching app-path form, used to list and delete
		/// backup files.
		/// </summary>
		string BackupGaugePath = "";
		string BackupGaugeAppPath = "";
		/// <summary>
		/// Trimmed entry text, or App.BackupGaugeName when the entry is blank; set by
		/// BackupGauge_Edit before BackupGauge runs.
		/// </summary>
		string BackupGaugeName = "";
		/// <summary>
		/// GetRestoreGauges overwrites this for every file while it loops, so after a rebuild it
		/// holds the last file name rather than a selection. The restore buttons stay disabled
		/// until a row tap sets it again.
		/// </summary>
		string RestoreGaugeName = "";

		/// <summary>
		/// Copy of App.IsDemoMode kept during TakeScreenShot, so the forced demo mode can be undone
		/// afterward.
		/// </summary>
		bool IsDemoMode = false;
		/// <summary>
		/// Data read from the tapped dash file by GetDashData; only its Notes are shown.
		/// </summary>
		DashXml.DashDataClass DashData;
		/// <summary>
		/// Dash file names from the dashes folder, newest first, as shown in the current list.
		/// </summary>
		ArrayList DashNames;
		/// <summary>
		/// Indexed by the file's position in GetRestoreGauges, not by row. Entries for files that
		/// fail to load stay null.
		/// </summary>
		string[] GaugeNotes;
		/// <summary>
		/// Scratch label while AddDash builds rows, null once GetDashes finishes, then the
		/// highlighted label of the selected dash row.
		/// </summary>
		Label DashNameLabel;

		/// <summary>
		/// Shared by the save and backup flows. ShowBackupGauge pre-fills the notes editor from it,
		/// so notes entered earlier on the same page instance reappear there.
		/// </summary>
		string Notes = "";
		/// <summary>
		/// Captured by SaveDash(string) before it forces day mode for the saved file. SaveDash()
		/// and TakeScreenShot write it back into the live dash data.
		/// </summary>
		bool IsNightMode = false;
		/// <summary>
		/// Switches the Save section into upload mode. ShowPageData clears it and ShowUploadDash
		/// sets it again after the user confirms.
		/// </summary>
		bool IsUploadingDash = false;
		/// <summary>
		/// After the user accepts the overwrite warning once, BrowseButton_Clicked does not ask
		/// again on this page instance.
		/// </summary>
		bool ShowImportWarning = false;

		/// <summary>
		/// Recipient for sharing. An empty entry falls back to the user's own address, and sending
		/// to that address leaves the notes and extra body text out.
		/// </summary>
		string ShareEmail = "";
		string LoadFilePath = "";
		/// <summary>
		/// Trimmed save name from the entry, checked for emptiness and invalid file-name characters
		/// before use.
		/// </summary>
		string SaveFileName = "";

		/// <summary>
		/// Selected dash name without extension, set by GetDashData.
		/// </summary>
		string DashFileName = "";
		/// <summary>
		/// Its meaning depends on the last writer: a full path with extension from GetDashData, a
		/// relative "Dashes" path from LoadDash and ImportDash, or the copied file from
		/// SaveDash(string). DeleteDash, ShareDash and UploadDashDatabase use whatever was set
		/// last.
		/// </summary>
		string DashFilePath = "";
		/// <summary>
		/// Placeholder in the share body text, replaced by the page title in ShareDash.
		/// </summary>
		const string CustomDashToken = "#CustomDash#";

		/// <summary>
		/// Files returned by the last browse. BrowseDash validates them and BrowseButton_Clicked
		/// imports them in order.
		/// </summary>
		public App.FileDataContents[] DashFileData;
		/// <summary>
		/// Rebuilt by each GetDashImages call. That method returns this same list, so a later call
		/// clears a list a caller still holds.
		/// </summary>
		ArrayList ImageArray = new ArrayList();
		int ImageCount = 0;
		/// <summary>
		/// Scratch record built by AddImage for each candidate image.
		/// </summary>
		Database.DashImageClass DashImage = null;
		#endregion

		// ******************************************************************
		public DashUtilities()
		{
			// Builds the controls declared in the XAML half of this partial class. ShowPage sets
			// their texts later.
			InitializeComponent();
		}
		// ******************************************************************
		public override async Task<bool> OnStart()
		{
			// Stops if the base start fails. Otherwise OnResume shows the section for
			// App.DashUtility.
			if (await base.OnStart() == false) return false;
			await OnResume();
			return true;
		}
		// ******************************************************************
		public async override Task ShowPage(ContentPage ContentPage)
		{
			// The base receives this page, not the ContentPage argument. The rest of the method
			// only sets texts and sizes from Language.Base; visibility is decided later by
			// ShowPageData.
			await base.ShowPage(this);
			Controls.SetRowHeader(PageTitle, Language.Base.Dash_Customize_Title, TextSizes.TextBody);
			Controls.ResetRowTitleWidth();

			// Each section gets a header link with the same size and flags. Later code shows or
			// hides these through their layouts.
			LoadDashLink = Controls.GetPageLink(LoadDashLayout, Language.Base.Dash_Customize_Load, Language.Base.Dash_Customize_LoadText, TextSizes.TextSettings, true, false);
			Controls.SetRowTitle(LoadDashTitle, Language.Base.Dash_Customize_LoadSelect, TextSizes.TextSettings);

			Controls.SetRowTitle(LoadNotesTitle, Language.Base.Dash_Customize_DashNotes, TextSizes.TextSettings);
			LoadNotesEditor.TextSize = TextSizes.TextSettings;
			// The load section only displays the notes stored in the tapped dash file, so its
			// editor is read-only.
			LoadNotesEditor.IsReadOnly = true;

			LoadButton.Text = Language.Base.Dash_Customize_LoadButton;
			MergeButton.Text = Language.Base.Dash_Customize_MergeButton;
			DeleteButton.Text = Language.Base.Dash_Customize_DeleteButton;

			SaveDashLink = Controls.GetPageLink(SaveDashLayout, Language.Base.Dash_Customize_Save, Language.Base.Dash_Customize_SaveText, TextSizes.TextSettings, true, false);
			Controls.SetRowTitle(SaveFileNameText, Language.Base.Dash_Customize_SaveFileName, TextSizes.TextSettings);
			// Pre-filled with the current dash name. ShowSaveDash refills it each time the section
			// is shown.
			SaveFileNameEntry.SetProperties(App.VehicleDash.Data.DashName, TextSizes.TextSettings, Language.Base.Dash_Customize_NamePlaceholder);
			Controls.SetRowTitle(SaveNotesTitle, Language.Base.Dash_Customize_DashNotes, TextSizes.TextSettings);
			SaveNotesEditor.TextSize = TextSizes.TextSettings;
			SaveButton.Text = Language.Base.Dash_Customize_SaveButton;

			// The share description joins two language strings.
			ShareDashLink = Controls.GetPageLink(ShareDashLayout, Language.Base.Dash_Customize_Share, Language.Base.Dash_Customize_ShareText + Language.Base.Dash_Customize_ShareNotesText, TextSizes.TextSettings, true, false);
			Controls.SetRowTitle(ShareDashTitle, Language.Base.Dash_Customize_ShareSelect, TextSizes.TextSettings);
			Controls.SetRowTitle(ShareNotesTitle, Language.Base.Dash_Customize_DashNotes, TextSizes.TextSettings);
			ShareNotesEditor.TextSize = TextSizes.TextSettings;
			Controls.SetRowTitle(ShareEmailText, Language.Base.Dash_Customize_ShareEmail, TextSizes.TextSettings);
			// Pre-filled with the user's own address. Left unchanged, ShareDash treats the send as
			// going to the user and omits the notes.
			ShareEmailEntry.SetProperties(App.Settings.Data.EmailAddress, TextSizes.TextSettings);
			ShareButton.Text = Language.Base.Dash_Customize_ShareButton;

			ImportDashLink = Controls.GetPageLink(ImportDashLayout, Language.Base.Dash_Customize_Import, Language.Base.Dash_Customize_ImportText, TextSizes.TextSettings, true, false);

			BackupGaugeLink = Controls.GetPageLink(BackupGaugeLayout, Language.Base.Gauges_Customize_Backup, Language.Base.Gauges_Customize_BackupText + Language.Base.Gauges_Customize_BackupText2, TextSizes.TextSettings, true, false);
			Controls.SetRowTitle(BackupGaugeText, Language.Base.Gauges_Customize_BackupFileName, TextSizes.TextSettings);
			// ShowBackupGauge replaces this text with App.BackupGaugeName when the backup section
			// is shown.
			BackupGaugeEntry.SetProperties(App.VehicleDash.Dash.FileName, TextSizes.TextSettings, Language.Base.Gauges_Customize_NamePlaceholder);
			Controls.SetRowTitle(BackupNotesTitle, Language.Base.Gauges_Customize_Notes, TextSizes.TextSettings);
			// Backup notes are editable and start empty; ShowBackupGauge later puts the Notes
			// field into the editor.
			BackupNotesEditor.SetProperties(TextSizes.TextSettings, false, "");
			BackupButton.Text = Language.Base.Gauges_Customize_BackupButton;

			// Header for restoring gauges. The Remove button deletes the selected backup file
			// instead of restoring it.
			RestoreGaugeLink = Controls.GetPageLink(RestoreGaugeLayout, Language.Base.Gauges_Customize_Restore, Language.Base.Gauges_Customize_RestoreText, TextSizes.TextSettings, true, false);
			Controls.SetRowTitle(RestoreGaugeTitle, Language.Base.Gauges_Customize_RestoreSelect, TextSizes.TextSettings);
			RestoreButton.Text = Language.Base.Gauges_Customize_RestoreButton;
			RemoveButton.Text = Language.Base.Gauges_Customize_DeleteButton;

			// The Browse button is used only by the import section.
			BrowseButton.Text = Language.Base.Dash_Customize_BrowseButton;
		}
		// ******************************************************************
		public async override Task<bool> ConnectData(bool ForceMonitoring = false, bool ForceShowVehicleVIN = false, bool IsReconnectingData = false, bool IsMoreDataToConnect = true)
		{
			// Whatever the caller passes for IsMoreDataToConnect, the base receives false, and
			// nothing else is connected here.
			if (await base.ConnectData(ForceMonitoring, ForceShowVehicleVIN, IsReconnectingData, false) == false) return false;
			return true;
		}
		// ******************************************************************
		public async override Task OnResume()
		{
			// Called when switching back from another app.
			// Code here will be executed AFTER OnStart().
			// Don't initialize here, unless it may have been deleted by another app.

			// Prevent duplicate call when switching from another app.
			if (App.IsBrowsing == true) return;

			// The screenshot branch runs when TakeScreenShot set App.IsTakingScreenshot before
			// leaving for DashView. It finishes the upload instead of rebuilding the page. On
			// failure it re-enables the Save button, which SaveDash left disabled during the
			// upload.
			await base.OnResume();
			if (App.IsTakingScreenshot == true)
			{
				// Cleared first so the next resume rebuilds the page normally, whatever the upload
				// result.
				App.IsTakingScreenshot = false;
				if (await UploadDash() == true) await App.NavigateBack();
				else SaveButton.IsEnabled = true;
			}
			else await ShowPageData();

		}
		// ******************************************************************
		private async Task ShowPageData()
		{
			// Upload mode is cleared on every rebuild. ShowUploadDash sets it again after this
			// reset.
			IsUploadingDash = false;
			App.IsTakingScreenshot = false;

			// Every view, header and button row is hidden first, so only the chosen utility's
			// parts show when its Show method runs.
			LoadDashView.IsVisible = false;
			SaveDashView.IsVisible = false;
			ShareDashView.IsVisible = false;
			BackupGaugeView.IsVisible = false;
			RestoreGaugeView.IsVisible = false;

			LoadDashLayout.IsVisible = false;
			SaveDashLayout.IsVisible = false;
			ShareDashLayout.IsVisible = false;
			ImportDashLayout.IsVisible = false;
			BackupGaugeLayout.IsVisible = false;
			RestoreGaugeLayout.IsVisible = false;

			LoadButtonsLayout.IsVisible = false;
			SaveButtonLayout.IsVisible = false;
			ShareButtonLayout.IsVisible = false;
			BrowseButtonLayout.IsVisible = false;
			BackupButtonLayout.IsVisible = false;
			RestoreButtonsLayout.IsVisible = false;

			// Any value not listed here leaves the page with everything hidden.
			switch (App.DashUtility)
			{
				case DashUtility.Load: await ShowLoadDash(); break;
				case DashUtility.Save: ShowSaveDash(); break;
				case DashUtility.Share: await ShowShareDash(); break;
				case DashUtility.Import: ShowImportDash(); break;
				case DashUtility.Upload: await ShowUploadDash(); break;
				case DashUtility.Backup: ShowBackupGauge(); break;
				case DashUtility.Restore: await ShowRestoreGauges(); break;
			}
		}
		// ******************************************************************
		private async Task<bool> LoadDash()
		{
			bool LoadSuccessful;
			string Message;

			// Builds the relative path "Dashes" plus the selected name, without extension, the
			// same form ImportDash passes to LoadDash(string).
			DashFilePath = Path.Combine("Dashes", DashFileName);
			LoadSuccessful = await LoadDash(DashFilePath);
			if (LoadSuccessful == true)
			{
				Message = Language.Base.Dash_Customize_Loaded;
				// The conversion note is added only when the loaded data was converted and holds
				// at least one gauge.
				if (App.VehicleDash.IsDataConverted == true && App.VehicleDash.Count > 0)
				{
					Message += Language.Base.Dash_Common_DashConverted;
				}
			}
			else
			{
				// The failure message is chosen in order: incompatible dash, then a dash that
				// needs a newer app (its minimum version goes into #AppVersion#), then a general
				// failure. MergeDash and ImportDash use the same order.
				if (App.VehicleDash.Dash.NotCompatible == true) Message = Language.Base.Dash_Common_NotCompatibleThis + Language.Base.Dash_Common_NotCompatible;
				else if (App.VehicleDash.IsAppCompatible == false) Message = Language.Base.Dash_Common_NotAppCompatible.Replace("#AppVersion#", Helper.GetVersion(App.VehicleDash.Data.MinimumVersion));
				else Message = Language.Base.Dash_Customize_LoadFailed + Language.Base.Common_ContactSupport;
			}
			await App.Alert.ShowAlert(Language.Base.Dash_Customize_Load, Message);
			return LoadSuccessful;
		}
		// ******************************************************************
		private async Task<bool> LoadDash(string DashPath)
		{

			// Initialize with the path replaces the contents of the shared App.VehicleDash with
			// the file. The notification path uses the DashFilePath field; both callers set it to
			// this same path first.
			if (await App.VehicleDash.Initialize(DashPath, true) == false)
			{
				string Msg;

				if (App.VehicleDash.Dash.NotCompatible == true) Msg = Language.Base.Dash_Common_NotCompatibleThis + Language.Base.Dash_Common_NotCompatible;
				else Msg = "App.VehicleDash.Initialize failed. DashName=" + DashPath;

				await Email.SendNotification("DashUtilities LoadDash - " + Msg, Path.Combine(App.AppPath, DashFilePath + ".xml"));
				return false;
			}

			// No notification here. The caller reads IsAppCompatible to pick its message, and the
			// dash is not saved under "Dash".
			if (App.VehicleDash.IsAppCompatible == false) return false;

			// On success the loaded dash is written under the name "Dash", the same name MergeDash
			// saves to.
			await App.VehicleDash.Save("Dash");
			return true;
		}
		// ******************************************************************
		private async Task MergeDash()
		{
			// Reads the selected dash, reloads the working dash with Initialize(), appends every
			// text and gauge entry of the selected dash with fresh IDs, then saves under "Dash".
			// The order matters: the selected file's data must be taken before the working dash is
			// reloaded.
			bool MergeSuccessful = true;
			string Message;

			try
			{
				// Same relative path form as LoadDash, built from the name stored by GetDashData.
				string SelectedDashPath = Path.Combine("Dashes", DashFileName);
				if (await App.VehicleDash.Initialize(SelectedDashPath, true) == false)
				{
					await Email.SendNotification("DashUtilities MergeDash - App.VehicleDash.Initialize failed. MergeFilePath=" + SelectedDashPath);
					MergeSuccessful = false;
				}

				// Merge the gauges
				if (MergeSuccessful == true)
				{
					// Holds the selected dash's data, because the next Initialize reloads
					// App.VehicleDash with the working dash.
					DashXml.DashDataClass MergeGauges = App.VehicleDash.Dash.Data;

					// Initialize without a path reloads the working dash that the merged entries
					// are added to.
					if (await App.VehicleDash.Initialize() == false)
					{
						await Email.SendNotification("DashUtilities MergeDash - App.VehicleDash.Initialize failed. MergeFilePath=" + SelectedDashPath);
						MergeSuccessful = false;
					}
					if (MergeSuccessful == true)
					{
						for (int i = 0; i < MergeGauges.TextParametersArray.Count; i++)
						{
							// Each merged entry is put in App.TextParameter and given the ID from
							// NextTextParameterId before it is added, replacing the ID it had in
							// its own file. App.TextParameter is left pointing at the last merged
							// entry.
							App.TextParameter = MergeGauges.TextParametersArray[i];
							App.TextParameter.TextId = App.VehicleDash.Data.NextTextParameterId;
							App.VehicleDash.Data.TextParametersArray.Add(App.TextParameter);
						}

						for (int i = 0; i < MergeGauges.GaugeParametersArray.Count; i++)
						{
							// Gauge entries get new IDs from NextGaugeParameterId in the same way,
							// one at a time in file order.
							App.GaugeParameter = MergeGauges.GaugeParametersArray[i];
							App.GaugeParameter.GaugeId = App.VehicleDash.Data.NextGaugeParameterId;
							App.VehicleDash.Data.GaugeParametersArray.Add(App.GaugeParameter);
						}

						// Saved only after both lists are appended, so a failure part way leaves
						// the saved "Dash" file unchanged.
						await App.VehicleDash.Save("Dash");
					}
				}
			}
			catch (Exception ex)
			{
				// Any exception in the steps above reports a system error and shows the
				// merge-failed message.
				await RaiseSystemError("DashUtilities MergeGauges - MergeFileName=" + DashFileName, ex);
				MergeSuccessful = false;
			}

			// On failure the incompatible and app-version checks come before the general
			// merge-failed message, as in LoadDash.
			if (MergeSuccessful == true) Message = Language.Base.Dash_Customize_Merged;
			else
			{
				if (App.VehicleDash.Dash.NotCompatible == true) Message = Language.Base.Dash_Common_NotCompatibleThis + Language.Base.Dash_Common_NotCompatible;
				else if (App.VehicleDash.IsAppCompatible == false) Message = Language.Base.Dash_Common_NotAppCompatible.Replace("#AppVersion#", Helper.GetVersion(App.VehicleDash.Data.MinimumVersion));
				else Message = Language.Base.Dash_Customize_MergeFailed;
			}
			// The alert title uses the merge label whether or not the merge succeeded.
			await App.Alert.ShowAlert(Language.Base.Dash_Customize_Merge, Message);
		}
		// ******************************************************************
		private bool DeleteDash()
		{
			// Delete the designated file
			if (Helper.DeleteFile(DashFilePath, true) == false)
			{
				// Only logged here. DeleteButton_Clicked shows the failure alert to the user.
				EventLog.LogMessage("DashUtilities RemoveDash - Failed to Delete Dash.");
				return false;
			}
			return true;
		}
		// ******************************************************************
		private async Task<bool> SaveDash()
		{
			try
			{
				// The name is trimmed, then checked in two steps. Blank input or input holding any
				// character from Path.GetInvalidFileNameChars puts focus back on the entry with an
				// alert; for example "My/Dash" is rejected because '/' is invalid.
				SaveFileName = SaveFileNameEntry.Text.Trim();
				if (SaveFileName == "")
				{
					SaveFileNameEntry.Focus();
					await App.Alert.ShowAlert(Language.Base.Dash_Customize_Save, Language.Base.Dash_Customize_SaveEdit1);
					return false;
				}
				if (SaveFileName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
				{
					SaveFileNameEntry.Focus();
					await App.Alert.ShowAlert(Language.Base.Dash_Customize_Save, Language.Base.Dash_Customize_SaveEdit2);
					return false;
				}

				Notes = SaveNotesEditor.Text.Trim();
				// In upload mode, empty notes bring up a yes/no prompt. Yes returns with focus on
				// the notes editor; No continues the upload with no notes.
				if (IsUploadingDash == true && Notes == "")
				{
					SaveNotesEditor.Focus();
					if (await App.Alert.ShowConfirmAlertYesNo(Language.Base.Dash_Customize_Upload, Language.Base.Dash_Customize_UploadNotes) == true) return false;
				}
				// Notes go into the live dash data so they are written into the saved file.
				App.VehicleDash.Data.Notes = Notes;
				// The button is disabled so a second tap cannot start an overlapping save. Every
				// failure re-enables it: SaveException after an exception, and the alert below
				// after a save or copy that failed without one.
				SaveButton.IsEnabled = false;

				if (await SaveDash(SaveFileName) == false)
				{
					if (SaveButton.IsEnabled == false) await App.Alert.ShowAlert(Language.Base.Dash_Customize_Save, Language.Base.Dash_Customize_SaveFailed);
					SaveButton.IsEnabled = true;
					return false;
				}

				if (IsUploadingDash == true)
				{
					// In upload mode the button stays disabled during the screenshot. OnResume
					// re-enables it if the upload fails.
					SaveButton.IsEnabled = false;
					// TakeScreenShot returns after DashView has captured the dash. The upload
					// itself runs from OnResume.
					await TakeScreenShot();
					return true;
				}
				else
				{
					// Gives back the night-mode setting that SaveDash(string) turned off for the
					// saved file.
					App.VehicleDash.Data.IsNightMode = IsNightMode;
					await App.Alert.ShowAlert(Language.Base.Dash_Customize_Save, Language.Base.Dash_Customize_Saved);
					SaveButton.IsEnabled = true;
					return true;
				}
			}
			catch (Exception ex)
			{
				// SaveException re-enables the Save button and picks an alert or a system error by
				// the kind of exception.
				await SaveException("DashUtilities SaveDash - SaveFileName=" + SaveFileName, ex);
				return false;
			}
		}
		// ******************************************************************
		private async Task<bool> SaveDash(string DashName)
		{
			try
			{

				// Keeps the caller's night mode and dash name, applies save settings, writes the
				// working dash under "Dash", then copies that file into the dashes folder as
				// DashName plus the dash file extension.
				IsNightMode = App.VehicleDash.Data.IsNightMode;
				string CurrentDashName = App.VehicleDash.Data.DashName;
				// The name "Auto Saved" does not rename the dash data, so the file is named "Auto
				// Saved" while its data keeps the dash's own name.
				if (DashName != "Auto Saved") App.VehicleDash.Data.DashName = DashName;
				// AutoResizeDash is turned off in the live data before saving and is not set back
				// afterward.
				App.VehicleDash.Data.AutoResizeDash = false;
				// Make sure that screen size has been set
				if (App.VehicleDash.Data.Width <= 0)
				{
					// A width of zero or less means no size was recorded, so the current screen
					// size for this page is stored with the dash.
					App.VehicleDash.Data.Width = App.ScreenSize.Width(this);
					App.VehicleDash.Data.Height = App.ScreenSize.Height(this);
				}

				App.VehicleDash.UpdateColors();
				// The saved file is always in day mode. Callers restore the earlier setting from
				// IsNightMode.
				App.VehicleDash.Data.IsNightMode = false;
				if (await App.VehicleDash.Save("Dash") == false) return false;
				// Points DashFilePath at the copy in the dashes folder. UploadDashDatabase reads
				// and attaches this file after the screenshot.
				DashFilePath = Path.Combine(BfVehicleDash.DashesAppPath, DashName + DashXml.FileExt);

				// Copies the freshly saved working file to the dashes folder under the chosen
				// name. The result of this copy is the result of the save.
				bool IsSaved = Helper.CopyFile(App.VehicleDash.Dash.FolderPath, App.VehicleDash.Dash.FileFullName,
					BfVehicleDash.DashesAppPath, DashName + DashXml.FileExt);
				// The dash name is put back only in the "Auto Saved" case.
				if (DashName == "Auto Saved") App.VehicleDash.Data.DashName = CurrentDashName;

				return IsSaved;
			}
			catch (Exception ex)
			{
				// The message includes the working file path and the target path to help trace the
				// failed step.
				await SaveException("DashUtilities SaveDash - DashName=" + DashName + ", DashFilePath=" + App.VehicleDash.Dash.FilePath + ", SaveFilePath = " + DashFilePath, ex);
				return false;
			}
		}
		// ******************************************************************
		private async Task SaveException(string Message, Exception ex)
		{
			// File-lock failures are recognised by the wording of the exception message. They get
			// a notification and a plain save-failed alert; other exceptions go through
			// RaiseSystemError.
			if (ex.Message.Contains("Sharing violation") == true || ex.Message.Contains("process cannot access the file") == true)
			{
				await Email.SendNotification(Message, ex, true);
				await App.Alert.ShowAlert(Language.Base.Dash_Customize_Save, Language.Base.Dash_Customize_SaveFailed);
			}
			else await RaiseSystemError(Message, ex);
			// Re-enables Save on every path, which is why SaveDash shows its own alert only while
			// the button is still disabled.
			SaveButton.IsEnabled = true;
		}
		// ******************************************************************
		private async Task<string> ShareDash()
		{
			// Returns an empty string when the mail was sent, otherwise the text
			// ShareButton_Clicked shows to the user.
			string EmailStatus = "";
			string Message;
			string Notes;
			ArrayList Attachments;

			try
			{
				// An address that is not set or not validated yet is the status shown by the caller.
				EmailStatus = Email.GetValidationMessage();
				// This return comes before the page is disabled, so no EnablePage call is needed
				// on this path.
				if (EmailStatus != "") return EmailStatus;

				// Indicate working are processing
				App.Alert.ShowQuickInfoMessage(Language.Base.Dash_Customize_ShareSending, true);
				// Disabled during sending. EnablePage below runs after both the try and the catch.
				await App.DisablePage(null);

				// Send the email with attachment.
				Message = Language.Base.Dash_Customize_ShareEmailSubject;
				Notes = "";
				// Notes come first from the editor, so the user can change the stored notes before
				// sending. Nothing is added when the editor is empty.
				if (ShareNotesEditor.Text != "") Notes = "\r\n\r\n" + Language.Base.Dash_Customize_MyDashNotes + "\r\n" + ShareNotesEditor.Text;
				// Replaces the body's two tokens with the page title and the import label, which
				// tell the receiver where to import the dash.
				string Body = Language.Base.Dash_Customize_ShareEmailBody1.Replace(CustomDashToken, Language.Base.Dash_Customize_Title).Replace("#ImportDash#", Language.Base.Dash_Customize_Import);
				// The notes and the extra body text are added only for another recipient. A copy
				// sent to the user's own address carries only the first part of the body.
				if (ShareEmail != App.Settings.Data.EmailAddress) Body += Notes + Language.Base.Dash_Customize_ShareEmailBody2 + Language.Base.Dash_Customize_ShareEmailBody3;

				const bool ShowUI = true;
				// Attaches the dash file at DashFilePath, set by GetDashData for the selected row,
				// plus each user image found in App.VehicleDash's text parameters.
				ArrayList DashImages = GetDashImages();
				Attachments = new ArrayList();
				Attachments.Add(DashFilePath);
				foreach (Database.DashImageClass Image in DashImages)
				{
					Attachments.Add(Path.Combine(BfVehicleDash.GaugesImagePath, Image.FileName));
				}
				// ShowUI is true here and false in UploadDashDatabase.
				await Email.SendMail(ShareEmail, App.Settings.Data.EmailAddress, Message, Body, Attachments, ShowUI);

				// This should send a string status if it was not sent successfully.
				if (Email.IsSent == false) EmailStatus = Email.AlertMessage;
			}
			catch (Exception ex)
			{
				// Any exception gives the share-error status plus the contact-support text.
				await RaiseSystemError("DashUtilities ShareDash", ex);
				// This should send back an error status from the try statement.
				EmailStatus = Language.Base.Dash_Customize_ShareEmailError + Language.Base.Common_ContactSupport;
			}
			await App.EnablePage(null);
			return EmailStatus;
		}
		// ******************************************************************
		private async Task<bool> ImportDash(App.FileDataContents FileData)
		{
			// Writes the picked dash file into the dashes folder, then loads it as the working
			// dash through LoadDash. On failure it shows one alert, chosen in the same order as
			// LoadDash.
			bool ImportSucceeded = true;

			try
			{
				// Copy selected file to the dashes folder
				DashFilePath = Path.Combine(BfVehicleDash.DashesAppPath, FileData.FileName);
				// The file is written before it is loaded, so a dash that then fails to load stays
				// in the folder.
				Helper.WriteFileBytes(BfVehicleDash.DashesAppPath, FileData.FileName, FileData.DataArray, true);

				DashFilePath = Path.Combine("Dashes", FileData.FileShortName);
				// LoadDash replaces App.VehicleDash with the imported dash and saves it as "Dash";
				// when several dash files are imported, the last one stays loaded.
				if (await LoadDash(DashFilePath) == false) ImportSucceeded = false;
			}
			catch (Exception ex)
			{
				// Exceptions are only logged here. The user sees the import alert below instead of
				// a system error.
				EventLog.LogMessage("DashUtilities ImportDash", ex, true, false);
				ImportSucceeded = false;
			}

			if (ImportSucceeded == false)
			{
				string Message;

				// Same message order as LoadDash: incompatible dash, then app version, then a
				// general import failure.
				if (App.VehicleDash.Dash.NotCompatible == true) Message = Language.Base.Dash_Common_NotCompatibleThis + Language.Base.Dash_Common_NotCompatible;
				else if (App.VehicleDash.IsAppCompatible == false) Message = Language.Base.Dash_Common_NotAppCompatible.Replace("#AppVersion#", Helper.GetVersion(App.VehicleDash.Data.MinimumVersion));
				else Message = Language.Base.Dash_Customize_ImportDashFailed;
				await App.Alert.ShowAlert(Language.Base.Dash_Customize_Import, Message);
			}
			return ImportSucceeded;
		}
		// ******************************************************************
		private async Task<bool> ImportImage(App.FileDataContents FileData)
		{
			try
			{
				// Copy selected file to the gauge path folder
				Helper.WriteFileBytes(BfVehicleDash.GaugesImagePath, FileData.FileName, FileData.DataArray, true);
				// Image files are only copied into the gauge image folder; nothing checks their
				// contents here.
				return true;
			}
			catch (Exception ex)
			{
				// The alert is shown here, so BrowseButton_Clicked only stops its loop on a false
				// result.
				EventLog.LogMessage("DashUtilities ImportImage", ex, true, false);
				await App.Alert.ShowAlert(Language.Base.Dash_Customize_Import, Language.Base.Dash_Customize_ImportImageFailed);
				return false;
			}
		}
		// ******************************************************************
		private async Task<string> BrowseDash()
		{
			try
			{
				// Stores the picked files for BrowseButton_Clicked. The first entry's status
				// stands for the whole pick when it signals cancel or error.
				App.FileDataContents[] FileData = await Helper.BrowseMultiple();
				DashFileData = FileData;

				if (DashFileData[0].Status == App.FileDataStatus.Cancel) return Language.Base.Dash_Customize_ImportCancelled;
				else if (DashFileData[0].Status == App.FileDataStatus.Error) return Language.Base.Dash_Customize_ImportBrowseError + Language.Base.Common_ContactSupport;
				else
				{
					foreach (App.FileDataContents Data in FileData)
					{
						// Every file must be a dash file or have an image extension listed in
						// App.VehicleDash.ImageExtensions. One unsupported file rejects the whole
						// pick before anything is written.
						if (Data.FileExt != DashXml.FileExt && App.VehicleDash.ImageExtensions.Contains(Data.FileExt) == false) return Language.Base.Dash_Customize_ImportFileError;
					}
				}
				// An empty string means every picked file passed the extension check.
				return "";
			}
			catch (Exception ex)
			{
				// Any exception in browsing or checking returns the general import-failed text.
				await RaiseSystemError("DashUtilities BrowseDash - FilePath=" + LoadFilePath, ex);
				return Language.Base.Dash_Customize_ImportFailed;
			}
		}
		// ******************************************************************
		private async Task<bool> UploadDash()
		{
			// Runs from OnResume after the screenshot attempt. A null capture gives the
			// screenshot-failed alert; an empty capture gives the upload-cancelled alert.
			if (DashView.ScreenCapture == null)
			{
				await App.Alert.ShowAlert(Language.Base.Dash_Customize_Upload, Language.Base.Dash_Customize_UploadScreenshot + Language.Base.Common_ContactSupport);
				return false;
			}

			if (DashView.ScreenCapture.Length == 0)
			{
				await App.Alert.ShowAlert(Language.Base.Dash_Customize_Upload, Language.Base.Dash_Customize_UploadCancelled);
				return false;
			}

			// Only a successful database add shows the uploaded alert; the email sent inside does
			// not decide the result.
			if (await UploadDashDatabase() == true)
			{
				await App.Alert.ShowAlert(Language.Base.Dash_Customize_Upload, Language.Base.Dash_Customize_Uploaded);
				return true;
			}

			await App.Alert.ShowAlert(Language.Base.Dash_Customize_Upload, Language.Base.Dash_Customize_UploadFailed + Language.Base.Common_ContactSupport);
			return false;
		}
		// ******************************************************************
		private async Task<bool> UploadDashDatabase()
		{
			try
			{
				// Reads the saved dash XML, adds a database record with the screenshot as ".jpg"
				// and the user images, writes the screenshot to a file so it can be attached,
				// emails the review request, then deletes the screenshot file.
				const bool ShowUI = false;

				// Show Quick Message that we're working on it
				App.Alert.ShowQuickInfoMessage(Language.Base.Dash_Customize_Uploading, true);

				// Get the dash data
				string XmlData = Helper.ReadFile(DashFilePath);

				// Get Dash images
				ArrayList DashImages = GetDashImages();

				// A rejected database add returns before any file is written or mail sent.
				if (Database.AddDash(App.VehicleDash.Data.DashName, App.VehicleDash.Data.Notes, XmlData, DashView.ScreenCapture, ".jpg", DashImages) == false) return false;

				// Create the screen shot file
				Helper.WriteFileBytes(BfVehicleDash.GaugesImagePath, BfVehicleDash.ScreenShotPath, DashView.ScreenCapture, true);

				// Send the email
				string Subject = App.Title + " Repository Dash - Uploading " + App.VehicleDash.Data.DashName;
				// The mail tells the receiver the uploaded dash needs checking; the user's text
				// comes from Helper.GetUserMessage.
				string Message = "Dash must be Verified and Approved (or Deleted).\r\n\r\n";
				Message += Helper.GetUserMessage("Dash Name: " + App.VehicleDash.Data.DashName + "\r\n\r\nNotes:\r\n" + App.VehicleDash.Data.Notes);

				ArrayList Attachments = new ArrayList();
				Attachments.Add(DashFilePath);
				Attachments.Add(BfVehicleDash.ScreenShotPath);
				foreach (Database.DashImageClass Image in DashImages)
				{
					Attachments.Add(Path.Combine(BfVehicleDash.GaugesImagePath, Image.FileName));
				}

				// Sent without UI. The first argument is empty and the user's address goes in the
				// second place.
				await Email.SendMail("", App.UserEmailAddress, Subject, Message, Attachments, ShowUI);
				// A failed mail is only logged. The upload still succeeds because the database
				// record was added.
				if (Email.IsSent == false) EventLog.LogMessage("DashUtilities UploadDashDatabase - Failed to Send Email.");

				// Delete file no longer needed
				if (Helper.DeleteFile(BfVehicleDash.ScreenShotPath, true) == false) EventLog.LogMessage("DashUtilities UploadDashDatabase - Failed to Delete Screenshot File.");

				// A leftover screenshot file does not fail the upload; the failed delete is only
				// logged.
				return true;
			}
			catch (Exception ex)
			{
				// Any exception during the upload reports a system error and returns false, so
				// UploadDash shows the failure alert.
				await RaiseSystemError("DashUtilities UploadDashDatabase", ex);
				return false;
			}
		}
		// ******************************************************************
		private void ShowSaveDash()
		{
			// Upload mode keeps the Save header hidden and uses a wider button labelled for upload
			// (60 against 40). The name and notes are refilled from the live dash, with a default
			// name when it has none. SaveButton_Clicked calls this after every save attempt.
			if (IsUploadingDash == true)
			{
				SaveButton.Text = Language.Base.Dash_Customize_UploadButton;
				SaveButton.WidthPercent = 60;
			}
			else
			{
				SaveDashLayout.IsVisible = true;
				SaveButton.Text = Language.Base.Dash_Customize_SaveButton;
				SaveButton.WidthPercent = 40;
			}

			SaveDashView.IsVisible = true;
			SaveButtonLayout.IsVisible = true;
			SaveFileNameEntry.Text = App.VehicleDash.Data.DashName;
			if (SaveFileNameEntry.Text == "") SaveFileNameEntry.Text = Language.Base.Dash_Customize_SaveDefaultName;
			SaveNotesEditor.Text = App.VehicleDash.Data.Notes;
		}
		// ******************************************************************
		private async Task<bool> BackupGauge()
		{
			// Stores only the gauge being customized as a dash file under the backup folder. The
			// parameter lists of the live App.VehicleDash are cleared to hold it, and
			// BackupButton_Clicked reinitializes the dash afterward.
			try
			{
				// BackupGauge_Edit has already trimmed the name or substituted the default, so
				// only invalid characters are checked here.
				if (BackupGaugeName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
				{
					await App.Alert.ShowAlert(Language.Base.Gauges_Customize_Backup, Language.Base.Gauges_Customize_BackupEdit1);
					return false;
				}
				Notes = BackupNotesEditor.Text.Trim();

				// Make sure there is only 1 Gauge to backup
				App.VehicleDash.Data.TextParametersArray.Clear();
				// With both lists cleared, App.VehicleDash holds no part of the user's dash until
				// Initialize runs again.
				App.VehicleDash.Data.GaugeParametersArray.Clear();
				// A graphic gauge comes from App.GaugeParameter and a text gauge from
				// App.TextParameter. Their backups go to separate folders, which GetRestoreGauges
				// and DeleteGauge also pick by App.IsGraphicGauge.
				if (App.IsGraphicGauge == true)
				{
					// Graphic Gauge Backup
					App.GaugeParameter.Notes = Notes;
					App.VehicleDash.Data.GaugeParametersArray.Add(App.GaugeParameter);
					BackupGaugePath = BfVehicleDash.GraphicGaugesPath;
				}
				else
				{
					App.TextParameter.Notes = Notes;
					App.VehicleDash.Data.TextParametersArray.Add(App.TextParameter);
					BackupGaugePath = BfVehicleDash.TextGaugesPath;
				}

				// Backup the gauge
				string BackupFilePath = Helper.GetPath(BackupGaugePath, BackupGaugeName);	// No extension needed
				// The result of this save is the backup's result and decides IsGaugeBackedUp.
				return await App.VehicleDash.Save(BackupFilePath);
			}
			catch (Exception ex)
			{
				await RaiseSystemError("DashUtilities BackupGauge", ex);
				return false;
			}
		}
		// ******************************************************************
		private async Task<bool> GetRestoreGauges()
		{
			// Records the type of the gauge being customized, lists the backup files for that kind
			// by name, and reads each into its own BfVehicleDash. A tappable row is added only for
			// backups of the same type, and for text buttons also the same button type. Returns
			// whether any row was added.
			try
			{
				// Only the values for the current kind are set below; the others keep these
				// defaults.
				BfVehicleDash.TextTypes RestoreTextType = BfVehicleDash.TextTypes.None;
				BfVehicleDash.GaugeTypes RestoreGaugeType = BfVehicleDash.GaugeTypes.None;
				BfVehicleDash.ButtonTypes RestoreButtonType = BfVehicleDash.ButtonTypes.NA;
				if (App.IsGraphicGauge == true)
				{
					RestoreGaugeType = App.GaugeParameter.GaugeType;
					// The type is read before App.GaugeParameter is replaced with a new instance;
					// the loop below reassigns it for each file read.
					App.GaugeParameter = new BfVehicleDash.GaugeParameter();
					BackupGaugePath = BfVehicleDash.GraphicGaugesPath;
					BackupGaugeAppPath = BfVehicleDash.GraphicGaugesAppPath;
				}
				else
				{
					RestoreTextType = App.TextParameter.TextType;
					RestoreButtonType = App.TextParameter.ButtonType;
					App.TextParameter = new BfVehicleDash.TextParameter();
					BackupGaugePath = BfVehicleDash.TextGaugesPath;
					BackupGaugeAppPath = BfVehicleDash.TextGaugesAppPath;
				}

				// Populate the load gauges list
				string[] GaugeNames = Helper.GetFileNames(BackupGaugeAppPath, DashXml.FileExt, true, Helper.GetFilesOrderBy.Name);

				// Get notes for each gauge
				GaugeNotes = new string[GaugeNames.Length];

				// Counts rows actually shown. GaugeNotes is still indexed by file position.
				int NofRestoredGauges = 0;
				// The list is rebuilt from scratch, as RemoveButton_Clicked calls this again after
				// a delete.
				RestoreGaugesList.Children.Clear();
				for (int i = 0; i < GaugeNames.Length; i++)
				{
					// Overwritten for each file, so after the loop it holds the last name read,
					// not a selection.
					RestoreGaugeName = GaugeNames[i];
					BfVehicleDash VehicleDash = new BfVehicleDash();
					if (await VehicleDash.Initialize(Path.Combine(BackupGaugePath, RestoreGaugeName), true) == true)
					{
						if (App.IsGraphicGauge == true)
						{
							// A backup file holds one gauge, as BackupGauge writes it, so the
							// first entry is that gauge.
							App.GaugeParameter = VehicleDash.Dash.Data.GaugeParametersArray[0];
							GaugeNotes[i] = App.GaugeParameter.Notes;

							// Only backups matching the customized gauge's type are offered; for
							// example, when restoring a text Button, a backup must be a Button
							// with the same ButtonType.
							if (RestoreGaugeType != App.GaugeParameter.GaugeType) continue;
						}
						else
						{
							App.TextParameter = VehicleDash.Dash.Data.TextParametersArray[0];
							GaugeNotes[i] = App.TextParameter.Notes;
							if (RestoreTextType != App.TextParameter.TextType) continue;
							if (RestoreTextType == BfVehicleDash.TextTypes.Button && RestoreButtonType != App.TextParameter.ButtonType) continue;

						}

						NofRestoredGauges++;

						StackLayout RestoreGauge = new StackLayout { Orientation = StackOrientation.Vertical, VerticalOptions = LayoutOptions.Fill };
						StackLayout RestoreGaugeList = new StackLayout { Orientation = StackOrientation.Vertical, VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalOptions = LayoutOptions.StartAndExpand };
						// The 30-unit left padding indents names and notes under the separator.
						GaugeNameLabel = new Label { VerticalTextAlignment = TextAlignment.Center, Padding = new Thickness(30, 0, 0, 0) };
						Controls.SetRowText(GaugeNameLabel, GaugeNames[i], TextSizes.TextSettings);
						GaugeNameLabel.TabIndex = i;
						RestoreGaugeList.Children.Add(GaugeNameLabel);
						// A notes label is added only when the backup has notes.
						// RestoreGauge_Click checks the child count to find it.
						if (GaugeNotes[i] != "")
						{
							GaugeNotesLabel = new Label { VerticalTextAlignment = TextAlignment.Center, Padding = new Thickness(30, 0, 0, 0) };
							Controls.SetRowText(GaugeNotesLabel, GaugeNotes[i], TextSizes.TextSettings);
							RestoreGaugeList.Children.Add(GaugeNotesLabel);
						}
						// The separator is added before the row's labels, so it sits above each
						// backup entry.
						RestoreGauge.Children.Add(new LineSeparator());

						// The tap goes on the inner list, so RestoreGauge_Click receives the
						// layout whose first child is the name label.
						TapGestureRecognizer GestureRecognizer = new TapGestureRecognizer();
						GestureRecognizer.NumberOfTapsRequired = 1;
						GestureRecognizer.Tapped += RestoreGauge_Click;
						RestoreGaugeList.GestureRecognizers.Add(GestureRecognizer);

						RestoreGauge.Children.Add(RestoreGaugeList);
						RestoreGaugesList.Children.Add(RestoreGauge);
					}
				}

				// Undo changes made from having a gauge loaded
				await App.VehicleDash.Initialize();

				// Clean up
				GaugeNameLabel = null;
				// Cleared so the first tap in RestoreGauge_Click does not remove a highlight from
				// the last row built here.
				GaugeNotesLabel = null;

				// False when no backup of the matching type exists, which makes ShowRestoreGauges
				// and RemoveButton_Clicked navigate back.
				return (NofRestoredGauges > 0);
			}
			catch (Exception ex)
			{
				// Any exception while listing gives the same false result as finding no backups.
				await RaiseSystemError("DashUtilities GetRestoreGauge", ex);
				return false;
			}
		}
		// ******************************************************************
		private async Task<bool> RestoreGauge()
		{
			// Loads the selected backup into App.VehicleDash, takes its single entry, reloads the
			// working dash, and puts the entry in place of the one whose ID equals
			// App.GaugeRestoreId, with a new ID. The returned value reflects only whether the
			// backup file loaded.
			string RestoreFilePath = "";

			try
			{

				if (App.IsGraphicGauge == true)
				{
					BackupGaugePath = BfVehicleDash.GraphicGaugesPath;
				}
				else
				{
					BackupGaugePath = BfVehicleDash.TextGaugesPath;
				}

				// RestoreGaugeName is the name from the tapped row, so the file is read from the
				// folder for the current kind.
				RestoreFilePath = Path.Combine(BackupGaugePath, RestoreGaugeName);
				bool ReturnResult = await App.VehicleDash.Initialize(RestoreFilePath, true);
				if (ReturnResult == true)
				{
					if (App.IsGraphicGauge == true)
					{
						// Taken before Initialize reloads App.VehicleDash with the working dash.
						App.GaugeParameter = App.VehicleDash.Data.GaugeParametersArray[0];
						// Undo changes made from having a gauge loaded
						await App.VehicleDash.Initialize();
						for (int i=0; i < App.VehicleDash.Data.GaugeParametersArray.Count; i++)
						{
							if (App.VehicleDash.Data.GaugeParametersArray[i].GaugeId == App.GaugeRestoreId)
							{
								// The restored entry gets a new ID from NextGaugeParameterId and
								// replaces only the first match.
								App.GaugeParameter.GaugeId = App.VehicleDash.Data.NextGaugeParameterId;
								App.VehicleDash.Data.GaugeParametersArray[i] = App.GaugeParameter;
								break;
							}
						}
					}
					else
					{
						// Text gauges follow the same order: take the backup entry, reload the
						// working dash, then replace by TextId.
						App.TextParameter = App.VehicleDash.Data.TextParametersArray[0];
						// Undo changes made from having a gauge loaded
						await App.VehicleDash.Initialize();
						for (int i = 0; i < App.VehicleDash.Data.TextParametersArray.Count; i++)
						{
							if (App.VehicleDash.Data.TextParametersArray[i].TextId == App.GaugeRestoreId)
							{
								// Only the first text entry with the matching ID is replaced, and
								// it receives a new ID.
								App.TextParameter.TextId = App.VehicleDash.Data.NextTextParameterId;
								App.VehicleDash.Data.TextParametersArray[i] = App.TextParameter;
								break;
							}
						}
					}

				}
				// Nothing here saves the dash; the change stays in App.VehicleDash.
				return ReturnResult;
			}
			catch (Exception ex)
			{
				// The message carries the backup path that was being loaded when the exception
				// happened.
				await RaiseSystemError("DashUtilities RestoreGauge - FilePath=" + RestoreFilePath, ex);
				return false;
			}
		}
		// ******************************************************************
		private bool DeleteGauge()
		{
			// Deletes the selected backup from the app-path folder for the current kind, adding
			// the dash file extension to the listed name.
			if (App.IsGraphicGauge == true)
			{
				BackupGaugeAppPath = BfVehicleDash.GraphicGaugesAppPath;
			}
			else
			{
				BackupGaugeAppPath = BfVehicleDash.TextGaugesAppPath;
			}

			// Delete the designated file
			string DeleteFilePath = Path.Combine(BackupGaugeAppPath, RestoreGaugeName + DashXml.FileExt);
			if (Helper.DeleteFile(DeleteFilePath, true) == false)
			{
				// Only logged; RemoveButton_Clicked shows the failure message.
				EventLog.LogMessage("DashUtilities RemoveGauge - Failed to Delete Gauge from ." + DeleteFilePath);
				return false;
			}
			return true;
		}
		// ******************************************************************
		private void GetDashes(StackLayout DashesList, bool ShowAutoSave = false)
		{
			try
			{
				// Lists dash files newest first and adds one tappable row for each.
				DashesList.Children.Clear();
				DashNames = new ArrayList(Helper.GetFileNames(BfVehicleDash.DashesAppPath, DashXml.FileExt, true, Helper.GetFilesOrderBy.DateDescending));

				// The Share list hides the "Auto Saved" dash; the Load list shows it.
				if (ShowAutoSave == false) DashNames.Remove("Auto Saved");

				for (int i = 0; i < DashNames.Count; i++)
				{
					DashesList.Children.Add(AddDash((string)DashNames[i]));
				}

				// Cleared so the first row tap does not reset the background of the last label
				// built here.
				DashNameLabel = null;
			}
			catch (Exception ex)
			{
				// The failure is reported and the list is left as built so far.
				RaiseSystemError("DashUtilities GetGauges", ex);
			}
		}
		// ******************************************************************
		private StackLayout AddDash(string DashName)
		{
			// Each row is an outer StackLayout around an inner one with the name label. The tap is
			// attached to the inner layout, so the sender's grandparent is LoadDashList or
			// ShareDashList.
			StackLayout Dash = new StackLayout { Orientation = StackOrientation.Vertical, VerticalOptions = LayoutOptions.Fill };
			StackLayout DashList = new StackLayout { Orientation = StackOrientation.Vertical, VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalOptions = LayoutOptions.StartAndExpand, Padding = new Thickness(15, 0, 0, 0) };
			DashNameLabel = new Label { VerticalTextAlignment = TextAlignment.Center };
			Controls.SetRowLabel(DashNameLabel, DashName, TextSizes.TextSettings, AppColor.EditForeground);

			TapGestureRecognizer GestureRecognizer = new TapGestureRecognizer();
			GestureRecognizer.NumberOfTapsRequired = 1;
			// Dashes_Clicked decides which list was tapped.
			GestureRecognizer.Tapped += Dashes_Clicked;
			DashList.Children.Add(DashNameLabel);
			DashList.GestureRecognizers.Add(GestureRecognizer);

			Dash.Children.Add(DashList);

			return Dash;
		}
		// ******************************************************************
		private void Dashes_Clicked(object sender, EventArgs e)
		{
			// Chooses the handler by comparing the grandparent's Id with the two list controls.
			StackLayout Gauge = (StackLayout)sender;
			if (Gauge.Parent.Parent.Id == LoadDashList.Id)
			{
				LoadDashName_Clicked(sender, e);
			}
			else if (Gauge.Parent.Parent.Id == ShareDashList.Id)
			{
				// The Task is discarded because this event handler returns void;
				// ShareDashName_Clicked catches its own exceptions.
				_ = ShareDashName_Clicked(sender, e);
			}
		}
		// ******************************************************************
		private bool GetDashData(string FileName)
		{
			try
			{
				// Stores the selection and reads the dash file's data. False means the file could
				// not be read, which callers treat as a corrupted dash.
				DashFileName = FileName;
				// Full path with extension, for DeleteDash and ShareDash: for a dash named Race it
				// is the working dash folder, then "Dashes", then Race plus the dash file
				// extension.
				DashFilePath = Path.Combine(App.VehicleDash.Dash.FolderPath, Path.Combine("Dashes", DashFileName + DashXml.FileExt));

				// Reads through the relative path without extension. A null result counts as
				// unreadable.
				DashData = (DashXml.DashDataClass)Helper.GetSerializedData(new DashXml.DashDataClass(), Path.Combine("Dashes", DashFileName), false);
				if (DashData == null) return false;

				return true;
			}
			catch (Exception ex)
			{
				// Logged only; callers show the corrupted-dash alert.
				EventLog.LogMessage("DashUtilities GetDashData", ex, false, false, false);
				return false;
			}
		}
		// ******************************************************************
		private ArrayList GetDashImages()
		{

			// Collects the user images referenced by image-only, icon-only and alert-icon text
			// entries of App.VehicleDash. Each such entry adds its day and night images, and alert
			// icons add six more state images.
			ImageCount = 0;
			ImageArray.Clear();
			foreach (BfVehicleDash.TextParameter TP in App.VehicleDash.TextParameters)
			{
				if (TP.IsImageOnly == true || TP.IsIconOnly == true || TP.IsAlertIcon == true)
				{
					AddImage(TP.DayImage);
					AddImage(TP.NightImage);
					if (TP.IsAlertIcon == true)
					{
						AddImage(TP.DayGoodImage);
						AddImage(TP.NightGoodImage);
						AddImage(TP.DayWarningImage);
						AddImage(TP.NightWarningImage);
						AddImage(TP.DayDangerImage);
						AddImage(TP.NightDangerImage);
					}
				}
			}
			return ImageArray;
		}
		// ******************************************************************
		private void AddImage(string FileName)
		{
			// Empty names and images that are not user icons are skipped.
			if (FileName == "") return;
			if (BfVehicleDash.IsUserIcon(FileName) == false) return;

			// The file is read before the duplicate check. An unreadable file, where null comes
			// back, is not added.
			DashImage = new Database.DashImageClass();
			DashImage.FileName = FileName;
			DashImage.Image = Helper.ReadFileBytes(Path.Combine(BfVehicleDash.GaugesImagePath, FileName));
			if (DashImage.Image == null) return;

			// Make sure it's not already in the array
			foreach (Database.DashImageClass Image in ImageArray)
			{
				// Duplicates are matched by file name; an image used as both day and night image
				// of one entry is added once.
				if (DashImage.FileName == Image.FileName) return;
			}

			// Wasn't found, so add it to list
			ImageArray.Add(DashImage);
			// Counts added images alongside the list.
			ImageCount++;
		}
		// ******************************************************************
		private async Task TakeScreenShot()
		{
			// Set flag to indicate navigation not required on resuming app
			App.IsTakingScreenshot = true;

			// Turn on Demo mode so it appears to be connected
			IsDemoMode = App.IsDemoMode;
			// Demo mode is forced on so the captured dash looks connected; IsDemoMode keeps the
			// earlier value.
			App.IsDemoMode = true;

			// Show the Dash Page
			DashView.TakeScreenShot = true;
			// Setting TakeScreenShot before navigating tells DashView to capture. DashView clears
			// the flag when it is done.
			await App.Navigate(App.Pages.DashView);

			// Wait for the screenshot
			while (DashView.TakeScreenShot == true)
			{
				// Polls every 500 ms. The loop ends only when DashView clears the flag.
				await Helper.SleepAsync(500);
			}

			//Restore the old values
			App.VehicleDash.Data.IsNightMode = IsNightMode;
			// Puts back the night mode kept by SaveDash(string) and the earlier demo mode.
			App.IsDemoMode = IsDemoMode;

		}

		#region Load Dash ******************************************************
		/// <summary>
		/// Buttons stay disabled and notes stay hidden until a row is tapped. With no dashes, an
		/// alert is shown and the page navigates back, but the load section is still made visible
		/// below.
		/// </summary>
		private async Task ShowLoadDash()
		{
			LoadButton.IsEnabled = false;
			MergeButton.IsEnabled = false;
			DeleteButton.IsEnabled = false;
			LoadNotesLayout.IsVisible = false;

			// Get the list of dashes
			GetDashes(LoadDashList, true);
			// The Load list includes the "Auto Saved" dash, so it is empty only when the folder
			// has no dash files.
			if (LoadDashList.Children.Count == 0)
			{
				await App.Alert.ShowAlert(Language.Base.Dash_Customize_Load, Language.Base.Dash_Customize_LoadNoDashes);
				await App.NavigateBack();
			}

			LoadDashView.IsVisible = true;
			LoadDashLayout.IsVisible = true;
			LoadButtonsLayout.IsVisible = true;
		}
		// ******************************************************************
		private async void LoadDashName_Clicked(object sender, EventArgs e)
		{
			// Moves the highlight to the tapped row and reads its data. A corrupted file enables
			// only Delete, so it can still be removed.
			try
			{
				// Reset previously selected gauge
				if (DashNameLabel != null) DashNameLabel.BackgroundColor = AppColor.PageBackground;

				StackLayout Dash = (StackLayout)sender;
				// The inner layout's first child is the name label added by AddDash.
				DashNameLabel = (Label)Dash.Children[0];
				DashNameLabel.BackgroundColor = AppColor.TextHilite;

				// Get Gauge Data
				if (GetDashData(DashNameLabel.Text) == false)
				{
					// In load mode this keeps Load and Merge disabled.
					EnableDeleteButton();
					await App.Alert.ShowAlert(Language.Base.Dash_Customize_Load, Language.Base.Dash_Customize_DashCorrupted);
					return;
				}

				// The stored notes become visible only for a readable dash.
				LoadNotesLayout.IsVisible = true;
				LoadNotesEditor.Text = DashData.Notes;

				// A readable dash enables Load, Merge and Delete together.
				EnableLoadButtons();

			}
			catch (Exception ex)
			{
				await RaiseSystemError("DashUtilities LoadDash_Click - FileName=" + DashFileName, ex);
			}
		}
		// ******************************************************************
		private void LoadNotesEditor_Completed(object sender, EventArgs e)
		{
			// Hide Keyboard
			DeviceHelper.HideKeyboard();
		}
		// ******************************************************************
		private async void LoadButton_Clicked(object sender, EventArgs e)
		{
			// Warn if there are any existing gauges
			if (App.VehicleDash.GaugesExist == true)
			{
				// The overwrite warning is shown only when the working dash has gauges; declining
				// leaves everything as it was.
				if (await App.Alert.ShowConfirmAlertYesNo(Language.Base.Dash_Customize_Load, Language.Base.Dash_Customize_LoadWarning) == false) return;
			}

			EnableLoadButtons(false);
			// Success leaves the page. Failure rebuilds the list, which keeps the buttons disabled
			// until a new row is tapped.
			if (await LoadDash() == true) await App.NavigateBack();
			else await ShowLoadDash();
		}
		// ******************************************************************
		void EnableLoadButtons(bool EnableButtons = true)
		{
			// Load, Merge and Delete always change together here.
			LoadButton.IsEnabled = EnableButtons;
			MergeButton.IsEnabled = EnableButtons;
			DeleteButton.IsEnabled = EnableButtons;
		}
		// ******************************************************************
		private async void MergeButton_Clicked(object sender, EventArgs e)
		{
			// Declining changes nothing. After a merge both calls pass false, so the buttons stay
			// disabled until another row is tapped.
			if (await App.Alert.ShowConfirmAlertYesNo(Language.Base.Dash_Customize_Merge, Language.Base.Dash_Customize_MergeWarning) == false) return;
			EnableLoadButtons(false);
			await MergeDash();
			EnableLoadButtons(false);
		}
		#endregion

		#region Save Dash ******************************************************
		private void SaveFileNameEntry_Completed(object sender, EventArgs e)
		{
			// Hide Keyboard
			DeviceHelper.HideKeyboard();
		}
		// ******************************************************************
		private void SaveNotesEditor_Completed(object sender, EventArgs e)
		{
			// Hide Keyboard
			DeviceHelper.HideKeyboard();
		}
		// ******************************************************************
		private async void SaveButton_Clicked(object sender, EventArgs e)
		{
			// Refreshes the section from the dash data after each attempt, whether the save worked
			// or not.
			await SaveDash();
			ShowSaveDash();
		}
		#endregion		

		#region Share Dash Methods *********************************************
		private async Task ShowShareDash()
		{

			// The Share list hides "Auto Saved". With no dashes, an alert is shown and the page
			// navigates back.
			GetDashes(ShareDashList, false);
			if (ShareDashList.Children.Count == 0)
			{
				await App.Alert.ShowAlert(Language.Base.Dash_Customize_Share, Language.Base.Dash_Customize_ShareNoDashes);
				await App.NavigateBack();
			}

			// The row holding Delete is hidden until a corrupted dash is tapped.
			LoadButtonsLayout.IsVisible = false;
			ShareEmailLayout.IsVisible = true;
			ShareNotesLayout.IsVisible = true;

			ShareDashView.IsVisible = true;
			ShareDashLayout.IsVisible = true;
			ShareButtonLayout.IsVisible = true;

			// Notes are cleared on each rebuild, including after a successful send.
			ShareNotesEditor.Text = "";
			// With a single dash, its row is selected at once. The inner layout is passed,
			// matching what a tap would send.
			if (ShareDashList.Children.Count == 1)
			{
				StackLayout List = (StackLayout)ShareDashList.Children[0];
				StackLayout Dash = (StackLayout)List.Children[0];
				await ShareDashName_Clicked(Dash, null);
			}
			else ShareButton.IsEnabled = false;
		}
		// ******************************************************************
		private void ShareEmailEntry_Completed(object sender, EventArgs e)
		{
			// Hide Keyboard
			DeviceHelper.HideKeyboard();
		}
		// ******************************************************************
		private void ShareNotesEditor_Completed(object sender, EventArgs e)
		{
			// Hide Keyboard
			DeviceHelper.HideKeyboard();
		}
		// ******************************************************************
		private async Task ShareDashName_Clicked(object sender, EventArgs e)
		{
			// Moves the highlight to the tapped dash and reads its data. A corrupted file shows
			// the Delete row instead of allowing a share.
			try
			{
				// Reset previously selected Dash
				if (DashNameLabel != null) DashNameLabel.BackgroundColor = AppColor.PageBackground;

				StackLayout Dash = (StackLayout)sender;
				DashNameLabel = (Label)Dash.Children[0];
				DashNameLabel.BackgroundColor = AppColor.TextHilite;

				// Get Dash Data
				if (GetDashData(DashNameLabel.Text) == false)
				{
					// In share mode this shows the button row with only Delete visible and
					// disables Share.
					EnableDeleteButton();
					await App.Alert.ShowAlert(Language.Base.Dash_Customize_Share, Language.Base.Dash_Customize_DashCorrupted);
					return;
				}

				// The stored notes are put in the editor, where the user can change them before
				// sending.
				ShareNotesEditor.Text = DashData.Notes;

				// Hides the Delete row again and enables Share for a readable dash.
				DisableDeleteButton();
				ShareButton.IsEnabled = true;
			}
			catch (Exception ex)
			{
				await RaiseSystemError("DashCustomize ShareDash_Click - FileName=" + DashFileName, ex);
			}
		}
		// ******************************************************************
		private async void ShareButton_Clicked(object sender, EventArgs e)
		{
			// Disabled while sending. A blank recipient means the user's own address; an empty
			// status from ShareDash means sent, and success rebuilds the list.
			ShareButton.IsEnabled = false;
			bool IsSuccess = false;

			ShareEmail = ShareEmailEntry.Text.Trim();
			if (ShareEmail == "") ShareEmail = App.Settings.Data.EmailAddress;
			string EmailStatus = await ShareDash();
			IsSuccess = (EmailStatus == "");

			if (IsSuccess == true) EmailStatus = Language.Base.Dash_Customize_ShareSent;
			await App.Alert.ShowAlert(Language.Base.Dash_Customize_Share, EmailStatus);
			if (IsSuccess == true) await ShowShareDash();
			else ShareButton.IsEnabled = true;
		}
		#endregion

		#region Import Dash Methods ********************************************
		private void ShowImportDash()
		{
			// Shows the import header and an enabled Browse button; the files are chosen in
			// BrowseButton_Clicked.
			ImportDashLayout.IsVisible = true;
			BrowseButton.IsEnabled = true;
			BrowseButtonLayout.IsVisible = true;
		}
		// ******************************************************************
		private async void BrowseButton_Clicked(object sender, EventArgs e)
		{

			try
			{
				// Imports each picked file in order, stopping at the first failure. Dash files go
				// through ImportDash, which loads each one, and images are copied through
				// ImportImage. The success alert shows only when every file worked.
				BrowseButton.IsEnabled = false;
				// Warn about overwriting existing dash
				if (App.VehicleDash.GaugesExist == true && ShowImportWarning == false)
				{
					if (await App.Alert.ShowConfirmAlertYesNo(Language.Base.Dash_Customize_Import, Language.Base.Dash_Customize_ImportWarning) == false)
					{
						BrowseButton.IsEnabled = true;
						return;
					}
					// Remembered so the warning is not repeated on this page instance.
					ShowImportWarning = true;
				}
				string Result = await BrowseDash();
				if (Result != "")
				{
					BrowseButton.IsEnabled = true;
					await App.Alert.ShowAlert(Language.Base.Dash_Customize_Import, Result);
					return;
				}

				bool ImportSucceeded = true;
				// Failure alerts come from ImportDash and ImportImage, so this loop only stops.
				foreach (App.FileDataContents FileData in DashFileData)
				{
					if (FileData.FileExt == DashXml.FileExt)
					{
						if (await ImportDash(FileData) == false)
						{
							ImportSucceeded = false;
							break;
						}
					}
					else
					{
						if (await ImportImage(FileData) == false)
						{
							ImportSucceeded = false;
							break;
						}
					}
				}
				if (ImportSucceeded == true)
				{
					await App.Alert.ShowAlert(Language.Base.Dash_Customize_Import, Language.Base.Dash_Customize_ImportSuccess);
				}
				BrowseButton.IsEnabled = true;
			}
			catch (Exception ex)
			{
				await RaiseSystemError("DashCustomize BrowseButton_Clicked", ex);
			}
		}
		#endregion

		#region Upload Dash Methods ********************************************
		private async Task ShowUploadDash()
		{
			// Declining goes back. Accepting turns on upload mode after ShowPageData cleared it
			// and reuses the Save section.
			if (await App.Alert.ShowConfirmAlert(Language.Base.Dash_Customize_Upload, Language.Base.Dash_Customize_UploadNotice) == false)
			{
				await App.NavigateBack();
				return;
			}
			IsUploadingDash = true;
			ShowSaveDash();
		}
		#endregion

		#region Delete Dash Methods ********************************************

		private async void DeleteButton_Clicked(object sender, EventArgs e)
		{
			// Deletes the file at DashFilePath, set by GetDashData for the tapped row, then
			// rebuilds whichever list is visible.
			if (await App.Alert.ShowConfirmAlertYesNo(Language.Base.Dash_Customize_Delete, Language.Base.Dash_Customize_DeleteWarning) == false) return;
			EnableLoadButtons(false);
			string Message;
			if (DeleteDash() == true)
			{
				Message = Language.Base.Dash_Customize_Deleted;
			}
			else
			{
				Message = Language.Base.Dash_Customize_DeleteFailed;
			}
			await App.Alert.ShowAlert(Language.Base.Dash_Customize_Delete, Message);
			// ShareDashView's visibility tells which section is open.
			if (ShareDashView.IsVisible == true) await ShowShareDash();
			else await ShowLoadDash();
		}
		// ******************************************************************
		private void EnableDeleteButton()
		{
			// In share mode the Load button row is shown with only Delete visible, and Share is
			// disabled. In load mode Load and Merge are disabled. Delete ends enabled in both
			// cases.
			if (ShareButtonLayout.IsVisible == true)
			{
				LoadButtonsLayout.IsVisible = true;
				LoadButton.IsVisible = false;
				MergeButton.IsVisible = false;
				ShareButton.IsEnabled = false;
				DeleteButton.IsVisible = true;
			}
			else
			{
				LoadButton.IsEnabled = false;
				MergeButton.IsEnabled = false;
			}
			DeleteButton.IsEnabled = true;
		}
		// ******************************************************************
		private void DisableDeleteButton()
		{
			// In share mode the Delete row is hidden and Share enabled. In load mode Load and
			// Merge are enabled and Delete disabled.
			if (ShareButtonLayout.IsVisible == true)
			{
				LoadButtonsLayout.IsVisible = false;
				ShareButton.IsEnabled = true;
			}
			else
			{
				LoadButton.IsEnabled = true;
				MergeButton.IsEnabled = true;
				DeleteButton.IsEnabled = false;
			}
		}
		#endregion

		#region Backup Gauge ***************************************************

		// ******************************************************************
		private void ShowBackupGauge()
		{
			// The name comes from App.BackupGaugeName and the notes from the Notes field, which is
			// empty on a fresh page.
			BackupGaugeView.IsVisible = true;
			BackupGaugeLayout.IsVisible = true;
			BackupButtonLayout.IsVisible = true;
			BackupNotesEditor.Text = Notes;
			BackupGaugeEntry.Text = App.BackupGaugeName;
		}
		// ******************************************************************
		private void BackupGaugeEntry_Completed(object sender, EventArgs e)
		{
			// Runs the same name check as the Backup button when the entry is completed.
			if (BackupGauge_Edit() == false)
			{
				BackupGaugeView.IsVisible = true;
				BackupGaugeLink.LineSeparator.IsVisible = false;
				BackupGaugeEntry.Focus();
			}
		}
		// ******************************************************************
		private void BackupNotesEditor_Completed(object sender, EventArgs e)
		{
			// Hide Keyboard
			DeviceHelper.HideKeyboard();
		}
		// ******************************************************************
		private async void BackupButton_Clicked(object sender, EventArgs e)
		{
			// Builds BackupGaugeName before BackupGauge reads it.
			if (BackupGauge_Edit() == false) return;

			String Msg;
			if (await BackupGauge() == true)
			{
				// The outcome is kept in the public flag and decides below whether to leave the
				// page.
				IsGaugeBackedUp = true;
				Msg = Language.Base.Gauges_Customize_BackedUp;
			}
			else
			{
				IsGaugeBackedUp = false;
				Msg = Language.Base.Gauges_Customize_BackUpFailed;
			}

			const bool IsLongDelay = false;
			// A short message is used here, not a blocking alert. The dash is then reinitialized
			// because BackupGauge cleared its parameter lists.
			App.Alert.ShowQuickInfoMessage(Msg, true, IsLongDelay);

			// Make sure gauge is properly reconstructed
			await App.VehicleDash.Initialize();

			// Done backing up
			if (IsGaugeBackedUp == true) await App.NavigateBack();
		}
		// ******************************************************************
		private bool BackupGauge_Edit()
		{
			// For example, "  Boost  " becomes "Boost", and a blank entry takes
			// App.BackupGaugeName.
			BackupGaugeName = BackupGaugeEntry.Text.Trim();

			// Use default name if not set
			if (BackupGaugeName == "") BackupGaugeName = App.BackupGaugeName;

			return true;
		}
		#endregion

		#region Restore Gauge **************************************************
		private async Task ShowRestoreGauges()
		{
			// Disabled until a backup row is tapped.
			RestoreButton.IsEnabled = false;
			RemoveButton.IsEnabled = false;

			// With no matching backups, a long message is shown and the page navigates back.
			if (await GetRestoreGauges() == false)
			{
				const bool IsLongDelay = true;
				App.Alert.ShowQuickInfoMessage(Language.Base.Gauges_Customize_RestoreNoGauges, true, IsLongDelay);
				await App.NavigateBack();
				return;
			}

			// The restore section is shown only when at least one backup row was built.
			RestoreGaugeView.IsVisible = true;
			RestoreGaugeLayout.IsVisible = true;
			RestoreButtonsLayout.IsVisible = true;
		}
		// ******************************************************************
		private void RestoreNotesEditor_Completed(object sender, EventArgs e)
		{
			// Hide Keyboard
			DeviceHelper.HideKeyboard();
		}
		// ******************************************************************
		private async void RestoreGauge_Click(object sender, EventArgs e)
		{

			try
			{
				// Reset previously selected gauge
				if (GaugeNameLabel != null) GaugeNameLabel.BackgroundColor = AppColor.PageBackground;
				// Clears the highlight on the previous row's name and notes labels.
				if (GaugeNotesLabel != null) GaugeNotesLabel.BackgroundColor = AppColor.PageBackground;

				// The sender is the inner layout: child 0 is the name label and child 1, when
				// present, the notes label.
				StackLayout RestoreGauge = (StackLayout)sender;
				GaugeNameLabel = (Label)RestoreGauge.Children[0];
				GaugeNameLabel.BackgroundColor = AppColor.TextHilite;
				if (RestoreGauge.Children.Count > 1)
				{
					GaugeNotesLabel = (Label)RestoreGauge.Children[1];
					GaugeNotesLabel.BackgroundColor = AppColor.TextHilite;
				}

				// The label text is the backup file name without extension, as RestoreGauge and
				// DeleteGauge expect.
				RestoreGaugeName = GaugeNameLabel.Text;

				// Enable restore buttons
				RestoreButton.IsEnabled = true;
				// Both buttons need a selected backup, so they are enabled only here.
				RemoveButton.IsEnabled = true;
			}
			catch (Exception ex)
			{
				await RaiseSystemError("DashUtilities RestoreGauges_Click - FileName=" + RestoreGaugeName, ex);
			}
		}
		// ******************************************************************
		private async void RestoreButton_Clicked(object sender, EventArgs e)
		{
			// Both buttons are disabled first. The page leaves after the message whether or not
			// the restore worked.
			RestoreButton.IsEnabled = false;
			RemoveButton.IsEnabled = false;

			String Msg;
			if (await RestoreGauge() == true)
			{
				Msg = Language.Base.Gauges_Customize_Restored;
			}
			else
			{
				Msg = Language.Base.Gauges_Customize_RestoreFailed;
			}

			const bool IsLongDelay = false;
			// The result is shown as a short message before going back.
			App.Alert.ShowQuickInfoMessage(Msg, true, IsLongDelay);

			// Done restoring gauge.
			await App.NavigateBack();
		}
		// ******************************************************************
		private async void RemoveButton_Clicked(object sender, EventArgs e)
		{
			// After a successful delete the list is rebuilt. If no matching backup remains, the
			// page navigates back after the message.
			bool NoMoreGauges = false;

			RestoreButton.IsEnabled = false;
			RemoveButton.IsEnabled = false;

			string Msg;
			if (DeleteGauge() == true)
			{
				// Refresh the Restore list
				if (await GetRestoreGauges() == false) NoMoreGauges = true;
				// The buttons stay disabled after the rebuild until another row is tapped.
				Msg = Language.Base.Gauges_Customize_Deleted;
			}
			else
			{
				Msg = Language.Base.Gauges_Customize_DeleteFailed;
				// The selected backup is still there, so it can be restored or removed again. A
				// rebuilt list has nothing selected until a backup is tapped.
				RestoreButton.IsEnabled = true;
				RemoveButton.IsEnabled = true;
			}
			const bool IsLongDelay = false;
			App.Alert.ShowQuickInfoMessage(Msg, true, IsLongDelay);

			// Leaving happens only once the list has become empty.
			if (NoMoreGauges == true) await App.NavigateBack();

		}
		// ******************************************************************
		#endregion
	}
}
