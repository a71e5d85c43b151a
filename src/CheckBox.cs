/*
 * Builds a check box out of Xamarin.Forms layouts: a horizontal row holding a title and two
 * images, one for checked and one for unchecked, with an optional line of text and an optional
 * separator below. Both constructors run BuildCheckBox, which creates every child and then adds
 * the finished box to the layout passed in, so the box is on screen as soon as it is constructed.
 * The checked state lives only in which image is visible, and both images start hidden until
 * IsChecked is first set.
 */
using Xamarin.Forms;

/*--------------------------------------------------------------------
//
//  CheckBox.cs
//
//  Custom Check-box control design for FennoVan
//  App for Xamarin Forms.
//
*///------------------------------------------------------------------

namespace FennoVan
	{
	//----------------------------------------------------------------
	//  CheckBox Class
	//
	//  -- A FennoVan CheckBox control
	//----------------------------------------------------------------
	
	public class CheckBox : StackLayout
		{
		//-------------------------------------------------------------
		//  CheckBox Fields
		//-------------------------------------------------------------

		public Label CheckTitle;
		public Label CheckText;
		private Image CheckedImage;
		private Image UnCheckedImage;
		private StackLayout CheckStack;
		private StackLayout TitleStack;
		private StackLayout TextStack;
			
		//-------------------------------------------------------------
		//  CheckBox Properties
		//-------------------------------------------------------------

		public bool IsChecked
			{
			get
				{
				// The state is read from the image, so before IsChecked is first set this returns
				// false even though neither image shows.
				return CheckedImage.IsVisible;
				}

			set
				{
				// While the box is disabled, assigning IsChecked is ignored: disable it, then set
				// true, and IsChecked still returns the old value.
				if (this.IsEnabled)
					{
					CheckedImage.IsVisible = value;
					UnCheckedImage.IsVisible = !value;
					}
				}
			}

		/// <summary>
		/// This hides rather than overrides VisualElement.IsEnabled, so the opacity change happens
		/// only when the property is set through a CheckBox-typed reference.
		/// </summary>
		public bool IsEnabled
			{
			get
				{
				return base.IsEnabled;
				}

			set
				{
				base.IsEnabled = value;

				if (value == true)
					base.Opacity = 1.0;
				else
					base.Opacity = 0.2;
				}
			}

		//-------------------------------------------------------------
		//  CheckBox Methods
		//-------------------------------------------------------------

		public CheckBox(StackLayout CheckBoxLayout, bool CheckOnRight, bool IgnoreText)
			{
			// This form adds the bottom separator and uses ControlsBase.CheckTitleStyle; the other
			// constructor leaves the separator out.
			BuildCheckBox(CheckBoxLayout, CheckOnRight, IgnoreText, true, ControlsBase.CheckTitleStyle);
			}

		public CheckBox(StackLayout CheckBoxLayout, bool CheckOnRight, bool IgnoreText, string TitleStyle)
			{
			BuildCheckBox(CheckBoxLayout, CheckOnRight, IgnoreText, false, TitleStyle);
			}

		public void BuildCheckBox(StackLayout CheckBoxLayout, bool CheckOnRight, bool IgnoreText, bool AddSeparator, string TitleStyle)
			{
			int ImageSize = 20;

			// TitleStyle must be a key in the application resources that holds a Style, or the
			// lookup and cast fail.
			CheckTitle = new Label()
				{
				Style = (Style)AppBase.Application.Resources[TitleStyle]
				};

			CheckText = new Label()
				{
				Style = (Style)AppBase.Application.Resources[ControlsBase.CheckTextStyle]
				};

			CheckedImage = new Image()
				{
				Source = "Checked.png",
				IsVisible = false
				};

			UnCheckedImage = new Image()
				{
				Source = "UnChecked.png",
				IsVisible = false
				};

			// Make checkedimage and unchecked image square
			CheckedImage.HeightRequest = ImageSize;
			CheckedImage.WidthRequest = ImageSize;
			UnCheckedImage.HeightRequest = ImageSize;
			UnCheckedImage.WidthRequest = ImageSize;

			if (CheckOnRight)
				{
				CheckTitle.HorizontalOptions = LayoutOptions.Start;
				// EndAndExpand on the images takes the row's spare width, which pushes both images
				// to the right edge past the title.
				CheckedImage.HorizontalOptions = LayoutOptions.EndAndExpand;
				UnCheckedImage.HorizontalOptions = LayoutOptions.EndAndExpand;
				}

			else
				{
				CheckedImage.HorizontalOptions = LayoutOptions.Start;
				UnCheckedImage.HorizontalOptions = LayoutOptions.Start;

				CheckTitle.HorizontalOptions = LayoutOptions.StartAndExpand;
				}

			TitleStack = new StackLayout()
				{
				Children = { CheckTitle },
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.FillAndExpand
				};

			TextStack = new StackLayout()
				{
				Children = { CheckText },
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Padding = new Thickness(5, 0, 5, 0)
				};

			// The 10-unit gap goes on the side that faces the images.
			if (CheckOnRight)
				TitleStack.Padding = new Thickness(0, 0, 10, 0);
			else
				TitleStack.Padding = new Thickness(10, 0, 0, 0);

			CheckStack = new StackLayout()
				{
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Padding = new Thickness(5, 0, 5, 0)
				};

			if (CheckOnRight)
				{
				CheckStack.Children.Add(TitleStack);
				CheckStack.Children.Add(CheckedImage);
				CheckStack.Children.Add(UnCheckedImage);
				}

			else
				{
				CheckStack.Children.Add(CheckedImage);
				CheckStack.Children.Add(UnCheckedImage);
				CheckStack.Children.Add(TitleStack);
				}

			// -------------------

			Children.Add(CheckStack);

			// With no text line, the check row asks for a minimum height of 200 instead.
			if (!IgnoreText)
				Children.Add(TextStack);
			else
				CheckStack.MinimumHeightRequest = 200;

			if (AddSeparator)
				{
				// Add a line on the bottom
				BoxView TitleSeparator = new BoxView()
					{
					HeightRequest = 2,
					Color = Color.FromHex("FF909090")
					};
				Children.Add(TitleSeparator);
				}

			CheckBoxLayout.Children.Add(this);
			}

		/// <summary>
		/// The text under the title, as the other version names it.
		/// </summary>
		public Label CheckDesc
			{
			get
				{
				return CheckText;
				}
			}
		}
	}
