/*
 * Extension tests on strings, nullable amounts and dates, and nullable flags, used by the form
 * rules and by the name formatters to drop empty parts. None of them throws on a null value except
 * Truncate. A missing value counts as empty, never matches a pattern, is never true and is never
 * between bounds.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace FireFormValidations
{
    /// <summary>
    /// The value tests that the form rules are written with.
    /// </summary>
    public static class ValidationExtensions
    {
        public static bool IsEmpty(this string value)
        {
            // A string of only whitespace counts as empty, the same as null or "".
            return string.IsNullOrWhiteSpace(value);
        }

        public static bool IsEmpty(this decimal? value)
        {
            return !value.HasValue;
        }

        public static bool IsEmpty(this DateTime? value)
        {
            return !value.HasValue;
        }

        public static bool IsMatch(this string value, string pattern)
        {
            // Without anchors in the pattern, a match anywhere counts, so \d{5} matches "a12345b".
            return value != null && Regex.IsMatch(value, pattern);
        }

        /// <summary>
        /// Matches the amount's invariant-culture text, so 1234.5m is tested as "1234.5".
        /// </summary>
        public static bool IsMatch(this decimal? value, string pattern)
        {
            // The invariant text keeps the decimal point and the stored scale, so 1234.50m is
            // tested as "1234.50", not "1234.5".
            return value.HasValue && Regex.IsMatch(value.Value.ToString(CultureInfo.InvariantCulture), pattern);
        }

        public static bool IsEqual(this string value, string other)
        {
            // The comparison is ordinal and case-sensitive, so "tx" does not equal "TX", while two
            // nulls are equal.
            return string.Equals(value, other, StringComparison.Ordinal);
        }

        public static bool IsEqual(this decimal? value, decimal? other)
        {
            // Two nulls are equal, but null does not equal 0.
            return value == other;
        }

        /// <summary>
        /// Both bounds are written MM/dd/yyyy and count as inside the range.
        /// </summary>
        public static bool IsBetween(this DateTime? value, string from, string to)
        {
            // Only the date part is compared, so a value at any time on the last day is inside the
            // range. A bound not written as MM/dd/yyyy makes ParseExact throw.
            return value.HasValue
                && value.Value.Date >= DateTime.ParseExact(from, "MM/dd/yyyy", CultureInfo.InvariantCulture)
                && value.Value.Date <= DateTime.ParseExact(to, "MM/dd/yyyy", CultureInfo.InvariantCulture);
        }

        public static bool IsTrue(this bool? value)
        {
            return value == true;
        }

        public static string Truncate(this string value, int length)
        {
            // A string no longer than the limit comes back unchanged. A null string throws here.
            return value.Length <= length ? value : value.Substring(0, length);
        }
    }
}
