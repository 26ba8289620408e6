// Stand-in for the label renderer (a renderer is not rebuilt here): own code on SkiaSharp holding
// what the label viewer calls. It paints the label white, then each object's outline and its text
// at its layout; a barcode or QR code shows its data as text (no symbology).
using System;
using DYMO.CrossPlatform.Services;
using DYMO.LabelAPI.Interfaces;
using SkiaSharp;

namespace DYMO.LabelAPI.Interfaces
{
	public interface ILabelRenderer
	{
		/// <summary>
		/// The label whose size LabelSizeInPixels gives.
		/// </summary>
		ILabel<ILayoutManager> Label { get; set; }

		/// <summary>
		/// The label's size in device pixels: inches x 96 x Resolution.Scale.
		/// </summary>
		DYMOSize LabelSizeInPixels { get; }

		/// <summary>
		/// Draws the label through renderInfo's drawing context, in device pixels from (0, 0).
		/// </summary>
		void Render(ILabel<ILayoutManager> label, RenderInfo renderInfo);
	}
}

namespace DYMO.LabelAPI
{
	public static class LabelFactory
	{
		public static ILabelRenderer CreateRenderer(IResolution resolution)
		{
			return new SkiaLabelRenderer(resolution);
		}
	}

	/// <summary>
	/// How a label is rendered, and where.
	/// </summary>
	public class RenderInfo
	{
		/// <param name="labelColor">The colour of the label; null for white.</param>
		/// <param name="showObjectOutlines">Draws the outline of each object's layout.</param>
		/// <param name="clipToObjects">Cuts each object's text at the edges of its layout.</param>
		public RenderInfo(DYMOColor labelColor, bool showObjectOutlines, bool clipToObjects)
		{
			LabelColor = labelColor;
			ShowObjectOutlines = showObjectOutlines;
			ClipToObjects = clipToObjects;
		}

		public DYMOColor LabelColor { get; }

		public bool ShowObjectOutlines { get; }

		public bool ClipToObjects { get; }

		/// <summary>
		/// A context from DrawingContextFactory, set before each Render.
		/// </summary>
		public IDrawingContext DrawingContext { get; set; }
	}

	internal class SkiaLabelRenderer : ILabelRenderer
	{
		private static readonly FontInfo DataFont = new FontInfo("Arial", 10, Brushes.Black);
		private static readonly DYMOSolidColorBrush OutlineBrush = new DYMOSolidColorBrush(DYMOColor.LightBlue);

		private readonly IResolution _resolution;

		public SkiaLabelRenderer(IResolution resolution)
		{
			_resolution = resolution;
		}

		public ILabel<ILayoutManager> Label { get; set; }

		public DYMOSize LabelSizeInPixels
		{
			get { return new DYMOSize(Label.Size.Width * PixelsPerInch, Label.Size.Height * PixelsPerInch); }
		}

		private float PixelsPerInch
		{
			get { return 96 * _resolution.Scale; }
		}

		public void Render(ILabel<ILayoutManager> label, RenderInfo renderInfo)
		{
			if (label == null)
			{
				return;
			}
			var context = (SkiaDrawingContext)renderInfo.DrawingContext;
			SKCanvas canvas = context.Canvas;

			SKColor labelColor = renderInfo.LabelColor == null ? SKColors.White : SkiaDrawingContext.ToSKColor(renderInfo.LabelColor);
			using (var paint = new SKPaint { Color = labelColor })
			{
				canvas.DrawRect(0, 0, label.Size.Width * PixelsPerInch, label.Size.Height * PixelsPerInch, paint);
			}

			foreach (ILabelObject labelObject in label.LayoutManager.LabelObjects)
			{
				SKRect rect = PixelRect(labelObject);
				canvas.Save();
				canvas.Translate(rect.Left, rect.Top);
				if (renderInfo.ShowObjectOutlines)
				{
					context.DrawShape(new ShapeDrawingParameters(EShapeType.estRectangle, Brushes.Transparent, OutlineBrush, 1, new DYMOSize(rect.Width, rect.Height), EDashPattern.edpDash));
				}
				if (renderInfo.ClipToObjects)
				{
					canvas.ClipRect(new SKRect(0, 0, rect.Width, rect.Height));
				}
				DrawText(context, labelObject);
				canvas.Restore();
			}
		}

		/// <summary>
		/// The object's layout in device pixels.
		/// </summary>
		private SKRect PixelRect(ILabelObject labelObject)
		{
			DYMORect pixels = labelObject.Layout.Rect * PixelsPerInch;
			return SKRect.Create(pixels.X, pixels.Y, pixels.Size.Width, pixels.Size.Height);
		}

		private void DrawText(SkiaDrawingContext context, ILabelObject labelObject)
		{
			string text = null;
			FontInfo font = DataFont;
			if (labelObject is ITextObject)
			{
				DYMOFormattedText formattedText = ((ITextObject)labelObject).FormattedText;
				text = formattedText.ToString();
				if (formattedText.AllTextSpans.Count > 0)
				{
					font = formattedText.AllTextSpans[0].FontInformation;
				}
			}
			else if (labelObject is IBarcodeObject)
			{
				text = ((IBarcodeObject)labelObject).Data?.Text;
			}
			else if (labelObject is IQRCodeObject)
			{
				text = ((IQRCodeObject)labelObject).Data?.Text;
			}
			if (string.IsNullOrEmpty(text))
			{
				return;
			}

			var brush = font.FontBrush as DYMOSolidColorBrush;
			using (SKTypeface typeface = SKTypeface.FromFamilyName(font.FontName,
				font.IsBold ? SKFontStyleWeight.Bold : SKFontStyleWeight.Normal, SKFontStyleWidth.Normal,
				font.IsItalic ? SKFontStyleSlant.Italic : SKFontStyleSlant.Upright))
			using (var paint = new SKPaint
			{
				Typeface = typeface,
				TextSize = font.FontSize * 96 / 72 * _resolution.Scale,
				Color = brush == null ? SKColors.Black : SkiaDrawingContext.ToSKColor(brush.Color),
				IsAntialias = context.Antialias
			})
			{
				// One line per line of the text, the first with its top at the object's top.
				float baseline = -paint.FontMetrics.Ascent;
				foreach (string line in text.Replace("\r", string.Empty).Split('\n'))
				{
					context.Canvas.DrawText(line, 0, baseline, paint);
					baseline += paint.FontSpacing;
				}
			}
		}
	}
}
