/*
 * A settings page built from XAML that shows stored preferences and writes the user's changes back
 * to AppData.Storage.Data or App.Settings.Data. The constructor builds the rows once through
 * InitializeComponents, and OnResume fills the check boxes through DisplayData. Each check box
 * handler flips its own box and copies the new state into the matching setting. Text entries are
 * checked by the *_Edit methods, which run from the Completed handlers and from EditPage when the
 * page disappears or the back button is pressed. Some changes are sent through
 * HomeBase.CommMessaging, and UserName and Password hold the last credentials sent so that
 * UpdateSecurity sends only when they differ.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using System.Net.Mail;
using DalleLor;

namespace FennoVan
{
    public partial class Settings1 : SettingsPage
    {
        /// <summary>
        /// Check box fields stay null until InitializeComponents creates them with
        /// ControlsBase.GetCheckBoxRight inside their XAML layouts. MetricCheckBox being non-null
        /// also marks that the rows have already been built.
        /// </summary>
        CheckBox MetricCheckBox;
        CheckBox AppBrightnessCheckBox;
        CheckBox DoNotShowEULACheckBox;
        CheckBox DoNotShowDemoCheckBox;
        CheckBox DoNotShowLogoCheckBox;
        CheckBox ShowFaultsOnStartupCheckBox;
        CheckBox IgnoreInfoFaultsCheckBox;
        CheckBox AutoEmailFaultsCheckBox;
        CheckBox IgnoreFaultNoticesCheckBox;
        CheckBox KeepDataOnExitCheckBox;
        CheckBox IgnoreGPSCheckBox;
        CheckBox ForcePortraitCheckBox;
        CheckBox ConnectToLastCheckBox;
        CheckBox SleepModeCheckBox;
        CheckBox PerformanceCheckBox;
        CheckBox IgnoreDEFCheckBox;
        CheckBox GaseousFuelCheckBox;
        CheckBox ResetFactorySettingsCheckBox;
        /// <summary>
        /// Row links either open an inline editor, focus a picker or push another settings page.
        /// For time zone, language and theme, Text.Text shows the name of the current picker
        /// choice.
        /// </summary>
        PageLink DealerOrderLink;
        PageLink FuelTanksLink;
        PageLink EmailAddressLink;
        PageLink TimeZoneLink;
        PageLink OdometerOffsetLink;
        PageLink FuelUsedOffsetLink;
        PageLink LedBrightnessLink;
        PageLink SecurityLink;
        PageLink LanguageLink;
        PageLink ThemeLink;
        PageLink SystemLink;

        //***** Overrides *****
        protected internal override void InitializeComponents()
        {
            // The base initialisation and the nav bar run on every call, ahead of the build-once
            // guard below.
            base.InitializeComponents(this, App.Pages.Settings);
            ShowNavBar(NavLayout);

            // MetricCheckBox is only assigned further down in this method, so a second call stops
            // here. Without this guard the picker items would be added again and each picker would
            // list every entry twice.
            if (MetricCheckBox != null)
                return;

            // Set parameter attributes
            ControlsBase.SetRowHeader(SettingsTitle, Language.Base.Settings_GeneralTitle, TextSizes.TextBody);
            // The security user name and password rows get their titles here. Their entries are
            // filled at the end of this method.
            ControlsBase.SetRowTitle(SecurityNameTitle, Language.Base.Settings_SecurityUserName, TextSizes.TextToast);
            ControlsBase.SetRowTitle(SecurityPasswordTitle, Language.Base.Settings_SecurityPassword, TextSizes.TextToast);

            // Each call builds a titled check box with a description inside the given layout. The
            // *_Checked handlers below react to taps and set IsChecked themselves.
            MetricCheckBox = ControlsBase.GetCheckBoxRight(MetricLayout, Language.Base.Settings_Metric, Language.Base.Settings_MetricText, TextSizes.TextToast);
            AppBrightnessCheckBox = ControlsBase.GetCheckBoxRight(AppBrightnessLayout, Language.Base.Settings_AppBrightness, Language.Base.Settings_AppBrightnessText, TextSizes.TextToast);
            DoNotShowEULACheckBox = ControlsBase.GetCheckBoxRight(DoNotShowEULALayout, Language.Base.Settings_ShowEULA, Language.Base.Settings_ShowEULAText, TextSizes.TextToast);
            DoNotShowDemoCheckBox = ControlsBase.GetCheckBoxRight(DoNotShowDemoLayout, Language.Base.Settings_ShowDemo, Language.Base.Settings_ShowDemoText, TextSizes.TextToast);
            DoNotShowLogoCheckBox = ControlsBase.GetCheckBoxRight(DoNotShowLogoLayout, Language.Base.Settings_ShowLogo, Language.Base.Settings_ShowLogoText, TextSizes.TextToast);
            ShowFaultsOnStartupCheckBox = ControlsBase.GetCheckBoxRight(ShowFaultsOnStartupLayout, Language.Base.Settings_ShowFaults, Language.Base.Settings_ShowFaultsText, TextSizes.TextToast);
            IgnoreInfoFaultsCheckBox = ControlsBase.GetCheckBoxRight(IgnoreInfoFaultsLayout, Language.Base.Settings_ShowInfoFaults, Language.Base.Settings_ShowInfoFaultsText, TextSizes.TextToast);
            IgnoreFaultNoticesCheckBox = ControlsBase.GetCheckBoxRight(IgnoreFaultNoticesLayout, Language.Base.Settings_ShowFaultNotices, Language.Base.Settings_ShowFaultNoticesText, TextSizes.TextToast);
            AutoEmailFaultsCheckBox = ControlsBase.GetCheckBoxRight(AutoEmailFaultsLayout, Language.Base.Settings_AutoEmailFaults, Language.Base.Settings_AutoEmailFaultsText, TextSizes.TextToast);
            KeepDataOnExitCheckBox = ControlsBase.GetCheckBoxRight(KeepDataOnExitLayout, Language.Base.Settings_RememberTruck, Language.Base.Settings_RememberTruckText, TextSizes.TextToast);
            IgnoreGPSCheckBox = ControlsBase.GetCheckBoxRight(IgnoreGPSLayout, Language.Base.Settings_IgnoreGPS, Language.Base.Settings_IgnoreGPSText, TextSizes.TextToast);
            ForcePortraitCheckBox = ControlsBase.GetCheckBoxRight(ForcePortraitLayout, Language.Base.Settings_ForcePortrait, Language.Base.Settings_ForcePortraitText, TextSizes.TextToast);
            ConnectToLastCheckBox = ControlsBase.GetCheckBoxRight(ConnectToLastLayout, Language.Base.Settings_ConnectLast, Language.Base.Settings_ConnectLastText, TextSizes.TextToast);
            SleepModeCheckBox = ControlsBase.GetCheckBoxRight(SleepModeLayout, Language.Base.Settings_AllowSleep, Language.Base.Settings_AllowSleepText, TextSizes.TextToast);
            // Only the description text depends on this test. A 3.8-plus adapter or demo mode gets
            // Settings_PerformanceText, and anything else gets Settings_PerformanceText3_7.
            // Performance_Checked decides separately whether to send the mode.
            if (Adapter.IsFWVersion_3_8_Plus || App.IsDemoMode)
            {
                PerformanceCheckBox = ControlsBase.GetCheckBoxRight(PerformanceLayout, Language.Base.Settings_Performance, Language.Base.Settings_PerformanceText, TextSizes.TextToast);
            }
            else
            {
                PerformanceCheckBox = ControlsBase.GetCheckBoxRight(PerformanceLayout, Language.Base.Settings_Performance, Language.Base.Settings_PerformanceText3_7, TextSizes.TextToast);
            }         
            IgnoreDEFCheckBox = ControlsBase.GetCheckBoxRight(IgnoreDEFLayout, Language.Base.Settings_IgnoreDEF, Language.Base.Settings_IgnoreDEFText, TextSizes.TextToast);
            GaseousFuelCheckBox = ControlsBase.GetCheckBoxRight(GaseousFuelLayout, Language.Base.Settings_GaseousFuel, Language.Base.Settings_GaseousFuelText, TextSizes.TextToast);
            ResetFactorySettingsCheckBox = ControlsBase.GetCheckBoxRight(ResetFactorySettingsLayout, Language.Base.Settings_FactoryReset, Language.Base.Settings_FactoryResetText, TextSizes.TextToast);

            DealerOrderLink = ControlsBase.GetPageLink(DealerOrderLayout, Language.Base.Settings_DealerSearch, Language.Base.Settings_DealerSearchText, TextSizes.TextToast);
            FuelTanksLink = ControlsBase.GetPageLink(FuelTanksLayout, Language.Base.Settings_FuelTanks, Language.Base.Settings_FuelTanksText, TextSizes.TextToast);
            // The email row's description is two localized strings joined by a single space.
            EmailAddressLink = ControlsBase.GetPageLink(EmailAddressLayout, Language.Base.Settings_EmailAddress, Language.Base.Settings_EmailAddressText + " " + Language.Base.Alert_EmailAddress, TextSizes.TextToast);
            TimeZoneLink = ControlsBase.GetPageLink(TimeZoneLayout, Language.Base.Settings_TimeZone, Language.Base.Settings_TimeZoneText, TextSizes.TextToast);
            OdometerOffsetLink = ControlsBase.GetPageLink(OdometerOffsetLayout, Language.Base.Settings_OdometerOffset, Language.Base.Settings_OdometerOffsetText, TextSizes.TextToast);
            FuelUsedOffsetLink = ControlsBase.GetPageLink(FuelUsedOffsetLayout, Language.Base.Settings_FuelUsedOffset, Language.Base.Settings_FuelUsedOffsetText, TextSizes.TextToast);
            LedBrightnessLink = ControlsBase.GetPageLink(LedBrightnessLayout, Language.Base.Settings_LedBrightness, Language.Base.Settings_LedBrightnessText, TextSizes.TextToast);
            SecurityLink = ControlsBase.GetPageLink(SecurityLayout, Language.Base.Settings_Security, Language.Base.Settings_SecurityText, TextSizes.TextToast);
            LanguageLink = ControlsBase.GetPageLink(LanguageLayout, Language.Base.Settings_Language, Language.Base.Settings_LanguageText, TextSizes.TextToast);
            ThemeLink = ControlsBase.GetPageLink(ThemeLayout, Language.Base.Settings_Theme, Language.Base.Settings_ThemeText, TextSizes.TextToast);
            SystemLink = ControlsBase.GetPageLink(SystemLayout, Language.Base.Settings_System, Language.Base.Settings_SystemText, TextSizes.TextToast);

            // Entries start empty, with a keyboard type where one applies. The stored values are
            // copied in at the end of this method, after the pickers are built.
            ControlsBase.SetRowEntry(EmailAddressEntry, "", Keyboard.Email);
            ControlsBase.SetRowEntry(OdometerOffsetEntry, "", Keyboard.Numeric);
            ControlsBase.SetRowEntry(FuelUsedOffsetEntry, "", Keyboard.Numeric);
            ControlsBase.SetRowEntry(LedBrightnessEntry, "", Keyboard.Numeric);
            ControlsBase.SetRowEntry(SecurityNameEntry, "");
            ControlsBase.SetRowEntry(SecurityPasswordEntry, "");
            TimeZonePicker.Title = Language.Base.Settings_TimeZoneText;

            // Items are added in the same order as AppData.TimeZones, so a picker index is also an
            // index into that list. That index is what TimeZoneIndex stores.
            foreach (AppData.TimeZone tz in AppData.TimeZones)
                TimeZonePicker.Items.Add(tz.DisplayName);

            // Setting SelectedIndex from storage may raise TimeZone_SelectedIndexChanged. That
            // handler sees the stored index equal to the new one and returns early, so nothing is
            // written back.
            TimeZonePicker.SelectedIndex = AppData.Storage.Data.TimeZoneIndex;
            // The link label copies the display name of the selected time zone from the picker
            // items.
            TimeZoneLink.Text.Text = TimeZonePicker.Items[TimeZonePicker.SelectedIndex];

            LanguagePicker.Title = Language.Base.Settings_LanguageText;
            // The order English, French, Spanish must match the numeric values of Languages. The
            // index is cast to Languages here and in Language_SelectedIndexChanged, so language 1
            // selects item 1, French.
            LanguagePicker.Items.Add(Language.Base.Settings_LanguageEnglish);
            LanguagePicker.Items.Add(Language.Base.Settings_LanguageFrench);
            LanguagePicker.Items.Add(Language.Base.Settings_LanguageSpanish);
            LanguagePicker.SelectedIndex = (int)AppData.Storage.Data.Language;
            LanguageLink.Text.Text = LanguagePicker.Items[LanguagePicker.SelectedIndex];

            ThemePicker.Title = Language.Base.Settings_ThemeText;
            // The order Default, Small, Normal, Large, XLarge must match the numeric values of
            // ControlsBase.Themes, because the index is cast both ways in the same way as for
            // language.
            ThemePicker.Items.Add(Language.Base.Settings_ThemeDefault);
            ThemePicker.Items.Add(Language.Base.Settings_ThemeSmall);
            ThemePicker.Items.Add(Language.Base.Settings_ThemeNormal);
            ThemePicker.Items.Add(Language.Base.Settings_ThemeLarge);
            ThemePicker.Items.Add(Language.Base.Settings_ThemeXLarge);
            ThemePicker.SelectedIndex = (int)AppData.Storage.Data.Theme;
            ThemeLink.Text.Text = ThemePicker.Items[ThemePicker.SelectedIndex];

            // Entries are loaded from storage after the rows exist.
            EmailAddressEntry.Text = AppData.Storage.Data.EmailAddress;
            // float.ToString uses the current culture, and the float.TryParse calls with a null
            // provider in the _Edit methods also use it. The decimal separator therefore survives
            // a round trip, for example 12,5 on a comma culture.
            OdometerOffsetEntry.Text = AppData.Storage.Data.OdometerOffset.ToString();
            FuelUsedOffsetEntry.Text = AppData.Storage.Data.FuelUsedOffset.ToString();
            LedBrightnessEntry.Text = AppData.Storage.Data.LedBrightness.ToString();
            // Calling ToString on a string returns the same text, so these two lines copy the
            // stored credentials into their entries.
            SecurityNameEntry.Text = AppData.Storage.Data.UserName.ToString();
            SecurityPasswordEntry.Text = AppData.Storage.Data.Password.ToString();
        }
        //****************************************************************************
        protected override void OnAppearing()
        {
            // The base handler runs before the navigation stack is trimmed.
            base.OnAppearing();

            // If application returns from another application (go back),
            // we need to remove the intermediate pages from the navigation stack
            try
            {
                // The loop keeps removing the page just below the top while more than two pages
                // remain, and stops when that page matches the current page by its string form.
                while (Navigation.NavigationStack.Count > 2)
                {
                    // Pages are compared by the text of ToString, not by reference. Example: in a
                    // stack of four where the page at index 2 does not match, it is removed and
                    // the count drops to 3. The loop then checks index 1 and stops there if it
                    // matches, or when only two pages remain. Any exception from the stack is
                    // swallowed by the empty catch.
                    if (Navigation.NavigationStack[Navigation.NavigationStack.Count - 2].ToString() != AppBase.CurrentPage.ToString())
                        Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 2]);
                    else
                        break;
                }
            }
            catch { ; }
        }
        //****************************************************************************
        protected override void OnDisappearing()
        {
            // EditPage runs first so that text typed but never completed is checked and stored
            // when the page is hidden. Its result is ignored here: an entry that fails validation
            // is not stored, but the page still leaves.
            EditPage();

            base.OnDisappearing();

            // If returning from a another page, then remove the previous page from navigation stack
            try
            {
                // Only the first page whose type name matches AppBase.PreviousPage is removed. The
                // break right after RemovePage stops the foreach before it carries on over the
                // changed stack. Any exception is swallowed.
                foreach (Page p in Navigation.NavigationStack)
                {
                    if (p.GetType().ToString() == AppBase.PreviousPage.ToString())
                    {
                        Navigation.RemovePage(p);
                        break;
                    }
                }
            }
            catch { ; }
        }
        //****************************************************************************
        protected override bool OnBackButtonPressed()
        {
            // First, edit any page parameters and validate
            if (!EditPage())
                return true;

            // Returning true above tells Xamarin.Forms the back press was handled, which keeps the
            // user here with the alert. Returning false lets the default back navigation go ahead;
            // the base result is not used.
            base.OnBackButtonPressed();
            return false;
        }
        //****************************************************************************
        bool EditPage()
        {
            // First, edit any page parameters and validate
            if (!EmailAddress_Edit())
                return false;
            // Checks run in the order email, odometer, fuel used, LED brightness, security, and
            // the first failure stops the rest. Only one alert appears, and entries after the
            // failing one are not stored in that pass.
            if (!OdometerOffset_Edit())
                return false;
            if (!FuelUsedOffset_Edit())
                return false;
            if (!LedBrightness_Edit())
                return false;
            if (!Security_Edit())
                return false;
            // True only when every entry was accepted and stored.
            return true;
        }
        //****************************************************************************
        protected internal override void OnResume()
        {
            // On each resume the swipe-left target is set to this page and the check boxes are
            // refreshed from the stored settings.
            base.OnResume();

            OnGestureDetector.SwipeLeft = GesturesBase.SwipesLeft.Settings1;
            // In this file DisplayData is called only from here, so the check boxes are refreshed
            // on resume and not on OnAppearing.
            DisplayData();
        }
        
        /// <summary>
        /// ShowDemo and UpdateGUI only defer to the base page.
        /// </summary>
        protected internal override void ShowDemo()
        {
            base.ShowDemo();
        }
        //****************************************************************************
        protected internal override void UpdateGUI()
        {
            // No page-specific refresh happens here; DisplayData does that on resume.
            base.UpdateGUI();
        }
        //****************************************************************************
        void DisplayData()
        {
            // Update the display
            MetricCheckBox.IsChecked = AppData.Storage.Data.Metric;
            // Settings come from two stores, App.Settings.Data and AppData.Storage.Data. Each
            // *_Checked handler writes back to the same store its box is read from here.
            AppBrightnessCheckBox.IsChecked = App.Settings.Data.AppBrightness;
            DoNotShowEULACheckBox.IsChecked = App.Settings.Data.DoNotShowEULA;
            DoNotShowDemoCheckBox.IsChecked = App.Settings.Data.DoNotShowDemo;
            DoNotShowLogoCheckBox.IsChecked = App.Settings.Data.DoNotShowLogo;
            ShowFaultsOnStartupCheckBox.IsChecked = App.Settings.Data.ShowFaultsOnStartup;
            // This box is the inverse of its setting: checked means ShowInfoFaults is false.
            // IgnoreInfoFaults_Checked negates again when writing.
            IgnoreInfoFaultsCheckBox.IsChecked = !App.Settings.Data.ShowInfoFaults;
            IgnoreFaultNoticesCheckBox.IsChecked = App.Settings.Data.IgnoreFaultNotices;
            AutoEmailFaultsCheckBox.IsChecked = App.Settings.Data.AutoEmailFaults;
            // Also inverted: checked means ClearDataOnExit is false.
            KeepDataOnExitCheckBox.IsChecked = !App.Settings.Data.ClearDataOnExit;
            IgnoreGPSCheckBox.IsChecked = App.Settings.Data.IgnoreGPS;
            ForcePortraitCheckBox.IsChecked = App.Settings.Data.ForcePortrait;
            ConnectToLastCheckBox.IsChecked = AppData.Storage.Data.ConnectToLast;
            // The box is checked only for WakeOnApp, and any other SleepMode shows as unchecked.
            // SleepMode_Checked only ever writes WakeOnApp or NoSleep.
            SleepModeCheckBox.IsChecked = AppData.Storage.Data.SleepMode == SleepModes.WakeOnApp;
            IgnoreDEFCheckBox.IsChecked = AppData.Storage.Data.IgnoreDEF;
            GaseousFuelCheckBox.IsChecked = AppData.Storage.Data.UsesGaseousFuel;
            PerformanceCheckBox.IsChecked = AppData.Storage.Data.PerformanceMode;
            // App.ResetFactorySettings is an in-memory flag on App that
            // ResetFactorySettings_Checked sets. The box only mirrors it.
            ResetFactorySettingsCheckBox.IsChecked = App.ResetFactorySettings;

            // If secuirty is not available
            if (!Adapter.IsFWVersion_3_4_Plus && !App.IsDemoMode)
            {
                // The security row is hidden unless the adapter is 3.4-plus or demo mode is on.
                // Nothing here sets it visible again, so once hidden it stays hidden for the life
                // of this page object.
                SecurityLayout.IsVisible = false;
            }

            // Do not show the CAN related options when CAN data is ignored
            if (CANData.IgnoreCAN)
            {
                // Both CAN-related rows are shown or hidden again on every resume, following the
                // current CANData.IgnoreCAN.
                IgnoreDEFLayout.IsVisible = false;
                GaseousFuelLayout.IsVisible = false;
            }
            else
            {
                IgnoreDEFLayout.IsVisible = true;
                GaseousFuelLayout.IsVisible = true;
            }

            // Snapshot of the stored credentials. UpdateSecurity compares against it to decide
            // whether anything new needs sending.
            UserName = AppData.Storage.Data.UserName;
            Password = AppData.Storage.Data.Password;
        }
        //****************************************************************************
        bool EmailAddress_Edit()
        {
            // Stays true unless the address check below rejects the input.
            bool good = true;
            // Surrounding spaces are dropped before validation and before storing.
            string address = EmailAddressEntry.Text.Trim();

            // An empty entry falls back to the owner's address, which is used without the checks
            // below. If the owner's address is also empty, the else branch runs. MailAddress
            // throws on an empty string, so an empty entry with no owner address fails.
            if (address.Equals("") && !AppData.Owner.EmailAddress.Equals(""))
                address = AppData.Owner.EmailAddress;
            else
            {
                // Validate email address
                try
                {
                    // MailAddress throws on text it cannot parse, and the catch below turns that
                    // into a failed check.
                    MailAddress check = new MailAddress(address);

                    int ndx = check.Host.IndexOf(".");
                    if (ndx < 0 || ndx == check.Host.Length - 1)
                        good = false;
                }
                catch
                {
                    good = false;
                }
            }
                
            if (!good)
            {
                // On failure nothing is stored, and the caller keeps the editor open or blocks the
                // back press.
                global::Xamarin.Helper.ShowAlert(Language.Base.Settings_EmailAddress, Language.Base.Settings_EmailAddressError);
                return false;
            }

            // Restore the email address
            AppData.Storage.Data.EmailAddress = address;
            // The address counts as validated on every success, including the owner fallback.
            // AutoEmailFaults_Checked reads this flag before allowing auto email to be turned on.
            AppData.Storage.Data.EmailAddressValidated = true;
            return true;
        }
        //****************************************************************************
        bool OdometerOffset_Edit()
        {
            // A blank entry skips parsing, so the offset stays 0 and 0 is stored.
            float offset = 0;

            // The entry is trimmed only for the blank test. The parse accepts just a leading sign
            // and the culture's decimal point, so -12.5 passes while 1e3, a thousands separator or
            // surrounding spaces fail with the numeric alert.
            if (OdometerOffsetEntry.Text.Trim() != "" && !float.TryParse(OdometerOffsetEntry.Text, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, null, out offset))
            {
                global::Xamarin.Helper.ShowAlert(Language.Base.Settings_OdometerOffset, Language.Base.Settings_NumericError);
                return false;
            }

            // Save the Odometer Offset
            AppData.Storage.Data.OdometerOffset = offset;
            // The entry is rewritten in normalised form, so 007.50 becomes 7.5 and a blank entry
            // becomes 0.
            OdometerOffsetEntry.Text = offset.ToString();

            return true;
        }
        //****************************************************************************
        bool FuelUsedOffset_Edit()
        {
            // Works like the odometer offset: blank stores 0, and only a sign and a decimal point
            // are allowed.
            float offset = 0;

            if (FuelUsedOffsetEntry.Text.Trim() != "" && !float.TryParse(FuelUsedOffsetEntry.Text, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, null, out offset))
            {
                global::Xamarin.Helper.ShowAlert(Language.Base.Settings_FuelUsedOffset, Language.Base.Settings_NumericError);
                return false;
            }

            // Save the Fuel Used Offset
            AppData.Storage.Data.FuelUsedOffset = offset;
            // The stored value is written back into the entry, so the shown text always matches
            // what was saved.
            FuelUsedOffsetEntry.Text = offset.ToString();

            return true;
        }
        //****************************************************************************
        bool LedBrightness_Edit()
        {
            byte value;

            // Prefixing "0" makes an empty entry parse as 0, which then fails the range test with
            // the brightness alert rather than the numeric one. Examples: 50 parses as 50; 300
            // overflows a byte and fails parsing; -5 becomes 0-5 and fails parsing.
            if (!byte.TryParse("0" + LedBrightnessEntry.Text, out value))
            {
                global::Xamarin.Helper.ShowAlert(Language.Base.Settings_LedBrightness, Language.Base.Settings_NumericError);
                return false;
            }

            // Accepted range is 1 to 100 inclusive; 0 and values from 101 to 255 get the range
            // alert.
            if (value < 1 || value > 100)
            {
                global::Xamarin.Helper.ShowAlert(Language.Base.Settings_LedBrightness, Language.Base.Settings_LedBrightnessError);
                return false;
            }

            // The value is stored first and sent only while connected. When offline it is just
            // stored.
            AppData.Storage.Data.LedBrightness = value;
            // Set and save display brightness
            if (AppBase.IsConnected)
                HomeBase.CommMessaging.SendLedBrightness();

            // The entry shows the parsed value, so 050 becomes 50.
            LedBrightnessEntry.Text = value.ToString();
            return true;
        }
        //****************************************************************************
        bool Security_Edit()
        {
            bool PasswordChanged = false;
            // Both fields are trimmed before the length limits are applied and before they are
            // stored.
            string useraname = SecurityNameEntry.Text.Trim();
            string password = SecurityPasswordEntry.Text.Trim();

            // The limits are 20 characters for the name and 12 for the password after trimming.
            // Both checks run before either field is stored, so an invalid password leaves a new
            // name unstored as well.
            if (useraname.Length > 20)
            {
                global::Xamarin.Helper.ShowAlert(Language.Base.Settings_Security, Language.Base.Settings_SecurityNameError);
                return false;
            }

            if (password.Length > 12)
            {
                global::Xamarin.Helper.ShowAlert(Language.Base.Settings_Security, Language.Base.Settings_SecurityPasswordError);
                return false;
            }

            // Each field that differs from storage is stored. A change to either one sets
            // PasswordChanged.
            if (!AppData.Storage.Data.UserName.Equals(useraname))
            {
                AppData.Storage.Data.UserName = useraname;
                PasswordChanged = true;
            }
            if (!AppData.Storage.Data.Password.Equals(password))
            {
                AppData.Storage.Data.Password = password;
                PasswordChanged = true;
            }

            // UpdateSecurity runs only after a stored credential changed, and it then compares
            // against its own last-sent snapshot.
            if (PasswordChanged)
                UpdateSecurity();

            return true;
        }
        //****************************************************************************
        void Metric_Checked(object sender, EventArgs e)
        {
            // Each toggle handler hides the picker views, flips the box itself and stores the new
            // state. After the call the setting always equals the box.
            ClearIOSPickers();
            MetricCheckBox.IsChecked = !MetricCheckBox.IsChecked;
            AppData.Storage.Data.Metric = MetricCheckBox.IsChecked;
        }
        //****************************************************************************
        void AppBrightness_Checked(object sender, EventArgs e)
        {
            ClearIOSPickers();
            AppBrightnessCheckBox.IsChecked = !AppBrightnessCheckBox.IsChecked;
            App.Settings.Data.AppBrightness = AppBrightnessCheckBox.IsChecked;
            // Turning this on calls SetBrightnessMode(true); turning it off restores the
            // brightness mode and also resets the activity brightness.
            if (App.Settings.Data.AppBrightness)
                DeviceHelper.SetBrightnessMode(true);
            else
            {
                DeviceHelper.RestoreBrightnessMode();
                DeviceHelper.SetActivityBrightness(-1);   // Restore phone brightness
            }
        }
        //****************************************************************************
        void DoNotShowEULA_Checked(object sender, EventArgs e)
        {
            ClearIOSPickers();
            DoNotShowEULACheckBox.IsChecked = !DoNotShowEULACheckBox.IsChecked;
            App.Settings.Data.DoNotShowEULA = DoNotShowEULACheckBox.IsChecked;
        }
        //****************************************************************************
        void DoNotShowDemo_Checked(object sender, EventArgs e)
        {
            ClearIOSPickers();
            DoNotShowDemoCheckBox.IsChecked = !DoNotShowDemoCheckBox.IsChecked;
            App.Settings.Data.DoNotShowDemo = DoNotShowDemoCheckBox.IsChecked;
        }
        //****************************************************************************
        void DoNotShowLogo_Checked(object sender, EventArgs e)
        {
            ClearIOSPickers();
            DoNotShowLogoCheckBox.IsChecked = !DoNotShowLogoCheckBox.IsChecked;
            App.Settings.Data.DoNotShowLogo = DoNotShowLogoCheckBox.IsChecked;
        }
        //****************************************************************************
        void ShowFaultsOnStartup_Checked(object sender, EventArgs e)
        {
            ClearIOSPickers();
            ShowFaultsOnStartupCheckBox.IsChecked = !ShowFaultsOnStartupCheckBox.IsChecked;
            App.Settings.Data.ShowFaultsOnStartup = ShowFaultsOnStartupCheckBox.IsChecked;
        }
        //****************************************************************************
        void IgnoreInfoFaults_Checked(object sender, EventArgs e)
        {
            ClearIOSPickers();
            IgnoreInfoFaultsCheckBox.IsChecked = !IgnoreInfoFaultsCheckBox.IsChecked;
            // Inverted store: checking "ignore" sets ShowInfoFaults to false.
            App.Settings.Data.ShowInfoFaults = !IgnoreInfoFaultsCheckBox.IsChecked;
        }
        //****************************************************************************
        void IgnoreFaultNotices_Checked(object sender, EventArgs e)
        {
            ClearIOSPickers();
            IgnoreFaultNoticesCheckBox.IsChecked = !IgnoreFaultNoticesCheckBox.IsChecked;
            App.Settings.Data.IgnoreFaultNotices = IgnoreFaultNoticesCheckBox.IsChecked;
        }
        //****************************************************************************
        void AutoEmailFaults_Checked(object sender, EventArgs e)
        {
            // The box is unchecked here, meaning the user is turning it on, and no address has
            // passed EmailAddress_Edit yet. The box stays off, an alert shows only if
            // GetValidationMessage returns text, and the pickers are left as they are. Turning the
            // box off is always allowed.
            if (!AutoEmailFaultsCheckBox.IsChecked && !AppData.Storage.Data.EmailAddressValidated)
            {
                AutoEmailFaultsCheckBox.IsChecked = false;
                var msg = Email.GetValidationMessage();
                if (msg != "")
                    AppBase.Alert.ShowAlert(msg);
                return;
            }

            ClearIOSPickers();
            AutoEmailFaultsCheckBox.IsChecked = !AutoEmailFaultsCheckBox.IsChecked;
            // The fault count is reset on every allowed toggle, both on and off.
            App.Settings.Data.AutoEmailFaultCount = 0;
            App.Settings.Data.AutoEmailFaults = AutoEmailFaultsCheckBox.IsChecked;
        }
        //****************************************************************************
        void KeepDataOnExit_Checked(object sender, EventArgs e)
        {
            ClearIOSPickers();
            KeepDataOnExitCheckBox.IsChecked = !KeepDataOnExitCheckBox.IsChecked;
            // Inverted store: keeping data means ClearDataOnExit is false.
            App.Settings.Data.ClearDataOnExit = !KeepDataOnExitCheckBox.IsChecked;
        }
        //****************************************************************************
        void IgnoreGPS_Checked(object sender, EventArgs e)
        {
            ClearIOSPickers();
            IgnoreGPSCheckBox.IsChecked = !IgnoreGPSCheckBox.IsChecked;
            App.Settings.Data.IgnoreGPS = IgnoreGPSCheckBox.IsChecked;
        }
        //****************************************************************************
        void ForcePortrait_Checked(object sender, EventArgs e)
        {
            ClearIOSPickers();
            ForcePortraitCheckBox.IsChecked = !ForcePortraitCheckBox.IsChecked;
            App.Settings.Data.ForcePortrait = ForcePortraitCheckBox.IsChecked;
        }
        //****************************************************************************
        void ConnectToLast_Checked(object sender, EventArgs e)
        {
            ClearIOSPickers();
            ConnectToLastCheckBox.IsChecked = !ConnectToLastCheckBox.IsChecked;
            AppData.Storage.Data.ConnectToLast = ConnectToLastCheckBox.IsChecked;
        }
        //****************************************************************************
        void SleepMode_Checked(object sender, EventArgs e)
        {
            ClearIOSPickers();
            SleepModeCheckBox.IsChecked = !SleepModeCheckBox.IsChecked;
            // Checked maps to WakeOnApp and unchecked maps to NoSleep.
            if (SleepModeCheckBox.IsChecked)
                AppData.Storage.Data.SleepMode = SleepModes.WakeOnApp;
            else
                AppData.Storage.Data.SleepMode = SleepModes.NoSleep;

            // The new sleep mode is sent only while connected; otherwise it is just stored.
            if (AppBase.IsConnected)
                HomeBase.CommMessaging.SendSleepMode();
        }
        //****************************************************************************
        void Performance_Checked(object sender, EventArgs e)
        {
            ClearIOSPickers();
            PerformanceCheckBox.IsChecked = !PerformanceCheckBox.IsChecked;
            AppData.Storage.Data.PerformanceMode = PerformanceCheckBox.IsChecked;
            // Unlike sleep mode, sending depends on the adapter being 3.8-plus rather than on
            // AppBase.IsConnected.
            if (Adapter.IsFWVersion_3_8_Plus)
                HomeBase.CommMessaging.SendPerformanceMode();
        }
        //****************************************************************************
        void IgnoreDEF_Checked(object sender, EventArgs e)
        {
            ClearIOSPickers();
            IgnoreDEFCheckBox.IsChecked = !IgnoreDEFCheckBox.IsChecked;
            AppData.Storage.Data.IgnoreDEF = IgnoreDEFCheckBox.IsChecked;
        }
        //****************************************************************************
        void GaseousFuel_Checked(object sender, EventArgs e)
        {
            ClearIOSPickers();
            GaseousFuelCheckBox.IsChecked = !GaseousFuelCheckBox.IsChecked;
            AppData.Storage.Data.UsesGaseousFuel = GaseousFuelCheckBox.IsChecked;
        }
        //****************************************************************************
        void ResetFactorySettings_Checked(object sender, EventArgs e)
        {
            ClearIOSPickers();
            ResetFactorySettingsCheckBox.IsChecked = !ResetFactorySettingsCheckBox.IsChecked;
            // Only the App flag changes here; this handler performs no reset itself.
            App.ResetFactorySettings = ResetFactorySettingsCheckBox.IsChecked;
        }
        //****************************************************************************
        void EmailAddress_Clicked(object sender, EventArgs e)
        {
            ClearIOSPickers();
            // Taps are ignored unless AppBase.CurrentPage is this instance. The pickers are
            // already hidden before this check.
            if (AppBase.CurrentPage != this)
                return;
            // The editor and the link's separator are toggled in opposite states. Opening focuses
            // the entry, and closing runs the same validation as the keyboard's Completed.
            EmailAddressView.IsVisible = !EmailAddressView.IsVisible;
            EmailAddressLink.LineSeparator.IsVisible = !EmailAddressLink.LineSeparator.IsVisible;

            if (EmailAddressView.IsVisible)
                EmailAddressEntry.Focus();
            else
            {
                // If validation fails, EmailAddress_Completed reopens the editor, so a tap cannot
                // close it while the address is invalid.
                EmailAddress_Completed(sender, e);
            }
        }
        //****************************************************************************
        void EmailAddress_Completed(object sender, EventArgs e)
        {
            // Check for a valid email address
            if (!EmailAddress_Edit())
            {
                // On failure the editor is forced open, whatever the toggle just did, and the
                // separator is hidden to match.
                EmailAddressView.IsVisible = true;
                EmailAddressLink.LineSeparator.IsVisible = false;
                EmailAddressEntry.Focus();
            }
            else
            {
                // On success the editor closes and the separator returns.
                EmailAddressView.IsVisible = false;
                EmailAddressLink.LineSeparator.IsVisible = true;

                // Hide the keyboard and remove text cursor
                DeviceHelper.HideKeyboard();
            }
        }
        //****************************************************************************
        void TimeZone_Clicked(object sender, EventArgs e)
        {
            // Unlike the editor rows, the picker rows do not call ClearIOSPickers; focusing the
            // picker is enough to show it.
            if (AppBase.CurrentPage != this)
                return;
            TimeZonePicker.Focus();
        }
        //****************************************************************************
        void TimeZone_SelectedIndexChanged(object sender, EventArgs e)
        {
            int index = TimeZonePicker.SelectedIndex;
            // An unchanged index returns early. This covers the event raised when
            // InitializeComponents sets SelectedIndex to the stored value.
            if (AppData.Storage.Data.TimeZoneIndex == index)
                return;
                                    
            AppData.Storage.Data.TimeZoneIndex = index;
            // The label is updated only after the new index is stored.
            TimeZoneLink.Text.Text = TimeZonePicker.Items[TimeZonePicker.SelectedIndex];
        }
        //****************************************************************************
        void OdometerOffset_Clicked(object sender, EventArgs e)
        {
            ClearIOSPickers();
            if (AppBase.CurrentPage != this)
                return;
            // Same open and close pattern as the email row, using the odometer editor.
            OdometerOffsetView.IsVisible = !OdometerOffsetView.IsVisible;
            OdometerOffsetLink.LineSeparator.IsVisible = !OdometerOffsetLink.LineSeparator.IsVisible;

            if (OdometerOffsetView.IsVisible)
                OdometerOffsetEntry.Focus();
            else
            {
                // Closing runs the same validation as the keyboard's Completed.
                OdometerOffset_Completed(sender, e);
            }
        }
        //****************************************************************************
        void OdometerOffset_Completed(object sender, EventArgs e)
        {
            // Check for a valid odometer offset
            if (!OdometerOffset_Edit())
            {
                // An invalid number keeps the editor open and focused, so the user can correct it
                // in place.
                OdometerOffsetView.IsVisible = true;
                OdometerOffsetLink.LineSeparator.IsVisible = false;
                OdometerOffsetEntry.Focus();
            }
            else
            {
                OdometerOffsetView.IsVisible = false;
                OdometerOffsetLink.LineSeparator.IsVisible = true;

                // Hide the keyboard and remove text cursor
                DeviceHelper.HideKeyboard();
            }
        }
        //****************************************************************************
        void FuelUsedOffset_Clicked(object sender, EventArgs e)
        {
            ClearIOSPickers();
            if (AppBase.CurrentPage != this)
                return;
            // Same open and close pattern, using the fuel-used editor.
            FuelUsedOffsetView.IsVisible = !FuelUsedOffsetView.IsVisible;
            FuelUsedOffsetLink.LineSeparator.IsVisible = !FuelUsedOffsetLink.LineSeparator.IsVisible;

            if (FuelUsedOffsetView.IsVisible)
                FuelUsedOffsetEntry.Focus();
            else
            {
                FuelUsedOffset_Completed(sender, e);
            }
        }
        //****************************************************************************
        void FuelUsedOffset_Completed(object sender, EventArgs e)
        {
            // Check for a valid fuel used offset
            if (!FuelUsedOffset_Edit())
            {
                // An invalid number keeps the editor open and focused.
                FuelUsedOffsetView.IsVisible = true;
                FuelUsedOffsetLink.LineSeparator.IsVisible = false;
                FuelUsedOffsetEntry.Focus();
            }
            else
            {
                FuelUsedOffsetView.IsVisible = false;
                FuelUsedOffsetLink.LineSeparator.IsVisible = true;

                // Hide the keyboard and remove text cursor
                DeviceHelper.HideKeyboard();
            }
        }
        //****************************************************************************
        void LedBrightness_Clicked(object sender, EventArgs e)
        {
            ClearIOSPickers();
            if (AppBase.CurrentPage != this)
                return;
            // Same open and close pattern, using the LED brightness editor.
            LedBrightnessView.IsVisible = !LedBrightnessView.IsVisible;
            LedBrightnessLink.LineSeparator.IsVisible = !LedBrightnessLink.LineSeparator.IsVisible;

            if (LedBrightnessView.IsVisible)
                LedBrightnessEntry.Focus();
            else
            {
                LedBrightness_Completed(sender, e);
            }
        }
        //****************************************************************************
        void LedBrightness_Completed(object sender, EventArgs e)
        {
            // Check for a valid LED brightness
            if (!LedBrightness_Edit())
            {
                // Both a numeric failure and an out-of-range failure keep the editor open and
                // focused.
                LedBrightnessView.IsVisible = true;
                LedBrightnessLink.LineSeparator.IsVisible = false;
                LedBrightnessEntry.Focus();
            }
            else
            {
                LedBrightnessView.IsVisible = false;
                LedBrightnessLink.LineSeparator.IsVisible = true;

                // Hide the keyboard and remove text cursor
                DeviceHelper.HideKeyboard();
            }
        }
        // ****************************************************************************
        void DealerOrder_Clicked(object sender, EventArgs e)
        {
            ClearIOSPickers();
            if (AppBase.CurrentPage != this)
                return;
            // A new Settings2 is pushed on each tap. PushAsync is not awaited, so this handler
            // returns before the navigation finishes.
            Navigation.PushAsync(new Settings2());
        }
        //****************************************************************************
        void FuelTanks_Clicked(object sender, EventArgs e)
        {
            ClearIOSPickers();
            if (AppBase.CurrentPage != this)
                return;
            // Pushes a new Settings3 in the same way.
            Navigation.PushAsync(new Settings3());
        }
        //****************************************************************************
        void Security_Clicked(object sender, EventArgs e)
        {
            ClearIOSPickers();
            if (AppBase.CurrentPage != this)
                return;
            // Opening the security editor focuses the name entry.
            SecurityView.IsVisible = !SecurityView.IsVisible;
            SecurityLink.LineSeparator.IsVisible = !SecurityLink.LineSeparator.IsVisible;

            if (SecurityView.IsVisible)
                SecurityNameEntry.Focus();
            else
            {
                Security_Completed(sender, e);
            }
        }
        //****************************************************************************
        void Security_Completed(object sender, EventArgs e)
        {
            // Check for valid security settings
            if (!Security_Edit())
            {
                // The name entry gets focus even when the password caused the failure.
                SecurityView.IsVisible = true;
                SecurityLink.LineSeparator.IsVisible = false;
                SecurityNameEntry.Focus();
            }
            else
            {
                SecurityView.IsVisible = false;
                SecurityLink.LineSeparator.IsVisible = true;

                // Hide the keyboard and remove text cursor
                DeviceHelper.HideKeyboard();
            }
        }
        //****************************************************************************
        void Language_Clicked(object sender, EventArgs e)
        {
            if (AppBase.CurrentPage != this)
                return;
            LanguagePicker.Focus();
        }
        //****************************************************************************
        void Language_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The index is cast to Languages, which depends on the picker item order set in
            // InitializeComponents.
            Languages language = (Languages)LanguagePicker.SelectedIndex;
            if (AppData.Storage.Data.Language == language)
                return;

            AppData.Storage.Data.Language = language;
            // SetLanguage runs first, so that Language.Base yields the new language's text for the
            // dealer "none" entry at slot 0 of DealerSearch.DealerNames.
            AppBase.SetLanguage();
            DealerSearch.DealerNames[0] = Language.Base.Settings_DealerOrderNone;
            // The flag is set for other code to read. The picker items here keep the names they
            // were given in InitializeComponents.
            AppBase.IsLanguageChanged = true;
            LanguageLink.Text.Text = LanguagePicker.Items[LanguagePicker.SelectedIndex];
        }
        //****************************************************************************
        void Theme_Clicked(object sender, EventArgs e)
        {
            if (AppBase.CurrentPage != this)
                return;
            ThemePicker.Focus();
        }
        //****************************************************************************
        void Theme_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The index is cast to ControlsBase.Themes, which depends on the order of the theme
            // items.
            ControlsBase.Themes theme = (ControlsBase.Themes)ThemePicker.SelectedIndex;
            if (AppData.Storage.Data.Theme == theme)
                return;

            AppData.Storage.Data.Theme = theme;
            // SetTheme runs right after the new theme is stored, and IsThemeChanged is set for
            // other code to read.
            AppBase.SetTheme();
            AppBase.IsThemeChanged = true;
            ThemeLink.Text.Text = ThemePicker.Items[ThemePicker.SelectedIndex];
        }
        //****************************************************************************
        void System_Clicked(object sender, EventArgs e)
        {
            // Pushes a new Settings4 in the same way as the other page links.
            ClearIOSPickers();
            if (AppBase.CurrentPage != this)
                return;
            Navigation.PushAsync(new Settings4());
        }
        //****************************************************************************
        void ClearIOSPickers()
        {
            // Hides the time zone, language and theme containers. Most row handlers call this
            // before acting, but the three picker row handlers do not.
            TimeZoneView.IsVisible = false;
            LanguageView.IsVisible = false;
            ThemeView.IsVisible = false;
        }
        //****************************************************************************
        /// <summary>
        /// Constructs the page
        /// </summary>
        public Settings1() : base()
        {
            // InitializeComponent must come first, because InitializeComponents reads the named
            // XAML elements it creates, such as the layouts and entries.
            InitializeComponent();
            InitializeComponents();
        }
        //****************************************************************************
        string UserName = "";
        /// <summary>
        /// Last credentials sent or loaded. They start empty until DisplayData copies the stored
        /// ones on resume.
        /// </summary>
        string Password = "";
        /// <summary>
        /// Sends the stored credentials only when they differ from the snapshot and a connection
        /// exists.
        /// </summary>
        void UpdateSecurity()
        {
            // If both stored values match the snapshot there is nothing new to send.
            if (UserName.Equals(AppData.Storage.Data.UserName) && Password.Equals(AppData.Storage.Data.Password))
                return;

            // While offline it returns without touching the snapshot, so a later call while
            // connected still sees the difference. DisplayData also resets the snapshot to the
            // stored values on each resume.
            if (!AppBase.IsConnected)
                return;

            // The snapshot is updated only after sending, and then matches the stored values until
            // the next change.
            HomeBase.CommMessaging.SendSecurity();
            UserName = AppData.Storage.Data.UserName;
            Password = AppData.Storage.Data.Password;
        }
    }
}
