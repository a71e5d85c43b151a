/*
 * Sizes and styles the app's controls from the screen size. SetTheme must run once
 * AppBase.ScreenSize holds the screen's Width and Height: GetTheme fills TrueWidth and TrueHeight,
 * resets RowTitleWidth to half the width and picks a theme, whose factor then scales every font
 * size that GetTextSize and GetTextSizeFactor hand out. Row, text and button helpers set widths as
 * percentages of the screen width and attach named styles from the application resources.
 * RowTitleWidth is shared state: SetRowHeader and the four-argument SetRowTitle overwrite it, and
 * SetRowTitle, SetRowLink and the three-argument SetRowData read its last value.
 */
using System;
using Xamarin.Forms;

/*--------------------------------------------------------------------
//
//  ControlsBase.cs
//
*///------------------------------------------------------------------

namespace FennoVan
	{
	//----------------------------------------------------------------
	//  ControlsBase Class
	//----------------------------------------------------------------

	public class ControlsBase
		{
		//-------------------------------------------------------------
		//  ControlsBase Fields
		//-------------------------------------------------------------

		public enum Themes { Default, Small, Normal, Large, Xlarge };
		/// <summary>
		/// ShowTitle fills both of these through Controls.GetTitleName on each call that gets past
		/// its early return, so they hold the values for the page titled last.
		/// </summary>
		public static string PageIcon = "";
		public static string TitleName = "";

		const string LineFeed = "\n";
		/// <summary>
		/// Buttons are given a HeightRequest of ButtonHeight * 1.1, so while this is 0 that request
		/// is 0.
		/// </summary>
		public static int ButtonHeight = 0;
		public static int RowTitleWidth = 0; // Set in GetTheme

		//-------------------------------------------------------------
		//  ControlsBase Style Properties
		//-------------------------------------------------------------

		public const double DisabledOpacity = 0.2;
		/// <summary>
		/// Scales secondary text below its title, with the result truncated to int: a 20-point
		/// title gives (int)(20 * 0.85) = 17.
		/// </summary>
		public const double TitleTextFactor = 0.85;

		/// <summary>
		/// Until SetTheme runs this holds Themes.Default, for which GetTextSize and
		/// GetTextSizeFactor fall through to the unscaled size.
		/// </summary>
		public static Themes AppTheme;

		//-------------------------------------------------------------
		// Current styles
		//-------------------------------------------------------------

		public const string HeaderStyle = "HeaderStyle";
		public const string RowTitleStyle = "RowTitleStyle";
		public const string RowTextStyle = "RowTextStyle";
		public const string RowDataStyle = "RowDataStyle";
		public const string RowLinkStyle = "RowLinkStyle";
		public const string RowHintStyle = "RowHintStyle";
		public const string EntryEditorStyle = "EntryEditorStyle";
		public const string LineSeparatorStyle = "LineSeparatorStyle";

		// Check Styles
		public const string CheckTitleStyle = "CheckTitleStyle";
		public const string CheckTextStyle = "CheckTextStyle";
		public const string CheckedImageStyle = "CheckedImageStyle";
		public const string UnCheckedImageStyle = "UnCheckedImageStyle";

		// Button Styles
		public const string ButtonStyle = "ButtonStyle";
		/// <summary>
		/// SetButton builds the resource key by putting "Red", "Green" or "Blue" in front of
		/// ButtonStyle, so these values must stay equal to that prefix plus "ButtonStyle".
		/// </summary>
		public const string RedButtonStyle = "RedButtonStyle";
		public const string GreenButtonStyle = "GreenButtonStyle";
		public const string BlueButtonStyle = "BlueButtonStyle";

		//-------------------------------------------------------------
		// ControlsBase Methods
		//-------------------------------------------------------------

		public static void SetTheme()
			{
			AppTheme = GetTheme();
			}

		private static Themes GetTheme()
			{
			// Set screen to default portrait size
			AppBase.ScreenSize.TrueWidth = (int)AppBase.ScreenSize.Width;
			// TrueWidth takes the shorter side and TrueHeight the longer, so the theme is the same
			// in portrait and landscape: 800 by 480 in either order gives TrueWidth 480 and
			// Themes.Normal.
			if (AppBase.ScreenSize.Width > AppBase.ScreenSize.Height)
				AppBase.ScreenSize.TrueWidth = (int)AppBase.ScreenSize.Height;
			AppBase.ScreenSize.TrueHeight = (int)AppBase.ScreenSize.Height;
			if (AppBase.ScreenSize.Width > AppBase.ScreenSize.Height)
				AppBase.ScreenSize.TrueHeight = (int)AppBase.ScreenSize.Width;

			// Unlike the theme, this uses the width in the current orientation: a width of 800
			// gives 400.
			RowTitleWidth = (int)(AppBase.ScreenSize.Width / 2);

			// Each limit is inclusive: TrueWidth 320 is Small, 321 to 480 is Normal, 481 to 720 is
			// Large, and anything above 720 is Xlarge.
			if (AppBase.ScreenSize.TrueWidth <= 320)
				return Themes.Small;
			if (AppBase.ScreenSize.TrueWidth <= 480)
				return Themes.Normal;
			if (AppBase.ScreenSize.TrueWidth <= 720)
				return Themes.Large;

			return Themes.Xlarge;
			}

		public static float GetTextSize(TextSizes SmallTextSize)
			{
			// The TextSizes value itself is the point size; with a value of 16, Large returns 24
			// and Xlarge returns 36.
			switch (AppTheme)
				{
				case Themes.Small:
					return (int)SmallTextSize;

				case Themes.Normal:
					return (float)((int)SmallTextSize * 1.25);

				case Themes.Large:
					return (float)((int)SmallTextSize * 1.50);

				case Themes.Xlarge:
					return (float)((int)SmallTextSize * 2.25);
				}

			return (int)SmallTextSize;
			}

		public static float GetTextSizeFactor()
			{
			switch (AppTheme)
				{
				case Themes.Small:
					return 1.0F;

				case Themes.Normal:
					return 1.25F;

				case Themes.Large:
					return 1.50F;

				case Themes.Xlarge:
					return 2.25F;
				}

			return 1.0F;
			}

		static object FindSetterValue(View Control, string SetterName)
			{
			// Only the setters listed in the control's own Style are searched, and the first whose
			// property name matches wins.
			foreach (Setter Item in Control.Style.Setters)
				{
				if (Item.Property.PropertyName == SetterName)
					return Item.Value;
				}

			return null;
			}

		static float GetFontSize(View Control)
			{
			// Convert.ToSingle(null) is 0, so a style without a FontSize setter yields 0, and text
			// scaled from it has size 0.
			return Convert.ToSingle(FindSetterValue(Control, "FontSize"));
			}

		//------------------
		// Text Functions
		//------------------

		public static void SetText(View Control)
			{
			SetText(Control, "");
			}

		public static void SetText(View Control, string Text)
			{
			SetText(Control, Text, 100);
			}

		public static void SetText(View Control, string Text, int RowWidthPercent)
			{
			// Dividing by 100.0 keeps the fraction: a width of 360 at 50 percent gives a request
			// of 180, where 50 / 100 in integers would give 0.
			int WidthRequest = (int)(AppBase.ScreenSize.Width * (RowWidthPercent / 100.0));

			// The type must match exactly, so an instance of a class derived from Label or Button
			// is left untouched.
			if (Control.GetType() == typeof(Label))
				SetText((Label)Control, Text, (float)WidthRequest);

			else if (Control.GetType() == typeof(Button))
				SetText((Button)Control, Text, (float)WidthRequest);
			}

		static void SetText(Label Control, string Text, float WidthRequest)
			{
			Control.Text = Text;
			// The size is taken from the style's setter each time, not from the current FontSize,
			// so repeated calls do not compound the factor.
			Control.FontSize = GetFontSize(Control) * ControlsBase.GetTextSizeFactor();
			Control.WidthRequest = WidthRequest;
			}

		static void SetText(Button Control, string Text, float WidthRequest)
			{
			Control.Text = Text;
			Control.FontSize = GetFontSize(Control) * ControlsBase.GetTextSizeFactor();
			Control.WidthRequest = WidthRequest;
			Control.HeightRequest = ButtonHeight * 1.1;
			}

		//------------------
		// Row Functions
		//------------------

		public static void SetRowHeader(Label Control, string Text, TextSizes TextSize)
			{
			SetRowHeader(Control, Text, TextSize, 50);
			}

		public static void SetRowHeader(Label Control, string Text, TextSizes TextSize, int RowTitleWidthPercent)
			{
			// Overwrites the shared RowTitleWidth, which later SetRowTitle, SetRowLink and
			// SetRowData calls that pass no width then use; the default is 50 percent.
			RowTitleWidth = (int)(AppBase.ScreenSize.Width * (RowTitleWidthPercent / 100.0));

			SetControl(Control, Text, TextSize);
			Control.Style = (Style)AppBase.Application.Resources[HeaderStyle];
			}

		public static void SetRowTitle(Label Control, string Text, TextSizes TextSize, int RowTitleWidthPercent)
			{
			RowTitleWidth = (int)(AppBase.ScreenSize.Width * (RowTitleWidthPercent / 100.0));
			SetRowTitle(Control, Text, TextSize);
			}

		public static void SetRowTitle(Label Control, string Text, TextSizes TextSize)
			{
			SetControl(Control, Text, TextSize);
			Control.WidthRequest = RowTitleWidth;
			Control.Style = (Style)AppBase.Application.Resources[RowTitleStyle];
			}

		public static void SetRowText(Label Control, TextSizes TextSize, int RowTextWidthPercent)
			{
			int DataWidth = (int)(AppBase.ScreenSize.Width * (RowTextWidthPercent / 100.0));
			Control.WidthRequest = DataWidth;
			SetRowText(Control, TextSize);
			}
			
		public static void SetRowText(Label Control, TextSizes TextSize)
			{
			SetControl(Control, "", TextSize);
			Control.Style = (Style)AppBase.Application.Resources[RowTextStyle];
			}

		public static void SetRowData(Label Control, string Text, TextSizes TextSize)
			{
			// RowTitleWidth is a width in units, so it is turned into a percentage of the screen
			// width before it is passed on.
			SetRowData(Control, Text, TextSize, (int)(RowTitleWidth * 100.0 / AppBase.ScreenSize.Width));
			}

		public static void SetRowData(Label Control, string Text, TextSizes TextSize, int RowDataWidthPercent)
			{
			// A percent from the three-argument form arrives truncated: RowTitleWidth 100 on a
			// 360-wide screen gives (int)27.7 = 27 percent, and here (int)(360 * 0.27) = 97, a
			// little less than 100.
			int DataWidth = (int)(AppBase.ScreenSize.Width * (RowDataWidthPercent / 100.0));

			SetControl(Control, Text, TextSize);
			Control.WidthRequest = DataWidth;
			Control.Style = (Style)AppBase.Application.Resources[RowDataStyle];
			}

		public static void SetRowLink(Label Control, TextSizes TextSize)
			{
			SetControl(Control, "", TextSize);
			Control.WidthRequest = RowTitleWidth;
			Control.Style = (Style)AppBase.Application.Resources[RowLinkStyle];
			}

		public static void SetRowHint(Label Control, string Text, TextSizes TextSize)
			{
			SetControl(Control, Text, TextSize);
			Control.Style = (Style)AppBase.Application.Resources[RowHintStyle];
			}

		public static void SetRowEntry(Entry Control, string Text)
			{
			SetRowEntry(Control, Text, Keyboard.Create(KeyboardFlags.None));
			}

		public static void SetRowEntry(Entry Control, string Text, Keyboard EntryKeyboard)
			{
			// The passed text becomes the placeholder, and any text already in the entry is
			// cleared; SetRowEditor instead puts its text into the editor itself.
			Control.Text = "";
			Control.Keyboard = EntryKeyboard;
			Control.Placeholder = Text;
			Control.Style = (Style)AppBase.Application.Resources[EntryEditorStyle];
			}

		public static void SetRowEditor(Editor Control, string Text)
			{
			Control.Text = Text;
			Control.Style = (Style)AppBase.Application.Resources[EntryEditorStyle];
			}

		public static void SetButton(Button Control, string Text, ButtonColors ButtonColor)
			{
			SetButton(Control, Text, ButtonColor, 45);
			}

		public static void SetButton(Button Control, string Text, ButtonColors ButtonColor, int ButtonWidthPercent)
			{
			Control.Text = Text;
			Control.FontSize = GetTextSize(TextSizes.TextButton);
			Control.WidthRequest = (int)(AppBase.ScreenSize.Width * (ButtonWidthPercent / 100.0));
			Control.HeightRequest = ButtonHeight * 1.1;

			string ColorText = "";
			// Any ButtonColors value other than these three leaves ColorText empty, so the plain
			// ButtonStyle key is used.
			switch (ButtonColor)
				{
				case ButtonColors.Red:
					ColorText = "Red";
					break;
				case ButtonColors.Green:
					ColorText = "Green";
					break;
				case ButtonColors.Blue:
					ColorText = "Blue";
					break;
				}

			Control.Style = (Style)AppBase.Application.Resources[ColorText + ButtonStyle];
			}

		public static CheckBox GetCheckBoxLeft(StackLayout Layout, string Title, string Text, TextSizes TextSize)
			{
			return GetCheckBox(Layout, Title, Text, TextSize, false, "");
			}

		public static CheckBox GetCheckBoxRight(StackLayout Layout, string Title, string Text, TextSizes TextSize)
			{
			return GetCheckBox(Layout, Title, Text, TextSize, true, "");
			}

		public static CheckBox GetCheckBoxRowText(StackLayout Layout, string Title, TextSizes TextSize)
			{
			return GetCheckBox(Layout, Title, "", TextSize, false, RowTitleStyle);
			}

		static CheckBox GetCheckBox(StackLayout Layout, string Title, string Text, TextSizes TextSize, bool CheckOnRight, string TitleStyle)
			{
			CheckBox Check;
			bool IgnoreText = false;

			// If either part is empty, the separate text line is dropped and CheckBox builds the
			// box without it.
			if (Title == "" || Text == "")
				IgnoreText = true;

			if (TitleStyle == "")
				Check = new CheckBox(Layout, CheckOnRight, IgnoreText);
			else
				Check = new CheckBox(Layout, CheckOnRight, IgnoreText, TitleStyle);

			// With no title, Text becomes the title at the reduced size: Title "" and Text "Show
			// units" give the title "Show units" at 0.85 of the theme size.
			if (Title == "")
				{
				Check.CheckTitle.Text = Text;
				Check.CheckTitle.FontSize = (int)(GetTextSize(TextSize) * TitleTextFactor);
				}

			else
				{
				Check.CheckTitle.Text = Title;
				Check.CheckTitle.FontSize = GetTextSize(TextSize);
				if (TitleStyle == "")
					Check.CheckTitle.FontAttributes = FontAttributes.Bold;

				if (Text != "")
					{
					Check.CheckText.Text = Text;
					Check.CheckText.FontSize = (int)(GetTextSize(TextSize) * TitleTextFactor);
					}
				}

			// A new CheckBox is enabled, so this takes effect and makes the unchecked image
			// visible; before it, both images were hidden.
			Check.IsChecked = false;
			return Check;
			}

		public static PageLink GetPageLink(StackLayout Layout, string Title, string Text, TextSizes TextSize)
			{
			PageLink Link = new PageLink(Layout);

			Link.Title.Text = Title;
			Link.Title.FontSize = GetTextSize(TextSize);
			Link.Title.FontAttributes = FontAttributes.Bold;
			Link.Text.Text = Text;
			// The description is truncated to int after scaling and the title is not: at 24 points
			// the title stays 24 and the text becomes (int)20.4 = 20.
			Link.Text.FontSize = (int)(GetTextSize(TextSize) * TitleTextFactor);

			return Link;
			}

		// --------------------------
		// SET SWITCH AND CONTROLS
		// --------------------------

		public static void SetControl(Label Control, string Text, TextSizes TextSize)
			{
			Control.Text = Text;
			Control.FontSize = GetTextSize(TextSize);
			}

		// -------------------------
		// MISCELLANEOUS CONTROLS
		// -------------------------

		public static void SetTextColor(int Value, Label Control)
			{
			SetTextColor((float)Value, Control);
			}

		public static void SetTextColor(float Value, Label Control)
			{
			// Only negative values count as not available: -1 is coloured DataColor.NA, while 0
			// and above use DataColor.Ok.
			if (Value < 0)
				Control.TextColor = DataColor.NA;
			else
				Control.TextColor = DataColor.Ok;
			} 

		public static void SetSwitchStateColor(Label Control)
			{
			// Compares the label text with the text form of SwitchState.On and of SwitchState.Off;
			// any other text, including empty, gets the NA colour.
			if (Control.Text == Convert.ToString(SwitchState.On))
				Control.TextColor = DataColor.Ok;

			else if (Control.Text == Convert.ToString(SwitchState.Off))
				Control.TextColor = DataColor.Warn;

			else
				Control.TextColor = DataColor.NA;
			}

		//-------------------------------------------------------------
		// Title Setup
		//-------------------------------------------------------------

		public static void ShowTitle(ContentPage AppContentPage, App.Pages AppPage)
			{
			// Already setup, so just exit
			if (AppContentPage.Title != null)
				return;

			Controls.GetTitleName(AppPage, ref TitleName, ref PageIcon);

			ToolbarItem TitleIcon = new ToolbarItem()
				{
				Icon = (FileImageSource)PageIcon,
				Order = ToolbarItemOrder.Primary
				};

			if (TitleName != "")
				TitleName = " - " + TitleName;

			AppContentPage.Title = AppData.Title + TitleName;

			if (!AppContentPage.ToolbarItems.Contains(TitleIcon))
				AppContentPage.ToolbarItems.Add(TitleIcon);
			}
		}
	}
