// Stands in for Acr.UserDialogs (UserDialogs.Init, Instance.AlertAsync, AlertConfig.DefaultOkText):
// the package is not served. An alert is shown the way Xamarin.Forms shows one, through
// Application.Current.MainPage.DisplayAlert on the main thread, so the screen stand-in prints it and
// its answer closes it.
using System;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Acr.UserDialogs
{
	public partial class AlertConfig
	{
		public static string DefaultOkText = "Ok";
	}

	public partial interface IUserDialogs
	{
		Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null);
	}

	public static partial class UserDialogs
	{
		/// <summary>Set by Init, as the library requires Init before any dialog.</summary>
		public static IUserDialogs Instance { get; private set; }

		public static void Init(Android.App.Activity activity)
		{
			Instance = new UserDialogsImpl();
		}

		private class UserDialogsImpl : IUserDialogs
		{
			public Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null)
			{
				var closed = new TaskCompletionSource<bool>();
				Device.BeginInvokeOnMainThread(async () =>
				{
					try
					{
						await Application.Current.MainPage.DisplayAlert(title, message, okText ?? AlertConfig.DefaultOkText);
						closed.TrySetResult(true);
					}
					catch (Exception ex)
					{
						closed.TrySetException(ex);
					}
				});
				return closed.Task;
			}
		}
	}
}
