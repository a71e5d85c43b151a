/*
 * Shows the details of one dealer picked from earlier search results. While a busy indicator
 * blocks touch and rotation, a worker thread fetches fuller details and a road distance. The
 * constructor takes the result at Dealers.DealerIndex, hides the page content and queues
 * GetDealerDetailThread. That method hands back to the main thread, where DealerThreadEvent hides
 * the indicator and ShowDealer either fills the texts or raises an alert. SearchError carries a
 * failure from the worker to the main thread and is cleared once it has been reported.
 */
using System;
using System.Threading;
using System.Linq;
using System.Text;
using Xamarin.Forms;
using Xamarin;
	using DalleLor;

namespace FennoVan
{
	public partial class	Dealer : BasePage
	{

		string  DistanceUM;
		int		DealerIndex;
		DealerSearch.SearchResult
				SearchResult;
		bool	SearchError;

		public Dealer()
		{	//	FennoVan.Dealer
			InitializeComponent();													//	XAML page components
			InitializeComponents();
			
			InitializeComponents();			//	page components
			DealerIndex = Dealers.DealerIndex;
			
			// DistanceUM is the unit label that ShowDealer appends to every distance, chosen by
			// the truck's metric setting.
			DistanceUM = Truck.IsMetric ? Language.Base.Faults_DistanceMetric : Language.Base.Faults_Distance;
			
			ShowProgressBar();
			SetDealerDisplay(false);
			
			// SearchResult must be assigned before the work item is queued, because the worker
			// thread reads and updates it.
			SearchResult = DealerSearch.SearchResults[DealerIndex];
			
			ThreadPool.QueueUserWorkItem((o) => 
			                             { GetDealerDetailThread(); });
		}


		///<summary>Initialise page components</summary>
		protected internal override void InitializeComponents()
		{	//	Dealer
			InitializeComponents(this, App.Pages.Dealer);							//	App components

			ShowNavBar(NavLayout);													//	Local components

			ControlsBase.SetRowHeader(DealerTitle, Language.Base.Faults_DealerTitle, TextSizes.TextBody);
			ControlsBase.SetRowText(  DealerText,														TextSizes.TextBody);
			ControlsBase.SetRowLink(  PhoneNoText,														TextSizes.TextBody);
			ControlsBase.SetRowLink(  WebsiteText,														TextSizes.TextBody);
			ControlsBase.SetButton(   ShowMapButton, Language.Base.Faults_ShowMapButton, ButtonColors.Blue);
		}


		#region  ----- Page events ------------------------------------------

		protected internal override void OnResume()
		{	//	FennoVan.Dealer
			base.OnResume();

			// Each time the page resumes, the left swipe is pointed back at the Dealer gesture
			// target.
			OnGestureDetector.SwipeLeft = GesturesBase.SwipesLeft.Dealer;
		}

		#endregion

		#region  ----- Functional methods -----------------------------------

		void	SetDealerDisplay(bool IsVisible)
		{	//	FennoVan.Dealer
			DealerLayout.IsVisible = IsVisible;
			ButtonLayout.IsVisible = IsVisible;
			
			NavLayout.IsVisible   = IsVisible;
		}

		void	ShowProgressBar()
		{	//	FennoVan.Dealer
			AppBase.AllowTouch    = false;
			AppBase.AllowRotation = false;
			
			ProgressText.IsVisible = true;
			
			AnimateProgress(true);
		}

		void	HideProgressBar()
		{	//	FennoVan.Dealer
			// Returns early when the indicator is already hidden, so touch and rotation are
			// restored only after ShowProgressBar has locked them.
			if  (SearchProgress.IsVisible == false)
				return;
			
			ProgressText.IsVisible = false;
			
			AnimateProgress(false);
			
			AppBase.AllowTouch    = true;
			// Rotation is set from the ForcePortrait setting through DeviceHelper rather than
			// simply switched back on.
			AppBase.AllowRotation = DeviceHelper.AllowRotation(App.Settings.Data.ForcePortrait);
		}

		void	AnimateProgress(bool Start)
		{
			if  (Start)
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
		
		void	GetDealerDetailThread()
		{	//	FennoVan.Dealer
			try
			{
				DealerSearch.GetDealerDetail(SearchResult);
				// A zero road distance after the detail lookup triggers a separate distance
				// lookup; an exception from either call sets SearchError instead of escaping the
				// worker.
				if (SearchResult.RoadDistance == 0)
					SearchResult.RoadDistance = DealerSearch.GetDistance(SearchResult);
			}
			catch
			{
				SearchError = true;
			}

			// Controls are touched only on the main thread, so the handover happens whether or not
			// the lookup failed.
			Device.BeginInvokeOnMainThread(() => 
			                               {
				DealerThreadEvent();
			});
		}

		void	DealerThreadEvent()
		{	//	Dealer
			HideProgressBar();
			
			// The navigation bar is shown even on error, so the user can leave while the dealer
			// content stays hidden.
			NavLayout.IsVisible = true;
			
			if  (ShowDealer() == false)
				return;
			
			SetDealerDisplay(true);
		}
		
		protected internal override void ConnectData()
		{	//	FennoVan.Dealer
			base.ConnectData();														//	Connect to device and monitor faults
			
			MonitorFaults();
		}

		bool	ShowDealer()
		{	//	FennoVan.Dealer
			if  (SearchError == true)
			{
				SearchError = false;
				
				Xamarin.Helper.ShowAlert(Language.Base.Faults_DealerTitle, Language.Base.Faults_NoRoadDistance);
				return false;
			}
			
			StringBuilder
				DealerInfo = new StringBuilder();
			
			DealerInfo.Append(SearchResult.Name    + "\r\n");
			DealerInfo.Append(SearchResult.Address + "\r\n");
			// A road distance still at zero falls back to the air distance. For example, an
			// AirDistance of 12.34 is formatted to one decimal and shown with "air" and the unit
			// label.
			if (SearchResult.RoadDistance == 0)
				DealerInfo.Append(Helper.FormatNumber(SearchResult.AirDistance, 1) + " air " + DistanceUM);
			else
				DealerInfo.Append(Helper.FormatNumber(SearchResult.RoadDistance, 1) + " road " + DistanceUM);

			DealerText.Text = DealerInfo.ToString();
			
			// An empty phone number or website hides its link, so the click handlers below only
			// act on text that was filled in.
			if  (SearchResult.PhoneNo == "")
				PhoneNoText.IsVisible = false;
			else
				PhoneNoText.Text = SearchResult.PhoneNo;
			
			if  (SearchResult.Website == "")
				WebsiteText.IsVisible = false;
			else
				WebsiteText.Text = SearchResult.Website;
			
			return true;
		}


		#endregion
		#region  ----- User Actions -----------------------------------------------------------------
		
		void ShowMapButton_Clicked(object sender, EventArgs e)
		{	//	FennoVan.Dealer
			StringBuilder
				MapUrl = new StringBuilder("http://maps.google.com/maps?");
			
			// The route runs from the current GPS position as the start address to the dealer's
			// latitude and longitude as the destination.
			MapUrl.Append("saddr=" + GPSData.LatitudeString + ","   + GPSData.LongitudeString);
			MapUrl.Append("&daddr=" + SearchResult.Latitude + "," + SearchResult.Longitude);
			
			Uri
				MyUrl = new Uri(MapUrl.ToString());

			DeviceHelper.NavigateURL(MapUrl.ToString());
		}
		
		void PhoneNo_Clicked(object sender, EventArgs e)
		{	//	FennoVan.Dealer
			DeviceHelper.DialPhoneNo(PhoneNoText.Text);
			
		}

		void Website_Clicked(object sender, EventArgs e)
		{	//	FennoVan.Dealer
			DeviceHelper.NavigateURL(WebsiteText.Text);
		}

		#endregion

	}	//	Dealer
}
