/*
 * Carries an asset's bibliographic and catalog data on top of the MetaData base, which supplies
 * Schema, _bucket and the shared XML and text helpers. The value constructor stamps the current
 * schema. The XML constructor reads fields from _bucket and only looks for fields added in schemas
 * 2, 3 and 4 when the stored Schema is high enough. AsXElement applies the same schema checks when
 * writing, so older data is written back in its own shape. Both constructors remove duplicate
 * categories, ignoring case, and sort them.
 */
using System.Globalization;
using System.Text;
using System.Xml.Linq;
using Elmelia.Core.Ids;

namespace Elmelia.Core.Assets;

public class AssetMetaData : MetaData
{
    /// <summary>
    /// The value constructor passes this to the base. The Schema checks in the XML constructor and
    /// in AsXElement compare against the base's Schema value.
    /// </summary>
    private const int CurrentSchemaVersion = 4;

    private const string ASSETMETADATA = "AssetMetaData";
    private const string METADATACREATEDDATE = "MetaDataCreatedDate";
    private const string AUTHOR = "Author";
    private const string CATEGORIES = "Categories";
    private const string EXTENDEDMETADATA = "ExtendedMetadata";
    private const string COLLECTIONID = "CollectionId";
    private const string DESCRIPTION = "Description";
    private const string EDITION = "Edition";
    private const string LANGUAGES = "Languages";
    private const string LANGUAGE = "Language";
    private const string PARENTASSETID = "ParentAssetId";
    private const string PRODUCTCODE = "ProductCode";
    /// <summary>
    /// PUBLISHER serves both as the single top-level publisher element and as the item name inside
    /// Publishers.
    /// </summary>
    private const string PUBLISHER = "Publisher";
    private const string PUBLISHERS = "Publishers";
    private const string RELEASEDATE = "ReleaseDate";
    private const string SUBTITLE = "SubTitle";
    private const string TITLE = "Title";
    private const string WELLKNOWNEV = "WellKnownEV";
    private const string WITHDRAWN = "Withdrawn";
    private const string SERIESID = "SeriesId";
    private const string KEYWORDS = "Keywords";
    private const string ASSETTYPE = "AssetType";
    private const string ISBN = "ISBN";
    private const string NEWUNTIL = "NewUntil";
    private const string UPDATEDTO = "UpdatedTo";
    private const string CATEGORY = "Category";


    public string Author { get; }


    public IReadOnlyList<AssetCategory> Categories { get; }


    /// <summary>
    /// Only the XML constructor clears this, when no extended metadata was found. The value
    /// constructor leaves it true even when no extended metadata string is given.
    /// </summary>
    public bool ContainsExtendedMetaData { get; set; } = true;


    public IReadOnlyList<AssetExtendedMetaDataField> ExtendedMetaData { get; set; }


    public CollectionId CollectionId { get; private set; }


    public SeriesId SeriesId { get; private set; }


    public string Description { get; }


    public string Edition { get; }


    public IReadOnlyList<string> Languages { get; }


    public AssetId ParentAssetId { get; }


    public string ProductCode { get; }


    public string Publisher { get; }


    public List<string> Publishers { get; }


    public DateTime? ReleaseDate { get; }


    public string SubTitle { get; }


    public string Title { get; }


    public string Keywords { get; }


    public bool UsesWellKnownEncryptionVector { get; }


    public DateTime MetaDataCreatedDate { get; private set; }


    public AssetType AssetType { get; }


    public string Isbn { get; set; }


    public DateTime? NewUntil { get; set; }


    public DateTimeOffset? UpdatedTo { get; set; }


    public bool Withdrawn { get; private set; }

    /// <summary>
    /// categories and languages are enumerated here, so they must not be null. extenededMetaData is
    /// XML text whose root is expected to be an ExtendedMetadata element.
    /// </summary>
    public AssetMetaData(
        string author,
        IEnumerable<AssetCategory> categories,
        string description,
        string edition,
        IEnumerable<string> languages,
        AssetId parentAssetId,
        string productCode,
        string publisher,
        List<string> publishers,
        DateTime? releaseDate,
        string subTitle,
        string title,
        bool usesWellKnownEncryptionVector,
        SeriesId seriesId,
        CollectionId collectionId,
        string keywords,
        bool withdrawn,
        AssetType assetType,
        string isbn,
        DateTime metadataCreatedDate,
        DateTime? newUntil,
        DateTimeOffset? updatedTo,
        string extenededMetaData)
        : base(CurrentSchemaVersion)
    {
        Author = author;
        // The same comparer removes duplicates and then sorts, so (k, "art") and (k, "Art")
        // collapse to the first one seen. The results are ordered by kind number, then by name.
        Categories = categories
            .Distinct(AssetCategoryComparer.InvariantCultureIgnoreCase)
            .OrderBy(cat => cat, AssetCategoryComparer.InvariantCultureIgnoreCase).ToList();
        CollectionId = collectionId;
        Description = description;
        Edition = edition;
        // Each language is trimmed, so a null entry would throw.
        Languages = languages.Select(s => s.Trim()).ToList();
        ParentAssetId = parentAssetId;
        ProductCode = productCode;
        Publisher = publisher;
        Publishers = publishers;
        ReleaseDate = releaseDate;
        // ToUniversalTime leaves a Utc value unchanged and treats Local and Unspecified values as
        // local time.
        if (ReleaseDate.HasValue)
            ReleaseDate = ReleaseDate.Value.ToUniversalTime();
        SubTitle = subTitle;
        Title = title;
        UsesWellKnownEncryptionVector = usesWellKnownEncryptionVector;
        SeriesId = seriesId;
        Keywords = keywords;
        Withdrawn = withdrawn;
        AssetType = assetType;
        Isbn = isbn;
        MetaDataCreatedDate = metadataCreatedDate;
        NewUntil = newUntil;
        UpdatedTo = updatedTo;
        if (!string.IsNullOrEmpty(extenededMetaData))
        {
            var xe = XDocument.Parse(extenededMetaData).Root;
            // FromXml returns null when there are no Field elements, hence the null-conditional
            // ToList.
            ExtendedMetaData = AssetExtendedMetaDataField.FromXml(xe)?.ToList();
        }
    }

    public AssetMetaData(XElement el)
        : base(el)
    {
        Author = _bucket.GetStringValue(AUTHOR);

        Categories = _bucket
            .GetCategoryCollectionValue(CATEGORIES, CATEGORY)
            .Distinct(AssetCategoryComparer.InvariantCultureIgnoreCase)
            .OrderBy(cat => cat, AssetCategoryComparer.InvariantCultureIgnoreCase).ToList();

        // A null result here is what sets ContainsExtendedMetaData below.
        ExtendedMetaData = (IReadOnlyList<AssetExtendedMetaDataField>)_bucket.GetExtendedMetaData(EXTENDEDMETADATA);

        // Pre-version of schema 4, did not have ExtendedMetaData, this was added after. We need
        // to know if we are dealing with a new schema. Otherwise we could lose our extended
        // metadata by saving it over itself.
        if (ExtendedMetaData == null)
        {
            ContainsExtendedMetaData = false;
        }

        // A missing or empty value leaves CollectionId null, and AsXElement then writes no element
        // for it.
        var cid = _bucket.GetOptionalStringValue(COLLECTIONID);
        if (!string.IsNullOrEmpty(cid))
            CollectionId = new CollectionId(cid);
        else
            CollectionId = null;

        Description = _bucket.GetStringValue(DESCRIPTION);
        Edition = _bucket.GetStringValue(EDITION);
        Languages = _bucket.GetStringCollection(LANGUAGES, LANGUAGE).ToList();
        var parentAssetId = _bucket.GetOptionalStringValue(PARENTASSETID);
        if (!string.IsNullOrEmpty(parentAssetId))
            ParentAssetId = new AssetId(Guid.Parse(parentAssetId));
        else
            ParentAssetId = null;

        var seriesId = _bucket.GetOptionalStringValue(SERIESID);
        if (!string.IsNullOrEmpty(seriesId))
            SeriesId = SeriesId.FromString(seriesId);
        else
            SeriesId = null;

        // Schema 1 data has no ProductCode or SubTitle. Both stay null, and AsXElement does not
        // write them for that schema.
        if (Schema >= 2)
        {
            ProductCode = _bucket.GetStringValue(PRODUCTCODE);
            SubTitle = _bucket.GetStringValue(SUBTITLE);
        }

        // Before schema 3, AssetType is not stored and defaults to Digital. AsXElement does not
        // write it for those schemas either, so the default is applied again on every load.
        if (Schema >= 3)
            AssetType = (AssetType)_bucket.GetIntValue(ASSETTYPE);
        else
            AssetType = AssetType.Digital;

        // NewUntil stays null for schemas below 4.
        if (Schema >= 4)
            NewUntil = _bucket.GetOptionalDateTimeValue(NEWUNTIL);

        Publisher = _bucket.GetStringValue(PUBLISHER);
        // This list is read from Publisher items inside the Publishers element, separately from
        // the single Publisher read just above.
        Publishers = _bucket.GetStringCollection(PUBLISHERS, PUBLISHER).ToList();
        ReleaseDate = _bucket.GetOptionalDateTimeValue(RELEASEDATE);
        Title = _bucket.GetStringValue(TITLE);
        UsesWellKnownEncryptionVector = _bucket.GetBoolValue(WELLKNOWNEV);
        // AsXElement writes Withdrawn only when it is true, so a missing element and false mean
        // the same thing.
        Withdrawn = _bucket.GetOptionalBoolValue(WITHDRAWN) ?? false;
        Keywords = _bucket.GetOptionalStringValue(KEYWORDS);
        Isbn = _bucket.GetOptionalStringValue(ISBN);
        MetaDataCreatedDate = _bucket.GetDateTimeValue(METADATACREATEDDATE);

        var updated = _bucket.GetOptionalDateTimeValue(UPDATEDTO);
        // The DateTimeOffset constructor applies the local offset to Local or Unspecified values
        // and a zero offset to Utc values.
        UpdatedTo = updated != null ? new DateTimeOffset(updated.GetValueOrDefault()) : null;
    }

    /// <summary>
    /// Optional ids, the release date and Withdrawn are written only when set, and fields added in
    /// later schemas only when the stored schema has them; the other fields are always written,
    /// even when null.
    /// </summary>
    public XElement AsXElement()
    {
        var el = AsXElement(ASSETMETADATA);

        el.Add(new XElement(AUTHOR, Author));
        el.Add(new XElement(CATEGORIES, Categories.Select(cat => cat.AsXml(CATEGORY)).ToArray()));
        if (CollectionId != null)
            el.Add(new XElement(COLLECTIONID, CollectionId.ToString()));
        el.Add(new XElement(DESCRIPTION, Description));
        el.Add(new XElement(EDITION, Edition));
        el.Add(new XElement(LANGUAGES, Languages.Select(lang => new XElement(LANGUAGE, lang))));
        el.Add(new XElement(PUBLISHERS, Publishers.Select(pub => new XElement(PUBLISHER, pub))));
        if (ParentAssetId != null)
            el.Add(new XElement(PARENTASSETID, ParentAssetId.ToString()));
        if (SeriesId != null)
            el.Add(new XElement(SERIESID, SeriesId.ToString()));
        if (Schema >= 2)
            el.Add(new XElement(PRODUCTCODE, ProductCode));
        el.Add(new XElement(PUBLISHER, Publisher));
        if (ReleaseDate != null)
            el.Add(new XElement(RELEASEDATE, ReleaseDate.Value));
        if (Schema >= 2)
            el.Add(new XElement(SUBTITLE, SubTitle));
        el.Add(new XElement(TITLE, Title));
        el.Add(new XElement(WELLKNOWNEV, UsesWellKnownEncryptionVector));
        if (Withdrawn)
            el.Add(new XElement(WITHDRAWN, Withdrawn));
        if (Schema >= 3)
            el.Add(new XElement(ASSETTYPE, (int)AssetType));
        el.Add(new XElement(KEYWORDS, Keywords));
        el.Add(new XElement(METADATACREATEDDATE, MetaDataCreatedDate));
        el.Add(new XElement(ISBN, Isbn));
        // ToXml returns null when ExtendedMetaData is null, and Add ignores null. The section is
        // then left out, and reading it back keeps ContainsExtendedMetaData false.
        el.Add(AssetExtendedMetaDataField.ToXml(ExtendedMetaData));
        if (Schema >= 4)
            el.Add(new XElement(NEWUNTIL, NewUntil));
        el.Add(new XElement(UPDATEDTO, UpdatedTo));

        AppendAdditionalBucketData(el);

        return el;
    }

    public override string ToString()
    {
        var builder = new StringBuilder();

        // The base properties are written first, then the asset fields, then the remaining bucket
        // data at the end.
        AppendCommonProperties(builder);

        // Dates use a fixed yyyy-MM-dd pattern in the invariant culture, so the output does not
        // vary with the current culture.
        builder.AppendLine("MetaDataCreatedDate: " +
                           MetaDataCreatedDate.ToString("yyyy'-'MM'-'dd", CultureInfo.InvariantCulture));
        builder.AppendLine("ProductCode: " + ProductCode);
        builder.AppendLine("Title: " + Title);
        builder.AppendLine("Author: " + Author);
        builder.AppendLine("Edition: " + Edition);

        if (Withdrawn)
        {
            builder.AppendLine("*** WITHDRAWN ***");
        }

        builder.AppendLine("Description: " + Description);
        // Each category prints through AssetCategory.ToString as Kind:Name.
        builder.AppendLine("Categories: " + (Categories.Any() ? string.Join(", ", Categories) : "(none)"));

        builder.AppendLine("CollectionId: " + (CollectionId == null ? "" : CollectionId.ToString()));

        builder.AppendLine("Languages: " + string.Join(", ", Languages));
        builder.AppendLine("ParentAssetId: " + ParentAssetId?.ToString());
        builder.AppendLine("SeriesId: " + SeriesId?.ToString());
        builder.AppendLine("Publisher: " + Publisher);
        builder.AppendLine("ReleaseDate: " + (ReleaseDate.HasValue
            ? ReleaseDate.Value.ToString("yyyy'-'MM'-'dd", CultureInfo.InvariantCulture)
            : "No Release Date"));
        builder.AppendLine("SubTitle: " + SubTitle);
        builder.AppendLine("WellKnownEV: " + UsesWellKnownEncryptionVector);
        builder.AppendLine("Withdrawn: " + Withdrawn);
        builder.AppendLine("Keywords: " + (!string.IsNullOrEmpty(Keywords) ? string.Join(", ", Keywords) : "(none)"));
        builder.AppendLine("AssetType: " + AssetType);
        builder.AppendLine("ISBN: " + Isbn);
        builder.AppendLine("ExtendedMetadata: " + (ExtendedMetaData != null && ExtendedMetaData.Any()
            ? string.Join(", ", ExtendedMetaData.Select(f => f.Name + "=" + f.Value))
            : "(none)"));

        AppendAdditionalBucketData(builder);

        return builder.ToString();
    }

    /// <summary>
    /// The comparison is strict, so two metadata objects with equal creation dates are each not
    /// older than the other.
    /// </summary>
    public bool OlderThan(AssetMetaData that)
    {
        return MetaDataCreatedDate < that.MetaDataCreatedDate;
    }

    /// <summary>
    /// Title "T" with Edition "2" gives "T (2)". An empty edition gives just "T".
    /// </summary>
    public string ProductName()
    {
        return Title + (string.IsNullOrEmpty(Edition) ? "" : " (" + Edition + ")");
    }
}
