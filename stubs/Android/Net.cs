// Stands in for Android.Net (ConnectivityManager, NetworkInfo, Uri): Mono.Android is not available
// off the phone. The phone's data connection is up unless the launcher turns it off
// (ConnectivityManager.IsNetworkConnected); the servers the app reaches run on this machine.
namespace Android.Net
{
	public partial class ConnectivityManager : Java.Lang.Object
	{
		/// <summary>Whether the phone has an active data connection.</summary>
		public static bool IsNetworkConnected = true;

		/// <summary>The active network, or null when the phone has none.</summary>
		public NetworkInfo ActiveNetworkInfo
		{
			get { return IsNetworkConnected ? new NetworkInfo(true) : null; }
		}
	}

	public partial class NetworkInfo : Java.Lang.Object
	{
		public NetworkInfo(bool isConnected)
		{
			IsConnected = isConnected;
		}

		public bool IsConnected { get; private set; }
	}

	public partial class Uri : Java.Lang.Object
	{
		private readonly string Text;

		private Uri(string text)
		{
			Text = text;
		}

		public static Uri Parse(string uriString)
		{
			return new Uri(uriString);
		}

		public string Scheme
		{
			get
			{
				int colon = Text.IndexOf(':');
				return colon > 0 ? Text.Substring(0, colon) : null;
			}
		}

		public override string ToString()
		{
			return Text;
		}
	}
}
