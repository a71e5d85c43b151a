// Stands in for Syncfusion.Licensing: the package is not served. AppColors, SetupGauges and
// GaugeCustomize.7 import the namespace and use nothing in it (the licence key is registered only by
// StartApp.cs, which stays out of the build), so only the type that holds the namespace is here.
namespace Syncfusion.Licensing
{
	public static partial class SyncfusionLicenseProvider
	{
	}
}
