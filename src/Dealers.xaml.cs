using System;
using DalleLor;
using Xamarin.Forms;
using Xamarin;
using Xamarin.Forms.Xaml;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using static FennoVan.AppBase;
using static FennoVan.ControlsBase;

namespace FennoVan
{
	public partial class Dealers : BasePage
	{
		private const int MaxRows = 20;
		int NofRows;
		byte NofSortedDealers;
		int SearchRadius;
		bool SearchError;
		string DistanceUM;

		public static int DealerIndex;

		Label[] DealerText = new Label[MaxRows];
		StackLayout[] DealerLayout = new StackLayout[MaxRows];
		bool SortByDealer = true;
		int[] DealerIndexes = new int[MaxRows];

		public Dealers()
		{
			InitializeComponent ();
			InitializeComponents();
			if (Truck.IsMetric)
			{
				DistanceUM = Language.Base.Faults_DistanceMetric;
			}
			else
			{
				DistanceUM = Language.Base.Faults_Distance;
			}
			SearchDealers();
		}

		protected override void OnDisappearing()
		{
			try
			{
				base.OnDisappearing ();
				if (App.IsEnding)
				{
					return;
				}
				EditRadius ();
			}
			catch (Exception ex)
			{
				Helper.LogException("OnDisappearing - "+CurrentPage.ToString(), ex);
			}
		}

		async Task CheckGPS()
		{
			if (GPSData.Exists)
			{
				return;
			}
			try
			{
				AppData.GPS.GetCurrentLocation (1000);
				await Task.Delay (1000, AppData.GPS.GetCurrentLocationCancel.Token);
			}
			catch
			{
			}
			if (!GPSData.Exists)
			{
				HideProgressBar ();
				Xamarin.Helper.ShowAlert (Language.Base.Faults_DealersTitle, Language.Base.Faults_NoGPS);
			}
		}

		protected internal override void OnResume()
		{
			base.OnResume ();
			OnGestureDetector.SwipeLeft = GesturesBase.SwipesLeft.Dealers;
			if (NofRows > 0)
			{
				ShowDealers ();
			}
		}

		protected internal override void InitializeComponents()
		{
			base.InitializeComponents (this, App.Pages.Dealers);
			ShowNavBar (NavLayout);
			SetRowHeader (DealersTitle, Language.Base.Faults_DealersTitle, TextSizes.TextBody);
			SetRowTitle (RadiusTitle, Language.Base.Faults_DealerSearchRadius, TextSizes.TextBody);
			SetRowTitle (RadiusUM, Helper.GetUM (Helper.UnitOfMeasures.Distance), TextSizes.TextBody);
			SetRowHint (ProgressText, Language.Base.Faults_DealersRetrieving, TextSizes.TextHint);
			SetRowEntry (RadiusEntry, "", Keyboard.Numeric);
			DealerLayout [0] = Dealer1Layout;
			DealerLayout [1] = Dealer2Layout;
			DealerLayout [2] = Dealer3Layout;
			DealerLayout [3] = Dealer4Layout;
			DealerLayout [4] = Dealer5Layout;
			DealerLayout [5] = Dealer6Layout;
			DealerLayout [6] = Dealer7Layout;
			DealerLayout [7] = Dealer8Layout;
			DealerLayout [8] = Dealer9Layout;
			DealerLayout [9] = Dealer10Layout;
			DealerLayout [10] = Dealer11Layout;
			DealerLayout [11] = Dealer12Layout;
			DealerLayout [12] = Dealer13Layout;
			DealerLayout [13] = Dealer14Layout;
			DealerLayout [14] = Dealer15Layout;
			DealerLayout [15] = Dealer16Layout;
			DealerLayout [16] = Dealer17Layout;
			DealerLayout [17] = Dealer18Layout;
			DealerLayout [18] = Dealer19Layout;
			DealerLayout [19] = Dealer20Layout;
			DealerText [0] = Dealer1Text;
			DealerText [1] = Dealer2Text;
			DealerText [2] = Dealer3Text;
			DealerText [3] = Dealer4Text;
			DealerText [4] = Dealer5Text;
			DealerText [5] = Dealer6Text;
			DealerText [6] = Dealer7Text;
			DealerText [7] = Dealer8Text;
			DealerText [8] = Dealer9Text;
			DealerText [9] = Dealer10Text;
			DealerText [10] = Dealer11Text;
			DealerText [11] = Dealer12Text;
			DealerText [12] = Dealer13Text;
			DealerText [13] = Dealer14Text;
			DealerText [14] = Dealer15Text;
			DealerText [15] = Dealer16Text;
			DealerText [16] = Dealer17Text;
			DealerText [17] = Dealer18Text;
			DealerText [18] = Dealer19Text;
			DealerText [19] = Dealer20Text;
			for (int n = 0; n < MaxRows; n++)
			{
				SetRowText (DealerText [n], TextSizes.TextBody);
			}
			SetButton (SortButton, Language.Base.Faults_SortDistanceButton, ButtonColors.Green);
			SetButton (FilterButton, Language.Base.Faults_UnFilterButton, ButtonColors.Blue);
			RadiusEntry.Text = App.Settings.Data.DealerSearchRadius.ToString ();
		}

		private void SetDealerDisplay(bool IsVisible)
		{
			DealersLayout.IsVisible = IsVisible;
			ButtonLayout.IsVisible = IsVisible;
			NavLayout.IsVisible = IsVisible;
		}

		void ShowProgressBar()
		{
			App.AllowTouch = false;
			App.AllowRotation = false;
			ProgressText.IsVisible = true;
			AnimateProgress (true);
		}

		void HideProgressBar()
		{
			if (!SearchProgress.IsVisible)
			{
				return;
			}
			ProgressText.IsVisible = false;
			AnimateProgress (false);
			App.AllowTouch = true;
            App.AllowRotation = DalleLor.DeviceHelper.AllowRotation(App.Settings.Data.ForcePortrait);
		}

		void AnimateProgress(bool Start)
		{
			if (Start)
			{
				SearchProgress.IsVisible = true;
				SearchProgress.IsRunning = true;
			}
			else
			{
				SearchProgress.IsVisible = false;
				SearchProgress.IsRunning = false;
			}
		}

		async void SearchDealers()
		{
			if (!AppData.Network.IsAvailable)
			{
				App.Alert.ShowAlert (Language.Base.Faults_NoNetwork);
			}
			await CheckGPS ();
			if (!GPSData.Exists || !AppData.Network.IsAvailable)
			{
				return;
			}
			ShowProgressBar ();
			SetDealerDisplay (false);

			ThreadPool.QueueUserWorkItem (o => FindDealersThread ());
		}

		void FindDealersThread()
		{
			String[] DealerNames = new String[DealerSearch.MaxDealers];
			NofSortedDealers = DealerSearch.NofOrderedDealers;
			if (NofSortedDealers > 0)
			{
				for (int n = 0; n < DealerNames.Length; n++)
				{
					if (DealerSearch.DealerOrder[n] > 0)
					{
						DealerNames [n] = DealerSearch.DealerNames [DealerSearch.DealerOrder [n]];
					}
				}
				try
				{
					DealerSearch.FindDealers (DealerNames, FilterSearch);
				}
				catch
				{
					SearchError = true;
				}
			}
			Device.BeginInvokeOnMainThread (() => DealersThreadEvent());
		}

        bool FilterSearch = true;

		void DealersThreadEvent()
		{
			HideProgressBar ();
			NavLayout.IsVisible = true;
			if (NofSortedDealers == 0)
			{
				Xamarin.Helper.ShowAlert (Language.Base.Faults_DealersTitle, Language.Base.Faults_NoDealersSet);
				return;
			}

			if (!ShowDealers())
			{
				ButtonLayout.IsVisible = true;
				NavLayout.IsVisible = true;
				return;
			}
			SetDealerDisplay (true);
		}

		protected internal override void ConnectData()
		{
			base.ConnectData ();
			MonitorFaults ();
		}

		protected internal override void ShowDemo()
		{
			base.ShowDemo ();
		}

		bool ShowDealers()
		{
			int n;

			for (n = 0; n < DealerText.Length; n++)
			{
				DealerText [n].Text = "";
			}
			NofRows = DealerSearch.SearchResults.Count;
			if (NofRows > MaxRows)
			{
				NofRows = MaxRows;
			}

			if (NofRows == 0)
			{
				if (SearchError)
				{
					SearchError = false;
					Xamarin.Helper.ShowAlert (Language.Base.Faults_DealersTitle, Language.Base.Faults_NoNetwork);
				}
				else
				{
					Xamarin.Helper.ShowAlert (Language.Base.Faults_DealersTitle, Language.Base.Faults_NoDealersFound);
				}
				return false;
			}
			if (App.IsDemoMode)
			{
				App.Alert.ShowQuickInfoMessage (Language.Base.Faults_DealersDemo);
				NofRows = Math.Min (NofRows, 2);
			}
			int Order = 0;
			float Dist = 32767;
			float[] Dists = null;
			if (SortByDealer == false)
			{
				Dists = new float[DealerSearch.SearchResults.Count];
				for (int i = 0; i < Dists.Length; i++)
				{
					if (DealerSearch.SearchResults [i].RoadDistance == 0)
					{
						Dists [i] = DealerSearch.SearchResults [i].AirDistance;
					}
					else
					{
						Dists [i] = DealerSearch.SearchResults [i].RoadDistance;
					}
				}
			}
			for (int i = 0; i < NofRows; i++)
			{
				if (SortByDealer)
				{
					Order = i;
				}
				else
				{
					Dist = 32767;
					for (int j = 0; j < Dists.Length; j++)
					{
						if (Dists [j] < Dist)
						{
							Dist = Dists [j];
							Order = j;
						}
					}
					Dists [Order] = float.MaxValue;
				}
				StringBuilder Text = new StringBuilder ();
				Text.Append(DealerSearch.SearchResults [Order].Name + "\r\n");
				Text.Append(DealerSearch.SearchResults [Order].Address + "\r\n");
				if (DealerSearch.SearchResults [Order].RoadDistance == 0)
				{
					Text.Append(Helper.FormatNumber (DealerSearch.SearchResults [Order].AirDistance, 1) + " air " + DistanceUM);
				}
				else
				{
					Text.Append(Helper.FormatNumber (DealerSearch.SearchResults [Order].RoadDistance, 1) + " road " + DistanceUM);
				}
				DealerText [i].Text = Text.ToString ();
				DealerIndexes [i] = Order;
				DealerLayout [i].IsVisible = true;
			}
			for (int i = NofRows; i < DealerText.Length; i++)
			{
				DealerLayout [i].IsVisible = false;
			}
			return true;
		}

		bool EditRadius()
		{
			if (!Int32.TryParse ("0" + RadiusEntry.Text.Trim (), out SearchRadius))
			{
				Xamarin.Helper.ShowAlert (Language.Base.Faults_DealerSearchRadius, Language.Base.Settings_NumericError);
				return false;
			}
			RadiusEntry.Text = SearchRadius.ToString ();
			if (SearchRadius == 0)
			{
				SearchRadius = 100;
			}
			if (App.Settings.Data.DealerSearchRadius == SearchRadius)
			{
				return true;
			}
			App.Settings.Data.DealerSearchRadius = SearchRadius;
			App.Settings.Save ();
			RadiusEntry.Text = SearchRadius.ToString ();
			SearchDealers ();
			return true;
		}

		void Dealer1_Clicked (object sender, EventArgs e)
		{
			Dealer_Clicked (0);
		}

		void Dealer2_Clicked (object sender, EventArgs e)
		{
			Dealer_Clicked (1);
		}

		void Dealer3_Clicked (object sender, EventArgs e)
		{
			Dealer_Clicked (2);
		}

		void Dealer4_Clicked (object sender, EventArgs e)
		{
			Dealer_Clicked (3);
		}

		void Dealer5_Clicked (object sender, EventArgs e)
		{
			Dealer_Clicked (4);
		}

		void Dealer6_Clicked (object sender, EventArgs e)
		{
			Dealer_Clicked (5);
		}

		void Dealer7_Clicked (object sender, EventArgs e)
		{
			Dealer_Clicked (6);
		}

		void Dealer8_Clicked (object sender, EventArgs e)
		{
			Dealer_Clicked (7);
		}

		void Dealer9_Clicked (object sender, EventArgs e)
		{
			Dealer_Clicked (8);
		}

		void Dealer10_Clicked (object sender, EventArgs e)
		{
			Dealer_Clicked (9);
		}

		void Dealer11_Clicked (object sender, EventArgs e)
		{
			Dealer_Clicked (10);
		}

		void Dealer12_Clicked (object sender, EventArgs e)
		{
			Dealer_Clicked (11);
		}

		void Dealer13_Clicked (object sender, EventArgs e)
		{
			Dealer_Clicked (12);
		}

		void Dealer14_Clicked (object sender, EventArgs e)
		{
			Dealer_Clicked (13);
		}

		void Dealer15_Clicked (object sender, EventArgs e)
		{
			Dealer_Clicked (14);
		}

		void Dealer16_Clicked (object sender, EventArgs e)
		{
			Dealer_Clicked (15);
		}

		void Dealer17_Clicked (object sender, EventArgs e)
		{
			Dealer_Clicked (16);
		}

		void Dealer18_Clicked (object sender, EventArgs e)
		{
			Dealer_Clicked (17);
		}

		void Dealer19_Clicked (object sender, EventArgs e)
		{
			Dealer_Clicked (18);
		}

		void Dealer20_Clicked (object sender, EventArgs e)
		{
			Dealer_Clicked (19);
		}

		void Dealer_Clicked(int Index)
		{
			DealerIndex = DealerIndexes [Index];
			Navigation.PushAsync (new Dealer ());
		}

		void Radius_Clicked (object sender, EventArgs e)
		{
			DeviceHelper.HideKeyboard ();
			RadiusEntry_Completed (sender, e);
		}

		void RadiusEntry_Completed (object sender, EventArgs e)
		{
			EditRadius ();
		}

		void SortButton_Clicked (object sender, EventArgs e)
		{
			if (SortByDealer)
			{
				SortByDealer = false;
				SortButton.Text = Language.Base.Faults_SortDealerButton;
			}
			else
			{
				SortByDealer = true;
				SortButton.Text = Language.Base.Faults_SortDistanceButton;
			}
			ShowDealers ();
		}

		void FilterButton_Clicked(object sender, EventArgs e)
		{
			if (FilterSearch)
			{
				FilterSearch = false;
				FilterButton.Text = Language.Base.Faults_FilterButton;
			}
			else
			{
				FilterSearch = true;
				FilterButton.Text = Language.Base.Faults_UnFilterButton;
			}
			SearchDealers ();
		}
	}
}
