// Stands in for Android's Context (Android.Content) and the activity's configuration-change flags
// (Android.Content.PM.ConfigChanges): Mono.Android is not available off the phone. Other members
// of Context are added in their own partial files beside this one.
using System;

namespace Android.Content
{
	public partial class Context
	{
		/// <summary>The application's single context (Android.App.Application.Context).</summary>
		public virtual Context ApplicationContext
		{
			get { return Android.App.Application.Context; }
		}
	}
}

namespace Android.Content.PM
{
	[Flags]
	public enum ConfigChanges
	{
		Orientation = 0x80,
		ScreenSize = 0x400
	}
}
