/*
 * Code-behind for the dash customization page, which builds its option rows and buttons and then
 * keeps App.VehicleDash in step with edits made on other pages. ShowPage creates every link, check
 * box and entry once. OnResume either drops a leftover DashView page on first start, or, on return
 * from DashGauges or DashDownload, applies what those pages left behind before refreshing the
 * controls through ShowPageData. DashGauges hands over its result through the static gauge lists
 * and change flags. LoadDashGauges uses them to delete, reorder and create text and graphic gauge
 * parameters, building new gauges from defaults and, when templates are on, from a template gauge,
 * and then saves the dash.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

#pragma warning disable IDE1006

namespace FennoVan
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DashCustomize : AsyncBasePage
	{
        #region Classes

        /// <summary>
        /// One text or button gauge in the order DashGauges hands back; ButtonType stays NA for a
        /// text gauge.
        /// </summary>
        public class TextGaugeList
        {
            /// <summary>
            /// Matched against BfVehicleDash.TextParameter.TextId to decide whether an entry is an
            /// existing gauge to keep or a new one to create.
            /// </summary>
            public long TextId { get; set; }
            public BfVehicleDash.TextTypes TextType { get; set; }
            /// <summary>
            /// Defaults to NA, and AddTextGauge passes it on unchanged, so a plain text gauge gets
            /// the NA button type.
            /// </summary>
            public BfVehicleDash.ButtonTypes ButtonType { get; set; } = BfVehicleDash.ButtonTypes.NA;
            public string TextName { get; set; }
            /// <summary>
            /// A public field rather than a property, so it cannot take part in property-based
            /// binding or property change notification.
            /// </summary>
            public bool IsSelected;
        }

        /// <summary>
        /// One graphic gauge in the order DashGauges hands back, matched to
        /// BfVehicleDash.GaugeParameter by GaugeId.
        /// </summary>
        public class GraphicGaugeList
        {
            /// <summary>
            /// LoadGraphicGauges and GraphicLists_Contains compare this value against
            /// GaugeParameter.GaugeId.
            /// </summary>
            public long GaugeId { get; set; }
            public BfVehicleDash.GaugeTypes GaugeType { get; set; }
            public string GaugeName { get; set; }
            /// <summary>
            /// A public field like TextGaugeList.IsSelected, not a property.
            /// </summary>
            public bool IsSelected;
        }
        #endregion

        #region Variables

        // Filled by DashGauges on leaving it, and applied by LoadDashGauges on return.
        public static List<TextGaugeList> TextGaugeLists = new List<TextGaugeList>();
        /// <summary>
        /// Static so that DashGauges can fill it while this page is not on top, and
        /// LoadGraphicGauges can read it after this page resumes.
        /// </summary>
        public static List<GraphicGaugeList> GraphicGaugeLists = new List<GraphicGaugeList>();
        /// <summary>
        /// TextGaugesChanged decides whether LoadTextGauges runs at all; the other three choose
        /// whether it removes gauges, rebuilds the order, or does both.
        /// </summary>
        public static bool TextGaugesChanged, AddedTextGauges, RemovedTextGauges, ReorderedTextGauges;
        /// <summary>
        /// The graphic counterparts of the text flags. LoadDashGauges clears only the Added,
        /// Removed and Reordered flags after saving, not the Changed flags.
        /// </summary>
        public static bool GraphicGaugesChanged, AddedGraphicGauges, RemovedGraphicGauges, ReorderedGraphicGauges;
        // Set by DashDownload while a dash is being downloaded.
        public static bool IsDownloadingDash;

        /// <summary>
        /// Replaced by the literal "Auto Saved" in the auto save help text when ShowPage builds
        /// that check box.
        /// </summary>
        private const string AutoSaveToken = "#AutoSave#";
        private const string AutoResizeToken = "#AutoResize#";

        /// <summary>
        /// Each link is built once in ShowPage by Controls.GetPageLink inside its matching layout
        /// from the XAML.
        /// </summary>
        private PageLink AddGaugesLink, ColorsLink, AudioAlertLink, GroupNoLink, ResizeDashLink, GridSizeLink;
        private PageLink GaugesPerRowPortraitLink, GaugesPerRowLandscapeLink, ResizeAppLink;
        private PageLink LoadDashLink, SaveDashLink, ShareDashLink, ImportDashLink, UploadDashLink, RemoveDashLink, DownloadLink;
        /// <summary>
        /// All of these are created in ShowPage, so ShowPageData must not run before ShowPage has
        /// finished.
        /// </summary>
        private CheckBox ShowSimpleDashCheckBox, UseTemplateCheckBox, AutoSaveCheckBox, AutoResizeCheckBox, LockGaugesCheckBox, LockOrientationCheckBox;
        private CheckBox IgnoreSingleTapCheckBox, FullScreenCheckBox, ScrollVerticalCheckBox, ScrollHorizontalCheckBox, GaugesAreCenteredCheckBox;
        private CheckBox SnapToGridCheckBox, SizeToGridCheckBox, ResizeAppLandscapeCheckBox;

        /// <summary>
        /// TextParameter is the gauge that AddTextGauge is building. TextTemplate is the template
        /// chosen by LoadTextGauges, or null when there is none. UpdateTextTemplate reads both
        /// fields, so they must be set before it runs.
        /// </summary>
        private BfVehicleDash.TextParameter TextParameter, TextTemplate;
        /// <summary>
        /// The graphic counterparts of TextParameter and TextTemplate, shared in the same way by
        /// LoadGraphicGauges, AddGraphicGauge and UpdateGaugeTemplate.
        /// </summary>
        private BfVehicleDash.GaugeParameter GaugeParameter, GaugeTemplate;
        /// <summary>
        /// Holds the reordered text list while LoadTextGauges builds it. LoadDashGauges sets it
        /// back to null before saving. LoadGraphicGauges declares a local list of the same name
        /// instead of using this field.
        /// </summary>
        private List<BfVehicleDash.TextParameter> NewParameters;
        private AudioAlert AudioAlert = new AudioAlert();
        /// <summary>
        /// LoadTextGauges and LoadGraphicGauges set IsTextGauge and IsGraphicGauge to true, and
        /// nothing shown here sets them back to false.
        /// </summary>
        private bool IsTextGauge, IsGraphicGauge, IsEditError, IsEditing;
        // Changes that SaveDash applies to every gauge
        private bool UpdateDash, UpdateGroupNo, UpdateLockGauges, UpdateSnapToGrid, UpdateSizeToGrid;
        /// <summary>
        /// Holds the group number used by the group action on this page; it starts at 0.
        /// </summary>
        private int GroupNo = 0;
        /// <summary>
        /// 0 means the resize applies to the whole dash. Any other number makes SetResizeButton
        /// show the group label, and it is also the value ShowPage writes into ResizeGroupNoEntry.
        /// </summary>
        private int ResizeGroupNo = 0;
        /// <summary>
        /// A factor of 1 leaves the size unchanged; ShowPage shows this starting value in
        /// ResizeFactorEntry.
        /// </summary>
        private double ResizeFactor = 1;

        /// <summary>
        /// Filled by LoadAppDevices in the same order as ResizeAppPicker's items, so a picker index
        /// can be used directly as an index into this list.
        /// </summary>
        private List<AppDevices> ResizeAppDevices = new List<AppDevices>();
        private AppDevices AppDevice;
        /// <summary>
        /// Its value is passed to Controls.GetCheckBoxRow in ShowPage as the starting state of the
        /// landscape check box.
        /// </summary>
        private bool IsResizeAppLandscape;
        private double AppWidth, AppHeight, ResizeAppFactor;

        /// <summary>
        /// True only when a dash is loaded and has at least one text or graphic gauge. For example,
        /// 0 text gauges plus 3 graphic gauges gives 3, so the result is true. It decides whether
        /// the gauge action buttons are enabled.
        /// </summary>
        private bool GaugesExists
        {
            get { return App.VehicleDash != null && App.VehicleDash.TextCount + App.VehicleDash.GaugeCount > 0; }
        }
        #endregion

        #region Page Methods

        /// <summary>
        /// Builds the page's controls once. The base page is shown first, then the title row, then
        /// each option row in the order its layout appears. The resize rows, the app device picker
        /// and the action buttons come last, and two sections are hidden at the end.
        /// </summary>
        public async override Task ShowPage(ContentPage ContentPage)
        {
            // Runs first so the base page is set up before any control on this page is configured.
            await base.ShowPage(this);

            // set these before LoadDashGauges
            Controls.SetRowHeader(PageTitle, Language.Base.Dash_Customize_Title, TextSizes.TextBody);

            // Resets the shared row title width before the rows below each set their own title
            // width.
            Controls.ResetRowTitleWidth();

            // do not ref base ShowGauges() because each instance is different
            AddGaugesLink = Controls.GetPageLink(AddGaugesLayout, Language.Base.Dash_Customize_AddRemoveGauges, Language.Base.Dash_Customize_AddRemoveGaugesText, TextSizes.TextSettings, false);
            ColorsLink = Controls.GetPageLink(ColorsLayout, Language.Base.CustomColors_ColorsTitle, Language.Base.CustomColors_ColorsDashText, TextSizes.TextSettings, false);
            ShowSimpleDashCheckBox = Controls.GetCheckBoxLeft(ShowSimpleDashLayout, Language.Base.Dash_Customize_ShowSimpleDash, Language.Base.Dash_Customize_ShowSimpleDashText);
            UseTemplateCheckBox = Controls.GetCheckBoxLeft(UseTemplateLayout, Language.Base.Dash_Customize_UseTemplate, Language.Base.Dash_Customize_UseTemplateText);
            AutoSaveCheckBox = Controls.GetCheckBoxLeft(AutoSaveLayout, Language.Base.Dash_Customize_AutoSave, Language.Base.Dash_Customize_AutoSaveText.Replace(AutoSaveToken, "Auto Saved"));
            AutoResizeCheckBox = Controls.GetCheckBoxLeft(AutoResizeLayout, Language.Base.Dash_Customize_AutoResize, Language.Base.Dash_Customize_AutoResizeText);
            LockGaugesCheckBox = Controls.GetCheckBoxLeft(LockGaugesLayout, Language.Base.Dash_Customize_LockGauges, Language.Base.Dash_Customize_LockGaugesText);
            LockOrientationCheckBox = Controls.GetCheckBoxLeft(LockOrientationLayout, Language.Base.Dash_Customize_LockOrientation, Language.Base.Dash_Customize_LockOrientationText.Replace("#Settings_LockOrientation#", Language.Base.Settings_LockOrientation));
            IgnoreSingleTapCheckBox = Controls.GetCheckBoxLeft(IgnoreSingleTapLayout, Language.Base.Dash_Customize_IgnoreSingleTap, Language.Base.Dash_Customize_IgnoreSingleTapText);
            FullScreenCheckBox = Controls.GetCheckBoxLeft(FullScreenLayout, Language.Base.Dash_Customize_FullScreen, Language.Base.Dash_Customize_FullScreenText);
            ScrollVerticalCheckBox = Controls.GetCheckBoxLeft(ScrollVerticalLayout, Language.Base.Dash_Customize_ScrollVertical, Language.Base.Dash_Customize_ScrollVerticalText);
            ScrollHorizontalCheckBox = Controls.GetCheckBoxLeft(ScrollHorizontalLayout, Language.Base.Dash_Customize_ScrollHorizontal, Language.Base.Dash_Customize_ScrollHorizontalText);
            GaugesAreCenteredCheckBox = Controls.GetCheckBoxLeft(GaugesAreCenteredLayout, Language.Base.Dash_Customize_AreCenteredAll, Language.Base.Dash_Customize_AreCenteredAllText);
            GroupNoLink = Controls.GetPageLink(GroupNoLayout, Language.Base.Gauges_Common_GroupNo, Language.Base.Dash_Customize_GroupNoText, TextSizes.TextSettings, false);
            Controls.SetRowTitle(GroupNoText, Language.Base.Dash_Customize_GroupNo, TextSizes.TextSettings, 28);
            // The group number entry starts empty; the number typed here is what the group button
            // acts on.
            GroupNoEntry.SetProperties(KeyboardTypes.Numeric, TextSizes.TextSettings, "", 60);
            GroupButton.Text = Language.Base.Dash_Customize_GroupButton;
            ResizeDashLink = Controls.GetPageLink(ResizeDashLayout, Language.Base.Dash_Customize_ResizeDash, Language.Base.Dash_Customize_ResizeDashText, TextSizes.TextSettings, false);
            Controls.SetRowTitle(ResizeGroupNoText, Language.Base.Dash_Customize_ResizeGroup, TextSizes.TextSettings, 34);
            // Starts from the field's value of 0, so the resize button first acts on the whole
            // dash.
            ResizeGroupNoEntry.SetProperties(ResizeGroupNo.ToString(), KeyboardTypes.Numeric, TextSizes.TextSettings, "", 80);
            Controls.SetRowTitle(ResizeFactorText, Language.Base.Dash_Customize_ResizeFactor, TextSizes.TextSettings, 34);
            ResizeFactorEntry.SetProperties(ResizeFactor.ToString(), KeyboardTypes.Numeric, TextSizes.TextSettings, "", 80);
            // Must come after ResizeGroupNo is set, because the button label is picked from that
            // value.
            SetResizeButton();
            GridSizeLink = Controls.GetPageLink(GridSizeLayout, Language.Base.Dash_Customize_GridSize, Language.Base.Dash_Customize_GridSizeText, TextSizes.TextSettings, false);
            Controls.SetRowTitle(GridSizeHorizontalText, Language.Base.Dash_Customize_GridSizeHorizontal, TextSizes.TextSettings, 56);
            Controls.SetRowTitle(GridSizeVerticalText, Language.Base.Dash_Customize_GridSizeVertical, TextSizes.TextSettings, 56);
            GridSizeHorizontalEntry.SetProperties(KeyboardTypes.Numeric, TextSizes.TextSettings, "", 54);
            GridSizeVerticalEntry.SetProperties(KeyboardTypes.Numeric, TextSizes.TextSettings, "", 54);
            SnapToGridCheckBox = Controls.GetCheckBoxLeft(SnapToGridLayout, Language.Base.Gauges_Common_SnapToGrid, Language.Base.Gauges_Common_SnapToGridText + Language.Base.Dash_Customize_UpdateAllGauges);
            SizeToGridCheckBox = Controls.GetCheckBoxLeft(SizeToGridLayout, Language.Base.Gauges_Common_SizeToGrid, Language.Base.Gauges_Common_SizeToGridText + Language.Base.Dash_Customize_UpdateAllGauges);
            // The range alert help text is built by appending the audio alert setting's name and a
            // closing quote and full stop to the base text.
            string Message = Language.Base.Dash_Customize_RangeAlertsText + Language.Base.Settings_AudioAlert + "'.";
            AudioAlertLink = Controls.GetPageLink(AudioAlertLayout, Language.Base.Dash_Customize_RangeAlerts, Message, TextSizes.TextSettings, false);
            GaugesPerRowPortraitLink = Controls.GetPageLink(GaugesPerRowPortraitLayout, Language.Base.Dash_Customize_PerRowPortrait, Language.Base.Dash_Customize_PerRowPortraitText, TextSizes.TextSettings, false);
            GaugesPerRowLandscapeLink = Controls.GetPageLink(GaugesPerRowLandscapeLayout, Language.Base.Dash_Customize_PerRowLandscape, Language.Base.Dash_Customize_PerRowLandscapeText, TextSizes.TextSettings, false);
            // These two entries get 0 as their last argument, where the other entries on this page
            // get a positive width.
            GaugesPerRowPortraitEntry.SetProperties(KeyboardTypes.Numeric, TextSizes.TextSettings, "", 0);

            GaugesPerRowLandscapeEntry.SetProperties(KeyboardTypes.Numeric, TextSizes.TextSettings, "", 0);
            LoadDashLink = Controls.GetPageLink(LoadDashLayout, Language.Base.Dash_Customize_Load, Language.Base.Dash_Customize_LoadText, TextSizes.TextSettings, false);
            SaveDashLink = Controls.GetPageLink(SaveDashLayout, Language.Base.Dash_Customize_Save, Language.Base.Dash_Customize_SaveText, TextSizes.TextSettings, false);
            ShareDashLink = Controls.GetPageLink(ShareDashLayout, Language.Base.Dash_Customize_Share, Language.Base.Dash_Customize_ShareText, TextSizes.TextSettings, false);
            ImportDashLink = Controls.GetPageLink(ImportDashLayout, Language.Base.Dash_Customize_Import, Language.Base.Dash_Customize_ImportText, TextSizes.TextSettings, false);
            UploadDashLink = Controls.GetPageLink(UploadDashLayout, Language.Base.Dash_Customize_Upload, Language.Base.Dash_Customize_UploadText, TextSizes.TextSettings, false);
            RemoveDashLink = Controls.GetPageLink(RemoveDashLayout, Language.Base.Dash_Customize_Remove, Language.Base.Dash_Customize_RemoveText, TextSizes.TextSettings, false);
            DownloadLink = Controls.GetPageLink(DownloadLayout, Language.Base.Dash_Customize_Download, Language.Base.Dash_Customize_DownloadText, TextSizes.TextSettings, false);
            ResizeAppLink = Controls.GetPageLink(ResizeAppLayout, Language.Base.Dash_Customize_ResizeApp, Language.Base.Dash_Customize_ResizeAppText, TextSizes.TextSettings, false);
            // Unlike the other check boxes, this one is built as a compact row that takes its
            // starting state from IsResizeAppLandscape.
            ResizeAppLandscapeCheckBox = Controls.GetCheckBoxRow(ResizeAppLandscapeLayout, IsResizeAppLandscape, Language.Base.Dash_Customize_ResizeAppLandscape, TextSizes.TextPickerItem);
            Controls.SetRowTitle(ResizeAppWidthText, Language.Base.Dash_Customize_ResizeAppWidth, TextSizes.TextPickerItem, 35);
            Controls.SetRowTitle(ResizeAppHeightText, Language.Base.Dash_Customize_ResizeAppHeight, TextSizes.TextPickerItem, 35);
            ResizeAppWidthEntry.SetProperties(KeyboardTypes.Numeric, TextSizes.TextSettings, "", 70);
            ResizeAppHeightEntry.SetProperties(KeyboardTypes.Numeric, TextSizes.TextSettings, "", 70);

            Controls.SetRowPicker(ResizeAppPicker, ResizeAppDevicesTitle, Language.Base.Dash_Customize_ResizeAppDevices, 50, TextAlignment.Center);
            // Clearing first keeps the device names from being added a second time if ShowPage
            // runs again on this instance.
            ResizeAppPicker.Items.Clear();
            LoadAppDevices();
            foreach (AppDevices item in ResizeAppDevices)
                ResizeAppPicker.Items.Add(item.Name);
            // Index 0 is the Unknown entry with no size, so no preset screen size is chosen at the
            // start.
            ResizeAppPicker.SelectedIndex = 0;
            ResizeAppButton.Text = Language.Base.Dash_Customize_ResizeAppButton;
            // The resize app button starts disabled; nothing shown in this page enables it again.
            ResizeAppButton.IsEnabled = false;
            ShowButton.SetProperties(Language.Base.Dash_Customize_ShowButton, 28);
            CustomizeButton.SetProperties(Language.Base.Dash_Customize_CustomizeButton, 38);
            ClearButton.SetProperties(Language.Base.Dash_Customize_ClearButton, 28);

            // The resize app section and the full screen option start hidden whatever the dash
            // settings hold.
            ResizeAppLayouts.IsVisible = false;
            FullScreenLayout.IsVisible = false;
        }

        /// <summary>
        /// Passes false for IsMoreDataToConnect to the base whatever the caller sent, and returns
        /// false only when the base connection fails.
        /// </summary>
        public async override Task<bool> ConnectData(bool ForceMonitoring = false, bool ForceShowVehicleVIN = false, bool IsReconnectingData = false, bool IsMoreDataToConnect = true)
        {
            if (!await base.ConnectData(ForceMonitoring, ForceShowVehicleVIN, IsReconnectingData, false))
                return false;

            return true;
        }
        #endregion

        #region Misc Methods

        /// <summary>
        /// Enables the gauge action buttons only when the current dash has gauges, as worked out by
        /// GaugesExists.
        /// </summary>
        private void SetButtons()
        {
            SetButtons(GaugesExists);
        }

        /// <summary>
        /// Turns all five gauge action buttons on or off together. OnResume passes false to block
        /// them while data loads.
        /// </summary>
        private void SetButtons(bool Enable)
        {
            GroupButton.IsEnabled = Enable;
            ResizeButton.IsEnabled = Enable;
            ShowButton.IsEnabled = Enable;
            CustomizeButton.IsEnabled = Enable;
            ClearButton.IsEnabled = Enable;
        }

        /// <summary>
        /// Screen sizes offered for resizing the app, landscape first. The first entry has no size,
        /// so its width and height are typed in.
        /// </summary>
        private void LoadAppDevices()
        {
            // Each row is a width followed by a height, and every row is wider than it is tall.
            double[,] Sizes = { { 800, 480 }, { 854, 480 }, { 1024, 600 }, { 1280, 720 }, { 1280, 800 }, { 1920, 1080 }, { 1920, 1200 } };

            // Cleared first so that calling this again rebuilds the list instead of growing it.
            ResizeAppDevices.Clear();
            ResizeAppDevices.Add(new AppDevices { Name = Language.Base.Unknown, Width = 0, Height = 0 });
            for (int i = 0; i < Sizes.GetLength(0); i++)
                ResizeAppDevices.Add(new AppDevices { Name = Sizes[i, 0] + " x " + Sizes[i, 1], Width = Sizes[i, 0], Height = Sizes[i, 1] });
        }

        /// <summary>
        /// The label shows a whole-dash resize when ResizeGroupNo is 0 and a group resize for any
        /// other value.
        /// </summary>
        private void SetResizeButton()
        {
            if (ResizeGroupNo == 0)
                ResizeButton.Text = Language.Base.Dash_Customize_ResizeButtonDash;
            else
                ResizeButton.Text = Language.Base.Dash_Customize_ResizeButtonGroup;
        }
        #endregion

        #region OnResume Methods

        // fires after ConnectData, but not when sub-page pops on top of this page and is then removed
        public async override Task OnResume()
        {
            // Does nothing while the app is browsing, so neither the page data nor the enabled
            // state of the buttons changes.
            if (App.IsBrowsing)
                return;

            // Marks the page as not loaded while it refreshes; the flag is set back to true only
            // after the controls have been filled.
            IsPageLoaded = false;
            // Read before base.OnResume runs, so the branch below sees the value the page had when
            // this method was entered.
            bool IsStarting = IsPageStarting;
            await base.OnResume();
            // Disables the gauge action buttons until the data below has been applied.
            SetButtons(false);
            if (IsStarting)
            {
                // DashView.OnResume() is not always called before a rotation occurs
                if (!App.IsRotatingPage && App.PreviousPageId == App.ClassId(App.Pages.DashView))
                    App.RemovePreviousPage(App.ClassId(App.Pages.DashView));
            }
            else
            {
                // The gauge editor has just been closed, so apply the list and flags it left in
                // the static fields.
                if (App.PreviousPageId == App.ClassId(App.Pages.DashGauges))
                    await LoadDashGauges();
                else if (App.PreviousPageId == App.ClassId(App.Pages.DashDownload))
                {
                    // Polls every 100 ms until DashDownload clears IsDownloadingDash, so the
                    // import only starts once the download has finished. If the flag is never
                    // cleared, this loop keeps waiting.
                    while (IsDownloadingDash)
                        await Helper.SleepAsync(100);
                    await SetImportDownloadData();
                }
            }

            // Runs on every path past the browsing check, so the controls always show the current
            // dash after a start, a return from a sub-page or an import.
            ShowPageData();
            SetButtons();
            IsPageLoaded = true;

            await EnablePage();
        }

        /// <summary>
        /// Returns at once when neither gauge kind changed. Otherwise it applies text changes first
        /// and then graphic changes, clears the hand-off list, saves the dash, and clears the
        /// Added, Removed and Reordered flags so the next return starts from a clean state.
        /// </summary>
        private async Task LoadDashGauges()
        {
            if (!(TextGaugesChanged || GraphicGaugesChanged))
                return;

            if (TextGaugesChanged)
                await LoadTextGauges();
            if (GraphicGaugesChanged)
                await LoadGraphicGauges();

            // Drops the list built by LoadTextGauges before the dash is saved, because
            // App.VehicleDash.TextParameters now holds its own copy.
            NewParameters = null;
            await SaveDash();
            AddedTextGauges = false;
            RemovedTextGauges = false;
            ReorderedTextGauges = false;
            AddedGraphicGauges = false;
            RemovedGraphicGauges = false;
            ReorderedGraphicGauges = false;
        }

        /// <summary>
        /// Updates App.VehicleDash.TextParameters to match TextGaugeLists in two steps. First it
        /// removes parameters whose id is no longer listed. Then, if gauges were added or
        /// reordered, it rebuilds the list in TextGaugeLists order, reusing existing parameters and
        /// creating new ones for unknown ids.
        /// </summary>
        private async Task LoadTextGauges()
        {
            IsTextGauge = true;

            // the list must be adjusted first, before any re-ordering takes place
            if (RemovedTextGauges)
            {
                // Each pass removes at most one parameter and then breaks out, because RemoveAt
                // shifts the later entries. The outer loop repeats until a full pass removes
                // nothing. For example, ids [5,7,8] with the list holding [7] take three passes:
                // one removes 5, one removes 8, and the last removes nothing and stops.
                bool IsRemoved = true;
                while (IsRemoved)
                {
                    IsRemoved = false;
                    for (int Index = 0; Index < App.VehicleDash.TextParameters.Count; Index++)
                    {
                        TextGaugeList Temp = new TextGaugeList();
                        Temp.TextId = App.VehicleDash.TextParameters[Index].TextId;
                        if (!TextLists_Contains(Temp.TextId))
                        {
                            App.VehicleDash.TextParameters.RemoveAt(Index);
                            IsRemoved = true;
                            break;
                        }
                    }
                }
            }

            // update the positions first
            if (AddedTextGauges || ReorderedTextGauges)
            {
                NewParameters = new List<BfVehicleDash.TextParameter>();

                // Follows TextGaugeLists order, so the rebuilt dash takes the order chosen in
                // DashGauges. For example, a dash with [7] and a list of [7,9] reuses gauge 7 and
                // creates gauge 9, which gives [7,9].
                for (int ListIndex = 0; ListIndex < TextGaugeLists.Count; ListIndex++)
                {
                    TextGaugeList Temp = new TextGaugeList();
                    Temp.TextId = TextGaugeLists[ListIndex].TextId;
                    Temp.TextType = TextGaugeLists[ListIndex].TextType;
                    Temp.ButtonType = TextGaugeLists[ListIndex].ButtonType;
                    bool Add = true;

                    // get the template for the DashView
                    TextTemplate = null;

                    // find the text ID which maybe old or new
                    BfVehicleDash.TextParameter Parameter;
                    // A template is looked for only while gauges are being added with templates
                    // turned on. The template check runs before the id check in each step, and the
                    // loop stops at the first id match. For a new entry no id matches, so the
                    // whole list is scanned and the first template gauge found becomes the
                    // template.
                    for (Int32 ParameterIndex = 0; ParameterIndex < App.VehicleDash.TextParameters.Count; ParameterIndex++)
                    {
                        Parameter = App.VehicleDash.TextParameters[ParameterIndex];

                        if (AddedTextGauges && App.VehicleDash.Data.UseTemplate && Parameter.IsTemplate && TextTemplate == null)
                            TextTemplate = Parameter;

                        if (Temp.TextId == Parameter.TextId)
                        {
                            // no need to add this one, just re-order it when saved
                            Add = false;
                            NewParameters.Add(Parameter);
                            break;
                        }
                    }

                    // need to load a new text gauge
                    if (Add)
                    {
                        // Ids that no current parameter has become new gauges built from defaults,
                        // with any template found above applied by AddTextGauge.
                        Parameter = await AddTextGauge(Temp.TextType, Temp.TextId, Temp.ButtonType);
                        NewParameters.Add(Parameter);
                    }
                }

                // be sure to clear out the list prior to re-ordering it, as the list will be increasing in size
                App.VehicleDash.TextParameters.Clear();
                // A new list is built from NewParameters, so the dash does not share its list with
                // the working list.
                App.VehicleDash.TextParameters = new List<BfVehicleDash.TextParameter>(NewParameters);
            }
        }

        /// <summary>
        /// A linear search of TextGaugeLists by id; it returns false when the list is empty.
        /// </summary>
        private bool TextLists_Contains(long TextId)
        {
            for (int Index = 0; Index < TextGaugeLists.Count; Index++)
            {
                if (TextId == TextGaugeLists[Index].TextId)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Does the same as LoadTextGauges for graphic gauges, with one extra step: when a graphic
        /// gauge is removed, the text gauge found for its gauge type is unlinked from it.
        /// </summary>
        private async Task LoadGraphicGauges()
        {
            IsGraphicGauge = true;

            if (RemovedGraphicGauges)
            {
                // Uses the same repeat-after-each-removal pass as the text list, so RemoveAt never
                // shifts entries under a loop that is still running.
                bool IsRemoved = true;
                while (IsRemoved)
                {
                    IsRemoved = false;
                    for (int Index = 0; Index < App.VehicleDash.GaugeParameters.Count; Index++)
                    {
                        GraphicGaugeList Temp = new GraphicGaugeList();
                        Temp.GaugeId = App.VehicleDash.GaugeParameters[Index].GaugeId;
                        Temp.GaugeType = App.VehicleDash.GaugeParameters[Index].GaugeType;
                        Temp.GaugeName = App.VehicleDash.GetGraphicGaugeName(Index, Temp.GaugeType);
                        if (!GraphicLists_Contains(Temp.GaugeId))
                        {
                            App.VehicleDash.GaugeParameters.RemoveAt(Index);

                            // unlink the removed graphic gauge from its text gauge
                            BfVehicleDash.TextParameter Tparameter = App.VehicleDash.GetTextParameter(Temp.GaugeType);
                            // There may be no text gauge for this gauge type; in that case only
                            // the graphic gauge is removed.
                            if (Tparameter != null)
                                Tparameter.GraphicGaugeId = 0;
                            IsRemoved = true;
                            break;
                        }
                    }
                }
            }

            // update the positions first
            if (AddedGraphicGauges || ReorderedGraphicGauges)
            {
                // A local list with the same name as the text field NewParameters, so the field is
                // left as it is here.
                List<BfVehicleDash.GaugeParameter> NewParameters = new List<BfVehicleDash.GaugeParameter>();

                for (int ListIndex = 0; ListIndex < GraphicGaugeLists.Count; ListIndex++)
                {
                    GraphicGaugeList Temp = new GraphicGaugeList();
                    Temp.GaugeId = GraphicGaugeLists[ListIndex].GaugeId;
                    Temp.GaugeType = GraphicGaugeLists[ListIndex].GaugeType;
                    Temp.GaugeName = GraphicGaugeLists[ListIndex].GaugeName;
                    bool Add = true;

                    // get the template for the DashView
                    GaugeTemplate = null;

                    // find the gauge ID which maybe old or new
                    BfVehicleDash.GaugeParameter Parameter;
                    for (int ParameterIndex = 0; ParameterIndex < App.VehicleDash.GaugeParameters.Count; ParameterIndex++)
                    {
                        Parameter = App.VehicleDash.GaugeParameters[ParameterIndex];

                        // Uses the same template search as the text path: the first template gauge
                        // found before an id match, and only while adding with templates turned
                        // on.
                        if (AddedGraphicGauges && App.VehicleDash.Data.UseTemplate && Parameter.IsTemplate && GaugeTemplate == null)
                            GaugeTemplate = Parameter;

                        if (Temp.GaugeId == Parameter.GaugeId)
                        {
                            // no need to add this one, just re-order it when saved
                            Add = false;
                            NewParameters.Add(Parameter);
                            break;
                        }
                    }

                    // need to load a new graphic gauge
                    if (Add)
                    {
                        Parameter = await AddGraphicGauge(Temp.GaugeType, Temp.GaugeId);
                        NewParameters.Add(Parameter);
                    }
                }

                // be sure to clear out the list prior to re-ordering it, as the list will be increasing in size
                App.VehicleDash.GaugeParameters.Clear();
                // A new list is built from the local NewParameters list and assigned to the dash's
                // graphic gauges.
                App.VehicleDash.GaugeParameters = new List<BfVehicleDash.GaugeParameter>(NewParameters);
            }
        }

        /// <summary>
        /// A linear search of GraphicGaugeLists by gauge id; it returns false when the list is
        /// empty.
        /// </summary>
        private bool GraphicLists_Contains(long GaugeId)
        {
            for (int Index = 0; Index < GraphicGaugeLists.Count; Index++)
            {
                if (GaugeId == GraphicGaugeLists[Index].GaugeId)
                    return true;
            }
            return false;
        }

        // caller must have set IsTextGauge properly before setting
        private async Task<BfVehicleDash.TextParameter> AddTextGauge(BfVehicleDash.TextTypes TextType, long TextId, BfVehicleDash.ButtonTypes ButtonType = BfVehicleDash.ButtonTypes.NA)
        {

            // load new gauge into positions 0,0
            TextParameter = App.VehicleDash.LoadDefaultTextParameter(TextType, ButtonType, TextId);

            // update the template so the default gauge refects it (already cloned)
            if (TextTemplate != null)
                UpdateTextTemplate();
            // Fuel volume, fuel fill-up and GPS checks run after any template has been applied, so
            // they act on the finished parameter.
            App.VehicleDash.UpdateFuelVolume(TextParameter);
            await CheckFuelFillUp(TextParameter);
            await CheckGPSRequired(TextParameter, null);
            return TextParameter;
        }

        /// <summary>
        /// Copies the template's look and size onto the new TextParameter. This covers display
        /// flags, grid options, fonts, size, tire and group numbers, alert settings, margins,
        /// borders, alignment and colors. The position is not copied.
        /// </summary>
        private void UpdateTextTemplate()
        {

            TextParameter.ShowUM = TextTemplate.ShowUM;
            TextParameter.ShowName = TextTemplate.ShowName;
            TextParameter.ShowDirection = TextTemplate.ShowDirection;
            TextParameter.SnapToGrid = TextTemplate.SnapToGrid;
            TextParameter.SizeToGrid = TextTemplate.SizeToGrid;

            TextParameter.NameFontSize = TextTemplate.NameFontSize;
            TextParameter.ValueFontSize = TextTemplate.ValueFontSize;

            TextParameter.NameFontAttribute = TextTemplate.NameFontAttribute;
            TextParameter.ValueFontAttribute = TextTemplate.ValueFontAttribute;

            TextParameter.GaugePercent = TextTemplate.GaugePercent;
            TextParameter.GaugeWidth = TextTemplate.GaugeWidth;
            TextParameter.GaugeHeight = TextTemplate.GaugeHeight;
            TextParameter.ActualWidth = TextTemplate.ActualWidth;
            TextParameter.ActualHeight = TextTemplate.ActualHeight;
            TextParameter.TireNo = TextTemplate.TireNo;
            TextParameter.GroupNo = TextTemplate.GroupNo;

            // Decimals are copied only when neither the new gauge nor the template holds -999, so
            // a gauge whose value is -999 keeps it.
            if (TextParameter.Decimals != -999)
                if (TextTemplate.Decimals != -999)
                    TextParameter.Decimals = TextTemplate.Decimals;

            // Copy is called on the new gauge's existing alert objects, so the template's alerts
            // are not assigned to the new gauge.
            TextParameter.WarningLowRange.Alert.Copy(TextTemplate.WarningLowRange.Alert);
            TextParameter.WarningHighRange.Alert.Copy(TextTemplate.WarningHighRange.Alert);
            TextParameter.DangerLowRange.Alert.Copy(TextTemplate.DangerLowRange.Alert);
            TextParameter.DangerHighRange.Alert.Copy(TextTemplate.DangerHighRange.Alert);
            TextParameter.AlertBackground = TextTemplate.AlertBackground;
            TextParameter.ShowDrivingAlert = TextTemplate.ShowDrivingAlert;
            TextParameter.ShowVisibleAlert = TextTemplate.ShowVisibleAlert;

            TextParameter.MarginLeft = TextTemplate.MarginLeft;
            TextParameter.MarginRight = TextTemplate.MarginRight;
            TextParameter.MarginTop = TextTemplate.MarginTop;
            TextParameter.MarginBottom = TextTemplate.MarginBottom;
            TextParameter.MarginMiddle = TextTemplate.MarginMiddle;

            // Images and their opacity and aspect-ratio setting are copied only to image-only
            // gauges that are neither icon-only nor map gauges.
            if (TextParameter.IsImageOnly && !TextParameter.IsIconOnly && !TextParameter.IsMapGauge)
            {
                TextParameter.DayImage = TextTemplate.DayImage;
                TextParameter.NightImage = TextTemplate.NightImage;
                TextParameter.ImageOpacity = TextTemplate.ImageOpacity;
                TextParameter.IsResizeAR = TextTemplate.IsResizeAR;
            }

            TextParameter.ShowBorderTop = TextTemplate.ShowBorderTop;
            TextParameter.ShowBorderBottom = TextTemplate.ShowBorderBottom;
            TextParameter.ShowBorderLeft = TextTemplate.ShowBorderLeft;
            TextParameter.ShowBorderRight = TextTemplate.ShowBorderRight;

            TextParameter.VerticalAlignment = TextTemplate.VerticalAlignment;
            TextParameter.HorizontalAlignment = TextTemplate.HorizontalAlignment;

            // clone each color properly
            App.VehicleDash.LoadTemplateColors(TextParameter, TextTemplate);
        }

        // caller must have set IsTextGauge properly before setting
        private async Task<BfVehicleDash.GaugeParameter> AddGraphicGauge(BfVehicleDash.GaugeTypes GaugeType, long GaugeId)
        {

            // no need to reload the specification file again, just re-load the default values of the 'old' setting
            GaugeParameter = App.VehicleDash.LoadDefaultGaugeParameter(GaugeType, false, GaugeId, true);

            // update the template (already cloned)
            if (GaugeTemplate != null)
                UpdateGaugeTemplate();
            // Runs after any template is applied, so the fuel volume and GPS checks see the final
            // parameter.
            App.VehicleDash.UpdateFuelVolume(GaugeParameter);
            await CheckGPSRequired(null, GaugeParameter);

            // if the simple dash, always lock
            if (App.VehicleDash.Data.IsSimpleDash)
                GaugeParameter.IsLocked = true;

            return GaugeParameter;
        }

        /// <summary>
        /// Copies the template's style onto the new GaugeParameter and marks the gauge as new.
        /// Besides the fields it shares with the text copy, it copies dial geometry, scale, needle
        /// and label options. It has no Decimals or image handling beyond what is shown.
        /// </summary>
        private void UpdateGaugeTemplate()
        {
            // The gauge is marked new and its AbsoluteX is set to 0, so the template's position is
            // not used.
            GaugeParameter.IsNew = true;
            GaugeParameter.AbsoluteX = 0;
            GaugeParameter.AbsoluteX = 0;
            GaugeParameter.IsLinearGauge = GaugeTemplate.IsLinearGauge;

            GaugeParameter.ShowUM = GaugeTemplate.ShowUM;
            GaugeParameter.ShowName = GaugeTemplate.ShowName;
            GaugeParameter.SnapToGrid = GaugeTemplate.SnapToGrid;
            GaugeParameter.SizeToGrid = GaugeTemplate.SizeToGrid;

            GaugeParameter.NameFontSize = GaugeTemplate.NameFontSize;
            GaugeParameter.ValueFontSize = GaugeTemplate.ValueFontSize;

            GaugeParameter.NameFontAttribute = GaugeTemplate.NameFontAttribute;
            GaugeParameter.ValueFontAttribute = GaugeTemplate.ValueFontAttribute;

            GaugeParameter.GaugePercent = GaugeTemplate.GaugePercent;
            GaugeParameter.GaugeWidth = GaugeTemplate.GaugeWidth;
            GaugeParameter.GaugeHeight = GaugeTemplate.GaugeHeight;
            GaugeParameter.ActualWidth = GaugeTemplate.ActualWidth;
            GaugeParameter.ActualHeight = GaugeTemplate.ActualHeight;

            GaugeParameter.GroupNo = GaugeTemplate.GroupNo;

            // Uses the same -999 rule as the text gauge: Decimals are copied only when both sides
            // hold another value.
            if (GaugeParameter.Decimals != -999)
                if (GaugeTemplate.Decimals != -999)
                    GaugeParameter.Decimals = GaugeTemplate.Decimals;

            GaugeParameter.WarningLowRange.Alert.Copy(GaugeTemplate.WarningLowRange.Alert);
            GaugeParameter.WarningHighRange.Alert.Copy(GaugeTemplate.WarningHighRange.Alert);
            GaugeParameter.DangerLowRange.Alert.Copy(GaugeTemplate.DangerLowRange.Alert);
            GaugeParameter.DangerHighRange.Alert.Copy(GaugeTemplate.DangerHighRange.Alert);
            GaugeParameter.ShowDrivingAlert = GaugeTemplate.ShowDrivingAlert;
            GaugeParameter.ShowVisibleAlert = GaugeTemplate.ShowVisibleAlert;

            GaugeParameter.MarginLeft = GaugeTemplate.MarginLeft;
            GaugeParameter.MarginRight = GaugeTemplate.MarginRight;
            GaugeParameter.MarginTop = GaugeTemplate.MarginTop;
            GaugeParameter.MarginBottom = GaugeTemplate.MarginBottom;
            GaugeParameter.MarginMiddle = GaugeTemplate.MarginMiddle;

            GaugeParameter.StartAngle = GaugeTemplate.StartAngle;
            GaugeParameter.SweepAngle = GaugeTemplate.SweepAngle;
            GaugeParameter.RangeWidth = GaugeTemplate.RangeWidth;
            GaugeParameter.KnobRadius = GaugeTemplate.KnobRadius;
            GaugeParameter.NeedleLength = GaugeTemplate.NeedleLength;
            GaugeParameter.NeedleThickness = GaugeTemplate.NeedleThickness;

            GaugeParameter.ScaleLabelFontSize = GaugeTemplate.ScaleLabelFontSize;
            GaugeParameter.ScaleOnTop = GaugeTemplate.ScaleOnTop;
            GaugeParameter.GradientBar = GaugeTemplate.GradientBar;

            GaugeParameter.CounterClockwise = GaugeTemplate.CounterClockwise;
            GaugeParameter.VerticalOrientation = GaugeTemplate.VerticalOrientation;
            GaugeParameter.ShowTail = GaugeTemplate.ShowTail;
            GaugeParameter.MatchNeedleColor = GaugeTemplate.MatchNeedleColor;

            GaugeParameter.ShowLabels = GaugeTemplate.ShowLabels;
            GaugeParameter.ShowRanges = GaugeTemplate.ShowRanges;
            GaugeParameter.ShowGoodGreen = GaugeTemplate.ShowGoodGreen;
            GaugeParameter.ShowValueLabels = GaugeTemplate.ShowValueLabels;

            // clone each color properly
            App.VehicleDash.LoadTemplateColors(GaugeParameter, GaugeTemplate);
        }

        /// <summary>
        /// Fills every option control from App.VehicleDash.Data, so it assumes a dash is loaded and
        /// that ShowPage has created the controls. Numbers are shown with NumericToString using 2
        /// and false. The layout and scroll checks run last, after all values are in place.
        /// </summary>
        private void ShowPageData()
        {
            ShowSimpleDashCheckBox.IsChecked = App.VehicleDash.Data.IsSimpleDash;
            UseTemplateCheckBox.IsChecked = App.VehicleDash.Data.UseTemplate;
            LockGaugesCheckBox.IsChecked = App.VehicleDash.Data.LockGauges;
            LockOrientationCheckBox.IsChecked = App.VehicleDash.Data.LockOrientation;
            IgnoreSingleTapCheckBox.IsChecked = App.VehicleDash.Data.IgnoreSingleTap;
            AutoSaveCheckBox.IsChecked = App.VehicleDash.Data.AutoSaveDash;
            AutoResizeCheckBox.IsChecked = App.VehicleDash.Data.AutoResizeDash;
            FullScreenCheckBox.IsChecked = App.VehicleDash.Data.FullScreen;
            ScrollVerticalCheckBox.IsChecked = App.VehicleDash.Data.ScrollVertical;
            ScrollHorizontalCheckBox.IsChecked = App.VehicleDash.Data.ScrollHorizontal;
            GaugesAreCenteredCheckBox.IsChecked = App.VehicleDash.Data.IsCentered;
            GaugesPerRowPortraitEntry.Text = Helper.NumericToString(App.VehicleDash.Data.GaugesPerRowPortrait, 2, false);
            GaugesPerRowLandscapeEntry.Text = Helper.NumericToString(App.VehicleDash.Data.GaugesPerRowLandscape, 2, false);
            GridSizeVerticalEntry.Text = Helper.NumericToString(App.VehicleDash.Data.GridSizeVertical, 2, false);
            GridSizeHorizontalEntry.Text = Helper.NumericToString(App.VehicleDash.Data.GridSizeHorizontal, 2, false);
            SnapToGridCheckBox.IsChecked = App.VehicleDash.Data.SnapToGrid;
            SizeToGridCheckBox.IsChecked = App.VehicleDash.Data.SizeToGrid;

            // Runs after the check boxes are set, so the layout and scroll checks see the loaded
            // values.
            SetStackLayout();
            CheckScrollBoth();
        }
        #endregion
    }
}
