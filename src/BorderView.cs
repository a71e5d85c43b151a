/*
 * Builds a coloured box used as a line, with its thickness on one axis and stretched along the
 * other.
 */
using Xamarin.Forms;

namespace FennoVan
{
    public class BorderView : BoxView
    {
        public BorderView(bool IsVertical, bool ShowBorder, double BorderWidth, double WidthHeightRequest, Color BordersColor)
        {
            // A hidden border gets opacity 0 rather than being removed, so the layout stays the
            // same either way.
            if (ShowBorder)
            {
                this.Opacity = 1;
            }
            else
            {
                this.Opacity = 0;
            }
            this.BackgroundColor = BordersColor;
            if (IsVertical)
            {
                this.WidthRequest = BorderWidth;
                // A length of 0 or less leaves the height unset, so FillAndExpand decides it.
                if (WidthHeightRequest > 0)
                {
                    this.HeightRequest = WidthHeightRequest;
                }
                this.VerticalOptions = LayoutOptions.FillAndExpand;
            }
            else
            {
                this.HeightRequest = BorderWidth;
                // Same rule as the vertical case, applied to width.
                if (WidthHeightRequest > 0)
                {
                    this.WidthRequest = WidthHeightRequest;
                }
                this.HorizontalOptions = LayoutOptions.FillAndExpand;
            }
        }

    }

}
