// Stand-in for the label renderer's barcode helper (a renderer is not rebuilt here): own code. The
// stand-in renderer draws no barcode symbology, so there is no resolution hint to keep.
using DYMO.LabelAPI.Interfaces;

namespace DYMO.CrossPlatform.Services
{
	public static class BarcodeHelper
	{
		/// <summary>
		/// Called before each render of the label; nothing depends on the screen resolution here.
		/// </summary>
		public static void UpdateResolutionHint(ILabel<ILayoutManager> label)
		{
		}
	}
}
