/*
 * Reads contacts through OutlookContactsHelper from a LocalServer that serves OData pages; the
 * first page has a next link that leads to the second. The tests check that pages are joined in
 * order and mapped to typed phones, e-mails and addresses. They also check that a failing later
 * page keeps the contacts already read, and that a null token sends nothing. The class joins the
 * serial collection because the base URL comes from a process-wide variable set around the
 * constructor.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using DYMO.Application.Interfaces;
using DYMO.Application.Shared.Helpers.Outlook;
using Xunit;

namespace DYMO.Core.Tests
{
	[Collection("Service URLs")]
	public class OutlookContactsHelperTests
	{
		// Pages as the contacts service sends them; a blank address comes as an empty object.
		private const string FirstPage = @"{
  ""@odata.context"": ""{base}/$metadata#users('me')/contacts"",
  ""@odata.nextLink"": ""{base}/me/contacts?$skip=1"",
  ""value"": [ {
    ""@odata.etag"": ""W/\""EQAAABYAAAA\"""", ""id"": ""AAMkAGI2A"",
    ""displayName"": ""Elizabeth Bennet"", ""givenName"": ""Elizabeth"", ""surname"": ""Bennet"",
    ""jobTitle"": ""Manager"", ""companyName"": ""Netherfield Ltd"",
    ""mobilePhone"": ""+1 206 555 0100"",
    ""homePhones"": [ ""+1 206 555 0101"" ],
    ""businessPhones"": [ ""+1 206 555 0102"", ""+1 206 555 0103"" ],
    ""emailAddresses"": [ { ""name"": ""Liz"", ""address"": ""liz@work.example"" }, { ""name"": ""liz@home.example"", ""address"": ""liz@home.example"" } ],
    ""homeAddress"": { ""street"": ""4 Elm St"", ""city"": ""Springfield"", ""state"": ""IL"", ""countryOrRegion"": ""United States"", ""postalCode"": ""62701"" },
    ""businessAddress"": { ""street"": ""1 Main St"", ""city"": ""Redmond"", ""state"": ""WA"", ""postalCode"": ""98052"" },
    ""otherAddress"": { }
  } ]
}";

		private const string SecondPage = @"{
  ""@odata.context"": ""{base}/$metadata#users('me')/contacts"",
  ""value"": [ {
    ""id"": ""AAMkAGI2B"", ""displayName"": ""Fitzwilliam Darcy"", ""jobTitle"": null, ""companyName"": null,
    ""mobilePhone"": null, ""homePhones"": [ ], ""businessPhones"": [ ], ""emailAddresses"": [ ],
    ""homeAddress"": { }, ""businessAddress"": { }, ""otherAddress"": { ""street"": ""1 Pemberley Rd"", ""city"": ""Derby"", ""state"": ""KS"", ""postalCode"": ""67037"" }
  } ]
}";

		private static OutlookContactsHelper CreateHelper(string baseUrl)
		{
			Environment.SetEnvironmentVariable("DYMO_OUTLOOK_URL", baseUrl);
			try
			{
				return new OutlookContactsHelper();
			}
			finally
			{
				Environment.SetEnvironmentVariable("DYMO_OUTLOOK_URL", null);
			}
		}

		/// <summary>
		/// The handler reads server from the closure; it is assigned before any request is sent,
		/// since requests start only when a test calls GetContacts.
		/// </summary>
		private static LocalServer PagedServer(int secondPageStatus)
		{
			LocalServer server = null;
			server = new LocalServer((req, res) =>
			{
				res.ContentType = "application/json; odata.metadata=minimal";
				// A request without $skip gets the first page; only the second page gets the
				// chosen status.
				bool first = req.QueryString["$skip"] == null;
				if (!first)
					res.StatusCode = secondPageStatus;
				// Putting the server's own URL into the pages makes the next link point back at
				// this server.
				return (first ? FirstPage : SecondPage).Replace("{base}", server.Url + "/v1.0");
			});
			return server;
		}

		[Fact]
		public async Task PagesAreJoinedAndMapped()
		{
			using (var server = PagedServer(200))
			{
				var contacts = (await CreateHelper(server.Url + "/v1.0").GetContacts("tok")).ToList();

				Assert.Equal(new[] { "/v1.0/me/contacts", "/v1.0/me/contacts?$skip=1" }, server.Requests);
				Assert.Equal(new[] { "Elizabeth Bennet", "Fitzwilliam Darcy" }, contacts.Select(c => c.FullName));
				var liz = contacts[0];
				Assert.Equal("Netherfield Ltd", liz.Company);
				Assert.Equal("Manager", liz.Occupation);
				// Phones are listed mobile, then home, then business, with business numbers typed
				// Work.
				Assert.Equal(new[] { "Mobile +1 206 555 0100", "Home +1 206 555 0101", "Work +1 206 555 0102", "Work +1 206 555 0103" },
					liz.Phones.Select(p => p.Type + " " + p.Value));
				// Every e-mail is typed Other, whatever its name.
				Assert.Equal(new[] { "Other liz@work.example", "Other liz@home.example" },
					liz.EMails.Select(e => e.Type + " " + e.Value));
				var nl = Environment.NewLine;
				// An address is the street, then "city, state postalCode" on a new line. The
				// country is left out, and the empty otherAddress object adds no entry.
				Assert.Equal(new[] { "Home 4 Elm St" + nl + "Springfield, IL 62701", "Work 1 Main St" + nl + "Redmond, WA 98052" },
					liz.MailingAddresses.Select(a => a.Type + " " + a.Value));

				var darcy = contacts[1];
				Assert.Empty(darcy.Phones);
				Assert.Empty(darcy.EMails);
				Assert.Equal("Other 1 Pemberley Rd" + nl + "Derby, KS 67037", darcy.MailingAddresses.Select(a => a.Type + " " + a.Value).Single());
			}
		}

		[Theory]
		[InlineData(401)]
		public async Task FailingPageKeepsEarlierContacts(int status)
		{
			using (var server = PagedServer(status))
			{
				var contacts = await CreateHelper(server.Url + "/v1.0").GetContacts("tok");

				Assert.Equal(2, server.Requests.Count);
				// The 401 on the second page ends paging without an exception, and the first
				// page's contact is kept.
				Assert.Equal("Elizabeth Bennet", contacts.Single().FullName);
			}
		}

		[Theory]
		[InlineData(null)]
		public async Task NoTokenSendsNoRequest(string token)
		{
			using (var server = PagedServer(200))
			{
				Assert.Empty(await CreateHelper(server.Url + "/v1.0").GetContacts(token));
				Assert.Empty(server.Requests);
			}
		}
	}
}
