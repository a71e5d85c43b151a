/*
 * A centred, dark-blue label at the hint text size; the constructor sets no text.
 */
using Xamarin.Forms;

namespace FennoVan
{
  public class TextHint : Label
  {
    public TextHint()
    {
      FontSize = ControlsBase.GetTextSize(TextSizes.TextHint);
      TextColor = Colors.DarkBlue;
      HorizontalOptions = LayoutOptions.Center;
    }
  }
}
