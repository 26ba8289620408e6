// Replacement of SkiaSharp.Views.WPF's SKElement (package not served here): own code on the real
// SkiaSharp. Each render paints, through OnPaintSurface, an SKSurface over a WriteableBitmap's back
// buffer and draws that bitmap over the element.
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using SkiaSharp.Views.Desktop;

namespace SkiaSharp.Views.WPF
{
	/// <summary>
	/// An element painted with SkiaSharp by overriding OnPaintSurface.
	/// </summary>
	public class SKElement : FrameworkElement
	{
		private WriteableBitmap _bitmap;
		private bool _ignorePixelScaling;

		/// <summary>
		/// When true the surface has one pixel per device-independent unit; when false (the
		/// default) it has the screen's pixels, i.e. the size times the DPI scale.
		/// </summary>
		public bool IgnorePixelScaling
		{
			get { return _ignorePixelScaling; }
			set
			{
				_ignorePixelScaling = value;
				InvalidateVisual();
			}
		}

		/// <summary>
		/// Paints the surface; called on every render.
		/// </summary>
		protected virtual void OnPaintSurface(SKPaintSurfaceEventArgs e)
		{
		}

		protected override void OnRender(DrawingContext drawingContext)
		{
			base.OnRender(drawingContext);

			DpiScale dpi = VisualTreeHelper.GetDpi(this);
			double scaleX = IgnorePixelScaling ? 1 : dpi.DpiScaleX;
			double scaleY = IgnorePixelScaling ? 1 : dpi.DpiScaleY;
			int width = (int)(ActualWidth * scaleX);
			int height = (int)(ActualHeight * scaleY);
			if (width <= 0 || height <= 0)
			{
				return;
			}

			if (_bitmap == null || _bitmap.PixelWidth != width || _bitmap.PixelHeight != height)
			{
				_bitmap = new WriteableBitmap(width, height, 96 * scaleX, 96 * scaleY, PixelFormats.Pbgra32, null);
			}

			var info = new SKImageInfo(width, height, SKColorType.Bgra8888, SKAlphaType.Premul);
			_bitmap.Lock();
			using (SKSurface surface = SKSurface.Create(info, _bitmap.BackBuffer, _bitmap.BackBufferStride))
			{
				OnPaintSurface(new SKPaintSurfaceEventArgs(surface, info));
				surface.Canvas.Flush();
			}
			_bitmap.AddDirtyRect(new Int32Rect(0, 0, width, height));
			_bitmap.Unlock();

			drawingContext.DrawImage(_bitmap, new Rect(0, 0, ActualWidth, ActualHeight));
		}
	}
}
