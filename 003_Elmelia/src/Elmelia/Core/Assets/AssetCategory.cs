/*
 * Models a category as a name plus a kind. Kind strings that the enum does not know are kept
 * verbatim in Kind_String under Kind Unrecognized, so they survive an XML round trip.
 * AssetCategoryComparer orders categories by the kind's numeric value and then by name, ignoring
 * case in the invariant culture.
 */
using System.Xml.Linq;

namespace Elmelia.Core.Assets;

public class AssetCategory : IEquatable<AssetCategory>
{
    public string Name { get; }

    public AssetCategoryKind Kind { get; }

    /// <summary>
    /// AsXml writes this string, not Kind, so an unknown kind string is written back exactly as it
    /// was read.
    /// </summary>
    public string Kind_String { get; }

    public AssetCategory(string name, AssetCategoryKind kind)
    {
        Name = name;
        Kind = kind;
        Kind_String = kind.ToString();
    }

    private AssetCategory(string name, string kind_String)
    {
        Name = name;
        Kind = AssetCategoryKind.Unrecognized;
        Kind_String = kind_String;
    }

    public static AssetCategory FromXml(XElement e)
    {
        var name = e.Element("Name").Value;
        var categoryKind = e.Element("CategoryKind").Value;

        // The kind is parsed ignoring case. If parsing fails, the private constructor keeps the
        // raw text.
        if (Enum.TryParse<AssetCategoryKind>(categoryKind, true, out var kind))
            return new AssetCategory(name, kind);
        else
            // We may occasionally see assets with string (vocabularies) that we've never seen.
            return new AssetCategory(name, categoryKind);
    }

    public XElement AsXml(string elementName)
    {
        return new XElement(elementName,
            new XElement("Name", Name),
            new XElement("CategoryKind", Kind_String)
        );
    }

    public override string ToString()
    {
        // This uses Kind, so any unrecognized category prints as Unrecognized:Name rather than its
        // original kind text.
        return Kind + ":" + Name;
    }

    public bool Equals(AssetCategory other)
    {
        // This check is case-sensitive and looks at Kind only, so unrecognized categories with
        // different kind strings compare equal when their names match.
        return Name == other.Name && Kind == other.Kind;
    }
}

public class AssetCategoryComparer : IComparer<AssetCategory>, IEqualityComparer<AssetCategory>
{
    /// <summary>
    /// Each access returns a new comparer instance.
    /// </summary>
    public static AssetCategoryComparer InvariantCultureIgnoreCase
    {
        get { return new AssetCategoryComparer(StringComparer.InvariantCultureIgnoreCase); }
    }

    private StringComparer _nameComparer { get; }

    private AssetCategoryComparer(StringComparer nameComparer)
    {
        _nameComparer = nameComparer;
    }

    public int Compare(AssetCategory a, AssetCategory b)
    {
        // Nulls sort before any category, and two nulls are equal.
        if (a == null)
        {
            if (b != null)
                return -1;

            return 0;
        }

        if (b == null)
            return 1;

        var ka = (int)a.Kind;
        var kb = (int)b.Kind;

        if (ka != kb) return ka - kb;

        return _nameComparer.Compare(a.Name, b.Name);
    }

    public bool Equals(AssetCategory a, AssetCategory b)
    {
        return Compare(a, b) == 0;
    }

    public int GetHashCode(AssetCategory cat)
    {
        // The hash uses the same case-insensitive name comparer as Compare, so categories the
        // comparer treats as equal get equal hashes.
        return 135791 * cat.Kind.GetHashCode() + _nameComparer.GetHashCode(cat.Name);
    }
}
