// Stands in for Plugin.Toasts (ToastNotificatorImplementation, IToastNotificator.Notify,
// ToastNotificationType): the package is not served. A toast is shown by sending its text through
// Xamarin.Forms' MessagingCenter as MessagingCenter.Send<object, string>(sender, "Toast", text); the
// screen stand-in prints it. Notify completes when the toast has been up for its duration, untapped.
// HideAll ("ToastsHidden") takes down the toasts the screen has not printed yet.
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Plugin.Toasts
{
	public enum ToastNotificationType
	{
		Info,
		Success,
		Warning,
		Error
	}

	public partial interface IToastNotificator
	{
		Task<bool> Notify(ToastNotificationType type, string title, string description, TimeSpan duration, object context = null);

		void HideAll();
	}

	public partial class ToastNotificatorImplementation : IToastNotificator
	{
		public const string ToastMessage = "Toast";
		public const string ToastsHidden = "ToastsHidden";

		public static void Init(Android.App.Activity activity)
		{
		}

		public Task<bool> Notify(ToastNotificationType type, string title, string description, TimeSpan duration, object context = null)
		{
			MessagingCenter.Send<object, string>(this, ToastMessage, description);
			return Task.Delay(duration).ContinueWith(shown => false);
		}

		public void HideAll()
		{
			MessagingCenter.Send<object>(this, ToastsHidden);
		}
	}
}
