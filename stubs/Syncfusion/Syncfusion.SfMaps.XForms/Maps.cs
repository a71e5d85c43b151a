// Stands in for Syncfusion's Xamarin.Forms maps (Syncfusion.SfMaps.XForms: SfMaps, its imagery layer
// and markers): the package is not served and no tile server can be reached. The map keeps what is set
// on it and draws nothing, so it asks for no tiles (RequestTileUri) and is never tapped; a new centre
// for the layer raises GeoCoordinateChanged.
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Syncfusion.SfMaps.XForms
{
	public enum LayerType
	{
		OSM,
		Bing
	}

	public enum MapMarkerIcon
	{
		Circle,
		Square
	}

	public partial class MapTappedEventArgs : EventArgs
	{
	}

	public partial class GeoCoordinateChangedEventArgs : EventArgs
	{
	}

	/// <summary>The tile the layer asks an address for: its column, row and zoom level.</summary>
	public partial class TileUriArgs : EventArgs
	{
		public int X { get; }

		public int Y { get; }

		public int ZoomLevel { get; }

		public string Uri { get; set; }
	}

	public partial class SfMaps : View
	{
		public event EventHandler<MapTappedEventArgs> Tapped;

		public ObservableCollection<ImageryLayer> Layers { get; } = new ObservableCollection<ImageryLayer>();

		public int ZoomLevel { get; set; }

		public int MinZoom { get; set; }

		public int MaxZoom { get; set; }
	}

	public partial class ImageryLayer : BindableObject
	{
		private Point Centre;

		public event EventHandler<TileUriArgs> RequestTileUri;

		public event EventHandler<GeoCoordinateChangedEventArgs> GeoCoordinateChanged;

		public ObservableCollection<MapMarker> Markers { get; } = new ObservableCollection<MapMarker>();

		public MapMarkerSetting MarkerSettings { get; set; }

		public LayerType LayerType { get; set; }

		public string BingMapKey { get; set; }

		public bool ResetOnDoubleTap { get; set; }

		/// <summary>The map's centre, latitude in X and longitude in Y.</summary>
		public Point GeoCoordinates
		{
			get { return Centre; }
			set
			{
				if (Centre == value) return;
				Centre = value;
				GeoCoordinateChanged?.Invoke(this, new GeoCoordinateChangedEventArgs());
			}
		}
	}

	public partial class MapMarkerSetting : BindableObject
	{
		public MapMarkerIcon MarkerIcon { get; set; }

		public Color IconColor { get; set; }

		public double IconSize { get; set; }
	}

	public partial class MapMarker : BindableObject
	{
		public string Label { get; set; }

		public string Latitude { get; set; }

		public string Longitude { get; set; }
	}
}
