/*
 * Holds the English EULA file name and a shared static language instance.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FennoVan
{
    public class Language
    {
        public const string EULA_FileName_English = "EULA_English.txt";

        public static ILanguage Base;

    }
}
