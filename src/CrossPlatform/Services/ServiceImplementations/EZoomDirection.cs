/*
 * The direction in which IncrementZoom of IZoomService moves the zoom.
 */
namespace DYMO.CrossPlatform.Services.ServiceImplementations
{
	public enum EZoomDirection
	{
		In,
		Out
	}
}
