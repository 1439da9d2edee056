using Patagames.Pdf;
using Patagames.Pdf.Enums;
using Patagames.Pdf.Net;

namespace Elmelia.Certificate
{
    //A pencil is used to "write" the text objects onto the page
    class Pencil
    {
        public PdfFont Font { get; private set; }
        public float FontSize { get; private set; }
        public bool RightAlign { get; private set; }

        public Pencil(PdfFont font, float fontSize, bool rightAlign)
        {
            Font = font;
            FontSize = fontSize;
            RightAlign = rightAlign;
        }
    }
}
