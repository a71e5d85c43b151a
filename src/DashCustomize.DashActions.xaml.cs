/*
 * Runs the dash-customization page's actions and checkbox handlers, editing the settings of the
 * vehicle dash held in App.VehicleDash and its gauge lists. Checkbox handlers write straight into
 * App.VehicleDash.Data and set UpdateDash. Group, lock, snap and size changes only raise Update*
 * flags until SaveDash applies them to every gauge and saves. Entry fields are checked by the
 * *_Edit methods, which EditPage runs in a fixed order. The IsEditError flag, set whenever an edit
 * alert is shown, makes the next CheckEdit call fail once, so a save or navigation stops after an
 * alert. SetStackLayout decides which option rows are visible from whether gauges exist and
 * whether the dash uses an absolute or a stacked layout.
 */
using System;
using System.Collections;
using System.Net.Mail;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using static FennoVan.Database;

using static DalleLor.DeviceHelper;

using static FennoVan.Language;

namespace FennoVan
{
    public partial class DashCustomize : AsyncBasePage
    {
        /// <summary>
        /// Decides which option rows are visible. Row visibility comes from two separate checks:
        /// whether any gauges exist, then which layout the dash uses. The second check runs in both
        /// cases, so grid rows follow IsAbsoluteLayout even on an empty dash.
        /// </summary>
        private void SetStackLayout()
        {
            // With no gauges, auto-save is forced on and full-screen and both scroll modes are
            // forced off. Each is set in the data and in its checkbox so the two agree, and the
            // dash-level actions (resize, save, remove, upload) are hidden.
            if (!App.VehicleDash.GaugesExist)
            {
                AutoSaveCheckBox.IsChecked = true;
                App.VehicleDash.Data.AutoSaveDash = true;
                FullScreenLayout.IsVisible = false;
                FullScreenCheckBox.IsChecked = false;
                App.VehicleDash.Data.FullScreen = false;
                ScrollVerticalLayout.IsVisible = false;
                ScrollVerticalCheckBox.IsChecked = false;
                App.VehicleDash.Data.ScrollVertical = false;
                ScrollHorizontalLayout.IsVisible = false;
                ScrollHorizontalCheckBox.IsChecked = false;
                App.VehicleDash.Data.ScrollHorizontal = false;
                ResizeDashLayout.IsVisible = false;
                AutoResizeLayout.IsVisible = false;
                SaveDashLayout.IsVisible = false;
                RemoveDashLayout.IsVisible = false;
                UploadDashLayout.IsVisible = false;
            }
            else
            {
                // Scrolling and auto-resize apply only to an absolute layout, so these rows are
                // shown only then.
                ScrollVerticalLayout.IsVisible = App.VehicleDash.Data.IsAbsoluteLayout;
                ScrollHorizontalLayout.IsVisible = App.VehicleDash.Data.IsAbsoluteLayout;
                AutoResizeLayout.IsVisible = App.VehicleDash.Data.IsAbsoluteLayout;
                ResizeDashLayout.IsVisible = true;
                SaveDashLayout.IsVisible = true;
                RemoveDashLayout.IsVisible = true;
                UploadDashLayout.IsVisible = true;
            }
            // An absolute layout offers group, lock and grid options. A stacked layout offers
            // gauges-per-row and centering instead, so exactly one of the two sets is visible.
            if (App.VehicleDash.Data.IsAbsoluteLayout)
            {
                GroupNoLayout.IsVisible = true;
                LockGaugesLayout.IsVisible = true;
                SnapToGridLayout.IsVisible = true;
                SizeToGridLayout.IsVisible = true;
                GridSizeLayout.IsVisible = true;
                GaugesPerRowPortraitLayout.IsVisible = false;
                GaugesPerRowLandscapeLayout.IsVisible = false;
                GaugesAreCenteredLayout.IsVisible = false;
            }
            else
            {
                GroupNoLayout.IsVisible = false;
                LockGaugesLayout.IsVisible = false;
                SnapToGridLayout.IsVisible = false;
                SizeToGridLayout.IsVisible = false;
                GridSizeLayout.IsVisible = false;
                GaugesPerRowPortraitLayout.IsVisible = true;
                GaugesPerRowLandscapeLayout.IsVisible = true;
                GaugesAreCenteredLayout.IsVisible = true;
            }
        }

        /// <summary>
        /// Validates every entry field in a fixed order and stops at the first failure, so a later
        /// field is not checked while an earlier one is invalid. Before the page has loaded there
        /// is nothing to check, so it passes.
        /// </summary>
        private async Task<bool> EditPage()
        {
            if (!IsPageLoaded)
                return true;


            if (!await GroupNo_Edit())
                return false;

            if (!await ResizeGroupNo_Edit())
                return false;

            if (!await ResizeFactor_Edit())
                return false;

            if (!await GridSizeVertical_Edit())
                return false;

            if (!await GridSizeHorizontal_Edit())
                return false;

            if (!await GaugesPerRowPortrait_Edit())
                return false;

            if (!await GaugesPerRowLandscape_Edit())
                return false;

            return true;
        }

        /// <summary>
        /// Parses an entry as a double and uses -999 as its failure value. Blank text gives 0, and
        /// text that is literally -999 also gives 0, so a stored sentinel is never read back as an
        /// error. Unparseable text shows a numeric-error alert, which sets IsEditError, and returns
        /// -999. Example: " 2.5 " returns 2.5; "abc" returns -999. Callers treat any negative
        /// result as a failure.
        /// </summary>
        private async Task<double> EditNumeric(Entry Control, string EntryName)
        {
            double NumValue;

            string EntryValue = Control.Text.Trim();
            if (EntryValue == "")
            {
                return 0;
            }

            if (EntryValue == (-999).ToString())
                return 0;

            if (!double.TryParse(EntryValue, out NumValue))
            {
                await ShowEditAlert(EntryName, Base.Settings_NumericError);
                return -999;
            }

            return NumValue;
        }

        /// <summary>
        /// Gate used before saving, removing or navigating. If an edit alert was shown since the
        /// last check, it fails once and clears the flag. Otherwise it runs the full EditPage
        /// validation and, on failure, clears the flag set by that validation's alert, so the next
        /// call validates again.
        /// </summary>
        private async Task<bool> CheckEdit()
        {
            if (IsEditError)
            {
                IsEditError = false;
                return false;
            }
            if (!await EditPage())
            {
                IsEditError = false;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Each alert wrapper sets IsEditError before it shows anything. The next CheckEdit call
        /// therefore returns false once and clears the flag, even when a confirm alert was
        /// accepted.
        /// </summary>
        private async Task ShowEditAlert(string Title, string AlertText)
        {
            IsEditError = true;
            await App.Alert.ShowAlert(Title, AlertText);
        }

        private async Task<bool> ShowEditConfirmAlert(string Title, string AlertText)
        {
            IsEditError = true;
            return await App.Alert.ShowConfirmAlert(Title, AlertText);
        }

        private async Task<bool> ShowEditConfirmAlertYesNo(string Title, string AlertText)
        {
            IsEditError = true;
            return await App.Alert.ShowConfirmAlertYesNo(Title, AlertText);
        }

        /// <summary>
        /// Removes by index from the text list or the graphic list, depending on the shared
        /// IsTextGauge flag. That flag must match the list SelectedIndex came from.
        /// </summary>
        private void RemoveGauge(int SelectedIndex)
        {
            if (IsTextGauge)
            {
                App.VehicleDash.TextParameters.RemoveAt(SelectedIndex);
            }
            else
            {
                App.VehicleDash.GaugeParameters.RemoveAt(SelectedIndex);
            }
        }

        /// <summary>
        /// Applies the pending Update* changes to every gauge, then saves the dash. Nothing is
        /// changed or saved unless CheckEdit passes.
        /// </summary>
        private async Task SaveDash()
        {
            try
            {
                if (App.VehicleDash == null)
                {
                    return;
                }

                // Keeps the unsaved-changes state before validation, so it is still known if
                // CheckEdit stops the save here.
                UpdateAutoSaveDash = UpdateDash;

                if (!await CheckEdit())
                {
                    return;
                }

                IsTextGauge = true;
                // Text gauges first. Backdrop items are skipped for group, lock and grid changes,
                // but still receive audio-alert range updates below.
                for (int i = 0; i < App.VehicleDash.TextCount; i++)
                {
                    TextParameter = App.VehicleDash.TextParameters[i];
                    if (!TextParameter.IsBackDrop)
                    {
                        if (UpdateGroupNo)
                        {
                            // Group rule: a gauge takes the new number only if it is ungrouped or
                            // the new number is 0. Example: GroupNo 5 assigns 5 to gauges in group
                            // 0 and leaves a gauge in group 3 alone; GroupNo 0 resets every gauge
                            // to 0.
                            if ((TextParameter.GroupNo == 0) || (GroupNo == 0))
                            {
                                TextParameter.GroupNo = GroupNo;
                            }
                        }
                        if (UpdateLockGauges)
                        {
                            TextParameter.IsLocked = App.VehicleDash.Data.LockGauges;
                        }
                        if (UpdateSnapToGrid)
                        {
                            // A locked text gauge can have snap-to-grid turned off but not on, and
                            // likewise for size-to-grid below. An unlocked gauge simply takes the
                            // dash setting.
                            if ((!TextParameter.IsLocked) || ((TextParameter.IsLocked) && (!App.VehicleDash.Data.SnapToGrid)))
                            {
                                TextParameter.SnapToGrid = App.VehicleDash.Data.SnapToGrid;
                            }
                        }
                        if (UpdateSizeToGrid)
                        {
                            if ((!TextParameter.IsLocked) || ((TextParameter.IsLocked) && (!App.VehicleDash.Data.SizeToGrid)))
                            {
                                TextParameter.SizeToGrid = App.VehicleDash.Data.SizeToGrid;
                            }
                        }
                    }

                    if (AudioAlert.UpdateAudioAlert)
                    {
                        App.VehicleDash.UpdateTextRanges(TextParameter, AudioAlert.Range, AudioAlert);
                    }
                }

                IsGraphicGauge = true;
                // Graphic gauges get the same group rule, but lock, snap and size are copied
                // without the locked-gauge exception used for text gauges.
                for (int i = 0; i < App.VehicleDash.GaugeCount; i++)
                {
                    GaugeParameter = App.VehicleDash.GaugeParameters[i];
                    if (UpdateGroupNo)
                    {
                        if ((GaugeParameter.GroupNo == 0) || (GroupNo == 0))
                        {
                            GaugeParameter.GroupNo = GroupNo;
                        }
                    }
                    if (UpdateLockGauges)
                    {
                        GaugeParameter.IsLocked = App.VehicleDash.Data.LockGauges;
                    }
                    if (UpdateSnapToGrid)
                    {
                        GaugeParameter.SnapToGrid = App.VehicleDash.Data.SnapToGrid;
                    }
                    if (UpdateSizeToGrid)
                    {
                        GaugeParameter.SizeToGrid = App.VehicleDash.Data.SizeToGrid;
                    }
                    if (AudioAlert.UpdateAudioAlert)
                    {
                        App.VehicleDash.UpdateGaugeRanges(GaugeParameter, AudioAlert.Range, AudioAlert);
                    }
                }

                // The dash-level range alert takes the new range only after every gauge has been
                // updated from it.
                if (AudioAlert.UpdateAudioAlert)
                {
                    App.VehicleDash.Data.RangeAlert.Copy(AudioAlert.Range);
                }

                // The flags are cleared so a later save does not reapply the same bulk change over
                // gauges edited individually since then.
                UpdateGroupNo = false;
                UpdateLockGauges = false;
                UpdateSnapToGrid = false;
                UpdateSizeToGrid = false;

                await App.VehicleDash.Save("Dash");
            }
            catch (Exception ex)
            {
                await RaiseSystemError("DashCustomize SaveGauges", ex);
            }
        }

        private async Task ShowDash()
        {
            await App.Navigate(App.Pages.DashView);
        }

        /// <summary>
        /// Clears the dash after an optional yes/no confirm. Lock, both scroll modes and template
        /// use are then reset in both the data and their checkboxes. ShowPageData refreshes the
        /// rest of the page from the cleared dash.
        /// </summary>
        private async Task ClearDash(bool ShowAlert = true)
        {
            if (ShowAlert)
            {
                if (!await App.Alert.ShowConfirmAlertYesNo(Base.Dash_Customize_Title, Base.Dash_Customize_ClearWarning))
                {
                    return;
                }
            }

            await App.VehicleDash.Clear();

            App.VehicleDash.Data.LockGauges = false;
            LockGaugesCheckBox.IsChecked = false;
            App.VehicleDash.Data.ScrollVertical = false;
            App.VehicleDash.Data.ScrollHorizontal = false;
            ScrollVerticalCheckBox.IsChecked = false;
            ScrollHorizontalCheckBox.IsChecked = false;
            App.VehicleDash.Data.UseTemplate = false;
            UseTemplateCheckBox.IsChecked = false;

            ShowPageData();

            if (ShowAlert)
            {
                App.Alert.ShowQuickInfoMessage(Base.Dash_Customize_Clear);
            }
        }

        /// <summary>
        /// Explains why a fuel fill-up button may not work. A fuel capacity of -999 gets the
        /// fuel-tanks message. Otherwise, with fuel-level calculation off, it gets a message naming
        /// both settings. The #...# tokens are replaced with the localized setting names.
        /// </summary>
        private async Task CheckFuelFillUp(BfVehicleDash.TextParameter TextParameter)
        {
            if (TextParameter.ButtonType == BfVehicleDash.ButtonTypes.FuelFillUp)
            {
                if (App.Vehicle.FuelCapacity == -999)
                {
                    await App.Alert.ShowAlert(Base.Trip_FuelFillUp, Base.Dash_View_FuelTankCapacities.Replace("#FuelTanks#", Base.Settings_FuelTanks));
                }
                else if (!App.Settings.Data.CalculateFuelLevel)
                {
                    await App.Alert.ShowAlert(Base.Trip_FuelFillUp, Base.Dash_View_ShowCalcFuelLevel.Replace("#FuelTanks#", Base.Settings_FuelTanks).Replace("#CalculateFuelLevel#", Base.Settings_CalculateFuelLevel));
                }
            }
        }

        /// <summary>
        /// Shows at most one GPS or compass notice for the gauge. Each notice stops appearing once
        /// the user confirms it, and confirming saves a flag in settings.
        /// </summary>
        private async Task CheckGPSRequired(BfVehicleDash.TextParameter TextParameter, BfVehicleDash.GaugeParameter GaugeParameter)
        {
            bool IsGPSCompass = false;
            bool IsGPSSpeedometer = false;
            bool IsGPSRequired;

            if (IsTextGauge)
            {
                IsGPSRequired = TextParameter.IsGPSRequired;
                if (TextParameter.IsSpeedometerGauge)
                    IsGPSSpeedometer = true;
                if (TextParameter.IsCompass)
                    IsGPSCompass = true;
            }
            else
            {
                IsGPSRequired = GaugeParameter.IsGPSRequired;
                if (GaugeParameter.IsSpeedometerGauge)
                    IsGPSSpeedometer = true;
                if (GaugeParameter.IsCompass)
                    IsGPSCompass = true;
            }
            // The gauge's own GPS requirement is overridden by the app settings. A speedometer
            // needs GPS only when GPS speed is used, and a compass only when the GPS compass is
            // used. Compass is checked last, so it wins if a gauge is both.
            if (IsGPSSpeedometer)
            {
                IsGPSRequired = App.Settings.Data.UseGPSSpeed;
            }
            if (IsGPSCompass)
            {
                IsGPSRequired = App.Settings.Data.UseGPSCompass;
            }

            if (IsGPSRequired)
            {
                // If location is set to be ignored, the notice names that setting. Otherwise a
                // notice appears only when GPS is unavailable, with wording that depends on
                // whether the device has a GPS provider at all.
                if (App.Settings.Data.IgnoreLocation)
                {
                    if (!App.Settings.Data.ShowDashGPSRequiredNotice1)
                    {
                        if (await App.Alert.ShowConfirmAlertGotIt(Base.Dash_Customize_Title, Base.Dash_Customize_GPSRequiredGauges1.Replace("#IgnoreLocation#", Base.Settings_IgnoreLocation)))
                        {
                            App.Settings.Data.ShowDashGPSRequiredNotice1 = true;
                            App.Settings.IsUpdated = true;
                        }
                    }
                }
                else if (!App.GPS.IsAvailable && !App.Settings.Data.ShowDashGPSRequiredNotice2)
                {
                    string Text;

                    if (App.GPS.HasGPSProvider)
                    {
                        Text = Base.Dash_View_GPSRequiredGauges2;
                    }
                    else
                    {
                        Text = Base.Dash_View_GPSRequiredGaugesNoGPS;
                    }
                    if (await App.Alert.ShowConfirmAlertGotIt(Base.Dash_Customize_Title, Text))
                    {
                        App.Settings.Data.ShowDashGPSRequiredNotice2 = true;
                        App.Settings.IsUpdated = true;
                    }
                }
            }
            else
            {
                // A compass that does not use GPS relies on the device compass. The notice says
                // whether it is available, and if not, whether GPS could stand in.
                if (IsGPSCompass)
                {
                    if (!App.Settings.Data.ShowDashCompassNotice)
                    {
                        string Title = App.VehicleDash.GetTextGaugeName(BfVehicleDash.TextTypes.Compass, BfVehicleDash.ButtonTypes.NA) + Base.Dash_View_Gauge;
                        string Text;

                        if (App.Compass.IsAvailable)
                        {
                            Text = Base.Dash_Customize_CompassNotice;
                        }
                        else
                        {
                            Text = Base.Alert_CompassNotAvailable;
                            if (App.GPS.IsAvailable)
                            {
                                Text += Base.Alert_CompassNotAvailableGPS;
                            }
                            else
                            {
                                Text += Base.Alert_CompassNotAvailableNoGPS;
                            }
                        }

                        if (await App.Alert.ShowConfirmAlertGotIt(Title, Text))
                        {
                            App.Settings.Data.ShowDashCompassNotice = true;
                            App.Settings.IsUpdated = true;
                        }
                    }
                }
            }
        }

        private async Task GoHome()
        {
            await App.NavigateHome();
        }

        /// <summary>
        /// Prepares an imported or downloaded dash. Setting UpdateLockGauges makes the SaveDash
        /// call below lock every gauge, and auto-save and auto-resize are turned off before saving.
        /// </summary>
        private async Task SetImportDownloadData()
        {
            UpdateLockGauges = true;
            App.VehicleDash.Data.LockGauges = true;
            App.VehicleDash.Data.AutoSaveDash = false;
            App.VehicleDash.Data.AutoResizeDash = false;
            await SaveDash();
        }

        /// <summary>
        /// Removing needs a dash name and valid entries. A removal email is sent to the user's
        /// address, with the dash file attached when it exists on disk. The dash is then deleted
        /// from the database, and the alert reports success or failure. SetButtons(true) runs in
        /// both cases.
        /// </summary>
        private async Task RemoveDash()
        {
            if (App.VehicleDash.Data.DashName == "")
            {
                await App.Alert.ShowAlert(Base.Dash_Customize_Remove, Base.Dash_Customize_RemoveNoName);
                return;
            }
            if (!await CheckEdit())
            { 
                return;
            }

            App.Alert.ShowQuickInfoMessage(Base.Dash_Customize_Removing);

            string Subj = App.Title + " Repository Dash - Removing " + App.VehicleDash.Data.DashName;
            string Body = Helper.GetUserMessage("Removing Custom Dash '" + App.VehicleDash.Data.DashName + "'.\r\n\r\n" + App.VehicleDash.Data.Notes);
            ArrayList AttachList = new ArrayList();

            string Path = System.IO.Path.Combine(BfVehicleDash.DashesAppPath, App.VehicleDash.Data.DashName + DashXml.FileExt);
            if (System.IO.File.Exists(Path))
            {
                AttachList.Add(Path);
            }


            await Email.SendMail("", App.UserEmailAddress, Subj, Body, AttachList, false);

            if (!Database.RemoveDash(App.VehicleDash.Data.DashName))
            {
                await App.Alert.ShowAlert(Base.Dash_Customize_Remove, Base.Dash_Customize_RemoveFailed + Base.Common_ContactSupport);
            }
            else
            {
                await App.Alert.ShowAlert(Base.Dash_Customize_Remove, Base.Dash_Customize_Removed);
            }

            SetButtons(true);
        }

        /// <summary>
        /// Resizes the app window to fit the screen and keeps the window's current aspect ratio.
        /// Height is capped first, then width, and the other side is recomputed from the ratio each
        /// time. Example: 1600x1000 gives a factor of 1.6. With a max height of 900, h=900 and
        /// w=1440. With a max width of 1280, w=1280 and h=800.
        /// </summary>
        private async Task<bool> ResizeApp()
        {
            DalleLor.DeviceHelper.GetScreenSize();

            double w = AppWidth;
            double h = AppHeight;
            ResizeAppFactor = AppWidth / AppHeight;

            double MaxWidth = App.ScreenSize.BaseWidth;
            // The title bar height is taken off the usable height so the resized window's title
            // bar stays on screen.
            double MaxHeight = (App.ScreenSize.BaseHeight - App.TitleBarHeight);

            if (h > MaxHeight)
            {
                h = MaxHeight;
                w = h * ResizeAppFactor;
            }
            if (w > MaxWidth)
            {
                w = MaxWidth;
                h = w / ResizeAppFactor;
            }

            // A false result from the device resize is reported to the user, and the method
            // returns false.
            if (!DalleLor.DeviceHelper.ResizeApp(w, h))
            {
                await App.Alert.ShowAlert(Base.Dash_Customize_ResizeApp, Base.Dash_Customize_ResizeAppFailed);
                return false;
            }

            await App.Alert.ShowAlert(Base.Dash_Customize_ResizeApp, Base.Dash_Customize_ResizeAppSuccess);

            return true;
        }

        /// <summary>
        /// Validates, shows the one-time range-alert notice when range alerts are on, then opens
        /// the gauge selection page. The changed flags and lists are reset first, so the selection
        /// page starts from a clean state.
        /// </summary>
        private async Task AddRemoveGauges()
        {
            try
            {
                if (!await CheckEdit())
                {
                    return;
                }

                if (App.VehicleDash.Data.RangeAlert.Show && !App.Settings.Data.ShowDashRangeAlertNotice)
                {
                    if (await App.Alert.ShowConfirmAlertGotIt(Base.Dash_Customize_Title, Base.Dash_Customize_RangeAlertsWarning1))
                    {
                        App.Settings.Data.ShowDashRangeAlertNotice = true;
                        App.Settings.IsUpdated = true;
                    }
                }

                TextGaugesChanged = false;
                GraphicGaugesChanged = false;

                TextGaugeLists.Clear();
                GraphicGaugeLists.Clear();

                await App.Navigate(App.Pages.DashGauges);
            }
            catch (Exception ex)
            {
                // Builds a diagnostic string from the page state and from whichever dash objects
                // or lists are null. The string is sent with the exception instead of being shown
                // to the user.
                string ExMsg = "IsPageLoaded=" + IsPageLoaded.ToString();
                if (App.VehicleDash == null)
                {
                    ExMsg += ", App.VehicleDash is null, App.IsBrowsing=" + App.IsBrowsing.ToString() + ", IsPageStarting=" + IsPageStarting.ToString() + ", IsEnabled=" + IsEnabled.ToString();
                }
                else if (App.VehicleDash.Data == null)
                {
                    ExMsg += ", App.VehicleDash.Data is null";
                }
                if (TextGaugeLists == null)
                {
                    ExMsg += ", TextGaugeLists is null";
                }
                if (GraphicGaugeLists == null)
                {
                    ExMsg += ", GraphicGaugeLists is null";
                }
                await Email.SendNotification("DashCustomize AddRemoveGauges - " + ExMsg, ex, true, true);
            }
        }

        /// <summary>
        /// An index of -1 means no gauge is selected, so the customize page opens without a
        /// preselected text or graphic gauge.
        /// </summary>
        private async Task CustomizeGauges()
        {
            GaugeCustomize.SelectedTextGaugeIndex = -1;
            GaugeCustomize.SelectedGraphicGaugeIndex = -1;

            await App.Navigate(App.Pages.GaugeCustomize);
        }

        /// <summary>
        /// Sets the dash lock and raises UpdateLockGauges. SaveDash then pushes the lock state to
        /// each gauge.
        /// </summary>
        private void LockGauges(bool IsLocked = true)
        {
            App.VehicleDash.Data.LockGauges = IsLocked;
            UpdateLockGauges = true;
            UpdateDash = true;
        }

        private async void AddGauges_Clicked(object sender, EventArgs e)
        {
            // Taps are ignored unless this page is the current page.
            if (App.CurrentPage.ClassId != ClassId)
                return;

            await AddRemoveGauges();
        }

        /// <summary>
        /// Each checkbox handler flips the checkbox itself, copies the new state into the dash data
        /// and sets UpdateDash to mark unsaved changes.
        /// </summary>
        private void UseTemplate_Checked(object sender, EventArgs e)
        {
            UseTemplateCheckBox.IsChecked = !UseTemplateCheckBox.IsChecked;
            App.VehicleDash.Data.UseTemplate = UseTemplateCheckBox.IsChecked;
            UpdateDash = true;
        }

        /// <summary>
        /// Turning on the simple dash while graphic gauges exist asks for confirmation. Declining
        /// reverts the checkbox; accepting locks all gauges. Simple dash is the inverse of
        /// IsAbsoluteLayout, and the option rows and buttons are rebuilt to match.
        /// </summary>
        private async void SimpleDash_Checked(object sender, EventArgs e)
        {
            ShowSimpleDashCheckBox.IsChecked = !ShowSimpleDashCheckBox.IsChecked;
            if (ShowSimpleDashCheckBox.IsChecked && App.VehicleDash.GaugeCount > 0)
            {
                if (!await App.Alert.ShowConfirmAlertYesNo(Base.Dash_Customize_ShowSimpleDash, Base.Dash_Customize_ShowSimpleDashWarning))
                {
                    ShowSimpleDashCheckBox.IsChecked = false;
                    return;
                }
                LockGauges();
            }
            App.VehicleDash.Data.IsAbsoluteLayout = !ShowSimpleDashCheckBox.IsChecked;
            UpdateDash = true;
            SetStackLayout();
            SetButtons();
        }

        private void AutoSave_Checked(object sender, EventArgs e)
        {
            AutoSaveCheckBox.IsChecked = !AutoSaveCheckBox.IsChecked;
            App.VehicleDash.Data.AutoSaveDash = AutoSaveCheckBox.IsChecked;
            UpdateDash = true;
        }

        private void AutoResize_Checked(object sender, EventArgs e)
        {
            AutoResizeCheckBox.IsChecked = !AutoResizeCheckBox.IsChecked;
            App.VehicleDash.Data.AutoResizeDash = AutoResizeCheckBox.IsChecked;
            UpdateDash = true;
        }

        private void LockGauges_Checked(object sender, EventArgs e)
        {
            LockGaugesCheckBox.IsChecked = !LockGaugesCheckBox.IsChecked;
            LockGauges(LockGaugesCheckBox.IsChecked);
        }

        private async void LockOrientation_Checked(object sender, EventArgs e)
        {
            LockOrientationCheckBox.IsChecked = !LockOrientationCheckBox.IsChecked;
            App.VehicleDash.Data.LockOrientation = LockOrientationCheckBox.IsChecked;
            UpdateDash = true;
        }

        private void IgnoreSingleTap_Checked(object sender, EventArgs e)
        {
            IgnoreSingleTapCheckBox.IsChecked = !IgnoreSingleTapCheckBox.IsChecked;
            App.VehicleDash.Data.IgnoreSingleTap = IgnoreSingleTapCheckBox.IsChecked;
            UpdateDash = true;
        }

        /// <summary>
        /// Full screen and scrolling are exclusive. Turning full screen on hides both scroll rows
        /// and clears both scroll modes in the data and the checkboxes. Turning it off shows the
        /// rows again.
        /// </summary>
        private void FullScreen_Checked(object sender, EventArgs e)
        {
            bool IsFullScreen = !FullScreenCheckBox.IsChecked;
            FullScreenCheckBox.IsChecked = IsFullScreen;
            App.VehicleDash.Data.FullScreen = IsFullScreen;

            ScrollVerticalLayout.IsVisible = !IsFullScreen;
            ScrollHorizontalLayout.IsVisible = !IsFullScreen;
            if (IsFullScreen)
            {
                ScrollVerticalCheckBox.IsChecked = false;
                ScrollHorizontalCheckBox.IsChecked = false;
                App.VehicleDash.Data.ScrollVertical = false;
                App.VehicleDash.Data.ScrollHorizontal = false;
            }
            CheckScrollBoth();

            UpdateDash = true;
        }

        private void ScrollVertical_Checked(object sender, EventArgs e)
        {
            ScrollVerticalCheckBox.IsChecked = !ScrollVerticalCheckBox.IsChecked;
            App.VehicleDash.Data.ScrollVertical = ScrollVerticalCheckBox.IsChecked;
            CheckScrollBoth();
            UpdateDash = true;
        }

        private void ScrollHorizontal_Checked(object sender, EventArgs e)
        {
            ScrollHorizontalCheckBox.IsChecked = !ScrollHorizontalCheckBox.IsChecked;
            App.VehicleDash.Data.ScrollHorizontal = ScrollHorizontalCheckBox.IsChecked;
            CheckScrollBoth();
            UpdateDash = true;
        }

        /// <summary>
        /// Enforces the rules between the scroll, auto-resize and full-screen options. With both
        /// scroll directions on, auto-resize is switched off and disabled, and a notice is shown
        /// the first time. That notice is marked as shown whether or not it was confirmed. Full
        /// screen can be chosen only while neither scroll direction is on.
        /// </summary>
        private async void CheckScrollBoth()
        {
            if (App.VehicleDash.Data.ScrollVertical && App.VehicleDash.Data.ScrollHorizontal)
            {
                if (!App.Settings.Data.ShowAutoResizeNotice)
                {
                    await App.Alert.ShowConfirmAlertGotIt(Base.Dash_Customize_AutoResize, Base.Dash_Customize_AutoResizeNotice.Replace(AutoResizeToken, Base.Dash_Customize_AutoResize));
                    App.Settings.Data.ShowAutoResizeNotice = true;
                    App.Settings.IsUpdated = true;
                }
                AutoResizeCheckBox.IsChecked = false;
                App.VehicleDash.Data.AutoResizeDash = false;
                AutoResizeCheckBox.IsEnabled = false;
            }
            else
            {
                AutoResizeCheckBox.IsEnabled = true;
            }
            FullScreenCheckBox.IsEnabled = !App.VehicleDash.Data.ScrollVertical && !App.VehicleDash.Data.ScrollHorizontal;
        }

        private void GaugesAreCentered_Checked(object sender, EventArgs e)
        {
            GaugesAreCenteredCheckBox.IsChecked = !GaugesAreCenteredCheckBox.IsChecked;
            App.VehicleDash.Data.IsCentered = GaugesAreCenteredCheckBox.IsChecked;
            UpdateDash = true;
        }

        /// <summary>
        /// Opens or closes the group panel; its line separator is shown only while the panel is
        /// closed. Opening focuses the entry, and closing goes through GroupNo_Completed so the
        /// keyboard is hidden as well.
        /// </summary>
        private void GroupNo_Clicked(object sender, EventArgs e)
        {
            if (App.CurrentPage.ClassId != ClassId)
                return;

            GroupNoView.IsVisible = !GroupNoView.IsVisible;
            GroupNoLink.LineSeparator.IsVisible = !GroupNoLink.LineSeparator.IsVisible;

            if (GroupNoView.IsVisible)
            {
                GroupNoEntry.Focus();
            }
            else
            {
                GroupNo_Completed(sender,e);
            }
        }

        private void GroupNo_Completed(object sender, EventArgs e)
        {
            GroupNoView.IsVisible = false;
            GroupNoLink.LineSeparator.IsVisible = true;

            DalleLor.DeviceHelper.HideKeyboard();
        }

        /// <summary>
        /// When the group number is invalid, the panel is reopened and the entry refocused, so the
        /// user can correct it.
        /// </summary>
        private async void GroupNoEntry_Completed(object sender, EventArgs e)
        {
            if (!await GroupNo_Edit())
            {
                GroupNoView.IsVisible = true;
                GroupNoLink.LineSeparator.IsVisible = false;
                GroupNoEntry.Focus();
            }
        }

        /// <summary>
        /// Guards against running the group edit again while one is still awaiting an alert. A call
        /// made during an edit returns false without validating.
        /// </summary>
        private async Task<bool> GroupNo_Edit2()
        {
            if (IsEditing)
                return false;

            IsEditing = true;
            bool result = await GroupNo_Edit();
            IsEditing = false;
            return result;
        }

        /// <summary>
        /// Parses the group number. A blank entry passes and leaves GroupNo unchanged. Prefixing
        /// "0" rejects signs: "7" parses as "07" to 7, while "-7" becomes "0-7" and fails. The
        /// entry is rewritten in normalized form, so "007" shows as 7.
        /// </summary>
        private async Task<bool> GroupNo_Edit()
        {
            int NumValue;

            string Text = GroupNoEntry.Text.Trim();
            if (Text == "")
            {
                NumValue = -1;
                return true;
            }

            if (!int.TryParse("0" + Text, out NumValue))
            {
                await ShowEditAlert(Base.Gauges_Common_GroupNo, Base.Settings_NumericError);
                return false;
            }

            GroupNoEntry.Text = NumValue.ToString();
            GroupNo = NumValue;
            return true;
        }

        /// <summary>
        /// Marks the group number to be applied at the next save. When gauges exist, the user first
        /// confirms a warning, which differs for 0 and for other numbers. The actual assignment
        /// happens in SaveDash.
        /// </summary>
        private async void GroupButton_Clicked(object sender, EventArgs e)
        {
            if (!await GroupNo_Edit())
            {
                return;
            }

            if (GroupNo < 0)
            {
                return;
            }

            if (GaugesExists)
            {
                string Text;

                if (GroupNo == 0)
                {
                    Text = Base.Dash_Customize_GroupNoWarning1;
                }
                else
                {
                    Text = Base.Dash_Customize_GroupNoWarning2;
                }

                if (!await ShowEditConfirmAlert(Base.Gauges_Common_GroupNo, Text))
                {
                    return;
                }
            }

            UpdateGroupNo = true;
            await App.Alert.ShowAlert(Base.Gauges_Common_GroupNo, Base.Dash_Customize_GroupUpdated);
            UpdateDash = true;
        }

        /// <summary>
        /// Same open and close pattern as the group panel, with focus starting on the resize group
        /// entry.
        /// </summary>
        private void ResizeDash_Clicked(object sender, EventArgs e)
        {
            if (App.CurrentPage.ClassId != ClassId)
                return;

            ResizeDashView.IsVisible = !ResizeDashView.IsVisible;
            ResizeDashLink.LineSeparator.IsVisible = !ResizeDashLink.LineSeparator.IsVisible;

            if (ResizeDashView.IsVisible)
            {
                ResizeGroupNoEntry.Focus();
            }
            else
            {
                ResizeDash_Completed(sender,e);
            }
        }

        private void ResizeDash_Completed(object sender, EventArgs e)
        {
            ResizeDashView.IsVisible = false;
            ResizeDashLink.LineSeparator.IsVisible = true;

            DalleLor.DeviceHelper.HideKeyboard();
        }

        /// <summary>
        /// A valid resize group refreshes the resize button. An invalid one keeps the panel open
        /// and focuses the entry.
        /// </summary>
        private async void ResizeGroupNoEntry_Completed(object sender, EventArgs e)
        {
            if (!await ResizeGroupNo_Edit())
            {
                ResizeDashView.IsVisible = true;
                ResizeDashLink.LineSeparator.IsVisible = false;
                ResizeGroupNoEntry.Focus();
                return;
            }
            SetResizeButton();
        }

        /// <summary>
        /// The value is cast to int, so "2.7" becomes 2. A blank entry gives 0. Any negative result
        /// fails, including the -999 parse failure and a typed negative number, and a typed
        /// negative number gets no alert from this method.
        /// </summary>
        private async Task<bool> ResizeGroupNo_Edit()
        {
            int NumValue;
            NumValue = (int)await EditNumeric(ResizeGroupNoEntry, Base.Dash_Customize_ResizeGroup);
            if (NumValue < 0)
                return false;
            ResizeGroupNoEntry.Text = NumValue.ToString();
            ResizeGroupNo = NumValue;
            return true;
        }

        private async void ResizeFactorEntry_Completed(object sender, EventArgs e)
        {
            if (!await ResizeFactor_Edit())
            {
                ResizeDashView.IsVisible = true;
                ResizeDashLink.LineSeparator.IsVisible = false;
                ResizeFactorEntry.Focus();
            }
        }

        /// <summary>
        /// A blank resize factor defaults to 1. The entry is rewritten from the parsed value, so
        /// "0.50" shows as 0.5. Negative values fail. Zero is rejected with its own alert, because
        /// it would scale the dash to nothing.
        /// </summary>
        private async Task<bool> ResizeFactor_Edit()
        {
            double NumValue;

            if (ResizeFactorEntry.Text.Trim() == "")
            {
                ResizeFactorEntry.Text = "1";
            }
            NumValue = await EditNumeric(ResizeFactorEntry, Base.Dash_Customize_ResizeFactor);
            if (NumValue < 0)
                return false;
            ResizeFactorEntry.Text = NumValue.ToString();
            if (NumValue == 0)
            {
                await ShowEditAlert(Base.Dash_Customize_ResizeFactor, Base.Dash_Customize_ResizeZero);
                return false;
            }

            ResizeFactor = NumValue;
            // Resizing is enabled only when there are gauges to resize.
            ResizeButton.IsEnabled = GaugesExists;

            return true;
        }
    }
}
