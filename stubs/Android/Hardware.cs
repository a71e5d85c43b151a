// Stands in for Android's sensors (Android.Hardware: SensorManager, Sensor, SensorEvent and its
// listener) and images (Android.Graphics: BitmapFactory, Bitmap): Mono.Android is not available off
// the phone. The stand-in phone has neither a compass nor a light sensor, so GetDefaultSensor finds
// none, and it has no image codec, so DecodeByteArray reads no image (null, as Android gives for
// bytes it cannot decode).
using System.Collections.Generic;
using System.IO;

namespace Android.Hardware
{
	public enum SensorType
	{
		Orientation = 3,
		Light = 5
	}

	public enum SensorDelay
	{
		Fastest = 0,
		Game = 1,
		Ui = 2,
		Normal = 3
	}

	public enum SensorStatus
	{
		Unreliable = 0,
		AccuracyLow = 1,
		AccuracyMedium = 2,
		AccuracyHigh = 3
	}

	public partial class Sensor : Java.Lang.Object
	{
		public SensorType Type { get; private set; }
	}

	public partial class SensorEvent : Java.Lang.Object
	{
		public Sensor Sensor { get; private set; }

		public IList<float> Values { get; private set; }
	}

	public partial interface ISensorEventListener
	{
		void OnAccuracyChanged(Sensor sensor, SensorStatus accuracy);

		void OnSensorChanged(SensorEvent e);
	}

	public partial class SensorManager : Java.Lang.Object
	{
		private readonly List<ISensorEventListener> Listeners = new List<ISensorEventListener>();

		public Sensor GetDefaultSensor(SensorType type)
		{
			return null;
		}

		public bool RegisterListener(ISensorEventListener listener, Sensor sensor, SensorDelay rate)
		{
			if (sensor == null) return false;
			Listeners.Add(listener);
			return true;
		}

		public void UnregisterListener(ISensorEventListener listener)
		{
			Listeners.Remove(listener);
		}
	}
}

namespace Android.Graphics
{
	public partial class Bitmap : Java.Lang.Object
	{
		public enum CompressFormat
		{
			Jpeg,
			Png,
			Webp
		}

		public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter)
		{
			return new Bitmap();
		}

		public bool Compress(CompressFormat format, int quality, Stream stream)
		{
			return false;
		}
	}

	public static partial class BitmapFactory
	{
		public static Bitmap DecodeByteArray(byte[] data, int offset, int length)
		{
			return null;
		}
	}
}
