/*
 * Two asset kinds, digital and paper, with fixed numeric values 0 and 1.
 */
namespace Elmelia.Core.Assets
{

    public enum AssetType
    {
        Digital = 0,
        Paper = 1
    }

}
