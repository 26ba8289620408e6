using System.Collections.Generic;
using Newtonsoft.Json;

namespace DYMO.Application.Shared.Helpers.Outlook
{
	/// <summary>
	/// A single entry in the contacts feed
	/// </summary>
	public class OutlookContactEntry
	{
		/// <summary>
		/// Gets or sets the display name
		/// </summary>
		[JsonProperty("displayName")]
		public string FullName { get; set; }
		/// <summary>
		/// Gets or sets the job title
		/// </summary>
		public string JobTitle { get; set; }
		/// <summary>
		/// Gets or sets the company name
		/// </summary>
		public string CompanyName { get; set; }

		/// <summary>
		/// Gets or sets the mobile phone
		/// </summary>
		[JsonProperty("mobilePhone")]
		public string MobilePhone { get; set; }
		/// <summary>
		/// Gets or sets the home phones
		/// </summary>
		[JsonProperty("homePhones")]
		public List<string> HomePhones { get; set; }
		/// <summary>
		/// Gets or sets the work phones
		/// </summary>
		[JsonProperty("businessPhones")]
		public List<string> WorkPhones { get; set; }

		/// <summary>
		/// Gets or sets the emails
		/// </summary>
		[JsonProperty("emailAddresses")]
		public List<OutlookEmail> Emails { get; set; }

		/// <summary>
		/// Gets or sets the other address
		/// </summary>
		[JsonProperty("otherAddress")]
		public OutlookPostalAddress OtherPostalAddress { get; set; }
		/// <summary>
		/// Gets or sets the home address
		/// </summary>
		[JsonProperty("homeAddress")]
		public OutlookPostalAddress HomePostalAddress { get; set; }
		/// <summary>
		/// Gets or sets the work address
		/// </summary>
		[JsonProperty("businessAddress")]
		public OutlookPostalAddress WorkPostalAddress { get; set; }
	}
}
