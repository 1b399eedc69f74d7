/*
 * Prints a list of PDF files one at a time. Each page is redrawn as an image of itself onto a new
 * page of the same size, placed at the offset and stretched by the size offset, and the result
 * overwrites the file. The file is then passed to lp and deleted once lp exits with code zero. A
 * non-zero exit throws with lp's error output and leaves that file and every later one in place.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using PdfSharpCore.Drawing;
using PdfSharpCore.Pdf;

namespace FireFormPDF
{
    /// <summary>
    /// Sends PDF files to the system's printer through lp, with their content moved and grown to
    /// line up on pre-printed paper. Each file is deleted once lp has taken it.
    /// </summary>
    public class Render
    {
        private readonly List<string> _files;
        private readonly PointF _offset;
        private readonly SizeF _sizeOffset;

        public Render(List<string> files, PointF offset, SizeF sizeOffset)
        {
            _files = files;
            _offset = offset;
            _sizeOffset = sizeOffset;
        }

        public void PrintPdf()
        {
            foreach (string file in _files)
            {
                var shifted = new PdfDocument();
                // The file is read fully into memory first, so the stream does not hold the file
                // open when Save writes over the same path.
                using (XPdfForm form = XPdfForm.FromStream(new MemoryStream(File.ReadAllBytes(file))))
                {
                    for (int i = 0; i < form.PageCount; i++)
                    {
                        form.PageIndex = i;
                        PdfPage page = shifted.AddPage();
                        page.Width = form.PointWidth;
                        page.Height = form.PointHeight;
                        using (XGraphics graphics = XGraphics.FromPdfPage(page))
                        {
                            // For example, an offset of (10, 5) and a size offset of (4, 2) on a
                            // 612 by 792 page draw the content from (10, 5) at 616 by 794 points.
                            // Whatever is pushed past the unchanged page edge is cut off.
                            graphics.DrawImage(form, _offset.X, _offset.Y,
                                form.PointWidth + _sizeOffset.Width, form.PointHeight + _sizeOffset.Height);
                        }
                    }
                }
                shifted.Save(file);

                // "lp" is found by searching PATH. Its error output is redirected so the message
                // can be put into the exception.
                var startInfo = new ProcessStartInfo("lp") { RedirectStandardError = true };
                startInfo.ArgumentList.Add(file);
                using (Process lp = Process.Start(startInfo))
                {
                    // Reading the error output to its end before WaitForExit keeps lp from
                    // blocking on a full error pipe.
                    string error = lp.StandardError.ReadToEnd();
                    lp.WaitForExit();
                    if (lp.ExitCode != 0)
                        throw new Exception($"lp failed on {file}: {error}");
                }
                File.Delete(file);
            }
        }
    }
}
