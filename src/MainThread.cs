/*
 * Routes main-thread checks and dispatch to Xamarin.Forms' Device, so shared code can test for and
 * run work on the UI thread.
 */
using System;
using System.Threading.Tasks;

using Xamarin.Forms;

namespace FennoVan
{
    /// <summary>
    /// The main thread as the other version calls it (Xamarin.Essentials' names), passed on to
    /// Xamarin.Forms' Device.
    /// </summary>
    public static class MainThread
    {
        /// <summary>
        /// True when the caller already runs on the UI thread, the inverse of
        /// Device.IsInvokeRequired.
        /// </summary>
        public static bool IsMainThread { get { return !Xamarin.Forms.Device.IsInvokeRequired; } }

        /// <summary>
        /// Queues the action and returns at once without waiting for it to run.
        /// </summary>
        public static void BeginInvokeOnMainThread(Action Action)
        {
            Xamarin.Forms.Device.BeginInvokeOnMainThread(Action);
        }

        /// <summary>
        /// The task completes once the action has run on the main thread.
        /// </summary>
        public static Task InvokeOnMainThreadAsync(Action Action)
        {
            return Xamarin.Forms.Device.InvokeOnMainThreadAsync(Action);
        }

        public static Task InvokeOnMainThreadAsync(Func<Task> Function)
        {
            return Xamarin.Forms.Device.InvokeOnMainThreadAsync(Function);
        }

        /// <summary>
        /// The task-returning overloads await the function's own task and pass its result through.
        /// </summary>
        public static Task<T> InvokeOnMainThreadAsync<T>(Func<Task<T>> Function)
        {
            return Xamarin.Forms.Device.InvokeOnMainThreadAsync(Function);
        }

        public static Task<T> InvokeOnMainThreadAsync<T>(Func<T> Function)
        {
            return Xamarin.Forms.Device.InvokeOnMainThreadAsync(Function);
        }
    }
}
