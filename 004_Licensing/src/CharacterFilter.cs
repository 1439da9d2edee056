/*
 * Checks characters and strings against a static allowed set. Optionally, characters below a
 * ResourceData threshold are passed to a helper test instead.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace Licensing
{
    public static class CharacterFilter
    {
        private static char[] allowedCharacters;
        private const int AsciiLimit = 128;
        public static IEnumerable<char> AllowedCharacters { get { return allowedCharacters; } }
        /// <summary>
        /// A character in allowedCharacters yields one ResourceData flag. Otherwise, if allowDigits
        /// is set and the code is below the threshold, a helper decides; any other character yields
        /// a second flag.
        /// </summary>
        public static bool IsAllowedChar( char f, bool allowDigits )
        { if ( !System.Linq.Enumerable.Contains( allowedCharacters, f ) )
          { if ( allowDigits && f < ResourceData.ReadInt( 476 ) )
            { return InstanceHolder17.c5c79d17435e191f68f945d8a728e6588
              ( f ); }
            return ResourceData.ReadInt( 480 ) != 0; }
          return ResourceData.ReadInt( 484 ) != 0; }
        public static bool IsAllowedString
        ( string f, bool allowDigits )
        { var state = new CharacterFilter.FilterState();
          state.allowDigits = allowDigits;
          return System.Linq.Enumerable.All( f, state.IsAllowedCharacter ); }
        private sealed class FilterState
        { public bool allowDigits;
          internal bool IsAllowedCharacter( char f )
          { return CharacterFilter.IsAllowedChar( f, allowDigits ); } }
    }
}
