/*
 * Builds a settings page that shows the app's day or night color scheme, one row per app color
 * with its stored name and a swatch, and lets the user switch schemes, apply changes or reset to
 * the defaults. ShowPage lays out each row's title, name and swatch labels, chooses the starting
 * scheme from App.IsDashDayTime and rebuilds the list of color pickers. DisplayData then fills
 * every row's name and swatch from App.Colors.Data for whichever scheme IsDayColors selects.
 * IsDayColors is the state the methods share: the day/night button flips it and redraws, and each
 * row handler reads it to pick the Day_ or Night_ stored name before passing the row to
 * AppColors_Clicked. Apply and reset first show a notice unless the previous page was Home, then
 * call AppColor to update or restore the colors.
 */
using System;
using System.Resources;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FennoVan
{
    public partial class AppColors : AsyncSettingsPage
    {
        private string SelectedColorName = "";
        private int SelectedColorIndex = -1;
        /// <summary>
        /// Chooses which half of App.Colors.Data the page shows and edits: true reads the Day_
        /// properties, false the Night_ ones. It starts as true, but ShowPage overwrites it from
        /// App.IsDashDayTime, so the first display follows the dash's current day or night state
        /// rather than this initial value.
        /// </summary>
        private bool IsDayColors = true;

        public AppColors()
        {
            // Loads the XAML-declared labels, layouts and buttons. Every other method here reads
            // or writes those controls, so this must run before ShowPage or DisplayData touch
            // them.
            InitializeComponent();
        }

        /// <summary>
        /// Returns false as soon as the base start fails, so OnResume never runs on a page whose
        /// base setup did not succeed. Otherwise it waits for OnResume to finish before reporting
        /// true.
        /// </summary>
        public override async Task<bool> OnStart()
        {
            if (!await base.OnStart())
                return false;

            await OnResume();

            return true;
        }

        public override async Task<bool> ConnectData(bool ForceMonitoring = false, bool ForceShowVehicleVIN = false,
            bool IsReconnectingData = false, bool IsMoreDataToConnect = true)
        {
            // Passes the caller's first three flags through unchanged but always sends false for
            // IsMoreDataToConnect, whatever value the caller gave. The result is the base's own
            // result: false when the base fails, true otherwise.
            if (!await base.ConnectData(ForceMonitoring, ForceShowVehicleVIN, IsReconnectingData, false))
                return false;

            return true;
        }

        public override async Task ShowPage(ContentPage ContentPage)
        {
            // Passes this page rather than the ContentPage argument, so the base always sets up
            // this instance whatever the caller supplied.
            await base.ShowPage(this);

            Controls.SetRowHeader(PageTitle, Language.Base.CustomColors_Title);
            // ColorText starts empty here. DisplayData gives it the select-a-color prompt each
            // time it runs.
            Controls.SetRowLabel(ColorText, "");
            // The group captions below all use body size and the RowHeader app color. They split
            // the color rows into a general group, a text group, a data group, a list item group
            // and three button groups.
            Controls.SetRowLabel(ColorTitle, Language.Base.CustomColors_GeneralTitle, TextSizes.TextBody, AppColor.RowHeader);
            Controls.SetRowLabel(TextTitle, Language.Base.CustomColors_TextTitle, TextSizes.TextBody, AppColor.RowHeader);
            Controls.SetRowLabel(DataTitle, Language.Base.CustomColors_DataTitle, TextSizes.TextBody, AppColor.RowHeader);
            Controls.SetRowLabel(ListItemTitle, Language.Base.CustomColors_ListItemTitle, TextSizes.TextBody, AppColor.RowHeader);
            Controls.SetRowLabel(Button1Title, Language.Base.CustomColors_Button1Title, TextSizes.TextBody, AppColor.RowHeader);
            Controls.SetRowLabel(Button2Title, Language.Base.CustomColors_Button2Title, TextSizes.TextBody, AppColor.RowHeader);
            Controls.SetRowLabel(Button3Title, Language.Base.CustomColors_Button3Title, TextSizes.TextBody, AppColor.RowHeader);
            // Starts with the day caption. DisplayData relabels this header to name the scheme
            // actually on screen.
            Controls.SetRowHeader(DayNight, Language.Base.CustomColors_DayButton);

            // Each color row has three labels: a localized title, the stored color name and a
            // swatch. The widths 50, 40 and 10 add up to 100 and are the same for every row, so a
            // new row should use the same split to line up with the others. The name and swatch
            // labels get no text here; DisplayData fills them.
            Controls.SetRowTitle(PageForegroundText,Language.Base.CustomColors_PageForeground,TextSizes.TextSettings, 50);
            Controls.SetRowText(PageForegroundName, TextSizes.TextSettings, 40);
            Controls.SetRowText(PageForegroundColor,TextSizes.TextSettings, 10);

            Controls.SetRowTitle(PageBackgroundText,Language.Base.CustomColors_PageBackground,TextSizes.TextSettings, 50);
            Controls.SetRowText(PageBackgroundName,TextSizes.TextSettings,40);
            Controls.SetRowText(PageBackgroundColor,TextSizes.TextSettings,10);

            Controls.SetRowTitle(PageButtonText,Language.Base.CustomColors_PageButton,TextSizes.TextSettings, 50);
            Controls.SetRowText(PageButtonName,TextSizes.TextSettings,40);
            Controls.SetRowText(PageButtonColor,TextSizes.TextSettings,10);

            Controls.SetRowTitle(ProgressBarText,Language.Base.CustomColors_ProgressBar,TextSizes.TextSettings, 50);
            Controls.SetRowText(ProgressBarName,TextSizes.TextSettings,40);
            Controls.SetRowText(ProgressBarColor,TextSizes.TextSettings,10);

            Controls.SetRowTitle(LineSeparatorText,Language.Base.CustomColors_LineSeparator,TextSizes.TextSettings, 50);
            Controls.SetRowText(LineSeparatorName,TextSizes.TextSettings,40);
            Controls.SetRowText(LineSeparatorColor,TextSizes.TextSettings,10);

            Controls.SetRowTitle(RowHeaderText,Language.Base.CustomColors_RowHeader,TextSizes.TextSettings, 50);
            Controls.SetRowText(RowHeaderName,TextSizes.TextSettings,40);
            Controls.SetRowText(RowHeaderColor,TextSizes.TextSettings,10);

            Controls.SetRowTitle(TextTitleText,Language.Base.CustomColors_TextDesc,TextSizes.TextSettings, 50);
            Controls.SetRowText(TextTitleName,TextSizes.TextSettings,40);
            Controls.SetRowText(TextTitleColor,TextSizes.TextSettings,10);

            Controls.SetRowTitle(TextDataText,Language.Base.CustomColors_TextData,TextSizes.TextSettings, 50);
            Controls.SetRowText(TextDataName,TextSizes.TextSettings,40);
            Controls.SetRowText(TextDataColor,TextSizes.TextSettings,10);

            Controls.SetRowTitle(TextInfoText,Language.Base.CustomColors_TextInfo,TextSizes.TextSettings, 50);
            Controls.SetRowText(TextInfoName,TextSizes.TextSettings,40);
            Controls.SetRowText(TextInfoColor,TextSizes.TextSettings,10);

            Controls.SetRowTitle(TextLinkText,Language.Base.CustomColors_TextLink,TextSizes.TextSettings, 50);
            Controls.SetRowText(TextLinkName,TextSizes.TextSettings,40);
            Controls.SetRowText(TextLinkColor,TextSizes.TextSettings,10);

            Controls.SetRowTitle(TextHintText,Language.Base.CustomColors_TextHint,TextSizes.TextSettings, 50);
            Controls.SetRowText(TextHintName,TextSizes.TextSettings,40);
            Controls.SetRowText(TextHintColor,TextSizes.TextSettings,10);

            Controls.SetRowTitle(TextHiliteText,Language.Base.CustomColors_TextHilite,TextSizes.TextSettings, 50);
            Controls.SetRowText(TextHiliteName,TextSizes.TextSettings,40);
            Controls.SetRowText(TextHiliteColor,TextSizes.TextSettings,10);

            Controls.SetRowTitle(EditForegroundText,Language.Base.CustomColors_EditForeground,TextSizes.TextSettings, 50);
            Controls.SetRowText(EditForegroundName,TextSizes.TextSettings,40);
            Controls.SetRowText(EditForegroundColor,TextSizes.TextSettings,10);

            Controls.SetRowTitle(EditBackgroundText,Language.Base.CustomColors_EditBackground,TextSizes.TextSettings, 50);
            Controls.SetRowText(EditBackgroundName,TextSizes.TextSettings,40);
            Controls.SetRowText(EditBackgroundColor,TextSizes.TextSettings,10);

            Controls.SetRowTitle(DataOkText,Language.Base.CustomColors_DataOk,TextSizes.TextSettings, 50);
            Controls.SetRowText(DataOkName,TextSizes.TextSettings,40);
            Controls.SetRowText(DataOkColor,TextSizes.TextSettings,10);

            Controls.SetRowTitle(DataNAText,Language.Base.CustomColors_DataNA,TextSizes.TextSettings, 50);
            Controls.SetRowText(DataNAName,TextSizes.TextSettings,40);
            Controls.SetRowText(DataNAColor,TextSizes.TextSettings,10);

            Controls.SetRowTitle(DataWarningText,Language.Base.CustomColors_DataWarning,TextSizes.TextSettings, 50);
            Controls.SetRowText(DataWarningName,TextSizes.TextSettings,40);
            Controls.SetRowText(DataWarningColor,TextSizes.TextSettings,10);

            Controls.SetRowTitle(DataCriticalText,Language.Base.CustomColors_DataCritical,TextSizes.TextSettings, 50);
            Controls.SetRowText(DataCriticalName,TextSizes.TextSettings,40);
            Controls.SetRowText(DataCriticalColor,TextSizes.TextSettings,10);

            Controls.SetRowTitle(ListItemBorderText,Language.Base.CustomColors_ListItemBorder,TextSizes.TextSettings, 50);
            Controls.SetRowText(ListItemBorderName,TextSizes.TextSettings,40);
            Controls.SetRowText(ListItemBorderColor,TextSizes.TextSettings,10);

            Controls.SetRowTitle(ListItemSelectedText,Language.Base.CustomColors_ListItemSelected,TextSizes.TextSettings, 50);
            Controls.SetRowText(ListItemSelectedName,TextSizes.TextSettings,40);
            Controls.SetRowText(ListItemSelectedColor,TextSizes.TextSettings,10);

            Controls.SetRowTitle(ListItemInDashText,Language.Base.CustomColors_ListItemInDash,TextSizes.TextSettings, 50);
            Controls.SetRowText(ListItemInDashName,TextSizes.TextSettings,40);
            Controls.SetRowText(ListItemInDashColor,TextSizes.TextSettings,10);

            Controls.SetRowTitle(ListItemReorderText,Language.Base.CustomColors_ListItemReorder,TextSizes.TextSettings, 50);
            Controls.SetRowText(ListItemReorderName,TextSizes.TextSettings,40);
            Controls.SetRowText(ListItemReorderColor,TextSizes.TextSettings,10);

            Controls.SetRowTitle(ListItemNotInDashText,Language.Base.CustomColors_ListItemNotInDash,TextSizes.TextSettings, 50);
            Controls.SetRowText(ListItemNotInDashName,TextSizes.TextSettings,40);
            Controls.SetRowText(ListItemNotInDashColor,TextSizes.TextSettings,10);

            Controls.SetRowTitle(ButtonBorderText,Language.Base.CustomColors_ButtonBorder,TextSizes.TextSettings, 50);
            Controls.SetRowText(ButtonBorderName,TextSizes.TextSettings,40);
            Controls.SetRowText(ButtonBorderColor,TextSizes.TextSettings,10);

            Controls.SetRowTitle(RedButtonEnabledTextText,Language.Base.CustomColors_RedButtonEnabledText,TextSizes.TextSettings, 50);
            Controls.SetRowText(RedButtonEnabledTextName,TextSizes.TextSettings,40);
            Controls.SetRowText(RedButtonEnabledTextColor,TextSizes.TextSettings,10);

            Controls.SetRowTitle(RedButtonDisabledTextText,Language.Base.CustomColors_RedButtonDisabledText,TextSizes.TextSettings, 50);
            Controls.SetRowText(RedButtonDisabledTextName,TextSizes.TextSettings,40);
            Controls.SetRowText(RedButtonDisabledTextColor,TextSizes.TextSettings,10);

            Controls.SetRowTitle(RedButtonEnabledBackgroundText,Language.Base.CustomColors_RedButtonEnabledBackground,TextSizes.TextSettings, 50);
            Controls.SetRowText(RedButtonEnabledBackgroundName,TextSizes.TextSettings,40);
            Controls.SetRowText(RedButtonEnabledBackgroundColor,TextSizes.TextSettings,10);

            Controls.SetRowTitle(RedButtonDisabledBackgroundText,Language.Base.CustomColors_RedButtonDisabledBackground,TextSizes.TextSettings, 50);
            Controls.SetRowText(RedButtonDisabledBackgroundName,TextSizes.TextSettings,40);
            Controls.SetRowText(RedButtonDisabledBackgroundColor,TextSizes.TextSettings,10);

            Controls.SetRowTitle(BlueButtonEnabledTextText,Language.Base.CustomColors_BlueButtonEnabledText,TextSizes.TextSettings, 50);
            Controls.SetRowText(BlueButtonEnabledTextName,TextSizes.TextSettings,40);
            Controls.SetRowText(BlueButtonEnabledTextColor,TextSizes.TextSettings,10);

            Controls.SetRowTitle(BlueButtonDisabledTextText,Language.Base.CustomColors_BlueButtonDisabledText,TextSizes.TextSettings, 50);
            Controls.SetRowText(BlueButtonDisabledTextName,TextSizes.TextSettings,40);
            Controls.SetRowText(BlueButtonDisabledTextColor,TextSizes.TextSettings,10);

            Controls.SetRowTitle(BlueButtonEnabledBackgroundText,Language.Base.CustomColors_BlueButtonEnabledBackground,TextSizes.TextSettings, 50);
            Controls.SetRowText(BlueButtonEnabledBackgroundName,TextSizes.TextSettings,40);
            Controls.SetRowText(BlueButtonEnabledBackgroundColor,TextSizes.TextSettings,10);

            Controls.SetRowTitle(BlueButtonDisabledBackgroundText,Language.Base.CustomColors_BlueButtonDisabledBackground,TextSizes.TextSettings, 50);
            Controls.SetRowText(BlueButtonDisabledBackgroundName,TextSizes.TextSettings,40);
            Controls.SetRowText(BlueButtonDisabledBackgroundColor,TextSizes.TextSettings,10);

            Controls.SetRowTitle(GreenButtonEnabledTextText,Language.Base.CustomColors_GreenButtonEnabledText,TextSizes.TextSettings, 50);
            Controls.SetRowText(GreenButtonEnabledTextName,TextSizes.TextSettings,40);
            Controls.SetRowText(GreenButtonEnabledTextColor,TextSizes.TextSettings,10);

            Controls.SetRowTitle(GreenButtonDisabledTextText,Language.Base.CustomColors_GreenButtonDisabledText,TextSizes.TextSettings, 50);
            Controls.SetRowText(GreenButtonDisabledTextName,TextSizes.TextSettings,40);
            Controls.SetRowText(GreenButtonDisabledTextColor,TextSizes.TextSettings,10);

            Controls.SetRowTitle(GreenButtonEnabledBackgroundText,Language.Base.CustomColors_GreenButtonEnabledBackground,TextSizes.TextSettings, 50);
            Controls.SetRowText(GreenButtonEnabledBackgroundName,TextSizes.TextSettings,40);
            Controls.SetRowText(GreenButtonEnabledBackgroundColor,TextSizes.TextSettings,10);

            Controls.SetRowTitle(GreenButtonDisabledBackgroundText,Language.Base.CustomColors_GreenButtonDisabledBackground,TextSizes.TextSettings, 50);
            Controls.SetRowText(GreenButtonDisabledBackgroundName,TextSizes.TextSettings,40);
            Controls.SetRowText(GreenButtonDisabledBackgroundColor,TextSizes.TextSettings,10);

            // These are starting captions. ShowButtons, which runs at the end of DisplayData,
            // replaces DayNightButton's text so the button names the scheme that is not on screen.
            DayNightButton.Text = Language.Base.CustomColors_DayButton;
            ApplyButton.Text = Language.Base.CustomColors_ApplyButton;
            ResetButton.Text = Language.Base.CustomColors_ResetButton;

            // Resets the scheme to the dash's current day or night state every time the page is
            // shown. Any toggle made during an earlier showing is dropped.
            IsDayColors = App.IsDashDayTime;

            // The picker list is rebuilt on every show, after all row labels have been set up.
            await InitializePicker();
        }

        private async Task InitializePicker()
        {
            // Gives the picker scroll area 90 percent of the screen height as measured for this
            // page. For example, a height of 800 gives a request of 720.
            PickerScrollView.HeightRequest = App.ScreenSize.Height(this) * .90;

            // Clearing first keeps a repeat call to ShowPage from adding a second set of pickers
            // after the ones already present.
            ColorPickerLayouts.Children.Clear();

            // Adds one picker for each entry in AppColor.ColorNames, in list order. Each call is
            // awaited, so pickers are added one at a time. With an empty list the layout stays
            // empty.
            for (int Index = 0; Index < AppColor.ColorNames.Count; Index++)
            {
                await AddColorPicker(Index);
            }
        }

        public override async Task DisplayData()
        {
            // Every call resets the prompt and hides the picker list. This means switching schemes
            // or resetting also closes any picker list that was showing.
            ColorText.Text = Language.Base.CustomColors_SelectAppColor;
            ColorPickerLayouts.IsVisible = false;

            ClearAppColorLayout();

            // Both branches fill the same rows in the same order; only the Day_ or Night_ property
            // read from App.Colors.Data differs. A new app color therefore needs a line in each
            // branch, as well as its three labels set up in ShowPage.
            if (IsDayColors)
            {
                // The header names the scheme being displayed, while ShowButtons gives the toggle
                // button the opposite caption.
                DayNight.Text = Language.Base.CustomColors_DayButton;

                // Each awaited SetControls call finishes one row before the next begins. It writes
                // the stored name to the row's name label and resolves that name to the row's
                // swatch color.
                await SetControls(PageForegroundName, PageForegroundColor, App.Colors.Data.Day_PageForeground);
                await SetControls(PageBackgroundName, PageBackgroundColor, App.Colors.Data.Day_PageBackground);
                await SetControls(PageButtonName, PageButtonColor, App.Colors.Data.Day_PageButton);
                await SetControls(ProgressBarName, ProgressBarColor, App.Colors.Data.Day_ProgressBar);
                await SetControls(LineSeparatorName, LineSeparatorColor, App.Colors.Data.Day_LineSeparator);
                await SetControls(ListItemBorderName, ListItemBorderColor, App.Colors.Data.Day_ListItemBorder);
                await SetControls(ListItemSelectedName, ListItemSelectedColor, App.Colors.Data.Day_ListItemSelected);
                await SetControls(ListItemInDashName, ListItemInDashColor, App.Colors.Data.Day_ListItemInDash);
                await SetControls(ListItemReorderName, ListItemReorderColor, App.Colors.Data.Day_ListItemReorder);
                await SetControls(ListItemNotInDashName, ListItemNotInDashColor, App.Colors.Data.Day_ListItemNotInDash);
                await SetControls(RowHeaderName, RowHeaderColor, App.Colors.Data.Day_RowHeader);
                await SetControls(TextTitleName, TextTitleColor, App.Colors.Data.Day_TextTitle);
                await SetControls(TextDataName, TextDataColor, App.Colors.Data.Day_TextData);
                await SetControls(TextInfoName, TextInfoColor, App.Colors.Data.Day_TextInfo);
                await SetControls(TextLinkName, TextLinkColor, App.Colors.Data.Day_TextLink);
                await SetControls(TextHintName, TextHintColor, App.Colors.Data.Day_TextHint);
                await SetControls(TextHiliteName, TextHiliteColor, App.Colors.Data.Day_TextHilite);
                await SetControls(EditForegroundName, EditForegroundColor, App.Colors.Data.Day_EditForeground);
                await SetControls(EditBackgroundName, EditBackgroundColor, App.Colors.Data.Day_EditBackground);
                await SetControls(DataOkName, DataOkColor, App.Colors.Data.Day_DataOk);
                await SetControls(DataNAName, DataNAColor, App.Colors.Data.Day_DataNA);
                await SetControls(DataWarningName, DataWarningColor, App.Colors.Data.Day_DataWarning);
                await SetControls(DataCriticalName, DataCriticalColor, App.Colors.Data.Day_DataCritical);
                await SetControls(ButtonBorderName, ButtonBorderColor, App.Colors.Data.Day_ButtonBorder);
                await SetControls(RedButtonEnabledTextName, RedButtonEnabledTextColor, App.Colors.Data.Day_RedButtonEnabledText);
                await SetControls(RedButtonDisabledTextName, RedButtonDisabledTextColor, App.Colors.Data.Day_RedButtonDisabledText);
                await SetControls(RedButtonEnabledBackgroundName, RedButtonEnabledBackgroundColor, App.Colors.Data.Day_RedButtonEnabledBackground);
                await SetControls(RedButtonDisabledBackgroundName, RedButtonDisabledBackgroundColor, App.Colors.Data.Day_RedButtonDisabledBackground);
                await SetControls(BlueButtonEnabledTextName, BlueButtonEnabledTextColor, App.Colors.Data.Day_BlueButtonEnabledText);
                await SetControls(BlueButtonDisabledTextName, BlueButtonDisabledTextColor, App.Colors.Data.Day_BlueButtonDisabledText);
                await SetControls(BlueButtonEnabledBackgroundName, BlueButtonEnabledBackgroundColor, App.Colors.Data.Day_BlueButtonEnabledBackground);
                await SetControls(BlueButtonDisabledBackgroundName, BlueButtonDisabledBackgroundColor, App.Colors.Data.Day_BlueButtonDisabledBackground);
                await SetControls(GreenButtonEnabledTextName, GreenButtonEnabledTextColor, App.Colors.Data.Day_GreenButtonEnabledText);
                await SetControls(GreenButtonDisabledTextName, GreenButtonDisabledTextColor, App.Colors.Data.Day_GreenButtonDisabledText);
                await SetControls(GreenButtonEnabledBackgroundName, GreenButtonEnabledBackgroundColor, App.Colors.Data.Day_GreenButtonEnabledBackground);
                await SetControls(GreenButtonDisabledBackgroundName, GreenButtonDisabledBackgroundColor, App.Colors.Data.Day_GreenButtonDisabledBackground);
            }
            else
            {
                // Night branch: the same rows as the day branch, read from the Night_ properties.
                DayNight.Text = Language.Base.CustomColors_NightButton;

                await SetControls(PageForegroundName, PageForegroundColor, App.Colors.Data.Night_PageForeground);
                await SetControls(PageBackgroundName, PageBackgroundColor, App.Colors.Data.Night_PageBackground);
                await SetControls(PageButtonName, PageButtonColor, App.Colors.Data.Night_PageButton);
                await SetControls(ProgressBarName, ProgressBarColor, App.Colors.Data.Night_ProgressBar);
                await SetControls(LineSeparatorName, LineSeparatorColor, App.Colors.Data.Night_LineSeparator);
                await SetControls(ListItemBorderName, ListItemBorderColor, App.Colors.Data.Night_ListItemBorder);
                await SetControls(ListItemSelectedName, ListItemSelectedColor, App.Colors.Data.Night_ListItemSelected);
                await SetControls(ListItemInDashName, ListItemInDashColor, App.Colors.Data.Night_ListItemInDash);
                await SetControls(ListItemReorderName, ListItemReorderColor, App.Colors.Data.Night_ListItemReorder);
                await SetControls(ListItemNotInDashName, ListItemNotInDashColor, App.Colors.Data.Night_ListItemNotInDash);
                await SetControls(RowHeaderName, RowHeaderColor, App.Colors.Data.Night_RowHeader);
                await SetControls(TextTitleName, TextTitleColor, App.Colors.Data.Night_TextTitle);
                await SetControls(TextDataName, TextDataColor, App.Colors.Data.Night_TextData);
                await SetControls(TextInfoName, TextInfoColor, App.Colors.Data.Night_TextInfo);
                await SetControls(TextLinkName, TextLinkColor, App.Colors.Data.Night_TextLink);
                await SetControls(TextHintName, TextHintColor, App.Colors.Data.Night_TextHint);
                await SetControls(TextHiliteName, TextHiliteColor, App.Colors.Data.Night_TextHilite);
                await SetControls(EditForegroundName, EditForegroundColor, App.Colors.Data.Night_EditForeground);
                await SetControls(EditBackgroundName, EditBackgroundColor, App.Colors.Data.Night_EditBackground);
                await SetControls(DataOkName, DataOkColor, App.Colors.Data.Night_DataOk);
                await SetControls(DataNAName, DataNAColor, App.Colors.Data.Night_DataNA);
                await SetControls(DataWarningName, DataWarningColor, App.Colors.Data.Night_DataWarning);
                await SetControls(DataCriticalName, DataCriticalColor, App.Colors.Data.Night_DataCritical);
                await SetControls(ButtonBorderName, ButtonBorderColor, App.Colors.Data.Night_ButtonBorder);
                await SetControls(RedButtonEnabledTextName, RedButtonEnabledTextColor, App.Colors.Data.Night_RedButtonEnabledText);
                await SetControls(RedButtonDisabledTextName, RedButtonDisabledTextColor, App.Colors.Data.Night_RedButtonDisabledText);
                await SetControls(RedButtonEnabledBackgroundName, RedButtonEnabledBackgroundColor, App.Colors.Data.Night_RedButtonEnabledBackground);
                await SetControls(RedButtonDisabledBackgroundName, RedButtonDisabledBackgroundColor, App.Colors.Data.Night_RedButtonDisabledBackground);
                await SetControls(BlueButtonEnabledTextName, BlueButtonEnabledTextColor, App.Colors.Data.Night_BlueButtonEnabledText);
                await SetControls(BlueButtonDisabledTextName, BlueButtonDisabledTextColor, App.Colors.Data.Night_BlueButtonDisabledText);
                await SetControls(BlueButtonEnabledBackgroundName, BlueButtonEnabledBackgroundColor, App.Colors.Data.Night_BlueButtonEnabledBackground);
                await SetControls(BlueButtonDisabledBackgroundName, BlueButtonDisabledBackgroundColor, App.Colors.Data.Night_BlueButtonDisabledBackground);
                await SetControls(GreenButtonEnabledTextName, GreenButtonEnabledTextColor, App.Colors.Data.Night_GreenButtonEnabledText);
                await SetControls(GreenButtonDisabledTextName, GreenButtonDisabledTextColor, App.Colors.Data.Night_GreenButtonDisabledText);
                await SetControls(GreenButtonEnabledBackgroundName, GreenButtonEnabledBackgroundColor, App.Colors.Data.Night_GreenButtonEnabledBackground);
                await SetControls(GreenButtonDisabledBackgroundName, GreenButtonDisabledBackgroundColor, App.Colors.Data.Night_GreenButtonDisabledBackground);
            }

            // Runs only after every row is filled. It relabels the toggle button to match the
            // scheme that IsDayColors now selects.
            ShowButtons();
        }

        private async Task SetControls(Label ColorNameLabel, Label ColorLabel, string AppColorName)
        {
            // The value passed in is a color name string, not a Color. The name label shows it
            // unchanged, and AppColor.GetColor turns it into the swatch's background. For example,
            // the name stored in Day_TextData appears in TextDataName, and its resolved color
            // fills TextDataColor.
            ColorNameLabel.Text = AppColorName;

            ColorLabel.BackgroundColor = await AppColor.GetColor(AppColorName);
        }

        private async Task ApplyColors()
        {
            // Hides the picker list first, then waits until any notice is dismissed before
            // AppColor.UpdateColors runs. The user therefore sees the notice before the colors
            // change.
            ColorPickerLayouts.IsVisible = false;

            await CheckNavigateHome();

            await AppColor.UpdateColors(true);
        }

        private async Task ResetColors()
        {
            // If the user declines the confirmation, the method returns before any notice or
            // reset, and the colors stay as they were.
            if (!await App.Alert.ShowConfirmAlert(Language.Base.CustomColors_ResetButton, Language.Base.CustomColors_ResetWarning))
                return;

            await CheckNavigateHome();

            // IsDayColors is not passed, so this call does not depend on which scheme is on
            // screen.
            await AppColor.ResetDayNightColors(true);
        }

        private async Task CheckNavigateHome()
        {
            // Shows the navigate-home notice only when the previous page was not Home. When coming
            // from Home it returns at once without an alert.
            if (!IsNavigateHome)
                await App.Alert.ShowAlert(Language.Base.CustomColors_ColorsTitle, Language.Base.CustomColors_NavigateHome);
        }

        /// <summary>
        /// True when the page was opened from Home, so going back there needs no notice.
        /// </summary>
        private bool IsNavigateHome
        {
            get { return App.PreviousPageId == App.ClassId(App.Pages.Home); }
        }

        /// <summary>
        /// The flip happens before the await, and that order matters because DisplayData and
        /// ShowButtons both read IsDayColors to decide which properties and captions to use.
        /// </summary>
        private async void DayNightButton_Clicked(object sender, EventArgs e)
        {
            // The other scheme is shown; DisplayData also relabels the button.
            IsDayColors = !IsDayColors;
            await DisplayData();
        }

        private async void ApplyButton_Clicked(object sender, EventArgs e)
        {
            // Unlike the reset handler, this one does not call DisplayData afterwards.
            await ApplyColors();
        }

        private async void ResetButton_Clicked(object sender, EventArgs e)
        {
            await ResetColors();
            // Runs even when the reset was declined. In that case it redraws the unchanged values
            // and closes the picker list.
            await DisplayData();
        }

        private void ShowButtons()
        {
            // The button names the scheme it would switch to: while day colors are shown it
            // carries the night caption, and while night colors are shown it carries the day
            // caption.
            if (IsDayColors)
                DayNightButton.Text = Language.Base.CustomColors_NightButton;
            else
                DayNightButton.Text = Language.Base.CustomColors_DayButton;
        }

        private void PageForeground_Clicked(object sender, EventArgs e)
        {
            // Loads the stored name for the scheme on screen into DayNight_AppColor before the
            // shared call. AppColors_Clicked therefore receives the current day or night value for
            // this row, not the other scheme's value.
            if (IsDayColors)
                DayNight_AppColor = App.Colors.Data.Day_PageForeground;
            else
                DayNight_AppColor = App.Colors.Data.Night_PageForeground;

            // The arguments are an empty string, this row's layout, its AppColor.Colors member and
            // the current stored name. Each row handler below follows this pattern with its own
            // row's properties, layout and member.
            AppColors_Clicked("", PageForegroundLayout, AppColor.Colors.PageForeground, DayNight_AppColor);
        }

        /// <summary>
        /// Page background row: takes Day_PageBackground or Night_PageBackground depending on
        /// IsDayColors, and passes it with PageBackgroundLayout.
        /// </summary>
        private void PageBackground_Clicked(object sender, EventArgs e)
        {
            if (IsDayColors)
                DayNight_AppColor = App.Colors.Data.Day_PageBackground;
            else
                DayNight_AppColor = App.Colors.Data.Night_PageBackground;

            AppColors_Clicked("", PageBackgroundLayout, AppColor.Colors.PageBackground, DayNight_AppColor);
        }

        /// <summary>
        /// Page button row: Day_PageButton or Night_PageButton goes into DayNight_AppColor, which
        /// the next handler overwrites in turn.
        /// </summary>
        private void PageButton_Clicked(object sender, EventArgs e)
        {
            if (IsDayColors)
                DayNight_AppColor = App.Colors.Data.Day_PageButton;
            else
                DayNight_AppColor = App.Colors.Data.Night_PageButton;

            AppColors_Clicked("", PageButtonLayout, AppColor.Colors.PageButton, DayNight_AppColor);
        }

        /// <summary>
        /// Progress bar row: picks Day_ProgressBar or Night_ProgressBar and passes it with
        /// ProgressBarLayout and AppColor.Colors.ProgressBar.
        /// </summary>
        private void ProgressBar_Clicked(object sender, EventArgs e)
        {
            if (IsDayColors)
                DayNight_AppColor = App.Colors.Data.Day_ProgressBar;
            else
                DayNight_AppColor = App.Colors.Data.Night_ProgressBar;

            AppColors_Clicked("", ProgressBarLayout, AppColor.Colors.ProgressBar, DayNight_AppColor);
        }

        /// <summary>
        /// Button border row: the value comes from Day_ButtonBorder or Night_ButtonBorder, the same
        /// properties DisplayData reads for the ButtonBorderName label.
        /// </summary>
        private void ButtonBorder_Clicked(object sender, EventArgs e)
        {
            if (IsDayColors)
                DayNight_AppColor = App.Colors.Data.Day_ButtonBorder;
            else
                DayNight_AppColor = App.Colors.Data.Night_ButtonBorder;

            AppColors_Clicked("", ButtonBorderLayout, AppColor.Colors.ButtonBorder, DayNight_AppColor);
        }

        /// <summary>
        /// List item border row: reads Day_ListItemBorder or Night_ListItemBorder at click time. A
        /// scheme toggle made before the click is therefore reflected.
        /// </summary>
        private void ListItemBorder_Clicked(object sender, EventArgs e)
        {
            if (IsDayColors)
                DayNight_AppColor = App.Colors.Data.Day_ListItemBorder;
            else
                DayNight_AppColor = App.Colors.Data.Night_ListItemBorder;

            AppColors_Clicked("", ListItemBorderLayout, AppColor.Colors.ListItemBorder, DayNight_AppColor);
        }

        /// <summary>
        /// Row for list items in the dash: picks Day_ListItemInDash or Night_ListItemInDash and
        /// passes it with ListItemInDashLayout.
        /// </summary>
        private void ListItemInDash_Clicked(object sender, EventArgs e)
        {
            if (IsDayColors)
                DayNight_AppColor = App.Colors.Data.Day_ListItemInDash;
            else
                DayNight_AppColor = App.Colors.Data.Night_ListItemInDash;

            AppColors_Clicked("", ListItemInDashLayout, AppColor.Colors.ListItemInDash, DayNight_AppColor);
        }

        /// <summary>
        /// List item reorder row: Day_ListItemReorder or Night_ListItemReorder, paired with
        /// AppColor.Colors.ListItemReorder.
        /// </summary>
        private void ListItemReorder_Clicked(object sender, EventArgs e)
        {
            if (IsDayColors)
                DayNight_AppColor = App.Colors.Data.Day_ListItemReorder;
            else
                DayNight_AppColor = App.Colors.Data.Night_ListItemReorder;

            AppColors_Clicked("", ListItemReorderLayout, AppColor.Colors.ListItemReorder, DayNight_AppColor);
        }

        /// <summary>
        /// Selected list item row: chooses Day_ListItemSelected or Night_ListItemSelected and
        /// passes it with ListItemSelectedLayout.
        /// </summary>
        private void ListItemSelected_Clicked(object sender, EventArgs e)
        {
            if (IsDayColors)
                DayNight_AppColor = App.Colors.Data.Day_ListItemSelected;
            else
                DayNight_AppColor = App.Colors.Data.Night_ListItemSelected;

            AppColors_Clicked("", ListItemSelectedLayout, AppColor.Colors.ListItemSelected, DayNight_AppColor);
        }

        /// <summary>
        /// Row for list items not in the dash: picks Day_ListItemNotInDash or
        /// Night_ListItemNotInDash before the shared call.
        /// </summary>
        private void ListItemNotInDash_Clicked(object sender, EventArgs e)
        {
            if (IsDayColors)
                DayNight_AppColor = App.Colors.Data.Day_ListItemNotInDash;
            else
                DayNight_AppColor = App.Colors.Data.Night_ListItemNotInDash;

            AppColors_Clicked("", ListItemNotInDashLayout, AppColor.Colors.ListItemNotInDash, DayNight_AppColor);
        }

        /// <summary>
        /// Line separator row: Day_LineSeparator or Night_LineSeparator, passed with
        /// LineSeparatorLayout and AppColor.Colors.LineSeparator. DayNight_AppColor keeps this
        /// value after the call until another row handler runs.
        /// </summary>
        private void LineSeparator_Clicked(object sender, EventArgs e)
        {
            if (IsDayColors)
                DayNight_AppColor = App.Colors.Data.Day_LineSeparator;
            else
                DayNight_AppColor = App.Colors.Data.Night_LineSeparator;

            AppColors_Clicked("", LineSeparatorLayout, AppColor.Colors.LineSeparator, DayNight_AppColor);
        }
    }
}
