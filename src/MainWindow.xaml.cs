/*
 * Lets the user drag selected rows from one grid and drop them into another. The source grid gets
 * ten sample records through the window's DataContext, and the destination grid gets its own
 * observable collection. As rows load, source rows are enabled for dragging and destination rows
 * for dropping, and each gets drag or drop handlers. On a drag query the source selection becomes
 * the payload and is shown in a drag cue. The drop handlers accept only when the pointer is over a
 * destination row, and on completion they insert the payload into the destination collection at
 * that row's index.
 */
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.DragDrop;
using Telerik.Windows.Controls.GridView;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace WPF.DragBetweenGrids
{
	public partial class MainWindow : Window
	{
		public MainWindow()
		{
			InitializeComponent();

			// Each record gets three details whose text does not depend on c, so record 3 is
			// "Name3" with "Some desc1" to "Some desc3".
			this.DataContext = Enumerable.Range(0, 10).Select(c => new SampleClass() { ID = c, Name = "Name" + c, Details = new List<SampleDetails>() { new SampleDetails() { Description = "Some desc" + 1 }, new SampleDetails() { Description = "Some desc" + 2 }, new SampleDetails() { Description = "Some desc" + 3 } } }).ToList();
			// This must stay an IList so OnDropInfo can insert into it, and it is observable so
			// the grid shows those inserts.
			this.DestinationGrid.ItemsSource = new ObservableCollection<SampleClass>(Enumerable.Range(0, 10).Select(c => new SampleClass() { ID = c, Name = "Destination Name" + c }));
		}

		private void SourceGrid_RowLoaded(object sender, RowLoadedEventArgs e)
		{
			// Only data rows may start a drag, but the query and info handlers are attached to
			// every loaded row.
			// A recycled row loads again, so its handlers are removed before they are added.
			if (e.Row as GridViewRow != null)
				RadDragAndDropManager.SetAllowDrag(e.Row, true);

			RadDragAndDropManager.RemoveDragQueryHandler(e.Row, OnDragQuery);
			RadDragAndDropManager.AddDragQueryHandler(e.Row, OnDragQuery);
			RadDragAndDropManager.RemoveDragInfoHandler(e.Row, OnDragInfo);
			RadDragAndDropManager.AddDragInfoHandler(e.Row, OnDragInfo);
		}

		private void OnDragQuery(object sender, DragDropQueryEventArgs args)
		{
			var gridRow = args.Options.Source as GridViewRow;

			if (gridRow != null)
			{
				// Any row may start a drag.
				args.QueryResult = true;

				if (args.Options.Status == DragStatus.DragQuery)
				{
					// The payload is the source grid's selection, not just the row under the
					// pointer.
					args.Options.Payload = SourceGrid.SelectedItems;

					DataTemplate detailsDataTemplate = Resources["DetailsDragCue"] as DataTemplate;
					var dragCue = new ContentPresenter();
					dragCue.ContentTemplate = detailsDataTemplate;
					args.Options.DragCue = dragCue;
					// The cue's content template binds to the payload.
					dragCue.DataContext = args.Options.Payload;
				}
			}
		}
		private void OnDragInfo(object sender, DragDropEventArgs args)
		{
			var sourceItem = args.Options.Source as GridViewRow;

			if (sourceItem != null)
			{
			}
		}

		private void DestinationGrid_RowLoaded(object sender, RowLoadedEventArgs e)
		{
			if (e.Row as GridViewRow != null)
			{
				RadDragAndDropManager.SetAllowDrop(e.Row, true);
				RadDragAndDropManager.RemoveDropQueryHandler(e.Row, OnDropQuery);
				RadDragAndDropManager.AddDropQueryHandler(e.Row, OnDropQuery);
				RadDragAndDropManager.RemoveDropInfoHandler(e.Row, OnDropInfo);
				RadDragAndDropManager.AddDropInfoHandler(e.Row, OnDropInfo);
			}
		}

		private void OnDropQuery(object sender, DragDropQueryEventArgs args)
		{
			var sourceItem = args.Options.Source as GridViewRow;
			if (sourceItem != null)
			{
				// A drop is accepted only over a row, not over empty grid space or headers.
				args.QueryResult = args.Options.Destination is GridViewRow;
			}

		}
		private void OnDropInfo(object sender, DragDropEventArgs args)
		{
			var sourceItem = args.Options.Source as GridViewRow;
			if (sourceItem != null)
			{
				// This runs on every drop info status, so the label follows the pointer across
				// cells.
				var cellElement = args.GetElement<GridViewCell>(args.Options.CurrentDragPoint);
				if (cellElement != null)
				{
					DropCellText.Text = "Dropping over " + cellElement.Value;
				}

				GridViewRow destinationRow = args.Options.Destination as GridViewRow;
				if (args.Options.Status == DragStatus.DropComplete && destinationRow != null)
				{
					// This is -1 when the row is not a container of this grid, and the insert is
					// then skipped.
					var dropDestinationIndex = this.DestinationGrid.ItemContainerGenerator.IndexFromContainer(destinationRow);
					var sourceCollection = this.DestinationGrid.ItemsSource as IList;

					if (dropDestinationIndex >= 0 && sourceCollection != null && args.Options.Payload is IEnumerable)
					{
						var items = args.Options.Payload as IEnumerable;
						// Every item goes in at the same index, so the payload ends up reversed:
						// [A, B] dropped on index 2 leaves B at 2 and A at 3.
						foreach (var item in items)
							sourceCollection.Insert(dropDestinationIndex, item);

					}
				}
			}
		}
		private void RadGridView_Loaded(object sender, RoutedEventArgs e)
		{
			((RadGridView)sender).ItemsSource = RadDragAndDropManager.Options.Payload;
		}
	}
}
