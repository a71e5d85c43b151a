/*
 * Builds the gauge customization screen each time the page is shown, by setting the text, sizes
 * and input types of every control declared for this page. ShowPage first runs the base page setup
 * and records whether the vehicle dash has any text gauges and any graphic gauges. It then works
 * through one section of rows at a time. For each section it stores the link or check box object
 * returned by the Controls helpers in a class field, and builds some alert descriptions by
 * swapping tokens in shared language templates. It finishes by choosing one button width for the
 * screen's orientation, setting the buttons, and filling the gauge selection pickers.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;

namespace FennoVan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GaugeCustomize : AsyncBasePage
    {
        /// <summary>
        /// Rebuilds every label, entry, picker and check box on the page from the current
        /// Language.Base strings, so it can run again on each show. The ContentPage parameter is
        /// not read here: the base call is given this page instead. Control objects returned by the
        /// Controls helpers are kept in fields rather than locals, so code elsewhere in the class
        /// can reach them later.
        /// </summary>
        public override async Task ShowPage(ContentPage ContentPage)
        {
            // Runs the base page setup before anything else. Every later line then configures
            // controls on a page whose base state is already in place.
            await base.ShowPage(this);

            // Each flag is true only for a count of one or more, so a dash with zero gauges of a
            // kind gives false rather than an error. Both flags are set before the pickers are
            // filled at the end of this method.
            TextGaugesExists = App.VehicleDash.TextCount > 0;
            GraphicGaugesExists = App.VehicleDash.GaugeCount > 0;

            // Titles
            Controls.SetRowHeader(PageTitle, Language.Base.Gauges_Customize_Title, TextSizes.TextBody);
            // Called right after the header row is set and before any other row is built, so the
            // later SetRowTitle calls start from a cleared title width.
            Controls.ResetRowTitleWidth();

            // Gauge Selection
            string TextGaugeData = "";
            // Both picker title strings start empty and are replaced on the next two lines by the
            // language strings for text and graphic gauges.
            string GraphicGaugeData = "";

            TextGaugeData = Language.Base.Gauges_Customize_TextGauges;
            GraphicGaugeData = Language.Base.Gauges_Customize_GraphicGauges;

            // The text gauge and graphic gauge pickers are set up the same way: a row label, then
            // the picker with its title string, a width argument of 75 and centered text. The
            // pickers are filled with items only at the end of the method.
            Controls.SetRowLabel(TextGaugeSelectionTitle, Language.Base.Gauges_Common_TextSelection, TextSizes.TextSettings);
            Controls.SetRowPicker(TextGaugeSelectionPicker, TextGaugeSelectionPickerTitle, TextGaugeData, TextSizes.TextSettings, 75, TextAlignment.Center);
            Controls.SetRowLabel(GraphicGaugeSelectionTitle, Language.Base.Gauges_Common_GraphicSelection, TextSizes.TextSettings);
            Controls.SetRowPicker(GraphicGaugeSelectionPicker, GraphicGaugeSelectionPickerTitle, GraphicGaugeData, TextSizes.TextSettings, 75, TextAlignment.Center);
            TextGaugeSelectionPickerTitle.IsVisible = false;
            GraphicGaugeSelectionPickerTitle.IsVisible = false;

            // Backup Gauges
            BackupGaugeLink = Controls.GetPageLink(BackupGaugeLayout, Language.Base.Gauges_Customize_Backup, Language.Base.Gauges_Customize_BackupText + Language.Base.Gauges_Customize_BackupText1, TextSizes.TextSettings, false);

            // Restore Gauges
            RestoreGaugeLink = Controls.GetPageLink(RestoreGaugeLayout, Language.Base.Gauges_Customize_Restore, Language.Base.Gauges_Customize_RestoreText, TextSizes.TextSettings, false);

            // Gauge Custom Colors
            ColorsLink = Controls.GetPageLink(ColorsLayout, Language.Base.CustomColors_ColorsTitle, Language.Base.CustomColors_ColorsGaugeText, TextSizes.TextSettings, false);

            // Gauge Filler
            GaugePortraitFillerLink = Controls.GetPageLink(GaugePortraitFillerLayout, Language.Base.Gauges_Customize_PortraitFiller, Language.Base.Gauges_Customize_PortraitFillerText, TextSizes.TextSettings, false);
            // The portrait and landscape filler rows are built as two separate links, and each has
            // its own numeric entry below.
            GaugeLandscapeFillerLink = Controls.GetPageLink(GaugeLandscapeFillerLayout, Language.Base.Gauges_Customize_LandscapeFiller, Language.Base.Gauges_Customize_LandscapeFillerText, TextSizes.TextSettings, false);
            GaugePortraitFillerEntry.SetProperties(KeyboardTypes.Numeric, TextSizes.TextSettings, "", 0);
            GaugeLandscapeFillerEntry.SetProperties(KeyboardTypes.Numeric, TextSizes.TextSettings, "", 0);

            // Gauge Layout
            GaugeLocationLink = Controls.GetPageLink(GaugeLocationLayout, Language.Base.Gauges_Customize_Location, "", TextSizes.TextSettings, false);
            // The X and Y titles share the width argument 35, and their entries on the next lines
            // share 70, so the two rows line up with each other.
            Controls.SetRowTitle(GaugeAbsoluteXText, Language.Base.Gauges_Customize_AbsoluteX, TextSizes.TextSettings, 35);
            Controls.SetRowTitle(GaugeAbsoluteYText, Language.Base.Gauges_Customize_AbsoluteY, TextSizes.TextSettings, 35);
            GaugeAbsoluteXEntry.SetProperties(KeyboardTypes.Numeric, TextSizes.TextSettings, "", 70);
            GaugeAbsoluteYEntry.SetProperties(KeyboardTypes.Numeric, TextSizes.TextSettings, "", 70);
            // The center button has its text assigned directly, and its help text is set as a row
            // title with a width argument of 100.
            CenterButton.Text = Language.Base.Gauges_Customize_CenterButton;
            Controls.SetRowTitle(CenterButtonHelp, Language.Base.Gauges_Customize_CenterButtonHelp, TextSizes.TextSettings, 100);

            // Font Size
            FontSizeLink = Controls.GetPageLink(FontSizeLayout, Language.Base.Gauges_Customize_FontSize, "", TextSizes.TextSettings, false);
            // The name font size title is given an empty string here, while the value font size
            // title gets a language string. Its text is therefore not set from Language.Base in
            // this method.
            Controls.SetRowTitle(NameFontSizeText, "", TextSizes.TextSettings, 16);
            Controls.SetRowTitle(ValueFontSizeText, Language.Base.Gauges_Customize_ValueFontLabel, TextSizes.TextSettings, 16);
            // Both font size entries are numeric with the same width argument of 60.
            NameFontSizeEntry.SetProperties(KeyboardTypes.Numeric, TextSizes.TextSettings, "", 60);
            ValueFontSizeEntry.SetProperties(KeyboardTypes.Numeric, TextSizes.TextSettings, "", 60);

            // Font Attributes
            FontAttributeLink = Controls.GetPageLink(FontAttributeLayout, Language.Base.Gauges_Customize_FontAttribute, "", TextSizes.TextSettings, false);
            // This SetRowPicker overload takes a title string, 50 and -1 with no text size, unlike
            // the gauge selection pickers above. The name picker gets an empty title and the value
            // picker a language string.
            Controls.SetRowPicker(NameFontAttributePicker, NameFontAttributeTitle, "", 50, -1);
            // Clearing before adding keeps the list at exactly four items when ShowPage runs more
            // than once, because Items.Add appends to whatever the list already holds.
            NameFontAttributePicker.Items.Clear();
            // Item order fixes the index of each choice: 0 None, 1 Bold, 2 Italic, 3 BoldItalic.
            // Any code that maps SelectedIndex back to a font attribute depends on this order.
            NameFontAttributePicker.Items.Add(Language.Base.Gauges_Customize_FontAttributeNone);
            NameFontAttributePicker.Items.Add(Language.Base.Gauges_Customize_FontAttributeBold);
            NameFontAttributePicker.Items.Add(Language.Base.Gauges_Customize_FontAttributeItalic);
            NameFontAttributePicker.Items.Add(Language.Base.Gauges_Customize_FontAttributeBoldItalic);
            // Selecting index 0 starts the picker on None until a gauge's own setting is applied.
            NameFontAttributePicker.SelectedIndex = 0;
            // The value picker repeats the same clear, add four items in the same order, and
            // select 0 steps, so both pickers share the same index meanings.
            Controls.SetRowPicker(ValueFontAttributePicker, ValueFontAttributeTitle, Language.Base.Gauges_Customize_ValueFontAttribute, 50, -1);
            ValueFontAttributePicker.Items.Clear();
            ValueFontAttributePicker.Items.Add(Language.Base.Gauges_Customize_FontAttributeNone);
            ValueFontAttributePicker.Items.Add(Language.Base.Gauges_Customize_FontAttributeBold);
            ValueFontAttributePicker.Items.Add(Language.Base.Gauges_Customize_FontAttributeItalic);
            ValueFontAttributePicker.Items.Add(Language.Base.Gauges_Customize_FontAttributeBoldItalic);
            ValueFontAttributePicker.SelectedIndex = 0;

            // Gauge Size
            GaugeSizeLink = Controls.GetPageLink(GaugeSizeLayout, Language.Base.Gauges_Customize_Size, "", TextSizes.TextSettings, false);
            // Percent, width and height titles share the width argument 20, and their entries
            // share 70, keeping the three size rows in columns.
            Controls.SetRowTitle(GaugePercentText, Language.Base.Gauges_Customize_SizePercent, TextSizes.TextSettings, 20);
            Controls.SetRowTitle(GaugeWidthText, Language.Base.Gauges_Customize_SizeWidth, TextSizes.TextSettings, 20);
            Controls.SetRowTitle(GaugeHeightText, Language.Base.Gauges_Customize_SizeHeight, TextSizes.TextSettings, 20);
            GaugePercentEntry.SetProperties(KeyboardTypes.Numeric, TextSizes.TextSettings, "", 70);
            GaugeWidthEntry.SetProperties(KeyboardTypes.Numeric, TextSizes.TextSettings, "", 70);
            GaugeHeightEntry.SetProperties(KeyboardTypes.Numeric, TextSizes.TextSettings, "", 70);

            // Gauge Spacing
            GaugeSpacingLink = Controls.GetPageLink(GaugeSpacingLayout, Language.Base.Gauges_Customize_Spacing, "", TextSizes.TextSettings, false);
            Controls.SetRowTitle(GaugeSpacingLeftText, Language.Base.Gauges_Customize_SpacingLeft, TextSizes.TextSettings, 20);
            Controls.SetRowTitle(GaugeSpacingRightText, Language.Base.Gauges_Customize_SpacingRight, TextSizes.TextSettings, 20);
            // The filler spacing title is set from the same Gauges_Customize_SpacingRight string
            // as the right spacing title on the line above.
            Controls.SetRowTitle(GaugeSpacingFillerText, Language.Base.Gauges_Customize_SpacingRight, TextSizes.TextSettings, 20);
            Controls.SetRowTitle(GaugeSpacingTopText, Language.Base.Gauges_Customize_SpacingTop, TextSizes.TextSettings, 20);
            Controls.SetRowTitle(GaugeSpacingBottomText, Language.Base.Gauges_Customize_SpacingBottom, TextSizes.TextSettings, 20);
            Controls.SetRowTitle(GaugeSpacingMiddleText, Language.Base.Gauges_Customize_SpacingMiddle, TextSizes.TextSettings, 20);
            // The six spacing entries share one keyboard type held in this local:
            // NumericMinusSign, not the Numeric type used by the other numeric entries in this
            // method.
            KeyboardTypes properties = KeyboardTypes.NumericMinusSign;
            GaugeSpacingLeftEntry.SetProperties(properties, TextSizes.TextSettings, "", 60);
            GaugeSpacingRightEntry.SetProperties(properties, TextSizes.TextSettings, "", 60);
            GaugeSpacingFillerEntry.SetProperties(properties, TextSizes.TextSettings, "", 60);
            GaugeSpacingTopEntry.SetProperties(properties, TextSizes.TextSettings, "", 60);
            GaugeSpacingBottomEntry.SetProperties(properties, TextSizes.TextSettings, "", 60);
            GaugeSpacingMiddleEntry.SetProperties(properties, TextSizes.TextSettings, "", 60);

            // Alignment
            GaugeAlignmentLink = Controls.GetPageLink(GaugeAlignmentLayout, Language.Base.Gauges_Customize_Alignment, Language.Base.Gauges_Customize_AlignmentText, TextSizes.TextSettings, false);
            TopAlignmentCheckBox = Controls.GetCheckBoxRow(TopAlignmentLayout, TopAlignment, Language.Base.Gauges_Customize_TopAlignment, TextSizes.TextSettings, false);
            MiddleAlignmentCheckBox = Controls.GetCheckBoxRow(MiddleAlignmentLayout, MiddleAlignment, Language.Base.Gauges_Customize_MiddleAlignment, TextSizes.TextSettings, false);
            BottomAlignmentCheckBox = Controls.GetCheckBoxRow(BottomAlignmentLayout, BottomAlignment, Language.Base.Gauges_Customize_BottomAlignment, TextSizes.TextSettings, false);
            LeftAlignmentCheckBox = Controls.GetCheckBoxRow(LeftAlignmentLayout, LeftAlignment, Language.Base.Gauges_Customize_LeftAlignment, TextSizes.TextSettings, false);
            CenterAlignmentCheckBox = Controls.GetCheckBoxRow(CenterAlignmentLayout, CenterAlignment, Language.Base.Gauges_Customize_CenterAlignment, TextSizes.TextSettings, false);
            RightAlignmentCheckBox = Controls.GetCheckBoxRow(RightAlignmentLayout, RightAlignment, Language.Base.Gauges_Customize_RightAlignment, TextSizes.TextSettings, false);

            // Text Image
            TextImageLink = Controls.GetPageLink(TextImageLayout, Language.Base.Gauges_Customize_TextImage, Language.Base.Gauges_Customize_TextImageText, TextSizes.TextSettings, false);
            // The button text is built by replacing DayNightToken in the browse template with the
            // Day word and then appending the Image word. For a template of the form "Browse
            // <token>", the result is "Browse " plus the Day string plus the Image string. The day
            // button uses ButtonColors.Green.
            DayImageButton.SetProperties(Language.Base.Gauges_Customize_BrowseImageButton.Replace(DayNightToken, Language.Base.Gauges_Customize_Day) + Language.Base.Gauges_Customize_Image, ButtonColors.Green);
            // The day and night image labels start with empty text and the TextData color, using
            // the button text size rather than the settings size.
            Controls.SetRowLabel(DayImageText, "", TextSizes.TextButton, AppColor.TextData);
            // This line repeats the day button's text building with the Night word in place of the
            // token and uses ButtonColors.Blue.
            NightImageButton.SetProperties(Language.Base.Gauges_Customize_BrowseImageButton.Replace(DayNightToken, Language.Base.Gauges_Customize_Night) + Language.Base.Gauges_Customize_Image, ButtonColors.Blue);
            Controls.SetRowLabel(NightImageText, "", TextSizes.TextButton, AppColor.TextData);
            // These three check box rows use the GetCheckBoxRow overload without the extra
            // argument that the alignment and border rows pass.
            IsBehindCheckBox = Controls.GetCheckBoxRow(IsBehindLayout, Language.Base.Gauges_Customize_IsBehind, TextSizes.TextSettings, false);
            IsResizeARCheckBox = Controls.GetCheckBoxRow(IsResizeARLayout, Language.Base.Gauges_Customize_IsResizeAR, TextSizes.TextSettings, false);
            IsBackDropCheckBox = Controls.GetCheckBoxRow(IsBackDropLayout, Language.Base.Gauges_Customize_IsBackDrop, TextSizes.TextSettings, false);
            // Image opacity is a numeric entry with width argument 60 and a title width of 20.
            Controls.SetRowTitle(ImageOpacityTitle, Language.Base.Gauges_Customize_ImageOpacity, TextSizes.TextSettings, 20);
            ImageOpacityEntry.SetProperties(KeyboardTypes.Numeric, TextSizes.TextSettings, "", 60);

            // Gauge Borders
            GaugeBordersLink = Controls.GetPageLink(GaugeBordersLayout, Language.Base.Gauges_Customize_Borders, Language.Base.Gauges_Customize_BordersText, TextSizes.TextSettings, false);
            // The four border rows follow the same pattern as the alignment rows: each passes an
            // extra argument naming its side (ShowTopBorder and so on). A single shared border
            // width entry follows them.
            GaugeBorderTopCheckBox = Controls.GetCheckBoxRow(GaugeBorderTopLayout, ShowTopBorder, Language.Base.Gauges_Customize_BorderTop, TextSizes.TextSettings, false);
            GaugeBorderBottomCheckBox = Controls.GetCheckBoxRow(GaugeBorderBottomLayout, ShowBottomBorder, Language.Base.Gauges_Customize_BorderBottom, TextSizes.TextSettings, false);
            GaugeBorderLeftCheckBox = Controls.GetCheckBoxRow(GaugeBorderLeftLayout, ShowLeftBorder, Language.Base.Gauges_Customize_BorderLeft, TextSizes.TextSettings, false);
            GaugeBorderRightCheckBox = Controls.GetCheckBoxRow(GaugeBorderRightLayout, ShowRightBorder, Language.Base.Gauges_Customize_BorderRight, TextSizes.TextSettings, false);
            Controls.SetRowTitle(BorderWidthTitle, Language.Base.Gauges_Customize_BorderWidth, TextSizes.TextSettings, 34);
            BorderWidthEntry.SetProperties(KeyboardTypes.Numeric, TextSizes.TextSettings, "", 60);

            // Show Ranges
            ShowRangesCheckBox = Controls.GetCheckBoxLeft(ShowRangesLayout, ShowRanges, Language.Base.Gauges_Customize_ShowRanges, Language.Base.Gauges_Customize_ShowRangesText, TextSizes.TextSettings, false);

            // Alert Background
            AlertBackgroundCheckBox = Controls.GetCheckBoxLeft(AlertBackgroundLayout, AlertBackground, Language.Base.Gauges_Customize_AlertBackground, Language.Base.Gauges_Customize_AlertBackgroundText, TextSizes.TextSettings, false);

            // Visible Alerts
            VisibleAlertCheckBox = Controls.GetCheckBoxLeft(VisibleAlertLayout, ShowVisibleAlert, Language.Base.Gauges_Customize_VisibleAlert, Language.Base.Gauges_Customize_VisibleAlertText, TextSizes.TextSettings, false);

            // Driving Alert
            DrivingAlertCheckBox = Controls.GetCheckBoxLeft(DrivingAlertLayout, ShowDrivingAlert, Language.Base.Gauges_Customize_DrivingAlert, Language.Base.Gauges_Customize_DrivingAlertText, TextSizes.TextSettings, false);

            // Range Warning/Danger Alerts
            RangeWarningLowAlertText = Language.Base.Gauges_Customize_RangeAlertText.Replace("#Range#", Language.Base.Gauges_Customize_WarningLowRange);
            // All four range alert texts come from one template. Only the literal "#Range#" is
            // replaced, once with each of the warning low, warning high, danger low and danger
            // high words. The results are kept in fields so the range links below, and any other
            // code in the class, can use them.
            RangeWarningHighAlertText = Language.Base.Gauges_Customize_RangeAlertText.Replace("#Range#", Language.Base.Gauges_Customize_WarningHighRange);
            RangeDangerLowAlertText = Language.Base.Gauges_Customize_RangeAlertText.Replace("#Range#", Language.Base.Gauges_Customize_DangerLowRange);
            RangeDangerHighAlertText = Language.Base.Gauges_Customize_RangeAlertText.Replace("#Range#", Language.Base.Gauges_Customize_DangerHighRange);

            // Six alert texts share one template and differ only in the word swapped in for
            // FaultTPMSToken: fault warning, fault danger, regen warning, retarder warning, TPMS
            // warning and TPMS danger.
            FaultWarningAlertText = Language.Base.Gauges_Customize_FaultTPMSAlertText.Replace(FaultTPMSToken, Language.Base.Gauges_Customize_FaultWarningText);
            FaultDangerAlertText = Language.Base.Gauges_Customize_FaultTPMSAlertText.Replace(FaultTPMSToken, Language.Base.Gauges_Customize_FaultDangerText);
            RegenWarningAlertText = Language.Base.Gauges_Customize_FaultTPMSAlertText.Replace(FaultTPMSToken, Language.Base.Gauges_Customize_RegenWarningText);
            RetarderWarningAlertText = Language.Base.Gauges_Customize_FaultTPMSAlertText.Replace(FaultTPMSToken, Language.Base.Gauges_Customize_RetarderWarningText);
            TPMSWarningAlertText = Language.Base.Gauges_Customize_FaultTPMSAlertText.Replace(FaultTPMSToken, Language.Base.Gauges_Customize_TPMSWarningText);
            TPMSDangerAlertText = Language.Base.Gauges_Customize_FaultTPMSAlertText.Replace(FaultTPMSToken, Language.Base.Gauges_Customize_TPMSDangerText);

            // One audio alert description is built by replacing RangeAlertsToken with the range
            // alerts word. It is a local because it is used only by the four audio alert links
            // built below.
            string RangeAlerts_Text = Language.Base.Gauges_Customize_RangeAudioAlertText.Replace(RangeAlertsToken, Language.Base.Dash_Customize_RangeAlerts);

            // Warning Low
            WarningLowLink = Controls.GetPageLink(WarningLowRangeLayout, Language.Base.Gauges_Customize_WarningLow, RangeWarningLowAlertText, TextSizes.TextSettings, false);
            // The line separator of every link in a range block is hidden. The range, value and
            // audio alert links of each block are handled the same way.
            WarningLowLink.LineSeparator.IsVisible = false;
            WarningLowValueLink = Controls.GetPageLink(WarningLowValueLayout, Language.Base.Gauges_Customize_RangeValue, Language.Base.Gauges_Customize_WarningLowText, TextSizes.TextSettings, false);
            WarningLowValueLink.LineSeparator.IsVisible = false;
            // The range value entry uses the numeric keyboard with width argument 60, as do the
            // other three range value entries.
            WarningLowValueEntry.SetProperties(KeyboardTypes.Numeric, TextSizes.TextSettings, "", 60);
            // All four audio alert links share the same title and the same RangeAlerts_Text
            // description.
            WarningLowAudioAlertLink = Controls.GetPageLink(WarningLowAudioAlertLayout, Language.Base.Dash_Customize_RangeAlerts, RangeAlerts_Text, TextSizes.TextSettings, false);
            WarningLowAudioAlertLink.LineSeparator.IsVisible = false;

            // Warning High
            WarningHighLink = Controls.GetPageLink(WarningHighRangeLayout, Language.Base.Gauges_Customize_WarningHigh, RangeWarningHighAlertText, TextSizes.TextSettings, false);
            // The warning high block repeats the warning low steps with its own layouts,
            // description text and value entry.
            WarningHighLink.LineSeparator.IsVisible = false;
            WarningHighValueLink = Controls.GetPageLink(WarningHighValueLayout, Language.Base.Gauges_Customize_RangeValue, Language.Base.Gauges_Customize_WarningHighText, TextSizes.TextSettings, false);
            WarningHighValueLink.LineSeparator.IsVisible = false;
            WarningHighValueEntry.SetProperties(KeyboardTypes.Numeric, TextSizes.TextSettings, "", 60);
            WarningHighAudioAlertLink = Controls.GetPageLink(WarningHighAudioAlertLayout, Language.Base.Dash_Customize_RangeAlerts, RangeAlerts_Text, TextSizes.TextSettings, false);
            WarningHighAudioAlertLink.LineSeparator.IsVisible = false;

            // Danger Low
            DangerLowLink = Controls.GetPageLink(DangerLowRangeLayout, Language.Base.Gauges_Customize_DangerLow, RangeDangerLowAlertText, TextSizes.TextSettings, false);
            // The danger low block follows the same three-link pattern, with its separators
            // hidden.
            DangerLowLink.LineSeparator.IsVisible = false;
            DangerLowValueLink = Controls.GetPageLink(DangerLowValueLayout, Language.Base.Gauges_Customize_RangeValue, Language.Base.Gauges_Customize_DangerLowText, TextSizes.TextSettings, false);
            DangerLowValueLink.LineSeparator.IsVisible = false;
            DangerLowValueEntry.SetProperties(KeyboardTypes.Numeric, TextSizes.TextSettings, "", 60);
            DangerLowAudioAlertLink = Controls.GetPageLink(DangerLowAudioAlertLayout, Language.Base.Dash_Customize_RangeAlerts, RangeAlerts_Text, TextSizes.TextSettings, false);
            DangerLowAudioAlertLink.LineSeparator.IsVisible = false;

            // Danger High
            DangerHighLink = Controls.GetPageLink(DangerHighRangeLayout, Language.Base.Gauges_Customize_DangerHigh, RangeDangerHighAlertText, TextSizes.TextSettings, false);
            // The danger high block follows the same three-link pattern, with its separators
            // hidden.
            DangerHighLink.LineSeparator.IsVisible = false;
            DangerHighValueLink = Controls.GetPageLink(DangerHighValueLayout, Language.Base.Gauges_Customize_RangeValue, Language.Base.Gauges_Customize_DangerHighText, TextSizes.TextSettings, false);
            DangerHighValueLink.LineSeparator.IsVisible = false;
            DangerHighValueEntry.SetProperties(KeyboardTypes.Numeric, TextSizes.TextSettings, "", 60);
            DangerHighAudioAlertLink = Controls.GetPageLink(DangerHighAudioAlertLayout, Language.Base.Dash_Customize_RangeAlerts, RangeAlerts_Text, TextSizes.TextSettings, false);
            DangerHighAudioAlertLink.LineSeparator.IsVisible = false;

            // Gauge Start Angle
            GaugeStartAngleLink = Controls.GetPageLink(GaugeStartAngleLayout, Language.Base.Gauges_Customize_StartAngle, Language.Base.Gauges_Customize_StartAngleText.Replace("#StartAngle#", 140d.ToString()), TextSizes.TextSettings, false);

            // Gauge Sweep Angle
            GaugeSweepAngleLink = Controls.GetPageLink(GaugeSweepAngleLayout, Language.Base.Gauges_Customize_SweepAngle, Language.Base.Gauges_Customize_SweepAngleText.Replace("#SweepAngle#", 260d.ToString()), TextSizes.TextSettings, false);

            // Gauge Range Width
            GaugeRangeWidthLink = Controls.GetPageLink(GaugeRangeWidthLayout, Language.Base.Gauges_Customize_RangeWidth, Language.Base.Gauges_Customize_RangeWidthText.Replace(RangeWidthToken, 20d.ToString()), TextSizes.TextSettings, false);

            // Gauge Start Range
            GaugeStartLink = Controls.GetPageLink(GaugeStartLayout, Language.Base.Gauges_Customize_Start, Language.Base.Gauges_Customize_StartText, TextSizes.TextSettings, false);

            // Gauge End Range
            GaugeEndLink = Controls.GetPageLink(GaugeEndLayout, Language.Base.Gauges_Customize_End, Language.Base.Gauges_Customize_EndText, TextSizes.TextSettings, false);

            // Gauge Interval
            GaugeIntervalLink = Controls.GetPageLink(GaugeIntervalLayout, Language.Base.Gauges_Customize_Interval, Language.Base.Gauges_Customize_IntervalText, TextSizes.TextSettings, false);

            // Gauge Sub Interval
            GaugeSubIntervalLink = Controls.GetPageLink(GaugeSubIntervalLayout, Language.Base.Gauges_Customize_SubInterval, Language.Base.Gauges_Customize_SubIntervalText, TextSizes.TextSettings, false);

            // Gauge Good Range
            GaugeGoodLink = Controls.GetPageLink(GaugeGoodLayout, Language.Base.Gauges_Customize_Good, Language.Base.Gauges_Customize_GoodText, TextSizes.TextSettings, false);

            // Gauge Knob Radius
            KnobRadiusLink = Controls.GetPageLink(KnobRadiusLayout, Language.Base.Gauges_Customize_KnobRadius, "", TextSizes.TextSettings, false);

            // Gauge Needle Length
            NeedleLengthLink = Controls.GetPageLink(NeedleLengthLayout, Language.Base.Gauges_Customize_NeedleLength, "", TextSizes.TextSettings, false);

            // Gauge Needle Thickness
            NeedleThicknessLink = Controls.GetPageLink(NeedleThicknessLayout, Language.Base.Gauges_Customize_NeedleThickness, "", TextSizes.TextSettings, false);

            // Gauge Scale Label Font Size
            ScaleLabelFontSizeLink = Controls.GetPageLink(ScaleLabelFontSizeLayout, Language.Base.Gauges_Customize_ScaleLabelFontSize, "", TextSizes.TextSettings, false);

            // These entries are set with no width argument, unlike the entries above. The gauge
            // name entry also gets no keyboard type, while the rest use Numeric.
            GaugeNameEntry.SetProperties(TextSizes.TextSettings, "");
            GaugeStartAngleEntry.SetProperties(KeyboardTypes.Numeric, TextSizes.TextSettings, "");
            GaugeSweepAngleEntry.SetProperties(KeyboardTypes.Numeric, TextSizes.TextSettings, "");
            GaugeRangeWidthEntry.SetProperties(KeyboardTypes.Numeric, TextSizes.TextSettings, "");
            KnobRadiusEntry.SetProperties(KeyboardTypes.Numeric, TextSizes.TextSettings, "");
            NeedleLengthEntry.SetProperties(KeyboardTypes.Numeric, TextSizes.TextSettings, "");
            NeedleThicknessEntry.SetProperties(KeyboardTypes.Numeric, TextSizes.TextSettings, "");
            ScaleLabelFontSizeEntry.SetProperties(KeyboardTypes.Numeric, TextSizes.TextSettings, "");
            GaugeStartEntry.SetProperties(KeyboardTypes.Numeric, TextSizes.TextSettings, "");
            GaugeEndEntry.SetProperties(KeyboardTypes.Numeric, TextSizes.TextSettings, "");
            GaugeIntervalEntry.SetProperties(KeyboardTypes.Numeric, TextSizes.TextSettings, "");
            GaugeSubIntervalEntry.SetProperties(KeyboardTypes.Numeric, TextSizes.TextSettings, "");
            GaugeGoodEntry.SetProperties(KeyboardTypes.Numeric, TextSizes.TextSettings, "");

            // Gauge Bar Rim Width
            GaugeBarRimWidthLink = Controls.GetPageLink(GaugeBarRimWidthLayout, "", "", TextSizes.TextSettings, false);
            // The bar rim width link is given empty title and description strings here, and its
            // entry uses the numeric keyboard with no width argument.
            GaugeBarRimWidthEntry.SetProperties(KeyboardTypes.Numeric, TextSizes.TextSettings, "");

            // Scale On Top
            ScaleOnTopCheckBox = Controls.GetCheckBoxLeft(ScaleOnTopLayout, ScaleOnTop, Language.Base.Gauges_Customize_ScaleOnTop, Language.Base.Gauges_Customize_ScaleOnTopText, TextSizes.TextSettings, false);

            // Gradient Bar
            GradientBarCheckBox = Controls.GetCheckBoxLeft(GradientBarLayout, GradientBar, Language.Base.Gauges_Customize_GradientBar, Language.Base.Gauges_Customize_GradientBarText, TextSizes.TextSettings, false);

            // Vertical Orientation
            string VerticalOrientationText = Language.Base.Gauges_Customize_VerticalOrientationText;
            // The Android-specific sentence is added to the vertical orientation description every
            // time, with no platform check in this method.
            VerticalOrientationText += Language.Base.Gauges_Customize_VerticalOrientationTextAndroid;
            // The combined text becomes the description of the vertical orientation check box.
            VerticalOrientationCheckBox = Controls.GetCheckBoxLeft(VerticalOrientationLayout, VerticalOrientation, Language.Base.Gauges_Customize_VerticalOrientation, VerticalOrientationText, TextSizes.TextSettings, false);

            // Counter Clockwise
            CounterClockwiseCheckBox = Controls.GetCheckBoxLeft(CounterClockwiseLayout, CounterClockwise, Language.Base.Gauges_Customize_CounterClockwise, Language.Base.Gauges_Customize_CounterClockwiseText, TextSizes.TextSettings, false);

            // Show Good Green
            ShowGreenCheckBox = Controls.GetCheckBoxLeft(ShowGreenLayout, ShowGoodGreen, Language.Base.Gauges_Customize_ShowGreen, Language.Base.Gauges_Customize_ShowGreenText, TextSizes.TextSettings, false);

            // Show Labels
            ShowLabelsCheckBox = Controls.GetCheckBoxLeft(ShowLabelsLayout, ShowLabels, Language.Base.Gauges_Customize_ShowLabels, Language.Base.Gauges_Customize_ShowLabelsText, TextSizes.TextSettings, false);

            // Show Value
            ShowValueCheckBox = Controls.GetCheckBoxLeft(ShowValueLayout, ShowValueLabels, Language.Base.Gauges_Customize_ShowValue, Language.Base.Gauges_Customize_ShowValueText, TextSizes.TextSettings, false);

            // Show U/M
            ShowUMCheckBox = Controls.GetCheckBoxLeft(ShowUMLayout, ShowUM, Language.Base.Gauges_Customize_ShowUM, Language.Base.Gauges_Customize_ShowUMText, TextSizes.TextSettings, false);

            // Show Name
            ShowNameCheckBox = Controls.GetCheckBoxLeft(ShowNameLayout, ShowName, Language.Base.Gauges_Customize_ShowName, Language.Base.Gauges_Customize_ShowNameText, TextSizes.TextSettings, false);

            // Hide Cruise
            HideCruiseCheckBox = Controls.GetCheckBoxLeft(HideCruiseLayout, HideCruise, Language.Base.Gauges_Customize_HideCruise, Language.Base.Gauges_Customize_HideCruiseText, TextSizes.TextSettings, false);

            // Show Full Trip Meter
            ShowFullTripMeterCheckBox = Controls.GetCheckBoxLeft(ShowFullTripMeterLayout, IsFullTripMeter, Language.Base.Gauges_Customize_ShowFullTripMeter, Language.Base.Gauges_Customize_ShowFullTripMeterText, TextSizes.TextSettings, false);

            // Show Compass Heading
            ShowHeadingCheckBox = Controls.GetCheckBoxLeft(ShowHeadingLayout, ShowHeading, Language.Base.Gauges_Customize_ShowHeading, Language.Base.Gauges_Customize_ShowHeadingText, TextSizes.TextSettings, false);

            // Show Compass Direction
            ShowDirectionCheckBox = Controls.GetCheckBoxLeft(ShowDirectionLayout, ShowDirection, Language.Base.Gauges_Customize_ShowDirection, Language.Base.Gauges_Customize_ShowDirectionText, TextSizes.TextSettings, false);

            // Rotate Compass
            RotateCompassCheckBox = Controls.GetCheckBoxLeft(RotateCompassLayout, RotateCompass, Language.Base.Gauges_Customize_RotateCompass, Language.Base.Gauges_Customize_RotateCompassText, TextSizes.TextSettings, false);

            // Show Compass Tail
            ShowTailCheckBox = Controls.GetCheckBoxLeft(ShowTailLayout, ShowTail, Language.Base.Gauges_Customize_ShowTail, Language.Base.Gauges_Customize_ShowTailText, TextSizes.TextSettings, false);

            // Match Needle Color
            MatchNeedleColorCheckBox = Controls.GetCheckBoxLeft(MatchNeedleColorLayout, MatchNeedleColor, Language.Base.Gauges_Customize_MatchNeedleColor, Language.Base.Gauges_Customize_MatchNeedleColorText, TextSizes.TextSettings, false);

            // Tire No
            TireNoLink = Controls.GetPageLink(TireNoLayout, Language.Base.Gauges_Customize_TireNo, Language.Base.Gauges_Customize_TireNoText, TextSizes.TextSettings, false);
            TireNoEntry.SetProperties(KeyboardTypes.Numeric, TextSizes.TextSettings, "");

            // Gauge Name
            GaugeNameLink = Controls.GetPageLink(GaugeNameLayout, "", "", TextSizes.TextSettings, false);

            // Group No
            GroupNoLink = Controls.GetPageLink(GroupNoLayout, Language.Base.Gauges_Common_GroupNo, Language.Base.Gauges_Customize_GroupNoText, TextSizes.TextSettings, false);
            // The group number entry is numeric and sits under a link whose title comes from a
            // Gauges_Common string rather than a Gauges_Customize one.
            GroupNoEntry.SetProperties(KeyboardTypes.Numeric, TextSizes.TextSettings, "");

            // Gauge Decimals
            DecimalsLink = Controls.GetPageLink(DecimalsLayout, Language.Base.Gauges_Customize_Decimals, Language.Base.Gauges_Customize_DecimalsText, TextSizes.TextSettings, false);
            // The decimals entry is numeric, with no width argument.
            DecimalsEntry.SetProperties(KeyboardTypes.Numeric, TextSizes.TextSettings, "");

            // Metric
            MetricCheckBox = Controls.GetCheckBoxLeft(MetricLayout, IsMetric, Language.Base.Gauges_Customize_Metric, Language.Base.Gauges_Customize_MetricText, TextSizes.TextSettings, false);

            // Linear Gauge
            LinearGaugeCheckBox = Controls.GetCheckBoxLeft(LinearGaugeLayout, IsLinearGauge, Language.Base.Gauges_Customize_LinearGauge, Language.Base.Gauges_Customize_LinearGaugeText, TextSizes.TextSettings, false);

            // Circle Gauge
            CircleGaugeCheckBox = Controls.GetCheckBoxLeft(CircleGaugeLayout, IsCircleGauge, Language.Base.Gauges_Customize_CircleGauge, Language.Base.Gauges_Customize_CircleGaugeText, TextSizes.TextSettings, false);

            // Template
            TemplateCheckBox = Controls.GetCheckBoxLeft(TemplateLayout, IsTemplate, Language.Base.Gauges_Customize_Template, Language.Base.Gauges_Customize_TemplateText, TextSizes.TextSettings, false);

            // Lock Gauge
            LockGaugeCheckBox = Controls.GetCheckBoxLeft(LockGaugeLayout, IsLocked, Language.Base.Gauges_Customize_LockGauge, Language.Base.Gauges_Customize_LockGaugeText, TextSizes.TextSettings, false);

            // Snap To Grid
            SnapToGridCheckBox = Controls.GetCheckBoxLeft(SnapToGridLayout, SnapToGrid, Language.Base.Gauges_Common_SnapToGrid, Language.Base.Gauges_Common_SnapToGridText + Language.Base.Gauges_Customize_SnapToGridNote, TextSizes.TextSettings, false);

            // Size To Grid
            SizeToGridCheckBox = Controls.GetCheckBoxLeft(SizeToGridLayout, SizeToGrid, Language.Base.Gauges_Common_SizeToGrid, Language.Base.Gauges_Common_SizeToGridText, TextSizes.TextSettings, false);

            // Count Down
            CountDownCheckBox = Controls.GetCheckBoxLeft(CountDownLayout, IsCountDown, Language.Base.Gauges_Customize_CountDown, Language.Base.Gauges_Customize_CountDownText, TextSizes.TextSettings, false);

            // Show Button
            if (App.IsLandscape)
            {
                // The width is chosen from the orientation at the moment ShowPage runs. Show, Save
                // and Reset all get the same value, so they stay equal in width.
                ButtonWidthPercent = ButtonWidthLandscape;
            }
            else
            {
                // In portrait the portrait constant is used instead. A later change of orientation
                // changes the width only when this method runs again.
                ButtonWidthPercent = ButtonWidthPortrait;
            }
            // The Show button gets its language text and the chosen width percent.
            ShowButton.SetProperties(Language.Base.Gauges_Customize_ShowButton, ButtonWidthPercent);

            // Save Button
            SaveButton.SetProperties(Language.Base.Gauges_Customize_SaveButton, ButtonWidthPercent);

            // Reset Button
            ResetButton.SetProperties(Language.Base.Gauges_Customize_ResetButton, ButtonWidthPercent);

            // Set the Buttons Enabled
            SetButtons(false);

            // The text gauge picker is filled only for an absolute layout dash. In any other
            // layout the whole text gauge selection row is hidden.
            if (App.VehicleDash.Data.IsAbsoluteLayout)
            {
                // This call is made after every row above has been created, so it runs against a
                // fully built page.
                SetTextGaugePicker();
            }
            else
            {
                // Hiding the row's layout hides its label and picker together, rather than leaving
                // an empty picker on screen.
                TextGaugeSelectionLayout.IsVisible = false;
            }
            // The graphic gauge picker is filled in both layout modes, as the last step of
            // ShowPage.
            SetGraphicGaugePicker();
        }
    }
}
