namespace Elmelia.Core.Assets
{
    /// <summary>
    /// Member names are kept from renaming, as the values may be stored or parsed by name.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, Feature = "renaming")]
    public enum AssetCategoryKind
    {
        Unrecognized = 0,
        SubjectMaterial = 1,
        VesselType = 2
    }

    
}
