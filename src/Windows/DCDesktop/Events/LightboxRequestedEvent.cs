using DYMO.CrossPlatform.Services.ServiceImplementations.EventService;

namespace DYMO.DCDesktop.Events
{
    /// <summary>
    /// Published to open a lightbox over the window.
    /// </summary>
    public class LightboxRequestedEvent : DYMOEvent<LightBoxRequest>
    {
    }
}
