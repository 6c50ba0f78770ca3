/*
 * Rebuilds plain text from a PDF page's text chunks, keeping line breaks and horizontal gaps
 * roughly in place. iTextSharp calls RenderText for each chunk, and the chunk is grouped into a
 * PdfLine by its baseline. GetResultantText then turns larger vertical gaps between lines into
 * blank lines and horizontal gaps into spaces. The width of one space comes from the caller's
 * delegate, which receives the collected lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using iTextSharp.text.pdf;
using iTextSharp.text.pdf.parser;

namespace Utils
{
    public class PdfWord
    {
        public string Text { get; set; }
        public float Start { get; set; }
        public float End { get; set; }
    }
    public class PdfLine
    {
        public float Height { get; set; }
        public float Y { get; set; }
        public List<PdfWord> Words = new List<PdfWord>();
    }

    public class MySimpleTextExtractionStrategy : ITextExtractionStrategy
    {
        public delegate float GetSpacingDelegate(List<PdfLine> lines);
        private List<PdfLine> lines_ = new List<PdfLine>();

        private Vector lastStart;
        private Vector lastEnd;

        GetSpacingDelegate getter_;

        public MySimpleTextExtractionStrategy(GetSpacingDelegate getter)
        {
            getter_ = getter;
        }

        public virtual void BeginTextBlock()
        {
        }
        public virtual void EndTextBlock()
        {
        }
        public virtual string GetResultantText()
        {
            var res = new List<string>();

            // The smallest positive line gap counts as one line height; it is 1 when no line has a
            // positive height, e.g. for a single line.
            var minHeight = lines_.Where(x => x.Height > 0).Select(x => x.Height).DefaultIfEmpty(1).Min();

            var spacing = getter_(lines_);

            foreach (var line in lines_)
            {
                string txt = string.Empty;
                // A line whose gap is at least twice the smallest gets round(gap / min) - 1 blank
                // lines before it; e.g. min 12 and gap 36 give 2 extra newlines.
                int nLines = (int)Math.Round(line.Height / minHeight);
                if (line.Height / minHeight >= 2)
                {
                    txt += new string('\n', nLines - 1);
                }
                // Gaps are measured from x = 0 at the start of each line, so indentation also
                // becomes leading spaces; e.g. a 10-unit gap with spacing 5 gives 2 spaces.
                float prevEnd = 0;
                foreach (var word in line.Words)
                {
                    if (word.Start > prevEnd)
                        txt += new string(' ', (int)Math.Round((word.Start - prevEnd) / spacing));

                    txt += word.Text;
                    prevEnd = word.End;
                }
                res.Add(txt);
            }

            return string.Join("\n", res);

        }
        public virtual void RenderText(TextRenderInfo renderInfo)
        {

            bool firstRender = !lines_.Any();
            bool newLine = firstRender;

            LineSegment segment = renderInfo.GetBaseline();
            Vector start = segment.GetStartPoint();
            Vector end = segment.GetEndPoint();

            var text = renderInfo.GetText();

            if (!firstRender)
            {
                Vector x0 = start;
                Vector x1 = lastStart;
                Vector x2 = lastEnd;

                // This is the squared perpendicular distance of the new chunk's start from the
                // line through the previous chunk's baseline. A value above 1 (more than one unit
                // off that line) starts a new line.
                var distance = x2.Subtract(x1).Cross(x1.Subtract(x0)).LengthSquared / x2.Subtract(x1).LengthSquared;
                float sameLineThreshold = 1f;
                if (distance > sameLineThreshold)
                    newLine = true;
            }

            if (newLine)
            {
                var l = new PdfLine() { Y = start[Vector.I2] };
                // Height is the vertical distance to the previous line's baseline, and 0 for the
                // first line. Lines keep rendering order and are never sorted by Y.
                l.Height = lines_.Any() ? Math.Abs(l.Y - lines_.Last().Y) : 0; 
                lines_.Add(l);
            }

            lastStart = start;
            lastEnd = end;

            lines_.Last().Words.Add(new PdfWord { Text= text, Start = start[Vector.I1], End = end[Vector.I1]});

        }

        public virtual void RenderImage(ImageRenderInfo renderInfo)
        {
        }
    }
}
