/*
 * Reads a user's Google contacts from the contacts feed and turns them into DYMOContact objects.
 * GetAccessToken asks the IGoogleAuth service for a read-only contacts token, and GetContacts
 * sends one request with it, then splits the XML feed into entries. Each entry is reshaped so its
 * email, phone and address elements sit under wrapper elements, deserialized into a
 * GoogleContactEntry, and mapped by ContactFromFeedEntry, whose schema helpers choose the home,
 * work or other type.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using System.Xml;
using Newtonsoft.Json;
using RestSharp;
using DYMO.Application.Interfaces;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI;
using Google.Apis.Auth.OAuth2.Responses;
using RestSharp.Deserializers;

namespace DYMO.Application.Shared.Helpers
{
	/// <summary>
	/// Google contact helper
	/// </summary>
	[DYMOExport(typeof(IContactsHelper), false)]
	public class GoogleContactsHelper : IContactsHelper
	{
		private const string GOOGLE_HOME_SCHEMA = "http://schemas.google.com/g/2005#home";
		private const string GOOGLE_WORK_SCHEMA = "http://schemas.google.com/g/2005#work";
		private const string GOOGLE_OTHER_SCHEMA = "http://schemas.google.com/g/2005#other";

		private const string GOOGLE_CLIENT_URL = "https://www.google.com";
		private const string ALL_CONTACTS_ENDPOINT = "m8/feeds/contacts/default/full";
		private const string MAX_RESULTS_NAME = "max-results";
		private const int MAX_RESULTS_VAL = 1000;

		private const string GOOG_CONTACTS_SCOPE = "https://www.googleapis.com/auth/contacts.readonly";

		private RestClient _googleClient;

		/// <summary>
		/// The Provider
		/// </summary>
		public EContactProvider ContactProvider { get => EContactProvider.Google; }
		/// <summary>
		/// A url to the provider's main logo
		/// </summary>
		public string ContactProviderIconURL { get => "https://www.google.com/images/branding/googlelogo/1x/googlelogo_color_272x92dp.png"; }

		/// <summary>
		/// Constructor
		/// </summary>
		public GoogleContactsHelper()
		{
			// When DYMO_GOOGLE_URL is set, it replaces the default host for every request this
			// helper makes.
			_googleClient = new RestClient(Environment.GetEnvironmentVariable("DYMO_GOOGLE_URL") ?? GOOGLE_CLIENT_URL);
		}

		/// <summary>
		/// Gets an access token
		/// </summary>
		/// <returns></returns>
		public async Task<string> GetAccessToken()
		{
			try
			{
				// Only a TokenResponseException becomes a logged null result; any other failure
				// from the auth service reaches the caller.
				return await ServiceLocator.Instance.CreateTypeFromInterface<IGoogleAuth>().GetAccessToken(new[] { GOOG_CONTACTS_SCOPE });
			}
			catch (TokenResponseException ex)
			{
				DYMOLog.Error(ex);
				return null;
			}
		}

		/// <summary>
		/// Get list of contacts
		/// </summary>
		/// <param name="accessToken"></param>
		/// <returns></returns>
		public async Task<EnumerableCollection<DYMOContact>> GetContacts(string accessToken)
		{
			var contacts = new EnumerableCollection<DYMOContact>();

			var contactsRequest = new RestRequest(ALL_CONTACTS_ENDPOINT);
			contactsRequest.AddParameter("Authorization", "Bearer " + accessToken, ParameterType.HttpHeader);
			// A single request asks for up to 1000 entries, and no further pages are requested.
			contactsRequest.AddQueryParameter(MAX_RESULTS_NAME, MAX_RESULTS_VAL.ToString());

            IRestResponse response = await _googleClient.ExecuteTaskAsync(contactsRequest);
            // Any status other than OK returns the empty collection instead of throwing.
            if (response.StatusCode == HttpStatusCode.OK)
            {
                await Task.Run(() =>
                {
                    var entryDoc = new XmlDocument();
                    entryDoc.LoadXml(response.Content);

                    // Matching on local-name() finds entry elements whatever namespace the feed
                    // declares.
                    var entries = entryDoc.SelectNodes("//*[local-name()='entry']");
                    XmlDeserializer xmlDeserializer = new XmlDeserializer();

                    foreach (XmlNode entry in entries)
                    {
                        var modifiedEntryDoc = GetModifiedEntryDoc(entry.OuterXml);
                        // The deserializer reads from a response object, so this shared response's
                        // content is overwritten with one reshaped entry before each call.
                        response.Content = modifiedEntryDoc.OuterXml;
                        var googleContactEntry = xmlDeserializer.Deserialize<GoogleContactEntry>(response);
                        contacts.Add(ContactFromFeedEntry(googleContactEntry));
                    }

                });
            }

			return contacts;
		}

		private string GetModifiedContactResponse(string originalResponse)
		{
			var doc = new XmlDocument();
			doc.LoadXml(originalResponse);

			var feed = doc.SelectSingleNode("//*[local-name()='feed']");
			var entries = doc.SelectNodes("//*[local-name()='entry']");
			foreach (XmlNode entry in entries)
			{
				feed.RemoveChild(entry);
			}
			var collectionEntries = doc.CreateElement("entries");
			foreach (XmlNode entry in entries)
			{
				collectionEntries.AppendChild(entry);
			}

			feed.AppendChild(collectionEntries);

			return doc.OuterXml;
		}

		private XmlDocument GetModifiedEntryDoc(string entryXml)
		{
			var doc = new XmlDocument();
			doc.LoadXml(entryXml);

			// Wrapping gives each repeated element a named container that matches the lists
			// ContactFromFeedEntry walks.
			AddAndWrapNode(doc, "email", "emails");
			AddAndWrapNode(doc, "phoneNumber", "phoneNumbers");
			AddAndWrapNode(doc, "postalAddress", "postalAddresses");

			return doc;
		}

		private void AddAndWrapNode(XmlDocument doc, string nodeName, string parentNodeName)
		{
			// The loaded text is one entry's OuterXml, so doc.FirstChild is the entry element, and
			// matches must be its direct children because RemoveChild is called on it. They are
			// moved under a new wrapper appended at its end, and an empty wrapper is appended even
			// when nothing matches.
			var nodes = doc.SelectNodes($"//*[local-name()='{nodeName}']");
			foreach (XmlNode node in nodes)
			{
				doc.FirstChild.RemoveChild(node);
			}
			var parent = doc.CreateElement(parentNodeName);
			foreach (XmlNode node in nodes)
			{
				parent.AppendChild(node);
			}
			doc.FirstChild.AppendChild(parent);
		}

		private DYMOContact ContactFromFeedEntry(GoogleContactEntry entry)
		{
			var contact = new DYMOContact();

			contact.FullName = entry.Name;

			// Company and occupation stay unset when the entry has no organization.
			if (entry.Organization != null)
			{
				contact.Company = entry.Organization.Name;
				contact.Occupation = entry.Organization.Title;
			}

			foreach (var phone in entry.PhoneNumbers)
			{
				// Phones use the phone-type helper, while emails and postal addresses share the
				// address-type helper.
				contact.AddPhone(GetPhoneTypeFromSchema(phone.Schema), phone.Value, false);
			}

			foreach (var email in entry.Emails)
			{
				contact.AddEMail(GetAddressTypeFromSchema(email.Schema), email.Value, false);
			}

			foreach (var address in entry.PostalAddresses)
			{
				contact.AddMailingAddress(GetAddressTypeFromSchema(address.Schema), address.Value, false);
			}

			return contact;
		}

		private EAddressType GetAddressTypeFromSchema(string schema)
		{
			// This is an exact string comparison: the home schema gives Home and the work schema
			// gives Work. The other schema, null or any unknown value falls through to Other.
			if (schema == GOOGLE_HOME_SCHEMA)
			{
				return EAddressType.Home;
			}
			else if (schema == GOOGLE_WORK_SCHEMA)
			{
				return EAddressType.Work;
			}

			return EAddressType.Other;
		}

		private EPhoneType GetPhoneTypeFromSchema(string schema)
		{
			// This is the same mapping for phones, so this provider never yields a mobile type.
			if (schema == GOOGLE_HOME_SCHEMA)
			{
				return EPhoneType.Home;
			}
			else if (schema == GOOGLE_WORK_SCHEMA)
			{
				return EPhoneType.Work;
			}

			return EPhoneType.Other;
		}

	}
}
