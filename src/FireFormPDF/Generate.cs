using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using PdfSharpCore.Drawing;
using PdfSharpCore.Pdf;
using PdfSharpCore.Pdf.IO;

namespace FireFormPDF
{
    /// <summary>
    /// Fills copies of a one-page PDF template. The values are drawn into the page content at the
    /// places of the template's form fields, and the fields themselves are left out of the output.
    /// </summary>
    public class Generate
    {
        private readonly PdfPage _templatePage;
        private readonly Dictionary<string, PdfRectangle> _fieldRectangles = new Dictionary<string, PdfRectangle>();
        private readonly PdfDocument _output = new PdfDocument();
        private readonly bool _isDraft;
        private readonly bool _divided;
        private readonly XFont _font = new XFont("DejaVu Sans", 8);
        private readonly XFont _draftFont = new XFont("DejaVu Sans", 96);

        public Generate(Stream template, bool isDraft, bool divided)
        {
            _templatePage = PdfReader.Open(template, PdfDocumentOpenMode.Import).Pages[0];
            _isDraft = isDraft;
            _divided = divided;
            for (int i = 0; i < _templatePage.Annotations.Count; i++)
            {
                var field = _templatePage.Annotations[i];
                _fieldRectangles[field.Elements.GetString("/T")] = field.Rectangle;
            }
        }

        /// <summary>
        /// Adds one page with each field whose name the template holds written into it. Strings go
        /// in as they are, dates as MM/dd/yyyy, amounts with two decimals and a true flag as "X".
        /// </summary>
        public void ApplyDataToPage(List<FieldData> fields)
        {
            PdfPage page = _output.AddPage(_templatePage);
            page.Elements.Remove("/Annots");
            using (XGraphics graphics = XGraphics.FromPdfPage(page))
            {
                foreach (FieldData field in fields)
                {
                    if (!_fieldRectangles.TryGetValue(field.Name, out PdfRectangle rectangle))
                        continue;
                    string text = field switch
                    {
                        FieldDataString s => s.Value,
                        FieldDataDate d => d.Value?.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture),
                        FieldDataDecimal m => m.Value?.ToString("F2", CultureInfo.InvariantCulture),
                        FieldDataBool b => b.Value == true ? "X" : null,
                        _ => null
                    };
                    if (string.IsNullOrEmpty(text))
                        continue;
                    var box = new XRect(rectangle.X1 + 1, page.Height.Point - rectangle.Y2, rectangle.Width, rectangle.Height);
                    graphics.DrawString(text, _font, XBrushes.Black, box, XStringFormats.CenterLeft);
                }
                if (_isDraft)
                {
                    graphics.DrawString("DRAFT", _draftFont, new XSolidBrush(XColor.FromArgb(80, 255, 0, 0)),
                        new XRect(0, 0, page.Width.Point, page.Height.Point), XStringFormats.Center);
                }
            }
        }

        public void Save(string path)
        {
            _output.Save(path);
        }

        /// <summary>
        /// Writes the pages to temp files, one file per page when divided, else one file in all.
        /// </summary>
        public List<string> SaveToFiles()
        {
            var files = new List<string>();
            if (!_divided)
            {
                files.Add(Path.GetTempFileName());
                _output.Save(files[0]);
                return files;
            }
            var whole = new MemoryStream();
            _output.Save(whole, false);
            PdfDocument pages = PdfReader.Open(whole, PdfDocumentOpenMode.Import);
            foreach (PdfPage page in pages.Pages)
            {
                var single = new PdfDocument();
                single.AddPage(page);
                files.Add(Path.GetTempFileName());
                single.Save(files[files.Count - 1]);
            }
            return files;
        }
    }
}
