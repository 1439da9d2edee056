/*
 * Holds one catalogue item's metadata, built either from explicit values or from an XML element
 * whose version decides which elements are read. Both constructors remove duplicate categories and
 * sort them with the same comparer, so the stored order does not depend on input order. ToXml
 * writes the optional identifiers, the release date and the Withdrawn and InternalOnly flags only
 * when they hold a value, and the XML constructor turns their absence back into Empty, null or
 * false. MetaDataCreatedDate is set on construction and on every SetSeriesId or SetCollectionId
 * call, is saved in the XML, and is the only thing IsSameAs compares.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Elmelia.Core.Ids;

namespace Assets
{
    public sealed class AssetMetaData : SchemaRecord
    {
        #region Constants

        /// <summary>
        /// Passed to the base constructor for newly built records; the XML constructor checks
        /// Version against 2 and 3 to decide which elements exist.
        /// </summary>
        private const int CurrentVersion = 3;

        #endregion

        #region Construction

        /// <summary>
        /// Categories and languages must not be null, because Distinct and Select throw
        /// ArgumentNullException on a null source.
        /// </summary>
        public AssetMetaData(string author, IEnumerable<AssetCategory> categories, string description, string edition,
            IEnumerable<string> languages, AssetId parentAssetId, string productCode, string publisher,
            DateTime? releaseDate, string subTitle, string title, bool usesWellKnownEncryptionVector,
            SeriesId seriesId, CollectionId collectionId, string keywords, bool withdrawn, bool internalOnly,
            StatusKind assetType)
            : base(CurrentVersion)
        {
            Author = author;
            // Duplicates, as judged by AssetCategoryComparer, collapse to one entry before
            // sorting, so two categories the comparer treats as equal leave a single category.
            Categories = categories.Distinct(AssetCategoryComparer.Instance)
                .OrderBy(c => c, AssetCategoryComparer.Instance)
                .ToList();
            CollectionId = collectionId;
            Description = description;
            Edition = edition;
            // Languages are lower-cased with the invariant culture, so "EN" and "en" are stored
            // alike whatever the current culture.
            Languages = languages.Select(language => language.ToLowerInvariant()).ToList();
            ParentAssetId = parentAssetId;
            ProductCode = productCode;
            Publisher = publisher;
            ReleaseDate = releaseDate;
            if (ReleaseDate.HasValue)
            {
                // A local or unspecified release date is converted to UTC so that every built
                // record stores the same kind of time.
                ReleaseDate = ReleaseDate.Value.ToUniversalTime();
            }
            SubTitle = subTitle;
            Title = title;
            UsesWellKnownEncryptionVector = usesWellKnownEncryptionVector;
            SeriesId = seriesId;
            Keywords = keywords;
            Withdrawn = withdrawn;
            InternalOnly = internalOnly;
            AssetType = assetType;

            // Stamps the record with the current UTC time, which IsSameAs later uses to tell
            // records apart.
            RefreshMetaDataCreatedDate();
        }

        /// <summary>
        /// Reads a record written by ToXml; elements that ToXml leaves out when empty are turned
        /// back into Empty or false here.
        /// </summary>
        public AssetMetaData(XElement el)
            : base(el)
        {
            Author = Reader.ReadNullableString("Author");
            Categories = Reader.ReadDescriptors("Categories", "Category")
                .Distinct(AssetCategoryComparer.Instance)
                .OrderBy(c => c, AssetCategoryComparer.Instance)
                .ToList();

            // An absent or empty CollectionId element gives CollectionId.Empty, the same value
            // ToXml uses to decide to skip the element.
            var collectionId = Reader.ReadString("CollectionId");
            if (!string.IsNullOrEmpty(collectionId))
            {
                CollectionId = new CollectionId(collectionId);
            }
            else
            {
                CollectionId = CollectionId.Empty;
            }

            Description = Reader.ReadNullableString("Description");
            Edition = Reader.ReadNullableString("Edition");
            Languages = Reader.ReadStrings("Languages", "Language")
                .ToList();

            var parentAssetId = Reader.ReadString("ParentAssetId");
            if (!string.IsNullOrEmpty(parentAssetId))
            {
                // ToXml writes the parent id as Guid text, so it is parsed back as a Guid.
                ParentAssetId = new AssetId(Guid.Parse(parentAssetId));
            }
            else
            {
                ParentAssetId = AssetId.Empty;
            }

            var seriesId = Reader.ReadString("SeriesId");
            if (!string.IsNullOrEmpty(seriesId))
            {
                SeriesId = SeriesId.Parse(seriesId);
            }
            else
            {
                SeriesId = SeriesId.Empty;
            }

            // Version 1 records have no ProductCode or SubTitle elements, so both stay null for
            // them.
            if (Version >= 2)
            {
                ProductCode = Reader.ReadNullableString("ProductCode");
                SubTitle = Reader.ReadNullableString("SubTitle");
            }

            // We introduced AssetType in 'v3'
            if (Version >= 3)
            {
                AssetType = (StatusKind) Reader.ReadInt("AssetType");
            }
            else
            {
                // Records older than version 3 have no AssetType element and are read as Movie;
                // for example a version 2 record yields ProductCode and SubTitle but AssetType
                // Movie.
                AssetType = StatusKind.Movie;
            }

            Publisher = Reader.ReadNullableString("Publisher");
            ReleaseDate = Reader.ReadNullableDateTime("ReleaseDate");
            Title = Reader.ReadNullableString("Title");
            UsesWellKnownEncryptionVector = Reader.ReadBool("WellKnownEV");
            var withdrawn = Reader.ReadNullableBool("Withdrawn");
            // A missing Withdrawn element reads as null and becomes false, matching ToXml, which
            // writes the element only when it is true.
            Withdrawn = withdrawn.GetValueOrDefault();
            Keywords = Reader.ReadString("Keywords");
            // The stored timestamp is restored rather than refreshed, so a record loaded from XML
            // keeps the creation time of the record that was saved.
            MetaDataCreatedDate = Reader.ReadDateTime("MetaDataCreatedDate");
            var internalOnly = Reader.ReadNullableBool("InternalOnly");
            InternalOnly = internalOnly.GetValueOrDefault();
        }

        #endregion

        #region Fields

        private bool _internalOnly;

        private bool _withdrawn;

        private DateTime _metaDataCreatedDate;

        #endregion

        #region Properties

        public string Author { get; }

        public IReadOnlyList<AssetCategory> Categories { get; }

        public CollectionId CollectionId { get; private set; }

        public SeriesId SeriesId { get; private set; }

        /// <summary>
        /// Changing the series also restamps MetaDataCreatedDate, so afterwards IsSameAs reports
        /// the changed record as different from an unchanged copy.
        /// </summary>
        public void SetSeriesId(SeriesId seriesId)
        {
            SeriesId = seriesId;
            RefreshMetaDataCreatedDate();
        }

        public void SetCollectionId(CollectionId collectionId)
        {
            CollectionId = collectionId;
            RefreshMetaDataCreatedDate();
        }

        public string Description { get; }

        public string Edition { get; }

        public IReadOnlyList<string> Languages { get; }

        public AssetId ParentAssetId { get; }

        public string ProductCode { get; }

        public string Publisher { get; }

        public DateTime? ReleaseDate { get; }

        public string SubTitle { get; }

        public string Title { get; }

        public string Keywords { get; }

        public bool UsesWellKnownEncryptionVector { get; }

        public bool InternalOnly
        {
            get { return _internalOnly; }
            private set { _internalOnly = value; }
        }

        public StatusKind AssetType { get; }

        public bool Withdrawn
        {
            get { return _withdrawn; }
            private set { _withdrawn = value; }
        }

        public DateTime MetaDataCreatedDate
        {
            get { return _metaDataCreatedDate; }
            private set { _metaDataCreatedDate = value; }
        }

        #endregion

        #region Refresh Meta Data Created Date

        /// <summary>
        /// Public, so callers can mark a record as new without changing any field; IsSameAs then
        /// sees it as different.
        /// </summary>
        public void RefreshMetaDataCreatedDate()
        {
            MetaDataCreatedDate = DateTime.UtcNow;
        }

        #endregion

        #region Serialization

        /// <summary>
        /// Optional values are added only when set, so the element layout varies: a record with no
        /// series, collection, parent, release date or flags has none of those children.
        /// </summary>
        public XElement ToXml()
        {
            var el = CreateElement("AssetMetaData");

            el.Add(new XElement("Author", Author));
            el.Add(new XElement("Categories", Categories.Select(c => c.ToXml("Category")).ToArray()));
            // Comparing against Empty keeps an unset collection out of the XML, and the reader
            // maps the missing element back to Empty.
            if (CollectionId != CollectionId.Empty)
            {
                el.Add(new XElement("CollectionId", CollectionId.ToString()));
            }

            el.Add(new XElement("Description", Description));
            el.Add(new XElement("Edition", Edition));
            el.Add(new XElement("Languages", Languages.Select(l => new XElement("Language", l))));
            if (ParentAssetId != AssetId.Empty)
            {
                el.Add(new XElement("ParentAssetId", ParentAssetId.ToString()));
            }
            if (SeriesId != SeriesId.Empty)
            {
                el.Add(new XElement("SeriesId", SeriesId.ToString()));
            }
            el.Add(new XElement("ProductCode", ProductCode));
            el.Add(new XElement("Publisher", Publisher));
            if (ReleaseDate.HasValue)
            {
                el.Add(new XElement("ReleaseDate", ReleaseDate.Value));
            }
            el.Add(new XElement("SubTitle", SubTitle));
            el.Add(new XElement("Title", Title));
            el.Add(new XElement("WellKnownEV", UsesWellKnownEncryptionVector));
            // Only a true flag is written; false is shown by the element's absence.
            if (Withdrawn)
            {
                el.Add(new XElement("Withdrawn", Withdrawn));
            }
            el.Add(new XElement("AssetType", (int) AssetType));
            el.Add(new XElement("Keywords", Keywords));
            // Saving the timestamp lets IsSameAs still match a record against its copy after a
            // write and read.
            el.Add(new XElement("MetaDataCreatedDate", MetaDataCreatedDate));
            if (InternalOnly)
            {
                el.Add(new XElement("InternalOnly", InternalOnly));
            }

            AppendTo(el);
            return el;
        }

        public override string ToString()
        {
            var builder = new System.Text.StringBuilder();
            DescribeHeader(builder);
            // The "u" format with the invariant culture gives the same sortable UTC-style text on
            // every machine.
            builder.Append("CreatedDate:" + MetaDataCreatedDate.ToString("u", CultureInfo.InvariantCulture));
            builder.Append("ProductCode: " + ProductCode);
            builder.Append("Title{" + Title);
            builder.Append("Author{" + Author);
            builder.Append("Edition{" + Edition);
            if (Withdrawn)
            {
                builder.Append("[Withdrawn]");
            }
            builder.Append("Description{" + Description);
            builder.Append("Categories⟨" + (Categories.Any() ? string.Join(", ", Categories) : ""));
            builder.Append("CollectionId⟨" + (CollectionId == CollectionId.Empty ? "" : CollectionId.ToString()));
            builder.Append("Languages⟨" + string.Join(", ", Languages));
            builder.Append("ParentAssetId⟨" + (ParentAssetId?.ToString() ?? string.Empty));
            builder.Append("SeriesId⟨" + (SeriesId?.ToString() ?? string.Empty));
            builder.Append("Publisher{" + Publisher);
            builder.Append("ReleaseDate⟨" + (ReleaseDate == null ? "" : ReleaseDate.Value.ToString("u", CultureInfo.InvariantCulture)));
            builder.Append("SubTitle{" + SubTitle);
            builder.Append("WellKnownEV: " + UsesWellKnownEncryptionVector.ToString());
            builder.Append("Withdrawn: " + Withdrawn.ToString());
            builder.Append("Keywords{" + (Keywords.Any() ? Keywords : ""));
            builder.Append("InternalOnly: " + InternalOnly.ToString());
            builder.Append("AssetType: " + AssetType.ToString());
            Describe(builder);
            return builder.ToString();
        }

        #endregion

        #region Comparisons

        /// <summary>
        /// Equality is judged only by MetaDataCreatedDate: two records with different titles but
        /// the same timestamp count as the same. The argument must not be null.
        /// </summary>
        public bool IsSameAs(AssetMetaData metaData)
        {
            return MetaDataCreatedDate == metaData.MetaDataCreatedDate;
        }

        #endregion
    }
}
