/*
 * Draws the outline of a shape with SkiaSharp inside a WPF element. The shape type, thickness,
 * colour and dash pattern are dependency properties that are read on each repaint. They are
 * combined into a ShapeDrawingParameters object with a transparent fill, and OnPaintSurface hands
 * that object to a LabelAPI drawing context. Thickness also drives the desired height, so changing
 * it re-measures the element.
 */
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;
using SkiaSharp.Views.Desktop;
using SkiaSharp.Views.WPF;
using System.Windows;
using System.Windows.Media;

namespace DYMO.Controls.Windows.Controls
{
    public class SkiaShapeDrawingControl : SKElement
    {
        /// <summary>
        /// Thickness sets both the stroke width and the desired height, so it is flagged
        /// AffectsMeasure as well as AffectsRender.
        /// </summary>
        public static readonly DependencyProperty LineThicknessProperty =
            DependencyProperty.Register(nameof(LineThickness),
                typeof(float),
                typeof(SkiaShapeDrawingControl),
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
                typeof(SkiaShapeDrawingControl),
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
                typeof(SkiaShapeDrawingControl),
                new FrameworkPropertyMetadata(
                    EDashPattern.edpSolid,
                    FrameworkPropertyMetadataOptions.AffectsRender));


        public EDashPattern DashPattern
        {
            get { return (EDashPattern)GetValue(DashPatternProperty); }
            set { SetValue(DashPatternProperty, value); }
        }

        public SkiaShapeDrawingControl()
        {
            // The 1-unit minimums keep the element from collapsing to zero size. With
            // IgnorePixelScaling off, the Skia surface is sized in device pixels.
            MinWidth = 1d;
            MinHeight = 1d;
            IgnorePixelScaling = false;
            SnapsToDevicePixels = true;
        }

        /// <summary>
        /// The default is a rounded rectangle. AffectsRender makes WPF repaint when the shape type
        /// changes, but layout is not re-measured.
        /// </summary>
        public static readonly DependencyProperty ShapeTypeProperty =
            DependencyProperty.Register(nameof(ShapeType),
                typeof(EShapeType),
                typeof(SkiaShapeDrawingControl),
                new FrameworkPropertyMetadata(
                    EShapeType.estRoundRectangle,
                    FrameworkPropertyMetadataOptions.AffectsRender));

        public EShapeType ShapeType
        {
            get { return (EShapeType)GetValue(ShapeTypeProperty); }
            set { SetValue(ShapeTypeProperty, value); }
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

            // Converts the arranged size into the context's units. For example, 80 by 40 units
            // with a Scale of 2 becomes 160 by 80.
            DYMOSize realSize = new DYMOSize((float)ActualWidth * Resolution.Scale, (float)ActualHeight * Resolution.Scale);

            // WPF colour channels are bytes, so dividing by 255 maps them to the range 0 to 1; A =
            // 255 becomes 1.0. They are passed in alpha, red, green, blue order.
            DYMOSolidColorBrush lineBrush = new DYMOSolidColorBrush(
                new DYMOColor( LineColor.A / 255f, LineColor.R / 255f,LineColor.G / 255f, LineColor.B / 255f));

            // The fill brush is Transparent, so only the outline drawn with lineBrush is visible
            // inside the shape.
            ShapeDrawingParameters param = new ShapeDrawingParameters(ShapeType, DYMO.LabelAPI.Brushes.Transparent, lineBrush, LineThickness, realSize, DashPattern);
            
            context.DrawShape(param);

            e.Surface.Canvas.Restore();
        }

        protected override Size MeasureOverride(Size constraint)
        {
            // The desired height equals the thickness. The shape's drawn height therefore comes
            // from the height the parent arranges, since OnPaintSurface scales ActualHeight.
            var width = double.IsPositiveInfinity(constraint.Width) == true ? ActualWidth : constraint.Width;
            var height = LineThickness;

            return new Size(width, height);
        }
    }
}
