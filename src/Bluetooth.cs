/*
 * Switches on the default Bluetooth adapter for the communication classes built on it, polling
 * until it reports enabled. It records whether it did the switching, so DisableBluetooth turns off
 * only an adapter it turned on itself.
 */
using System.Timers;
using Android.Bluetooth;
using System.Threading;
using Android.Content;

namespace FennoVan
{
	public class Bluetooth : CommBase
	{
		public BluetoothAdapter BTAdapter;
        public bool TurnOffBluetooth = false;

        public override bool EnableBluetooth()
        {
            TurnOffBluetooth = false;
            BTAdapter = BluetoothAdapter.DefaultAdapter;
			if (BTAdapter == null)
			{
				State = CommStates.NotConnected;
				LogNotificationError("Bluetooth is not available", EventIds.NoAdapter);
				return false;
			}
			if (!BTAdapter.IsEnabled)
			{
                TurnOffBluetooth = true;
				BTAdapter.Enable();
				// Budget in milliseconds: 100 ms polls give about 30 checks, roughly three
				// seconds, before BluetoothOff is reported.
				int NoOfRetrys = 3000;
				while (!BTAdapter.IsEnabled)
				{
					Thread.Sleep(100);
					NoOfRetrys -= 100;
					if (NoOfRetrys <= 0)
					{
						State = CommStates.BluetoothOff;
						return false;
					}
				}
                Thread.Sleep(100);
			}
			return true;
		}

		public void DisableBluetooth()
		{
			if (TurnOffBluetooth)
			{
				BTAdapter.Disable();
				TurnOffBluetooth = false;
			}
		}
	}
}
