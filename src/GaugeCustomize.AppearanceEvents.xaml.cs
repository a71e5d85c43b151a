/*
 * Event handlers for a gauge customization page, grouped by setting. They open and close
 * collapsible sections, toggle checkbox options and commit numeric entries. Each section link's
 * Clicked handler flips its section view and the link's line separator together, so the separator
 * shows only while the section is closed. Closing a section through its link goes through the
 * matching Completed handler, which commits the entry where there is one. Checkbox handlers set
 * IsChecked themselves, copy it into a page property, set the shared IsGaugeChanged flag and
 * usually redraw the preview through ShowGauge or ShowTextGauge.
 */
using Android.Content;

using System;
using System.Threading.Tasks;

using Syncfusion.SfGauge.XForms;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using DalleLor;

using Font = Xamarin.Forms.Font;
using Entry = Xamarin.Forms.Entry;
using Label = Xamarin.Forms.Label;

namespace FennoVan
{
public partial class GaugeCustomize : AsyncBasePage
{

#region Gauge Alignment ---------------------------------------------------------------------------
/// <summary>
/// Opens or closes the alignment section. The same pattern is used by every section link below.
/// </summary>
void GaugeAlignment_Clicked(object sender, EventArgs e)
{
// Taps are ignored unless this page is the one App.CurrentPage reports, so a link on a page that
// is no longer current has no effect.
if (App.CurrentPage.ClassId != ClassId) return;
GaugeAlignmentView.IsVisible = !GaugeAlignmentView.IsVisible;
GaugeAlignmentLink.LineSeparator.IsVisible = !GaugeAlignmentLink.LineSeparator.IsVisible;
// Closing through the link reuses the Completed handler, which leaves the view hidden and the
// separator shown.
if (!GaugeAlignmentView.IsVisible) GaugeAlignment_Completed(sender, e);
}


void GaugeAlignment_Completed(object sender, EventArgs e)
{
GaugeAlignmentView.IsVisible = false;
GaugeAlignmentLink.LineSeparator.IsVisible = true;
}


/// <summary>
/// Left, right and center work as a group where only one can be chosen. The three handlers are
/// identical apart from which flags they set.
/// </summary>
async void LeftAlignment_Checked(object sender, EventArgs e)
{
// A tap on the option that is already checked returns at once. This means the chosen option can't
// be cleared by tapping it again, only by picking another.
if (LeftAlignmentCheckBox.IsChecked) return;

// IsChecked was false to reach this line, so the flip always checks the box. LeftAlignment is then
// true and the branch below always runs.
LeftAlignmentCheckBox.IsChecked = !LeftAlignmentCheckBox.IsChecked;
LeftAlignment = LeftAlignmentCheckBox.IsChecked;

if (LeftAlignment)
{
// Both the backing flags and the other two checkboxes are cleared, so the properties and the
// visible boxes stay in step.
RightAlignment = false;
CenterAlignment = false;
RightAlignmentCheckBox.IsChecked = false;
CenterAlignmentCheckBox.IsChecked = false;
}

IsGaugeChanged = true;
// The preview is redrawn with the same argument pattern used by the other simple option toggles in
// this file.
await ShowGauge(false, false, false, false, true);
}


async void RightAlignment_Checked(object sender, EventArgs e)
{
if (RightAlignmentCheckBox.IsChecked) return;

RightAlignmentCheckBox.IsChecked = !RightAlignmentCheckBox.IsChecked;
RightAlignment = RightAlignmentCheckBox.IsChecked;

if (RightAlignment)
{
LeftAlignment = false;
CenterAlignment = false;
LeftAlignmentCheckBox.IsChecked = false;
CenterAlignmentCheckBox.IsChecked = false;
}

IsGaugeChanged = true;
await ShowGauge(false, false, false, false, true);
}


async void CenterAlignment_Checked(object sender, EventArgs e)
{
if (CenterAlignmentCheckBox.IsChecked) return;

CenterAlignmentCheckBox.IsChecked = !CenterAlignmentCheckBox.IsChecked;
CenterAlignment = CenterAlignmentCheckBox.IsChecked;

if (CenterAlignment)
{
LeftAlignment = false;
RightAlignment = false;
LeftAlignmentCheckBox.IsChecked = false;
RightAlignmentCheckBox.IsChecked = false;
}

IsGaugeChanged = true;
await ShowGauge(false, false, false, false, true);
}


/// <summary>
/// Top, bottom and middle form a second group that works like left, right and center. A horizontal
/// and a vertical choice can be checked at the same time.
/// </summary>
async void TopAlignment_Checked(object sender, EventArgs e)
{
if (TopAlignmentCheckBox.IsChecked) return;

TopAlignmentCheckBox.IsChecked = !TopAlignmentCheckBox.IsChecked;
TopAlignment = TopAlignmentCheckBox.IsChecked;

if (TopAlignment)
{
BottomAlignment = false;
MiddleAlignment = false;
BottomAlignmentCheckBox.IsChecked = false;
MiddleAlignmentCheckBox.IsChecked = false;
}

IsGaugeChanged = true;
await ShowGauge(false, false, false, false, true);
}


async void BottomAlignment_Checked(object sender, EventArgs e)
{
if (BottomAlignmentCheckBox.IsChecked) return;

BottomAlignmentCheckBox.IsChecked = !BottomAlignmentCheckBox.IsChecked;
BottomAlignment = BottomAlignmentCheckBox.IsChecked;

if (BottomAlignment)
{
TopAlignment = false;
MiddleAlignment = false;
TopAlignmentCheckBox.IsChecked = false;
MiddleAlignmentCheckBox.IsChecked = false;
}

IsGaugeChanged = true;
await ShowGauge(false, false, false, false, true);
}


async void MiddleAlignment_Checked(object sender, EventArgs e)
{
if (MiddleAlignmentCheckBox.IsChecked) return;

MiddleAlignmentCheckBox.IsChecked = !MiddleAlignmentCheckBox.IsChecked;
MiddleAlignment = MiddleAlignmentCheckBox.IsChecked;

if (MiddleAlignment)
{
TopAlignment = false;
BottomAlignment = false;
TopAlignmentCheckBox.IsChecked = false;
BottomAlignmentCheckBox.IsChecked = false;
}

IsGaugeChanged = true;
await ShowGauge(false, false, false, false, true);
}
#endregion
#region Gauge Text/Image --------------------------------------------------------------------------
/// <summary>
/// Opens or closes the text/image section. The inner options view is shown only while the section
/// is open and the gauge is not icon-only.
/// </summary>
void TextImage_Clicked(object sender, EventArgs e)
{
if (App.CurrentPage.ClassId != ClassId) return;
TextImageView.IsVisible = !TextImageView.IsVisible;
TextImageOptionsView.IsVisible = TextImageView.IsVisible && !IsIconOnlyGauge;
TextImageLink.LineSeparator.IsVisible = !TextImageLink.LineSeparator.IsVisible;
if (!TextImageView.IsVisible) TextImage_Completed(sender, e);
}


void TextImage_Completed(object sender, EventArgs e)
{
TextImageView.IsVisible = false;
TextImageLink.LineSeparator.IsVisible = true;
// Closing also hides the soft keyboard, since this section holds text entries.
DalleLor.DeviceHelper.HideKeyboard();
}


async void ImageOpacityEntry_Completed(object sender, EventArgs e)
{
#pragma warning disable CS4014
// If the opacity edit reports failure, the section is forced open with its separator hidden, so
// the user stays on the entry.
if (!await ImageOpacity_Edit())
{
TextImageView.IsVisible = true;
TextImageLink.LineSeparator.IsVisible = false;
}
#pragma warning restore  CS4014
}


/// <summary>
/// Marks the gauge as changed without redrawing the preview. IsBehind below does the same.
/// </summary>
void IsResizeAR_Checked(object sender, EventArgs e)
{
IsResizeARCheckBox.IsChecked = !IsResizeARCheckBox.IsChecked;
IsResizeAR = IsResizeARCheckBox.IsChecked;
IsGaugeChanged = true;
}


void IsBehind_Checked(object sender, EventArgs e)
{
IsBehindCheckBox.IsChecked = !IsBehindCheckBox.IsChecked;
IsBehind = IsBehindCheckBox.IsChecked;
IsGaugeChanged = true;
}


/// <summary>
/// Turning the backdrop on forces group 0, locks the gauge, turns off snapping and sizing to the
/// grid, and clears IsBehind along with its checkbox. Turning it off only unlocks the gauge and
/// leaves the other settings as the backdrop left them.
/// </summary>
async void IsBackDrop_Checked(object sender, EventArgs e)
{
IsBackDropCheckBox.IsChecked = !IsBackDropCheckBox.IsChecked;
IsBackDrop = IsBackDropCheckBox.IsChecked;

if (IsBackDrop)
{
GroupNo = 0;
IsLocked = true;
SnapToGrid = false;
SizeToGrid = false;
IsBehind = false;
IsBehindCheckBox.IsChecked = IsBehind;
}

else IsLocked = false;

// RefreshPickersNames is set before SetCommonLayouts runs, so the layouts pass sees the request.
RefreshPickersNames = true;
SetCommonLayouts();
IsGaugeChanged = true;
// Scrolls to the gauge instead of calling ShowGauge.
await ScrollToGauge();
}


/// <summary>
/// The button is disabled while the browse or remove runs, which blocks repeat taps during the
/// await, and is enabled again afterwards.
/// </summary>
async void DayImageButton_Clicked(object sender, EventArgs e)
{
DayImageButton.IsEnabled = false;
var errorItem = "";

// The alert title is built by putting the gauge name in front of Gauges_Customize_TextImage. The
// day label is added only when the night image button is visible, that is, when day and night
// images are told apart.
if (NightImageButton.IsVisible)
Gauges_Customize_TextImage = TextGauge.Name + " " + Language.Base.Gauges_Customize_Day + " " + Gauges_Customize_TextImage;

else Gauges_Customize_TextImage = TextGauge.Name + " " + Gauges_Customize_TextImage;
// One button does two jobs: when IsBrowsingDayImage is true it browses for an image and returns an
// error text, otherwise it removes the current day image and leaves errorItem empty.
if (IsBrowsingDayImage) errorItem = await BrowseImage(true);
else RemoveImage(true, DayImage);

DayImageButton.IsEnabled = true;

// An empty string means success. On failure an alert is shown and the layouts are refreshed. On
// success the new path is shown in DayImageText and the gauge type is checked again.
if (errorItem != "")
{
await App.Alert.ShowAlert(Gauges_Customize_TextImage, errorItem);
SetCommonLayouts();
}

else
{
DayImageText.Text = DayImage;
await SetImageData();
}
}


/// <summary>
/// Same flow as the day button for the night image, except the title always carries the night
/// label.
/// </summary>
async void NightImageButton_Clicked(object sender, EventArgs e)
{
NightImageButton.IsEnabled = false;
Gauges_Customize_TextImage = TextGauge.Name + " " + Language.Base.Gauges_Customize_Night + " " + Gauges_Customize_TextImage;
var errorItem = "";
if (IsBrowsingNightImage) errorItem = await BrowseImage(false);
else RemoveImage(false, NightImage);

NightImageButton.IsEnabled = true;

if (errorItem != "")
{
await App.Alert.ShowAlert(Gauges_Customize_TextImage, errorItem);
SetCommonLayouts();
}

else
{
NightImageText.Text = NightImage;
await SetImageData();
}
}


/// <summary>
/// Works out whether the text gauge has just become an image gauge or gone back to text, and resets
/// layout values only on those changes. A gauge counts as an image gauge when it is text-only and
/// has a day or night image. For example, if IsImageGauge was false and DayImage becomes non-empty,
/// imageGauge is true. If both images are cleared while IsImageGauge was true, textGauge is true.
/// When nothing changed, neither block runs.
/// </summary>
async Task SetImageData()
{
var isCurrentGauge = IsImageGauge;
IsImageGauge = IsTextOnlyGauge && (DayImage != "" || NightImage != "");
var imageGauge = IsImageGauge && !isCurrentGauge;
var textGauge = isCurrentGauge && !IsImageGauge;

// When the gauge turns into an image gauge, its name is cleared, percent is set to 100, size and
// position are set to 0, and all four borders are turned on.
if (imageGauge)
{
Name = "";
GaugePercent = 100;
GaugeWidth = 0;
GaugeHeight = 0;
AbsoluteX = 0;
AbsoluteY = 0;

ShowLeftBorder = true;
ShowRightBorder = true;
ShowTopBorder = true;
ShowBottomBorder = true;
}

else if (textGauge)
{
// When the gauge goes back to text, it gets a fresh name from the vehicle dash and is unlocked.
// Both font sizes are set to 24, all borders are turned off and the backdrop is cleared.
Name = App.VehicleDash.GetTextGaugeName(BfVehicleDash.TextTypes.Text, BfVehicleDash.ButtonTypes.NA);
IsLocked = false;
GaugePercent = 100;
GaugeWidth = 0;
GaugeHeight = 0;
AbsoluteX = 0;
AbsoluteY = 0;
NameFontSize = 24;
ValueFontSize = 24;

ShowLeftBorder = false;
ShowRightBorder = false;
ShowTopBorder = false;
ShowBottomBorder = false;
IsBackDrop = false;
}

// These steps run in every case, so the layouts, the shown data and the preview are refreshed even
// when the gauge type did not change.
SetCommonLayouts();
DisplayTextGaugeData();
IsGaugeChanged = true;

await ShowTextGauge(true, false, false);
}
#endregion
#region Gauge Borders -----------------------------------------------------------------------------
void GaugeBorders_Clicked(object sender, EventArgs e)
{
if (App.CurrentPage.ClassId != ClassId) return;
GaugeBordersView.IsVisible = !GaugeBordersView.IsVisible;
GaugeBordersLink.LineSeparator.IsVisible = !GaugeBordersLink.LineSeparator.IsVisible;
if (!GaugeBordersView.IsVisible) GaugeBorders_Completed(sender, e);
}


void GaugeBorders_Completed(object sender, EventArgs e)
{
GaugeBordersView.IsVisible = false;
GaugeBordersLink.LineSeparator.IsVisible = true;
}


/// <summary>
/// Each of the four borders is toggled on its own and the preview is redrawn after each change.
/// </summary>
async void GaugeBorderTop_Checked(object sender, EventArgs e)
{
GaugeBorderTopCheckBox.IsChecked = !GaugeBorderTopCheckBox.IsChecked;
ShowTopBorder = GaugeBorderTopCheckBox.IsChecked;
IsGaugeChanged = true;

await ShowGauge(false, false, false, false, true);
}


async void GaugeBorderBottom_Checked(object sender, EventArgs e)
{
GaugeBorderBottomCheckBox.IsChecked = !GaugeBorderBottomCheckBox.IsChecked;
ShowBottomBorder = GaugeBorderBottomCheckBox.IsChecked;
IsGaugeChanged = true;

await ShowGauge(false, false, false, false, true);
}


async void GaugeBorderLeft_Checked(object sender, EventArgs e)
{
GaugeBorderLeftCheckBox.IsChecked = !GaugeBorderLeftCheckBox.IsChecked;
ShowLeftBorder = GaugeBorderLeftCheckBox.IsChecked;
IsGaugeChanged = true;

await ShowGauge(false, false, false, false, true);
}


async void GaugeBorderRight_Checked(object sender, EventArgs e)
{
GaugeBorderRightCheckBox.IsChecked = !GaugeBorderRightCheckBox.IsChecked;
ShowRightBorder = GaugeBorderRightCheckBox.IsChecked;
IsGaugeChanged = true;

await ShowGauge(false, false, false, false, true);
}


/// <summary>
/// If the width edit fails, the borders section is reopened and the redraw is skipped. On success
/// ShowGauge runs with its third argument true, unlike the checkbox toggles.
/// </summary>
async void BorderWidthEntry_Completed(object sender, EventArgs e)
{
#pragma warning disable CS4014
if (!await BorderWidth_Edit())
{
GaugeBordersView.IsVisible = true;
GaugeBordersLink.LineSeparator.IsVisible = false;
return;
}
#pragma warning restore  CS4014

await ShowGauge(false, false, true, false, true);
}
#endregion
#region Gauge Options, Orientation ----------------------------------------------------------------
/// <summary>
/// Switching orientation swaps width and height so the gauge keeps its size on the new axis. For
/// example, 200 by 50 becomes 50 by 200. Both entries are rewritten with NumericToString.
/// </summary>
async void VerticalOrientation_Checked(object sender, EventArgs e)
{
VerticalOrientationCheckBox.IsChecked = !VerticalOrientationCheckBox.IsChecked;
VerticalOrientation = VerticalOrientationCheckBox.IsChecked;
IsGaugeChanged = true;
var currentWidth = GaugeWidth;
GaugeWidth = GaugeHeight;
GaugeHeight = currentWidth;
GaugeWidthEntry.Text = Helper.NumericToString(GaugeWidth);
GaugeHeightEntry.Text = Helper.NumericToString(GaugeHeight);
// Control text and layouts are refreshed before the redraw so the preview uses the swapped values.
SetControlText();
SetCommonLayouts();
await ShowGauge(false, false, false, false, true);
}


/// <summary>
/// Gradient bar, counter-clockwise and scale-on-top are plain flag toggles, each followed by the
/// same redraw.
/// </summary>
async void GradientBar_Checked(object sender, EventArgs e)
{
GradientBarCheckBox.IsChecked = !GradientBarCheckBox.IsChecked;
GradientBar = GradientBarCheckBox.IsChecked;
IsGaugeChanged = true;

await ShowGauge(false, false, false, false, true);
}


async void CounterClockwise_Checked(object sender, EventArgs e)
{
CounterClockwiseCheckBox.IsChecked = !CounterClockwiseCheckBox.IsChecked;
CounterClockwise = CounterClockwiseCheckBox.IsChecked;
IsGaugeChanged = true;

await ShowGauge(false, false, false, false, true);
}


async void ScaleOnTop_Checked(object sender, EventArgs e)
{
ScaleOnTopCheckBox.IsChecked = !ScaleOnTopCheckBox.IsChecked;
ScaleOnTop = ScaleOnTopCheckBox.IsChecked;
IsGaugeChanged = true;

await ShowGauge(false, false, false, false, true);
}
#endregion
#region Gauge Start Angle -------------------------------------------------------------------------
/// <summary>
/// Opening the start angle section focuses its entry. Closing it through the link goes through
/// Completed, which commits the typed value.
/// </summary>
void GaugeStartAngle_Clicked(object sender, EventArgs e)
{
if (App.CurrentPage.ClassId != ClassId) return;
GaugeStartAngleView.IsVisible = !GaugeStartAngleView.IsVisible;
GaugeStartAngleLink.LineSeparator.IsVisible = !GaugeStartAngleLink.LineSeparator.IsVisible;

if (GaugeStartAngleView.IsVisible) GaugeStartAngleEntry.Focus();
else GaugeStartAngle_Completed(sender, e);
}


/// <summary>
/// If the edit reports failure, the section is forced back open with the separator hidden, even
/// when the close came from the link. Only a successful edit closes the section and hides the
/// keyboard. The angle, knob, needle, font, width, end and interval sections below follow the same
/// steps.
/// </summary>
async void GaugeStartAngle_Completed(object sender, EventArgs e)
{
if (!await GaugeStartAngle_Edit())
{
GaugeStartAngleView.IsVisible = true;
GaugeStartAngleLink.LineSeparator.IsVisible = false;
return;
}

GaugeStartAngleView.IsVisible = false;
GaugeStartAngleLink.LineSeparator.IsVisible = true;
DalleLor.DeviceHelper.HideKeyboard();
}
#endregion
#region Gauge Sweep Angle -------------------------------------------------------------------------
void GaugeSweepAngle_Clicked(object sender, EventArgs e)
{
if (App.CurrentPage.ClassId != ClassId) return;
GaugeSweepAngleView.IsVisible = !GaugeSweepAngleView.IsVisible;
GaugeSweepAngleLink.LineSeparator.IsVisible = !GaugeSweepAngleLink.LineSeparator.IsVisible;

if (GaugeSweepAngleView.IsVisible) GaugeSweepAngleEntry.Focus();
else GaugeSweepAngle_Completed(sender, e);
}


async void GaugeSweepAngle_Completed(object sender, EventArgs e)
{
if (!await GaugeSweepAngle_Edit())
{
GaugeSweepAngleView.IsVisible = true;
GaugeSweepAngleLink.LineSeparator.IsVisible = false;
return;
}

GaugeSweepAngleView.IsVisible = false;
GaugeSweepAngleLink.LineSeparator.IsVisible = true;
DalleLor.DeviceHelper.HideKeyboard();
}
#endregion
#region Gauge Knob Radius -------------------------------------------------------------------------
/// <summary>
/// Opens or closes the knob radius section and focuses its entry, following the same pattern as the
/// start angle section.
/// </summary>
void KnobRadius_Clicked(object sender, EventArgs e)
{
if (App.CurrentPage.ClassId != ClassId) return;
KnobRadiusView.IsVisible = !KnobRadiusView.IsVisible;
KnobRadiusLink.LineSeparator.IsVisible = !KnobRadiusLink.LineSeparator.IsVisible;

if (KnobRadiusView.IsVisible) KnobRadiusEntry.Focus();
else KnobRadius_Completed(sender, e);
}


async void KnobRadius_Completed(object sender, EventArgs e)
{
if (!await KnobRadius_Edit())
{
KnobRadiusView.IsVisible = true;
KnobRadiusLink.LineSeparator.IsVisible = false;
return;
}

KnobRadiusView.IsVisible = false;
KnobRadiusLink.LineSeparator.IsVisible = true;
DalleLor.DeviceHelper.HideKeyboard();
}
#endregion
#region Gauge Needle Length ------------------------------------------------------------------------
/// <summary>
/// Opens or closes the needle length section and focuses its entry. Closing goes through Completed.
/// </summary>
void NeedleLength_Clicked(object sender, EventArgs e)
{
if (App.CurrentPage.ClassId != ClassId) return;
NeedleLengthView.IsVisible = !NeedleLengthView.IsVisible;
NeedleLengthLink.LineSeparator.IsVisible = !NeedleLengthLink.LineSeparator.IsVisible;

if (NeedleLengthView.IsVisible) NeedleLengthEntry.Focus();
else NeedleLength_Completed(sender, e);
}


async void NeedleLength_Completed(object sender, EventArgs e)
{
if (!await NeedleLength_Edit())
{
NeedleLengthView.IsVisible = true;
NeedleLengthLink.LineSeparator.IsVisible = false;
return;
}

NeedleLengthView.IsVisible = false;
NeedleLengthLink.LineSeparator.IsVisible = true;
DalleLor.DeviceHelper.HideKeyboard();
}
#endregion
#region Gauge Needle Thickness ---------------------------------------------------------------------
/// <summary>
/// Opens or closes the needle thickness section and focuses its entry. Closing goes through
/// Completed.
/// </summary>
void NeedleThickness_Clicked(object sender, EventArgs e)
{
if (App.CurrentPage.ClassId != ClassId) return;
NeedleThicknessView.IsVisible = !NeedleThicknessView.IsVisible;
NeedleThicknessLink.LineSeparator.IsVisible = !NeedleThicknessLink.LineSeparator.IsVisible;

if (NeedleThicknessView.IsVisible) NeedleThicknessEntry.Focus();
else NeedleThickness_Completed(sender, e);
}


async void NeedleThickness_Completed(object sender, EventArgs e)
{
if (!await NeedleThickness_Edit())
{
NeedleThicknessView.IsVisible = true;
NeedleThicknessLink.LineSeparator.IsVisible = false;
return;
}

NeedleThicknessView.IsVisible = false;
NeedleThicknessLink.LineSeparator.IsVisible = true;
DalleLor.DeviceHelper.HideKeyboard();
}
#endregion
#region Scale Label Font Size -----------------------------------------------------------------------
/// <summary>
/// Opens or closes the scale label font size section and focuses its entry. Closing goes through
/// Completed.
/// </summary>
void ScaleLabelFontSize_Clicked(object sender, EventArgs e)
{
if (App.CurrentPage.ClassId != ClassId) return;
ScaleLabelFontSizeView.IsVisible = !ScaleLabelFontSizeView.IsVisible;
ScaleLabelFontSizeLink.LineSeparator.IsVisible = !ScaleLabelFontSizeLink.LineSeparator.IsVisible;

if (ScaleLabelFontSizeView.IsVisible) ScaleLabelFontSizeEntry.Focus();
else ScaleLabelFontSize_Completed(sender, e);
}


async void ScaleLabelFontSize_Completed(object sender, EventArgs e)
{
if (!await ScaleLabelFontSize_Edit())
{
ScaleLabelFontSizeView.IsVisible = true;
ScaleLabelFontSizeLink.LineSeparator.IsVisible = false;
return;
}

ScaleLabelFontSizeView.IsVisible = false;
ScaleLabelFontSizeLink.LineSeparator.IsVisible = true;
DalleLor.DeviceHelper.HideKeyboard();
}
#endregion
#region Gauge Bar Rim Width -----------------------------------------------------------------------
/// <summary>
/// Opens or closes the bar rim width section and focuses its entry. Closing goes through Completed.
/// </summary>
void GaugeBarRimWidth_Clicked(object sender, EventArgs e)
{
if (App.CurrentPage.ClassId != ClassId) return;
GaugeBarRimWidthView.IsVisible = !GaugeBarRimWidthView.IsVisible;
GaugeBarRimWidthLink.LineSeparator.IsVisible = !GaugeBarRimWidthLink.LineSeparator.IsVisible;

if (GaugeBarRimWidthView.IsVisible) GaugeBarRimWidthEntry.Focus();
else GaugeBarRimWidth_Completed(sender, e);
}


async void GaugeBarRimWidth_Completed(object sender, EventArgs e)
{
if (!await GaugeBarRimWidth_Edit())
{
GaugeBarRimWidthView.IsVisible = true;
GaugeBarRimWidthLink.LineSeparator.IsVisible = false;
return;
}

GaugeBarRimWidthView.IsVisible = false;
GaugeBarRimWidthLink.LineSeparator.IsVisible = true;
DalleLor.DeviceHelper.HideKeyboard();
}
#endregion
#region Gauge Range Width -------------------------------------------------------------------------
/// <summary>
/// Opens or closes the range width section and focuses its entry. Closing goes through Completed.
/// </summary>
void GaugeRangeWidth_Clicked(object sender, EventArgs e)
{
if (App.CurrentPage.ClassId != ClassId) return;
GaugeRangeWidthView.IsVisible = !GaugeRangeWidthView.IsVisible;
GaugeRangeWidthLink.LineSeparator.IsVisible = !GaugeRangeWidthLink.LineSeparator.IsVisible;

if (GaugeRangeWidthView.IsVisible) GaugeRangeWidthEntry.Focus();
else GaugeRangeWidth_Completed(sender, e);
}


async void GaugeRangeWidth_Completed(object sender, EventArgs e)
{
if (!await GaugeRangeWidth_Edit())
{
GaugeRangeWidthView.IsVisible = true;
GaugeRangeWidthLink.LineSeparator.IsVisible = false;
return;
}

GaugeRangeWidthView.IsVisible = false;
GaugeRangeWidthLink.LineSeparator.IsVisible = true;
DalleLor.DeviceHelper.HideKeyboard();
}
#endregion
#region Gauge Range Start -------------------------------------------------------------------------
/// <summary>
/// Opens or closes the range start section and focuses its entry. Closing goes through Completed.
/// </summary>
void GaugeStart_Clicked(object sender, EventArgs e)
{
if (App.CurrentPage.ClassId != ClassId) return;
GaugeStartView.IsVisible = !GaugeStartView.IsVisible;
GaugeStartLink.LineSeparator.IsVisible = !GaugeStartLink.LineSeparator.IsVisible;

if (GaugeStartView.IsVisible) GaugeStartEntry.Focus();
else GaugeStart_Completed(sender, e);
}


/// <summary>
/// The result of GaugeStart_Edit is not checked, so this section always closes and hides the
/// keyboard. The end and interval sections instead stay open when their edit fails.
/// </summary>
async void GaugeStart_Completed(object sender, EventArgs e)
{
await GaugeStart_Edit();

GaugeStartView.IsVisible = false;
GaugeStartLink.LineSeparator.IsVisible = true;
DalleLor.DeviceHelper.HideKeyboard();
}
#endregion
#region Gauge Range End ---------------------------------------------------------------------------
/// <summary>
/// Opens or closes the range end section and focuses its entry. Closing goes through Completed,
/// which can keep it open.
/// </summary>
void GaugeEnd_Clicked(object sender, EventArgs e)
{
if (App.CurrentPage.ClassId != ClassId) return;
GaugeEndView.IsVisible = !GaugeEndView.IsVisible;
GaugeEndLink.LineSeparator.IsVisible = !GaugeEndLink.LineSeparator.IsVisible;

if (GaugeEndView.IsVisible) GaugeEndEntry.Focus();
else GaugeEnd_Completed(sender, e);
}


async void GaugeEnd_Completed(object sender, EventArgs e)
{
if (!await GaugeEnd_Edit())
{
GaugeEndView.IsVisible = true;
GaugeEndLink.LineSeparator.IsVisible = false;
return;
}

GaugeEndView.IsVisible = false;
GaugeEndLink.LineSeparator.IsVisible = true;
DalleLor.DeviceHelper.HideKeyboard();
}
#endregion
#region Gauge Interval -----------------------------------------------------------------------------
/// <summary>
/// Opens or closes the interval section and focuses its entry. Closing goes through Completed,
/// which can keep it open.
/// </summary>
void GaugeInterval_Clicked(object sender, EventArgs e)
{
if (App.CurrentPage.ClassId != ClassId) return;
GaugeIntervalView.IsVisible = !GaugeIntervalView.IsVisible;
GaugeIntervalLink.LineSeparator.IsVisible = !GaugeIntervalLink.LineSeparator.IsVisible;

if (GaugeIntervalView.IsVisible) GaugeIntervalEntry.Focus();
else GaugeInterval_Completed(sender, e);
}


async void GaugeInterval_Completed(object sender, EventArgs e)
{
if (!await GaugeInterval_Edit())
{
GaugeIntervalView.IsVisible = true;
GaugeIntervalLink.LineSeparator.IsVisible = false;
return;
}

GaugeIntervalView.IsVisible = false;
GaugeIntervalLink.LineSeparator.IsVisible = true;
DalleLor.DeviceHelper.HideKeyboard();
}
#endregion
#region Gauge Sub Interval -------------------------------------------------------------------------
/// <summary>
/// Opens or closes the sub-interval section, focusing its entry when opened and calling
/// GaugeSubInterval_Completed when closed.
/// </summary>
void GaugeSubInterval_Clicked(object sender, EventArgs e)
{
if (App.CurrentPage.ClassId != ClassId) return;
GaugeSubIntervalView.IsVisible = !GaugeSubIntervalView.IsVisible;
GaugeSubIntervalLink.LineSeparator.IsVisible = !GaugeSubIntervalLink.LineSeparator.IsVisible;

if (GaugeSubIntervalView.IsVisible) GaugeSubIntervalEntry.Focus();
else GaugeSubInterval_Completed(sender, e);
}
#endregion
}
}
