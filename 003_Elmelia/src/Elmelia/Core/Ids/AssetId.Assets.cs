/*
 * Asset counterpart of AccountId with the same equality design. The typed Equals compares values
 * taken through MixedHolder002, the object overload and the named operator methods delegate to it,
 * and GetHashCode hashes that value. It adds a parameterless constructor reachable only inside the
 * class and a CreateNew factory.
 */
using System;
using Assets;

namespace Elmelia.Core.Ids
{
    /// <summary>
    /// Asset reference id.
    /// </summary>
    [Serializable()]
    public class AssetId : IdentifierBase, IEquatable<AssetId>
    {
        /// <summary>
        /// .ctor
        /// </summary>
        public AssetId(Guid id)
        : base(id) { }

        /// <summary>
        /// .ctor
        /// </summary>
        public AssetId(string id)
        : base(id) { }

        /// <summary>
        /// .ctor
        /// </summary>
        private AssetId() { }

        /// <summary>
        /// Creates a new AssetId
        /// </summary>
        public static AssetId CreateNew()
        {
            return SingletonHolder027.c5c79d17435e191f68f945d8a728e6588();
        }

        /// <summary>
        /// Default equals
        /// </summary>
        public Boolean Equals(AssetId that)
        {
            // No == operator is overloaded here, so that != null compares references and cannot
            // recurse.
            return that != null ?
                   MixedHolder002.c5c79d17435e191f68f945d8a728e6588(this) == MixedHolder002.c548f35371ad255b3f6c2316500ad9745(that) :
                   ResourceBlob.ReadInt32(76) != 0;
        }

        /// <summary>
        /// Default equals for untyped comparison. 
        /// This actually calls the typed version.
        /// </summary>
        public override bool Equals(object that)
        {
            // Every argument passes through AssetIdCast.AsAssetId first, so untyped comparisons
            // follow the same rule as typed ones.
            return this.Equals(AssetIdCast.AsAssetId(that));
        }

        /// <summary>
        /// Default equals operator
        /// </summary>
        public static Boolean EqualityOperator(AssetId left, AssetId right)
        {
            return left != null ?
                   left.Equals(right) :
                   ReferenceEquals(right, AssetIdHolder119.Value);
        }

        /// <summary>
        /// Default not equals operator
        /// </summary>
        public static Boolean InequalityOperator(AssetId left, AssetId right)
        {
            // Turns the boolean from AssetIdComparer.IsEqual into 0 or 1 and compares it with a
            // stored integer rather than negating it.
            return (AssetIdComparer.IsEqual(left, right) ? 1 : 0) == ResourceBlob.ReadInt32(80);
        }

        /// <summary>
        /// Default hashcode for object identity.
        /// </summary>
        public override int GetHashCode()
        {
            // Keep this in step with Equals: the hash must come from the same value that Equals
            // compares.
            return ResourceBlob.ReadInt32(84) + RegistrySlot22.c548f35371ad255b3f6c2316500ad9745(ValidatorDefault.c5c79d17435e191f68f945d8a728e6588(), MixedHolder002.c5c79d17435e191f68f945d8a728e6588(this));
        }
    }
}
