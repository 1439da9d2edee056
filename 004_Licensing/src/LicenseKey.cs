/*
 * Holds a licence key header (encryption schema version, data schema version, entity type
 * signature and byte chunks) and converts it to and from text. Parsing a string writes it into a
 * memory stream, seeks it and reads the header up to a stop character. The private string
 * constructor then splits that header into three leading runs and a payload, checks each part and
 * decodes the payload's chunks. Every failure goes through Fail, which throws ActivationException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace Licensing
{
  public sealed class LicenseKey
  {
    private readonly int encryptionSchemaVersion;
    private readonly int dataSchemaVersion;

    /// <summary>
    /// Stays empty when a parsed header has no chunk section, since the constructor replaces it
    /// only inside that branch.
    /// </summary>
    private readonly List<byte[]> data =
      new List<byte[]>();

    private readonly string entityTypeSignature;
    public const char PrimarySeparator = '$';
    private const char DataSeparator = '!';
    /// <summary>
    /// EncodeChunk writes this marker for a null chunk and DecodeChunk turns it back into null, so
    /// null chunks survive a round trip.
    /// </summary>
    private static readonly string nullMarker;
    private const char VersionSeparator = '-';
    private const int MinimumVersion = 1;
    private const int MaximumVersion = 5;
    private const int MaximumHeaderLength = 5000;
    private const int AsciiLimit = 128;

    /// <summary>
    /// Callers never supply the encryption version; each public constructor reads it from
    /// ResourceData at its own offset.
    /// </summary>
    public LicenseKey(
      int dataVersion,
      string signature)
      :
      this(ResourceData.ReadInt(276), dataVersion, signature, new List<byte[]>()) { }

    public LicenseKey(
      int dataVersion,
      string signature,
      IEnumerable<byte[]> chunks)
      :
      this(ResourceData.ReadInt(280), dataVersion, signature, chunks) { }

    private LicenseKey(
      int encryptionVersion,
      int dataVersion,
      string signature,
      IEnumerable<byte[]> chunks)
    {
      encryptionSchemaVersion = encryptionVersion;
      dataSchemaVersion = dataVersion;
      // ToList makes a new list, so later changes to the caller's sequence don't reach the key,
      // though the byte arrays are shared.
      data = chunks.ToList();
      entityTypeSignature = signature;
    }

    private LicenseKey(string header,
      int maxChunks)
    {
      string source = header;

      // Rejects the header if, for any character, comparing it with a ResourceData threshold gives
      // the ResourceData flag.
      if (source.Any(c => (c < ResourceData.ReadInt(808) ? 1 : 0) == ResourceData.ReadInt(812)))
      {
        Fail(StringTable.ReadPooledString(1235), Sable.LastError);
      }
      var encryptionVersionSeparator = "";
      // The parts are consecutive runs of source: characters accepted by Delta, then a Kestrel
      // run, then another Delta run; each query skips the earlier runs again.
      var encryptionVersionText =
        string.Join<char>(encryptionVersionSeparator, source.TakeWhile(c => Delta.Invoke(c)));
      var signatureSeparator = "";
      entityTypeSignature =
        string.Join<char>(signatureSeparator, source.SkipWhile(c => Delta.Invoke(c))
        .TakeWhile(c => Kestrel.Invoke(c)));
      var dataVersionSeparator = "";
      var dataVersionText =
        string.Join<char>(dataVersionSeparator, source.SkipWhile(c => Delta.Invoke(c))
        .SkipWhile(c => Kestrel.Invoke(c))
        .TakeWhile(c => Delta.Invoke(c)));
      // entityTypeSignature is already set, so Cedar.Invoke(this) sees the signature just read
      // when the payload is taken from source.
      var payload = Brook.Call(source, Larch.Call(encryptionVersionText) + Larch.Call(Cedar.Invoke(this)) + Larch.Call(dataVersionText));
      // This flag is thrown only at the end, so any format error found below wins over the
      // unsupported-version error.
      bool unsupported = (byte)ResourceData.ReadInt(284) != 0;
      int encryptionVersion = 0;
      // A failed Vigil parse and a parsed zero both fail; a version above the ResourceData limit
      // only marks the key unsupported.
      if (Vigil.Invoke(encryptionVersionText, ref encryptionVersion))
      {
        encryptionSchemaVersion = encryptionVersion;
        if (encryptionVersion == 0)
        {
          Fail(StringTable.ReadPooledString(1294), Sable.LastError);
        }
        else if (encryptionVersion > ResourceData.ReadInt(288))
        {
          unsupported = (byte)ResourceData.ReadInt(292) != 0;
        }
      }
      else
      {
        Fail(StringTable.ReadPooledString(1367), Sable.LastError);
      }
      if (Larch.Call(Cedar.Invoke(this)) == 0)
      {
        Fail(StringTable.ReadPooledString(1424), Sable.LastError);
      }
      int dataVersion = 0;
      if (Vigil.Invoke(dataVersionText, ref dataVersion))
      {
        dataSchemaVersion = dataVersion;
        if (dataVersion == 0)
        {
          Fail(StringTable.ReadPooledString(1473), Sable.LastError);
        }
      }
      else
      {
        Fail(StringTable.ReadPooledString(1534), Sable.LastError);
      }
      // Chunks are read only when the payload's Larch value passes a threshold and Hinge finds the
      // expected value; the text between fixed offsets is then split.
      if (Larch.Call(payload) > ResourceData.ReadInt(300))
      {
        if (Hinge.Call(payload, ResourceData.ReadInt(304)) !=
          ResourceData.ReadInt(308))
        {
          Fail(StringTable.ReadPooledString(1579), Sable.LastError);
        }
        var chunkText =
          Quiver.Call(payload,
            ResourceData.ReadInt(312), Larch.Call(payload) -
              ResourceData.ReadInt(316));
        try
        {
          var separators = CharArrayFactory.CreateCharArray(
            ResourceData.ReadInt(320));
          separators[ResourceData.ReadInt(324)] = (char)ResourceData.ReadInt(328);
          // Every chunk is decoded before Take applies maxChunks, so a bad chunk past the limit
          // still fails; with the default maxChunks of 0, no chunks are kept.
          var chunks = OptionTag19.Call(chunkText,
            separators).Select(DecodeChunk).ToList();
          data = chunks.Take(maxChunks).ToList();
        }
        catch (FormatException ex)
        {
          // Fail keeps the original FormatException as the inner exception.
          Fail(Dune.Call(ex), ex);
        }
      }

      if (unsupported)
      {
        throw new ActivationException(
          Ledger.Invoke(StringTable.ReadPooledString(1648), encryptionVersionText,
            ResourceData.ReadInt(332)));
      }
    }

    static LicenseKey()
    {
      char marker = (char)ResourceData.ReadInt(336);
      nullMarker = OptionTag11.Invoke(ref marker);
    }
    public int EncryptionSchemaVersion
    {
      get { return encryptionSchemaVersion; }
    }

    public int DataSchemaVersion
    {
      get { return dataSchemaVersion; }
    }

    public string EntityTypeSignature
    {
      get { return entityTypeSignature; }
    }

    public IEnumerable<byte[]> Data
    {
      get { return data; }
    }

    /// <summary>
    /// Fills slots chosen by ResourceData with the Jasper, Cedar and Cinder values, the encoded
    /// chunks and one character, then formats them with a pooled string.
    /// </summary>
    public override string ToString()
    {
      string format = StringTable.ReadPooledString(864);
      object[] args = ObjectArrayFactory.CreateObjectArray(ResourceData.ReadInt(196));
      args[ResourceData.ReadInt(200)] = Jasper.Invoke(this);
      args[ResourceData.ReadInt(204)] = Cedar.Invoke(this);
      args[ResourceData.ReadInt(208)] = Cinder.Invoke(this);
      args[ResourceData.ReadInt(212)] = EncodedData;
      args[ResourceData.ReadInt(216)] = (char)ResourceData.ReadInt(220);
      return Anvil.Invoke(Pylon.Invoke(format, args));
    }

    private string EncodedData
    {
      get
      {
        // Each chunk passes through FormatChunk, which pairs a pooled string with its encoding;
        // the results are joined with no separator.
        return Plinth.Invoke("", data.Select(FormatChunk));
      }
    }

    private string EncodeChunk(byte[] chunk)
    {
      return chunk == null ? nullMarker : Meridian.Invoke(chunk);
    }

    private byte[] DecodeChunk(string text)
    {
      return Isthmus.Invoke(text, nullMarker)
        ? null
        : Haven.Invoke(text);
    }

    public void WriteTo(Stream stream)
    {
      var writer = Jetstream.Invoke(stream,
        OptionTag10.Invoke());
      Upland.Call(writer, this);
      Pier.Call(writer);
    }

    public static LicenseKey Parse(string source,
      int maxChunks = 0)
    {
      string unencryptedData;
      return Parse(source, out unencryptedData, maxChunks);
    }

    /// <summary>
    /// unencryptedData is what Brook returns from source at the header's Larch length, as reported
    /// by the stream overload.
    /// </summary>
    public static LicenseKey Parse(string source,
      out string unencryptedData, int maxChunks = 0)
    {
      using (var memory = Xenon.Invoke())
      {
        using (
          var writer =
            Jetstream.Invoke(memory,
              OptionTag02.Invoke(ResourceData.ReadInt(224) != 0)))
        {
          OptionTag03.Call(writer, source);
          Pier.Call(writer);
          OptionTag06.Call(memory,
            ResourceData.ReadInt(228),
            (SeekOrigin)ResourceData.ReadInt(232));
          int headerLength;
          var key = Parse(memory, out headerLength, maxChunks);
          unencryptedData = Brook.Call(source, headerLength);
          return key;
        }
      }
    }

    public static LicenseKey Parse(Stream stream,
      int maxChunks = 0)
    {
      int headerLength;
      return Parse(stream, out headerLength, maxChunks);
    }

    private static LicenseKey Parse(Stream stream,
      out int unencryptedDataLength, int maxChunks)
    {
      // Delimiters are the CharacterFilter characters plus two from ResourceData; reading stops at
      // the stop character or a ResourceData limit, and three result codes each fail with their
      // own message.
      IEnumerable<char> filtered = CharacterFilter.Characters;
      var extraDelimiters = CharArrayFactory.CreateCharArray(ResourceData.ReadInt(236));
      extraDelimiters[ResourceData.ReadInt(240)] = (char)ResourceData.ReadInt(244);
      extraDelimiters[ResourceData.ReadInt(248)] = (char)ResourceData.ReadInt(252);
      var delimiters = filtered.Concat(extraDelimiters).ToArray();
      DelimitedReader.ReadResult result;
      var header = DelimitedReader.ReadUntilAnyOf(stream, (char)ResourceData.ReadInt(256), out result, delimiters, ResourceData.ReadInt(260));
      if ((int)result == ResourceData.ReadInt(264))
      {
        Fail(StringTable.ReadPooledString(895), Sable.LastError);
      }
      else if ((int)result == ResourceData.ReadInt(268))
      {
        Fail(StringTable.ReadPooledString(976), Sable.LastError);
      }
      else if ((int)result == ResourceData.ReadInt(272))
      {
        Fail(StringTable.ReadPooledString(1049), Sable.LastError);
      }
      unencryptedDataLength = Larch.Call(header);
      return new LicenseKey(header, maxChunks);
    }

    /// <summary>
    /// Always throws, so no code after a failed check in the constructor runs.
    /// </summary>
    private static void Fail(string message, Exception innerException = null)
    {
      throw new ActivationException(Opal.Invoke(StringTable.ReadPooledString(1124), message, StringTable.ReadPooledString(1229)), innerException);
    }

    private string FormatChunk(byte[] chunk)
    {
      return Vault.Invoke(StringTable.ReadPooledString(1232), EncodeChunk(chunk));
    }
  }
}
