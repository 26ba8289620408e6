/*
 * Draws an ILabel onto a SkiaSharp WPF surface and sizes itself to the label. Setting Label moves
 * the LabelChanged subscription to the new label, and each such event invalidates render and
 * measure. Painting scales the canvas by ScaleFactor, wraps it in a drawing context and hands the
 * label to a renderer. Measuring and arranging both report the label's pixel size times
 * ScaleFactor divided by the resolution's scale, and measuring also queues a barcode resolution
 * hint on the dispatcher. ShowShadow and CenterShadow choose the drop-shadow Effect.
 */
using DYMO.LabelAPI.Interfaces;
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Controls;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Windows;
using DYMO.CrossPlatform.Services;
using System.Windows.Markup;
using System.Windows.Threading;

namespace DYMO.Controls.Windows.Controls
{
    public class SkiaLabelViewerControl : SkiaSharp.Views.WPF.SKElement
    {
        #region Properties

        public static readonly DependencyProperty LabelProperty = DependencyProperty.Register("Label", typeof(ILabel<ILayoutManager>), typeof(SkiaLabelViewerControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure, OnLabelChanged));

        public ILabel<ILayoutManager> Label
        {
            get { return GetValue(LabelProperty) as ILabel<ILayoutManager>; }
            set { SetValue(LabelProperty, value); }
        }

        private static void OnLabelChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var lvc = obj as SkiaLabelViewerControl;

            // The label that is replaced no longer repaints this control.
            if (args.OldValue is ILabel<ILayoutManager> oldLabel)
                oldLabel.LabelChanged -= lvc.Label_LabelChanged;
            // This subscription keeps the control in step with edits made inside the label. A null
            // new value leaves the control unsubscribed, and its size then measures as zero.
            if (args.NewValue is ILabel<ILayoutManager> label)
            {
                lvc.LabelRenderer.Label = label;
                label.LabelChanged += lvc.Label_LabelChanged;
            }
        }

        private void Label_LabelChanged(object sender, LabelChangedEventArgs e)
        {
            Refresh();
        }

        public static readonly DependencyProperty ScaleFactorProperty = DependencyProperty.Register("ScaleFactor", typeof(double), typeof(SkiaLabelViewerControl), new FrameworkPropertyMetadata(1d, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure, OnScaleFactorChanged));

        public double ScaleFactor
        {
            get { return (double)GetValue(ScaleFactorProperty); }
            set { SetValue(ScaleFactorProperty, value); }
        }

        private static void OnScaleFactorChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var slvc = obj as SkiaLabelViewerControl;
            // Dropping the cached RenderInfo makes the next paint build a fresh one through the
            // lazy getter.
            slvc.RenderInfo = null;

            slvc.InvalidateVisual();
            slvc.InvalidateMeasure();
        }

        public static readonly DependencyProperty ShowShadowProperty = DependencyProperty.Register("ShowShadow", typeof(bool), typeof(SkiaLabelViewerControl), new FrameworkPropertyMetadata(true, OnShowShadowChanged));

        public bool ShowShadow
        {
            get { return (bool)GetValue(ShowShadowProperty); }
            set { SetValue(ShowShadowProperty, value); }
        }

        private static void OnShowShadowChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var sk = obj as SkiaLabelViewerControl;
            sk.UpdateShadow();
        }

        public static readonly DependencyProperty CenterShadowProperty = DependencyProperty.Register("CenterShadow", typeof(bool), typeof(SkiaLabelViewerControl), new FrameworkPropertyMetadata(false, OnCenterShadowChanged));

        public bool CenterShadow
        {
            get { return (bool)GetValue(CenterShadowProperty); }
            set { SetValue(CenterShadowProperty, value); }
        }

        private static void OnCenterShadowChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var sk = obj as SkiaLabelViewerControl;
            sk.UpdateShadow();
        }

        #endregion Properties

        #region Constructor
        public SkiaLabelViewerControl() : base()
        {
            IgnorePixelScaling = false;
            SnapsToDevicePixels = true;

            // Property callbacks do not run for default values, so the default shadow (ShowShadow
            // true, CenterShadow false) has to be applied here.
            UpdateShadow();
        }
        #endregion

        #region Methods

        #region Helpers

        /// <summary>
        /// Builds a new renderer, with a new Resolution, on every access and assigns the current
        /// Label to it. Nothing is cached between paint, measure and size queries.
        /// </summary>
        protected ILabelRenderer LabelRenderer
        {
            get
            {
                var renderer = LabelFactory.CreateRenderer(Resolution);
                renderer.Label = Label;
                return renderer;
            }
        }

        protected RenderInfo RenderInfo
        {
            get
            {
                // Created lazily on first use and kept until a ScaleFactor change clears it.
                // OnPaintSurface replaces its DrawingContext before each render.
                return _renderInfo ?? (_renderInfo = new RenderInfo(null, true, false));
            }

            set
            {
                _renderInfo = value;
            }
        }

        private RenderInfo _renderInfo;

        protected IResolution Resolution
        {
            get
            {
                return new DYMO.LabelAPI.Resolution();
            }
        }

        #endregion Helpers

        #region Overrides

        protected override void OnPaintSurface(SkiaSharp.Views.Desktop.SKPaintSurfaceEventArgs e)
        {
            base.OnPaintSurface(e);

            // Clear, then Save and Restore around the scale, so the transform does not stay on the
            // canvas after this paint.
            e.Surface.Canvas.Clear();
            e.Surface.Canvas.Save();

            e.Surface.Canvas.Scale((float)ScaleFactor);

            RenderInfo.DrawingContext = DrawingContextFactory.CreateDrawingContext(e.Surface.Canvas, Resolution, forPrinting: true, forScreenVisualization: true);

            LabelRenderer.Render(Label, RenderInfo);

            e.Surface.Canvas.Restore();
        }

        protected Size GetLabelSize()
        {
            Size labelSize;
            if (Label == null)
            {
                labelSize = new Size();
            }
            else
            {
                labelSize = LabelRenderer.LabelSizeInPixels.Size();
            }
            return labelSize;
        }

        protected override Size MeasureOverride(Size constraint)
        {
            // Queued at Normal priority, so the hint update runs after this measure pass returns.
            // Label is read again at that point in case it has been cleared.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                var label = Label;
                if (label == null)
                    return;
                BarcodeHelper.UpdateResolutionHint(label);
            }), DispatcherPriority.Normal);
            var scale = new Resolution().Scale;
            var labelSize = GetLabelSize();
            // For example, a 600×300 pixel label at ScaleFactor 1.5 with a Resolution scale of 3
            // measures 300×150.
            return new Size(labelSize.Width * ScaleFactor / scale, labelSize.Height * ScaleFactor / scale);
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            // Ignores arrangeBounds and claims the same size that measuring computed, so the
            // control never stretches to fill its slot.
            var scale = new Resolution().Scale;
            var labelSize = GetLabelSize();
            return new Size(labelSize.Width * ScaleFactor / scale, labelSize.Height * ScaleFactor / scale);
        }

        #endregion Overrides

        #endregion Methods

        #region Private methods

        private void UpdateShadow()
        {
            // Clearing first means that turning ShowShadow off leaves no effect at all.
            Effect = null;

            if (ShowShadow)
            {
                if (CenterShadow)
                {
                    // A depth of 0 spreads the blur evenly around the label, so Direction has no
                    // visible effect here.
                    Effect = new DropShadowEffect
                    {
                        Direction = 315,
                        ShadowDepth = 0,
                        Color = Color.FromRgb(204, 204, 204)
                    };
                }
                else
                {
                    // A depth of 3 at 315 degrees offsets the shadow toward the lower right.
                    Effect = new DropShadowEffect
                    {
                        Direction = 315,
                        ShadowDepth = 3,
                        Color = Color.FromRgb(204, 204, 204)
                    };
                }
            }
        }

        /// <summary>
        /// Serves the LabelChanged events, which the Label property metadata does not see, so
        /// render and measure are invalidated by hand.
        /// </summary>
        private void Refresh()
        {
            InvalidateVisual();
            InvalidateMeasure();
        }
        #endregion
    }
}
