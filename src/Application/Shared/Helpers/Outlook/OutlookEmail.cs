using Newtonsoft.Json;

namespace DYMO.Application.Shared.Helpers.Outlook
{
	/// <summary>
	/// Represents an Outlook Email
	/// </summary>
	public class OutlookEmail
	{
		/// <summary>
		/// The Email value
		/// </summary>
		[JsonProperty("address")]
		public string Value { get; set; }
	}
}
