/*
 * Builds the vehicle dashboard page and, when asked, rescales it to the screen. LoadGauges is the
 * entry point: it clears DashLayout, sets the scroll flags and then builds the dash in one of two
 * ways. It either places gauges freely in a new AbsoluteLayout, which LoadAbsoluteLayoutGauges and
 * SetDashLayout fill, or groups them into rows of StackLayouts, which LoadStackLayoutGauges
 * builds. SetScrolling replaces GaugesScrollView each time it runs, so content is assigned to it
 * only afterwards. AutoResizeDash compares the screen with the stored dash size and passes a
 * single zoom factor to VehicleDash.ResizeGauges.
 */
using System;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using FennoVan;

namespace FennoVan
{ 
    public partial class DashView : AsyncBasePage
    {
        #region Methods

        async Task AutoResizeDash()
        {
            double ZoomFactor;
            var ViewWidth = GaugesAbsoluteLayout.Width;
            var ViewHeight = GaugesAbsoluteLayout.Height;
            // Both are 0, so the additions further down leave width and height unchanged.
            var AddScrollWidth = 0;
            var AddScrollHeight = 0;
            double width;
            double height;
            double ViewRatio;
            double VehicleRatio;

            // For a vertically scrolling dash, or one with no stored width, the stored width is
            // capped at the laid-out width (stored 1200 with a view of 1080 gives 1080; stored 800
            // gives 800); an unmeasured view of 0 falls back to the stored width.
            if (App.VehicleDash.Data.ScrollVertical || App.VehicleDash.Data.Width <= 0)
            {
                if (App.VehicleDash.Data.Width >= ViewWidth)
                {
                    width = ViewWidth;
                }
                else
                {
                    width = App.VehicleDash.Data.Width;
                }

                if (width <= 0)
                {
                    width = App.VehicleDash.Data.Width;
                }
                width = width + AddScrollWidth;
            }
            else
            {
                width = App.VehicleDash.Data.Width;
            }

            // The height is chosen the same way as the width, but for a horizontally scrolling
            // dash or one with no stored height.
            if (App.VehicleDash.Data.ScrollHorizontal || App.VehicleDash.Data.Height <= 0)
            {
                if (App.VehicleDash.Data.Height >= ViewHeight)
                {
                    height = ViewHeight + AddScrollHeight;
                }
                else
                {
                    height = App.VehicleDash.Data.Height;
                }

                if (height <= 0)
                {
                    height = App.VehicleDash.Data.Height;
                }
            }
            else
            {
                height = App.VehicleDash.Data.Height;
            }

            // A stored size of 0 or less survives the fallbacks above, so such a dash is left
            // unscaled.
            if (width <= 0 || height <= 0)
            {
                return;
            }

            // Both ratios are screen size over dash size, so a value above 1 means the dash is
            // smaller than the screen in that direction.
            ViewRatio = App.ScreenSize.Width() / width;
            VehicleRatio = App.ScreenSize.Height() / height;

            // A vertically scrolling dash fits the width ratio and a horizontally scrolling one
            // the height ratio. Otherwise any ratio below 1 takes the smaller one, so a 1200x1920
            // dash on 1080x1920 gives 0.9 and 1.0, hence 0.9. If both are at least 1 the larger is
            // taken, so 540x1280 gives 2.0 and 1.5, hence 2.0.
            if (App.VehicleDash.Data.ScrollVertical)
            {
                ZoomFactor = ViewRatio;
            }
            else if (App.VehicleDash.Data.ScrollHorizontal)
            {
                ZoomFactor = VehicleRatio;
            }
            else if (ViewRatio < 1 || VehicleRatio < 1)
            {
                ZoomFactor = Math.Min(ViewRatio, VehicleRatio);
            }
            else
            {
                ZoomFactor = Math.Max(ViewRatio, VehicleRatio);
            }

            // Only an exact factor of 1 skips both the notice and the resize.
            if (ZoomFactor == 1)
            {
                return;
            }

            App.Alert.ShowInfoMessage(Language.Base.Dash_View_AutoResizeNotice, true);
            await App.VehicleDash.ResizeGauges(0, ZoomFactor, false);
        }

        async Task LoadGauges()
        {
            // SetDashLayout shows its scroll or pan hint only when this flag is false, so the hint
            // stays off while it remains set.
            IsGaugesAllLocked = true;

            DashLayout.Children.Clear();
            DashLayout.GestureRecognizers.Clear();
            if (App.VehicleDash.Data.IsAbsoluteLayout)
            {
                // While auto-resizing, scrolling is switched on opposite to the dash's own
                // direction, or both ways if it has none. SetScrolling must build the scroll view
                // here because LoadAbsoluteLayoutGauges skips its own scroll setup in this mode.
                if (IsAutoResizing)
                {
                    if (App.VehicleDash.Data.ScrollVertical)
                    {
                        ScrollHorizontal = true;
                    }
                    else if (App.VehicleDash.Data.ScrollHorizontal)
                    {
                        ScrollVertical = true;
                    }
                    else
                    {
                        ScrollHorizontal = true;
                        ScrollVertical = true;
                    }
                    SetScrolling();
                }
            }
            else
            {
                ScrollVertical = true;
                ScrollHorizontal = false;  // Extra jitter with horizontal scrolling
            }

            if (App.VehicleDash.Data.IsAbsoluteLayout)
            {
                await LoadAbsoluteLayoutGauges();
            }
            else
            {
                await LoadStackLayoutGauges();
            }

            // The handler goes on the container that was just built, because each loader creates a
            // new GaugesStackLayout or GaugesAbsoluteLayout.
            TapGestureRecognizer tagGestureRecognizer = new TapGestureRecognizer();
            tagGestureRecognizer.NumberOfTapsRequired = 1;
            tagGestureRecognizer.Tapped += Dash_Clicked;
            if (App.VehicleDash.Data.IsAbsoluteLayout)
            {
                GaugesAbsoluteLayout.GestureRecognizers.Add(tagGestureRecognizer);
            }
            else
            {
                GaugesStackLayout.GestureRecognizers.Add(tagGestureRecognizer);
            }

            // Current trip data is fetched only when trip gauges exist and the trip engine has not
            // been started.
            if (HasTripGauges && !TripEngine.IsStarted)
            {
                GetTripData = await TripEngine.GetCurrentTrip();
            }

            if (IsUsingCompass)
            {
                App.Compass.Start();
            }

            // Changes flagged while loading are saved under "Dash", and the flag is cleared first.
            if (GaugeChanged)
            {
                GaugeChanged = false;
                await App.VehicleDash.Save("Dash");
            }
        }

        /// <summary>
        /// Builds rows of gauges in GaugeParameters order inside a vertical GaugesStackLayout; with
        /// no gauges the stack stays empty.
        /// </summary>
        async Task LoadStackLayoutGauges()
        {
            FillerCount = 0;
            FillerIndex = 0;
            GaugeRowLayout = new StackLayout();
            GaugesStackLayout = new StackLayout();
            GaugesStackLayout.Orientation = StackOrientation.Vertical;
            GaugesStackLayout.VerticalOptions = LayoutOptions.FillAndExpand;
            for (int Index = 0; Index < App.VehicleDash.GaugeCount; Index++)
            {
                BfVehicleDash.GaugeParameter Parameter = App.VehicleDash.GaugeParameters[Index];
                if (Parameter.IsLinearGauge)
                {
                    await LoadLinearGauge(Parameter, Index);
                    GaugeRowLayout.Children.Add(LinearGauge);
                }
                else
                {
                    await LoadCircularGauge(Parameter, Index);
                    GaugeRowLayout.Children.Add(CircularGauge);
                }

                // IsNewRow is read after each gauge is loaded, so whatever FillerIndex that load
                // leaves decides whether the row closes. A new row is started only if more gauges
                // follow, and a last row that isn't full is added by the else branch.
                if (IsNewRow)
                {
                    GaugesStackLayout.Children.Add(GaugeRowLayout);
                    if (Index < App.VehicleDash.GaugeCount - 1)
                    {
                        GaugeRowLayout = new StackLayout();
                    }
                }
                else if (Index == App.VehicleDash.GaugeCount - 1)
                {
                    GaugesStackLayout.Children.Add(GaugeRowLayout);
                }
            }

            SetScrolling();

            // The rows sit in a horizontal ScrollView inside the vertical GaugesScrollView from
            // SetScrolling, so wide rows can still be scrolled sideways.
            if (ScrollVertical)
            {
                GaugesHorizontalScroll = new ScrollView();
                GaugesHorizontalScroll.Orientation = ScrollOrientation.Horizontal;
                GaugesHorizontalScroll.IsClippedToBounds = true;
                GaugesHorizontalScroll.HorizontalOptions = LayoutOptions.FillAndExpand;
                GaugesHorizontalScroll.Content = GaugesStackLayout;

                GaugesScrollView.Content = GaugesHorizontalScroll;
                DashLayout.Children.Add(GaugesScrollView); // to DashLayout
            }
            else
            {
                GaugesContentView.Content = GaugesStackLayout;
                DashLayout.Children.Add(GaugesContentView); // to DashLayout
            }

            DashLayout.HeightRequest = Content.Height;            
            DashLayout.HeightRequest = App.ScreenSize.Height();
        }

        /// <summary>
        /// True when FillerIndex is a multiple of GaugesPerRow, for example 0, 3 or 6 with 3 per
        /// row.
        /// </summary>
        bool IsNewRow { get { return (FillerIndex % GaugesPerRow) == 0; } }

        async Task LoadAbsoluteLayoutGauges()
        {
            // These are cleared so that values left from an earlier load cannot trigger
            // ForceZOrderGauges.
            IsBehindGauges = false;
            IsBackDropGauges = false;
            IsBorderOnlyGauges = false;
            IsCheckFuelTankCapacity = false;
            IsCheckDefTankCapacity = false;

            GaugesAbsoluteLayout = new AbsoluteLayout();
            // When auto-resizing, LoadGauges has already set the scroll flags and built
            // GaugesScrollView, and the existing GaugesContentView is reused.
            if (!IsAutoResizing)
            {
                ScrollVertical = App.VehicleDash.Data.ScrollVertical;
                ScrollHorizontal = App.VehicleDash.Data.ScrollHorizontal;
                if (ScrollVertical || ScrollHorizontal)
                {
                    SetScrolling();
                }

                GaugesContentView = new ContentView();
                GaugesContentView.VerticalOptions = LayoutOptions.FillAndExpand;
            }

            // Gauges not marked new load first and new ones after, so the new gauges come later
            // among the layout's children.
            await LoadAbsoluteLayoutGauges(false);
            await LoadAbsoluteLayoutGauges(true);
            // The z-order pass runs only if loading set one of the flags cleared above.
            if(IsBehindGauges || IsBackDropGauges || IsBorderOnlyGauges)
            {
                ForceZOrderGauges();
            }

            if (ScrollVertical || ScrollHorizontal)
            {
                ScrollPanSwitching = ScrollPanSwitching;
                SetDashLayout(true);                
            }
            else
            {
                ScrollPanSwitching = false;
                SetDashLayout(false);
            }            
        }

        async Task LoadAbsoluteLayoutGauges(bool IsNew)
        {
            // Both passes subscribe on the same layout, so the handler runs twice per layout
            // change and sets the same requests each time.
            GaugesAbsoluteLayout.LayoutChanged += GaugesAbsoluteLayout_LayoutChanged;
               
            for (int Index = 0; Index < App.VehicleDash.GaugeCount; Index++)
            {
                BfVehicleDash.GaugeParameter Parameter = App.VehicleDash.GaugeParameters[Index];                
                if (Parameter.IsNew == IsNew)
                {
                    if (Parameter.IsLinearGauge)
                    {
                        await LoadLinearGauge(Parameter, Index);
                        AddLinearGauge(Index);
                    }
                    else
                    {
                        await LoadCircularGauge(Parameter, Index);
                        AddCircularGauge(Index);
                    }
                }
            }

            // Text gauges follow the gauges in each pass and are indexed into TextParameters.
            for (int Index = 0; Index < App.VehicleDash.TextParameters.Count; Index++)
            {
                BfVehicleDash.TextParameter Parameter = App.VehicleDash.TextParameters[Index];
                if (Parameter.IsNew == IsNew)
                {
                    await LoadTextGauge(Parameter, Index);
                }
            }
        }

        /// <summary>
        /// Keeps the gauge layout at least as large as the page's screen size; a layout that is
        /// already larger is left unchanged.
        /// </summary>
        void GaugesAbsoluteLayout_LayoutChanged(object sender, EventArgs e)
        {
            if (GaugesAbsoluteLayout.Width < App.ScreenSize.Width(this))
            {
                GaugesAbsoluteLayout.WidthRequest = App.ScreenSize.Width(this);
            }

            if (GaugesAbsoluteLayoutHeight < App.ScreenSize.Height(this))
            {
                GaugesAbsoluteLayout.HeightRequest = App.ScreenSize.Height(this); 
            }
        }

        /// <summary>
        /// Every call creates a new, empty ScrollView, so content must be assigned after this. Each
        /// caller here sets at least one flag first, so the final branch means horizontal only.
        /// </summary>
        void SetScrolling()
        {
            GaugesScrollView = new ScrollView();
            GaugesScrollView.VerticalOptions = LayoutOptions.FillAndExpand;
            GaugesScrollView.IsClippedToBounds = true;
            if (ScrollVertical && ScrollHorizontal)
            {
                GaugesScrollView.Orientation = ScrollOrientation.Both;
            }
            else if (ScrollVertical)
            {
                GaugesScrollView.Orientation = ScrollOrientation.Vertical;
            }
            else
            {
                GaugesScrollView.Orientation = ScrollOrientation.Horizontal;
            }

            // Scroll bars are hidden in both directions whatever the orientation.
            GaugesScrollView.VerticalScrollBarVisibility = ScrollBarVisibility.Never;
            GaugesScrollView.HorizontalScrollBarVisibility = ScrollBarVisibility.Never;
        }

        void SetDashLayout(bool IsScrolling)
        {      
            // Rebuilding the layout always resets PageNo to 1.
            PageNo = 1;
            DashLayout.Children.Clear();            
            this.IsScrolling = IsScrolling;
            if (IsScrolling)
            {
                GaugesScrollView.Content = GaugesAbsoluteLayout;
                DashLayout.Children.Add(GaugesScrollView);
            }
            else
            {
                GaugesContentView.Content = GaugesAbsoluteLayout;
                DashLayout.Children.Add(GaugesContentView);
            }

            // The hint is skipped during a page reload or while IsGaugesAllLocked is set.
            if (!App.IsReloadingPage && !IsGaugesAllLocked)
            {
                string Message;
                if (IsScrolling)
                {
                    Message = Language.Base.Dash_View_AndroidScroll;                    
                }
                else
                {
                    Message = Language.Base.Dash_View_AndroidPan;
                }
                App.Alert.ShowInfoMessage(Message, true);
            }
        }

        #endregion
    }
}
