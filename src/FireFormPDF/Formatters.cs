using System.Linq;
using FireFormValidations;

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
            return FormatterParts.Join(" ", First, Last);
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
            return FormatterParts.Join(" ", First, Middle, Last, Suffix);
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
            return FormatterParts.Join(", ", City, FormatterParts.Join(" ", State, Zip, Country == "US" ? null : Country));
        }
    }

    internal static class FormatterParts
    {
        /// <summary>
        /// Joins the parts that are not empty.
        /// </summary>
        internal static string Join(string separator, params string[] parts)
        {
            return string.Join(separator, parts.Where(part => !part.IsEmpty()));
        }
    }
}
