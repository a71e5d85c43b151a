/*
 * Builds the colour-settings page entirely in code, with no markup. InitializeComponent lays out a
 * header of labels, a scrolling area for ColorPickerLayouts, and a second scrolling list of 36
 * tappable colour rows grouped under seven section titles. Below that sit a footer with three
 * AppButtons and a NavigationBar. AddTitle and AddColorRow do the repeated wiring: each row gets
 * its own tap handler, and the returned row is stored in the matching Layout field. Every field is
 * assigned only inside InitializeComponent, so it must run before anything reads them; no label
 * text or colour is set here.
 */
using System;
using Xamarin.Forms;

namespace FennoVan
{
	public partial class AppColors : AsyncSettingsPage
	{
		// Built by InitializeComponent. Each colour row is a Layout with three Labels: the item's
		// Text, the colour's Name and a Color swatch.
		private Label PageTitle, DayNight, ColorText, ColorTitle, TextTitle, DataTitle, ListItemTitle, Button1Title, Button2Title, Button3Title;
		/// <summary>
		/// Created empty and used as the content of PickerScrollView; nothing in this code adds
		/// children to it.
		/// </summary>
		private StackLayout ColorPickerLayouts;
		private ScrollView PickerScrollView, ColorsScrollView;
		private AppButton DayNightButton, ApplyButton, ResetButton;
		private NavigationBar NavLayout;
		private Label PageForegroundText, PageForegroundName, PageForegroundColor;
		private Label PageBackgroundText, PageBackgroundName, PageBackgroundColor;
		private Label PageButtonText, PageButtonName, PageButtonColor;
		private Label ProgressBarText, ProgressBarName, ProgressBarColor;
		private Label ButtonBorderText, ButtonBorderName, ButtonBorderColor;
		private Label LineSeparatorText, LineSeparatorName, LineSeparatorColor;
		private Label RowHeaderText, RowHeaderName, RowHeaderColor;
		private Label TextTitleText, TextTitleName, TextTitleColor;
		private Label TextDataText, TextDataName, TextDataColor;
		private Label TextInfoText, TextInfoName, TextInfoColor;
		private Label EditForegroundText, EditForegroundName, EditForegroundColor;
		private Label EditBackgroundText, EditBackgroundName, EditBackgroundColor;
		private Label TextHintText, TextHintName, TextHintColor;
		private Label TextHiliteText, TextHiliteName, TextHiliteColor;
		private Label TextLinkText, TextLinkName, TextLinkColor;
		private Label DataOkText, DataOkName, DataOkColor;
		private Label DataNAText, DataNAName, DataNAColor;
		private Label DataWarningText, DataWarningName, DataWarningColor;
		private Label DataCriticalText, DataCriticalName, DataCriticalColor;
		private Label ListItemInDashText, ListItemInDashName, ListItemInDashColor;
		private Label ListItemNotInDashText, ListItemNotInDashName, ListItemNotInDashColor;
		private Label ListItemReorderText, ListItemReorderName, ListItemReorderColor;
		private Label ListItemSelectedText, ListItemSelectedName, ListItemSelectedColor;
		private Label ListItemBorderText, ListItemBorderName, ListItemBorderColor;
		private Label BlueButtonEnabledBackgroundText, BlueButtonEnabledBackgroundName, BlueButtonEnabledBackgroundColor;
		private Label BlueButtonEnabledTextText, BlueButtonEnabledTextName, BlueButtonEnabledTextColor;
		private Label BlueButtonDisabledBackgroundText, BlueButtonDisabledBackgroundName, BlueButtonDisabledBackgroundColor;
		private Label BlueButtonDisabledTextText, BlueButtonDisabledTextName, BlueButtonDisabledTextColor;
		private Label GreenButtonEnabledBackgroundText, GreenButtonEnabledBackgroundName, GreenButtonEnabledBackgroundColor;
		private Label GreenButtonEnabledTextText, GreenButtonEnabledTextName, GreenButtonEnabledTextColor;
		private Label GreenButtonDisabledBackgroundText, GreenButtonDisabledBackgroundName, GreenButtonDisabledBackgroundColor;
		private Label GreenButtonDisabledTextText, GreenButtonDisabledTextName, GreenButtonDisabledTextColor;
		private Label RedButtonEnabledBackgroundText, RedButtonEnabledBackgroundName, RedButtonEnabledBackgroundColor;
		private Label RedButtonEnabledTextText, RedButtonEnabledTextName, RedButtonEnabledTextColor;
		private Label RedButtonDisabledBackgroundText, RedButtonDisabledBackgroundName, RedButtonDisabledBackgroundColor;
		private Label RedButtonDisabledTextText, RedButtonDisabledTextName, RedButtonDisabledTextColor;
		private StackLayout PageForegroundLayout, PageBackgroundLayout, PageButtonLayout, ProgressBarLayout;
		private StackLayout ButtonBorderLayout, LineSeparatorLayout, RowHeaderLayout, TextTitleLayout;
		private StackLayout TextDataLayout, TextInfoLayout, EditForegroundLayout, EditBackgroundLayout;
		private StackLayout TextHintLayout, TextHiliteLayout, TextLinkLayout, DataOkLayout;
		private StackLayout DataNALayout, DataWarningLayout, DataCriticalLayout, ListItemInDashLayout;
		private StackLayout ListItemNotInDashLayout, ListItemReorderLayout, ListItemSelectedLayout, ListItemBorderLayout;
		private StackLayout BlueButtonEnabledBackgroundLayout, BlueButtonEnabledTextLayout, BlueButtonDisabledBackgroundLayout, BlueButtonDisabledTextLayout;
		private StackLayout GreenButtonEnabledBackgroundLayout, GreenButtonEnabledTextLayout, GreenButtonDisabledBackgroundLayout, GreenButtonDisabledTextLayout;
		private StackLayout RedButtonEnabledBackgroundLayout, RedButtonEnabledTextLayout, RedButtonDisabledBackgroundLayout, RedButtonDisabledTextLayout;

		/// <summary>
		/// Children are appended in call order, so the on-screen order matches the code order.
		/// Moving an AddColorRow call moves that row under a different section title. The footer
		/// uses EndAndExpand to sit below the header, and the three button widths add up to 65
		/// percent (25 + 20 + 20). Content is assigned last, after the whole tree is built.
		/// </summary>
		private void InitializeComponent()
		{
			var header = new StackLayout
			{
				Orientation = StackOrientation.Vertical,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Padding = new Thickness(5, 5, 5, 0)
			};

			PageTitle = new Label();
			var pageTitleLayout = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.Center
			};
			pageTitleLayout.Children.Add(PageTitle);
			header.Children.Add(pageTitleLayout);

			DayNight = new Label();
			var dayNightLayout = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.CenterAndExpand
			};
			dayNightLayout.Children.Add(DayNight);
			header.Children.Add(dayNightLayout);

			header.Children.Add(new LineSeparator());

			ColorText = new Label();
			var colorTextLayout = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.Center,
				Padding = new Thickness(0, 0, 0, 20)
			};
			colorTextLayout.Children.Add(ColorText);
			header.Children.Add(colorTextLayout);

			ColorPickerLayouts = new StackLayout
			{
				HorizontalOptions = LayoutOptions.Center
			};
			PickerScrollView = new ScrollView
			{
				Orientation = ScrollOrientation.Vertical,
				VerticalOptions = LayoutOptions.FillAndExpand,
				IsClippedToBounds = true,
				Content = ColorPickerLayouts
			};
			header.Children.Add(PickerScrollView);

			header.Children.Add(new LineSeparator());

			var colors = new StackLayout
			{
				Orientation = StackOrientation.Vertical,
				VerticalOptions = LayoutOptions.Fill
			};

			ColorTitle = new Label();
			AddTitle(colors, ColorTitle);

			PageForegroundText = new Label();
			PageForegroundName = new Label();
			PageForegroundColor = new Label();
			PageForegroundLayout = AddColorRow(colors, PageForeground_Clicked, PageForegroundText, PageForegroundName, PageForegroundColor);

			PageBackgroundText = new Label();
			PageBackgroundName = new Label();
			PageBackgroundColor = new Label();
			PageBackgroundLayout = AddColorRow(colors, PageBackground_Clicked, PageBackgroundText, PageBackgroundName, PageBackgroundColor);

			PageButtonText = new Label();
			PageButtonName = new Label();
			PageButtonColor = new Label();
			PageButtonLayout = AddColorRow(colors, PageButton_Clicked, PageButtonText, PageButtonName, PageButtonColor);

			ProgressBarText = new Label();
			ProgressBarName = new Label();
			ProgressBarColor = new Label();
			ProgressBarLayout = AddColorRow(colors, ProgressBar_Clicked, ProgressBarText, ProgressBarName, ProgressBarColor);

			ButtonBorderText = new Label();
			ButtonBorderName = new Label();
			ButtonBorderColor = new Label();
			ButtonBorderLayout = AddColorRow(colors, ButtonBorder_Clicked, ButtonBorderText, ButtonBorderName, ButtonBorderColor);

			LineSeparatorText = new Label();
			LineSeparatorName = new Label();
			LineSeparatorColor = new Label();
			LineSeparatorLayout = AddColorRow(colors, LineSeparator_Clicked, LineSeparatorText, LineSeparatorName, LineSeparatorColor);

			TextTitle = new Label();
			AddTitle(colors, TextTitle);

			RowHeaderText = new Label();
			RowHeaderName = new Label();
			RowHeaderColor = new Label();
			RowHeaderLayout = AddColorRow(colors, RowHeader_Clicked, RowHeaderText, RowHeaderName, RowHeaderColor);

			TextTitleText = new Label();
			TextTitleName = new Label();
			TextTitleColor = new Label();
			TextTitleLayout = AddColorRow(colors, TextTitle_Clicked, TextTitleText, TextTitleName, TextTitleColor);

			TextDataText = new Label();
			TextDataName = new Label();
			TextDataColor = new Label();
			TextDataLayout = AddColorRow(colors, TextData_Clicked, TextDataText, TextDataName, TextDataColor);

			TextInfoText = new Label();
			TextInfoName = new Label();
			TextInfoColor = new Label();
			TextInfoLayout = AddColorRow(colors, TextInfo_Clicked, TextInfoText, TextInfoName, TextInfoColor);

			EditForegroundText = new Label();
			EditForegroundName = new Label();
			EditForegroundColor = new Label();
			EditForegroundLayout = AddColorRow(colors, EditForeground_Clicked, EditForegroundText, EditForegroundName, EditForegroundColor);

			EditBackgroundText = new Label();
			EditBackgroundName = new Label();
			EditBackgroundColor = new Label();
			EditBackgroundLayout = AddColorRow(colors, EditBackground_Clicked, EditBackgroundText, EditBackgroundName, EditBackgroundColor);

			TextHintText = new Label();
			TextHintName = new Label();
			TextHintColor = new Label();
			TextHintLayout = AddColorRow(colors, TextHint_Clicked, TextHintText, TextHintName, TextHintColor);

			TextHiliteText = new Label();
			TextHiliteName = new Label();
			TextHiliteColor = new Label();
			TextHiliteLayout = AddColorRow(colors, TextHilite_Clicked, TextHiliteText, TextHiliteName, TextHiliteColor);

			TextLinkText = new Label();
			TextLinkName = new Label();
			TextLinkColor = new Label();
			TextLinkLayout = AddColorRow(colors, TextLink_Clicked, TextLinkText, TextLinkName, TextLinkColor);

			DataTitle = new Label();
			AddTitle(colors, DataTitle);

			DataOkText = new Label();
			DataOkName = new Label();
			DataOkColor = new Label();
			DataOkLayout = AddColorRow(colors, DataOk_Clicked, DataOkText, DataOkName, DataOkColor);

			DataNAText = new Label();
			DataNAName = new Label();
			DataNAColor = new Label();
			DataNALayout = AddColorRow(colors, DataNA_Clicked, DataNAText, DataNAName, DataNAColor);

			DataWarningText = new Label();
			DataWarningName = new Label();
			DataWarningColor = new Label();
			DataWarningLayout = AddColorRow(colors, DataWarning_Clicked, DataWarningText, DataWarningName, DataWarningColor);

			DataCriticalText = new Label();
			DataCriticalName = new Label();
			DataCriticalColor = new Label();
			DataCriticalLayout = AddColorRow(colors, DataCritical_Clicked, DataCriticalText, DataCriticalName, DataCriticalColor);

			ListItemTitle = new Label();
			AddTitle(colors, ListItemTitle);

			ListItemInDashText = new Label();
			ListItemInDashName = new Label();
			ListItemInDashColor = new Label();
			ListItemInDashLayout = AddColorRow(colors, ListItemInDash_Clicked, ListItemInDashText, ListItemInDashName, ListItemInDashColor);

			ListItemNotInDashText = new Label();
			ListItemNotInDashName = new Label();
			ListItemNotInDashColor = new Label();
			ListItemNotInDashLayout = AddColorRow(colors, ListItemNotInDash_Clicked, ListItemNotInDashText, ListItemNotInDashName, ListItemNotInDashColor);

			ListItemReorderText = new Label();
			ListItemReorderName = new Label();
			ListItemReorderColor = new Label();
			ListItemReorderLayout = AddColorRow(colors, ListItemReorder_Clicked, ListItemReorderText, ListItemReorderName, ListItemReorderColor);

			ListItemSelectedText = new Label();
			ListItemSelectedName = new Label();
			ListItemSelectedColor = new Label();
			ListItemSelectedLayout = AddColorRow(colors, ListItemSelected_Clicked, ListItemSelectedText, ListItemSelectedName, ListItemSelectedColor);

			ListItemBorderText = new Label();
			ListItemBorderName = new Label();
			ListItemBorderColor = new Label();
			ListItemBorderLayout = AddColorRow(colors, ListItemBorder_Clicked, ListItemBorderText, ListItemBorderName, ListItemBorderColor);

			Button1Title = new Label();
			AddTitle(colors, Button1Title);

			BlueButtonEnabledBackgroundText = new Label();
			BlueButtonEnabledBackgroundName = new Label();
			BlueButtonEnabledBackgroundColor = new Label();
			BlueButtonEnabledBackgroundLayout = AddColorRow(colors, BlueButtonEnabledBackground_Clicked, BlueButtonEnabledBackgroundText, BlueButtonEnabledBackgroundName, BlueButtonEnabledBackgroundColor);

			BlueButtonEnabledTextText = new Label();
			BlueButtonEnabledTextName = new Label();
			BlueButtonEnabledTextColor = new Label();
			BlueButtonEnabledTextLayout = AddColorRow(colors, BlueButtonEnabledText_Clicked, BlueButtonEnabledTextText, BlueButtonEnabledTextName, BlueButtonEnabledTextColor);

			BlueButtonDisabledBackgroundText = new Label();
			BlueButtonDisabledBackgroundName = new Label();
			BlueButtonDisabledBackgroundColor = new Label();
			BlueButtonDisabledBackgroundLayout = AddColorRow(colors, BlueButtonDisabledBackground_Clicked, BlueButtonDisabledBackgroundText, BlueButtonDisabledBackgroundName, BlueButtonDisabledBackgroundColor);

			BlueButtonDisabledTextText = new Label();
			BlueButtonDisabledTextName = new Label();
			BlueButtonDisabledTextColor = new Label();
			BlueButtonDisabledTextLayout = AddColorRow(colors, BlueButtonDisabledText_Clicked, BlueButtonDisabledTextText, BlueButtonDisabledTextName, BlueButtonDisabledTextColor);

			Button2Title = new Label();
			AddTitle(colors, Button2Title);

			GreenButtonEnabledBackgroundText = new Label();
			GreenButtonEnabledBackgroundName = new Label();
			GreenButtonEnabledBackgroundColor = new Label();
			GreenButtonEnabledBackgroundLayout = AddColorRow(colors, GreenButtonEnabledBackground_Clicked, GreenButtonEnabledBackgroundText, GreenButtonEnabledBackgroundName, GreenButtonEnabledBackgroundColor);

			GreenButtonEnabledTextText = new Label();
			GreenButtonEnabledTextName = new Label();
			GreenButtonEnabledTextColor = new Label();
			GreenButtonEnabledTextLayout = AddColorRow(colors, GreenButtonEnabledText_Clicked, GreenButtonEnabledTextText, GreenButtonEnabledTextName, GreenButtonEnabledTextColor);

			GreenButtonDisabledBackgroundText = new Label();
			GreenButtonDisabledBackgroundName = new Label();
			GreenButtonDisabledBackgroundColor = new Label();
			GreenButtonDisabledBackgroundLayout = AddColorRow(colors, GreenButtonDisabledBackground_Clicked, GreenButtonDisabledBackgroundText, GreenButtonDisabledBackgroundName, GreenButtonDisabledBackgroundColor);

			GreenButtonDisabledTextText = new Label();
			GreenButtonDisabledTextName = new Label();
			GreenButtonDisabledTextColor = new Label();
			GreenButtonDisabledTextLayout = AddColorRow(colors, GreenButtonDisabledText_Clicked, GreenButtonDisabledTextText, GreenButtonDisabledTextName, GreenButtonDisabledTextColor);

			Button3Title = new Label();
			AddTitle(colors, Button3Title);

			RedButtonEnabledBackgroundText = new Label();
			RedButtonEnabledBackgroundName = new Label();
			RedButtonEnabledBackgroundColor = new Label();
			RedButtonEnabledBackgroundLayout = AddColorRow(colors, RedButtonEnabledBackground_Clicked, RedButtonEnabledBackgroundText, RedButtonEnabledBackgroundName, RedButtonEnabledBackgroundColor);

			RedButtonEnabledTextText = new Label();
			RedButtonEnabledTextName = new Label();
			RedButtonEnabledTextColor = new Label();
			RedButtonEnabledTextLayout = AddColorRow(colors, RedButtonEnabledText_Clicked, RedButtonEnabledTextText, RedButtonEnabledTextName, RedButtonEnabledTextColor);

			RedButtonDisabledBackgroundText = new Label();
			RedButtonDisabledBackgroundName = new Label();
			RedButtonDisabledBackgroundColor = new Label();
			RedButtonDisabledBackgroundLayout = AddColorRow(colors, RedButtonDisabledBackground_Clicked, RedButtonDisabledBackgroundText, RedButtonDisabledBackgroundName, RedButtonDisabledBackgroundColor);

			RedButtonDisabledTextText = new Label();
			RedButtonDisabledTextName = new Label();
			RedButtonDisabledTextColor = new Label();
			RedButtonDisabledTextLayout = AddColorRow(colors, RedButtonDisabledText_Clicked, RedButtonDisabledTextText, RedButtonDisabledTextName, RedButtonDisabledTextColor);

			colors.Children.Add(new LineSeparator());

			ColorsScrollView = new ScrollView
			{
				Orientation = ScrollOrientation.Vertical,
				VerticalOptions = LayoutOptions.FillAndExpand,
				IsClippedToBounds = true,
				Content = colors
			};
			header.Children.Add(ColorsScrollView);

			var page = new StackLayout
			{
				Orientation = StackOrientation.Vertical,
				VerticalOptions = LayoutOptions.FillAndExpand
			};
			page.Children.Add(header);

			var footer = new StackLayout
			{
				Orientation = StackOrientation.Vertical,
				VerticalOptions = LayoutOptions.EndAndExpand
			};
			footer.Children.Add(new LineSeparator());

			var buttons = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.CenterAndExpand
			};

			DayNightButton = new AppButton();
			DayNightButton.Color = ButtonColors.Blue;
			DayNightButton.WidthPercent = 25;
			DayNightButton.Clicked += DayNightButton_Clicked;
			buttons.Children.Add(DayNightButton);

			ApplyButton = new AppButton();
			ApplyButton.Color = ButtonColors.Green;
			ApplyButton.WidthPercent = 20;
			ApplyButton.Clicked += ApplyButton_Clicked;
			buttons.Children.Add(ApplyButton);

			ResetButton = new AppButton();
			ResetButton.Color = ButtonColors.Red;
			ResetButton.WidthPercent = 20;
			ResetButton.Clicked += ResetButton_Clicked;
			buttons.Children.Add(ResetButton);

			footer.Children.Add(buttons);

			NavLayout = new NavigationBar();
			footer.Children.Add(NavLayout);

			page.Children.Add(footer);

			Content = page;
		}

		/// <summary>
		/// Wraps the title in its own horizontal StackLayout centred with CenterAndExpand, so the
		/// heading centres across the colours list rather than hugging the left edge like the rows.
		/// </summary>
		private static void AddTitle(StackLayout parent, Label title)
		{
			var layout = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.CenterAndExpand
			};
			layout.Children.Add(title);
			parent.Children.Add(layout);
		}

		/// <summary>
		/// Returns the row so the caller can keep it in a Layout field; the three labels are placed
		/// in Text, Name, Color order.
		/// </summary>
		private static StackLayout AddColorRow(StackLayout parent, EventHandler tapped, Label text, Label name, Label color)
		{
			// One recognizer per row, so each row raises only the handler passed for it.
			var tap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
			tap.Tapped += tapped;

			var row = new StackLayout
			{
				Orientation = StackOrientation.Horizontal
			};
			// The recognizer is attached to the row StackLayout rather than to any single label.
			row.GestureRecognizers.Add(tap);
			row.Children.Add(text);
			row.Children.Add(name);
			row.Children.Add(color);

			// Appending here, rather than in the caller, is what makes call order decide the row's
			// position in the list.
			parent.Children.Add(row);
			return row;
		}
	}
}
