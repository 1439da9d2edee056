/*
 * Represents one named, typed extended metadata field with optional display text, a value, and
 * search and filter flags. FromXml and ToXml convert between a list of these fields and an
 * ExtendedMetadata element whose Field children carry them as attributes.
 */
using System.Xml.Linq;

namespace Elmelia.Core.Assets;

public class AssetExtendedMetaDataField
{
    public string Name { get; set; }

    public string Type { get; set; }

    public string Text { get; set; }

    public Object Value { get; set; }

    public bool Searchable { get; set; }

    public bool Filterable { get; set; }

    public AssetExtendedMetaDataField(string name, string type, string text, Object value, bool searchable,
        bool filterable)
    {
        Name = name;
        Type = type;
        Text = text;
        Value = value;
        Searchable = searchable;
        Filterable = filterable;
    }

    /// <summary>
    /// Returns null, not an empty list, when the element is missing or has no Field descendants.
    /// AssetMetaData relies on that null to detect metadata without this section.
    /// </summary>
    public static IEnumerable<AssetExtendedMetaDataField> FromXml(XElement e)
    {
        if (e == null)
            return null;

        if (!e.Descendants("Field").Any())
            return null;

        var fields = new List<AssetExtendedMetaDataField>();

        // Descendants matches Field elements at any depth, not just direct children.
        foreach (var el in e.Descendants("Field"))
        {
            var name = el?.Attribute("name")?.Value;
            // The searchable and filterable attributes are required, because bool.Parse throws on
            // a missing (null) value.
            var searchable = bool.Parse(el?.Attribute("searchable")?.Value);
            var filterable = bool.Parse(el?.Attribute("filterable")?.Value);
            var type = el?.Attribute("type")?.Value;
            var text = el?.Attribute("text")?.Value;
            // Value is read as the element's text, so after reading it is always a string.
            var value = el?.Value;
            fields.Add(new AssetExtendedMetaDataField(name, type, text, value, searchable, filterable));
        }

        return fields;
    }


    /// <summary>
    /// A null input gives null, which XElement.Add ignores. An empty list gives an empty
    /// ExtendedMetadata element, which FromXml reads back as null.
    /// </summary>
    public static XElement ToXml(IEnumerable<AssetExtendedMetaDataField> fields)
    {
        if (fields == null)
            return null;


        var root = new XElement("ExtendedMetadata");

        foreach (var field in fields)
        {
            // XAttribute throws on a null value, so Name and Type must be set. Text is optional
            // and its attribute is left out when null.
            var el = new XElement("Field",
                new XAttribute("name", field.Name),
                new XAttribute("searchable", field.Searchable),
                new XAttribute("filterable", field.Filterable),
                new XAttribute("type", field.Type),
                field.Text != null ? new XAttribute("text", field.Text) : null,
                field.Value);
            root.Add(el);
        }

        return root;
    }
}
