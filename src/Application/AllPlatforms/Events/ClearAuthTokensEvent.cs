using DYMO.CrossPlatform.Services.ServiceImplementations.EventService;

namespace DYMO.Application.AllPlatforms.Events
{
	/// <summary>
	/// Published to make the sign-in helpers forget their cached tokens.
	/// </summary>
	public class ClearAuthTokensEvent : DYMOEvent<object>
	{
	}
}
