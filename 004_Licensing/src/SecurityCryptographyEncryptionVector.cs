/*
 * Turns licence input back into objects and streams using a shared Digest service.
 * EncryptedObjectReader parses a licence string to its base-64 payload, decrypts it and hands the
 * bytes to a new T as its key. EncryptedStreamWriter reads a licence header from a stream, then
 * decrypts the rest and checks that the decrypted marker matches the header's Id.
 */
using System.IO;

namespace Licensing
{
    public sealed class EncryptedObjectReader<T> where T : CipherKeyProvider, new()
    {
        private readonly Digest cryptographyService;

        public EncryptedObjectReader(Digest cryptographyService)
        {
            this.cryptographyService = cryptographyService;
        }

        protected Digest EncryptionVector => cryptographyService;

        /// <summary>
        /// Decrypt the specified base 64 string into an instance of the specified type.
        /// </summary>
        public T Load(string input)
        {
            string encodedPayload;
            // Only encodedPayload is used; the parse result itself is discarded.
            LicenseKey.Parse(input, out encodedPayload, ResourceData.ReadInt(764));
            byte[] cipherTextBytes = EncryptionVector.DecryptBase64(encodedPayload);

            // An empty decryption result is refused instead of being given to SetKey.
            if (cipherTextBytes.Length == 0)
            {
                throw new ActivationAggregateException(StringTable.ReadPooledString(3701));
            }

            using (MemoryStream sourceStream = new MemoryStream(cipherTextBytes))
            {
                T instance = new T();
                // MemoryStream.ToArray returns a new copy, so the instance does not share
                // cipherTextBytes.
                instance.SetKey(sourceStream.ToArray());
                return instance;
            }
        }
    }

    public sealed class EncryptedStreamWriter
    {
        private readonly Digest cryptographyService;

        public EncryptedStreamWriter(Digest cryptographyService)
        {
            this.cryptographyService = cryptographyService;
        }

        protected Digest EncryptionVector => cryptographyService;

        public void DecryptChecked(Stream sourceStream, Stream destinationStream, int maximumId)
        {
            // The header is read from sourceStream before decryption, so the encrypted data has to
            // follow it in the same stream.
            LicenseKey licenseKey = readLicenseKey(sourceStream, maximumId, ResourceData.ReadInt(768));
            int id;
            EncryptionVector.Decrypt(sourceStream, destinationStream, out id);

            // This check runs after the decrypted data has been copied, so destinationStream
            // already holds it when the mismatch exception is thrown.
            if (id != licenseKey.Id)
            {
                throw new ActivationAggregateException(
                    string.Format(StringTable.ReadPooledString(3770), licenseKey.Id, id));
            }
        }

        private LicenseKey readLicenseKey(Stream sourceStream, int maximumId, int parseOption)
        {
            LicenseKey licenseKey = LicenseKey.Parse(sourceStream, parseOption);

            // An Id equal to maximumId is accepted.
            if (licenseKey.Id > maximumId)
            {
                throw new ActivationAggregateException(
                    string.Format(StringTable.ReadPooledString(2352), licenseKey.Id, maximumId));
            }

            return licenseKey;
        }
    }
}
