/*
 * Typed transaction id over a Guid. GenerateNew assigns a fresh GUID, and equality and hashing
 * depend only on that GUID.
 */
using System;
using System.Collections.Generic;

namespace Elmelia.Core.Ids
{
    [Serializable]
    public class TransactionId : GuidBasedId, IEquatable<TransactionId>
    {
        public static TransactionId GenerateNew() => new TransactionId();

        private TransactionId() { }

        public TransactionId(Guid guid) : base(guid)
        {
        }

        /// <summary>
        /// The string form must parse as a GUID, or the base class throws.
        /// </summary>
        public TransactionId(string guid) : base(guid)
        {
        }

        public bool Equals(TransactionId that)
            => that != null && Guid.Equals(that.Guid);

        /// <summary>
        /// A non-TransactionId argument becomes null through the as cast and compares unequal.
        /// </summary>
        public override bool Equals(object that)
            => Equals(that as TransactionId);

        public static bool operator ==(TransactionId a, TransactionId b)
            => a is null ? b is null : a.Equals(b);

        public static bool operator !=(TransactionId a, TransactionId b)
            => !(a == b);

        public override int GetHashCode()
        {
            return -737073652 + EqualityComparer<Guid>.Default.GetHashCode(Guid);
        }
    }
}
