// Stand-in for the label renderer's drawing context (a renderer is not rebuilt here): own code on
// SkiaSharp holding what the Skia controls call. It draws lines and shapes on a canvas whose unit is
// the device pixel; thicknesses are given in device-independent units and scaled by the resolution.
using System;
using DYMO.LabelAPI.Interfaces;
using SkiaSharp;

namespace DYMO.LabelAPI.Interfaces
{
	/// <summary>
	/// Draws label lines and shapes, each from (0, 0) over the size it is given.
	/// </summary>
	public interface IDrawingContext
	{
		/// <summary>
		/// A solid or dashed line through the middle of the size, along its longer side.
		/// </summary>
		void DrawLine(LineDrawingParameters parameters);

		/// <summary>
		/// The shape filling the size: its fill, then its outline inside the size.
		/// </summary>
		void DrawShape(ShapeDrawingParameters parameters);
	}
}

namespace DYMO.LabelAPI
{
	public class LineDrawingParameters
	{
		public LineDrawingParameters(ELineType lineType, DYMOSolidColorBrush lineBrush, float thickness, DYMOSize size, EDashPattern dashPattern)
		{
			LineType = lineType;
			LineBrush = lineBrush;
			Thickness = thickness;
			Size = size;
			DashPattern = dashPattern;
		}

		/// <summary>
		/// Kept for the callers; every line type is drawn as a plain line.
		/// </summary>
		public ELineType LineType { get; }

		public DYMOSolidColorBrush LineBrush { get; }

		/// <summary>
		/// In device-independent units.
		/// </summary>
		public float Thickness { get; }

		/// <summary>
		/// In device pixels.
		/// </summary>
		public DYMOSize Size { get; }

		public EDashPattern DashPattern { get; }
	}

	public class ShapeDrawingParameters
	{
		public ShapeDrawingParameters(EShapeType shapeType, DYMOBrush fillBrush, DYMOSolidColorBrush lineBrush, float thickness, DYMOSize size, EDashPattern dashPattern)
		{
			ShapeType = shapeType;
			FillBrush = fillBrush;
			LineBrush = lineBrush;
			Thickness = thickness;
			Size = size;
			DashPattern = dashPattern;
		}

		public EShapeType ShapeType { get; }

		public DYMOBrush FillBrush { get; }

		public DYMOSolidColorBrush LineBrush { get; }

		/// <summary>
		/// In device-independent units.
		/// </summary>
		public float Thickness { get; }

		/// <summary>
		/// In device pixels.
		/// </summary>
		public DYMOSize Size { get; }

		public EDashPattern DashPattern { get; }
	}

	public static class DrawingContextFactory
	{
		/// <summary>
		/// A context drawing on the canvas at the resolution. A context for the screen smooths its
		/// edges (anti-aliasing); one only for printing draws hard pixel edges, as a printer does.
		/// </summary>
		public static IDrawingContext CreateDrawingContext(SKCanvas canvas, IResolution resolution, bool forPrinting, bool forScreenVisualization)
		{
			return new SkiaDrawingContext(canvas, resolution, forScreenVisualization || !forPrinting);
		}
	}

	internal class SkiaDrawingContext : IDrawingContext
	{
		public SkiaDrawingContext(SKCanvas canvas, IResolution resolution, bool antialias)
		{
			Canvas = canvas;
			Resolution = resolution;
			Antialias = antialias;
		}

		public SKCanvas Canvas { get; }

		public IResolution Resolution { get; }

		public bool Antialias { get; }

		public void DrawLine(LineDrawingParameters parameters)
		{
			DYMOSize size = parameters.Size;
			using (SKPaint paint = Stroke(parameters.LineBrush, parameters.Thickness, parameters.DashPattern))
			{
				if (size.Width >= size.Height)
				{
					Canvas.DrawLine(0, size.Height / 2, size.Width, size.Height / 2, paint);
				}
				else
				{
					Canvas.DrawLine(size.Width / 2, 0, size.Width / 2, size.Height, paint);
				}
			}
		}

		public void DrawShape(ShapeDrawingParameters parameters)
		{
			using (SKPaint stroke = Stroke(parameters.LineBrush, parameters.Thickness, parameters.DashPattern))
			using (var path = new SKPath())
			{
				// Inset by half the stroke, so the whole outline lies inside the size.
				float inset = stroke.StrokeWidth / 2;
				var rect = new SKRect(inset, inset, parameters.Size.Width - inset, parameters.Size.Height - inset);
				switch (parameters.ShapeType)
				{
					case EShapeType.estEllipse:
						path.AddOval(rect);
						break;
					case EShapeType.estRoundRectangle:
						float radius = Math.Min(rect.Width, rect.Height) / 6;
						path.AddRoundRect(rect, radius, radius);
						break;
					default:
						path.AddRect(rect);
						break;
				}

				var fill = parameters.FillBrush as DYMOSolidColorBrush;
				if (fill != null)
				{
					using (var paint = new SKPaint { Style = SKPaintStyle.Fill, Color = ToSKColor(fill.Color), IsAntialias = Antialias })
					{
						Canvas.DrawPath(path, paint);
					}
				}
				Canvas.DrawPath(path, stroke);
			}
		}

		internal static SKColor ToSKColor(DYMOColor color)
		{
			return new SKColor((byte)(color.R * 255), (byte)(color.G * 255), (byte)(color.B * 255), (byte)(color.A * 255));
		}

		private SKPaint Stroke(DYMOSolidColorBrush brush, float thickness, EDashPattern dashPattern)
		{
			float width = thickness * Resolution.Scale;
			var paint = new SKPaint
			{
				Style = SKPaintStyle.Stroke,
				StrokeWidth = width,
				Color = ToSKColor(brush.Color),
				IsAntialias = Antialias
			};
			if (dashPattern != EDashPattern.edpSolid)
			{
				paint.PathEffect = SKPathEffect.CreateDash(new[] { 3 * width, 2 * width }, 0);
			}
			return paint;
		}
	}
}
