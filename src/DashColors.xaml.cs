/*
 * Lets the user edit the day and night color sets of the vehicle dash gauges. Each gauge element
 * (rim, name, value, borders, scale, label, tick, knob, needle, good, warning, value warning,
 * danger, background) shows its current color name and swatch, and tapping one opens a scrollable
 * picker built from AppColor.ColorNames. DisplayData loads the DayNight_* working names from the
 * Day_ or Night_ fields of App.VehicleDash according to IsDayColors. A picker tap writes the
 * chosen name into the working field and straight into the matching Day_ or Night_ field, and sets
 * ColorsChanged. Apply, Reset and Update buttons push, restore or spread those colors, and leaving
 * with ColorsChanged set asks whether to keep them.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace FennoVan
{
    public partial class DashColors : AsyncBasePage
    {
        /// <summary>
        /// Gauge element whose color is being edited, set by GaugeColors_Clicked and read by
        /// ColorPicker_Clicked(string) to pick the target row; while it is Default no switch case
        /// matches, so a picker tap changes nothing.
        /// </summary>
        AppColor.Colors SelectedColor = AppColor.Colors.Default;
        /// <summary>
        /// Enum value of the last tapped picker entry, derived from its position in the color name
        /// list.
        /// </summary>
        AppColor.Colors SelectedPicker = AppColor.Colors.Default;
        /// <summary>
        /// Gauge element row currently highlighted, kept so ClearColorLayout can restore its
        /// background before another row is highlighted; null when no row is highlighted.
        /// </summary>
        StackLayout PreviousColorLayout = null;
        /// <summary>
        /// Picker entry currently highlighted, kept so the next selection can reset it to the page
        /// background.
        /// </summary>
        StackLayout PreviousPickerLayout = null;
        /// <summary>
        /// True while the day set is being edited, false for the night set; it decides both which
        /// App.VehicleDash fields are loaded and which ones a picker choice writes to.
        /// </summary>
        bool IsDayColors = false;
        /// <summary>
        /// Set only when a picker choice differs from the current name, and cleared by ApplyColors
        /// or by discarding changes in CheckColorsChanged.
        /// </summary>
        bool ColorsChanged = false;

        /// <summary>
        /// Fraction of the screen height given to the picker scroll view; for a screen height of
        /// 800 the picker is asked for 400.
        /// </summary>
        const double HeightFactor = 0.5;

        /// <summary>
        /// Placeholder inside the localized CustomColors_DashGauge text that ShowPage replaces with
        /// CustomColors_Title.
        /// </summary>
        const string DashGaugeToken = "#DashGauge#";

        /// <summary>
        /// Hold the parameter that UpdateGauges is currently recoloring; after the loops they keep
        /// the last one processed.
        /// </summary>
        BfVehicleDash.TextParameter TextParameter;
        BfVehicleDash.GaugeParameter GaugeParameter;

        /// <summary>
        /// Backing flags for the two properties below, which keep them opposite: setting either one
        /// sets the other to its inverse, so after any assignment through a property exactly one is
        /// true, though both start false.
        /// </summary>
        bool _IsTextGauge = false;
        bool _IsCircularGauge = false;

        bool IsTextGauge
        {
            get => _IsTextGauge;
            set
            {
                _IsTextGauge = value;
                _IsCircularGauge = !_IsTextGauge;
            }
        }

        bool IsCircularGauge
        {
            get => _IsCircularGauge;
            set
            {
                _IsCircularGauge = value;
                _IsTextGauge = !_IsCircularGauge;
            }
        }

        /// <summary>
        /// Name of the color to highlight or apply: the element's current color when an element is
        /// tapped, the chosen color when a picker entry is tapped.
        /// </summary>
        string SelectedColorName = "";
        /// <summary>
        /// Working copy of the color names of the set now shown, filled by SetColorControls from
        /// the Day_ or Night_ fields; an empty string stands for AppColor.DefaultColor wherever it
        /// is read.
        /// </summary>
        string DayNight_RimColorName = "";
        string DayNight_NameColorName = "";
        string DayNight_ValueColorName = "";
        string DayNight_BordersColorName = "";
        string DayNight_ScaleColorName = "";
        string DayNight_LabelColorName = "";
        string DayNight_TickColorName = "";
        string DayNight_KnobColorName = "";
        string DayNight_NeedleColorName = "";
        string DayNight_GoodColorName = "";
        string DayNight_WarningColorName = "";
        string DayNight_ValueWarningColorName = "";
        string DayNight_DangerColorName = "";
        string DayNight_BackgroundColorName = "";

        /// <summary>
        /// Localized texts are read once when the page object is created, so a language change
        /// after construction does not reach these three strings.
        /// </summary>
        string CustomColors_Title = Language.Base.CustomColors_DashTitle;
        string CustomColors_ResetWarning = Language.Base.CustomColors_ResetDashWarning;
        string CustomColors_ApplySuccess = Language.Base.CustomColors_ApplyDashWarning;

        public DashColors()
        {
            InitializeComponent();
        }

        #region Public Methods

        //------------------------------------------------------------------------------------------
        public override async Task<bool> OnStart()
        {
            // A false result from the base start stops the page here without running OnResume.
            if (!await base.OnStart())
            {
                return false;
            }

            // Runs the resume path so the page state is the same on a first start as on a return.
            await OnResume();

            return true;
        }
        //------------------------------------------------------------------------------------------

        //------------------------------------------------------------------------------------------
        public override async Task<bool> OnDisappearingAsync()
        {
            try
            {
                // The unsaved-changes prompt is shown only when App.IgnoreDisappearing, given the
                // page's loaded state, does not tell the page to skip this disappearance.
                if (!App.IgnoreDisappearing(IsPageLoaded))
                {
                    // The answer is not used here; whether the user keeps or discards the changes,
                    // the base disappearing logic runs next.
                    await CheckColorsChanged();
                }

                if (!await base.OnDisappearingAsync())
                {
                    return false;
                }

                return true;
            }
            catch (Exception Exception)
            {
                // The report names the page that is current at the moment of failure, and the
                // method returns false instead of rethrowing.
                await RaiseSystemError($"DashColors OnDisappearingAsync - {App.CurrentPage.ClassId}", Exception);
                return false;
            }
 
        }
        //------------------------------------------------------------------------------------------

        //------------------------------------------------------------------------------------------
        public override async Task ShowPage(ContentPage ContentPage)
        {
            // The page always shows itself, whatever page is passed in.
            await base.ShowPage(this);

            // Builds the header by putting CustomColors_Title in place of the token in the gauge
            // text and appending the colors title.
            string Title = $"{Language.Base.CustomColors_DashGauge.Replace(DashGaugeToken, CustomColors_Title)}{Language.Base.CustomColors_ColorsTitle}";
            Controls.SetRowHeader(PageTitle, Title, TextSizes.TextBody);
            Controls.SetRowLabel(ColorText, "", TextSizes.TextBody, 1);

            Controls.SetRowLabel(ColorTitle, Language.Base.CustomColors_DayButton, TextSizes.TextBody, AppColor.RowHeader, 1);

            // Every element row gets the same three calls with 50, 40 and 10, which add up to 100,
            // for its title, color name and swatch labels.
            Controls.SetRowTitle(BackgroundColorText, Language.Base.CustomColors_Background, TextSizes.TextSettings, 50);
            Controls.SetRowText(BackgroundColorName, TextSizes.TextSettings, 40, 1);
            Controls.SetRowText(BackgroundColorColor, TextSizes.TextSettings, 10, 1);

            Controls.SetRowTitle(RimColorText, Language.Base.CustomColors_GaugeRim, TextSizes.TextSettings, 50);
            Controls.SetRowText(RimColorName, TextSizes.TextSettings, 40, 1);
            Controls.SetRowText(RimColorColor, TextSizes.TextSettings, 10, 1);

            Controls.SetRowTitle(NameColorText, Language.Base.CustomColors_GaugeName, TextSizes.TextSettings, 50);
            Controls.SetRowText(NameColorName, TextSizes.TextSettings, 40, 1);
            Controls.SetRowText(NameColorColor, TextSizes.TextSettings, 10, 1);

            Controls.SetRowTitle(TickColorText, Language.Base.CustomColors_GaugeTick, TextSizes.TextSettings, 50);
            Controls.SetRowText(TickColorName, TextSizes.TextSettings, 40, 1);
            Controls.SetRowText(TickColorColor, TextSizes.TextSettings, 10, 1);

            Controls.SetRowTitle(KnobColorText, Language.Base.CustomColors_GaugeKnob, TextSizes.TextSettings, 50);
            Controls.SetRowText(KnobColorName, TextSizes.TextSettings, 40, 1);
            Controls.SetRowText(KnobColorColor, TextSizes.TextSettings, 10, 1);

            Controls.SetRowTitle(NeedleColorText, Language.Base.CustomColors_GaugeNeedle, TextSizes.TextSettings, 50);
            Controls.SetRowText(NeedleColorName, TextSizes.TextSettings, 40, 1);
            Controls.SetRowText(NeedleColorColor, TextSizes.TextSettings, 10, 1);

            Controls.SetRowTitle(BordersColorText, Language.Base.CustomColors_GaugeBorders, TextSizes.TextSettings, 50);
            Controls.SetRowText(BordersColorName, TextSizes.TextSettings, 40, 1);
            Controls.SetRowText(BordersColorColor, TextSizes.TextSettings, 10, 1);

            Controls.SetRowTitle(GoodColorText, Language.Base.CustomColors_GaugeGood, TextSizes.TextSettings, 50);
            Controls.SetRowText(GoodColorName, TextSizes.TextSettings, 40, 1);
            Controls.SetRowText(GoodColorColor, TextSizes.TextSettings, 10, 1);

            Controls.SetRowTitle(DangerColorText, Language.Base.CustomColors_GaugeDanger, TextSizes.TextSettings, 50);
            Controls.SetRowText(DangerColorName, TextSizes.TextSettings, 40, 1);
            Controls.SetRowText(DangerColorColor, TextSizes.TextSettings, 10, 1);

            Controls.SetRowTitle(WarningColorText, Language.Base.CustomColors_GaugeWarning, TextSizes.TextSettings, 50);
            Controls.SetRowText(WarningColorName, TextSizes.TextSettings, 40, 1);
            Controls.SetRowText(WarningColorColor, TextSizes.TextSettings, 10, 1);

            Controls.SetRowTitle(ScaleColorText, Language.Base.CustomColors_GaugeScale, TextSizes.TextSettings, 50);
            Controls.SetRowText(ScaleColorName, TextSizes.TextSettings, 40, 1);
            Controls.SetRowText(ScaleColorColor, TextSizes.TextSettings, 10, 1);

            Controls.SetRowTitle(LabelColorText, Language.Base.CustomColors_GaugeLabel, TextSizes.TextSettings, 50);
            Controls.SetRowText(LabelColorName, TextSizes.TextSettings, 40, 1);
            Controls.SetRowText(LabelColorColor, TextSizes.TextSettings, 10, 1);

            Controls.SetRowTitle(ValueColorText, Language.Base.CustomColors_GaugeValue, TextSizes.TextSettings, 50);
            Controls.SetRowText(ValueColorName, TextSizes.TextSettings, 40, 1);
            Controls.SetRowText(ValueColorColor, TextSizes.TextSettings, 10, 1);

            Controls.SetRowTitle(ValueWarningColorText, Language.Base.CustomColors_GaugeValueWarning, TextSizes.TextSettings, 50);
            Controls.SetRowText(ValueWarningColorName, TextSizes.TextSettings, 40, 1);
            Controls.SetRowText(ValueWarningColorColor, TextSizes.TextSettings, 10, 1);

            // Picker entries are built here, before DisplayData runs, because
            // GaugeColors_Clicked() looks them up by ClassId and would find no entry in an empty
            // list.
            await InitializePicker();

            // The day/night button text is set again by ShowButtons on every DisplayData to name
            // the set the button will switch to.
            DayNightButton.Text = Language.Base.CustomColors_DayButton;
            ApplyButton.Text = Language.Base.CustomColors_ApplyButton;
            ResetButton.Text = Language.Base.CustomColors_ResetButton;
            UpdateButton.Text = Language.Base.CustomColors_UpdateButton;

            // The first set shown follows the app's current dash day/night state; after that only
            // the day/night button changes it.
            IsDayColors = App.IsDashDayTime;
        }
        //------------------------------------------------------------------------------------------

        //------------------------------------------------------------------------------------------
        public override async Task<bool> ConnectData(bool ForceMonitoring = false,
            bool ForceShowVehicleVIN = false, bool IsReconnectingData = false,
            bool IsMoreDataToConnect = true)
        {
            // Passes false for IsMoreDataToConnect whatever the caller gave, so the base treats
            // this page as asking for no further data.
            if (!await base.ConnectData(ForceMonitoring, ForceShowVehicleVIN, IsReconnectingData, false))
            {
                return false;
            }

            return true;
        }
        //------------------------------------------------------------------------------------------
        #endregion

        #region Private Methods

        //------------------------------------------------------------------------------------------
        async Task InitializePicker()
        {
            // The height comes from the screen, not from the page layout, so the picker size is
            // fixed when ShowPage runs.
            double Height = App.ScreenSize.Height(this) * HeightFactor;
            PickerScrollView.HeightRequest = Height;

            // Clearing first keeps a repeated ShowPage from adding a second copy of every entry.
            ColorPickerLayouts.Children.Clear();
            // Entries are awaited one at a time, so they appear in the same order as
            // AppColor.ColorNames.
            for (int Index = 0; Index < AppColor.ColorNames.Count; Index++)
            {
                await InitializePicker(Index);
            }
        }
        //------------------------------------------------------------------------------------------

        //------------------------------------------------------------------------------------------
        async Task InitializePicker(int Index)
        {
            // The color name is both the visible text and the row ClassId that
            // GaugeColors_Clicked() uses to find the element's current color in the list.
            string ColorName = AppColor.ColorNames[Index];
            Color Color = await AppColor.GetColor(AppColor.ColorNames[Index]);

            // Each picker row holds the name label first and the swatch label second;
            // ClearPickerLayout, GaugeColors_Clicked() and ColorPicker_Clicked cast Children[0]
            // and Children[1] in that order.
            StackLayout StackLayout = new StackLayout()
            {
                ClassId = ColorName,
                Orientation = StackOrientation.Horizontal,
            };

            Label ColorNameLabel = new Label();
            Label ColorLabel = new Label();

            Controls.SetRowText(ColorNameLabel, ColorName, TextSizes.TextSettings, 60, 1);
            Controls.SetRowText(ColorLabel, TextSizes.TextSettings, 40, 1);

            ColorNameLabel.Text = ColorName;
            ColorLabel.BackgroundColor = Color;

            StackLayout.Children.Add(ColorNameLabel);
            StackLayout.Children.Add(ColorLabel);

            // A single tap on any part of the row raises ColorPicker_Clicked with the row itself
            // as sender.
            TapGestureRecognizer TapGestureRecognizer = new TapGestureRecognizer();
            TapGestureRecognizer.NumberOfTapsRequired = 1;
            TapGestureRecognizer.Tapped += ColorPicker_Clicked;
            StackLayout.GestureRecognizers.Add(TapGestureRecognizer);

            ColorPickerLayouts.Children.Add(StackLayout);
        }
        //------------------------------------------------------------------------------------------

        //------------------------------------------------------------------------------------------
        public override async Task DisplayData()
        {
            // Returns the page to its idle state: prompt text set, picker hidden, no element
            // highlighted, labels reloaded for the chosen set and buttons updated.
            ColorText.Text = Language.Base.CustomColors_SelectDashColor;

            ColorPickerLayouts.IsVisible = false;
            // Called with no argument, it resets the highlighted row and leaves
            // PreviousColorLayout null.
            ClearColorLayout();

            // Reloading here is what makes a day/night switch or a reset show the other set or the
            // restored names.
            await SetColorControls();

            ShowButtons();
        }
        //------------------------------------------------------------------------------------------

        //------------------------------------------------------------------------------------------
        void ClearColorLayout(StackLayout ColorLayout = null)
        {
            // Restores the previously highlighted row by painting its two labels and the row with
            // the page background, then records the new row, or null, as the highlighted one.
            if (PreviousColorLayout != null)
            {
                Label ColorNameLabel = (Label)PreviousColorLayout.Children[0];
                Label ColorLabel = (Label)PreviousColorLayout.Children[1];
                ColorNameLabel.BackgroundColor = AppColor.PageBackground;
                ColorLabel.BackgroundColor = ColorNameLabel.BackgroundColor;
                PreviousColorLayout.BackgroundColor = ColorNameLabel.BackgroundColor;
            }

            // The new row is only recorded, not highlighted; GaugeColors_Clicked paints it after
            // this call.
            PreviousColorLayout = ColorLayout;
        }
        //------------------------------------------------------------------------------------------

        //------------------------------------------------------------------------------------------
        async Task SetColorControls()
        {
            // Copies the fourteen names of the chosen set from App.VehicleDash into the DayNight_*
            // fields and updates the title and each row, so the click handlers and the picker
            // compare against the set on screen.
            if (IsDayColors)
            {
                ColorTitle.Text = Language.Base.CustomColors_DayButton;
                DayNight_RimColorName = App.VehicleDash.Day_RimColorName;
                DayNight_NameColorName = App.VehicleDash.Day_NameColorName;
                DayNight_ValueColorName = App.VehicleDash.Day_ValueColorName;
                DayNight_BordersColorName = App.VehicleDash.Day_BordersColorName;
                DayNight_ScaleColorName = App.VehicleDash.Day_ScaleColorName;
                DayNight_LabelColorName = App.VehicleDash.Day_LabelColorName;
                DayNight_TickColorName = App.VehicleDash.Day_TickColorName;
                DayNight_KnobColorName  = App.VehicleDash.Day_KnobColorName;
                DayNight_NeedleColorName = App.VehicleDash.Day_NeedleColorName;
                DayNight_GoodColorName = App.VehicleDash.Day_GoodColorName;
                DayNight_WarningColorName = App.VehicleDash.Day_WarningColorName;
                DayNight_ValueWarningColorName = App.VehicleDash.Day_ValueWarningColorName;
                DayNight_DangerColorName = App.VehicleDash.Day_DangerColorName;
                DayNight_BackgroundColorName = App.VehicleDash.Day_BackgroundColorName;
            }
            else
            {
                ColorTitle.Text = Language.Base.CustomColors_NightButton;
                DayNight_RimColorName = App.VehicleDash.Night_RimColorName;
                DayNight_NameColorName = App.VehicleDash.Night_NameColorName;
                DayNight_ValueColorName = App.VehicleDash.Night_ValueColorName;
                DayNight_BordersColorName = App.VehicleDash.Night_BordersColorName;
                DayNight_ScaleColorName = App.VehicleDash.Night_ScaleColorName;
                DayNight_LabelColorName = App.VehicleDash.Night_LabelColorName;
                DayNight_TickColorName = App.VehicleDash.Night_TickColorName;
                DayNight_KnobColorName = App.VehicleDash.Night_KnobColorName;
                DayNight_NeedleColorName = App.VehicleDash.Night_NeedleColorName;
                DayNight_GoodColorName = App.VehicleDash.Night_GoodColorName;
                DayNight_WarningColorName = App.VehicleDash.Night_WarningColorName;
                DayNight_ValueWarningColorName = App.VehicleDash.Night_ValueWarningColorName;
                DayNight_DangerColorName = App.VehicleDash.Night_DangerColorName;
                DayNight_BackgroundColorName = App.VehicleDash.Night_BackgroundColorName;
            }

            // Each call shows one element's name and swatch; an empty name is shown as the default
            // color.
            await SetControls(RimColorName, RimColorColor, DayNight_RimColorName);
            await SetControls(NameColorName, NameColorColor, DayNight_NameColorName);
            await SetControls(ValueColorName, ValueColorColor, DayNight_ValueColorName);
            await SetControls(BordersColorName, BordersColorColor, DayNight_BordersColorName);
            await SetControls(ScaleColorName, ScaleColorColor, DayNight_ScaleColorName);
            await SetControls(LabelColorName, LabelColorColor, DayNight_LabelColorName);
            await SetControls(TickColorName, TickColorColor, DayNight_TickColorName);
            await SetControls(KnobColorName, KnobColorColor, DayNight_KnobColorName);
            await SetControls(NeedleColorName, NeedleColorColor, DayNight_NeedleColorName);
            await SetControls(GoodColorName, GoodColorColor, DayNight_GoodColorName);
            await SetControls(WarningColorName, WarningColorColor, DayNight_WarningColorName);
            await SetControls(ValueWarningColorName, ValueWarningColorColor, DayNight_ValueWarningColorName);
            await SetControls(DangerColorName, DangerColorColor, DayNight_DangerColorName);
            await SetControls(BackgroundColorName, BackgroundColorColor, DayNight_BackgroundColorName);
        }
        //------------------------------------------------------------------------------------------

        //------------------------------------------------------------------------------------------
        async Task SetControls(Label ColorNameLabel, Label ColorLabel, string AppColorName)
        {
            // An element with no stored name is shown under the default color's name, so the label
            // never stays blank.
            if (AppColorName == "")
            {
                AppColorName = AppColor.GetColorName(AppColor.DefaultColor);
            }
            ColorNameLabel.Text = AppColorName;
            // The swatch is filled by looking the name up again, so the label text and swatch
            // color stay in step.
            ColorLabel.BackgroundColor = await AppColor.GetColor(AppColorName);
        }
        //------------------------------------------------------------------------------------------

        //------------------------------------------------------------------------------------------
        async Task ApplyColors(bool ShowSuccessAlert = false)
        {
            // The chosen names are already in App.VehicleDash fields at this point; this call
            // passes them on, and the changed flag is cleared so leaving the page no longer
            // prompts.
            App.VehicleDash.UpdateColors();
            ColorsChanged = false;
            if (ShowSuccessAlert)
            {
                await App.Alert.ShowAlert(Language.Base.CustomColors_ColorsTitle, CustomColors_ApplySuccess);
            }
        }
        //------------------------------------------------------------------------------------------

        //------------------------------------------------------------------------------------------
        async Task<bool> UpdateGauges()
        {
            try
            {
                // The flag is set before each loop so that it shows which kind of parameter is
                // being processed while UpdateColors runs.
                IsTextGauge = true;
                // Each text parameter of the dash is recolored in list order; an empty list skips
                // the loop.
                for (int Index = 0; Index < App.VehicleDash.TextParameters.Count; Index++)
                {
                    TextParameter = App.VehicleDash.TextParameters[Index];
                    App.VehicleDash.UpdateColors(TextParameter);
                }

                // Setting this flag also clears IsTextGauge, marking the switch from text
                // parameters to circular gauges.
                IsCircularGauge = true;
                for (int Index = 0; Index < App.VehicleDash.GaugeParameters.Count; Index++)
                {
                    GaugeParameter = App.VehicleDash.GaugeParameters[Index];
                    App.VehicleDash.UpdateColors(GaugeParameter);
                }
                // The result of saving the dash under the name "Dash" is the method's result; any
                // exception in the loops or the save is reported and yields false.
                return await App.VehicleDash.Save("Dash");
            }
            catch (Exception Exception)
            {
                await RaiseSystemError("DashColors UpdateGauges", Exception);
                return false;
            }
        }
        //------------------------------------------------------------------------------------------

        //------------------------------------------------------------------------------------------
        async Task ResetColors()
        {
            // Nothing is reset unless the user confirms the warning.
            if (!await App.Alert.ShowConfirmAlert(Language.Base.CustomColors_ColorsTitle, CustomColors_ResetWarning))
            {
                return;
            }

            // Only the set being edited is reset, day or night, according to IsDayColors.
            App.VehicleDash.ResetColors(IsDayColors);
            // Reloads the labels so the restored names are shown and any open picker and highlight
            // are cleared.
            DisplayData();
        }
        //------------------------------------------------------------------------------------------

        //------------------------------------------------------------------------------------------
        async Task<bool> CheckColorsChanged()
        {
            // Without unsaved changes the method returns true at once and shows no prompt.
            if (ColorsChanged)
            {
                // A "No" answer reloads the stored colors, clears the flag and returns false without
                // calling ApplyColors. A "Yes" answer applies the colors and returns true.
                if (!await App.Alert.ShowConfirmAlertYesNo(Language.Base.CustomColors_ColorsTitle, Language.Base.CustomColors_SaveChanges))
                {
                    App.VehicleDash.LoadColors();
                    ColorsChanged = false;
                    return false;
                }
                await ApplyColors();
            }
            return true;
        }
        //------------------------------------------------------------------------------------------

        //------------------------------------------------------------------------------------------
        void ShowButtons()
        {
            // The button names the set it will switch to: while the day set is shown it reads as
            // the night button, and the other way round.
            if (IsDayColors)
            {
                DayNightButton.Text = Language.Base.CustomColors_NightButton;
            }
            else
            {
                DayNightButton.Text = Language.Base.CustomColors_DayButton;
            }
            // Update is enabled only when the dash has gauges that it could recolor.
            UpdateButton.IsEnabled = App.VehicleDash.GaugesExist;
        }
        //------------------------------------------------------------------------------------------
        #endregion

        #region Color Events

        //------------------------------------------------------------------------------------------
        void RimColor_Clicked(object sender, EventArgs e)
        {
            // Each element handler passes its row, its enum value and its current working name;
            // the name is read at tap time, so it matches the set shown on screen.
            GaugeColors_Clicked(RimColorLayout, AppColor.Colors.GaugeRim, DayNight_RimColorName);
        }
        //------------------------------------------------------------------------------------------

        //------------------------------------------------------------------------------------------
        void NameColor_Clicked(object sender, EventArgs e)
        {
            GaugeColors_Clicked(NameColorLayout, AppColor.Colors.GaugeName, DayNight_NameColorName);
        }
        //------------------------------------------------------------------------------------------

        //------------------------------------------------------------------------------------------
        void ValueColor_Clicked(object sender, EventArgs e)
        {
            GaugeColors_Clicked(ValueColorLayout, AppColor.Colors.GaugeValue, DayNight_ValueColorName);
        }
        //------------------------------------------------------------------------------------------

        //------------------------------------------------------------------------------------------
        void BordersColor_Clicked(object sender, EventArgs e)
        {
            GaugeColors_Clicked(BordersColorLayout, AppColor.Colors.GaugeBorders, DayNight_BordersColorName);
        }
        //------------------------------------------------------------------------------------------

        //------------------------------------------------------------------------------------------
        void ScaleColor_Clicked(object sender, EventArgs e)
        {
            GaugeColors_Clicked(ScaleColorLayout, AppColor.Colors.GaugeScale, DayNight_ScaleColorName);
        }
        //------------------------------------------------------------------------------------------

        //------------------------------------------------------------------------------------------
        void LabelColor_Clicked(object sender, EventArgs e)
        {
            GaugeColors_Clicked(LabelColorLayout, AppColor.Colors.GaugeLabel, DayNight_LabelColorName);
        }
        //------------------------------------------------------------------------------------------

        //------------------------------------------------------------------------------------------
        void TickColor_Clicked(object sender, EventArgs e)
        {
            GaugeColors_Clicked(TickColorLayout, AppColor.Colors.GaugeTick, DayNight_TickColorName);
        }
        //------------------------------------------------------------------------------------------

        //------------------------------------------------------------------------------------------
        void KnobColor_Clicked(object sender, EventArgs e)
        {
            GaugeColors_Clicked(KnobColorLayout, AppColor.Colors.GaugeKnob, DayNight_KnobColorName);
        }
        //------------------------------------------------------------------------------------------

        //------------------------------------------------------------------------------------------
        void NeedleColor_Clicked(object sender, EventArgs e)
        {
            GaugeColors_Clicked(NeedleColorLayout, AppColor.Colors.GaugeNeedle, DayNight_NeedleColorName);
        }
        //------------------------------------------------------------------------------------------

        //------------------------------------------------------------------------------------------
        void GoodColor_Clicked(object sender, EventArgs e)
        {
            GaugeColors_Clicked(GoodColorLayout, AppColor.Colors.GaugeGood, DayNight_GoodColorName);
        }
        //------------------------------------------------------------------------------------------

        //------------------------------------------------------------------------------------------
        void WarningColor_Clicked(object sender, EventArgs e)
        {
            GaugeColors_Clicked(WarningColorLayout, AppColor.Colors.GaugeWarning, DayNight_WarningColorName);
        }
        //------------------------------------------------------------------------------------------

        //------------------------------------------------------------------------------------------
        void ValueWarningColor_Clicked(object sender, EventArgs e)
        {
            GaugeColors_Clicked(ValueWarningColorLayout, AppColor.Colors.GaugeValueWarning, DayNight_ValueWarningColorName);
        }
        //------------------------------------------------------------------------------------------

        //------------------------------------------------------------------------------------------
        void DangerColor_Clicked(object sender, EventArgs e)
        {
            GaugeColors_Clicked(DangerColorLayout, AppColor.Colors.GaugeDanger, DayNight_DangerColorName);
        }
        //------------------------------------------------------------------------------------------

        //------------------------------------------------------------------------------------------
        void BackgroundColor_Clicked(object sender, EventArgs e)
        {
            GaugeColors_Clicked(BackgroundColorLayout, AppColor.Colors.GaugeBackground, DayNight_BackgroundColorName);
        }
        //------------------------------------------------------------------------------------------
        #endregion

        #region Private Methods

        //------------------------------------------------------------------------------------------
        void GaugeColors_Clicked(StackLayout ColorLayout, AppColor.Colors Colors, string ColorName)
        {
            // Taps are ignored unless this page is the app's current page.
            if (App.CurrentPage.ClassId != ClassId)
            {
                return;
            }

            // An element without a stored name is treated as having the default color, so the
            // picker has an entry to highlight.
            if (ColorName == "")
            {
                ColorName = AppColor.GetColorName(AppColor.DefaultColor);
            }

            // Stored before the toggle check so GaugeColors_Clicked() can find this element's
            // current color in the picker.
            SelectedColorName = ColorName;

            // Resets the previous element row and records this one, even when the tap only closes
            // the picker.
            ClearColorLayout(ColorLayout);

            // Tapping the same element again while the picker is open closes it; for example a
            // first Rim tap opens the picker, a second Rim tap hides it, and the Rim row stays
            // unpainted because ClearColorLayout has just reset it.
            if (SelectedColor == Colors && ColorPickerLayouts.IsVisible)
            {
                GaugeColors_Completed();
                return;
            }

            // Children[0] and Children[1] of each element row are taken as labels; the row and
            // both labels get the highlight color.
            Label ColorNameLabel = (Label)ColorLayout.Children[0];
            Label ColorLabel = (Label)ColorLayout.Children[1];
            ColorNameLabel.BackgroundColor = AppColor.TextHilite;
            ColorLabel.BackgroundColor = ColorNameLabel.BackgroundColor;
            ColorLayout.BackgroundColor = ColorNameLabel.BackgroundColor;
            // The prompt line shows the text of the tapped row's first label.
            ColorText.Text = ColorNameLabel.Text;
            // Recording the element here is what later directs a picker tap to this row's fields.
            SelectedColor = Colors;

            // Showing and scrolling the picker is run through the main thread dispatcher because
            // it changes the scroll position and view layout.
            MainThread.BeginInvokeOnMainThread(() => { GaugeColors_Clicked(); });
        }
        //------------------------------------------------------------------------------------------

        //------------------------------------------------------------------------------------------
        void GaugeColors_Completed()
        {
            // Hides the picker and puts back the prompt asking the user to choose an element.
            ColorPickerLayouts.IsVisible = false;
            ColorText.Text = Language.Base.CustomColors_SelectColor;
        }
        //------------------------------------------------------------------------------------------

        //------------------------------------------------------------------------------------------
        async void GaugeColors_Clicked()
        {
            // Opens the picker, unhighlights the last picker entry, highlights the entry whose
            // ClassId equals SelectedColorName and scrolls it into the middle of the view.
            ColorPickerLayouts.IsVisible = true;

            // The old entry gets the page's own BackgroundColor, not AppColor.PageBackground.
            if (PreviousPickerLayout != null)
            {
                Label ColorNameLabel = (Label)PreviousPickerLayout.Children[0];
                ColorNameLabel.BackgroundColor = BackgroundColor;
                PreviousPickerLayout.BackgroundColor = ColorNameLabel.BackgroundColor;
            }

            StackLayout StackLayout = null;
            // Entries are matched by ClassId, which InitializePicker set to each color name; the
            // first match ends the search.
            foreach (StackLayout Child in ColorPickerLayouts.Children)
            {
                if (Child.ClassId == SelectedColorName)
                {
                    StackLayout = Child;
                    break;
                }
            }
            // The found entry becomes the one to reset on the next selection.
            PreviousPickerLayout = StackLayout;

            // Only the name label and the row are highlighted; the swatch keeps its own color so
            // the user still sees the color.
            Label ColorNameLabel2 = (Label)StackLayout.Children[0];
            ColorNameLabel2.BackgroundColor = AppColor.TextHilite;
            StackLayout.BackgroundColor = ColorNameLabel2.BackgroundColor;

            // Centers the entry in the view; for an entry at Y 400 with height 40 in a 300 high
            // view, Y is 400 - (300 - 40) / 2 = 270.
            double Y = StackLayout.Y - ((PickerScrollView.Height - StackLayout.Height) / 2);
            await Controls.ScrollToY(PickerScrollView, Y, false);
        }
        //------------------------------------------------------------------------------------------

        //------------------------------------------------------------------------------------------
        void ColorPicker_Clicked(object sender, EventArgs e)
        {
            // Picker taps are ignored unless this page is the app's current page.
            if (App.CurrentPage.ClassId != ClassId)
            {
                return;
            }

            // The sender is the tapped picker row, since the tap recognizer was added to that
            // StackLayout.
            StackLayout StackLayout = (StackLayout)sender;
            Label ColorNameLabel = (Label)StackLayout.Children[0];
            Label ColorLabel = (Label)StackLayout.Children[1];

            string ColorName = ColorNameLabel.Text;
            // The cast treats the name's position in the color name list as the enum value, so it
            // only matches if both lists are in the same order.
            AppColor.Colors Colors = (AppColor.Colors)AppColor.GetColorNameIndex(ColorNameLabel.Text);

            // Unhighlights the previous picker entry and records this one as current.
            ClearPickerLayout(StackLayout);

            ColorNameLabel.BackgroundColor = AppColor.TextHilite;
            StackLayout.BackgroundColor = ColorNameLabel.BackgroundColor;

            // Kept alongside SelectedColor, which still names the gauge element that receives the
            // color.
            SelectedPicker = Colors;

            // The name is captured before dispatch, so the change uses the entry that was tapped.
            MainThread.BeginInvokeOnMainThread(() => { ColorPicker_Clicked(ColorName); });
        }

        //------------------------------------------------------------------------------------------

        //------------------------------------------------------------------------------------------
        void ClearPickerLayout(StackLayout PickerLayout = null)
        {
            if (PreviousPickerLayout != null)
            {
                Label ColorNameLabel = (Label)PreviousPickerLayout.Children[0];
                ColorNameLabel.BackgroundColor = AppColor.PageBackground;
                PreviousPickerLayout.BackgroundColor = ColorNameLabel.BackgroundColor;
            }

            PreviousPickerLayout = PickerLayout;
        }
        //------------------------------------------------------------------------------------------

        //------------------------------------------------------------------------------------------
        void ColorPicker_Clicked(string ColorName)
        {
            // Makes the tapped color the selected name before the element row is updated.
            SelectedColorName = ColorName;
            // Routes the choice to the element chosen earlier; each case passes the row labels,
            // the working field and the day and night fields of App.VehicleDash by reference so
            // the call can write them in place.
            switch (SelectedColor)
            {
                case AppColor.Colors.GaugeRim:
                    ColorPicker_SelectionChanged(RimColorName, RimColorColor, ref DayNight_RimColorName, ref App.VehicleDash.Day_RimColorName,
                        ref App.VehicleDash.Night_RimColorName);
                    break;
                case AppColor.Colors.GaugeName:
                    ColorPicker_SelectionChanged(NameColorName, NameColorColor, ref DayNight_NameColorName, ref App.VehicleDash.Day_NameColorName,
                        ref App.VehicleDash.Night_NameColorName);
                    break;
                case AppColor.Colors.GaugeValue:
                    ColorPicker_SelectionChanged(ValueColorName, ValueColorColor, ref DayNight_ValueColorName, ref App.VehicleDash.Day_ValueColorName,
                        ref App.VehicleDash.Night_ValueColorName);
                    break;
                case AppColor.Colors.GaugeBorders:
                    ColorPicker_SelectionChanged(BordersColorName, BordersColorColor, ref DayNight_BordersColorName, ref App.VehicleDash.Day_BordersColorName,
                        ref App.VehicleDash.Night_BordersColorName);
                    break;
                case AppColor.Colors.GaugeScale:
                    ColorPicker_SelectionChanged(ScaleColorName, ScaleColorColor, ref DayNight_ScaleColorName, ref App.VehicleDash.Day_ScaleColorName,
                        ref App.VehicleDash.Night_ScaleColorName);
                    break;
                case AppColor.Colors.GaugeLabel:
                    ColorPicker_SelectionChanged(LabelColorName, LabelColorColor, ref DayNight_LabelColorName, ref App.VehicleDash.Day_LabelColorName,
                        ref App.VehicleDash.Night_LabelColorName);
                    break;
                case AppColor.Colors.GaugeTick:
                    ColorPicker_SelectionChanged(TickColorName, TickColorColor, ref DayNight_TickColorName, ref App.VehicleDash.Day_TickColorName,
                        ref App.VehicleDash.Night_TickColorName);
                    break;
                case AppColor.Colors.GaugeKnob:
                    ColorPicker_SelectionChanged(KnobColorName, KnobColorColor, ref DayNight_KnobColorName, ref App.VehicleDash.Day_KnobColorName,
                        ref App.VehicleDash.Night_KnobColorName);
                    break;
                case AppColor.Colors.GaugeNeedle:
                    ColorPicker_SelectionChanged(NeedleColorName, NeedleColorColor, ref DayNight_NeedleColorName, ref App.VehicleDash.Day_NeedleColorName,
                        ref App.VehicleDash.Night_NeedleColorName);
                    break;
                case AppColor.Colors.GaugeGood:
                    ColorPicker_SelectionChanged(GoodColorName, GoodColorColor, ref DayNight_GoodColorName, ref App.VehicleDash.Day_GoodColorName,
                        ref App.VehicleDash.Night_GoodColorName);
                    break;
                case AppColor.Colors.GaugeWarning:
                    ColorPicker_SelectionChanged(WarningColorName, WarningColorColor, ref DayNight_WarningColorName, ref App.VehicleDash.Day_WarningColorName,
                        ref App.VehicleDash.Night_WarningColorName);
                    break;
                case AppColor.Colors.GaugeValueWarning:
                    ColorPicker_SelectionChanged(ValueWarningColorName, ValueWarningColorColor, ref DayNight_ValueWarningColorName, ref App.VehicleDash.Day_ValueWarningColorName,
                        ref App.VehicleDash.Night_ValueWarningColorName);
                    break;
                case AppColor.Colors.GaugeDanger:
                    ColorPicker_SelectionChanged(DangerColorName, DangerColorColor, ref DayNight_DangerColorName, ref App.VehicleDash.Day_DangerColorName,
                        ref App.VehicleDash.Night_DangerColorName);
                    break;
                // The page and gauge background cases both target the same background row and
                // fields.
                case AppColor.Colors.PageBackground:
                    ColorPicker_SelectionChanged(BackgroundColorName, BackgroundColorColor, ref DayNight_BackgroundColorName, ref App.VehicleDash.Day_BackgroundColorName,
                        ref App.VehicleDash.Night_BackgroundColorName);
                    break;
                case AppColor.Colors.GaugeBackground:
                    ColorPicker_SelectionChanged(BackgroundColorName, BackgroundColorColor, ref DayNight_BackgroundColorName, ref App.VehicleDash.Day_BackgroundColorName,
                        ref App.VehicleDash.Night_BackgroundColorName);
                    break;
            }
        }
        //------------------------------------------------------------------------------------------

        //------------------------------------------------------------------------------------------
        void ColorPicker_SelectionChanged(Label ColorNameLabel, Label ColorLabel, ref string ColorName,
            ref string DayColorName, ref string NightColorName)
        {
            // The row is updated even when the name is unchanged, so the label and swatch are
            // redrawn every time.
            ColorNameLabel.Text = SelectedColorName;
            // Uses the synchronous lookup, unlike SetControls, because this method is not async.
            ColorLabel.BackgroundColor = AppColor.GetColorEx(SelectedColorName);
            // Choosing the color the element already has stops here, so ColorsChanged stays as it
            // was.
            if (ColorName != SelectedColorName)
            {
                ColorName = SelectedColorName;
                // Only the field of the set being edited is written, the day field when
                // IsDayColors is true, the night field otherwise.
                if (IsDayColors)
                {
                    DayColorName = ColorName;
                }
                else
                {
                    NightColorName = ColorName;
                }
                // Marks the page dirty so leaving it prompts to save, until Apply or a discard
                // clears the flag.
                ColorsChanged = true;
            }
        }
        //------------------------------------------------------------------------------------------
        #endregion

        #region Control Events

        //------------------------------------------------------------------------------------------
        void DayNightButton_Clicked(object sender, EventArgs e)
        {
            // Flips the edited set and reloads the rows; unsaved choices stay in the
            // App.VehicleDash fields and ColorsChanged is not cleared.
            IsDayColors = !IsDayColors;
            DisplayData();
        }
        //------------------------------------------------------------------------------------------

        //------------------------------------------------------------------------------------------
        async void ApplyButton_Clicked(object sender, EventArgs e)
        {
            // Passing true shows the success alert after the colors are applied.
            await ApplyColors(true);
        }
        //------------------------------------------------------------------------------------------

        //------------------------------------------------------------------------------------------
        async void UpdateButton_Clicked(object sender, EventArgs e)
        {
            // Gauges are recolored and saved only after the user answers yes; the result of
            // UpdateGauges is not used.
            if (await App.Alert.ShowConfirmAlertYesNo(Language.Base.CustomColors_ColorsTitle, Language.Base.CustomColors_UpdateWarning))
            {
                await UpdateGauges();
            }
        }
        //------------------------------------------------------------------------------------------

        //------------------------------------------------------------------------------------------
        async void ResetButton_Clicked(object sender, EventArgs e)
        {
            // ResetColors asks for confirmation itself before changing anything.
            await ResetColors();
        }
        //------------------------------------------------------------------------------------------
        #endregion
    }
}
