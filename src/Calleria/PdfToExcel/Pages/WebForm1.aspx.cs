/*
 * Extracts every text chunk of a fixed uploaded file together with its bounding box and formats
 * one line per chunk as "|text|left*bottom|right*top"; it also reads the size of page 1. Both run
 * only on the first request. The nested strategy extends iTextSharp's
 * LocationTextExtractionStrategy to record a rectangle for each chunk, the same technique the
 * transaction page uses to locate a label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Text;
using iTextSharp.text;
using iTextSharp.text.pdf;
using iTextSharp.text.pdf.parser;


namespace Calleria.PdfToExcel.Pages
{
    public partial class WebForm1 : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)

            {
                test();
                FindPagePagesize();
            }
        }

        private void FindPagePagesize()
        {
            PdfReader reader = new PdfReader(Server.MapPath(@"..\files\upload\1_lu.pdf"));
            Rectangle rectangle = reader.GetPageSize(1);
            reader.Close();
        }
        private void test()
        {
            // One strategy is shared across all pages, so myPoints collects the chunks of every
            // page in order without a page number, and coordinates from different pages can
            // coincide.
            MyLocationTextExtractionStrategy strategy = new MyLocationTextExtractionStrategy();
            string filepath = Server.MapPath("~/files/upload/1_lu.pdf");

            using (PdfReader reader = new PdfReader(@filepath))
            {
                for (int i = 1; i <= reader.NumberOfPages; i++)
                {
                    // The returned text is not needed; the call makes iTextSharp feed every chunk
                    // of page i to RenderText.
                    PdfTextExtractor.GetTextFromPage(reader, i, strategy);

                }
            }

            var result = new StringBuilder();
            
            foreach (var item in strategy.myPoints)
            {
                // For a chunk "Total" from (50, 100) to (80, 110) this appends
                // "|Total|50*100|80*110".
                result.AppendLine("|"+item.Text + "|" + item.Rect.Left + "*" + item.Rect.Bottom + "|" + item.Rect.Right + "*" + item.Rect.Top);
            }
            result.ToString();

        }
        public List<RectAndText> Filterpoints = new List<RectAndText>();
        public class RectAndText
        {
            public iTextSharp.text.Rectangle Rect;
            public string Text;
            public RectAndText(iTextSharp.text.Rectangle rect, string text)
            {
                Rect = rect;
                Text = text;
            }
        }
        /// <summary>
        /// Keeps normal location-based text extraction and also records each chunk's text with its
        /// bounding rectangle.
        /// </summary>
        public class MyLocationTextExtractionStrategy : LocationTextExtractionStrategy
        {
            public List<RectAndText> myPoints = new List<RectAndText>();

            /* Automatically called for each chunk of text in the PDF */
            public override void RenderText(TextRenderInfo renderInfo)
            {
                // Calling the base keeps its own text assembly, so GetTextFromPage still returns
                // the page text.
                base.RenderText(renderInfo);

                //Get the bounding box for the chunk of text
                var bottomLeft = renderInfo.GetDescentLine().GetStartPoint();
                // For left-to-right horizontal text, the descent line's start and the ascent
                // line's end give the lower-left and upper-right corners. The box therefore covers
                // descenders and ascenders, not just the baseline. I1 is x and I2 is y.
                var topRight = renderInfo.GetAscentLine().GetEndPoint();

                //Create a rectangle from it
                var rect = new iTextSharp.text.Rectangle(
                                                        bottomLeft[Vector.I1],
                                                        bottomLeft[Vector.I2],
                                                        topRight[Vector.I1],
                                                        topRight[Vector.I2]
                                                        );

                myPoints.Add(new RectAndText(rect, renderInfo.GetText()));
            }

        }
    }
}
