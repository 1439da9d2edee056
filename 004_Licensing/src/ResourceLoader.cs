/*
 * Decodes an embedded resource stream into bytes. It skips three header bytes, reads a flags byte,
 * then optionally DES-decrypts and deflate-decompresses the rest. Both steps write into shared
 * static memory streams, so ReadResource runs under SyncRoot; the HostProtectionException fallback
 * calls DecodeStream without the lock. An all-zero IV is replaced by the assembly's public key
 * token.
 */
using System;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Security;
using System.Security.Cryptography;

namespace Licensing
{
    internal sealed class ResourceLoader
    {
        private static readonly object SyncRoot;
        private static readonly MemoryStream DecryptedStream;
        private static readonly MemoryStream InflatedStream;

        static ResourceLoader()
        {
            DecryptedStream = new MemoryStream(0);
            InflatedStream = new MemoryStream(0);
            SyncRoot = new object();
        }

        /// <summary>
        /// Parses the 16 hex digits after "PublicKeyToken=" into 8 bytes in written order. On a
        /// little-endian machine, token 0011223344556677 becomes bytes 00 11 22 … 77 after
        /// reversal. A missing or null token returns Lattice.Payload, and any exception returns
        /// null.
        /// </summary>
        private static byte[] GetPublicKeyToken(Assembly assembly)
        {
            try
            {
                string name = assembly.FullName;
                int index = name.IndexOf("PublicKeyToken=");
                if (index < 0)
                {
                    index = name.IndexOf("publickeytoken=");
                }
                if (index < 0)
                {
                    return Lattice.Payload;
                }
                // 15 is the length of "PublicKeyToken=", so index now points at the first token
                // character.
                index += 15;
                if (name[index] == 'n' || name[index] == 'N')
                {
                    return Lattice.Payload;
                }
                string hex = name.Substring(index, 16);
                long value = long.Parse(hex, NumberStyles.HexNumber);
                byte[] token = BitConverter.GetBytes(value);
                Array.Reverse(token);
                return token;
            }
            catch
            {
            }
            return null;
        }

        internal static byte[] ReadResource(Stream stream)
        {
            lock (SyncRoot)
            {
                return DecodeStream(97, stream);
            }
        }

        internal static byte[] ReadResourceOrFallback(long key, Stream stream)
        {
            try
            {
                return ReadResource(stream);
            }
            catch (HostProtectionException)
            {
                return DecodeStream(97, stream);
            }
        }

        internal static byte[] DecodeStream(long key, Stream stream)
        {
            Stream source = stream;
            MemoryStream result = Parcel.Buffer;
            // The fourth byte is inverted to form the flags: bit 2 selects DES and bit 8 selects
            // deflate. For example, 0xF5 inverts to 0xFF0A, which sets both bits. At end of
            // stream, -1 inverts to 0, which sets no flags.
            for (int i = 1; i < 4; i++)
            {
                stream.ReadByte();
            }
            ushort flags = (ushort)stream.ReadByte();
            flags = (ushort)~flags;

            if ((flags & 2) != 0)
            {
                var des = new DESCryptoServiceProvider();
                byte[] desKey = new byte[8];
                // The 8-byte key and 8-byte IV follow the flags byte.
                stream.Read(desKey, 0, 8);
                des.Key = desKey;
                byte[] iv = new byte[8];
                stream.Read(iv, 0, 8);
                bool emptyIv = true;
                foreach (byte b in iv)
                {
                    if (b != 0)
                    {
                        emptyIv = false;
                        break;
                    }
                }
                if (emptyIv)
                {
                    iv = GetPublicKeyToken(Assembly.GetExecutingAssembly());
                }
                des.IV = iv;
                DecryptedStream.Position = 0;
                ICryptoTransform decryptor = des.CreateDecryptor();
                int inputBlockSize = decryptor.InputBlockSize;
                byte[] output = new byte[decryptor.OutputBlockSize];
                byte[] input = new byte[decryptor.InputBlockSize];
                int position = (int)stream.Position;
                // Blocks are transformed while more than one block remains, so the last, possibly
                // padded block goes to TransformFinalBlock.
                while (position + inputBlockSize < stream.Length)
                {
                    stream.Read(input, 0, inputBlockSize);
                    int written = decryptor.TransformBlock(input, 0, inputBlockSize, output, 0);
                    DecryptedStream.Write(output, 0, written);
                    position += inputBlockSize;
                }
                stream.Read(input, 0, (int)(stream.Length - position));
                byte[] finalBlock = decryptor.TransformFinalBlock(input, 0, (int)(stream.Length - position));
                DecryptedStream.Write(finalBlock, 0, finalBlock.Length);
                source = DecryptedStream;
                source.Position = 0;
                // The decrypted bytes become the input for the deflate step and the default
                // result.
                result = DecryptedStream;
            }

            if ((flags & 8) != 0)
            {
                InflatedStream.Position = 0;
                var inflater = new DeflateStream(source, CompressionMode.Decompress);
                int bufferSize = 1000;
                byte[] buffer = new byte[bufferSize];
                int read;
                do
                {
                    read = inflater.Read(buffer, 0, bufferSize);
                    if (read > 0)
                    {
                        InflatedStream.Write(buffer, 0, read);
                    }
                } while (read >= bufferSize);
                result = InflatedStream;
            }

            // If result is still null (no flags set and Parcel.Buffer null), the bytes after the
            // flags byte are returned unchanged.
            if (result != null)
            {
                return result.ToArray();
            }
            byte[] raw = new byte[stream.Length - stream.Position];
            stream.Read(raw, 0, raw.Length);
            return raw;
        }
    }
}
