/*
 * Lets the user pick a named colour for each item of the app's day or night colour scheme using
 * two linked lists, an item list and a colour picker list. Clicking an item row highlights it,
 * shows its heading and current colour name, then highlights and scrolls to that colour in the
 * picker list. Clicking a picker row highlights it and, once an item is selected, stores that
 * colour name for the item in the active scheme and refreshes the item row. PreviousAppColorLayout
 * and PreviousPickerLayout each track the one highlighted row of their list, so every new click
 * first restores the old row's background. Follow-up work is queued with
 * MainThread.BeginInvokeOnMainThread, so it runs after the click handler returns.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace FennoVan {
  public partial class AppColors : AsyncSettingsPage {
    /// <summary>
    /// Enum value of the item row being edited; ColorPicker_Clicked(string) uses it as the target
    /// of AppColor.SetColorName.
    /// </summary>
    private AppColor.Colors SelectedAppColor;
    /// <summary>
    /// The currently highlighted item row, or null when none is selected; while it is null, clicks
    /// in the picker list store nothing.
    /// </summary>
    private StackLayout PreviousAppColorLayout;
    /// <summary>
    /// Set by ColorPicker_Clicked(sender) to the enum value obtained by casting the clicked colour
    /// name's index.
    /// </summary>
    private AppColor.Colors SelectedPicker;
    /// <summary>
    /// The currently highlighted picker row, reset to an unhighlighted background before another
    /// row is highlighted.
    /// </summary>
    private StackLayout PreviousPickerLayout;
    /// <summary>
    /// Scratch value holding the item's stored colour name from the day or night half of the
    /// scheme, chosen just before each call to AppColors_Clicked.
    /// </summary>
    private string DayNight_AppColor;

    /// <summary>
    /// Every item handler follows one pattern: it reads this item's stored colour name from
    /// App.Colors.Data, using the Day_ or Night_ field as IsDayColors selects, and passes the
    /// heading prefix, the item's row, its enum value and that name to AppColors_Clicked.
    /// </summary>
    private void RowHeader_Clicked(object sender, EventArgs e) {
      if (IsDayColors == true) DayNight_AppColor = App.Colors.Data.Day_RowHeader;
      else DayNight_AppColor = App.Colors.Data.Night_RowHeader;
      AppColors_Clicked(Language.Base.CustomColors_TextTitle, RowHeaderLayout,AppColor.Colors.RowHeader, DayNight_AppColor);  
    }

    private void TextTitle_Clicked(object sender, EventArgs e) {
      if (IsDayColors == true) DayNight_AppColor = App.Colors.Data.Day_TextTitle;
      else DayNight_AppColor = App.Colors.Data.Night_TextTitle;
      AppColors_Clicked(Language.Base.CustomColors_TextTitle, TextTitleLayout, AppColor.Colors.TextTitle, DayNight_AppColor);  
    }

    private void TextData_Clicked(object sender, EventArgs e) {
      if (IsDayColors == true) DayNight_AppColor = App.Colors.Data.Day_TextData;
      else DayNight_AppColor = App.Colors.Data.Night_TextData;
      AppColors_Clicked(Language.Base.CustomColors_TextTitle, TextDataLayout, AppColor.Colors.TextData, DayNight_AppColor);
    }

    private void TextInfo_Clicked(object sender, EventArgs e) {
      if (IsDayColors == true) DayNight_AppColor = App.Colors.Data.Day_TextInfo;
      else DayNight_AppColor = App.Colors.Data.Night_TextInfo;
      AppColors_Clicked(Language.Base.CustomColors_TextTitle, TextInfoLayout, AppColor.Colors.TextInfo, DayNight_AppColor);
    }

    private void TextLink_Clicked(object sender, EventArgs e) {
      if (IsDayColors == true) DayNight_AppColor = App.Colors.Data.Day_TextLink;
      else DayNight_AppColor = App.Colors.Data.Night_TextLink;
      AppColors_Clicked(Language.Base.CustomColors_TextTitle, TextLinkLayout,AppColor.Colors.TextLink, DayNight_AppColor);
    }

    private void TextHint_Clicked(object sender, EventArgs e) {
      if (IsDayColors == true) DayNight_AppColor = App.Colors.Data.Day_TextHint;
      else DayNight_AppColor = App.Colors.Data.Night_TextHint;
      AppColors_Clicked(Language.Base.CustomColors_TextTitle, TextHintLayout, AppColor.Colors.TextHint, DayNight_AppColor);
    }

    private void TextHilite_Clicked(object sender, EventArgs e) {
      if (IsDayColors == true) DayNight_AppColor = App.Colors.Data.Day_TextHilite;
      else DayNight_AppColor = App.Colors.Data.Night_TextHilite;
      AppColors_Clicked(Language.Base.CustomColors_TextTitle, TextHiliteLayout, AppColor.Colors.TextHilite, DayNight_AppColor);
    }

    private void EditForeground_Clicked(object sender, EventArgs e) {
      if (IsDayColors == true) DayNight_AppColor = App.Colors.Data.Day_EditForeground;
      else DayNight_AppColor = App.Colors.Data.Night_EditForeground;
      AppColors_Clicked(Language.Base.CustomColors_TextTitle, EditForegroundLayout, AppColor.Colors.EditForeground, DayNight_AppColor);
    }
    private void EditBackground_Clicked(object sender, EventArgs e) {
      if (IsDayColors == true) DayNight_AppColor = App.Colors.Data.Day_EditBackground;
      else DayNight_AppColor = App.Colors.Data.Night_EditBackground;
      AppColors_Clicked(Language.Base.CustomColors_TextTitle, EditBackgroundLayout,AppColor.Colors.EditBackground, DayNight_AppColor);
    }

    /// <summary>
    /// From here on the heading prefix is CustomColors_DataTitle; the blue, green and red button
    /// groups below use Button1Title, Button2Title and Button3Title in turn.
    /// </summary>
    private void DataOk_Clicked(object sender, EventArgs e) {
      if (IsDayColors == true) DayNight_AppColor = App.Colors.Data.Day_DataOk;
      else DayNight_AppColor = App.Colors.Data.Night_DataOk;
      AppColors_Clicked(Language.Base.CustomColors_DataTitle, DataOkLayout, AppColor.Colors.DataOk, DayNight_AppColor);
    }

    private void DataNA_Clicked(object sender, EventArgs e) {
      if (IsDayColors == true) DayNight_AppColor = App.Colors.Data.Day_DataNA;
      else DayNight_AppColor = App.Colors.Data.Night_DataNA;
      AppColors_Clicked(Language.Base.CustomColors_DataTitle, DataNALayout,AppColor.Colors.DataNA, DayNight_AppColor);
    }

    private void DataWarning_Clicked(object sender, EventArgs e) {
      if (IsDayColors == true) DayNight_AppColor = App.Colors.Data.Day_DataWarning;
      else DayNight_AppColor = App.Colors.Data.Night_DataWarning;
      AppColors_Clicked(Language.Base.CustomColors_DataTitle, DataWarningLayout,AppColor.Colors.DataWarning, DayNight_AppColor);
    }

    private void DataCritical_Clicked(object sender, EventArgs e) {
      if (IsDayColors == true) DayNight_AppColor = App.Colors.Data.Day_DataCritical;
      else DayNight_AppColor = App.Colors.Data.Night_DataCritical;
      AppColors_Clicked(Language.Base.CustomColors_DataTitle, DataCriticalLayout, AppColor.Colors.DataCritical, DayNight_AppColor);
    }

    private void BlueButtonEnabledText_Clicked(object sender, EventArgs e) {
      if (IsDayColors == true) DayNight_AppColor = App.Colors.Data.Day_BlueButtonEnabledText;
      else DayNight_AppColor = App.Colors.Data.Night_BlueButtonEnabledText;
      AppColors_Clicked(Language.Base.CustomColors_Button1Title, BlueButtonEnabledTextLayout, AppColor.Colors.BlueButtonEnabledText, DayNight_AppColor);
    }

    private void BlueButtonDisabledText_Clicked(object sender, EventArgs e) {
      if (IsDayColors == true) DayNight_AppColor = App.Colors.Data.Day_BlueButtonDisabledText;
      else DayNight_AppColor = App.Colors.Data.Night_BlueButtonDisabledText;
      AppColors_Clicked(Language.Base.CustomColors_Button1Title, BlueButtonDisabledTextLayout, AppColor.Colors.BlueButtonDisabledText, DayNight_AppColor);
    }

    private void BlueButtonEnabledBackground_Clicked(object sender, EventArgs e) {
      if (IsDayColors == true) DayNight_AppColor = App.Colors.Data.Day_BlueButtonEnabledBackground;
      else DayNight_AppColor = App.Colors.Data.Night_BlueButtonEnabledBackground;
      AppColors_Clicked(Language.Base.CustomColors_Button1Title, BlueButtonEnabledBackgroundLayout, AppColor.Colors.BlueButtonEnabledBackground, DayNight_AppColor);
    }

    private void BlueButtonDisabledBackground_Clicked(object sender, EventArgs e) {
      if (IsDayColors == true) DayNight_AppColor = App.Colors.Data.Day_BlueButtonDisabledBackground;
      else DayNight_AppColor = App.Colors.Data.Night_BlueButtonDisabledBackground;
      AppColors_Clicked(Language.Base.CustomColors_Button1Title, BlueButtonDisabledBackgroundLayout, AppColor.Colors.BlueButtonDisabledBackground, DayNight_AppColor);
    }

    private void GreenButtonEnabledText_Clicked(object sender, EventArgs e) {
      if (IsDayColors == true) DayNight_AppColor = App.Colors.Data.Day_GreenButtonEnabledText;
      else DayNight_AppColor = App.Colors.Data.Night_GreenButtonEnabledText;
      AppColors_Clicked(Language.Base.CustomColors_Button2Title, GreenButtonEnabledTextLayout, AppColor.Colors.GreenButtonEnabledText, DayNight_AppColor);
    }

    private void GreenButtonDisabledText_Clicked(object sender, EventArgs e) {
      if (IsDayColors == true) DayNight_AppColor = App.Colors.Data.Day_GreenButtonDisabledText;
      else DayNight_AppColor = App.Colors.Data.Night_GreenButtonDisabledText;
      AppColors_Clicked(Language.Base.CustomColors_Button2Title, GreenButtonDisabledTextLayout, AppColor.Colors.GreenButtonDisabledText, DayNight_AppColor);
    }

    private void GreenButtonEnabledBackground_Clicked(object sender, EventArgs e) {
      if (IsDayColors == true) DayNight_AppColor = App.Colors.Data.Day_GreenButtonEnabledBackground;
      else DayNight_AppColor = App.Colors.Data.Night_GreenButtonEnabledBackground;
      AppColors_Clicked(Language.Base.CustomColors_Button2Title, GreenButtonEnabledBackgroundLayout, AppColor.Colors.GreenButtonEnabledBackground, DayNight_AppColor);
    }

    private void GreenButtonDisabledBackground_Clicked(object sender, EventArgs e) {
      if (IsDayColors == true) DayNight_AppColor = App.Colors.Data.Day_GreenButtonDisabledBackground;
      else DayNight_AppColor = App.Colors.Data.Night_GreenButtonDisabledBackground;
      AppColors_Clicked(Language.Base.CustomColors_Button2Title, GreenButtonDisabledBackgroundLayout, AppColor.Colors.GreenButtonDisabledBackground, DayNight_AppColor);
    }

    private void RedButtonEnabledText_Clicked(object sender, EventArgs e) {
      if (IsDayColors == true) DayNight_AppColor = App.Colors.Data.Day_RedButtonEnabledText;
      else DayNight_AppColor = App.Colors.Data.Night_RedButtonEnabledText;
      AppColors_Clicked(Language.Base.CustomColors_Button3Title, RedButtonEnabledTextLayout, AppColor.Colors.RedButtonEnabledText, DayNight_AppColor);
    }

    private void RedButtonDisabledText_Clicked(object sender, EventArgs e) {
      if (IsDayColors == true) DayNight_AppColor = App.Colors.Data.Day_RedButtonDisabledText;
      else DayNight_AppColor = App.Colors.Data.Night_RedButtonDisabledText;
      AppColors_Clicked(Language.Base.CustomColors_Button3Title, RedButtonDisabledTextLayout, AppColor.Colors.RedButtonDisabledText, DayNight_AppColor);
    }

    private void RedButtonEnabledBackground_Clicked(object sender, EventArgs e) {
      if (IsDayColors == true) DayNight_AppColor = App.Colors.Data.Day_RedButtonEnabledBackground;
      else DayNight_AppColor = App.Colors.Data.Night_RedButtonEnabledBackground;
      AppColors_Clicked(Language.Base.CustomColors_Button3Title, RedButtonEnabledBackgroundLayout, AppColor.Colors.RedButtonEnabledBackground, DayNight_AppColor);
    }

    private void RedButtonDisabledBackground_Clicked(object sender, EventArgs e) {
      if (IsDayColors == true) DayNight_AppColor = App.Colors.Data.Day_RedButtonDisabledBackground;
      else DayNight_AppColor = App.Colors.Data.Night_RedButtonDisabledBackground;
      AppColors_Clicked(Language.Base.CustomColors_Button3Title, RedButtonDisabledBackgroundLayout, AppColor.Colors.RedButtonDisabledBackground, DayNight_AppColor);
    }

    /// <summary>
    /// Selects an item row: it stores the item's current colour name, moves the item highlight to
    /// ColorLayout, sets the heading, then queues the picker list update that reads
    /// SelectedColorName.
    /// </summary>
    private void AppColors_Clicked(String Title, StackLayout ColorLayout, AppColor.Colors Colors, String ColorName) {
      if (App.CurrentPage.ClassId != ClassId) return;  // prevents Double call
      SelectedColorName = ColorName;
      // Restores the old row first and records ColorLayout as the new selection, so only one item
      // row is highlighted at a time.
      ClearAppColorLayout(ColorLayout);
      // Item rows must hold Labels at children 0 and 1, and also at child 2 for
      // ColorPicker_Clicked(string); these casts throw for a row laid out any other way.
      Label label = (Label)ColorLayout.Children[0];
      Label sample = (Label)ColorLayout.Children[1];
      label.BackgroundColor = AppColor.TextHilite;
      sample.BackgroundColor = label.BackgroundColor;
      ColorLayout.BackgroundColor = label.BackgroundColor;
      // The heading is the group prefix joined directly to the row label's text; no separator is
      // added here.
      ColorText.Text = Title + label.Text;
      SelectedAppColor = Colors;
      SelectedColorIndex = AppColor.GetColorNameIndex(ColorName);
      // The picker highlight and scroll are queued rather than run inline, so they happen after
      // this handler returns, using the SelectedColorName set above.
      MainThread.BeginInvokeOnMainThread(() => { AppColors_Clicked(); });
    }

    /// <summary>
    /// Calling this with no argument removes the item highlight and leaves no item selected, which
    /// makes later picker clicks return without storing anything.
    /// </summary>
    private void ClearAppColorLayout(StackLayout AppColorLayout = null) {
      if (PreviousAppColorLayout != null) {
        Label label = (Label)PreviousAppColorLayout.Children[0];
        Label sample = (Label)PreviousAppColorLayout.Children[1];
        label.BackgroundColor = AppColor.PageBackground;
        sample.BackgroundColor = label.BackgroundColor;
        PreviousAppColorLayout.BackgroundColor = label.BackgroundColor;
      }
      PreviousAppColorLayout = AppColorLayout;
    }

    /// <summary>
    /// Shows the picker list, moves the picker highlight to the row matching SelectedColorName, and
    /// scrolls that row toward the middle of PickerScrollView.
    /// </summary>
    private async void AppColors_Clicked() {
      ColorPickerLayouts.IsVisible = true;
      if (PreviousPickerLayout != null) {
        Label label = (Label)PreviousPickerLayout.Children[0];
        // The old picker row is reset here to this page's BackgroundColor, whereas
        // ClearPickerLayout resets it to AppColor.PageBackground.
        label.BackgroundColor = BackgroundColor;
        PreviousPickerLayout.BackgroundColor = label.BackgroundColor;
      }
      StackLayout Picker = null;
      // Picker rows are matched by a ClassId equal to the colour name, and the loop stops at the
      // first match; every child of ColorPickerLayouts is cast to StackLayout.
      foreach (StackLayout Layout in ColorPickerLayouts.Children) {
        if (Layout.ClassId == SelectedColorName) {
          Picker = Layout;
          break;
        }
      }
      PreviousPickerLayout = Picker;
      Label picker = (Label)Picker.Children[0];
      picker.BackgroundColor = AppColor.TextHilite;
      Picker.BackgroundColor = picker.BackgroundColor;
      // Centres the row vertically. For example, with Picker.Y 600, a scroll view height of 400
      // and a row height of 40, the result is 600 − (400 − 40) / 2 = 420, which leaves 180 above
      // and below the row. A row near the top can give a negative value, which is passed on
      // unchanged to Controls.ScrollToY.
      double ScrollY = Picker.Y - (PickerScrollView.Height - Picker.Height) / 2;
      await Controls.ScrollToY(PickerScrollView, ScrollY, false); 
    }

    /// <summary>
    /// Handles a tap on a picker row: it moves the picker highlight to the sender, then queues
    /// ColorPicker_Clicked(string) with the row's colour name.
    /// </summary>
    private void ColorPicker_Clicked(Object sender, EventArgs e) {
      if (App.CurrentPage.ClassId != ClassId) return;  // prevents Double call
      StackLayout Picker = (StackLayout)sender;
      Label label = (Label)Picker.Children[0];
      Label sample = (Label)Picker.Children[1];
      // The label text of child 0 serves as the colour name, so each picker label must read
      // exactly as a name that GetColorNameIndex knows.
      String ColorName = label.Text;
      // The enum value is the name's index cast to AppColor.Colors, so this relies on the enum's
      // numbers lining up with GetColorNameIndex positions.
      AppColor.Colors Colors = (AppColor.Colors)AppColor.GetColorNameIndex(label.Text);
      ClearPickerLayout(Picker);
      label.BackgroundColor = AppColor.TextHilite;
      Picker.BackgroundColor = label.BackgroundColor;
      SelectedPicker = Colors;
      // Queued for the same reason as in AppColors_Clicked: the highlight change is finished
      // before the stored colour and the item row are updated.
      MainThread.BeginInvokeOnMainThread(() => { ColorPicker_Clicked(ColorName); });
    }

    /// <summary>
    /// Stores the picked colour name for the selected item in the scheme shown, and shows it in the
    /// item's row (child 1 the name, child 2 the swatch). Apply or Reset then applies the colours.
    /// </summary>
    private async void ColorPicker_Clicked(String ColorName) {
      // With no item row selected there is nothing to assign the colour to, so the pick changes
      // only the picker highlight.
      if (PreviousAppColorLayout == null) return;
      SelectedColorName = ColorName;
      SelectedColorIndex = AppColor.GetColorNameIndex(ColorName);
      // Writes the name into the scheme for the item chosen last (SelectedAppColor), in the day or
      // night half as IsDayColors selects.
      AppColor.SetColorName(SelectedAppColor, IsDayColors, ColorName);
      await SetControls((Label)PreviousAppColorLayout.Children[1], (Label)PreviousAppColorLayout.Children[2], ColorName);
    }

    /// <summary>
    /// Works like ClearAppColorLayout for the picker list; with no argument it clears the highlight
    /// and leaves no picker row recorded.
    /// </summary>
    private void ClearPickerLayout(StackLayout PickerLayout = null) {
      if (PreviousPickerLayout != null) {
        Label label = (Label)PreviousPickerLayout.Children[0];
        label.BackgroundColor = AppColor.PageBackground;
        PreviousPickerLayout.BackgroundColor = label.BackgroundColor;
      }
      PreviousPickerLayout = PickerLayout;
    }
  }
}
