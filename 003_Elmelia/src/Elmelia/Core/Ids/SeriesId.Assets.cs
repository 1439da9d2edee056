/*
 * Immutable identifier that pairs a GUID with an unsigned issue number. Its starting issue,
 * increment, separator, hash multiplier and text formats are read by index from ResourceBlob and
 * StringResource. Equality and hashing both use both fields.
 */
using System;
using Assets;

namespace Elmelia.Core.Ids {
    [Serializable]
    public class SeriesId : IEquatable<SeriesId> {
        private SeriesId(Guid linkId, uint issue) {
            LinkId = linkId;
            Issue = issue;
        }

        public Guid LinkId { get; }
        public UInt32 Issue { get; }

        public static SeriesId Create() {
            return new SeriesId(
                Guid.NewGuid(),
                (UInt32)ResourceBlob.ReadInt32(156));
        }
        public static SeriesId Parse(string s) {
            char[] d;
            string[] ss;

            d = new char[1];
            // The separator is one character whose code is read from ResourceBlob, and the input
            // must split into exactly two parts.
            d[0] = (char)ResourceBlob.ReadInt32(172);

            ss = s.Split(d);

            if (ss.Length != 2) {
                throw new FormatException(string.Format(StringResource.ReadString(2114), s));
            }

            return new SeriesId(
                new Guid(ss[0]),
                Convert.ToUInt32(ss[1]));
        }

        public override string ToString() {
            return string.Format(StringResource.ReadString(2163), LinkId.ToString(), Issue);
        }
        public static SeriesId Next(SeriesId id) {
            return new SeriesId(
                id.LinkId,
                id.Issue + (UInt32)ResourceBlob.ReadInt32(160));
        }
        public bool Equals(SeriesId that) {
            return (
                that != null && 
                LinkId == that.LinkId && 
                Issue == that.Issue);
        }
        public override bool Equals(object that) {
            return Equals(that as SeriesId);
        }
        public static bool operator ==(SeriesId id, SeriesId that) {
            // The object casts avoid calling this operator recursively; the null test in Equals
            // goes through != and ends here.
            if ((object)id != null) {
                return id.Equals(that);
            }

            return (object)that == null;
        }
        public static bool operator !=(SeriesId id1, SeriesId id2) {
            return (id1 == id2) == false;
        }
        public override int GetHashCode() {
            int h1, h2;

            h1 = (int)Issue;

            h2 = ResourceBlob.ReadInt32(196);

            return (h1 * h2) + LinkId.GetHashCode();
        }
    }
}
