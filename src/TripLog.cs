/*
 * Runs a trip log page: it lays out labelled rows, reads vehicle readings into page fields, works
 * out per-trip figures against the start values kept in TripEngine.Data, and writes everything to
 * those rows. Control flows from OnStart (base start, previous trips list, resume) and ConnectData
 * (trip data, then DataConnected) into DisplayData. DisplayData sets which sections are visible,
 * lets ShowTrip pick which trip to show, and then calls RefreshUI. UpdateUI recomputes the figures
 * on each GUI update, and a location timer hands its work to the main thread. The value -999 marks
 * a missing reading, and a trip figure is only computed when neither of its inputs holds it.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using System.Threading.Tasks;

namespace FennoVan
{
	public partial class TripLog : AsyncBasePage
	{
		/// <summary>
		/// As the other pages start: the page is shown, then resumed (its trip and values). The
		/// previous trips' list is filled first, since a new trip deselects in it.
		/// </summary>
		public override async Task<bool> OnStart()
		{
			// If the base start fails, return false at once, so neither the trips list nor the
			// resume step runs.
			if (!await base.OnStart())
				return false;

			ShowPreviousTrips();
			await OnResume();
			return true;
		}

		public override async Task ShowPage(ContentPage ContentPage)
		{
			await base.ShowPage(this);

			// The trailing number given to these row helpers is a size that Controls interprets;
			// rows that omit it get whatever the helper does without one.
			Controls.SetRowHeader(TripTitle, "", TextSizes.TextBody, 35);
			Controls.SetRowTitle(TripNameTitle, Language.Base.Trip_Name, TextSizes.TextBody, 25);
			// The four check boxes are created here and stored in fields, so they exist only once
			// ShowPage has run; each starts unchecked.
			AutoEmailCheckBox = Controls.GetCheckBoxRow(AutoEmailLayout, Language.Base.Trip_AutoEmail, TextSizes.TextBody, false);
			DeleteTripCheckBox = Controls.GetCheckBoxRow(DeleteTripLayout, Language.Base.Trip_DeleteTrip, TextSizes.TextBody, false);
			IgnoreOdometerCheckBox = Controls.GetCheckBoxRow(IgnoreOdometerLayout, Language.Base.Trip_IgnoreOdometer, TextSizes.TextBody, false);
			IgnoreLocationCheckBox = Controls.GetCheckBoxRow(IgnoreLocationLayout, Language.Base.Trip_IgnoreLocation, TextSizes.TextBody, false);

			// This group covers the start-entry rows (VIN, truck number, notes, start location),
			// and the Trip-prefixed rows after it form the summary. RefreshUI fills both groups
			// from the same TripEngine.Data.
			Controls.SetRowTitle(VINTitle, Language.Base.Trip_VIN, TextSizes.TextBody, 10);
			Controls.SetRowText(VINText, TextSizes.TextBody, 90, 1);
			Controls.SetRowTitle(TruckNoTitle, Language.Base.Trip_TruckNo, TextSizes.TextBody, 25);
			Controls.SetRowTitle(StartNotesTitle, Language.Base.Trip_TripNotes, TextSizes.TextBody, 100);
			Controls.SetRowTitle(StartLocationTitle, Language.Base.Trip_Location, TextSizes.TextBody, 25);

			Controls.SetRowTitle(TripVINTitle, Language.Base.Trip_VIN, TextSizes.TextBody, 10);
			Controls.SetRowText(TripVINText, TextSizes.TextBody, 90, 1);
			Controls.SetRowTitle(TripTruckNoTitle, Language.Base.Trip_TruckNo, TextSizes.TextBody, 25);
			Controls.SetRowText(TripVehicleNoText, TextSizes.TextBody);
			Controls.SetRowTitle(TripNotesTitle, Language.Base.Trip_Notes, TextSizes.TextBody, 100);
			Controls.SetRowTitle(CurrentLocationTitle, Language.Base.Trip_Location, TextSizes.TextBody, 34);
			Controls.SetRowTitle(TripStartDateTitle, Language.Base.Trip_StartDate, TextSizes.TextBody);
			Controls.SetRowText(TripStartDateText, TextSizes.TextBody);
			Controls.SetRowTitle(TripEndDateTitle, Language.Base.Trip_EndDate, TextSizes.TextBody);
			Controls.SetRowText(TripEndDateText, TextSizes.TextBody);
			Controls.SetRowTitle(TripFromTitle, Language.Base.Trip_Location, TextSizes.TextBody);
			Controls.SetRowTitle(TripToTitle, Language.Base.Trip_Location, TextSizes.TextBody);
			Controls.SetRowTitle(TripDurationTitle, Language.Base.Trip_Duration, TextSizes.TextBody);
			Controls.SetRowText(TripDurationText, TextSizes.TextBody);
			Controls.SetRowTitle(TripDistanceTitle, Language.Base.Trip_Distance, TextSizes.TextBody);
			Controls.SetRowText(TripDistanceText, TextSizes.TextBody);
			Controls.SetRowTitle(TripStartOdometerTitle, Language.Base.Trip_Odometer, TextSizes.TextBody);
			Controls.SetRowText(TripStartOdometerText, TextSizes.TextBody); 
			Controls.SetRowTitle(TripEndOdometerTitle, Language.Base.Trip_Odometer, TextSizes.TextBody);
			Controls.SetRowText(TripEndOdometerText, TextSizes.TextBody);
			Controls.SetRowTitle(TripFuelUsedTitle, Language.Base.Trip_FuelUsed, TextSizes.TextBody);
			Controls.SetRowText(TripFuelUsedText, TextSizes.TextBody);
			Controls.SetRowTitle(TripIdleFuelUsedTitle, Language.Base.Trip_IdleFuelUsed, TextSizes.TextBody);
			Controls.SetRowText(TripIdleFuelUsedText, TextSizes.TextBody);
			Controls.SetRowTitle(TripTotalHoursTitle, Language.Base.Trip_TotalHours, TextSizes.TextBody);
			Controls.SetRowText(TripTotalHoursText, TextSizes.TextBody);
			Controls.SetRowTitle(TripIdleHoursTitle, Language.Base.Trip_IdleHours, TextSizes.TextBody);
			Controls.SetRowText(TripIdleHoursText, TextSizes.TextBody);
			Controls.SetRowTitle(TripDefUsedTitle, Language.Base.Trip_DefUsed, TextSizes.TextBody);
			Controls.SetRowText(TripDefUsedText, TextSizes.TextBody);

			// The life-to-date rows show the vehicle's raw running totals, not the trip
			// differences.
			Controls.SetRowHeader(LifeToDateTitle, Language.Base.Trip_LifeToDate, TextSizes.TextBody, 34);
			Controls.SetRowTitle(OdometerTitle, Language.Base.Trip_Odometer, TextSizes.TextBody);
			Controls.SetRowText(OdometerText, TextSizes.TextBody);
			Controls.SetRowTitle(FuelUsedTitle, Language.Base.Trip_FuelUsed, TextSizes.TextBody);
			Controls.SetRowText(FuelUsedText, TextSizes.TextBody);
			Controls.SetRowTitle(IdleFuelUsedTitle, Language.Base.Trip_IdleFuelUsed, TextSizes.TextBody);
			Controls.SetRowText(IdleFuelUsedText, TextSizes.TextBody);
			Controls.SetRowTitle(TotalHoursTitle, Language.Base.Trip_TotalHours, TextSizes.TextBody);
			Controls.SetRowText(TotalHoursText, TextSizes.TextBody);
			Controls.SetRowTitle(IdleHoursTitle, Language.Base.Trip_IdleHours, TextSizes.TextBody);
			Controls.SetRowText(IdleHoursText, TextSizes.TextBody);
			Controls.SetRowTitle(DefUsedTitle, Language.Base.Trip_DefUsed, TextSizes.TextBody);
			Controls.SetRowText(DefUsedText, TextSizes.TextBody);

			Controls.SetRowTitle(TripFuelEconomyTitle, Language.Base.Trip_TripEconomy, TextSizes.TextBody, 34);
			Controls.SetRowText(TripFuelEconomyText, TextSizes.TextBody);
			Controls.SetRowTitle(TripDriveEconomyTitle, Language.Base.Trip_DriveEconomy, TextSizes.TextBody);
			Controls.SetRowText(TripDriveEconomyText, TextSizes.TextBody);
			Controls.SetRowTitle(AvgFuelEconomyTitle, Language.Base.Trip_FuelEconomy, TextSizes.TextBody);
			Controls.SetRowText(AvgFuelEconomyText, TextSizes.TextBody);
			Controls.SetRowTitle(TripDefEconomyTitle, Language.Base.Trip_DefEconomy, TextSizes.TextBody);
			Controls.SetRowText(TripDefEconomyText, TextSizes.TextBody);

			// The fuel-level and DEF-level sections are set up here, but DisplayData decides
			// whether they are visible.
			Controls.SetRowHeader(FuelLevelsTitle, Language.Base.Trip_FuelRemaining, TextSizes.TextBody, 34);
			Controls.SetRowTitle(FuelRemainingTitle, Language.Base.Trip_FuelRemaining, TextSizes.TextBody);
			Controls.SetRowText(FuelRemainingText, TextSizes.TextBody);
			Controls.SetRowTitle(DistanceRemainingTitle, Language.Base.Trip_DistanceRemaining, TextSizes.TextBody);
			Controls.SetRowText(DistanceRemainingText, TextSizes.TextBody);

			Controls.SetRowHeader(DefLevelsTitle, Language.Base.Trip_DefRemaining, TextSizes.TextBody, 34);
			Controls.SetRowTitle(DefRemainingTitle, Language.Base.Trip_DefRemaining, TextSizes.TextBody);
			Controls.SetRowText(DefRemainingText, TextSizes.TextBody);
			Controls.SetRowTitle(DefDistRemainingTitle, Language.Base.Trip_DistanceRemaining, TextSizes.TextBody);
			Controls.SetRowText(DefDistRemainingText, TextSizes.TextBody);

			// The non-engine fuel and partial fill entries take numeric input with a minus sign.
			// DisplayData shows their layouts when CalculateFuelLevel is set.
			Controls.SetRowTitle(NonEngineFuelUsedTitle, Language.Base.Trip_NonEngineFuelUsed, TextSizes.TextBody, 100);
			NonEngineFuelUsedDataText.SetProperties(Language.Base.Trip_Enter, TextSizes.TextBody, 13);
			NonEngineFuelUsedEntry.SetProperties(KeyboardTypes.NumericMinusSign, 14);
			NonEngineFuelUsedTotalEntry.WidthRequest = 16;
			NonEngineFuelUsedDataTotal.SetProperties(Language.Base.Trip_Total, TextSizes.TextBody, 47);
			PartialFuelFilledDataText.SetProperties(Language.Base.Trip_Add, TextSizes.TextBody, 10);
			PartialFuelFilledEntry.SetProperties(KeyboardTypes.NumericMinusSign, 14);
			PartialFuelFilledButton.SetProperties(Language.Base.Trip_PartialFuelFilledButton, 36);

			Controls.SetRowTitle(PartialFuelFilledFiller, "", TextSizes.TextBody, 30);

			Controls.SetRowHeader(TripsListTitle, Language.Base.Trip_PreviousTrips, TextSizes.TextBody);
			PreviousTripsList = new ListViewClass(TripsListView, TextSizes.TextBody);

			// All five buttons get the same size: 24 when CalculateFuelLevel is on, otherwise 30.
			int ButtonSize = 30;
			if (App.Settings.Data.CalculateFuelLevel)
				ButtonSize = 24;

			StartButton.SetProperties(Language.Base.Trip_StartButton, ButtonSize);
			EmailButton.SetProperties(Language.Base.Trip_EmailButton, ButtonSize);
			DeleteButton.SetProperties(Language.Base.Trip_DeleteButton, ButtonSize);
			SideTripButton.SetProperties(Language.Base.Trip_SideTripButton, ButtonSize);
			FillUpButton.SetProperties(Language.Base.Trip_FillUpButton, ButtonSize);

			// The truck number entry is only kept visible in the Trucks app.
			if (App.FennoVanApp != Apps.Trucks)
				TruckNoEntryLayout.IsVisible = false;

			// The VIN rows are hidden only when vehicle data is ignored and the VIN is empty or
			// "NA". For example, with IgnoreVehicleData true and VIN "NA" they are hidden; with
			// any other VIN they are shown.
			VINLayout.IsVisible = !App.Settings.Data.IgnoreVehicleData || (App.Vehicle.VIN != "" && App.Vehicle.VIN != "NA");
			TripVINLayout.IsVisible = VINLayout.IsVisible;
			// The page is marked as built only after every control above has been set up.
			IsPageBuilt = true;
		}

		public override async Task<bool> ConnectData(bool ForceMonitoring = false, bool ForceShowVehicleVIN = false, bool IsReconnectingData = false, bool IsMoreDataToConnect = true)
		{
			// The base call always gets false for ForceMonitoring and true for
			// ForceShowVehicleVIN, whatever was passed in; the reconnect flags come from the
			// caller.
			if (!await base.ConnectData(false, true, IsReconnectingData, IsMoreDataToConnect))
				return false;

			// Trip data is loaded before DataConnected, so the display steps that follow can see
			// the trip.
			await TripEngine.GetData();
			await DataConnected();
			return true;
		}

		private void StartLocationTimer()
		{
			// The timer is created once and reused on later starts. Helper.StartTimer is then
			// given 0 and LocationInterval, and each tick calls LocationTimerUpdate.
			if (LocationTimer == null)
				LocationTimer = new System.Threading.Timer(new System.Threading.TimerCallback(LocationTimerUpdate));
			Helper.StartTimer(ref LocationTimer, 0, LocationInterval);
		}

		private void StopLocationTimer()
		{
			Helper.StopTimer(ref LocationTimer);
		}

		private void EndLocationTimer()
		{
			// This differs from StopLocationTimer only in the true flag passed to
			// Helper.StopTimer.
			Helper.StopTimer(ref LocationTimer, true);
		}

		private void LocationTimerUpdate(object nullobj)
		{
			// System.Threading.Timer callbacks run on a pool thread, so the location work is
			// posted to the main thread, where UI controls can be touched.
			MainThread.BeginInvokeOnMainThread(async () =>
			{ await LocationTimerUI(); });
		}

		private async Task LocationTimerUI()
		{
			// Without a valid GPS location the tick does nothing, and the location text from
			// before stays on screen.
			if (!App.GPS.IsValidLocation())
				return;

			await ShowLocation();
			// Passing false redraws the values but leaves the buttons alone.
			RefreshUI(false);
		}

		public override async Task DisplayData()
		{
			// The DEF rows are set both ways on each call, so a change to IgnoreDEF shows up the
			// next time data is displayed.
			if (App.IgnoreDEF)
			{
				TripDefUsedLayout.IsVisible = false;
				TripDefEconomyLayout.IsVisible = false;
				DefUsedLayout.IsVisible = false;
				DefRemainingLayout.IsVisible = false;
			}
			else
			{
				TripDefUsedLayout.IsVisible = true;
				TripDefEconomyLayout.IsVisible = true;
				DefUsedLayout.IsVisible = true;
				DefRemainingLayout.IsVisible = true;
			}

			// This method only turns the fuel-level entry layouts on; it never hides them when the
			// setting is off.
			if (App.Settings.Data.CalculateFuelLevel)
			{
				NonEngineFuelUsedLayout.IsVisible = true;
				PartialFuelFilledLayout.IsVisible = true;
			}

			FuelLevelsLayout.IsVisible = true;

			// ShowTrip picks the trip and fills the values. RefreshUI(true) then redraws them and
			// also updates the buttons.
			await ShowTrip();

			RefreshUI(true);

			// The ignition check only runs for a trip that is in progress.
			if (TripEngine.IsStarted)
				await TripEngine.CheckNoIgnition();
		}

		public override async Task ShowDemo()
		{
			await base.ShowDemo();

			// Demo values are set up in TripEngine before UpdateUI reads and shows them.
			TripEngine.InitializeDemoData();

			await UpdateUI();
		}

		public override async Task<bool> UpdateGUI()
		{
			// If the base update returns false, this page skips its own update but still returns
			// true.
			if (!await base.UpdateGUI())
				return true;

			await UpdateUI();

			return true;
		}

		private async Task UpdateUI()
		{
			// Vehicle info is fetched only when vehicle data is not being ignored.
			if (!App.Settings.Data.IgnoreVehicleData)
				await App.Vehicle.GetVehicleInfo();

			// The trip's VIN and truck number replace only the "NA" placeholder. The truck number
			// is taken only when the engine reports a real unit number.
			if (TripEngine.Data.VIN == "NA")
				TripEngine.Data.VIN = App.Vehicle.VIN;

			if (TripEngine.Data.TruckNo == "NA" && App.Vehicle.Engine.UnitNo != "NA")
				TripEngine.Data.TruckNo = App.Vehicle.Engine.UnitNo;

			await App.Vehicle.CheckKeyOnOff();

			// With the odometer ignored, Odometer is set to the -999 marker, so every odometer
			// difference below is skipped and the distance comes from elsewhere.
			if (App.Settings.Data.TripIgnoreOdometer)
				Odometer = -999;
			else
				Odometer = App.Vehicle.OdometerDistance;

			// These four values are copied as they are, even when -999; the totals below are
			// copied only when real.
			AvgFuelEcon = App.Vehicle.AvgFuelEcon;
			DefEconomy = App.Vehicle.DefEconomy;
			FuelRemaining = App.Vehicle.FuelRemaining;
			DefRemaining = App.Vehicle.DefRemaining;

			// A total is overwritten only when the vehicle reports a real value, so a missing
			// reading keeps the last known total.
			if (App.Vehicle.TotalFuelUsed != -999)
				TotalFuelUsed = App.Vehicle.TotalFuelUsed;
			if (App.Vehicle.TotalHours != -999)
				TotalHours = App.Vehicle.TotalHours;
			if (App.Vehicle.IdleHours != -999)
				IdleHours = App.Vehicle.IdleHours;
			if (App.Vehicle.IdleFuelUsed != -999)
				IdleFuelUsed = App.Vehicle.IdleFuelUsed;
			if (App.Vehicle.DefUsed != -999)
				DefUsed = App.Vehicle.DefUsed;

			// For a trip in progress, each figure is the live reading minus the trip's start
			// value.
			if (TripEngine.IsStarted)
			{
				await SetStartData();

				// The duration is in ticks: the current home time minus the stored StartDate. For
				// a trip started 90 minutes ago that is 90 × 60 × 10,000,000 = 54,000,000,000
				// ticks.
				TripDuration = Helper.GetHomeTime().Ticks - TripEngine.Data.StartDate;

				// With the odometer ignored, Odometer is -999 and the distance comes from
				// TripEngine.CalcDistance instead of the odometer delta.
				if (App.Settings.Data.TripIgnoreOdometer)
					TripDistance = TripEngine.CalcDistance;
				else if (Odometer != -999 && TripEngine.Data.StartOdometer != -999)
					TripDistance = Odometer - TripEngine.Data.StartOdometer;
				// Each difference needs both ends to be real; otherwise the trip field keeps its
				// previous value. For example, 1,030.5 used now against 1,000.0 at the start gives
				// TripFuelUsed 30.5.
				if (TotalFuelUsed != -999 && TripEngine.Data.StartFuelUsed != -999)
					TripFuelUsed = TotalFuelUsed - TripEngine.Data.StartFuelUsed;
				if (IdleFuelUsed != -999 && TripEngine.Data.StartIdleFuelUsed != -999)
					TripIdleFuelUsed = IdleFuelUsed - TripEngine.Data.StartIdleFuelUsed;
				if (TotalHours != -999 && TripEngine.Data.StartTotalHours != -999)
					TripTotalHours = TotalHours - TripEngine.Data.StartTotalHours;
				if (IdleHours != -999 && TripEngine.Data.StartIdleHours != -999)
					TripIdleHours = IdleHours - TripEngine.Data.StartIdleHours;
				// The DEF difference is also skipped when DEF is ignored.
				if (!App.IgnoreDEF && DefUsed != -999 && TripEngine.Data.StartDefUsed != -999)
					TripDefUsed = DefUsed - TripEngine.Data.StartDefUsed;

				// A running trip gets its remaining distances from TripEngine, while a finished
				// trip below works them out from the vehicle's capacities.
				DistanceRemaining = TripEngine.FuelDistRemaining();
				DefDistanceRemaining = TripEngine.DefDistRemaining();

				// FuelEconomy(true) is used for a live trip. A result of zero or less is replaced
				// by the vehicle average, and the same applies to DEF economy.
				TripFuelEconomy = TripEngine.FuelEconomy(true);
				TripDriveEconomy = TripEngine.DriveEconomy();
				TripDefEconomy = TripEngine.DefEconomy();

				if (TripFuelEconomy <= 0)
					TripFuelEconomy = AvgFuelEcon;
				if (TripDefEconomy <= 0)
					TripDefEconomy = DefEconomy;
			}
			else if (SelectedTripName != "")
			{
				// A selected, finished trip uses the stored end values instead of live readings,
				// and its duration is EndDate minus StartDate.
				await SetStartData();

				TripDuration = TripEngine.Data.EndDate - TripEngine.Data.StartDate;

				if (App.Settings.Data.TripIgnoreOdometer)
					TripDistance = TripEngine.CalcDistance;
				else if (TripEngine.Data.EndOdometer != -999 && TripEngine.Data.StartOdometer != -999)
					TripDistance = TripEngine.Data.EndOdometer - TripEngine.Data.StartOdometer;
				if (TripEngine.Data.EndFuelUsed != -999 && TripEngine.Data.StartFuelUsed != -999)
					TripFuelUsed = TripEngine.Data.EndFuelUsed - TripEngine.Data.StartFuelUsed;
				if (TripEngine.Data.EndIdleFuelUsed != -999 && TripEngine.Data.StartIdleFuelUsed != -999)
					TripIdleFuelUsed = TripEngine.Data.EndIdleFuelUsed - TripEngine.Data.StartIdleFuelUsed;
				if (TripEngine.Data.EndTotalHours != -999 && TripEngine.Data.StartTotalHours != -999)
					TripTotalHours = TripEngine.Data.EndTotalHours - TripEngine.Data.StartTotalHours;
				if (TripEngine.Data.EndIdleHours != -999 && TripEngine.Data.StartIdleHours != -999)
					TripIdleHours = TripEngine.Data.EndIdleHours - TripEngine.Data.StartIdleHours;
				if (!App.IgnoreDEF && TripEngine.Data.EndDefUsed != -999 && TripEngine.Data.StartDefUsed != -999)
					TripDefUsed = TripEngine.Data.EndDefUsed - TripEngine.Data.StartDefUsed;

				// One helper serves both fuel and DEF, each with its own capacity, remaining
				// amount and economy.
				DistanceRemaining = App.Vehicle.GetDistDefRemaining(App.Vehicle.FuelCapacity, FuelRemaining, AvgFuelEcon);
				DefDistanceRemaining = App.Vehicle.GetDistDefRemaining(App.Vehicle.DefCapacity, DefRemaining, DefEconomy);

				// If economy is zero or less, the trip's stored EndFuelEconomy is used; DEF
				// economy has no such fallback in this branch.
				TripFuelEconomy = TripEngine.FuelEconomy(false);
				TripDriveEconomy = TripEngine.DriveEconomy();
				TripDefEconomy = TripEngine.DefEconomy();
				if (TripFuelEconomy <= 0)
					TripFuelEconomy = TripEngine.Data.EndFuelEconomy;
			}

			// The Last* values are written on every call, whether a trip is running, selected or
			// neither, and they can be -999.
			TripEngine.Data.LastOdometer = Odometer;
			TripEngine.Data.LastTotalHours = TotalHours;
			TripEngine.Data.LastIdleHours = IdleHours;
			TripEngine.Data.LastFuelUsed = TotalFuelUsed;
			TripEngine.Data.LastIdleFuelUsed = IdleFuelUsed;
			TripEngine.Data.LastDefUsed = DefUsed;
			TripEngine.Data.LastAvgFuelEcon = AvgFuelEcon;
			TripEngine.Data.LastDefEconomy = DefEconomy;

			RefreshUI(true);
		}

		private async Task SetStartData()
		{
			bool SaveTrip = false;
			// TripEngine sets its start data first. In demo mode the method returns before any
			// start value is checked.
			TripEngine.SetStartData();

			if (App.IsDemoMode)
				return;

			// Each start value that is higher than the current reading is lowered to match it. For
			// example, with StartOdometer 1200 and a reading of 15, the start becomes 15, so the
			// distance is 0 rather than -1185.
			if (Odometer != -999 && TripEngine.Data.StartOdometer != -999 && Odometer < TripEngine.Data.StartOdometer)
			{
				SaveTrip = true;
				TripEngine.Data.StartOdometer = Odometer;
			}
			if (TotalFuelUsed != -999 && TripEngine.Data.StartFuelUsed != -999 && TotalFuelUsed < TripEngine.Data.StartFuelUsed)
			{
				SaveTrip = true;
				TripEngine.Data.StartFuelUsed = TotalFuelUsed;
			}
			if (IdleFuelUsed != -999 && TripEngine.Data.StartIdleFuelUsed != -999 && IdleFuelUsed < TripEngine.Data.StartIdleFuelUsed)
			{
				SaveTrip = true;
				TripEngine.Data.StartIdleFuelUsed = IdleFuelUsed;
			}
			if (TotalHours != -999 && TripEngine.Data.StartTotalHours != -999 && TotalHours < TripEngine.Data.StartTotalHours)
			{
				SaveTrip = true;
				TripEngine.Data.StartTotalHours = TotalHours;
			}
			if (IdleHours != -999 && TripEngine.Data.StartIdleHours != -999 && IdleHours < TripEngine.Data.StartIdleHours)
			{
				SaveTrip = true;
				TripEngine.Data.StartIdleHours = IdleHours;
			}
			if (!App.IgnoreDEF && DefUsed != -999 && TripEngine.Data.StartDefUsed != -999 && DefUsed < TripEngine.Data.StartDefUsed)
			{
				SaveTrip = true;
				TripEngine.Data.StartDefUsed = DefUsed;
			}

			// The trip is saved once, only if at least one start value was changed.
			if (SaveTrip)
				await TripEngine.SaveTrip();
		}

		private void RefreshUI(bool IsUpdateButtons = false)
		{
			// The truck number entry is filled only while it is empty, so text the user typed is
			// not overwritten.
			if (TruckNoEntry.Text == "" && TripEngine.Data.TruckNo != "")
				TruckNoEntry.Text = TripEngine.Data.TruckNo;
			VINText.Text = Helper.FormatStringNA(TripEngine.Data.VIN);

			string Time = Helper.GetUM(UnitOfMeasures.Time, false);
			// The time unit switches to the day-and-time form once the duration reaches a full
			// day. For example, 30 hours gives TimeSpan.Days 1.
			if (new TimeSpan(TripDuration).Days > 0)
				Time = Helper.GetUM(UnitOfMeasures.DayTime, false);

			TripStartDateText.Text = Helper.FormatDate(TripEngine.Data.StartDate);
			TripEndDateText.Text = Helper.FormatDate(TripEngine.Data.EndDate);
			TripDurationText.Text = Helper.FormatDuration(TripDuration, true) + Time;
			TripDistanceText.Text = Helper.FormatNumber(TripDistance, 1, true) + Helper.GetUM(UnitOfMeasures.Distance, false);
			// Location entries are not rewritten while the user is editing them; each flag covers
			// both of its entries.
			if (!IsEditingStartLocation)
			{
				TripFromEntry.Text = TripStartLocation;
				StartLocationEntry.Text = TripStartLocation;
			}
			if (!IsEditingEndLocation)
			{
				TripToEntry.Text = TripEndLocation;
				CurrentLocationEntry.Text = TripEndLocation;
			}
			TripStartOdometerText.Text = Helper.FormatNumber(TripEngine.Data.StartOdometer, 1, true) + Helper.GetUM(UnitOfMeasures.Distance, false);
			TripEndOdometerText.Text = Helper.FormatNumber(TripEngine.Data.EndOdometer, 1, true) + Helper.GetUM(UnitOfMeasures.Distance, false);
			TripTotalHoursText.Text = Helper.FormatNumber(TripTotalHours, 1, true);
			TripIdleHoursText.Text = Helper.FormatNumber(TripIdleHours, 1, true);
			// For gaseous fuel, fuel used is shown by weight. Idle fuel and the other amounts
			// always use the volume unit.
			if (App.Settings.Data.UsesGaseousFuel)
				TripFuelUsedText.Text = Helper.FormatNumber(TripFuelUsed, 1, true) + Helper.GetUM(UnitOfMeasures.Weight, false);
			else
				TripFuelUsedText.Text = Helper.FormatNumber(TripFuelUsed, 1, true) + Helper.GetUM(UnitOfMeasures.Volume, false);
			TripIdleFuelUsedText.Text = Helper.FormatNumber(TripIdleFuelUsed, 1, true) + Helper.GetUM(UnitOfMeasures.Volume, false);
			AvgFuelEconomyText.Text = Helper.FormatNumber(AvgFuelEcon, 1, true) + Helper.GetUM(UnitOfMeasures.FuelEcon, false);
			FuelRemainingText.Text = Helper.FormatNumber(FuelRemaining, 1, true) + Helper.GetUM(UnitOfMeasures.Volume, false);
			DefRemainingText.Text = Helper.FormatNumber(DefRemaining, 1, true) + Helper.GetUM(UnitOfMeasures.Volume, false);
			DistanceRemainingText.Text = Helper.FormatNumber(DistanceRemaining) + Helper.GetUM(UnitOfMeasures.Distance, false);
			DefDistRemainingText.Text = Helper.FormatNumber(DefDistanceRemaining) + Helper.GetUM(UnitOfMeasures.Distance, false);
			// The economy figures are shown only when TripEngine says the distance is enough.
			// Until then, a placeholder that depends on the ignition key also covers both
			// distance-remaining rows.
			if (TripEngine.IsFuelEconomyReady(TripDistance))
			{
				TripFuelEconomyText.Text = Helper.FormatNumber(TripFuelEconomy, 1, true) + Helper.GetUM(UnitOfMeasures.FuelEcon, false);
				TripDriveEconomyText.Text = Helper.FormatNumber(TripDriveEconomy, 1, true) + Helper.GetUM(UnitOfMeasures.FuelEcon, false);
				TripDefEconomyText.Text = Helper.FormatNumber(TripDefEconomy, 1, true) + Helper.GetUM(UnitOfMeasures.FuelEcon, false);
			}
			else
			{
				string Waiting;
				if (App.Vehicle.IsKeyOn)
					Waiting = Language.Base.Trip_Calculating;
				else
					Waiting = Language.Base.Trip_Waiting;
				TripFuelEconomyText.Text = Waiting;
				TripDriveEconomyText.Text = Waiting;
				TripDefEconomyText.Text = Waiting;
				DistanceRemainingText.Text = Waiting;
				DefDistRemainingText.Text = Waiting;
			}
			// Without fuel-level calculation, the fuel distance remaining is written as a number
			// even over the placeholder; the DEF distance keeps the placeholder.
			if (!App.Settings.Data.CalculateFuelLevel)
				DistanceRemainingText.Text = Helper.FormatNumber(DistanceRemaining) + Helper.GetUM(UnitOfMeasures.Distance, false);
			TripDefUsedText.Text = Helper.FormatNumber(TripDefUsed, 1, true) + Helper.GetUM(UnitOfMeasures.Volume, false);
			OdometerText.Text = Helper.FormatNumber(Odometer, 1, true) + Helper.GetUM(UnitOfMeasures.Distance, false);
			TotalHoursText.Text = Helper.FormatNumber(TotalHours, 1, true);
			IdleHoursText.Text = Helper.FormatNumber(IdleHours, 1, true);
			if (App.Settings.Data.UsesGaseousFuel)
				FuelUsedText.Text = Helper.FormatNumber(TotalFuelUsed, 1, true) + Helper.GetUM(UnitOfMeasures.Weight, false);
			else
				FuelUsedText.Text = Helper.FormatNumber(TotalFuelUsed, 1, true) + Helper.GetUM(UnitOfMeasures.Volume, false);
			IdleFuelUsedText.Text = Helper.FormatNumber(IdleFuelUsed, 1, true) + Helper.GetUM(UnitOfMeasures.Volume, false);
			DefUsedText.Text = Helper.FormatNumber(DefUsed, 1, true) + Helper.GetUM(UnitOfMeasures.Volume, false);

			// The truck number row in the summary is hidden when the trip has no truck number.
			if (TripEngine.Data.TruckNo == "")
				TripTruckNoLayout.IsVisible = false;
			else
			{
				TripTruckNoLayout.IsVisible = true;
				TripVehicleNoText.Text = TripEngine.Data.TruckNo;
			}

			NonEngineFuelUsedTotalEntry.Text = TripEngine.Data.NonEngineFuelUsed.ToString();

			TripVINText.Text = Helper.FormatStringNA(TripEngine.Data.VIN);

			// Colours are set after all the text. Each SetTextColor call gets the raw value with
			// its label, so the helper judges the number and not the formatted string.
			Controls.SetTextColorNA(StartLocationEntry);
			Controls.SetTextColorNA(CurrentLocationEntry);
			Controls.SetTextColorNA(TripFromEntry);
			Controls.SetTextColorNA(TripToEntry);

			Controls.SetTextColorNA(VINText);
			Controls.SetTextColorNA(TripVINText);

			Controls.SetTextColor(TripEngine.Data.StartDate, TripStartDateText);
			Controls.SetTextColor(TripEngine.Data.EndDate, TripEndDateText);
			Controls.SetTextColor(TripEngine.Data.StartOdometer, TripStartOdometerText);
			Controls.SetTextColor(TripEngine.Data.EndOdometer, TripEndOdometerText);
			Controls.SetTextColor(TripDuration, TripDurationText);
			Controls.SetTextColor(TripDistance, TripDistanceText);

			Controls.SetTextColor(TripTotalHours, TripTotalHoursText);
			Controls.SetTextColor(TripIdleHours, TripIdleHoursText);
			Controls.SetTextColor(TripFuelUsed, TripFuelUsedText);
			Controls.SetTextColor(TripIdleFuelUsed, TripIdleFuelUsedText);
			Controls.SetTextColor(TripDefUsed, TripDefUsedText);

			Controls.SetTextColor(TripFuelEconomy, TripFuelEconomyText);
			Controls.SetTextColor(TripDriveEconomy, TripDriveEconomyText);
			Controls.SetTextColor(AvgFuelEcon, AvgFuelEconomyText);
			Controls.SetTextColor(TripDefEconomy, TripDefEconomyText);

			Controls.SetTextColor(Odometer, OdometerText);
			Controls.SetTextColor(TotalFuelUsed, FuelUsedText);
			Controls.SetTextColor(IdleFuelUsed, IdleFuelUsedText);
			Controls.SetTextColor(DefUsed, DefUsedText);
			Controls.SetTextColor(TotalHours, TotalHoursText);
			Controls.SetTextColor(IdleHours, IdleHoursText);

			Controls.SetTextColor(FuelRemaining, FuelRemainingText);
			Controls.SetTextColor(DistanceRemaining, DistanceRemainingText);
			Controls.SetTextColor(DefRemaining, DefRemainingText);
			Controls.SetTextColor(DefDistanceRemaining, DefDistRemainingText);

			// Buttons are redrawn only when the caller asks for it.
			if (IsUpdateButtons)
				ShowButtons();
		}

		private async Task ShowTrip()
		{
			// This flag is used once: it is cleared, and the first entry in TripNames is loaded as
			// a previous trip before the checks below.
			if (TripEngine.IsShowingCurrentTrip)
			{
				TripEngine.IsShowingCurrentTrip = false;
				await ShowPreviousTrip(TripEngine.TripNames[0]);
			}

			// Only one branch runs, in this order: a trip in progress, then a page not yet loaded,
			// then a selected trip, and last the most recent trip.
			if (TripEngine.IsStarted)
			{
				await ShowCurrentTrip();
				await UpdateUI();
			}
			else if (!IsPageLoaded)
			{
				// A page shown for the first time without a running trip starts out with a fresh
				// trip.
				await SetNewTrip();
				RefreshUI(true);
			}
			else if (SelectedTripName != "")
			{
				// The selected trip is loaded, and UpdateUI then works out its figures from the
				// stored start and end values.
				ShowExistingTrip();
				await UpdateUI();
			}
			else if (!await ShowLastTrip())
			{
				// If there is no last trip to show, a fresh trip is set up instead.
				await SetNewTrip();
				RefreshUI(true);
			}

			// The scroll view goes back to the top whichever branch ran.
			await Controls.ScrollToTop(TripScrollView, false);
		}
	}
}
