/*
 * Encrypts a source stream into a destination stream or file with the Digest given at
 * construction. The license key is first written into the source. Then a header holding the key's
 * size as one byte and a separator byte is passed along with it to the encryption.
 */
using System.IO;

namespace Licensing
{
    public sealed class EncryptedWriter
    {
        private readonly Digest encryptionVector;

        public EncryptedWriter(Digest encryptionVector)
        {
            this.encryptionVector = encryptionVector;
        }

        public Digest EncryptionVector
        {
            get
            {
                return encryptionVector;
            }
        }

        public void EncryptFile(string path, Stream source, LicenseKey licenseKey)
        {
            // The file mode, access and share flags come from resource-read values. The stream is
            // passed to Gable.Call in finally even when encryption throws.
            FileStream destination = InstanceHolder09.Invoke(path, (FileMode)ResourceData.ReadInt(784), (FileAccess)ResourceData.ReadInt(788), (FileShare)ResourceData.ReadInt(792));
            try
            {
                EncryptStream(destination, source, licenseKey);
            }
            finally
            {
                if (destination != null)
                {
                    Gable.Call(destination);
                }
            }
        }

        public void EncryptStream(Stream destination, Stream source, LicenseKey licenseKey)
        {
            licenseKey.WriteTo(source);
            var header = new byte[ResourceData.ReadInt(796)];
            // In the default unchecked context, the byte cast keeps only the low eight bits of the
            // returned value.
            header[ResourceData.ReadInt(800)] = (byte)Cinder.Call(licenseKey);
            header[ResourceData.ReadInt(804)] = Epoch.Invoke(CharConstants.Separator);
            Arbor.Invoke(this).Encrypt(destination, source, header);
        }
    }
}
