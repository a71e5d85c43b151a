/*
 * Drives the gauge customization page. It decides which alert-range, start/end and image controls
 * appear for the selected gauge kind, rebuilds the text and graphic gauge pickers from
 * App.VehicleDash, and copies a stored text gauge parameter into the page's editing properties.
 * OnResume chooses what to do from App.PreviousPageId and the one-shot flags IsBackingUpGauge,
 * IsRestoringGauge, IsChangingGaugeColors and IsChangingRangeAlerts. It then reselects a picker
 * entry, reloads a gauge or hides the editing controls, and clears those flags at the end.
 * SetAlertLayouts reads the gauge-kind flags that LoadTextGauge assigns, such as
 * IsGraphicTextGauge, IsCounterGauge and IsCountDown.
 */
using System;
using System.Collections.Generic;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Syncfusion.SfGauge.XForms;
using Syncfusion.SfListView.XForms;

namespace FennoVan
{
	public partial class GaugeCustomize : AsyncBasePage
	{
        /// <summary>
        /// Every alert-related layout is hidden first, so each call starts from the same state. The
        /// range alert section then opens only for graphic, graphic-text, alert or alert-icon/TPMS
        /// gauges that are not compasses. Example: an up-counting counter gauge gets its low ranges
        /// hidden, its high ranges shown, and the alert titles placed on the high links.
        /// </summary>
        private void SetAlertLayouts()
		{
			RangeAlertLayouts.IsVisible = false;
			WarningLowValueView.IsVisible = false;
			WarningHighValueView.IsVisible = false;
			DangerLowValueView.IsVisible = false;
			DangerHighValueView.IsVisible = false;
			GaugeStartLayout.IsVisible = false;
			GaugeEndLayout.IsVisible = false;
			GaugeGoodLayout.IsVisible = false;

			if (IsGraphicGauge || IsGraphicTextGauge || IsAlertGauge || IsAlertIconTPMSGauge)
			{
				if (!IsCompass)
				{
					RangeAlertLayouts.IsVisible = true;
					// The alert background option is offered only for graphic text gauges.
					AlertBackgroundLayout.IsVisible = IsGraphicTextGauge;

					if (IsGraphicGauge || IsGraphicTextGauge)
					{
                        GaugeStartLayout.IsVisible = true;
                        GaugeEndLayout.IsVisible = true;
                        GaugeGoodLayout.IsVisible = true;

                        GaugeEndLink.Text.Text = Language.Base.Gauges_Customize_EndText;
                        GaugeStartLink.Text.Text = Language.Base.Gauges_Customize_StartText;

                        // For counter gauges the counter suffix goes on the end text when counting
                        // down, and on the start text when counting up.
                        if (IsCounterGauge)
                        {
                            if (IsCountDown)
                            {
                                GaugeEndLink.Text.Text += Language.Base.Gauges_Customize_StartEndCounter;
                            }
                            else
                            {
                                GaugeStartLink.Text.Text += Language.Base.Gauges_Customize_StartEndCounter;
                            }
                        }
					}
					else if (IsAlertGauge)
					{
						GaugeGoodLayout.IsVisible = true;
						GaugeGoodLink.Text.Text = Language.Base.Gauges_Customize_GoodTextAlerts;
					}

					// && binds tighter than ||, so this reads as (IsCounterGauge && !IsCountDown)
					// || IsAdapterBuffer. Up-counting counters and adapter buffer gauges therefore
					// get no low range rows.
					if (IsCounterGauge && !IsCountDown || IsAdapterBuffer)
					{
                        WarningLowRangeLayout.IsVisible = false;
                        DangerLowRangeLayout.IsVisible = false;
					}
					else
					{
						WarningLowRangeLayout.IsVisible = true;
						WarningLowRangeView.IsVisible = false;
						// Danger low is hidden only for an alert-icon/TPMS gauge whose text type
						// is RegenState or RetarderState. A TPMS gauge of any other type keeps it.
						DangerLowRangeLayout.IsVisible = !IsAlertIconTPMSGauge || (TextType != BfVehicleDash.TextTypes.RegenState && TextType != BfVehicleDash.TextTypes.RetarderState);
						DangerLowRangeView.IsVisible = false;
                        // The low value entry rows are hidden for alert-icon/TPMS gauges, and the
                        // danger row always follows the warning row.
                        WarningLowValueLayout.IsVisible = !IsAlertIconTPMSGauge;
                        DangerLowValueLayout.IsVisible = WarningLowValueLayout.IsVisible;
					}

                    // not visible for alert icon gauges
					if (IsAlertIconTPMSGauge || (IsCounterGauge && IsCountDown || IsAlertGauge && !IsAdapterBuffer && !IsCounterGauge))
					{
                        WarningHighRangeLayout.IsVisible = false;
                        DangerHighRangeLayout.IsVisible = false;
					}
					else
					{
                        WarningHighRangeLayout.IsVisible = true;
                        WarningHighRangeView.IsVisible = false;
                        DangerHighRangeLayout.IsVisible = true;
                        DangerHighRangeView.IsVisible = false;
                    }

					// Each separator line mirrors the visibility of the range row it belongs to.
					WarningLowRangeLineSeparator.IsVisible = WarningLowRangeLayout.IsVisible;
					WarningHighRangeLineSeparator.IsVisible = WarningHighRangeLayout.IsVisible;
					DangerLowRangeLineSeparator.IsVisible = DangerLowRangeLayout.IsVisible;
					DangerHighRangeLineSeparator.IsVisible = DangerHighRangeLayout.IsVisible;
					// Cleared first so that a branch which sets no text leaves it empty rather
					// than holding a previous gauge's text.
					AlertShowText = "";

					if (IsAlertGauge || IsAlertIconTPMSGauge || IsCounterGauge)
					{
						// Up-counting counters put their alert titles on the high links, because
						// their low rows were hidden above. Every other case here uses the low
						// links.
						if (IsCounterGauge && !IsCountDown)
						{
							WarningHighLink.Title.Text = Language.Base.Gauges_Customize_WarningAlert;
							DangerHighLink.Title.Text = Language.Base.Gauges_Customize_DangerAlert;
						}
						else
						{
							WarningLowLink.Title.Text = Language.Base.Gauges_Customize_WarningAlert;
							DangerLowLink.Title.Text = Language.Base.Gauges_Customize_DangerAlert;
						}

						// The text type picks a preset alert text for the link and fills the fault
						// token of the show-alert template. Plain alert and counter gauges instead
						// fill "#Range#" in the range alert template.
						if (TextType == BfVehicleDash.TextTypes.RegenState)
						{
							WarningLowLink.Text.Text = RegenWarningAlertText;
							AlertShowText = Language.Base.Gauges_Customize_ShowFaultAlert.Replace(FaultAlertToken, Language.Base.Gauges_Customize_RegenWarningText);
						}
						else if (TextType == BfVehicleDash.TextTypes.RetarderState)
						{
							WarningLowLink.Text.Text = RetarderWarningAlertText;
							AlertShowText = Language.Base.Gauges_Customize_ShowFaultAlert.Replace(FaultAlertToken, Language.Base.Gauges_Customize_RetarderWarningText);
						}
						else if (TextType == BfVehicleDash.TextTypes.EngineStatus)
						{
							WarningLowLink.Text.Text = FaultWarningAlertText;
							AlertShowText = Language.Base.Gauges_Customize_ShowFaultAlert.Replace(FaultAlertToken, Language.Base.Gauges_Customize_FaultWarningText);
							DangerLowLink.Text.Text = FaultDangerAlertText;
							AlertShowText = Language.Base.Gauges_Customize_ShowFaultAlert.Replace(FaultAlertToken, Language.Base.Gauges_Customize_FaultDangerText);
						}
						else if (IsAlertIconTPMSGauge)
						{
							WarningLowLink.Text.Text = TPMSWarningAlertText;
							AlertShowText = Language.Base.Gauges_Customize_ShowTPMSAlert.Replace(TPMSAlertToken, Language.Base.Gauges_Customize_TPMSWarningText);
							DangerLowLink.Text.Text = TPMSDangerAlertText;
							AlertShowText = Language.Base.Gauges_Customize_ShowTPMSAlert.Replace(TPMSAlertToken, Language.Base.Gauges_Customize_TPMSDangerText);
						}
						else if (IsCounterGauge && !IsCountDown)
						{
							WarningHighLink.Text.Text = Language.Base.Gauges_Customize_RangeAlertText.Replace("#Range#", Language.Base.Gauges_Customize_WarningRange);
							DangerHighLink.Text.Text = Language.Base.Gauges_Customize_RangeAlertText.Replace("#Range#", Language.Base.Gauges_Customize_DangerRange);
						}
						else
						{
							WarningLowLink.Text.Text = Language.Base.Gauges_Customize_RangeAlertText.Replace("#Range#", Language.Base.Gauges_Customize_WarningRange);
							DangerLowLink.Text.Text = Language.Base.Gauges_Customize_RangeAlertText.Replace("#Range#", Language.Base.Gauges_Customize_DangerRange);
						}
					}
					else
					{
						// Graphic and graphic-text gauges that are not counters keep the low/high
						// wording and their stored range alert texts.
						WarningLowLink.Title.Text = Language.Base.Gauges_Customize_WarningLow;
						WarningLowLink.Text.Text = RangeWarningLowAlertText;
						DangerLowLink.Title.Text = Language.Base.Gauges_Customize_DangerLow;
						DangerLowLink.Text.Text = RangeDangerLowAlertText;
					}
				}
			}
		}

		/// <summary>
		/// Enables or disables all three action buttons together. It also re-picks their width from
		/// the current orientation on every call, so the layout follows the device rotation
		/// whenever this runs.
		/// </summary>
		private void SetButtons(bool IsEnabled)
		{
			ShowButton.IsEnabled = IsEnabled;
			SaveButton.IsEnabled = IsEnabled;
			ResetButton.IsEnabled = IsEnabled;

			if (App.IsLandscape)
			{
                ButtonWidthPercent = ButtonWidthLandscape;
			}
			else
			{
				ButtonWidthPercent = ButtonWidthPortrait;
			}

			ShowButton.WidthPercent = ButtonWidthPercent;
			SaveButton.WidthPercent = ButtonWidthPercent;
			ResetButton.WidthPercent = ButtonWidthPercent;
		}

		/// <summary>
		/// A browse label carries the plural images word for alert icon gauges and the singular
		/// word otherwise. A remove label always uses the singular word.
		/// </summary>
		private void SetImageButtons()
		{
			string AlertIcon;

			if (IsAlertIconGauge)
			{
				AlertIcon = Language.Base.Gauges_Customize_Images;
			}
			else
			{
				AlertIcon = Language.Base.Gauges_Customize_Image;
			}

			if (IsBrowsingDayImage)
			{
				DayImageButton.Text = Language.Base.Gauges_Customize_BrowseImageButton.Replace(DayNightToken, Language.Base.Gauges_Customize_Day) + AlertIcon;
			}
			else
			{
				DayImageButton.Text = Language.Base.Gauges_Customize_RemoveImageButton.Replace(DayNightToken, Language.Base.Gauges_Customize_Day) + Language.Base.Gauges_Customize_Image;
			}

			if (IsBrowsingNightImage)
			{
				NightImageButton.Text = Language.Base.Gauges_Customize_BrowseImageButton.Replace(DayNightToken, Language.Base.Gauges_Customize_Night) + AlertIcon;
			}
			else
			{
				NightImageButton.Text = Language.Base.Gauges_Customize_RemoveImageButton.Replace(DayNightToken, Language.Base.Gauges_Customize_Night) + Language.Base.Gauges_Customize_Image;
			}
		}

		/// <summary>
		/// Rebuilds TextGaugeLists and the picker items in step, so picker index i always refers to
		/// TextGaugeLists[i]. IsPickerInitializing stays true until the saved selection has been
		/// restored.
		/// </summary>
		private void SetTextGaugePicker()
		{
			IsPickerInitializing = true;
			TextGaugeLists.Clear();
            TextGaugeSelectionPicker.Items.Clear();

			for (int i = 0; i < App.VehicleDash.TextParameters.Count; i++)
			{
				var List = new TextGaugeList();

				List.TextId = App.VehicleDash.TextParameters[i].TextId;
				List.TextType = App.VehicleDash.TextParameters[i].TextType;
                List.TextName = App.VehicleDash.GetTextGaugeName(i);
				TextGaugeLists.Add(List);
				// Appending i null characters makes every item string distinct even when two
				// gauges share a name. For example, a second "RPM" entry becomes "RPM" plus one
				// '\0'.
				TextGaugeSelectionPicker.Items.Add(TextGaugeLists[i].TextName + new string('\0', i));
			}

			// SelectedTextGaugeIndex is applied after the rebuild; -1 leaves nothing selected.
			TextGaugeSelectionPicker.SelectedIndex = SelectedTextGaugeIndex;
			RefreshPickersNames = false;
			IsPickerInitializing = false;
		}

		/// <summary>
		/// Same rebuild as the text picker, except that names come from the gauge type rather than
		/// from the list position.
		/// </summary>
		private void SetGraphicGaugePicker()
		{
			IsPickerInitializing = true;
			GraphicGaugeLists.Clear();
            GraphicGaugeSelectionPicker.Items.Clear();

			for (int i = 0; i < App.VehicleDash.GaugeParameters.Count; i++)
			{
				var List = new GraphicGaugeList();

				List.GaugeId = App.VehicleDash.GaugeParameters[i].GaugeId;
				List.GaugeType = App.VehicleDash.GaugeParameters[i].GaugeType;
				// Two gauges of the same type get the same name here, and the '\0' padding below
				// keeps their picker items apart.
				List.GaugeName = App.VehicleDash.GetGraphicGaugeName(List.GaugeType);
				GraphicGaugeLists.Add(List);
				GraphicGaugeSelectionPicker.Items.Add(GraphicGaugeLists[i].GaugeName + new string('\0', i));
			}

			GraphicGaugeSelectionPicker.SelectedIndex = SelectedGraphicGaugeIndex;
			RefreshPickersNames = false;
			IsPickerInitializing = false;
		}

		public override async System.Threading.Tasks.Task OnResume()
		{
			// While App.IsBrowsing, it returns before any flag is touched, so the one-shot flags
			// survive until a later resume.
			if (App.IsBrowsing)
			{
				return;
			}

            // Set before base.OnResume so that anything it triggers sees the page as resuming and
            // loading.
            IsPageResuming = true;
            IsPageLoading = true;

			await base.OnResume();

			// after returning from color picker they are cleared
			if (TextGaugeSelectionPicker.SelectedIndex < 0)
			{
				// Falls back to the first entry when the selection is negative.
				TextGaugeSelectionPicker.SelectedIndex = 0;
			}

			if (GraphicGaugeSelectionPicker.SelectedIndex < 0)
			{
				GraphicGaugeSelectionPicker.SelectedIndex = 0;
			}

            IsPageLoading = false;

			// The text gauge selector is shown only in absolute layout mode, while the graphic
			// selector depends only on whether graphic gauges exist.
			if (App.VehicleDash.Data.IsAbsoluteLayout)
			{
                TextGaugeSelectionLayout.IsVisible = TextGaugesExists;
            }

            GraphicGaugeSelectionLayout.IsVisible = GraphicGaugesExists;

			if (App.PreviousPageId == App.ClassId(App.Pages.DashView) || IsBackingUpGauge) // browsing back from a sub-page or back from error on customize
			{
				// A text gauge selection takes precedence over a graphic one when both indexes are
				// non-negative.
				if (SelectedTextGaugeIndex >= 0)
				{
					IsTextGauge = true;

					if (App.PreviousPageId == App.ClassId(App.Pages.DashView)) // back from gauge customization dash view
					{
						TextGaugeSelection_Clicked(null, null);
					}

					// Checked again after the click handler has run. If the index is now negative,
					// the page leaves text gauge mode.
					if (SelectedTextGaugeIndex >= 0)
					{
						// next time select page picker will SelectedIndexChanged event otherwise
						if (TextGaugeSelectionPicker.SelectedIndex == SelectedTextGaugeIndex)
						{
							// A Xamarin.Forms Picker raises no change event when SelectedIndex is
							// set to its current value, so the handler is called directly instead.
							TextGaugeSelection_SelectedIndexChanged(null, null);
						}
						else
						{
							TextGaugeSelectionPicker.SelectedIndex = SelectedTextGaugeIndex;
						}
					}
					else
					{
						IsTextGauge = false;
					}
				}
				else if (SelectedGraphicGaugeIndex >= 0)
				{
					IsGraphicGauge = true;

					if (App.PreviousPageId == App.ClassId(App.Pages.DashView)) // back from gauge customization dash view
					{
						GraphicGaugeSelection_Clicked(null, null);
					}

					if (SelectedGraphicGaugeIndex >= 0)
					{
						// next time select page picker will SelectedIndexChanged event otherwise
						if (GraphicGaugeSelectionPicker.SelectedIndex == SelectedGraphicGaugeIndex)
						{
							GraphicGaugeSelection_SelectedIndexChanged(null, null);
						}
						else
						{
							GraphicGaugeSelectionPicker.SelectedIndex = SelectedGraphicGaugeIndex;
						}
					}
					else
					{
						IsGraphicGauge = false;
					}
				}
				else
				{
					IsTextGauge = false;
					IsGraphicGauge = false;
				}
			}
			else if (App.PreviousPageId == App.ClassId(App.Pages.DashCustomize)) // wasn't in editting mode - instructions mode
			{
				// Coming from the dash customize page, editing controls stay hidden and the
				// buttons are disabled.
				ControlsLayout.IsVisible = false;
				TextGaugeSelectionView.IsVisible = false;
				GraphicGaugeSelectionView.IsVisible = false;
				SetButtons(false);
			}
			else if (IsChangingGaugeColors || IsChangingRangeAlerts)
			{
				if (IsTextGauge)
				{
					// Text gauges reload from SelectionPickerSelectedIndex, while graphic gauges
					// reload from SelectedGraphicGaugeIndex.
					TextGaugeIndex = SelectionPickerSelectedIndex;
					await LoadTextGauge(TextGaugeIndex);
				}
				else
				{
					GraphicGaugeIndex = SelectedGraphicGaugeIndex;
					await LoadGraphicGauge(GraphicGaugeIndex);
				}
				if (IsChangingRangeAlerts)
				{
					// After a range alert edit, the reloaded gauge is saved straight away with
					// SaveGauge(false).
					await SaveGauge(false);
				}
			}
			else if (IsRestoringGauge)
			{
				if (IsTextGauge)
				{
					// The picker is rebuilt and its handler invoked directly, so the restored
					// gauge loads even if the index is unchanged.
					SetTextGaugePicker();
					TextGaugeSelection_SelectedIndexChanged(null, null);
				}
				else
				{
					SetGraphicGaugePicker();
					GraphicGaugeSelection_SelectedIndexChanged(null, null);
				}
			}
			else if (App.IsReloadingPage)
			{
				if (SelectedTextGaugeIndex >= 0)
				{
					TextGaugeSelection_Clicked(null, null);
					// The handler runs before the index is assigned, so the gauge loads even when
					// the assignment raises no event.
					TextGaugeSelection_SelectedIndexChanged(null, null);
					TextGaugeSelectionPicker.SelectedIndex = SelectedTextGaugeIndex;
				}
				else
				{
					GraphicGaugeSelection_Clicked(null, null);

					if (SelectedGraphicGaugeIndex < 0)
                    {
						GraphicGaugeSelection_Clicked(null, null);
					}
					else
                    {
						GraphicGaugeSelection_SelectedIndexChanged(null, null);
						GraphicGaugeSelectionPicker.SelectedIndex = SelectedGraphicGaugeIndex;
					}
				}
			}

			// All one-shot flags are cleared whatever branch ran, so the next resume starts
			// without stale intent.
			IsBackingUpGauge = false;
			IsRestoringGauge = false;
			IsChangingGaugeColors = false;
			IsChangingRangeAlerts = false;
            IsPageResuming = false;
		}

		public override async System.Threading.Tasks.Task ShowDemo()
		{
			await base.ShowDemo();
		}

		/// <summary>
		/// Puts every editing property back to a default gauge. Example: start angle 140 with sweep
		/// 260, and a scale from 0 to 1000 with interval 100 and sub-interval 25, giving 10 major
		/// steps of 4 sub-steps each.
		/// </summary>
		private void ClearGauge()
		{
			TextType = BfVehicleDash.TextTypes.RPM;
			GaugeType = BfVehicleDash.GaugeTypes.RPM;
			Name = "!#&*";
			StartAngle = 140;
			SweepAngle = 260;
			ScaleOnTop = false;
			GradientBar = false;
			CounterClockwise = false;
			VerticalOrientation = false;
			BarWidth = 20;
			RimWidth = 5;
			RangeWidth = 20;
			StartRange = 0;
			EndRange = 1000;
			Interval = 100;
			SubInterval = 25;
			GoodRange = 0;
			GaugePercent = 100;
			GaugeWidth = 0;
			GaugeHeight = 0;
			AbsoluteX = 0;
			AbsoluteY = 0;
			IsLocked = false;
			IsTemplate = false;
			IsBehind = false;
			IsLinearGauge = false;
			IsCircleGauge = false;
			IsTimeGauge = false;
			IsTripMeter = false;
			IsButtonGauge = false;
			IsImageGauge = false;
			IsMapOnlyGauge = false;
			IsTextOnlyGauge = false;
			IsIconOnlyGauge = false;
			IsBorderOnlyGauge = false;
			TextButtonType = BfVehicleDash.ButtonTypes.NA;
			MarginLeft = 0;
			MarginRight = 0;
			MarginTop = 0;
			MarginBottom = 0;
			DayImage = "";
			DayGoodImage = "";
			DayWarningImage = "";
			DayDangerImage = "";
			NightImage = "";
			NightGoodImage = "";
			NightWarningImage = "";
			NightDangerImage = "";
			ImageOpacity = 1;
			IsBackDrop = false;
            // Fresh Range instances replace the previous ones, so later Copy calls fill new
            // objects.
            WarningLowRange = new Range();
            WarningHighRange = new Range();
            DangerLowRange = new Range();
            DangerHighRange = new Range();
			IsCountDown = false;
			AlertBackground = false;
			ShowVisibleAlert = false;
			ShowDrivingAlert = false;
			ScaleLabelFontSize = BfVehicleDash.ScaleLabelFontSizeDefault();
			NameFontSize = 24;
			ValueFontSize = 24;
			NameFontAttribute = FontAttributes.None;
			ValueFontAttribute = FontAttributes.None;
			ShowUM = true;
			ShowName = true;
			HideCruise = true;
			ShowHeading = false;
			ShowDirection = false;
			ShowTopBorder = false;
			ShowBottomBorder = false;
			ShowLeftBorder = false;
			ShowRightBorder = false;
			IsFullTripMeter = false;
			LeftAlignment = false;
			RightAlignment = false;
			CenterAlignment = true;
			TopAlignment = false;
			BottomAlignment = false;
			MiddleAlignment = true;
			PortraitFiller = 0;
			LandscapeFiller = 0;
			ShowTail = false;
			MatchNeedleColor = false;
			ShowLabels = true;
			ShowRanges = true;
			ShowGoodGreen = true;
			// Both data displays are refreshed and the range alerts hidden. Then TextGaugeIndex
			// becomes 0, GraphicGaugeIndex becomes -1 (no graphic gauge), and the buttons are
			// disabled until a gauge is loaded.
			DisplayTextGaugeData(true);
			DisplayGraphicGaugeData(true);
			RangeAlertLayouts.IsVisible = false;
			TextGaugeIndex = 0;
			GraphicGaugeIndex = -1;
			SetButtons(false);
		}

		/// <summary>
		/// Loads text gauge colors unless LoadCircularGauge is true, in which case the circular
		/// gauge and its GaugeParameter are used. Calling it with neither gauge kind selected does
		/// nothing.
		/// </summary>
		private async System.Threading.Tasks.Task LoadColors(bool LoadCircularGauge = false)
		{
			if (IsTextGauge && !LoadCircularGauge) // needed for auto dark backgrounds
			{
				await App.VehicleDash.LoadColors(App.IsDashDayTime, TextGauge, TextParameter);
			}
			else if (IsGraphicGauge | LoadCircularGauge) // needed for auto dark backgrounds
			{
				await App.VehicleDash.LoadColors(App.IsDashDayTime, CircularGauge, GaugeParameter);
			}
		}

		/// <summary>
		/// Copies the text parameter at Index into the page's editing properties, then loads
		/// colors, sets layouts, displays the data, enables the buttons and shows the gauge, in
		/// that order. Any exception, including an out-of-range Index, is reported through
		/// RaiseSystemError with the index in the message.
		/// </summary>
		private async System.Threading.Tasks.Task LoadTextGauge(int Index)
		{
			try
			{
				IsLinearGauge = false;
				IsCircleGauge = false;
				TextParameter = App.VehicleDash.TextParameters[Index];
                App.VehicleDash.UpdateFuelVolume(TextParameter);
                TextId = TextParameter.TextId;
				TextType = TextParameter.TextType;
				TextButtonType = TextParameter.ButtonType;
				IsTimeGauge = TextParameter.IsTimeGauge;
				IsTPMSGauge = TextParameter.IsTPMSGauge;
				IsAlertGauge = TextParameter.IsAlertGauge;
				IsImageGauge = TextParameter.IsImageOnly;
				IsButtonGauge = TextParameter.IsButton;
				IsMapOnlyGauge = TextParameter.IsMapGauge;
				IsTextOnlyGauge = TextParameter.IsTextOnly;
				IsIconOnlyGauge = TextParameter.IsIconOnly;
				IsAlertIconGauge = TextParameter.IsAlertIcon;
				IsBorderOnlyGauge = TextParameter.IsBorderOnly;
				// A combined flag, so later checks treat alert icon and TPMS gauges alike.
				IsAlertIconTPMSGauge = IsAlertIconGauge || IsTPMSGauge;
				IsGraphicTextGauge = TextParameter.IsGraphicGauge;
				GraphicGaugeId = TextParameter.GraphicGaugeId;
				GraphicGaugeType = TextParameter.GraphicGaugeType;
				// The linked graphic gauge's position is looked up from its id.
				GraphicGaugeIndex = App.VehicleDash.GetGaugeIndex(GraphicGaugeId);
				bool ShowBothGauges = false;

				// auto load graphic gauge parameters first for graphic text gauges and alert/TPMS icon gauges and alert gauges
				if (IsGraphicTextGauge || IsAlertIconGauge || IsAlertGauge)
				{
					if (IsGraphicTextGauge)
					{
						// save current text gauge so no multiple inegration for opening graphic gauge
						if (IsGaugeChanged)
						{
							SaveTextGauge();
							IsGaugeChanged = true;
						}

						ShowBothGauges = true;

						// get current graphic gauge customize if it exists in the dash (not new)
						if (App.VehicleDash.IsGraphicGaugeInDash(GraphicGaugeId))
						{
							GaugeParameter = App.VehicleDash.GetGaugeParameter(GraphicGaugeType, GraphicGaugeId);
							IsCountDown = GaugeParameter.IsCountDown;
							IsCounterGauge = GaugeParameter.IsCounterGauge;
							StartRange = GaugeParameter.StartRange;
							EndRange = GaugeParameter.EndRange;
							GoodRange = GaugeParameter.GoodRange;

							// During a range alert edit, the ranges the user is editing are kept
							// instead of being overwritten from storage.
							if (!IsChangingRangeAlerts)
							{
								WarningLowRange.Copy(GaugeParameter.WarningLowRange);
								WarningHighRange.Copy(GaugeParameter.WarningHighRange);
								DangerLowRange.Copy(GaugeParameter.DangerLowRange);
								DangerHighRange.Copy(GaugeParameter.DangerHighRange);
							}
						}
						else
						{
							// A graphic gauge not yet in the dash starts from a new parameter with
							// reset colors for the current day/night mode.
							GaugeParameter = new BfVehicleDash.GaugeParameter();
							App.VehicleDash.ResetGaugeColors(App.IsDashDayTime, GaugeParameter);
						}

						// Graphic colors are loaded before the graphic gauge is built, and text
						// colors afterwards, so each gauge gets its own palette.
						App.VehicleDash.LoadColors(GaugeParameter);
						await LoadGraphicGauge(GraphicGaugeType, GraphicGaugeId, true, ShowBothGauges);
						App.VehicleDash.LoadColors(TextParameter);
					}

					// get basic text gauge range alert parameters after loading graphic gauge while on graphic text page
					StartRange = TextParameter.StartRange;
					EndRange = TextParameter.EndRange;
					GoodRange = TextParameter.GoodRange;
					IsCountDown = TextParameter.IsCountDown;
					IsCounterGauge = TextParameter.IsCounterGauge;

					// The text parameter's ranges are copied over any graphic ranges loaded above,
					// unless range alerts are being edited.
					if (!IsChangingRangeAlerts)
					{
						WarningLowRange.Copy(TextParameter.WarningLowRange);
						WarningHighRange.Copy(TextParameter.WarningHighRange);
						DangerLowRange.Copy(TextParameter.DangerLowRange);
						DangerHighRange.Copy(TextParameter.DangerHighRange);
					}

					AlertBackground = TextParameter.AlertBackground;
					ShowVisibleAlert = TextParameter.ShowVisibleAlert;
					ShowDrivingAlert = TextParameter.ShowDrivingAlert;
				}

				Name = TextParameter.Name;
				Notes = TextParameter.Notes;
				ShowUM = TextParameter.ShowUM;
				ShowName = TextParameter.ShowName;
				HideCruise = TextParameter.HideCruise;
				IsMetric = TextParameter.IsMetric;
				IsLocked = TextParameter.IsLocked;
				IsTemplate = TextParameter.IsTemplate;
				IsTripMeter = TextParameter.IsTripMeter;

				// Trip meter fields are copied only for trip meters; otherwise the page keeps its
				// current values.
				if (IsTripMeter)
				{
					IsFullTripMeter = TextParameter.IsFullTripMeter;
					TripMeterSetDistance = TextParameter.TripMeterSetDistance;
					TripMeterSetFuelUsed = TextParameter.TripMeterSetFuelUsed;
				}

				IsAdapterBuffer = TextParameter.IsAdapterBuffer;
				IsCompass = TextParameter.IsCompass;
				ShowHeading = TextParameter.ShowHeading;
				ShowDirection = TextParameter.ShowDirection;
				BorderWidth = TextParameter.BorderWidth;
				ShowTopBorder = TextParameter.ShowBorderTop;
				ShowBottomBorder = TextParameter.ShowBorderBottom;
				ShowLeftBorder = TextParameter.ShowBorderLeft;
				ShowRightBorder = TextParameter.ShowBorderRight;
				NameFontSize = TextParameter.NameFontSize;
				ValueFontSize = TextParameter.ValueFontSize;
				NameFontAttribute = TextParameter.NameFontAttribute;
				ValueFontAttribute = TextParameter.ValueFontAttribute;
				MarginLeft = TextParameter.MarginLeft;
				MarginRight = TextParameter.MarginRight;
				MarginTop = TextParameter.MarginTop;
				MarginBottom = TextParameter.MarginBottom;
				MarginMiddle = TextParameter.MarginMiddle;
				GaugePercent = TextParameter.GaugePercent;

				// A stored percent of 0 is treated as 100, so the gauge is never drawn at zero
				// size.
				if (GaugePercent == 0)
				{
					GaugePercent = 100;
				}

				GaugeWidth = TextParameter.GaugeWidth;

				if (GaugeWidth == 0)
				{
					GaugeWidth = 0;
				}

				GaugeHeight = TextParameter.GaugeHeight;

				if (GaugeHeight == 0)
				{
					GaugeHeight = 0;
				}

				ActualWidth = TextParameter.ActualWidth;
				ActualHeight = TextParameter.ActualHeight;
				VerticalAlignment = TextParameter.VerticalAlignment;
				HorizontalAlignment = TextParameter.HorizontalAlignment;
				TireNo = TextParameter.TireNo;
				GroupNo = TextParameter.GroupNo;
				Decimals = TextParameter.Decimals;
				AbsoluteX = TextParameter.AbsoluteX;
				AbsoluteY = TextParameter.AbsoluteY;
				SnapToGrid = TextParameter.SnapToGrid;
				SizeToGrid = TextParameter.SizeToGrid;
				DayImage = TextParameter.DayImage;
				DayGoodImage = TextParameter.DayGoodImage;
				DayWarningImage = TextParameter.DayWarningImage;
				DayDangerImage = TextParameter.DayDangerImage;
				NightImage = TextParameter.NightImage;
				NightGoodImage = TextParameter.NightGoodImage;
				NightWarningImage = TextParameter.NightWarningImage;
				NightDangerImage = TextParameter.NightDangerImage;
				ImageOpacity = TextParameter.ImageOpacity;
				IsBehind = TextParameter.IsBehind;
				IsResizeAR = TextParameter.IsResizeAR;
				IsBackDrop = TextParameter.IsBackDrop;
				await LoadColors(false);
                SetCommonLayouts();
                DisplayTextGaugeData(false);
				SetButtons(true);
				await ShowTextGauge(false, false, false);
			}
			catch (Exception e)
			{
				await RaiseSystemError("GaugeCustomize LoadTextGauge - Index=" + Index.ToString(), e);
			}
		}

		/// <summary>
		/// Fetches the graphic parameter by type and id, stores it in GaugeParameter, then
		/// delegates to the parameter-based overload.
		/// </summary>
		private async System.Threading.Tasks.Task LoadGraphicGauge(BfVehicleDash.GaugeTypes GaugeType, long GaugeId, bool ShowGauge = true, bool ShowBothGauges = false)
		{
			GaugeParameter = App.VehicleDash.GetGaugeParameter(GaugeType, GaugeId);
			await LoadGraphicGauge(GaugeParameter, ShowGauge, ShowBothGauges);
		}

		/// <summary>
		/// Same as the type/id overload, but takes the parameter by its position in
		/// GaugeParameters; an out-of-range index throws.
		/// </summary>
		private async System.Threading.Tasks.Task LoadGraphicGauge(int Index, bool ShowGauge = true, bool ShowBothGauges = false)
		{
			GaugeParameter = App.VehicleDash.GaugeParameters[Index];
			await LoadGraphicGauge(GaugeParameter, ShowGauge, ShowBothGauges);
		}
	}
}
