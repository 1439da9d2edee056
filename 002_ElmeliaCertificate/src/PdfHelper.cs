using Patagames.Pdf.Net;
using Patagames.Pdf;
using System.Drawing;
using System;
using Patagames.Pdf.Enums;

namespace Elmelia.Certificate
{
    /// <summary>
    /// Wraps text in word steps and returns the height it used, in inches.
    /// </summary>
    static class PdfHelper
    {
        /// <summary>
        /// Each wrapped line moves down 10 units whatever the font size.
        /// </summary>
        private const float LINE_HEIGHT_PDF_UNITS = 10f;//PDF Units

        public static float ToPdfUnits(this float f)
        {
            return f * 72;
        }

        public static float FromPdfUnits(this float f)
        {
            return f / 72;
        }

        public static float MeasureTextHeight(PdfPage page, string text, float left, float right, float top, Pencil pencil)
        {
            return InsertText(page, text, left, right, top, pencil, false);
        }

        /// <summary>
        /// Insert table text to the page
        /// </summary>
        /// <param name="page">The pdf page, obtains by PdfDocument.Pages.this[Int32 index] property</param>
        /// <param name="text">Text for inserting</param>
        /// <param name="left">The left coordinate of the text place</param>
        /// <param name="right">The right coordinate of the text place</param>
        /// <param name="top">The top coordinate of the text place</param>
        /// <param name="pencil">Describes the "Pen" for drawing text</param>
        /// <returns>How hight the text box moves downwards towards the bottom of the page</returns>
        public static float InsertText(PdfPage page, string text, float left, float right, float top, Pencil pencil)
        {
            return InsertText(page, text, left, right, top, pencil, true);
        }

        public static float InsertText(PdfPage page, string text, PointF point, Pencil pencil)
        {
            // The very large right limit means a text placed at a point never wraps.
            return InsertText(page, text, point.X, 1e6f, point.Y, pencil, true);
        }

        /// <summary>
        /// Words are joined with a single space; runs of spaces collapse. An empty string still
        /// counts as one line, and a single word that is too wide stays unbroken.
        /// </summary>
        private static float InsertText(PdfPage page, string text, float left, float right, float top, Pencil pencil, bool addToPage)
        {
            //Convert to pdf units
            float x = ToPdfUnits(left);
            float rightLimit = ToPdfUnits(right);
            float y = ToPdfUnits(top);

            //Create a text object
            PdfTextObject textObject = PdfTextObject.Create("", x, y, pencil.Font, pencil.FontSize);

            string[] words = text.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

            string lastString = "";
            foreach (string word in words)
            {
                //try and add 
                textObject.TextUnicode += word + " ";

                //End of line. lastString holds the line before this word; it is empty when the
                //first word alone overflows, and that word then stays unbroken on its own line.
                if (textObject.BoundingBox.Width + x > rightLimit && !string.IsNullOrEmpty(lastString))
                {
                    textObject.TextUnicode = lastString;

                    if(addToPage)
                    {
                        AddTextToPage(page, right, pencil, textObject);
                    }
                    

                    //New vertical positoin            
                    y -= LINE_HEIGHT_PDF_UNITS;

                    //Start the next line with the word that didn't fit
                    textObject = PdfTextObject.Create(word + " ", x, y, pencil.Font, pencil.FontSize);
                }

                lastString = textObject.TextUnicode;
            }

            //Remaining text
            if (addToPage)
            {
                AddTextToPage(page, right, pencil, textObject);
            }

            //Go down to the next layer
            y -= LINE_HEIGHT_PDF_UNITS;

            //return how far it has moved down the page
            return top-y.FromPdfUnits();
        }

        private static void AddTextToPage(PdfPage page, float right, Pencil pencil, PdfTextObject textObject)
        {
            //Right align if specified in the pencil
            if(pencil.RightAlign)
            {
                // Moves the text so its right edge sits on the right limit.
                float textRightExtent = textObject.BoundingBox.Width;
                textObject.Location = new FS_POINTF(ToPdfUnits(right)  - textRightExtent, textObject.Location.Y);
            }


            //Finally, add this and get ready for the next line
            page.PageObjects.Add(textObject);
        }
    }
}
