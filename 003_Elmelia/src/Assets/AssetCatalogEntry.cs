/*
 * Holds one catalog asset's id, metadata, cover image location, encrypted file list and
 * subscription flag. An entry is built either from already-made parts or from an XML element, and
 * ToXml writes it back out. All fields are set once in a constructor and only exposed through
 * read-only properties.
 */
using System;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Xml.Linq;
using Elmelia.Core.Ids;

namespace Assets {
    public sealed class AssetCatalogEntry {
        private readonly AssetId assetId;
        private readonly AssetMetaData metaData;
        private readonly CoverImageLocation coverImageLocation;
        private readonly FileEntryList encryptedFiles;
        private readonly bool isSubscriptionAsset;

        public AssetCatalogEntry(AssetId id, AssetMetaData md, FileEntryList ft, CoverImageLocation cl, bool isSubscriptionAsset = false) {
            assetId = id;
            metaData = md;
            encryptedFiles = ft;
            coverImageLocation = cl;
            this.isSubscriptionAsset = isSubscriptionAsset;
        }

        /// <summary>
        /// Each required child is read through Element(...).Value, so a missing id or metaDataId
        /// element throws NullReferenceException. Id text that is not a Guid throws
        /// FormatException.
        /// </summary>
        public AssetCatalogEntry(XElement element) {
            assetId = new AssetId(new Guid(element.Element("id").Value));
            metaData = new AssetMetaData(element.Element("AssetMetaData"));
            coverImageLocation = new CoverImageLocation(element.Element("metaDataId").Value);
            encryptedFiles = new FileEntryList(element.Element("eFilesId"));
            // A missing element reads as false.
            isSubscriptionAsset = (bool?)element.Element("IsSubscriptionAsset") ?? false;
        }

        public AssetId AssetId => assetId;
        public AssetMetaData MetaData => metaData;
        public CoverImageLocation CoverImageLocation => coverImageLocation;
        public FileEntryList EncryptedFiles => encryptedFiles;
        public bool IsSubscriptionAsset => isSubscriptionAsset;

        /// <summary>
        /// A null cover location gives an empty metaDataId element. The flag is written as "true"
        /// or "false", which the reading constructor's bool? cast parses back.
        /// </summary>
        public XElement ToXml() {
            return new XElement("Asset",
                new XElement("id", this.AssetId.ToString()),
                this.MetaData.ToXml(),
                new XElement("metaDataId", coverImageLocation == null ? null : coverImageLocation.UriText),
                this.EncryptedFiles.ToXElement(),
                new XElement("IsSubscriptionAsset", IsSubscriptionAsset));
        }
    }
}
