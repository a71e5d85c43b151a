/*
 * Handles taps, double taps and drags on the dashboard's text, linear and circular gauges, along
 * with trip-meter resets, page navigation and shutdown on exit. Graphic-gauge clicks are counted
 * in ClickCount. The first click starts a one-shot one-second timer whose callback runs the
 * single-click action on the main thread. A second click inside that window opens the gauge
 * customize page instead, and StopClickTimer resets the count and sets IgnoreClick. Drags arrive
 * at PanGesture_PanUpdated, which stores the sender in shared fields that Pan_Start, Pan_Running,
 * CheckInBounds and Pan_Complete then read in turn. When a grouped gauge is dropped, the rest of
 * its group is shifted by the same distance.
 */
#region Using Directives

using System;
using System.Threading.Tasks;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

using DalleLor;

#endregion

namespace FennoVan
{
    public partial class DashView : AsyncBasePage
    {
        #region Text Gauge Events

        public static int SelectedTireNo = -1;

        /// <summary>
        /// Opens the customize page for the double-clicked text gauge. StopClickTimer(true) resets
        /// the click count and sets IgnoreClick, so a single-click handler that still fires
        /// afterwards returns early.
        /// </summary>
        private async void TextGauge_DoubleClicked(object sender, EventArgs e)
        {
            if (!IsClickAllowed) return;
            if (IgnoreClick) return;
            StopClickTimer(true);

            BfTextGauge TextGauge = (BfTextGauge)sender;

            int TextIndex = -1;

            // Linear search by TextId. If no entry matches, TextIndex stays -1 and that value is
            // passed on to GaugeCustomize.
            for (int i = 0; i < App.VehicleDash.TextCount; i++)
            {
                if (TextGauge.TextId == App.VehicleDash.TextParameters[i].TextId)
                {
                    TextIndex = i;
                    break;
                }
            }

            // Clears the graphic selection so the customize page receives only the text index.
            GaugeCustomize.SelectedGraphicGaugeIndex = -1;
            GaugeCustomize.SelectedTextGaugeIndex = TextIndex;
            await AppNavigate(App.Pages.GaugeCustomize);
        }

        /// <summary>
        /// Handles single clicks on the text buttons.
        /// </summary>
        /// <param name="ButtonType">Type of the clicked button.</param>
        private async Task TextButton_SingleClicked(BfVehicleDash.ButtonTypes ButtonType)
        {
            //If has special action, first check if action is not valid, then check if action was successful.
            //If all is good, do fill up and update UI
            switch (ButtonType)
            {
                case BfVehicleDash.ButtonTypes.Dimmer: DimPage(); break;
                case BfVehicleDash.ButtonTypes.NightMode: await ChangeNightMode(); break;
                case BfVehicleDash.ButtonTypes.FuelFillUp:
                    // The fill-up runs only when CheckFuelFillUp(true) returns true, and the UI is
                    // refreshed afterwards so the new values show.
                    if (await CheckFuelFillUp(true)) { await TripEngine.FuelFillUp(); await UpdateUI(); }
                    break;
                case BfVehicleDash.ButtonTypes.TripReset:
                    // TripDistance_Reset records the result of ResetTrip, so it becomes false
                    // again when a reset reports no distance reset.
                    bool DistanceReset = await TripEngine.ResetTrip(); TripDistance_Reset = DistanceReset; break;
                case BfVehicleDash.ButtonTypes.NextPage: await NextPage(); break;
                case BfVehicleDash.ButtonTypes.PrevPage: await PrevPage(); break;
                // Back and Home go through AppNavigate and its IsNavigating guard. The trip,
                // drive, faults and TPMS pages below call App.Navigate directly and skip that
                // guard.
                case BfVehicleDash.ButtonTypes.BackPage: await AppNavigate(App.Pages.Back); break;
                case BfVehicleDash.ButtonTypes.HomePage: await AppNavigate(App.Pages.Home); break;
                case BfVehicleDash.ButtonTypes.TripPage: await App.Navigate(App.Pages.TripLog); break;
                case BfVehicleDash.ButtonTypes.DrivePage: await App.Navigate(App.Pages.Drive); break;
                case BfVehicleDash.ButtonTypes.FaultsPage: await App.Navigate(App.Pages.Faults); break;
                case BfVehicleDash.ButtonTypes.TPMSPage: await App.Navigate(App.Pages.TPMS); break;
                case BfVehicleDash.ButtonTypes.CloseApp: await CloseApp(); break;
            }
        }

        #endregion

        #region Graphic Gauge Events

        /// <summary>
        /// Separates single from double clicks. First click: ClickCount is 0, so a timer starts
        /// with a 1000 ms due time and an infinite period (it fires once), and the count becomes 1.
        /// A second click within that second calls the double-click handler. If that handler
        /// returned early without resetting the count, a third click arrives with ClickCount 3 and
        /// StopClickTimer() clears everything, including IgnoreClick.
        /// </summary>
        private void GraphicGauge_Clicked(object sender, EventArgs e)
        {
            if (!IsClickAllowed) return;

            // Flags that a gauge click is pending. StopClickTimer clears it.
            IsGaugeClick = true;

            if (ClickCount == 0)
            {
                // The sender is passed as the timer state so the callback knows which gauge was
                // clicked.
                ClickTimer = new System.Threading.Timer(GraphicGauge_ClickTimer, sender, 1000, System.Threading.Timeout.Infinite);
            }

            ClickCount++;
            if (ClickCount == 2)
            {
                GraphicGauge_DoubleClicked(sender, e);
            }
            else if (ClickCount > 2)
            {
                StopClickTimer();
            }
        }

        /// <summary>
        /// System.Threading.Timer callbacks run on a thread-pool thread, so the single-click work
        /// is posted to the main thread before it touches gauge views.
        /// </summary>
        private void GraphicGauge_ClickTimer(object sender)
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                await GraphicGauge_SingleClicked(sender, null);
            });
        }

        private async Task GraphicGauge_SingleClicked(object sender, EventArgs e)
        {
            // Set after a double click or a finished single click, so a late timer callback does
            // nothing here.
            if (IgnoreClick) return;
            StopClickTimer(true);

            // Returning here leaves IgnoreClick set by the call above until another StopClickTimer
            // or a completed single click clears it.
            if (!IsPageLoaded) return;

            // The result is ignored, so the gauge's own action below still runs after any layout
            // switch.
            await CheckScrollPanSwitching(sender);

            // Any sender that is not a linear gauge is cast to a circular gauge, and another type
            // would throw on that cast.
            if (sender is BfLinearGauge)
            {
                BfLinearGauge LinearGauge = (BfLinearGauge)sender;

                switch (LinearGauge.GaugeType)
                {
                    case BfVehicleDash.GaugeTypes.Speedometer: await RestartGPS(); break;
                    case BfVehicleDash.GaugeTypes.MilesCounter: await UpdateCounter(LinearGauge, true); break;
                    case BfVehicleDash.GaugeTypes.HoursCounter: await UpdateCounter(LinearGauge, true); break;
                    // Toggles whether the input-buffer gauge shows the packet queue, then redraws
                    // that gauge's data.
                    case BfVehicleDash.GaugeTypes.InputBuffer: ShowPacketQueue = !ShowPacketQueue; await ShowLinearGaugeData(LinearGauge); break;
                }
            }
            else
            {
                BfCircularGauge CircularGauge = (BfCircularGauge)sender;

                switch (CircularGauge.GaugeType)
                {
                    case BfVehicleDash.GaugeTypes.Speedometer: await RestartGPS(); break;
                    case BfVehicleDash.GaugeTypes.Compass: await RestartGPS(); break;
                    case BfVehicleDash.GaugeTypes.MilesCounter: await UpdateCounter(CircularGauge, true); break;
                    case BfVehicleDash.GaugeTypes.HoursCounter: await UpdateCounter(CircularGauge, true); break;
                    case BfVehicleDash.GaugeTypes.InputBuffer: ShowPacketQueue = !ShowPacketQueue; await ShowCircularGaugeData(CircularGauge); break;
                }
            }

            // Clears the flag so the next click sequence is handled normally.
            IgnoreClick = false;
        }

        /// <summary>
        /// Finds the clicked graphic gauge's index by GaugeId, which is read from whichever of the
        /// two gauge types the sender is, and opens the customize page for it. As with text gauges,
        /// the index stays -1 when no entry matches.
        /// </summary>
        private async void GraphicGauge_DoubleClicked(object sender, EventArgs e)
        {
            if (!IsClickAllowed) return;
            if (IgnoreClick) return;
            StopClickTimer(true);

            long GraphicGaugeId;

            if (sender is BfLinearGauge)
            {
                GraphicGaugeId = ((BfLinearGauge)sender).GaugeId;
            }
            else
            {
                GraphicGaugeId = ((BfCircularGauge)sender).GaugeId;
            }

            int GaugeIndex = -1;

            for (int i = 0; i < App.VehicleDash.GaugeCount; i++)
            {
                if (GraphicGaugeId == App.VehicleDash.GaugeParameters[i].GaugeId)
                {
                    GaugeIndex = i;
                    break;
                }
            }

            GaugeCustomize.SelectedTextGaugeIndex = -1;
            GaugeCustomize.SelectedGraphicGaugeIndex = GaugeIndex;
            await AppNavigate(App.Pages.GaugeCustomize);
        }

        /// <summary>
        /// Clicks are rejected until the page has loaded, while it is loading, and while a gauge is
        /// being dragged.
        /// </summary>
        private bool IsClickAllowed
        {
            get
            {
                if (!IsPageLoaded) return false;
                if (IsLoadingPage) return false;
                if (IsPaning) return false;
                return true;
            }
        }

        /// <summary>
        /// Resets the click state and stops the timer. Passing true makes a pending single click,
        /// or a timer callback already queued, return early.
        /// </summary>
        private void StopClickTimer(bool IgnoreNextClick = false)
        {
            ClickCount = 0;
            IsGaugeClick = false;
            IgnoreClick = IgnoreNextClick;
            Helper.StopTimer(ref ClickTimer, true);
        }

        #endregion

        #region Gauge Functions

        /// <summary>
        /// The gauge computes its trip values from the current odometer distance and fuel used.
        /// They are copied into page fields, and the change is flagged for saving only outside demo
        /// mode.
        /// </summary>
        private void GetTripMeterData(BfTextGauge TextGauge)
        {
            TextGauge.GetTripMeterData(OdometerDistance, FuelUsed);

            TripMeterDistance = TextGauge.TripMeterDistance;
            TripMeterFuelUsed = TextGauge.TripMeterFuelUsed;
            TripMeterFuelEconomy = TextGauge.TripMeterFuelEconomy;

            if (!App.IsDemoMode) GaugesUpdated = true;
        }

        /// <summary>
        /// Moves the trip meter's set point, which the gauge measures its trip from. Outside demo
        /// mode the stored set point is used. Example: odometer 1200 with set point 1000 asks for
        /// confirmation, then sets the point to 1200. Pressing again while the odometer is still
        /// 1200 hits the equal case and sets -999. When the odometer is -999, the set point toggles
        /// between -999 and 0.
        /// </summary>
        private async Task ResetTripMeter(BfTextGauge TextGauge)
        {
            float SetDistance, SetFuelUsed;

            if (App.IsDemoMode)
            {
                // In demo mode the set point is derived from the displayed trip. Odometer 500 with
                // a trip of 120 gives 380, and a trip of -999 gives 0.
                if (TextGauge.TripMeterDistance == -999)
                {
                    SetDistance = 0;
                    SetFuelUsed = 0;
                }
                else
                {
                    SetDistance = OdometerDistance - TextGauge.TripMeterDistance;
                    SetFuelUsed = FuelUsed - TextGauge.TripMeterFuelUsed;
                }
            }
            else
            {
                SetDistance = TextGauge.TripMeterSetDistance;
                SetFuelUsed = TextGauge.TripMeterSetFuelUsed;
            }

            if (OdometerDistance == -999)
            {
                if (SetDistance == -999)
                {
                    SetDistance = 0;
                    SetFuelUsed = 0;
                }
                else
                {
                    SetDistance = -999;
                    SetFuelUsed = -999;
                }
            }
            else if (SetDistance == OdometerDistance)
            {
                SetDistance = -999;
                SetFuelUsed = -999;
            }
            else
            {
                // Confirmation is asked only when a set point above zero already exists. Answering
                // no returns before anything changes.
                if (SetDistance > 0)
                {
                    // The alert title is the name at that table entry, with the gauge's own name
                    // appended when the two differ.
                    string GaugeName = BfVehicleDash.TextNames[61];

                    if (GaugeName != TextGauge.Name) GaugeName += " - " + TextGauge.Name;

                    if (!await App.Alert.ShowConfirmAlertYesNo(GaugeName, Language.Base.Dash_View_TripMeterReset)) return;
                }

                SetDistance = OdometerDistance;
                SetFuelUsed = FuelUsed;
            }

            if (!App.IsDemoMode) GaugesUpdated = true;

            TextGauge.TripMeterSetDistance = SetDistance;
            TextGauge.TripMeterSetFuelUsed = SetFuelUsed;
            // Redraws the trip meter with the new set point, using the gauge's decimals.
            UpdateTripMeter(TextGauge, TextGauge.Decimals, true);
        }

        private async Task RestartGPS()
        {
            await App.GPS.RestartGPS();

            // UpdateGUI runs on the main thread because it updates views after the GPS restart.
            await MainThread.InvokeOnMainThreadAsync(async () => { return await UpdateGUI(); });
        }

        /// <summary>
        /// Returns false and does nothing when scroll/pan switching is off or the gauge is locked.
        /// Otherwise it flips the dash layout to the opposite scrolling mode, handles the next/prev
        /// gauges, and returns true. Senders that are neither text nor linear gauges are treated as
        /// circular.
        /// </summary>
        private async Task<bool> CheckScrollPanSwitching(object sender)
        {
            if (!ScrollPanSwitching) return false;

            bool IsLockedGauge;

            if (sender is BfTextGauge) IsLockedGauge = ((BfTextGauge)sender).IsLocked;
            else if (sender is BfLinearGauge) IsLockedGauge = ((BfLinearGauge)sender).IsLocked;
            else IsLockedGauge = ((BfCircularGauge)sender).IsLocked;

            if (IsLockedGauge) return false;

            SetDashLayout(!IsScrolling);

            if (IsLockedNextPrevGauges) ResetNextPrev();
            else if (!IsScrolling) await CheckAndroidNextPrevGauges();

            return true;
        }

        #endregion

        #region Page Functions

        /// <summary>
        /// IsNavigating is set before navigating and this method never clears it, so further calls
        /// return at once while it stays set.
        /// </summary>
        private async Task AppNavigate(App.Pages AppPage)
        {
            if (IsNavigating) return;
            IsNavigating = true;

            if (AppPage == App.Pages.Home) await App.NavigateHome();
            else if (AppPage == App.Pages.Back) await App.NavigateBack();
            else await App.Navigate(AppPage);
        }

        #endregion

        #region Pan Functions

        /// <summary>
        /// Routes pan gestures from gauges to the drag steps. Locked gauges and backdrop text
        /// gauges cannot be dragged, and other views are ignored. The sender is stored in shared
        /// fields that the later steps read.
        /// </summary>
        internal async void PanGesture_PanUpdated(object sender, PanUpdatedEventArgs EventArgs)
        {
            if (IsLoadingPage) return;

            if (sender is BfTextGauge)
            {
                IsTextGauge = true;
                TextGauge = (BfTextGauge)sender;
                if (TextGauge.IsLocked) return;
                if (TextGauge.IsBackDrop) return;
            }
            else if (sender is BfLinearGauge)
            {
                IsLinearGauge = true;
                LinearGauge = (BfLinearGauge)sender;
                if (LinearGauge.IsLocked) return;
            }
            else if (sender is BfCircularGauge)
            {
                IsCircularGauge = true;
                CircularGauge = (BfCircularGauge)sender;
                if (CircularGauge.IsLocked) return;
            }
            else
                return;

            PanGauge = (View)sender;

            switch (EventArgs.StatusType)
            {
                case GestureStatus.Started: Pan_Start(); break;
                case GestureStatus.Running: Pan_Running(EventArgs); break;
                case GestureStatus.Completed: await Pan_Complete(); break;
                case GestureStatus.Canceled: await Pan_Stop(); break;
            }
        }

        /// <summary>
        /// Does nothing while the dash is scrolling. IsPaning then stays false, and the Running and
        /// Complete steps return early.
        /// </summary>
        private void Pan_Start()
        {
            if (IsScrolling) return;

            PanGauge.AnchorX = 0;
            PanGauge.AnchorY = 0;

            if (IsTextGauge)
            {
                // Records where the gauge started, so Pan_Complete can work out how far it moved.
                PanGaugeAbsoluteX = TextGauge.AbsoluteX;
                PanGaugeAbsoluteY = TextGauge.AbsoluteY;
            }
            else if (IsLinearGauge)
            {
                PanGaugeAbsoluteX = LinearGauge.AbsoluteX;
                PanGaugeAbsoluteY = LinearGauge.AbsoluteY;
            }
            else
            {
                PanGaugeAbsoluteX = CircularGauge.AbsoluteX;
                PanGaugeAbsoluteY = CircularGauge.AbsoluteY;
            }

            // Page swiping is saved and disabled during the drag. Pan_Stop restores it.
            IsSwipeEnabled = App.IsSwipeEnabled;
            App.IsSwipeEnabled = false;

            PanTranslationX = 0;
            PanTranslationY = 0;

            IsPaning = true;
        }

        private void Pan_Running(PanUpdatedEventArgs EventArgs)
        {
            if (!IsPaning) return;

            // Both the accumulated translation and the view's TranslationX add TotalX on each
            // update. CheckInBounds may zero PanTotalX/Y first, which freezes that axis for this
            // update.
            PanTranslationX += EventArgs.TotalX;
            PanTranslationY += EventArgs.TotalY;

            PanTotalX = EventArgs.TotalX;
            PanTotalY = EventArgs.TotalY;

            CheckInBounds();

            PanGauge.TranslationX += PanTotalX;
            PanGauge.TranslationY += PanTotalY;
        }

        /// <summary>
        /// Converts the drop point into a stored absolute position, then works out the move from
        /// the start position and shifts any group members.
        /// </summary>
        private async Task Pan_Complete()
        {
            if (!IsPaning) return;

            double AbsoluteX;
            double AbsoluteY;

            if (IsTextGauge)
            {
                TextGauge.AbsoluteX = TextGauge.X + TextGauge.TranslationX;
                TextGauge.AbsoluteY = TextGauge.Y + TextGauge.TranslationY;
            }
            else if (IsLinearGauge)
            {
                AbsoluteX = LinearGauge.X + LinearGauge.TranslationX;
                AbsoluteY = LinearGauge.Y + LinearGauge.TranslationY;

                // Linear gauges snap to their offset when the rounded gap is under 4. For example,
                // AbsoluteX 12.6 with OffsetX 10 gives a gap of 2.6, which rounds to 3 and snaps
                // to 10. A gap of 3.6 rounds to 4 and does not snap.
                if (Math.Abs(Math.Round(AbsoluteX - LinearGauge.OffsetX)) < 4) AbsoluteX = LinearGauge.OffsetX;
                if (Math.Abs(Math.Round(AbsoluteY - LinearGauge.OffsetY)) < 4) AbsoluteY = LinearGauge.OffsetY;

                LinearGauge.AbsoluteX = AbsoluteX;
                LinearGauge.AbsoluteY = AbsoluteY;
            }
            else
            {
                CircularGauge.AbsoluteX = CircularGauge.X + CircularGauge.TranslationX;
                CircularGauge.AbsoluteY = CircularGauge.Y + CircularGauge.TranslationY;
            }

            // Restores opacity and swiping before the move is evaluated, including when the gauge
            // did not actually move.
            await Pan_Stop();

            Guid GaugeId;
            int GroupNo;

            if (IsTextGauge)
            {
                GaugeId = TextGauge.Id;
                GroupNo = TextGauge.GroupNo;
                AbsoluteX = TextGauge.AbsoluteX;
                AbsoluteY = TextGauge.AbsoluteY;
            }
            else if (IsLinearGauge)
            {
                GaugeId = LinearGauge.Id;
                GroupNo = LinearGauge.GroupNo;
                AbsoluteX = LinearGauge.AbsoluteX;
                AbsoluteY = LinearGauge.AbsoluteY;
            }
            else
            {
                GaugeId = CircularGauge.Id;
                GroupNo = CircularGauge.GroupNo;
                AbsoluteX = CircularGauge.AbsoluteX;
                AbsoluteY = CircularGauge.AbsoluteY;
            }

            double MoveX = AbsoluteX - PanGaugeAbsoluteX;
            double MoveY = AbsoluteY - PanGaugeAbsoluteY;

            // A drop at the starting position leaves GaugesUpdated and the group untouched.
            if (MoveX == 0 && MoveY == 0) return;

            GaugesUpdated = true;

            MoveGauge(PanGauge, 0, 0);

            // Only gauges with a group number above zero belong to a group. The group is moved
            // later on the main thread, and the captured id, group and deltas keep later drags
            // from changing them.
            if (GroupNo > 0 && (MoveX != 0 || MoveY != 0))
            {
                _ = Task.Run(() =>
                  {
                      MainThread.BeginInvokeOnMainThread(async () => { await MoveGroupAsync(GaugeId, GroupNo, MoveX, MoveY); });
                  });
            }
        }

        /// <summary>
        /// Ends a drag, whether completed or canceled, by resetting opacity, clearing IsPaning and
        /// restoring the saved swipe setting.
        /// </summary>
        private async Task Pan_Stop()
        {
            if (PanGauge != null) PanGauge.Opacity = 1;
            IsPaning = false;
            App.IsSwipeEnabled = IsSwipeEnabled;
        }

        /// <summary>
        /// Decides per axis whether the next step would leave the allowed area. The left and top
        /// bound is the full-screen offset, plus the gauge offset for linear gauges. The right and
        /// bottom bound is checked only on axes that do not scroll. Example: Content.Width 800 and
        /// gauge width 200 lock X once X passes 600.
        /// </summary>
        private void CheckInBounds()
        {
            double Gx = 0;
            double Gy = 0;

            bool LockX = false;
            bool LockY = false;

            double X = PanGauge.X + PanTranslationX;
            double Y = PanGauge.Y + PanTranslationY;

            if (IsLinearGauge)
            {
                Gx = LinearGauge.OffsetX;
                Gy = LinearGauge.OffsetY;
            }

            Gx += App.FullScreenOffsetX;
            Gy += App.FullScreenOffsetY;

            if (X < Gx) LockX = true;
            if (Y < Gy) LockY = true;

            double W = PanGauge.Width;
            double H = PanGauge.Height;

            if (IsLinearGauge)
            {
                W -= RightOffset;
                H -= BottomOffset;
            }

            if (!ScrollHorizontal && X > Content.Width - W) LockX = true;
            if (!ScrollVertical && Y > Content.Height - H) LockY = true;

            // On a locked axis, this update's delta is dropped and the accumulator is re-synced to
            // the gauge's current translation.
            if (LockX)
            {
                PanTotalX = 0;
                PanTranslationX = PanGauge.TranslationX;
            }

            if (LockY)
            {
                PanTotalY = 0;
                PanTranslationY = PanGauge.TranslationY;
            }
        }

        private async Task MoveGroupAsync(Guid GaugeId, int GroupNo, double MoveX, double MoveY)
        {
            // Waits 100 ms before moving the group.
            await Helper.SleepAsync(100);
            MoveGroup(GaugeId, GroupNo, MoveX, MoveY);
        }

        /// <summary>
        /// Moves every gauge in the layout that has the same group number, except the dragged
        /// gauge, by the same deltas. Children that are neither text nor linear gauges are cast to
        /// circular gauges. This loop overwrites the shared TextGauge, LinearGauge and
        /// CircularGauge fields and sets their flags.
        /// </summary>
        private void MoveGroup(Guid GaugeId, int GroupNo, double MoveX, double MoveY)
        {
            bool IsGroupMoved = false;

            for (int i = 0; i < GaugesAbsoluteLayout.Children.Count; i++)
            {
                if (GaugesAbsoluteLayout.Children[i] is BfTextGauge)
                {
                    IsTextGauge = true;
                    TextGauge = (BfTextGauge)GaugesAbsoluteLayout.Children[i];
                    if (TextGauge.GroupNo == GroupNo && TextGauge.Id != GaugeId)
                    {
                        IsGroupMoved = true;
                        MoveGauge(TextGauge, MoveX, MoveY);
                    }
                }
                else if (GaugesAbsoluteLayout.Children[i] is BfLinearGauge)
                {
                    IsLinearGauge = true;
                    LinearGauge = (BfLinearGauge)GaugesAbsoluteLayout.Children[i];
                    if (LinearGauge.GroupNo == GroupNo && LinearGauge.Id != GaugeId)
                    {
                        IsGroupMoved = true;
                        MoveGauge(LinearGauge, MoveX, MoveY);
                    }
                }
                else
                {
                    IsCircularGauge = true;
                    CircularGauge = (BfCircularGauge)GaugesAbsoluteLayout.Children[i];
                    if (CircularGauge.GroupNo == GroupNo && CircularGauge.Id != GaugeId)
                    {
                        IsGroupMoved = true;
                        MoveGauge(CircularGauge, MoveX, MoveY);
                    }
                }
            }

            // Flags a save only if at least one other gauge was moved.
            if (IsGroupMoved) GaugesUpdated = true;
        }

        #endregion

        #region Exit Events

        /// <summary>
        /// Leaves a dash that is marked corrupted untouched. Otherwise it stops timers, restores
        /// orientation according to the lock setting, restores the title bar, and saves the dash
        /// only if the page finished loading.
        /// </summary>
        private async Task ExitViewDash()
        {
            if (IsCorruptedDash) return;

            IsExiting = true;
            StopTimers();

            if (App.Settings.Data.LockOrientation) DeviceHelper.LockRotation(true);
            else DeviceHelper.UnlockRotation();
            DeviceHelper.RestoreTitleBar();

            if (IsPageLoaded) await SaveDash();
        }

        private void StopTimers()
        {
            StopClockTimer();
            // The default argument clears IgnoreClick along with the count and the timer.
            StopClickTimer();
            App.AudioPlayer.Stop();
        }

        /// <summary>
        /// Errors from stopping the timers are swallowed so the base error handling always runs.
        /// </summary>
        public override async Task RaiseSystemError(string Message, Exception ex)
        {
            //In case it was a system bug with the timers
            try { StopTimers(); } catch { }

            await base.RaiseSystemError(Message, ex);
        }

        #endregion

        #region TPMS Classes

        /// <summary>
        /// Holds one tire's status flags, its temperature and pressure readings, and whether each
        /// reading changed.
        /// </summary>
        private class TPMSStatus
        {
            public bool IsTPMSGood;
            public bool IsTPMSDanger;
            public bool IsTPMSWarning;
            public float TireTemp;
            public float TirePressure;
            public bool TireTempChanged;
            public bool TirePressureChanged;
        }

        #endregion
    }
}
