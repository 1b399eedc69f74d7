/*
 * Declares the contracts that form classes share: an Id, self-validation, the payer and recipient
 * views of a form's parties, and printing either to a PDF stream or straight to a printer. Payer
 * and recipient details are split into a base interface plus small add-on interfaces for contact,
 * first and last names and business name. A class can implement the base without any add-on. Both
 * print methods take the forms as a list of plain objects together with a PrintParameters.
 */
using System.Collections.Generic;
using System.IO;
using FireFormPDF;
using FireFormValidations;

namespace FireFormInterfaces
{
    public interface IId
    {
        /// <summary>
        /// Only a getter is declared here, so code that sees a form only as IId can read its Id but
        /// not change it.
        /// </summary>
        long Id { get; }
    }

    public interface IFormValidation
    {
        ValidationResult Validate();
    }

    /// <summary>
    /// The payer (filer) of a form, as code shared by all forms sees it.
    /// </summary>
    public interface IFireFormPayer
    {
        /// <summary>
        /// Every party property is a nullable string, so shared code must allow null for any of
        /// them.
        /// </summary>
        string? TinNumber { get; set; }
        string? Name { get; set; }
        string? StreetAddress { get; set; }
        string? StreetAddress2 { get; set; }
        string? City { get; set; }
        string? State { get; set; }
        string? PostalCode { get; set; }
        string? Country { get; set; }
        string? PhoneNumber { get; set; }
        string? Email { get; set; }
    }

    public interface IFireFormPayerContact
    {
        string? Contact { get; set; }
    }

    public interface IFireFormPayerNames
    {
        string? FirstName { get; set; }
        string? LastName { get; set; }
    }

    /// <summary>
    /// The recipient of a form (the transferor on a 1099-S), as code shared by all forms sees it.
    /// </summary>
    public interface IFireFormRecipient
    {
        string? TinNumber { get; set; }
        string? FirstName { get; set; }
        string? MiddleName { get; set; }
        string? LastName { get; set; }
        string? Suffix { get; set; }
        string? StreetAddress1 { get; set; }
        string? StreetAddress2 { get; set; }
        string? City { get; set; }
        string? State { get; set; }
        string? Country { get; set; }
        string? PostalCode { get; set; }
        string? PhoneNumber { get; set; }
        string? Email { get; set; }
    }

    public interface IFireFormRecipientBusinessName
    {
        string? BusinessName { get; set; }
    }

    public interface IPrint
    {
        Stream PrintToPDF(List<object> forms, PrintParameters parameters);
    }

    public interface IPhysicalPrint
    {
        /// <summary>
        /// Print returns nothing, so a failure can reach the caller only as an exception.
        /// </summary>
        void Print(List<object> forms, PrintParameters parameters);
    }
}
