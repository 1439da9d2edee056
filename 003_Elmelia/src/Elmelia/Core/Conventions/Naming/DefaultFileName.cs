/*
 * Turns a title and an edition into a lowercase, underscore-separated default file name. Both
 * public overloads lead into the private generator. It splits each field into letter-and-digit
 * words, optionally moves a leading article to the end of the title, and caps each part by word
 * and character count before joining them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Elmelia.Core.Conventions.Naming
{
    public static class DefaultFileName
    {
        public const int DefaultMaxWords = 5;
        public const int DefaultMaxCharacters = 25;

        /// <summary>
        /// Matched only against the first title word, after lowercasing.
        /// </summary>
        public static readonly IReadOnlyList<string> EnglishAndDanishArticles = new List<string>
        {
            "a",
            "an",
            "the",
            "de",
            "den",
            "det",
            "en",
        };

        public const char WordSeparator_Char = '_';
        public static readonly string WordSeparator_String = new string(WordSeparator_Char, 1);  // convenience conversion to avoid call-site allocation

        public static string GenerateDefaultFileName(string title, string edition, bool moveArticlesToEnd = true)
            => GenerateDefaultFileName(title, edition, DefaultMaxWords, DefaultMaxCharacters, moveArticlesToEnd);

        public static string GenerateDefaultFileName(string title, string edition, int maxWords, int maxCharacters, bool moveArticlesToEnd = true)
            => GenerateDefaultFileName(title, edition, maxWords, maxCharacters, moveArticlesToEnd ? EnglishAndDanishArticles : Enumerable.Empty<string>());

        private static string GenerateDefaultFileName(string title, string edition, int maxWords, int maxCharacters, IEnumerable<string> wordsMovedToEnd)
        {
            // Example: "The Sea Book" with edition "2" lowercases and splits to
            // ["the","sea","book"]. The article moves to the end, giving ["sea","book","the"] and
            // "sea_book_the". The edition then adds "_ed2", for "sea_book_the_ed2".
            var titleWordList = SplitIntoWords(title?.ToLowerInvariant());
            if (!titleWordList.Any())
            {
                // A null, empty or all-punctuation title gives "no_title".
                titleWordList = new List<string> { "no", "title" };
            }
            if (wordsMovedToEnd.Contains(titleWordList[0]))
            {
                titleWordList.Add(titleWordList[0]);
                titleWordList.RemoveAt(0);
            }
            var titlePhrase = AssemblePhrase(titleWordList, maxWords, maxCharacters);

            var editionWordList = SplitIntoWords(edition?.ToLowerInvariant());
            // A lone number is marked as an edition, so "2" becomes "ed2"; "2nd" or "second
            // edition" stay as they are.
            if (editionWordList.Count == 1 && int.TryParse(editionWordList[0], out int ignoredValue))
            {
                editionWordList[0] = "ed" + editionWordList[0];
            }
            // The limits apply to title and edition separately, so with the defaults the result
            // can reach 25 + 1 + 25 = 51 characters.
            var editionPhrase = editionWordList.Any() ? WordSeparator_String + AssemblePhrase(editionWordList, maxWords, maxCharacters) : "";

            return titlePhrase + editionPhrase;
        }

        private static List<string> SplitIntoWords(string metaDataFieldValue)
        {
            if (string.IsNullOrEmpty(metaDataFieldValue))
            {
                return new List<string>();
            }
            var betterString = new StringBuilder();
            foreach (var c in metaDataFieldValue)
            { 
                // char.IsLetterOrDigit accepts non-ASCII letters such as æ, ø and å; every other
                // character becomes a separator, and RemoveEmptyEntries drops the empty pieces
                // that runs of separators leave.
                betterString.Append(char.IsLetterOrDigit(c) ? c : WordSeparator_Char);
            }
            return betterString.ToString().Split(new[] { WordSeparator_String }, System.StringSplitOptions.RemoveEmptyEntries).ToList();
        }

        private static string AssemblePhrase(IEnumerable<string> words, int maxWords, int maxCharacters)
        {
            // TrimEnd removes a separator left at the cut point; a cut just after "sea_" leaves
            // "sea".
            return PermissiveSubstring(string.Join(WordSeparator_String, words.Take(maxWords)), 0, maxCharacters).TrimEnd(WordSeparator_Char);
        }

        /// <summary>
        /// Returns the rest of s when fewer than length characters remain, where Substring would
        /// throw.
        /// </summary>
        private static string PermissiveSubstring(string s, int startIndex, int length)
        {
            if (startIndex + length <= s.Length)
            {
                return s.Substring(startIndex, length);
            }
            return s.Substring(startIndex);
        }
    }
}
