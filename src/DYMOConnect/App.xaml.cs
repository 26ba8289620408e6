using System.Windows;

namespace DYMO.DCDesktop
{
	/// <summary>
	/// The program: starts MainWindow with the command line's optional CSV file.
	/// </summary>
	public partial class App : System.Windows.Application
	{
	}
}
