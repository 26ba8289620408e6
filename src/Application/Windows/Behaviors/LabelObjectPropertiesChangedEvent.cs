/*
 * Declares an empty internal class with no members, data or behavior.
 */
namespace DYMO.Application.Windows.Behaviors
{
    internal class LabelObjectPropertiesChangedEvent
    {
    }
}
