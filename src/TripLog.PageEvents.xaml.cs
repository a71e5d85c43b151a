/*
 * Event handlers for the trip page, which pass user input to the trip engine and app settings.
 * Entry and editor handlers hide the keyboard and then call matching edit methods. Double-click
 * handlers open a location view unless that location was entered by the user. Checkbox handlers
 * flip their own box, copy the value into App.Settings.Data and set App.Settings.IsUpdated. Button
 * handlers disable all buttons while an awaited trip or fuel action runs.
 */
using System;

using Xamarin.Forms;

using Acr.UserDialogs;

namespace FennoVan
{
    public partial class TripLog : AsyncBasePage
    {
        #region Location

        private void CurrentLocationEntry_Completed(object sender, EventArgs e)
        {
            // The keyboard is hidden first, so the edit step runs after the user has finished
            // typing.
            DalleLor.DeviceHelper.HideKeyboard();
            CurrentLocationEntry_Edit();
        }

        private async void CurrentLocation_DoubleClicked(object sender, EventArgs e)
        {
            // The early return guards on IsUserEndLocation, the same check TripTo_DoubleClicked
            // uses, and false is passed to ShowTripLocation just as that handler does.
            if (TripEngine.Data.IsUserEndLocation)
                return;

            await ShowTripLocation(false, Language.Base.Trip_CurrentLocation);
        }

        private void TripFromEntry_Focused(object sender, EventArgs e)
        {
            // The flag is set when the field gains focus, and none of these handlers clears it.
            IsEditingStartLocation = true;
        }

        private void TripFromEntry_Completed(object sender, EventArgs e)
        {
            DalleLor.DeviceHelper.HideKeyboard();
            TripFromEntry_Edit();
        }

        private async void TripFrom_DoubleClicked(object sender, EventArgs e)
        {
            // A start location entered by the user is left as is, and the location view is not
            // shown for it.
            if (TripEngine.Data.IsUserStartLocation)
                return;

            await ShowTripLocation(true, Language.Base.Trip_StartLocation);
        }

        private void TripToEntry_Focused(object sender, EventArgs e)
        {
            IsEditingEndLocation = true;
        }

        private void TripToEntry_Completed(object sender, EventArgs e)
        {
            DalleLor.DeviceHelper.HideKeyboard();
            TripToEntry_Edit();
        }

        private async void TripTo_DoubleClicked(object sender, EventArgs e)
        {
            if (TripEngine.Data.IsUserEndLocation)
                return;

            await ShowTripLocation(false, Language.Base.Trip_EndLocation);
        }

        #endregion

        #region Notes

        private void StartNotesEditor_Completed(object sender, EventArgs e)
        {
            // Completed events are ignored while the trip info layout is hidden, so the notes stay
            // unchanged.
            if (!TripInfoLayout.IsVisible)
                return;

            DalleLor.DeviceHelper.HideKeyboard();

            // The trimmed text is stored and written back to both editors, so they stay in step.
            // For example, "  fuel stop " becomes "fuel stop" in StartNotesEditor and
            // TripNotesEditor.
            TripEngine.Data.Notes = StartNotesEditor.Text.Trim();
            StartNotesEditor.Text = TripEngine.Data.Notes;
            TripNotesEditor.Text = TripEngine.Data.Notes;
        }

        private void TripNotesEditor_Completed(object sender, EventArgs e)
        {
            DalleLor.DeviceHelper.HideKeyboard();
            TripNotesEditor_Edit();
        }

        #endregion

        #region UsedFuel

        private async void NonEngineFuelUsedEntry_Completed(object sender, EventArgs e)
        {
            DalleLor.DeviceHelper.HideKeyboard();

            // The UI is refreshed only after the awaited edit returns, so it shows the value that
            // edit produced.
            await NonEngineFuelUsedEntry_Edit();
            RefreshUI(false);
        }

        #endregion

        #region Auto Email / DeleteTrip / Ignores Checkboxes
        private void AutoEmail_Checked(object sender, EventArgs e)
        {
            // The handler inverts IsChecked itself and then stores the new value. Settings are
            // only marked as updated here and are not saved in this handler.
            AutoEmailCheckBox.IsChecked = !AutoEmailCheckBox.IsChecked;
            App.Settings.Data.TripAutoEmail = AutoEmailCheckBox.IsChecked;
            App.Settings.IsUpdated = true;
        }

        private void DeleteTrip_Checked(object sender, EventArgs e)
        {
            // The same toggle-then-store pattern is used for the delete-trip setting.
            DeleteTripCheckBox.IsChecked = !DeleteTripCheckBox.IsChecked;
            App.Settings.Data.TripDeleteTrip = DeleteTripCheckBox.IsChecked;
            App.Settings.IsUpdated = true;
        }

        private async void IgnoreOdometer_Checked(object sender, EventArgs e)
        {
            IgnoreOdometerCheckBox.IsChecked = !IgnoreOdometerCheckBox.IsChecked;
            App.Settings.Data.TripIgnoreOdometer = IgnoreOdometerCheckBox.IsChecked;
            App.Settings.IsUpdated = true;

            // The speed check runs after the odometer setting has been stored, so it sees the new
            // value.
            await TripEngine.CheckForSpeed();
        }

        /// <summary>
        /// The location timer follows TripEngine.IgnoreGPSLocation, which is read after the setting is
        /// stored. The timer stops while GPS is ignored and restarts when it is not.
        /// </summary>
        private void IgnoreLocation_Checked(object sender, EventArgs e)
        {
            IgnoreLocationCheckBox.IsChecked = !IgnoreLocationCheckBox.IsChecked;
            App.Settings.Data.TripIgnoreLocation = IgnoreLocationCheckBox.IsChecked;
            App.Settings.IsUpdated = true;

            if (TripEngine.IgnoreGPSLocation)
                StopLocationTimer();
            else
                StartLocationTimer();
        }

        #endregion

        #region Buttons (Trip)

        /// <summary>
        /// One button both starts and ends a trip, chosen by TripEngine.IsStarted. Buttons stay disabled
        /// until the awaited step returns, so a second tap cannot run another trip action alongside
        /// it.
        /// </summary>
        private async void StartButton_Clicked(object sender, EventArgs e)
        {
            EnableButtons(false);

            if (TripEngine.IsStarted)
                await EndTrip();
            else
                await StartTrip();

            EnableButtons(true);
        }

        private async void EmailButton_Clicked(object sender, EventArgs e)
        {
            // Buttons are disabled around the email step, as for the other trip actions.
            // EnableButtons(true) runs only if EmailTrip returns without throwing.
            EnableButtons(false);
            await EmailTrip();
            EnableButtons(true);
        }

        private async void DeleteButton_Clicked(object sender, EventArgs e)
        {
            EnableButtons(false);
            await DeleteTrip();
            EnableButtons(true);
        }

        private async void SideTripButton_Clicked(object sender, EventArgs e)
        {
            EnableButtons(false);
            await StartSideTrip();
            EnableButtons(true);
        }

        #endregion

        #region Buttons (Map/Fuel)


        private async void FillUpButton_Clicked(object sender, EventArgs e)
        {
            EnableButtons(false);
            await FuelFillUp();
            EnableButtons(true);
        }

        private async void PartialFuelFilledButton_Clicked(object sender, EventArgs e)
        {
            // The keyboard is hidden before PartialFuelFilled_Edit is awaited.
            DalleLor.DeviceHelper.HideKeyboard();

            // UpdatePartialFuelFilled runs only when the edit returns true. Unlike the other
            // button handlers, this one does not disable the buttons.
            if (!await PartialFuelFilled_Edit())
                return;

            await UpdatePartialFuelFilled();
        }

        #endregion
    }
}
