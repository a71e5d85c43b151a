/*
 * Scales dashboard gauges by a factor, finds text and graphic gauge parameters, builds their
 * display names, and creates default settings for a new text gauge of a given type. ResizeGauges
 * drives the two per-gauge resizers over the shared TextParameters and GaugeParameters lists,
 * bounded by TextCount and GaugeCount. In check mode the first pass only tests the scaled values,
 * and it stops before anything is written if any gauge fails. The lookups return the first match
 * in list order. LoadDefaultTextParameter uses GetGaugeParameter to link a new text gauge to a
 * graphic gauge of the same type that is already placed.
 */
using static FennoVan.DashXml;
using System;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace FennoVan
{
    public partial class BfVehicleDash
    {
		#region Resize Methods

		/// <summary>
		/// Scales one text gauge's fonts, margins, position, percent and explicit size by
		/// ResizeFactor. It returns false only in check mode, when a scaled value falls outside its
		/// limits. Gauges outside ResizeGroupNo are left untouched and count as passing; a group of
		/// 0 selects every gauge.
		/// </summary>
		private bool ResizeTextGauge(int Index, int ResizeGroupNo, double ResizeFactor, bool IgnoreBackDrop, bool IsCheckingSize)
		{
            TextParameter Parameter = TextParameters[Index];

            // A backdrop is never scaled. Unless IgnoreBackDrop is set, it is fitted to the full
            // screen and flagged IsResizeBackDrop. Either way it passes, so it can never make a
            // check fail.
            if (Parameter.IsBackDrop)
            {
                if (!IgnoreBackDrop)
                {
                    Parameter.GaugeWidth = App.ScreenSize.Width();
                    Parameter.GaugeHeight = App.ScreenSize.Height();
                    Parameter.ActualWidth = Parameter.GaugeWidth;
                    Parameter.ActualHeight = Parameter.GaugeHeight;
                    Parameter.IsResizeBackDrop = true;
                }
                return true;
            }

			if (Parameter.GroupNo == ResizeGroupNo || ResizeGroupNo == 0)
			{
				// The values are copied into locals so that check mode can test the scaled results
				// without changing Parameter.
				double NameFontSize = Parameter.NameFontSize;
				double ValueFontSize = Parameter.ValueFontSize;
				double MarginTop = Parameter.MarginTop;
				double MarginBottom = Parameter.MarginBottom;
				double MarginLeft = Parameter.MarginLeft;
				double MarginRight = Parameter.MarginRight;
				double MarginMiddle = Parameter.MarginMiddle;
				double AbsoluteX = Parameter.AbsoluteX;
				double AbsoluteY = Parameter.AbsoluteY;
				double GaugePercent = Parameter.GaugePercent;
				double GaugeWidth = Parameter.GaugeWidth;
				double GaugeHeight = Parameter.GaugeHeight;
				double ActualWidth = Parameter.ActualWidth;
				double ActualHeight = Parameter.ActualHeight;

				NameFontSize = NameFontSize * ResizeFactor;
				ValueFontSize = ValueFontSize * ResizeFactor;
				MarginTop = MarginTop * ResizeFactor;
				MarginBottom = MarginBottom * ResizeFactor;
				MarginLeft = MarginLeft * ResizeFactor;
				MarginRight = MarginRight * ResizeFactor;
				MarginMiddle = MarginMiddle * ResizeFactor;
				// Positions are truncated to whole numbers here and rounded again on commit. For
				// example, AbsoluteX 101 with factor 1.5 gives 151.5, which is truncated to 151.
				AbsoluteX = (int)(AbsoluteX * ResizeFactor);
				AbsoluteY = (int)(AbsoluteY * ResizeFactor);
				GaugePercent = GaugePercent * ResizeFactor;

				// Only an explicit width above 0 is scaled, and its ActualWidth is reset to 0. A
				// width of 0 stays 0, and the width limit check below is then skipped.
				if (GaugeWidth > 0)
				{
					ActualWidth = 0;
					GaugeWidth = GaugeWidth * ResizeFactor;
				}

				// Height follows the same rule as width, independently. A gauge with an explicit
				// height but no width scales only its height.
				if (GaugeHeight > 0)
				{
					ActualHeight = 0;
					GaugeHeight = GaugeHeight * ResizeFactor;
				}

				// Limits come from BfTextGauge and are rounded. The minimums depend on IsTextOnly
				// and the maximums on App.CurrentPage. The first value outside its range returns
				// false.
				if (IsCheckingSize)
				{
					double MinWidth = Math.Round(BfTextGauge.MinWidth(Parameter.IsTextOnly));
					double MaxWidth = Math.Round(BfTextGauge.MaxWidth(App.CurrentPage));
					double MinHeight = Math.Round(BfTextGauge.MinHeight(Parameter.IsTextOnly));
					double MaxHeight = Math.Round(BfTextGauge.MaxHeight(App.CurrentPage));

					// Percent must stay within 10..1000 inclusive. For example, 100 with factor
					// 0.05 gives 5, which fails.
					if (GaugePercent < 10 || GaugePercent > 1000)
						return false;
					// Both fonts must stay within 2.4000000000000004..240. For example, a font of
					// 10 with factor 0.2 gives 2, which fails the lower bound.
					if (NameFontSize < 2.4000000000000004 || NameFontSize > 240)
						return false;
					if (ValueFontSize < 2.4000000000000004 || ValueFontSize > 240)
						return false;
					if (GaugeWidth != 0)
					{
						if (GaugeWidth < MinWidth || GaugeWidth > MaxWidth)
							return false;
					}
					if (GaugeHeight != 0)
					{
						if (GaugeHeight < MinHeight || GaugeHeight > MaxHeight)
							return false;
					}
				}
				else
				{
					// The commit path rounds every value to a whole number, so repeated small
					// factors can drift. For example, a font of 13 times 1.1 is 14.3 and stores as
					// 14.
					Parameter.NameFontSize = Math.Round(NameFontSize);
					Parameter.ValueFontSize = Math.Round(ValueFontSize);
					Parameter.MarginTop = Math.Round(MarginTop);
					Parameter.MarginBottom = Math.Round(MarginBottom);
					Parameter.MarginLeft = Math.Round(MarginLeft);
					Parameter.MarginRight = Math.Round(MarginRight);
					Parameter.MarginMiddle = Math.Round(MarginMiddle);
					Parameter.AbsoluteX = Math.Round(AbsoluteX);
					Parameter.AbsoluteY = Math.Round(AbsoluteY);
					Parameter.GaugePercent = Math.Round(GaugePercent);
					Parameter.GaugeWidth = Math.Round(GaugeWidth);
					Parameter.GaugeHeight = Math.Round(GaugeHeight);
					Parameter.ActualWidth = Math.Round(ActualWidth);
					Parameter.ActualHeight = Math.Round(ActualHeight);
				}
			}

			return true;
		}

		/// <summary>
		/// Applies the same scaling pattern to a graphic gauge. Out-of-group gauges are skipped and
		/// return true, and only check mode can return false.
		/// </summary>
		private bool ResizeGraphicGauge(int Index, int ResizeGroupNo, double ResizeFactor, bool IsCheckingSize)
		{
			GaugeParameter Parameter = GaugeParameters[Index];

			if (Parameter.GroupNo == ResizeGroupNo || ResizeGroupNo == 0)
			{
				double NameFontSize = Parameter.NameFontSize;
				double ValueFontSize = Parameter.ValueFontSize;
				double MarginTop = Parameter.MarginTop;
				double MarginBottom = Parameter.MarginBottom;
				double MarginLeft = Parameter.MarginLeft;
				double MarginRight = Parameter.MarginRight;
				double MarginMiddle = Parameter.MarginMiddle;
				double GaugePercent = Parameter.GaugePercent;
				double GaugeWidth = Parameter.GaugeWidth;
				double GaugeHeight = Parameter.GaugeHeight;
				double ActualWidth = Parameter.ActualWidth;
				double ActualHeight = Parameter.ActualHeight;
				double AbsoluteX = Parameter.AbsoluteX;
				double AbsoluteY = Parameter.AbsoluteY;

				NameFontSize = NameFontSize * ResizeFactor;
				ValueFontSize = ValueFontSize * ResizeFactor;
				MarginTop = MarginTop * ResizeFactor;
				MarginBottom = MarginBottom * ResizeFactor;
				MarginLeft = MarginLeft * ResizeFactor;
				MarginRight = MarginRight * ResizeFactor;
				MarginMiddle = MarginMiddle * ResizeFactor;

				// An explicit width makes the gauge square and derives its percent from the new
				// width. For example, width 200 with factor 1.5 gives width 300, height 300 and
				// percent 300 / 300 * 100 = 100. Without a width, the percent is scaled directly.
				if (GaugeWidth > 0)
				{
					ActualWidth = 0;
					GaugeWidth = GaugeWidth * ResizeFactor;
					ActualHeight = 0;
					GaugeHeight = GaugeWidth;
					GaugePercent = GaugeWidth / 300 * 100;
				}
				else
				{
					GaugePercent = GaugePercent * ResizeFactor;
				}

				// Position is truncated after the size branch, in the same way as for text gauges.
				AbsoluteX = (int)(AbsoluteX * ResizeFactor);
				AbsoluteY = (int)(AbsoluteY * ResizeFactor);

				// In check mode the result of IsValidSize is returned at once and nothing on
				// Parameter is written.
				if (IsCheckingSize)
					return IsValidSize(Parameter.IsLinearGauge, GaugePercent, GaugeWidth, GaugeHeight, NameFontSize, ValueFontSize);
				else
				{
					// Every scaled value is rounded to a whole number before it is stored, as for
					// text gauges.
					Parameter.NameFontSize = Math.Round(NameFontSize);
					Parameter.ValueFontSize = Math.Round(ValueFontSize);
					Parameter.MarginTop = Math.Round(MarginTop);
					Parameter.MarginBottom = Math.Round(MarginBottom);
					Parameter.MarginLeft = Math.Round(MarginLeft);
					Parameter.MarginRight = Math.Round(MarginRight);
					Parameter.MarginMiddle = Math.Round(MarginMiddle);
					Parameter.AbsoluteX = Math.Round(AbsoluteX);
					Parameter.AbsoluteY = Math.Round(AbsoluteY);
					Parameter.GaugePercent = Math.Round(GaugePercent);
					Parameter.GaugeWidth = Math.Round(GaugeWidth);
					Parameter.GaugeHeight = Math.Round(GaugeHeight);
					Parameter.ActualWidth = Math.Round(ActualWidth);
					Parameter.ActualHeight = Math.Round(ActualHeight);
				}
			}

			return true;
		}

		/// <summary>
		/// Tests a scaled graphic gauge against fixed limits, with both bounds inclusive. Linear
		/// gauges allow percent 25..200 and fonts 6..Compass_ValueFontSize. All others allow
		/// percent 13..200 and fonts 3.12..Compass_ValueFontSize.
		/// </summary>
		private bool IsValidSize(bool IsLinearGauge, double GaugePercent, double GaugeWidth, double GaugeHeight, double NameFontSize, double ValueFontSize)
		{
			double MinPercent;
			double MaxPercent;
			double MinFont;
			double MaxFont;

			if (IsLinearGauge)
			{
				MinPercent = 25;
				MaxPercent = 200;
				MinFont = 6;
				MaxFont = Compass_ValueFontSize;
			}
			else
			{
				MinPercent = 13;
				MaxPercent = 200;
				MinFont = 3.12;
				MaxFont = Compass_ValueFontSize;
			}

			// For example, a non-linear gauge at percent 100 resized by 0.12 reaches 12 and fails
			// here.
			if (GaugePercent < MinPercent || GaugePercent > MaxPercent)
				return false;

			// Name and value fonts are tested against the same bounds. Either one outside them
			// rejects the whole resize.
			if (NameFontSize < MinFont || NameFontSize > MaxFont)
				return false;

			if (ValueFontSize < MinFont || ValueFontSize > MaxFont)
				return false;

			return true;
		}

		/// <summary>
		/// Scales the gauges of a group (0: every gauge) by ResizeFactor. With IsCheckingSize nothing
		/// changes unless every scaled gauge stays within its limits, and false tells that one would
		/// not. IgnoreBackDrop leaves a backdrop as it is; otherwise it is fitted to the screen.
		/// </summary>
		public Task<bool> ResizeGauges(int ResizeGroupNo, double ResizeFactor, bool IgnoreBackDrop, bool IsCheckingSize = false)
		{
			// The test pass passes IgnoreBackDrop as true, so backdrops are not refitted while
			// only checking. The first gauge that fails returns false before any gauge has been
			// changed.
			if (IsCheckingSize)
			{
				for (int Index = 0; Index < TextCount; Index++)
					if (!ResizeTextGauge(Index, ResizeGroupNo, ResizeFactor, true, true))
						return Task.FromResult(false);
				for (int Index = 0; Index < GaugeCount; Index++)
					if (!ResizeGraphicGauge(Index, ResizeGroupNo, ResizeFactor, true))
						return Task.FromResult(false);
			}

			// The apply pass ignores the results, because with IsCheckingSize false both resizers
			// return true. The Task has already completed when it is returned.
			for (int Index = 0; Index < TextCount; Index++)
				ResizeTextGauge(Index, ResizeGroupNo, ResizeFactor, IgnoreBackDrop, false);
			for (int Index = 0; Index < GaugeCount; Index++)
				ResizeGraphicGauge(Index, ResizeGroupNo, ResizeFactor, false);
			return Task.FromResult(true);
		}

		#endregion

		#region Gauge Parameter Methods

		/// <summary>
		/// Returns the first text gauge whose TextType matches, or null when none matches. Later
		/// duplicates are never returned.
		/// </summary>
		public TextParameter GetTextParameter(TextTypes TextType)
		{
			foreach (TextParameter Item in TextParameters)
				if (Item.TextType == TextType)
					return Item;

			return null;
		}

		/// <summary>
		/// Matches on the graphic gauge type that a text gauge is linked to, not on its own
		/// TextType. It returns null when no text gauge matches.
		/// </summary>
		public TextParameter GetTextParameter(GaugeTypes GaugeType)
		{
			foreach (TextParameter Item in TextParameters)
				if (Item.GraphicGaugeType == GaugeType)
					return Item;

			return null;
		}

		/// <summary>
		/// Returns the list position of the first graphic gauge with this id, or -1 when it is
		/// absent.
		/// </summary>
		public int GetGaugeIndex(long GaugeId)
		{
			for (int Index = 0; Index < GaugeParameters.Count; Index++)
				if (GaugeParameters[Index].GaugeId == GaugeId)
					return Index;

			return -1;
		}

		/// <summary>
		/// An index at or past the end of GaugeParameters falls back to
		/// LoadDefaultGaugeParameter(Index) instead of reading the list.
		/// </summary>
		public GaugeParameter GetGaugeParameter(int Index)
		{
			if (Index < GaugeParameters.Count)
				return GaugeParameters[Index];
			else
				return LoadDefaultGaugeParameter(Index);
		}

		/// <summary>
		/// Returns the first placed graphic gauge of this type, or null. LoadDefaultTextParameter
		/// relies on the null to leave GraphicGaugeId unset.
		/// </summary>
		public GaugeParameter GetGaugeParameter(GaugeTypes GaugeType)
		{
			foreach (GaugeParameter Item in GaugeParameters)
				if (Item.GaugeType == GaugeType)
					return Item;

			return null;
		}

		/// <summary>
		/// Matches on id only. GaugeType is used only to build the fallback default when no placed
		/// gauge has that id, so the result is never null here.
		/// </summary>
		public GaugeParameter GetGaugeParameter(GaugeTypes GaugeType, long GaugeId)
		{
			foreach (GaugeParameter Item in GaugeParameters)
				if (Item.GaugeId == GaugeId)
					return Item;

			return LoadDefaultGaugeParameter(GaugeType);
		}

		/// <summary>
		/// Reports whether a graphic gauge with this id is among the placed graphic gauges.
		/// </summary>
		public bool IsGraphicGaugeInDash(long GaugeId)
        {
			foreach (GaugeParameter Item in GaugeParameters)
				if (Item.GaugeId == GaugeId)
					return true;

			return false;
        }

		/// <summary>
		/// Compares against GraphicGaugeId, the text gauge's link to a graphic gauge, not against
		/// its own TextId.
		/// </summary>
		public bool IsTextGaugeInDash(long GaugeId)
		{
			foreach (TextParameter Item in TextParameters)
				if (Item.GraphicGaugeId == GaugeId)
					return true;

			return false;
		}
		#endregion

		#region Gauge Name Methods

		public string GetTextGaugeName(int Index)
        {
			// Below TextCount the name is built from the placed gauge. Any other index is used
			// directly as a position in TextNames.
			if (Index < TextCount)
				return GetTextGaugeName(TextParameters[Index]);
			else
				return TextNames[Index];
		}

		/// <summary>
		/// Buttons are named from ButtonNames by ButtonType. Every other type is named from
		/// TextNames by TextType. In both cases the enum value is cast to an array index.
		/// </summary>
		public string GetTextGaugeName(TextTypes TextType, ButtonTypes ButtonType = ButtonTypes.NA)
        {
			if (TextType == TextTypes.Button)
				return ButtonNames[(int)ButtonType];
			else
				return TextNames[(int)TextType];
		}

		public string GetTextGaugeName(TextParameter TextParameter)
        {
			string Name;

			// The base name comes from the type tables, so a default gauge whose Name equals this
			// base gets no suffix below.
			if (TextParameter.IsButton)
				Name = BfVehicleDash.ButtonNames[(int)TextParameter.ButtonType];
			else
				Name = BfVehicleDash.TextNames[(int)TextParameter.TextType];

			// A suffix is added only when the stored Name differs from the base name. The first
			// matching case wins, in this order: backdrop, image, borders for an unnamed text-only
			// gauge, the custom name, then the button name. For example, a FuelLevel gauge named
			// "Left tank" becomes the base name followed by " - Left tank".
			if (Name != TextParameter.Name)
            {
				if (TextParameter.IsBackDrop)
					Name = Name + " - Backdrop";
				else if (TextParameter.IsImageOnly)
					Name = Name + " - Image";
				else if (TextParameter.IsTextOnly && TextParameter.Name == "")
					Name = Name + " - Borders";
				else if (TextParameter.Name != "")
					Name = Name + " - " + TextParameter.Name;
				else if (TextParameter.IsButton)
					Name = Name + " - " + BfVehicleDash.ButtonNames[(int)TextParameter.ButtonType];
			}

			// The template marker is added last, whether or not a suffix was added.
			if (TextParameter.IsTemplate)
				Name = Name + " (Template)";

			return Name;
		}

		/// <summary>
		/// Below 40 the base name comes from the placed gauge's type; above that it comes from the type
		/// passed in. In both cases the gauge is looked up again by index for the suffix and template
		/// flag.
		/// </summary>
		public string GetGraphicGaugeName(int Index, GaugeTypes GaugeType)
        {
			string Name;

			if (Index < 40)
				Name = GaugeNames[(int)GetGaugeParameter(Index).GaugeType];
			else
				Name = GaugeNames[(int)GaugeType];

			GaugeParameter Parameter = GetGaugeParameter(Index);

			// The custom name is appended only when it is non-empty and differs from the base
			// name.
			if (Name != Parameter.Name && Parameter.Name != "")
				Name = Name + " - " + Parameter.Name;

			if (Parameter.IsTemplate)
				Name = Name + " (Template)";

			return Name;
		}

		public string GetGraphicGaugeName(GaugeTypes GaugeType)
		{
			// Plain table lookup by type, with no placed gauge involved.
			return GaugeNames[(int)GaugeType];
		}

		#endregion

		#region Gauge Value Methods

		public static double ScaleLabelFontSizeDefault(bool IsCircularGauge = false, GaugeTypes GaugeType = GaugeTypes.None)
		{
			// A circular fuel-level gauge gets 26. Every other combination, circular or not, gets
			// 18.
			if (IsCircularGauge && GaugeType == GaugeTypes.FuelLevel)
			    return 26;

			if (IsCircularGauge)
				return 18;

			return 18;
		}

		#endregion

		#region Gauge Parameters

		public void LoadDefaultTextParameters(int Index)
        {
			// Rebuilds a slot from its own TextType, ButtonType and TextId, so the id is kept. The
			// list slot then holds a new object, and any references to the old one no longer point
			// into TextParameters.
			TextParameters[Index] = LoadDefaultTextParameter(TextParameters[Index].TextType, TextParameters[Index].ButtonType, TextParameters[Index].TextId);
		}

		public TextParameter LoadDefaultTextParameter(TextTypes TextType, ButtonTypes ButtonType = ButtonTypes.NA, long TextId = 0)
		{
			// Builds a text gauge with default settings for TextType. Grid snapping and sizing are
			// copied from the dash data when it exists.
			TextParameter Parameter = new TextParameter();

			if (App.VehicleDash.Data != null)
            {
				Parameter.SnapToGrid = App.VehicleDash.Data.SnapToGrid;
				Parameter.SizeToGrid = App.VehicleDash.Data.SizeToGrid;
			}

			// A positive TextId is kept. Zero or a negative value takes Data.NextTextParameterId
			// instead.
			if (TextId > 0)
				Parameter.TextId = TextId;
			else
				Parameter.TextId = Data.NextTextParameterId;

			// Base colors are loaded before the type-specific setup. UpdateColors runs after the
			// switch, once the type flags are known.
			LoadDefaultTextColors(Parameter);

			Parameter.IsMetric = App.Settings.Data.Metric;
			Parameter.TextType = TextType;

			// Each case sets the data source Pid and may also set the decimal places, a linked
			// graphic gauge type and display flags. A type with no case keeps the values a new
			// TextParameter starts with. Several types share a Pid, such as FuelTank1 and
			// FuelTank2, and differ only in their linked GraphicGaugeType.
			switch (TextType)
			{
				case TextTypes.RPM:
					Parameter.Pid = BFPIDs.RPM;
					Parameter.GraphicGaugeType = GaugeTypes.RPM;
					break;

				case TextTypes.Speedometer:
					Parameter.Pid = BFPIDs.Speed;
					Parameter.IsSpeedometerGauge = true;
					Parameter.Decimals = 0;
					Parameter.GraphicGaugeType = GaugeTypes.Speedometer;
					break;

				case TextTypes.Odometer:
					Parameter.Pid = BFPIDs.Odometer;
					Parameter.Decimals = 1;
					break;

				case TextTypes.CoolantLevel:
					Parameter.Pid = BFPIDs.CoolantLevel;
					Parameter.Decimals = 1;
					Parameter.GraphicGaugeType = GaugeTypes.CoolantLevel;
					break;

				case TextTypes.FuelRate:
					Parameter.Pid = BFPIDs.FuelRate;
					Parameter.Decimals = 2;
					break;

				case TextTypes.FuelLevel:
					Parameter.Pid = BFPIDs.FuelLevel;
					Parameter.Decimals = 1;
					Parameter.GraphicGaugeType = GaugeTypes.FuelLevel;
					break;

				case TextTypes.FuelTank1:
					Parameter.Pid = BFPIDs.FuelLevel;
					Parameter.Decimals = 1;
					Parameter.GraphicGaugeType = GaugeTypes.FuelTank1;
					break;

				case TextTypes.FuelTank2:
					Parameter.Pid = BFPIDs.FuelLevel;
					Parameter.Decimals = 1;
					Parameter.GraphicGaugeType = GaugeTypes.FuelTank2;
					break;

				case TextTypes.DefLevel:
					Parameter.Pid = BFPIDs.DefLevel;
					Parameter.Decimals = 1;
					Parameter.GraphicGaugeType = GaugeTypes.DefLevel;
					break;

				// Alert gauges such as this one set EndRange to ValueMax. The same pattern repeats
				// for the other remaining-quantity types below.
				case TextTypes.FuelRemaining:
					Parameter.IsAlertGauge = true;
					Parameter.Pid = BFPIDs.FuelLevel;
					Parameter.Decimals = 1;
					Parameter.EndRange = ValueMax;
					break;

				case TextTypes.DefRemaining:
					Parameter.IsAlertGauge = true;
					Parameter.Pid = BFPIDs.DefLevel;
					Parameter.Decimals = 1;
					Parameter.EndRange = ValueMax;
					break;

				case TextTypes.AvgFuelEcon:
					Parameter.Pid = BFPIDs.AvgFuelEcon;
					Parameter.Decimals = 1;
					break;

				case TextTypes.InstFuelEcon:
					Parameter.Pid = BFPIDs.InstFuelEcon;
					Parameter.Decimals = 1;
					break;

				case TextTypes.DefEconomy:
					Parameter.Pid = BFPIDs.DefUsed;
					Parameter.Decimals = 1;
					break;

				case TextTypes.FuelUsed:
					Parameter.Pid = BFPIDs.FuelUsed;
					Parameter.Decimals = 1;
					break;

				case TextTypes.DefUsed:
					Parameter.Pid = BFPIDs.DefUsed;
					Parameter.Decimals = 1;
					break;

				case TextTypes.TripMeter:
					Parameter.IsTripMeter = true;
					Parameter.Pid = BFPIDs.Odometer;
					Parameter.Decimals = 1;
					break;

				case TextTypes.TripDistance:
					Parameter.Pid = BFPIDs.Odometer;
					Parameter.Decimals = 1;
					break;

				case TextTypes.TripFuelUsed:
					Parameter.Pid = BFPIDs.FuelUsed;
					Parameter.Decimals = 1;
					break;

				case TextTypes.TripDefUsed:
					Parameter.Pid = BFPIDs.DefUsed;
					Parameter.Decimals = 1;
					break;

				case TextTypes.TripFuelEcon:
					Parameter.Pid = BFPIDs.AvgFuelEcon;
					Parameter.Decimals = 1;
					break;

				case TextTypes.TripDefEcon:
					Parameter.Pid = BFPIDs.DefUsed;
					Parameter.Decimals = 1;
					break;

				case TextTypes.TripDistRemaining:
					Parameter.IsAlertGauge = true;
					Parameter.Pid = BFPIDs.FuelLevel;
					Parameter.Decimals = 1;
					Parameter.EndRange = ValueMax;
					break;

				case TextTypes.TripDefDistRemaining:
					Parameter.IsAlertGauge = true;
					Parameter.Pid = BFPIDs.DefLevel;
					Parameter.Decimals = 1;
					Parameter.EndRange = ValueMax;
					break;

				case TextTypes.HoursRemaining:
					Parameter.IsAlertGauge = true;
					Parameter.Pid = BFPIDs.FuelLevel;
					Parameter.Decimals = 1;
					Parameter.EndRange = ValueMax;
					break;

				case TextTypes.DistanceToEmpty:
					Parameter.IsAlertGauge = true;
					Parameter.Pid = BFPIDs.FuelLevel;
					Parameter.Decimals = 1;
					Parameter.EndRange = ValueMax;
					break;

				case TextTypes.DefDistRemaining:
					Parameter.IsAlertGauge = true;
					Parameter.Pid = BFPIDs.DefLevel;
					Parameter.Decimals = 1;
					Parameter.EndRange = ValueMax;
					break;

				case TextTypes.CruiseState:
					Parameter.Pid = BFPIDs.CruiseControl;
					break;

				case TextTypes.CruiseSetSpeed:
					Parameter.Pid = BFPIDs.CruiseControl;
					break;

				// Icon-only gauges carry images instead of a number. This one has only day and
				// night images and no alert state images.
				case TextTypes.CruiseControl:
					Parameter.Pid = BFPIDs.CruiseControl;
					Parameter.IsIconOnly = true;
					Parameter.DayImage = CruiseDayImage;
					Parameter.NightImage = CruiseNightImage;
					break;

				case TextTypes.CurrentGear:
					Parameter.Pid = BFPIDs.Transmission2;
					break;

				case TextTypes.SelectedGear:
					Parameter.Pid = BFPIDs.Transmission2;
					break;

				case TextTypes.Battery:
					Parameter.Pid = BFPIDs.BatteryVoltage;
					Parameter.Decimals = 1;
					Parameter.GraphicGaugeType = GaugeTypes.Battery;
					break;

				case TextTypes.CoolantTemp:
					Parameter.Pid = BFPIDs.CoolantTemp;
					Parameter.Decimals = 0;
					Parameter.GraphicGaugeType = GaugeTypes.CoolantTemp;
					break;

				case TextTypes.OilTemp:
					Parameter.Pid = BFPIDs.OilTemp;
					Parameter.Decimals = 0;
					Parameter.GraphicGaugeType = GaugeTypes.OilTemp;
					break;

				case TextTypes.IntakeTemp:
					Parameter.Pid = BFPIDs.IntakeTemp;
					Parameter.Decimals = 0;
					Parameter.GraphicGaugeType = GaugeTypes.IntakeTemp;
					break;

				case TextTypes.TransTemp:
					Parameter.Pid = BFPIDs.TransTemp;
					Parameter.Decimals = 0;
					Parameter.GraphicGaugeType = GaugeTypes.TransTemp;
					break;

				case TextTypes.ExhaustTemp:
					Parameter.Pid = BFPIDs.ExhaustTemp;
					Parameter.Decimals = 0;
					Parameter.GraphicGaugeType = GaugeTypes.ExhaustTemp;
					break;

				case TextTypes.OutsideTemp:
					Parameter.Pid = BFPIDs.AmbientAirTemp;
					Parameter.Decimals = 0;
					Parameter.GraphicGaugeType = GaugeTypes.OutsideTemp;
					break;

				case TextTypes.DefTemp:
					Parameter.Pid = BFPIDs.DefTemp;
					Parameter.Decimals = 0;
					Parameter.GraphicGaugeType = GaugeTypes.DefTemp;
					break;

				case TextTypes.DPFIntakeTemp:
					Parameter.Pid = BFPIDs.DPFIntakeTemp;
					Parameter.Decimals = 0;
					Parameter.GraphicGaugeType = GaugeTypes.DPFIntakeTemp;
					break;

				case TextTypes.DPFExhaustTemp:
					Parameter.Pid = BFPIDs.DPFExhaustTemp;
					Parameter.Decimals = 0;
					Parameter.GraphicGaugeType = GaugeTypes.DPFExhaustTemp;
					break;

				case TextTypes.RetarderTemp:
					Parameter.Pid = BFPIDs.RetarderTemp;
					Parameter.Decimals = 0;
					Parameter.GraphicGaugeType = GaugeTypes.RetarderTemp;
					break;

				case TextTypes.RetarderPercent:
					Parameter.Pid = BFPIDs.RetarderPercent;
					Parameter.Decimals = 1;
					Parameter.GraphicGaugeType = GaugeTypes.RetarderPercent;
					break;

				// Alert icons set an image for each state: not available, good, warning and
				// danger. Here warning and danger share the engaged image.
				case TextTypes.RetarderState:
					Parameter.Pid = BFPIDs.RetarderPercent;
					Parameter.IsIconOnly = true;
					Parameter.IsAlertIcon = true;
					Parameter.DayImage = RetarderNAImage;
					Parameter.DayGoodImage = RetarderDisengagedImage;
					Parameter.DayWarningImage = RetarderEngagedImage;
					Parameter.DayDangerImage = RetarderEngagedImage;
					break;

				// Tire temperature reads the same Pid as tire pressure. Both are flagged as TPMS
				// and alert gauges.
				case TextTypes.TireTemp:
					Parameter.Pid = BFPIDs.TirePressure;
					Parameter.IsTPMSGauge = true;
					Parameter.IsAlertGauge = true;
					Parameter.Decimals = 0;
					break;

				case TextTypes.TirePressure:
					Parameter.Pid = BFPIDs.TirePressure;
					Parameter.IsTPMSGauge = true;
					Parameter.IsAlertGauge = true;
					Parameter.Decimals = 0;
					break;

				case TextTypes.OilPressure:
					Parameter.Pid = BFPIDs.OilPressure;
					Parameter.Decimals = 0;
					Parameter.GraphicGaugeType = GaugeTypes.OilPressure;
					break;

				case TextTypes.FuelPressure:
					Parameter.Pid = BFPIDs.FuelPressure;
					Parameter.Decimals = 0;
					Parameter.GraphicGaugeType = GaugeTypes.FuelPressure;
					break;

				case TextTypes.IntakePressure:
					Parameter.Pid = BFPIDs.IntakePressure;
					Parameter.Decimals = 0;
					Parameter.GraphicGaugeType = GaugeTypes.IntakePressure;
					break;

				case TextTypes.CrankcasePressure:
					Parameter.Pid = BFPIDs.CrankcasePressure;
					Parameter.Decimals = 1;
					Parameter.GraphicGaugeType = GaugeTypes.CrankcasePressure;
					break;

				case TextTypes.CoolantPressure:
					Parameter.Pid = BFPIDs.CoolantPressure;
					Parameter.Decimals = 0;
					Parameter.GraphicGaugeType = GaugeTypes.CoolantPressure;
					break;

				case TextTypes.BrakeAppPressure:
					Parameter.Pid = BFPIDs.BrakeAirPressure;
					Parameter.Decimals = 0;
					Parameter.GraphicGaugeType = GaugeTypes.BrakeAppPressure;
					break;

				case TextTypes.AirPressure1:
					Parameter.Pid = BFPIDs.BrakeAirPressure;
					Parameter.Decimals = 0;
					Parameter.GraphicGaugeType = GaugeTypes.AirPressure1;
					break;

				case TextTypes.AirPressure2:
					Parameter.Pid = BFPIDs.BrakeAirPressure;
					Parameter.Decimals = 0;
					Parameter.GraphicGaugeType = GaugeTypes.AirPressure2;
					break;

				case TextTypes.DPFIntakePressure:
					Parameter.Pid = BFPIDs.DPFPressureLoRes;
					Parameter.Decimals = 2;
					Parameter.GraphicGaugeType = GaugeTypes.DPFIntakePressure;
					break;

				// Two decimals are set only when the vehicle is not metric. A metric vehicle keeps
				// the starting decimal setting.
				case TextTypes.BarPressure:
					Parameter.Pid = BFPIDs.BarPressure;
					if (!App.Vehicle.IsMetric)
						Parameter.Decimals = 2;
					Parameter.GraphicGaugeType = GaugeTypes.BarPressure;
					break;

				case TextTypes.FanState:
					Parameter.Pid = BFPIDs.FanState;
					break;

				case TextTypes.FanSpeed:
					Parameter.Pid = BFPIDs.FanSpeed;
					Parameter.Decimals = 0;
					Parameter.GraphicGaugeType = GaugeTypes.FanSpeed;
					break;

				case TextTypes.EngineLoad:
					Parameter.Pid = BFPIDs.EngineLoad;
					Parameter.Decimals = 1;
					Parameter.GraphicGaugeType = GaugeTypes.EngineLoad;
					break;

				case TextTypes.EngineTorque:
					Parameter.Pid = BFPIDs.EngineTorque;
					Parameter.Decimals = 1;
					Parameter.GraphicGaugeType = GaugeTypes.EngineTorque;
					break;

				case TextTypes.DriverTorque:
					Parameter.Pid = BFPIDs.DriverTorque;
					Parameter.Decimals = 1;
					Parameter.GraphicGaugeType = GaugeTypes.DriverTorque;
					break;

				case TextTypes.TotalHours:
					Parameter.Pid = BFPIDs.TotalHours;
					Parameter.Decimals = 1;
					break;

				case TextTypes.DefConcentration:
					Parameter.Pid = BFPIDs.DefConcentration;
					Parameter.Decimals = 1;
					Parameter.GraphicGaugeType = GaugeTypes.DefConcentration;
					break;

				case TextTypes.Throttle:
					Parameter.Pid = BFPIDs.ThrottlePos;
					Parameter.Decimals = 1;
					Parameter.GraphicGaugeType = GaugeTypes.Throttle;
					break;

				case TextTypes.AccelPedal:
					Parameter.Pid = BFPIDs.AccPedalPos;
					Parameter.Decimals = 1;
					Parameter.GraphicGaugeType = GaugeTypes.AccelPedal;
					break;

				case TextTypes.BrakePedal:
					Parameter.Pid = BFPIDs.BrakeSwitch;
					Parameter.IsIconOnly = true;
					Parameter.DayImage = BrakePedalOffImage;
					Parameter.DayGoodImage = BrakePedalOffImage;
					Parameter.DayWarningImage = BrakePedalOnImage;
					Parameter.DayDangerImage = BrakePedalOnImage;
					break;

				// The map starts with an explicit 200 by 300 size and all four borders shown.
				// Because the width and height are above 0, ResizeTextGauge scales them.
				case TextTypes.Map:
					Parameter.IsMapGauge = true;
					Parameter.ShowBorderTop = true;
					Parameter.ShowBorderLeft = true;
					Parameter.ShowBorderRight = true;
					Parameter.ShowBorderBottom = true;
					Parameter.GaugeWidth = 200;
					Parameter.GaugeHeight = 300;
					break;

				case TextTypes.Compass:
					Parameter.IsCompass = true;
					Parameter.GraphicGaugeType = GaugeTypes.Compass;
					break;

				// Direction and elevation gauges need GPS and set no Pid.
				case TextTypes.Direction:
 					Parameter.IsDirectionGauge = true;
					Parameter.IsGPSRequired = true;
					break;

				case TextTypes.Elevation:
					Parameter.IsElevationGauge = true;
					Parameter.IsGPSRequired = true;
					break;

				case TextTypes.RegenState:
					Parameter.Pid = BFPIDs.RegenState;
					Parameter.IsIconOnly = true;
					Parameter.IsAlertIcon = true;
					Parameter.DayImage = RegenNAImage;
					Parameter.DayGoodImage = RegenInActiveImage;
					Parameter.DayWarningImage = RegenActiveImage;
					Parameter.DayDangerImage = RegenActiveImage;
					break;

				case TextTypes.EngineStatus:
					Parameter.Pid = BFPIDs.ActiveFaults;
					Parameter.IsIconOnly = true;
					Parameter.IsAlertIcon = true;
					Parameter.DayImage = EngineNAImage;
					Parameter.DayGoodImage = EngineGoodImage;
					Parameter.DayWarningImage = EngineWarningImage;
					Parameter.DayDangerImage = EngineDangerImage;
					break;

				case TextTypes.TPMS:
					Parameter.Pid = BFPIDs.TirePressure;
					Parameter.IsIconOnly = true;
					Parameter.IsAlertIcon = true;
					Parameter.IsTPMSGauge = true;
					Parameter.DayImage = TiresNAImage;
					Parameter.DayGoodImage = TiresGoodImage;
					Parameter.DayWarningImage = TiresWarningImage;
					Parameter.DayDangerImage = TiresDangerImage;
					break;

				// The three time types share a single setup that only flags the gauge as a time
				// gauge.
				case TextTypes.LocalTime:
				case TextTypes.HomeTime:
				case TextTypes.DualTime:
					Parameter.IsTimeGauge = true;
					break;

				// The two counters share one flag and are told apart by IsMilesCounter. That flag
				// is set explicitly in both cases.
				case TextTypes.MilesCounter:
					Parameter.IsCounterGauge = true;
					Parameter.IsMilesCounter = true;
					Parameter.Pid = BFPIDs.Odometer;
					Parameter.Decimals = 0;
					Parameter.GraphicGaugeType = GaugeTypes.MilesCounter;
					break;

				case TextTypes.HoursCounter:
					Parameter.IsCounterGauge = true;
					Parameter.IsMilesCounter = false;
					Parameter.Pid = BFPIDs.TotalHours;
					Parameter.Decimals = 0;
					Parameter.GraphicGaugeType = GaugeTypes.HoursCounter;
					break;

				case TextTypes.InputBuffer:
					Parameter.IsAdapterBuffer = true;
					Parameter.GraphicGaugeType = GaugeTypes.InputBuffer;
					break;

				// Only buttons use the ButtonType argument. It is stored before SetButtonImage is
				// called with the parameter.
				case TextTypes.Button:
					Parameter.ButtonType = ButtonType;
					Parameter.IsButton = true;
					Parameter.IsIconOnly = true;
					SetButtonImage(Parameter);
					break;

				case TextTypes.Text:
					Parameter.IsTextOnly = true;
					break;
			}

            // Links the text gauge to the first placed graphic gauge of the same type. If none is
            // placed, GraphicGaugeId keeps its starting value.
            if (Parameter.GraphicGaugeType != GaugeTypes.None)
            {
				GaugeParameter GaugeParameter = GetGaugeParameter(Parameter.GraphicGaugeType);

				if (GaugeParameter != null)
					Parameter.GraphicGaugeId = GaugeParameter.GaugeId;
			}

			// Name is set to the base table name, and buttons overwrite it with their button name.
			// That keeps GetTextGaugeName from adding a suffix to a fresh default.
			Parameter.Name = TextNames[(int)Parameter.TextType];

			if (Parameter.IsButton)
				Parameter.Name = ButtonNames[(int)Parameter.ButtonType];

			UpdateColors(Parameter);

			// Ranges are set up only for gauges with a linked graphic type or an alert icon. They
			// use the dash's RangeAlert and a new AudioAlert.
			if (Parameter.GraphicGaugeType != GaugeTypes.None || Parameter.IsAlertIcon)
				UpdateTextRanges(Parameter, Data.RangeAlert, new AudioAlert(), true);

			return Parameter;
		}

		#endregion
	}
}
