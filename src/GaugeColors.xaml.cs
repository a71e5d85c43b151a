/*
 * Lets the user pick, from a scrollable list of named colours, the colour of each part of one
 * dashboard gauge or text gauge, with day and night mode edited separately. The static
 * GaugeCustomize selects the gauge, and its index picks a parameter record from App.VehicleDash.
 * ShowPage builds the labels and the picker rows, and DisplayData loads the gauge's colours and
 * fills the part rows for the current mode. Tapping a part row opens the picker scrolled to that
 * part's colour, and tapping a picker row writes the chosen name into the page's working copy and
 * into the matching Day_ or Night_ field of App.VehicleDash. UpdateColors pushes changes back when
 * the mode is toggled or the page disappears, and only after a change; a page created while
 * rotating skips setup and display and navigates back once it appears.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace FennoVan
    {
    public partial class GaugeColors : AsyncBasePage
        {
        #region CONSTANT DEFINITIONS

        /// <summary>
        /// Fraction of the screen height given to the picker's scroll view; on an 800-unit-high
        /// screen InitializePicker requests 400.
        /// </summary>
        const double HeightFactor = 0.5;
        /// <summary>
        /// Placeholder in the localized title text that ShowPage replaces with the gauge's name.
        /// </summary>
        const string DashGaugeToken = "#DashGauge#";
        /// <summary>
        /// Placeholder in the reset confirmation text that ResetColors replaces with the localized
        /// day or night word.
        /// </summary>
        const string DayNightColorsToken = "#DayNightColors#";

        #endregion

        #region SUPPORTING DATA DEFINITIONS

        #endregion

        #region WORKING DATA DEFINITIONS

        /// <summary>
        /// Selects which gauge this page edits and must be assigned before ShowPage runs, because
        /// GetParameters reads the name, the text-gauge flag and the index from it; a null value
        /// there would throw.
        /// </summary>
        public static GaugeCustomize GaugeCustomize = null;

        /// <summary>
        /// Zero means no part has been selected yet, and minus one means no colour has been picked
        /// for the current part yet. A tap is compared against this to decide whether it is a repeat.
        /// </summary>
        AppColor.Colors SelectedColor = 0;
        AppColor.Colors SelectedPicker = (AppColor.Colors)(-1);

        /// <summary>
        /// Part row that is currently highlighted, so ClearColorLayout can restore its background
        /// before the next row is highlighted; null when no row is highlighted.
        /// </summary>
        StackLayout PreviousColorLayout = null;
        /// <summary>
        /// Picker row that is currently highlighted, shared in the same way by GaugeColors_Clicked,
        /// ColorPicker_Clicked and ClearPickerLayout.
        /// </summary>
        StackLayout PreviousPickerLayout = null;

        /// <summary>
        /// True while the day set of colours is being edited; it decides which App.VehicleDash
        /// fields SetColorControls reads and which ones ColorPicker_SelectionChanged writes.
        /// </summary>
        bool IsDayColors = false;
        /// <summary>
        /// Set by an actual colour change or by a reset, and tested by UpdateColors so that
        /// unchanged colours are not pushed back.
        /// </summary>
        bool IsColorsChanged = false;

        /// <summary>
        /// GetParameters assigns only one of these two, chosen by IsTextGauge, and every later use
        /// branches on that same flag.
        /// </summary>
        BfVehicleDash.GaugeParameter GaugeParameter;
        BfVehicleDash.TextParameter TextParameter;

        string GaugeName;

        /// <summary>
        /// Gauge kind flags; for a text gauge GetParameters returns before the linear and circular
        /// flags are set, so both stay false.
        /// </summary>
        bool IsTextGauge = false;
        bool IsLinearGauge = false;
        bool IsCircularGauge = false;

        /// <summary>
        /// Captured once in the constructor. When it is set, the page builds nothing, displays
        /// nothing, saves nothing on disappearing, and navigates back as soon as it appears.
        /// </summary>
        bool IsRotatingPage = false;

        /// <summary>
        /// After a part tap it holds that part's current colour name, which is used to find and
        /// scroll to its picker row. After a picker tap it holds the newly picked name, which
        /// ColorPicker_SelectionChanged applies.
        /// </summary>
        string SelectedColorName = "";

        /// <summary>
        /// Working copies of the part colour names for the mode being edited, filled by
        /// SetColorControls from the Day_ or Night_ fields; the tap handlers pass them on, and
        /// ColorPicker_SelectionChanged compares against them and updates them.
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

        #endregion

        #region INITIALIZATION

        public GaugeColors ()
            {
            // Read before InitializeComponent so the flag is fixed for every later lifecycle call
            // on this page.
            if (App.IsRotatingPage)
                IsRotatingPage = true;

            InitializeComponent ();
            }

        #endregion

        #region CLASS CONTROL METHODS

        public override async Task<bool> OnStart ()
            {
            if (!await base.OnStart ())
                return false;

            // Starting the page runs the same path as resuming it.
            await OnResume ();
            return true;
            }

        public override async Task<bool> OnAppearingAsync (bool SetBackgroundColor = true, bool DelayConnectData = false)
            {
            if (!await base.OnAppearingAsync ())
                return false;

            // A page created while rotating does not stay; it goes back once it has appeared.
            if (IsRotatingPage)
                await App.NavigateBack ();

            return true;
            }

        public override async Task<bool> OnDisappearingAsync ()
            {
            try
                {
                // Colours are pushed back only when the app does not ignore this disappearance and
                // the page is not a rotating one; UpdateColors itself does nothing unless a colour
                // changed.
                if (App.IgnoreDisappearing (IsPageLoaded) == false)
                    if (!IsRotatingPage)
                        UpdateColors ();

                if (!await base.OnDisappearingAsync ())
                    return false;

                return true;
                }
            catch (Exception Exc)
                {
                // Any failure while leaving is reported with the current page's ClassId and
                // becomes a false result instead of propagating.
                await RaiseSystemError ("OnDisappearingAsync - " + App.CurrentPage.ClassId, Exc);
                return false;
                }
            }

        public override async Task ShowPage (ContentPage ContentPage)
            {
            // The base receives the page itself, not the argument.
            await base.ShowPage (this);

            if (IsRotatingPage)
                return;

            // Must run first: the title needs GaugeName, the relabelling below needs IsTextGauge,
            // and DisplayData later relies on the parameter record chosen here.
            GetParameters ();

            // The title is the localized gauge text with the gauge name in place of the token,
            // followed by the colours title.
            var Text = Language.Base.CustomColors_DashGauge.Replace (DashGaugeToken, GaugeName) + Language.Base.CustomColors_ColorsTitle;

            Controls.SetRowHeader (PageTitle, Text, TextSizes.TextBody);

            Controls.SetRowLabel (ColorText, "", TextSizes.TextBody);
            Controls.SetRowLabel (ColorTitle, Language.Base.CustomColors_DayButton, TextSizes.TextBody, AppColor.RowHeader);

            // Each part row gets a title, a colour-name label and a colour swatch, with width
            // shares of 50, 40 and 10.
            Controls.SetRowTitle (RimColorText, Language.Base.CustomColors_GaugeRim, TextSizes.TextSettings, 50);
            Controls.SetRowText (RimColorName, TextSizes.TextSettings, 40);
            Controls.SetRowText (RimColorColor, TextSizes.TextSettings, 10);

            Controls.SetRowTitle (NameColorText, Language.Base.CustomColors_GaugeName, TextSizes.TextSettings, 50);
            Controls.SetRowText (NameColorName, TextSizes.TextSettings, 40);
            Controls.SetRowText (NameColorColor, TextSizes.TextSettings, 10);

            Controls.SetRowTitle (TickColorText, Language.Base.CustomColors_GaugeTick, TextSizes.TextSettings, 50);
            Controls.SetRowText (TickColorName, TextSizes.TextSettings, 40);
            Controls.SetRowText (TickColorColor, TextSizes.TextSettings, 10);

            Controls.SetRowTitle (NeedleColorText, Language.Base.CustomColors_GaugeNeedle, TextSizes.TextSettings, 50);
            Controls.SetRowText (NeedleColorName, TextSizes.TextSettings, 40);
            Controls.SetRowText (NeedleColorColor, TextSizes.TextSettings, 10);

            Controls.SetRowTitle (KnobColorText, Language.Base.CustomColors_GaugeKnob, TextSizes.TextSettings, 50);
            Controls.SetRowText (KnobColorName, TextSizes.TextSettings, 40);
            Controls.SetRowText (KnobColorColor, TextSizes.TextSettings, 10);

            Controls.SetRowTitle (BordersColorText, Language.Base.CustomColors_GaugeBorders, TextSizes.TextSettings, 50);
            Controls.SetRowText (BordersColorName, TextSizes.TextSettings, 40);
            Controls.SetRowText (BordersColorColor, TextSizes.TextSettings, 10);

            Controls.SetRowTitle (GoodColorText, Language.Base.CustomColors_GaugeGood, TextSizes.TextSettings, 50);
            Controls.SetRowText (GoodColorName, TextSizes.TextSettings, 40);
            Controls.SetRowText (GoodColorColor, TextSizes.TextSettings, 10);

            Controls.SetRowTitle (DangerColorText, Language.Base.CustomColors_GaugeDanger, TextSizes.TextSettings, 50);
            Controls.SetRowText (DangerColorName, TextSizes.TextSettings, 40);
            Controls.SetRowText (DangerColorColor, TextSizes.TextSettings, 10);

            Controls.SetRowTitle (WarningColorText, Language.Base.CustomColors_GaugeWarning, TextSizes.TextSettings, 50);
            Controls.SetRowText (WarningColorName, TextSizes.TextSettings, 40);
            Controls.SetRowText (WarningColorColor, TextSizes.TextSettings, 10);

            Controls.SetRowTitle (ScaleColorText, Language.Base.CustomColors_GaugeScale, TextSizes.TextSettings, 50);
            Controls.SetRowText (ScaleColorName, TextSizes.TextSettings, 40);
            Controls.SetRowText (ScaleColorColor, TextSizes.TextSettings, 10);

            Controls.SetRowTitle (LabelColorText, Language.Base.CustomColors_GaugeLabel, TextSizes.TextSettings, 50);
            Controls.SetRowText (LabelColorName, TextSizes.TextSettings, 40);
            Controls.SetRowText (LabelColorColor, TextSizes.TextSettings, 10);

            Controls.SetRowTitle (ValueColorText, Language.Base.CustomColors_GaugeValue, TextSizes.TextSettings, 50);
            Controls.SetRowText (ValueColorName, TextSizes.TextSettings, 40);
            Controls.SetRowText (ValueColorColor, TextSizes.TextSettings, 10);

            Controls.SetRowTitle (ValueWarningColorText, Language.Base.CustomColors_GaugeValueWarning, TextSizes.TextSettings, 50);
            Controls.SetRowText (ValueWarningColorName, TextSizes.TextSettings, 40);
            Controls.SetRowText (ValueWarningColorColor, TextSizes.TextSettings, 10);

            Controls.SetRowTitle (BackgroundColorText, Language.Base.CustomColors_Background, TextSizes.TextSettings, 50);
            Controls.SetRowText (BackgroundColorName, TextSizes.TextSettings, 40);
            Controls.SetRowText (BackgroundColorColor, TextSizes.TextSettings, 10);

            // A text gauge uses the value-warning row as its only warning row, so that row's title
            // is replaced by the plain warning text; the check on the current text limits this to
            // the title just set above.
            if ((IsTextGauge) && (ValueWarningColorText.Text == Language.Base.CustomColors_GaugeValueWarning))
                ValueWarningColorText.Text = Language.Base.CustomColors_GaugeWarning;

            // The picker is rebuilt from AppColor.ColorNames each time the page is shown.
            await InitializePicker ();

            DayNightButton.Text = Language.Base.CustomColors_NightButton;
            ResetButton.Text = Language.Base.CustomColors_ResetButton;

            // Editing starts in the mode the dashboard currently shows.
            IsDayColors = App.IsDashDayTime;
            }

        public override async Task<bool> ConnectData (bool ForceMonitoring = false, bool ForceShowVehicleVIN = false, bool IsReconnectingData = false, bool IsMoreDataToConnect = true)
            {
            // Always tells the base there is no more data to connect, whatever the caller passed.
            if (!await base.ConnectData (ForceMonitoring, ForceShowVehicleVIN, IsReconnectingData, false))
                return false;

            return true;
            }

        void GetParameters ()
            {
            // Reads the static GaugeCustomize; the index selects the record from TextParameters or
            // from GaugeParameters, depending on the gauge kind.
            GaugeName = GaugeCustomize.GaugeName;
            IsTextGauge = GaugeCustomize.IsTextGauge;

            var Index = GaugeCustomize.GaugeIndex;

            if (IsTextGauge)
                {
                TextParameter = App.VehicleDash.TextParameters[Index];
                return;
                }

            GaugeParameter = App.VehicleDash.GaugeParameters[Index];

            IsLinearGauge = GaugeParameter.IsLinearGauge;
            // Every non-linear gauge is treated as circular, which makes the rim, knob and needle
            // rows visible.
            IsCircularGauge = !IsLinearGauge;
            }

        async Task InitializePicker ()
            {
            // Example: with a screen height of 700, the scroll view requests 350.
            PickerScrollView.HeightRequest = App.ScreenSize.Height (this) * HeightFactor;

            // Clearing first keeps repeated ShowPage calls from adding duplicate rows.
            ColorPickerLayouts.Children.Clear ();

            // Each row is awaited in turn, so rows are added in the order of AppColor.ColorNames.
            for (var Index = 0; Index < AppColor.ColorNames.Count; Index++)
                await InitializePicker (Index);
            }

        async Task InitializePicker (int Index)
            {
            var ColorName = AppColor.ColorNames[Index];
            var Color = await AppColor.GetColor (AppColor.ColorNames[Index]);

            // The row's ClassId is the colour name, and GaugeColors_Clicked finds the row to
            // scroll to by comparing it with SelectedColorName.
            var StackLayout = new StackLayout () { ClassId = ColorName, Orientation = StackOrientation.Horizontal };

            // Child 0 is the name label and child 1 is the swatch; the picker handlers cast the
            // children by these positions.
            var SelectionLabelText = new Label ();
            var SelectionLabelName = new Label ();

            Controls.SetRowText (SelectionLabelText, ColorName, TextSizes.TextSettings, 60);
            Controls.SetRowText (SelectionLabelName, TextSizes.TextSettings, 40);

            SelectionLabelText.Text = ColorName;
            SelectionLabelName.BackgroundColor = Color;

            StackLayout.Children.Add (SelectionLabelText);
            StackLayout.Children.Add (SelectionLabelName);

            var TapGestureRecognizer = new TapGestureRecognizer ();

            TapGestureRecognizer.NumberOfTapsRequired = 1;
            // Every picker row shares ColorPicker_Clicked, which tells the rows apart by the
            // sender.
            TapGestureRecognizer.Tapped += ColorPicker_Clicked;

            StackLayout.GestureRecognizers.Add (TapGestureRecognizer);

            ColorPickerLayouts.Children.Add (StackLayout);
            }

        /// <summary>
        /// Rebuilds the part rows for the current mode. It hides the picker, resets the prompt,
        /// loads the colours into App.VehicleDash, removes any part highlight, refills the rows and
        /// relabels the mode button. ResetColors and the day/night toggle both call it again.
        /// </summary>
        public override async Task DisplayData ()
            {
            if (IsRotatingPage)
                return;

            ColorText.Text = Language.Base.CustomColors_SelectGaugeColor;
            ColorPickerLayouts.IsVisible = false;

            // Runs before SetColorControls, which reads the Day_ and Night_ names from
            // App.VehicleDash.
            LoadColors ();
            // Called without a layout, so PreviousColorLayout becomes null and the next tap starts
            // fresh.
            ClearColorLayout ();
            await SetColorControls ();

            ShowButtons ();
            }

        void LoadColors ()
            {
            if (IsTextGauge)
                {
                App.VehicleDash.LoadColors (TextParameter);
                return;
                }

            App.VehicleDash.LoadColors (GaugeParameter);
            }

        /// <summary>
        /// Restores the previously highlighted part row, both its labels and the row itself, to the
        /// page background, then records ColorLayout as the new previous row; calling it with no
        /// argument just clears the highlight.
        /// </summary>
        void ClearColorLayout (StackLayout ColorLayout = null)
            {
            if (PreviousColorLayout != null)
                {
                var ColorNameLabel = (Label)PreviousColorLayout.Children[0];
                var ColorLabel = (Label)PreviousColorLayout.Children[1];

                ColorNameLabel.BackgroundColor = AppColor.PageBackground;
                ColorLabel.BackgroundColor = ColorNameLabel.BackgroundColor;
                PreviousColorLayout.BackgroundColor = ColorNameLabel.BackgroundColor;
                }

            PreviousColorLayout = ColorLayout;
            }

        /// <summary>
        /// Picks the set of names to edit for the mode, shows them in the part rows, and decides
        /// which rows are visible for the gauge kind.
        /// </summary>
        async Task SetColorControls ()
            {
            // Load the editable colors based on {DayNight} mode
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
                DayNight_KnobColorName = App.VehicleDash.Day_KnobColorName;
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

            // Linear and Circular both
            await SetControls (NameColorName, NameColorColor, DayNight_NameColorName);
            await SetControls (ValueColorName, ValueColorColor, DayNight_ValueColorName);
            await SetControls (ValueWarningColorName, ValueWarningColorColor, DayNight_ValueWarningColorName);
            await SetControls (DangerColorName, DangerColorColor, DayNight_DangerColorName);

            // A text gauge shows the borders and background rows plus the four shared rows, hides
            // every gauge-only row, and returns before the gauge-only rows are filled.
            if (IsTextGauge)
                {
                BordersColorLayout.IsVisible = true;
                BackgroundColorLayout.IsVisible = true;
                await SetControls (BordersColorName, BordersColorColor, DayNight_BordersColorName);
                await SetControls (BackgroundColorName, BackgroundColorColor, DayNight_BackgroundColorName);

                ScaleColorLayout.IsVisible = false;
                LabelColorLayout.IsVisible = false;
                TickColorLayout.IsVisible = false;
                GoodColorLayout.IsVisible = false;
                WarningColorLayout.IsVisible = false;
                RimColorLayout.IsVisible = false;
                KnobColorLayout.IsVisible = false;
                NeedleColorLayout.IsVisible = false;

                return;
                }

            // Gauge only
            BordersColorLayout.IsVisible = false;
            BackgroundColorLayout.IsVisible = false;

            ScaleColorLayout.IsVisible = true;
            LabelColorLayout.IsVisible = true;
            TickColorLayout.IsVisible = true;
            GoodColorLayout.IsVisible = true;
            WarningColorLayout.IsVisible = true;
            // Linear gauges keep these three rows hidden, although their labels are still filled
            // below.
            RimColorLayout.IsVisible = IsCircularGauge;
            KnobColorLayout.IsVisible = IsCircularGauge;
            NeedleColorLayout.IsVisible = IsCircularGauge;

            await SetControls (RimColorName, RimColorColor, DayNight_RimColorName);
            await SetControls (KnobColorName, KnobColorColor, DayNight_KnobColorName);
            await SetControls (NeedleColorName, NeedleColorColor, DayNight_NeedleColorName);
            await SetControls (ScaleColorName, ScaleColorColor, DayNight_ScaleColorName);
            await SetControls (LabelColorName, LabelColorColor, DayNight_LabelColorName);
            await SetControls (TickColorName, TickColorColor, DayNight_TickColorName);
            await SetControls (GoodColorName, GoodColorColor, DayNight_GoodColorName);
            await SetControls (WarningColorName, WarningColorColor, DayNight_WarningColorName);
            }

        /// <summary>
        /// Shows the stored name as text and resolves that name to a colour for the swatch.
        /// </summary>
        async Task SetControls (Label ColorNameLabel, Label ColorLabel, string AppColorName)
            {
            ColorNameLabel.Text = AppColorName;
            ColorLabel.BackgroundColor = await AppColor.GetColor (AppColorName);
            }

        /// <summary>
        /// Asks for confirmation, naming the mode being reset. On consent it resets only that
        /// mode's colours for this gauge, marks the change so it is pushed back later, and
        /// redisplays the rows from the reset values.
        /// </summary>
        async Task ResetColors ()
            {
            var DayNight = IsDayColors ? Language.Base.CustomColors_DayButton : Language.Base.CustomColors_NightButton;
            var Message = Language.Base.CustomColors_ResetGaugeWarning.Replace (DayNightColorsToken, DayNight);
            var Answer = await App.Alert.ShowConfirmAlert (Language.Base.CustomColors_ColorsTitle, Message);

            if (!Answer)
                return;

            if (IsTextGauge)
                App.VehicleDash.ResetGaugeColors (IsDayColors, TextParameter);
            else
                App.VehicleDash.ResetGaugeColors (IsDayColors, GaugeParameter);

            // Without this flag, UpdateColors would not send the reset values on.
            IsColorsChanged = true;

            await DisplayData ();
            }

        /// <summary>
        /// Sends the edited colours for the current gauge kind to App.VehicleDash, but only after a
        /// change or a reset; it is called before a mode switch and when the page disappears.
        /// </summary>
        void UpdateColors ()
            {
            if (IsColorsChanged)
                {
                if (IsTextGauge)
                    {
                    App.VehicleDash.UpdateColors (TextParameter);
                    return;
                    }

                App.VehicleDash.UpdateColors (GaugeParameter);
                }
            }

        /// <summary>
        /// The button names the mode the user would switch to, so it reads night while day colours
        /// are edited and day otherwise.
        /// </summary>
        void ShowButtons ()
            {
            if (IsDayColors)
                DayNightButton.Text = Language.Base.CustomColors_NightButton;
            else
                DayNightButton.Text = Language.Base.CustomColors_DayButton;
            }

        #endregion

        #region EVENT HANDLERS

        /// <summary>
        /// Each part handler passes its part, and that part's current name for the edited mode, to
        /// GaugeColors_Clicked.
        /// </summary>
        void RimColor_Clicked (object sender, EventArgs e)
            {
            GaugeColors_Clicked (sender, AppColor.Colors.GaugeRim, DayNight_RimColorName);
            }

        void NameColor_Clicked (object sender, EventArgs e)
            {
            GaugeColors_Clicked (sender, AppColor.Colors.GaugeName, DayNight_NameColorName);
            }

        void ValueColor_Clicked (object sender, EventArgs e)
            {
            GaugeColors_Clicked (sender, AppColor.Colors.GaugeValue, DayNight_ValueColorName);
            }

        void BordersColor_Clicked (object sender, EventArgs e)
            {
            GaugeColors_Clicked (sender, AppColor.Colors.GaugeBorders, DayNight_BordersColorName);
            }

        void ScaleColor_Clicked (object sender, EventArgs e)
            {
            GaugeColors_Clicked (sender, AppColor.Colors.GaugeScale, DayNight_ScaleColorName);
            }

        void LabelColor_Clicked (object sender, EventArgs e)
            {
            GaugeColors_Clicked (sender, AppColor.Colors.GaugeLabel, DayNight_LabelColorName);
            }

        void TickColor_Clicked (object sender, EventArgs e)
            {
            GaugeColors_Clicked (sender, AppColor.Colors.GaugeTick, DayNight_TickColorName);
            }

        void KnobColor_Clicked (object sender, EventArgs e)
            {
            GaugeColors_Clicked (sender, AppColor.Colors.GaugeKnob, DayNight_KnobColorName);
            }

        void NeedleColor_Clicked (object sender, EventArgs e)
            {
            GaugeColors_Clicked (sender, AppColor.Colors.GaugeNeedle, DayNight_NeedleColorName);
            }

        void GoodColor_Clicked (object sender, EventArgs e)
            {
            GaugeColors_Clicked (sender, AppColor.Colors.GaugeGood, DayNight_GoodColorName);
            }

        void WarningColor_Clicked (object sender, EventArgs e)
            {
            // On a text gauge the warning row edits the value-warning colour, which matches the
            // relabelling in ShowPage.
            if (IsTextGauge)
                {
                ValueWarningColor_Clicked (sender, e);
                return;
                }

            GaugeColors_Clicked (sender, AppColor.Colors.GaugeWarning, DayNight_WarningColorName);
            }

        void ValueWarningColor_Clicked (object sender, EventArgs e)
            {
            GaugeColors_Clicked (sender, AppColor.Colors.GaugeValueWarning, DayNight_ValueWarningColorName);
            }

        void DangerColor_Clicked (object sender, EventArgs e)
            {
            GaugeColors_Clicked (sender, AppColor.Colors.GaugeDanger, DayNight_DangerColorName);
            }

        void BackgroundColor_Clicked (object sender, EventArgs e)
            {
            GaugeColors_Clicked (sender, AppColor.Colors.GaugeBackground, DayNight_BackgroundColorName);
            }

        /// <summary>
        /// Handles a tap on a part row. The sender must be a row StackLayout whose child 0 is the
        /// name label and whose child 1 is the swatch. Taps are ignored unless this page is the
        /// current one.
        /// </summary>
        void GaugeColors_Clicked (object sender, AppColor.Colors Colors, string ColorName)
            {
            var ColorsLayout = (StackLayout)sender;

            if (App.CurrentPage.ClassId != ClassId)
                return;

            // The part's current colour becomes the name the picker will scroll to.
            SelectedColorName = ColorName;

            // The old highlight is removed and this row is remembered before the repeat check, so
            // a repeat tap also clears this row's highlight.
            ClearColorLayout (ColorsLayout);

            // Tapping the same part again while the picker is open closes the picker, like a
            // toggle.
            if ((SelectedColor == Colors) && (ColorPickerLayouts.IsVisible))
                {
                GaugeColors_Completed ();
                return;
                }

            var ColorNameLabel = (Label)ColorsLayout.Children[0];
            var ColorLabel = (Label)ColorsLayout.Children[1];

            ColorNameLabel.BackgroundColor = AppColor.TextHilite;
            ColorLabel.BackgroundColor = ColorNameLabel.BackgroundColor;
            ColorsLayout.BackgroundColor = ColorNameLabel.BackgroundColor;

            ColorText.Text = ColorNameLabel.Text;
            SelectedColor = Colors;
            // Resets the picker selection so that the first colour tapped for this part is not
            // taken for a repeat.
            SelectedPicker = (AppColor.Colors)(-1);

            // Opening and scrolling the picker is queued on the main thread, so it runs after this
            // tap handler has returned.
            MainThread.BeginInvokeOnMainThread (() => { GaugeColors_Clicked (); });
            }

        /// <summary>
        /// Closes the picker and puts the prompt back.
        /// </summary>
        void GaugeColors_Completed ()
            {
            ColorPickerLayouts.IsVisible = false;
            ColorText.Text = Language.Base.CustomColors_SelectColor;
            }

        /// <summary>
        /// Shows the picker, moves the highlight to the row for SelectedColorName, and scrolls so
        /// that row is centred. SelectedColorName must equal the ClassId of one picker row, because
        /// the found row is used without a null check.
        /// </summary>
        async void GaugeColors_Clicked ()
            {
            Label ColorNameLabel;

            ColorPickerLayouts.IsVisible = true;

            StackLayout PickerLayout = null;

            if (PreviousPickerLayout != null)
                {
                ColorNameLabel = (Label)PreviousPickerLayout.Children[0];
                // The previous picker row is set to this page's BackgroundColor.
                ColorNameLabel.BackgroundColor = BackgroundColor;
                PreviousPickerLayout.BackgroundColor = ColorNameLabel.BackgroundColor;
                }

            foreach (var Layout in ColorPickerLayouts.Children)
                if (Layout.ClassId == SelectedColorName)
                    {
                    PickerLayout = (StackLayout)Layout;
                    break;
                    }

            PreviousPickerLayout = PickerLayout;

            ColorNameLabel = (Label)PickerLayout.Children[0];
            ColorNameLabel.BackgroundColor = AppColor.TextHilite;
            PickerLayout.BackgroundColor = ColorNameLabel.BackgroundColor;

            // Centring example: with the row at Y 600, a row 40 high and a view 400 high, Y
            // becomes 600 - (400 - 40) / 2 = 420, which leaves 180 units above and below the row.
            var Y = PickerLayout.Y;
            Y -= (PickerScrollView.Height - PickerLayout.Height) / 2;

            // The scroll is done without animation.
            await Controls.ScrollToY (PickerScrollView, Y, false);
            }

        /// <summary>
        /// Handles a tap on a picker row and ignores it unless this page is the current one. The
        /// colour's index comes from the text of the name label.
        /// </summary>
        void ColorPicker_Clicked (object sender, EventArgs e)
            {
            if (App.CurrentPage.ClassId != ClassId)
                return;

            var PickerSender = (StackLayout)sender;
            var PickerColorNameLabel = (Label)PickerSender.Children[0];
            var PickerColorLabel = (Label)PickerSender.Children[1];

            var ColorName = PickerColorNameLabel.Text;
            var Colors = (AppColor.Colors)AppColor.GetColorNameIndex (PickerColorNameLabel.Text);

            // The previous picker highlight is cleared and this row is remembered before the
            // repeat check, so tapping the same colour twice closes the picker with no row
            // highlighted.
            ClearPickerLayout (PickerSender);

            // A second tap on the same colour while the picker is open only closes it; no colour
            // is reapplied.
            if ((SelectedPicker == Colors) && (ColorPickerLayouts.IsVisible))
                {
                GaugeColors_Completed ();
                return;
                }

            PickerColorNameLabel.BackgroundColor = AppColor.TextHilite;
            PickerSender.BackgroundColor = PickerColorNameLabel.BackgroundColor;

            SelectedPicker = Colors;

            // Applying the colour is queued on the main thread, after this handler returns.
            MainThread.BeginInvokeOnMainThread (() => { ColorPicker_Clicked (ColorName); });
            }

        /// <summary>
        /// Does for the picker what ClearColorLayout does for the part rows: restores the previous
        /// picker row to the page background and records the new one.
        /// </summary>
        void ClearPickerLayout (StackLayout PickerLayout = null)
            {
            if (PreviousPickerLayout != null)
                {
                var PickerColorLabel = (Label)PreviousPickerLayout.Children[0];
                PickerColorLabel.BackgroundColor = AppColor.PageBackground;
                PreviousPickerLayout.BackgroundColor = PickerColorLabel.BackgroundColor;
                }

            PreviousPickerLayout = PickerLayout;
            }

        /// <summary>
        /// Stores the picked name and routes it, by the part chosen earlier, to that part's labels,
        /// working name and Day_ and Night_ fields. A SelectedColor that matches no case changes
        /// nothing.
        /// </summary>
        void ColorPicker_Clicked (string ColorName)
            {
            SelectedColorName = ColorName;

            switch (SelectedColor)
                {
                // single color
                case AppColor.Colors.GaugeRim:
                    ColorPicker_SelectionChanged (RimColorName, RimColorColor, ref DayNight_RimColorName, ref App.VehicleDash.Day_RimColorName, ref App.VehicleDash.Night_RimColorName);
                    break;

                case AppColor.Colors.GaugeName:
                    ColorPicker_SelectionChanged (NameColorName, NameColorColor, ref DayNight_NameColorName, ref App.VehicleDash.Day_NameColorName, ref App.VehicleDash.Night_NameColorName);
                    break;

                case AppColor.Colors.GaugeValue:
                    ColorPicker_SelectionChanged (ValueColorName, ValueColorColor, ref DayNight_ValueColorName, ref App.VehicleDash.Day_ValueColorName, ref App.VehicleDash.Night_ValueColorName);
                    break;

                case AppColor.Colors.GaugeBorders:
                    ColorPicker_SelectionChanged (BordersColorName, BordersColorColor, ref DayNight_BordersColorName, ref App.VehicleDash.Day_BordersColorName, ref App.VehicleDash.Night_BordersColorName);
                    break;

                case AppColor.Colors.GaugeScale:
                    ColorPicker_SelectionChanged (ScaleColorName, ScaleColorColor, ref DayNight_ScaleColorName, ref App.VehicleDash.Day_ScaleColorName, ref App.VehicleDash.Night_ScaleColorName);
                    break;

                case AppColor.Colors.GaugeLabel:
                    ColorPicker_SelectionChanged (LabelColorName, LabelColorColor, ref DayNight_LabelColorName, ref App.VehicleDash.Day_LabelColorName, ref App.VehicleDash.Night_LabelColorName);
                    break;

                case AppColor.Colors.GaugeTick:
                    ColorPicker_SelectionChanged (TickColorName, TickColorColor, ref DayNight_TickColorName, ref App.VehicleDash.Day_TickColorName, ref App.VehicleDash.Night_TickColorName);
                    break;

                case AppColor.Colors.GaugeKnob:
                    ColorPicker_SelectionChanged (KnobColorName, KnobColorColor, ref DayNight_KnobColorName, ref App.VehicleDash.Day_KnobColorName, ref App.VehicleDash.Night_KnobColorName);
                    break;

                case AppColor.Colors.GaugeNeedle:
                    ColorPicker_SelectionChanged (NeedleColorName, NeedleColorColor, ref DayNight_NeedleColorName, ref App.VehicleDash.Day_NeedleColorName, ref App.VehicleDash.Night_NeedleColorName);
                    break;

                case AppColor.Colors.GaugeGood:
                    ColorPicker_SelectionChanged (GoodColorName, GoodColorColor, ref DayNight_GoodColorName, ref App.VehicleDash.Day_GoodColorName, ref App.VehicleDash.Night_GoodColorName);
                    break;

                case AppColor.Colors.GaugeWarning:
                    ColorPicker_SelectionChanged (WarningColorName, WarningColorColor, ref DayNight_WarningColorName, ref App.VehicleDash.Day_WarningColorName, ref App.VehicleDash.Night_WarningColorName);
                    break;

                case AppColor.Colors.GaugeValueWarning:
                    ColorPicker_SelectionChanged (ValueWarningColorName, ValueWarningColorColor, ref DayNight_ValueWarningColorName, ref App.VehicleDash.Day_ValueWarningColorName, ref App.VehicleDash.Night_ValueWarningColorName);
                    break;

                case AppColor.Colors.GaugeDanger:
                    ColorPicker_SelectionChanged (DangerColorName, DangerColorColor, ref DayNight_DangerColorName, ref App.VehicleDash.Day_DangerColorName, ref App.VehicleDash.Night_DangerColorName);
                    break;

                // single colors
                case AppColor.Colors.GaugeBackground:
                    ColorPicker_SelectionChanged (BackgroundColorName, BackgroundColorColor, ref DayNight_BackgroundColorName, ref App.VehicleDash.Day_BackgroundColorName, ref App.VehicleDash.Night_BackgroundColorName);
                    break;
                }
            }

        /// <summary>
        /// Always updates the part's name label and swatch. It writes to the working name and, by
        /// mode, to the App.VehicleDash day or night field only when the name differs, and only
        /// then marks the colours as changed. Example: picking the name that is already shown
        /// leaves IsColorsChanged as it was.
        /// </summary>
        void ColorPicker_SelectionChanged (Label ColorNameLabel, Label ColorLabel, ref string ColorName, ref string DayColorName, ref string NightColorName)
            {
            ColorNameLabel.Text = SelectedColorName;
            // Uses the synchronous colour lookup, unlike SetControls.
            ColorLabel.BackgroundColor = AppColor.GetColorEx (SelectedColorName);

            if (ColorName == SelectedColorName)
                return;

            ColorName = SelectedColorName;

            if (IsDayColors)
                DayColorName = ColorName;
            else
                NightColorName = ColorName;

            IsColorsChanged = true;
            }

        async void DayNightButton_Clicked (object sender, EventArgs e)
            {
            // Pushes the changes for the mode being left before flipping; DisplayData then reloads
            // and shows the other mode.
            UpdateColors ();

            IsDayColors = !IsDayColors;

            await DisplayData ();
            }

        async void ResetButton_Clicked (object sender, EventArgs e)
            {
            // The whole reset, including the confirmation, happens in ResetColors.
            await ResetColors ();
            }

        #endregion
        }
    }
