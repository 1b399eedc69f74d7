using System.Linq;

namespace FireFormPDF
{
    /// <summary>
    /// Joins a payer's first and last name, leaving out empty parts.
    /// </summary>
    public class PayerFullNameFormatter
    {
        public string First { get; set; }
        public string Last { get; set; }

        public string Format()
        {
            return string.Join(" ", new[] { First, Last }.Where(part => !string.IsNullOrWhiteSpace(part)));
        }
    }

    /// <summary>
    /// Joins first name, middle initial, last name and suffix, as "Ann B Lee Jr".
    /// </summary>
    public class FullNameFormatter
    {
        public string First { get; set; }
        public string Middle { get; set; }
        public string Last { get; set; }
        public string Suffix { get; set; }

        public string Format()
        {
            return string.Join(" ", new[] { First, Middle, Last, Suffix }.Where(part => !string.IsNullOrWhiteSpace(part)));
        }
    }

    /// <summary>
    /// Builds an address's last line, as "Austin, TX 78701". A country other than US follows the ZIP.
    /// </summary>
    public class CityStateZipCountryFormatter
    {
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
        public string Country { get; set; }

        public string Format()
        {
            string stateZipCountry = string.Join(" ", new[] { State, Zip, Country == "US" ? null : Country }
                .Where(part => !string.IsNullOrWhiteSpace(part)));
            return string.Join(", ", new[] { City, stateZipCountry }.Where(part => !string.IsNullOrWhiteSpace(part)));
        }
    }
}
