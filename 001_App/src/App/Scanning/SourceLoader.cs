/*
 * Lazily yields identity entries for five device kinds in a fixed order, skipping any byte
 * sequence already yielded, so each distinct identity appears once per enumeration.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace App.Scanning
{
    public static class SourceLoader
    {
        public static IEnumerable<SourceEntry> GetSourceEntries()
        {
            WmiEntryScanner scanner = new WmiEntryScanner();
            List<DeviceKind> kinds = new List<DeviceKind>
            {
                DeviceKind.Processor,
                DeviceKind.BaseBoard,
                DeviceKind.SystemProduct,
                DeviceKind.DiskDrive,
                DeviceKind.Bios
            };
            // Byte contents are compared, so equal bytes from different kinds count as duplicates
            // and the earlier kind keeps them; for example, a board and firmware reporting the
            // same bytes yield only the board entry.
            List<byte[]> seen = new List<byte[]>();
            foreach (var kind in kinds)
            {
                foreach (var id in scanner.EnumerateEntries(kind))
                {
                    if(seen.Any(item=>item.SequenceEqual(id.Identity)))
                    {
                        continue;
                    }

                    seen.Add(id.Identity);

                    yield return id;
                }
            }

        }
    }
}
