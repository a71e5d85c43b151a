/*
 * A settings page for fuel and DEF tank capacities, the fuel economy distance, fuel-used offsets
 * and several fuel-related checkboxes. ShowPage builds each row from App.Settings.Data and
 * App.Vehicle. Text entries are validated and written back to App.Settings.Data either when an
 * entry is completed or, through EditPage, when the page disappears. Changing a capacity or a
 * calculation option clears the stored running fuel or DEF values and tells the user with an
 * alert. The checkboxes for fuel level volume and calculated fuel level depend on
 * App.Vehicle.FuelCapacity and are unchecked and hidden while it is zero.
 */
using DalleLor;
using System;
using System.Globalization;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FennoVan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FuelTanks : AsyncSettingsPage
    {
        /// <summary>
        /// Help text for the fuel economy distance row. ShowPage builds it by putting the default
        /// distance, the distance unit and a plural "s" in place of FuelEconDistanceToken.
        /// </summary>
        private string FuelEconDistanceText;

        /// <summary>
        /// Placeholder inside Settings_FuelEconDistanceText that ShowPage replaces with the default
        /// distance and its unit.
        /// </summary>
        private const string FuelEconDistanceToken = "#FuelEconDistance#";

        /// <summary>
        /// These row links are null until ShowPage assigns them. The click, completion and
        /// tank-type handlers all dereference their LineSeparator, so those handlers depend on
        /// ShowPage having run first.
        /// </summary>
        private PageLink FuelTankTypeLink;
        private PageLink DefCapacityLink;
        private PageLink PrimaryFuelCapacityLink;
        private PageLink SecondaryFuelCapacityLink;
        private PageLink FuelEconDistanceLink;
        private PageLink FuelUsedOffsetLink;

        /// <summary>
        /// These are created in ShowPage with their initial state taken from App.Settings.Data.
        /// Each _Checked handler flips its box and writes the new state back to the matching
        /// setting.
        /// </summary>
        private CheckBox CalculateDefUsedCheckBox;
        private CheckBox ShowFuelLevelVolumeCheckBox;
        private CheckBox CalculateFuelLevelCheckBox;
        private CheckBox CalculateFuelEconomyCheckBox;
        private CheckBox ConfirmFuelFillUpCheckBox;
        private CheckBox GaseousFuelCheckBox;

        public FuelTanks()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The page is only usable when the base start succeeds. After that, OnResume is reused so
        /// that start and resume apply the same fuel tank type visibility.
        /// </summary>
        public override async Task<bool> OnStart()
        {
            if (!await base.OnStart())
                return false;

            await OnResume();
            return true;
        }

        /// <summary>
        /// Leaving the page is what saves the text entries that the user never confirmed with
        /// Completed.
        /// </summary>
        public override async Task<bool> OnDisappearingAsync()
        {
            try
            {
                // The result of EditPage is not checked. A field that fails validation shows its
                // alert, and the base disappearing logic still runs afterwards.
                if (!App.IgnoreDisappearing(IsPageLoaded))
                    await EditPage();

                if (!await base.OnDisappearingAsync())
                    return false;

                return true;
            }
            catch (Exception Ex)
            {
                // Any exception from saving or from the base call is reported with the class id of
                // App.CurrentPage, and false is returned.
                await RaiseSystemError("OnDisappearingAsync - " + App.CurrentPage.ClassId, Ex);
                return false;
            }
        }

        /// <summary>
        /// The ContentPage argument is ignored and this page is passed to the base. Each row is
        /// then built from the current settings, and the capacity-dependent checkboxes are checked
        /// at the end.
        /// </summary>
        public override async Task ShowPage(ContentPage ContentPage)
        {
            await base.ShowPage(this);

            Controls.SetRowHeader(SettingsTitle, Language.Base.Settings_FuelDefTitle, TextSizes.TextBody);

            FuelTankTypeLink = Controls.GetPageLink(FuelTankTypeLayout, Language.Base.Settings_FuelTankType, Language.Base.Settings_FuelTankTypeText, TextSizes.TextSettings, false, false);
            DefCapacityLink = Controls.GetPageLink(DefCapacityLayout, Language.Base.Settings_DefCapacity, Language.Base.Settings_DefCapacityText, TextSizes.TextSettings, false, false);
            PrimaryFuelCapacityLink = Controls.GetPageLink(PrimaryFuelCapacityLayout, Language.Base.Settings_PrimaryFuelCapacity, Language.Base.Settings_PrimaryFuelCapacityText, TextSizes.TextSettings, false, false);
            SecondaryFuelCapacityLink = Controls.GetPageLink(SecondaryFuelCapacityLayout, Language.Base.Settings_SecondaryFuelCapacity, Language.Base.Settings_SecondaryFuelCapacityText, TextSizes.TextSettings, false, false);
            CalculateDefUsedCheckBox = Controls.GetCheckBoxRight(CalculateDefUsedLayout, App.Settings.Data.CalculateDefUsed, Language.Base.Settings_CalculateDefUsed, Language.Base.Settings_CalculateDefUsedText, TextSizes.TextSettings, false);
            // The description is left empty here because it needs the token substitution below. It
            // is filled in a few lines later through FuelEconDistanceLink.Text.
            FuelEconDistanceLink = Controls.GetPageLink(FuelEconDistanceLayout, Language.Base.Settings_FuelEconDistance, "", TextSizes.TextSettings, false, false);
            FuelEconDistanceEntry.SetProperties(KeyboardTypes.Numeric, TextSizes.TextSettings);
            FuelUsedOffsetLink = Controls.GetPageLink(FuelUsedOffsetLayout, Language.Base.Settings_FuelUsedOffset, Language.Base.Settings_FuelUsedOffsetText, TextSizes.TextSettings, false, false);
            Controls.SetRowTitle(FuelUsedOffsetTitle, Language.Base.Settings_FuelUsedOffsetTitle, TextSizes.TextSettings);
            // Both offset entries accept a minus sign because FuelUsedOffset_Edit and
            // FuelUsedOffsetPct_Edit parse with AllowLeadingSign.
            FuelUsedOffsetEntry.SetProperties(App.Settings.Data.FuelUsedOffset.ToString(), KeyboardTypes.NumericMinusSign, TextSizes.TextSettings);
            Controls.SetRowTitle(FuelUsedOffsetPctTitle, Language.Base.Settings_FuelUsedOffsetPctTitle, TextSizes.TextSettings);
            FuelUsedOffsetPctEntry.SetProperties(App.Settings.Data.FuelUsedOffsetPct.ToString(), KeyboardTypes.NumericMinusSign, TextSizes.TextSettings);

            // The default distance, the distance unit from Helper.GetUM and a literal "s" are
            // concatenated in that order and put in place of the token.
            FuelEconDistanceText = Language.Base.Settings_FuelEconDistanceText.Replace(FuelEconDistanceToken, App.Settings.FuelEconDistanceDefault + Helper.GetUM(UnitOfMeasures.Distance, true) +"s");
            FuelEconDistanceLink.Text.Text = FuelEconDistanceText;
            FuelEconDistanceEntry.Text = App.Settings.Data.FuelEconDistance.ToString();

            ShowFuelLevelVolumeCheckBox = Controls.GetCheckBoxRight(ShowFuelLevelVolumeLayout, App.Settings.Data.ShowFuelLevelVolume, Language.Base.Settings_ShowFuelLevelVolume, Language.Base.Settings_ShowFuelLevelVolumeText, TextSizes.TextSettings, false);
            CalculateFuelLevelCheckBox = Controls.GetCheckBoxRight(CalculateFuelLevelLayout, App.Settings.Data.CalculateFuelLevel, Language.Base.Settings_CalculateFuelLevel, Language.Base.Settings_CalculateFuelLevelText, TextSizes.TextSettings, false);
            CalculateFuelEconomyCheckBox = Controls.GetCheckBoxRight(CalculateFuelEconomyLayout, App.Settings.Data.CalculateFuelEconomy, Language.Base.Settings_CalculateFuelEconomy, Language.Base.Settings_CalculateFuelEconomyText, TextSizes.TextSettings, false);
            ConfirmFuelFillUpCheckBox = Controls.GetCheckBoxRight(ConfirmFuelFillUpLayout, App.Settings.Data.ConfirmFuelFillUp, Language.Base.Settings_ConfirmFuelFillUp, Language.Base.Settings_ConfirmFuelFillUpText, TextSizes.TextSettings, false);
            // Confirming a fill-up only applies when the fuel level is calculated, so the row
            // follows that setting. SetCalcFuelLevel keeps the two in step when the setting
            // changes.
            ConfirmFuelFillUpLayout.IsVisible = App.Settings.Data.CalculateFuelLevel;
            // The "#Vehicle#" placeholder in the description is replaced with the vehicle type in
            // lower case.
            GaseousFuelCheckBox = Controls.GetCheckBoxRight(GaseousFuelLayout, App.Settings.Data.UsesGaseousFuel, Language.Base.Settings_GaseousFuel, Language.Base.Settings_GaseousFuelText.Replace("#Vehicle#", App.VehicleType.ToLower()), TextSizes.TextSettings, false);
            // With a J1708-only adapter, gaseous fuel is forced off in both the checkbox and the
            // stored setting. The row's visibility is only switched on in the other case.
            if (Adapter.IsJ1708Only)
            {
                GaseousFuelCheckBox.IsChecked = false;
                App.Settings.Data.UsesGaseousFuel = false;
            }
            else
                GaseousFuelLayout.IsVisible = true;

            // When DEF is ignored, the DEF-used checkbox and the DEF capacity row are hidden, and
            // DefCapacity_Edit skips them.
            CalculateDefUsedLayout.IsVisible = !App.IgnoreDEF;
            DefCapacityEntry.KeyboardType = KeyboardTypes.Numeric;
            PrimaryFuelCapacityEntry.KeyboardType = KeyboardTypes.Numeric;
            SecondaryFuelCapacityEntry.KeyboardType = KeyboardTypes.Numeric;
            DefCapacityLayout.IsVisible = !App.IgnoreDEF;

            if (!App.IgnoreDEF)
            {
                float DefCap = App.Vehicle.DefCapacity;

                // -999 is the "no value" marker used for the fuel and DEF figures on this page. It
                // is shown as 0 so the entry never displays the marker.
                if (DefCap == -999f)
                    DefCap = 0;

                DefCapacityEntry.Text = Math.Round(DefCap, 2).ToString();
            }

            // The capacities are read from App.Vehicle. The _Edit methods compare and store
            // against App.Settings.Data.
            PrimaryFuelCapacityEntry.Text = Math.Round(App.Vehicle.PrimaryFuelCapacity, 2).ToString();
            SecondaryFuelCapacityEntry.Text = Math.Round(App.Vehicle.SecondaryFuelCapacity, 2).ToString();
            // The item order must match the FuelTankTypes values, because the index is cast to and
            // from the enum. Index 0 is Single, 1 is Dual and 2 is Different.
            Controls.SetRowPicker(FuelTankTypePicker, FuelTankTypeTitle, Language.Base.Settings_FuelTankTypeSelection);
            FuelTankTypePicker.Items.Add(Language.Base.Settings_FuelTankTypeSingle);
            FuelTankTypePicker.Items.Add(Language.Base.Settings_FuelTankTypeDual);
            FuelTankTypePicker.Items.Add(Language.Base.Settings_FuelTankTypeDifferent);
            FuelTankTypePicker.SelectedIndex = (int)App.Settings.Data.FuelTankType;

            // These calls hide and clear the level volume and calculated level options when
            // App.Vehicle.FuelCapacity is 0.
            await CheckShowLevelVolume();
            await CheckCalcFuelLevel();
        }

        /// <summary>
        /// The caller's IsMoreDataToConnect is ignored and the base is always told that no more
        /// data follows. Any base failure is passed on as false.
        /// </summary>
        public override async Task<bool> ConnectData(bool ForceMonitoring = false, bool ForceShowVehicleVIN = false, bool IsReconnectingData = false, bool IsMoreDataToConnect = true)
        {
            if (!await base.ConnectData(ForceMonitoring, ForceShowVehicleVIN, IsReconnectingData, IsMoreDataToConnect: false))
                return false;

            return true;
        }

        public override async Task OnResume()
        {
            await base.OnResume();
            CheckFuelTankType();
        }

        /// <summary>
        /// Single and Dual tanks take the secondary capacity from elsewhere: 0 for Single and the
        /// primary capacity for Dual. For those types, the secondary row, its editor and its
        /// separator are all hidden.
        /// </summary>
        private void CheckFuelTankType()
        {
            switch (App.Settings.Data.FuelTankType)
            {
                case FuelTankTypes.Single:
                case FuelTankTypes.Dual:
                    SecondaryFuelCapacityView.IsVisible = false;
                    SecondaryFuelCapacityLayout.IsVisible = false;
                    SecondaryFuelCapacityLink.LineSeparator.IsVisible = false;
                    break;

                // For Different, only the row and its separator are shown. The editor view keeps
                // its current visibility until the row is clicked.
                case FuelTankTypes.Different:
                    SecondaryFuelCapacityLayout.IsVisible = true;
                    SecondaryFuelCapacityLink.LineSeparator.IsVisible = true;
                    break;
            }
        }

        /// <summary>
        /// Clears the running DEF figures so that DEF use and economy start again from the next
        /// reading. It returns without an alert when both the previous level and the previous
        /// odometer already hold the -999 marker.
        /// </summary>
        private async Task ResetDefFuelData() // Used Code
        {
            if (App.Settings.Data.PrevDefLevel == -999f && App.Settings.Data.PrevDefOdometer == -999f)
                return;

            // The accumulated DEF used goes back to 0. The level, odometer and economy values
            // return to the -999 marker instead.
            App.Settings.Data.CalcDefUsed = 0;

            App.Settings.Data.LastDefLevel = -999f;
            App.Settings.Data.PrevDefLevel = -999f;
            App.Settings.Data.PrevDefOdometer = -999f;

            App.Settings.Data.LastDefEconomy = -999f;
            App.Settings.Data.CalcDefEconomy = -999f;

            await App.Alert.ShowAlert(Language.Base.Settings_FuelDefTitle, Language.Base.Settings_ResetDefFuelData);
        }

        /// <summary>
        /// Asks App.Vehicle to clear the last fuel figures and then tells the user. Nothing happens
        /// when both LastOdometer and LastTotalFuelUsed already hold the -999 marker.
        /// </summary>
        private async Task ResetLastFuelData() // Used Code
        {
            if (App.Settings.Data.LastOdometer == -999f && App.Settings.Data.LastTotalFuelUsed == -999f)
                return;

            App.Vehicle.ResetLastFuelData();
            string message = Language.Base.Settings_ResetLastFuelData;

            // When no vehicle is connected, extra text is appended to the alert message.
            if (!App.IsConnected)
                message += Language.Base.Settings_ResetLastFuelDataConnect;

            await App.Alert.ShowAlert(Language.Base.Settings_FuelDefTitle, message);
        }

        /// <summary>
        /// Saves the six text entries in a fixed order and stops at the first one that fails, so
        /// the fields after it are not saved. Primary is handled before secondary because a Dual
        /// tank copies the primary value into the secondary setting and entry. The secondary check
        /// then finds an equal value and does not reset fuel data a second time.
        /// </summary>
        private async Task<bool> EditPage() // Used Code
        {
            if (!await PrimaryFuelCapacity_Edit())
                return false;

            if (!await SecondaryFuelCapacity_Edit())
                return false;

            if (!await DefCapacity_Edit())
                return false;

            if (!await FuelEconDistance_Edit())
                return false;

            if (!await FuelUsedOffset_Edit())
                return false;

            if (!await FuelUsedOffsetPct_Edit())
                return false;

            return true;
        }

        /// <summary>
        /// Validates and saves the primary tank capacity. On failure it shows an alert and returns
        /// false. A changed value resets the last fuel data.
        /// </summary>
        private async Task<bool> PrimaryFuelCapacity_Edit() // Used Code
        {
            float PrimaryFuelCapacity;

            // The leading "0" turns an empty entry into "0", which the zero check then rejects. It
            // also makes a minus sign fail to parse: "-5" becomes "0-5" and gets the numeric
            // error. "25.5" becomes "025.5", which parses as 25.5.
            if (!float.TryParse("0" + PrimaryFuelCapacityEntry.Text.Trim(), out PrimaryFuelCapacity))
            {
                await App.Alert.ShowAlert(Language.Base.Settings_PrimaryFuelCapacity, Language.Base.Settings_NumericError);
                return false;
            }

            if (PrimaryFuelCapacity == 0)
            {
                await App.Alert.ShowAlert(Language.Base.Settings_PrimaryFuelCapacity, Language.Base.Settings_PrimaryFuelCapacityZero);
                return false;
            }

            // The value is rounded to two decimals before it is compared, so 40.004 and 40 count
            // as the same and do not reset fuel data.
            PrimaryFuelCapacity = (float)Math.Round(PrimaryFuelCapacity, 2);

            if (PrimaryFuelCapacity == App.Settings.Data.PrimaryFuelCapacity)
                return true;
            
            // The cast to short drops the fraction when the value is stored. For example, 25.75 is
            // saved as 25, while the entry below shows 25.75.
            App.Settings.Data.PrimaryFuelCapacity = (short)PrimaryFuelCapacity;

            // A Dual tank mirrors the primary capacity into the secondary setting and entry. That
            // way SecondaryFuelCapacity_Edit, which runs next in EditPage, finds no change.
            if (App.Settings.Data.FuelTankType == FuelTankTypes.Dual)
            {
                App.Settings.Data.SecondaryFuelCapacity = (short)PrimaryFuelCapacity;
                SecondaryFuelCapacityEntry.Text = App.Settings.Data.SecondaryFuelCapacity.ToString();
            }

            await ResetLastFuelData();
            PrimaryFuelCapacityEntry.Text = PrimaryFuelCapacity.ToString();
            return true;
        }

        /// <summary>
        /// Works like PrimaryFuelCapacity_Edit, except that zero is accepted. An empty entry parses
        /// as "0" and stores a secondary capacity of 0.
        /// </summary>
        private async Task<bool> SecondaryFuelCapacity_Edit() // Used Code
        {
            float SecondaryFuelCapacity;

            if (!float.TryParse("0" + SecondaryFuelCapacityEntry.Text.Trim(), out SecondaryFuelCapacity))
            {
                await App.Alert.ShowAlert(Language.Base.Settings_SecondaryFuelCapacity, Language.Base.Settings_NumericError);
                return false;
            }

            SecondaryFuelCapacity = (float)Math.Round(SecondaryFuelCapacity, 2);

            if (SecondaryFuelCapacity == App.Settings.Data.SecondaryFuelCapacity)
                return true;
            
            App.Settings.Data.SecondaryFuelCapacity = (short)SecondaryFuelCapacity;
            await ResetLastFuelData();
            SecondaryFuelCapacityEntry.Text = SecondaryFuelCapacity.ToString();
            return true;
        }

        /// <summary>
        /// The DEF capacity is skipped entirely when DEF is ignored. Unlike the fuel capacities, it
        /// is stored as a float with its two decimals kept, and a change resets the DEF figures
        /// rather than the fuel figures.
        /// </summary>
        private async Task<bool> DefCapacity_Edit() // Used Code
        {
            if (App.IgnoreDEF)
                return true;

            float DefCapacity;

            if (!float.TryParse("0" + DefCapacityEntry.Text.Trim(), out DefCapacity))
            {
                await App.Alert.ShowAlert(Language.Base.Settings_DefCapacity, Language.Base.Settings_NumericError);
                return false;
            }

            DefCapacity = (float)Math.Round(DefCapacity, 2);

            // An unchanged value returns early, so ResetDefFuelData and its alert only run on a
            // real change.
            if (DefCapacity == App.Settings.Data.DefCapacity)
                return true;
            
            App.Settings.Data.DefCapacity = DefCapacity;
            await ResetDefFuelData();
            DefCapacityEntry.Text = DefCapacity.ToString();
            return true;
        }

        /// <summary>
        /// An empty entry falls back to the default distance. Any other text must be a whole
        /// number, so "12.5" fails, while "-5" parses. The value is stored on every call, and no
        /// fuel data is reset.
        /// </summary>
        private async Task<bool> FuelEconDistance_Edit() // Used Code
        {
            int FuelEconDistance;

            if (FuelEconDistanceEntry.Text.Trim() == "")
                FuelEconDistance = App.Settings.FuelEconDistanceDefault;
            else
            {
                if (!int.TryParse(FuelEconDistanceEntry.Text.Trim(), out FuelEconDistance))
                {
                    await App.Alert.ShowAlert(Language.Base.Settings_FuelEconDistance, Language.Base.Settings_NumericError);
                    return false;
                }
            }

            App.Settings.Data.FuelEconDistance = FuelEconDistance;
            // The entry is rewritten in its parsed form. For example, " 050" becomes "50".
            FuelEconDistanceEntry.Text = FuelEconDistance.ToString();
            return true;
        }

        /// <summary>
        /// Always stores the parsed offset, even when it is unchanged, and never resets fuel data.
        /// Writing the entry back normalises the text; for example, "1.50" shows as "1.5".
        /// </summary>
        private async Task<bool> FuelUsedOffset_Edit() // Used Code
        {
            float FuelUsedOffset = 0;

            // An empty entry means no offset and stores 0. Only a leading sign, a decimal point and an exponent are
            // permitted as number styles, and the null provider means the current culture is used.
            if (FuelUsedOffsetEntry.Text.Trim() != "")
            {
                if (!float.TryParse(FuelUsedOffsetEntry.Text.Trim(), NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowExponent, null, out FuelUsedOffset))
                {
                    await App.Alert.ShowAlert(Language.Base.Settings_FuelUsedOffset + " " + Language.Base.Settings_FuelUsedOffsetTitle, Language.Base.Settings_NumericError);
                    return false;
                }
            }

            App.Settings.Data.FuelUsedOffset = FuelUsedOffset;
            FuelUsedOffsetEntry.Text = FuelUsedOffset.ToString();
            return true;
        }

        /// <summary>
        /// Uses the same parsing as FuelUsedOffset_Edit, plus a range check. An empty entry stores
        /// 0.
        /// </summary>
        private async Task<bool> FuelUsedOffsetPct_Edit() // Used Code
        {
            float FuelUsedOffsetPct = 0;

            if (FuelUsedOffsetPctEntry.Text.Trim() != "")
            {
                if (!float.TryParse(FuelUsedOffsetPctEntry.Text.Trim(), NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowExponent, null, out FuelUsedOffsetPct))
                {
                    await App.Alert.ShowAlert(Language.Base.Settings_FuelUsedOffset + " " + Language.Base.Settings_FuelUsedOffsetPctTitle, Language.Base.Settings_NumericError);
                    return false;
                }

                // The bounds are inclusive: -100 and 100 are accepted, while 100.5 gets the range
                // alert and is not stored.
                if (FuelUsedOffsetPct < -100 || FuelUsedOffsetPct > 100)
                {
                    await App.Alert.ShowAlert(Language.Base.Settings_FuelUsedOffset + " " + Language.Base.Settings_FuelUsedOffsetPctTitle, Language.Base.Settings_FuelUsedOffsetPctError);
                    return false;
                }
            }

            App.Settings.Data.FuelUsedOffsetPct = FuelUsedOffsetPct;
            FuelUsedOffsetPctEntry.Text = FuelUsedOffsetPct.ToString();
            return true;
        }

        /// <summary>
        /// The handler flips the box itself rather than reading a new state from the event, and
        /// then stores the result.
        /// </summary>
        private void ConfirmFuelFillUp_Checked(object sender, EventArgs e) // Used Code
        {
            ConfirmFuelFillUpCheckBox.IsChecked = !ConfirmFuelFillUpCheckBox.IsChecked;
            App.Settings.Data.ConfirmFuelFillUp = ConfirmFuelFillUpCheckBox.IsChecked;
        }

        private void GaseousFuel_Checked(object sender, EventArgs e) // Used Code
        {
            GaseousFuelCheckBox.IsChecked = !GaseousFuelCheckBox.IsChecked;
            App.Settings.Data.UsesGaseousFuel = GaseousFuelCheckBox.IsChecked;
        }

        /// <summary>
        /// async void, because it is an event handler. Any alert from SetShowLevelVolume is awaited
        /// inside it.
        /// </summary>
        private async void ShowFuelLevelVolume_Checked(object sender, EventArgs e) // Used Code
        {
            ShowFuelLevelVolumeCheckBox.IsChecked = !ShowFuelLevelVolumeCheckBox.IsChecked;
            await SetShowLevelVolume();
        }

        /// <summary>
        /// A fuel capacity of 0 means no volume can be shown, so the option is unchecked and
        /// hidden. SetShowLevelVolume runs in both branches so the setting always matches the box.
        /// </summary>
        private async Task CheckShowLevelVolume()
        {
            if (App.Vehicle.FuelCapacity == 0)
            {
                ShowFuelLevelVolumeCheckBox.IsChecked = false;
                ShowFuelLevelVolumeCheckBox.IsVisible = false;
            }
            else
                ShowFuelLevelVolumeCheckBox.IsVisible = true;

            await SetShowLevelVolume();
        }

        private async Task SetShowLevelVolume() // Used Code
        {
            App.Settings.Data.ShowFuelLevelVolume = ShowFuelLevelVolumeCheckBox.IsChecked;

            // The dashboard is only saved, and the user only told, when UpdateFuelVolumes returns
            // true.
            if (App.VehicleDash.UpdateFuelVolumes())
            {
                await App.VehicleDash.Save("Dash");
                await App.Alert.ShowAlert(Language.Base.Settings_ShowFuelLevelVolume, Language.Base.Settings_ShowFuelLevelVolumeChange);
            }
        }

        /// <summary>
        /// DEF figures are reset on every toggle, whether the box is turned on or off.
        /// </summary>
        private async void CalculateDefUsed_Checked(object sender, EventArgs e) // Used Code
        {
            CalculateDefUsedCheckBox.IsChecked = !CalculateDefUsedCheckBox.IsChecked;
            App.Settings.Data.CalculateDefUsed = CalculateDefUsedCheckBox.IsChecked;
            await ResetDefFuelData();
        }

        private async void CalculateFuelLevel_Checked(object sender, EventArgs e) // Used Code
        {
            CalculateFuelLevelCheckBox.IsChecked = !CalculateFuelLevelCheckBox.IsChecked;
            await SetCalcFuelLevel();
        }

        /// <summary>
        /// Unlike CheckShowLevelVolume, this calls SetCalcFuelLevel only when the capacity is 0. A
        /// non-zero capacity just shows the box and leaves the setting and fuel data alone.
        /// </summary>
        private async Task CheckCalcFuelLevel()
        {
            if (App.Vehicle.FuelCapacity == 0)
            {
                CalculateFuelLevelCheckBox.IsChecked = false;
                CalculateFuelLevelCheckBox.IsVisible = false;
                await SetCalcFuelLevel();
                return;
            }
            else
                CalculateFuelLevelCheckBox.IsVisible = true;
        }

        /// <summary>
        /// Stores the calculated fuel level option and keeps the confirm fill-up option tied to it.
        /// It then resets the last fuel data, which does nothing when no data is held.
        /// </summary>
        private async Task SetCalcFuelLevel() // Used Code
        {
            
            App.Settings.Data.CalculateFuelLevel = CalculateFuelLevelCheckBox.IsChecked;
            ConfirmFuelFillUpLayout.IsVisible = App.Settings.Data.CalculateFuelLevel;

            // Hiding the confirm row also clears its checkbox and stored setting. That way a
            // fill-up confirmation never stays on without a calculated fuel level.
            if (!ConfirmFuelFillUpLayout.IsVisible)
            {
                ConfirmFuelFillUpCheckBox.IsChecked = false;
                App.Settings.Data.ConfirmFuelFillUp = false;
            }

            await ResetLastFuelData();
        }

        /// <summary>
        /// Switching fuel economy calculation on or off starts the economy figures again from the
        /// next reading.
        /// </summary>
        private async void CalculateFuelEconomy_Checked(object sender, EventArgs e) // Used Code
        {
            CalculateFuelEconomyCheckBox.IsChecked = !CalculateFuelEconomyCheckBox.IsChecked;
            App.Settings.Data.CalculateFuelEconomy = CalculateFuelEconomyCheckBox.IsChecked;
            await ResetLastFuelData();
        }

        /// <summary>
        /// Taps are ignored unless this page is App.CurrentPage. The picker view and the separator
        /// toggle in opposite directions: while the picker is open, the separator is hidden.
        /// </summary>
        private void FuelTankType_Clicked(object sender, EventArgs e) // Used Code
        {
            if (App.CurrentPage.ClassId != ClassId)
                return;

            FuelTankTypeView.IsVisible = !FuelTankTypeView.IsVisible;
            FuelTankTypeLink.LineSeparator.IsVisible = !FuelTankTypeLink.LineSeparator.IsVisible;
            CheckFuelTankType();
        }

        /// <summary>
        /// The selected index is cast straight to FuelTankTypes, so it relies on the picker item
        /// order set in ShowPage. The picker is then collapsed, and the secondary capacity is
        /// derived for the new type.
        /// </summary>
        private async void FuelTankType_SelectedIndexChanged(object sender, EventArgs e)
        {
            App.Settings.Data.FuelTankType = (FuelTankTypes)FuelTankTypePicker.SelectedIndex;

            FuelTankTypeView.IsVisible = false;
            FuelTankTypeLink.LineSeparator.IsVisible = true;
            CheckFuelTankType();

            // Single stores a secondary capacity of 0, and Dual copies the primary capacity.
            // Different keeps whatever secondary value is already set. No fuel data is reset here.
            switch (App.Settings.Data.FuelTankType)
            {
                case FuelTankTypes.Single:
                    App.Settings.Data.SecondaryFuelCapacity = 0;
                    break;

                case FuelTankTypes.Dual:
                    App.Settings.Data.SecondaryFuelCapacity = App.Settings.Data.PrimaryFuelCapacity;
                    break;
            }

            // The secondary entry is refreshed, and the capacity-dependent checkboxes are
            // re-evaluated, because the tank type change may alter App.Vehicle.FuelCapacity.
            SecondaryFuelCapacityEntry.Text = App.Settings.Data.SecondaryFuelCapacity.ToString();
            await CheckShowLevelVolume();
            await CheckCalcFuelLevel();
        }

        /// <summary>
        /// Opens or closes the primary capacity editor. Closing only collapses the row and hides
        /// the keyboard. The value is saved by PrimaryFuelCapacityEntry_Completed or, later, by
        /// EditPage when the page disappears.
        /// </summary>
        private void PrimaryFuelCapacity_Clicked(object sender, EventArgs e) // Used Code
        {
            if (App.CurrentPage.ClassId != ClassId)
                return;

            PrimaryFuelCapacityView.IsVisible = !PrimaryFuelCapacityView.IsVisible;
            PrimaryFuelCapacityLink.LineSeparator.IsVisible = !PrimaryFuelCapacityLink.LineSeparator.IsVisible;

            if (PrimaryFuelCapacityView.IsVisible)
                PrimaryFuelCapacityEntry.Focus();
            else
                PrimaryFuelCapacity_Completed(sender, e);
        }

        /// <summary>
        /// Collapses the editor, restores the separator and hides the keyboard. It does not
        /// validate or save.
        /// </summary>
        private void PrimaryFuelCapacity_Completed(object sender, EventArgs e) // Used Code
        {
            PrimaryFuelCapacityView.IsVisible = false;
            PrimaryFuelCapacityLink.LineSeparator.IsVisible = true;
            DeviceHelper.HideKeyboard();
        }

        /// <summary>
        /// When validation fails, the editor is reopened and focused so the user can correct the
        /// value. On success, the checkboxes that depend on App.Vehicle.FuelCapacity are
        /// re-evaluated.
        /// </summary>
        private async void PrimaryFuelCapacityEntry_Completed(object sender, EventArgs e)
        {
            if (!await PrimaryFuelCapacity_Edit())
            {
                PrimaryFuelCapacityView.IsVisible = true;
                PrimaryFuelCapacityLink.LineSeparator.IsVisible = false;
                PrimaryFuelCapacityEntry.Focus();
                return;
            }

            await CheckShowLevelVolume();
            await CheckCalcFuelLevel();
        }

        /// <summary>
        /// Works like PrimaryFuelCapacity_Clicked for the secondary row. Closing collapses the row
        /// without saving.
        /// </summary>
        private void SecondaryFuelCapacity_Clicked(object sender, EventArgs e) // Used Code
        {
            if (App.CurrentPage.ClassId != ClassId)
                return;

            SecondaryFuelCapacityView.IsVisible = !SecondaryFuelCapacityView.IsVisible;
            SecondaryFuelCapacityLink.LineSeparator.IsVisible = !SecondaryFuelCapacityLink.LineSeparator.IsVisible;

            if (SecondaryFuelCapacityView.IsVisible)
                SecondaryFuelCapacityEntry.Focus();
            else
                SecondaryFuelCapacity_Completed(sender, e);
        }

        private void SecondaryFuelCapacity_Completed(object sender, EventArgs e) // Used Code
        {
            SecondaryFuelCapacityView.IsVisible = false;
            SecondaryFuelCapacityLink.LineSeparator.IsVisible = true;
            DeviceHelper.HideKeyboard();
        }

        /// <summary>
        /// Works like PrimaryFuelCapacityEntry_Completed. A valid secondary capacity also
        /// re-evaluates the capacity-dependent checkboxes.
        /// </summary>
        private async void SecondaryFuelCapacityEntry_Completed(object sender, EventArgs e)
        {
            if (!await SecondaryFuelCapacity_Edit())
            {
                SecondaryFuelCapacityView.IsVisible = true;
                SecondaryFuelCapacityLink.LineSeparator.IsVisible = false;
                SecondaryFuelCapacityEntry.Focus();
                return;
            }
            await CheckShowLevelVolume();
            await CheckCalcFuelLevel();
        }

        /// <summary>
        /// Toggles the DEF capacity editor. Closing does not save; DefCapacityEntry_Completed or
        /// EditPage does.
        /// </summary>
        private void DefCapacity_Clicked(object sender, EventArgs e) // Used Code
        {
            if (App.CurrentPage.ClassId != ClassId)
                return;

            DefCapacityView.IsVisible = !DefCapacityView.IsVisible;
            DefCapacityLink.LineSeparator.IsVisible = !DefCapacityLink.LineSeparator.IsVisible;

            if (DefCapacityView.IsVisible)
                DefCapacityEntry.Focus();
            else
                DefCapacity_Completed(sender, e);
        }

        private void DefCapacity_Completed(object sender, EventArgs e) // Used Code
        {
            DefCapacityView.IsVisible = false;
            DefCapacityLink.LineSeparator.IsVisible = true;
            DeviceHelper.HideKeyboard();
        }

        /// <summary>
        /// Only the failure path does anything extra here, because the DEF capacity has no
        /// dependent checkboxes on this page.
        /// </summary>
        private async void DefCapacityEntry_Completed(object sender, EventArgs e)
        {
            if (!await DefCapacity_Edit())
            {
                DefCapacityView.IsVisible = true;
                DefCapacityLink.LineSeparator.IsVisible = false;
                DefCapacityEntry.Focus();
            }
        }

        /// <summary>
        /// Toggles the fuel economy distance editor, and the close path only collapses the row.
        /// </summary>
        private void FuelEconDistance_Clicked(object sender, EventArgs e) // Used Code
        {
            if (App.CurrentPage.ClassId != ClassId)
                return;

            FuelEconDistanceView.IsVisible = !FuelEconDistanceView.IsVisible;
            FuelEconDistanceLink.LineSeparator.IsVisible = !FuelEconDistanceLink.LineSeparator.IsVisible;

            if (FuelEconDistanceView.IsVisible)
                FuelEconDistanceEntry.Focus();
            else
                FuelEconDistance_Completed(sender, e);
        }

        private void FuelEconDistance_Completed(object sender, EventArgs e) // Used Code
        {
            FuelEconDistanceView.IsVisible = false;
            FuelEconDistanceLink.LineSeparator.IsVisible = true;
            DeviceHelper.HideKeyboard();
        }

        /// <summary>
        /// When the value is not a whole number, the editor is reopened and focused. A valid value
        /// has already been stored by FuelEconDistance_Edit.
        /// </summary>
        private async void FuelEconDistanceEntry_Completed(object sender, EventArgs e)
        {
            if (!await FuelEconDistance_Edit())
            {
                FuelEconDistanceView.IsVisible = true;
                FuelEconDistanceLink.LineSeparator.IsVisible = false;
                FuelEconDistanceEntry.Focus();
            }
        }

        /// <summary>
        /// One row holds both the absolute and the percentage offset entries, and this toggles that
        /// row's view.
        /// </summary>
        private void FuelUsedOffset_Clicked(object sender, EventArgs e) // Used Code
        {
            if (App.CurrentPage.ClassId != ClassId)
                return;

            FuelUsedOffsetView.IsVisible = !FuelUsedOffsetView.IsVisible;
            FuelUsedOffsetLink.LineSeparator.IsVisible = !FuelUsedOffsetLink.LineSeparator.IsVisible;

            if (FuelUsedOffsetView.IsVisible)
                FuelUsedOffsetEntry.Focus();
            else
                FuelUsedOffset_Completed(sender, e);
        }

        private void FuelUsedOffset_Completed(object sender, EventArgs e) // Used Code
        {
            FuelUsedOffsetView.IsVisible = false;
            FuelUsedOffsetLink.LineSeparator.IsVisible = true;
            DeviceHelper.HideKeyboard();
        }

        private async void FuelUsedOffsetEntry_Completed(object sender, EventArgs e)
        {
            if (!await FuelUsedOffset_Edit())
            {
                FuelUsedOffsetView.IsVisible = true;
                FuelUsedOffsetLink.LineSeparator.IsVisible = false;
                FuelUsedOffsetEntry.Focus();
            }
        }

        /// <summary>
        /// The percentage entry lives in FuelUsedOffsetView, so a failure reopens that shared row
        /// and focuses the percentage entry.
        /// </summary>
        private async void FuelUsedOffsetPctEntry_Completed(object sender, EventArgs e)
        {
            if (!await FuelUsedOffsetPct_Edit())
            {
                FuelUsedOffsetView.IsVisible = true;
                FuelUsedOffsetLink.LineSeparator.IsVisible = false;
                FuelUsedOffsetPctEntry.Focus();
            }
        }
    }
}
