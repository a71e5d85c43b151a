/*
 * Shows a one-button alert on AppBase's current page, titled with the app title or a given title.
 */
using FennoVan;

namespace Xamarin
{
    public class Helper
    {
        public static void ShowAlert(string Message)
        {
            AppBase.CurrentPage.DisplayAlert(AppData.Title, Message, Language.Base.Alert_OK);
        }

        public static void ShowAlert(string Title, string Message)
        {
            AppBase.CurrentPage.DisplayAlert(Title, Message, Language.Base.Alert_OK);
        }
    }
}
