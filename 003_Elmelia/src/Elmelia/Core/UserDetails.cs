/*
 * Holds vessel and license details and writes them to a binary stream in versioned sections.
 * Schema 2 carries the core fields, and schemas 3 and 4 each add one flag. A reader must call
 * ReadSchema2 first, then ReadSchema3 and ReadSchema4 on the returned object, for the sections the
 * writer emitted and in the same order.
 */
using System;
using System.IO;

namespace Elmelia.Core {
    public class UserDetails {
        public string Mmsi { get; set; }
        public string CallSign { get; set; }
        public string VesselName { get; set; }
        public string ImoNumber { get; set; }
        public string CustomerNumber { get; set; }
        public DateTime LicenseExpiry { get; set; }
        public bool IsRemoteAccessEnabled { get; set; }
        /// <summary>
        /// Stays false when the stream holds no schema 3 data; AllowDevTools likewise for schema 4.
        /// </summary>
        public bool BasketEnabled { get; set; } = false;
        public bool AllowDevTools { get; set; } = false;

        public void WriteSchema2(BinaryWriter bw) {
            // Nulls are written as empty strings, so they read back as "" and never as null.
            bw.Write(Mmsi ?? "");
            bw.Write(CallSign ?? "");
            bw.Write(VesselName ?? "");
            bw.Write(ImoNumber ?? "");
            bw.Write(CustomerNumber ?? "");
            // Only Ticks is stored, so DateTime.Kind is lost, and ReadSchema2 rebuilds the value
            // as Unspecified.
            bw.Write(LicenseExpiry.Ticks);
            bw.Write(IsRemoteAccessEnabled);
        }

        public static UserDetails ReadSchema2(BinaryReader br) {
            // The object initializer reads the strings in the order WriteSchema2 wrote them;
            // reordering either side would shift every later field.
            var ud = new UserDetails {
                Mmsi = br.ReadString(),
                CallSign = br.ReadString(),
                VesselName = br.ReadString(),
                ImoNumber = br.ReadString(),
                CustomerNumber = br.ReadString()
            };
            var expiryTicks = br.ReadInt64();
            ud.LicenseExpiry = new DateTime(expiryTicks);
            ud.IsRemoteAccessEnabled = br.ReadBoolean();
            return ud;
        }

        public void WriteSchema3(BinaryWriter bw) {
            bw.Write(BasketEnabled);
        }

        public void ReadSchema3(BinaryReader br) {
            BasketEnabled = br.ReadBoolean();
        }
        
        public void WriteSchema4(BinaryWriter bw) {
            bw.Write(AllowDevTools);
        }

        public void ReadSchema4(BinaryReader br) {
            AllowDevTools = br.ReadBoolean();
        }
    }
}
