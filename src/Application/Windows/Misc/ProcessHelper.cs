/*
 * Starts a file or program through Process.Start and, when asked, closes the application by
 * sending the Close command to the main window.
 */
using DYMO.Application.AllPlatforms.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using System.Windows.Input;

namespace DYMO.Application.Windows.Misc {
    [DYMOExport(typeof(IProcessHelper), false)]
    public class ProcessHelper : IProcessHelper {
        public void StartProcess(string file, bool closeCurrentApp = false) {
            // Process.Start may return null when no new process starts; otherwise the handle is
            // released without waiting on the process.
            System.Diagnostics.Process.Start(file)?.Dispose();
            if (closeCurrentApp) {
                ApplicationCommands.Close.Execute(null, System.Windows.Application.Current.MainWindow);
            }
        }
    }
}
