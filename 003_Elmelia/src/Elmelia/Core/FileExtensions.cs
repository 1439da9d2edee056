/*
 * Provides a string extension that makes a name usable as a file name, plus a set of shared string
 * labels.
 */
using System.IO;

namespace Elmelia.Core {
    public static class FileExtensions {
        /// <summary>
        /// Each character from Path.GetInvalidFileNameChars, a set that depends on the OS, becomes
        /// "_". On Windows "a/b:c" gives "a_b_c", and consecutive invalid characters give
        /// consecutive underscores.
        /// </summary>
        public static string ToSafeFilename(this string filename) => string.Join("_", filename.Split(Path.GetInvalidFileNameChars()));
        public static string ReaderBook = "readerBook";
        public static string ReaderCatalog = "readerCatalog";
        public static string ReaderPermit = "readerPermit";
        public static string CoverImage = "readerImage";
        public static string ReaderPack = "readerPack";
        public static string FullCatalog = "fullCatalog";
        public static string ActivationPack = "activationPack";
        public static string ReaderNotes = "readerNotes";
        public static string CertificateTemplate = "Template";
    }
}
