/*
 * Pairs a JobState source with identity bytes, and formats it as text or parses it from text that
 * holds the source number and the identity in Base64.
 */
using System;
namespace Licensing
{
public sealed class LicenseEntry
{
private readonly JobState source;
private readonly byte[] identity;
public LicenseEntry(JobState source, byte[] identity)
{
this.source = source;
this.identity = identity;
}
public JobState Source
{
get
{
return source;
}
}
public byte[] Identity
{
get
{
return identity;
}
}
public override string ToString()
{
return string.Format(StringTable.ReadPooledString(784), (object)(int)Source, Convert.ToBase64String(Identity));
}
public static LicenseEntry Parse(string text)
{
string input = text;
char[] separators = new char[ResourceData.ReadInt(144)];
separators[ResourceData.ReadInt(148)] = (char)ResourceData.ReadInt(152);
string[] parts = input.Split(separators);
// Parse throws FormatException when the split gives the wrong number of parts, and int.Parse and
// Convert.FromBase64String throw their own FormatException on a malformed part.
if (parts.Length != ResourceData.ReadInt(156))
{
throw new FormatException(StringTable.ReadPooledString(799));
}
return new LicenseEntry((JobState)int.Parse(parts[ResourceData.ReadInt(160)]), Convert.FromBase64String(parts[ResourceData.ReadInt(164)]));
}
}
}
