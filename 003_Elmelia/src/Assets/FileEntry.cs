/*
 * Holds one immutable file entry and converts it to and from XML. The element constructor reads
 * each value by name through the base-class Properties, using the same names that ToXElement
 * writes as child elements, so the two must change together. The XML output and the text output
 * both place the entry's values between base-class steps. The XML comes from the created element,
 * then the values, then AppendTo, and the text from the header, then the values, then Describe.
 */
using System;
using System.Xml.Linq;
using Elmelia.Core;
using Elmelia.Core.Assets;
using Elmelia.Core.Ids;

namespace Assets
{
    public sealed class FileEntry : SchemaRecord
    {
        /// <summary>
        /// Nonzero, so the format name is parsed ignoring case.
        /// </summary>
        private const Int32 CodingControl = 1;
        private const String EncryptedFileFileIdPropertyName = "FileId";
        private const String EncryptedFileLocationPropertyName = "Location";
        private const String EncryptedFileApproxSizeInKilobytesPropertyName = "ApproxSizeInKilobytes";
        private const String EncryptedFileFormatPropertyName = "Format";
        private const String EncryptedFileTitlePropertyName = "Title";
        /// <summary>
        /// Every field is set once in a constructor and only read afterwards.
        /// </summary>
        private readonly FileId fileId;
        private readonly EncryptedFileLocation relativeFileLocation;
        private readonly Int32 approxSizeInKilobytes;
        private readonly EncryptedFileFormat encryptedFileFormat;
        private readonly String title;

        public FileEntry(FileId fileId,
                         EncryptedFileLocation relativeFileLocation,
                         Int32 approxSizeInKilobytes,
                         EncryptedFileFormat encryptedFileFormat,
                         String title) : base(ResourceBlob.ReadInt32(420))
        {
            this.fileId = fileId;
            this.relativeFileLocation = relativeFileLocation;
            this.approxSizeInKilobytes = approxSizeInKilobytes;
            this.encryptedFileFormat = encryptedFileFormat;
            this.title = title;
        }

        public FileEntry(XElement element) : base(element)
        {
            // new Guid throws FormatException if the stored id text is not in a GUID form.
            fileId = new FileId(new Guid(Properties.GetString(EncryptedFileFileIdPropertyName)));
            relativeFileLocation = new EncryptedFileLocation(Properties.GetString(EncryptedFileLocationPropertyName));
            approxSizeInKilobytes = Properties.GetInt32(EncryptedFileApproxSizeInKilobytesPropertyName);
            var format = Properties.GetString(EncryptedFileFormatPropertyName);
            // With ignoreCase true, text that differs from a member name only in letter case still
            // parses, while a name matching no member throws ArgumentException.
            encryptedFileFormat = (EncryptedFileFormat)Enum.Parse(typeof(EncryptedFileFormat), format, CodingControl != 0);
            title = Properties.GetString(EncryptedFileTitlePropertyName);
        }

        public FileId FileId { get { return fileId; } }

        public EncryptedFileLocation Location { get { return relativeFileLocation; } }

        public Int32 ApproxSizeInKilobytes { get { return approxSizeInKilobytes; } }

        public EncryptedFileFormat Format { get { return encryptedFileFormat; } }

        public String FileTitle { get { return title; } }

        public XElement ToXElement()
        {
            var element = CreateElement(CoreXmlNames.EncryptedFile);

            element.Add(new XElement(EncryptedFileFileIdPropertyName, FileId.ToString()));
            // Location is written as its UriText, which the element constructor passes back into
            // EncryptedFileLocation.
            element.Add(new XElement(EncryptedFileLocationPropertyName, Location.UriText));
            element.Add(new XElement(EncryptedFileApproxSizeInKilobytesPropertyName, ApproxSizeInKilobytes));
            // The enum is written by its member name, the form that Enum.Parse reads back.
            element.Add(new XElement(EncryptedFileFormatPropertyName, Format));
            element.Add(new XElement(EncryptedFileTitlePropertyName, FileTitle));

            AppendTo(element);

            return element;
        }

        public override string ToString()
        {
            var sb = new System.Text.StringBuilder();

            DescribeHeader(sb);

            // A null id or location gives an empty value instead of throwing, while the title and
            // size are appended as they are.
            sb.Append(EncryptedFileFileIdPropertyName + ": " + (FileId == null ? String.Empty : FileId.ToString()));
            sb.Append(EncryptedFileLocationPropertyName + ": " + (Location == null ? String.Empty : Location.ToString()));
            sb.Append(EncryptedFileTitlePropertyName + ": " + FileTitle);
            sb.Append(EncryptedFileApproxSizeInKilobytesPropertyName + ": " + ApproxSizeInKilobytes.ToString());
            sb.Append(EncryptedFileFormatPropertyName + ": " + Format.ToString());

            Describe(sb);

            return sb.ToString();
        }
    }

}
