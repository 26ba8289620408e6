using System.ComponentModel;
using DYMO.CrossPlatform.Services.ServiceImplementations;

namespace DYMO.CrossPlatform.Services.Interfaces
{
	/// <summary>
	/// The zoom level of the label view; a change raises PropertyChanged("ZoomLevel").
	/// </summary>
	public interface IZoomService : INotifyPropertyChanged
	{
		double ZoomLevel { get; set; }

		void IncrementZoom(EZoomDirection direction);
	}
}
