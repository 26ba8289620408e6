namespace DYMO.Application.AllPlatforms.Interfaces
{
	/// <summary>
	/// Shows the busy cursor over the whole application while a long task runs.
	/// </summary>
	public interface IWaitCursor
	{
		void ShowWaitCursor();

		/// <summary>
		/// Hides the busy cursor.
		/// </summary>
		void HideWaitCursor();
	}
}
