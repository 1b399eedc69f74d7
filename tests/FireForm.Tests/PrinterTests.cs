/*
 * Checks that the front layout's Print sends its PDF through the lp command. It spools one
 * document, or one file per record when divided; the pre-printed offset shifts the content, and an
 * lp failure surfaces as an exception. The constructor puts the stubs folder holding lp ahead of
 * the saved PATH and points LP_SPOOL_DIR and TMPDIR at two fresh folders. Dispose restores the
 * saved variables, clears LP_SPOOL_DIR and deletes both folders. Spooled lists whatever lp left in
 * this test's spool folder.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using FireFormPDF;
using FireFormPDF.Forms2026;
using Xunit;
using static FireForm.Tests.PrintTests;

namespace FireForm.Tests
{
    /// <summary>
    /// Prints through stubs/lp, put first on PATH, into a spool folder of each test's own, with a
    /// temp folder of its own; PrintTests share the collection, so none of their files land there.
    /// </summary>
    [Collection("Print")]
    public class PrinterTests : IDisposable
    {
        /// <summary>
        /// Saved for Dispose to put back; if TMPDIR was unset, restoring null removes it again.
        /// </summary>
        private readonly string _path = Environment.GetEnvironmentVariable("PATH");
        private readonly string _tmpdir = Environment.GetEnvironmentVariable("TMPDIR");
        /// <summary>
        /// Both folders are made before the constructor changes TMPDIR, so they sit under the
        /// process's original temp root.
        /// </summary>
        private readonly string _spool = Directory.CreateTempSubdirectory().FullName;
        private readonly string _temp = Directory.CreateTempSubdirectory().FullName;

        public PrinterTests()
        {
            var root = new DirectoryInfo(AppContext.BaseDirectory);
            // Walks up from the build output folder to the first ancestor holding stubs/lp, so lp
            // is found wherever the output folder sits below that root.
            while (!File.Exists(Path.Combine(root.FullName, "stubs", "lp")))
                root = root.Parent;
            // Joined with a colon, the Unix PATH separator, so lp resolves to the copy in stubs
            // before any other.
            Environment.SetEnvironmentVariable("PATH", Path.Combine(root.FullName, "stubs") + ":" + _path);
            Environment.SetEnvironmentVariable("LP_SPOOL_DIR", _spool);
            Environment.SetEnvironmentVariable("TMPDIR", _temp);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("PATH", _path);
            Environment.SetEnvironmentVariable("LP_SPOOL_DIR", null);
            Environment.SetEnvironmentVariable("TMPDIR", _tmpdir);
            Directory.Delete(_spool, true);
            Directory.Delete(_temp, true);
        }

        private string[] Spooled() => Directory.GetFiles(_spool);

        [Fact]
        public void PrintSpoolsOneDocumentOrOneFilePerPage()
        {
            var records = List(Records.Complete(1, "Alpha"), Records.Complete(2, "Bravo"));
            // The default print type spools one file holding both records' pages.
            new Print_1099S_2026_FrVwng().Print(records, new PrintParameters());
            var whole = Assert.Single(Spooled());
            Assert.Equal(2, Pages(File.OpenRead(whole)).Count);
            File.Delete(whole);

            // Divided printing spools one single-page file per record; the test does not rely on
            // file order, so it sorts the names before comparing.
            new Print_1099S_2026_FrVwng().Print(records, new PrintParameters { PrintType = PrintParameters.PrintTypeEnum.Devided });
            var names = Spooled().Select(file => Values(Assert.Single(Pages(File.OpenRead(file)))).Single(w => w.Text is "Alpha" or "Bravo").Text);
            Assert.Equal(new[] { "Alpha", "Bravo" }, names.OrderBy(name => name));
            // The printed files hold the TINs: none is left in the temp folder.
            Assert.Empty(Directory.GetFiles(_temp));
        }

        [Fact]
        public void PrePrintedOffsetMovesThePrintedContent()
        {
            var records = List(Records.Complete(1, "Alpha"));
            var onScreen = Values(Pages(new Print_1099S_2026_FrVwng().PrintToPDF(records, new PrintParameters()))[0]).Single(w => w.Text == "Alpha");
            // An offset of (10, 20) must move the text 10 points right and 20 points down, since
            // PDF y values grow upward; positions are compared with the unshifted rendering to two
            // decimal places.
            new Print_1099S_2026_FrVwng().Print(records, new PrintParameters { PrePrintedOffset = new PointF(10, 20) });

            var printed = Values(Pages(File.OpenRead(Assert.Single(Spooled())))[0]).Single(w => w.Text == "Alpha");
            Assert.Equal(onScreen.BoundingBox.Left + 10, printed.BoundingBox.Left, 2);
            Assert.Equal(onScreen.BoundingBox.Bottom - 20, printed.BoundingBox.Bottom, 2);
        }

        [Fact]
        public void PrintThrowsWhenLpFails()
        {
            // Pointing the spool setting at a plain file makes lp fail, and Print must throw a
            // message starting with lp failed; Dispose still removes this file along with the
            // spool folder.
            string notAFolder = Path.Combine(_spool, "file");
            File.WriteAllText(notAFolder, "");
            Environment.SetEnvironmentVariable("LP_SPOOL_DIR", notAFolder);

            var exception = Assert.Throws<Exception>(() => new Print_1099S_2026_FrVwng().Print(List(Records.Complete(1)), new PrintParameters()));
            Assert.StartsWith("lp failed", exception.Message);
        }
    }
}
