// Stand-in for the PDF SDK's page objects and fonts, drawn with PDFsharp.
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using Patagames.Pdf.Enums;

namespace Patagames.Pdf.Net;

public abstract class PdfPageObject
{
    internal bool IsDrawn { get; set; }

    public abstract PdfPageObject Clone();

    /// <summary>
    /// Draws the object; pageHeight turns PDF units (y up) into PDFsharp's (y down).
    /// </summary>
    internal abstract void Draw(XGraphics gfx, float pageHeight);
}

/// <summary>
/// The whole content of one page of a loaded document; a clone draws it onto another page.
/// </summary>
public class PdfFormObject : PdfPageObject
{
    // Opened once, when first drawn, and shared with the clones, which all draw the same page.
    private readonly Lazy<XPdfForm> _form;

    internal PdfFormObject(byte[] documentBytes, int pageNumber)
        : this(new Lazy<XPdfForm>(() =>
        {
            var form = XPdfForm.FromStream(new MemoryStream(documentBytes));
            form.PageNumber = pageNumber;
            return form;
        }))
    {
    }

    private PdfFormObject(Lazy<XPdfForm> form)
    {
        _form = form;
    }

    public override PdfPageObject Clone() => new PdfFormObject(_form);

    internal override void Draw(XGraphics gfx, float pageHeight)
    {
        gfx.DrawImage(_form.Value, 0, 0);
    }
}

public class PdfTextObject : PdfPageObject
{
    private static readonly XGraphics MeasureContext =
        XGraphics.CreateMeasureContext(new XSize(10000, 10000), XGraphicsUnit.Point, XPageDirection.Downwards);

    private readonly XFont _font;

    private PdfTextObject(string text, FS_POINTF location, XFont font)
    {
        TextUnicode = text;
        Location = location;
        _font = font;
    }

    public static PdfTextObject Create(string text, float x, float y, PdfFont font, float fontSize)
        => new PdfTextObject(text, new FS_POINTF(x, y), font.ToXFont(fontSize));

    public string TextUnicode { get; set; }

    /// <summary>
    /// The left end of the text's baseline.
    /// </summary>
    public FS_POINTF Location { get; set; }

    /// <summary>
    /// The text as measured with its font and size.
    /// </summary>
    public FS_RECTF BoundingBox
    {
        get
        {
            var size = MeasureContext.MeasureString(TextUnicode ?? "", _font);
            return new FS_RECTF(Location.X, Location.Y + (float)size.Height, Location.X + (float)size.Width, Location.Y);
        }
    }

    public override PdfPageObject Clone() => new PdfTextObject(TextUnicode, Location, _font);

    internal override void Draw(XGraphics gfx, float pageHeight)
    {
        gfx.DrawString(TextUnicode ?? "", _font, XBrushes.Black,
            Location.X, pageHeight - Location.Y, XStringFormats.BaseLineLeft);
    }
}

public class PdfFont
{
    private readonly string _name;
    private readonly XFontStyleEx _style;

    private PdfFont(string name, XFontStyleEx style)
    {
        _name = name;
        _style = style;
    }

    /// <summary>
    /// The document, character set and last flag are not used: every font is drawn in WinAnsi, so
    /// that a reader can extract its text.
    /// </summary>
    public static PdfFont CreateFont(PdfDocument document, string fontName, FontCharSet charSet, bool bold, bool italic, bool flag)
        => new PdfFont(fontName, (bold ? XFontStyleEx.Bold : 0) | (italic ? XFontStyleEx.Italic : 0));

    internal XFont ToXFont(float size) => new XFont(_name, size, _style, new XPdfFontOptions(PdfFontEncoding.WinAnsi));
}
