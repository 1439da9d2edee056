/*
 * Typed subscription-definition id over a Guid, with equality by GUID and one predefined, shared
 * definition id.
 */
using System;
using System.Collections.Generic;

namespace Elmelia.Core.Ids
{
    [Serializable]
    public class SubscriptionDefinitionId : GuidBasedId, IEquatable<SubscriptionDefinitionId>
    {
        public static SubscriptionDefinitionId GenerateNew() => new SubscriptionDefinitionId();

        /// <summary>
        /// Unlike the named ids in the other id classes, this is a field holding one instance
        /// created when the type initializes. It is not rebuilt on each read, but comparisons with
        /// it still go through the GUID-based == operator.
        /// </summary>
        public static SubscriptionDefinitionId SeareaderSubscriptionDefinitionId = new SubscriptionDefinitionId(new Guid("3EADC9FB-E12F-42A0-8B59-E9DBA0C840DD"));

        private SubscriptionDefinitionId() { }

        public SubscriptionDefinitionId(Guid guid) : base(guid)
        {
        }

        /// <summary>
        /// Guid.Parse in the base class throws on a malformed string.
        /// </summary>
        public SubscriptionDefinitionId(string guid) : base(guid)
        {
        }

        public bool Equals(SubscriptionDefinitionId that)
            => that != null && Guid.Equals(that.Guid);

        public override bool Equals(object that)
            => Equals(that as SubscriptionDefinitionId);

        /// <summary>
        /// Two nulls are equal; a null and an instance are not.
        /// </summary>
        public static bool operator ==(SubscriptionDefinitionId a, SubscriptionDefinitionId b)
            => a is null ? b is null : a.Equals(b);

        public static bool operator !=(SubscriptionDefinitionId a, SubscriptionDefinitionId b)
            => !(a == b);

        public override int GetHashCode()
        {
            return -737073652 + EqualityComparer<Guid>.Default.GetHashCode(Guid);
        }
    }
}
