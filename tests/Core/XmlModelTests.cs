using System.Xml.Linq;
using Elmelia.Core;
using Elmelia.Core.Assets;
using Elmelia.Core.Ids;

namespace Elmelia.Tests.Core;

public class XmlModelTests
{
    private static Catalog SampleCatalog() =>
        new Catalog(XElement.Load(Path.Combine(AppContext.BaseDirectory, "sample-catalog.xml")));

    [Fact]
    public void CatalogReadsEntriesAndWritesThemBackUnchangedOverSuccessiveSaves()
    {
        var catalog = SampleCatalog();

        var entries = catalog.Entries.ToList();
        Assert.Equal(2, entries.Count);
        var pilot = entries[0];
        Assert.Equal("The North Sea Pilot", pilot.MetaData.Title);
        Assert.Equal(new[] { "SubjectMaterial:Navigation", "VesselType:Tanker" }, pilot.MetaData.Categories.Select(c => c.ToString()));
        Assert.Equal(new[] { "en", "fr" }, entries[1].MetaData.Languages);
        Assert.Equal(new[] { "Hydrographic Office" }, pilot.MetaData.Publishers);
        Assert.Equal("Shop Link", Assert.Single(pilot.MetaData.ExtendedMetaData).Name);
        Assert.Equal(new[] { "North Sea Pilot.pdf", "np54-supplement.pdf" }, pilot.EncryptedFiles.Select(f => f.Location.FileName));
        Assert.Equal("https://files.example.com/covers/np54.png", pilot.CoverImageLocation.Location);
        Assert.Equal("1B2M2Y8AsgTpgAmY7PhCfg==", pilot.CoverImageHash);
        Assert.Equal(FileFormat.Online, entries[1].EncryptedFiles[0].Format);

        var firstSave = catalog.AsXElement();
        var secondSave = new Catalog(firstSave).AsXElement();

        // A null value is written as <X />, and read back as "" it is written as <X></X>.
        static string Canonical(XElement e) => System.Text.RegularExpressions.Regex.Replace(e.ToString(), @"<(\w+) />", "<$1></$1>");
        Assert.Equal(Canonical(firstSave), Canonical(secondSave));
        Assert.All(secondSave.Descendants("EncryptedFileCatalogEntry"),
            file => Assert.Single(file.Elements("Format")));
        // Elements the reader does not know are kept.
        Assert.Equal("Editorial board", secondSave.Descendants("ReviewedBy").Single().Value);
        Assert.Equal("9f86d081884c7d65", secondSave.Descendants("Checksum").Single().Value);
    }

    [Fact]
    public void OlderSchemaMetaDataWritesBackOnlyTheElementsItWasReadWith()
    {
        var stored = XElement.Parse(
            "<AssetMetaData><Schema>1</Schema><Author>A</Author><Categories /><Description>D</Description>" +
            "<Edition>1</Edition><Languages /><Publishers /><Publisher>P</Publisher><Title>T</Title>" +
            "<WellKnownEV>false</WellKnownEV><MetaDataCreatedDate>2026-03-01T00:00:00Z</MetaDataCreatedDate></AssetMetaData>");

        var firstSave = new AssetMetaData(stored).AsXElement();
        var secondSave = new AssetMetaData(firstSave).AsXElement();

        Assert.Equal(firstSave.ToString(), secondSave.ToString());
        Assert.DoesNotContain(secondSave.Elements(), e =>
            new[] { "ProductCode", "SubTitle", "AssetType", "NewUntil" }.Contains(e.Name.LocalName));
    }

    [Fact]
    public void MetaDataComparesCreationDatesAndNamesTheProduct()
    {
        var entries = SampleCatalog().Entries.ToList();
        var newer = entries[0].MetaData;
        var older = entries[1].MetaData;

        Assert.True(older.OlderThan(newer));
        Assert.False(newer.OlderThan(older));
        Assert.False(newer.OlderThan(newer));
        Assert.Equal("The North Sea Pilot (12)", newer.ProductName());
        Assert.Equal("Feb 2026", entries[1].Edition);
    }

    [Fact]
    public void PermitRoundTripsItsEntries()
    {
        var permit = new Permit();
        permit.Add(new PermitEntry(new AssetId(Guid.NewGuid()), "KEY-1", new AccountId(Guid.NewGuid())));
        permit.Add(new PermitEntry(new AssetId(Guid.NewGuid()), "KEY-2", new AccountId(Guid.NewGuid())));

        var read = new Permit(XElement.Parse(permit.AsXElement().ToString()));

        Assert.Equal(permit.Entries.Select(e => (e.AssetId, e.UnlockKey, e.AccountId)),
            read.Entries.Select(e => (e.AssetId, e.UnlockKey, e.AccountId)));
    }

    [Fact]
    public void AppUpdateInfoRoundTripsAndBuildsItsHyperlinkText()
    {
        var info = new AppUpdateInfo("4.1", "https://example.com/setup", null, "Please update");

        var read = AppUpdateInfo.FromXmlStr(info.AsXml.ToString());

        Assert.Equal(("4.1", "https://example.com/setup", "Please update"), (read.LatestVersion, read.URL, read.Message));
        Assert.Equal("Click to download version 4.1", read.HyperlinkText);
        Assert.Equal("Get it", AppUpdateInfo.FromXml(XElement.Parse("<A><URL>u</URL><URLLabel>Get it</URLLabel></A>")).HyperlinkText);
        Assert.Equal("", AppUpdateInfo.FromXml(XElement.Parse("<A><LatestVersion>4.1</LatestVersion></A>")).HyperlinkText);
    }
}
