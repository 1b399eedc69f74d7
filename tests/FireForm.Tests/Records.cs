/*
 * Builds the valid, fully filled 1099-S record that the database, print and validation tests start
 * from, varying only what depends on the Id and the filer name.
 */
using System;
using FireFormData.Forms2026;

namespace FireForm.Tests
{
    /// <summary>
    /// Each call returns a new record, so a test may change its copy without affecting any other.
    /// </summary>
    internal static class Records
    {
        /// <summary>
        /// A valid record with every stored box filled.
        /// </summary>
        public static _1099_S Complete(long id, string filerName = "Acme Title LLC")
        {
            // The transferor TIN ends in the Id modulo 10000 as four digits: Id 1 gives
            // 123-45-0001, Id 1200 gives 123-45-1200, and Id 10001 repeats 123-45-0001. Box 2 is
            // 250000.50 plus the Id, so Id 2 gives 250002.50. The filer TIN has the 12-3456789
            // shape and the transferor's the 123-45-6789 shape. Box 4 is checked, which lets a
            // zero Box 2 pass validation.
            return new _1099_S
            {
                Id = id,
                VOID_ = false,
                CORRECTED_ = false,
                FILERS_federal_ID_no_ = "12-3456789",
                FILERS_firstname_ = "Jo",
                FILERS_lastname_ = "Smith",
                FILERS_Name1_ = filerName,
                FILERS_address1_ = "100 Main St",
                FILERS_address2_ = "Suite 4",
                FILERS_city_ = "Austin",
                FILERS_state_ = "TX",
                FILERS_ZIP_code_ = "78701",
                FILERS_telephone_number_ = "512-555-0100",
                FILERS_email_ = "filer@acme.com",
                FILERS_contact_name_ = "Jo Smith",
                TRANSFERORS_TIN_ = $"123-45-{id % 10000:0000}",
                TRANSFERORS_Name1_ = "Ann",
                TRANSFERORS_middle_ = "B",
                TRANSFERORS_Name2_ = "Lee",
                TRANSFERORS_suffix_ = "Jr",
                TRANSFERORS_businessname_ = "Lee Holdings",
                TRANSFERORS_Address1_ = "9 Elm St",
                TRANSFERORS_Address2_ = "Apt 2",
                TRANSFERORS_city_ = "Dallas",
                TRANSFERORS_state_ = "TX",
                TRANSFERORS_ZIP_ = "75201",
                TRANSFERORS_phone_ = "214-555-0199",
                TRANSFERORS_email_ = "ann@lee.org",
                Date_closing_ = new DateTime(2026, 3, 15),
                Gross_proceeds_ = 250000.50m + id,
                Cash_gross_proceeds_ = 200000m,
                Digital_gross_proceeds_ = 50000.50m,
                Address_legal_description_ = "9 Elm St, Dallas TX",
                Buyers_realestate_tax_ = 1200.25m,
                transferor_received_property_ = true,
                transferor_foreign_person_ = false,
                Code_for_digital_asset_received_ = "123",
                Name_of_digital_asset_received_ = "Bitcoin",
                Number_of_digital_assets_received_ = "1.5",
                Date_digital_asset_received_ = new DateTime(2026, 2, 1),
                Account_number_ = "ACCT-1"
            };
        }
    }
}
