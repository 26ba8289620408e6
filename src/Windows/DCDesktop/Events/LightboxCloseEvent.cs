using DYMO.CrossPlatform.Services.ServiceImplementations.EventService;

namespace DYMO.DCDesktop.Events
{
    /// <summary>
    /// Published to close the open lightbox.
    /// </summary>
    public class LightboxCloseEvent : DYMOEvent<object>
    {
    }
}
