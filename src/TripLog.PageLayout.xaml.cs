/*
 * Builds the whole trip page in code: the fields hold every label, entry, editor, button and
 * section layout, and InitializeComponent, called by the constructor, wires their events to the
 * page's handlers and assembles them. The sections are stacked inside one clipped scroll view, and
 * a bottom bar holding the action buttons and navigation bar sits under it. Every section below
 * the title, and every action button, starts hidden, so the page shows only its title until other
 * code sets IsVisible. CreateRow, CreateColumn and CreateTitleRow build the rows, and AddTap
 * attaches single-tap or double-tap handlers to them.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;

using Xamarin.Forms;

using Acr.UserDialogs;

using Xamarin.Forms.Xaml.Diagnostics;

namespace FennoVan
{  
	public partial class TripLog : AsyncBasePage
	{
		/// <summary>
		/// Root of the scrolling part of the page; it is built in InitializeComponent and holds
		/// every section in display order.
		/// </summary>
		ScrollView TripScrollView;

		/// <summary>
		/// These layouts are assigned in InitializeComponent rather than at declaration because
		/// each is built together with its children. TripInfoLayout.IsVisible is also read by
		/// StartNotesEditor_Completed to decide whether edited notes are kept.
		/// </summary>
		StackLayout TripInfoLayout, AutoEmailLayout, DeleteTripLayout, IgnoreOdometerLayout, IgnoreLocationLayout;
		StackLayout VINLayout, TruckNoEntryLayout, StartLocationLayout;
		StackLayout CurrentTripLayout, TripVINLayout, TripTruckNoLayout, TripNotesLayout, EndTripLayout;
		StackLayout CurrentLocationLayout, TripDefUsedLayout, TripDefEconomyLayout;
		StackLayout LifeToDateLayout, DefUsedLayout;
		StackLayout FuelLevelsLayout, FuelLevelsTitleLayout, DefRemainingLayout, DefLevelsTitleLayout;
		StackLayout NonEngineFuelUsedLayout, PartialFuelFilledLayout, PreviousTripsLayout;

		/// <summary>
		/// Labels are created at declaration so InitializeComponent can place them; none of their
		/// text is set in this code.
		/// </summary>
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

		/// <summary>
		/// Entries whose Focused, Unfocused and Completed events are wired to the page's handlers
		/// in InitializeComponent.
		/// </summary>
		DataEntry TripNameEntry = new DataEntry ();
		DataEntry TruckNoEntry = new DataEntry ();
		DataEntry StartLocationEntry = new DataEntry ();
		DataEntry TripFromEntry = new DataEntry ();
		DataEntry TripToEntry = new DataEntry ();
		DataEntry CurrentLocationEntry = new DataEntry ();
		DataEntry NonEngineFuelUsedEntry = new DataEntry ();
		DataEntry NonEngineFuelUsedTotalEntry = new DataEntry ();
		DataEntry PartialFuelFilledEntry = new DataEntry ();

		/// <summary>
		/// Two note editors, one in the trip info section and one in the current trip section;
		/// StartNotesEditor_Completed writes the same trimmed notes into both.
		/// </summary>
		DataEdit StartNotesEditor = new DataEdit ();
		DataEdit TripNotesEditor = new DataEdit ();

		DataLabel NonEngineFuelUsedDataText = new DataLabel ();
		DataLabel NonEngineFuelUsedDataTotal = new DataLabel ();
		DataLabel PartialFuelFilledDataText = new DataLabel ();

		/// <summary>
		/// StartButton serves as both the start and the end button; StartButton_Clicked picks the
		/// action from TripEngine.IsStarted.
		/// </summary>
		AppButton PartialFuelFilledButton = new AppButton ();
		AppButton StartButton = new AppButton ();
		AppButton EmailButton = new AppButton ();
		AppButton DeleteButton = new AppButton ();
		AppButton SideTripButton = new AppButton ();
		AppButton FillUpButton = new AppButton ();

		ListView TripsListView = new ListView ();
		NavigationBar NavLayout = new NavigationBar ();

		/// <summary>
		/// Each *_Checked handler flips its box and copies the new state into the matching
		/// App.Settings trip flag.
		/// </summary>
		CheckBox AutoEmailCheckBox, DeleteTripCheckBox, IgnoreOdometerCheckBox, IgnoreLocationCheckBox;
		ListViewClass PreviousTripsList;

		// Truck readings and trip figures; -999 marks one that is not available.
		float Odometer = -999, TotalFuelUsed = -999, IdleFuelUsed = -999, TotalHours = -999, IdleHours = -999, DefUsed = -999;
		float AvgFuelEcon = -999, DefEconomy = -999, FuelRemaining = -999, DefRemaining = -999;
		float DistanceRemaining = -999, DefDistanceRemaining = -999;
		/// <summary>
		/// The trip duration is a long rather than a float, but it uses the same -999 marker for
		/// "not available".
		/// </summary>
		long TripDuration = -999;
		float TripDistance = -999, TripFuelUsed = -999, TripIdleFuelUsed = -999, TripDefUsed = -999, TripTotalHours = -999, TripIdleHours = -999;
		float TripFuelEconomy = -999, TripDriveEconomy = -999, TripDefEconomy = -999;
		/// <summary>
		/// Unlike the figures above, this one has no -999 marker and starts at 0.
		/// </summary>
		float PartialFuelFilled;

		/// <summary>
		/// Both trip names start empty rather than null.
		/// </summary>
		string SelectedTripName = "";
		string CurrentTripName = "";
		int SelectedTripIndex;
		/// <summary>
		/// IsEditingStartLocation and IsEditingEndLocation are set to true by the From and To
		/// entries' Focused handlers.
		/// </summary>
		bool IsSideTrip, ShowingPreviousTrip, IsEditingStartLocation, IsEditingEndLocation;
		// Which button set ShowButtons shows; ClearButtons turns them all off.
		bool IsShowButtons, IsStartButton, IsNewButton, IsCancelButton, IsEndButton;

		/// <summary>
		/// StartLocationTimer and StopLocationTimer run or halt it as the ignore-location setting
		/// changes. As a System.Threading.Timer, its callback runs on a thread-pool thread, not the
		/// UI thread.
		/// </summary>
		System.Threading.Timer LocationTimer;
		const string LocationToken = "#Location#";
		const string IgnoreTripLocationToken = "#IgnoreTripLocation#";

		/// <summary>
		/// Reads the setting on every access, so a changed interval is seen on the next read
		/// without caching it here.
		/// </summary>
		int LocationInterval { get { return App.Settings.Data.LocationInterval; } }

		/// <summary>
		/// The trip's places as the location entries show them, "City, ST" (see GetUserLocation).
		/// </summary>
		string TripStartLocation { get { return GetLocation (TripEngine.Data.StartCity, TripEngine.Data.StartState); } }
		string TripEndLocation { get { return GetLocation (TripEngine.Data.EndCity, TripEngine.Data.EndState); } }

		/// <summary>
		/// Only an empty string counts as missing. For example ("Austin", "TX") gives "Austin, TX",
		/// ("Austin", "") gives "Austin", and ("", "TX") gives "", so the state is dropped when the
		/// city is empty.
		/// </summary>
		static string GetLocation (string City, string State)
		{
			if (City == "" || State == "")
				return City;
			return City + ", " + State;
		}

		/// <summary>
		/// The page is built entirely by the InitializeComponent method defined below, not from
		/// markup.
		/// </summary>
		public TripLog ()
		{
			InitializeComponent ();
		}

		/// <summary>
		/// The handlers must be wired to the field instances created at declaration; the same
		/// instances are then placed into the layouts, so events fire from the views the user
		/// actually sees.
		/// </summary>
		void InitializeComponent ()
		{
			// The name is saved both on Completed and on losing focus, so tapping away without
			// pressing enter still commits it. The handler can therefore run twice for one edit.
			TripNameEntry.Unfocused += TripNameEntry_Completed;
			TripNameEntry.Completed += TripNameEntry_Completed;
			TruckNoEntry.Unfocused += TruckNoEntry_Completed;
			TruckNoEntry.Completed += TruckNoEntry_Completed;
			StartNotesEditor.Completed += StartNotesEditor_Completed;
			// Only the entries with Focused handlers (start, from, to and current location) track
			// that editing has begun.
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
			// The total entry only displays a value; the user types into NonEngineFuelUsedEntry
			// beside it.
			NonEngineFuelUsedTotalEntry.IsDisabled = true;

			PartialFuelFilledButton.Color = ButtonColors.Green;
			PartialFuelFilledButton.Clicked += PartialFuelFilledButton_Clicked;

			// Tapping a row of the previous trips list goes to Trips_Clicked.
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
			// Each checkbox row is created empty, and a single tap anywhere on it runs the
			// matching *_Checked handler, which toggles the box itself.
			AddTap (AutoEmailLayout, 1, AutoEmail_Checked);
			DeleteTripLayout = CreateColumn ();
			AddTap (DeleteTripLayout, 1, DeleteTrip_Checked);
			IgnoreOdometerLayout = CreateColumn ();
			AddTap (IgnoreOdometerLayout, 1, IgnoreOdometer_Checked);
			IgnoreLocationLayout = CreateColumn ();
			AddTap (IgnoreLocationLayout, 1, IgnoreLocation_Checked);
			// Wraps a single VIN row in its own vertical layout, so it can be shown or hidden as
			// one unit.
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
			// A double tap on the start location row opens the start location dialog through
			// StartLocation_DoubleClicked.
			AddTap (StartLocationLayout, 2, StartLocation_DoubleClicked);
			// The trip info section is ordered as the trip name, the four setting rows, the VIN,
			// the truck number, the notes and the start location.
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
			// While this section is hidden, StartNotesEditor_Completed returns early and the start
			// notes are not stored.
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
			// As with the start location row, a double tap opens the location dialog unless the
			// user already entered this place (see TripFrom_DoubleClicked and
			// TripTo_DoubleClicked).
			AddTap (tripFromLayout, 2, TripFrom_DoubleClicked);
			var tripToLayout = CreateRow (-5, TripToTitle, TripToEntry);
			AddTap (tripToLayout, 2, TripTo_DoubleClicked);
			// The end date, end location and end odometer are grouped in one column, so they can
			// be hidden together while a trip is still running.
			EndTripLayout = CreateColumn (
				new LineSeparator (),
				CreateRow (0, TripEndDateTitle, TripEndDateText),
				tripToLayout,
				CreateRow (-5, TripEndOdometerTitle, TripEndOdometerText));
			// A double tap here uses the end location's dialog mode, and it does nothing once the
			// user has entered the end location.
			CurrentLocationLayout = CreateRow (-5, CurrentLocationTitle, CurrentLocationEntry);
			AddTap (CurrentLocationLayout, 2, CurrentLocation_DoubleClicked);
			// The DEF rows get named layouts, unlike the other figure rows, so they can be shown
			// or hidden on their own.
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
			// The life-to-date totals start with a separator and a centred title. The odometer row
			// uses 0 top padding, and the rows after it use -5.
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
			// The DEF levels sit inside FuelLevelsLayout, so hiding the fuel section also hides
			// them, while DefRemainingLayout alone can still hide just the DEF part.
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
			// Replaces the padding CreateColumn left unset with a 5-unit top gap above this
			// section.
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

			// Padding of 5 on the left, top and right, but none at the bottom, so the scroll area
			// meets the bottom bar directly.
			var scrollLayout = new StackLayout {
				Orientation = StackOrientation.Vertical,
				VerticalOptions = LayoutOptions.StartAndExpand,
				Padding = new Thickness (5, 5, 5, 0),
				Children = { TripScrollView }
			};

			// Buttons appear in this order from left to right, and the whole row is centred.
			// Hidden buttons take no space, so the visible ones close up.
			var buttonLayout = new StackLayout {
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				Children = { StartButton, EmailButton, DeleteButton, SideTripButton, FillUpButton }
			};

			// EndAndExpand keeps the separator, buttons and navigation bar pinned at the bottom
			// while the scroll area above takes the rest of the height.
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
			// Thickness takes left, top, right and bottom, so only the top gap is set. A negative
			// value such as -5 pulls the row up by 5 units.
			var row = new StackLayout {
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Padding = new Thickness (0, topPadding, 0, 0)
			};
			// Views are added left to right in argument order; with no views, the result is an
			// empty row.
			foreach (var view in views)
				row.Children.Add (view);
			return row;
		}

		/// <summary>
		/// Stacks the views vertically in argument order. Called with no arguments, it returns an
		/// empty column, which is how the four checkbox rows are created.
		/// </summary>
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

		/// <summary>
		/// Centres one title view horizontally instead of stretching it like CreateRow does.
		/// </summary>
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
			// Each call adds a new recognizer, so calling it twice on the same view would run the
			// handler twice. For example, taps = 2 fires only on a double tap.
			var tap = new TapGestureRecognizer { NumberOfTapsRequired = taps };
			tap.Tapped += tapped;
			view.GestureRecognizers.Add (tap);
		}
	}
}
