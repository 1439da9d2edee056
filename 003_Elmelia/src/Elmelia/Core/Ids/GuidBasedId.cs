/*
 * Base for id types that wrap one Guid, which can be given, parsed from a string (Guid.Parse
 * throws on a bad format) or generated.
 */
using System;

namespace Elmelia.Core.Ids
{
    public abstract class GuidBasedId
    {
        public Guid Guid { get; }

        public GuidBasedId(Guid guid)
        {
            Guid = guid;
        }

        public GuidBasedId(string guid)
            : this(Guid.Parse(guid))
        {
        }

        /// <summary>
        /// Reached only through subclass constructors, such as the private ones behind GenerateNew.
        /// </summary>
        protected GuidBasedId()
        {
            Guid = Guid.NewGuid();
        }

        public override string ToString() => Guid.ToString();
    }
}
