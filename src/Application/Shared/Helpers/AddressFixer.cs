/*
 * Corrects free-text postal addresses by parsing each one into street, city, state and ZIP. It
 * sends those as an escaped XML query to a remote address-verification web service and rebuilds
 * the text from the service's normalized answer. CorrectAddresses handles any number of addresses
 * in order and returns one string per input, and CorrectAddress wraps it for a single address. Any
 * address that fails to parse or to verify cleanly aborts the whole call with
 * UnableToFixAddressException.
 */
using AddressParser;
using DYMO.Application.AllPlatforms.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using RestSharp;
using RestSharp.Deserializers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security;
using System.Threading.Tasks;

namespace DYMO.Application.Shared.Helpers
{
    [DYMOExport(typeof(IAddressFixer), false)]
    public class AddressFixer : IAddressFixer
    {
        #region private members

        const int MAX_ADDRESSES = 20;
        const string USPS_API_HOST = @"http://production.shippingapis.com/ShippingAPI.dll";
        const string USPS_API_ID = "YOUR_USPS_USER_ID";
        const string USPS_API_PW = "YOUR_USPS_PASSWORD";

        /// <summary>
        /// Request template for one address. GetPrmXml fills the braced placeholders with
        /// XML-escaped values, while Address1 and Zip4 always go out empty.
        /// </summary>
        const string ADDRESS_VERIFY_XML = @"<AddressValidateRequest USERID=""{UserID}"">
               <Revision>1</Revision>
               <Address ID=""0"" >
                 <Address1></Address1 >
                 <Address2>{Street}</Address2>
                 <City>{City}</City>
                 <State>{State}</State>
                 <Zip5>{ZIP}</Zip5>
                 <Zip4></Zip4>
               </Address>
             </AddressValidateRequest>";

        private RestClient _uspsClient;
        #endregion

        #region IAddressFixer implementation

        public AddressFixer()
        {
            // An environment variable can point the client at another endpoint, and the built-in
            // host is used only when it is unset. Every request made by this instance reuses this
            // one client.
            _uspsClient = new RestClient(Environment.GetEnvironmentVariable("DYMO_USPS_URL") ?? USPS_API_HOST);
        }

        public async System.Threading.Tasks.Task<string> CorrectAddress(string address)
        {
            // A single address yields exactly one string or an exception, so First always finds an
            // element.
            var res = await CorrectAddresses(address);
            return res.First();
        }

        public async System.Threading.Tasks.Task<IEnumerable<string>> CorrectAddresses(params string[] addresses)
        {
            var returnValues = new List<string>();
            // Addresses are verified one after another, so the results keep input order. The first
            // failure stops the loop and is rethrown at the await below, and any results gathered
            // before it are dropped.
            var t = Task.Run(async () =>
            {
                foreach (var address in addresses)
                {
                    var par = new AddressParser.AddressParser();
                    var parsedAddress = par.ParseAddress(address);
                    if (parsedAddress == null)
                    {
                        throw new UnableToFixAddressException();
                    }
                    var request = new RestRequest(Method.GET);
                    request.AddParameter("API", "Verify", ParameterType.GetOrPost);
                    var zip = parsedAddress.Zip;
                    if (!string.IsNullOrEmpty(zip))
                    {
                        // A ZIP that is not exactly five characters is sent empty rather than
                        // truncated; for example, the ten-character 12345-6789 goes out as an
                        // empty Zip5.
                        if (zip.Length != 5)
                            zip = string.Empty;
                    }
                    string prm = GetPrmXml(parsedAddress.StreetLine, parsedAddress.City, parsedAddress.State, zip);
                    request.AddParameter("XML", prm, ParameterType.GetOrPost);

                    IRestResponse<AddressValidateResponse> response = await _uspsClient.ExecuteTaskAsync<AddressValidateResponse>(request);
                    // Success needs HTTP 200, at least one returned address, and an Error list
                    // that is present but empty. A missing Error list fails the same way as a list
                    // with entries.
                    if (response.StatusCode == HttpStatusCode.OK && response.Data?.Addresses?.Count > 0
                        && response.Data.Addresses[0].Error != null
                        && response.Data.Addresses[0].Error.Count == 0)
                    {
                        // The parser's leading and trailing text is put back unchanged around the
                        // corrected address.
                        returnValues.Add(string.Format("{0}{1}{2}", parsedAddress.PreData,
                            response.Data.Addresses[0].FullAddress, parsedAddress.PostData));
                    }
                    else
                    {
                        throw new UnableToFixAddressException();
                    }
                }
            });

            await t;
            return returnValues;
        }

        #endregion

        #region Local methods and classes

        private string GetPrmXml(string street, string city, string state, string zip)
        {
            return ADDRESS_VERIFY_XML.Replace("{UserID}", SecurityElement.Escape(USPS_API_ID))
                .Replace("{Street}", SecurityElement.Escape(street))
                .Replace("{City}", SecurityElement.Escape(city))
                .Replace("{State}", SecurityElement.Escape(state))
                .Replace("{ZIP}", SecurityElement.Escape(zip));
        }

        private class AddressValidateResponse
        {
            public List<Address> Addresses { get; set; }
        }

        private class Address
        {
            public string Address2 { get; set; }
            public string City { get; set; }
            public string State { get; set; }
            public string Zip5 { get; set; }
            public string Zip4 { get; set; }
            public List<AddressError> Error { get; set; }

            /// <summary>
            /// Builds two lines: the street, then city, state and ZIP+4. For example, City
            /// Springfield, State IL, Zip5 62701 and Zip4 1234 give "Springfield, IL 62701-1234".
            /// </summary>
            public string FullAddress { get { return string.Format("{0}{1}{2}, {3} {4}-{5}",
                Address2, Environment.NewLine, City, State, Zip5, Zip4); } }
        }

        private class AddressError
        {
            public int Number { get; set; }
        }

        #endregion

    }
}
