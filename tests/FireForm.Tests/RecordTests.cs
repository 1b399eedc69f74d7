/*
 * Checks the _1099_S record itself. It covers how the payer and recipient interface setters cut
 * and upper-case values into the boxes and build the combined name and address lines. It also
 * covers how Validate reports each broken rule in its Result text and accepts the edge values the
 * rules allow, and how ToFieldData turns the boxes into typed field data. Every validation case
 * starts from Records.Complete, which validates clean, and changes one thing.
 */
using System;
using System.Linq;
using FireFormData.Forms2026;
using FireFormInterfaces;
using FireFormPDF;
using Xunit;

namespace FireForm.Tests
{
    public class RecordTests
    {
        [Fact]
        public void HoldsValuesCutToTheirBoxesAndBuildsTheCombinedLines()
        {
            // Values set through IFireFormPayer and IFireFormRecipient are reshaped on the way in.
            // The TIN 12-3456789-999 is cut to its first eleven characters, 12-3456789-, state and
            // country codes are upper-cased, and the middle name keeps only its first letter.
            var record = new _1099_S { FILERS_firstname_ = "Jo", FILERS_lastname_ = "Smith", FILERS_city_ = "Austin", FILERS_ZIP_code_ = "78701" };
            IFireFormPayer payer = record;
            payer.TinNumber = "12-3456789-999";
            payer.State = "tx";
            IFireFormRecipient recipient = record;
            recipient.FirstName = "Ann";
            recipient.MiddleName = "Bea";
            recipient.LastName = "Lee";
            recipient.Suffix = "Jr";
            recipient.City = "Toronto";
            recipient.State = "on";
            recipient.Country = "ca";
            recipient.PostalCode = "M5V 2T6";

            Assert.Equal("12-3456789-", record.FILERS_federal_ID_no_);
            Assert.Equal("TX", record.FILERS_state_);
            Assert.Equal("B", record.TRANSFERORS_middle_);
            Assert.Equal("CA", record.TRANSFERORS_country_);
            // Combined names join their parts with single spaces, and the recipient's adds the
            // suffix. The city line reads City, ST ZIP, and for the Canadian recipient the country
            // code CA follows the postal code.
            Assert.Equal("Jo Smith", record.FILERS_combined_name_);
            Assert.Equal("Ann B Lee Jr", record.TRANSFERORS_combined_name_);
            Assert.Equal("Austin, TX 78701", record.FILERS_city_state_country_zip_);
            Assert.Equal("Toronto, ON M5V 2T6 CA", record.TRANSFERORS_city_state_country_zip_);
        }

        [Fact]
        public void ValidatesACompleteRecordAndReportsAMissingFilerCity()
        {
            // The complete record must validate, with Result shown if it fails, and the result
            // echoes the record's Id.
            var record = Records.Complete(7);
            var valid = record.Validate();
            Assert.True(valid.IsValid, valid.Result);
            Assert.Equal(7, valid.Id);

            // An empty filer city is reported as required in the JSON-like Result and the payer
            // flag turns false, while no recipient flag appears at all.
            record.FILERS_city_ = "";
            var invalid = record.Validate();
            Assert.False(invalid.IsValid);
            Assert.Contains("\"FILERS_city_\":\"This field is required.\"", invalid.Result);
            Assert.Contains("\"isPayerValid\":\"false\"", invalid.Result);
            Assert.DoesNotContain("isRecipientValid", invalid.Result);
        }

        [Theory]
        [InlineData("no Box 2, Box 6 zero", "\"Gross_proceeds_\":\"There must be a value in Box 2 or Box 6. Box 2 can be zero")]
        [InlineData("corrected, no Box 2 or 6", "\"Buyers_realestate_tax_\":\"There must be a value in Box 2 or Box 6. Zero is accepted.\"")]
        [InlineData("Box 2 zero without Box 4", "\"transferor_received_property_\":\"Box 4 must be checked when zero is entered in Box 2.\"")]
        [InlineData("negative Box 2", "\"Gross_proceeds_\":\"Please enter a valid amount.\"")]
        [InlineData("payer SSN without names", "\"FILERS_firstname_\":\"Payer's first name is required if TIN type is SSN.\"")]
        [InlineData("recipient EIN without business name", "\"TRANSFERORS_businessname_\":\"Recipient's business or entity name is required when TIN type is EIN.\"")]
        [InlineData("account is the transferor TIN", "\"Account_number_\":\"Account number cannot be the transferor's TIN.\"")]
        [InlineData("account starts with a hyphen", "\"Account_number_\":\"Only characters including A-Z")]
        [InlineData("closing after 2026", "\"Date_closing_\":\"Date in Box 1 must be between 1/1/1800 and 12/31/2026.\"")]
        [InlineData("unknown recipient country", "\"TRANSFERORS_country_\":\"Please enter a valid country code.\"")]
        [InlineData("unknown US state", "\"TRANSFERORS_state_\":\"Please enter a valid state code.\"")]
        [InlineData("unknown Canadian province", "\"TRANSFERORS_state_\":\"Please enter a valid Canadian Province or Territory code")]
        public void ReportsEachBrokenRule(string change, string expected)
        {
            // Each case breaks one rule on a valid record. With Box 2 empty and Box 6 zero, an
            // uncorrected form fails, though the same on a corrected form passes below. A payer
            // TIN shaped 123-45-6789 demands names, and a recipient TIN shaped 98-7654321 demands
            // a business name, which whitespace alone does not supply. The account 12345-0001
            // matches record 1's TIN 123-45-0001 once the hyphens are set aside.
            var record = Records.Complete(1);
            switch (change)
            {
                case "no Box 2, Box 6 zero": record.Gross_proceeds_ = null; record.Buyers_realestate_tax_ = 0m; break;
                case "corrected, no Box 2 or 6": record.CORRECTED_ = true; record.Gross_proceeds_ = null; record.Buyers_realestate_tax_ = null; break;
                case "Box 2 zero without Box 4": record.Gross_proceeds_ = 0m; record.transferor_received_property_ = false; break;
                case "negative Box 2": record.Gross_proceeds_ = -5m; break;
                case "payer SSN without names": record.FILERS_federal_ID_no_ = "123-45-6789"; record.FILERS_firstname_ = null; break;
                case "recipient EIN without business name": record.TRANSFERORS_TIN_ = "98-7654321"; record.TRANSFERORS_businessname_ = " "; break;
                case "account is the transferor TIN": record.Account_number_ = "12345-0001"; break;
                case "account starts with a hyphen": record.Account_number_ = "-A1"; break;
                case "closing after 2026": record.Date_closing_ = new DateTime(2027, 1, 1); break;
                case "unknown recipient country": record.TRANSFERORS_country_ = "ZZ"; break;
                case "unknown US state": record.TRANSFERORS_state_ = "ZZ"; break;
                // With country CA the state is checked against Canadian codes, so TX, valid in the
                // US, is refused.
                case "unknown Canadian province": record.TRANSFERORS_country_ = "CA"; record.TRANSFERORS_state_ = "TX"; break;
            }
            // Each change must make the record invalid, and its expected message must appear as a
            // fragment of the Result text.
            var result = record.Validate();
            Assert.False(result.IsValid);
            Assert.Contains(expected, result.Result);
        }

        [Fact]
        public void AcceptsTheEdgesThatTheRulesAllow()
        {
            // A corrected form passes with no Box 2 when Box 6 is zero, unlike the uncorrected
            // case in ReportsEachBrokenRule.
            var corrected = Records.Complete(1);
            corrected.CORRECTED_ = true;
            corrected.Gross_proceeds_ = null;
            corrected.Buyers_realestate_tax_ = 0m;
            Assert.True(corrected.Validate().IsValid);

            var boxFour = Records.Complete(2);
            // A zero Box 2 passes here because the complete record already has Box 4 checked.
            boxFour.Gross_proceeds_ = 0m;
            Assert.True(boxFour.Validate().IsValid);

            var lastDay = Records.Complete(3);
            // The upper date bound still admits the afternoon of its last day.
            lastDay.Date_closing_ = new DateTime(2026, 12, 31, 15, 0, 0);
            Assert.True(lastDay.Validate().IsValid);
        }

        [Fact]
        public void ListsOneFieldPerBoxOfTheMatchingType()
        {
            // ToFieldData gives one field per property except Id, each named after its property
            // with a # suffix.
            var record = Records.Complete(1);
            var fields = record.ToFieldData();

            var properties = typeof(_1099_S).GetProperties().Where(p => p.Name != nameof(_1099_S.Id)).ToList();
            Assert.Equal(properties.Select(p => p.Name + "#").OrderBy(n => n), fields.Select(f => f.Name).OrderBy(n => n));
            foreach (var field in fields)
            {
                var property = typeof(_1099_S).GetProperty(field.Name.TrimEnd('#'));
                // The field class follows the property type: string, bool? and DateTime? have
                // their own classes and anything else maps to decimal; each field's Value must
                // equal the property's value.
                Type expectedType = property.PropertyType == typeof(string) ? typeof(FieldDataString)
                    : property.PropertyType == typeof(bool?) ? typeof(FieldDataBool)
                    : property.PropertyType == typeof(DateTime?) ? typeof(FieldDataDate)
                    : typeof(FieldDataDecimal);
                Assert.IsType(expectedType, field);
                Assert.Equal(property.GetValue(record), field.GetType().GetProperty("Value").GetValue(field));
            }
        }
    }
}
