/*
 * Typed customer id over a Guid, with equality by GUID. GenerateNew goes through the private
 * constructor to the base class, which creates a fresh GUID.
 */
using System;
using System.Collections.Generic;

namespace Elmelia.Core.Ids
{
    [Serializable]
    public class CustomerId : GuidBasedId, IEquatable<CustomerId>
    {
        public static CustomerId GenerateNew() => new CustomerId();

        private CustomerId() { }

        public CustomerId(Guid guid) : base(guid)
        {
        }

        public CustomerId(string guid) : base(guid)
        {
        }

        public bool Equals(CustomerId that)
            => that != null && Guid.Equals(that.Guid);

        /// <summary>
        /// The as cast makes any other id type unequal, even one holding the same GUID.
        /// </summary>
        public override bool Equals(object that)
            => Equals(that as CustomerId);

        public static bool operator ==(CustomerId a, CustomerId b)
            => a is null ? b is null : a.Equals(b);

        public static bool operator !=(CustomerId a, CustomerId b)
            => !(a == b);

        public override int GetHashCode()
        {
            // Equal GUIDs give equal hashes. The same constant is used in every id class, so ids
            // of different types with one GUID share a hash but still compare unequal.
            return -737073652 + EqualityComparer<Guid>.Default.GetHashCode(Guid);
        }
    }
}
