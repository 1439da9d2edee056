/*
 * Collects asset entitlements and writes them as one AccessKeys element; the XElement constructor
 * accepts that wrapper or a single entitlement element on its own.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace Assets
{
    public sealed class AssetRegistry
    {
        private List<AssetEntitlement> _entitlements = new List<AssetEntitlement>();

        public AssetRegistry()
        {
        }

        public AssetRegistry(XElement x)
        {
            // ToXml always writes this wrapper, so reloading its output takes this branch; each
            // child must parse as an entitlement.
            if (x.Name == "AccessKeys")
            {
                foreach (var z in x.Elements())
                {
                    _entitlements.Add(new AssetEntitlement(z));
                }
            }
            else
            {
                _entitlements.Add(new AssetEntitlement(x));
            }
        }

        /// <summary>
        /// Yields the stored list in insertion order.
        /// </summary>
        public IEnumerable<AssetEntitlement> Items => _entitlements;

        public void Add(AssetEntitlement entitlement)
        {
            _entitlements.Add(entitlement);
        }

        public XElement ToXml()
        {
            var x = new XElement("AccessKeys");
            foreach (var entitlement in _entitlements)
            {
                x.Add(entitlement.ToXml());
            }
            return x;
        }
    }
}
