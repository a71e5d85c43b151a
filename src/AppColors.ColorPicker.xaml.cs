/*
 * Builds one settings row per app color: the color's name, then a swatch label filled with its
 * current color, with a single tap anywhere on the row handled by ColorPicker_Clicked.
 */
using System;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FennoVan
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AppColors : AsyncSettingsPage
	{
		//Custom methods
		private async Task AddColorPicker(int Index)
		{
			var GetColorName = AppColor.ColorNames[Index];
			// Awaits the stored color before any controls are built, so the swatch gets its color
			// at creation.
			var GetColor = await AppColor.GetColor(AppColor.ColorNames[Index]);

			// ClassId keeps the color name on the row itself.
			StackLayout colorPickerLayout = new StackLayout() { ClassId = GetColorName, Orientation = StackOrientation.Horizontal };

			// Color Title
			Label ColorTitle = new Label() { };

			// Color Pickers
			Label ColorPicker = new Label() { };

			Controls.SetRowText(ColorTitle, GetColorName, TextSizes.TextSettings, 60, 1);
			Controls.SetRowText(ColorPicker, TextSizes.TextSettings, 40.0, 1.0);

			ColorTitle.Text = GetColorName;
			// The swatch has no text and shows the color only through its background.
			ColorPicker.BackgroundColor = GetColor;

			// Add the StackLayout with the two Labels to the parent StackLayout
			colorPickerLayout.Children.Add(ColorTitle);
			colorPickerLayout.Children.Add(ColorPicker);

			//Tapped option
			TapGestureRecognizer PostFieldGesture = new TapGestureRecognizer();
			PostFieldGesture.NumberOfTapsRequired = 1;
			PostFieldGesture.Tapped += ColorPicker_Clicked;
			// The recognizer sits on the row rather than the swatch, so tapping the title also
			// fires it.
			colorPickerLayout.GestureRecognizers.Add(PostFieldGesture);

			// Rows appear in the order this method is called.
			this.ColorPickerLayouts.Children.Add(colorPickerLayout);
		}
	}
}
