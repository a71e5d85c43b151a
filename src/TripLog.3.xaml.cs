using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;

using Xamarin.Forms;

using Acr.UserDialogs;
using Syncfusion.SfListView.XForms;

using FennoVan.Library;
using Plugin.CurrentActivity;
using Xamarin.Forms.Xaml.Diagnostics;

namespace FennoVan
{  
	public partial class TripLog : BasePage
	{
		ScrollView TripScrollView;

		StackLayout TripInfoLayout, AutoEmailLayout, DeleteTripLayout, IgnoreOdometerLayout, IgnoreLocationLayout;
		StackLayout VINLayout, TruckNoEntryLayout, StartLocationLayout;
		StackLayout CurrentTripLayout, TripVINLayout, TripTruckNoLayout, TripNotesLayout, EndTripLayout;
		StackLayout CurrentLocationLayout, TripDefUsedLayout, TripDefEconomyLayout;
		StackLayout LifeToDateLayout, DefUsedLayout;
		StackLayout FuelLevelsLayout, FuelLevelsTitleLayout, DefRemainingLayout, DefLevelsTitleLayout;
		StackLayout NonEngineFuelUsedLayout, PartialFuelFilledLayout, PreviousTripsLayout;

		Label TripTitle = new Label ();
		Label TripNameTitle = new Label ();
		Label VINTitle = new Label ();
		Label VINText = new Label ();
		Label TruckNoTitle = new Label ();
		Label StartNotesTitle = new Label ();
		Label StartLocationTitle = new Label ();
		Label TripVINTitle = new Label ();
		Label TripVINText = new Label ();
		Label TripTruckNoTitle = new Label ();
		Label TripVehicleNoText = new Label ();
		Label TripNotesTitle = new Label ();
		Label TripStartDateTitle = new Label ();
		Label TripStartDateText = new Label ();
		Label TripFromTitle = new Label ();
		Label TripStartOdometerTitle = new Label ();
		Label TripStartOdometerText = new Label ();
		Label TripEndDateTitle = new Label ();
		Label TripEndDateText = new Label ();
		Label TripToTitle = new Label ();
		Label TripEndOdometerTitle = new Label ();
		Label TripEndOdometerText = new Label ();
		Label TripDistanceTitle = new Label ();
		Label TripDistanceText = new Label ();
		Label TripDurationTitle = new Label ();
		Label TripDurationText = new Label ();
		Label CurrentLocationTitle = new Label ();
		Label TripTotalHoursTitle = new Label ();
		Label TripTotalHoursText = new Label ();
		Label TripIdleHoursTitle = new Label ();
		Label TripIdleHoursText = new Label ();
		Label TripFuelUsedTitle = new Label ();
		Label TripFuelUsedText = new Label ();
		Label TripIdleFuelUsedTitle = new Label ();
		Label TripIdleFuelUsedText = new Label ();
		Label TripDefUsedTitle = new Label ();
		Label TripDefUsedText = new Label ();
		Label TripFuelEconomyTitle = new Label ();
		Label TripFuelEconomyText = new Label ();
		Label TripDriveEconomyTitle = new Label ();
		Label TripDriveEconomyText = new Label ();
		Label AvgFuelEconomyTitle = new Label ();
		Label AvgFuelEconomyText = new Label ();
		Label TripDefEconomyTitle = new Label ();
		Label TripDefEconomyText = new Label ();
		Label LifeToDateTitle = new Label ();
		Label OdometerTitle = new Label ();
		Label OdometerText = new Label ();
		Label TotalHoursTitle = new Label ();
		Label TotalHoursText = new Label ();
		Label IdleHoursTitle = new Label ();
		Label IdleHoursText = new Label ();
		Label FuelUsedTitle = new Label ();
		Label FuelUsedText = new Label ();
		Label IdleFuelUsedTitle = new Label ();
		Label IdleFuelUsedText = new Label ();
		Label DefUsedTitle = new Label ();
		Label DefUsedText = new Label ();
		Label FuelLevelsTitle = new Label ();
		Label FuelRemainingTitle = new Label ();
		Label FuelRemainingText = new Label ();
		Label DistanceRemainingTitle = new Label ();
		Label DistanceRemainingText = new Label ();
		Label DefLevelsTitle = new Label ();
		Label DefRemainingTitle = new Label ();
		Label DefRemainingText = new Label ();
		Label DefDistRemainingTitle = new Label ();
		Label DefDistRemainingText = new Label ();
		Label NonEngineFuelUsedTitle = new Label ();
		Label PartialFuelFilledFiller = new Label ();
		Label TripsListTitle = new Label ();

		DataEntry TripNameEntry = new DataEntry ();
		DataEntry TruckNoEntry = new DataEntry ();
		DataEntry StartLocationEntry = new DataEntry ();
		DataEntry TripFromEntry = new DataEntry ();
		DataEntry TripToEntry = new DataEntry ();
		DataEntry CurrentLocationEntry = new DataEntry ();
		DataEntry NonEngineFuelUsedEntry = new DataEntry ();
		DataEntry NonEngineFuelUsedTotalEntry = new DataEntry ();
		DataEntry PartialFuelFilledEntry = new DataEntry ();

		DataEdit StartNotesEditor = new DataEdit ();
		DataEdit TripNotesEditor = new DataEdit ();

		DataLabel NonEngineFuelUsedDataText = new DataLabel ();
		DataLabel NonEngineFuelUsedDataTotal = new DataLabel ();
		DataLabel PartialFuelFilledDataText = new DataLabel ();

		AppButton PartialFuelFilledButton = new AppButton ();
		AppButton StartButton = new AppButton ();
		AppButton EmailButton = new AppButton ();
		AppButton DeleteButton = new AppButton ();
		AppButton SideTripButton = new AppButton ();
		AppButton FillUpButton = new AppButton ();

		ListView TripsListView = new ListView ();
		NavigationBar NavLayout = new NavigationBar ();

		public TripLog ()
		{
			InitializeComponent ();
		}

		void InitializeComponent ()
		{
			// The name is saved both on Completed and on losing focus, so tapping away without
			// pressing enter still commits it. The handler can therefore run twice for one edit.
			TripNameEntry.Unfocused += TripNameEntry_Completed;
			TripNameEntry.Completed += TripNameEntry_Completed;
			TruckNoEntry.Unfocused += TruckNoEntry_Completed;
			TruckNoEntry.Completed += TruckNoEntry_Completed;
			StartNotesEditor.Completed += StartNotesEditor_Completed;
			StartLocationEntry.Focused += StartLocationEntry_Focused;
			StartLocationEntry.Unfocused += StartLocationEntry_Completed;
			StartLocationEntry.Completed += StartLocationEntry_Completed;
			TripNotesEditor.Completed += TripNotesEditor_Completed;
			TripFromEntry.Focused += TripFromEntry_Focused;
			TripFromEntry.Unfocused += TripFromEntry_Completed;
			TripFromEntry.Completed += TripFromEntry_Completed;
			TripToEntry.Focused += TripToEntry_Focused;
			TripToEntry.Unfocused += TripToEntry_Completed;
			TripToEntry.Completed += TripToEntry_Completed;
			CurrentLocationEntry.Focused += CurrentLocationEntry_Focused;
			CurrentLocationEntry.Unfocused += CurrentLocationEntry_Completed;
			CurrentLocationEntry.Completed += CurrentLocationEntry_Completed;
			NonEngineFuelUsedEntry.Unfocused += NonEngineFuelUsedEntry_Completed;
			NonEngineFuelUsedEntry.Completed += NonEngineFuelUsedEntry_Completed;
			NonEngineFuelUsedTotalEntry.IsDisabled = true;

			PartialFuelFilledButton.Color = ButtonColors.Green;
			PartialFuelFilledButton.Clicked += PartialFuelFilledButton_Clicked;

			TripsListView.ItemTapped += Trips_Clicked;

			StartButton.Color = ButtonColors.Green;
			StartButton.Clicked += StartButton_Clicked;
			// All action buttons start hidden; UpdateStartButtonVisibility and the trip handlers
			// decide which ones to show.
			StartButton.IsVisible = false;
			EmailButton.Color = ButtonColors.Red;
			EmailButton.Clicked += EmailButton_Clicked;
			EmailButton.IsVisible = false;
			DeleteButton.Color = ButtonColors.Blue;
			DeleteButton.Clicked += DeleteButton_Clicked;
			DeleteButton.IsVisible = false;
			SideTripButton.Color = ButtonColors.Blue;
			SideTripButton.Clicked += SideTripButton_Clicked;
			SideTripButton.IsVisible = false;
			FillUpButton.Color = ButtonColors.Green;
			FillUpButton.Clicked += FillUpButton_Clicked;
			FillUpButton.IsVisible = false;

			// trip info
			AutoEmailLayout = CreateColumn ();
			AddTap (AutoEmailLayout, 1, AutoEmail_Checked);
			DeleteTripLayout = CreateColumn ();
			AddTap (DeleteTripLayout, 1, DeleteTrip_Checked);
			IgnoreOdometerLayout = CreateColumn ();
			AddTap (IgnoreOdometerLayout, 1, IgnoreOdometer_Checked);
			IgnoreLocationLayout = CreateColumn ();
			AddTap (IgnoreLocationLayout, 1, IgnoreLocation_Checked);
			VINLayout = new StackLayout {
				Orientation = StackOrientation.Vertical,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Children = { CreateRow (0, VINTitle, VINText) }
			};
			TruckNoEntryLayout = CreateRow (-5, TruckNoTitle, TruckNoEntry);
			var startNotesLayout = new StackLayout {
				Orientation = StackOrientation.Vertical,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Children = { StartNotesTitle, StartNotesEditor }
			};
			StartLocationLayout = CreateRow (0, StartLocationTitle, StartLocationEntry);
			AddTap (StartLocationLayout, 2, StartLocation_DoubleClicked);
			TripInfoLayout = CreateColumn (
				CreateRow (0, TripNameTitle, TripNameEntry),
				new LineSeparator (),
				AutoEmailLayout,
				DeleteTripLayout,
				IgnoreOdometerLayout,
				IgnoreLocationLayout,
				new LineSeparator (),
				VINLayout,
				TruckNoEntryLayout,
				CreateRow (-5, startNotesLayout),
				StartLocationLayout);
			TripInfoLayout.IsVisible = false;

			// current trip
			TripVINLayout = CreateRow (-5, TripVINTitle, TripVINText);
			TripTruckNoLayout = CreateRow (-5, TripTruckNoTitle, TripVehicleNoText);
			var tripNotesColumn = new StackLayout {
				Orientation = StackOrientation.Vertical,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Children = { TripNotesTitle, TripNotesEditor }
			};
			TripNotesLayout = CreateRow (-5, tripNotesColumn);
			var tripFromLayout = CreateRow (-5, TripFromTitle, TripFromEntry);
			AddTap (tripFromLayout, 2, TripFrom_DoubleClicked);
			var tripToLayout = CreateRow (-5, TripToTitle, TripToEntry);
			AddTap (tripToLayout, 2, TripTo_DoubleClicked);
			EndTripLayout = CreateColumn (
				new LineSeparator (),
				CreateRow (0, TripEndDateTitle, TripEndDateText),
				tripToLayout,
				CreateRow (-5, TripEndOdometerTitle, TripEndOdometerText));
			CurrentLocationLayout = CreateRow (-5, CurrentLocationTitle, CurrentLocationEntry);
			AddTap (CurrentLocationLayout, 2, CurrentLocation_DoubleClicked);
			TripDefUsedLayout = CreateRow (-5, TripDefUsedTitle, TripDefUsedText);
			TripDefEconomyLayout = CreateRow (-5, TripDefEconomyTitle, TripDefEconomyText);
			CurrentTripLayout = CreateColumn (
				TripVINLayout,
				TripTruckNoLayout,
				TripNotesLayout,
				new LineSeparator (),
				CreateRow (0, TripStartDateTitle, TripStartDateText),
				tripFromLayout,
				CreateRow (-5, TripStartOdometerTitle, TripStartOdometerText),
				EndTripLayout,
				new LineSeparator (),
				CreateRow (-5, TripDistanceTitle, TripDistanceText),
				CreateRow (-5, TripDurationTitle, TripDurationText),
				CurrentLocationLayout,
				new LineSeparator (),
				CreateRow (-5, TripTotalHoursTitle, TripTotalHoursText),
				CreateRow (-5, TripIdleHoursTitle, TripIdleHoursText),
				new LineSeparator (),
				CreateRow (-5, TripFuelUsedTitle, TripFuelUsedText),
				CreateRow (-5, TripIdleFuelUsedTitle, TripIdleFuelUsedText),
				TripDefUsedLayout,
				new LineSeparator (),
				CreateRow (-5, TripFuelEconomyTitle, TripFuelEconomyText),
				CreateRow (-5, TripDriveEconomyTitle, TripDriveEconomyText),
				CreateRow (-5, AvgFuelEconomyTitle, AvgFuelEconomyText),
				TripDefEconomyLayout);
			CurrentTripLayout.IsVisible = false;

			// life to date
			DefUsedLayout = CreateRow (-5, DefUsedTitle, DefUsedText);
			LifeToDateLayout = CreateColumn (
				new LineSeparator (),
				CreateTitleRow (LifeToDateTitle),
				CreateRow (0, OdometerTitle, OdometerText),
				CreateRow (-5, TotalHoursTitle, TotalHoursText),
				CreateRow (-5, IdleHoursTitle, IdleHoursText),
				CreateRow (-5, FuelUsedTitle, FuelUsedText),
				CreateRow (-5, IdleFuelUsedTitle, IdleFuelUsedText),
				DefUsedLayout);
			LifeToDateLayout.IsVisible = false;

			// fuel and DEF levels
			FuelLevelsTitleLayout = CreateTitleRow (FuelLevelsTitle);
			DefLevelsTitleLayout = CreateTitleRow (DefLevelsTitle);
			DefRemainingLayout = CreateColumn (
				new LineSeparator (),
				DefLevelsTitleLayout,
				CreateRow (-5, DefRemainingTitle, DefRemainingText),
				CreateRow (-5, DefDistRemainingTitle, DefDistRemainingText));
			FuelLevelsLayout = CreateColumn (
				new LineSeparator (),
				FuelLevelsTitleLayout,
				CreateColumn (
					CreateRow (-5, FuelRemainingTitle, FuelRemainingText),
					CreateRow (-5, DistanceRemainingTitle, DistanceRemainingText)),
				DefRemainingLayout);
			FuelLevelsLayout.IsVisible = false;

			// non engine fuel
			NonEngineFuelUsedLayout = CreateColumn (
				new LineSeparator (),
				CreateColumn (
					NonEngineFuelUsedTitle,
					CreateRow (0, NonEngineFuelUsedDataText, NonEngineFuelUsedEntry, NonEngineFuelUsedTotalEntry, NonEngineFuelUsedDataTotal)));
			NonEngineFuelUsedLayout.Padding = new Thickness (0, 5, 0, 0);
			NonEngineFuelUsedLayout.IsVisible = false;

			// partial fuel fill
			PartialFuelFilledLayout = CreateColumn (
				new LineSeparator (),
				CreateRow (0, PartialFuelFilledDataText, PartialFuelFilledEntry, PartialFuelFilledButton, PartialFuelFilledFiller));
			PartialFuelFilledLayout.IsVisible = false;

			// previous trips
			PreviousTripsLayout = CreateColumn (
				new LineSeparator (),
				CreateTitleRow (TripsListTitle),
				new StackLayout {
					Orientation = StackOrientation.Vertical,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					Children = { TripsListView }
				});
			PreviousTripsLayout.IsVisible = false;

			// Clipping keeps the scrolling content from drawing over the fixed button bar below
			// it.
			TripScrollView = new ScrollView {
				Orientation = ScrollOrientation.Vertical,
				VerticalOptions = LayoutOptions.FillAndExpand,
				IsClippedToBounds = true,
				Content = CreateColumn (
					new LineSeparator (),
					CreateTitleRow (TripTitle),
					TripInfoLayout,
					CurrentTripLayout,
					LifeToDateLayout,
					FuelLevelsLayout,
					NonEngineFuelUsedLayout,
					PartialFuelFilledLayout,
					PreviousTripsLayout)
			};

			var scrollLayout = new StackLayout {
				Orientation = StackOrientation.Vertical,
				VerticalOptions = LayoutOptions.StartAndExpand,
				Padding = new Thickness (5, 5, 5, 0),
				Children = { TripScrollView }
			};

			var buttonLayout = new StackLayout {
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				Children = { StartButton, EmailButton, DeleteButton, SideTripButton, FillUpButton }
			};

			var bottomLayout = new StackLayout {
				Orientation = StackOrientation.Vertical,
				VerticalOptions = LayoutOptions.EndAndExpand,
				Children = { new LineSeparator (), buttonLayout, NavLayout }
			};

			Content = new StackLayout {
				Orientation = StackOrientation.Vertical,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Children = { scrollLayout, bottomLayout }
			};
		}

		/// <summary>
		/// The padding sets only the top margin. Most rows pass -5 to pull up against the row
		/// above.
		/// </summary>
		static StackLayout CreateRow (double topPadding, params View[] views)
		{
			var row = new StackLayout {
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Padding = new Thickness (0, topPadding, 0, 0)
			};
			foreach (var view in views)
				row.Children.Add (view);
			return row;
		}

		static StackLayout CreateColumn (params View[] views)
		{
			var column = new StackLayout {
				Orientation = StackOrientation.Vertical,
				VerticalOptions = LayoutOptions.FillAndExpand
			};
			foreach (var view in views)
				column.Children.Add (view);
			return column;
		}

		static StackLayout CreateTitleRow (View title)
		{
			return new StackLayout {
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.Center,
				Children = { title }
			};
		}

		/// <summary>
		/// The number of taps sets whether the handler fires on a single tap (checkbox rows) or a
		/// double tap (location rows).
		/// </summary>
		static void AddTap (View view, int taps, EventHandler tapped)
		{
			var tap = new TapGestureRecognizer { NumberOfTapsRequired = taps };
			tap.Tapped += tapped;
			view.GestureRecognizers.Add (tap);
		}

		void ProcessHeaderLayout(TripRecord trip)
		{
			DateTime d = trip.StartTime.ToLocalTime ();
			var locale = Utilities.TimeZone;
			// The start time is shown in local time with invariant month and day names, followed
			// by the time zone text from Utilities.
			TripStartDateText.Text = d.ToString("ddd MMM d, yyyy HH:mm", CultureInfo.InvariantCulture) + " " + locale;
			TripEndDateText.Text = "N/A";
			TripDistanceText.Text = "N/A";
			TripDurationText.Text = "N/A";
			if (trip.IsComplete)
			{
				DateTime e = trip.EndTime.ToLocalTime ();
				TripEndDateText.Text = e.ToString ("ddd MMM d, yyyy HH:mm", CultureInfo.InvariantCulture) + " " + locale;
				ODO odo = new ODO (FennoVanApp.settings.DistanceUnits);
				double miles = trip.Distance;
				odo.value = miles;
				TripDistanceText.Text = odo.ToString() + " " + odo.UnitsAbbreviated;
				// The text was set to "N/A" just above, so this branch always runs when the trip
				// is complete.
				if (TripDurationText.Text == "N/A")
				{
					TimeSpan tripDuration = trip.EndTime - trip.StartTime;
					int hours = (int)Math.Floor (tripDuration.TotalHours);
					// Rounds the leftover seconds to the nearest minute: 29 s adds nothing, 30 s
					// or more adds one. Example: 2h 59m 45s gives mins 59 + (75/60) floored to 60,
					// which the next check turns into 3h00m.
					int mins = (int)Math.Floor (tripDuration.Minutes + ((tripDuration.Seconds + 30.0) / 60.0));
					// Rounding can push minutes to exactly 60, so the extra minute moves into the
					// hour to keep mins in 0..59.
					if (mins >= 60)
					{
						hours++;
						mins -= 60;
					}
					// Minutes are zero-padded to two digits, so 1 hour 5 minutes shows as "1h05m".
					string s = hours.ToString () + "h" + (mins < 10 ? "0" : "") + mins.ToString () + "m";
					TripDurationText.Text = s;
					// The rounded hours and minutes are written back to the trip, and the DEF and
					// fuel figures in ProcessBodyLayout pass these fields into GetTripDistance.
					trip.DurationHours = hours;
					trip.DurationMinutes = mins;
				}
			}

			// An unfinished "Engine Time" trip keeps its fixed name, and the name entry is locked
			// so it cannot be renamed.
			if (trip.name == "Engine Time" && trip.IsComplete == false)
			{
				TripNameTitle.Text = "Name:";
				TripNameEntry.Text = "Engine Time";
				TripNameEntry.IsEnabled = false;
				AutoEmailLayout.IsVisible = false;
			}
			else
			{
				TripNameTitle.Text = "Trip Name:";
				TripNameEntry.Text = trip.name;
				TripNameEntry.IsEnabled = true;
				if(!trip.IsComplete)
				{
					AutoEmailLayout.IsVisible = false;
				}
			}

            TripVehicleNoText.Text = trip.Vehicle.Name;
			// The truck-number rows appear only when a start or stop truck number was recorded; a
			// zero in both counts as none.
			if(trip.StartTruckNo != 0 || trip.StopTruckNo != 0)
			{
				TruckNoEntryLayout.IsVisible = true;
				TripTruckNoLayout.IsVisible = true;
				TruckNoEntry.Text = trip.StartTruckNo.ToString();
			}
			else
			{
				TruckNoEntryLayout.IsVisible = false;
				TripTruckNoLayout.IsVisible = false;
				TruckNoEntry.Text = "";
			}
			if(trip.StartNotes != "")
				StartNotesEditor.Text = trip.StartNotes;
			else
				StartNotesEditor.Text = "";
			// With no start location the entry is cleared and disabled, so there is nothing to
			// double-tap and edit.
			if (trip.StartLocation != "")
				StartLocationEntry.Text = trip.StartLocation;
			else
			{
				StartLocationEntry.Text = "";
				StartLocationTitle.IsEnabled = false;
				StartLocationEntry.IsEnabled = false;
			}

			// Notes from a finished trip take precedence over the start notes; the notes row is
			// hidden only when both are empty.
			if (trip.IsComplete && trip.Notes.Length > 0)
			{
				TripNotesEditor.Text = trip.Notes;
				TripNotesLayout.IsVisible = true;
			}
			else if (trip.StartNotes != "")
			{
				TripNotesEditor.Text = trip.StartNotes;
				TripNotesLayout.IsVisible = true;
			}
			else
			{
				TripNotesLayout.IsVisible = false;
			}
		}

		/// <summary>
		/// This is async void, so callers do not wait for it. The labels fill in after the stats
		/// are set up and the engine serial lookup finishes, and exceptions thrown after the first
		/// await are not seen by the caller.
		/// </summary>
		private async void ProcessBodyLayout(TripRecord trip)
		{
			var settings = FennoVanApp.settings;

			if (trip.IsComplete && trip.EndLocation != "")
			{
				TripToEntry.Text = trip.EndLocation;
				TripToEntry.IsEnabled = true;
				TripToTitle.Text = "To:";
				TripEndDateTitle.Text = "Trip End:";
			}
			else
			{
				TripToEntry.Text = "";
				TripToEntry.IsEnabled = false;
				TripToTitle.Text = "To:";
				TripToEntry.Placeholder = "Click on the green button above";
			}

			TripStartOdometerText.Text = ((ODO)trip.StartOdometer).ToString() + " " + ((ODO)trip.StartOdometer).UnitsAbbreviated;
			TripEndOdometerTitle.Text = "Trip End Odometer:";

			if (trip.IsComplete)
			{
				TripEndOdometerText.Text = ((ODO)trip.EndOdometer).ToString() + " " + ((ODO)trip.EndOdometer).UnitsAbbreviated;
				if (trip.StartLocation != "")
				{
					TripFromTitle.Text = "From:";
					TripFromEntry.Text = trip.StartLocation;
				}
				else if (trip.AutoStartString != "")
				{
					TripFromEntry.Text = ((ODO)trip.StartOdometer).ToString() + " " + ((ODO)trip.StartOdometer).UnitsAbbreviated;
					TripFromTitle.Text = "Start Odometer:";
					TripEndOdometerTitle.Text = "End Odometer:";
				}
				else
				{
					TripFromTitle.IsVisible = false;
					TripFromEntry.IsVisible = false;
				}
			}
			else
			{
				TripEndOdometerText.Text = "N/A";
			}

			if (trip.IsComplete)
			{
				CurrentLocationEntry.IsVisible =false;
				CurrentLocationTitle.IsVisible = false;
				CurrentLocationLayout.IsVisible = false;
				if (trip.StopLocation.Length > 0)
				{
					TripToEntry.Text = trip.StopLocation;
				}
				else if (trip.AutoStopString != "")
				{
					TripToTitle.Text = "End Odometer:";
					TripToEntry.Text = ((ODO)trip.EndOdometer).ToString() + " " + ((ODO)trip.EndOdometer).UnitsAbbreviated;
				}
			}
			else
			{
				CurrentLocationEntry.IsVisible = true;
				CurrentLocationTitle.IsVisible = true;
				CurrentLocationLayout.IsVisible = true;
			}

			// Every trip figure is reset first, so nothing from a previously shown trip remains
			// when a branch below leaves a field alone.
			TripTotalHoursText.Text = "N/A";
			TripIdleHoursText.Text = "N/A";
			TripFuelUsedText.Text = "N/A";
			TripIdleFuelUsedText.Text = "N/A";
			TripDefUsedText.Text = "N/A";
			TripDefUsedLayout.IsVisible = false;
			// A complete trip that no branch below fills in keeps "Incomplete Trip Data" rather
			// than "N/A".
			TripFuelEconomyText.Text = trip.IsComplete ? "Incomplete Trip Data" : "N/A";
			TripDriveEconomyText.Text = trip.IsComplete ? "Incomplete Trip Data" : "N/A";
			AvgFuelEconomyText.Text = trip.IsComplete ? "Incomplete Trip Data" : "N/A";
			TripDefEconomyText.Text = trip.IsComplete ? "Incomplete Trip Data" : "N/A";
			CurrentLocationLayout.IsVisible = false;
			var e = await FennoVanApp.settings.GetDisplayEngineSerialNumber();
			var e3 = FennoVanApp.settings.GetDisplayEng3SerialNumber();
			var tractorVin = FennoVanApp.settings.GetDefaultTractorVIN();
			bool decelExists = false;
			// decelExists is true only when the trip carries a Decel entry and the refreshed decel
			// list has a non-null item under its key.
			if(trip.Decel != null)
			{
				var decels = BFStats.UpdateDecelList();
				if(decels[trip.Decel.LplddValue] != null)
					decelExists = true;
			}
			// Polls every 50 ms until the stats are set up, so SetupVINs and the record list below
			// only read initialised data. If IsSetup never becomes true this waits forever.
			while (!settings.stats.IsSetup)
				await Task.Delay(50);
			BFStats.SetupVINs();
			// Live figures are calculated only for an unfinished trip on the default tractor. Any
			// other trip keeps the stored values set above.
			if (tractorVin == trip.Vehicle.VIN && trip.IsComplete == false)
			{
				// The newest records are listed first. Element 0 of the original order is also
				// inserted at the top, so that record appears twice. PreviousTrips[0] throws when
				// Records is empty.
				var PreviousTrips = settings.stats.Records.ToList();
				var ReversedTrips = PreviousTrips.AsEnumerable().Reverse().ToList();
				ReversedTrips.Insert(0, PreviousTrips[0]);
				TripsListView.ItemsSource = ReversedTrips;
				var AltODO = trip.AltOdometer.Value;
				// Of the two odometer sources, the one with the later timestamp is used as the
				// current reading.
				var ODONow = DateTime.Compare(trip.AltOdometer.time, trip.Odometer.time) > 0 ? trip.AltOdometer : trip.Odometer;

				var normODO = new TimeDistance(ODONow.time, ODONow.value);
				var altODO = new TimeDistance(AltODO.time, AltODO.value);

				normODO.Normalize();
				altODO.Normalize();

				CurrentLocationEntry.Text = "N/A";
				OdometerText.Text = ((ODO)ODONow.value).ToString() + " " + ((ODO)ODONow.value).UnitsAbbreviated;
				TripEndDateText.Text = ODONow.time.ToLocalTime().ToString();
				TripToEntry.Text = "";
				TripDistanceText.Text = ((ODO)(ODONow.value - trip.StartOdometer.value)).ToString() + " " + ((ODO)trip.StartOdometer.value).UnitsAbbreviated;
				if (trip.StartLocation != "")
				{
					TripFromTitle.Text = "From:";
					TripFromEntry.Text = trip.StartLocation;
				}
				else if (trip.AutoStartString != "")
				{
					TripFromEntry.Text = ((ODO)trip.StartOdometer).ToString() + " " + ((ODO)trip.StartOdometer).UnitsAbbreviated + " " + trip.StartOdometer.time.ToLocalTime().ToString(" HH:mm");
					TripFromTitle.Text = "Start Odometer:";
					TripToTitle.Text = "End Odometer:";
				}
				else
				{
					TripFromTitle.IsVisible = false;
					TripFromEntry.IsVisible = false;
				}
				// When the normalised start is not below the current value, the distance is taken
				// as value plus (start minus trip start). Example: start 1000, value 40, trip
				// start 990 gives 40 + 10 = 50.
				double altDist;
				if(altODO.start < altODO.value)
					altDist = altODO.value - trip.StartOdometer.value;
				else
				{
					altDist = altODO.value + (altODO.start - trip.StartOdometer.value);
				}
				double normDist;
				if (normODO.start < normODO.value)
					normDist = normODO.value - trip.StartOdometer.value;
				else
				{
					normDist = normODO.value + (normODO.start - trip.StartOdometer.value);
				}
				// The larger of the two odometer-based distances is shown as the trip distance.
				var distance = altDist >= normDist ? altDist : normDist;
				TripDistanceText.Text = BFUtility.GetDistMilesText(distance);
				// The duration is measured against the current clock because the trip has no end
				// time yet. It uses the same rounding as ProcessHeaderLayout.
				TimeSpan duration = DateTime.Now.ToLocalTime() - trip.StartTime.ToLocalTime();
				int hours = (int)Math.Floor(duration.TotalHours);
				int mins = (int)Math.Floor(duration.Minutes + ((duration.Seconds + 30.0) / 60.0));
				if (mins >= 60)
				{
					hours++;
					mins -= 60;
				}
				string durationString = hours.ToString() + "h" + (mins < 10 ? "0" : "") + mins.ToString() + "m";
				TripDurationText.Text = durationString;
				trip.DurationHours = hours;
				trip.DurationMinutes = mins;

				TripIdleHoursText.Text = "N/A";
				double def_in_gallons = 0;
				// DEF used is shown only when DEF levels are kept and a current deceleration
				// record exists for this trip. The same condition is checked again below to
				// compute economy.
				if (FennoVanApp.settings.KeepDEFLevels && decelExists && settings.stats.UseNewDecelAlt && settings.stats.CurrentDeceleration != null)
				{
					settings.stats.CurrentDeceleration.SaveDecelData();
					def_in_gallons = BFUtility.GetVolume(VolumeType.DEF, trip.DEFUsed.value, BFUtility.LPLD_PER_D_LPH).GetAmount(VolumeUnits.Gallons);
					TripDefUsedText.Text = ((Volume)trip.DEFUsed).ToString() + " " + ((Volume)trip.DEFUsed).UnitsAbbreviated;
					TripDefUsedLayout.IsVisible = true;
				}
				if (trip.NonEngineFuel != null)
				{
					var non_engine_fuel = ((Volume)trip.NonEngineFuel).GetAmount(VolumeUnits.USGallons);
					TripFuelUsedText.Text = BFUtility.GetFuelUsageGalText(non_engine_fuel);
				}

				if (tractorVin == trip.Vehicle.VIN)
				{
					if (FennoVanApp.settings.KeepDEFLevels && decelExists && settings.stats.UseNewDecelAlt && settings.stats.CurrentDeceleration != null)
					{
						TripFuelEconomyText.Text = "Incomplete Trip Data";
						// With no DEF used, the sentinel 99999999 stands in for an infinite value,
						// which the next check shows as "∞ or N/A". Example: 300 mi with 2 gal and
						// a factor of 50 gives 300 / 100 = 3.00.
						var def_in_miles = def_in_gallons == 0 ? 99999999 : (double)(distance / (def_in_gallons * FennoVanApp.settings.DefMilesPerGallon));
						if (def_in_miles >= 99999999)
						{
							TripDefEconomyText.Text = "∞ or N/A";
							AvgFuelEconomyText.Text = "N/A";
						}
						else if (def_in_miles <= BFUtility.MilesPerGallonDiesel)
						{
							TripDefEconomyText.Text = def_in_miles.ToString("0.00") + " mpg ...burning DEF better than diesel!";
							if (FennoVanApp.settings.ShowDefTestingScreens)
								UserDialogs.Instance.Toast(TripDefEconomyText.Text, new TimeSpan(0, 0, 5));
						}
						else
						{
							TripDefEconomyText.Text = def_in_miles.ToString("0.00") + " mpg";
						}
						// Fuel is estimated from the deceleration trip distance only when no
						// non-engine fuel value was shown earlier.
						if (TripFuelUsedText.Text == "N/A")
						{
							var fuel_in_gallons = settings.stats.CurrentDeceleration.GetTripDistance(trip.Distance, trip.DurationHours, trip.DurationMinutes) / FennoVanApp.settings.DecelMilesPerGallon;
							TripFuelUsedText.Text = ((Volume)fuel_in_gallons).ToString() + " gal";
						}
						// The current deceleration is cleared after one use, so showing the page
						// again goes to "No DEF Data" until a new one is set.
						settings.stats.CurrentDeceleration = null;
					}
					else
					{
						TripDefEconomyText.Text = "No DEF Data";
					}
				}
			}
			else
			{
				TripIdleHoursText.Text = "N/A";

				CurrentLocationLayout.IsVisible = false;

				if (decelExists && settings.stats.UseNewDecelAlt && settings.stats.CurrentDeceleration != null)
				{
					settings.stats.CurrentDeceleration.SaveDecelData();
					var def_in_gallons = BFUtility.GetVolume(VolumeType.DEF, trip.DEFUsed.value, BFUtility.LPLD_PER_D_LPH).GetAmount(VolumeUnits.Gallons);
					TripDefUsedText.Text = ((Volume)trip.DEFUsed).ToString() + " " + ((Volume)trip.DEFUsed).UnitsAbbreviated;
					TripDefUsedLayout.IsVisible = true;

					// trip.NonEngineFuel is cast here without the null check used in the branch
					// above.
					var no_engine_fuel_in_gallons = ((Volume)trip.NonEngineFuel).GetAmount(VolumeUnits.USGallons);
					TripFuelUsedText.Text = BFUtility.GetFuelUsageGalText(no_engine_fuel_in_gallons);
					TripFuelEconomyText.Text = "Incomplete Trip Data";
					TripDriveEconomyText.Text = "Incomplete Trip Data";
					AvgFuelEconomyText.Text = "Incomplete Trip Data";
					// Unlike the live branch, the distance comes from the deceleration record and
					// the stored rounded duration, not from the odometers.
					var def_in_miles = def_in_gallons == 0 ? 99999999 : (double)(settings.stats.CurrentDeceleration.GetTripDistance(trip.Distance, trip.DurationHours, trip.DurationMinutes) / (def_in_gallons * FennoVanApp.settings.DefMilesPerGallon));
					if (def_in_miles >= 99999999)
					{
						TripDefEconomyText.Text = "∞ or N/A";
						AvgFuelEconomyText.Text = "N/A";
					}
					else if (def_in_miles <= BFUtility.MilesPerGallonDiesel)
					{
						TripDefEconomyText.Text = def_in_miles.ToString("0.00") + " mpg ...burning DEF better than diesel!";
						if (FennoVanApp.settings.ShowDefTestingScreens)
							UserDialogs.Instance.Toast(TripDefEconomyText.Text, new TimeSpan(0, 0, 5));
					}
					else
					{
						TripDefEconomyText.Text = def_in_miles.ToString("0.00") + " mpg";
					}
					settings.stats.CurrentDeceleration = null;
				}
				else
				{
					TripDefEconomyText.Text = "No DEF Data";
				}
			}
		}

		void Trips_Clicked(System.Object sender, Xamarin.Forms.ItemTappedEventArgs e)
		{
			if (PreviousTripsLayout.IsVisible)
			{
				// The record comes from SelectedItem rather than from the tapped item in e.
				DateTime time = ((TripRecord)TripsListView.SelectedItem).StartTime;
				FennoVanApp.settings.tripLogSelection = ((TripRecord)TripsListView.SelectedItem).StartTime.Ticks;
				TripRecord newTrip =  BFStats.LoadConfigTrip (time);
				// A record that failed to load is logged and then passed on as null, and the
				// layout methods dereference it.
				if(newTrip == null)
					BFUtility.WriteLog("Bad Trip Record!");
				FennoVanApp.settings.CurrentDisplayTrip = newTrip;
				ProcessHeaderLayout (newTrip);
				ProcessBodyLayout (newTrip);
			}
			// After any tap the list and the navigation bar are hidden, so the page shows only the
			// chosen trip until it is rebuilt.
			PreviousTripsLayout.IsVisible = false;
			NavLayout.IsVisible = false;
			TripNameEntry.Unfocus ();
			UpdateStartButtonVisibility();
		}

		void AutoEmail_Checked(System.Object sender, System.EventArgs e)
		{
			TripRecord trip = (TripRecord)FennoVanApp.settings.CurrentDisplayTrip;
			if (trip != null)
			{
				string header = "";
				header = "Raw Data (" + trip.Vehicle.Name + ") for " + trip.CreatedDate.ToLocalTime() + " " + BFFile.AppNameVer;
				// The BLE API from Utilities is preferred, with the app-wide one as the fallback.
				// Without either, no email can be built.
				BLEAPI api = Utilities.GetBLEAPI();
				if (api == null)
					api = FennoVanApp.Api;
				if (api == null)
				{
					// The alert is not awaited, and the method returns at once.
					UserDialogs.Instance.AlertAsync("Please try to do this again on the Main Screen!", "Oh Oh!", "OK");
					return;
				}

				trip.CreateEmailMessage(header, api);
			}
		}

		void DeleteTrip_Checked(System.Object sender, System.EventArgs e)
		{
			Device.BeginInvokeOnMainThread(async () =>
			{				
				// The trip to delete is the list selection, not CurrentDisplayTrip.
				TripRecord trip = (TripRecord)TripsListView.SelectedItem;
				// For an engine-time trip, SendPanicTrip(false) runs before the confirmation
				// dialog, so it happens even if the user cancels.
				if (trip.IsEngineTime)
					trip.SendPanicTrip(false);
				string trip_info = trip.ToString();
				bool confirm = await UserDialogs.Instance.ConfirmAsync("Do you really want to delete this?\n\n" + trip_info, "Delete Trip Record", "Delete", "Cancel");
				if (!confirm)
				{
					return;
				}
				FennoVanApp.settings.tripLogSelection = ((TripRecord)TripsListView.SelectedItem).StartTime.Ticks;
				// The trip in progress is cleared through the settings instead of being deleted
				// from stored records. Matching is done by start-time ticks.
				if (FennoVanApp.settings.tripLogSelection == FennoVanApp.settings.CurrentTrip.StartTime.Ticks)
				{
					FennoVanApp.settings.ClearCurrentTrip(false);
				}
				else
				{
					BFStats.DeleteTrip(FennoVanApp.settings.tripLogSelection);
				}
			});
		}

		void EmailButton_Clicked(System.Object sender, System.EventArgs e)
		{
			TripRecord trip = FennoVanApp.settings.CurrentDisplayTrip;
			if (trip != null)
			{
				string header = "";
				header = "Raw Data (" + trip.Vehicle.Name + ") for " + trip.CreatedDate.ToLocalTime() + " " + BFFile.AppNameVer;
				BLEAPI api = Utilities.GetBLEAPI();
				if (api == null)
					api = FennoVanApp.Api;
				if (api == null)
				{
					UserDialogs.Instance.AlertAsync("This trip data is sent to your device's email account automatically when the trip is completed!", "Don't Panic!", "OK");
					return;
				}

				trip.CreateEmailMessage(header, api);
			}
		}

		void StartButton_Clicked(System.Object sender, System.EventArgs e)
		{
			// "N/A" in the end-date text marks a running trip. In that case the button offers to
			// stop it; otherwise it offers to continue.
			if (TripEndDateText.Text == "N/A")
			{
				StylizedAlertDialog sad = StylizedAlertDialog.CreateInstance(CrossCurrentActivity.Current.Activity);
				sad.SetTitle("Stop this trip and finish all records?");
				sad.SetPositiveButton("Yes", new System.EventHandler((o, ev) => {
					StopCurrentTrip();
				}));
				sad.SetNegativeButton("No", new System.EventHandler((o, ev) => {}));
				sad.Show();
			}
			else
			{
				StylizedAlertDialog sad = StylizedAlertDialog.CreateInstance(CrossCurrentActivity.Current.Activity);
				sad.SetTitle("Continue this trip and edit all records?");
				sad.SetPositiveButton("Yes", new System.EventHandler((o, ev) => {
					UpdateStartButtonVisibility();
				}));
				sad.SetNegativeButton("No", new System.EventHandler((o, ev) => {}));
				sad.Show();
			}
		}

		/// <summary>
		/// Records a partial fill as an extra engine record of type 2 at the trip's start odometer.
		/// The entered amount is stored as "PF" plus the text and also added to the trip notes.
		/// </summary>
		void StopPartialFuelet()
		{
			// originalValue is the start odometer reading. FillUpButton_Clicked rejects 0 here,
			// meaning no reading yet.
			var CurrentRecord = TripEngineRecord.CreateInstance(FennoVanApp.settings.CurrentTrip.StartOdometer.originalValue, 0.0);
			CurrentRecord.PartialFuelFillType = 2;
			string time = "PF" + PartialFuelFilledEntry.Text;
			CurrentRecord.StartNotes = time;
            FennoVanApp.settings.CurrentTrip.ExtraRecords.Add(CurrentRecord);
            string trip_file_name = FennoVanApp.settings.CurrentTrip.GetTripName();
			FennoVanApp.settings.CurrentTrip.AddNotes(time);
            // The last odometer record is reset to the trip start, so later readings are measured
            // from there.
            BFStats.SetLastOdometerRecord(FennoVanApp.settings.CurrentTrip.StartOdometer);
            ProcessHeaderLayout(FennoVanApp.settings.CurrentTrip);
			PartialFuelFilledLayout.IsVisible = false;
		}

		void FillUpButton_Clicked(System.Object sender, System.EventArgs e)
		{
			var TripStart = FennoVanApp.settings.CurrentTrip.StartOdometer;
			// The first press shows the entry form. A second press, with the form showing, records
			// the fill.
			if (!PartialFuelFilledLayout.IsVisible)
			{
				if(TripStart.originalValue == 0)
				{
					StylizedAlertDialog sad = StylizedAlertDialog.CreateInstance(CrossCurrentActivity.Current.Activity);
					sad.SetTitle("Warning");
					sad.SetMessage("It has not been long enough since the trip started!\n\nPlease try again in a few minutes.");
					sad.SetPositiveButton("OK", new System.EventHandler((o, ev) => { }));
					sad.Show();
				}
				else
				{
					StartLocationTitle.IsEnabled = false;
					StartLocationEntry.IsEnabled = false;
					NonEngineFuelUsedLayout.IsVisible = false;
					TripNotesLayout.IsVisible = false;
					PartialFuelFilledLayout.IsVisible = true;
					PartialFuelFilledEntry.Focus();
					TripEndOdometerTitle.Text = "End Odometer:";
					TripEndOdometerText.Text = "Pre-filled Trips not used for M2 EPA";
					TripVINLayout.IsVisible = false;
				}
			}
			else
			{
				var TripStart1Non = FennoVanApp.settings.CurrentTrip.NonEngineFuel;
				// An amount typed before the trip has any non-engine fuel value is refused with
				// the same too-soon warning.
				if(TripStart1Non == null && PartialFuelFilledEntry.Text != "")
				{
					StylizedAlertDialog sad = StylizedAlertDialog.CreateInstance(CrossCurrentActivity.Current.Activity);
					sad.SetTitle("Warning");
					sad.SetMessage("It has not been long enough since the trip started!\n\nPlease try again in a few minutes.");
					sad.SetPositiveButton("OK", new System.EventHandler((o, ev) => { }));
					sad.Show();
					return;
				}
				var MD1 = FennoVanApp.settings.MinimumDistance;
				var MT1 = FennoVanApp.settings.MinimumTime;
				var R1 = new ODO(FennoVanApp.settings.DistanceUnits);
				// The fixed 0.32426 and the minimum distance and time settings give the distance
				// quoted in the warning.
				R1.value = BFUtility.LPLD_TO_MPG(0.32426, MD1, MT1).Miles;
				double G1 = BFUtility.MinFuelFillGal;
				if (PartialFuelFilledEntry.Text != "" && Convert.ToDouble(PartialFuelFilledEntry.Text) < G1)
				{
					string W1 = "Warning the Minimum Partial Fuel Filled is ";
					W1 += R1.ToString() + " " + R1.UnitsAbbreviated + "\n\nNow 20 mpg is default , Min Dist = ";
					W1 += R1.ToString() + " " + R1.UnitsAbbreviated + "\n\nAnd Min Trip Time = 10 mins in Notes.";
					StylizedAlertDialog sad = StylizedAlertDialog.CreateInstance(CrossCurrentActivity.Current.Activity);
					sad.SetTitle("Warning");
					sad.SetMessage(W1);
					sad.SetPositiveButton("OK", new System.EventHandler((o, ev) => { }));
					sad.Show();
				}
				// After recording, the end, distance and duration rows are hidden because they no
				// longer describe the live trip.
				StopPartialFuelet();
				TripNotesLayout.IsVisible = false;
				PartialFuelFilledLayout.IsVisible = false;
				TripFromTitle.IsVisible = false;
				TripFromEntry.IsVisible = false;
				TripToTitle.IsVisible = false;
				TripToEntry.IsVisible = false;
				TripEndOdometerTitle.IsVisible = false;
				TripEndOdometerText.IsVisible = false;
				TripEndDateTitle.IsVisible = false;
				TripEndDateText.IsVisible = false;
				TripDistanceText.IsVisible = false;
				TripDurationText.IsVisible = false;
				TripVINLayout.IsVisible = false;
			}
		}

		void IgnoreOdometer_Checked(System.Object sender, System.EventArgs e)
		{
			TripRecord trip = (TripRecord)FennoVanApp.settings.CurrentDisplayTrip;
			if (trip != null)
			{
				// Flips the flag on the displayed trip; the row colour shows the new state.
				FennoVanApp.settings.CurrentDisplayTrip.IgnoreOdometer = !FennoVanApp.settings.CurrentDisplayTrip.IgnoreOdometer;
				if (FennoVanApp.settings.CurrentDisplayTrip.IgnoreOdometer)
				{
					IgnoreOdometerLayout.BackgroundColor = Color.FromHex("#8790e2");
				}
				else
				{
					IgnoreOdometerLayout.BackgroundColor = Color.FromHex("#F2F2F2");
				}
			}
		}

		void IgnoreLocation_Checked(System.Object sender, System.EventArgs e)
		{
			TripRecord trip = (TripRecord)FennoVanApp.settings.CurrentDisplayTrip;
			if (trip != null)
			{
				FennoVanApp.settings.CurrentDisplayTrip.IgnoreLocation = !FennoVanApp.settings.CurrentDisplayTrip.IgnoreLocation;
				if (FennoVanApp.settings.CurrentDisplayTrip.IgnoreLocation)
				{
					IgnoreLocationLayout.BackgroundColor = Color.FromHex("#8790e2");
				}
				else
				{
					IgnoreLocationLayout.BackgroundColor = Color.FromHex("#F2F2F2");
				}
			}
		}
	}
}
