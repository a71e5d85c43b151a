/*
 * A centred, dark-blue label that shows the given text at the button text size.
 */
using Xamarin.Forms;

namespace FennoVan
{
  public class ButtonLabel : Label
  {
    public ButtonLabel(string Text)
    {
      this.Text = Text;
      FontSize = ControlsBase.GetTextSize(TextSizes.TextButton);
      TextColor = Colors.DarkBlue;
      HorizontalOptions = LayoutOptions.Center;
    }
  }
}
