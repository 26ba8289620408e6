/*
 * Shows or clears an application-wide wait cursor through Mouse.OverrideCursor; hiding sets it to
 * null, which hands the cursor back to each element.
 */
using DYMO.Application.AllPlatforms.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using System.Windows.Input;

namespace DYMO.Application.Windows.Misc {
    [DYMOExport(typeof(IWaitCursor), true)]
    public class WaitCursor : IWaitCursor {
        public void ShowWaitCursor() {
            Mouse.OverrideCursor = Cursors.Wait;
        }

        public void HideWaitCursor() {
            Mouse.OverrideCursor = null;
        }
    }
}
