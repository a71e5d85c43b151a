/*
 * Lets the user pick one text or graphic dashboard gauge and edit its settings, images, size and
 * location, while guarding against losing unsaved changes. The numeric edit helpers parse entry
 * text, and a failed parse shows an alert that sets IsEditError. CheckEdit and CheckGaugeChanged
 * use that flag and the IsGaugeChanged flag to allow or stop navigation and gauge switches, asking
 * the user to save first. Switching gauges runs ClearPage, which calls each row's Completed
 * handler while IsClearingPage is set, and then loads the chosen gauge. Image browsing keeps the
 * picked file in FileData, checks the day and night names against each other, and writes the bytes
 * under the gauges image path. Each collapsible row toggles its view and the link's line separator
 * in opposite directions, and its Completed handler validates the input and closes the row.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.SfGauge.XForms;

namespace FennoVan
{
	public partial class GaugeCustomize : AsyncBasePage
	{
		// Rows built in code (Controls.Get...) into the layouts of GaugeCustomize.xaml
		private PageLink BackupGaugeLink, RestoreGaugeLink, ColorsLink, GaugeNameLink, TireNoLink, GroupNoLink, DecimalsLink, TextImageLink;
		private PageLink GaugePortraitFillerLink, GaugeLandscapeFillerLink, GaugeLocationLink, GaugeSizeLink, GaugeSpacingLink, GaugeAlignmentLink, GaugeBordersLink;
		private PageLink FontSizeLink, FontAttributeLink, GaugeStartAngleLink, GaugeSweepAngleLink, GaugeRangeWidthLink, GaugeBarRimWidthLink, ScaleLabelFontSizeLink;
		private PageLink GaugeStartLink, GaugeEndLink, GaugeIntervalLink, GaugeSubIntervalLink, GaugeGoodLink, KnobRadiusLink, NeedleLengthLink, NeedleThicknessLink;
		private PageLink WarningLowLink, WarningLowValueLink, WarningLowAudioAlertLink, WarningHighLink, WarningHighValueLink, WarningHighAudioAlertLink;
		private PageLink DangerLowLink, DangerLowValueLink, DangerLowAudioAlertLink, DangerHighLink, DangerHighValueLink, DangerHighAudioAlertLink;
		private CheckBox TopAlignmentCheckBox, MiddleAlignmentCheckBox, BottomAlignmentCheckBox, LeftAlignmentCheckBox, CenterAlignmentCheckBox, RightAlignmentCheckBox;
		private CheckBox GaugeBorderTopCheckBox, GaugeBorderBottomCheckBox, GaugeBorderLeftCheckBox, GaugeBorderRightCheckBox, IsBehindCheckBox, IsResizeARCheckBox, IsBackDropCheckBox;
		private CheckBox ShowRangesCheckBox, AlertBackgroundCheckBox, VisibleAlertCheckBox, DrivingAlertCheckBox, ScaleOnTopCheckBox, GradientBarCheckBox, VerticalOrientationCheckBox;
		private CheckBox CounterClockwiseCheckBox, ShowGreenCheckBox, ShowLabelsCheckBox, ShowValueCheckBox, ShowUMCheckBox, ShowNameCheckBox, HideCruiseCheckBox, ShowFullTripMeterCheckBox;
		private CheckBox ShowHeadingCheckBox, ShowDirectionCheckBox, RotateCompassCheckBox, ShowTailCheckBox, MatchNeedleColorCheckBox, MetricCheckBox, LinearGaugeCheckBox;
		private CheckBox CircleGaugeCheckBox, TemplateCheckBox, LockGaugeCheckBox, SnapToGridCheckBox, SizeToGridCheckBox, CountDownCheckBox;

		// Placeholders replaced in the Gauges_Customize texts
		private const string DayNightToken = "#DayNight#";
		private const string FaultTPMSToken = "#FaultTPMS#";
		private const string FaultAlertToken = "#FaultAlert#";
		private const string TPMSAlertToken = "#TPMSAlert#";
		private const string RangeAlertsToken = "#RangeAlerts#";
		private const string IconAlertFileNameToken = "#IconAlertFileName#";
		private const string NameTextToken = "#NameText#";
		private const string RangeWidthToken = "#RangeWidth#";
		private const string RimWidthToken = "#RimWidth#";
		private const string KnobRadiusToken = "#KnobRadius#";
		private const string NeedleLengthToken = "#NeedleLength#";
		private const string NeedleThicknessToken = "#NeedleThickness#";
		private const string ScaleLabelFontSizeToken = "#ScaleLabelFontSize#";
		private const string MinValueToken = "#MinValue#";
		private const string MaxValueToken = "#MaxValue#";
		private const string MinRimValueToken = "#MinRimValue#";
		private const string MaxRimValueToken = "#MaxRimValue#";
		private const string MaxWidthToken = "#MaxWidth#";
		private const string MaxHeightToken = "#MaxHeight#";

		// Texts built once per ShowPage, or per gauge kind
		private string Gauges_Customize_TextImage = "";
		private string Gauges_Customize_FixedSizeText = "";
		private string Gauges_Customize_SizeWidthRange = "";
		private string Gauges_Customize_SizeHeightRange = "";
		private string RangeWarningLowAlertText = "", RangeWarningHighAlertText = "", RangeDangerLowAlertText = "", RangeDangerHighAlertText = "";
		private string FaultWarningAlertText = "", FaultDangerAlertText = "", RegenWarningAlertText = "", RetarderWarningAlertText = "";
		private string TPMSWarningAlertText = "", TPMSDangerAlertText = "";

		// Button widths in percent of the row; three buttons share a row
		private const double ButtonWidthPortrait = 31;
		private const double ButtonWidthLandscape = 20;
		/// <summary>
		/// Starts at the portrait width; three buttons take 3 × 31 = 93 percent of a portrait row,
		/// or 3 × 20 = 60 percent at the landscape width.
		/// </summary>
		private double ButtonWidthPercent = ButtonWidthPortrait;
		// Percent size of a graphic gauge drawn beside its text gauge
		private const double ShowBothGaugesPercent = 50;

		// The gauge being edited
		private BfVehicleDash.TextParameter TextParameter = new BfVehicleDash.TextParameter();
		private BfVehicleDash.GaugeParameter GaugeParameter = new BfVehicleDash.GaugeParameter();
		private BfTextGauge TextGauge;
		private BfLinearGauge LinearGauge;
		private BfCircularGauge CircularGauge;
		/// <summary>
		/// Starts at -1. NavigateColors and NavigateRangeAlert copy TextGaugeIndex or
		/// GraphicGaugeIndex into it just before leaving this page.
		/// </summary>
		public int GaugeIndex = -1;
		private int TextGaugeIndex = 0;
		private int GraphicGaugeIndex = -1;
		/// <summary>
		/// Set from the text gauge picker by NavigateColors and NavigateRangeAlert before they
		/// navigate away.
		/// </summary>
		private int SelectionPickerSelectedIndex = -1;
		private long TextId = 0;
		private long GaugeId = 0;
		private long GraphicGaugeId = 0;
		private long GaugeRestoreId = 0;
		private BfVehicleDash.TextTypes TextType = BfVehicleDash.TextTypes.None;
		private BfVehicleDash.ButtonTypes TextButtonType = BfVehicleDash.ButtonTypes.NA;
		private BfVehicleDash.GaugeTypes GaugeType = BfVehicleDash.GaugeTypes.None;
		private BfVehicleDash.GaugeTypes GraphicGaugeType = BfVehicleDash.GaugeTypes.None;
		private App.FileDataContents FileData;
		private System.Threading.Timer ResizeImageTimer;

		// Kind of gauge
		private bool _IsTextGauge, _IsGraphicGauge;
		private bool IsLinearGauge, IsCircleGauge, IsCompass, IsGraphicTextGauge, IsImageGauge, IsMapOnlyGauge, IsTextOnlyGauge, IsIconOnlyGauge, IsBorderOnlyGauge;
		private bool IsAlertGauge, IsAlertIconGauge, IsAlertIconTPMSGauge, IsTPMSGauge, IsButtonGauge, IsTimeGauge, IsTripMeter, IsFullTripMeter;
		private bool IsCounterGauge, IsCountDown, IsAdapterBuffer;

		// Gauge settings
		private bool IsMetric, IsTemplate, IsLocked, IsBehind, IsResizeAR, IsBackDrop, SnapToGrid, SizeToGrid;
		private bool AlertBackground, ShowVisibleAlert, ShowDrivingAlert, ShowHeading, ShowDirection;
		private bool ShowTopBorder, ShowBottomBorder, ShowLeftBorder, ShowRightBorder;
		private bool ScaleOnTop, GradientBar, CounterClockwise, VerticalOrientation, RotateCompass, MatchNeedleColor;
		/// <summary>
		/// -999 is the starting value here. EditNumeric also returns -999 to mark a failed parse,
		/// and an entry showing the text -999 is read back as 0.
		/// </summary>
		private int Decimals = -999;
		private int GroupNo = 0;
		private int TireNo = 0;
		private int PortraitFiller = 0;
		private int LandscapeFiller = 0;
		/// <summary>
		/// Uses the same -999 starting value as Decimals.
		/// </summary>
		private float TripMeterSetDistance = -999;
		private float TripMeterSetFuelUsed = -999;
		private FontAttributes NameFontAttribute = FontAttributes.None;
		private FontAttributes ValueFontAttribute = FontAttributes.None;
		private TextAlignment HorizontalAlignment = TextAlignment.Center;
		private TextAlignment VerticalAlignment = TextAlignment.Center;
		private double MarginLeft, MarginRight, MarginTop, MarginMiddle, MarginBottom;
		private double GaugeWidth = 0;
		private double GaugeHeight = 0;
		private double GaugePercent = 100;
		private double AbsoluteX, AbsoluteY;
		// the previous X or Y while a group is moved
		private double AbsoluteXY;
		private double StartRange = 0;
		private double EndRange = 1000;
		private double GoodRange = 0;
		private double Interval = 100;
		private double SubInterval = 25;
		private double StartAngle = 140;
		private double SweepAngle = 260;
		private double BarWidth = 20;
		private double RimWidth = 5;
		private double RangeWidth = 20;
		private double KnobRadius = 20;
		private double NeedleLength = 8;
		private double NeedleThickness = 14;
		private double KnobRadiusDefault = 20;
		private double NeedleLengthDefault = 8;
		private double NeedleThicknessDefault = 14;
		private double ScaleLabelFontSize = BfVehicleDash.ScaleLabelFontSizeDefault();
		// the value of the range entry last edited
		private double RangeValue = -999;

		// Size and location limits of the gauge on this device
		private double MinGaugeWidth, MaxGaugeWidth, MinGaugeHeight, MaxGaugeHeight;
		private double MaxLocationX, MaxLocationY;
		private int GridSizeHorizontal = 10;
		private int GridSizeVertical = 10;

		// Page state
		private bool IsGaugeChanged, IsGaugePercent, IsEditError, IsEditing, IsForceEdit, IgnoreEdits, IsSaveCancelled, IsClearingPage;
		private bool IsPageResuming, IsPickerInitializing, RefreshPickersNames, IsDemoMode, TextGaugesExists, GraphicGaugesExists;
		private bool IsBackingUpGauge, IsRestoringGauge, IsChangingGaugeColors, IsChangingRangeAlerts;
		private bool IsWarningLowAudioAlert, IsWarningHighAudioAlert, IsDangerLowAudioAlert, IsDangerHighAudioAlert;
		// size warnings already shown on this page
		private bool GaugePercentSizeWarning, GaugeWidthSizeWarning;

		/// <summary>
		/// While ClearPage runs this returns true at once and changes nothing. Otherwise empty text
		/// becomes 2. A "0" is put in front of the text before parsing, so ".5" becomes "0.5" and
		/// parses to 0.5, while "-1" becomes "0-1", fails to parse and raises the numeric alert.
		/// </summary>
		private async Task<bool> BorderWidth_Edit()
		{
			if (IsClearingPage)
				return true;

			double width;
			string text = BorderWidthEntry.Text.Trim();
			if (text == "")
				width = 2d;
			else if (!double.TryParse("0" + text, out width)) {
				await ShowEditAlert(Language.Base.Gauges_Customize_BorderWidth, Language.Base.Settings_NumericError);
				return false;
			}

			// Writes the parsed value back to the entry, so input such as "007" is shown as "7".
			// IsGaugeChanged is only set when the value really differs.
			BorderWidthEntry.Text = width.ToString();
			if (width != BorderWidth) {
				BorderWidth = width;
				IsGaugeChanged = true;
			}
			return true;
		}

		/// <summary>
		/// Empty text and the text "-999" both return 0. Text that does not parse shows the alert
		/// through ShowEditAlert, which sets IsEditError, and returns -999, so callers must treat
		/// -999 as a failure. For example, " 12.5 " returns 12.5 and "abc" returns -999.
		/// </summary>
		private async Task<double> EditNumeric(Entry Control, string EntryName)
		{
			string text = Control.Text.Trim();
			if (text == "")
				return 0d;
			if (text == (-999f).ToString())
				return 0d;

			double value;
			if (!double.TryParse(text, out value)) {
				await ShowEditAlert(EntryName, Language.Base.Settings_NumericError);
				return -999d;
			}
			return value;
		}

		/// <summary>
		/// Empty text and "-999" return 0, and text that does not parse returns -1. The alert here
		/// is shown directly rather than through ShowEditAlert, so IsEditError is left as it was.
		/// </summary>
		private async Task<int> EditInt32(Entry Control, string EntryName)
		{
			string text = Control.Text.Trim();
			if (text == "")
				return 0;
			if (text == (-999).ToString())
				return 0;

			int value;
			if (!int.TryParse(Control.Text.Trim(), out value)) {
				await App.Alert.ShowAlert(EntryName, Language.Base.Settings_NumericError, 0, 0, true);
				return -1;
			}
			return value;
		}

		/// <summary>
		/// A pending IsEditError from an earlier alert is cleared and makes this call return false,
		/// so the failed edit blocks exactly one check. Otherwise the result of EditPage decides,
		/// and a failure there also leaves the flag cleared.
		/// </summary>
		private async Task<bool> CheckEdit()
		{
			if (IsEditError) {
				IsEditError = false;
				return false;
			}
			if (await EditPage())
				return true;

			IsEditError = false;
			return false;
		}

		private async Task ShowEditAlert(string Title, string AlertText)
		{
			// The flag is set before the alert is awaited, so the next CheckEdit refuses even if
			// the user dismisses the alert.
			IsEditError = true;
			await App.Alert.ShowAlert(Title, AlertText, 0, 0, true);
		}

		private async Task<bool> ShowEditConfirmAlert(string Title, string AlertText)
		{
			// The flag is set whatever answer the user gives.
			IsEditError = true;
			return await App.Alert.ShowConfirmAlert(Title, AlertText, 0, 0, "", -1f, "", -1f, -1f);
		}

		private async Task<bool> ShowEditConfirmAlertYesNo(string Title, string AlertText)
		{
			IsEditError = true;
			return await App.Alert.ShowConfirmAlertYesNo(Title, AlertText, 0, 0, "", -1f, "", -1f, -1f);
		}

		/// <summary>
		/// Returns false when EditPage fails, or when the user answers "No" to saving. The "No"
		/// answer also sets IsSaveCancelled and drops IsGaugeChanged, which discards the change.
		/// After a "Yes" it returns true even if SaveGauge fails; only a successful save shows the
		/// quick message. The selection handlers test "!CheckGaugeChanged() &amp;&amp;
		/// !IsSaveCancelled", so a declined save still lets them go on, while a failed edit stops
		/// them.
		/// </summary>
		private async Task<bool> CheckGaugeChanged()
		{
			IsSaveCancelled = false;
			if (!await EditPage(true))
				return false;

			if (IsGaugeChanged) {
				if (!await App.Alert.ShowConfirmAlertYesNo(Language.Base.Gauges_Customize_Title, Language.Base.Gauges_Customize_Save, 0, 0, "", -1f, "", -1f, -1f)) {
					IsSaveCancelled = true;
					IsGaugeChanged = false;
					return false;
				}
				if (await SaveGauge(false))
					App.Alert.ShowQuickInfoMessage(Language.Base.Gauges_Customize_Saved, true, false);
			}
			return true;
		}

		private void ClearPage(object sender, EventArgs e)
		{
			// Each Completed handler below closes its row. Setting the flag first lets edit
			// routines that test it return without validating or alerting.
			IsClearingPage = true;

			GaugeName_Completed(sender, e);
			TireNo_Completed(sender, e);
			GroupNo_Completed(sender, e);
			GaugeSize_Completed(sender, e);
			GaugeLocation_Completed(sender, e);
			Decimals_Completed(sender, e);
			FontSize_Completed(sender, e);
			FontAttribute_Completed();
			GaugeSpacing_Completed(sender, e);
			GaugeBorders_Completed(sender, e);
			GaugeAlignment_Completed(sender, e);
			TextImage_Completed(sender, e);
			WarningLowRange_Completed(sender, e);
			WarningHighRange_Completed(sender, e);
			DangerLowRange_Completed(sender, e);
			DangerHighRange_Completed(sender, e);

			// These rows exist only for graphic gauges, so they are closed only in that case.
			if (IsGraphicGauge) {
				GaugeStartAngle_Completed(sender, e);
				GaugeSweepAngle_Completed(sender, e);
				GaugeRangeWidth_Completed(sender, e);
				KnobRadius_Completed(sender, e);
				NeedleLength_Completed(sender, e);
				NeedleThickness_Completed(sender, e);
				ScaleLabelFontSize_Completed(sender, e);
				GaugeStart_Completed(sender, e);
				GaugeEnd_Completed(sender, e);
				GaugeInterval_Completed(sender, e);
				GaugeSubInterval_Completed(sender, e);
				GaugeGood_Completed(sender, e);
				GaugeBarRimWidth_Completed(sender, e);
			}

			IsClearingPage = false;
		}

		/// <summary>
		/// Returns "" on success or a message to show. Alert icon gauges go through four icon sets
		/// in the order NA, Good, Warning, Danger, and stop at the first set that returns a
		/// message. Each set writes its own file inside BrowseAlertIcon. Other gauges browse once,
		/// check the day and night names, and then write the chosen file. Any exception is reported
		/// through RaiseSystemError and becomes the image-failed message.
		/// </summary>
		private async Task<string> BrowseImage(bool IsDayImage)
		{
			try {
				string errorMessage;
				if (IsAlertIconGauge) {
					errorMessage = await BrowseAlertIcon(IsDayImage, "NA", DayImage, NightImage);
					if (errorMessage == "") {
						errorMessage = await BrowseAlertIcon(IsDayImage, "Good", DayGoodImage, NightGoodImage);
						if (errorMessage == "") {
							errorMessage = await BrowseAlertIcon(IsDayImage, "Warning", DayWarningImage, NightWarningImage);
							if (errorMessage == "")
								errorMessage = await BrowseAlertIcon(IsDayImage, "Danger", DayDangerImage, NightDangerImage);
						}
					}
					return errorMessage;
				}

				errorMessage = await BrowseImage();
				if (errorMessage == "")
					errorMessage = CheckIconImages(IsDayImage, ref DayImage, ref NightImage);
				if (errorMessage != "")
					return errorMessage;

				Helper.WriteFileBytes(BfVehicleDash.GaugesImagePath, FileData.FileName, FileData.DataArray, true);
				return "";
			}
			catch (Exception ex) {
				await RaiseSystemError("GaugeCustomize BrowseImage", ex);
				return Language.Base.Gauges_Customize_ImageFailed;
			}
		}

		/// <summary>
		/// Stores the result in the FileData field, which CheckIconImages and the file writes read
		/// afterwards. The extension is lower-cased before it is looked up in ImageExtensions, so
		/// "PNG" and "png" are treated the same.
		/// </summary>
		private async Task<string> BrowseImage()
		{
			FileData = await Helper.Browse();
			if (FileData.Status == App.FileDataStatus.Cancel)
				return Language.Base.Gauges_Customize_ImageCancelled;
			if (FileData.Status == App.FileDataStatus.Error)
				return Language.Base.Gauges_Customize_ImageBrowseError + Language.Base.Common_ContactSupport;
			if (!App.VehicleDash.ImageExtensions.Contains(FileData.FileExt.ToLower()))
				return Language.Base.Gauges_Customize_ImageFileError;
			return "";
		}

		/// <summary>
		/// The prompt names the gauge and the icon set. For the day image it adds the reset text
		/// when the current day file passes IsUserIcon. For the night image it adds the remove text
		/// when a night file is set. Confirming browses for a new file.
		/// </summary>
		private async Task<string> BrowseAlertIcon(bool IsDayImage, string AlertIconFileName, string DayFileName, string NightFileName)
		{
			string ErrorMessage = "";

			string alertText = Language.Base.Gauges_Customize_ImageIconFileSelect.Replace("#GaugeName#", TextGauge.Name).Replace(IconAlertFileNameToken, AlertIconFileName);
			if (IsDayImage) {
				if (BfVehicleDash.IsUserIcon(DayFileName))
					alertText += Language.Base.Gauges_Customize_ImageIconFileReset;
			}
			else if (NightFileName != "")
				alertText += Language.Base.Gauges_Customize_ImageIconFileRemove;

			if (await App.Alert.ShowConfirmAlert(Gauges_Customize_TextImage, alertText, 0, 0, "", -1f, "", -1f, -1f))
				ErrorMessage = await BrowseImage();
			else {
				// On decline FileData is replaced with fresh contents. Declining the day image
				// when it is not a user icon, or the night image when none is set, returns "" with
				// no change. Declining a user day icon restores the defaults through
				// ResetIconImages and copies the matching day name back.
				FileData = new App.FileDataContents();
				if (IsDayImage) {
					if (!BfVehicleDash.IsUserIcon(DayFileName))
						return "";

					App.VehicleDash.ResetIconImages(TextParameter, AlertIconFileName);
					switch (AlertIconFileName) {
						case "NA":
							DayImage = TextParameter.DayImage;
							break;
						case "Good":
							DayGoodImage = TextParameter.DayGoodImage;
							break;
						case "Warning":
							DayWarningImage = TextParameter.DayWarningImage;
							break;
						case "Danger":
							DayDangerImage = TextParameter.DayDangerImage;
							break;
					}
				}
				else if (NightFileName == "")
					return "";
			}

			// Runs the day/night name check against the fields of the chosen set. They are passed
			// by ref, so they change only if the check passes.
			if (ErrorMessage == "") {
				switch (AlertIconFileName) {
					case "NA":
						ErrorMessage = CheckIconImages(IsDayImage, ref DayImage, ref NightImage);
						break;
					case "Good":
						ErrorMessage = CheckIconImages(IsDayImage, ref DayGoodImage, ref NightGoodImage);
						break;
					case "Warning":
						ErrorMessage = CheckIconImages(IsDayImage, ref DayWarningImage, ref NightWarningImage);
						break;
					case "Danger":
						ErrorMessage = CheckIconImages(IsDayImage, ref DayDangerImage, ref NightDangerImage);
						break;
				}
			}

			if (ErrorMessage != "")
				return ErrorMessage;

			// The file is written only when FileData holds a name, which a decline does not
			// provide.
			if (FileData.FileName != "")
				Helper.WriteFileBytes(BfVehicleDash.GaugesImagePath, FileData.FileName, FileData.DataArray, true);
			return "";
		}

		/// <summary>
		/// Builds the candidate day and night names. The day name is replaced only when FileData
		/// has a name, and the night name always takes FileData's name. The names are compared
		/// without case, so a day "a.png" with a picked night "A.PNG" is rejected as a duplicate.
		/// The picked name must also pass IsUserIcon. The ref fields are written only after both
		/// checks pass, so on any error the caller's names stay as they were.
		/// </summary>
		private string CheckIconImages(bool IsDayImage, ref string DayImage, ref string NightImage)
		{
			string dayFileName = DayImage;
			string nightFileName = NightImage;

			if (IsDayImage) {
				if (FileData.FileName != "")
					dayFileName = FileData.FileName;
			}
			else
				nightFileName = FileData.FileName;

			if (dayFileName.ToLower() == nightFileName.ToLower())
				return Language.Base.Gauges_Customize_ImageFileDuplicate;
			if (!BfVehicleDash.IsUserIcon(FileData.FileName))
				return Language.Base.Gauges_Customize_ImageFileSystemName;

			DayImage = dayFileName;
			NightImage = nightFileName;
			return "";
		}

		/// <summary>
		/// A user day icon is not deleted; it is reset to the defaults through ResetIconImages, and
		/// DayImage takes the default name. In every other case the file is deleted under the
		/// gauges image path. If the delete fails, the failure is logged, false is returned and the
		/// name fields are kept. After a delete, only the day or night field is cleared.
		/// </summary>
		private bool RemoveImage(bool IsDayImage, string ImageFileName)
		{
			if (IsDayImage && BfVehicleDash.IsUserIcon(ImageFileName)) {
				App.VehicleDash.ResetIconImages(TextParameter, ImageFileName);
				DayImage = TextParameter.DayImage;
			}
			else {
				if (!Helper.DeleteFile(System.IO.Path.Combine(BfVehicleDash.GaugesImagePath, ImageFileName), true)) {
					EventLog.LogMessage("GaugeCustomize RemoveImage - Failed to Remove Image File.", false);
					return false;
				}
				if (IsDayImage)
					DayImage = "";
				else
					NightImage = "";
			}
			return true;
		}

		private async Task NavigateColors()
		{
			// Pending edits must pass, and any change must be saved. A "No" to saving makes
			// CheckGaugeChanged return false, so navigation stops here.
			if (!await CheckEdit())
				return;
			if (!await CheckGaugeChanged())
				return;

			// Records the index and name of the gauge being edited, and this page itself in
			// GaugeColors.GaugeCustomize, so the colors page can find the gauge.
			if (IsTextGauge) {
				GaugeIndex = TextGaugeIndex;
				GaugeName = App.VehicleDash.GetTextGaugeName(GaugeIndex);
				SelectionPickerSelectedIndex = TextGaugeSelectionPicker.SelectedIndex;
			}
			else {
				GaugeIndex = GraphicGaugeIndex;
				GaugeName = App.VehicleDash.GetGraphicGaugeName(GaugeIndex, GaugeType);
				SelectedGraphicGaugeIndex = GraphicGaugeSelectionPicker.SelectedIndex;
			}

			IsChangingGaugeColors = true;
			GaugeColors.GaugeCustomize = this;
			await App.Navigate(App.Pages.GaugeColors, null);
		}

		/// <summary>
		/// Only pending edits are checked; unsaved changes are not prompted for. The page state is
		/// copied into App fields for the utilities page. The page stays disabled until the awaited
		/// navigation returns.
		/// </summary>
		private async Task NavigateUtility(DashUtility DashUtility)
		{
			if (!await CheckEdit())
				return;

			await App.DisablePage(null);

			App.DashUtility = DashUtility;
			App.GaugeRestoreId = GaugeRestoreId;
			App.BackupGaugeName = BackupGaugeName;
			App.IsTextGauge = IsTextGauge;
			App.IsGraphicGauge = IsGraphicGauge;
			App.TextParameter = TextParameter;
			App.GaugeParameter = GaugeParameter;
			await App.Navigate(App.Pages.DashUtilities, null);

			await App.EnablePage(null);
		}

		/// <summary>
		/// Uses the same gates and gauge bookkeeping as NavigateColors, then fills this.AudioAlert
		/// for the alerts page. The title and the default show text both have "#Range#" replaced by
		/// RangeText. A non-empty AlertShowText is used in place of the default text.
		/// </summary>
		private async Task NavigateRangeAlert(Range AlertRange, string RangeText)
		{
			if (!await CheckEdit())
				return;
			if (!await CheckGaugeChanged())
				return;

			if (IsTextGauge) {
				GaugeIndex = TextGaugeIndex;
				GaugeName = App.VehicleDash.GetTextGaugeName(GaugeIndex);
				SelectionPickerSelectedIndex = TextGaugeSelectionPicker.SelectedIndex;
			}
			else {
				GaugeIndex = GraphicGaugeIndex;
				GaugeName = App.VehicleDash.GetGraphicGaugeName(GaugeIndex, GaugeType);
				SelectedGraphicGaugeIndex = GraphicGaugeSelectionPicker.SelectedIndex;
			}

			IsChangingRangeAlerts = true;
			this.AudioAlert.Range = AlertRange;
			this.AudioAlert.TTSGaugeName = TTSGaugeName;
			this.AudioAlert.IsAlertIconGauge = IsAlertIconGauge;
			this.AudioAlert.IsAlertIconTPMSGauge = IsAlertIconTPMSGauge;
			this.AudioAlert.Title = Language.Base.AudioAlert_GaugetTitle.Replace("#Range#", RangeText);
			if (AlertShowText != "")
				this.AudioAlert.AlertShowText = AlertShowText;
			else
				this.AudioAlert.AlertShowText = Language.Base.Gauges_Customize_ShowRangeAlert.Replace("#Range#", RangeText);

			await App.Navigate(App.Pages.AudioAlerts, this.AudioAlert);
		}

		/// <summary>
		/// Ignored unless this page is the current one. It goes on when CheckGaugeChanged passes or
		/// the user declined to save. Closing the picker runs the Completed handler. Opening it
		/// clears the page and the gauge, deselects any graphic gauge and hides the graphic picker,
		/// so only one picker is open at a time. A call with a sender then loads the picker's
		/// current item at once.
		/// </summary>
		private async void TextGaugeSelection_Clicked(object sender, EventArgs e)
		{
			if (App.CurrentPage.ClassId != this.ClassId)
				return;
			if (!await CheckGaugeChanged() && !IsSaveCancelled)
				return;

			TextGaugeSelectionView.IsVisible = !TextGaugeSelectionView.IsVisible;
			if (!TextGaugeSelectionView.IsVisible) {
				await TextGaugeSelection_Completed(sender, e);
				return;
			}

			ClearPage(sender, e);
			ClearGauge();
			SelectedGraphicGaugeIndex = -1;
			GraphicGaugeSelectionView.IsVisible = false;
			if (sender != null)
				TextGaugeSelection_SelectedIndexChanged(sender, e);
		}

		private async Task TextGaugeSelection_Completed(object sender, EventArgs e)
		{
			// When the check fails and no save was declined, the picker view is reopened.
			// Otherwise the text selection is dropped, and the buttons stay enabled only if a
			// graphic gauge is still selected.
			if (!await CheckGaugeChanged() && !IsSaveCancelled) {
				TextGaugeSelectionView.IsVisible = true;
				return;
			}

			SelectedTextGaugeIndex = -1;
			SetButtons(SelectedGraphicGaugeIndex >= 0);
			ControlsLayout.IsVisible = false;
		}

		private async void TextGaugeSelection_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Picker changes made while the page loads or the pickers are filled are ignored.
			if (IsPageLoading || IsPickerInitializing)
				return;

			IsTextGauge = true;
			// Picking the same gauge again does nothing unless the page is resuming. This check
			// also stops the handler from running again when the code below resets SelectedIndex.
			if (!IsPageResuming && SelectedTextGaugeIndex == TextGaugeSelectionPicker.SelectedIndex)
				return;

			// The new index is captured before the awaited prompt and written back after it, so
			// the gauge the user picked is the one loaded.
			int PickerSelectedIndex = TextGaugeSelectionPicker.SelectedIndex;
			// When the check fails, the picker goes back to the previous gauge, and that gauge
			// stays loaded.
			if (!await CheckGaugeChanged() && !IsSaveCancelled) {
				TextGaugeSelectionPicker.SelectedIndex = SelectedTextGaugeIndex;
				return;
			}

			TextGaugeSelectionPicker.SelectedIndex = PickerSelectedIndex;
			SelectedTextGaugeIndex = TextGaugeSelectionPicker.SelectedIndex;
			TextGaugeIndex = SelectedTextGaugeIndex;
			ClearPage(sender, e);
			await LoadTextGauge(TextGaugeIndex);
			SetGaugeSelected();
			await ScrollToTop();
		}

		/// <summary>
		/// Same flow as the text picker, with the two pickers swapped.
		/// </summary>
		private async void GraphicGaugeSelection_Clicked(object sender, EventArgs e)
		{
			if (App.CurrentPage.ClassId != this.ClassId)
				return;
			if (!await CheckGaugeChanged() && !IsSaveCancelled)
				return;

			GraphicGaugeSelectionView.IsVisible = !GraphicGaugeSelectionView.IsVisible;
			if (!GraphicGaugeSelectionView.IsVisible) {
				await GraphicGaugeSelection_Completed(sender, e);
				return;
			}

			ClearPage(sender, e);
			ClearGauge();
			SelectedTextGaugeIndex = -1;
			TextGaugeSelectionView.IsVisible = false;
			if (sender != null)
				GraphicGaugeSelection_SelectedIndexChanged(sender, e);
		}

		/// <summary>
		/// Mirrors TextGaugeSelection_Completed: the buttons stay enabled only if a text gauge is
		/// still selected.
		/// </summary>
		private async Task GraphicGaugeSelection_Completed(object sender, EventArgs e)
		{
			if (!await CheckGaugeChanged() && !IsSaveCancelled) {
				GraphicGaugeSelectionView.IsVisible = true;
				return;
			}

			SelectedGraphicGaugeIndex = -1;
			SetButtons(SelectedTextGaugeIndex >= 0);
			ControlsLayout.IsVisible = false;
		}

		/// <summary>
		/// Same flow as the text picker handler. The graphic gauge is loaded by LoadGraphicGauge
		/// with the flags true and false.
		/// </summary>
		private async void GraphicGaugeSelection_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (IsPageLoading || IsPickerInitializing)
				return;

			IsGraphicGauge = true;
			if (!IsPageResuming && SelectedGraphicGaugeIndex == GraphicGaugeSelectionPicker.SelectedIndex)
				return;

			int PickerSelectedIndex = GraphicGaugeSelectionPicker.SelectedIndex;
			if (!await CheckGaugeChanged() && !IsSaveCancelled) {
				GraphicGaugeSelectionPicker.SelectedIndex = SelectedGraphicGaugeIndex;
				return;
			}

			GraphicGaugeSelectionPicker.SelectedIndex = PickerSelectedIndex;
			SelectedGraphicGaugeIndex = GraphicGaugeSelectionPicker.SelectedIndex;
			GraphicGaugeIndex = SelectedGraphicGaugeIndex;
			ClearPage(sender, e);
			await LoadGraphicGauge(GraphicGaugeIndex, true, false);
			SetGaugeSelected();
			await ScrollToTop();
		}

		private async void Colors_Clicked(object sender, EventArgs e)
		{
			await NavigateColors();
		}

		/// <summary>
		/// The handler flips the box itself and then copies the new state into the setting.
		/// </summary>
		private void Metric_Checked(object sender, EventArgs e)
		{
			MetricCheckBox.IsChecked = !MetricCheckBox.IsChecked;
			IsMetric = MetricCheckBox.IsChecked;
			IsGaugeChanged = true;
		}

		/// <summary>
		/// If ResetGauge fails, the box and the flag are flipped back and nothing else changes. On
		/// success the percent entry is emptied for the new gauge kind before the layouts are
		/// rebuilt.
		/// </summary>
		private async void LinearGauge_Checked(object sender, EventArgs e)
		{
			LinearGaugeCheckBox.IsChecked = !LinearGaugeCheckBox.IsChecked;
			IsLinearGauge = LinearGaugeCheckBox.IsChecked;
			if (!await ResetGauge()) {
				LinearGaugeCheckBox.IsChecked = !LinearGaugeCheckBox.IsChecked;
				IsLinearGauge = LinearGaugeCheckBox.IsChecked;
				return;
			}

			IsGaugeChanged = true;
			GaugePercentEntry.Text = "";
			SetCommonLayouts();
		}

		/// <summary>
		/// Unlike the linear switch, no reset is needed; the layouts are rebuilt and the gauge is
		/// redrawn.
		/// </summary>
		private async void CircleGauge_Checked(object sender, EventArgs e)
		{
			CircleGaugeCheckBox.IsChecked = !CircleGaugeCheckBox.IsChecked;
			IsCircleGauge = CircleGaugeCheckBox.IsChecked;
			IsGaugeChanged = true;
			SetCommonLayouts();
			await ShowGauge(false, false, false, false, true);
		}

		/// <summary>
		/// The explanatory alert is shown only when the template setting is turned on.
		/// </summary>
		private async void Template_Checked(object sender, EventArgs e)
		{
			TemplateCheckBox.IsChecked = !TemplateCheckBox.IsChecked;
			IsTemplate = TemplateCheckBox.IsChecked;
			if (IsTemplate)
				await App.Alert.ShowAlert(Language.Base.Gauges_Customize_Template, Language.Base.Gauges_Customize_TemplateAssign.Replace("#UseGaugeTemplate#", Language.Base.Dash_Customize_UseTemplate), 0, 0, true);
			IsGaugeChanged = true;
		}

		private void LockGauge_Checked(object sender, EventArgs e)
		{
			LockGaugeCheckBox.IsChecked = !LockGaugeCheckBox.IsChecked;
			IsLocked = LockGaugeCheckBox.IsChecked;
			IsGaugeChanged = true;
		}

		/// <summary>
		/// Turning this on is refused while the gauge is locked; turning it off is always allowed.
		/// </summary>
		private async void SnapToGrid_Checked(object sender, EventArgs e)
		{
			SnapToGridCheckBox.IsChecked = !SnapToGridCheckBox.IsChecked;
			if (SnapToGridCheckBox.IsChecked && IsLocked) {
				await App.Alert.ShowAlert(Language.Base.Gauges_Common_SnapToGrid, Language.Base.Gauges_Common_SnapSizeToGridLocked, 0, 0, true);
				SnapToGridCheckBox.IsChecked = false;
				return;
			}

			SnapToGrid = SnapToGridCheckBox.IsChecked;
			IsGaugeChanged = true;
		}

		/// <summary>
		/// Turning this on is refused while the gauge is locked, and also whenever IsDemoMode is
		/// false. Turning it off is always allowed.
		/// </summary>
		private async void SizeToGrid_Checked(object sender, EventArgs e)
		{
			SizeToGridCheckBox.IsChecked = !SizeToGridCheckBox.IsChecked;
			if (SizeToGridCheckBox.IsChecked) {
				if (IsLocked) {
					await App.Alert.ShowAlert(Language.Base.Gauges_Common_SizeToGrid, Language.Base.Gauges_Common_SnapSizeToGridLocked, 0, 0, true);
					SizeToGridCheckBox.IsChecked = false;
					return;
				}
				if (!IsDemoMode) {
					await App.Alert.ShowAlert(Language.Base.Gauges_Common_SizeToGrid, Language.Base.Gauges_Common_SizeToGridDemoMode, 0, 0, true);
					SizeToGridCheckBox.IsChecked = false;
					return;
				}
			}

			SizeToGrid = SizeToGridCheckBox.IsChecked;
			IsGaugeChanged = true;
		}

		/// <summary>
		/// The row's view and the link's separator are toggled in opposite directions, so the
		/// separator is hidden while the row is open. Opening focuses the entry, and closing runs
		/// the Completed handler.
		/// </summary>
		private void GaugeName_Clicked(object sender, EventArgs e)
		{
			if (App.CurrentPage.ClassId != base.ClassId)
				return;

			GaugeNameView.IsVisible = !GaugeNameView.IsVisible;
			GaugeNameLink.LineSeparator.IsVisible = !GaugeNameLink.LineSeparator.IsVisible;
			if (GaugeNameView.IsVisible) {
				GaugeNameEntry.Focus();
				return;
			}
			GaugeName_Completed(sender, e);
		}

		/// <summary>
		/// The row is always closed and the gauge redrawn with the new name, whatever
		/// GaugeName_Edit did.
		/// </summary>
		private async void GaugeName_Completed(object sender, EventArgs e)
		{
			GaugeName_Edit();
			GaugeNameView.IsVisible = false;
			GaugeNameLink.LineSeparator.IsVisible = true;
			DalleLor.DeviceHelper.HideKeyboard();
			await ShowGauge(false, false, false, false, true);
		}

		private void GaugePortraitFiller_Clicked(object sender, EventArgs e)
		{
			if (App.CurrentPage.ClassId != base.ClassId)
				return;

			GaugePortraitFillerView.IsVisible = !GaugePortraitFillerView.IsVisible;
			GaugePortraitFillerLink.LineSeparator.IsVisible = !GaugePortraitFillerLink.LineSeparator.IsVisible;
			if (GaugePortraitFillerView.IsVisible) {
				GaugePortraitFillerEntry.Focus();
				return;
			}
			GaugePortraitFiller_Completed(sender, e);
		}

		/// <summary>
		/// A failed edit keeps the row open with its separator hidden, so the user can correct the
		/// value.
		/// </summary>
		private async void GaugePortraitFiller_Completed(object sender, EventArgs e)
		{
			if (!await GaugePortraitFiller_Edit()) {
				GaugePortraitFillerView.IsVisible = true;
				GaugePortraitFillerLink.LineSeparator.IsVisible = false;
				return;
			}
			GaugePortraitFillerView.IsVisible = false;
			GaugePortraitFillerLink.LineSeparator.IsVisible = true;
			DalleLor.DeviceHelper.HideKeyboard();
		}

		private void GaugeLandscapeFiller_Clicked(object sender, EventArgs e)
		{
			if (App.CurrentPage.ClassId != base.ClassId)
				return;

			GaugeLandscapeFillerView.IsVisible = !GaugeLandscapeFillerView.IsVisible;
			GaugeLandscapeFillerLink.LineSeparator.IsVisible = !GaugeLandscapeFillerLink.LineSeparator.IsVisible;
			if (GaugeLandscapeFillerView.IsVisible) {
				GaugeLandscapeFillerEntry.Focus();
				return;
			}
			GaugeLandscapeFiller_Completed(sender, e);
		}

		private async void GaugeLandscapeFiller_Completed(object sender, EventArgs e)
		{
			if (!await GaugeLandscapeFiller_Edit()) {
				GaugeLandscapeFillerView.IsVisible = true;
				GaugeLandscapeFillerLink.LineSeparator.IsVisible = false;
				return;
			}
			GaugeLandscapeFillerView.IsVisible = false;
			GaugeLandscapeFillerLink.LineSeparator.IsVisible = true;
			DalleLor.DeviceHelper.HideKeyboard();
		}

		private void GaugeLocation_Clicked(object sender, EventArgs e)
		{
			if (App.CurrentPage.ClassId != base.ClassId)
				return;

			GaugeLocationView.IsVisible = !GaugeLocationView.IsVisible;
			GaugeLocationLink.LineSeparator.IsVisible = !GaugeLocationLink.LineSeparator.IsVisible;
			if (GaugeLocationView.IsVisible) {
				// Centering needs a width, so the button is enabled only for graphic gauges or for
				// a text gauge whose width is above 0.
				CenterButton.IsEnabled = IsGraphicGauge || GaugeWidth > 0d;
				return;
			}
			GaugeLocation_Completed(sender, e);
		}

		private void GaugeLocation_Completed(object sender, EventArgs e)
		{
			GaugeLocationView.IsVisible = false;
			GaugeLocationLink.LineSeparator.IsVisible = true;
			DalleLor.DeviceHelper.HideKeyboard();
		}

		/// <summary>
		/// A failed X edit reopens the location row; a successful one leaves the row as it is.
		/// </summary>
		private async void GaugeAbsoluteXEntry_Completed(object sender, EventArgs e)
		{
			if (!await GaugeAbsoluteX_Edit()) {
				GaugeLocationView.IsVisible = true;
				GaugeLocationLink.LineSeparator.IsVisible = false;
			}
		}

		private async void GaugeAbsoluteYEntry_Completed(object sender, EventArgs e)
		{
			if (!await GaugeAbsoluteY_Edit()) {
				GaugeLocationView.IsVisible = true;
				GaugeLocationLink.LineSeparator.IsVisible = false;
			}
		}

		/// <summary>
		/// Sets X to half the space left beside the gauge, truncated to a whole number. For
		/// example, a screen 400 wide and a gauge 150 wide give X = 125. The old X is kept in
		/// AbsoluteXY so that the shift, 85 when moving from 40 to 125, is passed to MoveGroup. An
		/// unchanged X does nothing.
		/// </summary>
		private void CenterButton_Clicked(object sender, EventArgs e)
		{
			AbsoluteXY = AbsoluteX;
			AbsoluteX = (int)((App.ScreenSize.Width(this) - GaugeWidth) / 2d);
			if (AbsoluteXY == AbsoluteX)
				return;

			MoveGroup(AbsoluteX - AbsoluteXY, 0d);
			IsGaugeChanged = true;
			GaugeAbsoluteXEntry.Text = AbsoluteX.ToString();
		}

		/// <summary>
		/// Opening the row refreshes the size texts, and closing it runs the Completed handler.
		/// </summary>
		private void GaugeSize_Clicked(object sender, EventArgs e)
		{
			if (App.CurrentPage.ClassId != base.ClassId)
				return;

			GaugeSizeView.IsVisible = !GaugeSizeView.IsVisible;
			GaugeSizeLink.LineSeparator.IsVisible = !GaugeSizeLink.LineSeparator.IsVisible;
			if (!GaugeSizeView.IsVisible) {
				GaugeSize_Completed(sender, e);
				return;
			}
			SetGaugeSizeText();
		}

		/// <summary>
		/// A failed edit calls GaugeSize_Clicked, which flips the row's visibility again. That
		/// reopens the row when it had just been closed.
		/// </summary>
		private async void GaugeSize_Completed(object sender, EventArgs e)
		{
			if (!await EditGaugeWidthHeight()) {
				GaugeSize_Clicked(sender, e);
				return;
			}
			GaugeSizeView.IsVisible = false;
			GaugeSizeLink.LineSeparator.IsVisible = true;
			DalleLor.DeviceHelper.HideKeyboard();
		}

		/// <summary>
		/// Each size entry redraws the gauge through ShowGauge with only its third flag set, and
		/// only after a successful edit.
		/// </summary>
		private async void GaugePercentEntry_Completed(object sender, EventArgs e)
		{
			if (!await GaugePercent_Edit()) {
				GaugeSizeView.IsVisible = true;
				GaugeSizeLink.LineSeparator.IsVisible = false;
				return;
			}
			await ShowGauge(false, false, true, false, false);
		}

		private async void GaugeWidthEntry_Completed(object sender, EventArgs e)
		{
			if (!await GaugeWidth_Edit()) {
				GaugeSizeView.IsVisible = true;
				GaugeSizeLink.LineSeparator.IsVisible = false;
				return;
			}
			// Here the center button depends on the width alone.
			CenterButton.IsEnabled = GaugeWidth > 0d;
			await ShowGauge(false, false, true, false, false);
		}

		private async void GaugeHeightEntry_Completed(object sender, EventArgs e)
		{
			if (!await GaugeHeight_Edit()) {
				GaugeSizeView.IsVisible = true;
				GaugeSizeLink.LineSeparator.IsVisible = false;
				return;
			}
			await ShowGauge(false, false, true, false, false);
		}
	}
}
