/*
 * Holds a list of catalog entries stamped with a creation date. It is stored as a Catalog element
 * with a CreationDate attribute and one child element per entry. The XML constructor treats every
 * child element as an entry.
 */
using System.Xml.Linq;

namespace Elmelia.Core.Assets;

public class Catalog
{
    public DateTime CreationDate { get; private set; }

    private List<AssetCatalogEntry> _entries = new();

    public Catalog(IEnumerable<AssetCatalogEntry> entries, DateTime dt)
    {
        _entries = entries.ToList();
        CreationDate = dt;
    }

    public Catalog(XElement elCatalog)
    {
        // The explicit cast throws when the CreationDate attribute is missing.
        CreationDate = (DateTime)elCatalog.Attribute("CreationDate");

        foreach (var el in elCatalog.Elements())
            _entries.Add(new AssetCatalogEntry(el));
    }

    public XElement AsXElement()
    {
        var elCatalog = new XElement("Catalog");
        elCatalog.Add(new XAttribute("CreationDate", CreationDate));

        foreach (var entry in _entries)
            elCatalog.Add(entry.AsXElement());

        return elCatalog;
    }

    public IEnumerable<AssetCatalogEntry> Entries
    {
        // This returns the internal list itself, not a copy.
        get { return _entries; }
    }
}
