/*
 * Builds a bottom navigation bar of page buttons in a row that scrolls sideways under a thin grey
 * line. A tap on a button rearranges the navigation stack and shows the page. NavBar fills its row
 * with NavButtons made from page types. A NavButton can also be made empty and given a page name
 * through Page, which resolves the type with App.GetPageType. On a tap, nothing happens when that
 * page is already shown, and the name Close ends the app instead of navigating.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace FennoVan
{
    public class NavBar : AbsoluteLayout
    {
        public StackLayout NavButtons;

        /// <summary>
        /// The position of the Faults button among NavButtons' children in the order the
        /// constructor adds them; it holds only while that order stays.
        /// </summary>
        public const short FaultsButtonIndex = 4;

        /// <summary>
        /// Creating a navigation bar for the bottom of the screen.
        /// </summary>
        public NavBar()
        {
            this.VerticalOptions = LayoutOptions.EndAndExpand;

            // A one-unit-high grey rule drawn above the buttons.
            StackLayout Line = new StackLayout { HeightRequest = 1, Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand, BackgroundColor = Color.FromHex("FF909090") };

            NavButtons = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = {
                    new NavButton(typeof(Home)), new NavButton(typeof(Trip)), new NavButton(typeof(Drive)), new NavButton(typeof(Repair)),
                    new NavButton(typeof(Faults)), new NavButton(typeof(Info)), new NavButton(typeof(Logging)), new NavButton(typeof(IFTA)),
                    new NavButton(typeof(Remoting)), new NavButton(typeof(Settings1)), new NavButton(typeof(About))
            }
            };

            // Exactly as wide as the screen, so the eleven buttons scroll sideways when they do
            // not fit.
            ScrollView Scroller = new ScrollView { Orientation = ScrollOrientation.Horizontal, WidthRequest = AppBase.ScreenSize.Width, Content = NavButtons };

            StackLayout NavLayout = new StackLayout { Orientation = StackOrientation.Vertical, VerticalOptions = LayoutOptions.EndAndExpand, Padding = new Thickness(0, 5, 0, 0), Spacing = 1, Children = { Line, Scroller } };

            // With proportional position (0, 1) and auto size, the bar's content sits at the left
            // and bottom of the layout.
            AbsoluteLayout.SetLayoutFlags(NavLayout, AbsoluteLayoutFlags.PositionProportional);
            AbsoluteLayout.SetLayoutBounds(NavLayout, new Rectangle(0, 1, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            this.Children.Add(NavLayout);
        }

    }

    public class NavButton : ContentView
    {
        /// <summary>
        /// Null when a name set through Page resolves to no page class; such a button navigates
        /// nowhere.
        /// </summary>
        private Type NavPage;
        private string PageName;
        /// <summary>
        /// The Page name that makes the button end the app.
        /// </summary>
        private const string ClosePage = "Close";

        /// <summary>
        /// For a XAML nav bar: Page names the page.
        /// </summary>
        public NavButton()
        {
        }

        public NavButton(Type NavPage)
        {
            ShowButton(NavPage);
        }

        /// <summary>
        /// The page's class name, or Close for the button that ends the app. A name that is no page
        /// of the app gives a button that does nothing.
        /// </summary>
        public string Page
        {
            get { return PageName; }
            set
            {
                PageName = value;
                ShowButton(App.GetPageType(value));
            }
        }

        private void ShowButton(Type NavPage)
        {
            string IconFile = "";
            this.NavPage = NavPage;

            // A type outside these eleven leaves IconFile empty, so its button shows no image.
            if (NavPage == typeof(Home)) { IconFile = App.HomeIcon; }
            else if (NavPage == typeof(Trip)) { IconFile = App.TripIcon; }
            else if (NavPage == typeof(Drive)) { IconFile = App.DriveIcon; }
            else if (NavPage == typeof(Repair)) { IconFile = App.RepairIcon; }
            else if (NavPage == typeof(Faults)) { IconFile = App.FaultsIcon; }
            else if (NavPage == typeof(Info)) { IconFile = App.InfoIcon; }
            else if (NavPage == typeof(Logging)) { IconFile = App.LoggingIcon; }
            else if (NavPage == typeof(IFTA)) { IconFile = App.IFTAIcon; }
            else if (NavPage == typeof(Remoting)) { IconFile = App.RemotingIcon; }
            else if (NavPage == typeof(Settings1)) { IconFile = App.SettingsIcon; }
            else if (NavPage == typeof(About)) { IconFile = App.AboutIcon; }

            Button ImageButton = new Button { Image = IconFile, BackgroundColor = AppColor.Background };
            ImageButton.Clicked += NavButton_Clicked;
            this.Content = ImageButton;
        }

        private async void NavButton_Clicked(object sender, EventArgs e)
        {
            Button ImageButton = (Button)sender;
            // Checked before NavPage, since a Close button can have no page type.
            if (PageName == ClosePage) { await App.KillApplication(); return; }
            if (NavPage == null) { return; }
            // Compares full type names, so a tap on the page already shown does nothing.
            if (((AppBase.CurrentPage).GetType()).ToString() == NavPage.FullName) { return; }
            // Any failure while the stack is rearranged is swallowed, so the push below still
            // runs.
            try
            {
                if (NavPage == typeof(Home))
                {
                    // Removes pages just below the top until only the root and the top are left,
                    // then pops the top; for example, [Home, A, B, C] becomes [Home, A, C], then
                    // [Home, C], then [Home]. For other pages, an older instance of the same class
                    // is taken out of the stack before the new one is pushed.
                    while (Navigation.NavigationStack.Count > 2) { Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 2]); }
                    Navigation.PopAsync();
                }
                else { foreach (Page Stack in Navigation.NavigationStack) { if ((Stack.GetType()).ToString() == NavPage.FullName) { Navigation.RemovePage(Stack); break; } } }
            }
            catch { }

            // Home gets no push, since the pop above already shows it; these pushes are not
            // awaited, while the last branch's is.
            if (NavPage == typeof(Trip)) { Navigation.PushAsync(new Trip()); }
            else if (NavPage == typeof(Drive)) { Navigation.PushAsync(new Drive()); }
            else if (NavPage == typeof(Repair)) { Navigation.PushAsync(new Repair()); }
            else if (NavPage == typeof(Faults)) { Navigation.PushAsync(new Faults()); }
            else if (NavPage == typeof(Info)) { Navigation.PushAsync(new Info()); }
            else if (NavPage == typeof(Logging)) { Navigation.PushAsync(new Logging()); }
            else if (NavPage == typeof(IFTA)) { Navigation.PushAsync(new IFTA()); }
            else if (NavPage == typeof(Remoting)) { Navigation.PushAsync(new Remoting()); }
            else if (NavPage == typeof(Settings1)) { Navigation.PushAsync(new Settings1()); }
            else if (NavPage == typeof(About)) { Navigation.PushAsync(new About()); }
            // The pages a XAML nav bar names besides these.
            else if (NavPage != typeof(Home)) { await Navigation.PushAsync(App.CreatePage(NavPage)); }
        }
    }
}
