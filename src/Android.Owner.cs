/*
 * Android owner whose constructor only runs the shared BaseOwner setup.
 */
using Xamarin.Forms;

namespace FennoVan
{
	public class Owner : OwnerBase
	{
        public Owner()
		{
		    BaseOwner();
		}
	}
}
