/*
 * Asynchronous source of an asset's cover image as a stream, looked up by asset id and file name.
 */
using Elmelia.Core.Ids;
using System.IO;
using System.Threading.Tasks;

namespace Elmelia.Core.Interfaces
{
    public interface ICoverImageStore
    {
        Task<Stream> GetCoverImage(AssetId assetId, string fileName);
    }
}
