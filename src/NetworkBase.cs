namespace FennoVan
{
	/// <summary>
	/// The phone's data connection. IsDBAvailable starts true and is cleared when the database
	/// cannot be opened.
	/// </summary>
	public abstract class NetworkBase
	{
		public bool IsDBAvailable = true;

		public abstract bool IsAvailable { get; }
	}
}
