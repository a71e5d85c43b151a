namespace FennoVan
{
	/// <summary>
	/// Each page names the page a left swipe opens (App.Navigate); Home has no page to open.
	/// </summary>
	public class GesturesBase
	{
		public enum SwipesLeft
		{
			Home,
			Trip,
			TripInfo,
			Drive,
			Repair,
			Faults,
			Fault,
			FaultSave,
			Info,
			Remoting,
			Logging,
			LogFiles,
			IFTA,
			Settings1,
			Settings2,
			Settings3,
			Settings4,
			Dealers,
			Dealer,
			About
		}
	}
}
