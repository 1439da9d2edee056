/*
 * Wraps a ZipArchive so asset descriptors and entitlements are saved as XML entries and raw asset
 * bytes as binary entries, then read back by folder. The factory methods open the archive over a
 * file or a stream. Every read filters the archive's entries by their directory part, and every
 * write creates a new entry. LoadAssets joins stored binaries to descriptor ids by first indexing
 * the descriptors by config file name and then matching each binary entry. Changes made in update
 * mode reach the file only when the package is disposed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;
using Elmelia.Core.Ids;

namespace Assets
{
    public sealed class ZipPackage : IDisposable
    {
        /// <summary>
        /// The archive owns the stream it was built on, so disposing it also closes the underlying
        /// file or stream.
        /// </summary>
        public readonly ZipArchive Archive;

        /// <summary>
        /// Guards Dispose so the archive is disposed at most once.
        /// </summary>
        private bool disposed;

        internal ZipPackage(string path, ZipArchiveMode mode)
        {
            // Read mode needs an existing file and lets other readers share it. Update mode
            // creates the file if it is missing and locks it exclusively, because an updating
            // ZipArchive needs read, write and seek access.
            Stream file = new FileStream(
                path,
                mode == ZipArchiveMode.Read ? FileMode.Open : FileMode.OpenOrCreate,
                mode == ZipArchiveMode.Read ? FileAccess.Read : FileAccess.ReadWrite,
                mode == ZipArchiveMode.Read ? FileShare.Read : FileShare.None);
            
            // A file that is no zip makes the constructor throw; the file is closed before the
            // exception leaves.
            try
            {
                Archive = new ZipArchive(file, mode);
            }
            catch
            {
                file.Dispose();
                throw;
            }
        }

        internal ZipPackage(Stream file)
        {
            // Packages built over a stream are always read-only, and the archive takes ownership
            // of that stream.
            Archive = new ZipArchive(file, ZipArchiveMode.Read);
        }

        public static ZipPackage OpenRead(string path)
        {
            return new ZipPackage(path, ZipArchiveMode.Read);
        }

        public static ZipPackage OpenUpdate(string path)
        {
            return new ZipPackage(path, ZipArchiveMode.Update);
        }

        public static ZipPackage Open(Stream stream)
        {
            return new ZipPackage(stream);
        }

        public void WriteManifestPart(AssetCatalogEntry part, string name)
        {
            this.WriteXml(name, part.ToXml());
        }

        public IEnumerable<AssetCatalogEntry> ReadManifestParts()
        {
            return this.ReadXml(StringExtensions.Token2)
                .Select(x => new AssetCatalogEntry(x));
        }

        public void WriteResourcePart(AssetEntitlement part, string name)
        {
            this.WriteXml(name, part.ToXml());
        }

        public IEnumerable<AssetEntitlement> ReadResourceParts()
        {
            return this.ReadXml(StringExtensions.Token3)
                .Select(x => new AssetEntitlement(x));
        }

        public void WriteStream(Stream stream, string name)
        {
            // Only swaps the argument order for the private overload, which rewinds seekable input
            // before copying.
            this.WriteStream(name, stream);
        }

        public IEnumerable<Stream> ReadEntryStreams()
        {
            return this.GetEntries(StringExtensions.Token1)
                .Select(ReadEntireStream);
        }

        public IEnumerable<Stream> ReadPackageStreams()
        {
            return this.GetEntries(StringExtensions.Token6)
                .Select(ReadEntireStream);
        }

        public void WriteStreamToPaths(Stream stream, string name, string idName)
        {
            // Both entries get the full contents only when the stream can seek, because the rewind
            // in WriteStream restarts it. A forward-only stream is used up by the first copy.
            this.WriteStream(name, stream);
            this.WriteStream(idName, stream);
        }

        public IEnumerable<Tuple<AssetId, BinaryPayload>> LoadAssets(IEnumerable<AssetCatalogEntry> parts)
        {
            // Maps each config file name, with its directory stripped, to the id of the descriptor
            // that declared it.
            var paths = new Dictionary<string, AssetId>();

            // Because this method is an iterator, this loop and its duplicate check run only when
            // the caller starts enumerating.
            foreach (var part in parts)
            {
                var config = part.Config;

                string key = Path.GetFileName(config.FileName);
                
                // Config files with the same name in different folders still collide here, because
                // only the last path segment is kept.
                if (paths.ContainsKey(key))
                {
                    string msg = string.Format(StringResource.ReadString(3878), part.Id, paths[key]);
                    throw new Exception(msg);
                }

                paths[key] = part.Id;
            }

            foreach (var e in this.GetEntries(StringExtensions.Token4))
            {
                string name = Path.GetFileNameWithoutExtension(e.FullName);
                string idPath = Path.ChangeExtension(name, StringResource.ReadString(4005));
                string path = name + StringResource.ReadString(4014) + StringExtensions.Token4;

                AssetId id;

                // The lookup order is the composed name first, then the name with its extension
                // changed, then a GUID parsed from the name.
                if (paths.ContainsKey(path))
                {
                    id = paths[path];
                }
                else if (paths.ContainsKey(idPath))
                {
                    id = paths[idPath];
                }
                else
                {
                    // For example, an entry whose bare file name parses as a GUID is returned only
                    // if some descriptor carries that same id. Entries that match nothing are
                    // skipped silently.
                    if (Guid.TryParse(name, out var guid))
                    {
                        id = guid;

                        if (!paths.ContainsValue(id))
                        {
                            continue;
                        }
                    }
                    else
                    {
                        continue;
                    }
                }

                // ToArray copies the buffered entry, so each asset is briefly held in memory
                // twice.
                yield return Tuple.Create(id, new BinaryPayload(ReadEntireStream(e).ToArray()));
            }
        }

        private void WriteXml(string name, XElement xml)
        {
            using (var stream = this.Archive.CreateEntry(name).Open())
            {
                new XDocument(xml).Save(stream);
            }
        }

        private IEnumerable<XElement> ReadXml(string name)
        {
            foreach (var entry in this.GetEntries(name))
            {
                using (var stream = entry.Open())
                {
                    // The whole document is loaded before the yield, so the root stays usable
                    // after the entry stream closes on the next iteration.
                    XDocument xDoc = XDocument.Load(stream);
                    yield return xDoc.Root;
                }
            }
        }

        private void WriteStream(string name, Stream stream)
        {
            using (var otherStream = this.Archive.CreateEntry(name).Open())
            {
                if (stream.CanSeek)
                {
                    // Rewinding makes the whole source get copied, even if it was read earlier.
                    stream.Seek(0L, SeekOrigin.Begin);
                }

                stream.CopyTo(otherStream);
            }
        }

        private static MemoryStream ReadEntireStream(ZipArchiveEntry entry)
        {
            long length = entry.Length;
            // Entries of up to int.MaxValue bytes get a buffer preallocated to their exact length.
            // Longer entries fall back to a growing buffer.
            bool fitsInInt32 = length <= int.MaxValue;

            using (var otherStream = entry.Open())
            {
                MemoryStream memoryStream;

                if (fitsInInt32)
                {
                    memoryStream = new MemoryStream((int) length);
                }
                else
                {
                    memoryStream = new MemoryStream();
                }

                otherStream.CopyTo(memoryStream);
                // Rewound so that callers read the copy from its first byte.
                memoryStream.Seek(0L, SeekOrigin.Begin);

                return memoryStream;
            }
        }

        private IEnumerable<ZipArchiveEntry> GetEntries(string namePath)
        {
            // The filter is lazy and scans the archive's entries again on every enumeration.
            return this.Archive.Entries.Where(e => IsInFolder(e, namePath));
        }

        private static bool IsInFolder(ZipArchiveEntry entry, string namePath)
        {
            // Only direct children match: the whole directory part must equal namePath, ignoring
            // case, so entries in deeper subfolders are excluded.
            return string.Compare(GetFolder(entry.FullName), namePath, StringComparison.OrdinalIgnoreCase) == 0;
        }

        private static string GetFolder(string fullName)
        {
            string folder = Path.GetDirectoryName(fullName);
            // On the .NET Framework, for example, "folder/file.xml" yields "folder", with
            // separators normalized to backslashes.
            return folder.TrimEnd(new[] { '\\' });
        }

        protected void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    // In update mode, disposing the archive writes the pending entries to the file
                    // before closing it.
                    this.Archive.Dispose();
                }

                this.disposed = true;
            }
        }

        #region IDisposable Support

        public void Dispose()
        {
            this.Dispose(true);
        }

        #endregion
    }
}
