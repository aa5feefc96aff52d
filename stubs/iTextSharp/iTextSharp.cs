// Replacement for iTextSharp 5, which no registry here serves: only the members that the site's pages
// call, written from those callers. PdfPig reads the PDF; this file groups its letters into the text
// chunks that iTextSharp's parser would hand to an extraction strategy.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UglyToad.PdfPig;
using UglyToad.PdfPig.Content;

namespace iTextSharp.text
{
    /// <summary>A box in PDF user units, origin bottom-left.</summary>
    public class Rectangle
    {
        public Rectangle(float llx, float lly, float urx, float ury)
        {
            Left = llx;
            Bottom = lly;
            Right = urx;
            Top = ury;
        }

        public float Left { get; private set; }
        public float Bottom { get; private set; }
        public float Right { get; private set; }
        public float Top { get; private set; }
    }
}

namespace iTextSharp.text.pdf
{
    public class PdfReader : IDisposable
    {
        internal readonly PdfDocument Document;

        public PdfReader(string filename)
        {
            Document = PdfDocument.Open(filename);
        }

        public int NumberOfPages
        {
            get { return Document.NumberOfPages; }
        }

        public Rectangle GetPageSize(int index)
        {
            var box = Document.GetPage(index).MediaBox.Bounds;
            return new Rectangle((float)box.Left, (float)box.Bottom, (float)box.Right, (float)box.Top);
        }

        public void Close()
        {
            Document.Dispose();
        }

        public void Dispose()
        {
            Close();
        }
    }
}

namespace iTextSharp.text.pdf.parser
{
    public class Vector
    {
        /// <summary>
        /// iTextSharp's Vector holds three coordinates, with I3 for z, and is built from x, y and
        /// z; this stub keeps only x and y.
        /// </summary>
        public const int I1 = 0;
        public const int I2 = 1;
        private readonly float[] values;

        public Vector(float x, float y)
        {
            values = new[] { x, y };
        }

        public float this[int index]
        {
            get { return values[index]; }
        }
    }

    public class LineSegment
    {
        private readonly Vector start;
        private readonly Vector end;

        public LineSegment(Vector start, Vector end)
        {
            this.start = start;
            this.end = end;
        }

        public Vector GetStartPoint()
        {
            return start;
        }

        public Vector GetEndPoint()
        {
            return end;
        }
    }

    /// <summary>One chunk: consecutive letters on one baseline, each starting where the one before ends.</summary>
    public class TextRenderInfo
    {
        private readonly List<Letter> letters;

        private TextRenderInfo(List<Letter> letters)
        {
            this.letters = letters;
        }

        public string GetText()
        {
            return string.Concat(letters.Select(l => l.Value));
        }

        public LineSegment GetBaseline()
        {
            return AtHeight((float)letters[0].StartBaseLine.Y);
        }

        /// <summary>
        /// iTextSharp takes the ascent and descent lines from the font's ascent and descent, while
        /// this stub uses the highest glyph top and the lowest glyph bottom among the chunk's
        /// letters.
        /// </summary>
        public LineSegment GetAscentLine()
        {
            return AtHeight((float)letters.Max(l => Math.Max(l.GlyphRectangle.Top, l.StartBaseLine.Y)));
        }

        public LineSegment GetDescentLine()
        {
            return AtHeight((float)letters.Min(l => Math.Min(l.GlyphRectangle.Bottom, l.StartBaseLine.Y)));
        }

        private LineSegment AtHeight(float y)
        {
            return new LineSegment(new Vector((float)letters[0].StartBaseLine.X, y), new Vector((float)letters[letters.Count - 1].EndBaseLine.X, y));
        }

        /// <summary>The page's chunks in content order.</summary>
        internal static List<TextRenderInfo> ChunksOf(Page page)
        {
            const double tolerance = 0.5;
            var chunks = new List<TextRenderInfo>();
            List<Letter> current = null;
            foreach (Letter letter in page.Letters)
            {
                Letter last = current == null ? null : current[current.Count - 1];
                if (last == null || Math.Abs(letter.StartBaseLine.Y - last.EndBaseLine.Y) > tolerance || Math.Abs(letter.StartBaseLine.X - last.EndBaseLine.X) > tolerance)
                {
                    current = new List<Letter>();
                    chunks.Add(new TextRenderInfo(current));
                }
                current.Add(letter);
            }
            return chunks;
        }
    }

    /// <summary>
    /// iTextSharp's interface also inherits BeginTextBlock, EndTextBlock and RenderImage from
    /// IRenderListener; this stub asks only for these two members.
    /// </summary>
    public interface ITextExtractionStrategy
    {
        void RenderText(TextRenderInfo renderInfo);

        string GetResultantText();
    }

    /// <summary>Lays the chunks out as read: lines top to bottom, chunks left to right.</summary>
    public class LocationTextExtractionStrategy : ITextExtractionStrategy
    {
        private readonly List<TextRenderInfo> chunks = new List<TextRenderInfo>();

        public virtual void RenderText(TextRenderInfo renderInfo)
        {
            chunks.Add(renderInfo);
        }

        public virtual string GetResultantText()
        {
            var lines = new List<List<TextRenderInfo>>();
            foreach (TextRenderInfo chunk in chunks.OrderByDescending(c => c.GetBaseline().GetStartPoint()[Vector.I2]))
            {
                float y = chunk.GetBaseline().GetStartPoint()[Vector.I2];
                if (lines.Count == 0 || lines[lines.Count - 1][0].GetBaseline().GetStartPoint()[Vector.I2] - y > 1)
                {
                    lines.Add(new List<TextRenderInfo>());
                }
                lines[lines.Count - 1].Add(chunk);
            }
            var result = new StringBuilder();
            foreach (List<TextRenderInfo> line in lines)
            {
                if (result.Length > 0)
                {
                    result.Append('\n');
                }
                TextRenderInfo previous = null;
                foreach (TextRenderInfo chunk in line.OrderBy(c => c.GetBaseline().GetStartPoint()[Vector.I1]))
                {
                    string text = chunk.GetText();
                    // Here a space goes in when the gap exceeds a fixed 0.5 units, whereas
                    // iTextSharp compares the gap with half the width of a space in the chunk's
                    // font.
                    if (previous != null && chunk.GetBaseline().GetStartPoint()[Vector.I1] - previous.GetBaseline().GetEndPoint()[Vector.I1] > 0.5f
                        && !previous.GetText().EndsWith(" ") && !text.StartsWith(" "))
                    {
                        result.Append(' ');
                    }
                    result.Append(text);
                    previous = chunk;
                }
            }
            return result.ToString();
        }
    }

    public abstract class RenderFilter
    {
        public virtual bool AllowText(TextRenderInfo renderInfo)
        {
            return true;
        }
    }

    /// <summary>Lets a chunk through when its baseline touches the rectangle.</summary>
    public class RegionTextRenderFilter : RenderFilter
    {
        private readonly Rectangle region;

        public RegionTextRenderFilter(Rectangle region)
        {
            this.region = region;
        }

        public override bool AllowText(TextRenderInfo renderInfo)
        {
            LineSegment baseline = renderInfo.GetBaseline();
            Vector start = baseline.GetStartPoint();
            Vector end = baseline.GetEndPoint();
            return Math.Max(start[Vector.I2], end[Vector.I2]) >= region.Bottom && Math.Min(start[Vector.I2], end[Vector.I2]) <= region.Top
                && Math.Max(start[Vector.I1], end[Vector.I1]) >= region.Left && Math.Min(start[Vector.I1], end[Vector.I1]) <= region.Right;
        }
    }

    /// <summary>Passes on to its strategy only the chunks that every filter lets through.</summary>
    public class FilteredTextRenderListener : ITextExtractionStrategy
    {
        private readonly ITextExtractionStrategy strategy;
        private readonly RenderFilter[] filters;

        public FilteredTextRenderListener(ITextExtractionStrategy strategy, params RenderFilter[] filters)
        {
            this.strategy = strategy;
            this.filters = filters;
        }

        public void RenderText(TextRenderInfo renderInfo)
        {
            if (filters.All(f => f.AllowText(renderInfo)))
            {
                strategy.RenderText(renderInfo);
            }
        }

        public string GetResultantText()
        {
            return strategy.GetResultantText();
        }
    }

    public static class PdfTextExtractor
    {
        /// <summary>Hands each chunk of the page, in content order, to the strategy and returns its text.</summary>
        public static string GetTextFromPage(PdfReader reader, int pageNumber, ITextExtractionStrategy strategy)
        {
            foreach (TextRenderInfo chunk in TextRenderInfo.ChunksOf(reader.Document.GetPage(pageNumber)))
            {
                strategy.RenderText(chunk);
            }
            return strategy.GetResultantText();
        }
    }
}
