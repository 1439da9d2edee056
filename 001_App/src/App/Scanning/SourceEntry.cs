/*
 * Pairs a device kind with the identity bytes read for it, without changing either afterwards;
 * Identity returns the same array the constructor was given, so callers share it.
 */
namespace App.Scanning
{
    public sealed class SourceEntry
    {
        private readonly DeviceKind source;

        private readonly byte[] identity;

        public SourceEntry(DeviceKind source, byte[] identity)
        {
            this.source = source;
            this.identity = identity;
        }

        public DeviceKind Source
        {
            get
            {
                return source;
            }
        }

        public byte[] Identity
        {
            get
            {
                return identity;
            }
        }
    }
}
