/*
 * Tests the address fixer against a LocalServer whose URL it receives through an environment
 * variable. VerifyServer plays the verification service: it records each address the fixer sends
 * and answers with that address in capitals and a ZIP+4. The tests check what is sent, how the
 * corrected lines are put back into the original text, the order of results for several addresses,
 * and that error replies, a failing HTTP status or text without an address end in
 * UnableToFixAddressException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Threading.Tasks;
using System.Xml.Linq;
using DYMO.Application.AllPlatforms.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using Xunit;

namespace DYMO.Core.Tests
{
	/// <summary>
	/// Tests in one xUnit collection never run at the same time, which matters because the URL is
	/// passed through a variable shared by the whole process.
	/// </summary>
	[Collection("Service URLs")]
	public class AddressFixerTests
	{
		private const string ErrorReply = @"<?xml version=""1.0"" encoding=""UTF-8""?>
<AddressValidateResponse><Address ID=""0""><Error><Number>-2147219401</Number><Source>clsAMS</Source><Description>Address Not Found.  </Description><HelpFile/><HelpContext/></Error></Address></AddressValidateResponse>";

		private const string TopLevelErrorReply = @"<?xml version=""1.0"" encoding=""UTF-8""?>
<Error><Number>80040B1A</Number><Description>Authorization failure.</Description></Error>";

		private readonly List<XElement> _sent = new List<XElement>();

		/// <summary>
		/// A verification service that records each request's address and answers with it in
		/// capitals, the ZIP completed to ZIP+4.
		/// </summary>
		private LocalServer VerifyServer()
		{
			return new LocalServer((req, res) =>
			{
				res.ContentType = "text/xml";
				Assert.Equal("Verify", req.QueryString["API"]);
				var address = XElement.Parse(req.QueryString["XML"]).Element("Address");
				// Guards the shared list in case the server runs this callback on more than one
				// thread.
				lock (_sent)
					_sent.Add(address);
				// Escaped for XML, so the "&" in "Smith & Jones" keeps the reply parseable.
				Func<string, string> value = name => SecurityElement.Escape(address.Element(name).Value.ToUpperInvariant());
				return "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<AddressValidateResponse><Address ID=\"0\"><Address2>" + value("Address2")
					+ "</Address2><City>" + value("City") + "</City><State>" + value("State") + "</State><Zip5>"
					+ (value("Zip5") == "" ? "63366" : value("Zip5")) + "</Zip5><Zip4>1234</Zip4></Address></AddressValidateResponse>";
			});
		}

		private static IAddressFixer CreateFixer(LocalServer server)
		{
			// The variable is cleared again in the finally block, before the fixer is ever called,
			// so the tests depend on the fixer reading the URL when it is created.
			Environment.SetEnvironmentVariable("DYMO_USPS_URL", server.Url + "/ShippingAPI.dll");
			try
			{
				return ServiceLocator.Instance.CreateServiceFromInterface<IAddressFixer>().Value;
			}
			finally
			{
				Environment.SetEnvironmentVariable("DYMO_USPS_URL", null);
			}
		}

		[Fact]
		public async Task AddressIsSentParsedAndCorrectedInPlace()
		{
			using (var server = VerifyServer())
			{
				string fixedText = await CreateFixer(server).CorrectAddress("Acme & Sons\n12 Smith & Jones Rd\nO'Fallon, MO 63366-1234\nUSA");

				Assert.StartsWith("/ShippingAPI.dll?", server.Requests.Single());
				var sent = _sent.Single();
				// Address1 is sent empty, so the "Acme & Sons" line is not part of the request.
				Assert.Equal(new[] { "", "12 Smith & Jones Rd", "O'Fallon", "MO", "", "" },
					new[] { "Address1", "Address2", "City", "State", "Zip5", "Zip4" }.Select(n => sent.Element(n).Value));
				// Only the lines of the address are replaced, joined with Environment.NewLine; the
				// lines before and after it and their "\n" breaks stay as they were.
				Assert.Equal("Acme & Sons\n12 SMITH & JONES RD" + Environment.NewLine + "O'FALLON, MO 63366-1234\nUSA", fixedText);
			}
		}

		[Fact]
		public async Task SeveralAddressesComeBackInInputOrder()
		{
			using (var server = VerifyServer())
			{
				var fixedTexts = await CreateFixer(server).CorrectAddresses("1 Main St, Springfield, IL 62701", "Ship to:\r\n4 Elm St\r\nRedmond, WA 98052 (back door)");

				var nl = Environment.NewLine;
				// The one-line address comes back on two lines, and "Ship to:\r\n" and the
				// trailing "(back door)" are kept around the corrected part.
				Assert.Equal(new[] { "1 MAIN ST" + nl + "SPRINGFIELD, IL 62701-1234", "Ship to:\r\n4 ELM ST" + nl + "REDMOND, WA 98052-1234 (back door)" }, fixedTexts);
				Assert.Equal(new[] { "62701", "98052" }, _sent.Select(a => a.Element("Zip5").Value));
			}
		}

		/// <summary>
		/// The last case contains no address, so no request is sent (0). The other three fail in
		/// turn on an error inside Address, an error at the top level and HTTP 503.
		/// </summary>
		[Theory]
		[InlineData("4 Elm St\nSpringfield, IL 62701", 200, ErrorReply, 1)]
		[InlineData("4 Elm St\nSpringfield, IL 62701", 200, TopLevelErrorReply, 1)]
		[InlineData("4 Elm St\nSpringfield, IL 62701", 503, "", 1)]
		[InlineData("Call Jo on Tuesday, Springfield", 200, ErrorReply, 0)]
		public async Task FailureThrowsUnableToFixAddress(string text, int status, string reply, int requests)
		{
			using (var server = new LocalServer((req, res) =>
			{
				res.StatusCode = status;
				res.ContentType = "text/xml";
				return reply;
			}))
			{
				await Assert.ThrowsAsync<UnableToFixAddressException>(() => CreateFixer(server).CorrectAddress(text));
				Assert.Equal(requests, server.Requests.Count);
			}
		}
	}
}
