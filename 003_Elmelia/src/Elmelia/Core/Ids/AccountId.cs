using System;
using System.Collections.Generic;

namespace Elmelia.Core.Ids
{
    /// <summary>
    /// Typed account identifier; two instances are equal when their GUIDs match.
    /// </summary>
    [Serializable]
    public class AccountId : GuidBasedId, IEquatable<AccountId>
    {
        public AccountId(Guid guid) : base(guid)
        {
        }

        public AccountId(string guid) : base(guid)
        {
        }

        public bool Equals(AccountId that)
            => that != null && Guid.Equals(that.Guid);

        public override bool Equals(object that)
            => Equals(that as AccountId);

        /// <summary>
        /// Null-safe comparison; two nulls are equal.
        /// </summary>
        public static bool operator ==(AccountId a, AccountId b)
            => a is null ? b is null : a.Equals(b);

        public static bool operator !=(AccountId a, AccountId b)
            => !(a == b);

        /// <summary>
        /// The constant offset is the same in all GUID ids, so different id types with the same
        /// GUID hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return -737073652 + EqualityComparer<Guid>.Default.GetHashCode(Guid);
        }
    }
}
