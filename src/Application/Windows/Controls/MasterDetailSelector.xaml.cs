/*
 * Drives a master/detail picker around masterList, whose rows are MasterItem objects. When
 * MasterDetailList is replaced, OnItemsSourceChanged picks a starting row.
 * MasterList_SelectionChanged handles the user's picks: a row with a Command runs it and snaps
 * back to the previous row, and any other row is remembered in _lastSelectedItem and
 * _lastSelectedIndex. Both paths write SelectedMasterItem, which binds two-way. The selection
 * handler then updates the no-details panel, and ListViewItem_MouseDoubleClick passes SelectedItem
 * to ItemDoubleClickedCommand.
 */
using DYMO.Application.AllPlatforms.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DYMO.Application.Windows.Controls
{
	public partial class MasterDetailSelector : UserControl
	{			
		public static readonly DependencyProperty MasterTemplateProperty = DependencyProperty.Register(
			"MasterTemplate", typeof(DataTemplate), typeof(MasterDetailSelector), new FrameworkPropertyMetadata(null));

		public DataTemplate MasterTemplate
		{
			get { return (DataTemplate)GetValue(MasterTemplateProperty); }
			set { SetValue(MasterTemplateProperty, value); }
		}

		public static readonly DependencyProperty DetailTemplateProperty = DependencyProperty.Register(
			"DetailTemplate", typeof(DataTemplate), typeof(MasterDetailSelector), new FrameworkPropertyMetadata(null));

		public DataTemplate DetailTemplate
		{
			get { return (DataTemplate)GetValue(DetailTemplateProperty); }
			set { SetValue(DetailTemplateProperty, value); }
		}

		/// <summary>
		/// Changing this list runs OnItemsSourceChanged, which chooses the starting master row;
		/// assigning the same instance again raises no change.
		/// </summary>
		public static readonly DependencyProperty MasterDetailListProperty = DependencyProperty.Register(
			"MasterDetailList", typeof(System.Collections.Generic.IEnumerable<MasterItem>), typeof(MasterDetailSelector), new FrameworkPropertyMetadata(null,OnItemsSourceChanged));

		public System.Collections.Generic.IEnumerable<MasterItem> MasterDetailList
		{
			get { return (System.Collections.Generic.IEnumerable<MasterItem>)GetValue(MasterDetailListProperty); }
			set { SetValue(MasterDetailListProperty, value); }
		}

		/// <summary>
		/// The last picked master row that had no Command; after a Command row runs, this row is
		/// restored as the selection.
		/// </summary>
		private object _lastSelectedItem;
		/// <summary>
		/// Index of that row, 0 until a real pick; read when CacheSelectedMasterItem is true to
		/// restore the row after a list change or an empty selection.
		/// </summary>
		private int _lastSelectedIndex;
		private bool _cacheSelectedMasterItem;
		/// <summary>
		/// Being a plain property and not a dependency property, it can be set in XAML but cannot
		/// be the target of a binding. It is false by default, so resets go to row 0.
		/// </summary>
		public bool CacheSelectedMasterItem {
			get
			{
				return _cacheSelectedMasterItem;
			}
			set
			{
				_cacheSelectedMasterItem = value;
			}
		}

		static void OnItemsSourceChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
			MasterDetailSelector mds = obj as MasterDetailSelector;
			//To avoid crash when Master or Detail list is empty
			if (mds.masterList != null && mds.masterList.Items.Count > 0)
			{

				// Restores the master row remembered from the last real selection;
				// _lastSelectedIndex starts at 0 and is only updated by
				// MasterList_SelectionChanged. A row past the end of the new list is not restored.
				if (mds.CacheSelectedMasterItem && mds._lastSelectedIndex < mds.masterList.Items.Count)
				{
					mds.masterList.SelectedIndex = mds._lastSelectedIndex;
					mds.SelectedMasterItem = mds.masterList.Items[mds._lastSelectedIndex];
				}
				else
				{
					// Otherwise the new list opens on its first category.
					mds.SelectedMasterItem = mds.masterList.Items[0];
					mds.masterList.SelectedIndex = 0;
				}
			}
			
		}
		
		/// <summary>
		/// Gets / sets selected item from DetailList
		/// </summary>
		public object SelectedItem
		{
			get { return GetValue(SelectedItemProperty); }
			set { SetValue(SelectedItemProperty, value); }
		}

		/// <summary>
		/// Binds two-way by default, so a plain binding on it writes the detail selection back to
		/// its source.
		/// </summary>
		public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register(
			"SelectedItem", typeof(object), typeof(MasterDetailSelector), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

		public object SelectedMasterItem
		{
			get { return GetValue(SelectedMasterItemProperty); }
			set { SetValue(SelectedMasterItemProperty, value); }
		}

		/// <summary>
		/// Also two-way by default; the code writes it whenever it forces a master row, so the
		/// bound source follows.
		/// </summary>
		public static readonly DependencyProperty SelectedMasterItemProperty = DependencyProperty.Register(
			"SelectedMasterItem", typeof(object), typeof(MasterDetailSelector), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

		public static readonly DependencyProperty ItemDoubleClickedCommandProperty = DependencyProperty.Register(
			"ItemDoubleClickedCommand", typeof(ICommand), typeof(MasterDetailSelector), new FrameworkPropertyMetadata(null));

		public ICommand ItemDoubleClickedCommand
		{
			get { return (ICommand)GetValue(ItemDoubleClickedCommandProperty); }
			set { SetValue(ItemDoubleClickedCommandProperty, value); }
		}

		/// <summary>
		/// Gets / sets the ItemsPanelTemplate for the Details pane
		/// </summary>
		public ItemsPanelTemplate DetailsPanelTemplate
		{
			get { return (ItemsPanelTemplate)GetValue(DetailsPanelTemplateProperty); }
			set { SetValue(DetailsPanelTemplateProperty, value); }
		}

		public static readonly DependencyProperty DetailsPanelTemplateProperty = DependencyProperty.Register(
		   "DetailsPanelTemplate", typeof(ItemsPanelTemplate), typeof(MasterDetailSelector), new FrameworkPropertyMetadata(null));

		/// <summary>
		/// Gets / sets the ControlTemplate for the items in the Details pane
		/// </summary>
		public ControlTemplate DetailsItemContainerTemplate
		{
			get { return (ControlTemplate)GetValue(DetailsItemContainerTemplateProperty); }
			set { SetValue(DetailsItemContainerTemplateProperty, value); }
		}

		public static readonly DependencyProperty DetailsItemContainerTemplateProperty = DependencyProperty.Register(
		   "DetailsItemContainerTemplate", typeof(ControlTemplate), typeof(MasterDetailSelector), new FrameworkPropertyMetadata(null));

		/// <summary>
		/// Gets / sets content to show when there are no details
		/// </summary>
		public object NoDetailsContent
		{
			get { return GetValue(NoDetailsContentProperty); }
			set { SetValue(NoDetailsContentProperty, value); }
		}

		public static readonly DependencyProperty NoDetailsContentProperty = DependencyProperty.Register(
		   "NoDetailsContent", typeof(object), typeof(MasterDetailSelector), new FrameworkPropertyMetadata(null));
		public MasterDetailSelector()
		{
			InitializeComponent();
			// Needs InitializeComponent first. FindResource throws if the key is missing, and a
			// MasterTemplate set on the element in XAML replaces this default because it is
			// applied after the constructor.
			MasterTemplate = this.FindResource("DefaultMasterTemplate") as DataTemplate;
			// Wire-up event handlers
			masterList.SelectionChanged += MasterList_SelectionChanged;
		}

		/// <summary>
		/// Covers three cases: the selection is cleared or is not a MasterItem, so a row is forced
		/// back; a Command row, which runs as an action; and an ordinary row, which is remembered.
		/// </summary>
		private void MasterList_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Remove event handler so SelectedIndex can be reset to 0 if no valid item is selected
			masterList.SelectionChanged -= MasterList_SelectionChanged;

			MasterItem mItem = masterList.SelectedItem as MasterItem;
			if (mItem == null)
			{
				//reset master index value to 0 if no item is selected
				if (masterList.Items != null && masterList.Items.Count > 0)
				{
					if (CacheSelectedMasterItem)
					{
						// The cached row is used only while it is still in range and enabled, and
						// the cast expects every row to be a MasterItem. Example: a cached index
						// of 4 with 3 rows falls back to row 0.
						if(masterList.Items.Count > _lastSelectedIndex && ((MasterItem)masterList.Items[_lastSelectedIndex]).IsEnabled)
						{
							masterList.SelectedIndex = _lastSelectedIndex;
							SelectedMasterItem = masterList.Items[_lastSelectedIndex];
							_lastSelectedItem = masterList.Items[_lastSelectedIndex];
						}
						else
						{
							SelectedMasterItem = masterList.Items[0];
							masterList.SelectedIndex = 0;
							_lastSelectedItem = masterList.Items[0];
						}						
					}
					else
					{
						masterList.SelectedIndex = 0;
						SelectedMasterItem = masterList.Items[0];
						_lastSelectedItem = masterList.Items[0];
					}
				}
			}
			else
			{
				if (mItem.Command != null)
				{
					// Command rows act as buttons: the command runs with its parameter and the
					// selection returns to _lastSelectedItem, so neither remembered field changes.
					mItem.Command.Execute(mItem.CommandParameter);
					//If user has clicked on some action, preserving previous selection
					masterList.SelectedItem = _lastSelectedItem;
				}
				else
				{
					// Only ordinary rows update the memory that the Command branch and the cached
					// reset read.
					_lastSelectedItem = masterList.SelectedItem;
					_lastSelectedIndex = masterList.SelectedIndex;
				}
			}

			// Runs on every path after the selection has settled, so the panel matches the final
			// row.
			UpdateNoDetailsContent();

			// Re-enable event handler
			masterList.SelectionChanged += MasterList_SelectionChanged;
		}

		private void ListViewItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			// Does nothing without a command, or when CanExecute rejects the current SelectedItem.
			if (ItemDoubleClickedCommand != null && ItemDoubleClickedCommand.CanExecute(SelectedItem))
			{
				ItemDoubleClickedCommand.Execute(SelectedItem);
			}
		}

		private void UpdateNoDetailsContent()
		{
			MasterItem selectedItem = masterList.SelectedItem as MasterItem;
			// The panel shows only for a selected MasterItem whose Items is non-null yet yields
			// nothing. OfType<object> skips null elements, so a list holding only nulls counts as
			// empty. Hidden keeps the panel's layout space.
			if (selectedItem != null && selectedItem.Items != null && System.Linq.Enumerable.Count(System.Linq.Enumerable.OfType<object>(selectedItem.Items)) == 0)
			{
				noDetailsControl.Visibility = Visibility.Visible;
			}
			else
			{
				noDetailsControl.Visibility = Visibility.Hidden;
			}
		}
	}
}
