/*
 * Lists the stored fields of a 2026 1099-S record as read-write properties, grouped by prefix:
 * filer, then transferor, then the box values, ending with the account number and the corrected
 * flag. Text fields are declared as plain strings. Amounts, dates and flags are nullable value
 * types, so an unset amount or date reads as null rather than zero or a default date.
 */
using System;

namespace FireFormInterfaces.Forms2026
{
    /// <summary>
    /// The stored fields of a 2026 1099-S record, as the database operations read and set them.
    /// </summary>
    public interface I_1099_S
    {
        /// <summary>
        /// Id has a setter, which lets a caller build an object holding only its Id and hand it to
        /// Select to be filled.
        /// </summary>
        long Id { get; set; }
        /// <summary>
        /// Nullable flags keep null apart from false; the IsTrue test treats both as not set.
        /// </summary>
        bool? VOID_ { get; set; }
        string FILERS_federal_ID_no_ { get; set; }
        string FILERS_firstname_ { get; set; }
        string FILERS_lastname_ { get; set; }
        string FILERS_Name1_ { get; set; }
        string FILERS_address1_ { get; set; }
        string FILERS_address2_ { get; set; }
        string FILERS_city_ { get; set; }
        string FILERS_state_ { get; set; }
        string FILERS_ZIP_code_ { get; set; }
        string FILERS_country_code_ { get; set; }
        string FILERS_telephone_number_ { get; set; }
        string FILERS_email_ { get; set; }
        string FILERS_contact_name_ { get; set; }
        string TRANSFERORS_TIN_ { get; set; }
        string TRANSFERORS_Name1_ { get; set; }
        string TRANSFERORS_middle_ { get; set; }
        string TRANSFERORS_Name2_ { get; set; }
        string TRANSFERORS_suffix_ { get; set; }
        string TRANSFERORS_businessname_ { get; set; }
        string TRANSFERORS_Address1_ { get; set; }
        string TRANSFERORS_Address2_ { get; set; }
        string TRANSFERORS_city_ { get; set; }
        string TRANSFERORS_state_ { get; set; }
        string TRANSFERORS_country_ { get; set; }
        string TRANSFERORS_ZIP_ { get; set; }
        string TRANSFERORS_phone_ { get; set; }
        string TRANSFERORS_email_ { get; set; }
        /// <summary>
        /// A null closing date is never inside an IsBetween range and counts as empty under
        /// IsEmpty.
        /// </summary>
        DateTime? Date_closing_ { get; set; }
        decimal? Gross_proceeds_ { get; set; }
        decimal? Cash_gross_proceeds_ { get; set; }
        decimal? Digital_gross_proceeds_ { get; set; }
        string Address_legal_description_ { get; set; }
        decimal? Buyers_realestate_tax_ { get; set; }
        bool? transferor_received_property_ { get; set; }
        bool? transferor_foreign_person_ { get; set; }
        string Code_for_digital_asset_received_ { get; set; }
        string Name_of_digital_asset_received_ { get; set; }
        /// <summary>
        /// The number of digital assets is held as text, so the decimal tests do not apply to it.
        /// </summary>
        string Number_of_digital_assets_received_ { get; set; }
        DateTime? Date_digital_asset_received_ { get; set; }
        string Account_number_ { get; set; }
        /// <summary>
        /// Like VOID_, null and false differ here.
        /// </summary>
        bool? CORRECTED_ { get; set; }
    }
}
