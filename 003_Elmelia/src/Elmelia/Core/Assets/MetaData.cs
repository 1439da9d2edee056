/*
 * Base for XML-backed metadata that keeps a schema number and, for objects loaded from XML, an
 * XmlBucket over the source element. Subclasses read their fields through the bucket, write their
 * known fields after calling AsXElement(name), and then call AppendAdditionalBucketData so that
 * children they never read are carried over. Every read must reach the bucket before that call,
 * since the leftovers are decided by what was registered.
 */
using System.Linq;
using System.Xml.Linq;

namespace Elmelia.Core.Assets
{
    public abstract class MetaData
    {
        private const string SCHEMA = "Schema";
        protected int Schema { get; }
        protected XmlBucket _bucket { get; }


        /// <summary>
        /// Used for new objects. _bucket stays null, so both AppendAdditionalBucketData overloads
        /// add nothing, not even the "(none)" line.
        /// </summary>
        protected MetaData(int schema)
        {
            Schema = schema;
        }

        protected MetaData(XElement el)
        {
            _bucket = new XmlBucket(el);
            // A missing or non-integer Schema element throws here, before any subclass field is
            // read.
            Schema = _bucket.GetIntValue(SCHEMA);
        }

        protected XElement AsXElement(string name)
        {
            return new XElement(name,
                new XElement(SCHEMA, Schema));
        }

        protected void AppendAdditionalBucketData(XElement el)
        {
            if(_bucket != null)
            {
                el.Add(_bucket.GetAdditionalXElements());
            }
        }

        protected void AppendCommonProperties(System.Text.StringBuilder sb)
        {
            sb.AppendLine($"{SCHEMA}: {Schema}");            
        }

        protected void AppendAdditionalBucketData(System.Text.StringBuilder sb)
        {
            if (_bucket != null)
            {
                var additionalElements = _bucket.GetAdditionalXElements().ToList();
                if (additionalElements.Any())
                {
                    sb.AppendLine("Additional Elements:");
                    foreach (var element in additionalElements)
                    {
                        sb.AppendLine($"    {element.Name.LocalName}: {element.Value}");
                    }
                }
                else
                {
                    sb.AppendLine("Additional Elements: (none)");
                }
            }
        }
    }
}
