/*
 * Shows the vehicle's J1939 and J1587 fault codes as up to ten tappable rows, switching between
 * the active and the inactive fault lists. ConnectData requests both lists from the adapter.
 * UpdateGUI copies the chosen pair of collections and rebuilds a sorted key-to-fault list only
 * when the set of codes has changed. ShowFaults then fills the fixed rows from that list in key
 * order. A tapped row's key picks the fault placed in the static SelectedFault before the detail
 * page opens, and the two bottom buttons either reset or clear faults or toggle the list being
 * viewed.
 */
using System;
using System.Collections;
using Xamarin.Forms;
using static FennoVan.Language;

namespace FennoVan
{
    public partial class Faults : BasePage
    {
        /// <summary>
        /// Number of fixed fault rows in the layout, and the length of every per-row array below.
        /// </summary>
        private const int NofTextFaults = 10;

        /// <summary>
        /// Total number of faults in both copied collections, not the number of rows drawn, because
        /// duplicates and hidden info faults are still counted.
        /// </summary>
        private int NofFaults;
        private FaultCodes J1939Faults;
        private FaultCodes J1587Faults;
        /// <summary>
        /// Running counter used only by ShowDemo to build keys; UpdateGUI uses its own local
        /// counter of the same name.
        /// </summary>
        private int SourceIndex;
        /// <summary>
        /// Codes of every fault in the last rebuild, used by FaultCodesChanged; setting it to null
        /// forces the next UpdateGUI to redraw.
        /// </summary>
        private ArrayList FaultCodesList;
        /// <summary>
        /// Faults keyed by Source * 100 + running counter, so iterating Values orders rows by
        /// source and then by arrival, as long as the counter stays below 100.
        /// </summary>
        private SortedList FaultItemsList;
        /// <summary>
        /// Set from a tapped row just before the detail page is pushed, and reset to null whenever
        /// the rows are cleared.
        /// </summary>
        public static FaultItems SelectedFault;
        /// <summary>
        /// False shows active faults and true shows inactive ones; the button texts and which reset
        /// command is sent depend on it.
        /// </summary>
        private bool ShowInActiveFaults;

        private StackLayout[] FaultLayout = new StackLayout[NofTextFaults];
        private Label[] FaultCodeText = new Label[NofTextFaults];
        private Label[] FaultLampText = new Label[NofTextFaults];
        private Label[] FaultDescText = new Label[NofTextFaults];
        /// <summary>
        /// Key into FaultItemsList for each drawn row, so a tap on row n finds its fault even when
        /// rows were skipped.
        /// </summary>
        private int[] SourceIndexes = new int[NofTextFaults];

        public Faults()
        {
            // The arrays must be filled by InitializeComponents before ClearScreen runs, or
            // ClearScreen would index null row controls.
            InitializeComponent();
            InitializeComponents();
            ClearScreen();
        }

        protected internal override void InitializeComponents()
        {
            base.InitializeComponents(this, App.Pages.Faults);
            ShowNavBar(NavLayout);

            // Column widths 20, 5 and 75 match the widths given to each row's labels below, so
            // titles line up with data.
            ControlsBase.SetRowTitle(FaultCodeTitle, Base.Faults_Code, TextSizes.TextBody, 20);
            // Only the first letter of the lamp title is shown, matching the single-letter lamp
            // column in each row.
            ControlsBase.SetRowTitle(FaultLampTitle, Base.Faults_Lamp.Substring(0, 1), TextSizes.TextBody, 5);
            ControlsBase.SetRowTitle(FaultDescTitle, Base.Faults_Description, TextSizes.TextBody, 75);
            FaultCodeTitle.FontAttributes = FontAttributes.Bold;
            FaultLampTitle.FontAttributes = FontAttributes.Bold;
            FaultDescTitle.FontAttributes = FontAttributes.Bold;

            // Gathers the ten XAML rows into arrays so that later code can address a row by index.
            FaultLayout[0] = Fault1Layout; 
            FaultCodeText[0] = FaultCode1Text; 
            FaultLampText[0] = FaultLamp1Text; 
            FaultDescText[0] = FaultDesc1Text;

            FaultLayout[1] = Fault2Layout;
            FaultCodeText[1] = FaultCode2Text; 
            FaultLampText[1] = FaultLamp2Text; 
            FaultDescText[1] = FaultDesc2Text;

            FaultLayout[2] = Fault3Layout; 
            FaultCodeText[2] = FaultCode3Text; 
            FaultLampText[2] = FaultLamp3Text; 
            FaultDescText[2] = FaultDesc3Text;

            FaultLayout[3] = Fault4Layout; 
            FaultCodeText[3] = FaultCode4Text; 
            FaultLampText[3] = FaultLamp4Text; 
            FaultDescText[3] = FaultDesc4Text;

            FaultLayout[4] = Fault5Layout; 
            FaultCodeText[4] = FaultCode5Text; 
            FaultLampText[4] = FaultLamp5Text; 
            FaultDescText[4] = FaultDesc5Text;

            FaultLayout[5] = Fault6Layout; 
            FaultCodeText[5] = FaultCode6Text; 
            FaultLampText[5] = FaultLamp6Text; 
            FaultDescText[5] = FaultDesc6Text;

            FaultLayout[6] = Fault7Layout; 
            FaultCodeText[6] = FaultCode7Text; 
            FaultLampText[6] = FaultLamp7Text; 
            FaultDescText[6] = FaultDesc7Text;

            FaultLayout[7] = Fault8Layout; 
            FaultCodeText[7] = FaultCode8Text; 
            FaultLampText[7] = FaultLamp8Text; 
            FaultDescText[7] = FaultDesc8Text;

            FaultLayout[8] = Fault9Layout;
            FaultCodeText[8] = FaultCode9Text; 
            FaultLampText[8] = FaultLamp9Text; 
            FaultDescText[8] = FaultDesc9Text;

            FaultLayout[9] = Fault10Layout;
            FaultCodeText[9] = FaultCode10Text; 
            FaultLampText[9] = FaultLamp10Text; 
            FaultDescText[9] = FaultDesc10Text;

            for(Int16 ii=0; ii<NofTextFaults; ii++)
            {
                ControlsBase.SetRowText(FaultCodeText[ii], TextSizes.TextBody, 20);
                ControlsBase.SetRowText(FaultLampText[ii], TextSizes.TextBody, 5);
                ControlsBase.SetRowText(FaultDescText[ii], TextSizes.TextBody, 75);
            }

            ControlsBase.SetRowHint(MoreInfoText, Base.Faults_MoreInfo, TextSizes.TextHint);
            ControlsBase.SetButton(ShowButton, Base.Faults_ShowButton, ButtonColors.Blue, 30);
            ControlsBase.SetButton(ResetButton, Base.Faults_ResetButton, ButtonColors.Red, 30);
            ControlsBase.SetButton(LocateButton, Base.Faults_LocateButton, ButtonColors.Blue, 30);
            ControlsBase.SetButton(InActiveButton, Base.Faults_InActiveButton, ButtonColors.Green, 30);
        }

        /// <summary>
        /// Stops the J1587 fault reset timer so it does not keep running once the page is hidden.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            HomeBase.CommMessaging.J1587FaultResetTimer.Enabled = false;
        }

        protected internal override void OnResume()
        {
            base.OnResume();
            OnGestureDetector.SwipeLeft = GesturesBase.SwipesLeft.Faults;
        }

        protected internal override void ConnectData()
        {
            base.ConnectData();
            // While the app is in the background, no fault requests are sent.
            if (AppBase.IsBackground)
            {
                return;
            }

            MonitorFaults();
            HomeBase.CommMessaging.AddFaultResponsePID(J1587.MIDs.Global);
            // The request period passed to SendPID is raised from 1000 to 15000 while the adapter
            // is simulating.
            Int32 DataLogPeriod = 1000;
            if (Adapter.IsSimulating)
            {
                DataLogPeriod = 15000;
            }
            HomeBase.CommMessaging.SendPID(CommData.PID.ActiveFaults, DataLogPeriod);
            HomeBase.CommMessaging.SendPID(CommData.PID.InActiveFaults, DataLogPeriod);
        }

        /// <summary>
        /// Builds a fixed demo list without the adapter. Keys are 1 and 2 for the two source 0
        /// faults, then 1103 for the source 11 fault at counter 3.
        /// </summary>
        protected internal override void ShowDemo()
        {
            base.ShowDemo();

            NofFaults = 4;
            SourceIndex = 0;
            FaultCodesList = new ArrayList(NofFaults);
            FaultItemsList = new SortedList(NofFaults);

            FaultItems Fault = new FaultItems();
            SourceIndex++;
            Fault.Source = 0;
            Fault.SPN = 97;
            Fault.FMI = 0;
            Fault.Occurrence = 0;
            Fault.Code = Convert.ToString(Fault.SPN) + "-" + Convert.ToString(Fault.FMI);
            Fault.LampType = LampTypes.RedStop;
            Fault.SourceDescription = FaultCodes.GetSourceDescription(0);
            Fault.SourceIndex = Fault.Source * 100 + SourceIndex;
            FaultCodesList.Add(Fault.Code);
            FaultItemsList.Add(Fault.SourceIndex, Fault);

            SourceIndex++;
            Fault = new FaultItems();
            Fault.Source = 0;
            Fault.SPN = 629;
            Fault.FMI = 19;
            Fault.Occurrence = 1;
            Fault.Code = Convert.ToString(Fault.SPN) + "-" + Convert.ToString(Fault.FMI);
            Fault.LampType = LampTypes.Info;
            Fault.SourceDescription = FaultCodes.GetSourceDescription(0);
            Fault.SourceIndex = Fault.Source * 100 + SourceIndex;
            FaultCodesList.Add(Fault.Code);
            FaultItemsList.Add(Fault.SourceIndex, Fault);

            SourceIndex++;
            Fault = new FaultItems();
            Fault.Source = 11;
            Fault.SPN = 77;
            Fault.FMI = 3;
            Fault.Occurrence = 2;
            Fault.Code = Convert.ToString(Fault.SPN) + "-" + Convert.ToString(Fault.FMI);
            Fault.LampType = LampTypes.AmberWarn;
            Fault.SourceDescription = FaultCodes.GetSourceDescription(11);
            Fault.SourceIndex = Fault.Source * 100 + SourceIndex;
            FaultCodesList.Add(Fault.Code);
            FaultItemsList.Add(Fault.SourceIndex, Fault);

            SourceIndex++;
            // Adds the same fault object again under key 1104 with the same code. ShowFaults skips
            // it as a duplicate, so three rows appear while NofFaults stays 4.
            Fault.SourceIndex = Fault.Source * 100 + SourceIndex;
            FaultCodesList.Add(Fault.Code);
            FaultItemsList.Add(Fault.SourceIndex, Fault);

            ResetButton.IsVisible = true;
            ShowFaults();
        }

        /// <summary>
        /// Copies are taken so that the loops below and FaultCodesChanged read a stable snapshot of
        /// the chosen fault collections.
        /// </summary>
        protected internal override void UpdateGUI()
        {
            base.UpdateGUI();

            if (ShowInActiveFaults)
            {
                J1939Faults = J1939.Data.InActiveFaults.Copy();
                J1587Faults = J1587.Data.InActiveFaults.Copy();
            }
            else
            {
                J1939Faults = J1939.Data.ActiveFaults.Copy();
                J1587Faults = J1587.Data.ActiveFaults.Copy();
            }
            NofFaults = J1939Faults.Count + J1587Faults.Count;

            // If the codes are unchanged, the rows and the button states stay exactly as they were
            // last drawn.
            if (!FaultCodesChanged())
            {
                return;
            }

            if (NofFaults == 0)
            {
                ClearScreen();
                FaultCodesList = new ArrayList(0);
                FaultItemsList = new SortedList(0);
                // With no faults, Reset stays visible only when inactive faults are viewed and CAN
                // is being ignored; in every other case the show button replaces it.
                if (ShowInActiveFaults && CANData.IgnoreCAN)
                {
                    ResetButton.IsVisible = true;
                    ShowButton.IsVisible = false;
                }
                else
                {
                    ResetButton.IsVisible = false;
                    ShowButton.IsVisible = true;
                }
                return;
            }
            else
            {
                ResetButton.IsVisible = true;
                ShowButton.IsVisible = false;
            }

            FaultCodesList = new ArrayList(NofFaults);
            FaultItemsList = new SortedList(NofFaults);

            try
            {
                // One counter runs across both collections, so J1587 keys continue after the J1939
                // ones. For example, two J1939 faults from source 0 give keys 1 and 2, and a
                // following J1587 fault from source 11 gets 1103.
                Int32 SourceIndex = 0;
                foreach (FaultItems Fault in J1939Faults.Items)
                {
                    SourceIndex++;
                    Fault.SourceIndex = Fault.Source * 100 + SourceIndex;
                    FaultCodesList.Add(Fault.Code);
                    // SortedList.Add throws on a repeated key. The catch then reports the error
                    // and ShowFaults still draws whatever was added before it.
                    FaultItemsList.Add(Fault.SourceIndex, Fault);
                }
                foreach (FaultItems Fault in J1587Faults.Items)
                {
                    SourceIndex++;
                    Fault.SourceIndex = Fault.Source * 100 + SourceIndex;
                    FaultCodesList.Add(Fault.Code);
                    FaultItemsList.Add(Fault.SourceIndex, Fault);
                }
            }
            catch (Exception ex)
            {
                Helper.SendNotification("Faults UpdateGUI", ex);
            }

            ShowFaults();
        }

        /// <summary>
        /// Returns true when there is no earlier list, when the total count differs from the stored
        /// list, or when any current code is missing from it. For example, codes {97-0, 629-19}
        /// stored and the same two codes read back give false and no redraw. Any exception also
        /// counts as a change.
        /// </summary>
        private bool FaultCodesChanged()
        {
            try
            {
                if (FaultCodesList == null)
                {
                    return true;
                }

                if (NofFaults != FaultItemsList.Count)
                {
                    return true;
                }

                foreach (FaultItems Fault in J1939Faults.Items)
                {
                    if (!FaultCodesList.Contains(Fault.Code))
                    {
                        return true;
                    }
                }

                foreach (FaultItems Fault in J1587Faults.Items)
                {
                    if (!FaultCodesList.Contains(Fault.Code))
                    {
                        return true;
                    }
                }
                return false;
            }
            catch (Exception)
            {
                return true;
            }
        }

        /// <summary>
        /// Walks the faults in key order and fills rows from the top, so each drawn row index
        /// differs from the fault's position whenever a fault is skipped.
        /// </summary>
        private void ShowFaults()
        {
            ClearScreen();

            Int32 ii=0;
            foreach (FaultItems Fault in FaultItemsList.Values)
            {
                // A code already written into an earlier row is not drawn again, even when it
                // comes from a different source.
                if(IsDuplicate(Fault.Code))
                {
                    continue;
                }

                // Info faults are hidden unless the setting allows them, but J1587 info faults are
                // always kept.
                if ((Fault.LampType == LampTypes.Info) && (!App.Settings.Data.ShowInfoFaults) && (!Fault.IsJ1587))
                {
                    continue;
                }

                if (ii < NofTextFaults)
                {
                    FaultCodeText[ii].Text = Fault.Code;
                    FaultDescText[ii].Text = Fault.SourceDescription + " - " + FaultCodes.FaultDescription(Fault);
                    if ((Fault.LampType == LampTypes.Info) || (Fault.LampType == LampTypes.NA))
                    {
                        FaultLampText[ii].Text = "";
                    }
                    else
                    {
                        // The lamp column shows only the first letter of the lamp description;
                        // Info and NA lamps leave it blank.
                        FaultLampText[ii].Text = FaultCodes.LampDescription(Fault.LampType).Substring(0,1);
                    }
                    if (Fault.LampType == LampTypes.RedStop)
                    {
                        FaultLampText[ii].TextColor = LampColor.Stop;
                    }
                    else if (Fault.LampType == LampTypes.AmberWarn)
                    {
                        FaultLampText[ii].TextColor = LampColor.Warning;
                    }
                    else if (Fault.LampType == LampTypes.Malfunction)
                    {
                        FaultLampText[ii].TextColor = LampColor.Malfunction;
                    }
                    else if (Fault.LampType == LampTypes.Protect)
                    {
                        FaultLampText[ii].TextColor = LampColor.Protect;
                    }
                    else
                    {
                        FaultLampText[ii].TextColor = LampColor.Info;
                    }
                    SourceIndexes[ii] = Fault.SourceIndex;
                    FaultLayout[ii].IsVisible = true;
                    ii++;
                }
            }

            // Compares the raw total, not the rows drawn: with 11 faults, the tenth row is
            // overwritten with the more-faults and repair texts.
            if (NofFaults > NofTextFaults)
            {
                FaultCodeText[NofTextFaults - 1].Text = Base.Faults_More;
                FaultDescText[NofTextFaults - 1].Text = Base.Faults_MoreRepair;
                FaultLampText[NofTextFaults - 1].Text = "";
            }
        }

        /// <summary>
        /// Checks the row labels already written during this pass, which ClearScreen has blanked
        /// first, so only codes drawn earlier in the same ShowFaults call match.
        /// </summary>
        private Boolean IsDuplicate(String FaultCode)
        {
            Boolean Dup = false;
            foreach(Label Text in FaultCodeText)
            {
                if (Text.Text == FaultCode)
                {
                    Dup = true;
                    break;
                }
            }
            return Dup;
        }

        /// <summary>
        /// Hides and blanks all ten rows and drops the selection; the row arrays must already be
        /// filled.
        /// </summary>
        private void ClearScreen()
        {
            SelectedFault = null;
            for (Int16 ii = 0; ii < NofTextFaults; ii++)
            {
                FaultLayout[ii].IsVisible = false;
                FaultCodeText[ii].Text = "";
                FaultLampText[ii].Text = "";
                FaultDescText[ii].Text = "";
            }
        }

        void Fault1_Clicked(object sender, EventArgs e)
        {
            Fault_Clicked(0);
        }

        void Fault2_Clicked(object sender, EventArgs e)
        {
            Fault_Clicked(1);
        }

        void Fault3_Clicked(object sender, EventArgs e)
        {
            Fault_Clicked(2);
        }

        void Fault4_Clicked(object sender, EventArgs e)
        {
            Fault_Clicked(3);
        }

        void Fault5_Clicked(object sender, EventArgs e)
        {
            Fault_Clicked(4);
        }

        void Fault6_Clicked(object sender, EventArgs e)
        {
            Fault_Clicked(5);
        }

        void Fault7_Clicked(object sender, EventArgs e)
        {
            Fault_Clicked(6);
        }

        void Fault8_Clicked(object sender, EventArgs e)
        {
            Fault_Clicked(7);
        }

        void Fault9_Clicked(object sender, EventArgs e)
        {
            Fault_Clicked(8);
        }

        void Fault10_Clicked(object sender, EventArgs e)
        {
            Fault_Clicked(9);
        }

        /// <summary>
        /// Ignores taps on indexes at or beyond the fault count; otherwise it looks up the row's
        /// stored key to find the fault to open.
        /// </summary>
        void Fault_Clicked(Int32 Index)
        {
            if (Index > NofFaults - 1)
            {
                return;
            }

            SelectedFault = (FaultItems)FaultItemsList[SourceIndexes[Index]];
            this.Navigation.PushAsync(new Fault());
        }

        void ShowButton_Clicked(object sender, EventArgs e)
        {
            this.Navigation.PushAsync(new FaultSave());
        }

        /// <summary>
        /// In the inactive view the button clears faults, and in the active view it resets them.
        /// The notice text depends on IgnoreFaultNotices, and in demo mode no command is sent.
        /// </summary>
        void ResetButton_Clicked(object sender, EventArgs e)
        {
            if (ShowInActiveFaults)
            {
                if (App.Settings.Data.IgnoreFaultNotices)
                {
                    AppBase.Alert.ShowSuccessMessage(Base.Faults_ClearFaultsSent);
                }
                else
                {
                    AppBase.Alert.ShowInfoMessage(Base.Faults_ClearFaultsNotice);
                }

                if (!App.IsDemoMode)
                {
                    HomeBase.CommMessaging.ClearFaults();
                }
            }
            else
            {
                if (App.Settings.Data.IgnoreFaultNotices)
                {
                    AppBase.Alert.ShowSuccessMessage(Base.Faults_ResetFaultsSent);
                }
                else
                {
                    AppBase.Alert.ShowInfoMessage(Base.Faults_ResetFaultsNotice);
                }

                if (!App.IsDemoMode)
                {
                    HomeBase.CommMessaging.ResetFaults();
                }
            }

            // When notices are not ignored, an extra notice about the reset cycle follows the
            // first message.
            if (!App.Settings.Data.IgnoreFaultNotices)
            {
                AppBase.Alert.ShowInfoMessage(Base.Faults_ResetCycleNotice);
            }
        }

        void LocateButton_Clicked(object sender, EventArgs e)
        {
            this.Navigation.PushAsync(new Dealers());
        }

        /// <summary>
        /// Toggles between the active and inactive views, swapping the button texts and hiding
        /// Locate in the inactive view. It then redraws from demo data, or by clearing
        /// FaultCodesList, so that UpdateGUI treats the list as changed and rebuilds it.
        /// </summary>
        void InActiveButton_Clicked(object sender, EventArgs e)
        {
            HomeBase.CommMessaging.J1587FaultResetTimer.Enabled = false;

            if (ShowInActiveFaults)
            {
                ShowInActiveFaults = false;
                LocateButton.IsVisible = true;
                ResetButton.Text = Language.Base.Faults_ResetButton;
                InActiveButton.Text = Language.Base.Faults_InActiveButton;
            }
            else
            {
                if (!App.Settings.Data.IgnoreFaultNotices)
                {
                    AppBase.Alert.ShowInfoMessage(Base.Faults_InActiveFaultsNotice);
                }
                ShowInActiveFaults = true;
                LocateButton.IsVisible = false;
                ResetButton.Text = Language.Base.Faults_ClearButton;
                InActiveButton.Text = Language.Base.Faults_ActiveButton;
            }

            if (App.ShowDemo)
            {
                ShowDemo();
            }
            else
            {
                FaultCodesList = null;
                UpdateGUI();
            }
        }
    }
}
