/*
 * Decodes a payload stream whose fourth byte holds inverted flags that select DES decryption, raw
 * deflate decompression, both or neither. ReadPayload takes a lock because ReadPayloadCore writes
 * into two static MemoryStreams that each call reuses. When both flags are set, the decrypted
 * output feeds decompression, and the result is copied out with ToArray. An all-zero IV in the
 * header is replaced by the executing assembly's public key token, taken from GetPublicKeyToken.
 */
using System;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Security;
using System.Security.Cryptography;
using System.Text;

namespace Assets {
    internal sealed class PayloadDecoder {
        /// <summary>
        /// Guards the shared static streams below; only ReadPayload takes it.
        /// </summary>
        private static readonly object syncRoot = new object();
        
        private static readonly int decryptCapacity = Int32.MaxValue;
        private static readonly int decompressCapacity = Int32.MinValue;

        /// <summary>
        /// Reused by each decryption: rewound and truncated at the start of the step, and copied
        /// out with ToArray so returned arrays don't share its buffer.
        /// </summary>
        private static readonly MemoryStream decryptedStream =
            new MemoryStream(0);
        private static readonly MemoryStream decompressedStream =
            new MemoryStream(0);

        /// <summary>
        /// Returns the 8 token bytes in the order they appear as hex text, or null when the name
        /// has no token, shows "null", or parsing fails.
        /// </summary>
        private static byte[] GetPublicKeyToken(Assembly assembly) {
            string fullName;
            int index;
            char publicKeyTokenFirstCharacter;
            string publicKeyToken;
            long publicKeyTokenValue;
            byte[] xportKey;

            try {
                fullName = assembly.FullName;

                index = fullName.IndexOf("PublicKeyToken=");
                if (index < 0) {
                    index = fullName.IndexOf("publickeytoken=");
                }

                if (index < 0) {
                    return null;
                }

                // 15 is the length of "PublicKeyToken=", so index now points at the first hex
                // digit.
                index += 15;

                publicKeyTokenFirstCharacter = fullName[index];
                if (publicKeyTokenFirstCharacter == 'n' ||
                    publicKeyTokenFirstCharacter == 'N') {
                    return null;
                }

                // A token is 16 hex digits; for example "0123456789abcdef" parses to
                // 0x0123456789ABCDEF.
                publicKeyToken = fullName.Substring(index, 16);

                publicKeyTokenValue = long.Parse(publicKeyToken, NumberStyles.HexNumber);

                xportKey = BitConverter.GetBytes(publicKeyTokenValue);
                // BitConverter uses the machine's byte order, so on little-endian hardware the
                // reversal gives 01 23 45 67 89 AB CD EF, matching the text.
                Array.Reverse(xportKey);

                return xportKey;
            } catch { }

            return null;
        }

        internal static byte[] ReadPayload(Stream s) {
            byte[] c;

            lock (syncRoot) {
                c = ReadPayloadCore(97, s);
            }

            return c;
        }

        internal static byte[] ReadPayloadSafe(long diff, Stream s) {
            try {
                return ReadPayload(s);
            }
            catch (HostProtectionException) {
                // Falls back to an unlocked call when the locked path throws
                // HostProtectionException.
                return ReadPayloadCore(97, s);
            }
        }

        /// <summary>
        /// This method reads the encrypted file and decrypts the same.
        /// </summary>
        /// <param name="diff">This is not used in the method.</param>
        /// <param name="s">The stream containing the encrypted data.</param>
        /// <returns>This returns an array of byte[] containing the original contents of the file/stream.</returns>
        internal static byte[] ReadPayloadCore(
            long diff, Stream s) {
            Stream v;
            MemoryStream msd;

            msd = null;

            v = s;

            // Skips the first three header bytes and discards their values.
            for (int i = 1; i < 4; i++) {
                int vInt = v.ReadByte();
            }

            // At end of stream ReadByte gives -1, which casts to 0xFFFF and inverts to 0, so
            // neither step runs.
            ushort flags = (ushort)v.ReadByte();

            // The stored flags are inverted: the byte 0xF5 becomes 0xFF0A, which has bit 2
            // (decrypt) and bit 8 (decompress) set.
            flags = (ushort)~flags;

            if ((flags & 2) != 0) {
                DESCryptoServiceProvider desProvider;
                byte[] cryptographicSalt;
                bool isSaltAllZero;
                byte[] key;
                ICryptoTransform decTransformer;
                int blockSize;
                byte[] buffer;
                byte[] blockCipher;
                int position;
                int bytesToRead;
                byte[] remainingCipherText;

                desProvider = new DESCryptoServiceProvider();

                cryptographicSalt = new byte[8];

                // The eight bytes after the header become the DES key and the next eight the IV,
                // whatever the local names say.
                v.Read(cryptographicSalt, 0, 8);

                desProvider.Key = cryptographicSalt;

                key = new byte[8];

                v.Read(key, 0, 8);

                isSaltAllZero = true;

                foreach (byte b in key) {
                    if (b != 0) {
                        isSaltAllZero = false;
                        break;
                    }
                }

                if (isSaltAllZero) {
                    key = GetPublicKeyToken(Assembly.GetExecutingAssembly());
                }

                desProvider.IV = key;

                if (decryptedStream == null) {
                    if (decryptCapacity == Int32.MaxValue) {
                        decryptedStream.Capacity = (int)v.Length;
                    } else {
                        decryptedStream.Capacity = decryptCapacity;
                    }
                }

                decryptedStream.Position = 0;
                decryptedStream.SetLength(0);

                decTransformer = desProvider.CreateDecryptor();
                blockSize = decTransformer.InputBlockSize;

                blockCipher = new byte[decTransformer.OutputBlockSize];
                buffer = new byte[blockSize];

                position = (int)v.Position;

                // The strict less-than leaves the last 1 to 8 bytes for TransformFinalBlock, which
                // strips padding; with position 20 and length 44, blocks start at 20 and 28, and
                // 36 to 44 is the final block.
                while (position + blockSize < v.Length) {
                    v.Read(buffer, 0, blockSize);

                    bytesToRead = decTransformer.TransformBlock(
                        buffer, 0, blockSize, blockCipher, 0);

                    // Writes the count TransformBlock returns, since a padding-aware decryptor may
                    // hold a block back until the final call.
                    decryptedStream.Write(blockCipher, 0, bytesToRead);

                    position += blockSize;
                }

                v.Read(buffer, 0, (int)(v.Length - position));

                remainingCipherText = decTransformer.TransformFinalBlock(
                    buffer, 0, (int)(v.Length - position));

                decryptedStream.Write(remainingCipherText, 0, remainingCipherText.Length);

                // Switches the source to the rewound plaintext so decompression reads decrypted
                // bytes.
                v = decryptedStream;

                v.Position = 0;

                msd = decryptedStream;
            }

            if ((flags & 8) != 0) {
                DeflateStream gzDecompress;
                byte[] decompressBuffet;
                int bytesDecompressed;

                if (decompressedStream == null) {
                    if (decompressCapacity == Int32.MinValue) {
                        decompressedStream.Capacity = (int)v.Length * 2;
                    } else {
                        decompressedStream.Capacity = decompressCapacity;
                    }
                }

                decompressedStream.Position = 0;
                decompressedStream.SetLength(0);

                gzDecompress = new DeflateStream(v, CompressionMode.Decompress);

                int decompressBuffetBufferSize = 1000;
                decompressBuffet = new byte[decompressBuffetBufferSize];

                do {
                    bytesDecompressed = gzDecompress.Read(decompressBuffet, 0, decompressBuffetBufferSize);

                    if (bytesDecompressed > 0) {
                        decompressedStream.Write(decompressBuffet, 0, bytesDecompressed);
                    }
                } while (bytesDecompressed >= decompressBuffetBufferSize);

                msd = decompressedStream;
            }

            // When both steps ran, msd is the decompressed stream.
            if (msd != null) {
                return msd.ToArray();
            }

            // With neither flag set, the bytes after the four-byte header are returned unchanged.
            byte[] buf = new byte[s.Length - s.Position];

            s.Read(buf, 0, buf.Length);

            return buf;
        }
    }
}
