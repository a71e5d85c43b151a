/*
 * Describes the Android phone to the app: make, model, serial, OS version and its parsed bytes,
 * and whether it is plugged in. The constructor registers a battery-change receiver whose
 * callback, HandleAction, updates _IsPowered, and Dispose unregisters it.
 */
using System;
using Android.Content;

using Xamarin.Forms;

namespace FennoVan
{
	public class Device: DeviceBase
	{
		private event BroadcastReceiverClass.HandleReceiverDelegate HandleReceiverEvent;

		public BroadcastReceiver PowerReceiver;
		
		private bool _IsPowered;
		public override bool IsPowered { get { return _IsPowered; } }
		/// <summary>
		/// BLE support depends on the first part of the OS version alone; for example, "8.1" gives
		/// 8 and qualifies, while "4.4" does not.
		/// </summary>
		public override bool IsBLECompatible { get { return VersionBytes[0]>=5; } }
		
		public Device(Types type)
		{
			// The parameter is ignored; Type is always set to Android.
			Type = Types.Android;

			this.Make = Android.OS.Build.Manufacturer;
			this.Model = Android.OS.Build.Model;
			this.SerialNo = Android.OS.Build.Serial;
			this.Version = Android.OS.Build.VERSION.Release;

			//Split Version into bytes
			string[] VersionParse = this.Version.Split('.');
			// Each dot-separated part must be a number from 0 to 255. For example, "8.1.0" gives
			// {8, 1, 0}, while a non-numeric part makes Byte.Parse throw inside the constructor.
			this.VersionBytes = new byte[VersionParse.Length];

			for (int i = 0; i < VersionParse.Length; i++)
			{
				this.VersionBytes[i] = Byte.Parse(VersionParse[i]);
			}

			// Battery broadcasts carry the "plugged" extra that HandleAction reads.
			IntentFilter Filter = new IntentFilter("android.intent.action.BATTERY_CHANGED");
			this.HandleReceiverEvent += new BroadcastReceiverClass.HandleReceiverDelegate(HandleAction);
			this.PowerReceiver = new BroadcastReceiverClass(this.HandleReceiverEvent);

			Context Context = DalleLor.DeviceHelper.Context;

			Context.RegisterReceiver(PowerReceiver, Filter);
		}
		
		private void HandleAction(string Action, Intent intent, Exception OnReceiveException)
		{
			// A nonzero "plugged" value from any power source means powered; 0, or a missing
			// extra, means not powered.
			_IsPowered = intent.GetIntExtra("plugged", 0)!=0;
		}

		private void UnregisterReceiver()
		{
			try
			{
				// The receiver is unregistered only while it is still held; any error
				// during unregistering is ignored.
				if (PowerReceiver != null)
				{
					Context Context = DalleLor.DeviceHelper.Context;

					Context.UnregisterReceiver(PowerReceiver);
					PowerReceiver = null;
				}
			}
			catch
			{
			}
		}

		public override void Dispose()
		{
			UnregisterReceiver();
		}

		/// <summary>
		/// Inside namespace FennoVan this class hides Xamarin.Forms.Device, so the pages' calls to
		/// Device.BeginInvokeOnMainThread land here and go on to Xamarin.Forms.
		/// </summary>
		public static void BeginInvokeOnMainThread(Action action)
		{
			global::Xamarin.Forms.Device.BeginInvokeOnMainThread(action);
		}

		private class BroadcastReceiverClass : BroadcastReceiver
		{
			public delegate void HandleReceiverDelegate(string Action, Intent intent, Exception ex);

			private HandleReceiverDelegate HandleReceiver;
			
			public BroadcastReceiverClass(HandleReceiverDelegate HandleReceiverEvent)
			{
				HandleReceiver=HandleReceiverEvent;
			}

			public override void OnReceive(Context context, Intent intent)
			{
				try
				{
					// Exceptions from the handler are swallowed so that a failing update doesn't
					// escape OnReceive.
					HandleReceiver(intent.Action, intent, null);
				}
				catch (Exception)
				{
				}
			}
		}
	}
}
