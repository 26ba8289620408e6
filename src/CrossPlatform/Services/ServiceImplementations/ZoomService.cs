using System;
using System.ComponentModel;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;

namespace DYMO.CrossPlatform.Services.ServiceImplementations
{
	/// <summary>
	/// The zoom level of the label view: 1 at start, a step of 1.25 per increment, from 0.25 to 4.
	/// </summary>
	[DYMOExport(typeof(IZoomService), true)]
	public class ZoomService : IZoomService
	{
		private const double STEP = 1.25;
		private const double MIN_ZOOM = 0.25;
		private const double MAX_ZOOM = 4;

		private double _zoomLevel = 1;

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Kept within the bounds; a change raises PropertyChanged("ZoomLevel").
		/// </summary>
		public double ZoomLevel
		{
			get { return _zoomLevel; }
			set
			{
				double level = Math.Max(MIN_ZOOM, Math.Min(MAX_ZOOM, value));
				if (level != _zoomLevel)
				{
					_zoomLevel = level;
					PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ZoomLevel"));
				}
			}
		}

		public void IncrementZoom(EZoomDirection direction)
		{
			ZoomLevel = direction == EZoomDirection.In ? ZoomLevel * STEP : ZoomLevel / STEP;
		}
	}
}
