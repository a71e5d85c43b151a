/*
 * Builds the dashboard customize page entirely in code. InitializeComponent creates each control
 * and wires tap gestures, entries and buttons to the page's handlers. It nests the option rows in
 * ControlsLayout inside a vertical scroll view, with the title above it and the Show, Customize
 * and Clear buttons and the navigation bar below. The group, resize, grid, gauges-per-row and
 * resize-app option views start hidden, and the three page buttons start disabled.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FennoVan
{
  public partial class DashCustomize : AsyncBasePage
  {
    private Label PageTitle, GroupNoText, ResizeGroupNoText, ResizeFactorText, GridSizeHorizontalText, GridSizeVerticalText;
    private Label ResizeAppDevicesTitle, ResizeAppWidthText, ResizeAppHeightText;
    /// <summary>
    /// Each entry sends both Unfocused and Completed to the same handler, so it runs whether the
    /// user presses return or just leaves the field.
    /// </summary>
    private DataEntry GroupNoEntry, ResizeGroupNoEntry, ResizeFactorEntry, GridSizeHorizontalEntry, GridSizeVerticalEntry;
    private DataEntry GaugesPerRowPortraitEntry, GaugesPerRowLandscapeEntry, ResizeAppWidthEntry, ResizeAppHeightEntry;
    private AppButton GroupButton, ResizeButton, ResizeAppButton, ShowButton, CustomizeButton, ClearButton;
    private Picker ResizeAppPicker;
    private ScrollView PageScrollView;
    private NavigationBar NavLayout;
    private StackLayout AddGaugesLayout, UseTemplateLayout, ShowSimpleDashLayout, ColorsLayout, ColorsLayouts, AudioAlertLayout;
    private StackLayout GroupNoLayout, GroupNoView, ResizeDashLayout, ResizeGroupNoLayout, ResizeFactorLayout, ResizeDashView;
    private StackLayout SnapToGridLayout, SizeToGridLayout, GridSizeLayout, GridSizeHorizontalLayout, GridSizeVerticalLayout, GridSizeView;
    private StackLayout LockGaugesLayout, LockOrientationLayout, IgnoreSingleTapLayout, FullScreenLayout, ScrollVerticalLayout, ScrollHorizontalLayout;
    private StackLayout GaugesPerRowPortraitLayout, GaugesPerRowPortraitView, GaugesPerRowLandscapeLayout, GaugesPerRowLandscapeView;
    private StackLayout GaugesAreCenteredLayout, AutoResizeLayout, AutoSaveLayout;
    private StackLayout ResizeAppLayout, ResizeAppLandscapeLayout, ResizeAppWidthLayout, ResizeAppHeightLayout, ResizeAppView, ResizeAppLayouts;
    private StackLayout LoadDashLayout, SaveDashLayout, ShareDashLayout, ImportDashLayout, UploadDashLayout, RemoveDashLayout, DownloadLayout;
    private StackLayout ControlsLayout, PageButtonsLayout;

    public DashCustomize()
    {
      // The fields above stay null until this call assigns them, so nothing in the constructor may
      // use them before it.
      InitializeComponent();
    }

    /// <summary>
    /// Builds the whole page in code; expandable option views start hidden.
    /// </summary>
    private void InitializeComponent()
    {
      StackLayout TapLayout(EventHandler handler)
      {
        StackLayout layout = new StackLayout { Orientation = StackOrientation.Vertical, VerticalOptions = LayoutOptions.Fill };
        TapGestureRecognizer tap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
        tap.Tapped += handler;
        layout.GestureRecognizers.Add(tap);
        return layout;
      }

      StackLayout InputRow(Label text, View input)
      {
        return new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.Start, Children = { text, input } };
      }

      StackLayout ButtonRow(AppButton button)
      {
        return new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.Start, Padding = new Thickness(0, 10, 0, 10), Children = { button } };
      }

      PageTitle = new Label();

      AddGaugesLayout = TapLayout(AddGauges_Clicked);
      UseTemplateLayout = TapLayout(UseTemplate_Checked);
      ShowSimpleDashLayout = TapLayout(SimpleDash_Checked);

      ColorsLayout = TapLayout(Colors_Clicked);
      ColorsLayouts = new StackLayout { Orientation = StackOrientation.Vertical, VerticalOptions = LayoutOptions.Fill, Children = { ColorsLayout } };

      AudioAlertLayout = TapLayout(AudioAlert_Clicked);

      // Group number
      GroupNoLayout = TapLayout(GroupNo_Clicked);
      GroupNoText = new Label();
      GroupNoEntry = new DataEntry();
      GroupNoEntry.Unfocused += GroupNoEntry_Completed;
      GroupNoEntry.Completed += GroupNoEntry_Completed;
      GroupButton = new AppButton { Color = ButtonColors.Blue, WidthPercent = 34d };
      GroupButton.Clicked += GroupButton_Clicked;
      GroupNoView = new StackLayout
      {
        IsVisible = false,
        Orientation = StackOrientation.Vertical,
        VerticalOptions = LayoutOptions.Fill,
        Children = { InputRow(GroupNoText, GroupNoEntry), ButtonRow(GroupButton), new LineSeparator() }
      };

      // Resize dashboard
      ResizeDashLayout = TapLayout(ResizeDash_Clicked);
      ResizeGroupNoText = new Label();
      ResizeGroupNoEntry = new DataEntry();
      ResizeGroupNoEntry.Unfocused += ResizeGroupNoEntry_Completed;
      ResizeGroupNoEntry.Completed += ResizeGroupNoEntry_Completed;
      ResizeGroupNoLayout = InputRow(ResizeGroupNoText, ResizeGroupNoEntry);
      ResizeFactorText = new Label();
      ResizeFactorEntry = new DataEntry();
      ResizeFactorEntry.Unfocused += ResizeFactorEntry_Completed;
      ResizeFactorEntry.Completed += ResizeFactorEntry_Completed;
      ResizeFactorLayout = InputRow(ResizeFactorText, ResizeFactorEntry);
      ResizeButton = new AppButton { Color = ButtonColors.Blue, WidthPercent = 32d };
      ResizeButton.Clicked += ResizeButton_Clicked;
      ResizeDashView = new StackLayout
      {
        IsVisible = false,
        Orientation = StackOrientation.Vertical,
        VerticalOptions = LayoutOptions.FillAndExpand,
        Children = { ResizeGroupNoLayout, ResizeFactorLayout, ButtonRow(ResizeButton), new LineSeparator() }
      };

      // Grid
      SnapToGridLayout = TapLayout(SnapToGrid_Checked);
      SizeToGridLayout = TapLayout(SizeToGrid_Checked);
      GridSizeLayout = TapLayout(GridSize_Clicked);
      GridSizeHorizontalText = new Label();
      GridSizeHorizontalEntry = new DataEntry();
      GridSizeHorizontalEntry.Unfocused += GridSizeHorizontalEntry_Completed;
      GridSizeHorizontalEntry.Completed += GridSizeHorizontalEntry_Completed;
      GridSizeHorizontalLayout = InputRow(GridSizeHorizontalText, GridSizeHorizontalEntry);
      GridSizeVerticalText = new Label();
      GridSizeVerticalEntry = new DataEntry();
      GridSizeVerticalEntry.Unfocused += GridSizeVerticalEntry_Completed;
      GridSizeVerticalEntry.Completed += GridSizeVerticalEntry_Completed;
      GridSizeVerticalLayout = InputRow(GridSizeVerticalText, GridSizeVerticalEntry);
      GridSizeView = new StackLayout
      {
        IsVisible = false,
        Orientation = StackOrientation.Vertical,
        VerticalOptions = LayoutOptions.FillAndExpand,
        Children =
        {
          new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand, Children = { GridSizeHorizontalLayout } },
          new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand, Children = { GridSizeVerticalLayout } },
          new LineSeparator()
        }
      };

      LockGaugesLayout = TapLayout(LockGauges_Checked);
      LockOrientationLayout = TapLayout(LockOrientation_Checked);
      IgnoreSingleTapLayout = TapLayout(IgnoreSingleTap_Checked);
      FullScreenLayout = TapLayout(FullScreen_Checked);
      ScrollVerticalLayout = TapLayout(ScrollVertical_Checked);
      ScrollHorizontalLayout = TapLayout(ScrollHorizontal_Checked);

      // Gauges per row
      GaugesPerRowPortraitLayout = TapLayout(GaugesPerRowPortrait_Clicked);
      GaugesPerRowPortraitEntry = new DataEntry();
      GaugesPerRowPortraitEntry.Unfocused += GaugesPerRowPortrait_Completed;
      GaugesPerRowPortraitEntry.Completed += GaugesPerRowPortrait_Completed;
      GaugesPerRowPortraitView = new StackLayout
      {
        IsVisible = false,
        Orientation = StackOrientation.Vertical,
        VerticalOptions = LayoutOptions.Fill,
        Children = { GaugesPerRowPortraitEntry, new LineSeparator() }
      };
      GaugesPerRowLandscapeLayout = TapLayout(GaugesPerRowLandscape_Clicked);
      GaugesPerRowLandscapeEntry = new DataEntry();
      GaugesPerRowLandscapeEntry.Unfocused += GaugesPerRowLandscape_Completed;
      GaugesPerRowLandscapeEntry.Completed += GaugesPerRowLandscape_Completed;
      GaugesPerRowLandscapeView = new StackLayout
      {
        IsVisible = false,
        Orientation = StackOrientation.Vertical,
        VerticalOptions = LayoutOptions.Fill,
        Children = { GaugesPerRowLandscapeEntry, new LineSeparator() }
      };

      GaugesAreCenteredLayout = TapLayout(GaugesAreCentered_Checked);
      AutoResizeLayout = TapLayout(AutoResize_Checked);
      AutoSaveLayout = TapLayout(AutoSave_Checked);

      // Resize app
      ResizeAppLayout = TapLayout(ResizeApp_Clicked);
      ResizeAppLandscapeLayout = TapLayout(ResizeAppLandscape_Checked);
      ResizeAppDevicesTitle = new Label();
      ResizeAppPicker = new Picker { HorizontalOptions = LayoutOptions.Start };
      ResizeAppPicker.SelectedIndexChanged += ResizeApp_SelectedIndexChanged;
      ResizeAppWidthText = new Label();
      ResizeAppWidthEntry = new DataEntry();
      ResizeAppWidthEntry.Unfocused += ResizeAppWidthEntry_Completed;
      ResizeAppWidthEntry.Completed += ResizeAppWidthEntry_Completed;
      ResizeAppWidthLayout = InputRow(ResizeAppWidthText, ResizeAppWidthEntry);
      ResizeAppHeightText = new Label();
      ResizeAppHeightEntry = new DataEntry();
      ResizeAppHeightEntry.Unfocused += ResizeAppHeightEntry_Completed;
      ResizeAppHeightEntry.Completed += ResizeAppHeightEntry_Completed;
      ResizeAppHeightLayout = InputRow(ResizeAppHeightText, ResizeAppHeightEntry);
      ResizeAppButton = new AppButton { Color = ButtonColors.Blue, WidthPercent = 40d };
      ResizeAppButton.Clicked += ResizeAppButton_Clicked;
      ResizeAppView = new StackLayout
      {
        IsVisible = false,
        Orientation = StackOrientation.Vertical,
        VerticalOptions = LayoutOptions.FillAndExpand,
        Children =
        {
          new LineSeparator(),
          ResizeAppLandscapeLayout,
          new StackLayout
          {
            Orientation = StackOrientation.Horizontal,
            HorizontalOptions = LayoutOptions.Start,
            Padding = new Thickness(0, 10, 0, 10),
            Children =
            {
              new StackLayout { Orientation = StackOrientation.Vertical, VerticalOptions = LayoutOptions.FillAndExpand, Children = { ResizeAppDevicesTitle, ResizeAppPicker } }
            }
          },
          new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand, Children = { ResizeAppWidthLayout } },
          new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand, Children = { ResizeAppHeightLayout } },
          ButtonRow(ResizeAppButton),
          new LineSeparator()
        }
      };
      ResizeAppLayouts = new StackLayout { Orientation = StackOrientation.Vertical, VerticalOptions = LayoutOptions.Fill, Children = { ResizeAppLayout, ResizeAppView } };

      // Dashboard files
      LoadDashLayout = TapLayout(LoadDash_Clicked);
      SaveDashLayout = TapLayout(SaveDash_Clicked);
      ShareDashLayout = TapLayout(ShareDash_Clicked);
      ImportDashLayout = TapLayout(ImportDash_Clicked);
      UploadDashLayout = TapLayout(UploadDash_Clicked);
      RemoveDashLayout = TapLayout(RemoveDash_Clicked);
      DownloadLayout = TapLayout(Download_Clicked);

      ControlsLayout = new StackLayout
      {
        Orientation = StackOrientation.Vertical,
        VerticalOptions = LayoutOptions.Fill,
        Children =
        {
          UseTemplateLayout,
          ShowSimpleDashLayout,
          ColorsLayouts,
          AudioAlertLayout,
          GroupNoLayout,
          GroupNoView,
          ResizeDashLayout,
          ResizeDashView,
          SnapToGridLayout,
          SizeToGridLayout,
          GridSizeLayout,
          GridSizeView,
          LockGaugesLayout,
          LockOrientationLayout,
          IgnoreSingleTapLayout,
          FullScreenLayout,
          ScrollVerticalLayout,
          ScrollHorizontalLayout,
          GaugesPerRowPortraitLayout,
          GaugesPerRowPortraitView,
          GaugesPerRowLandscapeLayout,
          GaugesPerRowLandscapeView,
          GaugesAreCenteredLayout,
          AutoResizeLayout,
          AutoSaveLayout,
          ResizeAppLayouts,
          LoadDashLayout,
          SaveDashLayout,
          ShareDashLayout,
          ImportDashLayout,
          UploadDashLayout,
          RemoveDashLayout,
          DownloadLayout
        }
      };

      PageScrollView = new ScrollView
      {
        Orientation = ScrollOrientation.Vertical,
        VerticalOptions = LayoutOptions.FillAndExpand,
        IsClippedToBounds = true,
        Content = new StackLayout
        {
          Orientation = StackOrientation.Vertical,
          VerticalOptions = LayoutOptions.Fill,
          Children = { AddGaugesLayout, ControlsLayout }
        }
      };

      // Page buttons and navigation
      ShowButton = new AppButton { Color = ButtonColors.Blue, IsEnabled = false };
      ShowButton.Clicked += ShowButton_Clicked;
      CustomizeButton = new AppButton { Color = ButtonColors.Green, IsEnabled = false };
      CustomizeButton.Clicked += CustomizeButton_Clicked;
      ClearButton = new AppButton { Color = ButtonColors.Red, IsEnabled = false };
      ClearButton.Clicked += ClearButton_Clicked;
      PageButtonsLayout = new StackLayout
      {
        Orientation = StackOrientation.Horizontal,
        HorizontalOptions = LayoutOptions.CenterAndExpand,
        Children = { ShowButton, CustomizeButton, ClearButton }
      };
      NavLayout = new NavigationBar();

      Content = new StackLayout
      {
        Orientation = StackOrientation.Vertical,
        VerticalOptions = LayoutOptions.FillAndExpand,
        Children =
        {
          new StackLayout
          {
            Orientation = StackOrientation.Vertical,
            VerticalOptions = LayoutOptions.FillAndExpand,
            Padding = new Thickness(5, 5, 5, 0),
            Children =
            {
              new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.Center, Padding = new Thickness(0, 5, 0, 0), Children = { PageTitle } },
              new LineSeparator(),
              PageScrollView
            }
          },
          new StackLayout
          {
            Orientation = StackOrientation.Vertical,
            VerticalOptions = LayoutOptions.EndAndExpand,
            Children = { new LineSeparator(), PageButtonsLayout, NavLayout }
          }
        }
      };
    }
  }
}
