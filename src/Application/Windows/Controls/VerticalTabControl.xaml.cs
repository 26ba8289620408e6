/*
 * Shows one tab header per ItemsSource item in a panel beside a scrolling content area, with a
 * 60-pixel tab column on the left or right as TabLocation says. Replacing ItemsSource rebuilds the
 * header controls, each built from the control's resource keyed tabTemplate. Clicking a header
 * sets SelectedItem, which binds two-way by default, while Ctrl-clicking clears the selection.
 * Each SelectedItem change sets every header's Tag to whether it holds the selected item, and
 * collapses the content area when nothing is selected.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DYMO.Application.Windows.Controls
{
	/// <summary>
	/// Interaction logic for VerticalTabControl.xaml
	/// </summary>
	public partial class VerticalTabControl : UserControl
	{
		public static readonly DependencyProperty TabLocationProperty = DependencyProperty.Register("TabLocation", typeof(EVerticalTabLocation), typeof(VerticalTabControl), new FrameworkPropertyMetadata(EVerticalTabLocation.Left, OnTabLocationChanged));
		public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(VerticalTabControl), new FrameworkPropertyMetadata(null, OnItemsSourceChanged));
		public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register("SelectedItem", typeof(object), typeof(VerticalTabControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedItemChanged));
		public static readonly DependencyProperty TabHeaderTemplateProperty = DependencyProperty.Register("TabHeaderTemplate", typeof(DataTemplate), typeof(VerticalTabControl), new FrameworkPropertyMetadata(null));
		public static readonly DependencyProperty TabHeaderTemplateSelectorProperty = DependencyProperty.Register("TabHeaderTemplateSelector", typeof(DataTemplateSelector), typeof(VerticalTabControl), new FrameworkPropertyMetadata(null));
		public static readonly DependencyProperty TabContentTemplateProperty = DependencyProperty.Register("TabContentTemplate", typeof(DataTemplate), typeof(VerticalTabControl), new PropertyMetadata(null));
		public static readonly DependencyProperty TabContentTemplateSelectorProperty = DependencyProperty.Register("TabContentTemplateSelector", typeof(DataTemplateSelector), typeof(VerticalTabControl), new FrameworkPropertyMetadata(null));

		public EVerticalTabLocation TabLocation
		{
			get { return (EVerticalTabLocation)GetValue(TabLocationProperty); }
			set { SetValue(TabLocationProperty, value); }
		}
		/// <summary>
		/// Left gives the tabs a fixed 60-pixel column 0 and the content the star-sized column 1;
		/// Right mirrors both widths and columns.
		/// </summary>
		static void OnTabLocationChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
			if (obj is VerticalTabControl)
			{
				var o = obj as VerticalTabControl;
				switch(o.TabLocation)
				{
					case EVerticalTabLocation.Left:
						o.leftColumn.Width = new GridLength(60, GridUnitType.Pixel);
						o.rightColumn.Width = new GridLength(1, GridUnitType.Star);
						Grid.SetColumn(o.tabPanel, 0);
						Grid.SetColumn(o.contentScrollView, 1);
						break;
					case EVerticalTabLocation.Right:
						o.leftColumn.Width = new GridLength(1, GridUnitType.Star);
						o.rightColumn.Width = new GridLength(60, GridUnitType.Pixel);
						Grid.SetColumn(o.tabPanel, 1);
						Grid.SetColumn(o.contentScrollView, 0);
						break;
					default:
						// Only reached for an enum value outside Left and Right, such as an
						// integer cast to the enum.
						throw new ArgumentException("Invalid tab location: " + o.TabLocation);
				}
			}
		}

		public IEnumerable ItemsSource
		{
			get { return (IEnumerable)GetValue(ItemsSourceProperty); }
			set { SetValue(ItemsSourceProperty, value); }
		}
		/// <summary>
		/// Runs only when the ItemsSource reference changes; no collection-change notification is
		/// subscribed here, so items added to the same collection get no header.
		/// </summary>
		static void OnItemsSourceChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
			if (obj is VerticalTabControl)
			{
				var o = obj as VerticalTabControl;
				o.UpdateTabs();
			}
		}

		public object SelectedItem
		{
			get { return GetValue(SelectedItemProperty); }
			set { SetValue(SelectedItemProperty, value); }
		}
		static void OnSelectedItemChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
			if (obj is VerticalTabControl)
			{
				var o = obj as VerticalTabControl;
				o.UpdateSelectedTab();
				// With no selection the content area is collapsed, so only the tab column takes
				// space.
				o.contentScrollView.Visibility = (o.SelectedItem == null ? Visibility.Collapsed : Visibility.Visible);
			}
		}

		public DataTemplate TabHeaderTemplate
		{
			get { return (DataTemplate)GetValue(TabHeaderTemplateProperty); }
			set { SetValue(TabHeaderTemplateProperty, value); }
		}
		public DataTemplateSelector TabHeaderTemplateSelector
		{
			get { return (DataTemplateSelector)GetValue(TabHeaderTemplateSelectorProperty); }
			set { SetValue(TabHeaderTemplateSelectorProperty, value); }
		}

		public DataTemplate TabContentTemplate
		{
			get { return (DataTemplate)GetValue(TabContentTemplateProperty); }
			set { SetValue(TabContentTemplateProperty, value); }
		}
		public DataTemplateSelector TabContentTemplateSelector
		{
			get { return (DataTemplateSelector)GetValue(TabContentTemplateSelectorProperty); }
			set { SetValue(TabContentTemplateSelectorProperty, value); }
		}

		public VerticalTabControl()
		{
			InitializeComponent();
		}

		private void UpdateTabs()
		{
			// Old headers and their click handlers are dropped first, so a null source leaves an
			// empty panel.
			this.tabPanel.Children.Clear();
			if (this.ItemsSource == null)
				return;
			foreach (var item in this.ItemsSource)
			{
				var tab = new ContentControl();
				tab.DataContext = item;
				// Headers use the control's own resource keyed tabTemplate; the lookup yields null
				// when that key is absent.
				tab.ContentTemplate = this.Resources["tabTemplate"] as DataTemplate;
				tab.Content = item;
				this.tabPanel.Children.Add(tab);
				tab.PreviewMouseLeftButtonDown += new MouseButtonEventHandler
				(
					(object sender, MouseButtonEventArgs args) =>
					{
						var element = sender as FrameworkElement;
						// Selecting the clicked item here runs OnSelectedItemChanged and, through
						// the two-way binding, updates the bound source.
						SetValue(SelectedItemProperty, element.DataContext);
						if(Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
						{
							// The captured item is the header's DataContext as set above, so with
							// Ctrl held the click ends with no selection, e.g. Ctrl-clicking tab B
							// after tab A leaves SelectedItem null.
							if(element.DataContext == item)
							{
								SetValue(SelectedItemProperty, null);
							}
						}
						this.UpdateSelectedTab();
					}
				);
			}
		}
		
		private void UpdateSelectedTab()
		{
			// Comparison is by reference, so two headers holding the same object both get Tag
			// true.
			foreach (FrameworkElement element in this.tabPanel.Children)
				element.Tag = (element.DataContext == this.SelectedItem);
		}
	}
}
