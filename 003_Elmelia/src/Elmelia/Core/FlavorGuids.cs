/*
 * Maps fixed GUIDs to flavor names through a private list that is built once, when the class is
 * first used. TryGetFlavor looks up an entry by GUID; names are never compared.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Elmelia.Core
{
    public static class FlavorGuids
    {
        /// <summary>
        /// Each GUID must appear only once. TryGetFlavor uses SingleOrDefault, which throws instead
        /// of returning false when two entries match.
        /// </summary>
        private static List<Flavor> _flavors = new List<Flavor>
        {
            new Flavor(Guid.Parse("E7EB5FA1-AE72-475B-8F82-34827BB611A9"), "Zalvedor"),
            new Flavor(Guid.Parse("9CE58416-1DBA-411A-8CA6-63BC24E741DC"), "Lorlavik"),
            new Flavor(Guid.Parse("9F53C953-F6FB-41B8-800D-CF8A53ECE8FE"), "Norvetro"),
            new Flavor(Guid.Parse("22A70497-BF7C-4DE0-8554-3778C1626AEA"), "Quaromex"),
            new Flavor(Guid.Parse("BE994C9D-754C-4680-BAEC-6FC7B7355F2C"), "TorveNo"),
            new Flavor(Guid.Parse("8A77EFAB-497C-4592-9B0C-AC288E20245E"), "Elmelia"),
            new Flavor(Guid.Parse("FC1EFC4C-A0EE-4C4F-8D12-24FFEBCF1C6E"), "GardeRia"),
            new Flavor(Guid.Parse("107012FC-1B8B-4C2C-A69F-95BCE78D3B24"), "Seltalio"),
            new Flavor(Guid.Parse("C3F69A8D-EC28-4DD9-A741-374F60A4CCBE"), "LanlaVex"),
            new Flavor(Guid.Parse("E0E56379-E9A4-4A0C-BE38-C3E5B9648219"), "Dalmefen"),
            new Flavor(Guid.Parse("2CBB522B-225A-483D-8893-9AA33AB3C181"), "BelveNo"),
            new Flavor(Guid.Parse("7B1C0BD5-8914-4F1D-B6C0-28F94F9D6167"), "Renberen"),
            new Flavor(Guid.Parse("6310A963-9066-472E-9846-AEF1A63CEBBF"), "VelneRo"),
            new Flavor(Guid.Parse("924AE891-8BAD-4431-953F-7FD350A3107D"), "LorroRia"),
            new Flavor(Guid.Parse("8E381A57-E905-43EA-ACED-1712ED04EDF1"), "BELMEVAN"),
            new Flavor(Guid.Parse("6EC10DB1-D97C-42D4-A0D2-16FBF978AA98"), "Galvitia"),
            new Flavor(Guid.Parse("FD8FEA73-EBCE-4F3E-87F0-EF5090B2BD3E"), "Velnerel"),
            new Flavor(Guid.Parse("28E57B67-28DA-4B29-95C2-770A5EDD6BF0"), "Dralerex"),
            new Flavor(Guid.Parse("26092DAF-5F53-496D-8502-C13F45222C5A"), "SyneTo"),
            new Flavor(Guid.Parse("77DF1176-ADC8-4C57-9BEA-13FB83748414"), "EvraLio"),
            new Flavor(Guid.Parse("30562188-2E41-408F-BDB8-A5AFCB387BD0"), "Fenvovia"),
            new Flavor(Guid.Parse("D8131937-3081-49B1-821F-186612C651AC"), "Pritavo"),
        };

        /// <summary>
        /// Same GUID as the Lorlavik entry in the list; if one changes, the other must change with
        /// it. It is parsed again on every read.
        /// </summary>
        public static Guid Lorlavik => Guid.Parse("9CE58416-1DBA-411A-8CA6-63BC24E741DC");

        /// <summary>
        /// Scans the list linearly. With no match, flavor is null and the result is false, so
        /// callers should read flavor only after a true result.
        /// </summary>
        public static bool TryGetFlavor(Guid guid, out Flavor flavor)
        {
            flavor = _flavors.SingleOrDefault(f => f.Guid == guid);
            return flavor != null;
        }

        /// <summary>
        /// Immutable pair with no equality override, so two Flavor objects compare by reference;
        /// lookups match on the Guid property instead.
        /// </summary>
        public class Flavor
        {
            public Guid Guid { get; }
            public string Name { get; }

            public Flavor(Guid guid, string name)
            {
                Guid = guid;
                Name = name;
            }
        }
    }
}
