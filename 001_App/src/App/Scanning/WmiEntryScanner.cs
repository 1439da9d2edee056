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
        public IEnumerable<SourceEntry> EnumerateEntries(DeviceKind a)
        {
            WmiDeviceFilter filter = new WmiDeviceFilter(a);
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
                            string text = (string)value;
                            byte[] array;
                            if (this.TryParseIdentifier(text, out array))
                            {
                                yield return new SourceEntry(a, array);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Returns true only when b holds bytes that passed every check. Any exception during
        /// parsing, such as an odd-length hex string, is turned into false.
        /// </summary>
        private bool TryParseIdentifier(string a, out byte[] b)
        {
            b = null;
            bool result;
            if (string.IsNullOrWhiteSpace(a))
            {
                result = false;
                return result;
            }
            try
            {
                if (this.IsPlaceholder(a) || this.IsPlaceholderPrefix(a))
                {
                    result = false;
                    return result;
                }
                // Normalize runs before the hex test, so "0xABCD12" is checked as "ABCD12". A
                // value with an inner ':' or '-', such as "AB:CD", fails the test and falls
                // through to the character path.
                if (this.IsHex(this.Normalize(a)))
                {
                    b = WmiEntryScanner.HexToBytes(this.Normalize(a));
                }
                else
                {
                    b = this.ToCharBytes(a);
                }
                // For example, "00000000" decodes to four zero bytes, which is one distinct value,
                // so it is rejected.
                if (b.Distinct<byte>().Count<byte>() <= 4)
                {
                    result = false;
                    return result;
                }
            }
            catch (Exception)
            {
                result = false;
                return result;
            }
            return true;
        }
        private bool IsPlaceholder(string a)
        {
            string value = a.Trim();
            return WmiEntryScanner.PlaceholderValues.Any((string x) => value.StartsWith(x));
        }
        private bool IsPlaceholderPrefix(string a)
        {
            string value = a.Trim();
            // A value is treated as a default pattern only when it adds fewer than 8 characters
            // after a listed prefix. Each prefix is 17 characters, so a 21-character match is
            // dropped, while a match of 25 or more characters is kept.
            return WmiEntryScanner.PlaceholderPrefixes.Any((string x) => value.StartsWith(x) && value.Length < x.Length + 8);
        }
        private byte[] ToCharBytes(string a)
        {
            byte[] array = new byte[a.Length];
            for (int i = 0; i < a.Length; i++)
            {
                array[i] = (byte)a[i];
            }
            return array;
        }
        private bool IsHex(string a)
        {
            char[] array = "0123456789ABCDEFabcdef".ToArray();
            return a.All((char c) => array.Contains(c));
        }
        private string Normalize(string a)
        {
            // "0x" is removed wherever it appears, not only at the start. Colons are trimmed from
            // both ends, but dashes only from the end.
            string text = a.Replace("0x", "").ToUpperInvariant();
            char[] array = new char[1];
            array[0] = ':';
            string text2 = text.Trim(array);
            char[] array2 = new char[1];
            array2[0] = '-';
            return text2.TrimEnd(array2);
        }
        /// <summary>
        /// The loop reads pairs of characters. With an odd length, the last Substring call runs
        /// past the end and throws, which TryParseIdentifier then catches.
        /// </summary>
        private static byte[] HexToBytes(string a)
        {
            int num = a.Length;
            byte[] array = new byte[num / 2];
            for (int i = 0; i < num; i += 2)
            {
                array[i / 2] = Convert.ToByte(a.Substring(i, 2), 16);
            }
            return array;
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
