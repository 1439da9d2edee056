/*
 * Typed distributor id over a Guid, with equality by GUID and a few fixed, named distributor ids.
 */
using System;
using System.Collections.Generic;

namespace Elmelia.Core.Ids
{
    [Serializable]
    public class DistributorId : GuidBasedId, IEquatable<DistributorId>
    {
        public static DistributorId GenerateNew() => new DistributorId();

        /// <summary>
        /// Every read of these properties parses the literal and builds a new instance. Compare
        /// them with == or Equals, never by reference. Guid.Parse ignores case, so the mixed-case
        /// literals are all valid.
        /// </summary>
        public static DistributorId Lorlavik => new DistributorId(Guid.Parse("a7f8e9b7-c547-4a38-95c0-0c606dcda8d0"));

        public static DistributorId LorlavikSingapore => new DistributorId(Guid.Parse("463D2584-9274-4202-BE44-6F302F6C24C5"));

        public static DistributorId LorlavikCanada => new DistributorId(Guid.Parse("EB3FBB10-8B3A-4867-94B2-BA535DFF334F"));

        /// <summary>
        /// This differs from LorlavikCanada only in its last digit.
        /// </summary>
        public static DistributorId LorlavikWebShop => new DistributorId(Guid.Parse("EB3FBB10-8B3A-4867-94B2-BA535DFF334A"));

        public static DistributorId ZenvaTo => new DistributorId(Guid.Parse("36C8E02B-A044-42FE-84ED-E2A5EAF1D3BC"));

        private DistributorId() { }

        public DistributorId(Guid guid) : base(guid)
        {
        }

        public DistributorId(string guid) : base(guid)
        {
        }

        /// <summary>
        /// LorlavikWebShop is not part of the group.
        /// </summary>
        public bool IsLorlavikGroup => this == Lorlavik || this == LorlavikSingapore || this == LorlavikCanada;

        public bool Equals(DistributorId that)
            => that != null && Guid.Equals(that.Guid);

        /// <summary>
        /// Returns false for null and for any other id type, whatever its GUID.
        /// </summary>
        public override bool Equals(object that)
            => Equals(that as DistributorId);

        /// <summary>
        /// A null on either side is handled by "is null" without recursing into this operator.
        /// </summary>
        public static bool operator ==(DistributorId a, DistributorId b)
            => a is null ? b is null : a.Equals(b);

        public static bool operator !=(DistributorId a, DistributorId b)
            => !(a == b);

        public override int GetHashCode()
        {
            return -737073652 + EqualityComparer<Guid>.Default.GetHashCode(Guid);
        }
    }
}
