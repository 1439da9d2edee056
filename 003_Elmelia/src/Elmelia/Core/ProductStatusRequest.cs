/*
 * Carries the digital and paper files an account holds and derives a lowercase-hex SHA-256 digest
 * of them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Elmelia.Core
{
    public class ProductStatusRequest
    {
        public string AccountId { get; set; }
        public Dictionary<string, DateTimeOffset?> HeldDigitalFiles { get; set; }
        public Dictionary<string, DateTimeOffset> HeldPaperFiles { get; set; }
        public DateTimeOffset? CatalogueUpdatedOn { get; set; }
        public string Hash { get; set; }
        
        /// <summary>
        /// Builds "AccountId,[key, date],...,[key, date]" with the dates formatted in the given
        /// culture, then hashes its UTF-8 bytes; a null digital date gives "[key, ]".
        /// CatalogueUpdatedOn and Hash are not part of the input, and the result is returned rather
        /// than stored in Hash. Two hashes match only if both sides use the same culture and list
        /// the entries in the same order.
        /// </summary>
        public string ComputeHash(string cultureName = "en-GB")
        {
            var culture = System.Globalization.CultureInfo.GetCultureInfo(cultureName);

            var queryResults = HeldDigitalFiles.Select(p => $"[{p.Key}, {p.Value?.ToString(culture)}]");
            var paperResults = HeldPaperFiles.Select(p => $"[{p.Key}, {p.Value.ToString(culture)}]");

            var concatentation = $"{AccountId},{string.Join(",", queryResults)},{string.Join(",", paperResults)}";
            using (var sha256 = SHA256.Create())
            {
                var bytes = sha256.ComputeHash(Encoding.UTF8.GetBytes(concatentation));

                StringBuilder result = new StringBuilder();
                // Thirty-two bytes at two hex digits each give 64 characters.
                for (int i = 0; i < bytes.Length; i++)
                {
                    result.Append(bytes[i].ToString("x2"));
                }

                return result.ToString();
            }
        }
    }
}
