/*
 * Reads a package header from a stream and pulls the asset and file identifiers from its metadata,
 * while building a diagnostic reason text. TryReadPackage seeks the stream, hands parsing to
 * HeaderFrom, and then converts indexed metadata entries into identifiers. Every index, seek value
 * and boolean result comes from ResourceData.ReadInt. The reason text grows step by step on both
 * success and failure.
 */
using System;
using System.IO;
using System.Linq;
using Elmelia.Core.Ids;

namespace Licensing
{
    public static class PackageReader
    {
        public static bool TryReadPackage(Stream stream, out AssetId assetId, out FileId fileId, out string reason)
        {
            reason = "";
            // The seek offset and the origin both come from the resource pool, so this code does
            // not fix the start position.
            stream.Seek(ResourceData.ReadInt(344), (SeekOrigin)ResourceData.ReadInt(348));

            string headerReason;
            if (HeaderFrom(stream, ResourceData.ReadInt(352), out var header, out headerReason))
            {
                reason = string.Concat(reason, StringTable.ReadPooledString(1819), Environment.NewLine);
                // The metadata is copied into a list so it can be counted and indexed several
                // times.
                var metaData = header.MetaData.ToList();

                reason = string.Concat(reason, string.Format(StringTable.ReadPooledString(1868),
                    ResourceData.ReadInt(356), metaData.Count), Environment.NewLine);

                if (metaData.Any())
                {
                    // The suffix gives the length of the indexed metadata entry, or fixed pooled
                    // text when that entry is null.
                    var suffix = metaData[ResourceData.ReadInt(360)] != null
                        ? string.Concat(StringTable.ReadPooledString(1951), metaData[ResourceData.ReadInt(364)].Length)
                        : (StringTable.ReadPooledString(1990));

                    var fullReason = new string[ResourceData.ReadInt(368)];
                    fullReason[ResourceData.ReadInt(372)] = reason;
                    fullReason[ResourceData.ReadInt(376)] = StringTable.ReadPooledString(1999);
                    fullReason[ResourceData.ReadInt(380)] = suffix;
                    fullReason[ResourceData.ReadInt(384)] = StringTable.ReadPooledString(2044);
                    fullReason[ResourceData.ReadInt(388)] = Environment.NewLine;

                    reason = string.Concat(fullReason);
                    assetId = new Guid(metaData[ResourceData.ReadInt(392)]);
                    fileId = new Guid(metaData[ResourceData.ReadInt(396)]);
                    return ResourceData.ReadInt(400) != 0;
                }
            }
            // Reached when the header fails or has no metadata. The parse reason is appended and
            // both identifiers are set to null.
            reason = string.Concat(reason, headerReason);
            reason += StringTable.ReadPooledString(2133) + Environment.NewLine;
            assetId = null;
            fileId = null;
            return ResourceData.ReadInt(404) != 0;
        }
        /// <summary>
        /// Parses a LicenseKey with the given length. If parsing throws, the reason gains the
        /// exception message and stack trace. A parsed header longer than
        /// PackageHeader.HeaderLength is reported with both lengths.
        /// </summary>
        private static bool HeaderFrom(Stream stream, int headerLength, out LicenseKey header, out string reason)
        {
            reason = string.Concat(StringTable.ReadPooledString(2236), Environment.NewLine);
            header = null;
            try
            {
                header = LicenseKey.Parse(stream, headerLength);
            }
            catch (Exception ex)
            {
                var fullReason = new string[ResourceData.ReadInt(408)];
                fullReason[ResourceData.ReadInt(412)] = reason;
                fullReason[ResourceData.ReadInt(416)] = StringTable.ReadPooledString(2271);
                fullReason[ResourceData.ReadInt(420)] = Environment.NewLine;
                fullReason[ResourceData.ReadInt(424)] = ex.Message;
                fullReason[ResourceData.ReadInt(428)] = Environment.NewLine;
                fullReason[ResourceData.ReadInt(432)] = ex.StackTrace;
                fullReason[ResourceData.ReadInt(436)] = Environment.NewLine;

                reason = string.Concat(fullReason);
                return ResourceData.ReadInt(440) != 0;
            }

            var defaultLength = PackageHeader.HeaderLength;
            if (header.Length > defaultLength)
            {
                var tmp = string.Format(StringTable.ReadPooledString(2352), header.Length, defaultLength);
                reason = string.Concat(reason, tmp, Environment.NewLine);
                return ResourceData.ReadInt(444) != 0;
            }

            return ResourceData.ReadInt(448) != 0;
        }
    }
}
