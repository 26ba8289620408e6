// Stand-in for WebEye.Controls.Wpf's WebCameraControl (package not served here): own code holding
// what the camera helper calls. There is no camera: the control offers one device whose frames are
// generated (a gradient with the time of the frame), and shows them while it captures.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace WebEye.Controls.Wpf
{
	/// <summary>
	/// A capture device, known by its name.
	/// </summary>
	public class WebCameraId
	{
		internal WebCameraId(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }
	}

	/// <summary>
	/// A camera view with one generated device.
	/// </summary>
	public class WebCameraControl : FrameworkElement
	{
		private const int FrameWidth = 640;
		private const int FrameHeight = 480;

		private static readonly WebCameraId GeneratedCamera = new WebCameraId("Generated camera");

		// Redraws the shown frame once a second while capturing, so the time in it moves on.
		private readonly DispatcherTimer _frameTimer;

		public WebCameraControl()
		{
			_frameTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
			_frameTimer.Tick += (sender, e) => InvalidateVisual();
		}

		public bool IsCapturing { get; private set; }

		public IEnumerable<WebCameraId> GetVideoCaptureDevices()
		{
			return new[] { GeneratedCamera };
		}

		public void StartCapture(WebCameraId camera)
		{
			IsCapturing = true;
			_frameTimer.Start();
			InvalidateVisual();
		}

		public void StopCapture()
		{
			IsCapturing = false;
			_frameTimer.Stop();
			InvalidateVisual();
		}

		/// <summary>
		/// A new frame, owned by the caller.
		/// </summary>
		public Bitmap GetCurrentImage()
		{
			var frame = new Bitmap(FrameWidth, FrameHeight);
			using (Graphics graphics = Graphics.FromImage(frame))
			using (var background = new LinearGradientBrush(new Rectangle(0, 0, FrameWidth, FrameHeight), Color.SteelBlue, Color.Black, LinearGradientMode.ForwardDiagonal))
			using (var font = new Font(FontFamily.GenericSansSerif, 32))
			{
				graphics.FillRectangle(background, 0, 0, FrameWidth, FrameHeight);
				graphics.DrawString(DateTime.Now.ToString("HH:mm:ss"), font, System.Drawing.Brushes.White, 20, 20);
			}
			return frame;
		}

		protected override void OnRender(System.Windows.Media.DrawingContext drawingContext)
		{
			if (!IsCapturing)
			{
				return;
			}
			using (Bitmap frame = GetCurrentImage())
			using (var stream = new MemoryStream())
			{
				frame.Save(stream, ImageFormat.Bmp);
				stream.Position = 0;
				BitmapFrame image = BitmapFrame.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
				drawingContext.DrawImage(image, new Rect(RenderSize));
			}
		}
	}
}
