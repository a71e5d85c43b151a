/*
 * A Xamarin.Forms page that shows the current or a chosen saved trip, life-to-date truck totals,
 * fuel and DEF gauge levels, and a list of up to ten saved trips. UpdateGUI chooses one of three
 * modes: a trip in progress, a selected saved trip, or no trip. It copies the values into the
 * fields below and then calls RefreshUI to format them into labels. GetPreviousTrips fills the
 * trip list from TripData.GetTrips, newest-last entry first. SelectedTripIndex is shared by the
 * list, the buttons and UpdateGUI, and each mode sets the visibility of the Start, End, Email and
 * Delete buttons.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FennoVan
{
	public partial class Trip : TripPage
	{
		/// <summary>
		/// All four action buttons start hidden; UpdateGUI or ShowDemo later decides which ones to
		/// show.
		/// </summary>
		public Trip ()
		{	
			InitializeComponent();

			// Must run after InitializeComponent, because it styles the named controls that the
			// XAML load creates; before that load those references are null.
			InitializeComponents();

			StartButton.IsVisible = false;
			EndButton.IsVisible = false;
			EmailButton.IsVisible = false;
			DeleteButton.IsVisible = false;
		}

		/// <summary>
		/// Applies localized titles and text sizes to every row, then fills TripNamesText so the
		/// loops can reach the ten trip labels by index.
		/// </summary>
		protected internal override void InitializeComponents ()
		{
			base.InitializeComponents(this, App.Pages.Trip);
			ShowNavBar(NavLayout);

			ControlsBase.SetRowHeader(CurrentTripTitle, Language.Base.Trip_CurrentTrip, TextSizes.TextBody);
			ControlsBase.SetRowTitle(TripStartDateTitle, Language.Base.Trip_StartDate, TextSizes.TextBody);
			ControlsBase.SetRowTitle(TripDurationTitle, Language.Base.Trip_Duration, TextSizes.TextBody);
			ControlsBase.SetRowTitle(TripDistanceTitle, Language.Base.Trip_Distance, TextSizes.TextBody);
			ControlsBase.SetRowTitle(TripDefUsedTitle, Language.Base.Trip_DefUsed, TextSizes.TextBody);
			ControlsBase.SetRowTitle(TripFuelUsedTitle, Language.Base.Trip_FuelUsed, TextSizes.TextBody);
			ControlsBase.SetRowTitle(TripIdleFuelUsedTitle, Language.Base.Trip_IdleFuelUsed, TextSizes.TextBody);
			ControlsBase.SetRowTitle(TripAvgFuelEconomyTitle, Language.Base.Trip_AvgFuelEconomy, TextSizes.TextBody);
			ControlsBase.SetRowTitle(TripYourFuelEconomyTitle, Language.Base.Trip_YourFuelEconomy, TextSizes.TextBody);

			ControlsBase.SetRowHeader(LifeToDateTitle, Language.Base.Trip_LifeToDate, TextSizes.TextBody);
			ControlsBase.SetRowTitle(OdometerTitle, Language.Base.Trip_Odometer, TextSizes.TextBody);
			ControlsBase.SetRowTitle(TotalHoursTitle, Language.Base.Trip_TotalHours, TextSizes.TextBody);
			ControlsBase.SetRowTitle(IdleHoursTitle, Language.Base.Trip_IdleHours, TextSizes.TextBody);
			ControlsBase.SetRowTitle(FuelUsedTitle, Language.Base.Trip_FuelUsed, TextSizes.TextBody);
			ControlsBase.SetRowTitle(IdleFuelUsedTitle, Language.Base.Trip_IdleFuelUsed, TextSizes.TextBody);
			ControlsBase.SetRowTitle(DefUsedTitle, Language.Base.Trip_DefUsed, TextSizes.TextBody);

			ControlsBase.SetRowHeader(FuelLevelsTitle, Language.Base.Trip_FuelLevels, TextSizes.TextBody);
			ControlsBase.SetRowTitle(FuelGauge1Title, Language.Base.Trip_FuelGauge1, TextSizes.TextBody);
			ControlsBase.SetRowTitle(FuelGauge2Title, Language.Base.Trip_FuelGauge2, TextSizes.TextBody);
			ControlsBase.SetRowTitle(DefGaugeTitle, Language.Base.Trip_DefGauge, TextSizes.TextBody);

			ControlsBase.SetButton(StartButton, Language.Base.Trip_StartButton, ButtonColors.Green, 30);
			ControlsBase.SetButton(EndButton, Language.Base.Trip_EndButton, ButtonColors.Green, 30);
			ControlsBase.SetButton(EmailButton, Language.Base.Trip_EmailButton, ButtonColors.Blue, 30);
			ControlsBase.SetButton(DeleteButton, Language.Base.Trip_DeleteButton, ButtonColors.Red, 30);

			ControlsBase.SetRowHeader(PreviousTripsTitle, Language.Base.Trip_PreviousTrips, TextSizes.TextBody);
			ControlsBase.SetRowText(TripStartDateText, TextSizes.TextBody);
			ControlsBase.SetRowText(TripDurationText, TextSizes.TextBody);
			ControlsBase.SetRowText(TripDistanceText, TextSizes.TextBody);
			ControlsBase.SetRowText(TripDefUsedText, TextSizes.TextBody);
			ControlsBase.SetRowText(TripFuelUsedText, TextSizes.TextBody);
			ControlsBase.SetRowText(TripIdleFuelUsedText, TextSizes.TextBody);
			ControlsBase.SetRowText(TripAvgFuelEconomyText, TextSizes.TextBody);
			ControlsBase.SetRowText(TripYourFuelEconomyText, TextSizes.TextBody);

			ControlsBase.SetRowText(OdometerText, TextSizes.TextBody);
			ControlsBase.SetRowText(TotalHoursText, TextSizes.TextBody);
			ControlsBase.SetRowText(IdleHoursText, TextSizes.TextBody);
			ControlsBase.SetRowText(FuelUsedText, TextSizes.TextBody);
			ControlsBase.SetRowText(IdleFuelUsedText, TextSizes.TextBody);
			ControlsBase.SetRowText(DefUsedText, TextSizes.TextBody);

			ControlsBase.SetRowText(FuelGauge1Text, TextSizes.TextBody);
			ControlsBase.SetRowText(FuelGauge2Text, TextSizes.TextBody);
			ControlsBase.SetRowText(DefGaugeText, TextSizes.TextBody);

			ControlsBase.SetRowText(PreviousTrip1Text, TextSizes.TextBody);
			ControlsBase.SetRowText(PreviousTrip2Text, TextSizes.TextBody);
			ControlsBase.SetRowText(PreviousTrip3Text, TextSizes.TextBody);
			ControlsBase.SetRowText(PreviousTrip4Text, TextSizes.TextBody);
			ControlsBase.SetRowText(PreviousTrip5Text, TextSizes.TextBody);
			ControlsBase.SetRowText(PreviousTrip6Text, TextSizes.TextBody);
			ControlsBase.SetRowText(PreviousTrip7Text, TextSizes.TextBody);
			ControlsBase.SetRowText(PreviousTrip8Text, TextSizes.TextBody);
			ControlsBase.SetRowText(PreviousTrip9Text, TextSizes.TextBody);
			ControlsBase.SetRowText(PreviousTrip10Text, TextSizes.TextBody);

			// Slot i holds the label whose click handler passes index i, so TripNames[i],
			// TripNamesText[i] and the clicked row always refer to the same trip.
			TripNamesText[0] = PreviousTrip1Text;
			TripNamesText[1] = PreviousTrip2Text;
			TripNamesText[2] = PreviousTrip3Text;
			TripNamesText[3] = PreviousTrip4Text;
			TripNamesText[4] = PreviousTrip5Text;
			TripNamesText[5] = PreviousTrip6Text;
			TripNamesText[6] = PreviousTrip7Text;
			TripNamesText[7] = PreviousTrip8Text;
			TripNamesText[8] = PreviousTrip9Text;
			TripNamesText[9] = PreviousTrip10Text;
		}

		protected override void OnAppearing ()
		{
			base.OnAppearing();

			// The list is rebuilt first so that NofPreviousTrips and TripNames are current before
			// ShowPreviousTrip clamps and reloads the selection.
			ShowPreviousTrips();

			ShowPreviousTrip();
		}

		protected override void OnDisappearing ()
		{
			// An exception from the base handler is logged with the current page name rather than
			// allowed to propagate.
			try 
			{
				base.OnDisappearing();
			}
			catch(Exception ex)
			{
				Helper.LogException("OnDisappearing - " + AppBase.CurrentPage, ex); 
			}
		}

		protected internal override void OnResume ()
		{
			base.OnResume();
			// Sets the swipe-left gesture target for this page each time it resumes, then
			// reapplies the settings-dependent visibility.
			OnGestureDetector.SwipeLeft = GesturesBase.SwipesLeft.Trip;

			DisplayData();
		}

		void DisplayData ()
		{
			// Only hides the email button; showing it again is left to UpdateGUI and ShowDemo.
			if (!AppData.Storage.Data.EmailAddressValidated)
			{
				EmailButton.IsVisible = false;
			}

			// A non-empty message from Email.GetValidationMessage is shown as an alert; an empty
			// string means there is nothing to report.
			var Msg = Email.GetValidationMessage();
			if (Msg != "")
			{
				AppBase.Alert.ShowAlert(Msg);
			}

			// All three DEF rows (trip, life-to-date and gauge) are shown or hidden together.
			if (AppData.Storage.Data.IgnoreDEF)
			{
				TripDefUsedLayout.IsVisible = false;
				DefUsedLayout.IsVisible = false;
				DefGaugeLayout.IsVisible = false;
			}
			else
			{
				TripDefUsedLayout.IsVisible = true;
				DefUsedLayout.IsVisible = true;
				DefGaugeLayout.IsVisible = true;
			}
		}

		protected internal override void ShowDemo ()
		{
			base.ShowDemo();

			// Fixed sample values; TripDuration is in ticks like the live value, so 2353320000000
			// at 10,000,000 ticks per second is 235,332 seconds.
			TripStartDate = DateTime.Now.Ticks;
			TripDuration = 2353320000000;
			TripDistance = 3558.0f;
			TripDefUsed = 59.0f;
			TripFuelUsed = 621.0f;
			TripIdleFuelUsed = 54.0f;
			TripAvgFuelEconomy = 5.73f;
			TripYourFuelEconomy = 6.41f;

			Odometer = 1792038.0f;
			TotalHours = 472916.0f;
			IdleHours = 19372.0f;
			FuelUsed = 18321.7f;
			IdleFuelUsed = 407.3f;
			DefUsed = 59.0f;

			FuelGauge1 = 100.0f;
			FuelGauge2 = 100.0f;
			DefGauge = 100.0f;

			StartButton.IsVisible = true;
			EmailButton.IsVisible = true;
			DeleteButton.IsVisible = true;

			// With no selection, RefreshUI's demo branch selects the newest saved trip when one
			// exists.
			SelectedTripIndex = -1;
			RefreshUI();
		}

		protected internal override void UpdateGUI ()
		{
			base.UpdateGUI();

			// Live trip: the App.Settings.Data trip fields act as baselines, and each trip value
			// is the current truck reading minus its baseline.
			if (App.Settings.Data.TripStarted)
			{
				if (TripData.IsTruckDataAvailable)
				{
					TripStartDate = App.Settings.Data.TripStartDate;
					TripDuration = DateTime.UtcNow.Ticks - TripStartDate;
					// For example, an odometer of 1250.0 with a stored 1200.0 gives a TripDistance
					// of 50.0.
					TripDistance = Truck.Odometer - App.Settings.Data.TripDistance;
					TripFuelUsed = Truck.TotalFuelUsed - App.Settings.Data.TripFuelUsed;
					TripIdleFuelUsed = Truck.IdleFuelUsed - App.Settings.Data.TripIdleFuelUsed;
					TripDefUsed = Truck.DefTotalUsed - App.Settings.Data.TripDefUsed;

					TripAvgFuelEconomy = TripData.AvgFuelEconomy(TripDistance, TripFuelUsed);
					TripYourFuelEconomy = TripData.DriveFuelEconomy(TripDistance, TripFuelUsed, TripIdleFuelUsed);

					// Ending a trip needs live readings, so End is shown only when truck data is
					// available; the other buttons stay hidden while a trip runs.
					EndButton.IsVisible = true;
				}
				else
				{
					EndButton.IsVisible = false;
				}

				StartButton.IsVisible = false;
				EmailButton.IsVisible = false;
				DeleteButton.IsVisible = false;
			}
			else if (SelectedTripIndex >= 0)
			{
				TripStartDate = App.Settings.Data.TripStartDate;
				TripDuration = App.Settings.Data.TripDuration;
				TripDistance = App.Settings.Data.TripDistance;
				TripDefUsed = App.Settings.Data.TripDefUsed;
				TripFuelUsed = App.Settings.Data.TripFuelUsed;
				TripIdleFuelUsed = App.Settings.Data.TripIdleFuelUsed;

				TripAvgFuelEconomy = TripData.AvgFuelEconomy(TripDistance, TripFuelUsed);
				TripYourFuelEconomy = TripData.DriveFuelEconomy(TripDistance, TripFuelUsed, TripIdleFuelUsed);

				if (TripData.IsTruckDataAvailable)
				{
					StartButton.IsVisible = true;
				}

				EndButton.IsVisible = false;
				DeleteButton.IsVisible = true;

				if (!AppData.Storage.Data.EmailAddressValidated)
				{
					EmailButton.IsVisible = false;
				}
				else
				{
					EmailButton.IsVisible = true;
				}
			}
			else
			{
				// No trip: TripData is reset and every trip value is zeroed, so the rows display
				// zeros.
				TripData.Initialize();
				
				TripStartDate = 0;
				TripDuration = 0;
				TripDistance = 0.0f;
				TripDefUsed = 0.0f;
				TripFuelUsed = 0.0f;
				TripIdleFuelUsed = 0.0f;

				TripAvgFuelEconomy = 0.0f;
				TripYourFuelEconomy = 0.0f;

				if (TripData.IsTruckDataAvailable)
				{
					StartButton.IsVisible = true;
				}

				EndButton.IsVisible = false;
				EmailButton.IsVisible = false;
				DeleteButton.IsVisible = false;
			}

			// Life-to-date values and gauges always come from the truck, whichever branch ran
			// above.
			Odometer = Truck.Odometer;
			TotalHours = Truck.TotalHours;	
			IdleHours = Truck.IdleHours;
			FuelUsed = Truck.TotalFuelUsed;
			IdleFuelUsed = Truck.IdleFuelUsed;
			DefUsed = Truck.DefTotalUsed;

			FuelGauge1 = Truck.PrimaryFuelLevel;
			FuelGauge2 = Truck.SecondaryFuelLevel;
			DefGauge = Truck.DefLevel;

			RefreshUI();
		}

		/// <summary>
		/// Formats each field with its unit; fuel used is shown as weight for gaseous fuel and as
		/// volume otherwise, while idle fuel and DEF always use volume.
		/// </summary>
		void RefreshUI ()
		{
			TripStartDateText.Text = Helper.FormatDate(TripStartDate);
			TripDurationText.Text = Helper.FormatDuration(TripDuration) + Helper.GetUM(Helper.UnitOfMeasures.Time);
			TripDistanceText.Text = Helper.FormatNumber(TripDistance) + Helper.GetUM(Helper.UnitOfMeasures.Distance);
			
			if (AppData.Storage.Data.UsesGaseousFuel)
			{
				TripFuelUsedText.Text = Helper.FormatNumber(TripFuelUsed, 1) + Helper.GetUM(Helper.UnitOfMeasures.Weight);
			}
			else
			{
				TripFuelUsedText.Text = Helper.FormatNumber(TripFuelUsed, 1) + Helper.GetUM(Helper.UnitOfMeasures.Volume);
			}
			
			TripIdleFuelUsedText.Text = Helper.FormatNumber(TripIdleFuelUsed, 1) + Helper.GetUM(Helper.UnitOfMeasures.Volume);
			TripDefUsedText.Text = Helper.FormatNumber(TripDefUsed, 1) + Helper.GetUM(Helper.UnitOfMeasures.Volume);
			TripAvgFuelEconomyText.Text = Helper.FormatNumber(TripAvgFuelEconomy, 2) + Helper.GetUM(Helper.UnitOfMeasures.FuelEcon);
			TripYourFuelEconomyText.Text = Helper.FormatNumber(TripYourFuelEconomy, 2) + Helper.GetUM(Helper.UnitOfMeasures.FuelEcon);

			OdometerText.Text = Helper.FormatNumber(Odometer, 1) + Helper.GetUM(Helper.UnitOfMeasures.Distance);
			TotalHoursText.Text = Helper.FormatNumber(TotalHours, 1) + Helper.GetUM(Helper.UnitOfMeasures.Hours);
			IdleHoursText.Text = Helper.FormatNumber(IdleHours, 1) + Helper.GetUM(Helper.UnitOfMeasures.Hours);
			
			if (AppData.Storage.Data.UsesGaseousFuel)
			{
				FuelUsedText.Text = Helper.FormatNumber(FuelUsed, 1) + Helper.GetUM(Helper.UnitOfMeasures.Weight);
			}
			else
			{
				FuelUsedText.Text = Helper.FormatNumber(FuelUsed, 1) + Helper.GetUM(Helper.UnitOfMeasures.Volume);
			}
			
			IdleFuelUsedText.Text = Helper.FormatNumber(IdleFuelUsed, 1) + Helper.GetUM(Helper.UnitOfMeasures.Volume);
			DefUsedText.Text = Helper.FormatNumber(DefUsed, 1) + Helper.GetUM(Helper.UnitOfMeasures.Volume);

			FuelGauge1Text.Text = Helper.FormatNumber(FuelGauge1) + Helper.GetUM(Helper.UnitOfMeasures.Percent);
			FuelGauge2Text.Text = Helper.FormatNumber(FuelGauge2) + Helper.GetUM(Helper.UnitOfMeasures.Percent);
			DefGaugeText.Text = Helper.FormatNumber(DefGauge) + Helper.GetUM(Helper.UnitOfMeasures.Percent);

			// Rerun so the selection highlight follows any change to SelectedTripIndex.
			ShowPreviousTrips();

			// SetTextColor takes a float, so the tick counts are cast.
			ControlsBase.SetTextColor((float)TripStartDate, TripStartDateText);
			ControlsBase.SetTextColor((float)TripDuration, TripDurationText);
			ControlsBase.SetTextColor(TripDistance, TripDistanceText);
			ControlsBase.SetTextColor(TripDefUsed, TripDefUsedText);
			ControlsBase.SetTextColor(TripFuelUsed, TripFuelUsedText);
			ControlsBase.SetTextColor(TripIdleFuelUsed, TripIdleFuelUsedText);
			ControlsBase.SetTextColor(TripAvgFuelEconomy, TripAvgFuelEconomyText);
			ControlsBase.SetTextColor(TripYourFuelEconomy, TripYourFuelEconomyText);

			ControlsBase.SetTextColor(Odometer, OdometerText);
			ControlsBase.SetTextColor(TotalHours, TotalHoursText);
			ControlsBase.SetTextColor(IdleHours, IdleHoursText);
			ControlsBase.SetTextColor(FuelUsed, FuelUsedText);
			ControlsBase.SetTextColor(IdleFuelUsed, IdleFuelUsedText);
			ControlsBase.SetTextColor(DefUsed, DefUsedText);

			ControlsBase.SetTextColor(FuelGauge1, FuelGauge1Text);
			ControlsBase.SetTextColor(FuelGauge2, FuelGauge2Text);
			ControlsBase.SetTextColor(DefGauge, DefGaugeText);

			// In demo mode with trips but no selection, this selects the newest trip and calls
			// UpdateGUI, which calls back here. On that second pass SelectedTripIndex is 0, so the
			// condition is false and the recursion stops.
			if (App.IsDemoMode && (NofPreviousTrips > 0) && (SelectedTripIndex < 0))
			{
				ShowLastTrip();
				UpdateGUI();
			}
		}

		void ShowPreviousTrips ()
		{
			GetPreviousTrips();

			for (int Index = 0; Index < MaxPreviousTrips; Index++)
			{
				// Empty slots are cleared and hidden, so only rows that hold a trip can be
				// clicked.
				if (TripNames[Index] == "")
				{
					TripNamesText[Index].Text = "";
					TripNamesText[Index].IsVisible = false;
				}
				else
				{
					TripNamesText[Index].Text = TripNames[Index];
					TripNamesText[Index].IsVisible = true;

					// Only the visible row at SelectedTripIndex gets the selected color; the
					// others are reset to the page background.
					if (SelectedTripIndex == Index)
					{
						TripNamesText[Index].BackgroundColor = DataColor.Selected;
					}
					else
					{
						TripNamesText[Index].BackgroundColor = AppBase.BackgroundColor;
					}
				}
			}
		}

		/// <summary>
		/// Fills TripNames in reverse order of the TripData.GetTrips array and strips ".bin". For
		/// example, [A, B, C] becomes [C, B, A, "", ...]. With more than ten entries, only the last
		/// ten are kept.
		/// </summary>
		void GetPreviousTrips ()
		{
			var TripList = TripData.GetTrips();
			
			NofPreviousTrips = TripList.Length;

			// With no trips, the selection is cleared so no method indexes an empty list.
			if (NofPreviousTrips == 0)
			{
				SelectedTripIndex = -1;
			}
			
			var i = NofPreviousTrips-1;
			
			for (var j=0; j<MaxPreviousTrips; j++)
			{
				if (j < NofPreviousTrips)
				{
					TripNames[j] = TripList[i].Replace(".bin", "");
				}
				else
				{
					TripNames[j] = "";
				}
				
				// i goes negative past the real entries, but it is only read while j <
				// NofPreviousTrips, so it is never used there.
				i--;
			}
		}

        /// <summary>
        /// Reloads the selected trip after the list may have shrunk. With no selection it does
        /// nothing; with a count of zero, GetPreviousTrips has already set the index to -1.
        /// </summary>
        void ShowPreviousTrip()
		{
			if (SelectedTripIndex < 0)
			{
				return;
			}

			// Clamps to the last row; for example, index 4 with three trips becomes 2.
			if (SelectedTripIndex >= NofPreviousTrips)
			{
				SelectedTripIndex = NofPreviousTrips - 1;
			}

            TripData.GetTrip(TripNames[SelectedTripIndex]);
        }

        /// <summary>
        /// No range check: callers pass 0 after confirming trips exist, or the index of a clicked
        /// row, which is visible only when its name is non-empty.
        /// </summary>
        void ShowSelectedTrip(int Index)
        {
            SelectedTripIndex = Index;
            TripData.GetTrip(TripNames[SelectedTripIndex]);
        }

        void ShowLastTrip()
        {
            // Index 0 is the newest entry because GetPreviousTrips reverses the list.
            if (NofPreviousTrips == 0)
            {
                return;
            }

            ShowSelectedTrip(0);
        }

        void StartButton_Clicked(object sender, EventArgs e)
		{
			if (App.IsDemoMode)
			{
				AppBase.Alert.ShowDemoFeatureWarning();
				return;
			}

            // Starting from a viewed saved trip first resets TripData and drops the selection, so
            // the new trip does not begin from the loaded values.
            if (SelectedTripIndex >= 0)
            {
                TripData.Initialize();

                SelectedTripIndex = -1;
            }

			Navigation.PushAsync(new TripInfo());
		}

		void EndButton_Clicked(object sender, EventArgs e)
		{
			if (App.IsDemoMode)
			{
				AppBase.Alert.ShowDemoFeatureWarning();
				return;
			}

			// A false result from EndTrip is reported as a trip that was too short; in both cases
			// the list is refreshed and the newest trip is selected.
			if (TripData.EndTrip())
			{
				AppBase.Alert.ShowQuickSuccessMessage(Language.Base.Trip_Saved);
			}
			else
			{
				AppBase.Alert.ShowErrorMessage(Language.Base.Trip_TooShort);
			}

			ShowPreviousTrips();
            ShowLastTrip();

			UpdateGUI();
		}

		void EmailButton_Clicked(object sender, EventArgs e)
		{
			// In demo mode with no trips there is nothing to show, so the click is ignored.
			if (App.IsDemoMode && (NofPreviousTrips == 0))
			{
				return; 
			}

			Navigation.PushAsync(new TripInfo());
		}

		void DeleteButton_Clicked(object sender, EventArgs e)
		{
			// Deletion requires a selected row; afterwards the list is rebuilt and the newest
			// remaining trip, if any, is selected.
			if (SelectedTripIndex < 0)
			{
				return;
			}

			TripData.DeleteTrip(TripNames[SelectedTripIndex]);
			AppBase.Alert.ShowQuickSuccessMessage(Language.Base.Trip_Deleted);

			ShowPreviousTrips();
            ShowLastTrip();

			UpdateGUI();
		}

		/// <summary>
		/// Each handler maps label n to index n - 1 in TripNames.
		/// </summary>
		void PreviousTrip1_Clicked(object sender, EventArgs e)
		{
			PreviousTrips_Clicked(0);
		}

		void PreviousTrip2_Clicked(object sender, EventArgs e)
		{
			PreviousTrips_Clicked(1);
		}

		void PreviousTrip3_Clicked(object sender, EventArgs e)
		{
			PreviousTrips_Clicked(2);
		}

		void PreviousTrip4_Clicked(object sender, EventArgs e)
		{
			PreviousTrips_Clicked(3);
		}

		void PreviousTrip5_Clicked(object sender, EventArgs e)
		{
			PreviousTrips_Clicked(4);
		}

		void PreviousTrip6_Clicked(object sender, EventArgs e)
		{
			PreviousTrips_Clicked(5);
		}

		void PreviousTrip7_Clicked(object sender, EventArgs e)
		{
			PreviousTrips_Clicked(6);
		}

		void PreviousTrip8_Clicked(object sender, EventArgs e)
		{
			PreviousTrips_Clicked(7);
		}

		void PreviousTrip9_Clicked(object sender, EventArgs e)
		{
			PreviousTrips_Clicked(8);
		}

		void PreviousTrip10_Clicked(object sender, EventArgs e)
		{
			PreviousTrips_Clicked(9);
		}

        void PreviousTrips_Clicked(int Index)
		{
			// Selection is ignored while a trip is running, so UpdateGUI stays in live mode.
			if (App.Settings.Data.TripStarted)
			{
				return;
			}

            ShowSelectedTrip(Index);

			UpdateGUI();
		}

        const int MaxPreviousTrips = 10;
		/// <summary>
		/// The literal 10 must match MaxPreviousTrips, because the loops index this array up to
		/// that constant.
		/// </summary>
		Label[] TripNamesText = new Label[10];
		/// <summary>
		/// -1 means no saved trip is selected; values 0 and above index TripNames.
		/// </summary>
		int SelectedTripIndex = -1;
		int NofPreviousTrips;
		string[] TripNames = new string[MaxPreviousTrips];
		/// <summary>
		/// The start date and duration are held in DateTime ticks.
		/// </summary>
		long TripStartDate;
		long TripDuration;
		float TripDistance;
		float TripDefUsed;
		float TripFuelUsed; 
		float TripIdleFuelUsed;  
		float TripAvgFuelEconomy;
		float TripYourFuelEconomy;

		float Odometer;
		float TotalHours;	
		float IdleHours;
		float FuelUsed;
		float IdleFuelUsed;
		float DefUsed;
		float FuelGauge1;
		float FuelGauge2;
		float DefGauge;
    }
}
