/*
 * Builds this settings page at run time. It loads the page's XAML markup into the current
 * instance, then finds each named element and stores it in the field of the same name, so the rest
 * of the partial class can reach the controls directly. All lookups depend on the load having run
 * first, because the element names only exist once the markup has been parsed into this page. Most
 * of the 161 lookups come in 36 groups of four: a StackLayout plus three Labels whose names end in
 * Text, Name and Color. A handful of standalone headings, scroll views and buttons sit between the
 * groups.
 */
using Xamarin.Forms;
using Xamarin.Essentials;
using System.Runtime.InteropServices.ComTypes;

namespace FennoVan
    {
    public partial class AppColors : AsyncSettingsPage
        {

        //
        //------------------------------------------------------
        //
        //      Method:     __InitComponentRuntime
        //  Description:    Initializes the xaml components for this page.
        //
        //------------------------------------------------------
        //
        private void __InitComponentRuntime ()
            {
            // Parses the markup tied to the AppColors type and builds its element tree into this
            // page, registering every x:Name in the page's name scope. It must run before any
            // FindByName call below, since the lookups search that scope and would find nothing if
            // it were still empty.
            Xamarin.Forms.Xaml.Extensions.LoadFromXaml (this, typeof (AppColors));

            // Each lookup matches the string against an x:Name in the markup exactly, including
            // case. A name that is missing or misspelled leaves the field null rather than failing
            // here, so the fault only shows when the field is first used. The generic argument has
            // to match the element's real type in the markup.
            PageTitle = this.FindByName <Label> ("PageTitle");
            DayNight = this.FindByName <Label> ("DayNight");
            ColorText = this.FindByName <Label> ("ColorText");
            // PickerScrollView and ColorsScrollView are fetched as ScrollView, and
            // ColorPickerLayouts as StackLayout, so the markup must declare those exact element
            // types under these names.
            PickerScrollView = this.FindByName <ScrollView> ("PickerScrollView");
            ColorPickerLayouts = this.FindByName <StackLayout> ("ColorPickerLayouts");
            ColorsScrollView = this.FindByName <ScrollView> ("ColorsScrollView");
            // ColorTitle is a single heading Label, looked up on its own ahead of the first
            // four-field group.
            ColorTitle = this.FindByName <Label> ("ColorTitle");

            // The first four-field group: a StackLayout row plus Text, Name and Color labels that
            // share the PageForeground prefix. Every later group follows the same Layout, Text,
            // Name, Color pattern, so adding an entry means adding all four names to the markup
            // and four matching lookups here.
            PageForegroundLayout = this.FindByName <StackLayout> ("PageForegroundLayout");
            PageForegroundText = this.FindByName <Label> ("PageForegroundText");
            PageForegroundName = this.FindByName <Label> ("PageForegroundName");
            PageForegroundColor = this.FindByName <Label> ("PageForegroundColor");

            // Same four-field pattern with the PageBackground prefix. Lookups are independent of
            // one another, so their order within the method does not matter, only that they follow
            // the load.
            PageBackgroundLayout = this.FindByName <StackLayout> ("PageBackgroundLayout");
            PageBackgroundText = this.FindByName <Label> ("PageBackgroundText");
            PageBackgroundName = this.FindByName <Label> ("PageBackgroundName");
            PageBackgroundColor = this.FindByName <Label> ("PageBackgroundColor");

            // PageButton group. The prefix is shared by all four names, so renaming an entry means
            // changing all four strings and all four fields together.
            PageButtonLayout = this.FindByName <StackLayout> ("PageButtonLayout");
            PageButtonText = this.FindByName <Label> ("PageButtonText");
            PageButtonName = this.FindByName <Label> ("PageButtonName");
            PageButtonColor = this.FindByName <Label> ("PageButtonColor");

            // ProgressBar group, following the same Layout, Text, Name, Color order as the others.
            ProgressBarLayout = this.FindByName <StackLayout> ("ProgressBarLayout");
            ProgressBarText = this.FindByName <Label> ("ProgressBarText");
            ProgressBarName = this.FindByName <Label> ("ProgressBarName");
            ProgressBarColor = this.FindByName <Label> ("ProgressBarColor");

            // ButtonBorder group, looked up exactly like the groups above.
            ButtonBorderLayout = this.FindByName <StackLayout> ("ButtonBorderLayout");
            ButtonBorderText = this.FindByName <Label> ("ButtonBorderText");
            ButtonBorderName = this.FindByName <Label> ("ButtonBorderName");
            ButtonBorderColor = this.FindByName <Label> ("ButtonBorderColor");

            // LineSeparator group, the last of the entries that follow ColorTitle in this method.
            LineSeparatorLayout = this.FindByName <StackLayout> ("LineSeparatorLayout");
            LineSeparatorText = this.FindByName <Label> ("LineSeparatorText");
            LineSeparatorName = this.FindByName <Label> ("LineSeparatorName");
            LineSeparatorColor = this.FindByName <Label> ("LineSeparatorColor");

            // TextTitle here is a standalone heading Label and is a different field from the
            // TextTitleLayout, TextTitleText, TextTitleName and TextTitleColor group further down.
            // Changing one does not affect the other.
            TextTitle = this.FindByName <Label> ("TextTitle");
            RowHeaderLayout = this.FindByName <StackLayout> ("RowHeaderLayout");
            RowHeaderText = this.FindByName <Label> ("RowHeaderText");
            RowHeaderName = this.FindByName <Label> ("RowHeaderName");
            RowHeaderColor = this.FindByName <Label> ("RowHeaderColor");

            // TextTitle group. Its names share the same stem as the TextTitle heading label, so
            // keep the suffixes intact when searching or renaming.
            TextTitleLayout = this.FindByName <StackLayout> ("TextTitleLayout");
            TextTitleText = this.FindByName <Label> ("TextTitleText");
            TextTitleName = this.FindByName <Label> ("TextTitleName");
            TextTitleColor = this.FindByName <Label> ("TextTitleColor");

            // TextData group, same four-field pattern.
            TextDataLayout = this.FindByName <StackLayout> ("TextDataLayout");
            TextDataText = this.FindByName <Label> ("TextDataText");
            TextDataName = this.FindByName <Label> ("TextDataName");
            TextDataColor = this.FindByName <Label> ("TextDataColor");

            // TextInfo group, same four-field pattern.
            TextInfoLayout = this.FindByName <StackLayout> ("TextInfoLayout");
            TextInfoText = this.FindByName <Label> ("TextInfoText");
            TextInfoName = this.FindByName <Label> ("TextInfoName");
            TextInfoColor = this.FindByName <Label> ("TextInfoColor");

            // EditForeground group. It pairs with the EditBackground group that follows, in the
            // same way the PageForeground and PageBackground groups pair up.
            EditForegroundLayout = this.FindByName <StackLayout> ("EditForegroundLayout");
            EditForegroundText = this.FindByName <Label> ("EditForegroundText");
            EditForegroundName = this.FindByName <Label> ("EditForegroundName");
            EditForegroundColor = this.FindByName <Label> ("EditForegroundColor");

            EditBackgroundLayout = this.FindByName <StackLayout> ("EditBackgroundLayout");
            EditBackgroundText = this.FindByName <Label> ("EditBackgroundText");
            EditBackgroundName = this.FindByName <Label> ("EditBackgroundName");
            EditBackgroundColor = this.FindByName <Label> ("EditBackgroundColor");

            // TextHint group, same four-field pattern.
            TextHintLayout = this.FindByName <StackLayout> ("TextHintLayout");
            TextHintText = this.FindByName <Label> ("TextHintText");
            TextHintName = this.FindByName <Label> ("TextHintName");
            TextHintColor = this.FindByName <Label> ("TextHintColor");

            // TextHilite group. The spelling of the stem has to match the markup exactly, or the
            // lookup returns null.
            TextHiliteLayout = this.FindByName <StackLayout> ("TextHiliteLayout");
            TextHiliteText = this.FindByName <Label> ("TextHiliteText");
            TextHiliteName = this.FindByName <Label> ("TextHiliteName");
            TextHiliteColor = this.FindByName <Label> ("TextHiliteColor");

            // TextLink group, the last one after the TextTitle heading.
            TextLinkLayout = this.FindByName <StackLayout> ("TextLinkLayout");
            TextLinkText = this.FindByName <Label> ("TextLinkText");
            TextLinkName = this.FindByName <Label> ("TextLinkName");
            TextLinkColor = this.FindByName <Label> ("TextLinkColor");

            // DataTitle is a standalone heading Label, followed by four groups: DataOk, DataNA,
            // DataWarning and DataCritical.
            DataTitle = this.FindByName <Label> ("DataTitle");
            DataOkLayout = this.FindByName <StackLayout> ("DataOkLayout");
            DataOkText = this.FindByName <Label> ("DataOkText");
            DataOkName = this.FindByName <Label> ("DataOkName");
            DataOkColor = this.FindByName <Label> ("DataOkColor");

            // DataNA group. Its capitalised NA is part of the name and has to match the markup as
            // written.
            DataNALayout = this.FindByName <StackLayout> ("DataNALayout");
            DataNAText = this.FindByName <Label> ("DataNAText");
            DataNAName = this.FindByName <Label> ("DataNAName");
            DataNAColor = this.FindByName <Label> ("DataNAColor");

            DataWarningLayout = this.FindByName <StackLayout> ("DataWarningLayout");
            DataWarningText = this.FindByName <Label> ("DataWarningText");
            DataWarningName = this.FindByName <Label> ("DataWarningName");
            DataWarningColor = this.FindByName <Label> ("DataWarningColor");

            // DataCritical group, the last of the four after DataTitle.
            DataCriticalLayout = this.FindByName <StackLayout> ("DataCriticalLayout");
            DataCriticalText = this.FindByName <Label> ("DataCriticalText");
            DataCriticalName = this.FindByName <Label> ("DataCriticalName");
            DataCriticalColor = this.FindByName <Label> ("DataCriticalColor");

            // ListItemTitle is a standalone heading Label, followed by five ListItem groups.
            ListItemTitle = this.FindByName <Label> ("ListItemTitle");
            ListItemInDashLayout = this.FindByName <StackLayout> ("ListItemInDashLayout");
            ListItemInDashText = this.FindByName <Label> ("ListItemInDashText");
            ListItemInDashName = this.FindByName <Label> ("ListItemInDashName");
            ListItemInDashColor = this.FindByName <Label> ("ListItemInDashColor");

            // ListItemNotInDash group. It is a separate name from ListItemInDash above, not a
            // variant of it, so each needs its own four markup names.
            ListItemNotInDashLayout = this.FindByName <StackLayout> ("ListItemNotInDashLayout");
            ListItemNotInDashText = this.FindByName <Label> ("ListItemNotInDashText");
            ListItemNotInDashName = this.FindByName <Label> ("ListItemNotInDashName");
            ListItemNotInDashColor = this.FindByName <Label> ("ListItemNotInDashColor");

            // ListItemReorder group, same four-field pattern.
            ListItemReorderLayout = this.FindByName <StackLayout> ("ListItemReorderLayout");
            ListItemReorderText = this.FindByName <Label> ("ListItemReorderText");
            ListItemReorderName = this.FindByName <Label> ("ListItemReorderName");
            ListItemReorderColor = this.FindByName <Label> ("ListItemReorderColor");

            // ListItemSelected group, same four-field pattern.
            ListItemSelectedLayout = this.FindByName <StackLayout> ("ListItemSelectedLayout");
            ListItemSelectedText = this.FindByName <Label> ("ListItemSelectedText");
            ListItemSelectedName = this.FindByName <Label> ("ListItemSelectedName");
            ListItemSelectedColor = this.FindByName <Label> ("ListItemSelectedColor");

            // ListItemBorder group, the last of the ListItem entries.
            ListItemBorderLayout = this.FindByName <StackLayout> ("ListItemBorderLayout");
            ListItemBorderText = this.FindByName <Label> ("ListItemBorderText");
            ListItemBorderName = this.FindByName <Label> ("ListItemBorderName");
            ListItemBorderColor = this.FindByName <Label> ("ListItemBorderColor");

            // Button1Title is a heading Label, followed by four BlueButton groups that cover the
            // enabled and disabled states, each with a background and a text entry.
            Button1Title = this.FindByName <Label> ("Button1Title");
            BlueButtonEnabledBackgroundLayout = this.FindByName <StackLayout> ("BlueButtonEnabledBackgroundLayout");
            BlueButtonEnabledBackgroundText = this.FindByName <Label> ("BlueButtonEnabledBackgroundText");
            BlueButtonEnabledBackgroundName = this.FindByName <Label> ("BlueButtonEnabledBackgroundName");
            BlueButtonEnabledBackgroundColor = this.FindByName <Label> ("BlueButtonEnabledBackgroundColor");

            BlueButtonEnabledTextLayout = this.FindByName <StackLayout> ("BlueButtonEnabledTextLayout");
            BlueButtonEnabledTextText = this.FindByName <Label> ("BlueButtonEnabledTextText");
            BlueButtonEnabledTextName = this.FindByName <Label> ("BlueButtonEnabledTextName");
            BlueButtonEnabledTextColor = this.FindByName <Label> ("BlueButtonEnabledTextColor");

            // BlueButtonDisabledBackground group. Its field names stack the stem and suffix, for
            // example BlueButtonDisabledBackgroundText and BlueButtonDisabledBackgroundColor.
            BlueButtonDisabledBackgroundLayout = this.FindByName <StackLayout> ("BlueButtonDisabledBackgroundLayout");
            BlueButtonDisabledBackgroundText = this.FindByName <Label> ("BlueButtonDisabledBackgroundText");
            BlueButtonDisabledBackgroundName = this.FindByName <Label> ("BlueButtonDisabledBackgroundName");
            BlueButtonDisabledBackgroundColor = this.FindByName <Label> ("BlueButtonDisabledBackgroundColor");

            BlueButtonDisabledTextLayout = this.FindByName <StackLayout> ("BlueButtonDisabledTextLayout");
            BlueButtonDisabledTextText = this.FindByName <Label> ("BlueButtonDisabledTextText");
            BlueButtonDisabledTextName = this.FindByName <Label> ("BlueButtonDisabledTextName");
            BlueButtonDisabledTextColor = this.FindByName <Label> ("BlueButtonDisabledTextColor");

            // Button2Title heading, followed by four GreenButton groups laid out in the same
            // enabled/disabled and background/text order as the BlueButton groups.
            Button2Title = this.FindByName <Label> ("Button2Title");
            GreenButtonEnabledBackgroundLayout = this.FindByName <StackLayout> ("GreenButtonEnabledBackgroundLayout");
            GreenButtonEnabledBackgroundText = this.FindByName <Label> ("GreenButtonEnabledBackgroundText");
            GreenButtonEnabledBackgroundName = this.FindByName <Label> ("GreenButtonEnabledBackgroundName");
            GreenButtonEnabledBackgroundColor = this.FindByName <Label> ("GreenButtonEnabledBackgroundColor");

            GreenButtonEnabledTextLayout = this.FindByName <StackLayout> ("GreenButtonEnabledTextLayout");
            GreenButtonEnabledTextText = this.FindByName <Label> ("GreenButtonEnabledTextText");
            GreenButtonEnabledTextName = this.FindByName <Label> ("GreenButtonEnabledTextName");
            GreenButtonEnabledTextColor = this.FindByName <Label> ("GreenButtonEnabledTextColor");

            GreenButtonDisabledBackgroundLayout = this.FindByName <StackLayout> ("GreenButtonDisabledBackgroundLayout");
            GreenButtonDisabledBackgroundText = this.FindByName <Label> ("GreenButtonDisabledBackgroundText");
            GreenButtonDisabledBackgroundName = this.FindByName <Label> ("GreenButtonDisabledBackgroundName");
            GreenButtonDisabledBackgroundColor = this.FindByName <Label> ("GreenButtonDisabledBackgroundColor");

            GreenButtonDisabledTextLayout = this.FindByName <StackLayout> ("GreenButtonDisabledTextLayout");
            GreenButtonDisabledTextText = this.FindByName <Label> ("GreenButtonDisabledTextText");
            GreenButtonDisabledTextName = this.FindByName <Label> ("GreenButtonDisabledTextName");
            GreenButtonDisabledTextColor = this.FindByName <Label> ("GreenButtonDisabledTextColor");

            // Button3Title heading, followed by four RedButton groups in that same order, which
            // brings the total to 36 four-field groups.
            Button3Title = this.FindByName <Label> ("Button3Title");
            RedButtonEnabledBackgroundLayout = this.FindByName <StackLayout> ("RedButtonEnabledBackgroundLayout");
            RedButtonEnabledBackgroundText = this.FindByName <Label> ("RedButtonEnabledBackgroundText");
            RedButtonEnabledBackgroundName = this.FindByName <Label> ("RedButtonEnabledBackgroundName");
            RedButtonEnabledBackgroundColor = this.FindByName <Label> ("RedButtonEnabledBackgroundColor");

            RedButtonEnabledTextLayout = this.FindByName <StackLayout> ("RedButtonEnabledTextLayout");
            RedButtonEnabledTextText = this.FindByName <Label> ("RedButtonEnabledTextText");
            RedButtonEnabledTextName = this.FindByName <Label> ("RedButtonEnabledTextName");
            RedButtonEnabledTextColor = this.FindByName <Label> ("RedButtonEnabledTextColor");

            RedButtonDisabledBackgroundLayout = this.FindByName <StackLayout> ("RedButtonDisabledBackgroundLayout");
            RedButtonDisabledBackgroundText = this.FindByName <Label> ("RedButtonDisabledBackgroundText");
            RedButtonDisabledBackgroundName = this.FindByName <Label> ("RedButtonDisabledBackgroundName");
            RedButtonDisabledBackgroundColor = this.FindByName <Label> ("RedButtonDisabledBackgroundColor");

            RedButtonDisabledTextLayout = this.FindByName <StackLayout> ("RedButtonDisabledTextLayout");
            RedButtonDisabledTextText = this.FindByName <Label> ("RedButtonDisabledTextText");
            RedButtonDisabledTextName = this.FindByName <Label> ("RedButtonDisabledTextName");
            RedButtonDisabledTextColor = this.FindByName <Label> ("RedButtonDisabledTextColor");

            // The three buttons are fetched as AppButton, so the markup must declare them as that
            // type under these names.
            DayNightButton = this.FindByName <AppButton> ("DayNightButton");
            ApplyButton = this.FindByName <AppButton> ("ApplyButton");
            ResetButton = this.FindByName <AppButton> ("ResetButton");

            // NavLayout is fetched as NavigationBar and is the last element this method resolves.
            NavLayout = this.FindByName <NavigationBar> ("NavLayout");
            }
        }
    }
