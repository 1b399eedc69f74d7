/*
 * Checks the 1099-S print layouts by rendering records to PDF and reading the result back with
 * PdfPig. The checks cover page counts, which values appear on which page and where they sit, the
 * draft mark, and the refusal of lists with no 1099-S record. Values picks out the words written
 * at 8 points, and FieldBounds reads a field's rectangle from the template embedded in the print
 * assembly so a printed mark can be checked against its box. The Print collection keeps these
 * tests from running alongside PrinterTests, which change process-wide environment variables.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FireFormInterfaces;
using FireFormPDF;
using FireFormPDF.Forms2026;
using UglyToad.PdfPig;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Core;
using Xunit;

namespace FireForm.Tests
{
    [Collection("Print")]
    public class PrintTests
    {
        internal static List<object> List(params object[] items) => items.ToList();

        internal static List<Page> Pages(Stream pdf) => PdfDocument.Open(pdf).GetPages().ToList();

        /// <summary>
        /// The words that the layouts write into their fields (the template's own labels are smaller).
        /// </summary>
        internal static List<Word> Values(Page page) => page.GetWords().Where(w => w.Letters[0].PointSize == 8).ToList();

        /// <summary>
        /// Opens the template stored as a manifest resource in the print assembly and returns the
        /// rectangle of the one form field with the given partial name; Single throws if no field
        /// or several fields have that name.
        /// </summary>
        private static PdfRectangle FieldBounds(string resourceName, string field)
        {
            using var template = PdfDocument.Open(typeof(Print_1099S_2026_FrVwng).Assembly.GetManifestResourceStream(resourceName));
            template.TryGetForm(out var form);
            return form.Fields.Single(f => f.Information.PartialName == field).Bounds.Value;
        }

        [Fact]
        public void FrontPrintsOneRecordAPage()
        {
            // Two records through the front layout must give one page each, and each page must
            // show only its own filer name.
            var pages = Pages(new Print_1099S_2026_FrVwng().PrintToPDF(List(Records.Complete(1, "Alpha"), Records.Complete(2, "Bravo")), new PrintParameters()));

            Assert.Equal(2, pages.Count);
            var boxFour = FieldBounds(Print_1099S_2026_FrVwng.RESOURCE_NAME, "transferor_received_property_#1");
            foreach (var (page, id, name) in new[] { (pages[0], 1, "Alpha"), (pages[1], 2, "Bravo") })
            {
                var words = Values(page).Select(w => w.Text).ToList();
                Assert.Contains(name, words);
                Assert.DoesNotContain(id == 1 ? "Bravo" : "Alpha", words);
                // Records.Complete gives record 1 the TIN 123-45-0001 and a Box 2 of 250001.50,
                // and these patterns rebuild both from the Id; they hold only for Ids 1 to 9.
                Assert.Contains($"123-45-000{id}", words);
                Assert.Contains($"25000{id}.50", words);
                // Box 4 is checked in every complete record, so exactly one X must be printed,
                // with its centre inside the rectangle of the template's Box 4 field.
                var x = Assert.Single(Values(page), w => w.Text == "X").BoundingBox.Centroid;
                Assert.InRange(x.X, boxFour.Left, boxFour.Right);
                Assert.InRange(x.Y, boxFour.Bottom, boxFour.Top);
            }
        }

        [Fact]
        public void TwoUpCopyFillsTwoSlotsAPage()
        {
            var records = List(Records.Complete(1, "Alpha"), Records.Complete(2, "Bravo"), Records.Complete(3, "Charlie"));
            // Clearing the contact name on every record lets the default field value Desk fill
            // that box instead.
            records.ForEach(r => ((FireFormData.Forms2026._1099_S)r).FILERS_contact_name_ = null);
            var parameters = new PrintParameters();
            parameters.DefaultData.Add(new FieldDataString { Name = "FILERS_contact_name_#1", Value = "Desk" });
            // Three records at two per page give two pages. The test takes 396 points as the line
            // between the upper and lower slots: the first two records split page one, and the
            // third leaves page two's lower slot empty.
            var pages = Pages(new Print_5161_1099S_2026_OUTPUT().PrintToPDF(records, parameters));

            Assert.Equal(2, pages.Count);
            Assert.True(Values(pages[0]).Single(w => w.Text == "Alpha").BoundingBox.Bottom > 396);
            Assert.True(Values(pages[0]).Single(w => w.Text == "Bravo").BoundingBox.Bottom < 396);
            Assert.True(Values(pages[1]).Single(w => w.Text == "Charlie").BoundingBox.Bottom > 396);
            Assert.DoesNotContain(Values(pages[1]), w => w.BoundingBox.Bottom < 396);
            Assert.True(Values(pages[0]).Single(w => w.Text == "Desk").BoundingBox.Bottom > 396);
            // The default value is printed for every record, including the one alone on page two.
            Assert.Contains(Values(pages[1]), w => w.Text == "Desk");

            // With the Destination kind each page holds one record twice, so two records still
            // give two pages and neither name strays onto the other's page.
            var destination = Pages(new Print_5161_1099S_2026_OUTPUT().PrintToPDF(records.Take(2).ToList(),
                new PrintParameters { FormKind = PrintParameters.FormKindEnum.Destination }));
            Assert.Equal(2, destination.Count);
            Assert.Equal(2, Values(destination[0]).Count(w => w.Text == "Alpha"));
            Assert.Equal(2, Values(destination[1]).Count(w => w.Text == "Bravo"));
            Assert.DoesNotContain(Values(destination[0]), w => w.Text == "Bravo");
        }

        [Fact]
        public void BackPagesPrintOnePageARecord()
        {
            var records = List(Records.Complete(1), Records.Complete(2), Records.Complete(3));
            // Both form kinds and both back layouts must give one instructions page per record:
            // three records, three pages.
            foreach (var kind in new[] { PrintParameters.FormKindEnum.Shared, PrintParameters.FormKindEnum.Destination })
            {
                foreach (IPrint printer in new IPrint[] { new Print_1099S_2026_Backer_FrVwing(), new Print_5161_1099S_2026_Backer() })
                {
                    var pages = Pages(printer.PrintToPDF(records, new PrintParameters { FormKind = kind }));
                    Assert.Equal(3, pages.Count);
                    Assert.All(pages, page => Assert.Contains("Instructions for Transferor", page.Text));
                }
            }
        }

        [Fact]
        public void DraftMarksEveryPage()
        {
            var records = List(Records.Complete(1), Records.Complete(2), Records.Complete(3));
            // Three records on the two-up layout give two pages, each carrying DRAFT; without
            // IsDraft no page may carry it.
            var draft = Pages(new Print_5161_1099S_2026_OUTPUT().PrintToPDF(records, new PrintParameters { IsDraft = true }));
            Assert.Equal(2, draft.Count);
            Assert.All(draft, page => Assert.Contains("DRAFT", page.Text));

            var final = Pages(new Print_5161_1099S_2026_OUTPUT().PrintToPDF(records, new PrintParameters()));
            Assert.All(final, page => Assert.DoesNotContain("DRAFT", page.Text));
        }

        [Fact]
        public void ListsWithoutA1099SAreRefused()
        {
            var record = Records.Complete(1);
            // ExtractOperableItems keeps the record and drops the string and the integer.
            Assert.Equal(List(record), new Print_1099S_2026_FrVwng().ExtractOperableItems(List("text", record, 5)).Cast<object>());
            // Each of the four printers, given no 1099-S record, must refuse both rendering to PDF
            // and physical printing with the same message.
            foreach (object printer in new object[] { new Print_1099S_2026_FrVwng(), new Print_1099S_2026_Backer_FrVwing(), new Print_5161_1099S_2026_OUTPUT(), new Print_5161_1099S_2026_Backer() })
            {
                Assert.Equal("No printable forms found", Assert.Throws<Exception>(() => ((IPrint)printer).PrintToPDF(List("text", 5), new PrintParameters())).Message);
                Assert.Equal("No printable forms found", Assert.Throws<Exception>(() => ((IPhysicalPrint)printer).Print(List("text", 5), new PrintParameters())).Message);
            }
        }
    }
}
