/*
 * Reads contacts from an Atom feed served by LocalServer through GoogleContactsHelper, whose base
 * URL comes from an environment variable read while the helper is built. The first test checks the
 * request path, the bearer header, and how each entry maps to name, company, title and typed
 * phones, e-mails and postal addresses. The second checks that an error status yields no contacts
 * after one request. The class joins the serial "Service URLs" collection because the variable is
 * process-wide.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using DYMO.Application.Interfaces;
using DYMO.Application.Shared.Helpers;
using Xunit;

namespace DYMO.Core.Tests
{
	[Collection("Service URLs")]
	public class GoogleContactsHelperTests
	{
		// A contacts feed as the service sends it (no GData-Version header: version 1 elements).
		private const string Feed = @"<?xml version='1.0' encoding='UTF-8'?>
<feed xmlns='http://www.w3.org/2005/Atom' xmlns:openSearch='http://a9.com/-/spec/opensearch/1.1/' xmlns:gContact='http://schemas.google.com/contact/2008' xmlns:gd='http://schemas.google.com/g/2005'>
  <id>jo@example.com</id>
  <updated>2011-02-21T18:03:12.411Z</updated>
  <category scheme='http://schemas.google.com/g/2005#kind' term='http://schemas.google.com/contact/2008#contact'/>
  <title type='text'>Jo Smith's Contacts</title>
  <author><name>Jo Smith</name><email>jo@example.com</email></author>
  <openSearch:totalResults>2</openSearch:totalResults>
  <entry>
    <id>http://www.google.com/m8/feeds/contacts/jo%40example.com/base/1</id>
    <updated>2011-02-21T18:03:12.411Z</updated>
    <category scheme='http://schemas.google.com/g/2005#kind' term='http://schemas.google.com/contact/2008#contact'/>
    <title type='text'>Elizabeth Bennet</title>
    <link rel='self' type='application/atom+xml' href='http://www.google.com/m8/feeds/contacts/jo%40example.com/full/1'/>
    <gd:email rel='http://schemas.google.com/g/2005#work' primary='true' address='liz@work.example'/>
    <gd:email rel='http://schemas.google.com/g/2005#home' address='liz@home.example'/>
    <gd:phoneNumber rel='http://schemas.google.com/g/2005#work' primary='true'>(206)555-1212</gd:phoneNumber>
    <gd:phoneNumber rel='http://schemas.google.com/g/2005#home'>(206)555-1213</gd:phoneNumber>
    <gd:phoneNumber rel='http://schemas.google.com/g/2005#mobile'>(206)555-1214</gd:phoneNumber>
    <gd:postalAddress rel='http://schemas.google.com/g/2005#work'>1600 Amphitheatre Pkwy
Mountain View, CA 94043
</gd:postalAddress>
    <gd:postalAddress rel='http://schemas.google.com/g/2005#home'>4 Elm St

Springfield, IL 62701</gd:postalAddress>
    <gd:organization rel='http://schemas.google.com/g/2005#work'><gd:orgName>Netherfield Ltd</gd:orgName><gd:orgTitle>Manager</gd:orgTitle></gd:organization>
  </entry>
  <entry>
    <id>http://www.google.com/m8/feeds/contacts/jo%40example.com/base/2</id>
    <updated>2011-02-21T18:03:12.411Z</updated>
    <category scheme='http://schemas.google.com/g/2005#kind' term='http://schemas.google.com/contact/2008#contact'/>
    <title type='text'>Fitzwilliam Darcy</title>
    <gd:email rel='http://schemas.google.com/g/2005#other' address='darcy@example.org'/>
    <gd:postalAddress rel='http://schemas.google.com/g/2005#other'>1 Pemberley Rd, Derby, KS 67037</gd:postalAddress>
  </entry>
</feed>";

		private static GoogleContactsHelper CreateHelper(LocalServer server)
		{
			// The variable must be set while the constructor runs; clearing it in finally keeps it
			// from reaching helpers built later in the process.
			Environment.SetEnvironmentVariable("DYMO_GOOGLE_URL", server.Url);
			try
			{
				return new GoogleContactsHelper();
			}
			finally
			{
				Environment.SetEnvironmentVariable("DYMO_GOOGLE_URL", null);
			}
		}

		[Fact]
		public async Task FeedGivesContactsWithTypedValues()
		{
			string authorization = null;
			using (var server = new LocalServer((req, res) =>
			{
				// Captured so the test can check that the token is sent as a bearer header.
				authorization = req.Headers["Authorization"];
				res.ContentType = "application/atom+xml; charset=UTF-8";
				return Feed;
			}))
			{
				var contacts = (await CreateHelper(server).GetContacts("tok")).ToList();

				// There is exactly one request, and it asks for up to 1000 entries from the
				// default full feed.
				Assert.Equal(new[] { "/m8/feeds/contacts/default/full?max-results=1000" }, server.Requests);
				Assert.Equal("Bearer tok", authorization);
				Assert.Equal(2, contacts.Count);
				var liz = contacts[0];
				Assert.Equal("Elizabeth Bennet", liz.FullName);
				Assert.Equal("Netherfield Ltd", liz.Company);
				Assert.Equal("Manager", liz.Occupation);
				// The feed's rel values map work to Work, home to Home and mobile to Other, and
				// the order follows the feed.
				Assert.Equal(new[] { "Work (206)555-1212", "Home (206)555-1213", "Other (206)555-1214" },
					liz.Phones.Select(p => p.Type + " " + p.Value));
				Assert.Equal(new[] { "Work liz@work.example", "Home liz@home.example" },
					liz.EMails.Select(e => e.Type + " " + e.Value));
				var nl = Environment.NewLine;
				// Blank lines and the trailing line break are dropped, and the remaining lines are
				// joined with Environment.NewLine whatever the feed used.
				Assert.Equal(new[] { "Work 1600 Amphitheatre Pkwy" + nl + "Mountain View, CA 94043", "Home 4 Elm St" + nl + "Springfield, IL 62701" },
					liz.MailingAddresses.Select(a => a.Type + " " + a.Value));

				var darcy = contacts[1];
				Assert.Equal("Fitzwilliam Darcy", darcy.FullName);
				// An entry with no organization gives a null Company, and an entry with no phone
				// numbers gives an empty list rather than null.
				Assert.Null(darcy.Company);
				Assert.Empty(darcy.Phones);
				// The rel other maps to EAddressType.Other for e-mails and addresses alike.
				Assert.Equal(EAddressType.Other, darcy.EMails.Single().Type);
				Assert.Equal("1 Pemberley Rd, Derby, KS 67037", darcy.MailingAddresses.Single(a => a.Type == EAddressType.Other).Value);
			}
		}

		[Theory]
		[InlineData(401)]
		public async Task ErrorReplyGivesNoContacts(int status)
		{
			using (var server = new LocalServer((req, res) =>
			{
				res.StatusCode = status;
				return Feed;
			}))
			{
				// A 401 reply yields an empty result rather than an exception, even though its
				// body is a valid feed, and it is not retried.
				Assert.Empty(await CreateHelper(server).GetContacts("tok"));
				Assert.Single(server.Requests);
			}
		}
	}
}
