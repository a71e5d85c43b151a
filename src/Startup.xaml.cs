/*
 * Builds the application's shared style dictionary, keyed for lookup by name.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace FennoVan
{
    public partial class Startup : Application
    {
        /// <summary>
        /// The red, green and blue button styles extend ButtonStyle via BaseResourceKey.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ResourceDictionary();
            Resources = resources;

            var headerStyle = new Style(typeof(Label));
            headerStyle.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center });
            headerStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.FromHex("#FF7F00") });
            headerStyle.Setters.Add(new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold });
            resources.Add("HeaderStyle", headerStyle);

            var rowTitleStyle = new Style(typeof(Label));
            rowTitleStyle.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Start });
            rowTitleStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.FromHex("#0000FF") });
            resources.Add("RowTitleStyle", rowTitleStyle);

            var rowTextStyle = new Style(typeof(Label));
            rowTextStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.FromHex("#008000") });
            resources.Add("RowTextStyle", rowTextStyle);

            var rowDataStyle = new Style(typeof(Label));
            rowDataStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.Black });
            resources.Add("RowDataStyle", rowDataStyle);

            var rowLinkStyle = new Style(typeof(Label));
            rowLinkStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.FromHex("#3399FF") });
            resources.Add("RowLinkStyle", rowLinkStyle);

            var rowHintStyle = new Style(typeof(Label));
            rowHintStyle.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center });
            rowHintStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.FromHex("#000080") });
            resources.Add("RowHintStyle", rowHintStyle);

            var entryEditorStyle = new Style(typeof(Entry));
            entryEditorStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.FromHex("#F0F0F5") });
            entryEditorStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand });
            resources.Add("EntryEditorStyle", entryEditorStyle);

            var lineSeparatorStyle = new Style(typeof(BoxView));
            lineSeparatorStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 2.0 });
            lineSeparatorStyle.Setters.Add(new Setter { Property = BoxView.ColorProperty, Value = Color.FromHex("#FF909090") });
            resources.Add("LineSeparatorStyle", lineSeparatorStyle);

            var checkTitleStyle = new Style(typeof(Label));
            checkTitleStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.Black });
            resources.Add("CheckTitleStyle", checkTitleStyle);

            var checkTextStyle = new Style(typeof(Label));
            checkTextStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.Black });
            resources.Add("CheckTextStyle", checkTextStyle);

            var checkedImageStyle = new Style(typeof(Image));
            checkedImageStyle.Setters.Add(new Setter { Property = Image.AspectProperty, Value = Aspect.Fill });
            checkedImageStyle.Setters.Add(new Setter { Property = Image.SourceProperty, Value = ImageSource.FromFile("Checked.png") });
            resources.Add("CheckedImageStyle", checkedImageStyle);

            var unCheckedImageStyle = new Style(typeof(Image));
            unCheckedImageStyle.Setters.Add(new Setter { Property = Image.AspectProperty, Value = Aspect.Fill });
            unCheckedImageStyle.Setters.Add(new Setter { Property = Image.SourceProperty, Value = ImageSource.FromFile("UnChecked.png") });
            resources.Add("UnCheckedImageStyle", unCheckedImageStyle);

            var buttonStyle = new Style(typeof(Button));
            buttonStyle.Setters.Add(new Setter { Property = Button.BorderRadiusProperty, Value = 8 });
            buttonStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 42.0 });
            buttonStyle.Setters.Add(new Setter { Property = Button.BorderColorProperty, Value = Color.Black });
            buttonStyle.Setters.Add(new Setter { Property = Button.BorderWidthProperty, Value = 2.0 });
            resources.Add("ButtonStyle", buttonStyle);

            var redButtonStyle = new Style(typeof(Button)) { BaseResourceKey = "ButtonStyle" };
            redButtonStyle.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = Color.White });
            redButtonStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Red });
            resources.Add("RedButtonStyle", redButtonStyle);

            var greenButtonStyle = new Style(typeof(Button)) { BaseResourceKey = "ButtonStyle" };
            greenButtonStyle.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = Color.White });
            greenButtonStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Green });
            resources.Add("GreenButtonStyle", greenButtonStyle);

            var blueButtonStyle = new Style(typeof(Button)) { BaseResourceKey = "ButtonStyle" };
            blueButtonStyle.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = Color.White });
            blueButtonStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Blue });
            resources.Add("BlueButtonStyle", blueButtonStyle);

            Resources = resources;
        }
    }
}
