/*
 * Shows an app HTML file in an embedded web view, with an optional title row and an optional "got
 * it" button. OnStart runs the base page start and then OnResume, returning false if the base
 * start fails. ShowPage reads the three fields to lay out the page, and the button clears the
 * ShowWhatsNew setting before navigating back.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FennoVan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WebView : AsyncBasePage
    {
        private string ViewTitle;
        private string FileName;
        private bool ShowGotItButton;

        public WebView()
        {
            InitializeComponent();
        }
        public override async System.Threading.Tasks.Task<bool> OnStart()
        {
            if (!(await base.OnStart()))
                return (false);

            await OnResume();
            return (true);
        }
        public async override System.Threading.Tasks.Task ShowPage(ContentPage ContentPage)
        {
            await base.ShowPage(this);

            try
            {
                // An empty title hides the whole title row; a null title still takes the header
                // branch.
                if (ViewTitle == "")
                    WebViewTitleLayout.IsVisible = false;
                else
                    Controls.SetRowHeader(WebViewTitle, ViewTitle, TextSizes.TitleBar);

                string HTML = Helper.GetAppFile(FileName);

                HtmlWebViewSource WebViewSource = new HtmlWebViewSource();
                WebViewerLayout.IsVisible = true;
                WebViewSource.Html = HTML;
                WebViewer.Source = WebViewSource;

                if (ShowGotItButton)
                    GotItButton.Text = Language.Base.Alert_GotIt;

                GotItLayout.IsVisible = ShowGotItButton;
            }
            catch (Exception e)
            {
                // Load failures are logged here, then rethrown to the caller.
                EventLog.LogMessage("WebView ShowPage", e, true, false, false, false);
                throw e;
            }
        }
        private async void GotItButton_Clicked(object sender, EventArgs e)
        {
            App.Settings.Data.ShowWhatsNew = false;
            // The data change is followed by marking the settings as updated.
            App.Settings.IsUpdated = true;

            await App.NavigateBack();
        }
    }
}
