/*
 * Encrypts and decrypts data with AES under a key held for the object's lifetime, and screens
 * candidate keys for weak byte patterns. Every encrypt path ends in Encrypt(Stream, Stream,
 * byte[]). That method writes a fresh random IV in clear, then the marker and the source inside
 * the ciphertext. Every decrypt path ends in decryptStream, which reads the IV back, builds a
 * matching decryptor and lets a callback consume the marker before copying the rest. ConfigureAes
 * is shared by both directions, so mode, padding and key are set the same way each time.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Licensing
{
    /// <summary>
    /// Contains properties and methods for Advanced Encryption Standard symmetric algorithm encryption and decryption
    /// </summary>
    public abstract class SymmetricCipherBase
    {
        private const int InitializationVectorByteCount = 16;
        private const int KeyLengthLimit = 5000;
        /// <summary>
        /// Used directly as the AES key by ConfigureAes; the constructor stores the caller's array
        /// reference, so later changes to that array change the key.
        /// </summary>
        private readonly byte[] encryptionVectorBytes;

        /// <summary>
        /// Create a new cryptography service.
        /// </summary>
        public SymmetricCipherBase(byte[] encryptionVectorBytes)
        {
            this.encryptionVectorBytes = encryptionVectorBytes;
        }

        /// <summary>
        /// Generates a new random key whose bit size is complexityLevel times a value read from
        /// ResourceData, then passes it to the byte-array constructor.
        /// </summary>
        protected SymmetricCipherBase(int complexityLevel) : this(createEncryptionVector(complexityLevel))
        {
        }

        /// <summary>
        /// Mode and padding are read from ResourceData on every access, not cached; encryption and
        /// decryption both go through ConfigureAes, so they get the same values.
        /// </summary>
        public CipherMode CipherMode => (CipherMode) ResourceData.ReadInt(604);

        public PaddingMode PaddingMode => (PaddingMode) ResourceData.ReadInt(608);

        public byte[] EncryptionVectorBytes => encryptionVectorBytes;

        public string EncryptionVector => EncryptionVectorBytes.ToBase64String();

        /// <summary>
        /// Length of the key in bytes, not bits; ConfigureAes scales it before assigning
        /// Aes.KeySize.
        /// </summary>
        public int KeySize => EncryptionVectorBytes.Length;

        private static byte[] createEncryptionVector(int complexityLevel)
        {
            using (Aes a = Aes.Create())
            {
                // Aes accepts only its supported key sizes, so a product outside them makes this
                // setter throw CryptographicException.
                a.KeySize = ResourceData.ReadInt(612)*complexityLevel;
                a.GenerateKey();
                return a.Key;
            }
        }

        internal void Encrypt(Stream sourceStream, Stream destinationStream)
        {
            // Uses a zero-filled marker whose length is read from ResourceData.
            Encrypt(sourceStream, destinationStream, new byte[ResourceData.ReadInt(616)]);
        }

        /// <summary>
        /// Output layout is the IV bytes in clear, followed by the ciphertext of sourceStreamMarker
        /// and then of the rest of sourceStream; decryptStream reads it back in that order.
        /// </summary>
        internal void Encrypt(Stream sourceStream, Stream destinationStream, byte[] sourceStreamMarker)
        {
            using (Aes a = Aes.Create())
            {
                byte[] encryptionVectorBytes;

                // createEncryptor reports the IV the Aes instance generated, which is new on each
                // call, so it has to be stored with the ciphertext.
                using (var encryptor = createEncryptor(a, out encryptionVectorBytes))
                {
                    // leaveOpen is true, so disposing the writer leaves destinationStream open for
                    // the ciphertext that follows; BinaryWriter.Write(byte[]) writes the raw bytes
                    // with no length prefix.
                    using (var initializationVectorWriter = new BinaryWriter(destinationStream, Encoding.UTF8, true))
                    {
                        initializationVectorWriter.Write(encryptionVectorBytes);
                    }

                    // The CryptoStream writes through a ForwardingStream wrapper instead of
                    // destinationStream itself. Disposing the CryptoStream at the end of this
                    // block flushes the final padded block, so the output is incomplete until
                    // then.
                    using (var forwardingStream = new ForwardingStream(destinationStream))
                    using (var encryptedStream = new CryptoStream(forwardingStream, encryptor, CryptoStreamMode.Write))
                    {
                        // The marker goes inside the encrypted data, ahead of the source bytes, so
                        // it can only be read back after decryption.
                        using (var sourceStreamMarkerWriter = new BinaryWriter(encryptedStream, Encoding.UTF8, true))
                        {
                            sourceStreamMarkerWriter.Write(sourceStreamMarker);
                        }

                        // Copies from the source's current position to its end.
                        sourceStream.CopyTo(encryptedStream);
                    }
                }
            }
        }

        internal byte[] EncryptToBytes(Stream sourceStream)
        {
            using (MemoryStream destinationStream = new MemoryStream())
            {
                Encrypt(sourceStream, destinationStream);
                // Read only after Encrypt returns, by which time the CryptoStream has flushed its
                // final block.
                return destinationStream.ToArray();
            }
        }

        internal string EncryptToString(Stream sourceStream)
        {
            return EncryptToBytes(sourceStream).ToBase64String();
        }

        internal void EncryptBytesTo(byte[] sourceBytes, Stream destinationStream)
        {
            using (MemoryStream sourceStream = new MemoryStream(sourceBytes))
            {
                Encrypt(sourceStream, destinationStream);
            }
        }

        internal byte[] EncryptBytes(byte[] sourceBytes)
        {
            using (MemoryStream sourceStream = new MemoryStream(sourceBytes))
            using (MemoryStream destinationStream = new MemoryStream())
            {
                Encrypt(sourceStream, destinationStream);
                return destinationStream.ToArray();
            }
        }

        internal string EncryptBytesToString(byte[] sourceBytes)
        {
            return EncryptBytes(sourceBytes).ToBase64String();
        }

        internal void Decrypt(Stream sourceStream, Stream destinationStream, out int sourceStreamMarkerByteCount)
        {
            // Consumes the marker from the decrypted stream and reports it through
            // sourceStreamMarkerByteCount, so only the data after it reaches destinationStream.
            Func<Stream, int> readSourceStreamMarkerByteCount = stream => readSourceStreamMarker(stream);
            decryptStream(sourceStream, destinationStream, out sourceStreamMarkerByteCount, readSourceStreamMarkerByteCount);
        }

        internal void Decrypt(Stream sourceStream, Stream destinationStream)
        {
            // The callback reads nothing and returns a value from ResourceData, so the marker
            // bytes are not consumed and are copied to destinationStream with the payload.
            Func<Stream, int> ignoreSourceStreamMarker = stream => ResourceData.ReadInt(836);
            int sourceStreamMarkerByteCount;
            decryptStream(sourceStream, destinationStream, out sourceStreamMarkerByteCount, ignoreSourceStreamMarker);
        }

        private void decryptStream(Stream sourceStream, Stream destinationStream, out int sourceStreamMarkerByteCount, Func<Stream, int> readSourceStreamMarkerByteCount)
        {
            using (Aes a = Aes.Create())
            {
                // The IV buffer's size and the offset and count of the read all come from
                // ResourceData; the read has to leave sourceStream at the first ciphertext byte.
                byte[] encryptionVectorBytes = new byte[ResourceData.ReadInt(632)];
                sourceStream.Read(encryptionVectorBytes, ResourceData.ReadInt(636), ResourceData.ReadInt(640));
                // Disposing this CryptoStream also closes sourceStream, so callers cannot keep
                // reading it afterwards.
                using (ICryptoTransform decryptor = createDecryptor(a, encryptionVectorBytes))
                using (CryptoStream cryptoStream = new CryptoStream(sourceStream, decryptor, CryptoStreamMode.Read))
                {
                    // The callback has to run before CopyTo, because whatever it leaves unread in
                    // cryptoStream is copied to destinationStream.
                    sourceStreamMarkerByteCount = readSourceStreamMarkerByteCount(cryptoStream);
                    cryptoStream.CopyTo(destinationStream);
                    return;
                }
            }
        }

        /// <summary>
        /// Reads a four-byte integer through ReadInt4Bytes. A stream that ends first is reported as
        /// ActivationAggregateException instead of EndOfStreamException.
        /// StreamValidator.ValidateStream then runs on the same stream before the value is
        /// returned.
        /// </summary>
        private static int readSourceStreamMarker(Stream stream)
        {
            int bytesRead;
            try
            {
                bytesRead = stream.ReadInt4Bytes();
            }
            catch (EndOfStreamException)
            {
                throw new ActivationAggregateException(StringTable.ReadPooledString(3204));
            }

            StreamValidator.ValidateStream(stream);
            return bytesRead;
        }


        /// <summary>
        /// Takes EncryptBytes output: the input has to start with the IV that Encrypt wrote.
        /// </summary>
        internal byte[] DecryptBytes(byte[] sourceBytes)
        {
            using (MemoryStream sourceStream = new MemoryStream(sourceBytes))
            using (MemoryStream destinationStream = new MemoryStream())
            {
                Decrypt(sourceStream, destinationStream);
                return destinationStream.ToArray();
            }
        }

        internal byte[] DecryptBase64(string value)
        {
            // Decodes the base-64 text, then decrypts the bytes with DecryptBytes.
            return DecryptBytes(value.FromBase64String());
        }

        private ICryptoTransform createEncryptor(Aes aes, out byte[] encryptionVectorBytes)
        {
            ConfigureAes(aes);
            // Aes.IV is generated randomly on first read when none was set, so each encryption
            // gets a new IV.
            encryptionVectorBytes = aes.IV;
            return aes.CreateEncryptor();
        }

        private ICryptoTransform createDecryptor(Aes aes, byte[] encryptionVectorBytes)
        {
            ConfigureAes(aes);
            // This must be the IV that Encrypt wrote in front of the ciphertext.
            aes.IV = encryptionVectorBytes;
            return aes.CreateDecryptor();
        }

        private void ConfigureAes(Aes aes)
        {
            aes.Mode = CipherMode;
            aes.Padding = PaddingMode;
            // KeySize is set before Key because changing Aes.KeySize discards the current key; the
            // scaled value has to be a size Aes supports or the setter throws.
            aes.KeySize = ResourceData.ReadInt(648)*KeySize;
            aes.Key = EncryptionVectorBytes;
        }

        /// <summary>
        /// Returns true for the first rule the key breaks, checked in the order shown, with that
        /// rule's message in exceptionMessage. Otherwise it returns false with exceptionMessage
        /// empty. A null keyBytes throws from the LINQ calls.
        /// </summary>
        internal static bool IsWeakKey(byte[] keyBytes, out string exceptionMessage)
        {
            int uniqueKeyElementCount = keyBytes.Distinct().Count();
            // The required count of distinct bytes grows with key length: the length is divided by
            // one ResourceData value, with integer division dropping any remainder, and a second
            // value is added.
            int minimumRequiredUniqueKeyElementCount = keyBytes.Length/ResourceData.ReadInt(652) + ResourceData.ReadInt(656);

            if (uniqueKeyElementCount < minimumRequiredUniqueKeyElementCount)
            {
                exceptionMessage =
                    string.Format(StringTable.ReadPooledString(3293), minimumRequiredUniqueKeyElementCount,
                                  uniqueKeyElementCount);
                return true;
            }

            // Each comparison checks whether one slice of the key repeats another. Take and Skip
            // shorten slices that run past the end instead of throwing, so on a short key two
            // empty slices compare equal.
            if (keyBytes.Take(ResourceData.ReadInt(664))
                        .SequenceEqual(keyBytes.Skip(ResourceData.ReadInt(668)).Take(ResourceData.ReadInt(672))) ||
                keyBytes.Take(ResourceData.ReadInt(676))
                        .SequenceEqual(keyBytes.Skip(ResourceData.ReadInt(680)).Take(ResourceData.ReadInt(684))) ||
                keyBytes.Take(ResourceData.ReadInt(688)).SequenceEqual(keyBytes.Skip(ResourceData.ReadInt(692))) ||
                keyBytes.Skip(ResourceData.ReadInt(696)).Take(ResourceData.ReadInt(700))
                        .SequenceEqual(
                            keyBytes.Skip(ResourceData.ReadInt(704)).Take(ResourceData.ReadInt(708))) ||
                keyBytes.Skip(ResourceData.ReadInt(712))
                        .Take(ResourceData.ReadInt(716))
                        .SequenceEqual(keyBytes.Skip(ResourceData.ReadInt(720))))
            {
                exceptionMessage = StringTable.ReadPooledString(3433);
                return true;
            }

            // This extra repeat check applies only to keys of one length read from ResourceData.
            if (keyBytes.Length == ResourceData.ReadInt(728))
            {
                if (keyBytes.Skip(ResourceData.ReadInt(732)).Take(ResourceData.ReadInt(736))
                            .SequenceEqual(keyBytes.Skip(ResourceData.ReadInt(740))))
                {
                    exceptionMessage = StringTable.ReadPooledString(3433);
                    return true;
                }
            }

            // Compares the key's leading bytes with everything after a skip point, which flags a
            // key whose tail repeats its start; this rule has its own message.
            if (keyBytes.Take(ResourceData.ReadInt(748)).SequenceEqual(keyBytes.Skip(ResourceData.ReadInt(752))))
            {
                exceptionMessage = StringTable.ReadPooledString(3565);
                return true;
            }

            exceptionMessage = "";
            return false;
        }
    }
}
