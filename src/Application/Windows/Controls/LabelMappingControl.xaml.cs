/*
 * Draws an overlay of MappableObject boxes, one for each data-mappable object on a label, and
 * offers hit tests for drag-and-drop positions. The overlay canvas is cleared and rebuilt whenever
 * Label, ZoomLevel or MappableObjectBorderBrush changes, or when the label reports an object
 * added, removed or moved. Box positions come from each object's inch layout, converted to scaled
 * pixels at a default Resolution and multiplied by ZoomLevel. The control registers itself as its
 * own GongSolutions drop handler, and its public methods translate the same zoomed rectangles into
 * this control's coordinates so that a drop position can be matched to a label object.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI;
using Brushes = System.Windows.Media.Brushes;
using DYMO.Controls.Windows.Controls;
using GongSolutions.Wpf.DragDrop;

namespace DYMO.Application.Windows.Controls
{
    /// <summary>
    /// Interaction logic for LabelMappingControl.xaml
    /// </summary>
    public partial class LabelMappingControl : UserControl, IDropTarget
    {
        #region Dependency Properties

        public static readonly DependencyProperty LabelProperty = DependencyProperty.Register("Label", typeof(ILabel<ILayoutManager>), typeof(LabelMappingControl), new FrameworkPropertyMetadata(null, OnLabelChanged));
        public ILabel<ILayoutManager> Label
        {
            get { return (ILabel<ILayoutManager>)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }
        private static void OnLabelChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            // Detaching from the old label stops it from rebuilding this control's overlay after
            // being replaced; a null new label leaves an empty canvas after the rebuild.
            var mappingCtrl = (obj as LabelMappingControl);
            if (args.OldValue != null)
                (args.OldValue as ILabel<ILayoutManager>).LabelChanged -= mappingCtrl.LabelMappingControl_LabelChanged;

            if (args.NewValue != null)
                (args.NewValue as ILabel<ILayoutManager>).LabelChanged += mappingCtrl.LabelMappingControl_LabelChanged;

            mappingCtrl.UpdateMappableObjects();
        }

        private void LabelMappingControl_LabelChanged(object sender, LabelChangedEventArgs e)
        {
            // Other change kinds are ignored because box count, position and size depend only on
            // which objects exist and on their layouts.
            if (e.Change == ELabelChangeType.ObjectAdded || e.Change == ELabelChangeType.ObjectRemoved || e.Change == ELabelChangeType.ObjectLayoutChanged)
                UpdateMappableObjects();
        }

        public static readonly DependencyProperty CurrentMappableObjectProperty = DependencyProperty.Register("CurrentMappableObject", typeof(ILabelObject), typeof(LabelMappingControl), new FrameworkPropertyMetadata(null));
        public ILabelObject CurrentMappableObject
        {
            get { return (ILabelObject)GetValue(CurrentMappableObjectProperty); }
            set { SetValue(CurrentMappableObjectProperty, value); }
        }

        public static readonly DependencyProperty MappableObjectBorderBrushProperty = DependencyProperty.Register("MappableObjectBorderBrush", typeof(Brush), typeof(LabelMappingControl), new FrameworkPropertyMetadata(Brushes.Black, OnMappableObjectBorderBrushChanged));
        public Brush MappableObjectBorderBrush
        {
            get { return (Brush)GetValue(MappableObjectBorderBrushProperty); }
            set { SetValue(MappableObjectBorderBrushProperty, value); }
        }
        /// <summary>
        /// BorderBrush is copied onto each box when it is created, so a new brush takes effect only
        /// through a full rebuild.
        /// </summary>
        private static void OnMappableObjectBorderBrushChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            (obj as LabelMappingControl).UpdateMappableObjects();
        }

        /// <summary>
        /// Unlike the border brush, this is bound on each box, so changing it needs no rebuild.
        /// </summary>
        public static readonly DependencyProperty MappableObjectHighlightBackgroundProperty = DependencyProperty.Register("MappableObjectHighlightBackground", typeof(Brush), typeof(LabelMappingControl), new FrameworkPropertyMetadata(Brushes.Transparent));
        public Brush MappableObjectHighlightBackground
        {
            get { return (Brush)GetValue(MappableObjectHighlightBackgroundProperty); }
            set { SetValue(MappableObjectHighlightBackgroundProperty, value); }
        }

        public static readonly DependencyProperty ZoomLevelProperty = DependencyProperty.Register("ZoomLevel", typeof(double), typeof(LabelMappingControl), new FrameworkPropertyMetadata(1.0, OnZoomLevelChanged));
        public double ZoomLevel
        {
            get { return (double)GetValue(ZoomLevelProperty); }
            set { SetValue(ZoomLevelProperty, value); }
        }
        /// <summary>
        /// Example: going from ZoomLevel 1.0 to 2.0 doubles every box's X, Y, width and height on
        /// the rebuild.
        /// </summary>
        private static void OnZoomLevelChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            (obj as LabelMappingControl).UpdateMappableObjects();
        }
        #endregion

        public LabelMappingControl()
        {
            InitializeComponent();
            // Registering this control as both drop target and handler routes GongSolutions drag
            // events to the IDropTarget methods below.
            GongSolutions.Wpf.DragDrop.DragDrop.SetIsDropTarget(this, true);
            GongSolutions.Wpf.DragDrop.DragDrop.SetDropHandler(this, this);
        }

        public bool IsDragPointOverLabel(IDropInfo info)
        {
            // The viewer's top-left corner is translated into this control's coordinates so it can
            // be compared with DropPosition.
            var pt = labelViewerControl.TranslatePoint(new Point(0, 0), this);
            var rect = new Rect(pt, new Size(labelViewerControl.ActualWidth, labelViewerControl.ActualHeight));

            return rect.Contains(info.DropPosition);
        }

        public Rect? RectOfDropLabelObject(IDropInfo dropInfo)
        {
            Rect? retValue = null;

            // Returns the first IDataMappable object, in LabelObjects order, whose rectangle
            // contains the drop point. The result is null when the point is outside the viewer or
            // over no such object.
            if (IsDragPointOverLabel(dropInfo))
            {
                foreach (var p in Label.LayoutManager.LabelObjects.Where(p => p is IDataMappable))
                {
                    var rect = GetRectOfLabelObject(p);
                    if (rect.Contains(dropInfo.DropPosition))
                    {
                        retValue = rect;
                        break;
                    }
                }
            }

            return retValue;
        }

        /// <summary>
        /// The object's overlay rectangle (its inch layout in scaled pixels at the default
        /// Resolution, multiplied by ZoomLevel) offset by the viewer's position within this control.
        /// </summary>
        public Rect GetRectOfLabelObject(ILabelObject lo)
        {
            var rect = ZoomedRect(lo);
            // Only the origin is translated; width and height stay as zoomed, which assumes no
            // scaling between the viewer and this control.
            return new Rect(labelViewerControl.TranslatePoint(new Point(rect.X, rect.Y), this), new Size(rect.Size.Width, rect.Size.Height));
        }

        private DYMORect ZoomedRect(ILabelObject lo)
        {
            return WindowsResolutionHelper.ToScaledPixelFromInches(lo.Layout.Rect, new DYMO.LabelAPI.Resolution()) * (float)ZoomLevel;
        }

        private void UpdateMappableObjects()
        {
            // Clearing first makes each call a full replacement, so repeated rebuilds never stack
            // duplicate boxes.
            mappingCanvas.Children.Clear();

            if (Label != null)
            {
                foreach (var lo in Label.LayoutManager.LabelObjects.Where(p => p is IDataMappable))
                {
                    // Pre/post text objects get no box of their own.
                    if (!(lo is IPrePostTextObject))
                    {
                        MappableObject mapObj = null;
                        // The first matching interface decides the box type, so an object that
                        // implements several interfaces gets the earliest one tested. Any other
                        // IDataMappable object throws.
                        if (lo is IAddressObject)
                            mapObj = new AddressMappableObject(lo as IAddressObject);
                        else if (lo is ITextObject)
                            mapObj = new TextMappableObject(lo as ITextObject);
                        else if (lo is IBarcodeObject)
                            mapObj = new BarcodeMappableObject(lo as IBarcodeObject);
                        else if (lo is IQRCodeObject)
                            mapObj = new QRCodeMappableObject(lo as IQRCodeObject);
                        else
                            throw new ArgumentException("Unknown mappable object");

                        // Canvas placement uses the untranslated zoomed rectangle, while
                        // GetRectOfLabelObject adds the viewer's offset for hit testing.
                        var rect = ZoomedRect(lo);

                        Canvas.SetLeft(mapObj, rect.X);
                        Canvas.SetTop(mapObj, rect.Y);
                        mapObj.Width = rect.Size.Width;
                        mapObj.Height = rect.Size.Height;
                        mapObj.BorderBrush = MappableObjectBorderBrush;
                        mapObj.SetBinding(MappableObject.HighlightBackgroundProperty, new Binding("MappableObjectHighlightBackground") { Source = this });

                        mappingCanvas.Children.Add(mapObj);
                    }
                }
            }
        }

        void IDropTarget.DragOver(IDropInfo dropInfo)
        {
            // Marks the drag as not handled by this control; the remaining handlers do nothing.
            dropInfo.NotHandled = true;
        }

        void IDropTarget.Drop(IDropInfo dropInfo)
        {

        }

        void IDropTarget.DragEnter(IDropInfo dropInfo)
        {

        }

        void IDropTarget.DragLeave(IDropInfo dropInfo)
        {

        }
    }
}
