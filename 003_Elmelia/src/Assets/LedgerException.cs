/*
 * Adds no members; both constructors pass their argument straight to the WebAddress base.
 */
namespace Assets
{
    public sealed class LedgerException : WebAddress
    {
        public LedgerException(WebAddress address) : base(address)
        {
        }

        public LedgerException(string address) : base(address)
        {
        }
    }
}
