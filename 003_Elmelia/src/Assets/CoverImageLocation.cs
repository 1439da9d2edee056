/*
 * Adds no members; both constructors pass their argument straight to the WebAddress base.
 */
namespace Assets
{
    public sealed class CoverImageLocation : WebAddress
    {
        public CoverImageLocation(WebAddress address) : base(address)
        {
        }

        public CoverImageLocation(string address) : base(address)
        {
        }
    }
}
