namespace FennoVan
{
    // The other version's app state whose types come in with its files.
    public partial class App
    {
        public static Vehicle Vehicle;
        public static ColorsXml Colors;
    }
}
