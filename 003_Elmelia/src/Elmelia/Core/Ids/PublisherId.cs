/*
 * Typed publisher id over a Guid, with equality by GUID and several fixed, named publishers.
 */
using System;
using System.Collections.Generic;

namespace Elmelia.Core.Ids
{
    [Serializable]
    public class PublisherId : GuidBasedId, IEquatable<PublisherId>
    {
        public static PublisherId GenerateNew() => new PublisherId();

        /// <summary>
        /// Each property parses its string and builds a new instance on every read, so compare
        /// results with == or Equals, not by reference. Guid.Parse ignores case, which is why
        /// lower-case and upper-case literals both work.
        /// </summary>
        public static PublisherId Lorlavik => new PublisherId("96d511ee-6e5d-4d9e-b6fd-7cca2575146f");
        public static PublisherId Cynorel => new PublisherId("3D232C1A-31FD-4329-9BB0-0B21BC71BD93");
        public static PublisherId ZenvaTo => new PublisherId("E258F09C-4ED1-44C3-A800-00DDB3EDCC46");
        public static PublisherId IMO => new PublisherId("F490D584-063E-4CDD-94F8-5A90C649E3D1");
        public static PublisherId ITU => new PublisherId("5FA5497C-BE24-4E8F-B0F9-340BF85CF1A7");

        /// <summary>
        /// Private so that callers without a GUID must go through GenerateNew, which takes a new
        /// GUID from the base class.
        /// </summary>
        private PublisherId() { }

        public PublisherId(Guid guid) : base(guid)
        {
        }

        public PublisherId(string guid) : base(guid)
        {
        }

        public bool Equals(PublisherId that)
            => that != null && Guid.Equals(that.Guid);

        /// <summary>
        /// The as cast makes ids of other types unequal even with the same GUID.
        /// </summary>
        public override bool Equals(object that)
            => Equals(that as PublisherId);

        public static bool operator ==(PublisherId a, PublisherId b)
            => a is null ? b is null : a.Equals(b);

        public static bool operator !=(PublisherId a, PublisherId b)
            => !(a == b);

        public override int GetHashCode()
        {
            return -737073652 + EqualityComparer<Guid>.Default.GetHashCode(Guid);
        }
    }
}
