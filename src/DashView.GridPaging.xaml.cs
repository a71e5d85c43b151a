/*
 * Places, sizes and pages the dash screen's gauges, and handles taps on the screen and its gauges.
 * MoveGauge and the two CheckSnapSizeToGrid overloads snap each text, linear or circular gauge to
 * the grid. SizeGaugeToGrid rounds a gauge's size up to whole grid cells and passes the growth
 * factor to ResizeGaugeToGrid, which scales fonts and margins and has ShowResizedGauge rebuild the
 * gauge and lay it out again. NextPage and PrevPage step PageNo and either scroll GaugesScrollView
 * or translate GaugesContentView, moving NextGauge and PrevGauge by one page so they follow the
 * view. The methods share page members such as TextGauge, LinearGauge, CircularGauge, SnapToGrid
 * and the Is*Gauge flags, so whichever method ran last decides their values. Taps are counted
 * against a one-second timer to tell single from double taps, and a single tap on a text gauge is
 * routed by its TextType.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

using DalleLor;

namespace FennoVan
{
    public partial class DashView : AsyncBasePage
    {
        /// <summary>
        /// Adds MoveX and MoveY to the gauge's AbsoluteX and AbsoluteY, snaps the result to the
        /// grid if the gauge asks for it, writes size and position back and lays the gauge out.
        /// Called with no offsets, it only re-snaps the current position. Any view that is neither
        /// a text nor a linear gauge is cast to BfCircularGauge, so callers pass only these three
        /// kinds. It also grows GaugesAbsoluteLayout along the scroll axis when the gauge ends past
        /// the layout's edge.
        /// </summary>
        private void MoveGauge(View Gauge, double MoveX = 0, double MoveY = 0)
        {
            // Set both the Requested and Absolute Values.
            double SaveAbsoluteX = 0, SaveAbsoluteY = 0;
            double AbsoluteX, AbsoluteY, Width, Height;
            // Position before the move. After snapping it is compared with the result to tell
            // whether SetSnapAbsoluteXY left an axis where it started.
            double OrigAbsoluteX, OrigAbsoluteY;
            // Passed to ForceLayout. An axis gets 1 when snapping left its coordinate equal to the
            // original position, and keeps 0 otherwise.
            double snapX = 0, snapY = 0;
            bool IsText = false, IsLinear = false;

            // Each branch first applies the move to the gauge itself, then reads back the moved
            // position and measured size. It also copies the gauge's grid flags into the page's
            // SnapToGrid and SizeToGrid, which the rest of this method reads.
            if (Gauge is BfTextGauge)
            {
                IsText = true;
                TextGauge = (BfTextGauge)Gauge;
                OrigAbsoluteX = TextGauge.AbsoluteX;
                OrigAbsoluteY = TextGauge.AbsoluteY;               // Set +- to be able to center if needed.
                TextGauge.AbsoluteX += MoveX;
                TextGauge.AbsoluteY += MoveY;
                AbsoluteX = TextGauge.AbsoluteX;
                AbsoluteY = TextGauge.AbsoluteY;
                Width = TextGauge.ActualWidth;        // == Width when saving.
                Height = TextGauge.ActualHeight;        // == Height when saving.
                SnapToGrid = TextGauge.SnapToGrid;
                SizeToGrid = TextGauge.SizeToGrid;
            }
            else if (Gauge is BfLinearGauge)
            {
                // Only linear gauges supply OffsetX and OffsetY. For text and circular gauges the
                // saved values stay 0 when they are handed to SetSnapAbsoluteXY.
                IsLinear = true;
                LinearGauge = (BfLinearGauge)Gauge;
                SaveAbsoluteX = LinearGauge.OffsetX;   // Save offsets.
                SaveAbsoluteY = LinearGauge.OffsetY;
                OrigAbsoluteX = LinearGauge.AbsoluteX;
                OrigAbsoluteY = LinearGauge.AbsoluteY;
                LinearGauge.AbsoluteX += MoveX;
                LinearGauge.AbsoluteY += MoveY;
                AbsoluteX = LinearGauge.AbsoluteX;
                AbsoluteY = LinearGauge.AbsoluteY;
                Width = LinearGauge.ActualWidth;
                Height = LinearGauge.ActualHeight;
                SnapToGrid = LinearGauge.SnapToGrid;
                SizeToGrid = LinearGauge.SizeToGrid;
            }
            else
            {
                CircularGauge = (BfCircularGauge)Gauge;
                OrigAbsoluteX = CircularGauge.AbsoluteX;
                OrigAbsoluteY = CircularGauge.AbsoluteY;
                CircularGauge.AbsoluteX += MoveX;
                CircularGauge.AbsoluteY += MoveY;
                AbsoluteX = CircularGauge.AbsoluteX;
                AbsoluteY = CircularGauge.AbsoluteY;
                Width = CircularGauge.ActualWidth;
                Height = CircularGauge.ActualHeight;
                SnapToGrid = CircularGauge.SnapToGrid;
                SizeToGrid = CircularGauge.SizeToGrid;
            }

            // The requested size, not the measured one, is what gets written back as GaugeWidth
            // and GaugeHeight and what is used to grow the layout. A value below 0 means no
            // request was set.
            double WidthRequest = Gauge.WidthRequest;
            double HeightRequest = Gauge.HeightRequest;

            // Snap to grid if needed
            if (SnapToGrid)
            {
                // Use Set Snap to center Gauge in snap to grid.  Align X, Y if User selects it.
                App.VehicleDash.SetSnapAbsoluteXY(ref AbsoluteX, ref AbsoluteY, SaveAbsoluteX, SaveAbsoluteY);

                // Restore Align X, Y move to Offset.
                if (AbsoluteX == OrigAbsoluteX)
                {
                    // Example: a gauge whose X is 100 before the move and still 100 after snapping
                    // gets snapX 1; one snapped to 120 keeps snapX 0.
                    snapX = 1;
                }

                if (AbsoluteY == OrigAbsoluteY)
                {
                    snapY = 1;
                }
            }

            // Set Absolutes for Text Gauge first to get ActualWidht, ActualHeight.
            if (IsText)
            {
                // Set Size to Grid if needed.
                if (TextGauge.GaugeWidth > 0 || SizeToGrid) TextGauge.GaugeWidth = WidthRequest;
                // As with the width, the height is overwritten only when the gauge already has an
                // explicit size above 0 or SizeToGrid is set, so an auto-sized text gauge keeps
                // sizing itself.
                if (TextGauge.GaugeHeight > 0 || SizeToGrid) TextGauge.GaugeHeight = HeightRequest;
                TextGauge.AbsoluteX = AbsoluteX;
                TextGauge.AbsoluteY = AbsoluteY;

                // Restore MoveX, MoveY if needed unless snap is being used.
                if (!SnapToGrid)
                {
                    // Without snapping, the stored position is shifted back by the full-screen
                    // offset; with snapping, the snapped value is kept as it is. ForceLayout below
                    // still receives the unshifted AbsoluteX and AbsoluteY in either case.
                    TextGauge.AbsoluteX -= App.FullScreenOffsetX;
                    TextGauge.AbsoluteY -= App.FullScreenOffsetY;
                }
            }
            else if (IsLinear)
            {
                // Linear and circular gauges always take the requested size as GaugeWidth and
                // GaugeHeight, whatever SizeToGrid says.
                LinearGauge.GaugeWidth = WidthRequest;
                LinearGauge.GaugeHeight = HeightRequest;
                LinearGauge.AbsoluteX = AbsoluteX;
                LinearGauge.AbsoluteY = AbsoluteY;

                if (!SnapToGrid)
                {
                    LinearGauge.AbsoluteX -= App.FullScreenOffsetX; // Needed to Set Snap to Grid (Absolutes) based on 0,0 of actual screen.
                    LinearGauge.AbsoluteY -= App.FullScreenOffsetY;
                }
            }
            else             // Must be a Circular Gauge.
            {
                CircularGauge.GaugeWidth = WidthRequest;
                CircularGauge.GaugeHeight = HeightRequest;
                CircularGauge.AbsoluteX = AbsoluteX;
                CircularGauge.AbsoluteY = AbsoluteY;

                if (!SnapToGrid)
                {
                    CircularGauge.AbsoluteX -= App.FullScreenOffsetX;  // Needed to Set Snap to Grid (Absolutes) based on 0,0 of actual screen.
                    CircularGauge.AbsoluteY -= App.FullScreenOffsetY;
                }
            }


            // Places the gauge in the absolute layout using the snapped coordinates and the
            // requested size, taken before the full-screen shift above.
            ForceLayout(Gauge, WidthRequest, HeightRequest, AbsoluteX, AbsoluteY, snapX, snapY);

            // Grows the scrollable area along the scroll axis only. Example: with vertical
            // scrolling, AbsoluteY 900 and HeightRequest 200 give a bottom edge of 1100. A layout
            // 1000 high gets HeightRequest 1100, while a taller layout is left unchanged.
            if (ScrollVertical)
            {
                // A negative request means no size was set, so there is no edge to extend the
                // layout to.
                if (HeightRequest < 0)
                {
                    return;
                }

                double height = AbsoluteY + HeightRequest;
                if (height > GaugesAbsoluteLayout.Height)
                {
                    GaugesAbsoluteLayout.HeightRequest = height;
                    return;
                }
            }
            else if (ScrollHorizontal)
            {
                if (WidthRequest < 0)
                {
                    return;
                }

                double width = AbsoluteX + WidthRequest;
                if (width > GaugesAbsoluteLayout.Width)
                {
                    GaugesAbsoluteLayout.WidthRequest = width;
                }
            }
        }

        /// <summary>
        /// Check sets snap to grid and size to grid restore gauge location on BF32
        /// </summary>
        async Task CheckSnapSizeToGrid()
        {
            // Not needed for Simple Dash
            if (App.VehicleDash.Data.IsSimpleDash) return;

            // Visits every child of the layout in order and awaits each gauge before starting the
            // next, reassigning the shared TextGauge, LinearGauge or CircularGauge member for each
            // one. Children of any other type are skipped. Snap and size flags, measured size and
            // lock state are read here, before the overload waits for rendering.
            for (int Index = 0; Index < GaugesAbsoluteLayout.Children.Count; Index++)
            {
                if (GaugesAbsoluteLayout.Children[Index] is BfTextGauge)
                {
                    TextGauge = (BfTextGauge)GaugesAbsoluteLayout.Children[Index];
                    await CheckSnapSizeToGrid(TextGauge, TextGauge.SnapToGrid, TextGauge.SizeToGrid, TextGauge.ActualWidth, TextGauge.ActualHeight, TextGauge.IsLocked);
                }
                else if (GaugesAbsoluteLayout.Children[Index] is BfLinearGauge)
                {
                    LinearGauge = (BfLinearGauge)GaugesAbsoluteLayout.Children[Index];
                    await CheckSnapSizeToGrid(LinearGauge, LinearGauge.SnapToGrid, LinearGauge.SizeToGrid, LinearGauge.ActualWidth, LinearGauge.ActualHeight, LinearGauge.IsLocked);
                }
                else if (GaugesAbsoluteLayout.Children[Index] is BfCircularGauge)
                {
                    CircularGauge = (BfCircularGauge)GaugesAbsoluteLayout.Children[Index];
                    await CheckSnapSizeToGrid(CircularGauge, CircularGauge.SnapToGrid, CircularGauge.SizeToGrid, CircularGauge.ActualWidth, CircularGauge.ActualHeight, CircularGauge.IsLocked);
                }
            }
        }

        /// <summary>
        /// Brings one unlocked gauge back onto the grid. It waits for the gauge to render, re-snaps
        /// its position through MoveGauge with no offset, then rounds its size up through
        /// SizeGaugeToGrid. Locked gauges, and gauges with neither flag set, are left untouched.
        /// ActualWidth and ActualHeight are the values the caller read before the wait.
        /// </summary>
        private async Task CheckSnapSizeToGrid(View Gauge, bool SnapToGrid, bool SizeToGrid, double ActualWidth, double ActualHeight, bool IsLocked)
        {
            if (IsLocked) return;

            if (SnapToGrid || SizeToGrid)
            {
                // Wait until gauge has rendered in case it was the first gauge added to the screen.
                await WaitForGaugeToRender(Gauge);

                if (SnapToGrid)
                {
                    MoveGauge(Gauge); // Fix to make sure it is in the snap to grid
                }

                if (SizeToGrid)
                {
                    // User wants to make sure original gauge created on another screen size is 
                    //  made the correct size for this screen size.  Based on ResizeForOrientation
                    //  Code.  We are fixing up the size prior to display so any pixels out of
                    //  line are noticed.
                    await SizeGaugeToGrid(Gauge, ActualWidth, ActualHeight); // Fix to make sure size multiple of snap to grid.
                }

                // Set whenever either flag was acted on, even when SizeGaugeToGrid reports no size
                // change, because its result is not checked here.
                GaugesUpdatedInternal = true;
            }
        }

        /// <summary>
        /// Fully create text gauge prior to accessing ActualWidth and AcutalHeight, otherwise they will be 0, 0 on first gauge.
        /// </summary>
        async Task WaitForGaugeToRender(View Gauge)
        {
            // Each branch sets IsRendering to true, then loops: clear the flag, sleep 500 ms and
            // test the flag again. The loop ends after the first 500 ms in which nothing set
            // IsRendering back to true, so a call waits at least that long unless App.IsEnding is
            // set, which ends it at once.
            if (Gauge is BfTextGauge)
            {
                TextGauge = (BfTextGauge)Gauge;
                TextGauge.IsRendering = true;
                while (TextGauge.IsRendering)
                {
                    TextGauge.IsRendering = false;
                    if (App.IsEnding) return; // Can be called again if showing images.
                    await Helper.SleepAsync(500);
                }
            }
            else if (Gauge is BfLinearGauge)
            {
                LinearGauge = (BfLinearGauge)Gauge;
                LinearGauge.IsRendering = true;
                while (LinearGauge.IsRendering)
                {
                    LinearGauge.IsRendering = false;
                    if (App.IsEnding) return; // Can be called again if showing images.
                    await Helper.SleepAsync(500);
                }
            }
            else
            {
                CircularGauge = (BfCircularGauge)Gauge;
                CircularGauge.IsRendering = true;
                while (CircularGauge.IsRendering)
                {
                    CircularGauge.IsRendering = false;
                    if (App.IsEnding) return; // Can be called again if showing images.
                    await Helper.SleepAsync(500);
                }
            }
        }

        /// <summary>
        /// Size gauges to grid for sizeStyle
        /// </summary>
        /// <returns>TRUE if size has changed false if size has not</returns>
        async Task<bool> SizeGaugeToGrid(View Gauge, double ActualWidth = 0, double ActualHeight = 0, bool IsResizingToGrid = true)
        {
            // Store Sizes to fit on current screen size.
            if (Gauge is BfTextGauge)
            {
                // Each branch picks the starting size. Text gauges start from -1 so that they fall
                // through to their laid-out size, while linear and circular gauges start from
                // their own WidthRequest and HeightRequest. WidthRequest and HeightRequest here
                // are members of the page, not locals.
                IsTextGauge = true;
                TextGauge = (BfTextGauge)Gauge;
                WidthRequest = -1;
                HeightRequest = -1;
            }
            else if (Gauge is BfLinearGauge)
            {
                IsLinearGauge = true;
                LinearGauge = (BfLinearGauge)Gauge;
                WidthRequest = LinearGauge.WidthRequest;
                HeightRequest = LinearGauge.HeightRequest;
            }
            else
            {
                IsCircularGauge = true;
                CircularGauge = (BfCircularGauge)Gauge;
                WidthRequest = CircularGauge.WidthRequest;
                HeightRequest = CircularGauge.HeightRequest;
            }

            // A negative request, including the -1 forced for text gauges, falls back to the
            // gauge's current laid-out Width or Height.
            if (WidthRequest < 0) WidthRequest = Gauge.Width;
            if (HeightRequest < 0) HeightRequest = Gauge.Height;

            // Make sure its a multiple of GridSizeHorizontal.
            if (Math.Abs(Helper.Remainder(WidthRequest, GridSizeHorizontal)) > 0)
            {
                // Rounds up to the next whole grid cell. Example: width 130 with
                // GridSizeHorizontal 50 gives 130 / 50 + 1 = 3.6, truncated to 3, so 150. A width
                // for which Helper.Remainder finds no remainder is left as it is.
                WidthRequest = ((int)(WidthRequest / GridSizeHorizontal + 1)) * GridSizeHorizontal;
            }

            // Text and linear gauges round their height up to GridSizeVertical the same way.
            // Circular gauges instead take the rounded width as their height, which keeps them
            // square.
            if (IsTextGauge || IsLinearGauge)
            {
                // Make sure its a multiple of GridSizeVertical.
                if (Math.Abs(Helper.Remainder(HeightRequest, GridSizeVertical)) > 0)
                {
                    HeightRequest = ((int)(HeightRequest / GridSizeVertical + 1)) * GridSizeVertical;
                }
            }
            else
            {
                // Default to Width for CircularGauge since they only are designed for square.
                HeightRequest = WidthRequest;           
            }

            double ScaleWidth, ScaleHeight;

            if (IsTextGauge)
            {
                // For map, image, and border only dont size fonts and margins.
                if (!TextGauge.IsMapGauge && !TextGauge.IsImageOnly && !TextGauge.IsBorderOnly)
                {
                    // IsResizingToGridFonts is assigned only for the other text gauges, so for
                    // map, image-only and border-only gauges it keeps whatever value an earlier
                    // call left. ResizeGaugeToGrid reads it.
                    IsResizingToGridFonts = IsResizingToGrid;
                }

                // The scale compares the grid-rounded size with the size the caller measured.
                // Example: a gauge measured 120 wide and rounded up to 150 gives ScaleWidth 1.25.
                ScaleWidth = WidthRequest / ActualWidth;
                ScaleHeight = HeightRequest / ActualHeight;

                // Scales are clamped to at least 1, so this never shrinks a gauge. A resize
                // happens only when at least one axis must grow.
                if (ScaleWidth < 1) ScaleWidth = 1;
                if (ScaleHeight < 1) ScaleHeight = 1;

                if (ScaleWidth > 1 || ScaleHeight > 1)
                {
                    await ResizeGaugeToGrid(Gauge, ScaleWidth, ScaleHeight);
                    // After a resize the image fitting below is skipped, and true tells the caller
                    // the size changed.
                    return true; // Fix TPMS Gauge and Font sizes.
                }

                // If not done above, make sure everything fits the GaugeWidgth, HeightHeight.
                // Padding settings are sized in BfTextGauge
                if (TextGauge.IsImageOnly && !TextGauge.IsBackDrop) 
                { 
                    // Reached only when no axis had to grow. An image-only text gauge that is not
                    // a backdrop sizes its image to the rounded width and lets GetImageHeight
                    // derive the image height from the rounded height.
                    TextGauge.BackgroundImage.WidthRequest = WidthRequest;
                    // Fit Image takes precedence based on non-stretching images.
                    TextGauge.BackgroundImage.HeightRequest = TextGauge.GetImageHeight(HeightRequest);
                }

            }
            else
            {
                // Linear and circular gauges use the same clamped scales, with no image step when
                // nothing needs to grow.
                ScaleWidth = WidthRequest / ActualWidth;
                ScaleHeight = HeightRequest / ActualHeight;

                if (ScaleWidth < 1) ScaleWidth = 1;
                if (ScaleHeight < 1) ScaleHeight = 1;

                if (ScaleWidth > 1 || ScaleHeight > 1)
                {
                    await ResizeGaugeToGrid(Gauge, ScaleWidth, ScaleHeight);
                    return true; // Fix TPMS Gauge and Font sizes.
                }
            }

            return false; // No change in size for gauge.
        }

        /// <summary>
        /// Scales a gauge's contents by the given factors, then rebuilds it and lays it out again
        /// through ShowResizedGauge. Fonts, margins and GaugePercent all scale by ScaleWidth,
        /// vertical margins included. Each result goes through Math.Round, which rounds halves to
        /// even, so a font size of 14 scaled by 1.25 gives 17.5 and becomes 18.
        /// </summary>
        private async Task ResizeGaugeToGrid(View Gauge, double ScaleWidth, double ScaleHeight)
        {
            if (Gauge is BfTextGauge)
            {
                IsTextGauge = true;
                TextGauge = (BfTextGauge)Gauge;
            }
            else if (Gauge is BfLinearGauge)
            {
                IsLinearGauge = true;
                LinearGauge = (BfLinearGauge)Gauge;
            }
            else
            {
                IsCircularGauge = true;
                CircularGauge = (BfCircularGauge)Gauge;
            }

            // Resize Font Sizes and Margins based on WidthRequest, HeightRequest incase they have changed.
            double width, height;
            double AbsoluteX, AbsoluteY;
            // For text gauges, the size written back depends on IsResizingToGridFonts as
            // SizeGaugeToGrid left it. When it is set, -1 is written so the gauge sizes itself;
            // otherwise the measured size is scaled and rounded.
            if (IsTextGauge)
            {
                // Resize Gauge to Grid.  For Man, Image, Border Alone Dont Scale Fonts.
                if (IsResizingToGridFonts)
                {
                    width = -1; // Ignore
                    height = -1;
                }
                else
                {
                    width = Math.Round(TextGauge.ActualWidth * ScaleWidth);
                    height = Math.Round(TextGauge.ActualHeight * ScaleHeight);
                }

                // The same value goes to the layout request and to the gauge's own GaugeWidth and
                // GaugeHeight.
                TextGauge.WidthRequest = width;
                TextGauge.HeightRequest = height;
                TextGauge.GaugeWidth = width;
                TextGauge.GaugeHeight = height;
                TextGauge.GaugePercent = Math.Round(TextGauge.GaugePercent * ScaleWidth);
                TextGauge.NameFontSize = Math.Round(TextGauge.NameFontSize * ScaleWidth);
                TextGauge.ValueFontSize = Math.Round(TextGauge.ValueFontSize * ScaleWidth);
                TextGauge.MarginLeft = Math.Round(TextGauge.MarginLeft * ScaleWidth);
                TextGauge.MarginRight = Math.Round(TextGauge.MarginRight * ScaleWidth);
                TextGauge.MarginTop = Math.Round(TextGauge.MarginTop * ScaleWidth);
                TextGauge.MarginMiddle = Math.Round(TextGauge.MarginMiddle * ScaleWidth);
                TextGauge.MarginBottom = Math.Round(TextGauge.MarginBottom * ScaleWidth);
                AbsoluteX = TextGauge.AbsoluteX;
                AbsoluteY = TextGauge.AbsoluteY;
            }
            else if (IsLinearGauge)
            {
                // Linear gauges scale both ActualWidth and ActualHeight by ScaleWidth, which keeps
                // their proportions. GaugeWidth and GaugeHeight are then cleared to 0, and the
                // scaled actual size is what ShowResizedGauge lays out.
                LinearGauge.GaugePercent = Math.Round(LinearGauge.GaugePercent * ScaleWidth);
                LinearGauge.ActualWidth = Math.Round(LinearGauge.ActualWidth * ScaleWidth);
                LinearGauge.ActualHeight = Math.Round(LinearGauge.ActualHeight * ScaleWidth);
                LinearGauge.NameFontSize = Math.Round(LinearGauge.NameFontSize * ScaleWidth);
                LinearGauge.ValueFontSize = Math.Round(LinearGauge.ValueFontSize * ScaleWidth);
                LinearGauge.MarginLeft = Math.Round(LinearGauge.MarginLeft * ScaleWidth);
                LinearGauge.MarginRight = Math.Round(LinearGauge.MarginRight * ScaleWidth);
                LinearGauge.MarginTop = Math.Round(LinearGauge.MarginTop * ScaleWidth);
                LinearGauge.MarginMiddle = Math.Round(LinearGauge.MarginMiddle * ScaleWidth);
                LinearGauge.MarginBottom = Math.Round(LinearGauge.MarginBottom * ScaleWidth);
                LinearGauge.GaugeWidth = 0;
                LinearGauge.GaugeHeight = 0; 
                width = LinearGauge.ActualWidth;
                height = LinearGauge.ActualHeight;
                AbsoluteX = LinearGauge.AbsoluteX;
                AbsoluteY = LinearGauge.AbsoluteY;
            }
            else
            {
                // Circular gauges take the same steps as linear ones, so both sides grow by
                // ScaleWidth and stay equal if they started equal.
                CircularGauge.GaugePercent = Math.Round(CircularGauge.GaugePercent * ScaleWidth);
                CircularGauge.ActualWidth = Math.Round(CircularGauge.ActualWidth * ScaleWidth);
                CircularGauge.ActualHeight = Math.Round(CircularGauge.ActualHeight * ScaleWidth);
                CircularGauge.NameFontSize = Math.Round(CircularGauge.NameFontSize * ScaleWidth);
                CircularGauge.ValueFontSize = Math.Round(CircularGauge.ValueFontSize * ScaleWidth);
                CircularGauge.MarginLeft = Math.Round(CircularGauge.MarginLeft * ScaleWidth);
                CircularGauge.MarginRight = Math.Round(CircularGauge.MarginRight * ScaleWidth);
                CircularGauge.MarginTop = Math.Round(CircularGauge.MarginTop * ScaleWidth);
                CircularGauge.MarginMiddle = Math.Round(CircularGauge.MarginMiddle * ScaleWidth);
                CircularGauge.MarginBottom = Math.Round(CircularGauge.MarginBottom * ScaleWidth);
                CircularGauge.GaugeWidth = 0;
                CircularGauge.GaugeHeight = 0;
                width = CircularGauge.ActualWidth;
                height = CircularGauge.ActualHeight;
                AbsoluteX = CircularGauge.AbsoluteX;
                AbsoluteY = CircularGauge.AbsoluteY;
            }

            // Must regenerate after changing fonts for map, text, and linear gauge
            // and we need the ActualWidth and ActualHeight to determine what to send to 
            // ForceLayout below to position the gauge relative to columns and rows.
            await ShowResizedGauge(Gauge, width, height, AbsoluteX, AbsoluteY);
        }

        /// <summary>
        /// Rebuilds the gauge with Create, refills its displayed data, then lays it out at the
        /// given size and position with both snap values at 0. IsShowingDash is true only during
        /// the rebuild and is cleared before ForceLayout runs.
        /// </summary>
        private async Task ShowResizedGauge(View Gauge, double WidthRequest, double HeightRequest, double AbsoluteX, double AbsoluteY)
        {
            IsShowingDash = true;
            if (Gauge is BfTextGauge)
            {
                TextGauge = (BfTextGauge)Gauge;
                await TextGauge.Create(false, false); // Create does not create values for sample gauge.
                await ShowTextGaugeData(TextGauge, true);
            }
            else if (Gauge is BfLinearGauge)
            {
                LinearGauge = (BfLinearGauge)Gauge;
                LinearGauge.Create();
                await ShowLinearGaugeData(LinearGauge);
            }
            else
            {
                CircularGauge = (BfCircularGauge)Gauge;
                CircularGauge.Create();
                await ShowCircularGaugeData(CircularGauge);
            }

            IsShowingDash = false;
            // Layout happens after the rebuild, so the gauge is placed with its new contents.
            ForceLayout(Gauge, WidthRequest, HeightRequest, AbsoluteX, AbsoluteY, 0, 0);
        }

        /// <summary>
        /// Next page for any scroll styles
        /// </summary>
        async Task NextPage()
        {
            // Nothing happens until the page has loaded. When scrolling is turned off, an alert is
            // shown instead of paging.
            if (!IsPageLoaded) return;

            if (App.VehicleDash.Data.ScrollNone)
            {
                // Cannot scroll.
                App.Alert.ShowAlert(Language.Base.Dash_View_ScrollOff);
                return;
            }

            // With pan switching on and the page's IsScrolling member clear, GaugesContentView is
            // moved by translation; otherwise the scroll view's content is scrolled.
            if (ScrollPanSwitching && !IsScrolling)
            {
                // use contentview to pan.
                await NextPage(GaugesContentView, false);
            }
            else
            {
                // use scrollview.
                await NextPage(GaugesScrollView.Content, true);
            }
        }

        /// <summary>
        /// Next page for any scroll styles
        /// </summary>
        async Task NextPage(View PageView, bool IsScrolling = false)
        {
            // A page is one viewport long along the scroll axis. PageNo counts the pages shown so
            // far, and PrevPage never lets it drop below 1.
            Boolean IsScrollVertical = App.VehicleDash.Data.ScrollVertical;
            double PageWidthHeight;                         // Width or Height of one scroll view.
            double TotalPageSize, PreviousPageSize, NextPageSize;  // Current Offset and Last Offset to determine if it is the last page.
            bool IsLastPage;

            if (IsScrollVertical)
            {
                PageWidthHeight = GaugesScrollView.Bounds.Height;
                TotalPageSize = PageView.Height;
            }
            else
            {
                PageWidthHeight = GaugesScrollView.Bounds.Width;
                TotalPageSize = PageView.Width;
            }

            PreviousPageSize = PageNo * PageWidthHeight;
            // The current page is the last one when the pages shown so far cover the whole
            // content. Example: a viewport of 800 and content of 2400 at PageNo 3 give 2400 >=
            // 2400, so it is the last page. Both sides are rounded to whole pixels before
            // comparing.
            IsLastPage = Math.Round(PreviousPageSize) >= Math.Round(TotalPageSize);
            // In pan mode the last page stops with a notice. In scroll mode paging continues past
            // the end, and the content is extended below.
            if (IsLastPage && !IsScrolling) // Dont use ScrollPanSwitch to allow CyclePage.
            {
                // No more pages.
                await App.Alert.ShowAlert(Language.Base.Dash_View_Title, Language.Base.Dash_View_ScrollNotice);
                return;
            }

            PageNo++;
            NextPageSize = PageNo * PageWidthHeight;
            // Example: PageNo goes from 3 to 4, so NextPageSize is 3200 against 2400 of content.
            // The layout's request grows to 3200 and both layouts are forced to measure again
            // before scrolling.
            if (IsScrolling && NextPageSize > TotalPageSize)
            {
                // Change to Size Req for BF32 ability to snap to grid expanded size for future panning.
                if (IsScrollVertical)
                {
                    GaugesAbsoluteLayout.HeightRequest = NextPageSize;
                }
                else
                {
                    GaugesAbsoluteLayout.WidthRequest = NextPageSize;
                }

                GaugesAbsoluteLayout.ForceLayout();
                GaugesScrollView.ForceLayout();
            }

            if (IsLastPage)
            {
                // On the last page, the paged view's height request is set to the new total so the
                // added page has room.
                PageView.HeightRequest = NextPageSize; // Auto Expand to show all gauges.
                GaugesScrollView.ForceLayout();
            }

            if (IsScrolling)
            {
                await Controls.ScrollNextPage(GaugesScrollView, IsScrollVertical, false);
            }
            else if (IsScrollVertical)
            {
                // Pan mode shifts the view back by the size of all pages before the new one. Going
                // from page 1 to page 2 with an 800 viewport sets the translation to -800.
                PageView.TranslationY = -PreviousPageSize;
            }
            else
            {
                PageView.TranslationX = -PreviousPageSize;
            }

            // Fix Adjoining Pages for 3 page style
            if (IsScrollVertical)
            {
                // NextGauge, and PrevGauge when present, move one page forward with the view so
                // they stay on the page now shown. PrevPage moves them back by the same amount,
                // and ResetNextPrev restores their saved positions.
                NextGauge.AbsoluteY += PageWidthHeight;
                if (PrevGauge != null)
                {
                    PrevGauge.AbsoluteY += PageWidthHeight;
                }
            }
            else
            {
                NextGauge.AbsoluteX += PageWidthHeight;
                if (PrevGauge != null)
                {
                    PrevGauge.AbsoluteX += PageWidthHeight;
                }
            }

            // The moved gauges are laid out again so their new absolute position takes effect.
            ForceLayout(NextGauge, -1, -1);

            if (PrevGauge != null)
            {
                ForceLayout(PrevGauge, -1, -1);
            }
        }

        /// <summary>
        /// Previous page for any scroll styles
        /// </summary>
        async Task PrevPage()
        {
            // Gated like NextPage: nothing happens before the page loads, and an alert is shown
            // instead of paging when scrolling is off.
            if (!IsPageLoaded) return;

            if (App.VehicleDash.Data.ScrollNone)
            {
                // Cannot scroll.
                App.Alert.ShowAlert(Language.Base.Dash_View_ScrollOff);
                return;
            }

            if (ScrollPanSwitching && !IsScrolling)
            {
                // use contentview to pan.
                await PrevPage(GaugesContentView, false);
            }
            else
            {
                // use scrollview.
                await PrevPage(GaugesScrollView.Content, true);
            }
        }

        /// <summary>
        /// Previous page for any scroll styles
        /// </summary>
        async Task PrevPage(View PageView, bool IsScrolling = false)
        {
            // PageNo is decremented before the check, so from page 1 it drops to 0, is set back to
            // 1 and nothing moves.
            PageNo--;
            if (PageNo <= 0)
            {
                // No more pages
                PageNo = 1; // Prevent multiple presses from showing alert.
                return;
            }

            bool IsScrollVertical = App.VehicleDash.Data.ScrollVertical;
            double PageWidthHeight;                              // See NextPage.
            if (IsScrollVertical)
            {
                PageWidthHeight = GaugesScrollView.Bounds.Height;
            }
            else
            {
                PageWidthHeight = GaugesScrollView.Bounds.Width;
            }

            // Pan mode moves GaugesContentView back by one viewport, undoing one NextPage step.
            if (IsScrolling)
            {
                await Controls.ScrollPrevPage(GaugesScrollView, IsScrollVertical, false);
            }
            else if (IsScrollVertical)
            {
                GaugesContentView.TranslationY += PageWidthHeight;
            }
            else
            {
                GaugesContentView.TranslationX += PageWidthHeight;
            }

            // Fix Adjoining Pages for 3 page style
            if (IsScrollVertical)
            {
                // PrevGauge can be null here, as in NextPage.
                NextGauge.AbsoluteY -= PageWidthHeight;
                if (PrevGauge != null)
                {
                    PrevGauge.AbsoluteY -= PageWidthHeight;
                }
            }
            else
            {
                NextGauge.AbsoluteX -= PageWidthHeight;
                if (PrevGauge != null)
                {
                    PrevGauge.AbsoluteX -= PageWidthHeight;
                }
            }

            // As in NextPage, the gauges are laid out again at their shifted position.
            ForceLayout(NextGauge, -1, -1);
            if (PrevGauge != null)
            {
                ForceLayout(PrevGauge, -1, -1);
            }
        }

        /// <summary>
        /// Puts NextGauge and PrevGauge back to the saved NextAbsolute and PrevAbsolute
        /// coordinates, on the scroll axis only, undoing any shifts from NextPage and PrevPage,
        /// then lays them out again.
        /// </summary>
        private void ResetNextPrev()
        {
            // Restore to last last position, fixes when reloading this screen.
            if (ScrollVertical)
            {
                NextGauge.AbsoluteY = NextAbsoluteY;
                if (PrevGauge != null)
                {
                    PrevGauge.AbsoluteY = PrevAbsoluteY;
                }
            }
            else
            {
                NextGauge.AbsoluteX = NextAbsoluteX;
                if (PrevGauge != null)
                {
                    PrevGauge.AbsoluteX = PrevAbsoluteX;
                }
            }

            ForceLayout(NextGauge, -1, -1);
            if (PrevGauge != null)
            {
                ForceLayout(PrevGauge, -1, -1);
            }
        }

        /// <summary>
        /// Each call lowers brightness by 0.15 and wraps back to full once it is below 0.24,
        /// cycling through about 1, 0.85, 0.70, 0.55, 0.40, 0.25, 0.10 and then 1 again. The OS
        /// brightness is used where it is supported; otherwise the page's Opacity is lowered
        /// instead.
        /// </summary>
        void DimPage()
        {
            if (App.IsBrightnessSupported)
            {
                // Use OS Brightness Settings instead
                float CurrentBrightness;
                CurrentBrightness = App.CurrentBrightness;
                if (CurrentBrightness < 0.24f)
                {
                    CurrentBrightness = 1;
                }
                else
                {
                    CurrentBrightness -= 0.15f;
                }

                DeviceHelper.SetBrightness(CurrentBrightness);
            }
            else
            {
                // Use Xamarin.Forms Opacity to set BF App brightness.
                if (Opacity < 0.24f)
                {
                    Opacity = 1;
                }
                else
                {
                    Opacity -= 0.15f;
                }
            }
        }

        async Task CloseApp()
        {
            // The closing notice is shown while ShowCloseAppNotice is false. Once the user
            // confirms, the flag is set and the settings are marked updated, so later closes skip
            // the dialog.
            if (!App.Settings.Data.ShowCloseAppNotice)
            {
                if (await App.Alert.ShowConfirmAlertGotIt(Language.Base.Alert_AppClosingTitle, Language.Base.Alert_AppClosingNotice))
                {
                    App.Settings.Data.ShowCloseAppNotice = true;
                    App.Settings.IsUpdated = true;
                }
            }

            // The dash view is exited first, then KillApp is set before EndApplicationUI runs.
            await ExitViewDash();
            App.KillApp = true;
            await EndApplicationUI();
        }

        async Task ChangeNightMode()
        {
            // ChangeNightDay Button works on both night and day reload.
            App.VehicleDash.Data.IsNightMode = !App.VehicleDash.Data.IsNightMode;
            // The mode is flipped before the reload so the page is rebuilt in the new mode.
            await App.ReloadPage();
        }

        /// <summary>
        /// Counts taps to tell a single tap from a double tap. The first tap, when ClickCount is 0,
        /// starts a System.Threading.Timer that fires once after 1000 ms, since Timeout.Infinite
        /// turns off repeats. A second tap while ClickCount is still 1 runs the double-tap action,
        /// and if the timer fires first the tap is handled as a single tap.
        /// </summary>
        async void Dash_Clicked(object sender, EventArgs e)
        {
            if (!IsClickAllowed) return;
            if (IgnoreClick) return;

            if (ClickCount == 0)
            {
                ClickTimer = new System.Threading.Timer(this.DashPage_ClickTimer, sender, 1000, Timeout.Infinite);
            }

            ClickCount++;
            if (ClickCount == 2)
            {
                await Dash_DoubleClicked();
            }
        }

        /// <summary>
        /// The timer callback runs on a thread-pool thread, so the single-tap handling is posted to
        /// the main thread. Nothing happens if ClickTimer has been cleared or the page is exiting.
        /// </summary>
        void DashPage_ClickTimer(object sender) // TimerCallback signature
        {
            if (ClickTimer == null || IsExiting) return;

            MainThread.BeginInvokeOnMainThread(() =>
            {
                Dash_SingleClicked();
            });
        }

        async void Dash_SingleClicked()
        {
            if (IgnoreClick) return;

            // With IgnoreSingleTap off, a single tap stops the timer and goes back a page. With it
            // on, the timer is only stopped, passing false.
            if (!App.VehicleDash.Data.IgnoreSingleTap)
            {
                StopClickTimer();
                await AppNavigate(App.Pages.Back);
            }
            else
            {
                StopClickTimer(false);
            }

        }

        /// <summary>
        /// The click gates are checked again before the timer is stopped and the dash customize
        /// page opens.
        /// </summary>
        async Task Dash_DoubleClicked()
        {
            if (!IsClickAllowed) return;
            if (IgnoreClick) return;

            StopClickTimer();
            await AppNavigate(App.Pages.DashCustomize);
        }

        /// <summary>
        /// Counts taps the same way as Dash_Clicked, but for a gauge. IsGaugeClick is set on every
        /// tap, a second tap within the window runs the double-tap handler, and a third or later
        /// tap stops the timer with false.
        /// </summary>
        void TextGauge_Clicked(object sender, EventArgs e)
        {
            if (!IsClickAllowed) return;

            IsGaugeClick = true;
            if (ClickCount == 0)
            {
                ClickTimer = new System.Threading.Timer(this.TextGauge_ClickTimer, sender, 1000, Timeout.Infinite);
            }

            ClickCount++;
            if (ClickCount == 2)
            {
                TextGauge_DoubleClicked(sender, e);
            }
            else if (ClickCount > 2)
            {
                StopClickTimer(false);
            }
        }

        void TextGauge_ClickTimer(object sender) // TimerCallback signature
        {
            // Posts the gauge's single tap to the main thread with the gauge as sender.
            // TextGauge_SingleClicked applies the click gates itself.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                TextGauge_SingleClicked(sender, null);
            });
        }

        /// <summary>
        /// Routes a single tap on a text gauge. The local TextGauge hides the page's TextGauge
        /// member. Every path that gets past the first three checks ends by clearing IgnoreClick.
        /// </summary>
        async void TextGauge_SingleClicked(object sender, EventArgs e)
        {
            if (!IsClickAllowed) return;
            if (IgnoreClick) return;

            StopClickTimer();
            BfTextGauge TextGauge = (BfTextGauge)sender;
            if (!TextGauge.IsVisible) return;

            // If CheckScrollPanSwitching consumes the tap, no gauge action runs.
            if (await CheckScrollPanSwitching(sender))
            {
                IgnoreClick = false;
                return;
            }

            // A backdrop gauge acts as a navigation target: back to the previous page when
            // connected, and the dash customize page otherwise.
            if (TextGauge.IsBackDrop)
            {
                if (App.IsConnected)
                {
                    // User wants to navigate back to Home Screen
                    await AppNavigate(App.Pages.Back);
                }
                else
                {
                    // Navigate to settings if not connected.
                    await AppNavigate(App.Pages.DashCustomize);
                }
                IgnoreClick = false;
                return;
            }

            // A gauge whose type is not listed here does nothing on a single tap.
            switch (TextGauge.TextType)
            {
                case BfVehicleDash.TextTypes.DualTime:
                    // DualTime toggles ShowHomeTime and redraws the time gauge at once.
                    ShowHomeTime = !ShowHomeTime;
                    UpdateTimeGauge(TextGauge, true);
                    break;

                case BfVehicleDash.TextTypes.TripMeter:
                    // Reset Trip Meter
                    await ResetTripMeter(TextGauge);
                    break;

                case BfVehicleDash.TextTypes.TripDistance:
                case BfVehicleDash.TextTypes.DistanceToEmpty:
                case BfVehicleDash.TextTypes.FuelRemaining:
                case BfVehicleDash.TextTypes.TripFuelEcon:
                case BfVehicleDash.TextTypes.TripFuelUsed:
                case BfVehicleDash.TextTypes.TripDefUsed:
                case BfVehicleDash.TextTypes.TripDefEcon:
                case BfVehicleDash.TextTypes.DefRemaining:
                case BfVehicleDash.TextTypes.DefDistRemaining:
                case BfVehicleDash.TextTypes.HoursRemaining:
                    // Go to TripLog when clicked.
                    await AppNavigate(App.Pages.TripLog);
                    break;

                case BfVehicleDash.TextTypes.RegenState:
                case BfVehicleDash.TextTypes.RetarderState:
                    // Go to Drive when clicked.
                    await AppNavigate(App.Pages.Drive);
                    break;

                case BfVehicleDash.TextTypes.EngineStatus:
                    if (App.Vehicle.ActiveFaultsCount > 0)
                    {
                        // Go to Faults when clicked.
                        await AppNavigate(App.Pages.Faults);
                    }
                    else
                    {
                        // Go to Drive when clicked.
                        await AppNavigate(App.Pages.Drive);
                    }
                    break;

                case BfVehicleDash.TextTypes.TPMS:
                case BfVehicleDash.TextTypes.TireTemp:
                case BfVehicleDash.TextTypes.TirePressure:
                    // Go to TPMS Screen.
                    SelectedTireNo = TextGauge.TireNo - 1;
                    // SelectedTireNo, set above, is one less than the gauge's TireNo, so TireNo 1
                    // becomes 0 before the TPMS page opens.
                    await AppNavigate(App.Pages.TPMS);
                    break;

                case BfVehicleDash.TextTypes.Speedometer:
                    // The speedometer restarts GPS only when GPS speed is in use. The direction
                    // and elevation cases below restart it every time, and the map case only when
                    // its stored location is not valid.
                    if (App.Settings.Data.UseGPSSpeed) await RestartGPS(); // Restart GPS if already running.
                    break;

                case BfVehicleDash.TextTypes.Direction:
                    await RestartGPS(); // Restart GPS if already running.
                    break;

                case BfVehicleDash.TextTypes.Elevation:
                    await RestartGPS(); // Restart GPS if already running.
                    break;

                case BfVehicleDash.TextTypes.Map:
                    if (!App.GPS.IsValidLocation(MapLatitude, MapLongitude)) await RestartGPS(); // Restart GPS if already running.
                    break;

                case BfVehicleDash.TextTypes.MilesCounter:
                    await UpdateCounter(TextGauge, true);
                    break;

                case BfVehicleDash.TextTypes.HoursCounter:
                    await UpdateCounter(TextGauge, true);
                    break;

                case BfVehicleDash.TextTypes.InputBuffer:
                    // Toggles ShowPacketQueue and redraws this gauge at once so the change shows.
                    ShowPacketQueue = !ShowPacketQueue;
                    await ShowTextGaugeData(TextGauge);
                    break;

                case BfVehicleDash.TextTypes.Button:
                    // Button gauges pass their ButtonType to TextButton_SingleClicked.
                    await TextButton_SingleClicked(TextGauge.ButtonType);
                    break;
            }

            IgnoreClick = false;
        }
    }
}
