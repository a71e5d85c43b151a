/*
 * Handles the controls of a gauge customization page. Entry-completion handlers validate through
 * an edit method and keep the editor panel open when it fails. Checkbox handlers flip the box,
 * copy its state into a page setting, mark the gauge changed and redraw it. Button handlers check
 * the current page or pending edits before saving, redrawing, resetting, or navigating to backup
 * and restore.
 */
using System;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Xamarin.Forms;
using DalleLor;
using static FennoVan.Language;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms.Xaml;
using Syncfusion.SfGauge.XForms;


namespace FennoVan
{
	public partial class GaugeCustomize : AsyncBasePage
	{
		private async void GaugeSubInterval_Completed(object sender, EventArgs e)
		{
			// If the edit fails, the panel stays visible with its separator hidden so the value
			// can be corrected. On success the panel collapses, the separator returns and the
			// keyboard is hidden.
			if (!await GaugeSubInterval_Edit())
			{
				GaugeSubIntervalView.IsVisible = true;
				GaugeSubIntervalLink.LineSeparator.IsVisible = false;
				return;
			}
			GaugeSubIntervalView.IsVisible = false;
			GaugeSubIntervalLink.LineSeparator.IsVisible = true;
			DeviceHelper.HideKeyboard();
		}

		private void GaugeGood_Clicked(object sender, EventArgs e)
		{
			// Ignores clicks unless this page is the app's current page.
			if (App.CurrentPage.ClassId != ClassId)
				return;
			// Toggling both together keeps the panel and its separator in opposite states,
			// matching what the completion handler sets.
			GaugeGoodView.IsVisible = !GaugeGoodView.IsVisible;
			GaugeGoodLink.LineSeparator.IsVisible = !GaugeGoodLink.LineSeparator.IsVisible;
			if (GaugeGoodView.IsVisible)
			{
				GaugeGoodEntry.Focus();
				return;
			}
			// Closing the panel by click runs the same validation as completing the entry, which
			// reopens the panel if the edit fails.
			GaugeGood_Completed(sender, e);
		}

		private async void GaugeGood_Completed(object sender, EventArgs e)
		{
			if (!await GaugeGood_Edit())
			{
				GaugeGoodView.IsVisible = true;
				GaugeGoodLink.LineSeparator.IsVisible = false;
				return;
			}
			GaugeGoodView.IsVisible = false;
			GaugeGoodLink.LineSeparator.IsVisible = true;
			DeviceHelper.HideKeyboard();
		}

		private async void ShowRanges_Checked(object sender, EventArgs e)
		{
			// The handler flips the checkbox itself, then copies the new state into the setting.
			ShowRangesCheckBox.IsChecked = !ShowRangesCheckBox.IsChecked;
			ShowRanges = ShowRangesCheckBox.IsChecked;
			// The green-range option is offered only while ranges are shown.
			ShowGreenLayout.IsVisible = ShowRanges;
			IsGaugeChanged = true;
			// Every checkbox handler here redraws with only the last flag set, unlike the Show
			// button.
			await ShowGauge(false, false, false, false, true);
		}

		private async void ShowGreen_Checked(object sender, EventArgs e)
		{
			ShowGreenCheckBox.IsChecked = !ShowGreenCheckBox.IsChecked;
			ShowGoodGreen = ShowGreenCheckBox.IsChecked;
			IsGaugeChanged = true;
			await ShowGauge(false, false, false, false, true);
		}

		private async void ShowLabels_Checked(object sender, EventArgs e)
		{
			ShowLabelsCheckBox.IsChecked = !ShowLabelsCheckBox.IsChecked;
			ShowLabels = ShowLabelsCheckBox.IsChecked;
			IsGaugeChanged = true;
			await ShowGauge(false, false, false, false, true);
		}

		private async void ShowTail_Checked(object sender, EventArgs e)
		{
			ShowTailCheckBox.IsChecked = !ShowTailCheckBox.IsChecked;
			ShowTail = ShowTailCheckBox.IsChecked;
			IsGaugeChanged = true;
			await ShowGauge(false, false, false, false, true);
		}

		private async void MatchNeedleColor_Checked(object sender, EventArgs e)
		{
			MatchNeedleColorCheckBox.IsChecked = !MatchNeedleColorCheckBox.IsChecked;
			MatchNeedleColor = MatchNeedleColorCheckBox.IsChecked;
			IsGaugeChanged = true;
			await ShowGauge(false, false, false, false, true);
		}

		private async void ShowValue_Checked(object sender, EventArgs e)
		{
			ShowValueCheckBox.IsChecked = !ShowValueCheckBox.IsChecked;
			ShowValueLabels = ShowValueCheckBox.IsChecked;
			IsGaugeChanged = true;
			// Value labels affect the shared layouts, so those are refreshed before the redraw.
			SetCommonLayouts();
			await ShowGauge(false, false, false, false, true);
		}
	
		private void GaugeScrollView_OnScrolled(object sender, ScrolledEventArgs e)
		{
			// This is the largest horizontal scroll offset. For example, content 800 wide in a
			// 300-wide view gives 500, and app-level horizontal swiping is enabled only at offset
			// 0 or at 500 and beyond.
			var width = GaugeHScrollView.ContentSize.Width - GaugeHScrollView.Width;
			if (e.ScrollX == 0 || e.ScrollX >= width)
			{
				App.SwipeHorizontal = true;
				return;
			}
			App.SwipeHorizontal = false;
		}

		private async void BackupGauge_Clicked(object sender, EventArgs e)
		{
			if (App.CurrentPage.ClassId != this.ClassId)
				return;
			if (!await CheckEdit())
				return;
			// The gauge must save before a backup is attempted. On failure an alert is shown and
			// navigation does not happen.
			if(!await SaveGauge(false))
			{
				await App.Alert.ShowAlert(Base.Gauges_Customize_Backup, Base.Gauges_Customize_BackUpSaveFailed + Base.Common_ContactSupport, 0, 0, true);
				return;
			}
			BackupGaugeName = GetBackupName();
			// The name is cut at its first null character. A null at index 0 leaves the name
			// unchanged because the check is greater than zero.
			int delimiter = BackupGaugeName.IndexOf('\0');
			if (delimiter > 0)
				BackupGaugeName = BackupGaugeName.Substring(0, delimiter);
			IsBackingUpGauge = true;
			await NavigateUtility(DashUtility.Backup);
		}

		string GetBackupName()
		{
			if (IsGraphicGauge)
				return GraphicGaugeSelectionPicker.Items[GraphicGaugeSelectionPicker.SelectedIndex];
			return TextGaugeSelectionPicker.Items[TextGaugeSelectionPicker.SelectedIndex];
		}

		private async void RestoreGaugeLayout_Clicked(object sender, EventArgs e)
		{
			if (App.CurrentPage.ClassId != this.ClassId)
				return;
			// Restore targets the text gauge's id or the graphic gauge's id, depending on the
			// gauge type.
			if (IsTextGauge)
				GaugeRestoreId = TextId;
			else
				GaugeRestoreId = GaugeId;
			IsRestoringGauge = true;
			await NavigateUtility(DashUtility.Restore);
		}

		private async Task ScrollToTop()
		{
			await Controls.ScrollToTop(PageScrollView, false);
		}

		private async Task ScrollToGauge()
		{
			await Controls.ScrollToView(PageScrollView, ScrollToGaugeLayout, false);
		}

		private async void ShowButton_Clicked(object sender, EventArgs e)
		{
			if (!await CheckEdit())
				return;
			await ShowGauge(true, true, true, false, true);
		}

		private async void SaveButton_Clicked(object sender, EventArgs e)
		{
			if (!await CheckEdit())
				return;
			ClearPage(sender, e);
			await SaveGauge(true);
		}

		private async void ResetButton_Clicked(object sender, EventArgs e)
		{
			ClearPage(sender, e);
			await ResetGauge();
		}
	}
}
