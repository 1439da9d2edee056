using Elmelia.Core;
using Elmelia.Core.Assets;
using Elmelia.Core.Ids;

namespace Elmelia.Tests.Core;

public class LocationsAndIdsTests
{
    [Fact]
    public void DataLocationsComeFromPathsAndUrls()
    {
        var file = new CoverImageLocation("/var/covers/north sea.png");
        Assert.Equal("file:///var/covers/north sea.png", file.Location);
        Assert.Equal("north sea.png", file.FileName);

        var url = new EncryptedFileLocation(new DataLocation("https://files.example.com/books/North%20Sea%20Pilot.pdf"));
        Assert.Equal("https://files.example.com/books/North Sea Pilot.pdf", url.Location);
        Assert.Equal("North Sea Pilot.pdf", url.FileName);

        Assert.Equal("http://files.example.com/a.pdf", new DataLocation("files.example.com/a.pdf").Location);
        Assert.Throws<ArgumentException>(() => new DataLocation("https://files.example.com/books/"));
    }

    [Fact]
    public void FlavorsAreFoundByGuid()
    {
        Assert.True(FlavorGuids.TryGetFlavor(FlavorGuids.Lorlavik, out var flavor));
        Assert.Equal("Lorlavik", flavor.Name);
        Assert.False(FlavorGuids.TryGetFlavor(Guid.NewGuid(), out flavor));
        Assert.Null(flavor);
    }

    [Fact]
    public void IdsCompareByValue()
    {
        var guid = Guid.NewGuid();
        Assert.True(new AssetId(guid) == new AssetId(guid.ToString()));
        Assert.True(new FileId(guid).Equals((object)new FileId(guid)));
        Assert.Equal(new AccountId(guid).GetHashCode(), new AccountId(guid).GetHashCode());
        Assert.True(new PublisherId(guid) != new PublisherId(Guid.NewGuid()));
        Assert.True((CustomerId)null == null);
        Assert.False(new TransactionId(guid) == null);
        Assert.True(new CollectionId("Pilots") == new CollectionId("Pilots"));
        Assert.True(new CollectionId("Pilots") != new CollectionId("pilots"));

        Assert.True(new DistributorId(DistributorId.LorlavikCanada.Guid).IsLorlavikGroup);
        Assert.False(DistributorId.LorlavikWebShop.IsLorlavikGroup);
    }

    [Fact]
    public void SeriesIdsParseFormatAndAdvance()
    {
        var text = "5f0c2d7e-8a41-4b6e-9d3f-1c2b3a4d5e6f:3";
        var series = SeriesId.FromString(text);

        Assert.Equal(text, series.ToString());
        var next = SeriesId.GenerateNext(series);
        Assert.Equal((series.LinkId, 4u), (next.LinkId, next.Issue));
        Assert.True(series != next);
        Assert.True(series == SeriesId.FromString(text));
        Assert.ThrowsAny<Exception>(() => SeriesId.FromString("5f0c2d7e-8a41-4b6e-9d3f-1c2b3a4d5e6f"));
        Assert.ThrowsAny<Exception>(() => SeriesId.FromString("not-a-guid:1"));
    }

    [Fact]
    public void HelpersMakeSafeNamesHashesAndCategoryOrder()
    {
        Assert.Equal("charts_2026", "charts/2026".ToSafeFilename());
        Assert.Equal("kAFQmDzST7DWlj99KOF/cg==", new CoverImage("abc"u8.ToArray()).GenerateHash());

        var comparer = AssetCategoryComparer.InvariantCultureIgnoreCase;
        var law = new AssetCategory("Law", AssetCategoryKind.SubjectMaterial);
        Assert.True(comparer.Equals(law, new AssetCategory("law", AssetCategoryKind.SubjectMaterial)));
        Assert.Equal(comparer.GetHashCode(law), comparer.GetHashCode(new AssetCategory("LAW", AssetCategoryKind.SubjectMaterial)));
        Assert.False(comparer.Equals(law, new AssetCategory("Law", AssetCategoryKind.VesselType)));
        var sorted = new[]
        {
            new AssetCategory("Tanker", AssetCategoryKind.VesselType), null,
            new AssetCategory("safety", AssetCategoryKind.SubjectMaterial), law
        }.OrderBy(c => c, comparer);
        Assert.Equal(new[] { null, "SubjectMaterial:Law", "SubjectMaterial:safety", "VesselType:Tanker" }, sorted.Select(c => c?.ToString()));
    }
}
