// A stand-in for the grid and drag-and-drop library that src/ imports, which no package registry here serves.
// It holds only the members that src/ calls, written from those callers on WPF's own controls and events.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using Telerik.Windows.Controls.GridView;

[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls")]

namespace Telerik.Windows.Controls
{
	public class RadGridView : DataGrid
	{
		public RadGridView()
		{
			CanUserAddRows = false;
		}

		public new ObservableCollection<object> SelectedItems { get; } = new ObservableCollection<object>();

		public event EventHandler<RowLoadedEventArgs> RowLoaded;

		protected override DependencyObject GetContainerForItemOverride() => new GridViewRow();

		protected override void OnSelectionChanged(SelectionChangedEventArgs e)
		{
			base.OnSelectionChanged(e);
			foreach (var item in e.RemovedItems)
				SelectedItems.Remove(item);
			foreach (var item in e.AddedItems)
				SelectedItems.Add(item);
		}

		protected override void OnLoadingRow(DataGridRowEventArgs e)
		{
			base.OnLoadingRow(e);
			// RowLoaded is raised only for data rows in this stub, with Row as a WPF DataGridRow;
			// Telerik's RadGridView also raises it for header and other non-data rows.
			RowLoaded?.Invoke(this, new RowLoadedEventArgs { Row = e.Row });
		}

		protected override void OnAutoGeneratingColumn(DataGridAutoGeneratingColumnEventArgs e)
		{
			base.OnAutoGeneratingColumn(e);
			var cell = new FrameworkElementFactory(typeof(GridViewCell));
			cell.SetBinding(ContentControl.ContentProperty, new Binding(e.PropertyName));
			e.Column = new DataGridTemplateColumn { Header = e.Column.Header, CellTemplate = new DataTemplate { VisualTree = cell } };
		}
	}
}

namespace Telerik.Windows.Controls.GridView
{
	public class GridViewRow : DataGridRow
	{
	}

	public class GridViewCell : ContentControl
	{
		public object Value => Content;
	}

	public class RowLoadedEventArgs : EventArgs
	{
		public DataGridRow Row { get; internal set; }
	}
}

namespace Telerik.Windows.Controls.DragDrop
{
	/// <summary>
	/// The stub has only these four states, while Telerik's DragStatus also has others such as
	/// DropDestinationQuery, DragComplete and DragCancel, which handlers here never see.
	/// </summary>
	public enum DragStatus
	{
		DragQuery,
		DragInProgress,
		DropPossible,
		DropComplete
	}

	public class DragDropOptions
	{
		public FrameworkElement Source { get; set; }
		public FrameworkElement Destination { get; set; }
		public DragStatus Status { get; set; }
		public IEnumerable Payload { get; set; }
		public object DragCue { get; set; }
		public Point CurrentDragPoint { get; set; }
	}

	public class DragDropEventArgs : RoutedEventArgs
	{
		public DragDropOptions Options { get; internal set; }

		public T GetElement<T>(Point point) where T : DependencyObject
		{
			return RadDragAndDropManager.Find<T>(Window.GetWindow(Options.Source).InputHitTest(point) as DependencyObject, element => true);
		}
	}

	public class DragDropQueryEventArgs : DragDropEventArgs
	{
		public bool? QueryResult { get; set; }
	}

	public static class RadDragAndDropManager
	{
		private static readonly DependencyProperty AllowDragProperty = DependencyProperty.RegisterAttached("AllowDrag", typeof(bool), typeof(RadDragAndDropManager), new PropertyMetadata(false, OnAllowDragChanged));
		private static readonly DependencyProperty AllowDropProperty = DependencyProperty.RegisterAttached("AllowDrop", typeof(bool), typeof(RadDragAndDropManager), new PropertyMetadata(false));
		private static readonly RoutedEvent DragQueryEvent = EventManager.RegisterRoutedEvent("DragQuery", RoutingStrategy.Bubble, typeof(EventHandler<DragDropQueryEventArgs>), typeof(RadDragAndDropManager));
		private static readonly RoutedEvent DragInfoEvent = EventManager.RegisterRoutedEvent("DragInfo", RoutingStrategy.Bubble, typeof(EventHandler<DragDropEventArgs>), typeof(RadDragAndDropManager));
		private static readonly RoutedEvent DropQueryEvent = EventManager.RegisterRoutedEvent("DropQuery", RoutingStrategy.Bubble, typeof(EventHandler<DragDropQueryEventArgs>), typeof(RadDragAndDropManager));
		private static readonly RoutedEvent DropInfoEvent = EventManager.RegisterRoutedEvent("DropInfo", RoutingStrategy.Bubble, typeof(EventHandler<DragDropEventArgs>), typeof(RadDragAndDropManager));
		private static Popup cue;

		public static DragDropOptions Options { get; private set; }

		public static void SetAllowDrag(DependencyObject element, bool value) => element.SetValue(AllowDragProperty, value);
		public static void SetAllowDrop(DependencyObject element, bool value) => element.SetValue(AllowDropProperty, value);

		public static void AddDragQueryHandler(DependencyObject element, EventHandler<DragDropQueryEventArgs> handler) => ((UIElement)element).AddHandler(DragQueryEvent, handler);
		public static void AddDragInfoHandler(DependencyObject element, EventHandler<DragDropEventArgs> handler) => ((UIElement)element).AddHandler(DragInfoEvent, handler);
		public static void AddDropQueryHandler(DependencyObject element, EventHandler<DragDropQueryEventArgs> handler) => ((UIElement)element).AddHandler(DropQueryEvent, handler);
		public static void AddDropInfoHandler(DependencyObject element, EventHandler<DragDropEventArgs> handler) => ((UIElement)element).AddHandler(DropInfoEvent, handler);
		public static void RemoveDragQueryHandler(DependencyObject element, EventHandler<DragDropQueryEventArgs> handler) => ((UIElement)element).RemoveHandler(DragQueryEvent, handler);
		public static void RemoveDragInfoHandler(DependencyObject element, EventHandler<DragDropEventArgs> handler) => ((UIElement)element).RemoveHandler(DragInfoEvent, handler);
		public static void RemoveDropQueryHandler(DependencyObject element, EventHandler<DragDropQueryEventArgs> handler) => ((UIElement)element).RemoveHandler(DropQueryEvent, handler);
		public static void RemoveDropInfoHandler(DependencyObject element, EventHandler<DragDropEventArgs> handler) => ((UIElement)element).RemoveHandler(DropInfoEvent, handler);

		internal static T Find<T>(DependencyObject element, Predicate<T> match) where T : DependencyObject
		{
			while (element != null && !(element is T found && match(found)))
				element = element is Visual ? VisualTreeHelper.GetParent(element) : LogicalTreeHelper.GetParent(element);
			return (T)element;
		}

		private static void OnAllowDragChanged(DependencyObject element, DependencyPropertyChangedEventArgs e)
		{
			if ((bool)e.NewValue)
			{
				((UIElement)element).MouseMove += OnMouseMove;
				((UIElement)element).MouseLeftButtonUp += OnMouseLeftButtonUp;
			}
		}

		private static void OnMouseMove(object sender, MouseEventArgs e)
		{
			var source = (FrameworkElement)sender;
			if (Options == null)
			{
				// A drag starts on the first mouse move with the left button down and no minimum
				// distance, unlike Telerik, which waits until the pointer passes
				// RadDragAndDropManager.DragStartThreshold.
				if (e.LeftButton != MouseButtonState.Pressed)
					return;
				Options = new DragDropOptions { Source = source, Status = DragStatus.DragQuery };
				if (!Query(DragQueryEvent, source))
				{
					Options = null;
					return;
				}
				Options.Status = DragStatus.DragInProgress;
				// DragInfo is raised once, as the drag starts; Telerik raises it again as the drag
				// goes on and when it completes or is cancelled.
				source.RaiseEvent(new DragDropEventArgs { RoutedEvent = DragInfoEvent, Options = Options });
				cue = new Popup { Child = Options.DragCue as UIElement, PlacementTarget = Window.GetWindow(source), Placement = PlacementMode.Relative, IsOpen = true };
				source.CaptureMouse();
			}
			// Handled, so that the grid under the source does not go on selecting rows while they are dragged.
			e.Handled = true;
			// While DropQuery is raised, Status stays DragInProgress in this stub, where Telerik
			// sets DropDestinationQuery.
			var dropPossible = DropQuery(e);
			cue.HorizontalOffset = Options.CurrentDragPoint.X;
			cue.VerticalOffset = Options.CurrentDragPoint.Y;
			if (dropPossible)
				Drop(DragStatus.DropPossible);
		}

		private static void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			if (Options == null)
				return;
			((UIElement)sender).ReleaseMouseCapture();
			cue.IsOpen = false;
			if (DropQuery(e))
				Drop(DragStatus.DropComplete);
			Options = null;
		}

		private static bool DropQuery(MouseEventArgs e)
		{
			var window = Window.GetWindow(Options.Source);
			Options.CurrentDragPoint = e.GetPosition(window);
			Options.Destination = Find<FrameworkElement>(window.InputHitTest(Options.CurrentDragPoint) as DependencyObject, element => (bool)element.GetValue(AllowDropProperty));
			return Options.Destination != null && Query(DropQueryEvent, Options.Destination);
		}

		private static void Drop(DragStatus status)
		{
			Options.Status = status;
			Options.Destination.RaiseEvent(new DragDropEventArgs { RoutedEvent = DropInfoEvent, Options = Options });
		}

		private static bool Query(RoutedEvent routedEvent, UIElement element)
		{
			var args = new DragDropQueryEventArgs { RoutedEvent = routedEvent, Options = Options };
			element.RaiseEvent(args);
			return args.QueryResult == true;
		}
	}
}
