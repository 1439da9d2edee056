/*
 * Holds one immutable Guid for a derived identifier type: either supplied by the caller, parsed
 * from a string, or freshly generated by the protected constructor.
 */
using System;

namespace Assets
{
    public abstract class IdentifierBase
    {
        readonly Guid _id;

        public IdentifierBase(Guid id)
        {
            _id = id;
        }

        public IdentifierBase(string id) : this(new Guid(id))
        { }

        protected IdentifierBase()
        {
            _id = Guid.NewGuid();
        }

        public Guid Guid { get { return _id; } }

        public override string ToString()
        {
            return _id.ToString();
        }
    }
}
