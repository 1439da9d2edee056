/*
 * Holds raw bytes in BinaryPayload and provides SchemaRecord, a base for records carrying a schema
 * number in XML. A record is built from a number, leaving its reader null, or from an element read
 * through XmlConfigReader. Subclasses start output with CreateElement, add elements the reader
 * reports as unread with AppendTo, and render HTML with DescribeHeader and Describe.
 */
using System.Linq;
using System.Xml.Linq;

namespace Assets
{
    public sealed class BinaryPayload
    {
        private readonly byte[] _data;

        /// <summary>
        /// Stores the array reference as given, so later changes by the caller show through Data.
        /// </summary>
        public BinaryPayload(byte[] data)
        {
            _data = data;
        }

        public byte[] Data => _data;
    }

    public abstract class SchemaRecord
    {
        private const string SchemaElementName = "Schema";

        private readonly int _schema;

        protected SchemaRecord(int schema)
        {
            _schema = schema;
        }

        /// <summary>
        ///     Load the record from its xml element.
        /// </summary>
        protected SchemaRecord(XElement bucketElement)
        {
            // Only this constructor sets _bucket; after the other one AppendTo and Describe write
            // nothing.
            _bucket = new XmlConfigReader(bucketElement);
            _schema = _bucket.GetInt(SchemaElementName);
        }

        protected int Schema => _schema;

        protected XmlConfigReader _bucket { get; }

        protected XElement CreateElement(string bucketName)
        {
            return new XElement(bucketName, new XElement(SchemaElementName, Schema));
        }

        protected void AppendTo(XElement bucketElement)
        {
            if (_bucket != null) bucketElement.Add(_bucket.UnreadElements());
        }

        protected void DescribeHeader(System.Text.StringBuilder text)
        {
            text.AppendFormat("<h1>{0}, schema {1}</h1>", SchemaElementName, _schema);
        }

        protected void Describe(System.Text.StringBuilder text)
        {
            if (_bucket != null)
            {
                var elements = _bucket.UnreadElements().ToList();
                if (elements.Any())
                {
                    text.Append("<ul>");
                    foreach (var element in elements)
                    {
                        // An element named Size holding 4 becomes the item text Size, =, 4.
                        text.AppendFormat("<li>{0}, {1}, {2}</li>", element.Name.LocalName, "=", System.Net.WebUtility.HtmlEncode(element.Value));
                    }
                    text.Append("</ul>");
                }
                else
                {
                    text.Append("<p>(no elements in content)</p>");
                }
            }
        }
    }
}
