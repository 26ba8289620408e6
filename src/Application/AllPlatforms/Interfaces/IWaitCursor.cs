namespace DYMO.Application.AllPlatforms.Interfaces
{
	/// <summary>
	/// Shows the busy cursor over the whole application while a long task runs.
	/// </summary>
	public interface IWaitCursor
	{
		void ShowWaitCursor();

		/// <summary>
		/// Hides the busy cursor; the name keeps the spelling of its implementation.
		/// </summary>
		void HiedeWaitCursor();
	}
}
