/*
 * Plain data classes that RestSharp fills from a contacts feed, with DeserializeAs mapping the
 * feed's field names onto these property names. A contact has a name, an organization, and lists
 * of phone numbers, postal addresses and emails. Each list item keeps its rel label in Schema and
 * its text in Value.
 */
using System;
using System.Collections.Generic;
using System.Text;
using RestSharp.Deserializers;

namespace DYMO.Application.Shared.Helpers
{
    public class GoogleContactEntry
    {
        #region required fields

        [DeserializeAs(Name = "title")]
        public string Name { get; set; }

        #endregion

        #region phone, address, email

        public GoogleContactOrg Organization { get; set; }

        [DeserializeAs(Name = "phoneNumbers")]
        public List<GoogleContactPhoneNumber> PhoneNumbers { get; set; }

        [DeserializeAs(Name = "postalAddresses")]
        public List<GoogleContactPostalAddress> PostalAddresses { get; set; }

        [DeserializeAs(Name = "emails")]
        public List<GoogleContactEmail> Emails { get; set; }

        #endregion
    }

    public class GoogleContactPhoneNumber
    {
        [DeserializeAs(Name = "rel")]
        public string Schema { get; set; }
        public string Value { get; set; }
    }

    public class GoogleContactEmail
    {
        [DeserializeAs(Name = "rel")]
        public string Schema { get; set; }

        [DeserializeAs(Name = "address")]
        public string Value { get; set; }
    }

    public class GoogleContactPostalAddress
    {
        private string _value;

        [DeserializeAs(Name = "rel")]
        public string Schema { get; set; }
        public string Value
        {
            get { return _value; }
            set
            {
                // A null or empty value is ignored, so any earlier value stays in place.
                if (!string.IsNullOrEmpty(value))
                {
                    // Splitting on both line-break characters and dropping empty entries collapses
                    // CRLF pairs and blank lines. For example, "A\r\n\r\nB" becomes the lines A
                    // and B, rejoined with the platform newline, and the final newline is trimmed.
                    var lines = value.Split(new char[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
                    var sb = new StringBuilder();
                    foreach (var line in lines)
                        sb.AppendLine(line);
                    _value = sb.ToString().Trim();
                }
            }
        }
    }

    public class GoogleContactOrg
    {
        [DeserializeAs(Name = "orgName")]
        public string Name { get; set; }

        [DeserializeAs(Name = "orgTitle")]
        public string Title { get; set; }
    }
}
