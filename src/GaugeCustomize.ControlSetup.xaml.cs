/*
 * Configures the gauge customization page: it decides which setting panels are visible for the
 * kind of gauge being edited and fills their titles and descriptions from localized strings.
 * SetGaugeSelected hides the controls panel, picks the circular or text layout group from
 * IsGraphicGauge, then calls SetCommonLayouts. SetCommonLayouts first calls SetControlText, which
 * writes the link texts and the needle defaults, and then sets visibility by gauge kind. Several
 * layouts are set more than once along this path, so the last assignment in call order decides
 * what shows. The ConnectData override only forwards to the base page.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace FennoVan
{
    public partial class GaugeCustomize : AsyncBasePage
    {
        //Data Connectivity Interface
        
        /// <summary>
        /// Connect OBD data.
        /// </summary>
        /// <param name="ForceMonitoring">Set true if monitoring should be enforced.</param>
        /// <param name="ForceShowVehicleVIN">Set true if VIN page should be show if dongle is detected.</param>
        /// <param name="IsReconnectingData">Set true if reconnecting OBD data.</param>
        /// <param name="IsMoreDataToConnect">Set true if more data to connect.</param>
        /// <returns>Return true if successful.</returns>
        public override async Task<bool> ConnectData(bool ForceMonitoring = false, bool ForceShowVehicleVIN = false, bool IsReconnectingData = false, bool IsMoreDataToConnect = true)
        {
            bool Result;

            // The caller's IsMoreDataToConnect value is ignored and false is always passed, so the
            // base connection treats this page as the last data to connect; the other three flags
            // are forwarded unchanged.
            Result = await base.ConnectData(ForceMonitoring, ForceShowVehicleVIN, IsReconnectingData, IsMoreDataToConnect: false);

            // A false base result is returned at once; any other result gives true, so the method
            // returns the same value the base call produced.
            if (!Result)
                return false;

            return true;
        }


        //Set Gauge ::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::

        /// <summary>
        /// Set Gauge Selected.
        /// </summary>
        private void SetGaugeSelected()
        {
            //Hide Controls::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::
            ControlsLayout.IsVisible = false;

            // For graphic gauges, layouts 1A and 1B show only when IsCircularGauge is true, and
            // 1C, 2 and 3 always show. For a graphic gauge that is not a text gauge,
            // SetCommonLayouts later assigns these same layouts again, and those later values are
            // the ones that remain.
            if (IsGraphicGauge)
            {
                //Hide Text Gauge Layouts
                TextGaugeLayouts1.IsVisible = false;
                TextGaugeLayouts2.IsVisible = false;

                //Show Circular Gauge Layouts
                CircularGaugeLayouts1.IsVisible = true;
                CircularGaugeLayouts1A.IsVisible = IsCircularGauge;
                CircularGaugeLayouts1B.IsVisible = IsCircularGauge;
                CircularGaugeLayouts1C.IsVisible = true;
                CircularGaugeLayouts2.IsVisible = true;
                CircularGaugeLayouts3.IsVisible = true;
            }
            else
            {
                //Hide Circular Gauge Layouts
                CircularGaugeLayouts1.IsVisible = false;
                // Text gauges use none of the circular layout groups, so all six are hidden before
                // the two text groups are shown.
                CircularGaugeLayouts1A.IsVisible = false;
                CircularGaugeLayouts1B.IsVisible = false;
                CircularGaugeLayouts1C.IsVisible = false;
                CircularGaugeLayouts2.IsVisible = false;
                CircularGaugeLayouts3.IsVisible = false;
                
                //Show Text Gauge Layouts
                TextGaugeLayouts1.IsVisible = true;
                TextGaugeLayouts2.IsVisible = true;
            }

            //Show Common Layouts
            GaugeCommonLayouts1.IsVisible = true;
            GaugeCommonLayouts2.IsVisible = true;

            // This runs while ControlsLayout is hidden, so all of its visibility changes are made
            // before the panel is shown again on the next line.
            SetCommonLayouts();

            //Show Controls::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::
            ControlsLayout.IsVisible = true;
        }


        //Gauge Setting Controls Input :::::::::::::::::::::::::::::::::::::::::::::::::

        //Set Control Text
        private void SetControlText()
        {
            // Name becomes the link title, _name is the lowercased form placed inside sentences,
            // and NameText is the description under the name link. The local Name hides the class
            // member of the same name that SetCommonLayouts reads.
            string Name, _name, NameText;
            // These three start with the gauge-name wording. The text-gauge branch replaces them
            // with text wording, and they are later put in place of NameTextToken in the font and
            // spacing descriptions.
            string Name1 = Language.Base.Gauges_Customize_NameLowerCase;
            string Title = Language.Base.Gauges_Customize_NameFontLabel;
            string Attribute = Language.Base.Gauges_Customize_NameFontAttribute;
            // These stay empty unless the linear or circular branch fills them. A circular gauge
            // never sets the scale-on-left pair, so the scale checkbox gets empty title and
            // description text.
            string BarWidthTitle = "";
            string BarWidthText = "";
            string ScaleOnLeftTitle = "";
            string ScaleOnLeftText = "";
            string ReverseOrderTitle = "";
            string ReverseOrderText = "";
            string SpacingText;

            //Gauge Name 
            if (IsTextGauge)
            {
                string TextImageText;

                //Get Text Image Text
                if (IsIconOnlyGauge)
                {
                    // Gauges_Customize_TextImage is a member, not a local, so the chosen title
                    // stays available after this method returns. Icon-only gauges get icon wording
                    // and every other text gauge gets text wording.
                    Gauges_Customize_TextImage = Language.Base.Gauges_Customize_IconImage;
                    TextImageText = Language.Base.Gauges_Customize_IconImageText;
                }
                else
                {
                    Gauges_Customize_TextImage = Language.Base.Gauges_Customize_TextImage;
                    TextImageText = Language.Base.Gauges_Customize_TextImageText;
                }

                //Update Image Button Text
                TextImageLink.Title.Text = Gauges_Customize_TextImage;
                TextImageLink.Text.Text = TextImageText;

                //Get Gauge Text
                if (IsTextOnlyGauge)
                {
                    // Text-only gauges are described as gauge text, and other text gauges as a
                    // gauge name. The lowercased copy is kept separately for use inside sentences.
                    Name = Language.Base.Gauges_Customize_GaugeText;
                    _name = Language.Base.Gauges_Customize_GaugeText.ToLower();
                }
                else
                {
                    Name = Language.Base.Gauges_Customize_GaugeName;
                    _name = Language.Base.Gauges_Customize_GaugeName.ToLower();
                }

                // Text gauges switch the font labels and the token replacement to text wording
                // instead of name wording.
                Name1 = Language.Base.Gauges_Customize_TextLowerCase;
                Title = Language.Base.Gauges_Customize_TextFontLabel;
                Attribute = Language.Base.Gauges_Customize_TextFontAttribute;
                // The fixed-size description is built in two parts: SizeText1, then SizeText3 for
                // image gauges or SizeText2 for other text gauges. Non-text gauges use SizeText4
                // on its own.
                Gauges_Customize_FixedSizeText = Language.Base.Gauges_Customize_SizeText1;

                if (IsImageGauge)
                {
                    Gauges_Customize_FixedSizeText += Language.Base.Gauges_Customize_SizeText3;
                }
                else
                {
                    Gauges_Customize_FixedSizeText += Language.Base.Gauges_Customize_SizeText2;
                }
            }
            else
            {
                Name = Language.Base.Gauges_Customize_GaugeName;
                _name = Language.Base.Gauges_Customize_GaugeName.ToLower();
                Gauges_Customize_FixedSizeText = Language.Base.Gauges_Customize_SizeText4;
                
                //Show Bar Scale Checkboxes::::::::::::::::::::::::::::::::::::::::::::::::
                if (IsLinearGauge) //Linear Gauge
                {
                    //Show Vertical/Horizontal Checkbox
                    if (VerticalOrientation)
                    {
                        // The same ScaleOnTopCheckBox is reused for both orientations. Vertical
                        // bars describe the scale as being on the left, and horizontal bars
                        // describe it as being on top.
                        ScaleOnLeftTitle = Language.Base.Gauges_Customize_ScaleOnLeft;
                        ScaleOnLeftText = Language.Base.Gauges_Customize_ScaleOnLeftText;
                    }
                    else
                    {
                        ScaleOnLeftTitle = Language.Base.Gauges_Customize_ScaleOnTop;
                        ScaleOnLeftText = Language.Base.Gauges_Customize_ScaleOnTopText;
                    }

                    BarWidthTitle = Language.Base.Gauges_Customize_BarWidth;
                    // The bar width default of 20 is written into the description by replacing
                    // RangeWidthToken with the text of 20d.
                    BarWidthText = Language.Base.Gauges_Customize_BarWidthText.Replace(RangeWidthToken, 20d.ToString());

                    ReverseOrderTitle = Language.Base.Gauges_Customize_ReverseOrder;
                    ReverseOrderText = Language.Base.Gauges_Customize_ReverseOrderText;
                }
                else //Circular Gauge
                {
                    // On circular gauges the reverse-order checkbox is relabelled as
                    // counter-clockwise, so one control serves both gauge shapes.
                    ReverseOrderTitle = Language.Base.Gauges_Customize_CounterClockwise;
                    ReverseOrderText = Language.Base.Gauges_Customize_CounterClockwiseText;

                    //Update Needle Resizing Defaults
                    if (GaugeParameter.IsCompass) //Compass
                    {
                        // Compass gauges get their own needle defaults (knob 13, length 5,
                        // thickness 24) instead of 20, 8 and 14. These members are assigned here,
                        // before they are placed into the three link descriptions below.
                        KnobRadiusDefault = 13;
                        NeedleLengthDefault = 5;
                        NeedleThicknessDefault = 24;
                    }
                    else
                    {
                        KnobRadiusDefault = 20;
                        NeedleLengthDefault = 8;
                        NeedleThicknessDefault = 14;
                    }

                    BarWidthTitle = Language.Base.Gauges_Customize_RimWidth;
                    // The rim width default of 5 is written into the description by replacing
                    // RimWidthToken.
                    BarWidthText = Language.Base.Gauges_Customize_RimWidthText.Replace(RimWidthToken, 5d.ToString());

                    // Each needle description shows the default chosen just above. For a compass,
                    // for example, the knob radius text shows 13 in place of KnobRadiusToken.
                    KnobRadiusLink.Text.Text = Language.Base.Gauges_Customize_KnobRadiusText.Replace(KnobRadiusToken, KnobRadiusDefault.ToString());
                    NeedleLengthLink.Text.Text = Language.Base.Gauges_Customize_NeedleLengthText.Replace(NeedleLengthToken, NeedleLengthDefault.ToString());
                    NeedleThicknessLink.Text.Text = Language.Base.Gauges_Customize_NeedleThicknessText.Replace(NeedleThicknessToken, NeedleThicknessDefault.ToString());
                }

                //Update Scale Label Resizing Default
                ScaleLabelFontSizeLink.Text.Text = Language.Base.Gauges_Customize_ScaleLabelFontSizeText.Replace(ScaleLabelFontSizeToken, ScaleLabelFontSizeDefault.ToString());

                // The linear branch fills these with bar wording and the circular branch with rim
                // wording. This block is applied only to non-text gauges.
                GaugeBarRimWidthLink.Title.Text = BarWidthTitle;
                GaugeBarRimWidthLink.Text.Text = BarWidthText;

                // For circular gauges both strings are still empty at this point.
                ScaleOnTopCheckBox.CheckTitle.Text = ScaleOnLeftTitle;
                ScaleOnTopCheckBox.CheckDesc.Text = ScaleOnLeftText;

                // The title is either reverse order for linear gauges or counter-clockwise for
                // circular ones.
                CounterClockwiseCheckBox.CheckTitle.Text = ReverseOrderTitle;
                CounterClockwiseCheckBox.CheckDesc.Text = ReverseOrderText;
            }

            //Update Gauge Size Fixed Link Text
            GaugeSizeLink.Text.Text = Gauges_Customize_FixedSizeText;

            //Update Control Link Text:::::::::::::::::::::::::::::::::::::::::::::::::::::::::::

            //Get Gauge Name Text
            Name = Language.Base.Gauges_Customize_Name.Replace("#GaugeName#", Name);

            //Get Gauge Name Link Text
            NameText = Language.Base.Gauges_Customize_NameText.Replace("#GaugeName#", _name);
            // A suffix about leaving the name blank is added only for text-only gauges that are
            // not image gauges, using the text-only wording, and for graphic gauges, using the
            // general wording. Other gauges get no suffix.
            if (IsTextOnlyGauge && !IsImageGauge)
            {
                NameText += Language.Base.Gauges_Customize_BlankNameTextOnly.Replace("#GaugeName#", _name);
            }
            else if (IsGraphicGauge)
            {
                NameText += Language.Base.Gauges_Customize_BlankName.Replace("#GaugeName#", _name);
            }

            //Gauge Name and Gauge Spacing Title Link Text
            GaugeNameLink.Title.Text = Name;
            // Name now holds the localized title with #GaugeName# replaced by the gauge or text
            // label chosen above.
            GaugeNameLink.Text.Text = NameText;

            //Gauge Size Absolute Link Text
            if (App.VehicleDash.Data.IsAbsoluteLayout)
            {
                // With an absolute layout, the spacing description has the name or text wording
                // inserted. Otherwise two fixed strings are joined, the second one covering rows.
                SpacingText = Language.Base.Gauges_Customize_SpacingAbsoluteText.Replace(NameTextToken, Name1);
            }
            else
            {
                SpacingText = Language.Base.Gauges_Customize_SpacingText + Language.Base.Gauges_Customize_SpacingTextRows;
            }
            // The spacing description is written here for every gauge kind, whichever of the two
            // texts was chosen.
            GaugeSpacingLink.Text.Text = SpacingText;

            //Update Font Size and Attribute Link Text
            FontSizeLink.Text.Text = Language.Base.Gauges_Customize_FontSizeText.Replace(NameTextToken, Name1);
            // Both descriptions get the same Name1 wording, so a text gauge reads text and any
            // other gauge reads name.
            FontAttributeLink.Text.Text = Language.Base.Gauges_Customize_FontAttributeText.Replace(NameTextToken, Name1);

            //Update Name Font Size Title and Attribute Label
            NameFontSizeText.Text = Title;
            // Title and Attribute are the label strings from the start of the method, or their
            // text versions for text gauges.
            NameFontAttributeTitle.Text = Attribute;

            //Set Image Buttons
            SetImageButtons();
        }

        
        //Set Common Layouts
        private void SetCommonLayouts()
        {
            // The portrait and landscape filler layouts show only when the dashboard is a simple
            // dash.
            if (App.VehicleDash.Data.IsSimpleDash)
            {
                GaugePortraitFillerLayout.IsVisible = true;
                GaugeLandscapeFillerLayout.IsVisible = true;
            }
            else
            {
                GaugePortraitFillerLayout.IsVisible = false;
                GaugeLandscapeFillerLayout.IsVisible = false;
            }

            // Link text and the needle defaults must be set before visibility is decided, so
            // SetControlText runs first.
            SetControlText();

            //Common Template Layouts
            ShowNameLayout.IsVisible = Name != "" && !(IsTextOnlyGauge || IsMapOnlyGauge || IsCompass);
            // This Name is the class member, not the local in SetControlText. For example, a
            // text-only gauge with an empty Name that is neither map-only nor an image gauge
            // counts as border-only, and the text branch below then reads this stored flag.
            IsBorderOnlyGauge = IsTextOnlyGauge && Name == "" && (!IsMapOnlyGauge) && !IsImageGauge;
            // TemplateLayout is shown by default here. The text branch and the compass branch may
            // hide it again later.
            TemplateLayout.IsVisible = true;

            //Show Name Layout
            GaugeNameLayout.IsVisible = true;
            // These are defaults. The text branch resets NameFontSizeLayout to IsNameAvailable,
            // and the compass branch hides both.
            NameFontAttributeLayout.IsVisible = true;
            NameFontSizeLayout.IsVisible = true;

            //Show Gauge Spacing Layouts
            GaugeSpacingLeftLayout.IsVisible = true;
            // All four spacing layouts start visible. The middle one is decided again in each
            // branch, and the compass branch hides all four.
            GaugeSpacingRightLayout.IsVisible = true;
            GaugeSpacingMiddleLayout.IsVisible = true;
            GaugeSpacingBottomLayout.IsVisible = true;

            //Counter Layout
            CountDownLayout.IsVisible = IsCounterGauge;

            // Text gauges and bar or circular gauges take separate branches, and each sets its own
            // visibility for the size, font, spacing and compass layouts.
            if (IsTextGauge) //Text Gauge
            {
                //Hide Bar/Circular Gauge Layouts
                LinearGaugeLayout.IsVisible = false;
                CircleGaugeLayout.IsVisible = false;

                //Show Common Layouts
                if (IsMapOnlyGauge || IsBorderOnlyGauge)
                {
                    // Map-only and border-only gauges have no percent sizing. Width and height
                    // stay visible in both cases.
                    GaugePercentLayout.IsVisible = false;
                    GaugeWidthLayout.IsVisible = true;
                    GaugeHeightLayout.IsVisible = true;
                }
                else
                {
                    GaugePercentLayout.IsVisible = true;
                    GaugeWidthLayout.IsVisible = true;
                    GaugeHeightLayout.IsVisible = true;
                }
                
                ShowValueLayout.IsVisible = false;
                // A backdrop hides colors, grouping, size, location, borders, lock and grid
                // options; every other text gauge shows them.
                ColorsLayouts.IsVisible = !IsBackDrop;
                GroupNoLayouts.IsVisible = !IsBackDrop;
                GaugeSizeLayouts.IsVisible = !IsBackDrop;
                GaugeLocationLayouts.IsVisible = !IsBackDrop;
                GaugeBordersLayouts.IsVisible = !IsBackDrop;
                LockGaugeLayout.IsVisible = !IsBackDrop;
                SnapToGridLayout.IsVisible = !IsBackDrop;
                SizeToGridLayout.IsVisible = !IsBackDrop;

                //Cruise Layout
                HideCruiseLayout.IsVisible = IsCruiseControl;

                //Trip Meter Layout
                ShowFullTripMeterLayout.IsVisible = IsTripMeter;

                //Font layout
                bool IsFontLayout = !(IsMapOnlyGauge || IsBorderOnlyGauge || IsImageGauge || (IsIconOnlyGauge && !IsNameAvailable));
                // For example, an icon-only gauge with no name available gets IsFontLayout false,
                // so its font size, attribute and alignment layouts are hidden.
                FontSizeLayouts.IsVisible = IsFontLayout;
                FontAttributeLayouts.IsVisible = IsFontLayout;
                NameFontSizeLayout.IsVisible = IsNameAvailable;
                ValueFontSizeLayout.IsVisible = !(IsTextOnlyGauge || IsAlertIconGauge || IsButtonGauge);
                // The attribute layouts follow the size layouts assigned just above, so they must
                // be set after them.
                NameFontAttributeLayout.IsVisible = NameFontSizeLayout.IsVisible;
                ValueFontAttributeLayout.IsVisible = ValueFontSizeLayout.IsVisible;
                GaugeAlignmentLayouts.IsVisible = IsFontLayout;

                //Decimals Layout
                DecimalsLayouts.IsVisible = Decimals != -999;

                //Show Backdrop/Text-Only/Map-Only/Image-Only Layouts
                GaugeNameLayouts.IsVisible = !(IsBackDrop || IsMapOnlyGauge || IsImageGauge);
                // This replaces the default of true set near the top of the method. Backdrop and
                // map-only gauges have no template layout.
                TemplateLayout.IsVisible = !(IsBackDrop || IsMapOnlyGauge);

                //Show Text/Icon-Image Layouts
                TextImageLayouts.IsVisible = (IsTextOnlyGauge || IsIconOnlyGauge) && !IsMapOnlyGauge;

                //Show Compass Layouts
                ShowUMLayout.IsVisible = false;
                // The compass-related layouts start hidden for text gauges. The check below may
                // show the direction or heading option again.
                RotateCompassLayout.IsVisible = false;
                ShowHeadingLayout.IsVisible = false;
                ShowDirectionLayout.IsVisible = false;

                //TPMS Layouts
                TireNoLayout.IsVisible = IsTPMSGauge;

                // For compass or direction-type text, the direction option hides when ShowHeading
                // is set, and the heading option shows only for a compass with ShowDirection off.
                // This way only one of the two options is offered once the other is chosen.
                if (IsCompass || TextType == BfVehicleDash.TextTypes.Direction)
                {
                    ShowDirectionLayout.IsVisible = !ShowHeading;
                    ShowHeadingLayout.IsVisible = IsCompass && !ShowDirection;
                }

                // The middle spacing layout needs both font settings and a name, because it
                // separates the name from the value.
                GaugeSpacingLayouts.IsVisible = !(IsMapOnlyGauge || IsBorderOnlyGauge || IsImageGauge);
                GaugeSpacingMiddleLayout.IsVisible = IsFontLayout && IsNameAvailable;

                // IsBehindLayout is assigned only for image and icon-only gauges; for other text
                // gauges it keeps whatever visibility it already had.
                if (IsImageGauge || IsIconOnlyGauge)
                {
                    IsBehindLayout.IsVisible = !IsBackDrop;
                }

                //Show Measurement Layout
                if (IsTimeGauge)
                {
                    // The unit option for time gauges shows only when military time is off, where
                    // a unit suffix is shown with the time.
                    ShowUMLayout.IsVisible = !App.Settings.Data.IsMilitaryTime;
                }
                else if (TextType == BfVehicleDash.TextTypes.CruiseSetSpeed)
                {
                    ShowUMLayout.IsVisible = true;
                }
                else
                {
                    // Gear gauges are added to the list of text kinds that never show a unit. Any
                    // other value-showing text gauge gets the unit option.
                    bool IsGaugeGear = (TextType == BfVehicleDash.TextTypes.CurrentGear || TextType == BfVehicleDash.TextTypes.SelectedGear);
                    if (!(IsTextOnlyGauge || IsButtonGauge || IsMapOnlyGauge || IsIconOnlyGauge || IsImageGauge || IsCruiseControl || IsGaugeGear))
                    {
                        ShowUMLayout.IsVisible = true;
                    }
                }
            }
            else //Bar/Circular Gauge
            {
                //Show Bar/Circular Gauge Layouts
                LinearGaugeLayout.IsVisible = !IsCircleGauge && !IsCompass;
                // Compass gauges hide both the linear and circle layouts. Circle gauges also hide
                // the linear one.
                CircleGaugeLayout.IsVisible = IsCircularGauge && !IsCompass;

                //Show Circular Gauge Layouts
                CircularGaugeLayouts1A.IsVisible = !IsCircleGauge;
                // These repeat the values the compass and non-compass branches below assign again.
                // Circle gauges later hide all three.
                CircularGaugeLayouts1B.IsVisible = IsCircularGauge;
                CircularGaugeLayouts1C.IsVisible = true;
                CircularGaugeLayouts2.IsVisible = true;
                CircularGaugeLayouts3.IsVisible = true;

                //TPMS Layout
                TireNoLayout.IsVisible = false;

                //Show Common Layouts
                TextImageLayouts.IsVisible = false;
                GaugeBordersLayouts.IsVisible = false;
                ShowDirectionLayout.IsVisible = false;

                //Size Layouts
                GaugePercentLayout.IsVisible = true;
                // Vertical bars are sized by height only, and horizontal ones by width only.
                if (VerticalOrientation)
                {
                    GaugeHeightLayout.IsVisible = true;
                    GaugeWidthLayout.IsVisible = false;
                }
                else
                {
                    GaugeWidthLayout.IsVisible = true;
                    GaugeHeightLayout.IsVisible = false;
                }

                //Value Labels
                bool ShowLabelsLayout = Name != "" || ShowValueLabels;
                // Value labels control the unit and decimal options. Font, alignment and spacing
                // options show when there is a name or value labels.
                ShowUMLayout.IsVisible = ShowValueLabels;
                DecimalsLayouts.IsVisible = ShowValueLabels;
                FontSizeLayouts.IsVisible = ShowLabelsLayout;
                FontAttributeLayouts.IsVisible = ShowLabelsLayout;
                GaugeAlignmentLayouts.IsVisible = ShowLabelsLayout;

                //Border Spacing
                GaugeSpacingLayouts.IsVisible = ShowLabelsLayout;
                // Middle spacing sits between the name and the value, so it needs both a non-empty
                // Name and ShowValueLabels.
                GaugeSpacingMiddleLayout.IsVisible = Name != "" && ShowValueLabels;

                //Angle Layouts
                GaugeStartAngleLayout.IsVisible = true;
                GaugeSweepAngleLayout.IsVisible = true;

                //Gauge Bar/Rim Width Layout
                if (IsLinearGauge)
                {
                    GaugeBarRimWidthLayout.IsVisible = true;
                }
                else
                {
                    // Circular gauges hide the rim width option when ShowRanges and ShowGoodGreen
                    // are both on. Linear gauges always show the bar width option.
                    GaugeBarRimWidthLayout.IsVisible = !(ShowRanges && ShowGoodGreen);
                }

                //Bar Layouts
                ScaleOnTopLayout.IsVisible = IsLinearGauge;
                GradientBarLayout.IsVisible = IsLinearGauge;
                VerticalOrientationLayout.IsVisible = IsLinearGauge;

                //Circular Gauge
                ShowTailLayout.IsVisible = IsCircularGauge;
                GaugeStartAngleLink.IsVisible = IsCircularGauge;
                // This overrides the true set a few lines above, so for linear gauges the sweep
                // angle is hidden.
                GaugeSweepAngleLayout.IsVisible = IsCircularGauge;
                MatchNeedleColorLayout.IsVisible = IsCircularGauge;
                // The scale label font size option depends only on ShowLabels, not on gauge shape.
                ScaleLabelFontSizeLayout.IsVisible = ShowLabels;

                //Hide Name/Value Label Layout; Font Layout; Spacing Layout
                if (VerticalOrientation)
                {
                    // Vertical bars drop the name, value, unit, font and spacing options.
                    // ShowValueLayout is set to true again right after this if-else, in both
                    // orientations.
                    GaugeNameLayout.IsVisible = false;
                    ShowValueLayout.IsVisible = false;
                    ShowUMLayout.IsVisible = false;
                    FontAttributeLayouts.IsVisible = false;
                    FontSizeLayouts.IsVisible = false;
                    GaugeSpacingLayouts.IsVisible = false;
                }
                else
                {
                    GaugeNameLayout.IsVisible = true;
                }

                ShowValueLayout.IsVisible = true;

                // Simple dashes drop grouping, locking and grid options and the location layout.
                // Gauge size stays visible in both cases.
                if (App.VehicleDash.Data.IsSimpleDash) //Simple Gauge
                {
                    //Hide Layouts
                    GroupNoLayouts.IsVisible = false;
                    LockGaugeLayout.IsVisible = false;
                    SnapToGridLayout.IsVisible = false;
                    SizeToGridLayout.IsVisible = false;

                    GaugeSizeLayouts.IsVisible = true;
                    GaugeLocationLayouts.IsVisible = false;
                }
                else
                {
                    //Show Layout
                    GroupNoLayouts.IsVisible = true;
                    LockGaugeLayout.IsVisible = true;
                    SnapToGridLayout.IsVisible = true;
                    SizeToGridLayout.IsVisible = true;

                    GaugeSizeLayouts.IsVisible = true;
                    GaugeLocationLayouts.IsVisible = true;
                }

                // Compass gauges hide the template, name, unit, decimals, name font and all four
                // spacing layouts that were shown by default earlier in this method.
                if (GaugeParameter.IsCompass) //Compass
                {
                    //Hiden Layouts
                    CircularGaugeLayouts1.IsVisible = false;
                    CircularGaugeLayouts1C.IsVisible = false;
                    CircularGaugeLayouts3.IsVisible = false;
                    TemplateLayout.IsVisible = false;
                    GaugeNameLayout.IsVisible = false;
                    ShowUMLayout.IsVisible = false;
                    DecimalsLayouts.IsVisible = false;
                    NameFontAttributeLayout.IsVisible = false;
                    NameFontSizeLayout.IsVisible = false;
                    GaugeSpacingLeftLayout.IsVisible = false;
                    GaugeSpacingRightLayout.IsVisible = false;
                    GaugeSpacingMiddleLayout.IsVisible = false;
                    GaugeSpacingBottomLayout.IsVisible = false;

                    //Show Rotate Compass and Spacing Layouts
                    RotateCompassLayout.IsVisible = true;
                    // A rotating compass hides the spacing layout and layouts 1A and 1B. A fixed
                    // compass shows all three.
                    if (RotateCompass)
                    {
                        GaugeSpacingLayout.IsVisible = false;
                        CircularGaugeLayouts1A.IsVisible = false; 
                        CircularGaugeLayouts1B.IsVisible = false;
                    }
                    else
                    {
                        GaugeSpacingLayout.IsVisible = true;
                        CircularGaugeLayouts1A.IsVisible = true;
                        CircularGaugeLayouts1B.IsVisible = true;
                    }

                    //Show Layout
                    ShowHeadingLayout.IsVisible = ShowValueLabels;
                }
                else //Other then Compass
                {
                    //Hide Label Check Boxes
                    ShowHeadingLayout.IsVisible = false;
                    // Non-compass gauges hide the compass checkboxes and set 1A, 1B and 1C to the
                    // same values used earlier in this branch.
                    RotateCompassLayout.IsVisible = false;
                    CircularGaugeLayouts1A.IsVisible = !IsCircleGauge;
                    CircularGaugeLayouts1B.IsVisible = IsCircularGauge;
                    CircularGaugeLayouts1C.IsVisible = true;
                }

                // This check runs last in the branch, so for circle gauges its hidden layouts
                // override both the compass and non-compass settings above. Only
                // CircularGaugeLayouts1 is shown.
                if (IsCircleGauge) //Circle Gauge
                {
                    //Show/Hide Layouts
                    CircularGaugeLayouts1.IsVisible = true;
                    // Circle gauges have no start or sweep angle options, so both layouts are
                    // hidden even though they were set visible earlier in this branch.
                    GaugeStartAngleLayout.IsVisible = false;
                    GaugeSweepAngleLayout.IsVisible = false;
                    CircularGaugeLayouts1A.IsVisible = false;
                    CircularGaugeLayouts1B.IsVisible = false;
                    CircularGaugeLayouts1C.IsVisible = false;
                    CircularGaugeLayouts2.IsVisible = false;
                    CircularGaugeLayouts3.IsVisible = false;
                    RotateCompassLayout.IsVisible = false;
                    ShowHeadingLayout.IsVisible = false;
                }
            }

            //Set Alert Layouts
            SetAlertLayouts();

            //Set Image Buttons
            SetImageButtons();

            //Set Button Status
            SetButtons(IsEnabled: true);
        }
    }
}
