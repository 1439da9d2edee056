/*
 * Combines key, challenge and bit count into bytes, transforms them with a ResourceData integer,
 * and wraps the result in a Digest.
 */
namespace Licensing
{
	internal static class KeyMaterialFactory
	{
		public static Digest CreateKeyMaterial
        ( int kbits, byte[] challenge, byte[] key )
        {
            return new Digest
            ( InstanceHolder18.c548f35371ad255b3f6c2316500ad9745
            ( Willow.c5c79d17435e191f68f945d8a728e6588( key, challenge, kbits ), ResourceData.ReadInt( 472 ) ) );
        }
	}
}
