/*
 * Keeps trip-related engine values flowing while the page is shown. On connect it sends one PID
 * list and sets up a second list, requested every second, through the adapter or a timer.
 * Disappearing stops that timer.
 */
using System;
using System.Threading;

namespace FennoVan
{
	public class TripPage : BasePage
	{
		const int RequestInterval = 1000;
		System.Threading.Timer RequestTimer;
		CommData.PID[] RequestPids;

		protected override void OnDisappearing ()
		{
			try
			{
				base.OnDisappearing();
				StopRequestTimer();
			}
			catch (Exception ex)
			{
				Helper.LogException("OnDisappearing - " + AppBase.CurrentPage.ToString(), ex);
			}
		}

		protected internal override void ConnectData ()
		{
			base.ConnectData();
			MonitorFaults();

			// Skip this stuff if we're coming back from BackgroundBehavior
			if (AppBase.IsBackground) return;

			HomeBase.Pids = new CommData.PID[6];
			HomeBase.Pids[0] = CommData.PID.Odometer;
			HomeBase.Pids[1] = CommData.PID.Distance;
			HomeBase.Pids[2] = CommData.PID.HiResDistance;
			HomeBase.Pids[3] = CommData.PID.FuelLevel;
			HomeBase.Pids[4] = CommData.PID.HiResFuelUsed;
			HomeBase.Pids[5] = CommData.PID.DEFTank;
			HomeBase.CommMessaging.SendPIDs(HomeBase.Pids);

			RequestPids = new CommData.PID[4];
			// Truck may have CNG or LPG fuel
			if (AppData.Storage.Data.UsesGaseousFuel)
				RequestPids[0] = CommData.PID.GaseousFuelUsed;
			else
				RequestPids[0] = CommData.PID.FuelUsed;
			RequestPids[1] = CommData.PID.IdleFuelUsed;
			RequestPids[2] = CommData.PID.IdleHours;
			RequestPids[3] = CommData.PID.TotalHours;
			SendOnRequestPids();

			if (!AppData.Storage.Data.IgnoreDEF)
				HomeBase.CommMessaging.SendPID(CommData.PID.DEFTank, 30000);
		}

		#region Request Timer

		void SendOnRequestPids ()
		{
			// Firmware 3.7 and later takes the interval in a single send. Older firmware gets a
			// timer, started only if none is running.
			if (Adapter.IsFWVersion_3_7_Plus)
				SendOnRequestPids(null);
			else if (RequestTimer == null)
				StartRequestTimer();
		}

		void SendOnRequestPids (object obj)
		{
			if (AppBase.IsEnding)
				return;
			HomeBase.CommMessaging.SendPIDs(RequestPids, TripPage.RequestInterval);
		}

		void StartRequestTimer ()
		{
			RequestTimer = new System.Threading.Timer(SendOnRequestPids, null, 0, TripPage.RequestInterval);
		}

		void StopRequestTimer ()
		{
			if (RequestTimer != null)
			{
				// Infinite due time and period stop further callbacks. Setting the field to null
				// lets the next connect start a new timer.
				RequestTimer.Change(-1, -1);
				RequestTimer = null;
			}
		}
		#endregion
	}
}
