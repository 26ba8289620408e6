namespace DYMO.Application.AllPlatforms.Interfaces
{
	/// <summary>
	/// Opens a file, program or address with the system.
	/// </summary>
	public interface IProcessHelper
	{
		/// <summary>
		/// Starts the file; closeCurrentApp then closes the main window.
		/// </summary>
		void StartProcess(string file, bool closeCurrentApp = false);
	}
}
