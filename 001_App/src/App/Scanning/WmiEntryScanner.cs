/*
 * Enumerates hardware records of the class chosen for a DeviceKind and yields an identifier for
 * each record that passes the filter and has a usable property value. Each value goes through a
 * chain of checks: blank text, known placeholder names and short vendor default patterns are
 * dropped first. Whatever remains is normalized and decoded as hex if every character is a hex
 * digit, or else turned into bytes from its characters. Results with four or fewer distinct byte
 * values are rejected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
namespace App.Scanning
{
    internal sealed class WmiEntryScanner
    {
        /// <summary>
        /// This is a lazy iterator, so no query runs until the caller starts enumerating. The
        /// searcher, collection and enumerator are disposed when enumeration ends or the caller
        /// disposes the enumerator early.
        /// </summary>
        public IEnumerable<SourceEntry> EnumerateEntries(DeviceKind kind)
        {
            WmiDeviceFilter filter = new WmiDeviceFilter(kind);
            using (ManagementObjectSearcher managementObjectSearcher = new ManagementObjectSearcher("root\\CIMV2", "select * from " + filter.Class))
            {
                using (ManagementObjectCollection managementObjectCollection = managementObjectSearcher.Get())
                {
                    using (ManagementObjectCollection.ManagementObjectEnumerator enumerator = managementObjectCollection.GetEnumerator())
                    {
                        while (enumerator.MoveNext())
                        {
                            ManagementObject managementObject = (ManagementObject)enumerator.Current;
                            if (!filter.Matches(managementObject))
                            {
                                continue;
                            }
                            // The record can lack a value for the filter's property, and such
                            // records are skipped rather than yielded.
                            object value = managementObject[filter.Property];
                            if (value == null)
                            {
                                continue;
                            }
                            if (this.TryParseIdentifier((string)value, out byte[] identity))
                            {
                                yield return new SourceEntry(kind, identity);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Returns true only when identity holds bytes that passed every check. Any exception during
        /// parsing, such as an odd-length hex string, is turned into false.
        /// </summary>
        private bool TryParseIdentifier(string text, out byte[] identity)
        {
            identity = null;
            if (string.IsNullOrWhiteSpace(text))
            {
                return false;
            }
            try
            {
                if (this.IsPlaceholder(text) || this.IsPlaceholderPrefix(text))
                {
                    return false;
                }
                // Normalize runs before the hex test, so "0xABCD12" is checked as "ABCD12". A
                // value with an inner ':' or '-', such as "AB:CD", fails the test and falls
                // through to the character path.
                if (this.IsHex(this.Normalize(text)))
                {
                    identity = WmiEntryScanner.HexToBytes(this.Normalize(text));
                }
                else
                {
                    identity = this.ToCharBytes(text);
                }
                // For example, "00000000" decodes to four zero bytes, which is one distinct value,
                // so it is rejected.
                if (identity.Distinct().Count() <= 4)
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
        private bool IsPlaceholder(string text)
        {
            string value = text.Trim();
            return WmiEntryScanner.PlaceholderValues.Any(placeholder => value.StartsWith(placeholder));
        }
        private bool IsPlaceholderPrefix(string text)
        {
            string value = text.Trim();
            // A value is treated as a default pattern only when it adds fewer than 8 characters
            // after a listed prefix. Each prefix is 17 characters, so a 21-character match is
            // dropped, while a match of 25 or more characters is kept.
            return WmiEntryScanner.PlaceholderPrefixes.Any(prefix => value.StartsWith(prefix) && value.Length < prefix.Length + 8);
        }
        private byte[] ToCharBytes(string text)
        {
            byte[] bytes = new byte[text.Length];
            for (int i = 0; i < text.Length; i++)
            {
                bytes[i] = (byte)text[i];
            }
            return bytes;
        }
        private bool IsHex(string text)
        {
            char[] hexDigits = "0123456789ABCDEFabcdef".ToArray();
            return text.All(c => hexDigits.Contains(c));
        }
        private string Normalize(string text)
        {
            // "0x" is removed wherever it appears, not only at the start. Colons are trimmed from
            // both ends, but dashes only from the end.
            return text.Replace("0x", "").ToUpperInvariant().Trim(':').TrimEnd('-');
        }
        /// <summary>
        /// The loop reads pairs of characters. With an odd length, the last Substring call runs
        /// past the end and throws, which TryParseIdentifier then catches.
        /// </summary>
        private static byte[] HexToBytes(string hex)
        {
            byte[] bytes = new byte[hex.Length / 2];
            for (int i = 0; i < hex.Length; i += 2)
            {
                bytes[i / 2] = Convert.ToByte(hex.Substring(i, 2), 16);
            }
            return bytes;
        }
        private static readonly IReadOnlyList<string> PlaceholderValues = new List<string>
        {
            "Unknown",
            "Processor",
            "Central",
            "Core(TM) 2 CPU",
            "Core(TM) i3 CPU",
            "Core(TM) i5 CPU",
            "Arm",
            "Intel(R) Core",
            "Intel(R) Pentium(TM)",
            "Pentium",
            "Intel Atom",
            "AMD"
        };
        private static readonly IReadOnlyList<string> PlaceholderPrefixes = new List<string>
        {
            "0x101010002000201",
            "0x102030004000103",
            "0x102030004000201",
            "0x101010002000103",
            "0x201010002000103",
            "0x301020004000102",
            "0x200f00000400302",
            "0x201010002000103",
            "0x301020004000102",
            "0x301020002000103",
            "0x301020004000100",
            "0x301020004000202"
        };
    }
}
