// Stands in for Android's Bluetooth radio API (Android.Bluetooth: BluetoothAdapter with LE scan,
// bonded devices and discovery, BluetoothDevice, the RFCOMM BluetoothSocket and its streams) and
// for the bits of Java the links reach through it (Java.Lang.Class/Reflect.Method for the hidden
// createBond/removeBond calls, Java.IO.IOException): Mono.Android is not available off the phone.
// The only device in range is the simulated adapter (Stubs.Adapter.SimulatedAdapter).
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Android.Content;
using Java.Util;
using Stubs.Adapter;

namespace Android.Bluetooth
{
	public enum BluetoothDeviceType
	{
		Unknown = 0,
		Classic = 1,
		Le = 2,
		Dual = 3
	}

	public partial class BluetoothAdapter : Java.Lang.Object
	{
		public interface ILeScanCallback
		{
			void OnLeScan(BluetoothDevice device, int rssi, byte[] scanRecord);
		}

		private static readonly BluetoothAdapter Radio = new BluetoothAdapter();

		private ILeScanCallback LeScan;

		/// <summary>The phone's radio.</summary>
		public static BluetoothAdapter DefaultAdapter
		{
			get { return Radio; }
		}

		public bool IsEnabled { get; private set; } = true;

		public bool IsDiscovering { get; private set; }

		public bool Enable()
		{
			IsEnabled = true;
			return true;
		}

		public bool Disable()
		{
			IsEnabled = false;
			return true;
		}

		public ICollection<BluetoothDevice> BondedDevices
		{
			get
			{
				List<BluetoothDevice> bonded = new List<BluetoothDevice>();
				foreach (BluetoothDevice device in SimulatedAdapter.DevicesInRange())
				{
					if (device.IsBonded) bonded.Add(device);
				}
				return bonded;
			}
		}

		/// <summary>Reports each LE device in range to the callback, on the radio's thread.</summary>
		public bool StartLeScan(ILeScanCallback callback)
		{
			if (!IsEnabled) return false;
			LeScan = callback;
			IList<BluetoothDevice> devices = SimulatedAdapter.DevicesInRange();
			StartRadioThread(() =>
			{
				foreach (BluetoothDevice device in devices)
				{
					if (device.Type == BluetoothDeviceType.Le && LeScan == callback) callback.OnLeScan(device, -60, new byte[0]);
				}
			});
			return true;
		}

		public void StopLeScan(ILeScanCallback callback)
		{
			if (LeScan == callback) LeScan = null;
		}

		/// <summary>Broadcasts ActionFound for each classic device in range, as discovery does.</summary>
		public bool StartDiscovery()
		{
			if (!IsEnabled) return false;
			IsDiscovering = true;
			IList<BluetoothDevice> devices = SimulatedAdapter.DevicesInRange();
			StartRadioThread(() =>
			{
				foreach (BluetoothDevice device in devices)
				{
					if (device.Type != BluetoothDeviceType.Classic || !IsDiscovering) continue;
					Android.App.Application.Context.SendBroadcast(new Intent(BluetoothDevice.ActionFound).PutExtra(BluetoothDevice.ExtraDevice, device));
				}
				IsDiscovering = false;
			});
			return true;
		}

		public bool CancelDiscovery()
		{
			IsDiscovering = false;
			return true;
		}

		private static void StartRadioThread(Action work)
		{
			Thread thread = new Thread(() =>
			{
				Thread.Sleep(50);
				work();
			});
			thread.IsBackground = true;
			thread.Start();
		}
	}

	public partial class BluetoothDevice : Java.Lang.Object
	{
		public const string ActionFound = "android.bluetooth.device.action.FOUND";
		public const string ExtraDevice = "android.bluetooth.device.extra.DEVICE";

		internal readonly SimulatedAdapter Peer;

		internal BluetoothDevice(SimulatedAdapter peer, string name, string address, BluetoothDeviceType type, bool bonded)
		{
			Peer = peer;
			Name = name;
			Address = address;
			Type = type;
			IsBonded = bonded;
		}

		public string Name { get; private set; }

		public string Address { get; private set; }

		public BluetoothDeviceType Type { get; private set; }

		internal bool IsBonded { get; private set; }

		/// <summary>The Java class, for the hidden createBond/removeBond methods.</summary>
		public Java.Lang.Class Class
		{
			get { return new Java.Lang.Class(this); }
		}

		public bool CreateBond()
		{
			IsBonded = true;
			return true;
		}

		public bool RemoveBond()
		{
			IsBonded = false;
			return true;
		}

		public BluetoothGatt ConnectGatt(Context context, bool autoConnect, BluetoothGattCallback callback)
		{
			return new BluetoothGatt(this, callback);
		}

		public BluetoothSocket CreateRfcommSocketToServiceRecord(UUID uuid)
		{
			return new BluetoothSocket(this, uuid);
		}

		public BluetoothSocket CreateInsecureRfcommSocketToServiceRecord(UUID uuid)
		{
			return new BluetoothSocket(this, uuid);
		}
	}

	public partial class BluetoothSocket : Java.Lang.Object
	{
		private readonly BluetoothDevice Device;
		private readonly UUID Uuid;
		private SimulatedAdapter.ClassicLink Link;

		internal BluetoothSocket(BluetoothDevice device, UUID uuid)
		{
			Device = device;
			Uuid = uuid;
		}

		public bool IsConnected
		{
			get { return Link != null && !Link.IsClosed; }
		}

		public Stream InputStream { get; private set; }

		public Stream OutputStream { get; private set; }

		/// <summary>Opens the serial port profile link; throws as Android does when nobody answers.</summary>
		public void Connect()
		{
			SimulatedAdapter.ClassicLink link = Device.Peer.OpenClassic(Uuid.ToString());
			if (link == null) throw new Java.IO.IOException("read failed, socket might closed or timeout");
			Link = link;
			InputStream = link.ToPhone;
			OutputStream = link.ToAdapter;
		}

		public void Close()
		{
			if (Link != null) Link.Close();
		}
	}

	/// <summary>
	/// Stands in for Mono.Android's InputStreamInvoker.IsDataAvailable on a socket's input stream.
	/// </summary>
	public static class StreamExtensions
	{
		public static bool IsDataAvailable(this Stream stream)
		{
			ByteStream pipe = stream as ByteStream;
			if (pipe != null) return pipe.Available > 0;
			return stream.CanSeek && stream.Position < stream.Length;
		}
	}
}

namespace Java.Lang
{
	public partial class Class : Object
	{
		private readonly object Target;

		public Class(object target)
		{
			Target = target;
		}

		public Java.Lang.Reflect.Method GetMethod(string name, params Class[] parameterTypes)
		{
			return new Java.Lang.Reflect.Method(Target.GetType(), name);
		}
	}
}

namespace Java.Lang.Reflect
{
	/// <summary>A Java method, called through the .NET method of the same name (first letter upper).</summary>
	public partial class Method : Java.Lang.Object
	{
		private readonly System.Reflection.MethodInfo Info;

		public Method(Type type, string name)
		{
			Info = type.GetMethod(char.ToUpperInvariant(name[0]) + name.Substring(1));
			if (Info == null) throw new Java.Lang.Throwable("NoSuchMethodException: " + name);
		}

		public Java.Lang.Object Invoke(Java.Lang.Object receiver, params Java.Lang.Object[] args)
		{
			Info.Invoke(receiver, null);
			return null;
		}
	}
}

namespace Java.IO
{
	public partial class IOException : Java.Lang.Throwable
	{
		public IOException(string message) : base(message) { }
	}
}
