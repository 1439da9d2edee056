/*
 * Holds a list of permit entries and converts it to and from a Permit XML element.
 */
using Elmelia.Core.Ids;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Elmelia.Core.Assets
{
    public class Permit
    {
        public IEnumerable<PermitEntry> Entries => _permitEntries;
        private List<PermitEntry> _permitEntries = new List<PermitEntry>();

        public Permit() { }

        public void Add(PermitEntry entry)
        {
            _permitEntries.Add(entry);
        }

        /// <summary>
        /// A Permit root yields one entry per child, and the child names are not checked. Any other
        /// element is read as a single entry, and AsXElement always writes it back wrapped in
        /// Permit.
        /// </summary>
        public Permit(XElement elPermit)
        {
            if(elPermit.Name == "Permit")
            {
                foreach (var child in elPermit.Elements())
                {
                    _permitEntries.Add(new PermitEntry(child));
                }

            }
            else
            {
                _permitEntries.Add(new PermitEntry(elPermit));
            }
            
        }

        public XElement AsXElement()
        {
            var el = new XElement("Permit");
            foreach (var e in _permitEntries)
            {
                el.Add(e.AsXElement());
            }
            return el;
        }
    }
}
