// The README's example: runs each library's job the way a caller would.
using System.IO.Compression;
using System.Xml.Linq;
using Elmelia.Certificate;
using Elmelia.Core.Assets;
using Elmelia.Core.Conventions.Naming;
using Zalvedor.Hardware;

switch (args.FirstOrDefault())
{
    case "catalog" when args.Length == 2:
        var catalog = new Catalog(XElement.Load(args[1]));
        foreach (var entry in catalog.Entries)
        {
            Console.WriteLine($"{entry.MetaData.Title} | {entry.Edition} | "
                + DefaultFileName.GenerateDefaultFileName(entry.MetaData.Title, entry.Edition));
            foreach (var file in entry.EncryptedFiles)
                Console.WriteLine("    " + file.Location.FileName);
        }
        return 0;
    case "hardware":
        foreach (var identity in HardwareIdentityProvider.GetIdentities())
            Console.WriteLine($"{identity.Source}: {Convert.ToHexString(identity.Identity)}");
        return 0;
    case "certificate" when args.Length == 2:
        using (var output = File.Create(args[1]))
            new CertificateGenerator().Generate(output, ZipTemplate(), SampleCertificate());
        Console.WriteLine("Wrote " + args[1]);
        return 0;
    default:
        Console.Error.WriteLine("usage: catalog FILE | hardware | certificate OUT.pdf");
        return 2;
}

// Zips the sample template (Template.pdf and Description.json) in memory.
static Stream ZipTemplate()
{
    var zip = new MemoryStream();
    using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
        foreach (var name in new[] { "Template.pdf", "Description.json" })
            archive.CreateEntryFromFile(Path.Combine(AppContext.BaseDirectory, "template", name), name);
    zip.Position = 0;
    return zip;
}

static CertificateInfo SampleCertificate()
{
    var items = new List<CertificateItem>();
    foreach (var group in new[] { "Admiralty Publications", "IMO Publications", "Nautical Charts" })
        for (var i = 1; i <= 12; i++)
            items.Add(new CertificateItem
            {
                Title = $"{group} volume {i}",
                Edition = $"Edition {2020 + i % 5}",
                Isbn = $"978-0-{i:00}-{group.Length:000}00-1",
                Group = group,
                HardCopy = i % 4 == 0,
                SubItems = i % 5 == 0 ? Enumerable.Range(1, 30).Select(n => $"Supplement {n} of volume {i}").ToList() : null
            });
    return new CertificateInfo
    {
        VesselName = "MV Northern Star",
        ImoNumber = "9321483",
        CallSign = "5BCD7",
        Mmsi = "209876000",
        CustomerNumber = "C-004512",
        CertificateNumber = "CERT-2026-0117",
        CertificateCreated = new DateTime(2026, 12, 1),
        CertificateExpiry = new DateTime(2027, 11, 30),
        LicenceExpiry = null,
        CertificateItems = items
    };
}
