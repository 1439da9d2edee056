/*
 * Keeps asset descriptors with a creation date and round-trips them through XML: ToXml writes
 * CreationDate then each descriptor's element, and the XElement constructor reads them back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Assets
{
    public sealed class AssetCatalog
    {
        private List<AssetCatalogEntry> _entries = new List<AssetCatalogEntry>();

        public AssetCatalog(IEnumerable<AssetCatalogEntry> entries, DateTime created)
        {
            _entries = entries.ToList();
            CreationDate = created;
        }

        public AssetCatalog(XElement x)
        {
            // The explicit cast parses the date ToXml wrote and throws if CreationDate is absent.
            CreationDate = (DateTime)x.Element("CreationDate");
            foreach (var z in x.Elements("Asset"))
            {
                _entries.Add(new AssetCatalogEntry(z));
            }   
        }

        public DateTime CreationDate { get; private set; }

        public XElement ToXml()
        {
            var x = new XElement("ActivityKeys");
            x.Add(new XElement("CreationDate", CreationDate));
            foreach (var record in _entries)
            {
                x.Add(record.ToXml());
            }
            return x;
        }

        /// <summary>
        /// Exposes the stored list itself, not a copy.
        /// </summary>
        public IEnumerable<AssetCatalogEntry> Items => _entries;
    }
}
