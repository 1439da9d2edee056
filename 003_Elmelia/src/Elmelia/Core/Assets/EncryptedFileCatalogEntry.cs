/*
 * Reads and writes catalog entries for encrypted files as XML, and a list type that holds many of
 * them under one root element. An entry built from XML goes through the MetaData base, which wraps
 * the element in an XmlBucket. Each field getter registers the child it reads, and AsXElement
 * later appends every child that was not registered, so unknown data survives a load and save. An
 * entry built from values has no bucket, so nothing extra is appended. Required fields throw when
 * missing or malformed, while optional ones fall back to defaults.
 */
using Elmelia.Core.Ids;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Elmelia.Core.Assets
{

    public class EncryptedFileCatalogEntries : List<EncryptedFileCatalogEntry>
    {

        public static EncryptedFileCatalogEntries Empty()
        {
            return new EncryptedFileCatalogEntries(new List<EncryptedFileCatalogEntry>());
        }
        public EncryptedFileCatalogEntries(IEnumerable<EncryptedFileCatalogEntry> files)
        {
            AddRange(files);
        }

        /// <summary>
        /// Every child element becomes an entry whatever its name, so the root must hold only entry
        /// elements.
        /// </summary>
        public EncryptedFileCatalogEntries(XElement el)
        {
            foreach (XElement child in el.Elements())
            {
                Add(new EncryptedFileCatalogEntry(child));
            }
        }
        /// <summary>
        /// Entries are written in list order under an EncryptedFileCatalogEntries root, which the
        /// XElement constructor reads back.
        /// </summary>
        public XElement AsXElement()
        {
            return new XElement("EncryptedFileCatalogEntries",
                this.Select(x => x.AsXElement()));
        }
    }

    public class EncryptedFileCatalogEntry : MetaData
    {
        private const int CurrentSchemaVersion = 1;
        private const string FILEID = "FileId";
        private const string LOCATION = "Location";
        private const string APPROXSIZEINKILOBYTES = "ApproxSizeInKilobytes";

        /// <summary>
        /// The real format is stored under the element name Format2, because the separate Format
        /// element written by AsXElement always holds Pdf.
        /// </summary>
        private const string FORMAT = "Format2";

        private const string TITLE = "Title";
        private const string REPLACEDBY = "REPLACEDBY";
        private const string URL = "Url";

        public FileId FileId { get; }
        public EncryptedFileLocation Location { get; }

        public FileId? ReplacedBy {  get; }

        public int ApproxSizeInKilobytes { get; }
        public FileFormat Format { get; }

        public string FileTitle { get; }
        
        /// <summary>
        /// Direct URL to resource
        /// </summary>
        public string Url { get; } = string.Empty;

        /// <summary>
        /// Starts a new entry at schema version 1 with no bucket, so serialising it appends no
        /// additional elements.
        /// </summary>
        public EncryptedFileCatalogEntry(FileId fileId, EncryptedFileLocation location, int approxSizeInKilobytes, FileFormat format, string fileTitle, FileId? replacedBy, string url = "")
            : base(CurrentSchemaVersion)
        {
            FileId = fileId;
            Location = location;
            ApproxSizeInKilobytes = approxSizeInKilobytes;
            Format = format;
            FileTitle = fileTitle;
            ReplacedBy = replacedBy;
            Url = url;


        }

        public EncryptedFileCatalogEntry(XElement el)
            : base(el)
        {
            FileId = new FileId(Guid.Parse(_bucket.GetStringValue(FILEID)));
            Location = new EncryptedFileLocation(_bucket.GetStringValue(LOCATION));
            ApproxSizeInKilobytes = _bucket.GetIntValue(APPROXSIZEINKILOBYTES);
            // The fixed "Format" element that AsXElement writes is registered here, so a
            // read-then-save does not add it again as an additional element.
            _bucket.GetOptionalStringValue("Format");
            // A missing Format2 element defaults to Pdf. A value that is present but fails to
            // parse becomes Unknown. Parsing ignores case, so pdf and PDF both give Pdf.
            if(el.Element(FORMAT) == null)
            {
                Format = FileFormat.Pdf;
            }
            else
            {
                var str = _bucket.GetStringValue(FORMAT);
                if (System.Enum.TryParse(typeof(FileFormat), str, true, out var x))
                    Format = (FileFormat)x;
                else
                    Format = FileFormat.Unknown;
            }
            FileTitle = _bucket.GetOptionalStringValue(TITLE);

            // A title stored as the text null, in any casing, is read as an empty title.
            if(FileTitle.Equals("null", StringComparison.InvariantCultureIgnoreCase))
            {
                FileTitle = "";
            }

            // might come back without URL property
            try
            {
                // Any exception from this lookup, not only a missing element, leaves Url empty.
                Url = _bucket.GetStringValue(URL);
            }
            catch (Exception) { 
                Url = string.Empty;
            }

            var replacedBy = _bucket.GetOptionalStringValue(REPLACEDBY);
            // An empty element, which AsXElement writes when there is no replacement, reads back
            // as a null ReplacedBy. A non-empty value must be a valid Guid, or Guid.Parse throws.
            if(!string.IsNullOrEmpty(replacedBy))
            {
                ReplacedBy = new FileId(Guid.Parse(replacedBy));
            }

        }

        public XElement AsXElement()
        {
            var el = AsXElement("EncryptedFileCatalogEntry");
            // "Format" is registered when reading, so it is written once here and not again as an
            // additional element.
            el.Add(new XElement("Format", "Pdf"));
            el.Add(new XElement(FILEID, FileId.ToString()));
            el.Add(new XElement(LOCATION, Location.Location));
            el.Add(new XElement(APPROXSIZEINKILOBYTES, ApproxSizeInKilobytes));
            el.Add(new XElement(FORMAT, Format));
            el.Add(new XElement(TITLE, FileTitle ?? ""));
            el.Add(new XElement(REPLACEDBY, ReplacedBy?.ToString() ?? ""));
            el.Add(new XElement(URL, Url ?? ""));
            // Known fields follow the Schema element written by the base. Children of the loaded
            // element that no getter registered go last, and an entry built from values has none.
            AppendAdditionalBucketData(el);


            return el;
        }

        public override string ToString()
        {
            var content = new System.Text.StringBuilder();
            AppendCommonProperties(content);           

            content.AppendLine($"FileId: {FileId?.ToString()}");
            content.AppendLine($"Location: {Location?.ToString()}");
            content.AppendLine($"Title: {FileTitle}");
            content.AppendLine($"ApproxSizeInKilobytes: {ApproxSizeInKilobytes}");
            // Labelled Format2 to match the XML element name; ReplacedBy is not printed.
            content.AppendLine($"Format2: {Format}");
            content.AppendLine($"Url: {Url}");
            AppendAdditionalBucketData(content);

            return content.ToString();
        }


    }

    public class EncryptedFileLocation : DataLocation
    {
        public EncryptedFileLocation(DataLocation location)
        : base(location)
        {
        }

        public EncryptedFileLocation(string location)
        : base(location)
        {
        }
    }
}
