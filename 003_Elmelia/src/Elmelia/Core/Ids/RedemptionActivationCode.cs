/*
 * Typed activation code over a Guid: GenerateNew gives a fresh random code, and the constructors
 * rebuild a known code from a Guid or its string form.
 */
using System;
using System.Collections.Generic;

namespace Elmelia.Core.Ids
{
    [Serializable]
    public class RedemptionActivationCode : GuidBasedId, IEquatable<RedemptionActivationCode>
    {
        public static RedemptionActivationCode GenerateNew() => new RedemptionActivationCode();

        private RedemptionActivationCode() { }

        public RedemptionActivationCode(Guid guid) : base(guid)
        {
        }

        /// <summary>
        /// Throws FormatException, through Guid.Parse in the base class, when the string is not a
        /// GUID.
        /// </summary>
        public RedemptionActivationCode(string guid) : base(guid)
        {
        }

        /// <summary>
        /// Two codes match only when their GUIDs match; a null argument gives false.
        /// </summary>
        public bool Equals(RedemptionActivationCode that)
            => that != null && Guid.Equals(that.Guid);

        public override bool Equals(object that)
            => Equals(that as RedemptionActivationCode);

        public static bool operator ==(RedemptionActivationCode a, RedemptionActivationCode b)
            => a is null ? b is null : a.Equals(b);

        public static bool operator !=(RedemptionActivationCode a, RedemptionActivationCode b)
            => !(a == b);

        public override int GetHashCode()
        {
            // Consistent with Equals, since equal GUIDs give equal hashes.
            return -737073652 + EqualityComparer<Guid>.Default.GetHashCode(Guid);
        }
    }
}
