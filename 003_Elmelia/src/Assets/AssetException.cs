using System.IO.Compression;
using System.Security.Cryptography;

namespace Assets {
    public sealed class AssetException : WebAddress {
        public AssetException(WebAddress o) : base(o) { }
        public AssetException(string path) : base(path) { }
    }
}
