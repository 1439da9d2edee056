/*
 * Wraps a string that Create gets by decrypting stored settings with a digest. Resolve gives that
 * string and a digest to an encrypted-object reader to rebuild the settings.
 */
namespace Licensing
{
    public sealed class NameWrapper
    {
        private string bin;
        public NameWrapper(string binId)
        {
            bin = binId;
        }

        public override string ToString()
        {
            return bin;
        }

        public static NameWrapper Create(StoredSettings settings, Digest digest)
        {
            return new NameWrapper(TextEncryptor.DecryptString(settings, digest));
        }

        public StoredSettings Resolve(Digest digest)
        {
            var reader = new EncryptedObjectReader<StoredSettings>(digest);
            return reader.Load(bin);
        }
    }
}
