using System;

namespace DYMO.Application.AllPlatforms.Interfaces
{
	/// <summary>
	/// Thrown when an address cannot be found in the text or is rejected by the address service.
	/// </summary>
	public class UnableToFixAddressException : Exception
	{
		public UnableToFixAddressException()
			: base("The address could not be corrected.")
		{
		}
	}
}
