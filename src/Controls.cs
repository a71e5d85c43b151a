using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace FennoVan
{
    /// <summary>
    /// App-specific title and icon lookup built on ControlsBase.
    /// </summary>
    public class Controls : ControlsBase
    {
        public static void SetRowHeader(Label Control, string Text)
        {
            SetRowHeader(Control, Text, TextSizes.TextBody);
        }

        /// <summary>
        /// A row's label: its text in the row-text style.
        /// </summary>
        public static void SetRowLabel(Label Control, string Text, TextSizes TextSize = TextSizes.TextBody)
        {
            SetRowText(Control, TextSize);
            Control.Text = Text;
        }

        public static void SetRowLabel(Label Control, string Text, TextSizes TextSize, Color TextColor)
        {
            SetRowLabel(Control, Text, TextSize);
            Control.TextColor = TextColor;
        }

        public static void SetRowText(Label Control, string Text, TextSizes TextSize, int RowTextWidthPercent, double LineHeight)
        {
            SetRowText(Control, TextSize, RowTextWidthPercent, LineHeight);
            Control.Text = Text;
        }

        /// <summary>
        /// An entry's text in grey when not available, in the entry colour otherwise.
        /// </summary>
        public static void SetTextColorNA(Entry Control)
        {
            Control.TextColor = IsTextNA(Control.Text) ? DataColor.NA : AppColor.EditForeground;
        }

        static bool IsTextNA(string Text)
        {
            return Text == "NA" || Text == App.Settings.Data.NotAvailable;
        }

        public static Task ScrollToY(ScrollView ScrollView, double Y, bool IsAnimated)
        {
            return ScrollView.ScrollToAsync(ScrollView.ScrollX, Y, IsAnimated);
        }

        /// <summary>
        /// Fills the title text and icon file for a page. Splash, and any value not listed, leaves
        /// both ref arguments exactly as the caller passed them, so callers should set defaults
        /// first.
        /// </summary>
        public static void GetTitleName(App.Pages AppPage, ref string TitleName, ref string IconFile)
        {
            switch (AppPage)
            {
                case FennoVan.App.Pages.EULA: TitleName = Language.Base.Home_EULA; IconFile = App.EULAIcon; break;
                case FennoVan.App.Pages.Home: TitleName = Language.Base.Home_Home; IconFile = App.HomeIcon; break;
                case FennoVan.App.Pages.Trip: TitleName = Language.Base.Home_Trip; IconFile = App.TripIcon; break;
                case FennoVan.App.Pages.Drive: TitleName = Language.Base.Home_Drive; IconFile = App.DriveIcon; break;
                case FennoVan.App.Pages.Repair: TitleName = Language.Base.Home_Repair; IconFile = App.RepairIcon; break;
                // All fault-related pages, dealer pages included, show the Faults title and icon
                // so the header stays the same while drilling down.
                case FennoVan.App.Pages.Faults: case FennoVan.App.Pages.Fault: case FennoVan.App.Pages.FaultSave: case FennoVan.App.Pages.Dealers: case FennoVan.App.Pages.Dealer: TitleName = Language.Base.Home_Faults; IconFile = App.FaultsIcon; break;
                case FennoVan.App.Pages.Info: TitleName = Language.Base.Home_Info; IconFile = App.InfoIcon; break;
                case FennoVan.App.Pages.Logging: TitleName = Language.Base.Home_Logging; IconFile = App.LoggingIcon; break;
                case FennoVan.App.Pages.IFTA: TitleName = Language.Base.Home_IFTA; IconFile = App.IFTAIcon; break;
                case FennoVan.App.Pages.Remoting: TitleName = Language.Base.Home_Remoting; IconFile = App.RemotingIcon; break;
                case FennoVan.App.Pages.Settings: TitleName = Language.Base.Home_Settings; IconFile = App.SettingsIcon; break;
                case FennoVan.App.Pages.About: TitleName = Language.Base.Home_About; IconFile = App.AboutIcon; break;
                default: break;
            }
        }

        // The other version's names for main's theme sizes. A row spans the screen width.
        public static double RowWidth { get { return AppBase.ScreenSize.Width; } }

        /// <summary>
        /// The text-size theme under the other version's name (FontSizes keeps Themes' order).
        /// </summary>
        public static FontSizes AppFontSize { get { return (FontSizes)AppTheme; } }

        public static int GetButtonHeight()
        {
            return ButtonHeight;
        }

        public static float GetFontSizeFactor()
        {
            return GetTextSizeFactor();
        }

        public static float GetImageSizeFactor()
        {
            return GetTextSizeFactor();
        }

        /// <summary>
        /// A check box row with its title; Tires' trailer boxes have none.
        /// </summary>
        public static CheckBox GetCheckBoxRow(StackLayout Layout, string Title, TextSizes TextSize, bool IsChecked = false)
        {
            CheckBox Check = GetCheckBoxRowText(Layout, Title, TextSize);
            Check.IsChecked = IsChecked;
            return Check;
        }

        public static CheckBox GetCheckBoxRow(StackLayout Layout, bool IsChecked)
        {
            return GetCheckBoxRow(Layout, "", TextSizes.TextBody, IsChecked);
        }

        public static CheckBox GetCheckBoxLeft(StackLayout Layout, bool IsChecked, string Title, string Text, TextSizes TextSize = TextSizes.TextSettings)
        {
            CheckBox Check = GetCheckBoxLeft(Layout, Title, Text, TextSize);
            Check.IsChecked = IsChecked;
            return Check;
        }

        /// <summary>
        /// A settings row: its title, and the picker's prompt.
        /// </summary>
        public static void SetRowPicker(Picker Picker, Label Title, string Text)
        {
            SetRowTitle(Title, Text, TextSizes.TextSettings);
            Picker.Title = Text;
            Picker.FontSize = GetTextSize(TextSizes.TextSettings);
        }

        /// <summary>
        /// As SetRowText, and the line height.
        /// </summary>
        public static void SetRowText(Label Control, TextSizes TextSize, double RowTextWidthPercent, double LineHeight)
        {
            Control.WidthRequest = (int)(AppBase.ScreenSize.Width * (RowTextWidthPercent / 100.0));
            SetRowText(Control, TextSize);
            Control.LineHeight = LineHeight;
        }

        /// <summary>
        /// Grey for a not-available text, as SetTextColor shows a value that is not available.
        /// </summary>
        public static void SetTextColorNA(Label Control)
        {
            Control.TextColor = IsTextNA(Control.Text) ? DataColor.NA : DataColor.Ok;
        }

        public static Task ScrollToTop(ScrollView ScrollView, bool IsAnimated)
        {
            return ScrollView.ScrollToAsync(0, 0, IsAnimated);
        }

        public static Task ScrollToBottom(ScrollView ScrollView, bool IsAnimated)
        {
            return ScrollView.ScrollToAsync(ScrollView.Content, ScrollToPosition.End, IsAnimated);
        }

        public static void SetRowTextStyle(Label Control)
        {
            Control.Style = (Style)AppBase.Application.Resources[RowTextStyle];
        }

        /// <summary>
        /// The page's icon file, as GetTitleName gives it.
        /// </summary>
        public static string GetImage(App.Pages AppPage)
        {
            string Title = "", IconFile = "";
            GetTitleName(AppPage, ref Title, ref IconFile);
            return IconFile;
        }

        // The height of a label on the phone, as ButtonHeight is a button's.
        public static int LabelHeight;

        public static PageLink GetPageLink(StackLayout Layout, string Title, string Text)
        {
            return GetPageLink(Layout, Title, Text, TextSizes.TextSettings);
        }

        /// <summary>
        /// The other version's further layout options of a link have no counterpart in main's
        /// PageLink.
        /// </summary>
        public static PageLink GetPageLink(StackLayout Layout, string Title, string Text, TextSizes TextSize, params bool[] Options)
        {
            return ControlsBase.GetPageLink(Layout, Title, Text, TextSize);
        }

        /// <summary>
        /// As GetCheckBoxLeft; IgnoreText leaves the text line out, and a title width (percent of
        /// the row) of 0 or more sets the title's width.
        /// </summary>
        public static CheckBox GetCheckBoxLeft(StackLayout Layout, bool IsChecked, string Title, string Text, TextSizes TextSize, bool IgnoreText, int TitleWidthPercent = -1)
        {
            CheckBox Check = GetCheckBoxLeft(Layout, IsChecked, Title, IgnoreText ? "" : Text, TextSize);
            if (TitleWidthPercent >= 0)
                Check.CheckTitle.WidthRequest = RowWidth * TitleWidthPercent / 100;
            return Check;
        }

        public static CheckBox GetCheckBoxRight(StackLayout Layout, bool IsChecked, string Title, string Text, TextSizes TextSize, bool IgnoreText)
        {
            CheckBox Check = GetCheckBoxRight(Layout, Title, IgnoreText ? "" : Text, TextSize);
            Check.IsChecked = IsChecked;
            return Check;
        }

        public static void SetRowText(Label Control, string Text, TextSizes TextSize)
        {
            SetRowText(Control, TextSize);
            Control.Text = Text;
        }

        /// <summary>
        /// Scrolls one view's height (Vertical) or width on.
        /// </summary>
        public static Task ScrollNextPage(ScrollView ScrollView, bool Vertical, bool IsAnimated)
        {
            if (Vertical)
                return ScrollView.ScrollToAsync(ScrollView.ScrollX, ScrollView.ScrollY + ScrollView.Height, IsAnimated);
            return ScrollView.ScrollToAsync(ScrollView.ScrollX + ScrollView.Width, ScrollView.ScrollY, IsAnimated);
        }

        public static Task ScrollPrevPage(ScrollView ScrollView, bool Vertical, bool IsAnimated)
        {
            if (Vertical)
                return ScrollView.ScrollToAsync(ScrollView.ScrollX, Math.Max(0, ScrollView.ScrollY - ScrollView.Height), IsAnimated);
            return ScrollView.ScrollToAsync(Math.Max(0, ScrollView.ScrollX - ScrollView.Width), ScrollView.ScrollY, IsAnimated);
        }

        /// <summary>
        /// Row titles take half the screen again, as the theme sets them.
        /// </summary>
        public static void ResetRowTitleWidth()
        {
            RowTitleWidth = (int)(AppBase.ScreenSize.Width / 2);
        }

        public static CheckBox GetCheckBoxLeft(StackLayout Layout, string Title, string Text)
        {
            return GetCheckBoxLeft(Layout, Title, Text, TextSizes.TextSettings);
        }

        /// <summary>
        /// As GetCheckBoxRow; the further options, as GetPageLink's, have no counterpart in main's
        /// check box.
        /// </summary>
        public static CheckBox GetCheckBoxRow(StackLayout Layout, bool IsChecked, string Title, TextSizes TextSize, params bool[] Options)
        {
            return GetCheckBoxRow(Layout, Title, TextSize, IsChecked);
        }

        /// <summary>
        /// As SetRowPicker in TextSize: the title RowTitleWidthPercent of the row wide, the
        /// picker's text aligned so.
        /// </summary>
        public static void SetRowPicker(Picker Picker, Label Title, string Text, TextSizes TextSize, int RowTitleWidthPercent, TextAlignment Alignment)
        {
            SetRowTitle(Title, Text, TextSize, RowTitleWidthPercent);
            Picker.Title = Text;
            Picker.FontSize = GetTextSize(TextSize);
            Picker.HorizontalTextAlignment = Alignment;
        }

        public static void SetRowPicker(Picker Picker, Label Title, string Text, int RowTitleWidthPercent, TextAlignment Alignment)
        {
            SetRowPicker(Picker, Title, Text, TextSizes.TextSettings, RowTitleWidthPercent, Alignment);
        }

        /// <summary>
        /// A picker width (percent of the row) of 0 or more sets the picker's width.
        /// </summary>
        public static void SetRowPicker(Picker Picker, Label Title, string Text, int RowTitleWidthPercent, int PickerWidthPercent)
        {
            SetRowPicker(Picker, Title, Text, TextSizes.TextSettings, RowTitleWidthPercent, TextAlignment.Start);
            if (PickerWidthPercent >= 0)
                Picker.WidthRequest = RowWidth * PickerWidthPercent / 100;
        }

        public static void SetRowLabel(Label Control, string Text, TextSizes TextSize, double LineHeight)
        {
            SetRowLabel(Control, Text, TextSize);
            Control.LineHeight = LineHeight;
        }

        public static void SetRowLabel(Label Control, string Text, TextSizes TextSize, Color TextColor, double LineHeight)
        {
            SetRowLabel(Control, Text, TextSize, TextColor);
            Control.LineHeight = LineHeight;
        }

        public static void SetRowText(Label Control, string Text, TextSizes TextSize, int RowTextWidthPercent)
        {
            SetRowText(Control, TextSize, RowTextWidthPercent);
            Control.Text = Text;
        }

        public static Task ScrollToView(ScrollView ScrollView, Element View, bool IsAnimated)
        {
            return ScrollView.ScrollToAsync(View, ScrollToPosition.Start, IsAnimated);
        }

        public static Task ScrollToTop(ScrollView ScrollView)
        {
            return ScrollToTop(ScrollView, false);
        }
    }
}
