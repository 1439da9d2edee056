using System.IO.Compression;
using Elmelia.Certificate;
using PdfSharp.Pdf.Content;
using PdfSharp.Pdf.Content.Objects;
using PdfSharp.Pdf.IO;

namespace Elmelia.Tests.Certificate;

public class CertificateGeneratorTests
{
    private static Stream Template()
    {
        var zip = new MemoryStream();
        using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
            foreach (var name in new[] { "Template.pdf", "Description.json" })
                archive.CreateEntryFromFile(Path.Combine(AppContext.BaseDirectory, name), name);
        zip.Position = 0;
        return zip;
    }

    private static CertificateInfo Info(params CertificateItem[] items) => new CertificateInfo
    {
        VesselName = "MV Northern Star", ImoNumber = "9321483", CallSign = "5BCD7", Mmsi = "209876000",
        CustomerNumber = "C-004512", CertificateNumber = "CERT-17",
        CertificateCreated = new DateTime(2026, 12, 1), CertificateExpiry = new DateTime(2027, 11, 30),
        CertificateItems = items.ToList()
    };

    private static CertificateItem Item(string group, int number, int subItems = 0) => new CertificateItem
    {
        Title = $"{group} volume {number}", Edition = "Edition 2026", Isbn = "978-0-00-000000-0", Group = group,
        HardCopy = number % 2 == 0,
        SubItems = subItems == 0 ? null : Enumerable.Range(1, subItems).Select(n => $"Supplement {n} of {number}").ToList()
    };

    /// <summary>
    /// The texts drawn on each page of the PDF, one string per text object.
    /// </summary>
    private static List<List<string>> PageTexts(CertificateGenerator generator, CertificateInfo info)
    {
        var output = new MemoryStream();
        generator.Generate(output, Template(), info);
        output.Position = 0;
        var document = PdfReader.Open(output, PdfDocumentOpenMode.Import);
        return document.Pages.Cast<PdfSharp.Pdf.PdfPage>().Select(page => Strings(ContentReader.ReadContent(page)).ToList()).ToList();
    }

    private static IEnumerable<string> Strings(CObject content) => content switch
    {
        CString text => new[] { text.Value },
        CSequence sequence => sequence.SelectMany(Strings),
        COperator op => Strings(op.Operands),
        _ => Enumerable.Empty<string>()
    };

    [Fact]
    public void LaysTheItemsOutOverNumberedPagesWithEachGroupHeaderOnce()
    {
        var groups = new[] { "Charts", "Pilots", "Tide Tables" };
        var items = groups.SelectMany(group => Enumerable.Range(1, 20).Select(n => Item(group, n))).ToArray();

        var pages = PageTexts(new CertificateGenerator(), Info(items));

        Assert.True(pages.Count >= 3);
        for (var i = 0; i < pages.Count; i++)
            Assert.Contains($"Page {i + 1} of {pages.Count} ", pages[i]);
        var texts = pages.SelectMany(p => p).ToList();
        Assert.All(groups, group => Assert.Single(texts, t => t.Trim() == group));
        Assert.All(items, item => Assert.Single(texts, t => t.Trim() == (item.HardCopy ? "HARD COPY - " : "") + item.Title));
        Assert.Contains("MV Northern Star ", pages[0]);
        Assert.Contains("Unlicensed ", pages[0]);
    }

    [Fact]
    public void WithNoItemsTheOutputIsTheTemplateLessItsClosingPage()
    {
        var pages = PageTexts(new CertificateGenerator(), Info());

        var page = Assert.Single(pages);
        Assert.Contains("Page 1 of 1 ", page);
        Assert.DoesNotContain("MV Northern Star ", page);
    }

    [Fact]
    public void AnItemWhoseSubItemsDoNotFitIsSplitAcrossPages()
    {
        var pages = PageTexts(new CertificateGenerator(), Info(Item("Charts", 1, 5), Item("Charts", 3, 120)));

        Assert.True(pages.Count >= 2);
        // Each sub-item is drawn after a bullet and a space.
        var subItems = pages.SelectMany(p => p).Where(t => t.Contains("Supplement ") && t.EndsWith(" of 3 ")).Select(t => t[2..]).ToList();
        Assert.Equal(Enumerable.Range(1, 120).Select(n => $"Supplement {n} of 3 "), subItems);
        Assert.All(pages, page => Assert.Contains(page, t => t.Trim() == "Charts volume 3"));
    }

    [Fact]
    public void ASecondGenerateOnTheSameInstanceWritesTheSameCertificate()
    {
        var generator = new CertificateGenerator();
        // The second item's sub-items are split across pages.
        var info = Info(Item("Charts", 1), Item("Pilots", 2, 120));

        Assert.Equal(PageTexts(generator, info), PageTexts(generator, info));
        Assert.Equal(120, info.CertificateItems[1].SubItems.Count);
    }

    [Fact]
    public void AWordTooWideForItsColumnIsDrawnOnceOnItsOwnLine()
    {
        var word = new string('W', 150);
        var item = Item("Charts", 1) with { Title = word + " follows" };

        var texts = PageTexts(new CertificateGenerator(), Info(item)).Single();

        Assert.Single(texts, t => t.Contains(word));
        Assert.Contains("follows ", texts);
    }
}
