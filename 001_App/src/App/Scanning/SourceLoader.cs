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
            List<DeviceKind> list = new List<DeviceKind>();
            list.Add(DeviceKind.Processor);
            list.Add(DeviceKind.BaseBoard);
            list.Add(DeviceKind.SystemProduct);
            list.Add(DeviceKind.DiskDrive);
            list.Add(DeviceKind.Bios);
            List<DeviceKind> kinds = list;
            // Byte contents are compared, so equal bytes from different kinds count as duplicates
            // and the earlier kind keeps them; for example, a board and firmware reporting the
            // same bytes yield only the board entry.
            List<byte[]> temp = new List<byte[]>();
            foreach (var key in kinds)
            {
                foreach (var id in scanner.EnumerateEntries(key))
                {
                    if(temp.Any(item=>item.SequenceEqual(id.Identity)))
                    {
                        continue;
                    }

                    temp.Add(id.Identity);

                    yield return id;
                }
            }

        }
    }
}
