/*
 * Writes the provider's key bytes into a new memory stream, repositions the stream, encrypts it to
 * a string with the given Digest, and combines that string with a value derived from a LicenseKey
 * built from the provider's size and password.
 */
using System.IO;

namespace Licensing
{
    public sealed class TextEncryptor
    {
        public static string DecryptString(CipherKeyProvider keyProvider, Digest digest)
        {
            var licenseKey = new LicenseKey(keyProvider.KeySize, keyProvider.Password);
            string encrypted;
            MemoryStream destination = Xenon.Invoke();
            try
            {
                var key = keyProvider.GetKey();
                Quartz.Call(destination, key, ResourceData.ReadInt(772), key.Length);
                destination.Seek(ResourceData.ReadInt(776), (SeekOrigin)ResourceData.ReadInt(780));
                encrypted = digest.EncryptToString(destination);
            }
            finally
            {
                if (destination != null)
                {
                    // This runs in finally, so the stream reaches Gable.Call even when GetKey or
                    // the encryption throws.
                    Gable.Call(destination);
                }
            }

            return Vault.Invoke(InstanceHolder26.Call(licenseKey), encrypted);
        }
    }
}
