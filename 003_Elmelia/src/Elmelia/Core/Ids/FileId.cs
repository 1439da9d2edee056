/*
 * Typed file id over a Guid. Two FileIds are equal when their GUIDs are equal, and GenerateNew
 * creates one with a fresh GUID.
 */
using System;
using System.Collections.Generic;

namespace Elmelia.Core.Ids
{
    [Serializable]
    public class FileId : GuidBasedId, IEquatable<FileId>
    {
        public static FileId GenerateNew() => new FileId();

        private FileId() { }

        public FileId(Guid guid) : base(guid)
        {
        }

        /// <summary>
        /// The string is parsed by the base class with Guid.Parse, which throws FormatException on
        /// bad input.
        /// </summary>
        public FileId(string guid) : base(guid)
        {
        }

        public bool Equals(FileId that)
            => that != null && Guid.Equals(that.Guid);

        /// <summary>
        /// Objects that are not FileIds, null included, are never equal.
        /// </summary>
        public override bool Equals(object that)
            => Equals(that as FileId);

        public static bool operator ==(FileId a, FileId b)
            => a is null ? b is null : a.Equals(b);

        public static bool operator !=(FileId a, FileId b)
            => !(a == b);

        public override int GetHashCode()
        {
            return -737073652 + EqualityComparer<Guid>.Default.GetHashCode(Guid);
        }
    }
}
