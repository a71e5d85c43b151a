/*
 * A titled entry for a page list: a title label and a text label, each styled from application
 * resources and held in its own padded horizontal stack, followed by a thin grey separator line.
 * The constructor adds the finished entry to the layout passed in, so it shows up there as soon as
 * it is built.
 */
using Xamarin.Forms;

namespace FennoVan
{
  public class PageLink : StackLayout
  {
    // #region Variables
    // #endregion
    // #region Control Variables
    
    public Label Title;
    public Label Text;
    public BoxView LineSeparator;
    // #endregion
    // #region Control Layout
    
    StackLayout TitleStack;
    StackLayout TextStack;
    // #endregion
    
    public PageLink(StackLayout PageLinkLayout)
    {
      // #region Initialize Controls
      
      Title = new Label
      {
        Style = (Style)AppBase.Application.Resources["CheckTitleStyle"],
      };
      Text = new Label
      {
        Style = (Style)AppBase.Application.Resources["CheckTextStyle"],
      };
      TitleStack = new StackLayout
      {
        Children = { Title },
        Orientation = StackOrientation.Horizontal,
        HorizontalOptions = LayoutOptions.FillAndExpand,
        Padding = new Thickness(5, 0, 5, 0),
      };
      TextStack = new StackLayout
      {
        Children = { Text },
        Orientation = StackOrientation.Horizontal,
        HorizontalOptions = LayoutOptions.FillAndExpand,
        Padding = new Thickness(5, 0, 5, 0),
      };
      // Two units high and opaque grey, drawn under the text as a divider.
      LineSeparator = new BoxView
      {
        HeightRequest = 2,
        Color = Color.FromHex("FF909090"),
      };
      // #endregion
      // #region Initialize Control Layout
      
      Children.Add(TitleStack);
      Children.Add(TextStack);
      Children.Add(LineSeparator);
      PageLinkLayout.Children.Add(this);
      // #endregion
    }
  }
}
