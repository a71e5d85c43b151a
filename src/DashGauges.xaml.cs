/*
 * Runs a dash customization page where the user picks text, button and graphic gauges for the
 * dash, then drags them into order or removes them. On resume, the page copies the vehicle dash's
 * text and gauge parameters into three ordered lists. It then builds three picker lists that mark
 * each available gauge type as already in the dash or not. Taps on a picker add or remove entries
 * in the ordered lists, and the Done button moves from a picker to the matching drag-to-reorder
 * list once that list holds more than one entry. Lists are shown after a short delay from a
 * one-shot timer and finished on the main thread. When the page disappears, the lists are copied
 * into DashCustomize: without asking after Save, or after a yes/no prompt otherwise.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;
using System.Linq;
using System.Collections.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.ListView.XForms;
using Syncfusion.ListView.XForms.Control.Helpers;
using ItemTappedEventArgs = Syncfusion.ListView.XForms.ItemTappedEventArgs;
using ScrollToPosition = Syncfusion.ListView.XForms.ScrollToPosition;
using TextGaugeList = FennoVan.DashCustomize.TextGaugeList;
using GraphicGaugeList = FennoVan.DashCustomize.GraphicGaugeList;

namespace FennoVan
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class DashGauges : AsyncBasePage
  {
    /// <summary>
    /// Links at the head of each section; their Title and Text labels are rewritten between the
    /// default add captions, the picker captions and the ordering captions as the views change.
    /// </summary>
    private PageLink AddTextGaugesLink;
    private PageLink AddButtonGaugesLink;
    private PageLink AddGraphicGaugesLink;

    /// <summary>
    /// IsPageLoaded is false while OnResume rebuilds the lists, so OnDisappearingAsync does not
    /// save a half-built state. IsSaveButton is set by the Save button so SaveGauges skips its
    /// confirmation prompt.
    /// </summary>
    private bool IsPageLoaded, IsSaveButton;
    /// <summary>
    /// The list view whose scroll position drives the more-rows hint, and its visual container,
    /// whose ScrollRows report which rows are in view.
    /// </summary>
    private SfListView CurrentListView;
    private VisualContainer ListViewContainer;
    /// <summary>
    /// Property names the row templates bind to: text and button rows bind TextName, graphic rows
    /// bind GaugeName, and picker rows also bind BackgroundColor.
    /// </summary>
    private const string TextPropertyName = "TextName", GaugePropertyName = "GaugeName", BackgroundColorPropertyName = "BackgroundColor";

    /// <summary>
    /// Indices into the ordered lists of the entry currently tapped or dragged; -1 means none.
    /// PreviousGaugeIndex is shared by all three lists and lets a second tap on the same entry
    /// clear the selection.
    /// </summary>
    private int TextListIndex = -1;
    private int ButtonListIndex = -1;
    private int PreviousGaugeIndex = -1;
    /// <summary>
    /// Last tapped entry in each ordered list. The show methods seed these with a fresh object so
    /// the tap handlers can clear IsSelected on them without a null check.
    /// </summary>
    private ButtonGaugeList PrevButtonGaugeList;
    private TextGaugeList PrevTextGaugeList;
    private GraphicGaugeList PrevGraphicGaugeList;

    /// <summary>
    /// Position, in the matching Order array, of the last tapped picker row, and that row itself.
    /// The Add…Gauge methods read the index to choose which type to add.
    /// </summary>
    private int TextPickerIndex;
    private TextPickerList PrevTextPickerList;
    private int ButtonPickerIndex;
    private ButtonPickerList PrevButtonPickerList;
    private int GraphicPickerIndex;
    private GraphicPickerList PrevGraphicPickerList;

    /// <summary>
    /// The ordered lists are the working copy of the dash; taps and drags edit them in place, and
    /// only SaveGauges copies them to DashCustomize. The picker lists hold one row per available
    /// gauge type.
    /// </summary>
    private ObservableCollection<ButtonGaugeList> ButtonGaugeLists = new ObservableCollection<ButtonGaugeList>();
    public ObservableCollection<TextGaugeList> TextGaugeLists = new ObservableCollection<TextGaugeList>();
    public ObservableCollection<GraphicGaugeList> GraphicGaugeLists = new ObservableCollection<GraphicGaugeList>();
    private ObservableCollection<TextPickerList> TextPickerLists = new ObservableCollection<TextPickerList>();
    private ObservableCollection<ButtonPickerList> ButtonPickerLists = new ObservableCollection<ButtonPickerList>();
    private ObservableCollection<GraphicPickerList> GraphicPickerLists = new ObservableCollection<GraphicPickerList>();

    /// <summary>
    /// Type of the last text or button parameter flagged as a template, and likewise for graphic
    /// gauges. None means no template was found, which lets CheckUseTemplate skip its prompt.
    /// </summary>
    private BfVehicleDash.TextTypes TextTemplateType = BfVehicleDash.TextTypes.None; 
    private BfVehicleDash.GaugeTypes GaugeTemplateType = BfVehicleDash.GaugeTypes.None;

    /// <summary>
    /// Row of the ordered button list; taps and drags find the row's index through TextId, which
    /// ties it back to its dash parameter.
    /// </summary>
    private class ButtonGaugeList
    {
      public long TextId { get; set; }
      public BfVehicleDash.ButtonTypes ButtonType { get; set; }
      public string TextName { get; set; }
      public bool IsSelected;
    }

    /// <summary>
    /// Picker row for a text gauge type. Index starts at -1 so a fresh placeholder never passes the
    /// restore check in TextPicker_ItemTapped. IsTPMSGauge rows are refused while TPMS is disabled
    /// in settings.
    /// </summary>
    private class TextPickerList
    {
      public int Index = -1;
      public bool IsInDash, IsSelected, IsTPMSGauge;
      public string TextName { get; set; }
      public Color BackgroundColor { get; set; }
    }

    /// <summary>
    /// Picker row for a button type; Index is its position in BfVehicleDash.ButtonOrder and
    /// IsInDash marks a type that already has an ordered entry.
    /// </summary>
    private class ButtonPickerList
    {
      public int Index;
      public bool IsInDash, IsSelected;
      public string TextName { get; set; }
      public Color BackgroundColor { get; set; }
    }

    /// <summary>
    /// Picker row for a graphic gauge type; Index is its position in BfVehicleDash.GaugeOrder.
    /// </summary>
    private class GraphicPickerList
    {
      public int Index;
      public bool IsInDash, IsSelected;
      public string GaugeName { get; set; }
      public Color BackgroundColor { get; set; }
    }

    /// <summary>
    /// Three flags recording which gauge kind the page is working on; the row templates read them
    /// to choose the bound property name. Assigning true through any one of the setters below
    /// clears the other two.
    /// </summary>
    private bool _IsTextGauge, _IsButtonGauge, _IsGraphicGauge;
    private bool IsTextGauge
    {
      get { return _IsTextGauge; }
      set
      {
        _IsTextGauge = value;
        _IsButtonGauge = !_IsTextGauge;
        _IsGraphicGauge = !_IsTextGauge;
      }
    }
    private bool IsButtonGauge
    {
      get { return _IsButtonGauge; }
      set
      {
        _IsButtonGauge = value;
        _IsTextGauge = !_IsButtonGauge;
        _IsGraphicGauge = !_IsButtonGauge;
      }
    }
    private bool IsGraphicGauge
    {
      get { return _IsGraphicGauge; }
      set
      {
        _IsGraphicGauge = value;
        _IsTextGauge = !_IsGraphicGauge;
        _IsButtonGauge = !_IsGraphicGauge;
      }
    }

    public DashGauges()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Starts the page by running the same rebuild as a resume, but only once the base start
    /// succeeds.
    /// </summary>
    public override async Task<bool> OnStart()
    {
      if (!await base.OnStart())
        return false;

      await OnResume();
      return true;
    }

    /// <summary>
    /// When a loaded page is left, disables the buttons (unless browsing) and saves the lists
    /// before the base handling runs. Any exception is reported with the current page's ClassId and
    /// yields false.
    /// </summary>
    public override async Task<bool> OnDisappearingAsync()
    {
      try
      {
        // The save runs only when App.IgnoreDisappearing does not veto it and the page finished
        // loading.
        if (!App.IgnoreDisappearing(IsPageLoaded) && IsPageLoaded)
        {
          if (!App.IsBrowsing) 
            SetButtons(false, true, false, true, false);
          await SaveGauges();
        }

        if (!await base.OnDisappearingAsync())
          return false;

        return true;
      }
      catch (Exception ex)
      {
        await RaiseSystemError("DashCustomize OnDisappearingAsync - " + App.CurrentPage.ClassId, ex);
        return false;
      }
    }

    /// <summary>
    /// Sets the static captions, links and button texts. On a simple dash only graphic gauges can
    /// be added, so the text and button add links are hidden.
    /// </summary>
    public override async Task ShowPage(ContentPage ContentPage)
    {
      await base.ShowPage(this);

      Controls.SetRowHeader(PageTitle, Language.Base.Dash_Customize_Title, TextSizes.TextBody);
      Controls.ResetRowTitleWidth();
      AddTextGaugesLink = Controls.GetPageLink(AddTextGaugesLayout, Language.Base.Dash_Gauges_TextGaugesAdd, Language.Base.Dash_Gauges_TextGaugesAddText, TextSizes.TextSettings);
      AddButtonGaugesLink = Controls.GetPageLink(AddButtonGaugesLayout, Language.Base.Dash_Gauges_ButtonGaugesAdd, Language.Base.Dash_Gauges_ButtonGaugesAddText, TextSizes.TextSettings);
      AddGraphicGaugesLink = Controls.GetPageLink(AddGraphicGaugesLayout, Language.Base.Dash_Gauges_GraphicGaugesAdd, Language.Base.Dash_Gauges_GraphicGaugesAddText, TextSizes.TextSettings);

      Controls.SetRowLabel(MoreLabel, "", TextSizes.TextHint);
      Controls.SetRowLabel(MoreLabelLeft, "", TextSizes.TextHint);
      DoneButton.SetProperties(Language.Base.Dash_Gauges_ZOrderButton);
      SaveButton.SetProperties(Language.Base.Dash_Gauges_SaveButton);
      AddButton.SetProperties(Language.Base.Dash_Gauges_AddButton);
      RemoveButton.SetProperties(Language.Base.Dash_Gauges_RemoveButton);

      if (App.VehicleDash.Data.IsSimpleDash)
      {
        AddTextGaugesLayout.IsVisible = false;
        AddButtonGaugesLayout.IsVisible = false;
      }
    }

    /// <summary>
    /// Connects data through the base page, always passing false for IsMoreDataToConnect whatever
    /// the caller gave.
    /// </summary>
    public override async Task<bool> ConnectData(bool ForceMonitoring = false, bool ForceShowVehicleVIN = false,
      bool IsReconnectingData = false, bool IsMoreDataToConnect = true)
    {
      if (!await base.ConnectData(ForceMonitoring, ForceShowVehicleVIN, IsReconnectingData, false))
        return false;

      return true;
    }

    /// <summary>
    /// Rebuilds every list from the current dash. Each ordered list is built before its picker
    /// because the picker marks rows as in the dash by scanning that ordered list.
    /// </summary>
    public override async Task OnResume()
    {
      if (App.IsBrowsing) return;

      IsPageLoaded = false;
      await base.OnResume();
      ClearButtons();

      ShowPageData();
      AddTextZOrderView();
      AddTextPickerList();
      AddButtonZOrderView();
      AddButtonPickerList();
      AddGraphicZOrderView();
      AddGraphicPickerList();

      IsPageLoaded = true;
    }

    /// <summary>
    /// Resets the selection indices to none at the start of a rebuild.
    /// </summary>
    private void ShowPageData()
    {
      TextListIndex = -1;
      GraphicListIndex = -1;
      PreviousGaugeIndex = -1;
    }

    /// <summary>
    /// Builds one picker row per entry of BfVehicleDash.TextOrder, named from that type's default
    /// parameter. A row is coloured as in the dash when any ordered text entry has the same
    /// TextType.
    /// </summary>
    private void AddTextPickerList()
    {
      // Marks text as the current kind; the template factories read these flags each time they
      // build a row.
      IsTextGauge = true;

      TextPickerView.IsScrollBarVisible = true;
      TextPickerView.AutoFitMode = AutoFitMode.DynamicHeight;
      TextPickerView.SelectionMode = Syncfusion.ListView.XForms.SelectionMode.SingleDeselect;
      TextPickerView.ItemTemplate = new DataTemplate(() => { return GetPickerTemplate(); });
      TextPickerView.SelectedItemTemplate = new DataTemplate(() => { return GetPickerTemplate(); });
      // Removing before adding keeps a single subscription when this method runs again on each
      // resume or add-link tap.
      TextPickerView.ItemTapped -= TextPicker_ItemTapped;
      TextPickerView.ItemTapped += TextPicker_ItemTapped;

      TextPickerLists.Clear();
      for (int i = 0; i < BfVehicleDash.TextOrder.Length; i++)
      {
        var TextOrder = BfVehicleDash.TextOrder[i];
        var TextParameter = App.VehicleDash.LoadDefaultTextParameter(TextOrder, BfVehicleDash.ButtonTypes.NA, 0);
        TextPickerList PickerList = new TextPickerList();
        PickerList.Index = i;
        PickerList.TextName = TextParameter.Name;
        PickerList.IsTPMSGauge = TextParameter.IsTPMSGauge;
        PickerList.BackgroundColor = AppColor.ListItemNotInDash;
        // Linear scan that stops at the first ordered entry of this type; one match is enough to
        // mark the row.
        for (int j = 0; j < TextGaugeLists.Count; j++)
        {
          if (TextGaugeLists[j].TextType == TextOrder)
          {
            PickerList.IsInDash = true;
            PickerList.BackgroundColor = AppColor.ListItemInDash;
            break;
          }
        }
        TextPickerLists.Add(PickerList);
      }
      TextPickerView.ItemsSource = TextPickerLists;
    }

    /// <summary>
    /// Switches to the text picker. It hides everything, seeds the previous-row placeholder, and
    /// resets any rows left selected to their in-dash or not-in-dash colour before the list is
    /// shown.
    /// </summary>
    private void ShowTextPickerList()
    {
      IsTextGauge = true;
      ClearForm();
      PrevTextPickerList = new TextPickerList();

      foreach (var PickerList in TextPickerLists) 
      {
        if (PickerList.IsSelected)
        {
          if (PickerList.IsInDash) PickerList.BackgroundColor = AppColor.ListItemInDash;
          else PickerList.BackgroundColor = AppColor.ListItemNotInDash;
        }
      }

      // One-shot timer: due time 0 and period Infinite fire the callback once on a thread-pool
      // thread. The callback waits ListViewInterval and then returns to the main thread to show
      // the list.
      var Timer = new System.Threading.Timer(ShowTextPickerView1); 
      Timer.Change(0, Timeout.Infinite); 
    }

    /// <summary>
    /// Runs on the timer thread, so it only waits and then posts the UI work to the main thread.
    /// </summary>
    private void ShowTextPickerView1(object obj)
    {
      Helper.Sleep(ListViewInterval);
      MainThread.BeginInvokeOnMainThread(ShowTextPickerView2);      
    }

    /// <summary>
    /// Shows the picker with the add captions, hooks up the scroll hint and scrolls to the first
    /// row. Done and Save are enabled, Add is visible but disabled, and Remove is hidden.
    /// </summary>
    private void ShowTextPickerView2()
    {
      AddTextGaugesLink.Title.Text = Language.Base.Dash_Gauges_AddGauges;
      AddTextGaugesLink.Text.Text = Language.Base.Dash_Gauges_AddGaugesText;
      AddTextGaugesLayout.IsVisible = true;
      TextPickerListView.IsVisible = true;
      SetScrollListView(TextPickerView);
      // Starts the list at its first row without animation; an empty list is not scrolled.
      if (TextPickerLists.Count > 0) TextPickerView.ScrollTo(TextPickerLists[0], ScrollToPosition.Start, false);
      SetButtons(true, true, false, false, false);
    }

    private void ClearTextPickerList()
    {
      TextPickerView.SelectedItems.Clear();
    }

    /// <summary>
    /// Re-entrancy guard shared by every tap handler. While a handler runs, including while it
    /// awaits an alert, further taps on any list are dropped.
    /// </summary>
    private bool IgnoreClick;

    /// <summary>
    /// Toggles a text picker row. Selecting a row not in the dash adds a new ordered entry.
    /// Selecting a row already in the dash, or deselecting any row, goes through
    /// RemoveTextPickerGauge.
    /// </summary>
    private async void TextPicker_ItemTapped(object sender, ItemTappedEventArgs e)
    {

      if (IgnoreClick) return;
      IgnoreClick = true;

      // Restores the in-dash colour of the previously tapped row and redraws only that row through
      // RefreshListViewItem, since the row class raises no property change events.
      if (PrevTextPickerList.Index >= 0 && PrevTextPickerList.IsInDash) 
      {
        PrevTextPickerList.BackgroundColor = AppColor.ListItemInDash;
        TextPickerView.RefreshListViewItem(PrevTextPickerList.Index, PrevTextPickerList.Index, true);
      }

      var PickerList = e.ItemData as TextPickerList;
      PrevTextPickerList = PickerList;
      TextPickerIndex = PickerList.Index;
      // The tapped row's IsSelected is toggled before branching, so the branches below see the new
      // state.
      PickerList.IsSelected = !PickerList.IsSelected;

      if (PickerList.IsSelected)
      {
        if (PickerList.IsInDash) await RemoveTextPickerGauge(PickerList);
        else if (PickerList.IsTPMSGauge && !App.Settings.Data.TPMSEnabled)
        {
          await App.Alert.ShowAlert(PickerList.TextName, Language.Base.Gauges_Common_TPMSNotEnabled.Replace("#TPMSSettings#", 
            Language.Base.Settings_TPMS).Replace("#TPMSGauge#", Language.Base.Gauges_TPMS));
          PickerList.IsSelected = false;
        }
        else
        {
          PickerList.BackgroundColor = AppColor.ListItemSelected;
          // Offers the template notice before the entry is added; it is awaited, so the add waits
          // for the user's answer.
          await CheckUseTemplate(true);
          PickerList.IsInDash = true;
          AddTextGauge(true);
        }
      }
      else await RemoveTextPickerGauge(PickerList);

      // Add stays enabled only while the tapped row ends up selected; Remove stays hidden in the
      // picker.
      SetButtons(true, true, PickerList.IsSelected, false, false);
      IgnoreClick = false;
    }

    /// <summary>
    /// Removes every ordered text entry whose display name starts with the picker row's name, then
    /// resets the row to not in the dash and flags removed text gauges. For a row in the dash it
    /// first counts matches and refuses with an alert once a second match is found. For example,
    /// two entries starting with the row's name stop the removal and deselect the row.
    /// </summary>
    private async Task RemoveTextPickerGauge(TextPickerList PickerList)
    {
      if (PickerList.IsInDash)
      {
        int PickerCount = 0;
        foreach (var TextGaugeList in TextGaugeLists)
        {
          if (App.VehicleDash.GetTextGaugeName(TextGaugeList.TextType, BfVehicleDash.ButtonTypes.NA).StartsWith(PickerList.TextName)) PickerCount++;
          if (PickerCount > 1)
          {
            await App.Alert.ShowAlert(PickerList.TextName, Language.Base.Dash_Gauges_RemoveMultipleText);
            PickerList.IsSelected = false;
            return;
          }
        }
      }

      // Each pass removes the first match and restarts the foreach, because removing from the
      // collection while enumerating it would throw. The loop ends after a pass finds no match.
      bool MoreTextGauges = true;
      while (MoreTextGauges)
      {
        MoreTextGauges = false;
        foreach (var TextGaugeList in TextGaugeLists)
        {
          if (App.VehicleDash.GetTextGaugeName(TextGaugeList.TextType, BfVehicleDash.ButtonTypes.NA).StartsWith(PickerList.TextName))
          {
            TextGaugeLists.Remove(TextGaugeList);
            MoreTextGauges = true;
            break;
          }
        }
      }

      PickerList.IsInDash = false;
      PickerList.IsSelected = false;
      PickerList.BackgroundColor = AppColor.ListItemNotInDash;
      DashCustomize.RemovedTextGauges = true;
    }

    /// <summary>
    /// Sets up the drag-to-reorder text list and fills it from every non-button text parameter in
    /// dash order. Each entry is named by GetTextGaugeName using the parameter's index in
    /// TextParameters.
    /// </summary>
    private void AddTextZOrderView()
    {
      TextZOrderView.IsScrollBarVisible = true;
      TextZOrderView.AutoFitMode = AutoFitMode.DynamicHeight;
      TextZOrderView.SelectionMode = Syncfusion.ListView.XForms.SelectionMode.Single;
      TextZOrderView.DragStartMode = Syncfusion.ListView.XForms.DragStartMode.OnHold;
      // With UpdateSource set, a completed drop moves the item within TextGaugeLists itself, so
      // the collection order is the order later saved.
      TextZOrderView.DragDropController.UpdateSource = true;
      TextZOrderView.ItemTemplate = new DataTemplate(() => { return GetZOrderTemplate(); });
      // Rows use the in-dash template normally, the reorder colour while dragged, and the selected
      // colour when selected.
      TextZOrderView.DragItemTemplate = new DataTemplate(() => { return GetZOrderTemplate(false, true); });
      TextZOrderView.SelectedItemTemplate = new DataTemplate(() => { return GetZOrderTemplate(true); });
      TextZOrderView.ItemTapped -= TextList_ItemTapped;
      TextZOrderView.ItemDragging -= TextList_ItemDragging;
      TextZOrderView.ItemTapped += TextList_ItemTapped;
      TextZOrderView.ItemDragging += TextList_ItemDragging;

      TextGaugeLists.Clear();
      for (int i = 0; i < App.VehicleDash.TextParameters.Count; i++)
      {
        var TextParameter = App.VehicleDash.TextParameters[i];
        if (!TextParameter.IsButton)
        {
          // If several parameters are templates, the last one seen wins; AddButtonZOrderView can
          // overwrite this value with a button template.
          if (TextParameter.IsTemplate) TextTemplateType = TextParameter.TextType;
          TextGaugeList TextGaugeList = new TextGaugeList();
          TextGaugeList.TextId = TextParameter.TextId;
          TextGaugeList.TextType = TextParameter.TextType;
          TextGaugeList.TextName = App.VehicleDash.GetTextGaugeName(i);
          TextGaugeLists.Add(TextGaugeList);
        }
      }
      TextZOrderView.ItemsSource = TextGaugeLists;
    }

    /// <summary>
    /// Switches to the text ordering list with the ordering captions. If the list is empty, it
    /// returns to the gauge selection instead of showing an empty list.
    /// </summary>
    private void ShowTextZOrderView()
    {
      IsTextGauge = true;
      ClearForm();
      PrevTextGaugeList = new TextGaugeList();

      AddTextGaugesLink.Title.Text = Language.Base.Dash_Gauges_OrderGauges;
      AddTextGaugesLink.Text.Text = Language.Base.Dash_Gauges_OrderGaugesText;
      AddTextGaugesLayout.IsVisible = true;
      if (CheckNoTextGauges()) return;

      var Timer = new System.Threading.Timer(ShowTextZOrderView1);
      Timer.Change(0, Timeout.Infinite);
    }

    private void ShowTextZOrderView1(object obj)
    {
      Helper.Sleep(ListViewInterval);
      MainThread.BeginInvokeOnMainThread(ShowTextZOrderView2);
    }

    /// <summary>
    /// Shows the ordering list, leaving Add and Remove visible but disabled until an entry is
    /// tapped or dragged.
    /// </summary>
    private void ShowTextZOrderView2()
    {
      TextZOrderListView.IsVisible = true;
      SetScrollListView(TextZOrderView);
      if (TextGaugeLists.Count > 0) TextZOrderView.ScrollTo(TextGaugeLists[0], ScrollToPosition.Start, false);
      SetButtons(true, true, false, true, false);
    }

    private void ClearTextZOrderList()
    {
      TextZOrderView.SelectedItems.Clear();
    }

    /// <summary>
    /// Finds an entry's position by TextId, since taps and drags hand back the item rather than its
    /// index; returns -1 if the entry is absent.
    /// </summary>
    private int GetTextListIndex(long TextId)
    {
      for (int i = 0; i < TextGaugeLists.Count; i++) if (TextId == TextGaugeLists[i].TextId) return i;
      return -1;
    }

    private void ClearSelectedTextList()
    {
      TextListIndex = -1;
      PreviousGaugeIndex = -1;
    }

    /// <summary>
    /// Toggles selection of an ordered text entry and enables Add and Remove to match. Example:
    /// tapping the entry at 2 with PreviousGaugeIndex -1 makes both 2. Tapping it again finds them
    /// equal, so both reset to -1. A third tap selects index 2 again.
    /// </summary>
    private void TextList_ItemTapped(object sender, ItemTappedEventArgs e)
    {
      if (IgnoreClick) return;
      IgnoreClick = true;

      var TextGaugeList = e.ItemData as TextGaugeList;
      // Clears the old selection when a different entry is tapped; the first tap clears the
      // placeholder set by ShowTextZOrderView.
      if (PrevTextGaugeList != TextGaugeList)
      {
        PrevTextGaugeList.IsSelected = false;
        PrevTextGaugeList = TextGaugeList;
      }
      TextGaugeList.IsSelected = !TextGaugeList.IsSelected;
      AddButton.IsEnabled = TextGaugeList.IsSelected;
      RemoveButton.IsEnabled = TextGaugeList.IsSelected;

      TextListIndex = GetTextListIndex(TextGaugeList.TextId);
      if (TextListIndex == PreviousGaugeIndex) ClearSelectedTextList();
      PreviousGaugeIndex = TextListIndex; 

      IgnoreClick = false;
    }

    /// <summary>
    /// Handles dragging an ordered entry. On Start it records the entry's index and the list's
    /// height and disables the buttons. While dragging it tracks whether the item has gone below
    /// the list. On Drop it either removes the entry or accepts the new order.
    /// </summary>
    private async void TextList_ItemDragging(object sender, ItemDraggingEventArgs e)
    {
      if (e.Action == DragAction.Start)
      {
        var TextGaugeList = e.ItemData as TextGaugeList;
        TextListIndex = GetTextListIndex(TextGaugeList.TextId);
        GaugesListViewEnd = TextZOrderListView.Bounds.Height;
        SetButtons(false, true, false, true, false);
      }
      else
      if (e.Action == DragAction.Dragging)
      {
        // Remove is enabled once the dragged item's top is at or past the list height captured on
        // Start, and that enabled state decides the drop below.
        RemoveButton.IsEnabled = e.Bounds.Top >= GaugesListViewEnd;
      }
      else
      if (e.Action == DragAction.Drop)
      {
        if (RemoveButton.IsEnabled)
        {
          // Cancelling the drop leaves the list order as it was. After a short wait, the removal
          // is posted to the main thread and uses the index recorded on Start.
          e.Cancel = true;
          await Helper.SleepAsync(ListViewInterval / 2);
          MainThread.BeginInvokeOnMainThread(() => { RemoveTextListGauge(); });
        }
        else
        {
          // The drop went through, so the collection has been reordered; the selection is cleared
          // because the indices have shifted.
          await Helper.SleepAsync(ListViewInterval / 2);
          DashCustomize.ReorderedTextGauges = true;
          ClearSelectedTextList();
        }
        SetButtons(true, true, false, true, false);
      }
    }

    /// <summary>
    /// Removes the entry at TextListIndex, which must still point at it. When the list becomes
    /// empty, CheckNoTextGauges returns to the gauge selection; otherwise the ordering buttons are
    /// restored.
    /// </summary>
    private void RemoveTextListGauge()
    {
      TextGaugeLists.RemoveAt(TextListIndex);
      ClearSelectedTextList();
      DashCustomize.RemovedTextGauges = true;
      if (!CheckNoTextGauges()) SetButtons(true, true, false, true, false);
    }

    /// <summary>
    /// Returns true when there are no text entries, in which case it has already switched back to
    /// the gauge selection.
    /// </summary>
    private bool CheckNoTextGauges()
    {
      if (TextGaugeLists.Count > 0) return false;
      ShowGaugeSelection();
      return true;
    }

    /// <summary>
    /// Reordering needs two or more entries; Done and its caption use this to choose between the
    /// ordering view and going back.
    /// </summary>
    private bool IsTextZOrder { get { return (TextGaugeLists.Count > 1); } }

    /// <summary>
    /// Appends a new text entry with the dash's next text parameter id. From the picker, it takes
    /// the type at TextPickerIndex in TextOrder. From the ordering list, it copies the type of the
    /// entry at TextListIndex, which must be a valid index. Remove is shown and enabled only in the
    /// ordering list.
    /// </summary>
    private void AddTextGauge(bool AddPicker)
    {
      TextGaugeList TextGaugeList = new TextGaugeList();
      TextGaugeList.TextId = App.VehicleDash.Data.NextTextParameterId;
      if (AddPicker)
      {
        TextGaugeList.TextType = BfVehicleDash.TextOrder[TextPickerIndex];
        TextGaugeList.TextName = BfVehicleDash.TextNames[(int)BfVehicleDash.TextOrder[TextPickerIndex]];
      }
      else
      {
        TextGaugeList.TextType = TextGaugeLists[TextListIndex].TextType;
        TextGaugeList.TextName = App.VehicleDash.GetTextGaugeName(TextGaugeLists[TextListIndex].TextType, BfVehicleDash.ButtonTypes.NA);
      }
      TextGaugeLists.Add(TextGaugeList);
      DashCustomize.AddedTextGauges = true;
      SetButtons(true, true, true, !AddPicker, !AddPicker);
    }

    /// <summary>
    /// Button version of AddTextPickerList: rows are named from ButtonNames by enum value and
    /// matched to ordered entries by ButtonType.
    /// </summary>
    private void AddButtonPickerList()
    {
      IsButtonGauge = true;

      ButtonPickerView.IsScrollBarVisible = true;
      ButtonPickerView.AutoFitMode = AutoFitMode.DynamicHeight;
      ButtonPickerView.SelectionMode = Syncfusion.ListView.XForms.SelectionMode.SingleDeselect;
      ButtonPickerView.ItemTemplate = new DataTemplate(() => { return GetPickerTemplate(); });
      ButtonPickerView.SelectedItemTemplate = new DataTemplate(() => { return GetPickerTemplate(); });
      ButtonPickerView.ItemTapped -= ButtonPicker_ItemTapped;
      ButtonPickerView.ItemTapped += ButtonPicker_ItemTapped;

      ButtonPickerLists.Clear();
      for (int i = 0; i < BfVehicleDash.ButtonOrder.Length; i++)
      {
        var ButtonOrder = BfVehicleDash.ButtonOrder[i];
        ButtonPickerList PickerList = new ButtonPickerList();
        PickerList.Index = i;
        PickerList.TextName = BfVehicleDash.ButtonNames[(int)BfVehicleDash.ButtonOrder[i]];
        PickerList.BackgroundColor = AppColor.ListItemNotInDash;
        for (int j = 0; j < ButtonGaugeLists.Count; j++)
        {
          if (ButtonGaugeLists[j].ButtonType == ButtonOrder)
          {
            PickerList.IsInDash = true;
            PickerList.BackgroundColor = AppColor.ListItemInDash;
            break;
          };
        }
        ButtonPickerLists.Add(PickerList);
      }
      ButtonPickerView.ItemsSource = ButtonPickerLists;
    }

    /// <summary>
    /// Button version of ShowTextPickerList, followed by the same timer, wait and main-thread
    /// steps.
    /// </summary>
    private void ShowButtonPickerList()
    {
      IsButtonGauge = true;
      ClearForm();
      PrevButtonPickerList = new ButtonPickerList();

      foreach (var PickerList in ButtonPickerLists) 
      {
        if (PickerList.IsSelected)
        {
          if (PickerList.IsInDash) PickerList.BackgroundColor = AppColor.ListItemInDash;
          else PickerList.BackgroundColor = AppColor.ListItemNotInDash;
        }
      }

      var Timer = new System.Threading.Timer(ShowButtonPickerView1);
      Timer.Change(0, Timeout.Infinite);
    }

    private void ShowButtonPickerView1(object obj)
    {
      Helper.Sleep(ListViewInterval);
      MainThread.BeginInvokeOnMainThread(ShowButtonPickerView2);
    }

    private void ShowButtonPickerView2()
    {
      AddButtonGaugesLink.Title.Text = Language.Base.Dash_Gauges_AddGauges;
      AddButtonGaugesLink.Text.Text = Language.Base.Dash_Gauges_AddGaugesText;
      AddButtonGaugesLayout.IsVisible = true;
      ButtonPickerListView.IsVisible = true;
      SetScrollListView(ButtonPickerView);
      if (ButtonPickerLists.Count > 0) ButtonPickerView.ScrollTo(ButtonPickerLists[0], ScrollToPosition.Start, false);
      SetButtons(true, true, false, false, false);
    }

    private void ClearButtonPickerList()
    {
      ButtonPickerView.SelectedItems.Clear();
    }

    /// <summary>
    /// Same flow as TextPicker_ItemTapped without the TPMS check. CheckUseTemplate is called with
    /// true, so the text template type decides whether the notice appears.
    /// </summary>
    private async void ButtonPicker_ItemTapped(object sender, ItemTappedEventArgs e)
    {

      if (IgnoreClick) return;
      IgnoreClick = true;

      if (PrevButtonPickerList.Index >= 0 && PrevButtonPickerList.IsInDash)
      {
        PrevButtonPickerList.BackgroundColor = AppColor.ListItemInDash;
        ButtonPickerView.RefreshListViewItem(PrevButtonPickerList.Index, PrevButtonPickerList.Index, true);
      }

      var PickerList = e.ItemData as ButtonPickerList;
      PrevButtonPickerList = PickerList;
      ButtonPickerIndex = PickerList.Index;
      PickerList.IsSelected = !PickerList.IsSelected;

      if (PickerList.IsSelected)
      {
        if (PickerList.IsInDash) await RemoveButtonPickerGauge(PickerList);
        else
        {
          PickerList.BackgroundColor = AppColor.ListItemSelected;
          await CheckUseTemplate(true);
          PickerList.IsInDash = true;
          AddButtonGauge(true);
        }
      }
      else await RemoveButtonPickerGauge(PickerList);

      SetButtons(true, true, PickerList.IsSelected, false, false);
      IgnoreClick = false;
    }

    /// <summary>
    /// Same as RemoveTextPickerGauge, but matches button entries by the name GetTextGaugeName gives
    /// for the Button text type and their ButtonType. It flags removed text gauges, since buttons
    /// are saved with the text list.
    /// </summary>
    private async Task RemoveButtonPickerGauge(ButtonPickerList PickerList)
    {
      if (PickerList.IsInDash)
      {
        int PickerCount = 0;
        foreach (var ButtonGaugeList in ButtonGaugeLists)
        {
          if (App.VehicleDash.GetTextGaugeName(BfVehicleDash.TextTypes.Button, 
            ButtonGaugeList.ButtonType).StartsWith(PickerList.TextName)) PickerCount++;
          if (PickerCount > 1)
          {
            await App.Alert.ShowAlert(PickerList.TextName, Language.Base.Dash_Gauges_RemoveMultipleText);
            PickerList.IsSelected = false;
            return;
          }
        }
      }

      bool MoreButtonGauges = true;
      while (MoreButtonGauges)
      {
        MoreButtonGauges = false;
        foreach (var ButtonGaugeList in ButtonGaugeLists)
        {
          if (App.VehicleDash.GetTextGaugeName(BfVehicleDash.TextTypes.Button, 
            ButtonGaugeList.ButtonType).StartsWith(PickerList.TextName))
          {
            ButtonGaugeLists.Remove(ButtonGaugeList);
            MoreButtonGauges = true;
            break;
          }
        }
      }

      PickerList.IsInDash = false;
      PickerList.IsSelected = false;
      PickerList.BackgroundColor = AppColor.ListItemNotInDash;
      DashCustomize.RemovedTextGauges = true;
    }

    /// <summary>
    /// Builds the ordered button list from the text parameters flagged IsButton; a template among
    /// them also sets TextTemplateType.
    /// </summary>
    private void AddButtonZOrderView()
    {
      IsButtonGauge = true;

      ButtonZOrderView.IsScrollBarVisible = true;
      ButtonZOrderView.AutoFitMode = AutoFitMode.DynamicHeight;
      ButtonZOrderView.SelectionMode = Syncfusion.ListView.XForms.SelectionMode.Single;
      ButtonZOrderView.DragStartMode = Syncfusion.ListView.XForms.DragStartMode.OnHold;
      ButtonZOrderView.DragDropController.UpdateSource = true;
      ButtonZOrderView.ItemTemplate = new DataTemplate(() => { return GetZOrderTemplate(); });
      ButtonZOrderView.DragItemTemplate = new DataTemplate(() => { return GetZOrderTemplate(false, true); });
      ButtonZOrderView.SelectedItemTemplate = new DataTemplate(() => { return GetZOrderTemplate(true); });
      ButtonZOrderView.ItemTapped -= ButtonList_ItemTapped;
      ButtonZOrderView.ItemDragging -= ButtonList_ItemDragging;
      ButtonZOrderView.ItemTapped += ButtonList_ItemTapped;
      ButtonZOrderView.ItemDragging += ButtonList_ItemDragging;

      ButtonGaugeLists.Clear();
      for (int i = 0; i < App.VehicleDash.TextParameters.Count; i++)
      {
        var TextParameter = App.VehicleDash.TextParameters[i];
        if (TextParameter.IsButton)
        {
          if (TextParameter.IsTemplate) TextTemplateType = TextParameter.TextType;
          ButtonGaugeList ButtonGaugeList = new ButtonGaugeList();
          ButtonGaugeList.TextId = TextParameter.TextId;
          ButtonGaugeList.ButtonType = TextParameter.ButtonType;
          ButtonGaugeList.TextName = App.VehicleDash.GetTextGaugeName(i);
          ButtonGaugeLists.Add(ButtonGaugeList);
        }
      }
      ButtonZOrderView.ItemsSource = ButtonGaugeLists;
    }

    /// <summary>
    /// Button version of ShowTextZOrderView, returning to the gauge selection when there are no
    /// button entries.
    /// </summary>
    private void ShowButtonZOrderView()
    {
      IsButtonGauge = true;
      ClearForm();
      PrevButtonGaugeList = new ButtonGaugeList();

      AddButtonGaugesLink.Title.Text = Language.Base.Dash_Gauges_OrderGauges;
      AddButtonGaugesLink.Text.Text = Language.Base.Dash_Gauges_OrderGaugesText;
      AddButtonGaugesLayout.IsVisible = true;
      if (CheckNoButtonGauges()) return;

      var Timer = new System.Threading.Timer(ShowButtonZOrderView1);
      Timer.Change(0, Timeout.Infinite);
    }

    private void ShowButtonZOrderView1(object obj)
    {
      Helper.Sleep(ListViewInterval);
      MainThread.BeginInvokeOnMainThread(ShowButtonZOrderView2);
    }

    private void ShowButtonZOrderView2()
    {
      ButtonZOrderListView.IsVisible = true;
      SetScrollListView(ButtonZOrderView);
      if (ButtonGaugeLists.Count > 0) ButtonZOrderView.ScrollTo(ButtonGaugeLists[0], ScrollToPosition.Start, false);
      SetButtons(true, true, false, true, false);
    }

    private void ClearButtonZOrderList()
    {
      ButtonZOrderView.SelectedItems.Clear();
    }

    private int GetButtonListIndex(long TextId)
    {
      for (int i = 0; i < ButtonGaugeLists.Count; i++) if (TextId == ButtonGaugeLists[i].TextId) return i;
      return -1;
    }

    private void ClearSelectedButtonList()
    {
      ButtonListIndex = -1;
      PreviousGaugeIndex = -1;
    }

    /// <summary>
    /// Button version of TextList_ItemTapped, sharing PreviousGaugeIndex for the second-tap
    /// deselect.
    /// </summary>
    private void ButtonList_ItemTapped(object sender, ItemTappedEventArgs e)
    {
      if (IgnoreClick) return;
      IgnoreClick = true;

      var ButtonGaugeList = e.ItemData as ButtonGaugeList;
      if (PrevButtonGaugeList != ButtonGaugeList)
      {
        PrevButtonGaugeList.IsSelected = false;
        PrevButtonGaugeList = ButtonGaugeList;
      }
      ButtonGaugeList.IsSelected = !ButtonGaugeList.IsSelected;
      AddButton.IsEnabled = ButtonGaugeList.IsSelected;
      RemoveButton.IsEnabled = ButtonGaugeList.IsSelected;

      ButtonListIndex = GetButtonListIndex(ButtonGaugeList.TextId);
      if (ButtonListIndex == PreviousGaugeIndex) ClearSelectedButtonList();
      PreviousGaugeIndex = ButtonListIndex;

      IgnoreClick = false;
    }

    /// <summary>
    /// Same drag rules as TextList_ItemDragging; a completed reorder is flagged as reordered text
    /// gauges, since buttons belong to the text list.
    /// </summary>
    private async void ButtonList_ItemDragging(object sender, ItemDraggingEventArgs e)
    {
      if (e.Action == DragAction.Start)
      {
        var ButtonGaugeList= e.ItemData as ButtonGaugeList;
        ButtonListIndex = GetButtonListIndex(ButtonGaugeList.TextId);
        GaugesListViewEnd = ButtonZOrderListView.Bounds.Height;
        SetButtons(false, true, false, true, false);
      }
      else
      if (e.Action == DragAction.Dragging)
      {
        RemoveButton.IsEnabled = e.Bounds.Top >= GaugesListViewEnd;
      }
      else
      if (e.Action == DragAction.Drop)
      {
        if (RemoveButton.IsEnabled)
        {
          e.Cancel = true;
          await Helper.SleepAsync(ListViewInterval / 2);
          MainThread.BeginInvokeOnMainThread(() => { RemoveButtonListGauge(); });
        }
        else
        {
          await Helper.SleepAsync(ListViewInterval / 2);
          DashCustomize.ReorderedTextGauges = true;
          ClearSelectedButtonList();
        }
        SetButtons(true, true, false, true, false);
      }
    }

    /// <summary>
    /// Removes the button entry at ButtonListIndex and then either restores the ordering buttons or
    /// falls back to the gauge selection.
    /// </summary>
    private void RemoveButtonListGauge()
    {
      ButtonGaugeLists.RemoveAt(ButtonListIndex);
      ClearSelectedButtonList();
      DashCustomize.RemovedTextGauges = true;
      if (!CheckNoButtonGauges()) SetButtons(true, true, false, true, false);
    }

    private bool CheckNoButtonGauges()
    {
      if (ButtonGaugeLists.Count > 0) return false;
      ShowGaugeSelection();
      return true;
    }

    private bool IsButtonZOrder { get { return (ButtonGaugeLists.Count > 1); } }

    /// <summary>
    /// Button version of AddTextGauge. Ids come from NextTextParameterId because SaveTextList
    /// stores button entries as text gauges.
    /// </summary>
    private void AddButtonGauge(bool AddPicker)
    {
      ButtonGaugeList ButtonGaugeList = new ButtonGaugeList();
      ButtonGaugeList.TextId = App.VehicleDash.Data.NextTextParameterId;
      if (AddPicker) 
      {
        ButtonGaugeList.ButtonType = BfVehicleDash.ButtonOrder[ButtonPickerIndex];
        ButtonGaugeList.TextName = BfVehicleDash.ButtonNames[(int)BfVehicleDash.ButtonOrder[ButtonPickerIndex]];
      }
      else
      {
        ButtonGaugeList.ButtonType = ButtonGaugeLists[ButtonListIndex].ButtonType;
        ButtonGaugeList.TextName = App.VehicleDash.GetTextGaugeName(BfVehicleDash.TextTypes.Button, ButtonGaugeLists[ButtonListIndex].ButtonType);
      }
      ButtonGaugeLists.Add(ButtonGaugeList);
      DashCustomize.AddedTextGauges = true;
      SetButtons(true, true, true, !AddPicker, !AddPicker);
    }

    /// <summary>
    /// Graphic version of AddTextPickerList: rows are named from GaugeNames and matched to ordered
    /// entries by GaugeType.
    /// </summary>
    private void AddGraphicPickerList()
    {
      IsGraphicGauge = true;

      GraphicPickerView.IsScrollBarVisible = true;
      GraphicPickerView.AutoFitMode = AutoFitMode.DynamicHeight;
      GraphicPickerView.SelectionMode = Syncfusion.ListView.XForms.SelectionMode.SingleDeselect;
      GraphicPickerView.ItemTemplate = new DataTemplate(() => { return GetPickerTemplate(); });
      GraphicPickerView.SelectedItemTemplate = new DataTemplate(() => { return GetPickerTemplate(); });
      GraphicPickerView.ItemTapped -= GraphicPicker_ItemTapped;
      GraphicPickerView.ItemTapped += GraphicPicker_ItemTapped;

      GraphicPickerLists.Clear();
      for (int i = 0; i < BfVehicleDash.GaugeOrder.Length; i++)
      {
        var GaugeType = BfVehicleDash.GaugeOrder[i];
        GraphicPickerList PickerList = new GraphicPickerList();
        PickerList.Index = i;
        PickerList.GaugeName = BfVehicleDash.GaugeNames[(int)GaugeType];
        PickerList.BackgroundColor = AppColor.ListItemNotInDash;
        for (int j = 0; j < GraphicGaugeLists.Count; j++)
        {
          if (GraphicGaugeLists[j].GaugeType == GaugeType)
          {
            PickerList.IsInDash = true;
            PickerList.BackgroundColor = AppColor.ListItemInDash;
            break;
          }
        }
        GraphicPickerLists.Add(PickerList);
      }
      GraphicPickerView.ItemsSource = GraphicPickerLists;
    }

    /// <summary>
    /// Graphic version of ShowTextPickerList.
    /// </summary>
    private void ShowGraphicPickerList()
    {
      IsGraphicGauge = true;
      ClearForm();
      PrevGraphicPickerList = new GraphicPickerList();

      foreach (var PickerList in GraphicPickerLists) 
      {
        if (PickerList.IsSelected)
        {
          if (PickerList.IsInDash) PickerList.BackgroundColor = AppColor.ListItemInDash;
          else PickerList.BackgroundColor = AppColor.ListItemNotInDash;
        }
      }

      var Timer = new System.Threading.Timer(ShowGraphicPickerView1);
      Timer.Change(0, Timeout.Infinite);
    }

    private void ShowGraphicPickerView1(object obj)
    {
      Helper.Sleep(ListViewInterval);
      MainThread.BeginInvokeOnMainThread(ShowGraphicPickerView2);
    }

    private void ShowGraphicPickerView2()
    {
      AddGraphicGaugesLink.Title.Text = Language.Base.Dash_Gauges_AddGauges;
      AddGraphicGaugesLink.Text.Text = Language.Base.Dash_Gauges_AddGaugesText;
      AddGraphicGaugesLayout.IsVisible = true;
      GraphicPickerListView.IsVisible = true;
      SetScrollListView(GraphicPickerView);
      if (GraphicPickerLists.Count > 0) GraphicPickerView.ScrollTo(GraphicPickerLists[0], ScrollToPosition.Start, false);
      SetButtons(true, true, false, false, false);
    }

    private void ClearGraphicPickerList()
    {
      GraphicPickerView.SelectedItems.Clear();
    }

    /// <summary>
    /// Graphic version of the text picker tap without the TPMS check; CheckUseTemplate(false) tests
    /// the graphic template type.
    /// </summary>
    private async void GraphicPicker_ItemTapped(object sender, ItemTappedEventArgs e)
    {

      if (IgnoreClick) return;
      IgnoreClick = true;

      if (PrevGraphicPickerList.Index >= 0 && PrevGraphicPickerList.IsInDash)
      {
        PrevGraphicPickerList.BackgroundColor = AppColor.ListItemInDash;
        GraphicPickerView.RefreshListViewItem(PrevGraphicPickerList.Index, PrevGraphicPickerList.Index, true);
      }

      var PickerList = e.ItemData as GraphicPickerList;
      PrevGraphicPickerList = PickerList;
      GraphicPickerIndex = PickerList.Index;
      PickerList.IsSelected = !PickerList.IsSelected;

      if (PickerList.IsSelected)
      {
        if (PickerList.IsInDash) await RemoveGraphicPickerGauge(PickerList);
        else
        {
          PickerList.BackgroundColor = AppColor.ListItemSelected;
          await CheckUseTemplate(false);
          PickerList.IsInDash = true;
          AddGraphicGauge(true);
        }
      }
      else await RemoveGraphicPickerGauge(PickerList);
 
      SetButtons(true, true, PickerList.IsSelected, false, false);
      IgnoreClick = false;
    }

    /// <summary>
    /// Graphic version of RemoveTextPickerGauge: it matches by GetGraphicGaugeName and flags
    /// removed graphic gauges.
    /// </summary>
    private async Task RemoveGraphicPickerGauge(GraphicPickerList PickerList)
    {
      if (PickerList.IsInDash)
      {
        int PickerCount = 0;
        foreach (var GraphicGaugeList in GraphicGaugeLists)
        {
          if (App.VehicleDash.GetGraphicGaugeName(GraphicGaugeList.GaugeType).StartsWith(PickerList.GaugeName)) PickerCount++;
          if (PickerCount > 1)
          {
            await App.Alert.ShowAlert(PickerList.GaugeName, Language.Base.Dash_Gauges_RemoveMultipleText);
            PickerList.IsSelected = false;
            return;
          }
        }
      }

      bool MoreGraphicGauges = true;
      while (MoreGraphicGauges)
      {
        MoreGraphicGauges = false;
        foreach (var GraphicGaugeList in GraphicGaugeLists)
        {
          if (App.VehicleDash.GetGraphicGaugeName(GraphicGaugeList.GaugeType).StartsWith(PickerList.GaugeName))
          {
            GraphicGaugeLists.Remove(GraphicGaugeList);
            MoreGraphicGauges = true;
            break;
          }
        }
      }

      PickerList.IsInDash = false;
      PickerList.IsSelected = false;
      PickerList.BackgroundColor = AppColor.ListItemNotInDash;
      DashCustomize.RemovedGraphicGauges = true;
    }

    /// <summary>
    /// Builds the ordered graphic list from every gauge parameter in dash order.
    /// </summary>
    private void AddGraphicZOrderView()
    {
      IsGraphicGauge = true;

      GraphicZOrderView.IsScrollBarVisible = true;
      GraphicZOrderView.AutoFitMode = AutoFitMode.DynamicHeight;
      GraphicZOrderView.SelectionMode = Syncfusion.ListView.XForms.SelectionMode.Single;
      GraphicZOrderView.DragStartMode = Syncfusion.ListView.XForms.DragStartMode.OnHold;
      GraphicZOrderView.DragDropController.UpdateSource = true;
      GraphicZOrderView.ItemTemplate = new DataTemplate(() => { return GetZOrderTemplate(); });
      GraphicZOrderView.DragItemTemplate = new DataTemplate(() => { return GetZOrderTemplate(false, true); });
      GraphicZOrderView.SelectedItemTemplate = new DataTemplate(() => { return GetZOrderTemplate(true); });
      GraphicZOrderView.ItemTapped -= GraphicList_ItemTapped;
      GraphicZOrderView.ItemDragging -= GraphicList_ItemDragging;
      GraphicZOrderView.ItemTapped += GraphicList_ItemTapped;
      GraphicZOrderView.ItemDragging += GraphicList_ItemDragging;

      GraphicGaugeLists.Clear();
      for (int i = 0; i < App.VehicleDash.GaugeParameters.Count; i++)
      {
        var GaugeParameter = App.VehicleDash.GaugeParameters[i];
        if (GaugeParameter.IsTemplate) GaugeTemplateType = GaugeParameter.GaugeType;
        GraphicGaugeList GraphicGaugeList = new GraphicGaugeList();
        GraphicGaugeList.GaugeId = GaugeParameter.GaugeId;
        GraphicGaugeList.GaugeType = GaugeParameter.GaugeType;
        GraphicGaugeList.GaugeName = App.VehicleDash.GetGraphicGaugeName(i, GraphicGaugeList.GaugeType);
        // When GetGraphicGaugeName gives an empty name, the type's default name from GaugeNames is
        // used, so every row shows some text.
        if (GraphicGaugeList.GaugeName == "") GraphicGaugeList.GaugeName = BfVehicleDash.GaugeNames[(int)GraphicGaugeList.GaugeType];
        GraphicGaugeLists.Add(GraphicGaugeList);
      }
      GraphicZOrderView.ItemsSource = GraphicGaugeLists;
    }

    /// <summary>
    /// Graphic version of ShowTextZOrderView.
    /// </summary>
    private void ShowGraphicZOrderView()
    {
      IsGraphicGauge = true;
      ClearForm();
      PrevGraphicGaugeList = new GraphicGaugeList();

      AddGraphicGaugesLink.Title.Text = Language.Base.Dash_Gauges_OrderGauges;
      AddGraphicGaugesLink.Text.Text = Language.Base.Dash_Gauges_OrderGaugesText;
      AddGraphicGaugesLayout.IsVisible = true;
      if (CheckNoGraphicGauges()) return;

      var Timer = new System.Threading.Timer(ShowGraphicZOrderView1);
      Timer.Change(0, Timeout.Infinite);
    }

    private void ShowGraphicZOrderView1(object obj)
    {
      Helper.Sleep(ListViewInterval);
      MainThread.BeginInvokeOnMainThread(ShowGraphicZOrderView2);
    }

    private void ShowGraphicZOrderView2()
    {
      GraphicZOrderListView.IsVisible = true;
      SetScrollListView(GraphicZOrderView);
      if (GraphicGaugeLists.Count > 0) GraphicZOrderView.ScrollTo(GraphicGaugeLists[0], ScrollToPosition.Start, false);
      SetButtons(true, true, false, true, false);
    }

    private void ClearGraphicZOrderList()
    {
      GraphicZOrderView.SelectedItems.Clear();
    }

    private int GetGraphicListIndex(long GaugeId)
    {
      for (int i = 0; i < GraphicGaugeLists.Count; i++) if (GaugeId == GraphicGaugeLists[i].GaugeId) return i;
      return -1;
    }

    /// <summary>
    /// Index of the selected or dragged graphic entry; -1 means none.
    /// </summary>
    private int GraphicListIndex = -1;
    private void ClearSelectedGraphicList()
    {
      GraphicListIndex = -1;
      PreviousGaugeIndex = -1;
    }

    /// <summary>
    /// Graphic version of TextList_ItemTapped, looking entries up by GaugeId.
    /// </summary>
    private void GraphicList_ItemTapped(object sender, ItemTappedEventArgs e)
    {
      if (IgnoreClick) return;
      IgnoreClick = true;

      var GraphicGaugeList = e.ItemData as GraphicGaugeList;
      if (PrevGraphicGaugeList != GraphicGaugeList)
      {
        PrevGraphicGaugeList.IsSelected = false;
        PrevGraphicGaugeList = GraphicGaugeList;
      }
      GraphicGaugeList.IsSelected = !GraphicGaugeList.IsSelected;
      AddButton.IsEnabled = GraphicGaugeList.IsSelected;
      RemoveButton.IsEnabled = GraphicGaugeList.IsSelected;

      GraphicListIndex = GetGraphicListIndex(GraphicGaugeList.GaugeId);
      if (GraphicListIndex == PreviousGaugeIndex) ClearSelectedGraphicList();
      PreviousGaugeIndex = GraphicListIndex; 

      IgnoreClick = false;
    }

    /// <summary>
    /// Same drag rules as TextList_ItemDragging, flagging graphic removals and reorders.
    /// </summary>
    private async void GraphicList_ItemDragging(object sender, ItemDraggingEventArgs e)
    {
      if (e.Action == DragAction.Start)
      {
        var GraphicGaugeList = e.ItemData as GraphicGaugeList;
        GraphicListIndex = GetGraphicListIndex(GraphicGaugeList.GaugeId);
        GaugesListViewEnd = GraphicZOrderListView.Bounds.Height;
        SetButtons(false, true, false, true, false);
      }
      else
      if (e.Action == DragAction.Dragging)
      {
        RemoveButton.IsEnabled = e.Bounds.Top >= GaugesListViewEnd;
      }
      else
      if (e.Action == DragAction.Drop)
      {
        if (RemoveButton.IsEnabled)
        {
          e.Cancel = true;
          await Helper.SleepAsync(ListViewInterval / 2);
          MainThread.BeginInvokeOnMainThread(() => { RemoveGraphicListGauge(); });
        }
        else
        {
          await Helper.SleepAsync(ListViewInterval / 2);
          DashCustomize.ReorderedGraphicGauges = true;
          ClearSelectedGraphicList();
        }
        SetButtons(true, true, false, true, false);
      }
    }

    /// <summary>
    /// Removes the graphic entry at GraphicListIndex and then either restores the ordering buttons
    /// or falls back to the gauge selection.
    /// </summary>
    private void RemoveGraphicListGauge()
    {
      GraphicGaugeLists.RemoveAt(GraphicListIndex);
      ClearSelectedGraphicList();
      DashCustomize.RemovedGraphicGauges = true;
      if (!CheckNoGraphicGauges()) SetButtons(true, true, false, true, false);
    }

    private bool CheckNoGraphicGauges()
    {
      if (GraphicGaugeLists.Count > 0) return false;
      ShowGaugeSelection();
      return true;
    }

    private bool IsGraphicZOrder { get { return (GraphicGaugeLists.Count > 1); } }

    /// <summary>
    /// Graphic version of AddTextGauge, using NextGaugeParameterId and GaugeOrder.
    /// </summary>
    private void AddGraphicGauge(bool AddPicker)
    {
      GraphicGaugeList GraphicGaugeList = new GraphicGaugeList();
      GraphicGaugeList.GaugeId = App.VehicleDash.Data.NextGaugeParameterId;
      if (AddPicker)
      {
        GraphicGaugeList.GaugeType = BfVehicleDash.GaugeOrder[GraphicPickerIndex];
        GraphicGaugeList.GaugeName = BfVehicleDash.GaugeNames[(int)BfVehicleDash.GaugeOrder[GraphicPickerIndex]];
      }
      else
      {
        GraphicGaugeList.GaugeType = GraphicGaugeLists[GraphicListIndex].GaugeType;
        GraphicGaugeList.GaugeName = App.VehicleDash.GetGraphicGaugeName(GraphicGaugeLists[GraphicListIndex].GaugeType);
      }
      GraphicGaugeLists.Add(GraphicGaugeList);
      DashCustomize.AddedGraphicGauges = true;
      SetButtons(true, true, true, !AddPicker, !AddPicker);
    }

    /// <summary>
    /// Builds a picker row: a bordered frame holding a padded label bound to the row's name and
    /// background colour. The factory runs whenever the list view creates a row, so the bound name
    /// property follows whichever gauge-kind flag is set at that moment.
    /// </summary>
    private Grid GetPickerTemplate()
    {
      var Grid = new Grid();

      var ListLayout = new StackLayout { Orientation = StackOrientation.Vertical, VerticalOptions = LayoutOptions.Fill };

      var ListFrame = new Frame();
      ListFrame.Padding = 1;
      ListFrame.Margin = 1;
      ListFrame.HasShadow = false;
      ListFrame.BorderColor = AppColor.ListItemBorder;

      var ListLabel = new Label { VerticalTextAlignment = TextAlignment.Center, Padding = new Thickness(15, 10, 0, 10) };
      Controls.SetRowTitle(ListLabel, "", TextSizes.TextSettings, 100);

      string PropertyName;
      // Text and button rows share the TextName property; graphic rows use GaugeName.
      if (IsTextGauge || IsButtonGauge) PropertyName = TextPropertyName;
      else PropertyName = GaugePropertyName;
      ListLabel.SetBinding(Label.TextProperty, new Binding(PropertyName));
      ListLabel.SetBinding(BackgroundColorProperty, new Binding(BackgroundColorPropertyName));

      // Copies the label's colour once at build time; the frame's colour is not bound.
      ListFrame.BackgroundColor = ListLabel.BackgroundColor;
      ListFrame.Content = ListLabel;
      ListLayout.Children.Add(ListFrame);
      Grid.Children.Add(ListLayout);

      return Grid;
    }

    /// <summary>
    /// Builds an ordering row with a fixed colour chosen by its use: selected takes precedence over
    /// reorder, and any other row gets the in-dash colour. Like the picker template, it reads the
    /// gauge-kind flags when a row is built.
    /// </summary>
    private Grid GetZOrderTemplate(bool IsSelection = false, bool IsReorder = false)
    {
      var Grid = new Grid();

      var ListLayout = new StackLayout { Orientation = StackOrientation.Vertical, VerticalOptions = LayoutOptions.Fill };

      var ListFrame = new Frame();
      ListFrame.Padding = 1;
      ListFrame.Margin = 1;
      ListFrame.HasShadow = false;
      ListFrame.BorderColor = AppColor.ListItemBorder;

      var ListLabel = new Label { VerticalTextAlignment = TextAlignment.Center, Padding = new Thickness(15, 10, 0, 10) };
      Controls.SetRowTitle(ListLabel, "", TextSizes.TextSettings, 100);

      string PropertyName;
      if (IsTextGauge || IsButtonGauge) PropertyName = TextPropertyName;
      else PropertyName = GaugePropertyName;
      ListLabel.SetBinding(Label.TextProperty, new Binding(PropertyName));

      if (IsSelection) ListLabel.BackgroundColor = AppColor.ListItemSelected;
      else if (IsReorder) ListLabel.BackgroundColor = AppColor.ListItemReorder;
      else ListLabel.BackgroundColor = AppColor.ListItemInDash;

      ListFrame.BackgroundColor = ListLabel.BackgroundColor;
      ListFrame.Content = ListLabel;
      ListLayout.Children.Add(ListFrame);
      Grid.Children.Add(ListLayout);

      return Grid;
    }

    /// <summary>
    /// Offers to switch the dash to its template when a template gauge of the kind being added
    /// exists and the template is not already in use; answering yes sets UseTemplate. The
    /// IsTextGauge parameter hides the page property of the same name and selects which template
    /// type is tested.
    /// </summary>
    private async Task CheckUseTemplate(bool IsTextGauge)
    {
      if (App.VehicleDash.Data.UseTemplate || ShownUseTemplateNotice) return;
      if (IsTextGauge)
      {
        if (TextTemplateType != BfVehicleDash.TextTypes.None)
        {
          AlertTitle = Language.Base.Dash_Gauges_TextGaugesAdd;
          ShowAlert = true;
        }
      }
      else
      {
        if (GaugeTemplateType != BfVehicleDash.GaugeTypes.None)
        {
          AlertTitle = Language.Base.Dash_Gauges_GraphicGaugesAdd;
          ShowAlert = true;
        }
      }

      if (ShowAlert)
      {
        if (await App.Alert.ShowConfirmAlertYesNo(AlertTitle,
          Language.Base.Dash_Gauges_UseTemplateNotice.Replace("#UseGaugeTemplate#", Language.Base.Dash_Customize_UseTemplate),
          0, 0, "")) App.VehicleDash.Data.UseTemplate = true;
        // Set whatever the answer, so the question is asked at most once on this page instance.
        ShownUseTemplateNotice = true;
      }
    }

    /// <summary>
    /// State for CheckUseTemplate; ShowAlert and AlertTitle carry the decision from the type checks
    /// to the prompt.
    /// </summary>
    private bool ShowAlert;
    private bool ShownUseTemplateNotice;
    private string AlertTitle = "";

    /// <summary>
    /// Hides every section, list and button and clears all list selections, giving each show method
    /// a blank starting point.
    /// </summary>
    private void ClearForm()
    {
      AddTextGaugesLayout.IsVisible = false;
      AddButtonGaugesLayout.IsVisible = false;
      AddGraphicGaugesLayout.IsVisible = false;
      TextPickerListView.IsVisible = false;
      ButtonPickerListView.IsVisible = false;
      GraphicPickerListView.IsVisible = false;
      ClearTextPickerList();
      ClearButtonPickerList();
      ClearGraphicPickerList();
      TextZOrderListView.IsVisible = false;
      ButtonZOrderListView.IsVisible = false;
      GraphicZOrderListView.IsVisible = false;
      ClearTextZOrderList();
      ClearButtonZOrderList();
      ClearGraphicZOrderList();
      PreviousGaugeIndex = -1;
      ClearButtons();
    }

    /// <summary>
    /// The home state of the page: the add links for this dash showing with their default captions,
    /// no lists, and only the Save button.
    /// </summary>
    private void ShowGaugeSelection()
    {
      AddTextGaugesLayout.IsVisible = !App.VehicleDash.Data.IsSimpleDash;
      AddButtonGaugesLayout.IsVisible = !App.VehicleDash.Data.IsSimpleDash;
      AddGraphicGaugesLayout.IsVisible = true;
      TextGaugesListView.IsVisible = false;
      ButtonGaugesListView.IsVisible = false;
      GraphicGaugesListView.IsVisible = false;
      AddTextGaugesLink.Title.Text = Language.Base.Dash_Gauges_TextGaugesAdd;
      AddTextGaugesLink.Text.Text = Language.Base.Dash_Gauges_TextGaugesAddText;
      AddButtonGaugesLink.Title.Text = Language.Base.Dash_Gauges_ButtonGaugesAdd;
      AddButtonGaugesLink.Text.Text = Language.Base.Dash_Gauges_ButtonGaugesAddText;
      AddGraphicGaugesLink.Title.Text = Language.Base.Dash_Gauges_GraphicGaugesAdd;
      AddGraphicGaugesLink.Text.Text = Language.Base.Dash_Gauges_GraphicGaugesAddText;
      // Hides the scroll hint, since no list is showing.
      MoreLabel.Opacity = 0;
      // Clear hides the other buttons first, leaving Save visible and enabled only if gauges
      // changed.
      SetSaveButton(true, true);
    }

    /// <summary>
    /// Saves unless the user declines. Leaving without Save prompts only when something changed:
    /// yes falls through to the save, while no clears both change flags and returns. With nothing
    /// changed it simply returns. After the Save button it saves without asking.
    /// </summary>
    private async Task SaveGauges()
    {
      if (!IsSaveButton)
      {
        if (DashCustomize.TextGaugesChanged || DashCustomize.GraphicGaugesChanged)
        {
          if (await App.Alert.ShowConfirmAlertYesNo(Language.Base.Dash_Customize_Title, Language.Base.Dash_Gauges_SaveAlert)) { }
          else 
          {
            DashCustomize.TextGaugesChanged = false;
            DashCustomize.GraphicGaugesChanged = false;
            return;
          }
        }
        else return;
      }

      // Each save method copies only when its own change flag is set.
      SaveTextList();
      SaveGraphicList();
    }

    /// <summary>
    /// Replaces DashCustomize.TextGaugeLists with copies. All text entries come first in their
    /// ordered sequence, then all button entries as Button text types carrying their ButtonType.
    /// </summary>
    private void SaveTextList()
    {
      if (!DashCustomize.TextGaugesChanged) return;

      DashCustomize.TextGaugeLists.Clear();
      foreach (var TextGaugeList in TextGaugeLists)
      {
        var DashCustomizeTextGaugeList = new TextGaugeList();
        DashCustomizeTextGaugeList.TextId = TextGaugeList.TextId;
        DashCustomizeTextGaugeList.TextType = TextGaugeList.TextType;
        DashCustomizeTextGaugeList.TextName = TextGaugeList.TextName;
        DashCustomize.TextGaugeLists.Add(DashCustomizeTextGaugeList);
      }

      foreach (var ButtonGaugeList in ButtonGaugeLists)
      {
        var DashCustomizeTextGaugeList = new TextGaugeList();
        DashCustomizeTextGaugeList.TextId = ButtonGaugeList.TextId;
        DashCustomizeTextGaugeList.TextType = BfVehicleDash.TextTypes.Button;
        DashCustomizeTextGaugeList.ButtonType = ButtonGaugeList.ButtonType;
        DashCustomizeTextGaugeList.TextName = ButtonGaugeList.TextName;
        DashCustomize.TextGaugeLists.Add(DashCustomizeTextGaugeList);
      }
    }

    /// <summary>
    /// Replaces DashCustomize.GraphicGaugeLists with copies of the ordered graphic entries, in
    /// their current order.
    /// </summary>
    private void SaveGraphicList()
    {
      if (!DashCustomize.GraphicGaugesChanged) return;

      DashCustomize.GraphicGaugeLists.Clear();
      foreach (var GraphicGaugeList in GraphicGaugeLists)
      {
        var DashCustomizeGraphicGaugeList = new GraphicGaugeList();
        DashCustomizeGraphicGaugeList.GaugeId = GraphicGaugeList.GaugeId;
        DashCustomizeGraphicGaugeList.GaugeType = GraphicGaugeList.GaugeType;
        DashCustomizeGraphicGaugeList.GaugeName = GraphicGaugeList.GaugeName;
        DashCustomize.GraphicGaugeLists.Add(DashCustomizeGraphicGaugeList);
      }
    }

    /// <summary>
    /// Uses the ordering caption when a picker is showing and its ordered list has more than one
    /// entry, so the next press leads to reordering; otherwise the caption is plain Done.
    /// </summary>
    private void SetDoneZOrder()
    {
      DoneButton.Text = Language.Base.Dash_Gauges_DoneButton;

      if (TextPickerListView.IsVisible) 
      {
        if (IsTextZOrder) DoneButton.Text = Language.Base.Dash_Gauges_ZOrderButton;
      }
      else if (ButtonPickerListView.IsVisible) 
      {
        if (IsButtonZOrder) DoneButton.Text = Language.Base.Dash_Gauges_ZOrderButton;
      }
      else if (GraphicPickerListView.IsVisible)
      {
        if (IsGraphicZOrder) DoneButton.Text = Language.Base.Dash_Gauges_ZOrderButton;
      }
    }

    private void ClearButtons()
    {
      AddButton.IsVisible = false;
      DoneButton.IsVisible = false;
      SaveButton.IsVisible = false;
      RemoveButton.IsVisible = false;
    }

    /// <summary>
    /// Shows Done, Add and Remove and updates Save. Enable false disables all of them whatever the
    /// other flags say; Add and Remove are enabled only when both Enable and their own flag are
    /// true.
    /// </summary>
    private void SetButtons(bool Enable, bool AddVisible = true, bool AddEnabled = false,
      bool RemoveVisible = true, bool RemoveEnabled = false)
    {
      SetDoneZOrder();
      DoneButton.IsEnabled = Enable;
      SetSaveButton(Enable);
      AddButton.IsEnabled = Enable && AddEnabled;
      RemoveButton.IsEnabled = Enable && RemoveEnabled;
      DoneButton.IsVisible = true;
      AddButton.IsVisible = AddVisible;
      RemoveButton.IsVisible = RemoveVisible;
    }

    /// <summary>
    /// Save is enabled only when Enable is true and a text or graphic change is pending.
    /// </summary>
    private void SetSaveButton(bool Enable, bool Clear = false)
    {
      if (Clear) ClearButtons();
      SaveButton.IsVisible = true;
      SaveButton.IsEnabled = Enable && (DashCustomize.TextGaugesChanged || DashCustomize.GraphicGaugesChanged);
    }

    /// <summary>
    /// Toggles the text section. Opening it rebuilds the picker so its in-dash marks match the
    /// current ordered list, then shows it; closing it returns to the gauge selection. Taps are
    /// ignored while another page is current.
    /// </summary>
    private void AddTextGauges_Clicked(object sender, EventArgs e)
    {
      if (App.CurrentPage.ClassId != ClassId) return;

      TextGaugesListView.IsVisible = !TextGaugesListView.IsVisible;
      MoreLabel.Opacity = 0;
      if (TextGaugesListView.IsVisible)
      {
        AddTextPickerList();
        ShowTextPickerList();
      }
      else ShowGaugeSelection();
    }

    /// <summary>
    /// Button version of AddTextGauges_Clicked.
    /// </summary>
    private void AddButtonGauges_Clicked(object sender, EventArgs e)
    {
      if (App.CurrentPage.ClassId != ClassId) return;

      ButtonGaugesListView.IsVisible = !ButtonGaugesListView.IsVisible;
      MoreLabel.Opacity = 0;
      if (ButtonGaugesListView.IsVisible)
      {
        AddButtonPickerList();
        ShowButtonPickerList();
      }
      else ShowGaugeSelection();
    }

    /// <summary>
    /// Graphic version of AddTextGauges_Clicked.
    /// </summary>
    private void AddGraphicGauges_Clicked(object sender, EventArgs e)
    {
      if (App.CurrentPage.ClassId != ClassId) return;

      GraphicGaugesListView.IsVisible = !GraphicGaugesListView.IsVisible;
      MoreLabel.Opacity = 0;
      if (GraphicGaugesListView.IsVisible)
      {
        AddGraphicPickerList();
        ShowGraphicPickerList();
      }
      else ShowGaugeSelection();
    }

    private const int TemplateFramePadding = 1;
    /// <summary>
    /// Delay passed to Helper.Sleep before a list is shown; drag drops wait half of it.
    /// </summary>
    private const int ListViewInterval = 200;

    /// <summary>
    /// Points the scroll hint at a list view, then updates the hint now and whenever its visible
    /// rows change.
    /// </summary>
    private void SetScrollListView(SfListView ScrollListView)
    {
      CurrentListView = ScrollListView;
      ListViewContainer = SfListViewHelper.GetVisualContainer(CurrentListView);
      ListViewContainer.ScrollRows.Changed += ScrollRows_Changed;
      SetMoreGauges();
    }

    private void ScrollRows_Changed(object sender, Syncfusion.GridCommon.ScrollAxis.ScrollChangedEventArgs e)
    {
      SetMoreGauges();
    }

    /// <summary>
    /// Shows the more-rows hint. AtTop is true when the first row is out of view, and AtBottom when
    /// the last row is. For example, with 20 rows and rows 5 to 12 in view, both are true and the
    /// up-and-down text is shown; with every row in view, the hint is hidden.
    /// </summary>
    private void SetMoreGauges()
    {
      // An empty list has no rows to test, so the hint is left as it is.
      if (CurrentListView.DataSource.DisplayItems.Count == 0) return;
      var AtTop = !ListViewContainer.ScrollRows.IsLineVisible(0);
      var AtBottom = !ListViewContainer.ScrollRows.IsLineVisible(CurrentListView.DataSource.DisplayItems.Count - 1);
      if (AtTop || AtBottom)
      {
        string Text;
        if (AtTop && AtBottom) Text = Language.Base.Dash_Gauges_MoreUpDown;
        else if (AtTop) Text = Language.Base.Dash_Gauges_MoreUp;
        else Text = Language.Base.Dash_Gauges_MoreDown;
        MoreLabelLeft.Text = Text;
        MoreLabel.Text = Text;
        MoreLabel.Opacity = 1;
      }
      else MoreLabel.Opacity = 0;
    }

    /// <summary>
    /// Height of the ordering list captured when a drag starts; a dragged item whose top reaches it
    /// counts as dropped for removal.
    /// </summary>
    private double GaugesListViewEnd;

    /// <summary>
    /// Moves on from the current picker: to its ordering list when that list has more than one
    /// entry, otherwise back to the gauge selection. With no picker showing, it always goes back.
    /// </summary>
    private void DoneButton_Clicked(object sender, EventArgs e)
    {
      if (App.CurrentPage.ClassId != ClassId) return;

      DoneButton.IsEnabled = false;
      // Computed before the views change, because the ordering view's ClearForm hides the picker
      // lists this test reads.
      bool IsZOrder = (TextPickerListView.IsVisible && IsTextZOrder) || (ButtonPickerListView.IsVisible && IsButtonZOrder)
        || (GraphicPickerListView.IsVisible && IsGraphicZOrder);
      if (TextPickerListView.IsVisible)
      {
        if (IsTextZOrder) ShowTextZOrderView();
        else ShowGaugeSelection();
      }
      else if (ButtonPickerListView.IsVisible)
      {
        if (IsButtonZOrder) ShowButtonZOrderView();
        else ShowGaugeSelection();
      }
      else if (GraphicPickerListView.IsVisible)
      {
        if (IsGraphicZOrder) ShowGraphicZOrderView();
        else ShowGaugeSelection();
      }
      else
      {
        ShowGaugeSelection();
        return;
      }

      // Keeps the buttons disabled until the delayed ordering view enables them itself.
      if (IsZOrder) SetButtons(false, true, false, true, false);
    }

    /// <summary>
    /// Marks the exit as a save, so SaveGauges, run from OnDisappearingAsync, skips its prompt;
    /// then navigates back.
    /// </summary>
    private async void SaveButton_Clicked(object sender, EventArgs e)
    {
      if (App.CurrentPage.ClassId != ClassId) return;

      IsSaveButton = true;
      await App.NavigateBack();
    }

    /// <summary>
    /// Adds a gauge to whichever list is showing. From a picker, it shows an info message and adds
    /// another entry of the last tapped type; from an ordering list, it adds a copy of the selected
    /// entry's type.
    /// </summary>
    private void AddButton_Clicked(object sender, EventArgs e)
    {
      if (App.CurrentPage.ClassId != ClassId) return;

      AddButton.IsEnabled = false;
      if (TextPickerListView.IsVisible || ButtonPickerListView.IsVisible || GraphicPickerListView.IsVisible) 
        App.Alert.ShowInfoMessage(Language.Base.Dash_Gauges_AddMultipleText);
      if (TextPickerListView.IsVisible) AddTextGauge(true);
      else if (TextZOrderListView.IsVisible) AddTextGauge(false);
      else if (ButtonPickerListView.IsVisible) AddButtonGauge(true);
      else if (ButtonZOrderListView.IsVisible) AddButtonGauge(false);
      else if (GraphicPickerListView.IsVisible) AddGraphicGauge(true);
      else if (GraphicZOrderListView.IsVisible) AddGraphicGauge(false);

      AddButton.IsEnabled = true;
    }

    /// <summary>
    /// Removes the selected entry from whichever ordering list is showing; the picker lists have no
    /// Remove action here.
    /// </summary>
    private void RemoveButton_Clicked(object sender, EventArgs e)
    {
      if (App.CurrentPage.ClassId != ClassId) return;

      RemoveButton.IsEnabled = false;
      if (TextZOrderListView.IsVisible) RemoveTextListGauge();
      else if (ButtonZOrderListView.IsVisible) RemoveButtonListGauge();
      else if (GraphicZOrderListView.IsVisible) RemoveGraphicListGauge();
    }
  }
}
