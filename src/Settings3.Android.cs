/*
 * Builds and runs the fuel-tank settings page: a tank-type picker, primary and secondary capacity
 * entries, and "full" and "not full" level thresholds, each in a row that expands when its link is
 * tapped. Each edit method parses its entry, checks it, writes it into App.Settings.Data and puts
 * the normalised text back. The Completed handlers call one edit method when a row is closed or
 * confirmed, and keep the row open on failure. EditPage runs all four edit methods in order when
 * the page disappears or Back is pressed. The two threshold fields carry parsed values between
 * calls so each threshold can be checked against the other.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace FennoVan
{
	public partial class Settings3 : SettingsPage
	{
		#region INITIALIZE COMPONENTS

		PageLink FuelTankTypeLink;
		PageLink PrimaryFuelCapacityLink;
		PageLink SecondaryFuelCapacityLink;
		PageLink TankFuelLevelFullLink;
		PageLink TankFuelLevelNotFullLink;

		/// <summary>
		/// Parsed threshold values kept between calls, so each threshold check can compare against
		/// the other. Both start from the saved settings values until their edit methods have
		/// parsed a value.
		/// </summary>
		short TankFuelLevelFull;
		short TankFuelLevelNotFull;

		/// <summary>
		/// InitializeComponent loads the XAML controls that InitializeComponents then fills, so it
		/// has to run first.
		/// </summary>
		public Settings3()
		{
			InitializeComponent();
			InitializeComponents();
		}

		protected internal override void InitializeComponents()
		{
			// The base setup and the nav bar run on every call; only the row building below is
			// guarded.
			base.InitializeComponents(this, App.Pages.Settings);

			ShowNavBar(NavLayout);

			// The links are created only once, so a repeated call does not add a second set of
			// picker items or links.
			if (FuelTankTypeLink != null)
				return;

			ControlsBase.SetRowHeader(SettingsTitle, Language.Base.Settings_FuelTanksTitle, TextSizes.TextBody);

			FuelTankTypeLink = ControlsBase.GetPageLink(FuelTankTypeLayout, Language.Base.Settings_FuelTankType, Language.Base.Settings_FuelTankTypeText, TextSizes.TextToast);
			PrimaryFuelCapacityLink = ControlsBase.GetPageLink(PrimaryFuelCapacityLayout, Language.Base.Settings_PrimaryFuelCapacity, Language.Base.Settings_PrimaryFuelCapacityText, TextSizes.TextToast);
			SecondaryFuelCapacityLink = ControlsBase.GetPageLink(SecondaryFuelCapacityLayout, Language.Base.Settings_SecondaryFuelCapacity, Language.Base.Settings_SecondaryFuelCapacityText, TextSizes.TextToast);
			TankFuelLevelFullLink = ControlsBase.GetPageLink(TankFuelLevelFullLayout, Language.Base.Settings_TankFuelLevelFull, Language.Base.Settings_TankFuelLevelFullText, TextSizes.TextToast);
			TankFuelLevelNotFullLink = ControlsBase.GetPageLink(TankFuelLevelNotFullLayout, Language.Base.Settings_TankFuelLevelNotFull, Language.Base.Settings_TankFuelLevelNotFullText, TextSizes.TextToast);

			// The numeric keyboard only shapes input, so the edit methods still parse and reject
			// text that is not a number.
			ControlsBase.SetRowEntry(PrimaryFuelCapacityEntry, "", Keyboard.Numeric);
			ControlsBase.SetRowEntry(SecondaryFuelCapacityEntry, "", Keyboard.Numeric);
			ControlsBase.SetRowEntry(TankFuelLevelFullEntry, "", Keyboard.Numeric);
			ControlsBase.SetRowEntry(TankFuelLevelNotFullEntry, "", Keyboard.Numeric);

			ControlsBase.SetControl(FuelTankTypeTitle, Language.Base.Settings_FuelTankType, TextSizes.TextButton);

			FuelTankTypePicker.Title = Language.Base.Settings_FuelTankType;
			FuelTankTypePicker.Items.Add(Language.Base.Settings_FuelTankTypeSingle);
			FuelTankTypePicker.Items.Add(Language.Base.Settings_FuelTankTypeDual);
			FuelTankTypePicker.Items.Add(Language.Base.Settings_FuelTankTypeDifferent);

			FuelTankTypePicker.SelectedIndex = (int)App.Settings.Data.FuelTankType;

			PrimaryFuelCapacityEntry.Text = App.Settings.Data.PrimaryFuelCapacity.ToString();
			SecondaryFuelCapacityEntry.Text = App.Settings.Data.SecondaryFuelCapacity.ToString();
			TankFuelLevelFullEntry.Text = App.Settings.Data.TankFuelLevelFull.ToString();
			TankFuelLevelNotFullEntry.Text = App.Settings.Data.TankFuelLevelNotFull.ToString();

			TankFuelLevelFull = App.Settings.Data.TankFuelLevelFull;
			TankFuelLevelNotFull = App.Settings.Data.TankFuelLevelNotFull;
		}

		protected override void OnDisappearing()
		{
			// The result is ignored here. If a field fails, the fields checked before it are
			// already saved, and the failed field and any after it keep their saved values.
			EditPage();
			base.OnDisappearing();
		}

		protected override bool OnBackButtonPressed()
		{
			// In Xamarin.Forms, returning true marks Back as handled, so a failed check keeps the
			// user on the page with the alert showing.
			if (!EditPage())
				return true;

			base.OnBackButtonPressed();
			return false;
		}

		#endregion

		#region ON RESUME

		/// <summary>
		/// Returns true only if all four checks pass. It stops at the first failure, so later
		/// fields are neither checked nor saved.
		/// </summary>
		bool EditPage()
		{
			// Full is checked before NotFull, so the full threshold is compared against the
			// not-full value from the previous pass (the saved value on the first pass).
			if (!PrimaryFuelCapacity_Edit()) return false;
			if (!SecondaryFuelCapacity_Edit()) return false;
			if (!TankFuelLevelFull_Edit()) return false;
			if (!TankFuelLevelNotFull_Edit()) return false;
			
			return true;
		}

		protected internal override void OnResume()
		{
			base.OnResume();

			OnGestureDetector.SwipeLeft = GesturesBase.SwipesLeft.Settings3;

			// Runs on each resume so the secondary capacity row matches the tank type saved in the
			// settings.
			CheckFuelTankType();
			DisplayData();
		}

		protected internal override void ShowDemo()
		{
			base.ShowDemo();
		}

		protected internal override void UpdateGUI()
		{
			base.UpdateGUI();
		}

		#endregion

		#region PAGE METHODS

		void DisplayData()
		{
		}

		#endregion

		#region FUEL TANK TYPE ANMD CAPACITY CHANGED

		/// <summary>
		/// Single hides the secondary row and its editor. Dual and Different show only the row, and
		/// its editor opens when the link is tapped. Any other value leaves visibility as it is.
		/// </summary>
		void CheckFuelTankType()
		{
			switch(App.Settings.Data.FuelTankType)
			{
				case App.FuelTankTypes.Single:

					SecondaryFuelCapacityView.IsVisible = false;
					SecondaryFuelCapacityLayout.IsVisible = false;
					SecondaryFuelCapacityLink.LineSeparator.IsVisible = false;
					break;

				case App.FuelTankTypes.Dual:
				case App.FuelTankTypes.Different:
					SecondaryFuelCapacityLayout.IsVisible = true;
					SecondaryFuelCapacityLink.LineSeparator.IsVisible = true;
					break;
			}
		}

		bool PrimaryFuelCapacity_Edit()
		{
			short value;

			// The "0" prefix lets empty text parse as 0, for example "" becomes "0", giving 0, and
			// "45" becomes "045", giving 45. "-5" becomes "0-5" and fails, and so does anything
			// above 32767.
			if (!short.TryParse("0" + PrimaryFuelCapacityEntry.Text, out value))
			{
				Xamarin.Helper.ShowAlert(Language.Base.Settings_PrimaryFuelCapacity, Language.Base.Settings_NumericError);
				return false;
			}

			App.Settings.Data.PrimaryFuelCapacity = value;
			PrimaryFuelCapacityEntry.Text = value.ToString();

			return true;
		}

		bool SecondaryFuelCapacity_Edit()
		{
			short value;

			if (!short.TryParse("0" + SecondaryFuelCapacityEntry.Text, out value))
			{
				Xamarin.Helper.ShowAlert(Language.Base.Settings_SecondaryFuelCapacity, Language.Base.Settings_NumericError);
				return false;
			}

			App.Settings.Data.SecondaryFuelCapacity = value;
			SecondaryFuelCapacityEntry.Text = value.ToString();

			return true;
		}

		bool TankFuelLevelFull_Edit()
		{
			// The parsed value goes straight into the field, so the next NotFull check compares
			// against it.
			if (!short.TryParse("0" + TankFuelLevelFullEntry.Text, out TankFuelLevelFull))
			{
				Xamarin.Helper.ShowAlert(Language.Base.Settings_TankFuelLevelFull, Language.Base.Settings_NumericError);
				return false;
			}

			// An empty or zero entry is turned into the lowest allowed level, 10, instead of being
			// rejected.
			if (TankFuelLevelFull == 0)
				TankFuelLevelFull = 10;

			if ((TankFuelLevelFull < 10) || (TankFuelLevelFull > 100))
			{
				Xamarin.Helper.ShowAlert(Language.Base.Settings_TankFuelLevelFull, Language.Base.Settings_TankFuelLevelFullError1);
				return false;
			}

			// With not-full at 20, a full value of 15 passes the 10–100 range check but is
			// rejected here, because full must be strictly higher.
			if (TankFuelLevelFull <= TankFuelLevelNotFull)
			{
				Xamarin.Helper.ShowAlert(Language.Base.Settings_TankFuelLevelFull, Language.Base.Settings_TankFuelLevelFullError2);
				return false;
			}

			App.Settings.Data.TankFuelLevelFull = TankFuelLevelFull;
			TankFuelLevelFullEntry.Text = TankFuelLevelFull.ToString();

			return true;
		}

		bool TankFuelLevelNotFull_Edit()
		{
			if (!short.TryParse("0" + TankFuelLevelNotFullEntry.Text, out TankFuelLevelNotFull))
			{
				Xamarin.Helper.ShowAlert(Language.Base.Settings_TankFuelLevelNotFull, Language.Base.Settings_NumericError);
				return false;
			}

			// There is no range check, only the ordering rule. With full at 80, any value from 0
			// to 79 is accepted and 80 is rejected.
			if (TankFuelLevelNotFull >= TankFuelLevelFull)
			{
				Xamarin.Helper.ShowAlert(Language.Base.Settings_TankFuelLevelNotFull, Language.Base.Settings_TankFuelLevelNotFullError);
				return false;
			}

			App.Settings.Data.TankFuelLevelNotFull = TankFuelLevelNotFull;
			TankFuelLevelNotFullEntry.Text = TankFuelLevelNotFull.ToString();

			return true;
		}

		#endregion
		
		#region GUI EVENTS

		void FuelTankType_Clicked(object sender, EventArgs e)
		{
			// Taps are ignored unless this page is the current one.
			if (AppBase.CurrentPage != this)
				return;

			FuelTankTypeView.IsVisible = !FuelTankTypeView.IsVisible;
			FuelTankTypeLink.LineSeparator.IsVisible = !FuelTankTypeLink.LineSeparator.IsVisible;
			CheckFuelTankType();
		}

		void FuelTankType_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The choice is saved at once, with no validation. The picker collapses and the
			// secondary row is updated for the new type.
			App.Settings.Data.FuelTankType = (App.FuelTankTypes)FuelTankTypePicker.SelectedIndex;
			FuelTankTypeView.IsVisible = false;
			FuelTankTypeLink.LineSeparator.IsVisible = true;
			CheckFuelTankType();
		}

		void PrimaryFuelCapacity_Clicked(object sender, EventArgs e)
		{
			if (AppBase.CurrentPage != this)
				return;

			PrimaryFuelCapacityView.IsVisible = !PrimaryFuelCapacityView.IsVisible;
			PrimaryFuelCapacityLink.LineSeparator.IsVisible = !PrimaryFuelCapacityLink.LineSeparator.IsVisible;

			// Opening a row focuses its entry. Closing it with a second tap goes through the same
			// check as pressing Enter.
			if (PrimaryFuelCapacityView.IsVisible)
				PrimaryFuelCapacityEntry.Focus();
			else
				PrimaryFuelCapacity_Completed(sender, e);
		}

		void PrimaryFuelCapacity_Completed(object sender, EventArgs e)
		{
			// On failure the row is forced open, and its separator hidden, even when the tap was
			// meant to close it, so the bad value stays in front of the user.
			if (!PrimaryFuelCapacity_Edit())
			{
				PrimaryFuelCapacityView.IsVisible = true;
				PrimaryFuelCapacityLink.LineSeparator.IsVisible = false;
				PrimaryFuelCapacityEntry.Focus();
				return;
			}

			PrimaryFuelCapacityView.IsVisible = false;
			PrimaryFuelCapacityLink.LineSeparator.IsVisible = true;
			DalleLor.DeviceHelper.HideKeyboard();
		}

		void SecondaryFuelCapacity_Clicked(object sender, EventArgs e)
		{
			if (AppBase.CurrentPage != this)
				return;

			SecondaryFuelCapacityView.IsVisible = !SecondaryFuelCapacityView.IsVisible;
			SecondaryFuelCapacityLink.LineSeparator.IsVisible = !SecondaryFuelCapacityLink.LineSeparator.IsVisible;

			if (SecondaryFuelCapacityView.IsVisible)
				SecondaryFuelCapacityEntry.Focus();
			else
				SecondaryFuelCapacity_Completed(sender, e);
		}

		/// <summary>
		/// Works like the primary handler, and the same pattern repeats for both threshold rows
		/// below.
		/// </summary>
		void SecondaryFuelCapacity_Completed(object sender, EventArgs e)
		{
			if (!SecondaryFuelCapacity_Edit())
			{
				SecondaryFuelCapacityView.IsVisible = true;
				SecondaryFuelCapacityLink.LineSeparator.IsVisible = false;
				SecondaryFuelCapacityEntry.Focus();
				return;
			}

			SecondaryFuelCapacityView.IsVisible = false;
			SecondaryFuelCapacityLink.LineSeparator.IsVisible = true;
			DalleLor.DeviceHelper.HideKeyboard();
		}

		void TankFuelLevelFull_Clicked(object sender, EventArgs e)
		{
			if (AppBase.CurrentPage != this)
				return;

			TankFuelLevelFullView.IsVisible = !TankFuelLevelFullView.IsVisible;
			TankFuelLevelFullLink.LineSeparator.IsVisible = !TankFuelLevelFullLink.LineSeparator.IsVisible;

			if (TankFuelLevelFullView.IsVisible)
				TankFuelLevelFullEntry.Focus();
			else
				TankFuelLevelFull_Completed(sender, e);
		}

		void TankFuelLevelFull_Completed(object sender, EventArgs e)
		{
			// A full value that is not above the current not-full value keeps this row open until
			// one of the two is changed.
			if (!TankFuelLevelFull_Edit())
			{
				TankFuelLevelFullView.IsVisible = true;
				TankFuelLevelFullLink.LineSeparator.IsVisible = false;
				TankFuelLevelFullEntry.Focus();
				return;
			}

			TankFuelLevelFullView.IsVisible = false;
			TankFuelLevelFullLink.LineSeparator.IsVisible = true;
			DalleLor.DeviceHelper.HideKeyboard();
		}

		void TankFuelLevelNotFull_Clicked(object sender, EventArgs e)
		{
			if (AppBase.CurrentPage != this)
				return;

			TankFuelLevelNotFullView.IsVisible = !TankFuelLevelNotFullView.IsVisible;
			TankFuelLevelNotFullLink.LineSeparator.IsVisible = !TankFuelLevelNotFullLink.LineSeparator.IsVisible;

			if (TankFuelLevelNotFullView.IsVisible)
				TankFuelLevelNotFullEntry.Focus();
			else
				TankFuelLevelNotFull_Completed(sender, e);
		}

		void TankFuelLevelNotFull_Completed(object sender, EventArgs e)
		{
			if (!TankFuelLevelNotFull_Edit())
			{
				TankFuelLevelNotFullView.IsVisible = true;
				TankFuelLevelNotFullLink.LineSeparator.IsVisible = false;
				TankFuelLevelNotFullEntry.Focus();
				return;
			}

			TankFuelLevelNotFullView.IsVisible = false;
			TankFuelLevelNotFullLink.LineSeparator.IsVisible = true;
			DalleLor.DeviceHelper.HideKeyboard();
		}

		#endregion
	}
}
