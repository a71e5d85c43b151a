/*
 * Shows the device's GPS position as a marker on a Syncfusion map and keeps it centred while
 * movement is active. ShowCurrentMarker is the entry point that recentres the map and moves
 * CurrentMarker. It also compares App.Network against the IsNetworkAvailable flag to pause or
 * resume tracking when the network drops or returns. PauseMovement and ResumeMovement switch the
 * marker colour and label, and both end up back in ShowCurrentMarker through RefreshMarker. Taps
 * are counted against a one-second timer, so a single tap toggles pause and a double tap opens the
 * full map.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Xamarin.Essentials;
using Xamarin.Forms;
using Syncfusion.SfMaps.XForms;

namespace FennoVan
{
    public partial class DashMap : ContentView
    {
        /// <summary>
        /// Zoom bounds applied to the map in the constructor.
        /// </summary>
        private const int MinZoomLevel = 5;
        private const int MaxZoomLevel = 16;
        public int InitialZoomLevel = 14;
        public double InitialRadius = 1;
        /// <summary>
        /// Lets Layer_GeoCoordinateChanged re-apply InitialZoomLevel only on the first coordinate
        /// change.
        /// </summary>
        private bool IsZoomLevelSet = false;
        private MapMarkerIcon DefaultMarkerIcon;
        private Color DefaultMarkerColor = Color.Blue;
        private Color MarkerNotMovingColor = Color.Red;
        public const MapMarkerIcon TripMarkerIcon = MapMarkerIcon.Square;
        public Color TripMarkerColor = Color.Green;
        public bool IsMoving = false;
        public bool IsPaused = false;
        public bool IsNetworkAvailable = false;
        public enum LayerTypes
        {
            OSM = 0,
            Bing = 1,
            Google = 3
        }
        private Timer ClickTimer;
        /// <summary>
        /// Taps seen since the click timer was armed; StopClickTimer resets it to 0.
        /// </summary>
        private int ClickCount = 0;
        public MapMarker CurrentMarker = null;
        /// <summary>
        /// For Google, this only attaches the tile handler and leaves the layer's own LayerType as
        /// it is. For the other two choices, it detaches that handler first, so Google tiles stop
        /// being supplied.
        /// </summary>
        public LayerTypes LayerType
        {
            set
            {
                if (value == LayerTypes.Google)
                {
                    MapImageLayer.RequestTileUri += ImageryLayer_RequestTileUri;
                    return;
                }
                MapImageLayer.RequestTileUri -= ImageryLayer_RequestTileUri;
                if (value == LayerTypes.OSM)
                {
                    MapImageLayer.LayerType = Syncfusion.SfMaps.XForms.LayerType.OSM;
                    return;
                }
                MapImageLayer.LayerType = Syncfusion.SfMaps.XForms.LayerType.Bing;
                MapImageLayer.BingMapKey = "YOUR_BING_MAPS_KEY";
            }
        }
        public int ZoomLevel
        {
            get { return SfDashMap.ZoomLevel; }
            set { SfDashMap.ZoomLevel = value; }
        }
        public Point GeoCoordinates
        {
            get { return MapImageLayer.GeoCoordinates; }
            set { MapImageLayer.GeoCoordinates = value; }
        }
        public double WidthRequest
        {
            set { SfDashMap.WidthRequest = value; }
        }
        public double HeightRequest
        {
            set { SfDashMap.HeightRequest = value; }
        }
        /// <summary>
        /// A MapZoomLevel of 0 or less keeps the default InitialZoomLevel of 14.
        /// </summary>
        public DashMap(int MapZoomLevel = 0)
        {
            InitializeComponent();
            IsNetworkAvailable = App.Network.IsAvailable;
            if (MapZoomLevel > 0)
            {
                InitialZoomLevel = MapZoomLevel;
            }
            LayerType = LayerTypes.Google;
            SfDashMap.MinZoom = MinZoomLevel;
            SfDashMap.MaxZoom = MaxZoomLevel;
            SfDashMap.ZoomLevel = InitialZoomLevel;
            MapImageLayer.ResetOnDoubleTap = false;
            MapImageLayer.GeoCoordinateChanged += Layer_GeoCoordinateChanged;
            MapMarkerSettings.IconSize = 13;
            MapMarkerSettings.IconColor = DefaultMarkerColor;
            MapMarkerSettings.MarkerIcon = DefaultMarkerIcon;
            CurrentMarker = new MapMarker();
            MapImageLayer.Markers.Add(CurrentMarker);
            // Set before the first centring so the map starts in the moving state.
            IsMoving = true;
            MapImageLayer.GeoCoordinates = new Point(App.GPS.Latitude, App.GPS.Longitude);
            // This Timer constructor leaves the timer disabled until Change is called, and passes
            // the timer itself as the callback's state.
            ClickTimer = new Timer(Map_ClickTimer);
        }
        /// <summary>
        /// Leaves the tile URI unset while offline; otherwise it builds a Google tile address from
        /// the requested X, Y and zoom.
        /// </summary>
        private void ImageryLayer_RequestTileUri(object sender, TileUriArgs Tile)
        {
            if (!App.Network.IsAvailable)
            {
                return;
            }
            Tile.Uri = "http://mt1.google.com/vt/lyrs=m&x=" + Tile.X.ToString() + "&y=" + Tile.Y.ToString() + "&z=" + Tile.ZoomLevel.ToString();
        }
        private void Layer_GeoCoordinateChanged(object sender, GeoCoordinateChangedEventArgs e)
        {
            if (!IsZoomLevelSet)
            {
                IsZoomLevelSet = true;
                SfDashMap.ZoomLevel = InitialZoomLevel;
            }
        }
        /// <summary>
        /// Coordinates are stored as strings because MapMarker holds them that way.
        /// </summary>
        public void AddTripMarker(string Label, double Latitude, double Longitude)
        {
            var MapMarker = new MapMarker();
            MapMarker.Label = Label;
            MapMarker.Latitude = Latitude.ToString();
            MapMarker.Longitude = Longitude.ToString();
            if (!MapImageLayer.Markers.Contains(MapMarker))
            {
                MapImageLayer.Markers.Add(MapMarker);
            }
        }
        /// <summary>
        /// Stops at the first match, so only one marker with that label is removed, and enumeration
        /// doesn't continue over the changed collection.
        /// </summary>
        public void RemoveMarker(string Label)
        {
            foreach (MapMarker MapMarker in MapImageLayer.Markers)
            {
                if (MapMarker.Label == Label)
                {
                    MapImageLayer.Markers.Remove(MapMarker);
                    break;
                }
            }
        }
        public void ShowCurrentMarker(bool RefreshMap = false)
        {
            try
            {
                // Losing the network while moving clears the flag and pauses, which shows the "no
                // network" label. When not moving, nothing changes.
                if (!App.Network.IsAvailable)
                {
                    if (IsMoving)
                    {
                        IsNetworkAvailable = false;
                        PauseMovement();
                    }
                    return;
                }
                // Network is back but the flag still says it was lost. ResumeMovement recentres
                // the map through RefreshMarker, so returning here avoids doing it twice.
                if (!IsNetworkAvailable)
                {
                    IsNetworkAvailable = true;
                    ResumeMovement();
                    return;
                }
                // RefreshMap lets a paused map still be redrawn when PauseMovement or
                // ResumeMovement asks for it.
                if (!IsMoving && !RefreshMap)
                {
                    return;
                }
                // X carries latitude and Y longitude, matching how GeoCoordinates is set in the
                // constructor.
                Point Location = new Point(App.GPS.Latitude, App.GPS.Longitude);
                if (!App.GPS.IsValidLocation(Location.X, Location.Y))
                {
                    return;
                }
                // When the fix equals the current centre, Y is nudged by 1e-13 so the assignment
                // is never an identical point.
                if (GeoCoordinates.X == Location.X)
                {
                    if (GeoCoordinates.Y == Location.Y)
                    {
                        Location.Y += 0.0000000000001;
                    }
                }
                GeoCoordinates = Location;
                CurrentMarker.Latitude = Location.X.ToString();
                CurrentMarker.Longitude = Location.Y.ToString();
            }
            catch (Exception e)
            {
                Email.SendNotification("DashMap ShowCurrentMarker", e);
            }
        }
        /// <summary>
        /// Runs on a timer thread one second after the first tap. A count of 2 or more means a
        /// double tap was already handled, so it only resets. Otherwise it raises the single click
        /// on the UI thread.
        /// </summary>
        private void Map_ClickTimer(object sender)
        {
            if (ClickCount > 1)
            {
                ClickCount = 0;
            }
            else
            {
                MainThread.BeginInvokeOnMainThread(() => Map_SingleClicked(sender, null));
            }
        }
        private void StopClickTimer()
        {
            ClickCount = 0;
            // Disables the timer so a pending callback doesn't fire after a double tap.
            ClickTimer.Change(Timeout.Infinite, Timeout.Infinite);
        }
        /// <summary>
        /// Toggles tracking: a paused map resumes and a moving map pauses.
        /// </summary>
        private void Map_SingleClicked(object sender, EventArgs e)
        {
            StopClickTimer();
            if (!IsMoving)
            {
                ResumeMovement();
                return;
            }
            PauseMovement();
        }
        private async void Map_DoubleClicked(object sender, EventArgs e)
        {
            StopClickTimer();
            await App.ShowMap(Language.Base.Dash_View_Title);
        }
        /// <summary>
        /// Trace: the first tap arms a one-second timer and the count becomes 1. A second tap
        /// before it fires makes the count 2 and opens the full map immediately, and StopClickTimer
        /// resets everything. With only one tap, the timer later raises the single click.
        /// </summary>
        private void SfDashMaps_Tapped(object sender, MapTappedEventArgs e)
        {
            if (ClickCount == 0)
            {
                ClickTimer.Change(1000, Timeout.Infinite);
            }
            ClickCount++;
            if (ClickCount == 2)
            {
                Map_DoubleClicked(sender, e);
                return;
            }
            if (ClickCount > 2)
            {
                StopClickTimer();
            }
        }
        /// <summary>
        /// Turns the marker red. The label says paused or no network depending on
        /// IsNetworkAvailable, which ShowCurrentMarker clears before calling here.
        /// </summary>
        public void PauseMovement()
        {
            try
            {
                IsPaused = true;
                IsMoving = false;
                MapMarkerSettings.IconColor = MarkerNotMovingColor;
                string Label;
                if (IsNetworkAvailable)
                {
                    Label = Language.Base.Dash_View_MapPaused;
                }
                else
                {
                    Label = Language.Base.Dash_View_MapNoNetwork;
                }
                RefreshMarker(Label);
            }
            catch (Exception e)
            {
                EventLog.LogMessage("DashMap PauseMovement", e);
            }
        }
        public void ResumeMovement()
        {
            try
            {
                // Does nothing while offline, so the map stays paused until ShowCurrentMarker sees
                // the network return.
                if (!App.Network.IsAvailable)
                {
                    return;
                }
                IsPaused = false;
                IsMoving = true;
                MapMarkerSettings.IconColor = DefaultMarkerColor;
                // Clears the label and forces a recentre at the current GPS position.
                RefreshMarker();
            }
            catch (Exception e)
            {
                EventLog.LogMessage("DashMap ResumeMovement", e);
            }
        }
        /// <summary>
        /// Passes true so ShowCurrentMarker redraws even when IsMoving is false. When offline and
        /// paused, that call still returns early.
        /// </summary>
        private void RefreshMarker(string Label = "")
        {
            try
            {
                CurrentMarker.Label = Label;
                ShowCurrentMarker(true);
            }
            catch(Exception e)
            {
                EventLog.LogMessage("DashMap RefreshMarker", e);
            }
        }
    }
}
