// Stands in for Android's Bundle (Android.OS): the saved state handed to OnCreate. The launcher
// starts the app fresh, so the bundle it passes is null, as Android passes on a first start.
namespace Android.OS
{
	public partial class Bundle
	{
	}
}
