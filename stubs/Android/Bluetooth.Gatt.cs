// Stands in for Android's Bluetooth LE GATT client (Android.Bluetooth: BluetoothGatt and its
// callback, services, characteristics and descriptors, GattStatus, ProfileState): Mono.Android is
// not available off the phone. As on Android, every callback comes on the GATT's own thread, in
// order; the peer is the simulated adapter (Stubs.Adapter.SimulatedAdapter).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using Java.Util;
using Stubs.Adapter;

namespace Android.Bluetooth
{
	public enum GattStatus
	{
		Success = 0,
		Failure = 257
	}

	public enum ProfileState
	{
		Disconnected = 0,
		Connecting = 1,
		Connected = 2,
		Disconnecting = 3
	}

	public partial class BluetoothGatt : Java.Lang.Object
	{
		// Time the radio takes to answer a request, so a callback never comes before the call
		// that asked for it has returned.
		private const int RadioDelay = 20;

		private readonly BluetoothDevice Device;
		private readonly BluetoothGattCallback Callback;
		private readonly BlockingCollection<Action> Callbacks = new BlockingCollection<Action>();
		private SimulatedAdapter.BleLink Link;
		private bool IsDisconnected;

		internal BluetoothGatt(BluetoothDevice device, BluetoothGattCallback callback)
		{
			Device = device;
			Callback = callback;
			Services = new List<BluetoothGattService>();

			Thread thread = new Thread(() =>
			{
				foreach (Action action in Callbacks.GetConsumingEnumerable()) action();
			});
			thread.IsBackground = true;
			thread.Start();

			// Auto-connect: the link opens once the adapter answers (it may be out of range for a
			// while); until then nothing is reported. A Disconnect before that cancels the attempt,
			// as on Android.
			Post(TryConnect, RadioDelay);
		}

		private void TryConnect()
		{
			if (IsDisconnected) return;
			Link = Device.Peer.OpenBle(this);
			if (Link != null) Callback.OnConnectionStateChange(this, GattStatus.Success, ProfileState.Connected);
			else Post(TryConnect, 500);
		}

		public IList<BluetoothGattService> Services { get; private set; }

		public bool DiscoverServices()
		{
			Post(() =>
			{
				if (Link == null || Link.IsClosed) return;
				Services = Link.Services;
				Callback.OnServicesDiscovered(this, GattStatus.Success);
			}, RadioDelay);
			return true;
		}

		public bool SetCharacteristicNotification(BluetoothGattCharacteristic characteristic, bool enable)
		{
			return characteristic != null;
		}

		public bool WriteDescriptor(BluetoothGattDescriptor descriptor)
		{
			Post(() =>
			{
				bool open = Link != null && !Link.IsClosed;
				if (open) Link.DescriptorWritten(descriptor);
				Callback.OnDescriptorWrite(this, descriptor, open ? GattStatus.Success : GattStatus.Failure);
			}, RadioDelay);
			return true;
		}

		public bool WriteCharacteristic(BluetoothGattCharacteristic characteristic)
		{
			if (Link == null || Link.IsClosed) return false;
			Link.Written(characteristic.Uuid.ToString(), characteristic.GetValue());
			return true;
		}

		/// <summary>
		/// Reads the link's signal strength: the -60 dBm the scan reports for the adapter.
		/// </summary>
		public bool ReadRemoteRssi()
		{
			Post(() =>
			{
				bool open = Link != null && !Link.IsClosed;
				Callback.OnReadRemoteRssi(this, open ? -60 : 0, open ? GattStatus.Success : GattStatus.Failure);
			}, RadioDelay);
			return true;
		}

		public void Disconnect()
		{
			IsDisconnected = true;
			SimulatedAdapter.BleLink link = Link;
			if (link == null || link.IsClosed) return;
			link.Close();
		}

		public void Close()
		{
			Disconnect();
			Callbacks.CompleteAdding();
		}

		/// <summary>The adapter's side: a notification of a characteristic's new value.</summary>
		internal void Notify(BluetoothGattCharacteristic characteristic, byte[] value)
		{
			Post(() =>
			{
				characteristic.SetValue(value);
				Callback.OnCharacteristicChanged(this, characteristic);
			}, 0);
		}

		/// <summary>The adapter's side: the link went down.</summary>
		internal void LinkLost()
		{
			Post(() => Callback.OnConnectionStateChange(this, GattStatus.Success, ProfileState.Disconnected), 0);
		}

		private void Post(Action action, int delay)
		{
			if (Callbacks.IsAddingCompleted) return;
			Callbacks.Add(() =>
			{
				if (delay > 0) Thread.Sleep(delay);
				action();
			});
		}
	}

	public abstract partial class BluetoothGattCallback : Java.Lang.Object
	{
		public virtual void OnConnectionStateChange(BluetoothGatt gatt, GattStatus status, ProfileState newState) { }

		public virtual void OnServicesDiscovered(BluetoothGatt gatt, GattStatus status) { }

		public virtual void OnReadRemoteRssi(BluetoothGatt gatt, int rssi, GattStatus status) { }

		public virtual void OnCharacteristicChanged(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic) { }

		public virtual void OnDescriptorWrite(BluetoothGatt gatt, BluetoothGattDescriptor descriptor, GattStatus status) { }
	}

	public partial class BluetoothGattService : Java.Lang.Object
	{
		public BluetoothGattService(UUID uuid)
		{
			Uuid = uuid;
			Characteristics = new List<BluetoothGattCharacteristic>();
		}

		public UUID Uuid { get; private set; }

		public IList<BluetoothGattCharacteristic> Characteristics { get; private set; }
	}

	public partial class BluetoothGattCharacteristic : Java.Lang.Object
	{
		private byte[] Value = new byte[0];

		public BluetoothGattCharacteristic(UUID uuid)
		{
			Uuid = uuid;
			Descriptors = new List<BluetoothGattDescriptor>();
		}

		public UUID Uuid { get; private set; }

		public IList<BluetoothGattDescriptor> Descriptors { get; private set; }

		public BluetoothGattDescriptor GetDescriptor(UUID uuid)
		{
			foreach (BluetoothGattDescriptor descriptor in Descriptors)
			{
				if (descriptor.Uuid.Equals(uuid)) return descriptor;
			}
			return null;
		}

		public bool SetValue(byte[] value)
		{
			Value = value;
			return true;
		}

		public byte[] GetValue()
		{
			return Value;
		}
	}

	public partial class BluetoothGattDescriptor : Java.Lang.Object
	{
		public static readonly IList<byte> EnableNotificationValue = new byte[] { 1, 0 };
		public static readonly IList<byte> DisableNotificationValue = new byte[] { 0, 0 };

		private byte[] Value = new byte[0];

		public BluetoothGattDescriptor(UUID uuid, BluetoothGattCharacteristic characteristic)
		{
			Uuid = uuid;
			Characteristic = characteristic;
		}

		public UUID Uuid { get; private set; }

		public BluetoothGattCharacteristic Characteristic { get; private set; }

		public bool SetValue(byte[] value)
		{
			Value = value;
			return true;
		}

		public byte[] GetValue()
		{
			return Value;
		}
	}
}
