/*
 * Builds the navigation bar, showing some buttons only for the Trucks app or when TPMS is enabled.
 * Its padding and spacing scale with the app font size, and it stores itself in App.NavBar.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FennoVan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NavigationBar : ContentView
    {
        public NavButton FaultButton { get { return NavButton7; } }

        public const int FaultsButtonIndex = 6;

        public NavigationBar()
        {
            InitializeComponent();
            
            IsVisible = true;
            IFTAButton.IsVisible = (App.FennoVanApp == Apps.Trucks);
            TPMSButton.IsVisible = App.Settings.Data.TPMSEnabled;

            // At Large the factor is 1.5, giving 6 top and bottom padding and 36 spacing between
            // buttons.
            double PaddingFactor = GetPaddingFactor();
            double TopPadding = 4 * PaddingFactor;
            double BottomPadding = 4 * PaddingFactor;
            double ButtonSpacing = 24 * PaddingFactor;

            // The view and the inner stack both take BottomPadding, so the bottom gap is twice
            // that value.
            Padding = new Thickness(0, 0, 0, BottomPadding);
            NavButtons.Spacing = ButtonSpacing;        
            NavButtons.Padding = new Thickness(5, TopPadding, 5, BottomPadding);
            NavScrollBar.WidthRequest = App.ScreenSize.Width();

            // Each new bar replaces the one App.NavBar held before.
            App.NavBar = this;
        }

        public double GetPaddingFactor()
        {
            switch (Controls.AppFontSize) {

                case FontSizes.Small: return 0.25;
                case FontSizes.Medium: return 1.0;
                case FontSizes.Large: return 1.5;
                case FontSizes.Xlarge: return 2.0;
            }

            // Any font size not matched above falls back to Medium's factor.
            return 1.0;
        }
    }
}
