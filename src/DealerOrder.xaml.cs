/*
 * Builds a settings page with eight dealer slots, each a row holding a hidden picker of all dealer
 * names and a label naming the dealer now in that slot. Tapping a row stores its slot number and
 * focuses that slot's picker. A picker change writes the choice into the shared
 * DealerSearch.DealerOrder array, swapping with any slot that already held that dealer.
 * DisplayData refreshes the labels from that array. When the page disappears, the order is
 * compacted by DealerSearch and put into App.Settings.Data.DealerOrder. ShowPage must run before
 * DisplayData or any handler, because it allocates the per-slot arrays.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FennoVan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DealerOrder : AsyncSettingsPage
    {
        /// <summary>
        /// These three arrays are indexed by slot number, from 0 to MaxOrderedDealers - 1, and
        /// SetDealerPickers fills one entry of each per slot.
        /// </summary>
        StackLayout[] DealerOrderView;
        Picker[] DealerOrderPicker;
        Label[] DealerOrderList;

        const int MaxOrderedDealers = 8; // currently only display and use first 8 dealers

        /// <summary>
        /// Holds the slot of the last tapped row, or -1 until a row is tapped; while it is -1,
        /// picker changes are ignored, such as one raised when SetDealerPickers assigns the saved
        /// index.
        /// </summary>
        int DealerOrder_SelectedIndex = -1;

        public DealerOrder() 
        {
            InitializeComponent();

        }

        async override public Task<bool> OnStart()
        {
            if (!await base.OnStart()) return false;

            await this.OnResume();

            return true;
        }

        async override public Task<bool> OnDisappearingAsync()
        {
            try
            {
                // The order is saved only when App.IgnoreDisappearing returns false for the
                // current loaded state.
                if (!App.IgnoreDisappearing(IsPageLoaded))
                {
                    SaveDealerOrder();

               }

                if (!await base.OnDisappearingAsync()) return false;

                return true;
            }
            catch (Exception e)
            {
                // The error is reported, and true is still returned so the caller sees the page as
                // having disappeared.
                await RaiseSystemError("OnDisappearingAsync - " + App.CurrentPage.ClassId, e);

                return true;
            }
        }

        async override public Task ShowPage(ContentPage ContentPage)
        {
            await base.ShowPage(this);

            Controls.SetRowHeader(DealerOrderTitle, Language.Base.Settings_DealerOrderTitle, TextSizes.TextBody);

            // Dynamic settings Views

            DealerOrderView = new StackLayout[MaxOrderedDealers];
            DealerOrderPicker = new Picker[MaxOrderedDealers];
            DealerOrderList = new Label[MaxOrderedDealers];

            for (int i = 0; i < MaxOrderedDealers; i++)
            {
                SetDealerPickers(i);
            }
        }

        async override public Task<bool> ConnectData(bool ForceMonitoring = false, bool ForceShowVehicleVIN = false, bool IsReconnectingData = false, bool IsMoreDataToConnect = true)
        {
            // IsMoreDataToConnect is always passed as false, whatever the caller supplied.
            if (!await base.ConnectData(ForceMonitoring, ForceShowVehicleVIN, IsReconnectingData, false)) return false;

            return true;
        }

        void SetDealerPickers(int Index)
        {
            var dealerorderrow = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Fill
            };

            // This hidden label keeps the slot number as text; DealerOrder_Clicked parses it back
            // from the row's first child.
            var dealerorderslot = new Label
            {
                Text = Index.ToString(),
                IsVisible = false
            };

            var pickerdealerorder = new StackLayout
            {
                IsVisible = false
            };

            var dealerorderpicker = new Picker
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Title = Language.Base.Settings_DealerOrderSelection
            };
            dealerorderpicker.SelectedIndexChanged += new EventHandler(DealerOrder_SelectedIndexChanged);

            // Picker item positions match indices into DealerSearch.DealerNames, so a picker's
            // SelectedIndex and a DealerOrder entry use the same numbering.
            for (int i = 0; i < DealerSearch.DealerNames.Length; i++)
            {
                dealerorderpicker.Items.Add(DealerSearch.DealerNames[i]);
            }

            // The saved settings value for this slot picks the initial item, so the settings array
            // needs at least Index + 1 entries.
            dealerorderpicker.SelectedIndex = App.Settings.Data.DealerOrder[Index];

            pickerdealerorder.Children.Add(dealerorderpicker);

            var dealerorderlabel = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
            };
            Controls.SetRowTitle(dealerorderlabel, "", TextSizes.TextSettings, 100);

            var settingsContainerDealerOrder = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Fill,
                Children =
                {
                    new StackLayout
                    {
                        Orientation = StackOrientation.Vertical,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        Padding = new Thickness(15, 10, 0, 10),
                        Children =
                        {
                            dealerorderlabel
                        }
                    }
                }
            };

            // The recognizer sits on the whole row, so the sender seen by DealerOrder_Clicked is
            // this row StackLayout.
            TapGestureRecognizer dealorder_tgr = new TapGestureRecognizer();
            dealorder_tgr.NumberOfTapsRequired = 1;
            dealorder_tgr.Tapped += DealerOrder_Clicked;
            dealerorderrow.GestureRecognizers.Add(dealorder_tgr);

            BoxView dealerorderseparator = new BoxView() { HeightRequest = 2, Color = AppColor.LineSeparator };



            // The slot label must be added first, since DealerOrder_Clicked reads Children[0].
            dealerorderrow.Children.Add(dealerorderslot);
            dealerorderrow.Children.Add(pickerdealerorder);
            dealerorderrow.Children.Add(settingsContainerDealerOrder);
            dealerorderrow.Children.Add(dealerorderseparator);

            DealersOrderLayout.Children.Add(dealerorderrow);

            DealerOrderView[Index] = pickerdealerorder;
            DealerOrderPicker[Index] = dealerorderpicker;
            DealerOrderList[Index] = dealerorderlabel;
        }

        async override public Task DisplayData()
        {
            // Label i shows the name of dealer DealerOrder[i], so DealerOrder needs at least as
            // many entries as there are slots.
            for (int i = 0; i < DealerOrderList.Length; i++)
            {
                int Index = DealerSearch.DealerOrder[i];
                DealerOrderList[i].Text = DealerSearch.DealerNames[Index];
            }
        }

        void DealerOrder_Clicked(System.Object sender, System.EventArgs e)
        {
            // Taps are ignored unless this page is the app's current page.
            if (App.CurrentPage.ClassId != this.ClassId) return;

            StackLayout row = (StackLayout)sender;
            Label slot = (Label)row.Children[0];

            DealerOrder_SelectedIndex = int.Parse(slot.Text);

            ShowPickers();
            DealerOrderPicker[DealerOrder_SelectedIndex].Focus();
        }

        void DealerOrder_SelectedIndexChanged(System.Object sender, System.EventArgs e)
        {
            if (DealerOrder_SelectedIndex < 0) return;

            int index = DealerOrder_SelectedIndex;
            int selected = DealerOrderPicker[DealerOrder_SelectedIndex].SelectedIndex;

            int found = DealerSearch.DealerOrder[index];

            // Example of the swap: the order is [3, 5, 0], slot 0 is tapped and dealer 5 is
            // chosen; found is 3, slot 1 held 5 and becomes 3, then slot 0 becomes 5, giving [5,
            // 3, 0]. Choosing 0 skips the search and only empties the tapped slot.
            if (selected > 0) // 0 = Nothing Selected
            {
                for (int i = 0; i < DealerSearch.DealerOrder.Length; i++)
                {
                    if (DealerSearch.DealerOrder[i] == selected)
                    {
                        DealerSearch.DealerOrder[i] = found;
                        DealerOrderList[i].Text = DealerSearch.DealerNames[found];

                        break;
                    }
                }
            }

            // The tapped slot always takes the picked value, and its label is updated to match.
            DealerSearch.DealerOrder[index] = selected;
            DealerOrderList[index].Text = DealerSearch.DealerNames[selected];
        }


        void ClearPickers()
        {
            SetPickers(false);
        }

        void ShowPickers()
        {
            SetPickers(true);
        }

        void SetPickers(bool IsVisible)
        {
        }

        void SetDealerOrderViewInvisible()
        {
        }

        void SaveDealerOrder()
        {
            // Gaps are removed from the order before it is stored in the settings.
            DealerSearch.RemoveDealerOrderGaps();
            DealerSearch.GetDealerOrderCount();

            App.Settings.Data.DealerOrder = DealerSearch.DealerOrder;
            // Setting IsUpdated marks the settings data as changed.
            App.Settings.IsUpdated = true;
        }

    }
}
