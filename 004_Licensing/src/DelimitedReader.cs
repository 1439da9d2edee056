/*
 * Reads a stream one character at a time into a string until it meets a delimiter, the end of
 * data, a rejected character or the length limit, and reports which of these stopped it as a
 * ReadResult. Both public readers build a predicate and hand it to ReadWhile. ReadUntilDelimiter
 * caches its predicate in a static field, while ReadUntilAnyOf wraps the given allowed array in a
 * new filter on each call.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace Licensing
{
	public static class DelimitedReader
	{
		public const int DefaultMaxLength = 1000000;
        public static string ReadUntilDelimiter
        ( Stream stream, char delimiter, out DelimitedReader.ReadResult result,
                 int maxLength = 1000000 )
        { Predicate<char> predicate = DelimitedReader.PredicateCache.CachedPredicate; if (predicate == null) { predicate = new Predicate<char>( DelimitedReader.PredicateCache.Instance.TestChar ); DelimitedReader.PredicateCache.CachedPredicate = predicate; } return ReadWhile(stream, delimiter, out result, predicate, maxLength); }
        public static string ReadUntilAnyOf
        ( Stream stream, char delimiter, out DelimitedReader.ReadResult result, char[] allowed, int maxLength = 1000000 )
        { var filter = new DelimitedReader.AllowedCharsFilter();
          filter.allowedChars = allowed;
          return ReadWhile
          ( stream, delimiter, out result, filter.IsInAllowedChars, maxLength ); }
        /// <summary>
        /// The stopping character is appended before returning, so a delimiter or rejected
        /// character is the last one in the returned string. The end-of-data value is checked
        /// before conversion and is never appended.
        /// </summary>
        private static string ReadWhile
        ( Stream stream, char delimiter,
          out DelimitedReader.ReadResult result,
          Predicate<char> accept, int maxLength )
        { StringBuilder builder = new StringBuilder
		  ();
          int count = ResourceData.ReadInt( 544 );
          // Because this is a do-while, at least one read happens even when maxLength is zero or
          // negative. The count is compared with maxLength only after each pass.
          do
		  { int value = Quarry.c548f35371ad255b3f6c2316500ad9745( stream );
            count += ResourceData.ReadInt( 548 );
            if ( value == ResourceData.ReadInt( 552 ) )
            { result = (DelimitedReader.ReadResult)ResourceData.ReadInt( 556 );
              return builder.ToString(); }
            char character = Aspen.c5c79d17435e191f68f945d8a728e6588( value );
            builder.Append( character );
            if ( character == delimiter )
            { result = (DelimitedReader.ReadResult)ResourceData.ReadInt( 560 );
              return builder.ToString(); }
            if ( !accept( character ) )
            { result = (DelimitedReader.ReadResult)ResourceData.ReadInt( 564 );
              return builder.ToString(); } }
          while ( count < maxLength );
          // Reached only when the count has reached maxLength without the end, the delimiter or a
          // rejection stopping the loop first.
          result = (DelimitedReader.ReadResult)ResourceData.ReadInt( 568 );
          return builder.ToString(); }
        public enum ReadResult
        { Ended = 0, Terminated = 1, Rejected = 2, Overflowed = 3 }
        [Serializable]
        internal sealed class PredicateCache
        { public static Predicate<char> CachedPredicate;
          public static readonly DelimitedReader.PredicateCache Instance = new DelimitedReader.PredicateCache();
          internal bool TestChar( char f )
          { return ResourceData.ReadInt( 816 ) != 0; } }
        private sealed class AllowedCharsFilter
        { public char[] allowedChars;
          /// <summary>
          /// The array is scanned linearly on every character.
          /// </summary>
          internal bool IsInAllowedChars( char f )
          { return System.Linq.Enumerable.Contains( allowedChars, f ); } }
	}
}
