// Stands in for the phone's GPS as Xamarin.Mobile's Geolocator reports it (Xamarin.Geolocation):
// that library is not served and there is no GPS receiver here. The position comes from the
// launcher (Geolocator.SetDevicePosition); a listening Geolocator reports it when it starts, every
// minTime while it listens, and at once whenever the launcher moves the phone. With no position it
// reports that none is available.
using System;
using System.Collections.Generic;
using System.Threading;
using Xamarin.Forms.Maps;

namespace Xamarin.Geolocation
{
	public enum GeolocationError
	{
		PositionUnavailable,
		Unauthorized
	}

	public partial class PositionEventArgs : EventArgs
	{
		public PositionEventArgs(Position position)
		{
			Position = position;
		}

		public Position Position { get; private set; }
	}

	public partial class PositionErrorEventArgs : EventArgs
	{
		public PositionErrorEventArgs(GeolocationError error)
		{
			Error = error;
		}

		public GeolocationError Error { get; private set; }
	}

	public partial class Geolocator
	{
		private static readonly object Sync = new object();
		private static readonly List<Geolocator> Listening = new List<Geolocator>();
		private static Position? DevicePosition;

		private Timer UpdateTimer;

		/// <summary>Puts the phone at this position (null: no fix), as a GPS fix arriving.</summary>
		public static void SetDevicePosition(Position? position)
		{
			List<Geolocator> listeners;
			lock (Sync)
			{
				DevicePosition = position;
				listeners = new List<Geolocator>(Listening);
			}
			foreach (Geolocator geolocator in listeners)
			{
				geolocator.Report();
			}
		}

		public static void SetDevicePosition(double latitude, double longitude)
		{
			SetDevicePosition(new Position(latitude, longitude));
		}

		public Geolocator(Android.Content.Context context)
		{
		}

		/// <summary>Metres.</summary>
		public double DesiredAccuracy { get; set; }

		public bool IsListening { get; private set; }

		/// <summary>The phone has a GPS receiver.</summary>
		public bool IsGeolocationAvailable { get { return true; } }

		public event EventHandler<PositionEventArgs> PositionChanged;
		public event EventHandler<PositionErrorEventArgs> PositionError;

		public void StartListening(int minTime, double minDistance)
		{
			lock (Sync)
			{
				if (IsListening) return;
				IsListening = true;
				Listening.Add(this);
			}
			Report();
			UpdateTimer = new Timer(state => Report(), null, Math.Max(minTime, 1), Math.Max(minTime, 1));
		}

		public void StopListening()
		{
			lock (Sync)
			{
				if (!IsListening) return;
				IsListening = false;
				Listening.Remove(this);
			}
			if (UpdateTimer != null)
			{
				UpdateTimer.Dispose();
				UpdateTimer = null;
			}
		}

		private void Report()
		{
			Position? position;
			lock (Sync)
			{
				if (!IsListening) return;
				position = DevicePosition;
			}
			if (position.HasValue)
			{
				var handler = PositionChanged;
				if (handler != null) handler(this, new PositionEventArgs(position.Value));
			}
			else
			{
				var handler = PositionError;
				if (handler != null) handler(this, new PositionErrorEventArgs(GeolocationError.PositionUnavailable));
			}
		}
	}
}
