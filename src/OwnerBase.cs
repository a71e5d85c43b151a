using Android.Provider;

namespace FennoVan
{
	/// <summary>
	/// The phone owner's name, e-mail address and phone number, read from the owner's profile on
	/// the phone. A missing entry reads as "".
	/// </summary>
	public class OwnerBase
	{
		public string Name = "";
		public string EmailAddress = "";
		public string PhoneNo = "";

		public void BaseOwner()
		{
			ContactsContract.Profile Profile = ContactsContract.Profile.Read();

			Name = Profile.DisplayName ?? "";
			EmailAddress = Profile.Email ?? "";
			PhoneNo = Profile.PhoneNumber ?? "";
		}
	}
}
