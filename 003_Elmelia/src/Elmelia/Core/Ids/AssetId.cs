using System;
using System.Collections.Generic;

namespace Elmelia.Core.Ids
{
    /// <summary>
    /// Typed asset identifier; GenerateNew draws a fresh random GUID.
    /// </summary>
    [Serializable]
    public class AssetId : GuidBasedId, IEquatable<AssetId>
    {
        public static AssetId GenerateNew() => new AssetId();

        /// <summary>
        /// Private, so the only way to get a new random id is through GenerateNew.
        /// </summary>
        private AssetId() { }

        public AssetId(Guid guid) : base(guid)
        {
        }

        public AssetId(string guid) : base(guid)
        {
        }

        public bool Equals(AssetId that)
            => that != null && Guid.Equals(that.Guid);

        public override bool Equals(object that)
            => Equals(that as AssetId);

        public static bool operator ==(AssetId a, AssetId b)
            => a is null ? b is null : a.Equals(b);

        public static bool operator !=(AssetId a, AssetId b)
            => !(a == b);

        public override int GetHashCode()
        {
            return -737073652 + EqualityComparer<Guid>.Default.GetHashCode(Guid);
        }
    }
}
