// Stand-in for the Windows WMI service, which this machine lacks. It holds only the members that
// Zalvedor.Hardware calls and answers "SELECT * FROM <class>" with the objects of that class from
// a plain text data file named by the ZALVEDOR_WMI_DATA environment variable (format: see
// sample-wmi-data.txt).
using System.Collections;
using System.Text.RegularExpressions;

namespace System.Management;

public class ManagementObjectSearcher : IDisposable
{
    public const string DataFileVariable = "ZALVEDOR_WMI_DATA";

    private readonly string _className;

    public ManagementObjectSearcher(string scope, string queryString)
    {
        var match = Regex.Match(queryString, @"^\s*SELECT\s+\*\s+FROM\s+(\w+)\s*$", RegexOptions.IgnoreCase);
        if (!match.Success)
            throw new NotSupportedException($"Only \"SELECT * FROM <class>\" is answered, not \"{queryString}\"");
        _className = match.Groups[1].Value;
    }

    public ManagementObjectCollection Get()
    {
        var path = Environment.GetEnvironmentVariable(DataFileVariable);
        if (string.IsNullOrEmpty(path))
            throw new InvalidOperationException($"Set {DataFileVariable} to the path of a WMI data file");

        var objects = new List<ManagementObject>();
        Dictionary<string, object> current = null;
        foreach (var rawLine in File.ReadLines(path))
        {
            var line = rawLine.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
                continue;
            if (line.StartsWith("[") && line.EndsWith("]"))
            {
                // A [Class] line starts a new object; objects of other classes are not collected.
                var name = line[1..^1].Trim();
                current = name.Equals(_className, StringComparison.OrdinalIgnoreCase)
                    ? new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
                    : null;
                if (current != null)
                    objects.Add(new ManagementObject(current));
                continue;
            }
            var equals = line.IndexOf('=');
            if (current != null && equals > 0)
                current[line[..equals].Trim()] = line[(equals + 1)..].Trim();
        }
        return new ManagementObjectCollection(objects);
    }

    public void Dispose()
    {
    }
}

public class ManagementObjectCollection : IEnumerable<ManagementObject>, IDisposable
{
    private readonly List<ManagementObject> _objects;

    internal ManagementObjectCollection(List<ManagementObject> objects)
    {
        _objects = objects;
    }

    public IEnumerator<ManagementObject> GetEnumerator() => _objects.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    public void Dispose()
    {
    }
}

public class ManagementObject
{
    private readonly Dictionary<string, object> _properties;

    internal ManagementObject(Dictionary<string, object> properties)
    {
        _properties = properties;
    }

    /// <summary>
    /// A property that the object lacks reads as null.
    /// </summary>
    public object this[string propertyName] => _properties.GetValueOrDefault(propertyName);
}
