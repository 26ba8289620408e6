namespace DYMO.CrossPlatform.Services.ServiceImplementations
{
	/// <summary>
	/// The current help tip with its place in its tour.
	/// </summary>
	public class HelpTipBundle
	{
		public int TipCount { get; set; }

		/// <summary>
		/// 0-based.
		/// </summary>
		public int TipIndex { get; set; }

		public HintToken HelpTipToken { get; set; }
	}
}
