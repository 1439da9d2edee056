/*
 * Loads an embedded manifest resource once, in the static constructor, into a shared byte array,
 * then reads numbers and length-prefixed byte blocks from it by byte offset; every reader depends
 * on that array having been loaded first.
 */
using System;

namespace Licensing
{
  internal sealed class ResourceData
  {
    static ResourceData()
    {
      if (data == null)
      {
        var resourceName = "T2Jlcm9uLlNlY3VyaXR5JQ==";
        resourceName = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(resourceName));
        System.IO.Stream resourceStream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);
        data = ResourceLoader.ReadResourceOrFallback(97L, resourceStream);
      }
    }

    public ResourceData() { }

    internal static int ReadInt(int offset)
    {
      return System.BitConverter.ToInt32(data, offset);
    }

    internal static long ReadLong(int offset)
    {
      return System.BitConverter.ToInt64(data, offset);
    }

    internal static float ReadFloat(int offset)
    {
      return System.BitConverter.ToSingle(data, offset);
    }

    internal static double ReadDouble(int offset)
    {
      return System.BitConverter.ToDouble(data, offset);
    }

    /// <summary>
    /// The first byte's top bits select the prefix: 0xxxxxxx is a one-byte length, 10xxxxxx a
    /// 14-bit length over two bytes, 11xxxxxx a 30-bit length over four; e.g. 0x81 0x02 gives 258
    /// bytes copied from offset + 2. A zero length copies nothing.
    /// </summary>
    internal static void CopyBlock(System.Array target, int offset)
    {
      int length = 0;
      if ((data[offset] & 0x80) == 0)
      {
        length = data[offset];
        offset++;
      }
      else if ((data[offset] & 0x40) == 0)
      {
        length = (data[offset] & ~0x80) << 8;
        length |= data[offset + 1];
        offset += 2;
      }
      else
      {
        length = (data[offset] & ~0xC0) << 24;
        length |= data[offset + 1] << 16;
        length |= data[offset + 2] << 8;
        length |= data[offset + 3];
        offset += 4;
      }
      if (length < 1)
      {
        return;
      }
      System.Buffer.BlockCopy(data, offset, target, 0, length);
    }

    internal static readonly byte[] data;
    internal readonly int placeholder;
  }
}
