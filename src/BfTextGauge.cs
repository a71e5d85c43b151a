/*
 * Builds and drives one dashboard text gauge. It is a horizontal StackLayout that puts optional
 * left and right border strips around a vertical stack: top border, a content area (optional
 * background image, name label, and a value label or icon), then bottom border. Callers set the
 * public configuration fields and await Create, which builds the whole child tree; the update
 * methods need layouts that only Create makes. The Update family then writes text into ValueLabel,
 * or into NameValueLayout children found by index, and that index shifts by one when the name
 * label was added. Each value update adds a unit suffix from GetUM and, when any alert range is
 * configured, recolours the gauge and toggles its visibility. The value -999 marks "no data" or
 * "unset" throughout.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using Xamarin.Forms;

using DalleLor;

namespace FennoVan
{
	/// <summary>
	/// Configuration is held in public fields rather than bindable properties, so changing a field
	/// has no visible effect until Create runs again or an update method reads it.
	/// </summary>
	public class BfTextGauge : StackLayout
	{
		const double DefaultBaseWidth = 26;
		const double DefaultBaseHeight = 63;
		const double DefaultTextOnlyWidth = 16;
		const double DefaultTextOnlyHeight = 35;

		/// <summary>
		/// These base sizes are static and writable, so a change affects every gauge; MinWidth,
		/// MinHeight and WidthFactor read them on each call.
		/// </summary>
		public static double BaseWidth = DefaultBaseWidth;
		public static double BaseHeight = DefaultBaseHeight;
		public static double BaseTextOnlyWidth = DefaultTextOnlyWidth;
		public static double BaseTextOnlyHeight = DefaultTextOnlyHeight;

		public const double MinPercentSize = 10;
		public const double MaxPercentSize = 1000;

		public const double MinFontSize = 2.4000000000000004;
		public const double MaxFontSize = 240;

		public const int MapWidth = 200;
		public const int MapHeight = 300;
		public const int IconWidthHeight = 60;
		public const int ImageWidthHeight = 200;

		/// <summary>
		/// Fraction form of GaugePercent, set by Create and ImageResized; for example, 150 percent
		/// gives 1.5, which then scales the margins, icon size and map image size.
		/// </summary>
		public double SizeFactor = 0;

		bool IsTestRunning = false;

		public int Index = 0;
		public long TextId;
		/// <summary>
		/// Hides the inherited Width and returns the larger of the rounded content width and the
		/// element's own width: content 120.4 and element 118 give 120. It reads NameValueLayout,
		/// so it works only after Create.
		/// </summary>
		public Double Width
		{
			get
			{
				double ActualLayoutWidth = Math.Round(NameValueLayout.Width);
				return (ActualLayoutWidth > base.Width ? ActualLayoutWidth : base.Width);
			}
		}

		public Double Height
		{
			get
			{
				double ActualLayoutHeight = Math.Round(NameValueLayout.Height);
				return (ActualLayoutHeight > base.Height ? ActualLayoutHeight : base.Height);
			}
		}

		public BfVehicleDash.TextTypes TextType;
		public BfVehicleDash.ButtonTypes ButtonType = BfVehicleDash.ButtonTypes.NA;
		public BfVehicleDash.GaugeTypes GraphicGaugeType = BfVehicleDash.GaugeTypes.None;

		public bool IsButton = false;
		public bool IsTextOnly = false;
		public bool IsIconOnly = false;
		public bool IsAlertIcon = false;
		public bool IsImageOnly = false;
		public bool IsBorderOnly = false;
        
		public bool IsTimeGauge = false;
		public bool IsTPMSGauge = false;
		public bool IsAlertGauge = false;

		public bool IsCompass = false;
		public bool IsMapGauge = false;
		public bool IsDirectionGauge = false;
		public bool IsElevationGauge = false;
		public bool IsSpeedometerGauge = false;

		public bool IsMetric = false;
		public bool IsGPSRequired = false;

		public bool ShowHeading = false;
		public bool ShowDirection = false;

		public bool IsTripMeter = false;
		public bool IsFullTripMeter = false;

		public float TripMeterDistance = 0;
		public float TripMeterFuelUsed = 0;
		public float TripMeterFuelEconomy = 0;

		/// <summary>
		/// A baseline of -999 means no trip baseline, and the trip outputs stay at -999. Setting 0
		/// makes GetTripMeterData take the next valid reading as the new baseline.
		/// </summary>
		public float TripMeterSetDistance = -999;
		public float TripMeterSetFuelUsed = -999;

		public bool IsCountDown = false;

		public bool IsCounterGauge;
		public bool IsMilesCounter;
		public float MilesCounterOdometer = 0;
		public float HoursCounterTotalHours = 0;

		public bool IsAdapterBuffer; 
		public int Decimals = 0;

		public long GraphicGaugeId = 0;
		public bool IsGraphicGaugeInDash = false;

		/// <summary>
		/// Threshold objects for CheckRangeAlerts; their HasRange decides whether alerts are
		/// checked at all, and their IsShowAlert flags drive CheckIsVisible and IsShowingAlert.
		/// </summary>
		public Range WarningLowRange = new Range();
		public Range WarningHighRange = new Range();
		public Range DangerLowRange = new Range();
		public Range DangerHighRange = new Range();
		public int AlertCount = 1;
		/// <summary>
		/// Values are clamped to StartRange..EndRange before alert checks, and GoodRange splits
		/// values that can trigger low ranges from those that can trigger high ranges.
		/// </summary>
		public double StartRange = 0;
		public double GoodRange = 0;
		public double EndRange = 0;
		public bool AlertBackground;
		public bool ShowVisibleAlert;
		public bool ShowDrivingAlert;
		public int AlertTimeout;

		public bool MatchNeedleColor = false;
		public FontAttributes NameFontAttribute = FontAttributes.None;
		public FontAttributes ValueFontAttribute = FontAttributes.None;

		public bool HideCruise = false;

		public string Name = "";
		public double NameFontSize = 24;
		public double ValueFontSize = 24;
		public bool ShowName = true;
		public bool ShowUM = true;
		public TextAlignment VerticalAlignment = TextAlignment.Center;
		public TextAlignment HorizontalAlignment = TextAlignment.Center;

		public const double DefaultBorderWidth = 2;
		public double BorderWidth = DefaultBorderWidth;

		public bool ShowTopBorder = false;
		public bool ShowBottomBorder = false;
		public bool ShowLeftBorder = false;
		public bool ShowRightBorder = false;

		public bool IsLocked = false;

		public bool SnapToGrid = false;
		public bool SizeToGrid = false;

		public bool IsTemplate = false;

		public bool IsBackgroundColor = false;
		public bool IsRendering = false;
		public double GaugePercent = 100;
		/// <summary>
		/// At -999 (or any non-positive value), Create passes -1 as the size request, which leaves
		/// that dimension to automatic layout.
		/// </summary>
		public double GaugeWidth = -999;
		public double GaugeHeight = -999;
		public bool IsDriving = false;

		/// <summary>
		/// A margin of -999 counts as unset and contributes 0. Any other margin is multiplied by
		/// SizeFactor in Create.
		/// </summary>
		public double MarginLeft;
		public double MarginRight;
		public double MarginTop;

		public double MarginMiddle;
		public double MarginBottom;
		const int GaugeHeightFactor = 4;

		public static double WidthFactor
		{
			get
			{
				// Converts the shared base width into a per-percent unit; the default base of 26
				// gives 0.26.
				return BaseWidth / 100;
			}
		}

		public static double MinWidth(bool IsTextOnly)
		{
			if (IsTextOnly == true)
				return BaseTextOnlyWidth;
			else
				return BaseWidth;
		}

		public static double MaxWidth(ContentPage AppPage)
		{
			return App.ScreenSize.Width(AppPage) + 0;
		}
			
		public static double MinHeight(bool IsTextOnly)
		{
			if (IsTextOnly == true)
				return BaseTextOnlyHeight;
			else
				return BaseHeight;
		}

		public static double MaxHeight(ContentPage AppPage)
		{
			return App.ScreenSize.Height(AppPage) + 1;
		}

		/// <summary>
		/// The parameter shadows the GaugePercent field, so callers can pass a candidate percent
		/// without changing it; 250 gives 2.5.
		/// </summary>
		public double GetSizeFactor(double GaugePercent)
		{
			return GaugePercent / 100;
		}

		public string TypeName
		{
			get
			{
				return TextType.ToString();
			}
		}

		public bool IsNextPrev
		{
			get
			{
				return ((ButtonType == BfVehicleDash.ButtonTypes.NextPage) || (ButtonType == BfVehicleDash.ButtonTypes.PrevPage));
			}
		}

		public bool IsGraphicGauge
		{
			get
			{
				return GraphicGaugeType != BfVehicleDash.GaugeTypes.None;
			}
		}

		public string DisplayName
		{
			get
			{
				// A custom Name wins. Otherwise the enum value is used as an array index, so
				// ButtonNames and TextNames must follow the enum order.
				if (Name != "")
					return Name;
				else 
				{
					if (IsButton == true)
						return BfVehicleDash.ButtonNames[(int) ButtonType];
					else
						return BfVehicleDash.TextNames[(int) TextType];
				}
			}
		}
			
		// Layout Properties
		public int TireNo = 0;
		public int GroupNo = 0;
		public double OffsetX = 0;
		public double OffsetY = 0;
		public double AbsoluteX = 0;
		public double AbsoluteY = 0;
		public double ActualWidth = 0;
		public double ActualHeight = 0;

		public bool IsBehind;

		public bool IsResizeAR = false;

		public bool IsBackDrop = false;
		public bool IsResizeBackDrop = false;

		private bool HasBorders
		{
			get
			{
				return ((ShowTopBorder == true) || (ShowBottomBorder == true) || (ShowLeftBorder == true) || (ShowRightBorder == true));
			}
		}

		public bool HasValueLabel
		{
			get
			{
				// False for text-only, icon-only and map gauges; Update then returns at once and
				// no value label is built.
				return ((!IsTextOnly) && (!IsIconOnly) && (!IsMapGauge));
			}
		}

		public double ActualGaugeWidth
		{
			get
			{
				// A measured size, when positive, takes priority over the configured size, which
				// may still be -999.
				if (ActualWidth > 0)
					return ActualWidth;
				else
					return GaugeWidth;
			}
		}

		public double ActualGaugeHeight
		{
			get
			{
				if (ActualHeight > 0)
					return ActualHeight;
				else
					return GaugeHeight;
			}
		}

		// Layout Controls
		public Image IconImage;
		public DashMap DashMap;
		public int MapZoomLevel = 0;
		public StackLayout DataBorderLayout;
		public StackLayout NameValueLayout;
		public Image BackgroundImage;

		public double Value = 0;
		public double DecimalValue = 0;
		public Label ValueLabel;
		public string ValueText = "";

		public StackLayout ColorLayout;

		public Color NameColor;
		public Color ValueColor;
		public Color BordersColor;
		public Color GoodColor;
		public Color WarningColor;
		public Color DangerColor;
		public Color BackgroundColor;
		Color NeedleColor;
		public Color ValueLabelColor;

		public string DayImage = "";
		public string DayGoodImage = "";
		public string DayWarningImage = "";
		public string DayDangerImage = "";
		public string NightImage = "";
		public string NightGoodImage = "";
		public string NightWarningImage = "";
		public string NightDangerImage = "";

		public double ImageOpacity = 1;

		public Timer LayoutTimer;

		public bool ShowNameLabel = true;

		public BfTextGauge()
		{
		}

		public async Task Create(bool IgnoreImageText = false, bool IgnoreColors = false)
		{
			Label NameLabel = null;

			// Recomputed on every Create, so a changed GaugePercent takes effect on rebuild.
			SizeFactor = GetSizeFactor(GaugePercent);

			double WidthRequest;
			// Non-positive configured sizes become -1, the auto-size request value; later steps
			// check for -1 or for sizes above 0 to choose fixed-size branches.
			if (GaugeWidth > 0)
				WidthRequest = GaugeWidth;
            else 
				WidthRequest = -1;
            
			double HeightRequest;
			if (GaugeHeight > 0)
				HeightRequest = GaugeHeight;
			else 
				HeightRequest = -1;

			// A rebuilt gauge starts blank until the next update writes a value.
			Value = 0;
			ValueText = "";
			DecimalValue = 0;

            // A configured background equal to the dash's own background is made transparent so
            // the dash shows through; IgnoreColors always forces transparency.
            if (!IgnoreColors)
            {
                App.VehicleDash.LoadColors();

                if (BackgroundColor == await App.VehicleDash.GetBackgroundColor(App.IsDashDayTime, true))
                    BackgroundColor = Color.Transparent;
            }
            else
                BackgroundColor = Color.Transparent;
			
			// The BackgroundColor field hides the inherited property, so base is needed to set the
			// colour actually drawn.
			base.BackgroundColor = BackgroundColor;

			// Runs before the labels are built because the name label colour and later value
			// colours use NeedleColor when MatchNeedleColor is set.
			if (GraphicGaugeType != BfVehicleDash.GaugeTypes.None)
				await GetGaugeParameters();
			
			// Decides whether the name label is the first NameValueLayout child; every index-based
			// update method adds one for it.
			ShowNameLabel = ((Name != "") && (ShowName == true) && (IsMapGauge == false));

			// Below 100 percent the top margin grows by 2 per unit of SizeFactor; at or above 100
			// percent it grows by 4.
			double FontSizePercent = 2;
			if (SizeFactor >= 1)
				FontSizePercent = 4;

			// Both flags are derived here and overwrite any value set before Create.
			IsImageOnly = ((IsTextOnly == true) && ((DayImage != "") || (NightImage != "")));

			IsBorderOnly = ((IsTextOnly == true) && (Name == "") && (IsMapGauge == false) && (IsImageOnly == false));

			double TopBorderMargin = 0;
			double BottomBorderMargin = 0;
			double LeftRightBorderMargins = 0;

			if (IsMapGauge == true)
			{
				TopBorderMargin = -6;
				LeftRightBorderMargins = -6;
				BottomBorderMargin = -8;
			}
			else if ((IsImageOnly == true) || ((IsIconOnly == true) || (IsTextOnly == true)) && (ShowNameLabel == false))
			{
				// Because && binds tighter than ||, this branch covers image-only gauges, plus
				// icon-only or text-only gauges that have no name label.
				TopBorderMargin = -6;
				LeftRightBorderMargins = -6;
				BottomBorderMargin = -8;
			}
			else
			{
				// Gauges with a name label get a deeper top pull; at SizeFactor 1.5 the top margin
				// is -10 - 1.5 * 4 = -16.
				BottomBorderMargin = -8;
				LeftRightBorderMargins = -8;
				TopBorderMargin = -10 - (SizeFactor * FontSizePercent);
			}

			// Correction is 0 for the default border width of 2 and 1 for width 4. For width 1 it
			// is -0.5, which is why that case takes its own branch.
			double BorderMarginsCorrection = (BorderWidth / 2) - 1;
			if ((BorderWidth == 1) && ((IsTextOnly == true) || (IsMapGauge == true) || (IsImageOnly == true)))
			{
				// With a 1-wide border, the bottom margin -8 becomes -7.5. The sides move in by
				// one more unit, except on maps.
				BottomBorderMargin = BottomBorderMargin - BorderMarginsCorrection;

				if (IsMapGauge == false) 
					LeftRightBorderMargins = LeftRightBorderMargins - 1;
			}
			else
			{
				TopBorderMargin = TopBorderMargin - BorderMarginsCorrection;
				BottomBorderMargin = BottomBorderMargin - BorderMarginsCorrection;
				LeftRightBorderMargins = LeftRightBorderMargins - BorderMarginsCorrection;
			}

			double LeftTextMargin = 4;
			double RightTextMargin = 6;
			double BottomTextMargin = 0;

			// Top margin for the value label or icon below a name label; negative values pull it
			// up toward the name.
			double TopMiddleTextMargins = TopBorderMargin + MarginMiddle;

            if (ShowNameLabel)
			{
				NameLabel = new Label
				{
					FontSize = NameFontSize,
					FontAttributes = NameFontAttribute,
					TextColor = (MatchNeedleColor ? NeedleColor : NameColor),
					Text = Name.Replace("\\n", "\r"),
					IsVisible = true
				};

				if ((IsTextOnly == false) && (IsIconOnly == false))
					NameLabel.Margin = new Thickness(LeftTextMargin, 0, RightTextMargin, BottomTextMargin);

				NameLabel.VerticalTextAlignment = VerticalAlignment;
				NameLabel.HorizontalTextAlignment = HorizontalAlignment;
			}

			// GetValueLabel also stores the label in the ValueLabel field, which the plain Update
			// overloads write to.
			if (HasValueLabel)
				ValueLabel = GetValueLabel(LeftTextMargin, TopMiddleTextMargins, RightTextMargin, BottomTextMargin);
            

			if (IsIconOnly == true)
			{
                
                // Cruise control icons shift down by 6 * SizeFactor and other icons by 10 *
                // SizeFactor; at 100 percent that is 6 versus 10.
                if (TextType == BfVehicleDash.TextTypes.CruiseControl)
                {
				    double IconCorrection = 6 * SizeFactor;
                    IconImage = GetIconImage(LeftTextMargin, TopMiddleTextMargins + IconCorrection, RightTextMargin);
                }
                else
                {
                    double IconCorrection = MinPercentSize * SizeFactor;
                    IconImage = GetIconImage(LeftTextMargin, TopMiddleTextMargins + IconCorrection, RightTextMargin);
                }
			}

            if (IsIconOnly == false)
			{
				// Uses the night image at night when one is set, otherwise the day image. With
				// only a night image set during the day, FileName stays empty and no image is
				// built.
				if ((DayImage != "") || (NightImage != ""))
				{
                    string FileName = "";
                    double ImageScale = 1;

                    if ((App.IsDashNightTime == true) && (NightImage != ""))
						FileName = NightImage;
					else if (DayImage != "")
						FileName = DayImage;

					if ((FileName != "") && (IgnoreImageText == false))
					{
						
						ImageSource BackgroundSource;
						try
						{
							string ImagePath = System.IO.Path.Combine(BfVehicleDash.GaugesImagePath, FileName);

							byte[] ImageBytes;
							// A missing user file falls back to the embedded NoImage.png bytes
							// instead of failing.
							if (System.IO.File.Exists(ImagePath))
								ImageBytes = Helper.ReadFileBytes(ImagePath);
							else // Get NoImage.png
								ImageBytes = Helper.GetEmbeddedResourceBytes("NoImage.png");
                            
							// Resizing happens only when both configured dimensions are known;
							// otherwise the image keeps its own size.
							if ((IsResizeAR == true) || (IsResizeBackDrop == true))
							{
								if ((GaugeWidth > 0) && (GaugeHeight > 0))
								{
									ImageBytes = await DalleLor.DeviceHelper.ResizeImage(ImageBytes, GaugeWidth, GaugeHeight);
								}
							}

							// The factory wraps the captured bytes in a fresh MemoryStream on each
							// call, so the source can be loaded more than once.
							BackgroundSource = ImageSource.FromStream(() => { return new System.IO.MemoryStream(ImageBytes); });
						}
						catch (Exception ex)
						{
							// After the exception is reported, the string converts to a file image
							// source, so the gauge still shows a placeholder.
							await Email.SendException("ControlBase BfTextGauge ImageFile Create", ex);
							BackgroundSource = "NoImage.png";
						}

						double ImageWidth;
                        // With auto width, a measured ActualWidth is used when available.
                        // Otherwise GetImageWidth trims for the left border, and -1 passes through
                        // unchanged.
                        if (((WidthRequest == -1) && (ActualWidth != 0)) == true)
							ImageWidth = ActualWidth;
						else 
                            ImageWidth = GetImageWidth(WidthRequest);

						double ImageHeight;
						if (((HeightRequest == -1) && (ActualHeight != 0)) == true)
							ImageHeight = ActualHeight;
                        else 
                            ImageHeight = GetImageHeight(HeightRequest);

						BackgroundImage = new Image
						{
							Scale = ImageScale,
							Aspect = Aspect.AspectFill,
							Source = BackgroundSource,
							WidthRequest = ImageWidth,
							HeightRequest = ImageHeight,
							IsVisible = true,
							VerticalOptions = LayoutOptions.FillAndExpand,
							HorizontalOptions = LayoutOptions.FillAndExpand,
							Opacity = ImageOpacity
						};

						// A backdrop image replaces the element background, so only the image is
						// drawn behind the content.
						if (IsBackDrop == true)
						{
							base.BackgroundColor = Color.Transparent;
						}
					}
				}
			}

			// Name and Value
			if (IsBorderOnly == true)
				WidthRequest = WidthRequest + (LeftRightBorderMargins / 2);

			// Border-only gauges had their width shifted above by half the negative side margin:
			// -6 turns 100 into 97. This top layout is always added, and its negative bottom
			// margin pulls the content up against it.
			StackLayout TopBorderLayout = new StackLayout
			{
				BackgroundColor = BackgroundColor,
				WidthRequest = WidthRequest,
				Orientation = StackOrientation.Vertical,
				Margin = new Thickness(0, 0, 0, TopBorderMargin)
			};
			if (ShowTopBorder == true)
				TopBorderLayout.Children.Add(new BorderView(false, ShowTopBorder, BorderWidth, WidthRequest, BordersColor));

			// The bottom, left and right layouts are configured and added only when their border
			// is shown; empty ones are left out of the tree.
			StackLayout BottomBorderLayout = new StackLayout
			{
			};
			if (ShowBottomBorder == true)
			{
				BottomBorderLayout.BackgroundColor = BackgroundColor;
				BottomBorderLayout.WidthRequest = WidthRequest;
				BottomBorderLayout.Orientation = StackOrientation.Vertical;
				BottomBorderLayout.Margin = new Thickness(0, BottomBorderMargin, 0, 0);
				BottomBorderLayout.Children.Add(new BorderView(false, ShowBottomBorder, BorderWidth, WidthRequest, BordersColor));
			}

			StackLayout LeftBorderLayout = new StackLayout
			{
			};
			if (ShowLeftBorder == true)
			{
				LeftBorderLayout.BackgroundColor = BackgroundColor;
				LeftBorderLayout.HeightRequest = HeightRequest;
				LeftBorderLayout.Orientation = StackOrientation.Vertical;
				LeftBorderLayout.Margin = new Thickness(0, 0, LeftRightBorderMargins, 0);
				LeftBorderLayout.Children.Add(new BorderView(true, ShowLeftBorder, BorderWidth, HeightRequest, BordersColor));
			}

			StackLayout RightBorderLayout = new StackLayout
			{
			};
			if (ShowRightBorder == true)
			{
				RightBorderLayout.BackgroundColor = BackgroundColor;
				RightBorderLayout.HeightRequest = HeightRequest;
				RightBorderLayout.Orientation = StackOrientation.Vertical;
				RightBorderLayout.Margin = new Thickness(LeftRightBorderMargins, 0, 0, 0);
				RightBorderLayout.Children.Add(new BorderView(true, ShowRightBorder, BorderWidth, HeightRequest, BordersColor));
			}

			NameValueLayout = new StackLayout();

			// Text alignment maps to the matching AndExpand option, so the content block moves
			// within the free space as well as its text.
			if (VerticalAlignment == TextAlignment.Center)
				NameValueLayout.VerticalOptions = LayoutOptions.CenterAndExpand;
			else if (VerticalAlignment == TextAlignment.Start)
				NameValueLayout.VerticalOptions = LayoutOptions.StartAndExpand;
			else
				NameValueLayout.VerticalOptions = LayoutOptions.EndAndExpand;

			if (HorizontalAlignment == TextAlignment.Center)
				NameValueLayout.HorizontalOptions = LayoutOptions.CenterAndExpand;
			else if (HorizontalAlignment == TextAlignment.Start)
				NameValueLayout.HorizontalOptions = LayoutOptions.StartAndExpand;
			else
				NameValueLayout.HorizontalOptions = LayoutOptions.EndAndExpand;

			// When present, the background image is added before any label, so it comes ahead of
			// them in the child order.
			if (BackgroundImage != null)
				NameValueLayout.Children.Add(BackgroundImage);

			if (IsMapGauge)
			{
				// A live map needs all three conditions. Otherwise a red message names the first
				// one that fails: not locked, then no network, then no coordinates.
				if ((IsLocked == true) && (App.Network.IsAvailable == true) && (App.GPS.IsValidLocation() == true))
				{
					double Latitude = App.GPS.Latitude;
					double Longitude = App.GPS.Longitude;

					// The map is narrowed by one border width and shortened by two, so it fits
					// inside the border strips.
					DashMap = new DashMap(MapZoomLevel)
					{
						WidthRequest = WidthRequest - BorderWidth,
						HeightRequest = HeightRequest - (BorderWidth * 2),
					};

					NameValueLayout.Children.Add(DashMap);
				}
				else
				{
					NameLabel = new Label();
					if (IsLocked == false)
						NameLabel.Text = Language.Base.Dash_View_MapNotLocked;
					else if (App.Network.IsAvailable == false)
						NameLabel.Text = Language.Base.Dash_View_MapNoNetwork;
					else
						NameLabel.Text = Language.Base.Dash_View_MapNoCoordinates;
					NameLabel.TextColor = Color.Red;
					NameLabel.FontSize = NameFontSize;
					NameLabel.FontAttributes = FontAttributes.Bold;
					NameLabel.VerticalTextAlignment = TextAlignment.Center;
					NameLabel.HorizontalTextAlignment = TextAlignment.Center;
					NameValueLayout.Children.Add(NameLabel);
				}
			}

			// Map gauges always have ShowNameLabel false, so their status label above is not added
			// twice.
			if (ShowNameLabel == true) {
				NameValueLayout.Children.Add(NameLabel);
			}

			// Non-text, non-map gauges get either the icon or the value label as the child right
			// after the name label.
			if ((!IsTextOnly) && (IsMapGauge == false))
			{
				if ((IsIconOnly == true) || (IsAlertIcon == true))
					NameValueLayout.Children.Add(IconImage);
				else
					NameValueLayout.Children.Add(ValueLabel);
			}

			double MarginLeftValue = 0;
			double MarginRightValue = 0;
			double MarginTopValue = 0;
			double MarginBottomValue = 0;

			// Example: MarginLeft 10 at 150 percent gives a left margin of 15.
			if (MarginLeft != -999)
				MarginLeftValue = MarginLeft * SizeFactor;

			if (MarginRight != -999)
				MarginRightValue = MarginRight * SizeFactor;

			if (MarginTop != -999)
				MarginTopValue = MarginTop * SizeFactor;

			if (MarginBottom != -999)
				MarginBottomValue = MarginBottom * SizeFactor;

			NameValueLayout.Margin = new Thickness(MarginLeftValue, MarginTopValue, MarginRightValue, MarginBottomValue);
			// Padding by the negative border margins applies only to fixed-width gauges with real
			// content inside their borders.
			if ((HasBorders == true) && (IsBorderOnly == false) && (WidthRequest > 0))
			{
				double LBMargin = 0;
				double TBMargin = 0;

				if ((ShowTopBorder == true) || (ShowBottomBorder == true) )
					TBMargin = TopBorderMargin;

				if ((ShowLeftBorder == true) || (ShowRightBorder == true) )
					LBMargin = LeftRightBorderMargins;

				NameValueLayout.Padding = new Thickness(LBMargin, TBMargin, 0, 0);
			}

			if ((IsTripMeter == true) && (IsFullTripMeter == true))
			{
				// A full trip meter adds fuel-used and economy labels after the distance label.
				// Each GetValueLabel call reassigns the ValueLabel field, so afterwards it refers
				// to the last of these labels.
				Label ValueLabel1 = GetValueLabel(LeftTextMargin, TopMiddleTextMargins, RightTextMargin, BottomTextMargin);
				Label ValueLabel2 = GetValueLabel(LeftTextMargin, TopMiddleTextMargins, RightTextMargin, BottomTextMargin);
				NameValueLayout.Children.Add(ValueLabel1);
				NameValueLayout.Children.Add(ValueLabel2);
			}

			DataBorderLayout = new StackLayout();

			DataBorderLayout.Children.Add(TopBorderLayout);
			// Fixed-width gauges wrap their content in ColorLayout, which CheckAlertBackground
			// recolours; auto-width gauges put NameValueLayout straight in, and no ColorLayout is
			// created here.
			if (WidthRequest > 0)
			{
				ColorLayout = new StackLayout
				{
					HorizontalOptions = LayoutOptions.EndAndExpand,
					VerticalOptions = LayoutOptions.EndAndExpand,
					BackgroundColor = BackgroundColor
				};

				double LBMargin = 0;
				double TBMargin = 0;
				if ((ShowTopBorder == true) || (ShowBottomBorder == true))
					TBMargin = BottomBorderMargin;

				if ((ShowLeftBorder == true) || (ShowRightBorder == true))
					LBMargin = LeftRightBorderMargins;

				// Border-only gauges adjust their size by two-thirds of the side margin and one
				// and a half times the bottom margin (-6 becomes -4, -8 becomes -12). They add no
				// content.
				if (IsBorderOnly == true)
				{
					LBMargin = LeftRightBorderMargins / 1.5;
					TBMargin = BottomBorderMargin * 1.5;
				}

				if (WidthRequest > 0)
					ColorLayout.WidthRequest = WidthRequest + LBMargin;

				if (HeightRequest > 0)
					ColorLayout.HeightRequest = HeightRequest + TBMargin;

				if (IsBorderOnly == false)
					ColorLayout.Children.Add(NameValueLayout);

				DataBorderLayout.Children.Add(ColorLayout);
			}
			else
			{
				DataBorderLayout.Children.Add(NameValueLayout);
			}

			if (ShowBottomBorder == true)
				DataBorderLayout.Children.Add(BottomBorderLayout);

			Orientation = StackOrientation.Horizontal;
			HorizontalOptions = LayoutOptions.FillAndExpand;
			// Clearing first lets Create run again on the same instance and replace the old tree.
			Children.Clear();
			if (ShowLeftBorder == true)
				Children.Add(LeftBorderLayout);

			Children.Add(DataBorderLayout);
			if (ShowRightBorder == true)
				Children.Add(RightBorderLayout);

			// Round to avoid overlapping issues due to decimals
			WidthRequest = Math.Round(WidthRequest);
			HeightRequest = Math.Round(HeightRequest);
		}

		const bool IsVertical = true;
		const bool IsHorizontal = false;

		/// <summary>
		/// Starts with a single space so the label has a measured height before the first value
		/// arrives.
		/// </summary>
		Label GetValueLabel(double LeftTextMargin, double TopMiddleTextMargins, double RightTextMargin, double BottomTextMargin)
		{
			ValueLabel = new Label
			{
				Text = " ",
				FontSize = ValueFontSize,
				FontAttributes = ValueFontAttribute,
				TextColor = ValueColor,
				IsVisible = true
			};

			if (ShowNameLabel == true)
				ValueLabel.Margin = new Thickness(LeftTextMargin, TopMiddleTextMargins, RightTextMargin, BottomTextMargin);
			else
				ValueLabel.Margin = new Thickness(LeftTextMargin, 0, RightTextMargin, 0);

			ValueLabel.VerticalTextAlignment = VerticalAlignment;
			ValueLabel.HorizontalTextAlignment = HorizontalAlignment;

			return ValueLabel;
		}

		/// <summary>
		/// Alert icons get no source here; UpdateAlertIcon sets it later. The icon is square at 60
		/// * SizeFactor, so 150 percent gives 90, and it copies this gauge's own layout options.
		/// </summary>
		Image GetIconImage(double LeftTextMargin, double TopMiddleTextMargins, double RightTextMargin)
		{
			string FilePath;

			Image IconImage = new Image();
			if (IsAlertIcon == false)
			{
				FilePath = GetIconFilePath(LeftTextMargin, TopMiddleTextMargins, RightTextMargin, "");
				IconImage.Source = Helper.GetImageSource(FilePath);
			}

			IconImage.WidthRequest = IconWidthHeight * SizeFactor;
			IconImage.HeightRequest = IconImage.WidthRequest;
			IconImage.VerticalOptions = VerticalOptions;
			IconImage.HorizontalOptions = HorizontalOptions;

			if (ShowNameLabel == true)
				IconImage.Margin = new Thickness(LeftTextMargin, TopMiddleTextMargins, RightTextMargin, 0);

			return IconImage;
		}

		/// <summary>
		/// At night this uses NightImage, or DayImage when no night image is set; by day it uses
		/// DayImage. User icons resolve inside the gauges image folder, other names are passed
		/// bare, and a missing user file retries with NoImage.png.
		/// </summary>
		string GetIconFilePath(double LeftTextMargin, double TopMiddleTextMargins, double RightTextMargin, string FileName = "")
		{
			string FilePath;
            
			string FileName2 = NightImage;
			if (FileName == "")
			{
				if (FileName2 == "")
					FileName2 = DayImage;

				if (App.IsDashNightTime == true)
					FileName = FileName2;
				else
					FileName = DayImage;
			}

			bool IsUserIcon = BfVehicleDash.IsUserIcon(FileName);

			string Folder;
			if (IsUserIcon == true)
				Folder = BfVehicleDash.GaugesImagePath;
			else
				Folder = "";

			FilePath = System.IO.Path.Combine(Folder, FileName);

			if ((IsUserIcon == true) && (Helper.FileExists(FilePath) == false))
			{
				return GetIconFilePath(LeftTextMargin, TopMiddleTextMargins, RightTextMargin, "NoImage.png");
			}
			return FilePath;
		}

		/// <summary>
		/// Picks the danger, then warning, then good image set, in that priority. It copies the
		/// chosen day image into the DayImage field, so the field keeps the last alert state's
		/// image between calls. An empty result becomes NoImage.png.
		/// </summary>
		string GetAlertIconFilePath(bool IsGood, bool IsWarning, bool IsDanger, string FileName = "")
		{
			string FilePath;

			if (FileName == "")
			{
				string FileName2 = NightImage;

				if (IsDanger)
				{
					DayImage = DayDangerImage;
					FileName2 = NightDangerImage;
				}
				else if (IsWarning)
				{
					DayImage = DayWarningImage;
					FileName2 = NightWarningImage;
				}
				else if (IsGood)
				{
					DayImage = DayGoodImage;
					FileName2 = NightGoodImage;
				}

				if (FileName2 == "")
					FileName2 = DayImage;

				if (App.IsDashNightTime == true)
					FileName = FileName2;
				else
					FileName = DayImage;

				if (FileName == "")
					FileName = "NoImage.png";
			}

			bool IsUserIcon = BfVehicleDash.IsUserIcon(FileName);

			string Folder;
			if (IsUserIcon == true)
				Folder = BfVehicleDash.GaugesImagePath;
			else
				Folder = "";
			
			FilePath = System.IO.Path.Combine(Folder, FileName);

			if ((IsUserIcon == true) && (Helper.FileExists(FilePath) == false))
			{
				return GetAlertIconFilePath(false, false, false, "NoImage.png");
			}
			return FilePath;
		}

		/// <summary>
		/// 12-hour "h:mm" by default, "H:mm" for military time, or "h:mm tt" with an AM/PM
		/// designator when units are shown. 14:05 gives "14:05" in military time and "2:05 PM"
		/// otherwise.
		/// </summary>
		string TimeFormat
		{
			get
			{
				string Format = "h:mm";
				if (App.Settings.Data.IsMilitaryTime == true)
					Format = Format.Replace("h", "H");
				else if (ShowUM == true)
					Format = Format + " tt";
				return Format;
			}
		}

		/// <summary>
		/// Skipped while the app is in the background; dual-time gauges take a separate path that
		/// labels home versus local time.
		/// </summary>
		public void UpdateTime(DateTime GaugeTime, bool IsDualTime = false, bool IsHomeTime = false)
		{
			if (App.IsBackground == true)
				return;
			if (IsDualTime == true)
			{
				UpdateDualTime(GaugeTime, IsHomeTime);
				return;
			}

			string dt = GaugeTime.ToString(TimeFormat);
			Update(dt, 0, true);
		}

		void UpdateDualTime(DateTime GaugeTime, bool IsHomeTime = false)
		{
			try
			{
				int TimeLabel = 0;

				string text = GaugeTime.ToString(TimeFormat);
				// For the standard dual-time gauge, the name label (assumed to be child 0)
				// switches between home and local titles, but only while locked. Other names get a
				// suffix instead, such as "2:05 PM-H" or "14:05 L".
				if (Name == Language.Base.Gauges_DualTime)
				{
					if (IsLocked == true)
					{
						Label NameLabel = (Label) NameValueLayout.Children[TimeLabel];

						if (IsHomeTime == true)
							NameLabel.Text = Language.Base.Gauges_HomeTime;
						else
							NameLabel.Text = Language.Base.Gauges_LocalTime;
					}
				}
				else
				{
					if ((ShowUM == true) && (App.Settings.Data.IsMilitaryTime == false))
						text = text + "-";
					else
						text = text + " ";
                
					if (IsHomeTime == true)
						text = text + "H";
					else
						text = text + "L";
				}
				Update(text);
			}
			catch (Exception ex)
			{
				EventLog.LogMessage("TextGauge UpdateDualTime", ex);
			}
		}

		public void UpdateTripMeter(float Distance, float FuelUsed, float FuelEconomy, int Decimals, bool IsChanged = true)
		{
			int TripMeterLabel = 0;

			if (ShowNameLabel == true)
				TripMeterLabel += 1;

			// The distance label follows the name label if one was added; fuel used and economy
			// sit in the next two slots, as laid out in Create.
			Label ValueLabel0 = (Label) NameValueLayout.Children[TripMeterLabel];

			// Each label passes its own text type, so GetUM appends the matching distance, volume
			// or economy unit.
			Update(ValueLabel0, Distance, Helper.FormatNumber(Distance, Decimals, true), BfVehicleDash.TextTypes.TripDistance, IsChanged);

			if (IsFullTripMeter == true)
			{
				Label ValueLabel1 = (Label) NameValueLayout.Children[TripMeterLabel + 1];
				Update(ValueLabel1, FuelUsed, Helper.FormatNumber(FuelUsed, Decimals, true), BfVehicleDash.TextTypes.TripFuelUsed, IsChanged);

				Label ValueLabel2 = (Label) NameValueLayout.Children[TripMeterLabel + 2];
				Update(ValueLabel2, FuelEconomy, Helper.FormatNumber(FuelEconomy, Decimals, true), BfVehicleDash.TextTypes.TripFuelEcon, IsChanged);
			}
		}

		public void GetTripMeterData(float Distance, float FuelUsed)
		{
			// A baseline of 0 means "capture now": a reading of 1200 becomes the baseline, and a
			// later 1250 gives a trip distance of 50. A -999 reading gives 0 for the trip value.
			if ((TripMeterSetDistance == 0) && (Distance != -999))
				TripMeterSetDistance = Distance;

			if (TripMeterSetDistance == -999)
				TripMeterDistance = -999;
			else if (Distance == -999)
				TripMeterDistance = 0;
			else
				TripMeterDistance = Distance - TripMeterSetDistance;

			if (IsFullTripMeter == true)
			{
				if ((TripMeterSetFuelUsed == 0) && (FuelUsed != -999))
					TripMeterSetFuelUsed = FuelUsed;

				if (TripMeterSetFuelUsed == -999)
					TripMeterFuelUsed = -999;
				else if (FuelUsed == -999)
					TripMeterFuelUsed = 0;
				else
					TripMeterFuelUsed = FuelUsed - TripMeterSetFuelUsed;

				// Economy is distance divided by fuel used, so 50 over 5 gives 10. Zero or
				// negative fuel gives -999, which avoids a division by zero.
				if (TripMeterFuelUsed <= 0)
					TripMeterFuelEconomy = -999;
				else
					TripMeterFuelEconomy = TripMeterDistance / TripMeterFuelUsed;
			}
		}

		/// <summary>
		/// Alert flags are set first, then visibility; the icon image is reloaded only when the
		/// gauge ends up visible.
		/// </summary>
		public void UpdateAlertIcon(bool IsGood, bool IsWarningAlert, bool IsDangerAlert, bool IsInitialStartup, bool IsChanged = true)
		{
			CheckAlertIcon(IsWarningAlert, IsDangerAlert, IsInitialStartup, IsChanged);

			CheckIsVisible();

			if (IsVisible == false)
				return;

			string FilePath = GetAlertIconFilePath(IsGood, IsWarningAlert, IsDangerAlert);

			IconImage.Source = Helper.GetImageSource(FilePath);
		}

		void CheckAlertIcon(bool IsWarningAlert, bool IsDangerAlert, bool IsInitialStartup, bool IsChanged = true)
		{
			// Flags are cleared up front, so an unlocked, backgrounded or unchanged update leaves
			// no alert showing. Only the low range objects carry icon alert state.
			WarningLowRange.IsShowAlert = false;
			DangerLowRange.IsShowAlert = false;

			if (IsLocked == false)
				return;

			if (App.IsBackground == true)
				return;

			if (!IsChanged)
				return;

			if ((ShowDrivingAlert == false) ||((ShowDrivingAlert == true) && (IsDriving == true)))
			{
				if ((ShowDrivingAlert == false) || ((ShowDrivingAlert == true) && (IsDriving == true)))
				{
					// Alerts are held back during initial startup, and any non-alerting state
					// resets Shown for that range.
					if ((IsWarningAlert == true) && (IsInitialStartup == false))
						WarningLowRange.IsShowAlert = true;
					else
						WarningLowRange.Shown = false;
					
					if ((IsDangerAlert == true) && (IsInitialStartup == false))
						DangerLowRange.IsShowAlert = true;
					else
						DangerLowRange.Shown = false;
				}
			}
		}

		public void UpdateFuelLevel(double Value, double FuelCapacity, bool IsChanged = true)
		{
			// Capacity 0 or -999 means the level cannot be shown. In volume mode a percentage is
			// converted: 40 percent of a 150 capacity gives 60.
			if ((FuelCapacity == 0) || (FuelCapacity == -999))
				Value = -999;
			else if ((App.Settings.Data.ShowFuelLevelVolume) && (Value != -999))
				Value = (Value / 100) * FuelCapacity;

			Update(Value, Helper.FormatNumber((float) Value, Decimals, true), IsChanged);
		}

		public void UpdateCruiseControl(bool IsCruiseActive, string CruiseState = "", string CruiseSpeed = "")
		{
			if (App.IsBackground == true)
				return;

			if (TextType == BfVehicleDash.TextTypes.CruiseControl)
			{
				int CruiseControlImage = 0;
				if (ShowNameLabel == true)
					CruiseControlImage += 1;

				// The cruise icon is the child after the optional name label; an inactive cruise
				// is shown at half opacity rather than hidden.
				Image CruiseControlImage0 = (Image) NameValueLayout.Children[CruiseControlImage];

				if (IsCruiseActive == true)
					CruiseControlImage0.Opacity = 1;
				else
					CruiseControlImage0.Opacity = 0.5;
			}
			else if (TextType == BfVehicleDash.TextTypes.CruiseState)
				Update(CruiseState);
			else
				Update(CruiseSpeed);
		}

		public void UpdateCruiseVisibility(bool IsCruiseOn, bool IsCruiseActive)
		{
			if (App.IsConnected == false)
				return;

			// Visible when active, when hiding is off, or when cruise is on. A hidden control icon
			// gets opacity 0, and the next UpdateCruiseControl call sets its opacity again.
			bool CruiseVisible = IsCruiseActive || (HideCruise == false) || ((HideCruise == true) && (IsCruiseOn == true));

			if (TextType == BfVehicleDash.TextTypes.CruiseControl)
			{
				if (CruiseVisible == false)
				{
					int CruiseControlImage = 0;
					if (ShowNameLabel == true)
						CruiseControlImage += 1;

					Image CruiseControlImage0 = (Image) NameValueLayout.Children[CruiseControlImage];
					CruiseControlImage0.Opacity = 0;
				}
			}
			else
				ValueLabel.IsVisible = CruiseVisible;
		}

		/// <summary>
		/// Both short overloads route to the full Update with this gauge's ValueLabel and TextType.
		/// </summary>
		public void Update(string ValueText, double Value = 0, bool IsChanged = true)
		{
			Update(Value, ValueText, IsChanged);
		}

		public void Update(double Value, string ValueText, bool IsChanged = true)
		{
			Update(ValueLabel, Value, ValueText, TextType, IsChanged);
		}

		public void Update(Label ValueLabel, double Value, string ValueText, BfVehicleDash.TextTypes TextType, bool IsChanged = true)
		{
			if (HasValueLabel == false)
				return;

			if (!IsChanged)
				return;

			try
			{
				int TextIndex = 0;
				if (ShowNameLabel == true)
					TextIndex += 1;

				// The not-available text is left without a unit, so it reads the same on every
				// gauge.
				if ((ShowUM == true) && (ValueText != App.Settings.Data.NotAvailable))
					ValueText += GetUM(TextType);

				if (MatchNeedleColor)
					ValueLabelColor = NeedleColor;
				else
					ValueLabelColor = ValueColor;

				// An empty value becomes a single space so the label keeps its height.
				if (ValueText == "")
					ValueText = " ";

				ValueLabel.Text = ValueText;
				this.ValueText = ValueText;

				// No-data values get the data-not-available colour and leave the Value field at
				// its last valid reading, so alert checks are skipped for them.
				if ((Value == -999) || (ValueText == App.Settings.Data.NotAvailable))
				{
					ValueLabel.TextColor = AppColor.DataNA;
				}
				else
				{
					this.Value = Value;

					ValueLabel.TextColor = ValueLabelColor;

					if (IsShowAlert == true)
						CheckRangeAlerts(Value);
				}

				// Forces a re-measure because new text can change the label width that the Width
				// property reports.
				DataBorderLayout.ForceLayout();
				NameValueLayout.ForceLayout();
			}
			catch (Exception ex)
			{
				EventLog.LogMessage("TextGauge Update - Gauge=" + TextType.ToString(), ex);
			}
		}

		public void UpdateCompass(int Heading)
		{
			if (ShowHeading == true)
			{
				Update(Heading.ToString());
			}
			else
				Update(App.Direction(Heading, ShowDirection));
		}
			
		/// <summary>
		/// True when any range is configured; Update runs alert checks only then.
		/// </summary>
		public bool IsShowAlert
		{
			get { return (WarningLowRange.HasRange == true) || (WarningHighRange.HasRange == true) || (DangerLowRange.HasRange == true) || (DangerHighRange.HasRange == true); }
		}

		public bool IsShowingAlert
		{
			get 
			{ 
				return ((WarningLowRange.IsShowAlert == true) || (WarningHighRange.IsShowAlert == true) || (DangerLowRange.IsShowAlert == true) || (DangerHighRange.IsShowAlert == true));
			}
		}

		/// <summary>
		/// Resets every flag and colour before testing, then clamps the value into
		/// StartRange..EndRange. Flags are raised only when locked, but colouring happens either
		/// way. Calls run in order, so the danger colour overrides warning.
		/// </summary>
		void CheckRangeAlerts(double Value)
		{
			WarningLowRange.IsShowAlert = false;
			WarningHighRange.IsShowAlert = false;
			DangerLowRange.IsShowAlert = false;
			DangerHighRange.IsShowAlert = false;

			// Resetting with the background colour also recolours the text when AlertBackground is
			// off, so the next line restores the normal text colour.
			CheckAlertBackground(BackgroundColor);
			ValueLabel.TextColor = ValueLabelColor;

			if (Value < StartRange)
				Value = StartRange;
			else if (Value > EndRange)
				Value = EndRange;

			if ((ShowDrivingAlert == false) ||((ShowDrivingAlert == true) && (IsDriving == true)))
			{
				// Low ranges fire at or above their threshold and below GoodRange. With GoodRange
				// 50, WarningLow 20 and DangerLow 10, a value of 30 warns, 15 is danger only, and
				// 5 triggers nothing.
				if ((WarningLowRange.HasRange == true) && (Value < GoodRange))
				{
					if ((Value >= WarningLowRange.Value))
					{
						WarningLowRange.IsShowAlert = (IsLocked == true);
						CheckAlertBackground(WarningColor);
					}
					else
						WarningLowRange.Shown = false;
				}
				else
					WarningLowRange.Shown = false;

				if ((WarningHighRange.HasRange == true) && (Value > GoodRange))
				{
					if ((Value >= WarningHighRange.Value))
					{
						WarningHighRange.IsShowAlert = (IsLocked == true);
						CheckAlertBackground(WarningColor);
					}
					else
						WarningHighRange.Shown = false;
				}
				else
					WarningHighRange.Shown = false;

				// Danger low is checked only below the warning threshold, or when there is no
				// warning threshold (-999), so one value never sets both low alerts.
				if ((DangerLowRange.HasRange == true) && (Value < GoodRange) && ((Value < WarningLowRange.Value) || (WarningLowRange.Value == -999)))
				{
					if ((Value >= DangerLowRange.Value))
					{
						DangerLowRange.IsShowAlert = (IsLocked == true);
						CheckAlertBackground(DangerColor);
					}
					else
						DangerLowRange.Shown = false;
				}
				else
					DangerLowRange.Shown = false;
				
				// With GoodRange 50, WarningHigh 70 and DangerHigh 90, a value of 80 warns, while
				// 95 sets both high alerts and ends with the danger colour.
				if ((DangerHighRange.HasRange == true) && (Value > GoodRange) && ((Value > WarningHighRange.Value) || (WarningHighRange.Value == -999)))
				{
					if ((Value >= DangerHighRange.Value))
					{
						DangerHighRange.IsShowAlert = (IsLocked == true);
						CheckAlertBackground(DangerColor);
					}
					else
						DangerHighRange.Shown = false;
				}
				else
					DangerHighRange.Shown = false;
			}
			CheckIsVisible();
		}

		/// <summary>
		/// With AlertBackground set, the colour fills ColorLayout, or the value label when there is
		/// no ColorLayout; graphic and alert-icon gauges also recolour the whole element. Otherwise
		/// only the text colour changes.
		/// </summary>
		void CheckAlertBackground(Color RangeColor)
		{
			if (HasValueLabel)
			{
				if (AlertBackground == true)
				{
					if ((IsGraphicGauge == true) || (IsAlertIcon == true))
						base.BackgroundColor = RangeColor;
					
					if (ColorLayout != null)
						ColorLayout.BackgroundColor = RangeColor;
					else
						ValueLabel.BackgroundColor = RangeColor;
				}
				else
				{
					ValueLabel.TextColor = RangeColor;
				}
			}
		}

		void CheckIsVisible()
		{
			if (App.IsBackground == true)
				return;

			try
			{
				if (IsTestRunning == true)
				{
					IsVisible = true;
					return;
				}
				
				bool Alert = false;

				// Unlocked gauges, and gauges without ShowVisibleAlert, stay visible. A locked
				// gauge with ShowVisibleAlert is hidden whenever no alert flag is set.
				if (IsLocked == false)
					Alert = true;
				else if (ShowVisibleAlert == false)
					Alert = true;
				else if ((WarningLowRange.IsShowAlert == true) || (WarningHighRange.IsShowAlert == true))
					Alert = true;
				else if ((DangerLowRange.IsShowAlert == true) || (DangerHighRange.IsShowAlert == true))
					Alert = true;
				
				IsVisible = Alert;
			}
			catch (Exception ex)
			{
				EventLog.LogMessage("TextGauge CheckIsVisible", ex);
			}
		}

		public string GetUM(BfVehicleDash.TextTypes TextType)
		{
			// The global setting is saved first so the finally block can restore it after any
			// return path.
			bool Metric = App.Settings.Data.Metric;
			App.Settings.Data.Metric = IsMetric; // Gauge Units override global Units
			try
			{
				switch (TextType)
				{
					case BfVehicleDash.TextTypes.RPM:
						return Helper.GetUM(UnitOfMeasures.RPM, false);

					case BfVehicleDash.TextTypes.Speedometer:
					case BfVehicleDash.TextTypes.CruiseSetSpeed:
						return Helper.GetUM(UnitOfMeasures.Speed, false);

					case BfVehicleDash.TextTypes.Odometer:
					case BfVehicleDash.TextTypes.TripDistance:
					case BfVehicleDash.TextTypes.DistanceToEmpty:
					case BfVehicleDash.TextTypes.TripMeter:
					case BfVehicleDash.TextTypes.DefDistRemaining:
					case BfVehicleDash.TextTypes.TripDistRemaining:
					case BfVehicleDash.TextTypes.TripDefDistRemaining:
					case BfVehicleDash.TextTypes.MilesCounter:
						return Helper.GetUM(UnitOfMeasures.Distance, false);

					case BfVehicleDash.TextTypes.Elevation:
						return Helper.GetUM(UnitOfMeasures.Elevation, false);

					case BfVehicleDash.TextTypes.EngineLoad:
					case BfVehicleDash.TextTypes.DriverTorque:
					case BfVehicleDash.TextTypes.CoolantLevel:
					case BfVehicleDash.TextTypes.FanSpeed:
					case BfVehicleDash.TextTypes.RetarderPercent:
					case BfVehicleDash.TextTypes.DefConcentration:
					case BfVehicleDash.TextTypes.InputBuffer:
					case BfVehicleDash.TextTypes.Throttle:
					case BfVehicleDash.TextTypes.AccelPedal:
						return Helper.GetUM(UnitOfMeasures.Percent, false);

					case BfVehicleDash.TextTypes.EngineTorque:
						// Torque shows in torque units when the vehicle reports actual torque,
						// otherwise as a percentage.
						if (App.Vehicle.IsActualTorque == true)
							return Helper.GetUM(UnitOfMeasures.Torque, false);
						else
							return Helper.GetUM(UnitOfMeasures.Percent, false);

					case BfVehicleDash.TextTypes.FuelLevel:
					case BfVehicleDash.TextTypes.FuelTank1:
					case BfVehicleDash.TextTypes.FuelTank2:
					case BfVehicleDash.TextTypes.DefLevel:
						// This matches UpdateFuelLevel, which converts the value to volume under
						// the same setting.
						if (App.Settings.Data.ShowFuelLevelVolume)
							return Helper.GetUM(UnitOfMeasures.Volume, false);
						else
							return Helper.GetUM(UnitOfMeasures.Percent, false);

					case BfVehicleDash.TextTypes.FuelRate:
						return Helper.GetUM(UnitOfMeasures.FuelRate, false);

					case BfVehicleDash.TextTypes.AvgFuelEcon:
					case BfVehicleDash.TextTypes.InstFuelEcon:
					case BfVehicleDash.TextTypes.TripFuelEcon:
					case BfVehicleDash.TextTypes.TripDefEcon:
					case BfVehicleDash.TextTypes.DefEconomy:
						return Helper.GetUM(UnitOfMeasures.FuelEcon, false);

					case BfVehicleDash.TextTypes.FuelRemaining:
					case BfVehicleDash.TextTypes.FuelUsed:
					case BfVehicleDash.TextTypes.TripFuelUsed:
					case BfVehicleDash.TextTypes.TripDefUsed:
					case BfVehicleDash.TextTypes.DefUsed:
					case BfVehicleDash.TextTypes.DefRemaining:
						return Helper.GetUM(UnitOfMeasures.Volume, false);

					case BfVehicleDash.TextTypes.OilTemp:
					case BfVehicleDash.TextTypes.CoolantTemp:
					case BfVehicleDash.TextTypes.ExhaustTemp:
					case BfVehicleDash.TextTypes.TransTemp:
					case BfVehicleDash.TextTypes.OutsideTemp:
					case BfVehicleDash.TextTypes.IntakeTemp:
					case BfVehicleDash.TextTypes.RetarderTemp:
					case BfVehicleDash.TextTypes.DefTemp:
					case BfVehicleDash.TextTypes.DPFIntakeTemp:
					case BfVehicleDash.TextTypes.DPFExhaustTemp:
					case BfVehicleDash.TextTypes.TireTemp:
						return Helper.GetUM(UnitOfMeasures.Temp, false);

					case BfVehicleDash.TextTypes.OilPressure:
					case BfVehicleDash.TextTypes.IntakePressure:
					case BfVehicleDash.TextTypes.AirPressure1:
					case BfVehicleDash.TextTypes.AirPressure2:
					case BfVehicleDash.TextTypes.BrakeAppPressure:
					case BfVehicleDash.TextTypes.CoolantPressure:
					case BfVehicleDash.TextTypes.FuelPressure:
					case BfVehicleDash.TextTypes.DPFIntakePressure:
					case BfVehicleDash.TextTypes.TirePressure:
					case BfVehicleDash.TextTypes.CrankcasePressure:
						return Helper.GetUM(UnitOfMeasures.Pressure, false);

					case BfVehicleDash.TextTypes.TotalHours:
					case BfVehicleDash.TextTypes.HoursRemaining:
					case BfVehicleDash.TextTypes.HoursCounter:
						return Helper.GetUM(UnitOfMeasures.Hours, false);

					case BfVehicleDash.TextTypes.BarPressure:
						return Helper.GetUM(UnitOfMeasures.Barometer, false);

					case BfVehicleDash.TextTypes.Battery:
						return Helper.GetUM(UnitOfMeasures.Volts, false);
				}
				// Text types not listed get no unit suffix.
				return "";
			}
			finally
			{
				App.Settings.Data.Metric = Metric; // Restore Global Unit
			}
		}

		/// <summary>
		/// The -1 auto-size value passes through. Otherwise half the border width comes off for a
		/// left border: 100 with a border of 2 gives 99.
		/// </summary>
		public double GetImageWidth(double ImageWidth)
		{
			if (ImageWidth == -1)
				return ImageWidth;

			double LeftRightBorderMargins = 0;

			if (ShowLeftBorder == true)
				LeftRightBorderMargins = BorderWidth / 2;

			ImageWidth -= LeftRightBorderMargins;

			return ImageWidth;
		}

		/// <summary>
		/// Trims only when a top border is shown: half the border width, plus a full width when a
		/// bottom border is also shown, so 100 with a border of 2 gives 97. A bottom border alone
		/// trims nothing.
		/// </summary>
		public double GetImageHeight(double ImageHeight)
		{
			if (ImageHeight == -1)
				return ImageHeight;

			double TopBottomBorderMargins = 0;

			if (ShowTopBorder == true)
			{
				TopBottomBorderMargins = BorderWidth / 2;
				if (ShowBottomBorder == true)
					TopBottomBorderMargins += BorderWidth;
			}

			ImageHeight -= TopBottomBorderMargins;

			return ImageHeight;
		}

		// Animations
		public async Task RotateIcon(double Rotation)
		{
			try
			{
				// Animates to the given angle over 250 ms; failures are logged rather than passed
				// to the caller.
				await IconImage.RotateTo(Rotation, 250);
			}
			catch (Exception ex)
			{
				EventLog.LogMessage("BfTextGauge RotateIcon", ex, true);
			}
		}

		async Task GetGaugeParameters()
		{
			BfVehicleDash.GaugeParameter GaugeParams = null;
			// Takes the first stored parameter set of this graphic type, or a default set when
			// none matches.
			for (int i = 0; i < App.VehicleDash.GaugeCount; i++)
			{
				if (App.VehicleDash.GaugeParameters[i].GaugeType == GraphicGaugeType)
				{
					GaugeParams = App.VehicleDash.GaugeParameters[i];
					break;
				}
			}

			if (GaugeParams == null)
			{
				GaugeParams = App.VehicleDash.LoadDefaultGaugeParameter(GraphicGaugeType);
			}

			// A temporary circular gauge receives the loaded colours; only its needle colour and
			// the match flag are kept.
			BfCircularGauge CircularGauge = new BfCircularGauge();

			MatchNeedleColor = GaugeParams.MatchNeedleColor;

			await App.VehicleDash.LoadColors(App.IsDashDayTime, CircularGauge, GaugeParams);

			NeedleColor = CircularGauge.NeedleColor;
		}

		/// <summary>
		/// The ref parameters shadow the fields of the same names, so results go only to the
		/// caller's variables. Returns false without changes when both sizes are already set.
		/// </summary>
		public bool ImageResized(ContentPage AppPage, double PageWidth, double PageHeight, ref double GaugeWidth, ref double GaugeHeight, ref double GaugePercent)
		{
			SizeFactor = GetSizeFactor(GaugePercent);

			if ((GaugeWidth > 0) && (GaugeHeight > 0))
				return false;

			// The base image is 200 * SizeFactor tall, with width scaled by the current bounds'
			// aspect ratio: bounds of 400 by 200 at 100 percent give 400 by 200.
			double WidthHeight = ImageWidthHeight * SizeFactor;

			double DashImageWidth = Bounds.Width;
			double DashImageHeight = Bounds.Height;
			double DashAR = DashImageWidth / DashImageHeight;

			double GaugeImageWidth = WidthHeight * DashAR;
			double GaugeImageHeight = WidthHeight;

			double MaximumWidth = GetImageWidth(MaxWidth(AppPage));
			double MaximumHeight = GetImageHeight(MaxHeight(AppPage));

			// If the image reaches the page limits, the percent shrinks to the largest that fits.
			// A 300 by 600 page gives min(300 / 400, 600 / 200) * 100 = 75 percent, so 300 by 150.
			if ((GetImageWidth(GaugeImageWidth) >= MaximumWidth) || (GetImageHeight(GaugeImageHeight) >= MaximumHeight))
			{
				double ScaledImageWidth = ImageWidthHeight * DashAR;
				double GaugeImageWidthPercent = (MaximumWidth / ScaledImageWidth) * 100;
				double GaugeImageHeightPercent = (MaximumHeight / ImageWidthHeight) * 100;
				GaugePercent = Math.Min(GaugeImageWidthPercent, GaugeImageHeightPercent);

				GaugeImageWidth = ScaledImageWidth * GaugePercent / 100;
				GaugeImageHeight = ImageWidthHeight * GaugePercent / 100;
			}

			// Results are rounded to whole units before being written back, and true reports that
			// a size was computed.
			GaugePercent = Math.Round(GaugePercent);
			GaugeWidth = Math.Round(GaugeImageWidth);
			GaugeHeight = Math.Round(GaugeImageHeight);
			return true;
		}
	}
}
