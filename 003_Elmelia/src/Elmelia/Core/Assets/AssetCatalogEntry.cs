/*
 * Holds one asset's catalog record: its id, metadata, cover image location and hash, encrypted
 * file entries, subscription flag, grouping label and minimum version. The record is built either
 * from values or from an XML element. AsXElement writes the same child element names that the XML
 * constructor reads. Edition and Group are not stored; each read derives them from MetaData.
 */
using Elmelia.Core.Ids;
using System.Xml.Linq;

namespace Elmelia.Core.Assets;

public class AssetCatalogEntry
{
    public AssetId AssetId { get; }

    public AssetMetaData MetaData { get; }

    public CoverImageLocation CoverImageLocation { get; }

    public EncryptedFileCatalogEntries EncryptedFiles { get; }

    public bool IsSubscriptionAsset { get; }

    /// <summary>
    /// Only the value constructor sets this. The XML constructor leaves it false.
    /// </summary>
    public bool IsSubscriptionDefinitionUpdated { get; }

    public string GroupBy { get; }

    public string CoverImageHash { get; }

    public string Edition
    {
        // A set UpdatedTo takes priority and is shown as a three-letter month and four-digit year
        // in the current culture. Without it, the stored edition text is used.
        get => MetaData.UpdatedTo?.ToString("MMM yyyy") ?? MetaData.Edition;
    }

    public string Group
    {
        // With Publisher "P" and GroupBy "G" the result is "P - G". A null or empty GroupBy gives
        // just "P".
        get => MetaData.Publisher + (string.IsNullOrEmpty(GroupBy) ? "" : " - " + GroupBy);
    }


    public bool ExcludeFromCatalog { get; set; }

    public string MinVersion { get; }

    public AssetCatalogEntry(AssetId assetId, AssetMetaData metaData, EncryptedFileCatalogEntries files,
        CoverImageLocation coverImageLocation, bool isSubscriptionAsset, string groupBy, string coverImageHash,
        string minVersion)
    {
        AssetId = assetId;
        MetaData = metaData;
        EncryptedFiles = files;
        CoverImageLocation = coverImageLocation;
        IsSubscriptionAsset = isSubscriptionAsset;
        GroupBy = groupBy;
        CoverImageHash = coverImageHash;

        if (metaData != null)
        {
            // UpdatedTo is a DateTimeOffset, so the seven-day window compares instants, not local
            // clock readings.
            if (metaData.UpdatedTo.HasValue && metaData?.UpdatedTo > DateTime.UtcNow.AddDays(-7))
            {
                IsSubscriptionDefinitionUpdated = true;
            }
        }

        MinVersion = minVersion;
    }

    /// <summary>
    /// AssetId, AssetMetaData, CoverImageLocation and EncryptedFileCatalogEntries must be present,
    /// because .Value on a missing element throws. The remaining children are optional.
    /// </summary>
    public AssetCatalogEntry(XElement el)
    {
        AssetId = new AssetId(Guid.Parse(el.Element("AssetId").Value));
        MetaData = new AssetMetaData(el.Element("AssetMetaData"));
        CoverImageLocation = new CoverImageLocation(el.Element("CoverImageLocation").Value);
        EncryptedFiles = new EncryptedFileCatalogEntries(el.Element("EncryptedFileCatalogEntries"));
        GroupBy = el.Element("GroupBy")?.Value;
        // A missing element reads as false. bool.Parse accepts "true" or "false" in any letter
        // case and throws on anything else.
        IsSubscriptionAsset = bool.Parse(el.Element("IsSubscriptionAsset")?.Value ?? "false");
        CoverImageHash = el.Element("CoverImageHash")?.Value;

        var el2 = el.Element("ExcludeFromCatalog");
        // A missing element counts as false. The explicit XElement-to-bool cast parses the text of
        // an element that is present.
        ExcludeFromCatalog = el2 != null && (bool)el2 == true;

        MinVersion = el.Element("MinVersion")?.Value;
    }


    /// <summary>
    /// Every child is written even when its value is null, which produces an empty element. A null
    /// GroupBy therefore reads back as "", and Group treats "" the same as null.
    /// </summary>
    public XElement AsXElement()
    {
        return new XElement("AssetCatalogEntry",
            new XElement("AssetId", AssetId.ToString()),
            MetaData.AsXElement(),
            new XElement("CoverImageLocation", CoverImageLocation?.Location),
            EncryptedFiles.AsXElement(),
            new XElement("GroupBy", GroupBy),
            new XElement("IsSubscriptionAsset", IsSubscriptionAsset),
            new XElement("CoverImageHash", CoverImageHash),
            new XElement("ExcludeFromCatalog", ExcludeFromCatalog),
            new XElement("MinVersion", MinVersion)
        );
    }
}
