// Stand-in for iTextSharp's text-extraction API, which is not served here: the members that
// Utils/PDFtoText.cs calls, with the reading of the PDF handed on to PdfPig. Not iTextSharp.
using System.Linq;
using UglyToad.PdfPig;

namespace iTextSharp.text.pdf
{
    /// <summary>
    /// A PDF opened from a file path.
    /// </summary>
    public class PdfReader
    {
        internal PdfDocument Document { get; private set; }

        public PdfReader(string filename)
        {
            Document = PdfDocument.Open(filename);
        }
    }
}

namespace iTextSharp.text.pdf.parser
{
    public interface ITextExtractionStrategy
    {
        void BeginTextBlock();
        void EndTextBlock();
        string GetResultantText();
        void RenderText(TextRenderInfo renderInfo);
        void RenderImage(ImageRenderInfo renderInfo);
    }

    public class ImageRenderInfo
    {
    }

    /// <summary>
    /// A point or direction in page space.
    /// </summary>
    public class Vector
    {
        public const int I1 = 0;
        public const int I2 = 1;

        float[] v_;

        public Vector(float x, float y, float z)
        {
            v_ = new float[] { x, y, z };
        }

        public float this[int index]
        {
            get { return v_[index]; }
        }

        public Vector Subtract(Vector o)
        {
            return new Vector(v_[0] - o[0], v_[1] - o[1], v_[2] - o[2]);
        }

        public Vector Cross(Vector o)
        {
            return new Vector(v_[1] * o[2] - v_[2] * o[1], v_[2] * o[0] - v_[0] * o[2], v_[0] * o[1] - v_[1] * o[0]);
        }

        public float LengthSquared
        {
            get { return v_[0] * v_[0] + v_[1] * v_[1] + v_[2] * v_[2]; }
        }
    }

    public class LineSegment
    {
        Vector start_;
        Vector end_;

        public LineSegment(Vector start, Vector end)
        {
            start_ = start;
            end_ = end;
        }

        public Vector GetStartPoint() { return start_; }
        public Vector GetEndPoint() { return end_; }
    }

    /// <summary>
    /// One word of a page, with the baseline from its first letter's start to its last letter's end.
    /// </summary>
    public class TextRenderInfo
    {
        string text_;
        LineSegment baseline_;

        public TextRenderInfo(string text, LineSegment baseline)
        {
            text_ = text;
            baseline_ = baseline;
        }

        public string GetText() { return text_; }
        public LineSegment GetBaseline() { return baseline_; }
    }

    public static class PdfTextExtractor
    {
        /// <summary>
        /// Hands the page's words to the strategy in the order the page draws them, and returns the
        /// strategy's text.
        /// </summary>
        public static string GetTextFromPage(PdfReader reader, int pageNumber, ITextExtractionStrategy strategy)
        {
            var page = reader.Document.GetPage(pageNumber);
            var drawn = page.Letters.Select((l, i) => new { l, i }).ToDictionary(x => x.l, x => x.i);
            var words = page.GetWords().OrderBy(w => drawn[w.Letters[0]]);
            foreach (var w in words)
            {
                var s = w.Letters[0].StartBaseLine;
                var e = w.Letters[w.Letters.Count - 1].EndBaseLine;
                strategy.RenderText(new TextRenderInfo(w.Text,
                    new LineSegment(new Vector((float)s.X, (float)s.Y, 1), new Vector((float)e.X, (float)e.Y, 1))));
            }
            return strategy.GetResultantText();
        }
    }
}
