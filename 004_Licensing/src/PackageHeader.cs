/*
 * Immutable holder for a package's asset identifier, file identifier and path. It also has static
 * accessors for the expected header length and header name, read from the resource and string
 * pools.
 */
using Elmelia.Core.Ids;

namespace Licensing
{
    public sealed class PackageHeader
    {
        private readonly AssetId _assetId;
        public PackageHeader(AssetId id, FileId fileId, string path)
        {
            _assetId = id;
            FileId = fileId;
            Path = path;
        }
        public AssetId AssetId => _assetId;

        public FileId FileId { get; }

        public string Path { get; }

        public static int HeaderLength => ResourceData.ReadInt(340);

        public static string HeaderName => StringTable.ReadPooledString(1816);
    }
}
