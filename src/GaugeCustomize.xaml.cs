/*
 * Holds the editing state for one gauge being customized: its type flags, name, fonts, alert
 * ranges, day and night images, alignment, borders and size. It also exposes derived properties
 * that pick per-type constants from the text, linear and circular gauge classes. OnStart shows a
 * one-time connected warning and then hands off to OnResume. OnAppearingAsync forces the app into
 * demo mode while the page is shown and keeps the previous value in IsDemoMode.
 * OnDisappearingAsync restores that value and, unless a child flow such as colors, range alerts,
 * backup or restore is under way, checks for unsaved changes and hides the controls.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace FennoVan
{
    public partial class GaugeCustomize : AsyncBasePage
    {
        public bool IsTextGauge
        {
            get { return _IsTextGauge; }
            // Setting true clears the graphic, linear and circle flags, while setting false leaves
            // them as they were. The graphic flag is cleared through its backing field, so the
            // IsGraphicGauge setter does not run.
            set
            {
                _IsTextGauge = value;
                if (_IsTextGauge)
                {
                    _IsGraphicGauge = false;
                    IsLinearGauge = false;
                    IsCircleGauge = false;
                }
            }
        }

        private bool IsGraphicGauge
        {
            get { return _IsGraphicGauge; }
            // Setting true clears only the text backing field, leaving the linear and circle flags
            // untouched. Setting false does not turn the text flag back on.
            set
            {
                _IsGraphicGauge = value;
                if (_IsGraphicGauge)
                {
                    _IsTextGauge = !_IsGraphicGauge;
                }
            }
        }

        private bool IsCircularGauge
        {
            // Derived rather than stored: any gauge that is neither text nor linear counts as
            // circular, whatever the IsCircleGauge flag says.
            get { return !IsTextGauge && !IsLinearGauge; }
        }

        private bool CircleGaugeSizeWarning
        {
            get { return IsCircleGauge; }
        }

        public ObservableCollection<TextGaugeList> TextGaugeLists = new ObservableCollection<TextGaugeList>();
        public ObservableCollection<GraphicGaugeList> GraphicGaugeLists = new ObservableCollection<GraphicGaugeList>();
        public string GaugeName = "";
        public string BackupGaugeName = "";

        private string Name = "";
        private string Notes = "";
        private double NameFontSize = 24;
        private double ValueFontSize = 24;
        private AudioAlert AudioAlert = new AudioAlert();
        private string AlertShowText = "";

        private Range WarningLowRange = new Range();
        private Range WarningHighRange = new Range();
        private Range DangerLowRange = new Range();
        private Range DangerHighRange = new Range();

        private string DayImage = "";
        private string DayGoodImage = "";
        private string DayWarningImage = "";
        private string DayDangerImage = "";
        private string NightImage = "";
        private string NightGoodImage = "";
        private string NightWarningImage = "";
        private string NightDangerImage = "";
        private double ImageOpacity = 1.0;

        private bool ShowTail = true;
        private bool ShowLabels = true;
        private bool ShowRanges = true;
        private bool ShowGoodGreen = true;
        private bool ShowValueLabels = true;
        /// <summary>
        /// A value of -1 means the size is picked automatically; the entry properties below show it
        /// as 0.
        /// </summary>
        private double ActualWidth = -1; // auto
        private double ActualHeight = -1; // auto

        // is the data still being displayed?
        private bool IsDataGauge
        {
            get
            {
                // True only when the gauge is none of the image, map-only, text-only, icon-only or
                // border-only kinds.
                return !IsImageGauge && !IsMapOnlyGauge && !IsTextOnlyGauge && !IsIconOnlyGauge && !IsBorderOnlyGauge;
            }
        }

        private bool IsBrowsingDayImage
        {
            get
            {
                // The day image may be browsed when it is empty, when this is an alert icon gauge,
                // or when the current image is not a user icon. The night image has no user-icon
                // check.
                return (DayImage == "" || IsAlertIconGauge || (!BfVehicleDash.IsUserIcon(DayImage)));
            }
        }

        private bool IsBrowsingNightImage
        {
            get
            {
                return (NightImage == "" || IsAlertIconGauge);
            }
        }

        private string TTSGaugeName
        {
            get
            {
                // A user-given name wins. Otherwise the type name is used, checked in the order
                // text, linear, circular. For example, an empty Name on a linear gauge gives
                // LinearGauge.TypeName.
                if (Name != "")
                    return Name;

                if (IsTextGauge)
                    return TextGauge.TypeName;

                if (IsLinearGauge)
                    return LinearGauge.TypeName;

                return CircularGauge.TypeName;
            }
        }

        private bool IsShowingAlerts
        {
            get
            {
                return WarningLowRange.Show || DangerLowRange.Show || WarningHighRange.Show || DangerHighRange.Show;
            }
        }

        private bool IsNameAvailable
        {
            get
            {
                return ShowName && Name != "";
            }
        }

        private double BaseWidth
        {
            get
            {
                // Only text gauges take their base size from BfTextGauge; linear and circular
                // gauges share 300.
                if (IsTextGauge)
                    return BfTextGauge.BaseWidth;

                if (IsLinearGauge)
                    return 300;

                return 300;
            }
        }

        private double BaseHeight
        {
            get
            {
                if (IsTextGauge)
                    return BfTextGauge.BaseHeight;

                if (IsLinearGauge)
                    return 300;

                return 300;
            }
        }

        private double MinGaugeSize
        {
            get
            {
                // Per-type lower and upper bounds for sizing: text 10 to 1000, linear 25 to 200,
                // and anything else 13 to 200.
                if (IsTextGauge) return 10;
                if (IsLinearGauge) return 25;
                return 13;
            }
        }

        private double MaxGaugeSize
        {
            get
            {
                if (IsTextGauge) return 1000;
                if (IsLinearGauge) return 200;
                return 200;
            }
        }

        private double WidthFactor
        {
            get
            {
                if (IsTextGauge)
                    return BfTextGauge.WidthFactor;

                if (IsLinearGauge)
                    return BfLinearGauge.WidthFactor;

                return BfCircularGauge.WidthFactor;
            }
        }

        private double HeightFactor
        {
            get
            {
                // There is no text branch here, so a text gauge falls through to the circular
                // height factor.
                if (IsLinearGauge)
                    return BfLinearGauge.HeightFactor;

                return BfCircularGauge.HeightFactor;
            }
        }

        private double MajorTickLength
        {
            get { return 15; }
        }

        private double ScaleLabelFontSizeDefault
        {
            get
            {
                // Depends on the derived IsCircularGauge, so a gauge with no type flag set gets
                // the circular default.
                return BfVehicleDash.ScaleLabelFontSizeDefault(IsCircularGauge, GaugeType);
            }
        }

        // alignment
        private bool LeftAlignment
        {
            get { return HorizontalAlignment == TextAlignment.Start; }
            // Each alignment setter acts only on true, so the six flags behave like radio buttons.
            // Setting one to true replaces the current alignment on its axis, and assigning false
            // changes nothing.
            set
            {
                if (value)
                    HorizontalAlignment = TextAlignment.Start;
            }
        }
        private bool RightAlignment
        {
            get { return HorizontalAlignment == TextAlignment.End; }
            set
            {
                if (value)
                    HorizontalAlignment = TextAlignment.End;
            }
        }
        private bool CenterAlignment
        {
            get { return HorizontalAlignment == TextAlignment.Center; }
            set
            {
                if (value)
                    HorizontalAlignment = TextAlignment.Center;
            }
        }

        private bool TopAlignment
        {
            get { return VerticalAlignment == TextAlignment.Start; }
            set
            {
                if (value)
                    VerticalAlignment = TextAlignment.Start;
            }
        }
        private bool BottomAlignment
        {
            get { return VerticalAlignment == TextAlignment.End; }
            set
            {
                if (value)
                    VerticalAlignment = TextAlignment.End;
            }
        }
        private bool MiddleAlignment
        {
            get { return VerticalAlignment == TextAlignment.Center; }
            set
            {
                if (value)
                    VerticalAlignment = TextAlignment.Center;
            }
        }

        private double BorderWidth = 2.0;
        private bool HasBorders
        {
            get
            {
                // True when any one of the four sides shows a border.
                return ShowTopBorder || ShowBottomBorder || ShowLeftBorder || ShowRightBorder;
            }
        }

        private bool ShowUM = true;
        private bool ShowName = true;
        private bool HideCruise = true;
        private bool IsCruiseControl
        {
            get
            {
                // Any of the three cruise text types counts as cruise control.
                return (TextType == BfVehicleDash.TextTypes.CruiseControl) || (TextType == BfVehicleDash.TextTypes.CruiseState) || (TextType == BfVehicleDash.TextTypes.CruiseSetSpeed);
            }
        }

        // used with DayImage and NightImage
        private bool UseDayImage
        {
            get
            {
                // True when a day image is set and the night image is either empty or the same
                // file. For example, day "a" with night "" gives true, but day "a" with night "b"
                // gives false.
                return (DayImage != "" && (DayImage == NightImage || NightImage == ""));
            }
        }

        // sliders
        double SizeFactor
        {
            // Turns the slider percentage into a scale factor, so 150 gives 1.5.
            get { return (GaugePercent / 100); }
        }

        // enable a gauge width entry to match the slider, but use the backing number for accuracy
        private string GaugeSizeEntryText
        {
            // Only the display text is rounded; GaugePercent keeps its full precision.
            get { return Math.Round(GaugePercent).ToString(); }
        }

        private double GaugeWidthEntryValue
        {
            get
            {
                // Auto size (-1) appears as 0 in the entry. Other values go through Math.Round,
                // which rounds halves to even, so 123.6 shows 124 and 122.5 shows 122.
                if (GaugeWidth == -1)
                {
                    return 0;
                }
                return Math.Round(GaugeWidth);
            }
        }
        private string GaugeWidthEntryText
        {
            get
            {
                return GaugeWidthEntryValue.ToString();
            }
        }

        private double GaugeHeightEntryValue
        {
            get
            {
                if (GaugeHeight == -1)
                {
                    return 0;
                }
                return Math.Round(GaugeHeight);
            }
        }
        private string GaugeHeightEntryText
        {
            get
            {
                return GaugeHeightEntryValue.ToString();
            }
        }

        public GaugeCustomize()
        {
            InitializeComponent();
        }

        public override async Task<bool> OnStart()
        {
            // If the base start fails, the page stops before touching any state.
            if (!await base.OnStart())
                return false;

            // Cleared at start so that only edits made on this visit count as changes.
            IsGaugeChanged = false;

            // The warning appears only while connected and only until the user acknowledges it.
            if (App.IsConnected && !App.Settings.Data.ShowGaugesConnectedNotice)
            {
                var Result = await App.Alert.ShowConfirmAlertGotIt(Language.Base.Gauges_Customize_Title, Language.Base.Gauges_Common_ConnectedWarning);
                if (Result)
                {
                    // Marking the settings as updated makes the acknowledgement stick, so the
                    // notice is not shown again.
                    App.Settings.Data.ShowGaugesConnectedNotice = true;
                    App.Settings.IsUpdated = true;
                }
            }

            // Loading of the page state happens in OnResume, after any warning has been dismissed.
            await OnResume();

            return true;
        }

        public override async Task<bool> OnAppearingAsync(bool SetBackgroundColor = true, bool DelayConnectData = false)
        {
            // The current demo mode is saved before demo mode is forced on, so that
            // OnDisappearingAsync can put it back.
            IsDemoMode = App.IsDemoMode;
            App.IsDemoMode = true;
            if (!await base.OnAppearingAsync())
            {
                // If the base call fails, demo mode is restored right away so a failed appearance
                // does not leave the app in demo mode.
                App.IsDemoMode = IsDemoMode;
                return false;
            }            

            return true;
        }

        public override async Task<bool> OnDisappearingAsync()
        {
            try
            {
                // Restored first, before any other step, so the app leaves demo mode even if the
                // checks below return early.
                App.IsDemoMode = IsDemoMode;
                // The change checks are skipped when the app says to ignore this disappearance or
                // while a browse is in progress.
                if (!App.IgnoreDisappearing(IsPageLoaded) &&
                    !App.IsBrowsing)
                {
                    // Restoring, color editing and range alert editing are child flows that come
                    // back to this page, so unsaved changes are not checked then. Backing up still
                    // triggers the check.
                    if (!IsRestoringGauge && !IsChangingGaugeColors && !IsChangingRangeAlerts)
                    {
                        await CheckGaugeChanged();
                    }

                    if (!IsBackingUpGauge && !IsRestoringGauge && !IsChangingGaugeColors && !IsChangingRangeAlerts)
                    {
                        // The controls stay visible during a backup as well as during the other
                        // child flows.
                        ControlsLayout.IsVisible = false;
                    }
                }

                if (!await base.OnDisappearingAsync())
                    return false;

                return true;
            }
            catch (Exception ex)
            {
                // Any exception is reported together with the current page's ClassId, and the
                // method returns false.
                await RaiseSystemError("OnDisappearingAsync - " + App.CurrentPage.ClassId, ex);
                return false;
            }
        }
    }
}
