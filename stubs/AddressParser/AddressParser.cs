// Replacement of the AddressParser package (not served here): own code holding only what the
// address fixer calls. It finds one US address in free text.
using System.Text.RegularExpressions;

namespace AddressParser
{
	/// <summary>
	/// Finds a US postal address in free text.
	/// </summary>
	public class AddressParser
	{
		// A street line that starts with a house number, at the start of a line or after a comma;
		// then, on the next line or after a comma, "City, ST 12345" or "City, ST 12345-6789".
		private static readonly Regex AddressPattern = new Regex(
			@"(?<=^|,[ \t]*)(?<street>\d[^\r\n,]*?)[ \t]*(?:,|\r?\n)[ \t]*" +
			@"(?<city>[A-Za-z][A-Za-z .'-]*?)[ \t]*,[ \t]*(?<state>[A-Za-z]{2})[ \t]+(?<zip>\d{5}(?:-\d{4})?)(?![\d-])",
			RegexOptions.Multiline);

		/// <summary>
		/// The first address in the text, with the text before and after it; null when the text
		/// holds no such address.
		/// </summary>
		public AddressParseResult ParseAddress(string input)
		{
			if (input == null)
			{
				return null;
			}

			Match match = AddressPattern.Match(input);
			if (!match.Success)
			{
				return null;
			}

			return new AddressParseResult
			{
				StreetLine = match.Groups["street"].Value,
				City = match.Groups["city"].Value,
				State = match.Groups["state"].Value.ToUpperInvariant(),
				Zip = match.Groups["zip"].Value,
				PreData = input.Substring(0, match.Index),
				PostData = input.Substring(match.Index + match.Length)
			};
		}
	}

	/// <summary>
	/// An address found by AddressParser.
	/// </summary>
	public class AddressParseResult
	{
		public string StreetLine { get; set; }

		public string City { get; set; }

		public string State { get; set; }

		/// <summary>
		/// Five digits, or five digits, a dash and four digits.
		/// </summary>
		public string Zip { get; set; }

		/// <summary>
		/// The text before the address.
		/// </summary>
		public string PreData { get; set; }

		/// <summary>
		/// The text after the address.
		/// </summary>
		public string PostData { get; set; }
	}
}
