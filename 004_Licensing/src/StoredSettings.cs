/*
 * Converts a Digest key to and from a byte array. GetKey writes KeySize, a field of the key and a
 * value derived from the key through a BinaryWriter into a memory stream. SetKey reads a version
 * int and passes it with KeySize to ValidateRange, then reads a length and that many bytes to
 * rebuild the Digest. keyLoaded is set from a ResourceData integer in each constructor and again
 * after every restore. KeySize and Password are read on each access rather than stored.
 */
using System.IO;

namespace Licensing
{
    public sealed class StoredSettings : CipherKeyProvider
    {
        private bool keyLoaded;
        private Digest key;
        public StoredSettings( Digest f )
        {
            key = f;
            keyLoaded = ResourceData.ReadInt( 460 ) != 0;
        }
        public StoredSettings()
        {
            keyLoaded = ResourceData.ReadInt( 464 ) != 0;
        }
        public override int KeySize
        { get { return ResourceData.ReadInt( 452 ); } }
        public override string Password
        { get { return StringTable.ReadPooledString( 2508 ); } }
        public Digest StoredKey
        { get { return key; } }
        public override byte[] GetKey()
        {
            var memoryStream = new MemoryStream();
            using( var binaryWriter = new BinaryWriter( memoryStream ) )
            {
                // SetKey reads back an int, an int and then a byte block in that sequence, so the
                // writes here have to keep the same order.
                Reef.c548f35371ad255b3f6c2316500ad9745( binaryWriter, KeySize );
                Reef.c548f35371ad255b3f6c2316500ad9745( binaryWriter, key.c8b658c603e9323dce67f5aa472111b0c );
                InstanceHolder32.c548f35371ad255b3f6c2316500ad9745( binaryWriter, OptionTag14.c548f35371ad255b3f6c2316500ad9745( key ) );
            }
            return Mosaic.c548f35371ad255b3f6c2316500ad9745( memoryStream );
        }
        public override void SetKey
        ( byte[] f )
        { using( var binaryReader = new BinaryReader( new MemoryStream( f ) ) )
		{
            int ver = Island.c548f35371ad255b3f6c2316500ad9745( binaryReader );
            // The version is checked before the length or any key bytes are read from the buffer.
            ValidateRange( ver, KeySize );
            int bufferLength = Island.c548f35371ad255b3f6c2316500ad9745( binaryReader );
            key = new Digest
            ( OptionTag09.c548f35371ad255b3f6c2316500ad9745( binaryReader, bufferLength ) );
        }
            keyLoaded = ResourceData.ReadInt( 456 ) != 0;
        }
    }
}
