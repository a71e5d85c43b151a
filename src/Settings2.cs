/*
 * Settings page where the user ranks eight dealer slots. Each slot has a label showing its dealer
 * and a picker listing every dealer name. InitializeComponents gathers the XAML-named controls
 * into slot-ordered arrays, clears the labels and fills each picker, preselecting the saved choice
 * from App.Settings.Data.DealerOrder. OnResume sets the swipe gesture and redraws the labels from
 * DealerSearch.DealerOrder. Tapping a slot focuses its picker, and each new selection goes through
 * SetDealerOrder, which swaps a nonzero dealer out of any other slot before storing it.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FennoVan
{
    public partial class Settings2 : SettingsPage
    {
        #region PRIVATE VARIABLES

        /// <summary>
        /// Slot layouts indexed 0–7, in the same order as the pickers and labels.
        /// </summary>
        Xamarin.Forms.StackLayout[] DealerOrderLayout;

        /// <summary>
        /// Name labels indexed by slot 0–7; DisplayData and SetDealerOrder write the chosen
        /// dealer's name into them.
        /// </summary>
        Xamarin.Forms.Label[] DealerOrderList;

        #endregion

        public Settings2()
        {
            InitializeComponent();
            // InitializeComponent has to run first so the XAML-named controls exist before
            // InitializeComponents puts them into arrays.
            InitializeComponents();
        }

        protected internal override void InitializeComponents()
        {
            base.InitializeComponents(this, App.Pages.Settings);

            ShowNavBar(NavLayout);

            ControlsBase.SetRowHeader(SettingsTitle, Language.Base.Settings_DealerOrderTitle, TextSizes.TextBody);

            DealerOrderLayout = new Xamarin.Forms.StackLayout[]
                {
                    DealerOrder1Layout,
                    DealerOrder2Layout,
                    DealerOrder3Layout,
                    DealerOrder4Layout,
                    DealerOrder5Layout,
                    DealerOrder6Layout,
                    DealerOrder7Layout,
                    DealerOrder8Layout
                };

            DealerOrderList = new Xamarin.Forms.Label[]
                {
                    DealerOrder1List,
                    DealerOrder2List,
                    DealerOrder3List,
                    DealerOrder4List,
                    DealerOrder5List,
                    DealerOrder6List,
                    DealerOrder7List,
                    DealerOrder8List
                };

            // Labels start blank and get their names when OnResume calls DisplayData.
            for (int i = 0; i < DealerOrderList.Length; ++i)
            {
                ControlsBase.SetControl(DealerOrderList[i], "", TextSizes.TextToast);
            }

            // The second argument is the slot number, used as the index into
            // App.Settings.Data.DealerOrder, so each picker must pair with its own slot.
            SetControls(DealerOrder1Picker, 0);
            SetControls(DealerOrder2Picker, 1);
            SetControls(DealerOrder3Picker, 2);
            SetControls(DealerOrder4Picker, 3);
            SetControls(DealerOrder5Picker, 4);
            SetControls(DealerOrder6Picker, 5);
            SetControls(DealerOrder7Picker, 6);
            SetControls(DealerOrder8Picker, 7);
        }

        /// <summary>
        /// Items are added in DealerNames order, so a picker's SelectedIndex is the same number as
        /// a dealer index.
        /// </summary>
        void SetControls(Xamarin.Forms.Picker DealerOrderPicker, int Index)
        {
            DealerOrderPicker.Title = Language.Base.Settings_DealerOrderSelection;

            for (int i = 0; i < DealerSearch.DealerNames.Length; ++i)
            {
                DealerOrderPicker.Items.Add(DealerSearch.DealerNames[i]);
            }

            DealerOrderPicker.SelectedIndex = App.Settings.Data.DealerOrder[Index];
        }

        protected internal override void OnResume()
        {
            base.OnResume();

            // Set on every resume, so this page's left-swipe target is reapplied each time it
            // comes back into view.
            OnGestureDetector.SwipeLeft = GesturesBase.SwipesLeft.Settings2;

            DisplayData();
        }

        protected internal override void ShowDemo()
        {
            base.ShowDemo();
        }

        protected internal override void UpdateGUI()
        {
            base.UpdateGUI();
        }

        void DisplayData()
        {
            // Labels are rebuilt from DealerSearch.DealerOrder, not read back from the pickers.
            for (int i = 0; i < DealerOrderList.Length; ++i)
            {
                // The slot's stored value picks the name; for example, DealerOrder[2] == 5 shows
                // DealerNames[5] in the third label.
                DealerOrderList[i].Text = DealerSearch.DealerNames[DealerSearch.DealerOrder[i]];
            }
        }

        void DealerOrder1_Clicked(object sender, EventArgs e)
        {
            ShowDealerOrderPicker(DealerOrder1View, DealerOrder1Picker);
        }

        void DealerOrder1_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetDealerOrder(0, DealerOrder1Picker.SelectedIndex);
        }

        void DealerOrder2_Clicked(object sender, EventArgs e)
        {
            ShowDealerOrderPicker(DealerOrder2View, DealerOrder2Picker);
        }

        void DealerOrder2_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetDealerOrder(1, DealerOrder2Picker.SelectedIndex);
        }

        void DealerOrder3_Clicked(object sender, EventArgs e)
        {
            ShowDealerOrderPicker(DealerOrder3View, DealerOrder3Picker);
        }

        void DealerOrder3_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetDealerOrder(2, DealerOrder3Picker.SelectedIndex);
        }

        void DealerOrder4_Clicked(object sender, EventArgs e)
        {
            ShowDealerOrderPicker(DealerOrder4View, DealerOrder4Picker);
        }

        void DealerOrder4_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetDealerOrder(3, DealerOrder4Picker.SelectedIndex);
        }

        void DealerOrder5_Clicked(object sender, EventArgs e)
        {
            ShowDealerOrderPicker(DealerOrder5View, DealerOrder5Picker);
        }

        void DealerOrder5_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetDealerOrder(4, DealerOrder5Picker.SelectedIndex);
        }

        void DealerOrder6_Clicked(object sender, EventArgs e)
        {
            ShowDealerOrderPicker(DealerOrder6View, DealerOrder6Picker);
        }

        void DealerOrder6_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetDealerOrder(5, DealerOrder6Picker.SelectedIndex);
        }

        void DealerOrder7_Clicked(object sender, EventArgs e)
        {
            ShowDealerOrderPicker(DealerOrder7View, DealerOrder7Picker);
        }

        void DealerOrder7_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetDealerOrder(6, DealerOrder7Picker.SelectedIndex);
        }

        void DealerOrder8_Clicked(object sender, EventArgs e)
        {
            ShowDealerOrderPicker(DealerOrder8View, DealerOrder8Picker);
        }

        void DealerOrder8_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetDealerOrder(7, DealerOrder8Picker.SelectedIndex);
        }

        /// <summary>
        /// Nothing happens unless this page is the current one; otherwise the slot's picker gets
        /// focus.
        /// </summary>
        void ShowDealerOrderPicker(View DealerOrdeView, Xamarin.Forms.Picker DealerOrdePicker)
        {
            if (AppBase.CurrentPage != this)
            {
                return;
            }

            DealerOrdePicker.Focus();
        }

        /// <summary>
        /// Puts dealer SelectedIndex into slot DealerIndex and swaps it with any slot already
        /// holding it. Example: if the order starts [1,2,3,…] and slot 0 picks 3, the search finds
        /// 3 in slot 2, gives that slot the old value 1, and then slot 0 becomes 3, giving
        /// [3,2,1,…].
        /// </summary>
        void SetDealerOrder(int DealerIndex, int SelectedIndex)
        {
            int NewIndex = SelectedIndex;
            int OldIndex = DealerSearch.DealerOrder[DealerIndex];

            // Index 0 skips the swap, so several slots can hold 0 at once.
            if (NewIndex > 0)
            {
                for (int i = 0; i < DealerSearch.DealerOrder.Length; ++i)
                {
                    // If the user reselects the dealer this slot already holds, the match is this
                    // slot itself and it just gets its own value back.
                    if (DealerSearch.DealerOrder[i] == NewIndex)
                    {
                        DealerSearch.DealerOrder[i] = OldIndex;

                        DealerOrderList[i].Text = DealerSearch.DealerNames[OldIndex];

                        // Only the first match is swapped.
                        break;
                    }
                }
            }

            // Assigned after the swap so the search loop does not find this slot's new value.
            DealerSearch.DealerOrder[DealerIndex] = NewIndex;

            DealerOrderList[DealerIndex].Text = DealerSearch.DealerNames[DealerSearch.DealerOrder[DealerIndex]];

            // Only this slot's new value is saved to App.Settings.Data.DealerOrder here.
            App.Settings.Data.DealerOrder[DealerIndex] = NewIndex;
        }

        void SetDealerOrderViewInvisible()
        {
        }
    }
}
