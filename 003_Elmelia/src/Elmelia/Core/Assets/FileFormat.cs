/*
 * File formats for catalog entries; Unknown (99) marks a stored format that could not be parsed.
 */
namespace Elmelia.Core.Assets
{

    public enum FileFormat
    {
        Pdf = 0,
        Online = 1,
        SolvenorConnect = 2,
        Unknown = 99
    }

}
