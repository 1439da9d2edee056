using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Text;

namespace Zalvedor.Hardware
{
    /// <summary>
    /// A class to run queries to get hardware identities from the WMI.
    /// </summary>
    internal class WmiQueryRunner
    {
        /// <summary>
        /// A list of forbidden words that if found in the WMI property then
        /// this query result will be considered invalid.
        /// </summary>
        private static readonly IReadOnlyList<string> ForbiddenWords = new List<string> {
            "completed",
            "component",
            "error",
            "filled",
            "logical",
            "none",
            "nothing",
            "null",
            "number",
            "physical",
            "populated",
            "serial",
            "support",
            "tech",
            "to be",
            "virtual",
            "windows",
            "wine",
        };

        /// <summary>
        /// A list of manufacturer names that if found in the WMI property then
        /// this query result will be considered invalid.
        /// </summary>
        private static readonly IReadOnlyList<string> ManufacturerNames = new List<string> {
            "acer",
            "apple",
            "asus",
            "benq",
            "cisco",
            "compaq",
            "dell",
            "lled",
            "fujitsu",
            "foxconn",
            "gigabyte",
            "google",
            "hewlett",
            "hitachi",
            "hp",
            "ibm",
            "intel",
            "lenovo",
            "lg",
            "microsoft",
            "motorola",
            "msi",
            "nvidia",
            "packard",
            "panasonic",
            "phillips",
            "qualcomm",
            "samsung",
            "sony",
            "toshiba"
        };

        /// <summary>
        /// Runs a single query from the WMI using the specified hardware
        /// identity source and returns an enumeration of valid, possible
        /// hardware identities.
        /// </summary>
        /// <param name="source">The hardware identity source to query.</param>
        /// <returns>An enumeration of valid, possible hardware identities.</returns>
        public IEnumerable<HardwareIdentity> RunQuery(IdentitySource source)
        {
            var parameters = new WmiQueryParameters(source);

            // SELECT * loads every property, which the required-value check needs in addition to
            // the identity property.
            using var searcher = new ManagementObjectSearcher(@"root\CIMV2", "SELECT * FROM " + parameters.Class);
            using var collection = searcher.Get();
            foreach (ManagementObject mo in collection)
            {
                // The filter runs before the identity property is read, so rejected disks never
                // reach conversion.
                if (!parameters.ManagementObjectHasRequiredPropertyValues(mo))
                {
                    continue;
                }
                var managementValue = mo[parameters.Property];
                // A null property is skipped silently rather than producing an empty identity.
                if (managementValue is not null)
                {
                    var propertyValue = (string)managementValue;
                    if (TryGetValueFromProperty(propertyValue, out var value))
                    {
                        yield return new HardwareIdentity(source, value);
                    }
                }
            }
        }

        /// <summary>
        /// Attempts to convert an identity from a WMI property string.
        /// </summary>
        /// <param name="foundProperty">The found WMI property.</param>
        /// <param name="value">The identity value.</param>
        /// <returns>True if succesful, otherwise false.</returns>
        private bool TryGetValueFromProperty(string foundProperty, out byte[] value)
        {
            // The out value is null on every false return, so callers must check the result before
            // using it.
            value = null;
            if (string.IsNullOrEmpty(foundProperty))
            {
                return false;
            }
            try
            {
                // The word and manufacturer checks run on the raw string, before dashes and braces
                // are stripped.
                if (ContainsSuspiciousWords(foundProperty) ||
                    ResemblesManufacturerName(foundProperty))
                {
                    return false;
                }
                // Sanitising happens twice so the hex test and the conversion see the same string;
                // for example "{12-AB}" becomes "12AB" and yields bytes 0x12, 0xAB.
                if (IsHexString(SanitiseHexString(foundProperty)))
                {
                    value = StringToByteArray(SanitiseHexString(foundProperty));
                }
                else
                {
                    // Non-hex values, including lowercase hex, fall back to one byte per
                    // character.
                    value = CharStringToByteArray(foundProperty);
                }
                // A value made of a single repeated byte, such as all zeros or all 0xFF, is
                // rejected as a placeholder.
                if (value.Distinct().Count() <= 1)
                {
                    return false;
                }
            }
            catch (Exception)
            {
                // Conversion errors, such as a bad pair in Convert.ToByte, become a plain false so
                // one odd value does not stop the query.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true if the supplied property contains any suspicious words
        /// as defined in <see cref="ForbiddenWords"/>, otherwise false.
        /// </summary>
        /// <param name="foundProperty">The WMI property to test.</param>
        /// <returns>True if any forbidden words were found, otherwise false.</returns>
        private bool ContainsSuspiciousWords(string foundProperty)
        {
            string fpLower = foundProperty.ToLowerInvariant();
            // Substring matching means "serial" also rejects any value merely containing those
            // letters; for example "No Serial" is rejected.
            return ForbiddenWords.Any(word => fpLower.Contains(word));
        }

        /// <summary>
        /// Returns true if the supplied property resembles any manufacturer
        /// names as defined in <see cref="ManufacturerNames"/>, otherwise false.
        /// </summary>
        /// <param name="foundProperty">The WMI property to test.</param>
        /// <returns>True if any manufacturer names were found, otherwise false.</returns>
        private bool ResemblesManufacturerName(string foundProperty)
        {
            string fpLower = foundProperty.ToLowerInvariant();
            // A manufacturer name only counts when the value is short: for "dell" (4 letters)
            // values under 10 characters are rejected, so "Dell Inc." fails but a long serial
            // containing "dell" passes.
            return ManufacturerNames.Any(name =>
                fpLower.Contains(name) && fpLower.Length < name.Length + 6
            );
        }

        /// <summary>
        /// Returns a byte array of the specified character string.
        /// </summary>
        /// <param name="foundProperty">The character string to convert.</param>
        /// <returns>A byte array of the specified character string.</returns>
        private byte[] CharStringToByteArray(string foundProperty)
        {
            // Each char is cast to a byte, keeping only the low 8 bits, so characters above U+00FF
            // can collide with others.
            byte[] identity = new byte[foundProperty.Length];
            for (int i = 0; i < foundProperty.Length; i++)
            {
                identity[i] = (byte)foundProperty[i];
            }
            return identity;
        }

        /// <summary>
        /// Returns true if the supplied string contains only characteres
        /// defined as hexadecimal, otherwise false.
        /// </summary>
        /// <param name="str">The string to test.</param>
        /// <returns>True is the string is hexadecimal, otherwise false.</returns>
        private bool IsHexString(string str)
        {
            // Only uppercase digits are accepted; an empty string also counts as hex because Any
            // over no characters is false.
            char[] chars = "0123456789ABCDEF".ToCharArray();
            return !str.Any(c => !chars.Contains(c));
        }

        /// <summary>
        /// Removes potentially illegal characters from the input hexadecimal
        /// string.
        /// </summary>
        /// <param name="input">The string to sanitise.</param>
        /// <returns>The sanitised input string.</returns>
        private string SanitiseHexString(string input)
        {
            return input.Replace("-", "").Trim().TrimStart('{').TrimEnd('}');
        }

        /// <summary>
        /// Converts the given hexadecimal string to a byte array.
        /// </summary>
        /// <param name="hex">The hexadecimal string to convert.</param>
        /// <returns>A byte array of the given hexadecimal string.</returns>
        private static byte[] StringToByteArray(string hex)
        {
            int len = hex.Length;
            // An odd length drops the last character's pair: the final Substring reads past the
            // end and throws, which the caller turns into a false result.
            byte[] bytes = new byte[len / 2];
            for (int i = 0; i < len; i += 2)
            {
                bytes[i / 2] = Convert.ToByte(hex.Substring(i, 2), 16);
            }
            return bytes;
        }

        /// <summary>
        /// Converts the given byte array to a hexadecimal string.
        /// </summary>
        /// <param name="ba">The byte array to convert.</param>
        /// <returns>A hexadecimal representation of the given byte array.</returns>
        private static string ByteArrayToString(byte[] ba)
        {
            // Capacity is two characters per byte since each byte becomes a two-digit lowercase
            // pair; for example 0x0A becomes "0a".
            StringBuilder hex = new StringBuilder(ba.Length * 2);
            foreach (var b in ba)
            {
                hex.AppendFormat("{0:x2}", b);
            }
            return hex.ToString();
        }
    }
}
