namespace Elmelia.Core.Assets
{
    /// <summary>
    /// Identifies the type of asset category.
    /// </summary>
    public enum AssetCategoryKind
    {
        /// <summary>
        /// This value indicates that the AssetCategoryKind of the item was not 
        /// recognized.
        /// </summary>
        Unrecognized,
        
        /// <summary>
        /// The SubjectMaterial type of asset category.
        /// </summary>
        SubjectMaterial,

        /// <summary>
        /// The VesselType type of asset category.
        /// </summary>
        VesselType
    }
}
