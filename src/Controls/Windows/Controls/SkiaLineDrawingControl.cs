/*
 * Draws one line with SkiaSharp inside a WPF element. Four dependency properties (line type,
 * thickness, colour and dash pattern) are read on each repaint and packed into a
 * LineDrawingParameters object, which OnPaintSurface passes to a LabelAPI drawing context.
 * Changing any of the four properties triggers a redraw.
 */
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;
using SkiaSharp.Views.Desktop;
using SkiaSharp.Views.WPF;
using System.Windows;
using System.Windows.Media;

namespace DYMO.Controls.Windows.Controls
{
    public class SkiaLineDrawingControl : SKElement
    {
        /// <summary>
        /// The default is the 3D line type. AffectsRender makes WPF invalidate the visual, so
        /// OnPaintSurface runs again when this value changes.
        /// </summary>
        public static readonly DependencyProperty LineTypeProperty =
            DependencyProperty.Register(nameof(LineType),
                typeof(ELineType),
                typeof(SkiaLineDrawingControl),
                new FrameworkPropertyMetadata(
                    ELineType.elet3D,
                    FrameworkPropertyMetadataOptions.AffectsRender));

        public ELineType LineType
        {
            get { return (ELineType)GetValue(LineTypeProperty); }
            set { SetValue(LineTypeProperty, value); }
        }

        /// <summary>
        /// Thickness sets both the stroke width and the desired height, so it is flagged
        /// AffectsMeasure as well as AffectsRender.
        /// </summary>
        public static readonly DependencyProperty LineThicknessProperty =
            DependencyProperty.Register(nameof(LineThickness),
                typeof(float),
                typeof(SkiaLineDrawingControl),
                new FrameworkPropertyMetadata(
                    2f,
                    FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure));

        public float LineThickness
        {
            get { return (float)GetValue(LineThicknessProperty); }
            set { SetValue(LineThicknessProperty, value); }
        }

        public static readonly DependencyProperty LineColorProperty =
            DependencyProperty.Register(nameof(LineColor),
                typeof(Color),
                typeof(SkiaLineDrawingControl),
                new FrameworkPropertyMetadata(
                    Colors.Black,
                    FrameworkPropertyMetadataOptions.AffectsRender));

        public Color LineColor
        {
            get { return (Color)GetValue(LineColorProperty); }
            set { SetValue(LineColorProperty, value); }
        }

        public static readonly DependencyProperty DashPatternProperty =
            DependencyProperty.Register(nameof(DashPattern),
                typeof(EDashPattern),
                typeof(SkiaLineDrawingControl),
                new FrameworkPropertyMetadata(
                    EDashPattern.edpSolid,
                    FrameworkPropertyMetadataOptions.AffectsRender));


        public EDashPattern DashPattern
        {
            get { return (EDashPattern)GetValue(DashPatternProperty); }
            set { SetValue(DashPatternProperty, value); }
        }

        public SkiaLineDrawingControl()
        {
            // The 1-unit minimums keep the element from collapsing to zero size. With
            // IgnorePixelScaling off, the Skia surface is sized in device pixels.
            MinWidth = 1d;
            MinHeight = 1d;
            IgnorePixelScaling = false;
            SnapsToDevicePixels = true;
        }

        /// <summary>
        /// A new Resolution is built on every access, so the drawing context and the size
        /// calculation each get their own instance.
        /// </summary>
        protected IResolution Resolution
        {
            get { return new Resolution(); }
        }

        protected override void OnPaintSurface(SKPaintSurfaceEventArgs e)
        {
            base.OnPaintSurface(e);

            // Clear wipes the surface to transparent before every paint. Save and the matching
            // Restore bracket the drawing, so canvas state changed by the context does not
            // persist.
            e.Surface.Canvas.Clear();
            e.Surface.Canvas.Save();

            IDrawingContext context = DrawingContextFactory.CreateDrawingContext(e.Surface.Canvas, Resolution, true, false);

            // Converts the arranged size into the context's units. For example, 100 by 2 units
            // with a Scale of 2 becomes 200 by 4.
            DYMOSize realSize = new DYMOSize((float)ActualWidth * Resolution.Scale, (float)ActualHeight * Resolution.Scale);

            // WPF colour channels are bytes, so dividing by 255 maps them to the range 0 to 1; R =
            // 128 becomes about 0.502. They are passed in alpha, red, green, blue order.
            DYMOSolidColorBrush lineBrush = new DYMOSolidColorBrush(
                new DYMOColor(LineColor.A / 255f, LineColor.R / 255f, LineColor.G / 255f, LineColor.B / 255f));


            context.DrawLine(new LineDrawingParameters(LineType, lineBrush, LineThickness, realSize, DashPattern));

            e.Surface.Canvas.Restore();
        }

        protected override Size MeasureOverride(Size constraint)
        {
            // With an unbounded width, the width from the last layout pass is reused (0 before the
            // first arrange). Otherwise all the offered width is requested, and the height is just
            // the thickness.
            var width = double.IsPositiveInfinity(constraint.Width) == true ? ActualWidth : constraint.Width;
            var height = LineThickness;

            return new Size(width, height);
        }
    }
}
