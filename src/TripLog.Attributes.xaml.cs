using System.IO;
using System.Net.Http;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static FennoVan.App;
using File = System.IO.File;


namespace FennoVan {
[XamlCompilation(XamlCompilationOptions.Compile)]

	public partial class TripLog : AsyncBasePage {
	}

}
