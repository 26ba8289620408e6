using System;
using Newtonsoft.Json;

namespace DYMO.Application.Shared.Helpers.Outlook
{
	/// <summary>
	/// Outlook Postal Address
	/// </summary>
	public class OutlookPostalAddress
	{
		/// <summary>
		/// Gets or sets the street
		/// </summary>
		[JsonProperty("street")]
		public string Street { get; set; }
		/// <summary>
		/// Gets or sets the City
		/// </summary>
		[JsonProperty("city")]
		public string City { get; set; }
		/// <summary>
		/// Gets or sets the State
		/// </summary>
		[JsonProperty("state")]
		public string State { get; set; }
		/// <summary>
		/// Gets or sets the Zip code
		/// </summary>
		[JsonProperty("postalcode")]
		public string PostalCode { get; set; }

		/// <summary>
		/// Gets the full formatted address
		/// </summary>
		public string FullAddress
		{
			get
			{
				// A blank address yields an empty string, so callers can skip it rather than print
				// a lone comma.
				if (string.IsNullOrWhiteSpace(this.Street) && string.IsNullOrWhiteSpace(this.City) && string.IsNullOrWhiteSpace(this.State) && string.IsNullOrWhiteSpace(this.PostalCode))
				{
					return string.Empty;
				}
				else
				{
					// For example "1 Main St", "Springfield", "IL", "62701" gives "1 Main St", a
					// new line, then "Springfield, IL 62701".
					return string.Format("{0}{1}{2}, {3} {4}", this.Street, Environment.NewLine, this.City, this.State, this.PostalCode);
				}
			}
		}
	}
}
