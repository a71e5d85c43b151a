/*
 * Settings page for tire pressure monitoring: an enable switch, a vendor picker and six axle rows,
 * each with a tire count and a trailer flag. ShowPage copies the stored settings into the controls
 * and fills the two per-axle arrays, which the validators use alongside the numbered fields. Rows
 * are checked as the user edits them, and again all together when the page disappears. The enabled
 * flag is kept on the page and written back only when leaving; any failed check turns monitoring
 * off.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FennoVan {
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class Tires : AsyncSettingsPage {
    private CheckBox TPMSEnabledCheckBox;
    /// <summary>
    /// Page-local copy of the enabled setting; OnDisappearingAsync compares it with the stored
    /// value to decide whether a restart is needed.
    /// </summary>
    private bool TPMSEnabled;

    /// <summary>
    /// Indexed by axle number minus one and filled by ShowAxle; they hold the same controls as the
    /// numbered fields, which are matched by reference to find an axle's index.
    /// </summary>
    private DataEntry[] NofTiresEntry = new DataEntry[6];
    private CheckBox[] IsTrailerCheckBox = new CheckBox[6];
    private CheckBox IsTrailer1CheckBox;
    private CheckBox IsTrailer2CheckBox;
    private CheckBox IsTrailer3CheckBox;
    private CheckBox IsTrailer4CheckBox;
    private CheckBox IsTrailer5CheckBox;
    private CheckBox IsTrailer6CheckBox;

    /// <summary>
    /// Replaced with the 1-based axle number to build each alert title.
    /// </summary>
    private const string TPMSAxleToken = "#TPMSAxle#";

    /// <summary>
    /// Shared by the header titles and the row controls so the columns line up.
    /// </summary>
    private const int AxleWidthPercent = 12;
    private const int TiresWidthPercent = 14;
    private const int TrailerWidthPercent = 20;

    public Tires() {
      InitializeComponent();
    }

    public override async Task<bool> OnStart() {
      if (!await base.OnStart()) return false;
      await OnResume();
      return true;
    }

    public override async Task<bool> OnDisappearingAsync() {
      try {
        // EditPage's result is not checked here; a failure has already cleared TPMSEnabled, so the
        // block below stores monitoring as disabled.
        if (!App.IgnoreDisappearing(IsPageLoaded)) {
          await EditPage(true);
          if (TPMSEnabled != App.Settings.Data.TPMSEnabled) {
            App.Settings.Data.TPMSEnabled = TPMSEnabled;
            await App.Alert.ShowAlert(Language.Base.Settings_TPMS, Language.Base.Settings_TPMSRestartApp);
            App.RestartApp = true;
          }
          // Set whenever leaving is not ignored, even if nothing changed.
          App.Settings.IsUpdated = true;
        }
        if (!await base.OnDisappearingAsync()) return false;
        return true;
      }
      catch (Exception Exception) {
        await RaiseSystemError("OnDisappearingAsync - " + App.CurrentPage.ClassId, Exception);
        return false;
      }
    }

    public override async Task<bool> ConnectData(bool ForceMonitoring = false, bool ForceShowVehicleVIN = false, bool IsReconnectingData = false, bool IsMoreDataToConnect = true) {
      // Always passes false for IsMoreDataToConnect, whatever the caller gave.
      if (!await base.ConnectData(ForceMonitoring, ForceShowVehicleVIN, IsReconnectingData, false)) return false;
      return true;
    }

    public override async Task ShowPage(ContentPage ContentPage) {
      // The argument is ignored; the page always shows itself.
      await base.ShowPage(this);
      Controls.SetRowHeader(SettingsTitle, Language.Base.Settings_TPMSTitle, TextSizes.TextBody);

      TPMSEnabled = App.Settings.Data.TPMSEnabled;
      TPMSEnabledCheckBox = Controls.GetCheckBoxLeft(TPMSEnabledLayout, TPMSEnabled, Language.Base.Settings_TPMSEnabled, Language.Base.Settings_TPMSEnabledText);

      Controls.SetRowPicker(TPMSVendorPicker, TPMSVendorTitle, Language.Base.Settings_TPMSVendor);
      // The item order must follow the enum's integer values, because SelectedIndex is cast to and
      // from TPMSVendors.
      TPMSVendorPicker.Items.Clear();
      TPMSVendorPicker.Items.Add(Helper.FormatEnum(TPMSVendors.None));
      TPMSVendorPicker.Items.Add(Helper.FormatEnum(TPMSVendors.PressurePro));
      TPMSVendorPicker.SelectedIndex = (int)App.Settings.Data.TPMSVendor;

      Controls.SetRowTitle(AxleTitle, Language.Base.Settings_TPMSAxle, TextSizes.TextBody, AxleWidthPercent);
      Controls.SetRowTitle(TiresTitle, Language.Base.Settings_TPMSTires, TextSizes.TextBody, TiresWidthPercent);
      Controls.SetRowTitle(TrailerTitle, Language.Base.Settings_TPMSTrailer, TextSizes.TextBody, TrailerWidthPercent);
      // Passing the fields by ref lets ShowAxle assign the numbered checkbox fields that the
      // validators compare against.
      ShowAxle(1, Axle1Title, NofTires1Entry, IsTrailer1Layout, ref IsTrailer1CheckBox);
      ShowAxle(2, Axle2Title, NofTires2Entry, IsTrailer2Layout, ref IsTrailer2CheckBox);
      ShowAxle(3, Axle3Title, NofTires3Entry, IsTrailer3Layout, ref IsTrailer3CheckBox);
      ShowAxle(4, Axle4Title, NofTires4Entry, IsTrailer4Layout, ref IsTrailer4CheckBox);
      ShowAxle(5, Axle5Title, NofTires5Entry, IsTrailer5Layout, ref IsTrailer5CheckBox);
      ShowAxle(6, Axle6Title, NofTires6Entry, IsTrailer6Layout, ref IsTrailer6CheckBox);

      // Must run after all six ShowAxle calls, since it reads both arrays.
      EnableTPMSData();
    }

    /// <summary>
    /// Sets up one axle row from App.Settings.Data.TPMSAxles[Axle - 1] and records its two controls
    /// in the arrays at that index.
    /// </summary>
    private void ShowAxle(int Axle, Label AxleTitle, DataEntry NofTiresEntry, StackLayout IsTrailerLayout, ref CheckBox IsTrailerCheckBox) {
      int i = Axle - 1;
      Controls.SetRowTitle(AxleTitle, " " + Axle.ToString(), TextSizes.TextBody, AxleWidthPercent);
      NofTiresEntry.Text = App.Settings.Data.TPMSAxles[i].Tires.ToString();
      NofTiresEntry.WidthRequestPercent = TiresWidthPercent;
      NofTiresEntry.KeyboardType = KeyboardTypes.Numeric;
      IsTrailerCheckBox = Controls.GetCheckBoxRow(IsTrailerLayout, App.Settings.Data.TPMSAxles[i].IsTrailer);
      this.NofTiresEntry[i] = NofTiresEntry;
      this.IsTrailerCheckBox[i] = IsTrailerCheckBox;
    }

    /// <summary>
    /// Checks the whole page; when monitoring is off it returns true at once and leaves the
    /// settings alone.
    /// </summary>
    private async Task<bool> EditPage(bool IsDisappearing = false) {
      if (!TPMSEnabled) return true;

      var IsEditError = false;
      if (App.Settings.Data.TPMSVendor == TPMSVendors.None) {
        await App.Alert.ShowAlert(Language.Base.Settings_TPMSTitle, Language.Base.Settings_TPMSNoVendor);
        IsEditError = true;
      }
      else {
        // Reset before the axles are checked in ascending order, so the first trailer axle found
        // sets the lowest index. Checking stops at the first failing axle; axles already checked
        // have been written to the settings.
        App.Settings.Data.TrailerFirstAxle = -1;
        if (!await NofTires_Edit(NofTires1Entry, true, IsDisappearing)) IsEditError = true;
        else if (!await NofTires_Edit(NofTires2Entry, true, IsDisappearing)) IsEditError = true;
        else if (!await NofTires_Edit(NofTires3Entry, true, IsDisappearing)) IsEditError = true;
        else if (!await NofTires_Edit(NofTires4Entry, true, IsDisappearing)) IsEditError = true;
        else if (!await NofTires_Edit(NofTires5Entry, true, IsDisappearing)) IsEditError = true;
        else if (!await NofTires_Edit(NofTires6Entry, true, IsDisappearing)) IsEditError = true;
      }
      if (!IsEditError) {
        App.TPMSAxles = 0;
        App.TPMSTires = 0;
        // Counts the axles that have tires and sums their tires: counts 2, 4, 0, 0, 0, 0 give 2
        // axles and 6 tires.
        for (var i = 0; i < 6; i++) {
          if (App.Settings.Data.TPMSAxles[i].Tires > 0) {
            App.TPMSAxles++;
            App.TPMSTires += App.Settings.Data.TPMSAxles[i].Tires;
          }
        }
        if (App.TPMSTires == 0 && TPMSEnabled) {
          await App.Alert.ShowAlert(Language.Base.Settings_TPMSTitle, Language.Base.Settings_TPMSNoTires);
          IsEditError = true;
        }
      }
      // Any failure clears the totals and switches monitoring off, both on the page and in its
      // checkbox.
      if (IsEditError) {
        App.TPMSAxles = 0;
        App.TPMSTires = 0;
        TPMSEnabled = false;
        TPMSEnabledCheckBox.IsChecked = false;
        await App.Alert.ShowAlert(Language.Base.Settings_TPMSTitle, Language.Base.Settings_TPMSDisabled);
        return false;
      }
      return true;
    }

    /// <summary>
    /// Validates one axle's tire count and stores it in TPMSAxles[i]; with EditTrailers it also
    /// checks and stores the trailer flag. Allowed counts are 0, 2, 3 and 4.
    /// </summary>
    private async Task<bool> NofTires_Edit(DataEntry NofTiresEntry, bool EditTrailers = true, bool IsDisappearing = false) {
      // The index comes from a reference match; an entry that matches none of the six stays at
      // index 0.
      var i = 0;
      if (NofTiresEntry == NofTires1Entry) i = 0;
      else if (NofTiresEntry == NofTires2Entry) i = 1;
      else if (NofTiresEntry == NofTires3Entry) i = 2;
      else if (NofTiresEntry == NofTires4Entry) i = 3;
      else if (NofTiresEntry == NofTires5Entry) i = 4;
      else if (NofTiresEntry == NofTires6Entry) i = 5;
      var AlertMessage = Language.Base.Settings_TPMSAxleTire.Replace(TPMSAxleToken, (i + 1).ToString());
      if (NofTiresEntry.Text.Trim() == "") NofTiresEntry.Text = "0";
      // The leading "0" keeps a number such as "3" valid as "03", while a negative input such as
      // "-3" becomes "0-3" and fails as a numeric error.
      if (!int.TryParse("0" + NofTiresEntry.Text.Trim(), out int NofTires)) {
        await App.Alert.ShowAlert(AlertMessage, Language.Base.Settings_NumericError);
        return false;
      }
      if (NofTires == 1) {
        await App.Alert.ShowAlert(AlertMessage, Language.Base.Settings_TPMSTireEdit);
        return false;
      }
      if (NofTires > 4) {
        await App.Alert.ShowAlert(AlertMessage, Language.Base.Settings_TPMSTireEdit);
        return false;
      }
      // The first axle must have tires while monitoring is on.
      if (i == 0 && NofTires == 0 && TPMSEnabled) {
        await App.Alert.ShowAlert(AlertMessage, Language.Base.Settings_TPMSAxleTires);
        return false;
      }
      // A zero axle may not come before an axle with tires, so empty axles stay at the end: counts
      // 2, 0, 4 fail at axle 2. Only the next axle is checked.
      if (i < 5 && NofTires == 0 && int.TryParse("0" + this.NofTiresEntry[i + 1].Text.Trim(), out int NextTires) && NextTires > 0) {
        await App.Alert.ShowAlert(AlertMessage, Language.Base.Settings_TPMSAxleEdit);
        return false;
      }
      if (EditTrailers) {
        CheckBox IsTrailerCheckBox;
        if (i == 0) IsTrailerCheckBox = IsTrailer1CheckBox;
        else if (i == 1) IsTrailerCheckBox = IsTrailer2CheckBox;
        else if (i == 2) IsTrailerCheckBox = IsTrailer3CheckBox;
        else if (i == 3) IsTrailerCheckBox = IsTrailer4CheckBox;
        else if (i == 4) IsTrailerCheckBox = IsTrailer5CheckBox;
        else IsTrailerCheckBox = IsTrailer6CheckBox;
        // An axle with no tires cannot be a trailer axle.
        if (NofTires == 0) IsTrailerCheckBox.IsChecked = false;
        // Trailer_Edit calls back into this method with EditTrailers false, which prevents endless
        // recursion.
        if (!await Trailer_Edit(IsTrailerCheckBox)) return false;
        App.Settings.Data.TPMSAxles[i].IsTrailer = IsTrailerCheckBox.IsChecked;
        if (IsTrailerCheckBox.IsChecked && App.Settings.Data.TrailerFirstAxle < 0) App.Settings.Data.TrailerFirstAxle = i;
      }
      App.Settings.Data.TPMSAxles[i].Tires = NofTires;
      return true;
    }

    /// <summary>
    /// Enforces that trailer axles form one unbroken block after every non-trailer axle that has
    /// tires. On a breach it puts the checkbox back to its previous state and returns false. It
    /// first re-checks this axle's tire count, which also stores that count.
    /// </summary>
    private async Task<bool> Trailer_Edit(CheckBox IsTrailerCheckBox) {
      var HasTiresAfter = false;
      var HasTrailerAxlesBefore = false;
      var HasTrailerAxlesAfter = false;
      var i = 0;
      if (IsTrailerCheckBox == IsTrailer1CheckBox) i = 0;
      else if (IsTrailerCheckBox == IsTrailer2CheckBox) i = 1;
      else if (IsTrailerCheckBox == IsTrailer3CheckBox) i = 2;
      else if (IsTrailerCheckBox == IsTrailer4CheckBox) i = 3;
      else if (IsTrailerCheckBox == IsTrailer5CheckBox) i = 4;
      else if (IsTrailerCheckBox == IsTrailer6CheckBox) i = 5;
      if (!await NofTires_Edit(NofTiresEntry[i], false)) return false;
      var AlertMessage = Language.Base.Settings_TPMSAxleTire.Replace(TPMSAxleToken, (i + 1).ToString());
      // Text already passed NofTires_Edit, so int.Parse does not throw here.
      if (IsTrailerCheckBox.IsChecked && int.Parse(NofTiresEntry[i].Text) == 0) {
        IsTrailerCheckBox.IsChecked = false;
        await App.Alert.ShowAlert(AlertMessage, Language.Base.Settings_TPMSTrailerTires);
        return false;
      }
      for (var z = 0; z < i; z++) {
        int.TryParse("0" + NofTiresEntry[z].Text.Trim(), out int NofTires);
        if (this.IsTrailerCheckBox[z].IsChecked) {
          HasTrailerAxlesBefore = true;
        }
      }
      // Looks at later axles for tires and for trailer flags.
      for (var z = i + 1; z < 6; z++) {
        int.TryParse("0" + NofTiresEntry[z].Text.Trim(), out int NofTires);
        if (NofTires > 0) {
          HasTiresAfter = true;
        }
        if (this.IsTrailerCheckBox[z].IsChecked) {
          HasTrailerAxlesAfter = true;
        }
      }
      if (IsTrailerCheckBox.IsChecked) {
        // A trailer axle somewhere before or after must be directly next to this one.
        // Short-circuiting avoids index -1 or 6, since nothing can come before axle 1 or after
        // axle 6.
        if (HasTrailerAxlesBefore && !this.IsTrailerCheckBox[i - 1].IsChecked || HasTrailerAxlesAfter && !this.IsTrailerCheckBox[i + 1].IsChecked) {
          IsTrailerCheckBox.IsChecked = false;
          await App.Alert.ShowAlert(AlertMessage, "Cannot have a gap between trailer axles.");
          return false;
        }
        // A trailer axle followed by a non-trailer axle that has tires is rejected: with counts 2,
        // 2, 4, only axle 3 or axles 2 and 3 may be trailers.
        if (HasTiresAfter && !HasTrailerAxlesAfter) {
          IsTrailerCheckBox.IsChecked = false;
          await App.Alert.ShowAlert(AlertMessage, "Trailer cannot be in the middle of non-trailer axles.");
          return false;
        }
      }
      else {
        // Unchecking this axle with trailers on both sides would split the block.
        if (HasTrailerAxlesBefore) {
          if (HasTrailerAxlesAfter) {
            IsTrailerCheckBox.IsChecked = true;
            await App.Alert.ShowAlert(AlertMessage, "Cannot have a gap between trailer axles.");
            return false;
          }
          else {
            // With trailers only before this axle, unchecking is allowed only when this axle and
            // every later axle have no tires.
            var NofTires = int.Parse(NofTiresEntry[i].Text);
            if (HasTiresAfter || NofTires > 0) {
              IsTrailerCheckBox.IsChecked = true;
              await App.Alert.ShowAlert(AlertMessage, "Trailer cannot be in the middle of non-trailer axles.");
              return false;
            }
          }
        }
      }
      return true;
    }

    /// <summary>
    /// Locks or unlocks the vendor picker and all six axle rows to match the page flag.
    /// </summary>
    private void EnableTPMSData() {
      TPMSVendorPicker.IsEnabled = TPMSEnabled;
      for (var i = 0; i < 6; i++) {
        NofTiresEntry[i].IsEnabled = TPMSEnabled;
        IsTrailerCheckBox[i].IsEnabled = TPMSEnabled;
      }
    }

    private void TPMSEnabled_Checked(object sender, EventArgs e) {
      // The handler toggles the checkbox itself and then copies its state to the page flag.
      TPMSEnabledCheckBox.IsChecked = !TPMSEnabledCheckBox.IsChecked;
      TPMSEnabled = TPMSEnabledCheckBox.IsChecked;
      EnableTPMSData();
      // Turning monitoring off clears the vendor and the totals at once. Every axle that has tires
      // is zeroed and loses its trailer flag, both in the settings and on screen.
      if (!TPMSEnabled) {
        App.TPMSAxles = 0;
        App.TPMSTires = 0;
        App.Settings.Data.TPMSVendor = TPMSVendors.None;
        TPMSVendorPicker.SelectedIndex = 0;
        for (var i = 0; i < 6; i++) {
          if (App.Settings.Data.TPMSAxles[i].Tires > 0) {
            App.Settings.Data.TPMSAxles[i].Tires = 0;
            App.Settings.Data.TPMSAxles[i].IsTrailer = false;
            NofTiresEntry[i].Text = "0";
            IsTrailerCheckBox[i].IsChecked = false;
          }
        }
      }
    }

    private void TPMSVendor_SelectedIndexChanged(object sender, EventArgs e) {
      // An index of -1 means nothing is selected and is ignored.
      if (TPMSVendorPicker.SelectedIndex < 0) return;
      // Unlike the enabled flag, the vendor is written to the settings as soon as it is picked.
      App.Settings.Data.TPMSVendor = (TPMSVendors)TPMSVendorPicker.SelectedIndex;
    }

    private async void NofTiresEntry_Completed(object sender, EventArgs e) {
      var NofTiresEntry = (DataEntry)sender;
      if (!NofTiresEntry.IsEnabled) return;
      // A failed check puts the focus back on the entry so the user can correct it.
      if (!await NofTires_Edit(NofTiresEntry)) NofTiresEntry.Focus();
    }

    private async void IsTrailer_Checked(object sender, EventArgs e) {
      // The sender is the row layout; the checkbox is assumed to be its first child.
      var IsTrailerCheckBox = (CheckBox)((StackLayout)sender).Children[0];
      if (!IsTrailerCheckBox.IsEnabled) return;
      // Toggled here and then validated; Trailer_Edit reverts the toggle if it breaks the trailer
      // rules.
      IsTrailerCheckBox.IsChecked = !IsTrailerCheckBox.IsChecked;
      await Trailer_Edit(IsTrailerCheckBox);
    }

  }
}
