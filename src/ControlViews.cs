/*
 * Provides the app's custom Xamarin.Forms controls, which take sizes from Controls and colours
 * from AppColor when created or when their properties are set. ListViewClass shows a list of
 * strings by wrapping each one in an object whose Item property the cell template binds to. In
 * DataEntry and DataEdit, every SetProperties overload funnels into one full overload, so its
 * assignment order applies to every call. Width and height setters either scale a number by
 * Controls.GetFontSizeFactor or take a percentage of Controls.RowWidth. LineSeparator is a thin
 * full-width bar, and PageBindingContext is a lazily created shared object exposing the separator
 * colour.
 */
using System.Collections.Generic;

using Xamarin.Essentials;
using Xamarin.Forms;

namespace FennoVan
{
    /// <summary>
    /// Keeps its own list of wrappers beside ThisListView so SelectedItem can translate between
    /// plain strings and the wrapper objects the ListView actually stores.
    /// </summary>
    public class ListViewClass
    {
        public ListView ThisListView;
        /// <summary>
        /// Must equal the name of ListViewItemSource's Item property, since the cell label binds to
        /// it by this string; a mismatch leaves every row blank.
        /// </summary>
        const string PropertyName = "Item";
        List<ListViewItemSource> ListViewItemSourceList;

        internal ListViewClass(ListView _ListView, TextSizes TextSize)
        {
            ThisListView = _ListView;
            // v660.22x2 - By setting this property to None, it suppresses the grey horizontal divider lines
            ThisListView.SeparatorVisibility = SeparatorVisibility.None;
            // The factory runs for each cell the list creates, so every label gets the text size
            // passed to this constructor and the shared row style. The StackLayout centres the
            // label vertically in its row.
            ThisListView.ItemTemplate = new DataTemplate(() =>
            {
                Label ItemLabel = new Label();
                ItemLabel.SetBinding(Label.TextProperty, PropertyName);
                ItemLabel.FontSize = Controls.GetTextSize(TextSize);
                Controls.SetRowTextStyle(ItemLabel);


                ViewCell viewCell = new ViewCell();
                viewCell.View = new StackLayout
                {
                    Children = { ItemLabel },
                    VerticalOptions = LayoutOptions.Center
                };
                return viewCell;
            });
        }

        /// <summary>
        /// Write-only. Replaces the wrapper list and the ListView's source together; value must not
        /// be null. Duplicate strings become separate rows.
        /// </summary>
        public string[] ItemsSource
        {
            set
            {
                ListViewItemSourceList = new List<ListViewItemSource>();
                for (int i = 0; i < value.Length; i++)
                    ListViewItemSourceList.Add(new ListViewItemSource(value[i]));

                ThisListView.ItemsSource = ListViewItemSourceList;
            }
        }

        /// <summary>
        /// Returns the wrapped string, or null when nothing is selected.
        /// </summary>
        public string SelectedItem
        {
            get
            {
                ListViewItemSource lItem = (ListViewItemSource)ThisListView.SelectedItem;
                if (lItem == null)
                    return null;

                return lItem.Item;
            }

            // ItemsSource must have been set first, because the wrapper list is created only
            // there. Matching uses string equality and stops at the first hit, so with duplicates
            // the earliest row is picked; a value with no match clears the selection.
            set
            {
                foreach (ListViewItemSource lItem in ListViewItemSourceList)
                {
                    if (lItem.Item == value)
                    {
                        ThisListView.SelectedItem = lItem;
                        return;
                    }
                }

                ThisListView.SelectedItem = null;
            }
        }

        /// <summary>
        /// Binding target for one row; the template binds to Item by name.
        /// </summary>
        public class ListViewItemSource
        {
            public string Item { get; set; }

            public ListViewItemSource(string Item)
            {
                this.Item = Item;
            }
        }
    }

    /// <summary>
    /// An image stacked over a label, used as a page tile; callers attach handlers to TapGesture.
    /// The tile starts disabled, and its hidden state is kept in _IsVisible rather than in the
    /// layout's own visibility.
    /// </summary>
    public class PageButton : StackLayout
    {
        Image PageImage;
        Label PageLabel;
        public TapGestureRecognizer TapGesture;

        App.Pages _Page;
        string _Text = "";
        bool _IsVisible = true;

        public PageButton()
        {
            VerticalOptions = LayoutOptions.StartAndExpand;
            HorizontalOptions = LayoutOptions.CenterAndExpand;

            PageImage = new Image();
            PageImage.Scale = Controls.GetImageSizeFactor();

            PageLabel = new Label();
            PageLabel.FontSize = Controls.GetTextSize(TextSizes.PageButton);
            PageLabel.HorizontalOptions = LayoutOptions.Center;


            // Goes through the IsEnabled declared below, and _IsVisible is already true, so the
            // tile is dimmed to 0.3 opacity.
            IsEnabled = false;

            Children.Add(PageImage);
            Children.Add(PageLabel);

            TapGesture = new TapGestureRecognizer();
            TapGesture.NumberOfTapsRequired = 1;
            GestureRecognizers.Add(TapGesture);
        }

        public App.Pages Page
        {
            get
            {
                return _Page;
            }

            set
            {
                // ClassId becomes the enum member's name, for example "None" for App.Pages.None.
                // The image comes from Controls.GetImage, and combining it with an empty path
                // leaves it unchanged.
                _Page = value;
                ClassId = value.ToString();
                PageImage.Source = System.IO.Path.Combine("", Controls.GetImage(value));
            }
        }

        public string Text
        {
            get
            {
                return _Text;
            }

            // Ignored while hidden, so neither _Text nor the label changes until IsVisible is true
            // again.
            set
            {
                if (!_IsVisible)
                    return;

                _Text = value;
                PageLabel.Text = value;
            }
        }

        /// <summary>
        /// Also ignored while hidden. Enabled sets opacity 1 on the layout, image and label;
        /// disabled sets 0.3 on all three. Because this hides the inherited property, a base-typed
        /// reference reaches the base setter and skips the dimming.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return base.IsEnabled;
            }

            set
            {
                if (!_IsVisible)
                    return;

                base.IsEnabled = value;
                PageImage.IsEnabled = base.IsEnabled;
                PageLabel.IsEnabled = base.IsEnabled;

                if (base.IsEnabled)
                    Opacity = 1;
                else
                    Opacity = 0.3;

                PageImage.Opacity = Opacity;
                PageLabel.Opacity = Opacity;
            }
        }

        public bool IsVisible
        {
            get
            {
                return _IsVisible;
            }

            // Hides by opacity only: the label and image drop to 0 while the layout keeps its
            // place and size. Showing the tile again restores opacity 1 but not the page or image.
            set
            {
                _IsVisible = value;
                if (_IsVisible)
                    PageLabel.Opacity = 1;
                else
                    PageLabel.Opacity = 0;


                PageImage.Opacity = PageLabel.Opacity;

                // clear the values
                if (!_IsVisible)
                    SetProperties(App.Pages.None, "");
            }
        }

        /// <summary>
        /// Write-only and applied only to the image; the label keeps its own width.
        /// </summary>
        public double Width
        {
            set
            {
                PageImage.WidthRequest = value;
            }
        }

        /// <summary>
        /// Hides the inherited property so one assignment colours the layout, the image and the
        /// label alike.
        /// </summary>
        public Color BackgroundColor
        {
            set
            {
                base.BackgroundColor = value;
                PageImage.BackgroundColor = value;
                PageLabel.BackgroundColor = value;
            }
        }

        /// <summary>
        /// Sets the page first so ClassId and the image update, then the text (skipped while
        /// hidden), then the standard label and background colours.
        /// </summary>
        public void SetProperties(App.Pages Page, string Text)
        {
            this.Page = Page;
            this.Text = Text;
            this.PageLabel.TextColor = AppColor.PageButton;
            this.BackgroundColor = AppColor.PageBackground;
        }
    }

    /// <summary>
    /// A button whose colours follow a ButtonColors value and its enabled state; every change to
    /// either goes through SetButtonStyle.
    /// </summary>
    public class AppButton : Button
    {
        ButtonColors _Color;
        double _WidthPercent;

        public AppButton()
        {
            BorderWidth = 2;
            CornerRadius = 8;
            HeightRequest = Controls.GetButtonHeight();
            FontSize = Controls.GetTextSize(TextSizes.TextButton);
            // Styles with the default value of _Color, since nothing has been assigned yet.
            SetButtonStyle(_Color, IsEnabled);
        }

        /// <summary>
        /// Declared new, so only assignments through an AppButton reference restyle the button.
        /// Assigning through a Button or VisualElement reference changes the state without changing
        /// the colours.
        /// </summary>
        public new bool IsEnabled
        {
            get
            {
                return base.IsEnabled;
            }

            set
            {
                base.IsEnabled = value;
                SetButtonStyle(_Color, IsEnabled);
            }
        }

        /// <summary>
        /// Have to use this instead of IsEnabled since IsEnabled is inaccessible to Xaml
        /// </summary>
        public bool IsDisabled
        {
            get
            {
                return !IsEnabled;
            }

            // Routes through the new IsEnabled so the colours follow.
            set
            {
                IsEnabled = !value;
            }
        }

        public ButtonColors Color
        {
            get
            {
                return _Color;
            }

            set
            {
                _Color = value;
                SetButtonStyle(value, IsEnabled);
            }
        }

        public double WidthPercent
        {
            get
            {
                return _WidthPercent;
            }

            // Width is a percentage of Controls.RowWidth, with no guard on zero or negative
            // values. For example, with a RowWidth of 300, a value of 50 requests 150.
            set
            {
                _WidthPercent = value;
                WidthRequest = Controls.RowWidth * (_WidthPercent / 100);
            }
        }

        /// <summary>
        /// Starts from the default text and background colours and replaces them only for Red, Blue
        /// and Green, choosing the enabled or disabled pair. Any other ButtonColors value keeps the
        /// defaults in both states, and the border colour is the same in every case. The IsEnabled
        /// parameter shadows the property, so the value passed in decides the colours.
        /// </summary>
        void SetButtonStyle(ButtonColors ButtonColor, bool IsEnabled)
        {
            Color TextColor = AppColor.DefaultButtonTextColor;
            Color BackgroundColor = AppColor.DefaultButtonBackColor;

            switch(ButtonColor)
            {
                case ButtonColors.Red:
                    if (IsEnabled)
                    {
                        TextColor = AppColor.RedButtonEnabledText;
                        BackgroundColor = AppColor.RedButtonEnabledBackground;
                    }
                    else
                    {
                        TextColor = AppColor.RedButtonDisabledText;
                        BackgroundColor = AppColor.RedButtonDisabledBackground;
                    }
                    break;


                case ButtonColors.Blue:
                    if (IsEnabled)
                    {
                        TextColor = AppColor.BlueButtonEnabledText;
                        BackgroundColor = AppColor.BlueButtonEnabledBackground;
                    }
                    else
                    {
                        TextColor = AppColor.BlueButtonDisabledText;
                        BackgroundColor = AppColor.BlueButtonDisabledBackground;
                    }
                    break;


                case ButtonColors.Green:
                    if (IsEnabled)
                    {
                        TextColor = AppColor.GreenButtonEnabledText;
                        BackgroundColor = AppColor.GreenButtonEnabledBackground;
                    }
                    else
                    {
                        TextColor = AppColor.GreenButtonDisabledText;
                        BackgroundColor = AppColor.GreenButtonDisabledBackground;
                    }
                    break;
            }

            this.TextColor = TextColor;
            this.BackgroundColor = BackgroundColor;
            BorderColor = AppColor.ButtonBorder;
        }

        /// <summary>
        /// The overloads set text, then colour, then width, each through its property, so restyling
        /// and the width calculation happen.
        /// </summary>
        public void SetProperties(string Text)
        {
            this.Text = Text;
        }

        public void SetProperties(string Text, double WidthPercent)
        {
            this.Text = Text;
            this.WidthPercent = WidthPercent;
        }

        public void SetProperties(string Text, ButtonColors Color)
        {
            this.Text = Text;
            this.Color = Color;
        }

        public void SetProperties(string Text, ButtonColors Color, double WidthPercent)
        {
            this.Text = Text;
            this.Color = Color;
            this.WidthPercent = WidthPercent;
        }
    }

    /// <summary>
    /// An Entry that takes its font size from a TextSizes value, its keyboard from KeyboardTypes,
    /// and the app's edit colours.
    /// </summary>
    public class DataEntry : Entry
    {
        const TextSizes DefaultTextSize = TextSizes.TextBody;
        const KeyboardTypes DefaultKeyboardType = KeyboardTypes.Text;

        TextSizes _TextSize;


        public DataEntry()
        {
            Text = "";
            // Goes through the TextSize property so FontSize is set as well.
            this.TextSize = DefaultTextSize;
            TextColor = AppColor.EditForeground;
            BackgroundColor = AppColor.EditBackground;
            HorizontalOptions = LayoutOptions.FillAndExpand;
        }

        /// <summary>
        /// Write-only mapping: Email and Numeric get their matching Keyboard, NumericMinusSign also
        /// gets the numeric keyboard, and every other value gets the text keyboard.
        /// </summary>
        public KeyboardTypes KeyboardType
        {
            set
            {
                if (value == KeyboardTypes.Email)
                    Keyboard = Keyboard.Email;

                else if (value == KeyboardTypes.Numeric)
                    Keyboard = Keyboard.Numeric;

                else if (value == KeyboardTypes.NumericMinusSign)
                    Keyboard = Keyboard.Numeric;

                else
                    Keyboard = Keyboard.Text;
            }
                
        }

        /// <summary>
        /// Scales a positive request by Controls.GetFontSizeFactor; zero or less leaves the width
        /// unchanged. The getter returns the scaled value, so with a factor of 1.5, setting 100
        /// reads back 150.
        /// </summary>
        public new double WidthRequest
        {
            get
            {
                return base.WidthRequest;
            }

            set
            {
                if (value > 0)
                    base.WidthRequest = value * Controls.GetFontSizeFactor();
            }
        }

        /// <summary>
        /// This is to be used only in .xml files. This returns the widthRequest as a percentage of RowIem.WidthRequest.
        /// </summary>
        public double WidthRequestPercent
        {
            get
            {
                // Computed from the current width, so a width set through WidthRequest is also
                // reported as a percentage.
                return (base.WidthRequest / Controls.RowWidth) * 100;
            }

            set
            {
                // Takes the percentage of RowWidth and truncates it to an int without font
                // scaling. For example, 25 with a RowWidth of 362 gives 90.5, truncated to 90.
                // Zero or less is ignored.
                if (value > 0)
                    base.WidthRequest = (int)(Controls.RowWidth * (value / 100));
            }
        }

        public TextSizes TextSize
        {
            get
            {
                return _TextSize;
            }

            set
            {
                _TextSize = value;
                FontSize = Controls.GetTextSize(value);
            }
        }

        /// <summary>
        /// Have to use this instead of IsEnabled since IsEnabled is inaccessible to Xaml
        /// </summary>
        public bool IsDisabled
        {
            get
            {
                return !IsEnabled;
            }

            set
            {
                IsEnabled = !value;
            }
        }

        /// <summary>
        /// Resets the text and placeholder to empty, the size to TextBody and the keyboard to text,
        /// then applies the width.
        /// </summary>
        public void SetProperties(int WidthRequest)
        {
            SetProperties("", TextSizes.TextBody, "", WidthRequest);
        }

        public void SetProperties(string Text, int WidthRequest)
        {
            SetProperties(Text, this.TextSize, "", WidthRequest);
        }

        /// <summary>
        /// Overloads without a TextSizes argument keep the current TextSize.
        /// </summary>
        public void SetProperties(KeyboardTypes KeyboardType, int WidthRequest)
        {
            SetProperties("", KeyboardType, this.TextSize, "", WidthRequest);
        }
        public void SetProperties(string Text, KeyboardTypes KeyboardType, int WidthRequest)
        {
            SetProperties(Text, KeyboardType, this.TextSize, "", WidthRequest);
        }

        public void SetProperties(string Text, TextSizes TextSize, int WidthRequest)
        {
            SetProperties(Text, KeyboardTypes.Text, TextSize, "", WidthRequest);
        }

        public void SetProperties(string Text, KeyboardTypes KeyboardType, TextSizes TextSize, int WidthRequest)
        {
            SetProperties(Text, KeyboardType, TextSize, "", WidthRequest);
        }
        public void SetProperties(TextSizes TextSize, string Placeholder = "", int WidthRequest = 0)
        {
            SetProperties("", TextSize, Placeholder, WidthRequest);
        }

        public void SetProperties(string Text, TextSizes TextSize, string Placeholder = "", int WidthRequest = 0)
        {
            SetProperties(Text, KeyboardTypes.Text, TextSize, Placeholder, WidthRequest);
        }

        public void SetProperties(KeyboardTypes KeyboardType, TextSizes TextSize, string Placeholder = "", int WidthRequest = 0)
        {
            SetProperties("", KeyboardType, TextSize, Placeholder, WidthRequest);
        }

        /// <summary>
        /// Every overload ends here. The default WidthRequest of 0 is ignored by the width setter,
        /// so leaving it out keeps the current width.
        /// </summary>
        public void SetProperties(string Text, KeyboardTypes KeyboardType, TextSizes TextSize, string Placeholder = "", int WidthRequest = 0)
        {
            this.Text = Text;
            this.TextSize = TextSize;
            this.Placeholder = Placeholder;
            this.KeyboardType = KeyboardType;
            this.WidthRequest = WidthRequest;
        }
    }

    /// <summary>
    /// Multi-line editor that grows with its text until a fixed height is given.
    /// </summary>
    public class DataEdit : Editor
    {
        const int DefaultHeight = -1;
        const TextSizes DefaultTextSize = TextSizes.TextBody;

        TextSizes _TextSize;
        bool _IsReadOnly = false;

        public DataEdit()
        {
            Text = "";
            this.TextSize = DefaultTextSize;
            TextColor = AppColor.EditForeground;
            AutoSize = EditorAutoSizeOption.TextChanges;
            BackgroundColor = AppColor.EditBackground;
            HorizontalOptions = LayoutOptions.FillAndExpand;
        }

        public new double HeightRequest
        {
            get
            {
                return base.HeightRequest;
            }

            // Positive values switch auto-sizing off and set a height scaled by
            // Controls.GetFontSizeFactor. Negative values restore -1 and auto-sizing, and zero
            // changes nothing. DefaultHeight is -1, so SetProperties calls that leave out the
            // height put the editor back on auto-sizing.
            set
            {
                if (value > 0)
                {
                    AutoSize = EditorAutoSizeOption.Disabled;
                    base.HeightRequest = value * Controls.GetFontSizeFactor();
                }
                else
                if (value < 0)
                {
                    base.HeightRequest = -1;
                    AutoSize = EditorAutoSizeOption.TextChanges;
                }
            }
        }

        public TextSizes TextSize
        {
            get
            {
                return _TextSize;
            }

            set
            {
                _TextSize = value;
                FontSize = Controls.GetTextSize(value);
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return _IsReadOnly;
            }

            // Read-only is done with InputTransparent, so touches pass through to whatever lies
            // beneath; IsEnabled and the colours are left as they are.
            set
            {
                _IsReadOnly = value;
                base.InputTransparent = value;
            }
        }

        /// <summary>
        /// Have to use this instead of IsEnabled since IsEnabled is inaccessible to Xaml
        /// </summary>
        public bool IsDisabled
        {
            get
            {
                return !IsEnabled;
            }

            set
            {
                IsEnabled = !value;
            }
        }

        /// <summary>
        /// Resets the text, placeholder and read-only state and sets TextBody before applying the
        /// height.
        /// </summary>
        public void SetProperties(int HeightRequest)
        {
            SetProperties("", TextSizes.TextBody, false, "", HeightRequest);
        }

        public void SetProperties(TextSizes TextSize, string Placeholder = "", int HeightRequest = DefaultHeight)
        {
            SetProperties("", TextSize, false, Placeholder, HeightRequest);
        }

        public void SetProperties(string Text, TextSizes TextSize, string Placeholder = "", int HeightRequest = DefaultHeight)
        {
            SetProperties(Text, TextSize, false, Placeholder, HeightRequest);
        }

        public void SetProperties(TextSizes TextSize, bool IsReadOnly = false, string Placeholder = "", int HeightRequest = DefaultHeight)
        {
            SetProperties("", TextSize, IsReadOnly, Placeholder, HeightRequest);
        }

        /// <summary>
        /// All overloads end here, and the height is set last, after the text and size.
        /// </summary>
        public void SetProperties(string Text, TextSizes TextSize, bool IsReadOnly = false, string Placeholder = "", int HeightRequest = DefaultHeight)
        {
            this.Text = Text;
            this.TextSize = TextSize;
            this.IsReadOnly = IsReadOnly;
            this.Placeholder = Placeholder;
            this.HeightRequest = HeightRequest;
        }

    }

    /// <summary>
    /// A vertical StackLayout around one Label; Text, TextSize and the width properties act on that
    /// inner label, not on the layout.
    /// </summary>
    public class DataLabel : StackLayout
    {
        public Label DataText;

        TextSizes _TextSize;

        public string Text
        {
            get
            {
                return DataText.Text;
            }
            set
            {
                DataText.Text = value;
            }
        }

        public DataLabel()
        {
            Orientation = StackOrientation.Vertical;
            VerticalOptions = LayoutOptions.Center;

            DataText = new Label()
            {
                Text = "",
                TextColor = AppColor.TextTitle,
                BackgroundColor = AppColor.PageBackground,
                HorizontalTextAlignment = TextAlignment.Start
            };
            Children.Add(DataText);
        }

        public TextSizes TextSize
        {
            get
            {
                return _TextSize;
            }

            set
            {
                _TextSize = value;
                DataText.FontSize = Controls.GetTextSize(value);
            }
        }

        /// <summary>
        /// Hides the inherited property, so a base-typed reference sets the layout's width instead
        /// of the label's. Positive values are scaled by the font size factor; other values are
        /// ignored.
        /// </summary>
        public double WidthRequest
        {
            get
            {
                return DataText.WidthRequest;
            }

            set
            {
                if (value > 0)
                    DataText.WidthRequest = value * Controls.GetFontSizeFactor();
            }
        }

        /// <summary>
        /// This is to be used only in .xml files. This returns the widthRequest as a percentage of RowIem.WidthRequest.
        /// </summary>
        public double WidthRequestPercent
        {
            get
            {
                return (DataText.WidthRequest / Controls.RowWidth) * 100;
            }

            set
            {
                if (value > 0)
                    DataText.WidthRequest = (int)(Controls.RowWidth * (value / 100));
            }
        }


        /// <summary>
        /// A WidthRequestPercent of 0, the default, leaves the label width unchanged.
        /// </summary>
        public void SetProperties(string Text, TextSizes TextSize, int WidthRequestPercent = 0)
        {
            this.Text = Text;
            this.TextSize = TextSize;
            this.WidthRequestPercent = WidthRequestPercent;
        }
    }

    public class LineSeparator : BoxView
    {
        /// <summary>
        /// Horizontal rule two units high, requested at the full width App.ScreenSize reports and
        /// set to fill and expand horizontally.
        /// </summary>
        public LineSeparator()
        {
            HeightRequest = 2;
            Color = AppColor.LineSeparator;
            WidthRequest = App.ScreenSize.Width();
            HorizontalOptions = new LayoutOptions(LayoutAlignment.Fill, true);
        }
    }

    /// <summary>
    /// Shared object created on the first read of Instance. LineSeparatorColor reads
    /// AppColor.LineSeparator on each get, so it returns that value as it stands at the time.
    /// </summary>
    public class PageBindingContext
    {
        private static PageBindingContext _Instance;
        public static PageBindingContext Instance
        {
            get
            {
                return _Instance ?? (_Instance = new PageBindingContext());
            }
        }

        public Color LineSeparatorColor
        {
            get
            {
                return AppColor.LineSeparator;
            }
        }
    }
}
