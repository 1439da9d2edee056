using System.Collections.Generic;
using System.Linq;

namespace Zalvedor.Hardware
{
    /// <summary>
    /// A static class for reading hardware identities.
    /// </summary>
    public static class HardwareIdentityProvider
    {
        /// <summary>
        /// Gets an enumeration of hardware identities for an appropriate
        /// hardware identity from the WMI.
        /// </summary>
        /// <returns>An enumeration of distinct hardware identities.</returns>
        public static IEnumerable<HardwareIdentity> GetIdentities()
        {
            // One runner serves all sources; each RunQuery call opens and disposes its own WMI
            // searcher, so nothing is shared between sources.
            var runner = new WmiQueryRunner();
            var queryOrder = new List<IdentitySource> {
                IdentitySource.BiosSerialNumber,
                IdentitySource.SystemBoardSerialNumber,
                IdentitySource.ManufacturerProductUuid,
                IdentitySource.DiskDriveSerialNumber,
                IdentitySource.ProcessorId
            };
            // Deduplication spans all sources, so a value already yielded by an earlier source is
            // skipped here even when a later source reports it.
            var previousIdentities = new List<byte[]>();
            // Order matters: the first source reporting a value keeps it, so reordering this list
            // changes which source a shared value is credited to.
            foreach (var source in queryOrder)
            {
                foreach (var id in runner.RunQuery(source))
                {
                    // Byte-wise comparison is needed because arrays compare by reference; the scan
                    // is linear per item, which is fine for the handful of values WMI returns.
                    if (previousIdentities.Any(prevId => prevId.SequenceEqual(id.Identity)))
                    {
                        continue;
                    }
                    previousIdentities.Add(id.Identity);
                    yield return id;
                }
            }
        }
    }
}
