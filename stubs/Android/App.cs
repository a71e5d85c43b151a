// Stands in for Android's Activity, its [Activity] attribute and the Application context
// (Android.App): Mono.Android is not available off the phone. The launcher plays Android's part and
// drives the lifecycle through the Perform* calls, as the system does on a phone.
using System;
using Android.Content;
using Android.OS;

namespace Android.App
{
	[AttributeUsage(AttributeTargets.Class)]
	public partial class ActivityAttribute : Attribute
	{
		public bool MainLauncher { get; set; }
		public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
		public string Label { get; set; }
		public string Icon { get; set; }
		public string Theme { get; set; }
	}

	public partial class Application : Context
	{
		private static Application _Context;

		/// <summary>The application's context, there is one per process.</summary>
		public static Context Context
		{
			get { return _Context ?? (_Context = new Application()); }
		}
	}

	public partial class Activity : Context
	{
		private Android.Content.Res.Resources _Resources;

		public virtual Android.Content.Res.Resources Resources
		{
			get { return _Resources ?? (_Resources = new Android.Content.Res.Resources()); }
		}

		/// <summary>True once Finish has been called (Back past the last page, or the app itself).</summary>
		public bool IsFinishing { get; private set; }

		/// <summary>Raised when the activity finishes; the launcher then ends the program.</summary>
		public event EventHandler Finished;

		public virtual void Finish()
		{
			if (IsFinishing) return;
			IsFinishing = true;
			Finished?.Invoke(this, EventArgs.Empty);
		}

		protected virtual void OnCreate(Bundle savedInstanceState)
		{
			// Android applies the activity's theme while it creates the activity.
			OnApplyThemeResource(new Android.Content.Res.Resources.Theme(), 0, true);
		}

		protected virtual void OnStart() { }
		protected virtual void OnResume() { }
		protected virtual void OnPause() { }
		protected virtual void OnStop() { }
		protected virtual void OnDestroy() { }

		protected virtual void OnApplyThemeResource(Android.Content.Res.Resources.Theme theme, int resid, bool first) { }

		/// <summary>Back key: by default the activity finishes, as on a phone.</summary>
		public virtual void OnBackPressed()
		{
			Finish();
		}

		public virtual bool DispatchTouchEvent(Android.Views.MotionEvent ev)
		{
			return true;
		}

		// The system's side of the lifecycle.
		public void PerformCreate(Bundle savedInstanceState) { OnCreate(savedInstanceState); }
		public void PerformStart() { OnStart(); }
		public void PerformResume() { OnResume(); }
		public void PerformPause() { OnPause(); }
		public void PerformStop() { OnStop(); }
		public void PerformDestroy() { OnDestroy(); }
	}
}
