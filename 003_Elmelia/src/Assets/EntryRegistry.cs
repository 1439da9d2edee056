/*
 * Builds a fixed catalog of identifier and symbol pairs once, in the static constructor, from
 * string resources, then derives inverse and entry maps so each lookup is a single dictionary
 * read. The Get and Find methods wrap the Try methods and fall back to the shared EmptyEntry with
 * a found flag. Name lookups go through TryLookup, which can also accept identifier text when its
 * flag allows.
 */
using System.Collections.Generic;
using System.Linq;
using Elmelia.Core.Ids;

namespace Assets
{
    public static class EntryRegistry
    {
        /// <summary>
        /// Only this map is filled directly; the other three are new dictionaries copied from it by
        /// ToDictionary.
        /// </summary>
        public static readonly IReadOnlyDictionary<System.Guid, string> NamesById;

        /// <summary>
        /// Inverse of NamesById keyed with the comparer from EmitterDefault, so name matching
        /// follows that comparer.
        /// </summary>
        public static readonly IReadOnlyDictionary<string, System.Guid> IdsByName;

        public static readonly IReadOnlyDictionary<System.Guid, Entry>
            EntriesById;

        public static readonly IReadOnlyDictionary<string, Entry>
            EntriesByName;

        /// <summary>
        /// Returned by the Get and Find methods on a miss, so callers can tell it from a real hit
        /// only through the found flag.
        /// </summary>
        public static readonly Entry EmptyEntry;

        public const string CatalogName = "Lorlavik";

        public static readonly System.Guid EmptyEntryId;

        /// <summary>
        /// Order matters: NamesById must be complete before the derived maps are built, and
        /// EmptyEntry and EmptyEntryId are read last. Any exception here surfaces as a
        /// TypeInitializationException on first use and leaves the class unusable.
        /// </summary>
        static EntryRegistry()
        {
            var names = SingletonHolder020.c5c79d17435e191f68f945d8a728e6588();
            AddName(names, 428, 501);
            AddName(names, 518, 591);
            AddName(names, 608, 681);
            AddName(names, 690, 763);
            AddName(names, 780, 853);
            AddName(names, 870, 943);
            AddName(names, 956, 1029);
            AddName(names, 1062, 1135);
            AddName(names, 1146, 1219);
            AddName(names, 1244, 1317);
            AddName(names, 1330, 1403);
            AddName(names, 1428, 1501);
            AddName(names, 1516, 1589);
            AddName(names, 1616, 1689);
            AddName(names, 1706, 1779);
            AddName(names, 1786, 1859);
            NamesById = names;
            // ToDictionary throws ArgumentException if two identifiers share a symbol under this
            // comparer, so symbols must stay unique.
            IdsByName = NamesById.ToDictionary(pair => pair.Value, pair => pair.Key, (IEqualityComparer<string>)EmitterDefault.c5c79d17435e191f68f945d8a728e6588());
            // Each map gets its own Entry objects, and Entry has no equality override, so compare
            // Guid or Name rather than references.
            EntriesById = NamesById.ToDictionary(pair => pair.Key, pair => new Entry(pair.Key, pair.Value));
            EntriesByName = NamesById.ToDictionary(pair => pair.Value, pair => new Entry(pair.Key, pair.Value), (IEqualityComparer<string>)EmitterDefault.c5c79d17435e191f68f945d8a728e6588());
            // Reads string resource 591, the key that also supplies the symbol in the second
            // AddName call, so this depends on EntriesByName already being built.
            EmptyEntry = SharedHolder132.c548f35371ad255b3f6c2316500ad9745(EntriesByName, StringResource.ReadString(591));
            EmptyEntryId = SharedHolder078.c548f35371ad255b3f6c2316500ad9745(EmptyEntry);
        }

        /// <summary>
        /// The Guid string constructor throws FormatException on malformed text, which aborts the
        /// whole static constructor.
        /// </summary>
        private static void AddName(Dictionary<System.Guid, string> names, int idKey, int nameKey)
        {
            SharedHolder090.c548f35371ad255b3f6c2316500ad9745(names, new System.Guid(StringResource.ReadString(idKey)), StringResource.ReadString(nameKey));
        }

        public static bool TryGetById(
            System.Guid id,
            out Entry entry)
        {
            if (SharedHolder065.c548f35371ad255b3f6c2316500ad9745(EntriesById, id))
            {
                entry = SharedHolder007.c548f35371ad255b3f6c2316500ad9745(EntriesById, id);
                return ResourceBlob.ReadInt32(28) != 0;
            }
            else {
                entry = null;
                return ResourceBlob.ReadInt32(32) != 0;
            }
        }

        public static Entry GetById(System.Guid id)
        {
            bool _;
            return GetById(id, out _);
        }

        public static Entry GetById(
            System.Guid id,
            out bool found)
        {
            // On a miss, returns EmptyEntry instead of the null that TryGetById leaves in its out
            // value.
            if (TryGetById(id, out var result))
            {
                found = true;
                return result;
            }
            else {
                found = false;
                return EmptyEntry;
            }
        }

        public static bool TryGetByName(
            string name,
            out Entry entry)
        {
            // Each name-based method reads its allowGuid flag from its own ResourceBlob offset, so
            // whether it also accepts identifier text is set there, not by its name.
            return TryLookup(name, ResourceBlob.ReadInt32(36) != 0, out entry);
        }

        public static Entry GetByName(string name)
        {
            bool _;
            return GetByName(name, out _);
        }

        public static Entry GetByName(
            string name,
            out bool found)
        {
            if (TryLookup(
                name,
                ResourceBlob.ReadInt32(40) != 0,
                out var result))
            {
                found = true;
                return result;
            }
            else {
                found = false;
                return EmptyEntry;
            }
        }

        public static bool TryFindByName(
            string name,
            out Entry entry)
        {
            return TryLookup(name, ResourceBlob.ReadInt32(44) != 0, out entry);
        }

        public static Entry FindByName(string name)
        {
            bool _;
            return FindByName(name, out _);
        }

        public static Entry FindByName(
            string name,
            out bool found)
        {
            if (TryLookup(
                name,
                ResourceBlob.ReadInt32(48) != 0,
                out var result))
            {
                found = true;
                return result;
            }
            else {
                found = false;
                return EmptyEntry;
            }
        }

        /// <summary>
        /// Tries the symbol first, so a symbol match always wins. Only on a miss with allowGuid set
        /// does it parse the text and check EntriesById.
        /// </summary>
        private static bool TryLookup(
            string name,
            bool allowGuid,
            out Entry entry)
        {
            if (SharedHolder031.c548f35371ad255b3f6c2316500ad9745(EntriesByName, name))
            {
                entry = SharedHolder132.c548f35371ad255b3f6c2316500ad9745(EntriesByName, name);
                return ResourceBlob.ReadInt32(52) != 0;
            }
            else {
                // Must be initialized because it is passed by ref.
                System.Guid guid = default(System.Guid);
                // The && chain short-circuits: no parse happens when allowGuid is false, and
                // EntriesById is read only after a successful parse.
                if (allowGuid &&
                    SingletonHolder042.c5c79d17435e191f68f945d8a728e6588(
                        name,
                        ref guid) && SharedHolder065.c548f35371ad255b3f6c2316500ad9745(EntriesById, guid))
                {
                    entry = SharedHolder007.c548f35371ad255b3f6c2316500ad9745(EntriesById, guid);
                    return ResourceBlob.ReadInt32(56) != 0;
                }
                else {
                    entry = null;
                    return ResourceBlob.ReadInt32(60) != 0;
                }
            }
        }

        /// <summary>
        /// All known Assets
        /// </summary>
        public static IEnumerable<System.Guid> AllIds
        {
            get { return SharedHolder030.c548f35371ad255b3f6c2316500ad9745(NamesById); }
        }

        /// <summary>
        /// All known symbols
        /// </summary>
        public static IEnumerable<string> AllNames
        {
            get { return SharedHolder041.c548f35371ad255b3f6c2316500ad9745(IdsByName); }
        }

        /// <summary>
        /// Represents an AssetID and it's "official" symbol.
        /// </summary>
        public sealed class Entry
        {
            readonly System.Guid guid;
            readonly string name;

            public Entry(System.Guid id, string name)
            {
                guid = id;
                this.name = name;
            }

            /// <summary>
            /// The Asset Guid
            /// </summary>
            public System.Guid Guid { get { return guid; } }

            /// <summary>
            /// The Asset Label.
            /// Register new Asset <see cref="EntryRegistry"/>
            /// </summary>
            public string Name { get { return name;; } }
        }
    }
}
