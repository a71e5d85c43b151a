namespace FennoVan 
{
	using System;
	using Xamarin.Forms.Xaml;   
#pragma warning disable CS1591 
	public partial class TPMS  : AsyncBasePage
	{
	     
		public TPMS ()
		{
			this.InitializeComponent();
		}
		
		private int TireIndex;
		private const string DashSeparator = " - ";
		private bool IsRefreshingUI;
		private int Axle = 1;
		private int TireNumber = 1;

		public override async System.Threading.Tasks.Task<bool> OnStart()
		{
			if (!await base.OnStart())
				return false;

			// OnResume runs the rest of the start-up after the base start has succeeded.
			await OnResume();
			return true;
		}

		private void CheckSelectedTire()
		{
			// Check for selected tire index
			this.TireIndex = -1;

			// Check if view is from the GA screen
			if (App.PreviousPageId == App.ClassId(App.Pages.DashView))
			{
				// Selected tire from GA screen
				int SelectedTire = DashView.SelectedTireNo;
				// A negative selection from the dash view means no tire was picked; a tire whose
				// axle is -999 is not accepted and the alert tire is used instead.
				if (SelectedTire >= 0)
				{
					// Validate selected tire
					if (App.Vehicle.Tires[SelectedTire].Axle != -999)
						// Select tire from GA screen
						this.TireIndex = SelectedTire;
				}
			}
			
			// Check for a tire alert
			if (this.TireIndex < 0)
				// Select alert tire
				this.TireIndex = App.Vehicle.TireAlertIndex;

			// Check for tire
			if (this.TireIndex >= 0)
			{
				// Set corresponding axle/tire number
				this.Axle = App.Vehicle.Tires[this.TireIndex].Axle + 1;
				// Axle and TireNumber are one-based on screen, while the stored tire values are
				// zero-based, hence the +1 on both.
				this.TireNumber = App.Vehicle.Tires[this.TireIndex].Number + 1;
			}
		}

		public override async System.Threading.Tasks.Task ShowPage(Xamarin.Forms.ContentPage ContentPage)
		{
			// Init page  
			await base.ShowPage(this);

			Controls.SetRowHeader(this.TPMSTitle, Language.Base.TPMS_Title, TextSizes.TextBody, 35);			
			Controls.SetRowTitle(this.AxleTitle, Language.Base.TPMS_Axle, TextSizes.TextBody);
			Controls.SetRowTitle (this.NumberTitle, Language.Base.TPMS_Number, TextSizes.TextBody); 
			Controls.SetRowTitle(this.PressureTitle, Language.Base.TPMS_Pressure, TextSizes.TextBody);
			Controls.SetRowTitle(this.TemperatureTitle, Language.Base.TPMS_Temperature, TextSizes.TextBody);
			Controls.SetRowTitle(this.LeakageRateTitle, Language.Base.TPMS_LeakageRate, TextSizes.TextBody);
			Controls.SetRowTitle(this.StatusTitle, Language.Base.TPMS_Status, TextSizes.TextBody);
			Controls.SetRowTitle(this.SensorStatusTitle, Language.Base.TPMS_SensorStatus, TextSizes.TextBody);
			Controls.SetRowTitle(this.TemperatureStatusTitle, Language.Base.TPMS_TemperatureStatus, TextSizes.TextBody);
			Controls.SetRowTitle(this.ElectricalFaultTitle, Language.Base.TPMS_ElectricalFault, TextSizes.TextBody);
			Controls.SetRowTitle(this.PressureLevelTitle, Language.Base.TPMS_PressureLevel, TextSizes.TextBody);			
			Controls.SetRowText(this.AxleText, TextSizes.TextBody);
			Controls.SetRowText(this.NumberText, TextSizes.TextBody);
			Controls.SetRowText(this.PressureText, TextSizes.TextBody);
			Controls.SetRowText(this.TemperatureText, TextSizes.TextBody);
			Controls.SetRowText(this.LeakageRateText, TextSizes.TextBody);
			Controls.SetRowText(this.StatusText, TextSizes.TextBody);
			Controls.SetRowText(this.SensorStatusText, TextSizes.TextBody);
			Controls.SetRowText(this.TemperatureStatusText, TextSizes.TextBody);
			Controls.SetRowText(this.ElectricalFaultText, TextSizes.TextBody);
			Controls.SetRowText(this.PressureLevelText, TextSizes.TextBody); 
			this.PrevButton.Text = Language.Base.TPMS_PrevButton;
			this.NextButton.Text = Language.Base.TPMS_NextButton;

			// Check if TPMS is disabled
			if (!App.Settings.Data.TPMSEnabled)
			{
				// Disable buttons
				this.PrevButton.IsEnabled = false;
				this.NextButton.IsEnabled = false;

				// With TPMS disabled, both navigation buttons stay off and the loop that sets
				// trailer flags and selects the tire is skipped.
				await App.Alert.ShowAlert(Language.Base.TPMS_Title, Language.Base.TPMS_Disabled, 0, 0, true);
				return;
			}

			// Init index
			int I = 0;
			// J holds the index of the first axle marked as trailer; -1 means none has been seen
			// yet, so only that first trailer axle is flagged as the front trailer axle.
			int J = -1;

			// Loop on axles
			for (int AxleIndex = 0; AxleIndex < 5; AxleIndex ++)
			{
				// Loop on tires
				for (int TireIndex = 0; TireIndex < App.Settings.Data.TPMSAxles[AxleIndex].Tires; TireIndex ++)
				{
					// Check if tire is on a trailer
					App.Vehicle.Tires[I].IsTrailer = App.Settings.Data.TPMSAxles[AxleIndex].IsTrailer;

					// Check for trailer
					if (App.Vehicle.Tires[I].IsTrailer)
					{
						// Check if front trailer axle is not init
						if (J < 0)
							// Save front trailer axle
							J = AxleIndex;

						// Check if it is the front trailer axle
						App.Vehicle.Tires[I].IsFrontTrailerAxle = AxleIndex == J;
					}
					I ++;
				}
			}

			// Check selected tire
			this.CheckSelectedTire();
		}

		public override async System.Threading.Tasks.Task<bool> ConnectData(bool ForceMonitoring = false, bool ForceShowVehicleVIN = false, bool IsReconnectingData = false, bool IsMoreDataToConnect = true)
		{
			// Connect Data
			if (!await base.ConnectData(ForceMonitoring, ForceShowVehicleVIN, IsReconnectingData, IsMoreDataToConnect))
				return false;

			// Check if TPMS is disabled
			if (!App.Settings.Data.TPMSEnabled)
				return true;

			// Send PID for data
			await App.CommData.SendPid(BFPIDs.SPNS_Tire1);

			// Check if vehicle has trailer tires
			if (App.Vehicle.HasTrailerTires)
				// Send PID for data
				await App.CommData.SendPid(BFPIDs.SPNS_Tire7);

			// Data connected
			await DataConnected();
			return true;
		}

		public override async System.Threading.Tasks.Task ShowDemo()
		{ 
			await base.ShowDemo();

			// Check if TPMS is disabled
			if (!App.Settings.Data.TPMSEnabled)
				return;

			RefreshUI();
		}

		public override async System.Threading.Tasks.Task<bool> UpdateGUI()
		{
			// Update GUI
			if (!await base.UpdateGUI())
				return false;

			// Check if TPMS is disabled
			if (!App.Settings.Data.TPMSEnabled)
				return false;

			RefreshUI();
			return true;
		}

		private void RefreshUI()
		{
			// Check if already refreshing UI page. It can happen on iOS sometimes.
			if (this.IsRefreshingUI)
				return;
			// The flag stops a second refresh from running while one is in progress, and it is
			// cleared only at the end of this method.
			this.IsRefreshingUI = true;

			// Init index
			this.TireIndex = 0;		

			// Loop on axles below current axle
			for (int AxleIndex = 0; AxleIndex < this.Axle - 1; AxleIndex ++)
				// Add tires to index
				this.TireIndex += App.Settings.Data.TPMSAxles[AxleIndex].Tires;

			// Add tire number to index
			this.TireIndex += this.TireNumber - 1;

			// Get tire data
			bool IsTrailer = App.Vehicle.Tires[this.TireIndex].IsTrailer;
			bool IsFrontTrailerAxle = App.Vehicle.Tires[this.TireIndex].IsFrontTrailerAxle;
			float Pressure = App.Vehicle.Tires[this.TireIndex].Pressure;
			float Temperature = App.Vehicle.Tires[this.TireIndex].Temperature;
			float LeakageRate = App.Vehicle.Tires[this.TireIndex].LeakageRate;
			TireStatuses Status = App.Vehicle.Tires[this.TireIndex].Status;
			TireSensorStatuses SensorStatus = App.Vehicle.Tires[this.TireIndex].SensorStatus;
			TirePressureLevels PressureLevel = App.Vehicle.Tires[this.TireIndex].PressureLevel;
			TireElectricalFaults ElectricalFault = App.Vehicle.Tires[this.TireIndex].ElectricalFault;
			TireTemperatureStatuses TemperatureStatus = App.Vehicle.Tires[this.TireIndex].TemperatureStatus;

			// Update axle
			this.AxleText.Text = Helper.FormatNumber(this.Axle, true);
			
			// Update number
			this.NumberText.Text = Helper.FormatNumber(this.TireNumber, true);			
			
			// Update pressure
			this.PressureText.Text = Helper.FormatNumber(Pressure) + Helper.GetUM(UnitOfMeasures.Pressure, false);
			
			// Update temperature
			this.TemperatureText.Text = Helper.FormatNumber(Temperature) + Helper.GetUM(UnitOfMeasures.Temp, false);
			
			// Update leakage rate
			this.LeakageRateText.Text = Helper.FormatNumber(LeakageRate * 60, 2, true) + Helper.GetUM(UnitOfMeasures.PerMinute, false);
			
			// Update status
			this.StatusText.Text = Helper.FormatEnum(Status);
			
			// Update sensor status
			this.SensorStatusText.Text = Helper.FormatEnum(SensorStatus);
			
			// Update pressure level
			this.PressureLevelText.Text = Helper.FormatEnum(PressureLevel);
			
			// Update electrical fault
			this.ElectricalFaultText.Text = Helper.FormatEnum(ElectricalFault);
			
			// Update temperature status
			this.TemperatureStatusText.Text = Helper.FormatEnum(TemperatureStatus);
			
			// Update axle text
			string Description = "";
			if (IsTrailer) Description = Language.Base.TPMS_Trailer;
			// The first axle, or the front trailer axle, is labelled front; every other axle is
			// labelled rear. Trailer tires get the trailer prefix before that label.
			if (this.Axle == 1 | IsFrontTrailerAxle) 
				Description += Language.Base.TPMS_Front;
			else
				Description += Language.Base.TPMS_Rear;
			this.AxleText.Text += DashSeparator + Description;

			// init description
			Description = "";

			// Check if there are 2 tires per axle
			if (App.Settings.Data.TPMSAxles[this.Axle - 1].Tires == 2)
			{
				// Check what is the tire position
				if (this.TireNumber == 1)
					Description = Language.Base.TPMS_Left;
				else
					Description = Language.Base.TPMS_Right;
			}
			else
			{
				// Check what is the tire position
				if (this.TireNumber <= 2)
					Description = Language.Base.TPMS_Left;
				else
					Description = Language.Base.TPMS_Right;

				// Check what is the tire position
				if (this.TireNumber == 1 | this.TireNumber == 4)
					Description += Language.Base.TPMS_Outside;
				else
					Description += Language.Base.TPMS_Inside;				
			}
			
			// Update number text
			this.NumberText.Text += DashSeparator + Description;
			
			// Update text colors
			Controls.SetTextColor(this.Axle, this.AxleText);
			Controls.SetTextColor(this.TireNumber, this.NumberText);
			Controls.SetTextColor(Pressure, this.PressureText);
			Controls.SetTextColor(Temperature, this.TemperatureText);
			Controls.SetTextColor(LeakageRate, this.LeakageRateText);
			// Status rows start with the NA colour and are recoloured below only when a critical
			// or warning condition applies.
			Controls.SetTextColorNA(this.StatusText);
			Controls.SetTextColorNA(this.SensorStatusText);
			Controls.SetTextColorNA(this.TemperatureStatusText);
			Controls.SetTextColorNA(this.ElectricalFaultText);
			Controls.SetTextColorNA(this.PressureLevelText);
			
			// Check if there is a leak
			if (LeakageRate > 0) LeakageRateText.TextColor = AppColor.DataCritical;
			
			// Check if there is a leak
			if (Status == TireStatuses.Leaking) StatusText.TextColor = AppColor.DataCritical;
			
			// Check if there is a pressure issue
			if (PressureLevel == TirePressureLevels.ExtremeOver ||
			    PressureLevel == TirePressureLevels.ExtremeUnder)
			{
				PressureText.TextColor = AppColor.DataCritical;
				PressureLevelText.TextColor = AppColor.DataCritical;
			}
			
			// Check if there is a temperature issue
			if (TemperatureStatus == TireTemperatureStatuses.Over)
			{
				TemperatureText.TextColor = AppColor.DataCritical;
				TemperatureStatusText.TextColor = AppColor.DataCritical;
			}
			
			// Check for warnings
			if (Status == TireStatuses.Error) StatusText.TextColor = AppColor.DataWarning;
			if (SensorStatus == TireSensorStatuses.Error) SensorStatusText.TextColor = AppColor.DataWarning;
			if (TemperatureStatus == TireTemperatureStatuses.Error)
			{
				TemperatureText.TextColor = AppColor.DataWarning;
				TemperatureStatusText.TextColor = AppColor.DataWarning;
			}
			if (PressureLevel == TirePressureLevels.Over ||
			    PressureLevel == TirePressureLevels.Under ||
			    PressureLevel == TirePressureLevels.AcrossAxle ||
			    PressureLevel == TirePressureLevels.Error)
			{
				PressureText.TextColor = AppColor.DataWarning; 
				PressureLevelText.TextColor = AppColor.DataWarning;
			}
			if (ElectricalFault == TireElectricalFaults.Faulted ||
			    ElectricalFault == TireElectricalFaults.Error)
				ElectricalFaultText.TextColor = AppColor.DataWarning;

			// UI refresh done
			this.IsRefreshingUI = false;
		}

		private void PrevButton_Clicked(object sender, EventArgs e) 
		{ 
			// Decrement tire number
			this.TireNumber --;

			// Check if tires are done
			if (this.TireNumber == 0)
			{
				// Decrement axle
				this.Axle --;

				// Check if axles are done
				if (this.Axle == 0)
					// Loop back to last axle
					this.Axle = App.TPMSAxles;

				// Get number of tires on axle
				this.TireNumber = App.Settings.Data.TPMSAxles[this.Axle - 1].Tires;
			}
			
			RefreshUI();
		}

		private void NextButton_Clicked(object sender, EventArgs e) 
		{ 
			// Increment tire number
			this.TireNumber ++;

			// Check if tires are done
			if (this.TireNumber > App.Settings.Data.TPMSAxles[this.Axle - 1].Tires)
			{
				// Increment axle
				this.Axle ++;

				// Init tire number
				this.TireNumber = 1;

				// Check if axles are done
				if (this.Axle > App.TPMSAxles)
					// Loop back to 1st axle
					this.Axle = 1;
			}

			RefreshUI();
		}	
	}
}
