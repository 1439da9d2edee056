/*
 * Subclasses supply the key size, password and key bytes, and the base class adds a shared
 * upper-bound check.
 */
namespace Licensing
{
    public abstract class CipherKeyProvider
    {
        public abstract int KeySize
        {
            get;
        }

        public abstract string Password
        {
            get;
        }

        public abstract byte[] GetKey();

        public abstract void SetKey(byte[] key);

        protected CipherKeyProvider()
        {
        }

        public void ValidateRange(int value, int maximum)
        {
            // Only the upper bound is checked: value 4 with maximum 4 passes, 5 throws, and
            // negative values always pass.
            if (value > maximum)
            {
                throw new ActivationAggregateException(Ledger.Invoke(StringTable.ReadPooledString(2352), (object)value, (object)maximum));
            }
        }
    }
}
