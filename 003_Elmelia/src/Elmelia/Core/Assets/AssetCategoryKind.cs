namespace Elmelia.Core.Assets
{
    /// <summary>
    /// Identifies the type of asset category.
    /// Member names are kept from renaming, as the values may be stored or parsed by name.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, Feature = "renaming")]
    public enum AssetCategoryKind
    {
        /// <summary>
        /// This value indicates that the AssetCategoryKind of the item was not 
        /// recognized.
        /// </summary>
        Unrecognized = 0,
        
        /// <summary>
        /// The SubjectMaterial type of asset category.
        /// </summary>
        SubjectMaterial = 1,

        /// <summary>
        /// The VesselType type of asset category.
        /// </summary>
        VesselType = 2
    }
}
