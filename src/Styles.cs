/*
 * A static constructor builds one shared Button style the first time Styles is used: yellow
 * background, corner radius 10 and height request 30.
 */
using Xamarin.Forms;

namespace FennoVan
{
  public class Styles
  {
    public static Style ButtonStyle;
    
    static Styles ()
    {
      Style
        buttonStyle = new Style (typeof (Button));
      
      buttonStyle.Setters.Add (new Setter  //"Standard" Yellow Buttons
      {
        Property = Button.BackgroundColorProperty,
        Value = Color.Yellow
      });
      
      buttonStyle.Setters.Add (new Setter
      {
        Property = Button.BorderRadiusProperty,
        Value = 10,
      });
      
      buttonStyle.Setters.Add (new Setter
      {
        Property = Button.HeightRequestProperty,
        Value = 30,
      });
      
      ButtonStyle = buttonStyle;
    }
  }
}
