/*
 * Mutable record pairing an asset Guid with its metadata creation time and a catalog exclusion
 * flag.
 */
using System;

namespace Elmelia.Core.Assets
{
    public class HeldAsset
    {
        public Guid AssetId { get; set; }
        public DateTime MetadataCreated { get; set; }
        public bool ExcludedFromCatalog { get; set; }
    }
}
