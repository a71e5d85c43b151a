/*
 * Drives the trip page: it switches between a new trip, a running trip and a saved trip, copies
 * what the user typed into TripEngine.Data, and decides which action buttons appear. Start,
 * side-trip, end, cancel, email and delete actions each run their name and location checks, call
 * TripEngine, then rebuild the saved-trip list and the view. EditPage runs before the page moves
 * to another trip, so field edits are committed and saved while the old trip is still loaded.
 * Shared flags decide both the view and the buttons: IsStartButton, IsNewButton, IsCancelButton,
 * IsEndButton, ShowingPreviousTrip, SelectedTripName and CurrentTripName.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FennoVan
{
	public partial class TripLog : AsyncBasePage
	{
		//++++++++++++++++++++++ MEMBERS ++++++++++++++++++++++

		#region Process Functions

		private async Task ShowNewTrip()
		{
			// TripInfoLayout must be visible before TripNameEntry_Edit runs below, because that
			// method returns early while the layout is hidden.
			ShowNewTripPage();

			SetTripTitle();

			// No trip is running in this view, so there is no current trip name to compare against
			// in ShowButtons.
			CurrentTripName = "";

			// An empty name is left for TripNameEntry_Edit to fill through TripEngine.GetTripName.
			if (TripEngine.TripName != "") TripNameEntry.Text = TripEngine.TripName;

			// Passes the entry text to TripEngine.GetTripName and writes the resolved name back
			// into TripNameEntry.
			TripNameEntry_Edit();

			TripEngine.Data.VIN = App.Vehicle.VIN;

			// Set TripData.TruckNo
			if (TripEngine.Data.TruckNo == "")
			{
				// The trip's own truck number wins, then the settings value, then the engine unit
				// number with "NA" turned into empty. For example, an empty setting and a UnitNo
				// of "NA" leave TruckNo as "".
				if (App.Settings.Data.TruckNo == "")
				{
					TripEngine.Data.TruckNo = App.Vehicle.Engine.UnitNo;

					if (TripEngine.Data.TruckNo == "NA") TripEngine.Data.TruckNo = "";
				}
				else TripEngine.Data.TruckNo = App.Settings.Data.TruckNo;
			}

			// Fetches a GPS start address unless the user is typing one or GPS start is ignored,
			// then fills both start location fields.
			await ShowLocation();

			TripEngine.Data.NonEngineFuelUsed = App.Settings.Data.NonEngineFuelUsed;

			AutoEmailCheckBox.IsChecked = App.Settings.Data.TripAutoEmail;
			DeleteTripCheckBox.IsChecked = App.Settings.Data.TripDeleteTrip;
			IgnoreOdometerCheckBox.IsChecked = App.Settings.Data.TripIgnoreOdometer;

			// The global IgnoreLocation setting forces the per-trip flag on and disables its
			// checkbox below, so the trip cannot turn it off.
			if (App.Settings.Data.IgnoreLocation == true) App.Settings.Data.TripIgnoreLocation = true;

			IgnoreLocationCheckBox.IsChecked = App.Settings.Data.TripIgnoreLocation;
			IgnoreLocationCheckBox.IsEnabled = !App.Settings.Data.IgnoreLocation;

			RefreshUI(false);
		}

		private async Task ShowCurrentTrip()
		{
			IsSideTrip = TripEngine.Data.IsSideTrip;

			// The flag is cleared first and set again only for a started demo trip, so it never
			// carries over from an earlier trip.
			TripEngine.Demo_IsStarted = false;

			if (TripEngine.IsStarted)
			{
				if (TripEngine.Data.IsDemoTrip) TripEngine.Demo_IsStarted = true;
			}

			SetTripTitle();

			// CurrentTripName holds the running trip's name. ShowButtons compares it with
			// SelectedTripName to hide Cancel and End while another saved trip is shown.
			CurrentTripName = TripEngine.Data.Name;
			TripNameEntry.Text = CurrentTripName;

			await ShowLocation();

			TripNotesEditor.Text = TripEngine.Data.Notes;
			NonEngineFuelUsedTotalEntry.Text = TripEngine.Data.NonEngineFuelUsed.ToString();

			// A running trip shows the current-trip panel and the live location panel, but not the
			// trip info, the end summary or the level titles.
			TripInfoLayout.IsVisible = false;
			LifeToDateLayout.IsVisible = false;

			FuelLevelsTitleLayout.IsVisible = false;
			DefLevelsTitleLayout.IsVisible = false;

			EndTripLayout.IsVisible = false;

			CurrentTripLayout.IsVisible = true;
			CurrentLocationLayout.IsVisible = true;
		}

		private void ShowExistingTrip()
		{
			SetTripTitle();

			// The trip shown here is not running, so there is no current trip name.
			CurrentTripName = "";

			TripNotesEditor.Text = TripEngine.Data.Notes;
			NonEngineFuelUsedTotalEntry.Text = TripEngine.Data.NonEngineFuelUsed.ToString();

			TripInfoLayout.IsVisible = false;
			LifeToDateLayout.IsVisible = false;

			FuelLevelsTitleLayout.IsVisible = true;
			DefLevelsTitleLayout.IsVisible = true;

			EndTripLayout.IsVisible = true;

			CurrentTripLayout.IsVisible = true;
			// A finished trip has a fixed end location, so the live location panel is hidden.
			CurrentLocationLayout.IsVisible = false;
		}

		private void ShowNewTripPage()
		{
			CurrentTripLayout.IsVisible = false;

			TripInfoLayout.IsVisible = true;
			LifeToDateLayout.IsVisible = true;

			FuelLevelsTitleLayout.IsVisible = true;
			DefLevelsTitleLayout.IsVisible = true;
		}

		private void SetTripTitle()
		{
			// A running or selected trip shows its own name, in bold only while it is running.
			// Otherwise the generic new-trip title is shown in bold. The two other section titles
			// copy that weight.
			if (TripEngine.IsStarted == true || SelectedTripName != "")
			{
				TripTitle.Text = TripEngine.Data.Name;

				if (TripEngine.IsStarted == false) TripTitle.FontAttributes = FontAttributes.None;
				else TripTitle.FontAttributes = FontAttributes.Bold;
			}
			else
			{
				TripTitle.Text = Language.Base.Trip_NewTrip;
				TripTitle.FontAttributes = FontAttributes.Bold;
			}

			LifeToDateTitle.FontAttributes = TripTitle.FontAttributes;
			TripsListTitle.FontAttributes = TripTitle.FontAttributes;
		}

		private void InitializeTrip()
		{
			TripEngine.InitializeTrip();

			CurrentTripName = "";

			// -999 marks each trip figure as not yet measured. TripDistance is later passed to
			// TripEngine.IsValidTrip by ShowButtons.
			TripDuration = -999;
			TripDistance = -999;
			TripDefUsed = -999;
			TripFuelUsed = -999;
			TripIdleFuelUsed = -999;
			TripTotalHours = -999;
			TripIdleHours = -999;
			TripFuelEconomy = -999;
			TripDriveEconomy = -999;

			ClearButtons();
		}

		private async Task StartTrip()
		{
			await Controls.ScrollToTop(TripScrollView, false);

			// While a saved trip is on screen, the Start button acts as New: it resets to a fresh
			// trip and starts nothing.
			if (SelectedTripName != "")
			{
				await SetNewTrip();
				return;
			}

			// A name clash stops the start, and so does a declined location confirmation below.
			if (await CheckTripName() == false) return;

			// This can start the location timer before CheckStartLocation waits for a fix.
			await CheckIgnoreLocation();
			
			if (await CheckStartLocation() == false) return;

			// Reads the entry directly and trims it, whether or not TruckNoEntry_Edit has already
			// run.
			TripEngine.Data.TruckNo = TruckNoEntry.Text.Trim();
			
			SetTripTitle();

			await TripEngine.StartTrip();

			if (App.IsDemoMode == true) await UpdateUI();

			// The list is rebuilt so the new trip appears in it before the view is redrawn.
			ShowPreviousTrips();
			await ShowTrip();
		}

		private async Task StartSideTrip()
		{
			// The parent trip is saved first, because SetNewTrip resets TripEngine's trip data.
			await TripEngine.SaveTrip();

			// The side trip's name is the parent's name plus the home time in the format
			// "-STHHmm", where S and T are literal characters. For example, parent "Run1" at 14:05
			// gives "Run1-ST1405". ShowNewTrip copies a non-empty TripEngine.TripName into the
			// entry.
			TripEngine.TripName = TripEngine.Data.Name + Helper.GetHomeTime().ToString("-STHHmm");

			await SetNewTrip();

			// This is set after SetNewTrip, because SetNewTrip clears IsSideTrip.
			IsSideTrip = true;
			TripEngine.Data.IsSideTrip = IsSideTrip;

			await ShowButtons();

			await Controls.ScrollToTop(TripScrollView, false);
		}

		private async Task SetNewTrip()
		{
			// Commits pending field edits into the trip that is still loaded, before
			// InitializeTrip resets it.
			await EditPage();

			DeselectTrip();
			InitializeTrip();
			IsSideTrip = false;
			TripEngine.Data.IsSideTrip = IsSideTrip;
			SelectedTripIndex = 0;

			// The per-trip ignore-location choice is cleared for each new trip, and the settings
			// are marked for saving.
			if (App.Settings.Data.TripIgnoreLocation == true)
			{
				IgnoreLocationCheckBox.IsChecked = false;
				App.Settings.Data.TripIgnoreLocation = false;
				App.Settings.IsUpdated = true;
			}

			await CheckIgnoreLocation();

			if (App.IsDemoMode == true)
			{
				// Demo mode fills the trip with demo data and copies its VIN, truck number and
				// notes into the fields.
				TripEngine.InitializeDemoTrip();

				VINText.Text = TripEngine.Data.VIN;
				TruckNoEntry.Text = TripEngine.Data.TruckNo;
				StartNotesEditor.Text = TripEngine.Data.Notes;
			}

			await ShowNewTrip();
			RefreshUI(true);

			if (App.IsDemoMode == true) await App.Alert.ShowAlert(Language.Base.Trip_NewTrip, Language.Base.Trip_NewDemoTrip, 0, 0, true);

			// The name is checked last, so a clash is reported on the freshly shown page.
			await CheckTripName();
		}

		private async Task EndTrip()
		{
			await Controls.ScrollToTop(TripScrollView, false);

			// The Start button carries the Cancel label while the trip is not yet valid, so
			// pressing it deletes the trip instead of ending it.
			if (IsCancelButton == true)
			{
				await CancelTrip();
				return;
			}

			if (await CheckEndLocation() == false) return;

			// A false result from TripEngine.EndTrip leaves the trip running and the view
			// unchanged.
			if (await TripEngine.EndTrip() == false) return;

			// With both auto email and delete turned on, the ended trip is handled through the
			// delete message path, which rebuilds the list and the view.
			if (App.Settings.Data.TripAutoEmail == true && App.Settings.Data.TripDeleteTrip == true)
			{
				await ShowDeleteMessage();
			}
			else
			{
				App.Alert.ShowQuickSuccessMessage(Language.Base.Trip_Saved, true, false);

				if (TripEngine.Data.IsSideTrip == false) await ShowLastTrip();
			}

			// A side trip then shows the list entry one past SelectedTripIndex. For example, index
			// 0 shows TripNames[1]. A normal trip shows entry 0 instead.
			if (TripEngine.Data.IsSideTrip == true) await ShowLastTrip(SelectedTripIndex + 1);

			RefreshUI(true);
		}

		private async Task CancelTrip()
		{
			// Deletes the running trip by CurrentTripName, then rebuilds the list before any entry
			// is picked from it.
			TripEngine.DeleteTrip(CurrentTripName);

			ShowPreviousTrips();

			App.Alert.ShowQuickSuccessMessage(Language.Base.Trip_Canceled, true, false);

			// A cancelled side trip shows the list entry at SelectedTripIndex. A cancelled normal
			// trip returns to a fresh new-trip page with its buttons redrawn.
			if (TripEngine.Data.IsSideTrip == true)
			{
				await ShowLastTrip(SelectedTripIndex);
				RefreshUI(true);
			}
			else
			{
				InitializeTrip();
				await ShowNewTrip();
				await ShowButtons();
			}
		}

		private async Task EmailTrip()
		{
			await TripEngine.EmailTrip(SelectedTripName);

			// With delete-after-send turned on, the emailed trip is treated as removed.
			if (App.Settings.Data.TripDeleteTrip == true) await ShowDeleteMessage();
		}

		private async Task DeleteTrip()
		{
			// With nothing selected, there is nothing to delete.
			if (SelectedTripName == "") return;

			TripEngine.DeleteTrip(SelectedTripName);

			InitializeTrip();

			await ShowDeleteMessage();
		}

		private async Task ShowDeleteMessage()
		{
			App.Alert.ShowQuickSuccessMessage(Language.Base.Trip_Deleted, true, false);

			// Deselecting clears ShowingPreviousTrip and the list selection before the list and
			// view are rebuilt.
			DeselectTrip();

			ShowPreviousTrips();
			await ShowTrip();

			await Controls.ScrollToTop(TripScrollView, false);
		}

		//+++++++++++++++++++++ LOCATION ++++++++++++++++++++++

		private async Task ShowLocation()
		{
			// A saved trip keeps its stored locations, so no GPS lookup runs and no field is
			// overwritten.
			if (ShowingPreviousTrip == true) return;

			// Before the start, the lookup fills the start address; after it, the end address. A
			// side that the user is editing, or whose GPS is ignored, is skipped.
			if (TripEngine.IsStarted == false)
			{
				if (IsEditingStartLocation == false && TripEngine.IgnoreGPSStartLocation == false) await TripEngine.GetAddress(true);
			}
			else
			{
				if (IsEditingEndLocation == false && TripEngine.IgnoreGPSEndLocation == false) await TripEngine.GetAddress(false);
			}

			// Each side's text goes into both its new-trip entry and its current-trip entry,
			// unless the user is editing that side.
			if (IsEditingStartLocation == false)
			{
				TripFromEntry.Text = TripStartLocation;
				StartLocationEntry.Text = TripStartLocation;
			}

			if (IsEditingEndLocation == false)
			{
				TripToEntry.Text = TripEndLocation;
				CurrentLocationEntry.Text = TripEndLocation;
			}
		}

		private async Task ShowTripLocation(bool ShowStartLocation, string Title)
		{
			double TripLatitude;
			double TripLongitude;
			string TripCity;
			string TripState;
			string TripCountry;

			if (ShowStartLocation == true)
			{
				TripCity = TripEngine.Data.StartCity;
				TripState = TripEngine.Data.StartState;
				TripCountry = TripEngine.Data.StartCountry;
				TripLatitude = TripEngine.Data.StartLatitude;
				TripLongitude = TripEngine.Data.StartLongitude;
			}
			else
			{
				TripCity = TripEngine.Data.EndCity;
				TripState = TripEngine.Data.EndState;
				TripCountry = TripEngine.Data.EndCountry;
				TripLatitude = TripEngine.Data.EndLatitude;
				TripLongitude = TripEngine.Data.EndLongitude;
			}

			// Coordinates that App.GPS rejects end here, with no prompt and no map.
			if (App.GPS.IsValidLocation(TripLatitude, TripLongitude) == false) return;

			// The city, state, country, latitude and longitude tokens are filled in, and the map
			// opens only if the user answers Yes.
			string Message = Language.Base.Alert_ShowMap
				.Replace("#City#", TripCity)
				.Replace("#State#", TripState)
				.Replace("#Country#", TripCountry)
				.Replace("#Latitude#", App.GPS.ToString(TripLatitude, -1))
				.Replace("#Longitude#", App.GPS.ToString(TripLongitude, -1));

			if (await App.Alert.ShowConfirmAlertYesNo(Title, Message, 0, 0, "", -1, "", -1, -1)) await App.ShowMap(Title, TripLatitude, TripLongitude, false);
		}

		private async Task CheckIgnoreLocation()
		{
			// With either ignore flag on, a one-time notice is shown until the user taps Got It.
			// Otherwise the location timer is started.
			if (App.Settings.Data.IgnoreLocation == true || App.Settings.Data.TripIgnoreLocation == true)
			{
				if (App.Settings.Data.IgnoreLocationNotice == false)
				{
					string Message = "";
					
					// The global setting decides the wording when both flags are on.
					if (App.Settings.Data.IgnoreLocation == true) Message = Language.Base.Common_IgnoreLocationTurnedOn.Replace("#IgnoreLocation#", Language.Base.Settings_IgnoreLocation);
					else Message = Language.Base.Trip_IgnoreLocationNotice.Replace("#IgnoreLocation#", Language.Base.Settings_IgnoreLocation);
					
					if (await App.Alert.ShowConfirmAlertGotIt(Language.Base.Trip_Locations, Message + Language.Base.Trip_ManualLocations, 0, 0, "", -1, "", -1, -1) == true)
					{
						App.Settings.Data.IgnoreLocationNotice = true;
						App.Settings.IsUpdated = true;
					}
				}
			}
			else StartLocationTimer();
		}

		private async Task<bool> CheckTripName()
		{
			// Resolves the typed name first. If that name exists, SetTripName with no argument
			// asks GetTripName for another name, and only a second clash fails.
			TripNameEntry_Edit();

			if (TripEngine.TripExists(TripEngine.TripName) == true)
			{
				SetTripName();
				
				if (TripEngine.TripExists(TripEngine.TripName) == true)
				{
					await App.Alert.ShowAlert(Language.Base.Trip_NewTrip, Language.Base.Trip_Exists, 0, 0, true);
					TripNameEntry.Focus();
					return false;
				}
			}

			return true;
		}

		private async Task<bool> CheckStartLocation()
		{
			// An ignored GPS start location needs no confirmation at all.
			if (TripEngine.IgnoreGPSStartLocation == true) return true;

			string ConfirmPrefix = "";

			// For a GPS location, the wait message is shown and the timer started before
			// LocationExists waits. The found address is named in the confirmation; if none came,
			// the notice is shown and there is no prefix. A typed location only gets a prefix when
			// it is empty.
			if (TripEngine.Data.IsUserStartLocation == false)
			{
				App.Alert.ShowInfoMessage(Language.Base.Trip_LocationWait, true, false);
				
				StartLocationTimer();

				if (await TripEngine.LocationExists(true) == false)
				{
					await ShowNoLocationNotice(Language.Base.Trip_StartLocation);
				}
				else
				{
					await ShowLocation();

					ConfirmPrefix = Language.Base.Trip_StartingLocation.Replace(LocationToken, TripStartLocation) + "\r\n\r\n";
				}
			}
			else if (TripStartLocation == "") ConfirmPrefix = Language.Base.Trip_NoStartLocation + "\r\n\r\n";

			// Declining returns false, so StartTrip stops.
			if (await App.Alert.ShowConfirmAlertYesNo(Language.Base.Trip_NewTrip, ConfirmPrefix + Language.Base.Trip_StartConfirm, 0, 0, "", -1, "", -1, -1) == false) return false;

			return true;
		}

		private async Task<bool> CheckEndLocation()
		{
			if (TripEngine.IgnoreGPSEndLocation == true) return true;

			string ConfirmPrefix = "";

			if (TripEngine.Data.IsUserEndLocation == false)
			{
				App.Alert.ShowInfoMessage(Language.Base.Trip_LocationWait, true, false);
				
				StartLocationTimer();

				// If no fix arrives but an end address is already shown, the user gets a short
				// alert. Only a missing address gets the one-time notice.
				if (await TripEngine.LocationExists(false) == false)
				{
					if (TripEndLocation != "")
					{
						await App.Alert.ShowAlert(Title, Language.Base.Trip_NoLocation1, 0, 0, true);
					}
					else
					{
						await ShowNoLocationNotice(Language.Base.Trip_EndLocation);
					}
				}
				else
				{
					await ShowLocation();

					ConfirmPrefix = Language.Base.Trip_EndingLocation.Replace(LocationToken, TripEndLocation) + "\r\n\r\n";
				}
			}
			else if (TripEndLocation == "") ConfirmPrefix = Language.Base.Trip_NoEndLocation + "\r\n\r\n";

			// When offline, an extra paragraph is added. For example, with a found address the
			// text reads: the ending-location line, a blank line, the offline line, a blank line,
			// then the confirmation question.
			if (App.IsConnected == false) ConfirmPrefix = ConfirmPrefix + Language.Base.Trip_EndNotConnected + "\r\n\r\n";

			if (await App.Alert.ShowConfirmAlertYesNo(Language.Base.Trip_NewTrip, ConfirmPrefix + Language.Base.Trip_EndConfirm, 0, 0, "", -1, "", -1, -1) == false) return false;

			return true;
		}

		private async Task ShowNoLocationNotice(string Title)
		{
			// Shown until it is acknowledged once. Both tokens are replaced with the names of the
			// two ignore options.
			if (App.Settings.Data.NoLocationNotice == false)
			{
					string Message = Language.Base.Trip_NoLocation2
						.Replace(IgnoreTripLocationToken, Language.Base.Trip_IgnoreLocation)
						.Replace("#IgnoreLocation#", Language.Base.Settings_IgnoreLocation);

					if (await App.Alert.ShowConfirmAlertGotIt(Title, Message, 0, 0, "", -1, "", -1, -1) == true)
					{
						App.Settings.Data.NoLocationNotice = true;
						App.Settings.IsUpdated = true;
					}
			}
		}
		
		//++++++++++++++++++++ PREVIOUS TRIPS ++++++++++++++++++++

		private void ShowPreviousTrips()
		{
			// GetTripNames refreshes TripNames and NofTrips. The list, GetSelectedTripIndex and
			// ShowLastTrip all read these. The panel is hidden when no trips are saved.
			TripEngine.GetTripNames(false);

			PreviousTripsList.ItemsSource = TripEngine.TripNames;

			PreviousTripsLayout.IsVisible = TripEngine.NofTrips > 0;
		}

		private async Task ShowPreviousTrip(string TripName = "")
		{
			// Resets before loading, so figures and button flags from the trip shown before are
			// not kept.
			InitializeTrip();

			// With no argument, the current SelectedTripName is shown; ShowLastTrip sets it before
			// calling here.
			if (TripName != "") SelectedTripName = TripName;

			if (SelectedTripName == "") return;

			SelectedTripIndex = GetSelectedTripIndex(SelectedTripName);

			// Set before GetTrip and ShowTrip, so ShowLocation skips GPS and ShowButtons picks the
			// saved-trip buttons.
			ShowingPreviousTrip = true;

			await TripEngine.GetTrip(SelectedTripName);

			IsSideTrip = TripEngine.Data.IsSideTrip;
			PreviousTripsList.SelectedItem = SelectedTripName;

			await ShowTrip();

			// A one-time notice about editing notes, shown until the user taps Got It.
			if (App.Settings.Data.TripUpdateNotesNotice == false)
			{
				if (await App.Alert.ShowConfirmAlertGotIt(Language.Base.Trip_TripNotes, Language.Base.Trip_UpdateNotesNotice, 0, 0, "", -1, "", -1, -1) == true)
				{
					App.Settings.Data.TripUpdateNotesNotice = true;
					App.Settings.IsUpdated = true;
				}
			}
		}

		private async Task<bool> ShowLastTrip(int Index = 0)
		{
			// Returns false for an empty list and leaves the selection as it was.
			if (TripEngine.NofTrips == 0) return false;

			SelectedTripName = TripEngine.TripNames[Index];

			await ShowPreviousTrip();

			return true;
		}

		private int GetSelectedTripIndex(string TripName)
		{
			int Index;

			// A linear search. If the name is absent, the loop runs out and NofTrips is returned;
			// for example, names [A, B] and "C" give 2.
			for (Index = 0; Index < TripEngine.NofTrips; Index++)
			{
				if (TripEngine.TripNames[Index] == TripName) break;
			}

			return Index;
		}

		private async void Trips_Clicked(object sender, EventArgs e)
		{
			string TripName = (string)PreviousTripsList.SelectedItem;

			// Tapping the trip already shown does nothing.
			if (TripName == SelectedTripName) return;

			// Commits edits to the outgoing trip before the tapped trip is loaded.
			await EditPage();

			await ShowPreviousTrip(TripName);

			await Controls.ScrollToTop(TripScrollView, false);
		}

		private void DeselectTrip()
		{
			SelectedTripName = "";
			ShowingPreviousTrip = false;
			PreviousTripsList.SelectedItem = null;
		}

		//++++++++++++++++++++ BUTTON PROCESSING ++++++++++++++++++++

		private async Task ShowButtons()
		{
			// IsShowButtons turns true only when a flag changes or a redraw is needed. The
			// visibility block below runs only then.
			IsShowButtons = false;

			if (TripEngine.IsStarted == true)
			{
				// With live vehicle data, a valid distance gives End and an invalid one gives
				// Cancel. Without data, a trip still on Start or Cancel, or with an invalid
				// distance, gets Cancel; otherwise it gets End.
				if (await TripEngine.IsVehicleDataAvailable(false))
				{
					if (TripEngine.IsValidTrip(TripDistance))
					{
						if (IsEndButton == false)
						{
							IsEndButton = true;
							IsCancelButton = false;
							IsShowButtons = true;
						}
					}
					else
					{
						if (IsCancelButton == false)
						{
							IsCancelButton = true;
							IsShowButtons = true;
						}
					}
				}
				else
				{
					if (IsStartButton == true || IsCancelButton == true || TripEngine.IsValidTrip(TripDistance) == false)
					{
						if (IsCancelButton == false)
						{
							IsCancelButton = true;
							IsShowButtons = true;
						}
					}
					else if (IsEndButton == false)
					{
						IsEndButton = true;
						IsShowButtons = true;
					}
				}

				if (IsCancelButton == true || IsEndButton == true)
				{
					// The running trip's button is Cancel or End from now on, no longer Start.
					IsStartButton = false;

					// A visible Email button means a saved trip's buttons are still showing, so a
					// redraw is forced.
					if (EmailButton.IsVisible == true) IsShowButtons = true;
				}
			}
			else if (ShowingPreviousTrip == true)
			{
				// A saved trip is on screen. If a trip is also running, the buttons are redrawn
				// only when the selection is a different trip. Otherwise the New button is shown.
				if (CurrentTripName != "" && (IsCancelButton == true || IsEndButton == true))
				{
					if (CurrentTripName != SelectedTripName) IsShowButtons = true;
				}
				else if (IsNewButton == false)
				{
					IsNewButton = true;
					IsShowButtons = true;
				}
			}
			else if (IsStartButton == false)
			{
				IsStartButton = true;
				IsShowButtons = true;
			}

			// Every button is hidden first. Then one label wins, in the order New, Start, Cancel,
			// End. End also shows the side-trip button.
			if (IsShowButtons == true)
			{
				StartButton.IsVisible = false;
				EmailButton.IsVisible = false;
				DeleteButton.IsVisible = false;

				SideTripButton.IsVisible = false;
				EmailButton.IsVisible = false;
				FillUpButton.IsVisible = false;

				if (IsNewButton == true)
				{
					StartButton.Text = Language.Base.Trip_NewButton;
					StartButton.IsVisible = true;
				}
				else if (IsStartButton == true)
				{
					StartButton.Text = Language.Base.Trip_StartButton;
					StartButton.IsVisible = true;
				}
				else if (IsCancelButton == true)
				{
					StartButton.Text = Language.Base.Trip_CancelButton;
					StartButton.IsVisible = true;
				}
				else if (IsEndButton == true)
				{
					StartButton.Text = Language.Base.Trip_EndButton;
					StartButton.IsVisible = true;
					SideTripButton.IsVisible = true;
				}
				
				// For a saved trip other than the running one, the Cancel or End button is hidden,
				// and Delete and Email are offered. For the running trip itself, the main button
				// stays visible.
				if (ShowingPreviousTrip == true)
				{
					if (CurrentTripName != SelectedTripName)
					{
						if (IsCancelButton == true || IsEndButton == true) StartButton.IsVisible = false;

						DeleteButton.IsVisible = true;
						EmailButton.IsVisible = true;
					}
					else StartButton.IsVisible = true;
				}

				// The fill-up button appears only when fuel level calculation is turned on.
				FillUpButton.IsVisible = App.Settings.Data.CalculateFuelLevel;
			}
		}

		private void ClearButtons()
		{
			// With every flag off, the next ShowButtons draws the set that fits the trip.
			IsStartButton = false;
			IsNewButton = false;
			IsCancelButton = false;
			IsEndButton = false;
		}

		private void EnableButtons(bool IsEnabled)
		{
			StartButton.IsEnabled = IsEnabled;
			DeleteButton.IsEnabled = IsEnabled;
			SideTripButton.IsEnabled = IsEnabled;
			EmailButton.IsEnabled = IsEnabled;
			FillUpButton.IsEnabled = IsEnabled;
		}

		//++++++++++++++++++++ FUEL ++++++++++++++++++++

		private async Task FuelFillUp()
		{
			// -999 marks an unset fuel capacity, so the user is pointed to the fuel tank setting
			// instead.
			if (App.Vehicle.FuelCapacity == -999)
			{
				await App.Alert.ShowAlert(Language.Base.Trip_FuelFillUp, Language.Base.Alert_FuelTankNotice.Replace("#FuelTanks#", Language.Base.Settings_FuelTanks), 0, 0, true);
				return;
			}

			await TripEngine.FuelFillUp();

			// With no trip running, the non-engine fuel tally is reset after a fill-up.
			if (TripEngine.IsStarted == false) TripEngine.Data.NonEngineFuelUsed = 0;

			await UpdateUI();
		}

		private async Task NonEngineFuelUsedEntry_Edit()
		{
			float NonEngineFuelUsed;

			// The entry is cleared at once, so each typed value is only applied once.
			string NonEngineFuelUsedText = NonEngineFuelUsedEntry.Text.Trim();
			NonEngineFuelUsedEntry.Text = "";

			if (NonEngineFuelUsedText == "") return;

			// Accepts digits, one decimal point and a leading sign, using the current culture
			// because the provider is null. For example, "-1.5" passes with a point separator, but
			// "1,000" fails there because thousands separators are not allowed.
			if (Single.TryParse(NonEngineFuelUsedText, NumberStyles.AllowDecimalPoint | NumberStyles.AllowLeadingSign, null, out NonEngineFuelUsed) == false)
			{
				await App.Alert.ShowAlert(Language.Base.Trip_NonEngineFuelUsed, Language.Base.Settings_NumericError, 0, 0, true);
				return;
			}

			// Rounds to two places; 3.456 becomes 3.46. A value that rounds to 0, such as 0.004,
			// is ignored.
			NonEngineFuelUsed = (float)Math.Round(NonEngineFuelUsed, 2);

			if (NonEngineFuelUsed == 0) return;

			NonEngineFuelUsedTotalEntry.Text = TripEngine.Data.NonEngineFuelUsed.ToString();

			// Demo mode only shows a notice. Otherwise the amount is added to both the trip total
			// and the settings total.
			if (App.IsDemoMode == true)
			{
				await App.Alert.ShowAlert(Language.Base.Trip_NonEngineFuelUsed, Language.Base.Trip_DemoNonEngineFuelNotice, 0, 0, true);
			}
			else
			{
				TripEngine.Data.NonEngineFuelUsed += NonEngineFuelUsed;
				TripEngine.IsDataUpdated = true;

				App.Settings.Data.NonEngineFuelUsed += NonEngineFuelUsed;

				await App.Alert.ShowAlert(Language.Base.Trip_NonEngineFuelUsed, Language.Base.Trip_NonEngineFuelRemoved, 0, 0, true);
			}

			await UpdateUI();
		}

		private async Task<bool> PartialFuelFilled_Edit()
		{
			string PartialFuelFilledText = PartialFuelFilledEntry.Text.Trim();

			// Parses into the PartialFuelFilled field and returns true only for a value that is
			// nonzero after rounding to two places. The entry text is left for
			// UpdatePartialFuelFilled to clear.
			if (PartialFuelFilledText == "") return false;

			if (Single.TryParse(PartialFuelFilledText, NumberStyles.AllowDecimalPoint | NumberStyles.AllowLeadingSign, null, out PartialFuelFilled) == false)
			{
				await App.Alert.ShowAlert(Language.Base.Trip_PartialFuelFilledButton, Language.Base.Settings_NumericError, 0, 0, true);
				return false;
			}

			PartialFuelFilled = (float)Math.Round(PartialFuelFilled, 2);
			if (PartialFuelFilled == 0) return false;

			return true;
		}

		private async Task UpdatePartialFuelFilled()
		{
			PartialFuelFilledEntry.Text = "";

			// Expects PartialFuelFilled to be set by a true result from PartialFuelFilled_Edit.
			// Outside demo mode it is added to the settings total, and the settings are marked for
			// saving.
			if (App.IsDemoMode == true)
			{
				await App.Alert.ShowAlert(Language.Base.Trip_PartialFuelFilledButton, Language.Base.Trip_DemoFillUpNotice, 0, 0, true);
			}
			else
			{
				App.Settings.Data.PartialFuelTankFilled += PartialFuelFilled;
				App.Settings.IsUpdated = true;

				await App.Alert.ShowAlert(Language.Base.Trip_PartialFuelFilledButton, Language.Base.Trip_PartialFuelTankFilled, 0, 0, true);
			}

			await UpdateUI();
		}

		//++++++++++++++++++++ PAGE EDITING ++++++++++++++++++++

		private async Task EditPage()
		{
			// Before the page has loaded, the fields have nothing to commit.
			if (IsPageLoaded == false) return;

			// Each edit step acts only while its layout is visible, so only fields on screen are
			// committed.
			TripNameEntry_Edit();
			TruckNoEntry_Edit();

			StartLocationEntry_Edit();
			CurrentLocationEntry_Edit();

			TripFromEntry_Edit();
			TripToEntry_Edit();

			TripNotesEditor_Edit();

			await NonEngineFuelUsedEntry_Edit();

			// SetStartData runs after every field is copied. Then a trip that is already saved and
			// has changes is written back; a new trip is not saved here.
			TripEngine.SetStartData();

			if (TripEngine.IsNew == false && TripEngine.IsDataUpdated == true) await TripEngine.SaveTrip();
		}

		private void TripNameEntry_Edit()
		{
			if (TripInfoLayout.IsVisible == false) return;

			SetTripName(TripNameEntry.Text.Trim());
		}

		private void SetTripName(string NewTripName = "")
		{
			// The entry is overwritten with the resolved name, so it always shows
			// TripEngine.TripName.
			TripEngine.GetTripName(NewTripName);
			TripNameEntry.Text = TripEngine.TripName;
		}

		private void TruckNoEntry_Edit()
		{
			if (TripInfoLayout.IsVisible == false) return;

			string TruckNo = TruckNoEntry.Text.Trim();
			// Unchanged text returns without marking the trip as changed, so EditPage does not
			// save for nothing.
			if (TruckNo == TripEngine.Data.TruckNo) return;

			TripEngine.Data.TruckNo = TruckNo;
			TruckNoEntry.Text = TruckNo;
			TripEngine.IsDataUpdated = true;
		}

		private void StartLocationEntry_Edit()
		{
			if (TripInfoLayout.IsVisible == false) return;

			GetUserLocation(StartLocationEntry, true);
		}

		private void CurrentLocationEntry_Edit()
		{
			if (CurrentLocationLayout.IsVisible == false) return;

			GetUserLocation(CurrentLocationEntry, false);
		}

		private void TripFromEntry_Edit()
		{
			if (CurrentTripLayout.IsVisible == false) return;

			GetUserLocation(TripFromEntry, true);
		}

		private void TripToEntry_Edit()
		{
			if (EndTripLayout.IsVisible == false) return;

			GetUserLocation(TripToEntry, false);
		}

		private void TripNotesEditor_Edit()
		{
			if (CurrentTripLayout.IsVisible == false) return;

			string Notes = TripNotesEditor.Text.Trim();
			// Unchanged notes leave IsDataUpdated alone, as with the truck number.
			if (Notes == TripEngine.Data.Notes) return;

			TripEngine.Data.Notes = Notes;
			TripNotesEditor.Text = Notes;
			TripEngine.IsDataUpdated = true;
		}

		private void GetUserLocation(Entry UserLocation, bool IsStartLocation) // City, State
		{
			string[] TripParts;

			// Appending a comma makes sure there are at least two parts, so TripParts[1] exists.
			// For example, "Reno" gives ["Reno", ""] and "Reno, NV" gives ["Reno", " NV", ""].
			TripParts = (UserLocation.Text.Trim() + ",").Split(',');
			string TripCity = TripParts[0].Trim();
			string TripState = TripParts[1].Trim();

			// The not-available placeholder counts as no city.
			if (TripCity == App.Settings.Data.NotAvailable)
			{
				TripCity = "";
			}
			else
			{
				TripCity = Helper.WebToEnglish(TripCity);
			}

			// Without a comma, a final two-letter word is taken as the state. For example, "Dallas
			// tx" gives the city "Dallas" (9 - 3 = 6 characters) and the state "TX" after
			// upper-casing below.
			if (TripState == "")
			{
				TripParts = TripCity.Split(' ');
				if (TripParts.Length > 1 && TripParts[TripParts.Length - 1].Length == 2)
				{
					TripState = TripParts[TripParts.Length - 1];
					TripCity = TripCity.Substring(0, TripCity.Length - 3);
				}
			}

			if (TripState.Length == 2) TripState = TripState.ToUpper();

			UserLocation.Text = TripCity;

			if (TripState != "") UserLocation.Text = UserLocation.Text + ", " + TripState;

			// Editing ends here for this side, so ShowLocation may update its fields again.
			if (IsStartLocation == true)
			{
				IsEditingStartLocation = false;

				// The same city and state keep the stored country and coordinates. A change clears
				// them to empty and 0, and marks the location as user-entered unless the city is
				// empty.
				if (TripCity == TripEngine.Data.StartCity && TripState == TripEngine.Data.StartState) return;

				TripEngine.Data.StartCity = TripCity;
				TripEngine.Data.StartState = TripState;
				TripEngine.Data.StartCountry = "";
				TripEngine.Data.StartLatitude = 0;
				TripEngine.Data.StartLongitude = 0;
				TripEngine.Data.IsUserStartLocation = (TripCity != "");
			}
			else
			{
				IsEditingEndLocation = false;

				if (TripCity == TripEngine.Data.EndCity && TripState == TripEngine.Data.EndState) return;

				TripEngine.Data.EndCity = TripCity;
				TripEngine.Data.EndState = TripState;
				TripEngine.Data.EndCountry = "";
				TripEngine.Data.EndLatitude = 0;
				TripEngine.Data.EndLongitude = 0;
				TripEngine.Data.IsUserEndLocation = (TripCity != "");
			}

			TripEngine.IsDataUpdated = true;
		}

		private void TripNameEntry_Completed(object sender, EventArgs e)
		{
			if (TripInfoLayout.IsVisible == false) return;

			DalleLor.DeviceHelper.HideKeyboard();

			TripNameEntry_Edit();
		}

		private void TruckNoEntry_Completed(object sender, EventArgs e)
		{
			if (TripInfoLayout.IsVisible == false) return;

			DalleLor.DeviceHelper.HideKeyboard();

			TruckNoEntry_Edit();
		}
		
		private void StartLocationEntry_Focused(object sender, EventArgs e)
		{
			// While this is set, ShowLocation neither fetches a GPS start address nor overwrites
			// the start fields. GetUserLocation clears it.
			IsEditingStartLocation = true;
		}

		private void StartLocationEntry_Completed(object sender, EventArgs e)
		{
			DalleLor.DeviceHelper.HideKeyboard();

			StartLocationEntry_Edit();
		}

		private async void StartLocation_DoubleClicked(object sender, EventArgs e) // Callback
		{
			// A typed start location has no coordinates to show on a map.
			if (TripEngine.Data.IsUserStartLocation == true) return;

			await ShowTripLocation(true, Language.Base.Trip_StartLocation);
		}

		private void CurrentLocationEntry_Focused(object sender, EventArgs e)
		{
			// While this is set, ShowLocation leaves the end fields alone. GetUserLocation clears
			// it.
			IsEditingEndLocation = true;
		}

		#endregion
	}
}
