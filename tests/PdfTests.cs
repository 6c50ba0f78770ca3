/*
 * Builds a two-page PDF with PdfPig at fixed coordinates and saves it to a temporary file. It then
 * reads the file back with iTextSharp and checks that MySimpleTextExtractionStrategy turns glyph
 * positions into padded, spaced text lines. The test opens the path that WritePdf returns, and
 * each call writes a new file named by a fresh GUID.
 */
using System;
using System.IO;
using iTextSharp.text.pdf;
using iTextSharp.text.pdf.parser;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;
using Utils;
using Xunit;

namespace Tests
{
    public class PdfTests
    {
        /// <summary>
        /// Page 1: "Hello" and "World" on one line, "Second" below it, and "Third" after a double
        /// gap; page 2: one line, its second word drawn 0.4 pt higher.
        /// </summary>
        static string WritePdf()
        {
            var builder = new PdfDocumentBuilder();
            var font = builder.AddStandard14Font(Standard14Font.Helvetica);
            var page = builder.AddPage(600, 800);
            page.AddText("Hello", 12, new PdfPoint(50, 700), font);
            page.AddText("World", 12, new PdfPoint(150, 700), font);
            page.AddText("Second", 12, new PdfPoint(50, 680), font);
            page.AddText("Third", 12, new PdfPoint(100, 640), font);
            var second = builder.AddPage(600, 800);
            second.AddText("Left", 12, new PdfPoint(25, 700), font);
            // Right is drawn 0.4 pt above Left, yet the page-2 assertion expects both words on one
            // line.
            second.AddText("Right", 12, new PdfPoint(100, 700.4), font);
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".pdf");
            File.WriteAllBytes(path, builder.Build());
            return path;
        }

        [Fact]
        public void J14_PdfPageTextWithLayout()
        {
            var reader = new PdfReader(WritePdf());
            // The lambda returns 5 for every line, and the expectations below fit 5 points per
            // padding space: x 50 gives ten spaces and x 100 gives twenty.
            var text = PdfTextExtractor.GetTextFromPage(reader, 1, new MySimpleTextExtractionStrategy(l => 5f));
            var lines = text.Split('\n');
            Assert.Equal(4, lines.Length);
            Assert.Matches("^ {10}Hello {5,}World$", lines[0]);
            Assert.Equal(new string(' ', 10) + "Second", lines[1]);
            // Second is 20 pt below Hello and Third is 40 pt below Second, so the double gap shows
            // up as one empty line.
            Assert.Equal("", lines[2]);
            Assert.Equal(new string(' ', 20) + "Third", lines[3]);

            // a page of one line, handed over in drawing order
            Assert.Matches("^ {5}Left +Right$", PdfTextExtractor.GetTextFromPage(reader, 2, new MySimpleTextExtractionStrategy(l => 5f)));
        }
    }
}
