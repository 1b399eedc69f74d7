/*
 * Holds one 1099-S record: filer and transferor identity, address and contact fields, proceeds,
 * property and digital-asset fields. It checks the record against the form's rules and flattens it
 * into FieldData entries. String properties cap their length on both get and set, and the explicit
 * interface members map generic payer and recipient names onto the form's own properties. Validate
 * clears the shared _formErrors list and runs PayerValidation, RecipientValidation and
 * FormValidation in that order, each feeding ValidateTrue. It then groups the failures by field
 * into one JSON-like string. PayerToField and RecipientToField translate interface member names
 * back to property names so every error is keyed by the form's own field names.
 */
using FireFormInterfaces;
using FireFormPDF;
using FireFormValidations;
using System.Collections.Generic;
using System.Linq;
using FireFormInterfaces.Forms2026;
using System.Text.RegularExpressions;
using System;

namespace FireFormData.Forms2026
{
    /// <summary>
    /// The attributes tag the class with its year and form type and link it to
    /// _1099_S_DatabaseOperations. The class implements the payer, payer-contact, payer-names,
    /// recipient and recipient-business-name interfaces, so every `this is` test on those
    /// interfaces inside the validation methods succeeds for this class.
    /// </summary>
    [FormYear(2026)]
    [FormType("1099-S")]
    [DataObject]
	[DataOperationClass(typeof(_1099_S_DatabaseOperations))]
	public class _1099_S : I_1099_S, IId,
		IFormValidation,
		IFireFormPayer, IFireFormPayerContact, IFireFormPayerNames,
		IFireFormRecipient, IFireFormRecipientBusinessName
    {
        /// <summary>
        /// The array is empty, so StateFilingList returns an empty list for this form.
        /// </summary>
        private static readonly string[] StateFiling = new string[] {};
        /// <summary>
        /// Returns a new list built from the static array, so a caller that adds to or removes from
        /// the result does not change the shared array or what later callers receive.
        /// </summary>
        public List<string> StateFilingList()
        {
            return new List<string> (StateFiling);
        }
		/// <summary>
		/// Validate clears this list at the start of each call, so it only ever holds failures from
		/// the current run. Each entry is one failed rule for one field; a rule that names several
		/// fields adds one entry per field.
		/// </summary>
		private List<ValidatorResult> _formErrors = new List<ValidatorResult>();
        /// <summary>
        /// Property names counted as payer fields. If any of them fails, the result string gets an
        /// "isPayerValid":"false" entry. Validate adds the names again on every call, and the
        /// HashSet ignores the repeats.
        /// </summary>
        private HashSet<string> _payerFields = new HashSet<string>();
        /// <summary>
        /// Property names counted as recipient fields, used the same way as _payerFields to add
        /// "isRecipientValid":"false" to the result string.
        /// </summary>
        private HashSet<string> _recipientFields = new HashSet<string>();
		
		#region Constructor(s)

		/// <summary>
		/// Presets both country codes, so a new record already passes the payer "Only US" country
		/// rule and the recipient country-required rule before any data is entered.
		/// </summary>
		public _1099_S()
		{
            //defaults
            FILERS_country_code_ = "US";
            // The value goes through the uppercasing setter, so it is stored as "US".
            // TRANSFERORS_country_ decides later which state, ZIP and phone rules apply to the
            // recipient.
            TRANSFERORS_country_ = "US";
        }

		#endregion Constructor(s)

		#region Properties
		
		public long Id { get; set; }

		/// <summary>
		/// Nullable, so null (never set) is kept apart from an explicit false. ToFieldData passes
		/// the nullable value through unchanged.
		/// </summary>
		public bool? VOID_ { get; set; }

		/// <summary>
		/// The same pattern repeats for every string property: the value is cut by Truncate on set
		/// and again on get, with the same limit. The null-conditional operator skips the call for
		/// null, so null stays null. Here the limit is 11, which fits a TIN written with dashes,
		/// such as 12-3456789 (10 characters) or 123-45-6789 (11 characters), the two shapes
		/// PayerValidation tests for.
		/// </summary>
		public string FILERS_federal_ID_no_ { get => _FILERS_federal_ID_no_?.Truncate(11);
			set => _FILERS_federal_ID_no_ = value?.Truncate(11); }
		private string _FILERS_federal_ID_no_;
        

		/// <summary>
		/// Capped at 20 characters. PayerValidation requires this first name when the payer TIN has
		/// the ###-##-#### shape, and it feeds FILERS_combined_name_.
		/// </summary>
		public string FILERS_firstname_ { get => _FILERS_firstname_?.Truncate(20);
			set => _FILERS_firstname_ = value?.Truncate(20); }
		private string _FILERS_firstname_;
        

		public string FILERS_lastname_ { get => _FILERS_lastname_?.Truncate(20);
			set => _FILERS_lastname_ = value?.Truncate(20); }
		private string _FILERS_lastname_;
        

		/// <summary>
		/// Mapped to IFireFormPayer.Name, so the business-name checks and the character check in
		/// PayerValidation read this value.
		/// </summary>
		public string FILERS_Name1_ { get => _FILERS_Name1_?.Truncate(60);
			set => _FILERS_Name1_ = value?.Truncate(60); }
		private string _FILERS_Name1_;
        

		public string FILERS_address1_ { get => _FILERS_address1_?.Truncate(40);
			set => _FILERS_address1_ = value?.Truncate(40); }
		private string _FILERS_address1_;
        

		public string FILERS_address2_ { get => _FILERS_address2_?.Truncate(40);
			set => _FILERS_address2_ = value?.Truncate(40); }
		private string _FILERS_address2_;
        

		public string FILERS_city_ { get => _FILERS_city_?.Truncate(70);
			set => _FILERS_city_ = value?.Truncate(70); }
		private string _FILERS_city_;
        

		/// <summary>
		/// The null-conditional covers the whole chain, so null is returned without ToUpper being
		/// called. Any other value is cut to 2 characters and uppercased, so "ny" is stored as "NY"
		/// and then matches the uppercase state list in PayerValidation.
		/// </summary>
		public string FILERS_state_ { get => _FILERS_state_?.Truncate(2).ToUpper();
			set => _FILERS_state_ = value?.Truncate(2).ToUpper(); }
		private string _FILERS_state_;
        

		public string FILERS_ZIP_code_ { get => _FILERS_ZIP_code_?.Truncate(15);
			set => _FILERS_ZIP_code_ = value?.Truncate(15); }
		private string _FILERS_ZIP_code_;
        

		/// <summary>
		/// Cut to 2 characters and uppercased, like the state. PayerValidation accepts only "US"
		/// here, which is also the constructor default.
		/// </summary>
		public string FILERS_country_code_ { get => _FILERS_country_code_?.Truncate(2).ToUpper();
			set => _FILERS_country_code_ = value?.Truncate(2).ToUpper(); }
		private string _FILERS_country_code_;
        

		/// <summary>
		/// Up to 15 characters. The phone pattern in PayerValidation applies only when the payer
		/// country is empty, US or CA.
		/// </summary>
		public string FILERS_telephone_number_ { get => _FILERS_telephone_number_?.Truncate(15);
			set => _FILERS_telephone_number_ = value?.Truncate(15); }
		private string _FILERS_telephone_number_;
        

		public string FILERS_email_ { get => _FILERS_email_?.Truncate(250);
			set => _FILERS_email_ = value?.Truncate(250); }
		private string _FILERS_email_;
        

		public string FILERS_contact_name_ { get => _FILERS_contact_name_?.Truncate(35);
			set => _FILERS_contact_name_ = value?.Truncate(35); }
		private string _FILERS_contact_name_;
        

		/// <summary>
		/// Computed on each read from the current first and last names, with no backing field.
		/// Changing either name changes this value the next time ToFieldData runs.
		/// </summary>
		public string FILERS_combined_name_ => new PayerFullNameFormatter()
		{
			First = FILERS_firstname_,
			Last = FILERS_lastname_
		}.Format();
		

		/// <summary>
		/// Built on each read from the transferor's first, middle, last and suffix.
		/// TRANSFERORS_businessname_ is not part of this value.
		/// </summary>
		public string TRANSFERORS_combined_name_ => new FullNameFormatter()
		{
			First = TRANSFERORS_Name1_,
			Middle = TRANSFERORS_middle_,
			Last = TRANSFERORS_Name2_,
			Suffix = TRANSFERORS_suffix_
		}.Format();
		

		public string TRANSFERORS_TIN_ { get => _TRANSFERORS_TIN_?.Truncate(11);
			set => _TRANSFERORS_TIN_ = value?.Truncate(11); }
		private string _TRANSFERORS_TIN_;
        

		public string TRANSFERORS_Name1_ { get => _TRANSFERORS_Name1_?.Truncate(70);
			set => _TRANSFERORS_Name1_ = value?.Truncate(70); }
		private string _TRANSFERORS_Name1_;
        

		/// <summary>
		/// Kept to one character. The MiddleName rule in RecipientValidation also requires that
		/// character to be a letter.
		/// </summary>
		public string TRANSFERORS_middle_ { get => _TRANSFERORS_middle_?.Truncate(1);
			set => _TRANSFERORS_middle_ = value?.Truncate(1); }
		private string _TRANSFERORS_middle_;
        

		public string TRANSFERORS_Name2_ { get => _TRANSFERORS_Name2_?.Truncate(40);
			set => _TRANSFERORS_Name2_ = value?.Truncate(40); }
		private string _TRANSFERORS_Name2_;
        

		public string TRANSFERORS_suffix_ { get => _TRANSFERORS_suffix_?.Truncate(20);
			set => _TRANSFERORS_suffix_ = value?.Truncate(20); }
		private string _TRANSFERORS_suffix_;
        

		/// <summary>
		/// Mapped to IFireFormRecipientBusinessName.BusinessName. RecipientValidation requires it
		/// when the transferor TIN has the ##-####### shape, or when neither name pattern applies
		/// and a first or last name is missing.
		/// </summary>
		public string TRANSFERORS_businessname_ { get => _TRANSFERORS_businessname_?.Truncate(40);
			set => _TRANSFERORS_businessname_ = value?.Truncate(40); }
		private string _TRANSFERORS_businessname_;
        

		public string TRANSFERORS_Address1_ { get => _TRANSFERORS_Address1_?.Truncate(70);
			set => _TRANSFERORS_Address1_ = value?.Truncate(70); }
		private string _TRANSFERORS_Address1_;
        

		public string TRANSFERORS_Address2_ { get => _TRANSFERORS_Address2_?.Truncate(70);
			set => _TRANSFERORS_Address2_ = value?.Truncate(70); }
		private string _TRANSFERORS_Address2_;
        

		public string TRANSFERORS_city_ { get => _TRANSFERORS_city_?.Truncate(60);
			set => _TRANSFERORS_city_ = value?.Truncate(60); }
		private string _TRANSFERORS_city_;
        

		/// <summary>
		/// Uppercased like the filer state. It is checked against the US state list only when
		/// TRANSFERORS_country_ is "US", and against the province list when the country is "CA".
		/// </summary>
		public string TRANSFERORS_state_ { get => _TRANSFERORS_state_?.Truncate(2).ToUpper();
			set => _TRANSFERORS_state_ = value?.Truncate(2).ToUpper(); }
		private string _TRANSFERORS_state_;
        

		/// <summary>
		/// Cut to 2 characters and uppercased. RecipientValidation checks it against a fixed list
		/// of two-letter codes, and it selects which state, ZIP and phone rules apply to the
		/// transferor.
		/// </summary>
		public string TRANSFERORS_country_ { get => _TRANSFERORS_country_?.Truncate(2).ToUpper();
			set => _TRANSFERORS_country_ = value?.Truncate(2).ToUpper(); }
		private string _TRANSFERORS_country_;
        

		public string TRANSFERORS_ZIP_ { get => _TRANSFERORS_ZIP_?.Truncate(15);
			set => _TRANSFERORS_ZIP_ = value?.Truncate(15); }
		private string _TRANSFERORS_ZIP_;
        

		public string TRANSFERORS_phone_ { get => _TRANSFERORS_phone_?.Truncate(25);
			set => _TRANSFERORS_phone_ = value?.Truncate(25); }
		private string _TRANSFERORS_phone_;
        

		public string TRANSFERORS_email_ { get => _TRANSFERORS_email_?.Truncate(250);
			set => _TRANSFERORS_email_ = value?.Truncate(250); }
		private string _TRANSFERORS_email_;
        

		/// <summary>
		/// Box 1 in the validation messages. FormValidation requires it and checks it against the
		/// range passed to IsBetween.
		/// </summary>
		public DateTime? Date_closing_ { get; set; }

		/// <summary>
		/// Box 2 in the messages. Together with Buyers_realestate_tax_ and CORRECTED_, it drives
		/// the "value in Box 2 or Box 6" rules. An entered zero also requires
		/// transferor_received_property_ on an uncorrected form.
		/// </summary>
		public decimal? Gross_proceeds_ { get; set; }

		/// <summary>
		/// Box 2b in the messages. Only its digit-count pattern is checked.
		/// </summary>
		public decimal? Cash_gross_proceeds_ { get; set; }

		/// <summary>
		/// Box 2c in the messages. Only its digit-count pattern is checked.
		/// </summary>
		public decimal? Digital_gross_proceeds_ { get; set; }

		/// <summary>
		/// Stores up to 120 characters, but FormValidation rejects anything over 39 characters. A
		/// 50-character description is kept whole and still fails validation.
		/// </summary>
		public string Address_legal_description_ { get => _Address_legal_description_?.Truncate(120);
			set => _Address_legal_description_ = value?.Truncate(120); }
		private string _Address_legal_description_;
        

		/// <summary>
		/// Box 6 in the messages. On an uncorrected form, a zero here does not satisfy the "Box 2
		/// or Box 6" rule. On a corrected form, any entered value, zero included, does.
		/// </summary>
		public decimal? Buyers_realestate_tax_ { get; set; }

		/// <summary>
		/// Box 4 in the messages. An uncorrected form with zero in Box 2 must have this set to
		/// true.
		/// </summary>
		public bool? transferor_received_property_ { get; set; }

		public bool? transferor_foreign_person_ { get; set; }

		/// <summary>
		/// Box 8a in the messages. The stored limit of 9 matches FormValidation's rule of one to
		/// nine digits only.
		/// </summary>
		public string Code_for_digital_asset_received_ { get => _Code_for_digital_asset_received_?.Truncate(9);
			set => _Code_for_digital_asset_received_ = value?.Truncate(9); }
		private string _Code_for_digital_asset_received_;
        

		public string Name_of_digital_asset_received_ { get => _Name_of_digital_asset_received_?.Truncate(35);
			set => _Name_of_digital_asset_received_ = value?.Truncate(35); }
		private string _Name_of_digital_asset_received_;
        

		/// <summary>
		/// Held as a string, not a number, so FormValidation applies no numeric rule to it.
		/// </summary>
		public string Number_of_digital_assets_received_ { get => _Number_of_digital_assets_received_?.Truncate(41);
			set => _Number_of_digital_assets_received_ = value?.Truncate(41); }
		private string _Number_of_digital_assets_received_;
        

		public DateTime? Date_digital_asset_received_ { get; set; }

		/// <summary>
		/// Checked in FormValidation for allowed characters, for its first character, and for not
		/// matching either TIN once non-digits are removed.
		/// </summary>
		public string Account_number_ { get => _Account_number_?.Truncate(20);
			set => _Account_number_ = value?.Truncate(20); }
		private string _Account_number_;
        

		/// <summary>
		/// Selects between the two "Box 2 or Box 6" rules in FormValidation and switches off the
		/// Box 4 rule when true. Null counts as not corrected.
		/// </summary>
		public bool? CORRECTED_ { get; set; }

		/// <summary>
		/// Combined on each read from the current filer city, state, ZIP and country. Because those
		/// getters already truncate and uppercase, the combined text uses the capped values.
		/// </summary>
		public string FILERS_city_state_country_zip_ => new CityStateZipCountryFormatter()
		{
			City = FILERS_city_,
			State = FILERS_state_,
			Zip = FILERS_ZIP_code_,
			Country = FILERS_country_code_
		}.Format();
		

		/// <summary>
		/// The transferor version of the combined line, built the same way from the transferor
		/// city, state, ZIP and country.
		/// </summary>
		public string TRANSFERORS_city_state_country_zip_ => new CityStateZipCountryFormatter()
		{
			City = TRANSFERORS_city_,
			State = TRANSFERORS_state_,
			Zip = TRANSFERORS_ZIP_,
			Country = TRANSFERORS_country_
		}.Format();
		


		#region FireForm Interface Conversions
		

		/// <summary>
		/// Each explicit interface member reads and writes the matching form property, so data set
		/// through an interface still passes through that property's truncation and uppercasing.
		/// Setting IFireFormPayer.TinNumber to a 14-character string stores only 11.
		/// </summary>
		string? IFireFormPayer.TinNumber { get => FILERS_federal_ID_no_; set => FILERS_federal_ID_no_ = value; }
		

		string? IFireFormPayer.Name { get => FILERS_Name1_; set => FILERS_Name1_ = value; }
		

		string? IFireFormPayer.StreetAddress { get => FILERS_address1_; set => FILERS_address1_ = value; }
		

		string? IFireFormPayer.StreetAddress2 { get => FILERS_address2_; set => FILERS_address2_ = value; }
		

		string? IFireFormPayer.City { get => FILERS_city_; set => FILERS_city_ = value; }
		

		string? IFireFormPayer.State { get => FILERS_state_; set => FILERS_state_ = value; }
		

		string? IFireFormPayer.PostalCode { get => FILERS_ZIP_code_; set => FILERS_ZIP_code_ = value; }
		

		string? IFireFormPayer.Country { get => FILERS_country_code_; set => FILERS_country_code_ = value; }
		

		string? IFireFormPayer.PhoneNumber { get => FILERS_telephone_number_; set => FILERS_telephone_number_ = value; }
		

		string? IFireFormPayer.Email { get => FILERS_email_; set => FILERS_email_ = value; }
		

		string? IFireFormPayerContact.Contact { get => FILERS_contact_name_; set => FILERS_contact_name_ = value; }
		

		string? IFireFormPayerNames.FirstName { get => FILERS_firstname_; set => FILERS_firstname_ = value; }
		

		string? IFireFormPayerNames.LastName { get => FILERS_lastname_; set => FILERS_lastname_ = value; }
		

		/// <summary>
		/// The recipient interface maps onto the transferor fields. FirstName is backed by
		/// TRANSFERORS_Name1_ and LastName by TRANSFERORS_Name2_.
		/// </summary>
		string? IFireFormRecipient.TinNumber { get => TRANSFERORS_TIN_; set => TRANSFERORS_TIN_ = value; }
		

		string? IFireFormRecipient.FirstName { get => TRANSFERORS_Name1_; set => TRANSFERORS_Name1_ = value; }
		

		string? IFireFormRecipient.MiddleName { get => TRANSFERORS_middle_; set => TRANSFERORS_middle_ = value; }
		

		string? IFireFormRecipient.LastName { get => TRANSFERORS_Name2_; set => TRANSFERORS_Name2_ = value; }
		

		string? IFireFormRecipient.Suffix { get => TRANSFERORS_suffix_; set => TRANSFERORS_suffix_ = value; }
		

		string? IFireFormRecipient.StreetAddress1 { get => TRANSFERORS_Address1_; set => TRANSFERORS_Address1_ = value; }
		

		string? IFireFormRecipient.StreetAddress2 { get => TRANSFERORS_Address2_; set => TRANSFERORS_Address2_ = value; }
		

		string? IFireFormRecipient.City { get => TRANSFERORS_city_; set => TRANSFERORS_city_ = value; }
		

		string? IFireFormRecipient.State { get => TRANSFERORS_state_; set => TRANSFERORS_state_ = value; }
		

		string? IFireFormRecipient.Country { get => TRANSFERORS_country_; set => TRANSFERORS_country_ = value; }
		

		string? IFireFormRecipient.PostalCode { get => TRANSFERORS_ZIP_; set => TRANSFERORS_ZIP_ = value; }
		

		string? IFireFormRecipient.PhoneNumber { get => TRANSFERORS_phone_; set => TRANSFERORS_phone_ = value; }
		

		string? IFireFormRecipient.Email { get => TRANSFERORS_email_; set => TRANSFERORS_email_ = value; }
		

		string? IFireFormRecipientBusinessName.BusinessName { get => TRANSFERORS_businessname_; set => TRANSFERORS_businessname_ = value; }
		#endregion FireForm Interface Conversions
		#endregion Properties
		#region Validation
        /// <summary>
        /// Turns an interface member name into the form property that backs it, so failures found
        /// through IFireFormPayer are keyed under names such as FILERS_city_. Those are the names
        /// stored in _payerFields, which is how the isPayerValid flag gets set.
        /// </summary>
        private string PayerToField(string payerFieldName)
        {
            switch (payerFieldName)
            {
                case nameof(IFireFormPayer.TinNumber):
                    return nameof(FILERS_federal_ID_no_);
                case nameof(IFireFormPayerNames.FirstName):
                    return nameof(FILERS_firstname_);
                case nameof(IFireFormPayerNames.LastName):
                    return nameof(FILERS_lastname_);
                case nameof(IFireFormPayer.Name):
                    return nameof(FILERS_Name1_);
                case nameof(IFireFormPayer.StreetAddress):
                    return nameof(FILERS_address1_);
                case nameof(IFireFormPayer.StreetAddress2):
                    return nameof(FILERS_address2_);
                case nameof(IFireFormPayer.City):
                    return nameof(FILERS_city_);
                case nameof(IFireFormPayer.State):
                    return nameof(FILERS_state_);
                case nameof(IFireFormPayer.PostalCode):
                    return nameof(FILERS_ZIP_code_);
                case nameof(IFireFormPayer.Country):
                    return nameof(FILERS_country_code_);
                case nameof(IFireFormPayer.PhoneNumber):
                    return nameof(FILERS_telephone_number_);
                case nameof(IFireFormPayer.Email):
                    return nameof(FILERS_email_);
                case nameof(IFireFormPayerContact.Contact):
                    return nameof(FILERS_contact_name_);
                // An unknown name gives an empty string. An error raised with it would be grouped
                // under an empty field name and would not set isPayerValid.
                default:
                    return "";
            }
        }
        /// <summary>
        /// The recipient counterpart of PayerToField. It must return the same names that are added
        /// to _recipientFields, or a transferor failure would not clear isRecipientValid.
        /// </summary>
        private string RecipientToField(string recipientFieldName)
        {
            switch (recipientFieldName)
            {
                case nameof(IFireFormRecipient.TinNumber):
                    return nameof(TRANSFERORS_TIN_);
                case nameof(IFireFormRecipient.FirstName):
                    return nameof(TRANSFERORS_Name1_);
                case nameof(IFireFormRecipient.MiddleName):
                    return nameof(TRANSFERORS_middle_);
                case nameof(IFireFormRecipient.LastName):
                    return nameof(TRANSFERORS_Name2_);
                case nameof(IFireFormRecipient.Suffix):
                    return nameof(TRANSFERORS_suffix_);
                case nameof(IFireFormRecipientBusinessName.BusinessName):
                    return nameof(TRANSFERORS_businessname_);
                case nameof(IFireFormRecipient.StreetAddress1):
                    return nameof(TRANSFERORS_Address1_);
                case nameof(IFireFormRecipient.StreetAddress2):
                    return nameof(TRANSFERORS_Address2_);
                case nameof(IFireFormRecipient.City):
                    return nameof(TRANSFERORS_city_);
                case nameof(IFireFormRecipient.State):
                    return nameof(TRANSFERORS_state_);
                case nameof(IFireFormRecipient.Country):
                    return nameof(TRANSFERORS_country_);
                case nameof(IFireFormRecipient.PostalCode):
                    return nameof(TRANSFERORS_ZIP_);
                case nameof(IFireFormRecipient.PhoneNumber):
                    return nameof(TRANSFERORS_phone_);
                case nameof(IFireFormRecipient.Email):
                    return nameof(TRANSFERORS_email_);
                default:
                    return "";
            }
        }
        /// <summary>
        /// Runs the three rule sets against the current property values and returns one
        /// ValidationResult. It holds the record's Id, true only when no rule failed, and a string
        /// of "field":"messages" pairs plus optional isPayerValid, isRecipientValid and form
        /// entries.
        /// </summary>
        public ValidationResult Validate()
        {
            // Without this, errors from an earlier call would stay in the list and still fail the
            // form after the data was corrected.
            _formErrors.Clear();
			// Fills the payer set before any checks run, so the grouping loop below can tell which
			// failed fields belong to the filer.
			_payerFields.Add(nameof(FILERS_federal_ID_no_));
_payerFields.Add(nameof(FILERS_firstname_));
_payerFields.Add(nameof(FILERS_lastname_));
_payerFields.Add(nameof(FILERS_Name1_));
_payerFields.Add(nameof(FILERS_address1_));
_payerFields.Add(nameof(FILERS_address2_));
_payerFields.Add(nameof(FILERS_city_));
_payerFields.Add(nameof(FILERS_state_));
_payerFields.Add(nameof(FILERS_ZIP_code_));
_payerFields.Add(nameof(FILERS_country_code_));
_payerFields.Add(nameof(FILERS_telephone_number_));
_payerFields.Add(nameof(FILERS_email_));
_payerFields.Add(nameof(FILERS_contact_name_));

			// The transferor names that make a failure clear isRecipientValid.
			// TRANSFERORS_businessname_ is included, so the shared both-names-or-business-name
			// rule marks the recipient invalid.
			_recipientFields.Add(nameof(TRANSFERORS_TIN_));
_recipientFields.Add(nameof(TRANSFERORS_Name1_));
_recipientFields.Add(nameof(TRANSFERORS_middle_));
_recipientFields.Add(nameof(TRANSFERORS_Name2_));
_recipientFields.Add(nameof(TRANSFERORS_suffix_));
_recipientFields.Add(nameof(TRANSFERORS_businessname_));
_recipientFields.Add(nameof(TRANSFERORS_Address1_));
_recipientFields.Add(nameof(TRANSFERORS_Address2_));
_recipientFields.Add(nameof(TRANSFERORS_city_));
_recipientFields.Add(nameof(TRANSFERORS_state_));
_recipientFields.Add(nameof(TRANSFERORS_country_));
_recipientFields.Add(nameof(TRANSFERORS_ZIP_));
_recipientFields.Add(nameof(TRANSFERORS_phone_));
_recipientFields.Add(nameof(TRANSFERORS_email_));

            //do other validations
            if (this is IFireFormPayer iPayer)
            {
                // Passes this object through its IFireFormPayer view, so the payer rules read the
                // mapped FILERS_ properties.
                PayerValidation(iPayer);
            }
            if (this is IFireFormRecipient iRecipient)
            {
                RecipientValidation(iRecipient);
            }
            // Runs after the payer and recipient rules, so its errors come last in _formErrors.
            // The grouping below keeps first-seen order, so form-level fields follow payer and
            // recipient fields in the result.
            FormValidation();
            bool isFormValid = true;
            bool isPayerValid = true;
            bool isRecipientValid = true;
            var entries = new List<string>();
            var formMessages = new HashSet<string>();
            // ValidateTrue only adds results with IsValid false, so the filter keeps all of them.
            // GroupBy then gives one group per field name in first-seen order. For example, a rule
            // naming Gross_proceeds_ and Buyers_realestate_tax_ appears in both groups.
            var fieldsWithErrors = _formErrors.Where(q => q.IsValid == false).GroupBy(q => q.Field,
                (key, g) => new { field = key, validators = g.ToList() });
            foreach (var field in fieldsWithErrors)
            {
                isFormValid = false;
                var fieldMessages = new List<string>();
                    // fieldMessages uses a Contains check, so a message is kept once per field
                    // even if several rules produce the same text. formMessages is a HashSet, so
                    // each text appears once in the form entry across all fields.
                    foreach (var v in field.validators.Distinct())
                    {
                        if (!fieldMessages.Contains(v.Message))
                        { fieldMessages.Add(v.Message); }
                        formMessages.Add(v.Message);
                    }
                    // A field that failed two rules gives both texts joined by "|", such as "You
                    // can only enter up to 12 numeric characters in Box 2a.|Please enter a valid
                    // amount.".
                    var allMessages = string.Join("|", fieldMessages);

                // A field can be in both sets or in neither. Form-level fields such as
                // Gross_proceeds_ change only isFormValid, never the payer or recipient flag.
                if(_payerFields.Contains(field.field))
                {
                    isPayerValid = false;
                }
               if (_recipientFields.Contains(field.field))
                {
                    isRecipientValid = false;
                }
                // Each entry has the shape "FILERS_city_":"This field is required.", with the
                // property name as the key.
                entries.Add($"\"{field.field}\":\"{allMessages}\"");
            }
            // The keys come from nameof on the local flags, so the output reads
            // "isPayerValid":"false". They are added only on failure, after all field entries.
            if (!isPayerValid)
            {
                entries.Add($"\"{nameof(isPayerValid)}\":\"false\"");
            }
            if (!isRecipientValid)
            {
                entries.Add($"\"{nameof(isRecipientValid)}\":\"false\"");
            }
            // Every distinct message from every field, joined by "|", is added under the key
            // "form" only when at least one rule failed.
            var form = string.Join("|", formMessages);
            if (form.Length > 0) { entries.Add($"\"{nameof(form)}\":\"{form}\""); }
            // The doubled braces in the interpolated string produce literal braces. With an empty
            // filer city and an empty Box 3, the result is { "FILERS_city_":"This field is
            // required.", "Address_legal_description_":"Address in Box 3 is required.",
            // "isPayerValid":"false", "form":"This field is required.|Address in Box 3 is
            // required." }.
            var result = $"{{ {string.Join(", ", entries)} }}";
            // With no failures, entries is empty and the result string is "{  }", with isFormValid
            // true.
            return new ValidationResult(Id, isFormValid, result);
        }

        /// <summary>
        /// Form-specific rules. Each ValidateTrue call states the failing condition, so a true
        /// expression records the message for the listed fields. The rules run in a fixed order,
        /// which decides the order of messages within a field.
        /// </summary>
        private void FormValidation()
        {
			// Accepts an optional minus sign, then one to ten digits, optionally followed by a dot
			// and one or two digits. 1234567890.12 passes, and 12345678901 (eleven integer digits)
			// records the Box 2a message.
			ValidateTrue((!Gross_proceeds_.IsEmpty() && !Gross_proceeds_.IsMatch(@"^-?([0-9]{1,10}[.][0-9]{1,2}|[0-9]{1,10}|^$)$"))
			    , "You can only enter up to 12 numeric characters in Box 2a.", nameof(Gross_proceeds_));
			ValidateTrue((!Cash_gross_proceeds_.IsEmpty() && !Cash_gross_proceeds_.IsMatch(@"^-?([0-9]{1,10}[.][0-9]{1,2}|[0-9]{1,10}|^$)$"))
			    , "You can only enter up to 12 numeric characters in Box 2b.", nameof(Cash_gross_proceeds_));
			ValidateTrue((!Digital_gross_proceeds_.IsEmpty() && !Digital_gross_proceeds_.IsMatch(@"^-?([0-9]{1,10}[.][0-9]{1,2}|[0-9]{1,10}|^$)$"))
			    , "You can only enter up to 12 numeric characters in Box 2c.", nameof(Digital_gross_proceeds_));
			ValidateTrue((!Buyers_realestate_tax_.IsEmpty() && !Buyers_realestate_tax_.IsMatch(@"^-?([0-9]{1,10}[.][0-9]{1,2}|[0-9]{1,10}|^$)$"))
			    , "You can only enter up to 12 numeric characters in Box 6.", nameof(Buyers_realestate_tax_));
			// Only digits, one to nine of them, so "12A" or a ten-digit code records the Box 8a
			// message.
			ValidateTrue((!Code_for_digital_asset_received_.IsEmpty() && !Code_for_digital_asset_received_.IsMatch(@"^[0-9]{1,9}$"))
			    , "You can only enter up to 9 numeric characters in Box 8a.", nameof(Code_for_digital_asset_received_));
			// This pattern has no minus sign, so an amount such as -5 passes the rule above but
			// records "Please enter a valid amount." here.
			ValidateTrue((!Gross_proceeds_.IsEmpty() && !Gross_proceeds_.IsMatch(@"^\d+(\.?\d{1,2})?$"))
			    , "Please enter a valid amount.", nameof(Gross_proceeds_));
			ValidateTrue((!Buyers_realestate_tax_.IsEmpty() && !Buyers_realestate_tax_.IsMatch(@"^\d+(\.?\d{1,2})?$"))
			    , "Please enter a valid amount.", nameof(Buyers_realestate_tax_));
			// An empty Box 1 also records this message, so the date is required as well as
			// range-checked.
			ValidateTrue((Date_closing_.IsEmpty() || !Date_closing_.IsBetween("01/01/1800", "12/31/2026"))
			    , "Date in Box 1 must be between 1/1/1800 and 12/31/2026.", nameof(Date_closing_));
			// Only for an uncorrected form. Box 2 empty with Box 6 empty or zero fails, and the
			// message goes to both fields. Box 2 = 0 passes this rule but may then meet the Box 4
			// rule below.
			ValidateTrue((!CORRECTED_.IsTrue() && Gross_proceeds_.IsEmpty() && (Buyers_realestate_tax_.IsEmpty() || Buyers_realestate_tax_.IsEqual(0.0m)))
			    , "There must be a value in Box 2 or Box 6. Box 2 can be zero, if entered. Box 6 must be greater than 0, if entered.", nameof(Gross_proceeds_), nameof(Buyers_realestate_tax_));
			// Only for a corrected form, where an entered zero counts. The rule fails only when
			// Box 2 and Box 6 are both empty.
			ValidateTrue((CORRECTED_.IsTrue() && Gross_proceeds_.IsEmpty() && Buyers_realestate_tax_.IsEmpty())
			    , "There must be a value in Box 2 or Box 6. Zero is accepted.", nameof(Gross_proceeds_), nameof(Buyers_realestate_tax_));
			// Uncorrected form with Box 2 entered as exactly zero and Box 4 not true. The message
			// is recorded for both Gross_proceeds_ and transferor_received_property_.
			ValidateTrue((!CORRECTED_.IsTrue() && !transferor_received_property_.IsTrue() && !Gross_proceeds_.IsEmpty() && Gross_proceeds_.IsEqual(0.0m))
			    , "Box 4 must be checked when zero is entered in Box 2.", nameof(Gross_proceeds_), nameof(transferor_received_property_));
			// Box 3 is required for every record, corrected or not.
			ValidateTrue((Address_legal_description_.IsEmpty())
			    , "Address in Box 3 is required.", nameof(Address_legal_description_));
			// The 39-character limit is stricter than the 120-character property cap, so lengths
			// 40 through 120 are stored but rejected here.
			ValidateTrue((!Address_legal_description_.IsEmpty() && Address_legal_description_.Length > 39)
			    , "Address in Box 3 may not be more than 39 characters.", nameof(Address_legal_description_));
			// Both sides have all non-digits removed before comparing, so the account "12-3456789"
			// matches the TIN "123-456789" and records the error.
			ValidateTrue((!Account_number_.IsEmpty() && !TRANSFERORS_TIN_.IsEmpty() && Regex.Replace(Account_number_!, @"[^0-9]+", "", RegexOptions.Compiled).IsEqual(Regex.Replace(TRANSFERORS_TIN_!, @"[^0-9]+", "", RegexOptions.Compiled)))
			    , "Account number cannot be the transferor's TIN.", nameof(Account_number_));
			// The same digit-only comparison against the filer TIN. An account matching both TINs
			// gets both messages under Account_number_.
			ValidateTrue((!Account_number_.IsEmpty() && !FILERS_federal_ID_no_.IsEmpty() && Regex.Replace(Account_number_!, @"[^0-9]+", "", RegexOptions.Compiled).IsEqual(Regex.Replace(FILERS_federal_ID_no_!, @"[^0-9]+", "", RegexOptions.Compiled)))
			    , "Account number cannot be the filer's TIN.", nameof(Account_number_));
			// Two tests. The first fails on any character outside letters, digits and - ' . , &,
			// so a space fails. The second fails when the first character is not a letter or
			// digit, so "-AB1" fails even though a hyphen is allowed elsewhere.
			ValidateTrue((!Account_number_.IsEmpty() && (Regex.IsMatch(Account_number_!, @"[^A-Za-z0-9-'.,&]", RegexOptions.Compiled) || Regex.IsMatch(Account_number_![0].ToString(), @"[^A-Za-z0-9]", RegexOptions.Compiled)))
			    , "Only characters including A-Z, 0-9, hyphens ( - ), apostrophes ('), period (.), comma (,) and ampersand (&) can be used in Account Number. Must start with letter or number.", nameof(Account_number_));
			// The pattern is unanchored, but the country getter keeps at most two uppercase
			// characters, so in effect only "CA" triggers the check. An empty province passes this
			// rule and is caught by the state-required rule in RecipientValidation.
			ValidateTrue((TRANSFERORS_country_.IsMatch(@"CA") && !TRANSFERORS_state_.IsEmpty() && !TRANSFERORS_state_.IsMatch(@"^(AB|BC|MB|NB|NL|NS|NT|NU|ON|PE|QC|SK|YT)$"))
			    , "Please enter a valid Canadian Province or Territory code in Transferor Box 'State or province'.", nameof(TRANSFERORS_state_));
	
        }

        /// <summary>
        /// Payer rules, applied through the interface view. Each failure is mapped back with
        /// PayerToField, so it lands under a FILERS_ property name that is in _payerFields.
        /// </summary>
        private void PayerValidation(IFireFormPayer payer)
        {
            // The TIN is required on every payer. Later rules use its shape: ##-####### is treated
            // as an EIN and ###-##-#### as an SSN.
            ValidateTrue(payer.TinNumber.IsEmpty(), "This field is required.", PayerToField(nameof(IFireFormPayer.TinNumber)));
            // This class implements IFireFormPayerNames, so the name rules here depend on the TIN
            // shape rather than always requiring a single name.
            if(this is IFireFormPayerNames supportsFirstLast)
            {
                // A TIN with the EIN shape needs the business name. An empty TIN matches neither
                // shape, so it falls to the next rule.
                ValidateTrue(payer.Name.IsEmpty() && payer.TinNumber.IsMatch(@"^\d{2}-\d{7}$"), "Payer's business or entity name is required when TIN type is EIN.", PayerToField(nameof(IFireFormPayer.Name)));
                // A TIN that matches neither shape, including an empty or badly formed one, also
                // needs the business name. Only the SSN shape lets the business name be empty.
                ValidateTrue(payer.Name.IsEmpty() && !payer.TinNumber.IsMatch(@"^\d{2}-\d{7}$") && !payer.TinNumber.IsMatch(@"^\d{3}-\d{2}-\d{4}$"), "Payer's business or entity name is required.", PayerToField(nameof(IFireFormPayer.Name)));
                // An SSN-shaped TIN such as 123-45-6789 needs first and last names instead. The
                // last-name rule below works the same way.
                ValidateTrue(supportsFirstLast.FirstName.IsEmpty() && payer.TinNumber.IsMatch(@"^\d{3}-\d{2}-\d{4}$"), "Payer's first name is required if TIN type is SSN.", PayerToField(nameof(IFireFormPayerNames.FirstName)));
                ValidateTrue(supportsFirstLast.LastName.IsEmpty() && payer.TinNumber.IsMatch(@"^\d{3}-\d{2}-\d{4}$"), "Payer’s last name is required if TIN type is SSN.", PayerToField(nameof(IFireFormPayerNames.LastName)));
            }
            else
            {
                ValidateTrue(payer.Name.IsEmpty(), "Payer's name is required.", PayerToField(nameof(IFireFormPayer.Name)));
            }
            // Letters, digits, comma, period, ampersand, apostrophe, hyphen and space only. The
            // pattern also accepts an empty string, though the empty check already skips that
            // case.
            ValidateTrue(!payer.Name.IsEmpty()
                         && !payer.Name.IsMatch(@"^[a-zA-Z0-9,.&'\- ]*$|^$"), "Payer name may only contain A-Z, 0-9, hyphens, apostrophes, period, comma, and ampersand.", PayerToField(nameof(IFireFormPayer.Name)));
            ValidateTrue(payer.StreetAddress.IsEmpty(), "This field is required.", PayerToField(nameof(IFireFormPayer.StreetAddress)));
            // The address is trimmed first, so "  000 " is rejected as consisting only of zeros.
            ValidateTrue((!payer.StreetAddress.IsEmpty() && payer.StreetAddress!.Trim().IsMatch(@"^[0]+$")), "Please enter a valid Address.", PayerToField(nameof(IFireFormPayer.StreetAddress)));
            ValidateTrue(payer.Country.IsEmpty(), "This field is required.", PayerToField(nameof(IFireFormPayer.Country)));
            // Only "US" is accepted. With the uppercasing setter, "us" becomes "US" and passes.
            ValidateTrue(!payer.Country.IsEmpty()
                         && !payer.Country.IsMatch(@"^(US)$"), "Only US is accepted for Payer country.", PayerToField(nameof(IFireFormPayer.Country)));
            ValidateTrue(payer.State.IsEmpty(), "This field is required.", PayerToField(nameof(IFireFormPayer.State)));
            // Checks the state against a fixed list of two-letter US state, territory and military
            // codes. An empty state gets only the required message above.
            ValidateTrue(!payer.State.IsEmpty()
                         && !payer.State.IsMatch(@"^(AL|AK|AZ|AR|CA|CO|CT|DE|DC|FL|GA|HI|ID|IL|IN|IA|KS|KY|LA|ME|MD|MA|MI|MN|MS|MO|MT|NE|NV|NH|NJ|NM|NY|NC|ND|OH|OK|OR|PA|RI|SC|SD|TN|TX|UT|VT|VA|WA|WV|WI|WY|AS|GU|PR|VI|AA|AE|AP|FM|MP|MH|PW)$"), "Please enter a valid state code.", PayerToField(nameof(IFireFormPayer.State)));
            ValidateTrue(payer.City.IsEmpty(), "This field is required.", PayerToField(nameof(IFireFormPayer.City)));
            // The city is trimmed before the character check, so leading or trailing spaces do not
            // affect the result.
            ValidateTrue(!payer.City.IsEmpty() && !payer.City!.Trim().IsMatch(@"^[a-zA-Z0-9,.&'\- ]*$|^$"), "Please enter a valid City.", PayerToField(nameof(IFireFormPayer.City)));
            ValidateTrue(payer.PostalCode.IsEmpty(), "This field is required.", PayerToField(nameof(IFireFormPayer.PostalCode)));
            // The ZIP format rule is skipped for records implementing I_1042_S. For others, 12345,
            // 123456789 and 12345-6789 pass, while 1234 or 12345-678 fail.
            if(this is not I_1042_S)
            {
				ValidateTrue(!payer.PostalCode.IsEmpty() && !payer.PostalCode.IsMatch(@"^(\d{5})$|^(\d{9})$|^(\d{5})-(\d{4})$"), "Please enter a valid ZIP code.", PayerToField(nameof(IFireFormPayer.PostalCode)));
			}
            
            // Applies only when the payer country is empty, US or CA. It wants ten digits,
            // optionally with parentheses, hyphens or spaces. It rejects an area code of 000, an
            // exchange of 000, any number made of one repeated digit such as 555-555-5555, and the
            // sequences 123-456-7890 and 987-654-3210.
            ValidateTrue((!payer.PhoneNumber.IsEmpty() && (payer.Country.IsEmpty() || payer.Country.IsEqual("US") || payer.Country.IsEqual("CA")) && !payer.PhoneNumber.IsMatch(@"^(?!\(?111\)?-? *(111)-? *-?(1111))(?!\(?222\)?-? *(222)-? *-?(2222))(?!\(?333\)?-? *(333)-? *-?(3333))(?!\(?444\)?-? *(444)-? *-?(4444))(?!\(?555\)?-? *(555)-? *-?(5555))(?!\(?666\)?-? *(666)-? *-?(6666))(?!\(?777\)?-? *(777)-? *-?(7777))(?!\(?888\)?-? *(888)-? *-?(8888))(?!\(?999\)?-? *(999)-? *-?(9999))(?!\(?987\)?-? *(654)-? *-?(3210))(?!\(?123\)?-? *(456)-? *-?(7890))(?!\(?000\)?)\(?\d{3}\)?-? *(?!000)\d{3}-? *-?\d{4}$")), "Please enter a valid phone number.", PayerToField(nameof(IFireFormPayer.PhoneNumber)));
            ValidateTrue((!payer.Email.IsEmpty() && !payer.Email.IsMatch(@"^(([A-Za-z0-9~!#$%^&*_+{}|?’=/`](\.|-|\+){0,1})+[A-Za-z0-9~!#$%^&*_+{}|?’=/`]|[A-Za-z0-9])\@([A-Za-z0-9])+((-){0,1}[A-Za-z0-9]+)+((\.){1}[A-Za-z0-9]+)+$")), "Please enter a valid email.", PayerToField(nameof(IFireFormPayer.Email)));
            
			// These blocks make the payer phone required only when the instance implements one of
			// the listed form interfaces. The message wording changes with the form's role name,
			// and each block records under FILERS_telephone_number_.
			if (this is I_1099_MISC or I_1099_NEC or I_1099_B
				or I_1099_DIV or I_1099_INT or I_1099_R or I_1099_G)
			{
				ValidateTrue(payer.PhoneNumber.IsEmpty(), "Please enter a valid Payer Telephone no.", PayerToField(nameof(IFireFormPayer.PhoneNumber)));
			}
			
            if(this is IW_2 or IW_2C or I_1094_C or I_1095_C)
            {
				ValidateTrue(payer.PhoneNumber.IsEmpty(), "Please enter a valid Employer Telephone no.", PayerToField(nameof(IFireFormPayer.PhoneNumber)));
			}
            
            if(this is I_1098_T or I_1099_A or I_1099_K)
            {
				ValidateTrue(payer.PhoneNumber.IsEmpty(), "Please enter a valid Filer Telephone no.", PayerToField(nameof(IFireFormPayer.PhoneNumber)));
			}
            
            if(this is I_1095_B or I_5498_QA)
            {
				ValidateTrue(payer.PhoneNumber.IsEmpty(), "Please enter a valid Issuer Telephone no.", PayerToField(nameof(IFireFormPayer.PhoneNumber)));
			}
            
            if(this is I_5498)
            {
				ValidateTrue(payer.PhoneNumber.IsEmpty(), "Please enter a valid Trustee or Issuer Telephone no.", PayerToField(nameof(IFireFormPayer.PhoneNumber)));
			}

            if(this is I_5498_SA or I_941)
            {
				ValidateTrue(payer.PhoneNumber.IsEmpty(), "Please enter a valid Trustee Telephone no.", PayerToField(nameof(IFireFormPayer.PhoneNumber)));
			}
            
            if(this is I_1098)
            {
				ValidateTrue(payer.PhoneNumber.IsEmpty(), "Please enter a valid Lender Telephone no.", PayerToField(nameof(IFireFormPayer.PhoneNumber)));
			}

            if(this is I_1099_C)
            {
				ValidateTrue(payer.PhoneNumber.IsEmpty(), "Please enter a valid Creditor Telephone no.", PayerToField(nameof(IFireFormPayer.PhoneNumber)));
			}
            
            // Records implementing I_1042_S have the phone required here, and the ZIP format rule
            // above is skipped for them.
            if(this is I_1042_S)
            {
				ValidateTrue(payer.PhoneNumber.IsEmpty(), "Please enter a valid Witholding Agent Telephone no.", PayerToField(nameof(IFireFormPayer.PhoneNumber)));
			}
            
            if(this is I_940)
            {
				ValidateTrue(payer.PhoneNumber.IsEmpty(), "Please enter a valid Employer Telephone no.", PayerToField(nameof(IFireFormPayer.PhoneNumber)));
			}
        }
        /// <summary>
        /// Transferor rules, mapped back with RecipientToField so each failure is keyed by a
        /// TRANSFERORS_ property in _recipientFields.
        /// </summary>
        private void RecipientValidation(IFireFormRecipient recipient)
        {
            // The TIN is required unless the record implements I_1095_B. The TIN shape then
            // decides which name rules apply below.
            if(this is not I_1095_B)
            {
				ValidateTrue(recipient.TinNumber.IsEmpty(), "This field is required.", RecipientToField(nameof(IFireFormRecipient.TinNumber)));
            }
            // The first-name character rule runs whether or not a first name is required. An empty
            // value skips it.
            ValidateTrue(!recipient.FirstName.IsEmpty()
                         && !recipient.FirstName.IsMatch(@"^[a-zA-Z0-9,.&'\- ]*$|^$"), "Recipient first name may only contain A-Z, 0-9, hyphens, apostrophes, period, comma, and ampersand.", RecipientToField(nameof(IFireFormRecipient.FirstName)));
            // This class implements IFireFormRecipientBusinessName, so the rules below apply
            // instead of the plain last-name requirement.
            if (this is IFireFormRecipientBusinessName supportsBusinessName)
            {
                ValidateTrue(supportsBusinessName.BusinessName.IsEmpty() && recipient.TinNumber.IsMatch(@"^\d{2}-\d{7}$"), "Recipient's business or entity name is required when TIN type is EIN.", RecipientToField(nameof(IFireFormRecipientBusinessName.BusinessName)));
                ValidateTrue(recipient.FirstName.IsEmpty() && recipient.TinNumber.IsMatch(@"^\d{3}-\d{2}-\d{4}$"), "Recipient's first name is required if TIN type is SSN.", RecipientToField(nameof(IFireFormRecipient.FirstName)));
                ValidateTrue(recipient.LastName.IsEmpty() && recipient.TinNumber.IsMatch(@"^\d{3}-\d{2}-\d{4}$"), "Recipient's last name is required if TIN type is SSN.", RecipientToField(nameof(IFireFormRecipient.LastName)));
                // With no business name, a missing first or last name, and a TIN of neither shape,
                // the one message is recorded under all three name fields. Each of them then shows
                // the error, and isRecipientValid becomes false.
                ValidateTrue(supportsBusinessName.BusinessName.IsEmpty() && (recipient.FirstName.IsEmpty() || recipient.LastName.IsEmpty()) &&
                             !recipient.TinNumber.IsMatch(@"^\d{3}-\d{2}-\d{4}$") && !recipient.TinNumber.IsMatch(@"^\d{2}-\d{7}$"), "You must enter either both first and last name or business or entity name.", RecipientToField(nameof(IFireFormRecipient.FirstName)), RecipientToField(nameof(IFireFormRecipient.LastName)), RecipientToField(nameof(IFireFormRecipientBusinessName.BusinessName)));
            }
            else
            {
                // Used only by forms without a business-name field: there, a last name is always
                // required.
                ValidateTrue(recipient.LastName.IsEmpty(), "Recipient's last name is required.", RecipientToField(nameof(IFireFormRecipient.LastName)));
            }
            ValidateTrue(!recipient.LastName.IsEmpty()
                         && !recipient.LastName.IsMatch(@"^[a-zA-Z0-9,.&'\- ]*$|^$"), "Recipient last name may only contain A-Z, 0-9, hyphens, apostrophes, period, comma, and ampersand.", RecipientToField(nameof(IFireFormRecipient.LastName)));
            // Letters only. Because the property keeps one character, a middle initial of "7" or
            // "." records this message.
            ValidateTrue(!recipient.MiddleName.IsEmpty()
                         && !recipient.MiddleName.IsMatch(@"^[a-zA-Z]*$|^$"), "Recipient's Middle Initial may only contain 1 alpha character.", RecipientToField(nameof(IFireFormRecipient.MiddleName)));
            ValidateTrue(!recipient.Suffix.IsEmpty()
                         && !recipient.Suffix.IsMatch(@"^[a-zA-Z0-9,.&'\- ]*$|^$"), "Recipient suffix may only contain A-Z, 0-9, hyphens, apostrophes, period, comma, and ampersand.", RecipientToField(nameof(IFireFormRecipient.Suffix)));
            ValidateTrue(recipient.StreetAddress1.IsEmpty(), "This field is required.", RecipientToField(nameof(IFireFormRecipient.StreetAddress1)));
            // As with the payer, a trimmed address made only of zeros, such as "0000", is
            // rejected.
            ValidateTrue((!recipient.StreetAddress1.IsEmpty() && recipient.StreetAddress1!.Trim().IsMatch(@"^[0]+$")), "Please enter a valid Address.", RecipientToField(nameof(IFireFormRecipient.StreetAddress1)));
            ValidateTrue(recipient.Country.IsEmpty(), "This field is required.", RecipientToField(nameof(IFireFormRecipient.Country)));
            // Checks the country against a fixed list of two-letter codes. The list uses its own
            // code set, and the default "US" is on it.
            ValidateTrue(!recipient.Country.IsEmpty()
                         && !recipient.Country.IsMatch(@"^(AF|AX|AL|AG|AQ|AN|AO|AV|AY|AC|AR|AM|AA|AT|AS|AU|AJ|BF|BA|FQ|BG|BB|BO|BE|BH|BN|BD|BT|BL|BK|BC|BV|BR|IO|VI|BX|BU|UV|BM|BY|CB|CM|CA|CV|CJ|CT|CD|CI|CH|KT|IP|CK|CO|CN|CF|CG|CW|CR|CS|IV|HR|CU|UC|CY|EZ|DA|DX|DJ|DO|DR|TT|EC|EG|ES|EK|ER|EN|ET|FK|FO|FM|FJ|FI|FR|FP|FS|GB|GA|GG|GM|GH|GI|GR|GL|GJ|GQ|GT|GK|GV|PU|GY|HA|HM|VT|HO|HK|HQ|HU|IC|IN|ID|IR|IZ|EI|IS|IT|JM|JN|JA|DQ|JE|JQ|JO|KZ|KE|KQ|KR|KN|KS|KV|KU|KG|LA|LG|LE|LT|LI|LY|LS|LH|LU|MC|MK|MA|MI|MY|MV|ML|MT|IM|RM|MR|MP|MF|MX|MQ|MD|MN|MG|MJ|MH|MO|MZ|WA|NR|BQ|NP|NL|NC|NZ|NU|NG|NI|NE|NF|CQ|NO|MU|OC|PK|PS|LQ|PM|PP|PF|PA|PE|RP|PC|PL|PO|RQ|QA|RO|RS|RW|TB|RN|WS|SM|TP|SA|SG|RI|SE|SL|SN|NN|LO|SI|BP|SO|SF|SX|SP|PG|CE|SH|SC|ST|SB|VC|SU|NS|SV|WZ|SW|SZ|SY|TW|TI|TZ|TH|TO|TL|TN|TD|TS|TU|TX|TK|TV|UG|UP|AE|UK|US|UY|UZ|NH|VE|VM|VQ|WQ|WF|WI|YM|ZA|ZI|OD)$"), "Please enter a valid country code.", RecipientToField(nameof(IFireFormRecipient.Country)));
            ValidateTrue(recipient.State.IsEmpty(), "This field is required.", RecipientToField(nameof(IFireFormRecipient.State)));
            // The US state list applies only when the country is "US". For other countries, any
            // non-empty state passes here, with Canada handled by the province rule in
            // FormValidation.
            ValidateTrue(!recipient.Country.IsEmpty() && recipient.Country.IsEqual("US")
                         && !recipient.State.IsEmpty() && !recipient.State.IsMatch(@"^(AL|AK|AZ|AR|CA|CO|CT|DE|DC|FL|GA|HI|ID|IL|IN|IA|KS|KY|LA|ME|MD|MA|MI|MN|MS|MO|MT|NE|NV|NH|NJ|NM|NY|NC|ND|OH|OK|OR|PA|RI|SC|SD|TN|TX|UT|VT|VA|WA|WV|WI|WY|AS|GU|PR|VI|AA|AE|AP|FM|MP|MH|PW)$"), "Please enter a valid state code.", RecipientToField(nameof(IFireFormRecipient.State)));
            ValidateTrue(recipient.City.IsEmpty(), "This field is required.", RecipientToField(nameof(IFireFormRecipient.City)));
            ValidateTrue(!recipient.City.IsEmpty() && !recipient.City!.Trim().IsMatch(@"^[a-zA-Z0-9,.&'\- ]*$|^$"), "Please enter a valid City.", RecipientToField(nameof(IFireFormRecipient.City)));
            ValidateTrue(recipient.PostalCode.IsEmpty(), "This field is required.", RecipientToField(nameof(IFireFormRecipient.PostalCode)));
            if(this is not I_1042_S)
            {
				// The ZIP format is checked only for US transferors and not for I_1042_S records.
				// A foreign postal code of up to 15 characters only needs to be present.
				ValidateTrue(!recipient.Country.IsEmpty() && recipient.Country.IsEqual("US")
				             && !recipient.PostalCode.IsEmpty() && !recipient.PostalCode.IsMatch(@"^(\d{5})$|^(\d{9})$|^(\d{5})-(\d{4})$"), "Please enter a valid ZIP code.", RecipientToField(nameof(IFireFormRecipient.PostalCode)));
			}
            
            // Same ten-digit rules as the payer phone, for transferors whose country is empty, US
            // or CA.
            ValidateTrue((!recipient.PhoneNumber.IsEmpty() && (recipient.Country.IsEmpty() || recipient.Country.IsEqual("US") || recipient.Country.IsEqual("CA")) && !recipient.PhoneNumber.IsMatch(@"^(?!\(?111\)?-? *(111)-? *-?(1111))(?!\(?222\)?-? *(222)-? *-?(2222))(?!\(?333\)?-? *(333)-? *-?(3333))(?!\(?444\)?-? *(444)-? *-?(4444))(?!\(?555\)?-? *(555)-? *-?(5555))(?!\(?666\)?-? *(666)-? *-?(6666))(?!\(?777\)?-? *(777)-? *-?(7777))(?!\(?888\)?-? *(888)-? *-?(8888))(?!\(?999\)?-? *(999)-? *-?(9999))(?!\(?987\)?-? *(654)-? *-?(3210))(?!\(?123\)?-? *(456)-? *-?(7890))(?!\(?000\)?)\(?\d{3}\)?-? *(?!000)\d{3}-? *-?\d{4}$")), "Please enter a valid phone number.", RecipientToField(nameof(IFireFormRecipient.PhoneNumber)));
            // Covers other countries: either a plus sign followed by 1 to 19 digits, spaces,
            // parentheses or hyphens, or 1 to 20 of those characters without the plus. An empty
            // country also meets this condition, so with no country both phone patterns must pass.
            ValidateTrue((!recipient.PhoneNumber.IsEmpty() && (recipient.Country.IsEmpty() || !recipient.Country.IsEqual("US") && !recipient.Country.IsEqual("CA")) && !recipient.PhoneNumber.IsMatch(@"^([+][\d\s\(\)-]{1,19}|[\d\s\(\)-]{1,20})$")), "Please enter a valid phone number.", RecipientToField(nameof(IFireFormRecipient.PhoneNumber)));
            // Same email pattern as the payer rule, keyed under TRANSFERORS_email_.
            ValidateTrue((!recipient.Email.IsEmpty() && !recipient.Email.IsMatch(@"^(([A-Za-z0-9~!#$%^&*_+{}|?’=/`](\.|-|\+){0,1})+[A-Za-z0-9~!#$%^&*_+{}|?’=/`]|[A-Za-z0-9])\@([A-Za-z0-9])+((-){0,1}[A-Za-z0-9]+)+((\.){1}[A-Za-z0-9]+)+$")), "Please enter a valid email.", RecipientToField(nameof(IFireFormRecipient.Email)));
        }
        /// <summary>
        /// Records a failure when the condition is true, adding one ValidatorResult per field name
        /// with the same message. With no field names, nothing is recorded even if the condition
        /// holds.
        /// </summary>
        private void ValidateTrue(bool trueExpression, string message, params string[] fields)
        {
            if (trueExpression)
            {
                foreach (string field in fields)
                {
                    _formErrors.Add(new ValidatorResult(false, message, field));
                }
            }
        }
        /// <summary>
        /// The inverse helper: it records the message for each field when the expression is false,
        /// so the condition is written as what must hold.
        /// </summary>
        private void ValidateFalse(bool falseExpression, string message, params string[] fields)
        {
            if (!falseExpression)
            {
                foreach (string field in fields)
                {
                    _formErrors.Add(new ValidatorResult(false, message, field));
                }
            }
        }
        #endregion Validation

        /// <summary>
        /// Builds a new list on each call from the current property values, in a fixed order. Each
        /// entry is named as the property name followed by "#", and its FieldData subtype matches
        /// the value type. Nothing here runs Validate, so invalid or empty values are passed
        /// through as they are.
        /// </summary>
        public List<FieldData> ToFieldData()
        {
            List<FieldData> _fieldData = new List<FieldData>();
            
			// Nullable values, VOID_ included, are passed as they are, so null reaches the field
			// entry rather than false.
			_fieldData.Add(new FieldDataBool() {Name = "VOID_#", Value = VOID_});
			_fieldData.Add(new FieldDataString() {Name = "FILERS_federal_ID_no_#", Value = FILERS_federal_ID_no_});
			_fieldData.Add(new FieldDataString() {Name = "FILERS_firstname_#", Value = FILERS_firstname_});
			_fieldData.Add(new FieldDataString() {Name = "FILERS_lastname_#", Value = FILERS_lastname_});
			_fieldData.Add(new FieldDataString() {Name = "FILERS_Name1_#", Value = FILERS_Name1_});
			_fieldData.Add(new FieldDataString() {Name = "FILERS_address1_#", Value = FILERS_address1_});
			_fieldData.Add(new FieldDataString() {Name = "FILERS_address2_#", Value = FILERS_address2_});
			_fieldData.Add(new FieldDataString() {Name = "FILERS_city_#", Value = FILERS_city_});
			_fieldData.Add(new FieldDataString() {Name = "FILERS_state_#", Value = FILERS_state_});
			_fieldData.Add(new FieldDataString() {Name = "FILERS_ZIP_code_#", Value = FILERS_ZIP_code_});
			_fieldData.Add(new FieldDataString() {Name = "FILERS_country_code_#", Value = FILERS_country_code_});
			_fieldData.Add(new FieldDataString() {Name = "FILERS_telephone_number_#", Value = FILERS_telephone_number_});
			_fieldData.Add(new FieldDataString() {Name = "FILERS_email_#", Value = FILERS_email_});
			_fieldData.Add(new FieldDataString() {Name = "FILERS_contact_name_#", Value = FILERS_contact_name_});
			// The computed properties are read here, so the combined names reflect the names at
			// the moment ToFieldData is called.
			_fieldData.Add(new FieldDataString() {Name = "FILERS_combined_name_#", Value = FILERS_combined_name_});
			_fieldData.Add(new FieldDataString() {Name = "TRANSFERORS_combined_name_#", Value = TRANSFERORS_combined_name_});
			_fieldData.Add(new FieldDataString() {Name = "TRANSFERORS_TIN_#", Value = TRANSFERORS_TIN_});
			_fieldData.Add(new FieldDataString() {Name = "TRANSFERORS_Name1_#", Value = TRANSFERORS_Name1_});
			_fieldData.Add(new FieldDataString() {Name = "TRANSFERORS_middle_#", Value = TRANSFERORS_middle_});
			_fieldData.Add(new FieldDataString() {Name = "TRANSFERORS_Name2_#", Value = TRANSFERORS_Name2_});
			_fieldData.Add(new FieldDataString() {Name = "TRANSFERORS_suffix_#", Value = TRANSFERORS_suffix_});
			_fieldData.Add(new FieldDataString() {Name = "TRANSFERORS_businessname_#", Value = TRANSFERORS_businessname_});
			_fieldData.Add(new FieldDataString() {Name = "TRANSFERORS_Address1_#", Value = TRANSFERORS_Address1_});
			_fieldData.Add(new FieldDataString() {Name = "TRANSFERORS_Address2_#", Value = TRANSFERORS_Address2_});
			_fieldData.Add(new FieldDataString() {Name = "TRANSFERORS_city_#", Value = TRANSFERORS_city_});
			_fieldData.Add(new FieldDataString() {Name = "TRANSFERORS_state_#", Value = TRANSFERORS_state_});
			_fieldData.Add(new FieldDataString() {Name = "TRANSFERORS_country_#", Value = TRANSFERORS_country_});
			_fieldData.Add(new FieldDataString() {Name = "TRANSFERORS_ZIP_#", Value = TRANSFERORS_ZIP_});
			_fieldData.Add(new FieldDataString() {Name = "TRANSFERORS_phone_#", Value = TRANSFERORS_phone_});
			_fieldData.Add(new FieldDataString() {Name = "TRANSFERORS_email_#", Value = TRANSFERORS_email_});
			_fieldData.Add(new FieldDataDate() {Name = "Date_closing_#", Value = Date_closing_});
			_fieldData.Add(new FieldDataDecimal() {Name = "Gross_proceeds_#", Value = Gross_proceeds_});
			_fieldData.Add(new FieldDataDecimal() {Name = "Cash_gross_proceeds_#", Value = Cash_gross_proceeds_});
			_fieldData.Add(new FieldDataDecimal() {Name = "Digital_gross_proceeds_#", Value = Digital_gross_proceeds_});
			_fieldData.Add(new FieldDataString() {Name = "Address_legal_description_#", Value = Address_legal_description_});
			_fieldData.Add(new FieldDataDecimal() {Name = "Buyers_realestate_tax_#", Value = Buyers_realestate_tax_});
			_fieldData.Add(new FieldDataBool() {Name = "transferor_received_property_#", Value = transferor_received_property_});
			_fieldData.Add(new FieldDataBool() {Name = "transferor_foreign_person_#", Value = transferor_foreign_person_});
			_fieldData.Add(new FieldDataString() {Name = "Code_for_digital_asset_received_#", Value = Code_for_digital_asset_received_});
			_fieldData.Add(new FieldDataString() {Name = "Name_of_digital_asset_received_#", Value = Name_of_digital_asset_received_});
			_fieldData.Add(new FieldDataString() {Name = "Number_of_digital_assets_received_#", Value = Number_of_digital_assets_received_});
			_fieldData.Add(new FieldDataDate() {Name = "Date_digital_asset_received_#", Value = Date_digital_asset_received_});
			_fieldData.Add(new FieldDataString() {Name = "Account_number_#", Value = Account_number_});
			_fieldData.Add(new FieldDataBool() {Name = "CORRECTED_#", Value = CORRECTED_});
			// The combined address lines are added last, after the separate city, state, ZIP and
			// country entries they are built from.
			_fieldData.Add(new FieldDataString() {Name = "FILERS_city_state_country_zip_#", Value = FILERS_city_state_country_zip_});
			_fieldData.Add(new FieldDataString() {Name = "TRANSFERORS_city_state_country_zip_#", Value = TRANSFERORS_city_state_country_zip_});
			

            return _fieldData;
        }

        /// <summary>
        /// Removes a leading underscore only when the next character is a digit. "_1099" becomes
        /// "1099", while "_abc" and "_" come back unchanged. Strings shorter than two characters
        /// are returned before any index is read.
        /// </summary>
        private string StripLeadingUnderscore(string value)
        {
            if (value.Length < 2)
            {
                return value;
            }
            // Both characters are tested, so value[1] is read only after the length check above
            // has shown that it exists.
            if (value[0] == '_' && char.IsDigit(value[1]))
            {
                return value.Substring(1);
            }
            return value;
        }

	}
}
