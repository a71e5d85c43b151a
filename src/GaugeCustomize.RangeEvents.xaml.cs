/*
 * Event handlers for the gauge customization page: collapsible font, spacing, alert-range, tire,
 * group and decimals sections, plus the display and alert checkboxes. A "_Clicked" handler acts
 * only while this page is the app's current page; it toggles a section and its link separator, and
 * closing routes through the matching "_Completed" handler, which hides the section and usually
 * the keyboard. Entry completion handlers run an edit method: a false result reopens the section
 * so the value can be corrected, and success usually redraws through ShowGauge. Each of the four
 * alert ranges is parsed by Edit_RangeValue into the shared RangeValue field and then checked for
 * order against GoodRange and its neighbouring range. Checkbox handlers invert their own box, copy
 * the state into a page field, set IsGaugeChanged, and most then redraw.
 */
using DalleLor;

namespace FennoVan;

public partial class GaugeCustomize : AsyncBasePage
{
    /// <summary>
    /// Toggles the font-size section. The view and its separator are inverted together, so they
    /// stay opposite; FontSize_Completed sets them to hidden and shown.
    /// </summary>
    void FontSize_Clicked(object sender, System.EventArgs e)
    {
        // A ClassId mismatch means another page is current, so taps that reach this page then
        // change nothing.
        if (App.CurrentPage.ClassId != ClassId)
            return;
        FontSizeView.IsVisible = !FontSizeView.IsVisible;
        FontSizeLink.LineSeparator.IsVisible = !FontSizeLink.LineSeparator.IsVisible;
        // Closing through FontSize_Completed hides the keyboard exactly as the entry's own
        // Completed event would.
        if (!FontSizeView.IsVisible)
            FontSize_Completed(sender, e);
    }
    void FontSize_Completed(object sender, System.EventArgs e)
    {
        FontSizeView.IsVisible = false;
        FontSizeLink.LineSeparator.IsVisible = true;
        DeviceHelper.HideKeyboard();
    }
    /// <summary>
    /// Commits the name font size. If NameFontSize_Edit returns false, the shared font-size section
    /// is forced open with its separator hidden so the entry can be fixed. On success the gauge is
    /// redrawn with the third and fifth ShowGauge flags set, the same call every size and spacing
    /// entry uses.
    /// </summary>
    async void NameFontSizeEntry_Completed(object sender, System.EventArgs e)
    {
        if (!await NameFontSize_Edit())
        {
            FontSizeView.IsVisible = true;
            FontSizeLink.LineSeparator.IsVisible = false;
            return;
        }
        await ShowGauge(false, false, true, false, true);
    }
    /// <summary>
    /// Same flow as the name font size, but for the value text; both entries live in FontSizeView,
    /// so either failing reopens the same section.
    /// </summary>
    async void ValueFontSizeEntry_Completed(object sender, System.EventArgs e)
    {
        if (!await ValueFontSize_Edit())
        {
            FontSizeView.IsVisible = true;
            FontSizeLink.LineSeparator.IsVisible = false;
            return;
        }
        await ShowGauge(false, false, true, false, true);
    }
    /// <summary>
    /// Toggles the font-attribute section. Unlike the size and spacing sections, its completion
    /// step does not hide the keyboard.
    /// </summary>
    void FontAttribute_Clicked(object sender, System.EventArgs e)
    {
        if (App.CurrentPage.ClassId != ClassId)
            return;
        FontAttributeView.IsVisible = !FontAttributeView.IsVisible;
        FontAttributeLink.LineSeparator.IsVisible = !FontAttributeLink.LineSeparator.IsVisible;
        if (!FontAttributeView.IsVisible)
            FontAttribute_Completed();
    }
    /// <summary>
    /// Forces the attribute section closed and its separator back on; it takes no event arguments
    /// because only FontAttribute_Clicked calls it.
    /// </summary>
    void FontAttribute_Completed()
    {
        FontAttributeView.IsVisible = false;
        FontAttributeLink.LineSeparator.IsVisible = true;
    }
    /// <summary>
    /// The picker index is cast straight to Xamarin.Forms.FontAttributes, so the items must follow
    /// the enum order: index 0 gives None, 1 Bold and 2 Italic. An index below zero means nothing
    /// is selected and is ignored.
    /// </summary>
    async void NameFontAttribute_SelectedIndexChanged(object sender, System.EventArgs e)
    {
        if (NameFontAttributePicker.SelectedIndex < 0)
            return;
        var fontAttribute = (Xamarin.Forms.FontAttributes)NameFontAttributePicker.SelectedIndex;
        // Choosing the attribute already stored returns early, so neither the changed flag nor a
        // redraw is triggered.
        if (NameFontAttribute == fontAttribute)
            return;
        IsGaugeChanged = true;
        NameFontAttribute = fontAttribute;
        await ShowGauge(false, false, false, false, true);
    }
    /// <summary>
    /// Mirrors the name attribute picker for the value text, writing ValueFontAttribute and
    /// redrawing with only the fifth ShowGauge flag.
    /// </summary>
    async void ValueFontAttribute_SelectedIndexChanged(object sender, System.EventArgs e)
    {
        if (ValueFontAttributePicker.SelectedIndex < 0)
            return;
        var fontAttribute = (Xamarin.Forms.FontAttributes)ValueFontAttributePicker.SelectedIndex;
        if (ValueFontAttribute == fontAttribute)
            return;
        IsGaugeChanged = true;
        ValueFontAttribute = fontAttribute;
        await ShowGauge(false, false, false, false, true);
    }
    /// <summary>
    /// Toggles the spacing section with the same paired view and separator logic as the font-size
    /// section.
    /// </summary>
    void GaugeSpacing_Clicked(object sender, System.EventArgs e)
    {
        if (App.CurrentPage.ClassId != ClassId)
            return;
        GaugeSpacingView.IsVisible = !GaugeSpacingView.IsVisible;
        GaugeSpacingLink.LineSeparator.IsVisible = !GaugeSpacingLink.LineSeparator.IsVisible;
        if (!GaugeSpacingView.IsVisible)
            GaugeSpacing_Completed(sender, e);
    }
    /// <summary>
    /// Closes the spacing section, restores its separator and dismisses the keyboard.
    /// </summary>
    void GaugeSpacing_Completed(object sender, System.EventArgs e)
    {
        GaugeSpacingView.IsVisible = false;
        GaugeSpacingLink.LineSeparator.IsVisible = true;
        DeviceHelper.HideKeyboard();
    }
    /// <summary>
    /// Left spacing commit: a failed GaugeSpacingLeft_Edit reopens the spacing section, and success
    /// redraws.
    /// </summary>
    async void GaugeSpacingLeftEntry_Completed(object sender, System.EventArgs e)
    {
        if (!await GaugeSpacingLeft_Edit())
        {
            GaugeSpacingView.IsVisible = true;
            GaugeSpacingLink.LineSeparator.IsVisible = false;
            return;
        }
        await ShowGauge(false, false, true, false, true);
    }
    /// <summary>
    /// Right spacing commit, following the left spacing flow.
    /// </summary>
    async void GaugeSpacingRightEntry_Completed(object sender, System.EventArgs e)
    {
        if (!await GaugeSpacingRight_Edit())
        {
            GaugeSpacingView.IsVisible = true;
            GaugeSpacingLink.LineSeparator.IsVisible = false;
            return;
        }
        await ShowGauge(false, false, true, false, true);
    }
    /// <summary>
    /// Top spacing commit, following the left spacing flow.
    /// </summary>
    async void GaugeSpacingTopEntry_Completed(object sender, System.EventArgs e)
    {
        if (!await GaugeSpacingTop_Edit())
        {
            GaugeSpacingView.IsVisible = true;
            GaugeSpacingLink.LineSeparator.IsVisible = false;
            return;
        }
        await ShowGauge(false, false, true, false, true);
    }
    /// <summary>
    /// Middle spacing commit, following the left spacing flow.
    /// </summary>
    async void GaugeSpacingMiddleEntry_Completed(object sender, System.EventArgs e)
    {
        if (!await GaugeSpacingMiddle_Edit())
        {
            GaugeSpacingView.IsVisible = true;
            GaugeSpacingLink.LineSeparator.IsVisible = false;
            return;
        }
        await ShowGauge(false, false, true, false, true);
    }
    /// <summary>
    /// Bottom spacing commit, following the left spacing flow.
    /// </summary>
    async void GaugeSpacingBottomEntry_Completed(object sender, System.EventArgs e)
    {
        if (!await GaugeSpacingBottom_Edit())
        {
            GaugeSpacingView.IsVisible = true;
            GaugeSpacingLink.LineSeparator.IsVisible = false;
            return;
        }
        await ShowGauge(false, false, true, false, true);
    }
    /// <summary>
    /// ResetRanges is awaited before the count-down box is inverted, so the ranges are rebuilt from
    /// the stored state before IsCountDown changes. This handler refreshes the alert layouts but
    /// does not call ShowGauge.
    /// </summary>
    async void CountDown_Checked(object sender, System.EventArgs e)
    {
        await ResetRanges();
        CountDownCheckBox.IsChecked = !CountDownCheckBox.IsChecked;
        IsCountDown = CountDownCheckBox.IsChecked;
        IsGaugeChanged = true;
        SetAlertLayouts();
    }
    /// <summary>
    /// The graphic and text branches are separate ifs, not else-if, so each one that matches
    /// updates the dash ranges from AudioAlert.Range and saves under "Dash" on its own.
    /// </summary>
    async System.Threading.Tasks.Task ResetRanges()
    {
        if (IsGraphicGauge || IsGraphicTextGauge)
        {
            App.VehicleDash.UpdateGaugeRanges(GaugeParameter, AudioAlert.Range, AudioAlert, true, false);
            await App.VehicleDash.Save("Dash");
            // A graphic-text gauge gets its ranges updated and saved, but only a plain graphic
            // gauge is reloaded here.
            if (IsGraphicGauge)
                await LoadGraphicGauge(GraphicGaugeIndex, true, false);
        }
        if (IsTextGauge)
        {
            App.VehicleDash.UpdateTextRanges(TextParameter, AudioAlert.Range, AudioAlert, true);
            await App.VehicleDash.Save("Dash");
            await LoadTextGauge(TextGaugeIndex);
        }
    }
    /// <summary>
    /// Opening a range section shows and focuses the value entry, except on an alert-icon gauge.
    /// The audio-alert layout is shown for alert-icon gauges, or once the entry holds non-blank
    /// text.
    /// </summary>
    void WarningLowRange_Clicked(object sender, System.EventArgs e)
    {
        if (App.CurrentPage.ClassId != ClassId)
            return;
        WarningLowRangeView.IsVisible = !WarningLowRangeView.IsVisible;
        if (WarningLowRangeView.IsVisible)
        {
            if (!IsAlertIconGauge)
            {
                WarningLowValueView.IsVisible = true;
                WarningLowValueEntry.Focus();
            }
            WarningLowAudioAlertLayout.IsVisible = IsAlertIconGauge || WarningLowValueEntry.Text.Trim() != "";
        }
        else
            WarningLowRange_Completed(sender, e);
    }
    /// <summary>
    /// Closes the warning-low section and dismisses the keyboard.
    /// </summary>
    void WarningLowRange_Completed(object sender, System.EventArgs e)
    {
        WarningLowRangeView.IsVisible = false;
        DeviceHelper.HideKeyboard();
    }
    /// <summary>
    /// Closing the value view commits the value through the entry's Completed handler, so
    /// collapsing it saves the edit too.
    /// </summary>
    void WarningLowValue_Clicked(object sender, System.EventArgs e)
    {
        WarningLowValueView.IsVisible = !WarningLowValueView.IsVisible;
        if (WarningLowValueView.IsVisible)
            WarningLowValueEntry.Focus();
        else
            WarningLowValueEntry_Completed(sender, e);
    }
    /// <summary>
    /// Keeps the audio-alert layout in step with typing: text that is empty or only whitespace
    /// hides it.
    /// </summary>
    void WarningLowValueEntry_TextChanged(object sender, System.EventArgs e)
    {
        WarningLowAudioAlertLayout.IsVisible = WarningLowValueEntry.Text.Trim() != "";
    }
    /// <summary>
    /// If the edit is rejected, the keyboard stays up so the value can be retyped.
    /// </summary>
    async void WarningLowValueEntry_Completed(object sender, System.EventArgs e)
    {
        if (!await Edit_WarningLowRange())
            return;
        DeviceHelper.HideKeyboard();
    }
    /// <summary>
    /// Warning low must sit below GoodRange and strictly above a set danger low. With GoodRange 50
    /// and danger low 10, entering 60 gives the good-low message, 10 gives the warning-low message,
    /// and 30 is accepted. A RangeValue of -999 skips both checks.
    /// </summary>
    async System.Threading.Tasks.Task<bool> Edit_WarningLowRange()
    {
        if (!await Edit_RangeValue(WarningLowValueEntry, WarningLowRange, Language.Base.Gauges_Customize_WarningLow))
            return false;
        if (RangeValue != -999)
        {
            var warnText = "";
            if (RangeValue >= GoodRange)
                warnText = Language.Base.Gauges_Customize_RangeGoodLowEdit;
            else
                if (DangerLowRange.Value != -999 && RangeValue <= DangerLowRange.Value)
                warnText = Language.Base.Gauges_Customize_RangeWarningLowEdit;
            // A rejection shows the label followed by the reason, then returns false without
            // storing anything.
            if (warnText != "")
            {
                await App.Alert.ShowAlert(Language.Base.Gauges_Customize_WarningLow, Language.Base.Gauges_Customize_WarningLow + warnText, 0, 0, true);
                return false;
            }
        }
        // Only a value that differs from the stored one is written, marks the gauge changed and
        // redraws, so re-entering the same number has no effect.
        if (RangeValue != WarningLowRange.Value)
        {
            WarningLowRange.Value = RangeValue;
            IsGaugeChanged = true;
            await ShowGauge(false, false, true, false, true);
        }
        return true;
    }
    /// <summary>
    /// Sets the warning-low audio flag, then hands WarningLowRange and its title to
    /// NavigateRangeAlert.
    /// </summary>
    async void WarningLowAudioAlert_Clicked(object sender, System.EventArgs e)
    {
        if (App.CurrentPage.ClassId != ClassId)
            return;
        IsWarningLowAudioAlert = true;
        await NavigateRangeAlert(WarningLowRange, Language.Base.Gauges_Customize_WarningLowRange);
    }
    /// <summary>
    /// Same open and close logic as the warning-low section, for warning high.
    /// </summary>
    void WarningHighRange_Clicked(object sender, System.EventArgs e)
    {
        if (App.CurrentPage.ClassId != ClassId)
            return;
        WarningHighRangeView.IsVisible = !WarningHighRangeView.IsVisible;
        if (WarningHighRangeView.IsVisible)
        {
            if (!IsAlertIconGauge)
            {
                WarningHighValueView.IsVisible = true;
                WarningHighValueEntry.Focus();
            }
            WarningHighAudioAlertLayout.IsVisible = IsAlertIconGauge || WarningHighValueEntry.Text.Trim() != "";
        }
        else
            WarningHighRange_Completed(sender, e);
    }
    /// <summary>
    /// Closes the warning-high section and dismisses the keyboard.
    /// </summary>
    void WarningHighRange_Completed(object sender, System.EventArgs e)
    {
        WarningHighRangeView.IsVisible = false;
        DeviceHelper.HideKeyboard();
    }
    /// <summary>
    /// Collapsing the warning-high value view commits the entry through its Completed handler.
    /// </summary>
    void WarningHighValue_Clicked(object sender, System.EventArgs e)
    {
        WarningHighValueView.IsVisible = !WarningHighValueView.IsVisible;
        if (WarningHighValueView.IsVisible)
            WarningHighValueEntry.Focus();
        else
            WarningHighValueEntry_Completed(sender, e);
    }
    /// <summary>
    /// Shows the warning-high audio layout only while the entry has non-blank text.
    /// </summary>
    void WarningHighValueEntry_TextChanged(object sender, System.EventArgs e)
    {
        WarningHighAudioAlertLayout.IsVisible = WarningHighValueEntry.Text.Trim() != "";
    }
    /// <summary>
    /// A rejected warning-high edit leaves the keyboard up.
    /// </summary>
    async void WarningHighValueEntry_Completed(object sender, System.EventArgs e)
    {
        if (!await Edit_WarningHighRange())
            return;
        DeviceHelper.HideKeyboard();
    }
    /// <summary>
    /// Warning high must sit above GoodRange and strictly below a set danger high. With GoodRange
    /// 50 and danger high 90, entering 40 gives the good-high message, 95 gives the warning-high
    /// message, and 70 is accepted.
    /// </summary>
    async System.Threading.Tasks.Task<bool> Edit_WarningHighRange()
    {
        if (!await Edit_RangeValue(WarningHighValueEntry, WarningHighRange, Language.Base.Gauges_Customize_WarningHigh))
            return false;
        if (RangeValue != -999)
        {
            var warnText = "";
            if (RangeValue <= GoodRange)
                warnText = Language.Base.Gauges_Customize_RangeGoodHighEdit;
            else
                if (DangerHighRange.Value != -999 && RangeValue >= DangerHighRange.Value)
                warnText = Language.Base.Gauges_Customize_RangeWarningHighEdit;
            if (warnText != "")
            {
                await App.Alert.ShowAlert(Language.Base.Gauges_Customize_WarningHigh, Language.Base.Gauges_Customize_WarningHigh + warnText, 0, 0, true);
                return false;
            }
        }
        // Stores, flags and redraws only when the accepted value actually changed.
        if (RangeValue != WarningHighRange.Value)
        {
            WarningHighRange.Value = RangeValue;
            IsGaugeChanged = true;
            await ShowGauge(false, false, true, false, true);
        }
        return true;
    }
    /// <summary>
    /// Sets the warning-high audio flag before passing WarningHighRange to NavigateRangeAlert.
    /// </summary>
    async void WarningHighAudioAlert_Clicked(object sender, System.EventArgs e)
    {
        if (App.CurrentPage.ClassId != ClassId)
            return;
        IsWarningHighAudioAlert = true;
        await NavigateRangeAlert(WarningHighRange, Language.Base.Gauges_Customize_WarningHighRange);
    }
    /// <summary>
    /// Same open and close logic as the warning sections, for danger low.
    /// </summary>
    void DangerLowRange_Clicked(object sender, System.EventArgs e)
    {
        if (App.CurrentPage.ClassId != ClassId)
            return;
        DangerLowRangeView.IsVisible = !DangerLowRangeView.IsVisible;
        if (DangerLowRangeView.IsVisible)
        {
            if (!IsAlertIconGauge)
            {
                DangerLowValueView.IsVisible = true;
                DangerLowValueEntry.Focus();
            }
            DangerLowAudioAlertLayout.IsVisible = IsAlertIconGauge || DangerLowValueEntry.Text.Trim() != "";
        }
        else
            DangerLowRange_Completed(sender, e);
    }
    /// <summary>
    /// Closes the danger-low section and dismisses the keyboard.
    /// </summary>
    void DangerLowRange_Completed(object sender, System.EventArgs e)
    {
        DangerLowRangeView.IsVisible = false;
        DeviceHelper.HideKeyboard();
    }
    /// <summary>
    /// Collapsing the danger-low value view commits the entry through its Completed handler.
    /// </summary>
    void DangerLowValue_Clicked(object sender, System.EventArgs e)
    {
        DangerLowValueView.IsVisible = !DangerLowValueView.IsVisible;
        if (DangerLowValueView.IsVisible)
            DangerLowValueEntry.Focus();
        else
            DangerLowValueEntry_Completed(sender, e);
    }
    /// <summary>
    /// Shows the danger-low audio layout only while the entry has non-blank text.
    /// </summary>
    void DangerLowValueEntry_TextChanged(object sender, System.EventArgs e)
    {
        DangerLowAudioAlertLayout.IsVisible = DangerLowValueEntry.Text.Trim() != "";
    }
    /// <summary>
    /// A rejected danger-low edit leaves the keyboard up.
    /// </summary>
    async void DangerLowValueEntry_Completed(object sender, System.EventArgs e)
    {
        if (!await Edit_DangerLowRange())
            return;
        DeviceHelper.HideKeyboard();
    }
    /// <summary>
    /// Danger low must sit below GoodRange and strictly below a set warning low. With GoodRange 50
    /// and warning low 20, entering 25 or 20 gives the danger-low message, and 10 is accepted.
    /// </summary>
    async System.Threading.Tasks.Task<bool> Edit_DangerLowRange()
    {
        if (!await Edit_RangeValue(DangerLowValueEntry, DangerLowRange, Language.Base.Gauges_Customize_DangerLow))
            return false;
        if (RangeValue != -999)
        {
            var warnText = "";
            if (RangeValue >= GoodRange)
                warnText = Language.Base.Gauges_Customize_RangeGoodLowEdit;
            else
                if (WarningLowRange.Value != -999 && RangeValue >= WarningLowRange.Value)
                warnText = Language.Base.Gauges_Customize_RangeDangerLowEdit;
            if (warnText != "")
            {
                await App.Alert.ShowAlert(Language.Base.Gauges_Customize_DangerLow, Language.Base.Gauges_Customize_DangerLow + warnText, 0, 0, true);
                return false;
            }
        }
        // Stores, flags and redraws only when the accepted value differs from
        // DangerLowRange.Value.
        if (RangeValue != DangerLowRange.Value)
        {
            DangerLowRange.Value = RangeValue;
            IsGaugeChanged = true;
            await ShowGauge(false, false, true, false, true);
        }
        return true;
    }
    /// <summary>
    /// Sets the danger-low audio flag before passing DangerLowRange to NavigateRangeAlert.
    /// </summary>
    async void DangerLowAudioAlert_Clicked(object sender, System.EventArgs e)
    {
        if (App.CurrentPage.ClassId != ClassId)
            return;
        IsDangerLowAudioAlert = true;
        await NavigateRangeAlert(DangerLowRange, Language.Base.Gauges_Customize_DangerLowRange);
    }
    /// <summary>
    /// Same open and close logic as the other range sections, for danger high.
    /// </summary>
    void DangerHighRange_Clicked(object sender, System.EventArgs e)
    {
        if (App.CurrentPage.ClassId != ClassId)
            return;
        DangerHighRangeView.IsVisible = !DangerHighRangeView.IsVisible;
        if (DangerHighRangeView.IsVisible)
        {
            if (!IsAlertIconGauge)
            {
                DangerHighValueView.IsVisible = true;
                DangerHighValueEntry.Focus();
            }
            DangerHighAudioAlertLayout.IsVisible = IsAlertIconGauge || DangerHighValueEntry.Text.Trim() != "";
        }
        else
            DangerHighRange_Completed(sender, e);
    }
    /// <summary>
    /// Closes the danger-high section and dismisses the keyboard.
    /// </summary>
    void DangerHighRange_Completed(object sender, System.EventArgs e)
    {
        DangerHighRangeView.IsVisible = false;
        DeviceHelper.HideKeyboard();
    }
    /// <summary>
    /// Collapsing the danger-high value view commits the entry through its Completed handler.
    /// </summary>
    void DangerHighValue_Clicked(object sender, System.EventArgs e)
    {
        DangerHighValueView.IsVisible = !DangerHighValueView.IsVisible;
        if (DangerHighValueView.IsVisible)
            DangerHighValueEntry.Focus();
        else
            DangerHighValueEntry_Completed(sender, e);
    }
    /// <summary>
    /// Shows the danger-high audio layout only while the entry has non-blank text.
    /// </summary>
    void DangerHighValueEntry_TextChanged(object sender, System.EventArgs e)
    {
        DangerHighAudioAlertLayout.IsVisible = DangerHighValueEntry.Text.Trim() != "";
    }
    /// <summary>
    /// A rejected danger-high edit leaves the keyboard up.
    /// </summary>
    async void DangerHighValueEntry_Completed(object sender, System.EventArgs e)
    {
        if (!await Edit_DangerHighRange())
            return;
        DeviceHelper.HideKeyboard();
    }
    /// <summary>
    /// Danger high must sit above GoodRange and strictly above a set warning high. With GoodRange
    /// 50 and warning high 80, entering 45 gives the good-high message, 80 gives the danger-high
    /// message, and 85 is accepted.
    /// </summary>
    async System.Threading.Tasks.Task<bool> Edit_DangerHighRange()
    {
        if (!await Edit_RangeValue(DangerHighValueEntry, DangerHighRange, Language.Base.Gauges_Customize_DangerHigh))
            return false;
        if (RangeValue != -999)
        {
            var warnText = "";
            if (RangeValue <= GoodRange)
                warnText = Language.Base.Gauges_Customize_RangeGoodHighEdit;
            else
                if (WarningHighRange.Value != -999 && RangeValue <= WarningHighRange.Value)
                warnText = Language.Base.Gauges_Customize_RangeDangerHighEdit;
            if (warnText != "")
            {
                await App.Alert.ShowAlert(Language.Base.Gauges_Customize_DangerHigh, Language.Base.Gauges_Customize_DangerHigh + warnText, 0, 0, true);
                return false;
            }
        }
        // Stores, flags and redraws only when the accepted value differs from
        // DangerHighRange.Value.
        if (RangeValue != DangerHighRange.Value)
        {
            DangerHighRange.Value = RangeValue;
            IsGaugeChanged = true;
            await ShowGauge(false, false, true, false, true);
        }
        return true;
    }
    /// <summary>
    /// Sets the danger-high audio flag before passing DangerHighRange to NavigateRangeAlert.
    /// </summary>
    async void DangerHighAudioAlert_Clicked(object sender, System.EventArgs e)
    {
        if (App.CurrentPage.ClassId != ClassId)
            return;
        IsDangerHighAudioAlert = true;
        await NavigateRangeAlert(DangerHighRange, Language.Base.Gauges_Customize_DangerHighRange);
    }
    /// <summary>
    /// Shared parser for the four range edits. It writes its result into the RangeValue field,
    /// which the caller reads next, rather than returning the number.
    /// </summary>
    async System.Threading.Tasks.Task<bool> Edit_RangeValue(Xamarin.Forms.Entry RangeValueEntry, Range Range, string WarningText)
    {
        // While the page is clearing, EditRange is skipped and success is reported at once.
        if (IsClearingPage)
            return true;
        RangeValue = await EditRange(Range.Value, RangeValueEntry, WarningText);
        // EditRange returning -1000 marks the input as rejected. Any other result, including -999,
        // counts as success and leaves the ordering checks to the caller.
        if (RangeValue == -1000)
            return false;
        return true;
    }
    /// <summary>
    /// Inverts the alert-background box, stores the state, and redraws with only the fifth
    /// ShowGauge flag.
    /// </summary>
    async void AlertBackground_Checked(object sender, System.EventArgs e)
    {
        AlertBackgroundCheckBox.IsChecked = !AlertBackgroundCheckBox.IsChecked;
        AlertBackground = AlertBackgroundCheckBox.IsChecked;
        IsGaugeChanged = true;
        await ShowGauge(false, false, false, false, true);
    }
    /// <summary>
    /// Stores the visible-alert choice and marks the gauge changed without a redraw.
    /// </summary>
    void VisibleAlert_Checked(object sender, System.EventArgs e)
    {
        VisibleAlertCheckBox.IsChecked = !VisibleAlertCheckBox.IsChecked;
        ShowVisibleAlert = VisibleAlertCheckBox.IsChecked;
        IsGaugeChanged = true;
    }
    /// <summary>
    /// Turning the driving alert on while IsShowingAlerts is false shows an explanation, then
    /// reverts both the field and the box, and the gauge is not marked changed. Turning it off, or
    /// on while alerts are showing, marks it changed.
    /// </summary>
    async void DrivingAlert_Checked(object sender, System.EventArgs e)
    {
        DrivingAlertCheckBox.IsChecked = !DrivingAlertCheckBox.IsChecked;
        ShowDrivingAlert = DrivingAlertCheckBox.IsChecked;
        if (ShowDrivingAlert && !IsShowingAlerts)
        {
            await App.Alert.ShowAlert(Language.Base.Gauges_Customize_DrivingAlert, Language.Base.Gauges_Customize_VisibleDrivingWarning, 0, 0, true);
            ShowDrivingAlert = false;
            DrivingAlertCheckBox.IsChecked = false;
        }
        else
            IsGaugeChanged = true;
    }
    /// <summary>
    /// Toggles the tire-number section; opening focuses the entry, and closing goes through
    /// TireNo_Completed.
    /// </summary>
    void TireNo_Clicked(object sender, System.EventArgs e)
    {
        if (App.CurrentPage.ClassId != ClassId)
            return;
        TireNoView.IsVisible = !TireNoView.IsVisible;
        TireNoLink.LineSeparator.IsVisible = !TireNoLink.LineSeparator.IsVisible;
        if(TireNoView.IsVisible)
            TireNoEntry.Focus();
        else
            TireNo_Completed(sender, e);
    }
    /// <summary>
    /// Closes the tire-number section, restores its separator and hides the keyboard.
    /// </summary>
    void TireNo_Completed(object sender, System.EventArgs e)
    {
        TireNoView.IsVisible = false;
        TireNoLink.LineSeparator.IsVisible = true;
        DeviceHelper.HideKeyboard();
    }
    /// <summary>
    /// A failed TireNo_Edit reopens the section. Success triggers no redraw here.
    /// </summary>
    async void TireNoEntry_Completed(object sender, System.EventArgs e)
    {
        if (!await TireNo_Edit())
        {
            TireNoView.IsVisible = true;
            TireNoLink.LineSeparator.IsVisible = false;
        }
    }
    /// <summary>
    /// Toggles the group-number section with the same open, focus and close logic as the tire
    /// number.
    /// </summary>
    void GroupNo_Clicked(object sender, System.EventArgs e)
    {
        if (App.CurrentPage.ClassId != ClassId)
            return;
        GroupNoView.IsVisible = !GroupNoView.IsVisible;
        GroupNoLink.LineSeparator.IsVisible = !GroupNoLink.LineSeparator.IsVisible;
        if(GroupNoView.IsVisible)
            GroupNoEntry.Focus();
        else
            GroupNo_Completed(sender, e);
    }
    /// <summary>
    /// Closes the group-number section, restores its separator and hides the keyboard.
    /// </summary>
    void GroupNo_Completed(object sender, System.EventArgs e)
    {
        GroupNoView.IsVisible = false;
        GroupNoLink.LineSeparator.IsVisible = true;
        DeviceHelper.HideKeyboard();
    }
    /// <summary>
    /// A failed GroupNo_Edit reopens the section; success leaves the gauge as drawn.
    /// </summary>
    async void GroupNoEntry_Completed(object sender, System.EventArgs e)
    {
        if (!await GroupNo_Edit())
        {
            GroupNoView.IsVisible = true;
            GroupNoLink.LineSeparator.IsVisible = false;
        }
    }
    /// <summary>
    /// Toggles the decimals section, focusing the entry when it opens.
    /// </summary>
    void Decimals_Clicked(object sender, System.EventArgs e)
    {
        if (App.CurrentPage.ClassId != ClassId)
            return;
        DecimalsView.IsVisible = !DecimalsView.IsVisible;
        DecimalsLink.LineSeparator.IsVisible = !DecimalsLink.LineSeparator.IsVisible;
        if(DecimalsView.IsVisible)
            DecimalsEntry.Focus();
        else
            Decimals_Completed(sender, e);
    }
    /// <summary>
    /// Closes the decimals section, restores its separator and hides the keyboard.
    /// </summary>
    void Decimals_Completed(object sender, System.EventArgs e)
    {
        DecimalsView.IsVisible = false;
        DecimalsLink.LineSeparator.IsVisible = true;
        DeviceHelper.HideKeyboard();
    }
    /// <summary>
    /// A failed Decimals_Edit reopens the section. Success redraws with only the fifth flag, unlike
    /// the size and spacing entries.
    /// </summary>
    async void DecimalsEntry_Completed(object sender, System.EventArgs e)
    {
        if (!await Decimals_Edit())
        {
            DecimalsView.IsVisible = true;
            DecimalsLink.LineSeparator.IsVisible = false;
            return;
        }
        await ShowGauge(false, false, false, false, true);
    }
    /// <summary>
    /// Toggles unit display and redraws.
    /// </summary>
    async void ShowUM_Checked(object sender, System.EventArgs e)
    {
        ShowUMCheckBox.IsChecked = !ShowUMCheckBox.IsChecked;
        ShowUM = ShowUMCheckBox.IsChecked;
        IsGaugeChanged = true;
        await ShowGauge(false, false, false, false, true);
    }
    /// <summary>
    /// Toggles name display and redraws.
    /// </summary>
    async void ShowName_Checked(object sender, System.EventArgs e)
    {
        ShowNameCheckBox.IsChecked = !ShowNameCheckBox.IsChecked;
        ShowName = ShowNameCheckBox.IsChecked;
        IsGaugeChanged = true;
        await ShowGauge(false, false, false, false, true);
    }
    /// <summary>
    /// SetCommonLayouts runs before the redraw so the page layout matches the new heading choice;
    /// the direction and compass-rotation handlers follow the same order.
    /// </summary>
    async void ShowHeading_Checked(object sender, System.EventArgs e)
    {
        ShowHeadingCheckBox.IsChecked = !ShowHeadingCheckBox.IsChecked;
        ShowHeading = ShowHeadingCheckBox.IsChecked;
        IsGaugeChanged = true;
        SetCommonLayouts();
        await ShowGauge(false, false, false, false, true);
    }
    async void ShowDirection_Checked(object sender, System.EventArgs e)
    {
        ShowDirectionCheckBox.IsChecked = !ShowDirectionCheckBox.IsChecked;
        ShowDirection = ShowDirectionCheckBox.IsChecked;
        IsGaugeChanged = true;
        SetCommonLayouts();
        await ShowGauge(false, false, false, false, true);
    }
    /// <summary>
    /// Toggles compass rotation, refreshes the common layouts, then redraws.
    /// </summary>
    async void RotateCompass_Checked(object sender, System.EventArgs e)
    {
        RotateCompassCheckBox.IsChecked = !RotateCompassCheckBox.IsChecked;
        RotateCompass = RotateCompassCheckBox.IsChecked;
        IsGaugeChanged = true;
        SetCommonLayouts();
        await ShowGauge(false, false, false, false, true);
    }
    /// <summary>
    /// Stores the hide-cruise choice and marks the gauge changed without a redraw.
    /// </summary>
    void HideCruise_Checked(object sender, System.EventArgs e)
    {
        HideCruiseCheckBox.IsChecked = !HideCruiseCheckBox.IsChecked;
        HideCruise = HideCruiseCheckBox.IsChecked;
        IsGaugeChanged = true;
    }

    /// <summary>
    /// Switching the full trip meter on sets middle and bottom margins to 5, turns on all four
    /// borders and left-aligns the text. Switching it off sets the margins to 0, removes the
    /// borders and centres the text.
    /// </summary>
    async void ShowFullTripMeter_Checked(object sender, System.EventArgs e)
    {
        ShowFullTripMeterCheckBox.IsChecked = !ShowFullTripMeterCheckBox.IsChecked;
        IsFullTripMeter = ShowFullTripMeterCheckBox.IsChecked;
        if (IsFullTripMeter)
        {
            MarginMiddle = 5;
            MarginBottom = 5;
            ShowTopBorder = true;
            ShowLeftBorder = true;
            ShowRightBorder = true;
            ShowBottomBorder = true;
            HorizontalAlignment = Xamarin.Forms.TextAlignment.Start;
        }
        else
        {
            MarginMiddle = 0;
            MarginBottom = 0;
            ShowTopBorder = false;
            ShowLeftBorder = false;
            ShowRightBorder = false;
            ShowBottomBorder = false;
            HorizontalAlignment = Xamarin.Forms.TextAlignment.Center;
        }
        // Both modes reset TextGauge.TripMeterSetDistance and the page's TripMeterSetFuelUsed to
        // -999 before the redraw, so no set distance or fuel value carries over between modes.
        TextGauge.TripMeterSetDistance = -999;
        TripMeterSetFuelUsed = -999;
        IsGaugeChanged = true;
        await ShowGauge(false, false, false, false, true);
    }
}
