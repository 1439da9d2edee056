/*
 * Identifies a collection by its title string, with value equality on that title.
 */
using System;

namespace Elmelia.Core.Ids
{
    [Serializable]
    public class CollectionId : IEquatable<CollectionId>
    {
        public string Title { get; }

        public CollectionId(string title)
        {
            Title = title;
        }

        public override string ToString() => Title;

        /// <summary>
        /// Ordinal, case-sensitive comparison, so "Charts" and "charts" are different ids; Title
        /// must be non-null here and in GetHashCode.
        /// </summary>
        public bool Equals(CollectionId that)
            => that != null && Title.Equals(that.Title);

        public override bool Equals(object that)
            => Equals(that as CollectionId);

        /// <summary>
        /// "is null" tests the reference without calling this operator again, so two null ids
        /// compare equal.
        /// </summary>
        public static bool operator ==(CollectionId a, CollectionId b)
            => a is null ? b is null : a.Equals(b);

        public static bool operator !=(CollectionId a, CollectionId b)
            => !(a == b);

        public override int GetHashCode()
        {
            return Title.GetHashCode();
        }
    }
}
