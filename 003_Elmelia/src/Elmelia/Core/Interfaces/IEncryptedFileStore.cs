/*
 * Asynchronous access to stored files by name: open one as a stream or check that it exists, plus
 * an ExpectExists flag.
 */
using System.IO;
using System.Threading.Tasks;

namespace Elmelia.Core.Interfaces
{

    public interface IEncryptedFileStore
    {
        Task<Stream> GetFile(string fileName);

        Task<bool> Exists(string fileName);

        bool ExpectExists { get; }
    }
}
