/*
 * Marks a DataLocation as a cover image location. Both constructors only pass their argument to
 * the base.
 */
using System.Security.Cryptography;

namespace Elmelia.Core.Assets;

public class CoverImageLocation : DataLocation
{
    public CoverImageLocation(DataLocation location)
        : base(location)
    {
    }

    public CoverImageLocation(string location)
        : base(location)
    {
    }
}
