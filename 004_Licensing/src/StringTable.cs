/*
 * Loads a byte pool once from an embedded manifest resource and returns interned UTF-16 strings
 * from it by offset. Each string in the pool starts with a length prefix of one, two or four
 * bytes.
 */
namespace Licensing
{
    internal sealed class StringTable
    {
        internal static readonly byte[] stringData;
        static StringTable()
        {
            if (stringData == null)
            {
                var resourceName = @"T2Jlcm9uLlNlY3VyaXR5JA==";
                var nameBytes = global::System.Convert.FromBase64String(resourceName);
                resourceName = global::System.Text.Encoding.UTF8.GetString(nameBytes, 0, nameBytes.Length);
                var resourceStream = global::System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);
                stringData = ResourceLoader.ReadResourceOrFallback(97, resourceStream);
            }
        }

        /// <summary>
        /// Reads the prefix at offset. If the high bit is clear, one byte gives 0–127. If the top
        /// bits are 10, two bytes carry 14 length bits. If they are 11, four bytes carry 30. For
        /// example, 0x81 0x04 gives (0x01&lt;&lt;8)|0x04 = 260. The length counts bytes, not
        /// characters.
        /// </summary>
        internal static string ReadPooledString(int offset)
        {
            var length = 0;
            if (((stringData[offset]) & 0x80) == 0)
            {
                length = stringData[offset]; offset++;
            }
            else if (((stringData[offset]) & 0x40) == 0)
            {
                length = (stringData[offset] & ~0x80) << 8;
                length |= stringData[offset + 1];
                offset += 2;
            }
            else
            {
                length = ((stringData[offset] & ~0xC0) << 24);
                length |= stringData[offset + 1] << 16;
                length |= stringData[offset + 2] << 8;
                length |= stringData[offset + 3];
                offset += 4;
            }
            // A zero prefix returns the empty string without decoding anything.
            if (length < 1)
            {
                return string.Empty;
            }
            var value = global::System.Text.Encoding.Unicode.GetString(stringData, offset, length);
            return string.Intern(value);
        }
    }
}
