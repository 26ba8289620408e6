// Stand-in for the label renderer's barcode helper (a renderer is not rebuilt here): own code. It
// records, for each barcode and QR code object of a label, the screen's pixels per inch, which the
// renderer uses to lay such an object on whole device pixels. There is no barcode symbology.
using System.Runtime.CompilerServices;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.CrossPlatform.Services
{
	public static class BarcodeHelper
	{
		private static readonly ConditionalWeakTable<ILabelObject, StrongBox<float>> PixelsPerInchHints = new ConditionalWeakTable<ILabelObject, StrongBox<float>>();

		/// <summary>
		/// Records the screen's pixels per inch (96 x Resolution.Scale) as the hint of every
		/// barcode and QR code object of the label.
		/// </summary>
		public static void UpdateResolutionHint(ILabel<ILayoutManager> label)
		{
			float pixelsPerInch = 96 * new Resolution().Scale;
			foreach (ILabelObject labelObject in label.LayoutManager.LabelObjects)
			{
				if (labelObject is IBarcodeObject || labelObject is IQRCodeObject)
				{
					PixelsPerInchHints.GetOrCreateValue(labelObject).Value = pixelsPerInch;
				}
			}
		}

		/// <summary>
		/// The pixels per inch last recorded for the object, or null.
		/// </summary>
		internal static float? PixelsPerInchHint(ILabelObject labelObject)
		{
			StrongBox<float> hint;
			return PixelsPerInchHints.TryGetValue(labelObject, out hint) ? hint.Value : (float?)null;
		}
	}
}
