using System.Collections.Generic;
using Newtonsoft.Json;

namespace DYMO.Application.Shared.Helpers.Outlook
{
	/// <summary>
	/// A feed of outlook contacts
	/// </summary>
	public class OutlookContactFeed
	{
		/// <summary>
		/// Gets or sets the next link used for paging.
		/// </summary>
		[JsonProperty("@odata.nextLink")]
		public string NextLink { get; set; }
		/// <summary>
		/// Gets or sets the collection of entries
		/// </summary>
		[JsonProperty("value")]
		public List<OutlookContactEntry> Entries { get; set; }
	}
}
