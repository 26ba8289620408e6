/*
 * A user control that exposes a list of mapping strings and two brushes as bindable properties. It
 * acts as a GongSolutions drag-and-drop target that refuses every drag: DragOver allows no
 * effects, and the other drop callbacks do nothing.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using GongSolutions.Wpf.DragDrop;


namespace DYMO.Application.Windows.Controls {
    /// <summary>
    /// Interaction logic for DataMappingControl.xaml
    /// </summary>
    public partial class DataMappingControl : UserControl, IDropTarget {
        /// <summary>
        /// MappingItems defaults to null; ItemBackground and SelectedItemBackground default to gray
        /// and black.
        /// </summary>
        public static readonly DependencyProperty MappingItemsProperty = DependencyProperty.Register("MappingItems", typeof(IEnumerable<string>), typeof(DataMappingControl), new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty ItemBackgroundProperty = DependencyProperty.Register("ItemBackground", typeof(Brush), typeof(DataMappingControl), new FrameworkPropertyMetadata(Brushes.Gray));
        public static readonly DependencyProperty SelectedItemBackgroundProperty = DependencyProperty.Register("SelectedItemBackground", typeof(Brush), typeof(DataMappingControl), new FrameworkPropertyMetadata(Brushes.Black));

        public IEnumerable<string> MappingItems {
            get { return (IEnumerable<string>)GetValue(MappingItemsProperty); }
            set { SetValue(MappingItemsProperty, value); }
        }

        public Brush ItemBackground {
            get { return (Brush)GetValue(ItemBackgroundProperty); }
            set { SetValue(ItemBackgroundProperty, value); }
        }

        public Brush SelectedItemBackground {
            get { return (Brush)GetValue(SelectedItemBackgroundProperty); }
            set { SetValue(SelectedItemBackgroundProperty, value); }
        }

        public DataMappingControl() {
            InitializeComponent();
        }

        #region IDropTarget

        /// <summary>
        /// Setting Effects to None marks any position here as an invalid drop for all data,
        /// including this control's own items.
        /// </summary>
        void IDropTarget.DragOver(IDropInfo dropInfo) {
            //don't allow dragging over this control - also don't allow dragging items in this control
            dropInfo.Effects = DragDropEffects.None;
        }

        /// <summary>
        /// Left empty, like DragEnter and DragLeave below: the interface requires these members,
        /// but no drop is accepted here.
        /// </summary>
        void IDropTarget.Drop(IDropInfo dropInfo) {
        }

        void IDropTarget.DragEnter(IDropInfo dropInfo) {
        }

        void IDropTarget.DragLeave(IDropInfo dropInfo) {
        }

        #endregion
    }
}
