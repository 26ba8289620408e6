/*
 * Reads the signed-in user's contacts from Microsoft Graph page by page and converts each one into
 * a DYMOContact. GetAccessToken gets a token for the contact scopes from the IOutlookAuth service.
 * GetContacts follows each page's next link until none remains or a request fails, and
 * ContactFromEntry maps the JSON entry fields onto phones, mailing addresses and emails.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using RestSharp;
using DYMO.Application.AllPlatforms.Interfaces;
using DYMO.Application.Interfaces;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI;

namespace DYMO.Application.Shared.Helpers.Outlook
{
	/// <summary>
	/// Contact Helper for Outlook
	/// </summary>
	[DYMOExport(typeof(IContactsHelper), false)]
	public class OutlookContactsHelper : IContactsHelper
	{
		private const string OUTLOOK_CLIENT_URL = "https://graph.microsoft.com/v1.0";
		private const string CONTACTS_ENDPOINT = "/me/contacts";

		private RestClient _outlookClient;
		private string _outlookClientUrl;

		/// <summary>
		/// Gets the specific provider 
		/// </summary>
		public EContactProvider ContactProvider => EContactProvider.Outlook;

		/// <summary>
		/// Gets the icon url for the contact provider
		/// </summary>
		public string ContactProviderIconURL => "https://alssl.askleomedia.com/wp-content/uploads/2006/02/outlook_com.png";

		/// <summary>
		/// The scopes needed for read and write
		/// </summary>
		private string[] _contactScopes = new[] { "Contacts.Read", "Contacts.ReadWrite" };

		/// <summary>
		/// Constructor
		/// </summary>
		public OutlookContactsHelper()
		{
			// The base URL is kept in a field because GetContacts strips it from paging links.
			_outlookClientUrl = Environment.GetEnvironmentVariable("DYMO_OUTLOOK_URL") ?? OUTLOOK_CLIENT_URL;
			_outlookClient = new RestClient(_outlookClientUrl);
		}

		/// <summary>
		/// Gets the Access token for Outlook
		/// </summary>
		/// <returns></returns>
		public async Task<string> GetAccessToken()
		{
			try
			{
				// HTTP, web and UI-required MSAL failures are logged and turned into null; other
				// exceptions reach the caller.
				return await ServiceLocator.Instance.CreateTypeFromInterface<IOutlookAuth>().GetAccessToken(_contactScopes);
			}
			catch (HttpRequestException reqEx)
			{
				DYMOLog.Error(reqEx);
				return null;
			}
			catch(WebException webEx)
			{
				DYMOLog.Error(webEx);
				return null;
			}
			catch (Microsoft.Identity.Client.MsalUiRequiredException msalUiEx)
			{
				DYMOLog.Error(msalUiEx);
				return null;
			}
		}

		/// <summary>
		/// Gets all available Outlook contacts
		/// </summary>
		/// <param name="accessToken"></param>
		/// <returns></returns>
		public async Task<EnumerableCollection<DYMOContact>> GetContacts(string accessToken)
		{
			var contacts = new EnumerableCollection<DYMOContact>();

			// A null or empty token yields an empty collection without sending any request.
			if (!string.IsNullOrEmpty(accessToken))
			{
				//Handle paging from the start
				string nextRequestPath = CONTACTS_ENDPOINT;

				while (!string.IsNullOrEmpty(nextRequestPath))
				{
					var contactsRequest = new RestRequest(nextRequestPath);
					contactsRequest.AddParameter("Authorization", "Bearer " + accessToken, ParameterType.HttpHeader);

					IRestResponse response = await _outlookClient.ExecuteTaskAsync(contactsRequest);
					// A non-OK status ends paging but keeps the contacts already gathered from
					// earlier pages.
					if (response.StatusCode == HttpStatusCode.OK)
					{
						var feed = JsonConvert.DeserializeObject<OutlookContactFeed>(response.Content);

						foreach (var entry in feed.Entries)
						{
							contacts.Add(ContactFromEntry(entry));
						}

						nextRequestPath = feed.NextLink;
						if (!string.IsNullOrEmpty(nextRequestPath))
						{
							// Next links are absolute, while RestClient requests are relative to
							// its base URL, so the base is removed. For example, the base followed
							// by /me/contacts?$skip=10 becomes /me/contacts?$skip=10.
							nextRequestPath = nextRequestPath.Replace(_outlookClientUrl, string.Empty);
						}
					}
					else
					{
						nextRequestPath = null;
					}
				}
			}

			return contacts;
		}

		private DYMOContact ContactFromEntry(OutlookContactEntry entry)
		{
			var contact = new DYMOContact();
			contact.FullName = entry.FullName;
			contact.Occupation = entry.JobTitle;
			contact.Company = entry.CompanyName;

			// The mobile phone is a single string added only when non-empty, while home and
			// business phones are lists added in full.
			if (!string.IsNullOrEmpty(entry.MobilePhone))
			{
				contact.AddPhone(EPhoneType.Mobile, entry.MobilePhone, false);
			}

			foreach (var homePhone in entry.HomePhones)
			{
				contact.AddPhone(EPhoneType.Home, homePhone, false);
			}

			foreach (var workPhone in entry.WorkPhones)
			{
				contact.AddPhone(EPhoneType.Work, workPhone, false);
			}

			// FullAddress is empty when street, city, state and postal code are all blank, so such
			// an address is skipped. Otherwise it is the street, a line break, then city, state
			// and postal code.
			if (!string.IsNullOrWhiteSpace(entry.OtherPostalAddress.FullAddress))
			{
				contact.AddMailingAddress(EAddressType.Other, entry.OtherPostalAddress.FullAddress, false);
			}
			if (!string.IsNullOrWhiteSpace(entry.HomePostalAddress.FullAddress))
			{
				contact.AddMailingAddress(EAddressType.Home, entry.HomePostalAddress.FullAddress, false);
			}
			if (!string.IsNullOrWhiteSpace(entry.WorkPostalAddress.FullAddress))
			{
				contact.AddMailingAddress(EAddressType.Work, entry.WorkPostalAddress.FullAddress, false);
			}

			foreach (var email in entry.Emails)
			{
				// Each email entry carries only an address, so every email is typed Other.
				contact.AddEMail(EAddressType.Other, email.Value, false);
			}

			return contact;
		}
	}
}
