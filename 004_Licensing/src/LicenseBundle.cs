/*
 * Converts a list of license entries to and from a byte array, acting as a CipherKeyProvider whose
 * key size and password come from ResourceData and StringTable. GetKey writes the key size, then
 * the entry count, then for each entry its source as an int, its identity length and its identity
 * bytes. SetKey reads the same layout back into a new list.
 */
using System.Collections.Generic;
using System.IO;
namespace Licensing
{
public sealed class LicenseBundle : CipherKeyProvider
{
private bool loaded;
private List<LicenseEntry> entries;
public LicenseBundle(List<LicenseEntry> entries)
{
this.entries = entries;
loaded = ResourceData.ReadInt(136) != 0;
}
public LicenseBundle()
{
loaded = ResourceData.ReadInt(140) != 0;
}
public override int KeySize
{
get
{
return ResourceData.ReadInt(120);
}
}
public override string Password
{
get
{
return StringTable.ReadPooledString(564);
}
}
public List<LicenseEntry> Entries
{
get
{
return entries;
}
}
public override byte[] GetKey()
{
MemoryStream stream = new MemoryStream();
using (BinaryWriter writer = new BinaryWriter(stream))
{
writer.Write(KeySize);
// The entry list is null after the parameterless constructor, so SetKey must run before GetKey.
writer.Write(entries.Count);
foreach (LicenseEntry entry in entries)
{
writer.Write((int)entry.Source);
writer.Write(entry.Identity.Length);
writer.Write(entry.Identity);
}
}
return stream.ToArray();
}
public override void SetKey(byte[] key)
{
entries = new List<LicenseEntry>();
using (BinaryReader reader = new BinaryReader(new MemoryStream(key)))
{
int keySize = reader.ReadInt32();
ValidateRange(keySize, KeySize);
for (int count = reader.ReadInt32(), index = ResourceData.ReadInt(124); index < count; index += ResourceData.ReadInt(128))
{
JobState source = (JobState)reader.ReadInt32();
int length = reader.ReadInt32();
byte[] identity = reader.ReadBytes(length);
entries.Add(new LicenseEntry(source, identity));
}
}
loaded = ResourceData.ReadInt(132) != 0;
}
}
}
