using System.IO.Compression;
using System.Security.Cryptography;

namespace Assets {
    public sealed class EncryptedFileLocation : WebAddress {
        public EncryptedFileLocation(WebAddress o) : base(o) { }
        public EncryptedFileLocation(string path) : base(path) { }
    }
}
