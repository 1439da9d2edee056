using Patagames.Pdf;
using Patagames.Pdf.Enums;
using Patagames.Pdf.Net;

namespace Elmelia.Certificate
{
    //A pencil gives us the ability to write text in a specified style and size
    //here we set-up all the possibilites so they can be re-used on the page
    class PencilCase
    {
        private const string FontName = "Arial";

        public PencilCase(PdfDocument doc)
        {
            HeaderPencil = new Pencil(PdfFont.CreateFont(doc, FontName, FontCharSet.DEFAULT_CHARSET, true, false, false), 12, false);
            CertificateDetailsPencil = new Pencil(PdfFont.CreateFont(doc, FontName, FontCharSet.DEFAULT_CHARSET, false, false, false), 10, false);
            TitlePencil = new Pencil(PdfFont.CreateFont(doc, FontName, FontCharSet.DEFAULT_CHARSET, false, false, false), 8, false);
            // Metadata and page numbers are right-aligned, so they end on the area's right edge.
            MetadataPencil = new Pencil(PdfFont.CreateFont(doc, FontName, FontCharSet.DEFAULT_CHARSET, false, true, false), 6, true);
            SubItemPencil = new Pencil(PdfFont.CreateFont(doc, FontName, FontCharSet.DEFAULT_CHARSET, false, true, false), 6, false);
            PageNumberPencil = new Pencil(PdfFont.CreateFont(doc, FontName, FontCharSet.DEFAULT_CHARSET, false, false, false), 6, true);
        }

        public Pencil HeaderPencil { get; private set; }
        public Pencil CertificateDetailsPencil { get; set; }
        public Pencil TitlePencil { get; private set; }
        public Pencil MetadataPencil { get; private set; }
        public Pencil SubItemPencil { get; private set; }
        public Pencil PageNumberPencil { get; private set; }
    }
}
