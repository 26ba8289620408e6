using System;
using System.Collections.Generic;

namespace DYMO.Application.Windows.Controls
{
    /// <summary>
    /// For a UI element with chip attached property
    /// </summary>
    public interface IChippable
    {
        List<Chip> Chips { get; }

        /// <summary>
        /// A List raises no change notification itself, so this event is the only signal.
        /// </summary>
        event EventHandler ChipsChanged;
    }
}
