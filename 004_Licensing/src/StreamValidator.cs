/*
 * Screens a stream before parsing. It reads up to CharConstants.Separator, accepting only
 * CharacterFilter's allowed characters plus one extra character, and throws an
 * ActivationAggregateException with a distinct message for each failing read result.
 */
using System.IO;
using System.Linq;
using System.Collections.Generic;

namespace Licensing
{
	internal static class StreamValidator
	{
		public static void ValidateStream( Stream f )
        { IEnumerable<char> i = CharacterFilter.AllowedCharacters;
          // The extra array's size, index and character all come from ResourceData, and it is
          // appended to the allowed set.
          char[] j = CharArrayFactory.CreateCharArray( ResourceData.ReadInt( 516 ) );
          j[ ResourceData.ReadInt( 520 ) ] = (char)ResourceData.ReadInt( 524 );
          char[] g = System.Linq.Enumerable.ToArray( i.Concat( j ) );
          DelimitedReader.ReadResult h;
          DelimitedReader.ReadUntilAnyOf
          ( f, CharConstants.Separator, out h, g, ResourceData.ReadInt( 528 ) );
          // The read result is compared with three ResourceData integers; any other result lets
          // the method return normally.
          if ( (int)h == ResourceData.ReadInt( 532 ) )
          { ThrowParseError( StringTable.ReadPooledString( 2517 ) ); return; }
          if ( (int)h == ResourceData.ReadInt( 536 ) )
          { ThrowParseError( StringTable.ReadPooledString( 2634 ) ); return; }
          if ( (int)h == ResourceData.ReadInt( 540 ) )
          { ThrowParseError( StringTable.ReadPooledString( 2743 ) ); } }
        private static void ThrowParseError( string f )
        { throw new ActivationAggregateException
          ( Opal.c5c79d17435e191f68f945d8a728e6588
            ( StringTable.ReadPooledString( 2836 ), f, StringTable.ReadPooledString( 1229 ) ) ); }
	}
}
