// Stands in for Syncfusion's Xamarin.Forms list view (Syncfusion.ListView.XForms: SfListView and its
// helper, with the scroll axis of Syncfusion.GridCommon): the package is not served. The list is a
// scroll view with one row per item of ItemsSource, made from ItemTemplate (SelectedItemTemplate for a
// selected item) with the item as its BindingContext; the rows follow the source's changes. Tapping a
// row raises ItemTapped, then selects the item as SelectionMode says. Nothing here drags a row, so
// ItemDragging is never raised.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Syncfusion.GridCommon.ScrollAxis;
using Syncfusion.SfListView.XForms;
using Xamarin.Forms;

namespace Syncfusion.ListView.XForms
{
	public enum AutoFitMode
	{
		DynamicHeight
	}

	public enum SelectionMode
	{
		Single,
		SingleDeselect
	}

	public enum DragStartMode
	{
		OnHold
	}

	public enum ScrollToPosition
	{
		Start
	}

	public enum DragAction
	{
		Start,
		Dragging,
		Drop
	}

	public partial class ItemTappedEventArgs : EventArgs
	{
		internal ItemTappedEventArgs(object itemData)
		{
			ItemData = itemData;
		}

		public object ItemData { get; }
	}

	public partial class ItemDraggingEventArgs : EventArgs
	{
		public DragAction Action { get; }

		public object ItemData { get; }

		public Rectangle Bounds { get; }

		public bool Cancel { get; set; }
	}

	public partial class DragDropController
	{
		public bool UpdateSource { get; set; }
	}

	public partial class SfListView : ScrollView
	{
		private IEnumerable Source;

		public SfListView()
		{
			VisualContainer = new VisualContainer(this);
			Content = VisualContainer;
			SelectedItems.CollectionChanged += (sender, e) => ShowItems();
		}

		public event EventHandler<ItemTappedEventArgs> ItemTapped;

		public event EventHandler<ItemDraggingEventArgs> ItemDragging;

		internal VisualContainer VisualContainer { get; }

		public DataSource DataSource { get; } = new DataSource();

		public ObservableCollection<object> SelectedItems { get; } = new ObservableCollection<object>();

		public DragDropController DragDropController { get; } = new DragDropController();

		public DataTemplate ItemTemplate { get; set; }

		public DataTemplate SelectedItemTemplate { get; set; }

		public DataTemplate DragItemTemplate { get; set; }

		public SelectionMode SelectionMode { get; set; }

		public DragStartMode DragStartMode { get; set; }

		public AutoFitMode AutoFitMode { get; set; }

		public bool IsScrollBarVisible
		{
			get { return VerticalScrollBarVisibility != ScrollBarVisibility.Never; }
			set { VerticalScrollBarVisibility = value ? ScrollBarVisibility.Default : ScrollBarVisibility.Never; }
		}

		public IEnumerable ItemsSource
		{
			get { return Source; }
			set
			{
				if (Source is INotifyCollectionChanged old) old.CollectionChanged -= SourceChanged;
				Source = value;
				if (Source is INotifyCollectionChanged source) source.CollectionChanged += SourceChanged;
				ShowItems();
			}
		}

		/// <summary>Makes the rows from startIndex to endIndex again from their template (canReload), or
		/// binds them to their items again.</summary>
		public void RefreshListViewItem(int startIndex, int endIndex, bool canReload)
		{
			for (int i = Math.Max(startIndex, 0); i <= endIndex && i < VisualContainer.Children.Count; i++)
			{
				var row = (Row)VisualContainer.Children[i];
				object item = row.BindingContext;
				if (canReload)
				{
					VisualContainer.Children.RemoveAt(i);
					VisualContainer.Children.Insert(i, NewRow(item, row.IsSelected));
				}
				else
				{
					row.BindingContext = null;
					row.BindingContext = item;
				}
			}
		}

		/// <summary>Scrolls the item's row to the top as far as the rows below it allow (Start is the one
		/// position there is); nothing is drawn, so nothing is animated.</summary>
		public void ScrollTo(object item, ScrollToPosition position, bool animated)
		{
			int index = DataSource.Items.IndexOf(item);
			if (index < 0) return;
			double top = Math.Min(VisualContainer.Children[index].Y, Math.Max(0, VisualContainer.Height - Height));
			((IScrollViewController)this).SetScrolledPosition(ScrollX, top);
		}

		private void SourceChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			ShowItems();
		}

		// A row made for an item is kept while the item stays in the source and its selection is
		// unchanged.
		private void ShowItems()
		{
			List<Row> rows = VisualContainer.Children.Cast<Row>().ToList();
			VisualContainer.Children.Clear();
			DataSource.Items.Clear();
			if (Source == null) return;
			foreach (object item in Source)
			{
				bool selected = SelectedItems.Contains(item);
				Row row = rows.FirstOrDefault(each => each.BindingContext == item && each.IsSelected == selected) ?? NewRow(item, selected);
				rows.Remove(row);
				DataSource.Items.Add(item);
				VisualContainer.Children.Add(row);
			}
		}

		private Row NewRow(object item, bool selected)
		{
			DataTemplate template = selected && SelectedItemTemplate != null ? SelectedItemTemplate : ItemTemplate;
			var row = new Row { Content = (View)template.CreateContent(), BindingContext = item, IsSelected = selected };
			var tap = new TapGestureRecognizer();
			tap.Tapped += (sender, e) => Tap(item);
			row.GestureRecognizers.Add(tap);
			return row;
		}

		private void Tap(object item)
		{
			ItemTapped?.Invoke(this, new ItemTappedEventArgs(item));
			if (!SelectedItems.Contains(item))
			{
				SelectedItems.Clear();
				SelectedItems.Add(item);
			}
			else if (SelectionMode == SelectionMode.SingleDeselect) SelectedItems.Remove(item);
		}

		private sealed class Row : ContentView
		{
			public bool IsSelected;
		}
	}

	/// <summary>The panel that holds the list's rows, with the axis that tells which rows are in view.</summary>
	public partial class VisualContainer : StackLayout
	{
		internal VisualContainer(ScrollView viewport)
		{
			Spacing = 0;
			ScrollRows = new ScrollAxisBase(this, viewport);
		}

		public ScrollAxisBase ScrollRows { get; }
	}
}

namespace Syncfusion.ListView.XForms.Control.Helpers
{
	public static partial class SfListViewHelper
	{
		public static VisualContainer GetVisualContainer(SfListView listView)
		{
			return listView.VisualContainer;
		}
	}
}

namespace Syncfusion.SfListView.XForms
{
	/// <summary>The items the list shows, in its order. (GaugeCustomize.GaugeLoading and
	/// GaugeCustomize.ShowGauges import this namespace and use nothing in it.)</summary>
	public partial class DataSource
	{
		internal readonly List<object> Items = new List<object>();

		public IReadOnlyList<object> DisplayItems => Items;
	}
}

namespace Syncfusion.GridCommon.ScrollAxis
{
	public partial class ScrollChangedEventArgs : EventArgs
	{
	}

	/// <summary>The lines of a panel in a scroll view: a line is visible while part of it is in the
	/// view's viewport. Changed is raised when the view scrolls or the lines are laid out again.</summary>
	public partial class ScrollAxisBase
	{
		private readonly Layout<View> Lines;
		private readonly ScrollView Viewport;

		internal ScrollAxisBase(Layout<View> lines, ScrollView viewport)
		{
			Lines = lines;
			Viewport = viewport;
			viewport.Scrolled += (sender, e) => OnChanged();
			lines.LayoutChanged += (sender, e) => OnChanged();
		}

		public event EventHandler<ScrollChangedEventArgs> Changed;

		public bool IsLineVisible(int lineIndex)
		{
			if (lineIndex < 0 || lineIndex >= Lines.Children.Count) return false;
			Rectangle line = Lines.Children[lineIndex].Bounds;
			return line.Bottom > Viewport.ScrollY && line.Top < Viewport.ScrollY + Viewport.Height;
		}

		private void OnChanged()
		{
			Changed?.Invoke(this, new ScrollChangedEventArgs());
		}
	}
}
