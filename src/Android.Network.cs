/*
 * Reports whether the network is available, using the connection that was active when the object
 * was created. The snapshot is never refreshed, so IsAvailable reflects that moment.
 */
using Android.Content;
using Android.Net;

using Xamarin.Forms;

namespace FennoVan
{
	public class Network: NetworkBase
	{
		private ConnectivityManager ConnManager;
		private NetworkInfo ActiveConnection;	//preferred network
		
		public override bool IsAvailable
		{
			get
			{
				return ActiveConnection!=null && ActiveConnection.IsConnected;
			}
		}
		
		public Network()
		{
			ConnManager = (ConnectivityManager)global::Android.App.Application.Context.GetSystemService(Context.ConnectivityService);
			ActiveConnection = ConnManager.ActiveNetworkInfo;
		}
	}
}
