/*
 * Keeps the app's colours as static fields: fixed day and night backgrounds, per-item day and
 * night defaults, and the colours in use, plus lookups between Xamarin.Forms named colours, their
 * names and hex strings. DefaultColors is built first from the Day_ and Night_ fields. The static
 * constructor then copies each item's day value into the public field of the same name by
 * reflection, and Initialize repeats that copy to return to the day defaults. Name lookups go
 * through NamedColors, which is read once by reflection from Color's public static fields.
 * GetColorEx turns a stored name or hex text into a Color, and the Task-returning wrappers hand
 * out already-completed tasks around it.
 */
using Xamarin.Forms;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

/*--------------------------------------------------------------------
//
//  AppColor.cs
//
*///------------------------------------------------------------------

namespace FennoVan
	{
	//----------------------------------------------------------------
	//  AppColor Class
	//----------------------------------------------------------------

	public partial class AppColor
		{
		//-------------------------------------------------------------
		//  AppColor Fields
		//-------------------------------------------------------------

		public static Xamarin.Forms.Color DayBackground = Color.White;
		public static Xamarin.Forms.Color NightBackground = Color.Blue;
		/// <summary>
		/// Color is a struct, so this copies White once when the type loads; assigning
		/// DayBackground later leaves Background unchanged.
		/// </summary>
		public static Xamarin.Forms.Color Background = DayBackground;

		/// <summary>
		/// The colour items of the customizable pages: the page, text, data, list and button
		/// colours that App.Colors keeps per day and night (its Day_/Night_ fields carry the same
		/// names), and the dash gauge parts. Default stands for no item.
		/// </summary>
		public enum Colors
			{
			/// <summary>
			/// As the first member, Default has the value 0, which is what an unassigned Colors
			/// field holds; DefaultColors has no entry for it, so looking it up there throws
			/// KeyNotFoundException.
			/// </summary>
			Default,
			PageForeground, PageBackground, PageButton, ProgressBar, LineSeparator, RowHeader,
			TextTitle, TextData, TextInfo, TextLink, TextHint, TextHilite, EditForeground, EditBackground,
			DataOk, DataNA, DataWarning, DataCritical,
			ListItemBorder, ListItemInDash, ListItemReorder, ListItemSelected, ListItemNotInDash, ButtonBorder,
			RedButtonEnabledText, RedButtonDisabledText, RedButtonEnabledBackground, RedButtonDisabledBackground,
			BlueButtonEnabledText, BlueButtonDisabledText, BlueButtonEnabledBackground, BlueButtonDisabledBackground,
			GreenButtonEnabledText, GreenButtonDisabledText, GreenButtonEnabledBackground, GreenButtonDisabledBackground,
			GaugeRim, GaugeName, GaugeValue, GaugeBorders, GaugeScale, GaugeLabel, GaugeTick, GaugeKnob, GaugeNeedle,
			GaugeGood, GaugeWarning, GaugeValueWarning, GaugeDanger, GaugeBackground
			}

		// Default day and night colours of the dash gauges and the list items.
		public static Color Day_GaugeRim = Color.LightGray, Night_GaugeRim = Color.DimGray;
		/// <summary>
		/// DefaultColors copies these struct values when it is built, so reassigning a Day_ or
		/// Night_ field later does not change the defaults that SetDefaultColors and
		/// GetDefaultColor return.
		/// </summary>
		public static Color Day_GaugeName = Color.Black, Night_GaugeName = Color.White;
		public static Color Day_GaugeValue = Color.Black, Night_GaugeValue = Color.White;
		public static Color Day_GaugeBorders = Color.Gray, Night_GaugeBorders = Color.DimGray;
		public static Color Day_GaugeScale = Color.Gray, Night_GaugeScale = Color.Gray;
		public static Color Day_GaugeLabel = Color.Black, Night_GaugeLabel = Color.White;
		public static Color Day_GaugeTick = Color.Black, Night_GaugeTick = Color.White;
		public static Color Day_GaugeKnob = Color.Black, Night_GaugeKnob = Color.Silver;
		public static Color Day_GaugeNeedle = Color.Red, Night_GaugeNeedle = Color.Red;
		public static Color Day_GaugeGood = Color.Green, Night_GaugeGood = Color.Lime;
		public static Color Day_GaugeWarning = Color.Orange, Night_GaugeWarning = Color.Orange;
		public static Color Day_GaugeValueWarning = Color.Orange, Night_GaugeValueWarning = Color.Orange;
		public static Color Day_GaugeDanger = Color.Red, Night_GaugeDanger = Color.Red;
		public static Color Day_GaugeBackground = Color.White, Night_GaugeBackground = Color.Black;
		public static Color Day_ListItemInDash = Color.PaleGreen, Night_ListItemInDash = Color.DarkGreen;
		public static Color Day_ListItemReorder = Color.LightYellow, Night_ListItemReorder = Color.Olive;
		public static Color Day_ListItemSelected = Color.LightBlue, Night_ListItemSelected = Color.SteelBlue;
		public static Color Day_ListItemNotInDash = Color.White, Night_ListItemNotInDash = Color.Black;

		/// <summary>
		/// Day and night default of every item; the data colours follow DataColor, RowHeader is
		/// Colors.DarkBlue (Navy).
		/// </summary>
		private static readonly Dictionary<Colors, Color[]> DefaultColors = new Dictionary<Colors, Color[]>
			{
			{ Colors.PageForeground, new[] { Color.Black, Color.White } },
			{ Colors.PageBackground, new[] { Color.White, Color.Black } },
			{ Colors.PageButton, new[] { Color.Black, Color.White } },
			{ Colors.ProgressBar, new[] { Color.Blue, Color.DeepSkyBlue } },
			{ Colors.LineSeparator, new[] { Color.Gray, Color.DimGray } },
			{ Colors.RowHeader, new[] { Color.Navy, Color.LightSkyBlue } },
			{ Colors.TextTitle, new[] { Color.Black, Color.White } },
			{ Colors.TextData, new[] { Color.Green, Color.Lime } },
			{ Colors.TextInfo, new[] { Color.DimGray, Color.LightGray } },
			{ Colors.TextLink, new[] { Color.Blue, Color.DeepSkyBlue } },
			{ Colors.TextHint, new[] { Color.Gray, Color.DarkGray } },
			{ Colors.TextHilite, new[] { Color.LightBlue, Color.DarkSlateBlue } },
			{ Colors.EditForeground, new[] { Color.Black, Color.White } },
			{ Colors.EditBackground, new[] { Color.WhiteSmoke, Color.DimGray } },
			{ Colors.DataOk, new[] { Color.Green, Color.Lime } },
			{ Colors.DataNA, new[] { Color.Gray, Color.Gray } },
			{ Colors.DataWarning, new[] { Color.Orange, Color.Orange } },
			{ Colors.DataCritical, new[] { Color.Red, Color.Red } },
			{ Colors.ListItemBorder, new[] { Color.LightGray, Color.DimGray } },
			{ Colors.ListItemInDash, new[] { Day_ListItemInDash, Night_ListItemInDash } },
			{ Colors.ListItemReorder, new[] { Day_ListItemReorder, Night_ListItemReorder } },
			{ Colors.ListItemSelected, new[] { Day_ListItemSelected, Night_ListItemSelected } },
			{ Colors.ListItemNotInDash, new[] { Day_ListItemNotInDash, Night_ListItemNotInDash } },
			{ Colors.ButtonBorder, new[] { Color.Gray, Color.DarkGray } },
			{ Colors.RedButtonEnabledText, new[] { Color.White, Color.White } },
			{ Colors.RedButtonDisabledText, new[] { Color.LightGray, Color.Gray } },
			{ Colors.RedButtonEnabledBackground, new[] { Color.Red, Color.DarkRed } },
			{ Colors.RedButtonDisabledBackground, new[] { Color.LightCoral, Color.Maroon } },
			{ Colors.BlueButtonEnabledText, new[] { Color.White, Color.White } },
			{ Colors.BlueButtonDisabledText, new[] { Color.LightGray, Color.Gray } },
			{ Colors.BlueButtonEnabledBackground, new[] { Color.Blue, Color.Navy } },
			{ Colors.BlueButtonDisabledBackground, new[] { Color.LightSteelBlue, Color.MidnightBlue } },
			{ Colors.GreenButtonEnabledText, new[] { Color.White, Color.White } },
			{ Colors.GreenButtonDisabledText, new[] { Color.LightGray, Color.Gray } },
			{ Colors.GreenButtonEnabledBackground, new[] { Color.Green, Color.DarkGreen } },
			{ Colors.GreenButtonDisabledBackground, new[] { Color.DarkSeaGreen, Color.DarkOliveGreen } },
			{ Colors.GaugeRim, new[] { Day_GaugeRim, Night_GaugeRim } },
			{ Colors.GaugeName, new[] { Day_GaugeName, Night_GaugeName } },
			{ Colors.GaugeValue, new[] { Day_GaugeValue, Night_GaugeValue } },
			{ Colors.GaugeBorders, new[] { Day_GaugeBorders, Night_GaugeBorders } },
			{ Colors.GaugeScale, new[] { Day_GaugeScale, Night_GaugeScale } },
			{ Colors.GaugeLabel, new[] { Day_GaugeLabel, Night_GaugeLabel } },
			{ Colors.GaugeTick, new[] { Day_GaugeTick, Night_GaugeTick } },
			{ Colors.GaugeKnob, new[] { Day_GaugeKnob, Night_GaugeKnob } },
			{ Colors.GaugeNeedle, new[] { Day_GaugeNeedle, Night_GaugeNeedle } },
			{ Colors.GaugeGood, new[] { Day_GaugeGood, Night_GaugeGood } },
			{ Colors.GaugeWarning, new[] { Day_GaugeWarning, Night_GaugeWarning } },
			{ Colors.GaugeValueWarning, new[] { Day_GaugeValueWarning, Night_GaugeValueWarning } },
			{ Colors.GaugeDanger, new[] { Day_GaugeDanger, Night_GaugeDanger } },
			{ Colors.GaugeBackground, new[] { Day_GaugeBackground, Night_GaugeBackground } },
			};

		// The colours in use, named as their items: the day defaults until UpdateColors applies
		// App.Colors.
		public static Color PageBackground, PageButton, LineSeparator, RowHeader, TextTitle, TextData, TextHilite;
		/// <summary>
		/// SetDefaultColors finds each of these fields by the text of a Colors item, so a field
		/// gets its default only while its name matches an item exactly; items with no field here,
		/// such as PageForeground or the gauge items, are passed over.
		/// </summary>
		public static Color EditForeground, EditBackground, DataOk, DataNA, DataWarning, DataCritical, ButtonBorder;
		public static Color ListItemBorder, ListItemInDash, ListItemReorder, ListItemSelected, ListItemNotInDash;
		public static Color RedButtonEnabledText, RedButtonDisabledText, RedButtonEnabledBackground, RedButtonDisabledBackground;
		public static Color BlueButtonEnabledText, BlueButtonDisabledText, BlueButtonEnabledBackground, BlueButtonDisabledBackground;
		public static Color GreenButtonEnabledText, GreenButtonDisabledText, GreenButtonEnabledBackground, GreenButtonDisabledBackground;

		/// <summary>
		/// Stands for a colour name that is not set or not known.
		/// </summary>
		public static Color DefaultColor = Color.Black;
		public static Color DefaultButtonTextColor = Color.Black;
		public static Color DefaultButtonBackColor = Color.LightGray;

		/// <summary>
		/// Xamarin.Forms' named colours by name, in its (alphabetical) order.
		/// </summary>
		private static readonly Dictionary<string, Color> NamedColors = typeof(Color).GetFields(BindingFlags.Public | BindingFlags.Static)
			.Where(Field => Field.FieldType == typeof(Color)).ToDictionary(Field => Field.Name, Field => (Color)Field.GetValue(null));
		/// <summary>
		/// GetColorName walks this list and indexes NamedColors with each entry, so every name
		/// added here must also be a key there or that lookup throws; GetColorNameIndex returns
		/// positions in this list.
		/// </summary>
		public static List<string> ColorNames = NamedColors.Keys.ToList();

		//-------------------------------------------------------------
		//  AppColor Methods
		//-------------------------------------------------------------

		static AppColor()
			{
			// Static field initializers run before this body, in text order, so DefaultColors and
			// the Day_ fields it reads are already filled when the day defaults are copied.
			SetDefaultColors();
			}

		public AppColor()
			{
			}

		/// <summary>
		/// Sets the colours in use back to the day defaults.
		/// </summary>
		public static Task Initialize()
			{
			// Nothing is awaited; the returned task is already complete.
			SetDefaultColors();
			return Task.CompletedTask;
			}

		private static void SetDefaultColors()
			{
			// Each entry's index 0 holds the day colour and index 1 holds the night colour.
			foreach (Colors Item in DefaultColors.Keys)
				{
				// GetField(string) finds a public field with exactly this name; a static field
				// takes a null target in SetValue.
				FieldInfo Field = typeof(AppColor).GetField(Item.ToString());
				if (Field != null)
					Field.SetValue(null, DefaultColors[Item][0]);
				}
			}

		private static Color GetDefaultColor(Colors Item, bool IsDayColor)
			{
			// Example: (Colors.TextData, false) gives index 1, Lime; an item absent from
			// DefaultColors, such as Colors.Default, throws KeyNotFoundException.
			return DefaultColors[Item][IsDayColor ? 0 : 1];
			}

		/// <summary>
		/// The name of a named colour (the first, for colours with two names), or its hex value,
		/// for example "LightCyan" or "#FF010203".
		/// </summary>
		public static string GetColorName(Color Color)
			{
			foreach (string ColorName in ColorNames)
				{
				// Comparison uses Color's == operator, and the loop stops at the first match in
				// list order, so the list order decides between two names of one colour.
				if (NamedColors[ColorName] == Color)
					return ColorName;
				}
			return Color.ToHex();
			}

		/// <summary>
		/// -1 for a name that is not in ColorNames.
		/// </summary>
		public static int GetColorNameIndex(string ColorName)
			{
			return ColorNames.IndexOf(ColorName);
			}

		/// <summary>
		/// A named colour or a hex value; DefaultColor for anything else.
		/// </summary>
		public static Color GetColorEx(string ColorName)
			{
			Color Color;
			// Lookup is by exact, case-sensitive name with the dictionary's default comparer:
			// "Red" gives Color.Red, while "red" misses, does not start with "#", and falls to
			// DefaultColor. A null name throws ArgumentNullException from TryGetValue.
			if (NamedColors.TryGetValue(ColorName, out Color))
				return Color;
			// Only text that begins with "#" is handed to Color.FromHex; bare hex digits without
			// it fall through to DefaultColor.
			if (ColorName.StartsWith("#"))
				return Color.FromHex(ColorName);
			return DefaultColor;
			}

		public static Task<Color> GetColor(string ColorName)
			{
			// Task.FromResult gives an already-completed task, so awaiting callers continue at
			// once.
			return Task.FromResult(GetColorEx(ColorName));
			}

		/// <summary>
		/// An empty name gives the day background.
		/// </summary>
		public static Task<Color> GetDayColor(string ColorName)
			{
			// Any other name, day or night, goes through GetColorEx, so an unknown name gives
			// DefaultColor, not the background.
			return Task.FromResult(ColorName == "" ? DayBackground : GetColorEx(ColorName));
			}

		/// <summary>
		/// An empty name gives the night background.
		/// </summary>
		public static Task<Color> GetNightColor(string ColorName)
			{
			// With NightBackground as initialized above, GetNightColor("") gives Blue.
			return Task.FromResult(ColorName == "" ? NightBackground : GetColorEx(ColorName));
			}

		/// <summary>
		/// Colours the page and its content.
		/// </summary>
		public static async Task SetBackgroundColors(ContentPage Page, string ColorName)
			{
			// The page and its Content get the same colour, so the content's own background does
			// not cover the page's with a different one.
			Color Color = await GetColor(ColorName);
			Page.BackgroundColor = Color;
			// A page with no Content gets only its own background set.
			if (Page.Content != null)
				Page.Content.BackgroundColor = Color;
			}
		}
	}
