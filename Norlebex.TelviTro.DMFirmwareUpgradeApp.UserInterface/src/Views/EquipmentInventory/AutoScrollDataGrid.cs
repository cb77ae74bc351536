/*
 * A DataGrid that keeps a newly selected row scrolled into view and focused. It keeps its Columns
 * in step with a bindable ObservableCollection of columns. Whenever a cell edit ends, it commits
 * the whole row. Assigning BindableColumns copies the columns in and subscribes to the
 * collection's changes. The selection handler and the edit-ending override both scroll and move
 * focus, so the current row stays visible after selecting or editing.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;

#pragma warning disable 1591
namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.EquipmentInventory
{
    public class AutoScrollDataGrid : DataGrid
    {
        /// <summary>
        /// Defaults to null. The callback runs whenever a different collection is assigned and
        /// rebuilds Columns from it.
        /// </summary>
        public static readonly DependencyProperty BindableColumnsProperty =
            DependencyProperty.Register("BindableColumns", typeof(ObservableCollection<DataGridColumn>), typeof(AutoScrollDataGrid), new UIPropertyMetadata(null, BindableColumnsPropertyChanged));

        /// <summary>
        /// True only during the nested CommitEdit in OnCellEditEnding, so that a re-entrant
        /// edit-ending raised by that commit does not start another commit.
        /// </summary>
        private bool _isManualEditCommit;

        public AutoScrollDataGrid()
        {
            SelectionChanged += (sender, e) =>
                                {
                                    // Only a change that adds exactly one item reacts; pure
                                    // deselections (zero added) and multi-item changes are
                                    // ignored.
                                    if (e.AddedItems.Count == 1)
                                    {
                                        ScrollIntoView(e.AddedItems[0]);
                                        // The row container exists only for a realized row, which
                                        // is why the item is scrolled into view first. If
                                        // ContainerFromItem still returns null, only the grid
                                        // itself gets focus.
                                        DataGridRow doRow = ItemContainerGenerator.ContainerFromItem(e.AddedItems[0]) as DataGridRow;
                                        if (doRow != null)
                                        {
                                            doRow.Focus();
                                        }

                                        Focus();
                                        ScrollIntoView(e.AddedItems[0]);
                                    }
                                };
        }

        public ObservableCollection<DataGridColumn> BindableColumns
        {
            get { return (ObservableCollection<DataGridColumn>)GetValue(BindableColumnsProperty); }
            set { SetValue(BindableColumnsProperty, value); }
        }

        private static void BindableColumnsPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            DataGrid dataGrid = (DataGrid)source;
            ObservableCollection<DataGridColumn> dataGridColumns = (ObservableCollection<DataGridColumn>)e.NewValue;

            // Columns are cleared before the null check, so assigning null leaves the grid with no
            // columns.
            dataGrid.Columns.Clear();

            if (dataGridColumns == null)
            {
                return;
            }

            foreach (DataGridColumn item in dataGridColumns)
            {
                dataGrid.Columns.Add(item);
            }

            // Mirrors each collection action onto Columns. For example, moving the source column
            // at index 0 to index 2 performs the same Move on Columns, which relies on both lists
            // being in the same order.
            dataGridColumns.CollectionChanged += (sender, args) =>
            {
                if (args.Action == NotifyCollectionChangedAction.Reset)
                {
                    dataGrid.Columns.Clear();

                    foreach (DataGridColumn column in dataGridColumns)
                    {
                        dataGrid.Columns.Add(column);
                    }
                }
                else if (args.Action == NotifyCollectionChangedAction.Add)
                {
                    foreach (DataGridColumn column in args.NewItems)
                    {
                        dataGrid.Columns.Add(column);
                    }
                }
                else if (args.Action == NotifyCollectionChangedAction.Move)
                {
                    dataGrid.Columns.Move(args.OldStartingIndex, args.NewStartingIndex);
                }
                else if (args.Action == NotifyCollectionChangedAction.Remove)
                {
                    foreach (DataGridColumn column in args.OldItems)
                    {
                        dataGrid.Columns.Remove(column);
                    }
                }
                else if (args.Action == NotifyCollectionChangedAction.Replace)
                {
                    // Only the first replaced item is applied, at NewStartingIndex; a multi-item
                    // Replace updates one column.
                    dataGrid.Columns[args.NewStartingIndex] = args.NewItems[0] as DataGridColumn;
                }
            };
        }

        protected override void OnCellEditEnding(DataGridCellEditEndingEventArgs e)
        {
            // The base handler runs first, so the usual edit-ending processing happens before the
            // row commit.
            base.OnCellEditEnding(e);

            if (_isManualEditCommit == false)
            {
                _isManualEditCommit = true;
                // Commits the whole row, with exit-editing true, each time any cell edit ends. The
                // flag set around the call keeps a nested edit-ending from committing again.
                CommitEdit(DataGridEditingUnit.Row, true);
                _isManualEditCommit = false;
            }

            // When there is a current item, it is scrolled back into view and the edited row is
            // re-selected and focused, then focus returns to the grid.
            if (CurrentItem != null)
            {
                ScrollIntoView(CurrentItem);
                e.Row.IsSelected = true;
                e.Row.Focus();
                Focus();
            }
        }
    }
}
