/*
 * Wraps an account identifier in a reference type with value equality. The typed Equals compares
 * the values both instances yield through MixedHolder002, and the object overload and the named
 * operator methods route into it. GetHashCode hashes the same value.
 */
using System;
using Assets;

namespace Elmelia.Core.Ids
{
    /// <summary>
    /// Account referernce id.
    /// </summary>
    [Serializable()]
    public class AccountId : IdentifierBase, IEquatable<AccountId>
    {
        /// <summary>
        /// .ctor
        /// </summary>
        public AccountId(Guid id)
        : base(id) { }

        /// <summary>
        /// .ctor
        /// </summary>
        public AccountId(string id) : base(id) { }

        /// <summary>
        /// Default equals
        /// </summary>
        public Boolean Equals(AccountId that)
        {
            // The class overloads neither == nor !=, so that != null is a plain reference check
            // and cannot recurse into Equals.
            return that != null ?
                   MixedHolder002.c5c79d17435e191f68f945d8a728e6588(this) == MixedHolder002.c548f35371ad255b3f6c2316500ad9745(that) :
                   ResourceBlob.ReadInt32(64) != 0;
        }

        /// <summary>
        /// Default equals for untyped comparison. 
        /// This actually calls the typed version.
        /// </summary>
        public override bool Equals(object that)
        {
            return this.Equals(AccountIdCast.AsAccountId(that));
        }

        /// <summary>
        /// Default equals operator
        /// </summary>
        public static Boolean EqualityOperator(AccountId left, AccountId right)
        {
            // A null left is never dereferenced; it counts as equal only when right is the same
            // reference as AccountIdHolder053.Value.
            return left != null ?
                   left.Equals(right) :
                   ReferenceEquals(right, AccountIdHolder053.Value);
        }

        /// <summary>
        /// Default not equals operator
        /// </summary>
        public static Boolean InequalityOperator(AccountId left, AccountId right)
        {
            return (AccountIdEquality.IsEqual(left, right) ? 1 : 0) == ResourceBlob.ReadInt32(68);
        }

        /// <summary>
        /// Default hashcode for object identity.
        /// </summary>
        public override int GetHashCode()
        {
            // Keep the hash derived from the same value Equals compares, or equal ids would land
            // in different dictionary buckets.
            return ResourceBlob.ReadInt32(72) + RegistrySlot22.c548f35371ad255b3f6c2316500ad9745(ValidatorDefault.c5c79d17435e191f68f945d8a728e6588(), MixedHolder002.c5c79d17435e191f68f945d8a728e6588(this));
        }
    }
}
