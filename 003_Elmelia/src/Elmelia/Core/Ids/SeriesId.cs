/*
 * Names one issue within a series: a Guid shared by every issue of that series plus an issue
 * counter. Its text form is "guid:issue", which FromString parses back. Two ids are equal when
 * both parts match.
 */
using System;
using System.Collections.Generic;

namespace Elmelia.Core.Ids
{
    [Serializable]
    public class SeriesId : IEquatable<SeriesId>
    {
        public Guid LinkId { get; }
        public uint Issue { get; }

        public static SeriesId GenerateNew() => new SeriesId(Guid.NewGuid(), 1);

        /// <summary>
        /// Keeps the series Guid and adds one to the issue, so issue 2 yields issue 3. Throws
        /// NullReferenceException when current is null.
        /// </summary>
        public static SeriesId GenerateNext(SeriesId current) => new SeriesId(current.LinkId, current.Issue + 1);

        public SeriesId(Guid groupId, uint issue)
        {
            LinkId = groupId;
            Issue = issue;
        }

        /// <summary>
        /// Default Guid text contains no colon, so valid input splits into exactly two parts, for
        /// example "&lt;guid&gt;:4" gives issue 4. A bad Guid or a negative or non-numeric issue
        /// makes the Parse calls throw FormatException.
        /// </summary>
        public static SeriesId FromString(string sSeriesId)
        {
            string[] split = sSeriesId.Split(':');
            if (split.Length != 2)
            {
                throw new Exception("Invalid SeriesId format " + sSeriesId);
            }
            return new SeriesId(Guid.Parse(split[0]), uint.Parse(split[1]));
        }

        public override string ToString() => $"{LinkId.ToString()}:{Issue}";

        public bool Equals(SeriesId that)
            => that != null && LinkId.Equals(that.LinkId) && Issue.Equals(that.Issue);

        public override bool Equals(object that)
            => Equals(that as SeriesId);

        public static bool operator ==(SeriesId a, SeriesId b)
            => a is null ? b is null : a.Equals(b);

        public static bool operator !=(SeriesId a, SeriesId b)
            => !(a == b);

        /// <summary>
        /// Combines the same two parts that Equals compares, so equal ids always hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return 1014331 * (int)Issue + EqualityComparer<Guid>.Default.GetHashCode(LinkId);
        }
    }
}
