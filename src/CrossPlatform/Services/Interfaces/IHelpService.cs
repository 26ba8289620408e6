using DYMO.CrossPlatform.Services.ServiceImplementations;

namespace DYMO.CrossPlatform.Services.Interfaces
{
	/// <summary>
	/// One-time hints and the tours of help tips.
	/// </summary>
	public interface IHelpService
	{
		bool ShouldShowHint(HintToken token);

		/// <summary>
		/// The hint of that name is not shown again, in this run or the next.
		/// </summary>
		void DontShowHint(HintToken token);

		/// <summary>
		/// Ends the current tour and records it, so that it is not shown by itself again.
		/// </summary>
		void DoNotShowAgain(HintToken token);

		/// <summary>
		/// Starts the tour of that page at its first tip.
		/// </summary>
		void ShowHelpTips(EHelpTipsPage page);

		/// <summary>
		/// False once DoNotShowAgain recorded the tour of that page.
		/// </summary>
		bool ShouldShowHelpTips(EHelpTipsPage page);

		HintToken PreviousHelpTipToken { get; }

		HintToken NextHelpTipToken { get; }

		/// <summary>
		/// Setting it publishes CurrentHelpTipChangedEvent.
		/// </summary>
		HintToken CurrentHelpTipToken { get; set; }
	}
}
