// Stand-in for the PDF SDK's document and pages, handing on to a PDFsharp document.
using System.Collections;
using Patagames.Pdf.Enums;
using PdfSharp.Drawing;
using PdfSharp.Pdf.IO;
using SharpDocument = PdfSharp.Pdf.PdfDocument;
using SharpPage = PdfSharp.Pdf.PdfPage;

namespace Patagames.Pdf.Net;

public class PdfDocument : IDisposable
{
    private readonly SharpDocument _document;

    private PdfDocument(byte[] bytes)
    {
        _document = PdfReader.Open(new MemoryStream(bytes), PdfDocumentOpenMode.Modify);
        Pages = new PdfPageCollection(_document);
        // Each loaded page's existing content is one page object, already drawn on that page.
        for (var i = 0; i < _document.PageCount; i++)
            Pages[i].PageObjects.Add(new PdfFormObject(bytes, i + 1) { IsDrawn = true });
    }

    public PdfPageCollection Pages { get; }

    public static PdfDocument Load(Stream stream)
    {
        var bytes = new MemoryStream();
        stream.CopyTo(bytes);
        return new PdfDocument(bytes.ToArray());
    }

    public void Save(Stream stream, SaveFlags flags)
    {
        _document.Save(stream, false);
    }

    public void Dispose() => _document.Dispose();
}

public class PdfPageCollection : IEnumerable<PdfPage>
{
    private readonly SharpDocument _document;
    private readonly List<PdfPage> _pages = new();

    internal PdfPageCollection(SharpDocument document)
    {
        _document = document;
        foreach (var page in document.Pages)
            _pages.Add(new PdfPage(page));
    }

    public int Count => _pages.Count;

    public PdfPage this[int index] => _pages[index];

    public PdfPage InsertPageAt(int index, float width, float height)
    {
        var page = _document.Pages.Insert(index, new SharpPage(_document)
        {
            Width = XUnit.FromPoint(width),
            Height = XUnit.FromPoint(height)
        });
        var wrapper = new PdfPage(page);
        _pages.Insert(index, wrapper);
        return wrapper;
    }

    public void DeleteAt(int index)
    {
        _document.Pages.RemoveAt(index);
        _pages.RemoveAt(index);
    }

    public IEnumerator<PdfPage> GetEnumerator() => _pages.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}

public class PdfPage
{
    private readonly SharpPage _page;

    internal PdfPage(SharpPage page)
    {
        _page = page;
    }

    public float Width => (float)_page.Width.Point;

    public float Height => (float)_page.Height.Point;

    public PdfPageObjectList PageObjects { get; } = new();

    /// <summary>
    /// Draws the page objects added since the last call onto the page, in the order they were added.
    /// </summary>
    public void GenerateContent()
    {
        using var gfx = XGraphics.FromPdfPage(_page, XGraphicsPdfPageOptions.Append);
        foreach (var pageObject in PageObjects.Where(po => !po.IsDrawn))
        {
            pageObject.Draw(gfx, Height);
            pageObject.IsDrawn = true;
        }
    }
}

public class PdfPageObjectList : IEnumerable<PdfPageObject>
{
    private readonly List<PdfPageObject> _objects = new();

    public void Add(PdfPageObject pageObject) => _objects.Add(pageObject);

    public IEnumerator<PdfPageObject> GetEnumerator() => _objects.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
