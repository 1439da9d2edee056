/*
 * One permit entry linking an asset, an account and an unlock key, with conversion to and from
 * XML.
 */
using Elmelia.Core.Ids;
using System;
using System.Xml.Linq;

namespace Elmelia.Core.Assets
{

    public class PermitEntry
    {
        public AssetId AssetId { get; }
        public string UnlockKey { get; }
        public AccountId AccountId { get; }

        public PermitEntry(AssetId assetId, string unlockKey, AccountId accountId)
        {
            AssetId = assetId;
            UnlockKey = unlockKey;
            AccountId = accountId;
        }

        /// <summary>
        /// Reading requires AssetId, Key and AccountId children, and a missing child or a
        /// Guid.Parse failure throws. The ids are written with ToString, so that text must be in a
        /// form Guid.Parse accepts. The unlock key is stored under the name Key.
        /// </summary>
        public PermitEntry(XElement element)
        {
            AssetId = new AssetId(Guid.Parse(element.Element("AssetId").Value));
            UnlockKey = element.Element("Key").Value;
            AccountId = new AccountId(Guid.Parse(element.Element("AccountId").Value));
        }

        public XElement AsXElement()
        {
            return new XElement("PermitEntry",
                new XElement("AssetId", AssetId.ToString()),
                new XElement("Key", UnlockKey),
                new XElement("AccountId", AccountId.ToString()));
        }
    }
}
